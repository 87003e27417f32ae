// Stand-in for the missing Win32 DLLs behind the framework's DllImport declarations (gdi32,
// user32, kernel32, comctl32): the managed work that the native shim (stubs/native/win32shim.c)
// forwards each imported entry point to. The functions are registered with the shim once, from
// GdiHandles' static constructor. Written from the code's callers.
using System;
using System.Collections.Generic;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;
using Sd = System.Drawing;

namespace Elrevia.Vcl
{
    internal static class Gdi32
    {
        delegate int DcFn(uint DC);
        delegate int GetPathFn(uint DC, IntPtr Points, IntPtr Types, int Size);
        delegate uint CreatePolygonRgnFn(IntPtr Points, int Count, int FillMode);
        delegate int PtInRegionFn(uint Rgn, int X, int Y);
        delegate int FillRgnFn(uint DC, uint Rgn, uint Brush);
        delegate int SelectClipRgnFn(uint DC, uint Rgn);
        delegate int HandleFn(uint Handle);
        delegate uint CreateFontIndirectFn(IntPtr LogFont);
        delegate int GetObjectFn(uint Handle, int Size, IntPtr Buffer);
        delegate uint SelectObjectFn(uint DC, uint Obj);
        delegate uint ExtCreatePenFn(uint Style, uint Width, IntPtr LogBrush, uint Count, IntPtr Styles);
        delegate int DcIntFn(uint DC, int Value);
        delegate int TextOutFn(uint DC, int X, int Y, IntPtr Str, int Count);
        delegate int MulDivFn(int Number, int Numerator, int Denominator);
        delegate int PtrFn(IntPtr P);
        delegate int InflateRectFn(IntPtr Rect, int DX, int DY);
        delegate int MessageFn(uint Wnd, uint Msg, int WParam, int LParam);
        delegate void VoidFn();

        [DllImport("gdi32.dll")]
        static extern void shim_register(string Name, IntPtr Fn);

        /// <summary>The registered delegates, kept alive for the native side.</summary>
        static readonly List<Delegate> Registered = new List<Delegate>();

        internal static void Register()
        {
            Reg("BeginPath", new DcFn(dc => Dc(dc, d => { d.BeginPath(); return true; })));
            Reg("EndPath", new DcFn(dc => Dc(dc, d => d.EndPath())));
            Reg("FlattenPath", new DcFn(dc => Dc(dc, d => { d.FlattenPath(); return true; })));
            Reg("StrokePath", new DcFn(dc => Dc(dc, d => d.StrokePath())));
            Reg("StrokeAndFillPath", new DcFn(dc => Dc(dc, d => d.StrokeAndFillPath())));
            Reg("GetPath", new GetPathFn(GetPath));
            Reg("CreatePolygonRgn", new CreatePolygonRgnFn(CreatePolygonRgn));
            Reg("PtInRegion", new PtInRegionFn(PtInRegion));
            Reg("FillRgn", new FillRgnFn(FillRgn));
            Reg("SelectClipRgn", new SelectClipRgnFn(SelectClipRgn));
            Reg("DeleteObject", new HandleFn(DeleteObject));
            Reg("CreateFontIndirect", new CreateFontIndirectFn(CreateFontIndirect));
            Reg("GetObject", new GetObjectFn(GetObject));
            Reg("SelectObject", new SelectObjectFn(SelectObject));
            Reg("ExtCreatePen", new ExtCreatePenFn(ExtCreatePen));
            Reg("SetBkMode", new DcIntFn(SetBkMode));
            Reg("TextOut", new TextOutFn(TextOut));
            Reg("GetDeviceCaps", new DcIntFn(GetDeviceCaps));
            Reg("MulDiv", new MulDivFn(MulDiv));
            Reg("GetCursorPos", new PtrFn(GetCursorPos));
            Reg("InflateRect", new InflateRectFn(InflateRect));
            Reg("SendMessage", new MessageFn((w, m, wp, lp) => Elrevia.Vcl.Units.Windows.SendMessage(w, m, wp, lp)));
            Reg("DefWindowProc", new MessageFn((w, m, wp, lp) => Elrevia.Vcl.Units.Windows.DefWindowProc(w, m, wp, lp)));
            // Windows Forms controls need no class registration, so the common controls are
            // always there.
            Reg("InitCommonControls", new VoidFn(() => { }));
            Reg("InitCommonControlsEx", new PtrFn(icc => 1));
        }

        static void Reg(string name, Delegate fn)
        {
            Registered.Add(fn);
            shim_register(name, Marshal.GetFunctionPointerForDelegate(fn));
        }

        static int Dc(uint dc, Func<GdiDC, bool> work)
        {
            GdiDC d = GdiHandles.Get<GdiDC>(dc);
            return d != null && work(d) ? 1 : 0;
        }

