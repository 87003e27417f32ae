/*
 * Declares P/Invoke bindings to kernel32, gdi32 and user32 for integer scaling, GDI paths,
 * regions, pens, fonts, text, the cursor position and rectangles. It also has helpers that pack
 * and unpack COLORREF-style colour values. GDI handles cross the boundary as uint, tagged with an
 * attribute that names the handle kind, and Win32 BOOL results come back as LongBool. The static
 * constructor runs the System and Types class constructors before InitializeUnit. The nested
 * Win32TypeAliases class records which .NET type stands for each Win32 or Delphi type name.
 */
using System;
using System.Security;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Elrevia.Vcl.Units
{
    sealed partial class Windows
    {
        /// <summary>
        /// MulDiv multiplies with a 64-bit intermediate and rounds the quotient, so MulDiv(96, 72,
        /// 96) gives 72 without overflow; it returns -1 when the result overflows or nDenominator
        /// is zero.
        /// </summary>
        [DllImport("kernel32.dll", CharSet=CharSet.Ansi, SetLastError=true), SuppressUnmanagedCodeSecurity]
        internal static extern int MulDiv(int nNumber, int nNumerator, int nDenominator);

        /// <summary>
        /// BeginPath opens a path bracket on the DC; drawing calls made before EndPath are recorded
        /// into the path rather than drawn, and StrokePath, StrokeAndFillPath, FlattenPath and
        /// GetPath work on that closed path.
        /// </summary>
        [DllImport("gdi32.dll", CharSet=CharSet.Ansi, SetLastError=true), SuppressUnmanagedCodeSecurity]
        internal static extern Elrevia.Delphi.LongBool BeginPath([HDC] uint DC);

        /// <summary>
        /// CharSet.Auto binds to the wide entry point on Unicode systems, so the face name in
        /// tagLOGFONT must be laid out to match; the returned font handle is released with
        /// DeleteObject once it is no longer selected.
        /// </summary>
        [DllImport("gdi32.dll", CharSet=CharSet.Auto, SetLastError=true), SuppressUnmanagedCodeSecurity]
        [return : HFONT]
        internal static extern uint CreateFontIndirect([In] ref Elrevia.Vcl.tagLOGFONT p1);

        /// <summary>
        /// Count is the number of vertices read from Points, so it must not exceed Points.Length;
        /// FillMode picks alternate or winding filling for outlines that cross themselves.
        /// </summary>
        [DllImport("gdi32.dll", CharSet=CharSet.Ansi, SetLastError=true), SuppressUnmanagedCodeSecurity]
        [return : HRGN]
        internal static extern uint CreatePolygonRgn([In] Elrevia.Vcl.TPoint[] Points, int Count, int FillMode);

        /// <summary>
        /// An object still selected into a DC must be swapped out with SelectObject before it is
        /// passed here.
        /// </summary>
        [DllImport("gdi32.dll", CharSet=CharSet.Ansi, SetLastError=true), SuppressUnmanagedCodeSecurity]
        internal static extern Elrevia.Delphi.LongBool DeleteObject([HGDIOBJ] uint p1);

        [DllImport("gdi32.dll", CharSet=CharSet.Ansi, SetLastError=true), SuppressUnmanagedCodeSecurity]
        internal static extern Elrevia.Delphi.LongBool EndPath([HDC] uint DC);

        /// <summary>
        /// StyleCount and Style describe a custom dash pattern; pass 0 and IntPtr.Zero when
        /// PenStyle does not ask for a user style.
        /// </summary>
        [DllImport("gdi32.dll", CharSet=CharSet.Ansi, SetLastError=true), SuppressUnmanagedCodeSecurity]
        [return : HPEN]
        internal static extern uint ExtCreatePen(uint PenStyle, uint Width, [In] ref Elrevia.Vcl.tagLOGBRUSH Brush, uint StyleCount, IntPtr Style);

        [DllImport("gdi32.dll", CharSet=CharSet.Ansi, SetLastError=true), SuppressUnmanagedCodeSecurity]
        internal static extern Elrevia.Delphi.LongBool FillRgn([HDC] uint DC, [HRGN] uint hrgn, [HBRUSH] uint hbr);

        /// <summary>
        /// Replaces curves in the closed path with line segments, so a later GetPath returns only
        /// straight-line points.
        /// </summary>
        [DllImport("gdi32.dll", CharSet=CharSet.Ansi, SetLastError=true), SuppressUnmanagedCodeSecurity]
        internal static extern Elrevia.Delphi.LongBool FlattenPath([HDC] uint DC);

        [DllImport("gdi32.dll", CharSet=CharSet.Ansi, SetLastError=true), SuppressUnmanagedCodeSecurity]
        internal static extern int GetDeviceCaps([HDC] uint DC, int Index);

        [DllImport("gdi32.dll", CharSet=CharSet.Auto, SetLastError=true), SuppressUnmanagedCodeSecurity]
        internal static extern int GetObject([HGDIOBJ] uint Handle, int cbBuffer, out Elrevia.Vcl.tagLOGFONT lpvObject);

        /// <summary>
        /// Calling with nSize 0 returns the point count, which sizes Points and Types for a second
        /// call; each Types byte says how its matching point is used.
        /// </summary>
        [DllImport("gdi32.dll", CharSet=CharSet.Ansi, SetLastError=true), SuppressUnmanagedCodeSecurity]
        internal static extern int GetPath([HDC] uint DC, [Out] Elrevia.Vcl.TPoint[] Points, [Out] byte[] Types, int nSize);

        [DllImport("gdi32.dll", CharSet=CharSet.Ansi, SetLastError=true), SuppressUnmanagedCodeSecurity]
        internal static extern Elrevia.Delphi.LongBool PtInRegion([HRGN] uint RGN, int X, int Y);

        [DllImport("gdi32.dll", CharSet=CharSet.Ansi, SetLastError=true), SuppressUnmanagedCodeSecurity]
        internal static extern int SelectClipRgn([HDC] uint DC, [HRGN] uint Region);

        /// <summary>
        /// Returns the object that was selected in that slot before; keeping it lets the caller
        /// reselect it before deleting the new object.
        /// </summary>
        [DllImport("gdi32.dll", CharSet=CharSet.Ansi, SetLastError=true), SuppressUnmanagedCodeSecurity]
        [return : HGDIOBJ]
        internal static extern uint SelectObject([HDC] uint DC, [HGDIOBJ] uint p2);

        [DllImport("gdi32.dll", CharSet=CharSet.Ansi, SetLastError=true), SuppressUnmanagedCodeSecurity]
        internal static extern int SetBkMode([HDC] uint DC, int BkMode);

        [DllImport("gdi32.dll", CharSet=CharSet.Ansi, SetLastError=true), SuppressUnmanagedCodeSecurity]
        internal static extern Elrevia.Delphi.LongBool StrokeAndFillPath([HDC] uint DC);

        [DllImport("gdi32.dll", CharSet=CharSet.Ansi, SetLastError=true), SuppressUnmanagedCodeSecurity]
        internal static extern Elrevia.Delphi.LongBool StrokePath([HDC] uint DC);

        /// <summary>
        /// Count is a character count; with CharSet.Auto the string goes as UTF-16 on Unicode
        /// systems, so Str.Length matches it.
        /// </summary>
        [DllImport("gdi32.dll", CharSet=CharSet.Auto, SetLastError=true), SuppressUnmanagedCodeSecurity]
        internal static extern Elrevia.Delphi.LongBool TextOut([HDC] uint DC, int X, int Y, string Str, int Count);

        [DllImport("user32.dll", CharSet=CharSet.Ansi, SetLastError=true), SuppressUnmanagedCodeSecurity]
        internal static extern Elrevia.Delphi.LongBool GetCursorPos(out Elrevia.Vcl.TPoint lpPoint);

        /// <summary>
        /// Negative dx or dy shrink the rectangle: a TRect of (10,10,20,20) with dx = -2 and dy = 0
        /// becomes (12,10,18,20).
        /// </summary>
        [DllImport("user32.dll", CharSet=CharSet.Ansi, SetLastError=true), SuppressUnmanagedCodeSecurity]
        internal static extern Elrevia.Delphi.LongBool InflateRect(ref Elrevia.Vcl.TRect lprc, int dx, int dy);

        /// <summary>
        /// Class constructors run lazily, so System and Types are forced to initialise, in that
        /// order, before InitializeUnit.
        /// </summary>
        static Windows()
        {
            RuntimeHelpers.RunClassConstructor(typeof(Elrevia.Delphi.Units.System).TypeHandle);
            RuntimeHelpers.RunClassConstructor(typeof(Types).TypeHandle);
            InitializeUnit();
        }

        /// <summary>
        /// Places r in bits 0-7, g in bits 8-15 and b in bits 16-23, leaving the top byte zero;
        /// each part is below 256, so the sums never carry. RGB(255, 128, 0) gives 255 + 32768 =
        /// 0x000080FF.
        /// </summary>
        internal static uint RGB(byte r, byte g, byte b)
        {
            uint _rgb;
            _rgb = (uint)r + (((uint)g) << 8) + (((uint)b) << 16);
            return _rgb;
        }

        internal static byte GetRValue(uint rgb)
        {
            byte _GetRValue;
            // The byte cast keeps only the low eight bits, so GetRValue(0x000080FF) is 255.
            _GetRValue = (byte)rgb;
            return _GetRValue;
        }

        internal static byte GetGValue(uint rgb)
        {
            byte _GetGValue;
            // Shifts green down into the low byte; for 0x000080FF this yields 0x80, which is 128.
            _GetGValue = (byte)(rgb >> 8);
            return _GetGValue;
        }

        internal static byte GetBValue(uint rgb)
        {
            byte _GetBValue;
            // Shifts blue down into the low byte; the byte cast drops any bits above 23.
            _GetBValue = (byte)(rgb >> 16);
            return _GetBValue;
        }

        internal static void InitializeUnit()
        {
        }
        /// <summary>
        /// Each field pairs a Win32 or Delphi type name with the .NET type used for it: TLogFont
        /// and LOGFONT both map to tagLOGFONT, BOOL maps to LongBool, and callback or security
        /// pointer names map to IntPtr.
        /// </summary>
        sealed class Win32TypeAliases
        {
            Elrevia.Delphi.LongBool BOOL;
            IntPtr PSID;
            IntPtr PSECURITY_DESCRIPTOR;
            IntPtr FARPROC;
            IntPtr TFarProc;
            IntPtr PROC_22;
            Elrevia.Vcl.TPoint TPoint;
            Elrevia.Vcl.TRect TRect;
            Elrevia.Vcl.TPoint tagPoint;
            Elrevia.Vcl.TPoint _POINTL;
            Elrevia.Vcl.TPoint TPointL;
            IntPtr ENUMRESTYPEPROC;
            IntPtr ENUMRESNAMEPROC;
            IntPtr ENUMRESLANGPROC;
            IntPtr TWinTrustSubject;
            Elrevia.Vcl.tagRGBTRIPLE TRGBTriple;
            Elrevia.Vcl.tagRGBTRIPLE RGBTRIPLE;
            Elrevia.Vcl.tagLOGBRUSH TLogBrush;
            Elrevia.Vcl.tagLOGBRUSH LOGBRUSH;
            Elrevia.Vcl.tagLOGBRUSH TPattern;
            Elrevia.Vcl.tagLOGFONT TLogFont;
            Elrevia.Vcl.tagLOGFONT LOGFONT;
            IntPtr HDEVNOTIFY;
        }
    }
}
