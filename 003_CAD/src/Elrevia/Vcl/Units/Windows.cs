/*
 * Declares Win32 entry points from kernel32, gdi32 and user32 for drawing, regions, paths, fonts
 * and cursor position, plus helpers that pack and unpack COLORREF colours. Every import sets
 * SetLastError, so after a failed call the Windows error code can be read with
 * Marshal.GetLastWin32Error. The path calls work in order on one device context: BeginPath, then
 * drawing, then EndPath, then FlattenPath, GetPath or a stroke or fill. Handles returned by the
 * creating functions belong to the caller until they are passed to DeleteObject.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;
using Elrevia.Delphi;
using Elrevia.Vcl;
using System.Runtime.CompilerServices;

namespace Elrevia.Vcl.Units
{
    internal sealed class Windows
    {
        /// <summary>
        /// Multiplies into a 64-bit intermediate and divides with rounding to nearest, so
        /// MulDiv(100, 96, 72) gives 133 (9600 / 72 = 133.33). It returns -1 when the denominator
        /// is zero or the result overflows 32 bits.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "MulDiv", CharSet = CharSet.Ansi, SetLastError = true), SuppressUnmanagedCodeSecurity]
        internal extern static int MulDiv(int nNumber, int nNumerator, int nDenominator);

        /// <summary>
        /// Opens a path bracket on DC; drawing calls made before EndPath are recorded into the path
        /// instead of being painted.
        /// </summary>
        [DllImport("gdi32.dll", EntryPoint = "BeginPath", CharSet = CharSet.Ansi, SetLastError = true), SuppressUnmanagedCodeSecurity]
        internal extern static LongBool BeginPath([THandle] nint DC);

        /// <summary>
        /// CharSet.Auto lets the runtime bind the Unicode variant on current Windows. The returned
        /// font handle must be released with DeleteObject once it is no longer selected.
        /// </summary>
        [DllImport("gdi32.dll", EntryPoint = "CreateFontIndirect", CharSet = CharSet.Auto, SetLastError = true), SuppressUnmanagedCodeSecurity]
        [return: THandle]
        internal extern static nint CreateFontIndirect([In] ref tagLOGFONT p1);

        /// <summary>
        /// Count is the number of points taken from Points. FillMode picks alternate (1) or winding
        /// (2) filling for outlines that cross themselves.
        /// </summary>
        [DllImport("gdi32.dll", EntryPoint = "CreatePolygonRgn", CharSet = CharSet.Ansi, SetLastError = true), SuppressUnmanagedCodeSecurity]
        [return: THandle]
        internal extern static nint CreatePolygonRgn([In] TPoint[] Points, int Count, int FillMode);

        /// <summary>
        /// Fails for an object still selected into a device context, so the object returned by
        /// SelectObject must be reselected first.
        /// </summary>
        [DllImport("gdi32.dll", EntryPoint = "DeleteObject", CharSet = CharSet.Ansi, SetLastError = true), SuppressUnmanagedCodeSecurity]
        internal extern static LongBool DeleteObject([THandle] nint p1);

        [DllImport("gdi32.dll", EntryPoint = "EndPath", CharSet = CharSet.Ansi, SetLastError = true), SuppressUnmanagedCodeSecurity]
        internal extern static LongBool EndPath([THandle] nint DC);

        /// <summary>
        /// StyleCount and Style describe a custom dash pattern and are read only with the
        /// user-defined pen style; otherwise pass 0 and a zero pointer.
        /// </summary>
        [DllImport("gdi32.dll", EntryPoint = "ExtCreatePen", CharSet = CharSet.Ansi, SetLastError = true), SuppressUnmanagedCodeSecurity]
        [return: THandle]
        internal extern static nint ExtCreatePen(uint PenStyle, uint Width, [In] ref tagLOGBRUSH Brush, uint StyleCount, nint Style);

        [DllImport("gdi32.dll", EntryPoint = "FillRgn", CharSet = CharSet.Ansi, SetLastError = true), SuppressUnmanagedCodeSecurity]
        internal extern static LongBool FillRgn([THandle] nint DC, [THandle] nint hrgn, [THandle] nint hbr);

        /// <summary>
        /// Turns curves in the closed path into line segments, so a later GetPath returns only move
        /// and line points.
        /// </summary>
        [DllImport("gdi32.dll", EntryPoint = "FlattenPath", CharSet = CharSet.Ansi, SetLastError = true), SuppressUnmanagedCodeSecurity]
        internal extern static LongBool FlattenPath([THandle] nint DC);

        [DllImport("gdi32.dll", EntryPoint = "GetDeviceCaps", CharSet = CharSet.Ansi, SetLastError = true), SuppressUnmanagedCodeSecurity]
        internal extern static int GetDeviceCaps([THandle] nint DC, int Index);

        /// <summary>
        /// cbBuffer should be the size of tagLOGFONT. For a font handle the call fills lpvObject
        /// and returns the byte count written, or 0 on failure.
        /// </summary>
        [DllImport("gdi32.dll", EntryPoint = "GetObject", CharSet = CharSet.Auto, SetLastError = true), SuppressUnmanagedCodeSecurity]
        internal extern static int GetObject([THandle] nint Handle, int cbBuffer, out tagLOGFONT lpvObject);

        /// <summary>
        /// Called with nSize 0, it returns the number of points in the path, so the arrays can be
        /// sized before a second call. It fails if EndPath has not closed the path.
        /// </summary>
        [DllImport("gdi32.dll", EntryPoint = "GetPath", CharSet = CharSet.Ansi, SetLastError = true), SuppressUnmanagedCodeSecurity]
        internal extern static int GetPath([THandle] nint DC, [Out] TPoint[] Points, [Out] byte[] Types, int nSize);

        [DllImport("gdi32.dll", EntryPoint = "PtInRegion", CharSet = CharSet.Ansi, SetLastError = true), SuppressUnmanagedCodeSecurity]
        internal extern static LongBool PtInRegion([THandle] nint RGN, int X, int Y);

        /// <summary>
        /// The region is copied into the DC, so the caller still owns Region and may delete it. A
        /// zero region removes clipping.
        /// </summary>
        [DllImport("gdi32.dll", EntryPoint = "SelectClipRgn", CharSet = CharSet.Ansi, SetLastError = true), SuppressUnmanagedCodeSecurity]
        internal extern static int SelectClipRgn([THandle] nint DC, [THandle] nint Region);

        /// <summary>
        /// Returns the previously selected object of the same kind; keep it to reselect before
        /// deleting the new one.
        /// </summary>
        [DllImport("gdi32.dll", EntryPoint = "SelectObject", CharSet = CharSet.Ansi, SetLastError = true), SuppressUnmanagedCodeSecurity]
        [return: THandle]
        internal extern static nint SelectObject([THandle] nint DC, [THandle] nint p2);

        /// <summary>
        /// BkMode 1 (transparent) leaves the background behind text and dashed lines unpainted,
        /// while 2 (opaque) fills it with the background colour.
        /// </summary>
        [DllImport("gdi32.dll", EntryPoint = "SetBkMode", CharSet = CharSet.Ansi, SetLastError = true), SuppressUnmanagedCodeSecurity]
        internal extern static int SetBkMode([THandle] nint DC, int BkMode);

        /// <summary>
        /// Both stroke calls use up the current path, so it must be built again before another
        /// draw.
        /// </summary>
        [DllImport("gdi32.dll", EntryPoint = "StrokeAndFillPath", CharSet = CharSet.Ansi, SetLastError = true), SuppressUnmanagedCodeSecurity]
        internal extern static LongBool StrokeAndFillPath([THandle] nint DC);

        [DllImport("gdi32.dll", EntryPoint = "StrokePath", CharSet = CharSet.Ansi, SetLastError = true), SuppressUnmanagedCodeSecurity]
        internal extern static LongBool StrokePath([THandle] nint DC);

        /// <summary>
        /// Count is the number of characters of Str to draw, normally Str.Length.
        /// </summary>
        [DllImport("gdi32.dll", EntryPoint = "TextOut", CharSet = CharSet.Auto, SetLastError = true), SuppressUnmanagedCodeSecurity]
        internal extern static LongBool TextOut([THandle] nint DC, int X, int Y, string Str, int Count);

        [DllImport("user32.dll", EntryPoint = "GetCursorPos", CharSet = CharSet.Ansi, SetLastError = true), SuppressUnmanagedCodeSecurity]
        internal extern static LongBool GetCursorPos(out TPoint lpPoint);

        /// <summary>
        /// Moves each side out by dx and dy, so (10,10,20,20) with dx 2 and dy 3 becomes
        /// (8,7,22,23); negative values shrink the rectangle.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "InflateRect", CharSet = CharSet.Ansi, SetLastError = true), SuppressUnmanagedCodeSecurity]
        internal extern static LongBool InflateRect(ref TRect lprc, int dx, int dy);

        #region Macros
        /// <summary>
        /// Packs the bytes as 0x00BBGGRR, so RGB(255,128,0) = 0xFF | 0x8000 = 0x80FF.
        /// </summary>
        internal static uint RGB(byte r, byte g, byte b)
        {
            return ((uint)(r | (uint)(g << 8) | ((uint)b << 16)));
        }

        /// <summary>
        /// Keeps the low byte; 0x80FF gives 255.
        /// </summary>
        internal static byte GetRValue(uint rgb)
        {
            return (byte)(rgb);
        }

        /// <summary>
        /// Shifts by 8, then truncates; 0x80FF gives 128.
        /// </summary>
        internal static byte GetGValue(uint rgb)
        {
            return (byte)(rgb >> 8);
        }

        /// <summary>
        /// Shifts by 16 to reach the blue byte; 0x80FF gives 0.
        /// </summary>
        internal static byte GetBValue(uint rgb)
        {
            return (byte)(rgb >> 16);
        }
        #endregion

        // static constructor
        static Windows() {
            // The runtime runs this once, before any member of the class is first used.
            InitializeUnit();
        }

        internal static void InitializeUnit() {}
        
        #region TypeAliases
        /// <summary>
        /// Each field name is an alias, and its declared type is the type the alias maps to; for
        /// example, TLogFont and LOGFONT both map to tagLOGFONT.
        /// </summary>
        private class TypeAliases
        {
            private LongBool BOOL;
            private nint LPCWSTR;
            private nint PSID;
            private nint PSECURITY_DESCRIPTOR;
            private nint FARPROC;
            private nint TFarProc;
            private nint PROC_22;
            private TPoint TPoint;
            private TRect TRect;
            private TPoint tagPoint;
            private TPoint _POINTL;
            private TPoint TPointL;
            private nint ENUMRESTYPEPROC;
            private nint ENUMRESNAMEPROC;
            private nint ENUMRESLANGPROC;
            private nint TWinTrustSubject;
            private tagRGBTRIPLE TRGBTriple;
            private tagRGBTRIPLE RGBTRIPLE;
            private tagLOGBRUSH TLogBrush;
            private tagLOGBRUSH LOGBRUSH;
            private tagLOGBRUSH TPattern;
            private tagLOGFONT TLogFont;
            private tagLOGFONT LOGFONT;
            private nint HDEVNOTIFY;
        }
        #endregion
    }
}