        static int GetPath(uint dc, IntPtr Points, IntPtr Types, int Size)
        {
            GdiDC d = GdiHandles.Get<GdiDC>(dc);
            return d == null ? -1 : d.GetPath(Points, Types, Size);
        }

        internal static TPoint[] ReadPoints(IntPtr Points, int Count)
        {
            int[] xy = new int[Math.Max(0, Count) * 2];
            if (xy.Length > 0) Marshal.Copy(Points, xy, 0, xy.Length);
            TPoint[] r = new TPoint[Math.Max(0, Count)];
            for (int i = 0; i < r.Length; i++) r[i] = new TPoint(xy[2 * i], xy[2 * i + 1]);
            return r;
        }

        /// <summary>A polygon region; fill mode 1 = ALTERNATE, 2 = WINDING.</summary>
        static uint CreatePolygonRgn(IntPtr Points, int Count, int FillMode)
        {
            if (Count < 2) return 0;
            Sd.Point[] pts = GdiDC.ToPoints(ReadPoints(Points, Count), Count);
            using (GraphicsPath p = new GraphicsPath(FillMode == 2 ? System.Drawing.Drawing2D.FillMode.Winding : System.Drawing.Drawing2D.FillMode.Alternate))
            {
                p.AddPolygon(pts);
                return GdiHandles.Add(new GdiRegion { Region = new Sd.Region(p) });
            }
        }

        static int PtInRegion(uint Rgn, int X, int Y)
        {
            GdiRegion r = GdiHandles.Get<GdiRegion>(Rgn);
            return r != null && r.Region.IsVisible(X, Y) ? 1 : 0;
        }

        static int FillRgn(uint dc, uint Rgn, uint Brush)
        {
            GdiDC d = GdiHandles.Get<GdiDC>(dc);
            GdiRegion r = GdiHandles.Get<GdiRegion>(Rgn);
            if (d == null || r == null) return 0;
            d.FillRegion(r.Region, Brush);
            return 1;
        }

        /// <summary>Clips the DC to the region (a copy); region 0 restores the DC's own clip.
        /// Returns SIMPLEREGION (2), or ERROR (0) for a bad DC.</summary>
        static int SelectClipRgn(uint dc, uint Rgn)
        {
            GdiDC d = GdiHandles.Get<GdiDC>(dc);
            if (d == null) return 0;
            GdiRegion r = GdiHandles.Get<GdiRegion>(Rgn);
            // Any nonzero handle that is not a region is treated like region 0 and restores the
            // base clip, and every valid DC gets 2. GDI instead returns ERROR for such a handle,
            // and NULLREGION or COMPLEXREGION when those apply.
            d.SelectClip(r == null ? null : r.Region);
            return 2;
        }

        static int DeleteObject(uint Handle)
        {
            if (Handle == GdiHandles.StockPen || Handle == GdiHandles.StockBrush || Handle == GdiHandles.StockFont)
                return 1;
            if (GdiHandles.Get(Handle) is GdiDC) return 0;
            return GdiHandles.Remove(Handle) ? 1 : 0;
        }

        static uint CreateFontIndirect(IntPtr LogFont)
        {
            if (LogFont == IntPtr.Zero) return 0;
            tagLOGFONT lf = (tagLOGFONT)Marshal.PtrToStructure(LogFont, typeof(tagLOGFONT));
            return GdiHandles.Add(new GdiFont(lf));
        }

        /// <summary>Fills a LOGFONT from a font handle; returns the bytes written (0 on error).</summary>
        static int GetObject(uint Handle, int Size, IntPtr Buffer)
        {
            GdiFont f = GdiHandles.Get<GdiFont>(Handle);
            int need = Marshal.SizeOf(typeof(tagLOGFONT));
            // Only font handles are read here. Pens, brushes, bitmaps and other objects give 0,
            // while GDI's GetObject fills a LOGPEN, LOGBRUSH or BITMAP for them.
            if (f == null) return 0;
            if (Buffer == IntPtr.Zero) return need;
            if (Size < need) return 0;
            Marshal.StructureToPtr(f.Log, Buffer, false);
            return need;
        }

        /// <summary>Selects a pen, brush, font or clip region into a DC and returns the object it
        /// replaces (for a region, the region type).</summary>
        internal static uint SelectObject(uint dc, uint Obj)
        {
            GdiDC d = GdiHandles.Get<GdiDC>(dc);
            object o = GdiHandles.Get(Obj);
            if (d == null || o == null) return 0;
            uint old;
            if (o is GdiPen) { old = d.Pen; d.Pen = Obj; return old; }
            if (o is GdiBrush) { old = d.Brush; d.Brush = Obj; return old; }
            if (o is GdiFont) { old = d.Font; d.Font = Obj; return old; }
            // A region is always reported as SIMPLEREGION whatever its shape. A bitmap cannot be
            // selected and falls through to 0. GDI returns the region's actual type and selects a
            // bitmap into a memory DC.
            if (o is GdiRegion) { d.SelectClip(((GdiRegion)o).Region); return 2; }
            return 0;
        }

        /// <summary>A pen from a style (PS_* with the geometric, end cap and join bits), a width
        /// and a LOGBRUSH colour.</summary>
        static uint ExtCreatePen(uint Style, uint Width, IntPtr LogBrush, uint Count, IntPtr Styles)
        {
            // Only lbColor is used. The brush style and hatch, and any user dash pattern passed in
            // Count and Styles, are ignored, though GDI honours them for geometric pens.
            tagLOGBRUSH lb = LogBrush == IntPtr.Zero ? default(tagLOGBRUSH) : (tagLOGBRUSH)Marshal.PtrToStructure(LogBrush, typeof(tagLOGBRUSH));
            return GdiHandles.Add(new GdiPen { Style = (int)Style, Width = (int)Width, Color = GdiHandles.ToColor((int)lb.lbColor) });
        }

        internal static int SetBkMode(uint dc, int Mode)
        {
            GdiDC d = GdiHandles.Get<GdiDC>(dc);
            if (d == null) return 0;
            int old = d.BkMode;
            d.BkMode = Mode;
            return old;
        }

        /// <summary>The string arrives as the platform's narrow characters (UTF-8 under Mono).</summary>
        static int TextOut(uint dc, int X, int Y, IntPtr Str, int Count)
        {
            GdiDC d = GdiHandles.Get<GdiDC>(dc);
            if (d == null) return 0;
            // The text is read up to its first zero byte, and Count then cuts it by characters
            // rather than bytes. GDI's TextOutA takes exactly Count bytes and needs no terminator.
            string s = Marshal.PtrToStringAnsi(Str) ?? "";
            if (Count >= 0 && Count < s.Length) s = s.Substring(0, Count);
            d.TextOut(X, Y, s);
            return 1;
        }

        /// <summary>Device capabilities: the printer's DC reports its page, every other DC the
        /// 96-dpi screen.</summary>
        static int GetDeviceCaps(uint dc, int Index)
        {
            GdiDC d = GdiHandles.Get<GdiDC>(dc);
            bool printer = d != null && d.Printer;
            // Window, memory and bitmap DCs all report 96 dpi and the primary screen's size, not
            // the size of their own surface.
            int dpi = printer ? d.Dpi : 96;
            Sd.Size size = printer ? d.DeviceSize : System.Windows.Forms.Screen.PrimaryScreen.Bounds.Size;
            switch (Index)
            {
                case 2: return printer ? 2 : 1;                                 // TECHNOLOGY: raster printer / display
                case 4: return (int)Math.Round(size.Width * 25.4 / dpi);        // HORZSIZE (mm)
                case 6: return (int)Math.Round(size.Height * 25.4 / dpi);       // VERTSIZE (mm)
                case 8: return size.Width;                                      // HORZRES
                case 10: return size.Height;                                    // VERTRES
                case 12: return 32;                                             // BITSPIXEL
                case 14: return 1;                                              // PLANES
                case 24: return -1;                                             // NUMCOLORS: more than 256
                case 38: return 0x1 | 0x8 | 0x800;                              // RASTERCAPS: BITBLT, BITMAP64, STRETCHBLT
                case 88: return dpi;                                            // LOGPIXELSX
                case 90: return dpi;                                            // LOGPIXELSY
                case 110: return size.Width;                                    // PHYSICALWIDTH
                case 111: return size.Height;                                   // PHYSICALHEIGHT
                case 112: return 0;                                             // PHYSICALOFFSETX
                case 113: return 0;                                             // PHYSICALOFFSETY
                default: return 0;
            }
        }

        /// <summary>Number * Numerator / Denominator with a 64-bit product, rounded to nearest;
        /// -1 when the denominator is zero or the result does not fit.</summary>
        internal static int MulDiv(int Number, int Numerator, int Denominator)
        {
            if (Denominator == 0) return -1;
            double r = Math.Round((double)((long)Number * Numerator) / Denominator, MidpointRounding.AwayFromZero);
            return r > int.MaxValue || r < int.MinValue ? -1 : (int)r;
        }

        static int GetCursorPos(IntPtr P)
        {
            Sd.Point p = System.Windows.Forms.Cursor.Position;
            Marshal.Copy(new[] { p.X, p.Y }, 0, P, 2);
            return 1;
        }

        static int InflateRect(IntPtr Rect, int DX, int DY)
        {
            if (Rect == IntPtr.Zero) return 0;
            int[] r = new int[4];
            Marshal.Copy(Rect, r, 0, 4);
            r[0] -= DX; r[1] -= DY; r[2] += DX; r[3] += DY;
            Marshal.Copy(r, 0, Rect, 4);
            return 1;
        }
    }
}
