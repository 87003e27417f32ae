// Stand-in for the missing Win32 GDI (gdi32.dll) behind the framework's canvas: the handle table
// and the GDI objects it holds (device contexts over System.Drawing.Graphics, pens, brushes, fonts,
// regions, bitmaps, icons). The canvas (stubs/Graphics) and the managed side of the native shim
// (Gdi32.cs) both draw through these device contexts. Written from the code's callers.
using System;
using System.Collections.Generic;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using Sd = System.Drawing;

namespace Elrevia.Vcl
{
    /// <summary>The GDI handle table: handles are uint, as the code carries them.</summary>
    public static partial class GdiHandles
    {
        static readonly Dictionary<uint, object> Table = new Dictionary<uint, object>();
        static uint NextHandle = 0x100;

        internal static readonly uint StockPen, StockBrush, StockFont;

        static GdiHandles()
        {
            StockPen = Add(new GdiPen { Style = 0, Width = 1, Color = Sd.Color.Black });
            StockBrush = Add(new GdiBrush { Style = GdiBrush.BS_SOLID, Color = Sd.Color.White });
            StockFont = Add(new GdiFont(new tagLOGFONT { lfHeight = -11, lfWeight = 400, lfCharSet = 1, lfFaceName = "MS Sans Serif" }));
            // The native entry points are bound before the first handle can be handed out.
            Gdi32.Register();
        }

        internal static uint Add(object o)
        {
            lock (Table)
            {
                uint h = NextHandle++;
                Table[h] = o;
                return h;
            }
        }

        internal static object Get(uint h)
        {
            if (h == 0) return null;
            lock (Table)
            {
                object o;
                return Table.TryGetValue(h, out o) ? o : null;
            }
        }

        internal static T Get<T>(uint h) where T : class { return Get(h) as T; }

        internal static bool Remove(uint h)
        {
            object o;
            lock (Table)
            {
                if (!Table.TryGetValue(h, out o)) return false;
                Table.Remove(h);
            }
            IDisposable d = o as IDisposable;
            if (d != null) d.Dispose();
            return true;
        }

        /// <summary>Wraps a Graphics into a device context handle. The DC draws with the objects
        /// selected into it; its base clip is the Graphics' clip at this moment.</summary>
        public static uint CreateDC(Sd.Graphics g) { return Add(new GdiDC(g, null)); }

        internal static uint CreateBitmapDC(Sd.Bitmap b) { return Add(new GdiDC(Sd.Graphics.FromImage(b), b) { OwnsGraphics = true }); }

        /// <summary>The graphics over a window's image (TWinControl.GetDeviceGraphics): a DC made
        /// on one draws on the image and, outside a paint message, shows what it drew on the window.</summary>
        static readonly System.Runtime.CompilerServices.ConditionalWeakTable<Sd.Graphics, Tuple<Sd.Bitmap, Action>> Windows =
            new System.Runtime.CompilerServices.ConditionalWeakTable<Sd.Graphics, Tuple<Sd.Bitmap, Action>>();

        internal static Sd.Graphics OnWindowImage(Sd.Bitmap Image, Action Show)
        {
            Sd.Graphics g = Sd.Graphics.FromImage(Image);
            Windows.Add(g, Tuple.Create(Image, Show));
            return g;
        }

        internal static Tuple<Sd.Bitmap, Action> WindowImageOf(Sd.Graphics g)
        {
            Tuple<Sd.Bitmap, Action> w;
            return Windows.TryGetValue(g, out w) ? w : Tuple.Create<Sd.Bitmap, Action>(null, null);
        }

        public static void DeleteDC(uint dc)
        {
            GdiDC d = Get<GdiDC>(dc);
            if (d == null) return;
            lock (Table) Table.Remove(dc);
            d.Dispose();
        }

        public static Sd.Graphics GraphicsOf(uint dc)
        {
            GdiDC d = Get<GdiDC>(dc);
            return d == null ? null : d.G;
        }

        /// <summary>A COLORREF (0x00BBGGRR; system colours resolved first) as a System.Drawing colour.</summary>
        internal static Sd.Color ToColor(int color)
        {
            int rgb = Elrevia.Vcl.Units.Graphics.ColorToRGB((TColor)color);
            return Sd.Color.FromArgb(255, rgb & 0xFF, (rgb >> 8) & 0xFF, (rgb >> 16) & 0xFF);
        }

        internal static int ToColorRef(Sd.Color c) { return c.R | (c.G << 8) | (c.B << 16); }
    }

    /// <summary>A logical pen (CreatePen / ExtCreatePen).</summary>
    internal sealed class GdiPen
    {
        internal const int PS_NULL = 5, PS_GEOMETRIC = 0x10000;
        internal int Style;     // PS_* style, end cap and join bits
        internal int Width;
        internal Sd.Color Color;

        /// <summary>A System.Drawing pen for this logical pen, or null for the null pen. The colour
        /// goes through Map (used for raster operations on windows).</summary>
        internal Sd.Pen Make(Func<Sd.Color, Sd.Color> Map)
        {
            int style = Style & 0xF;
            if (style == PS_NULL) return null;
            Sd.Pen p = new Sd.Pen(Map(Color), Math.Max(1, Width));
            switch (style)
            {
                case 1: p.DashStyle = DashStyle.Dash; break;
                case 2: p.DashStyle = DashStyle.Dot; break;
                case 3: p.DashStyle = DashStyle.DashDot; break;
                case 4: p.DashStyle = DashStyle.DashDotDot; break;
            }
            if ((Style & PS_GEOMETRIC) != 0)
            {
                int cap = Style & 0xF00, join = Style & 0xF000;
                LineCap lc = cap == 0x100 ? LineCap.Square : cap == 0x200 ? LineCap.Flat : LineCap.Round;
                p.SetLineCap(lc, lc, DashCap.Flat);
                p.LineJoin = join == 0x1000 ? LineJoin.Bevel : join == 0x2000 ? LineJoin.Miter : LineJoin.Round;
            }
            return p;
        }
    }

    /// <summary>A logical brush (solid, null, hatched or pattern).</summary>
    internal sealed class GdiBrush : IDisposable
    {
        internal const int BS_SOLID = 0, BS_NULL = 1, BS_HATCHED = 2, BS_PATTERN = 3;
        internal int Style;
        internal Sd.Color Color;
        internal int Hatch;
        internal Sd.Bitmap Pattern;

        static readonly HatchStyle[] Hatches =
        {
            HatchStyle.Horizontal, HatchStyle.Vertical, HatchStyle.ForwardDiagonal,
            HatchStyle.BackwardDiagonal, HatchStyle.Cross, HatchStyle.DiagonalCross,
        };

        /// <summary>A System.Drawing brush, or null for the null brush. Hatch gaps take the DC's
        /// background colour when its background mode is opaque.</summary>
        internal Sd.Brush Make(GdiDC dc, Func<Sd.Color, Sd.Color> Map)
        {
            switch (Style)
            {
                case BS_NULL: return null;
                case BS_HATCHED:
                    return new HatchBrush(Hatches[Math.Max(0, Math.Min(5, Hatch))], Map(Color),
                        dc.BkMode == GdiDC.OPAQUE ? Map(dc.BkColor) : Sd.Color.Transparent);
                case BS_PATTERN:
                    if (Pattern != null) return new Sd.TextureBrush(Pattern);
                    return new Sd.SolidBrush(Map(Color));
                default: return new Sd.SolidBrush(Map(Color));
            }
        }

        public void Dispose() { if (Pattern != null) Pattern.Dispose(); Pattern = null; }
    }

    /// <summary>A logical font: the LOGFONT it was made from and the System.Drawing font for it.</summary>
    internal sealed class GdiFont : IDisposable
    {
        internal tagLOGFONT Log;
        Sd.Font font;

        internal GdiFont(tagLOGFONT log) { Log = log; }

        internal Sd.FontStyle FontStyle
        {
            get
            {
                Sd.FontStyle s = Sd.FontStyle.Regular;
                if (Log.lfWeight >= 600) s |= Sd.FontStyle.Bold;
                if (Log.lfItalic != 0) s |= Sd.FontStyle.Italic;
                if (Log.lfUnderline != 0) s |= Sd.FontStyle.Underline;
                if (Log.lfStrikeOut != 0) s |= Sd.FontStyle.Strikeout;
                return s;
            }
        }

        internal Sd.Font Font
        {
            get
            {
                if (font != null) return font;
                Sd.FontFamily family;
                try { family = new Sd.FontFamily(string.IsNullOrEmpty(Log.lfFaceName) ? "MS Sans Serif" : Log.lfFaceName); }
                catch (ArgumentException) { family = Sd.FontFamily.GenericSansSerif; }
                Sd.FontStyle style = family.IsStyleAvailable(FontStyle) ? FontStyle : Sd.FontStyle.Regular;
                float em;
                if (Log.lfHeight < 0) em = -Log.lfHeight;
                else if (Log.lfHeight > 0)
                    em = Log.lfHeight * (float)family.GetEmHeight(style) / (family.GetCellAscent(style) + family.GetCellDescent(style));
                else em = 11;
                font = new Sd.Font(family, Math.Max(1f, em), style, Sd.GraphicsUnit.Pixel);
                return font;
            }
        }

        /// <summary>The cell height (ascent plus descent), which is the text height GDI reports.</summary>
        internal int CellHeight
        {
            get
            {
                Sd.FontFamily f = Font.FontFamily;
                Sd.FontStyle s = f.IsStyleAvailable(Font.Style) ? Font.Style : Sd.FontStyle.Regular;
                return (int)Math.Round(Font.Size * (f.GetCellAscent(s) + f.GetCellDescent(s)) / f.GetEmHeight(s));
            }
        }

        public void Dispose() { if (font != null) font.Dispose(); font = null; }
    }

    /// <summary>A region (CreatePolygonRgn and friends).</summary>
    internal sealed class GdiRegion : IDisposable
    {
        internal Sd.Region Region;
        public void Dispose() { if (Region != null) Region.Dispose(); Region = null; }
    }

    /// <summary>A bitmap handed out as an HBITMAP (TBitmap.Handle).</summary>
    internal sealed class GdiBitmap
    {
        internal Sd.Bitmap Bitmap;
    }

    /// <summary>An icon handed out as an HICON (LoadIcon, TIcon.Handle).</summary>
    internal sealed class GdiIcon
    {
        internal Sd.Icon Icon;
    }

    /// <summary>A device context: a Graphics plus the GDI state selected into it (pen, brush, font,
    /// background mode and colour, text colour, raster operation, clip, current position and the
    /// path bracket). When it draws on a bitmap it knows (a bitmap's or a window's image),
    /// raster operations other than copy are done on the bitmap's pixels.</summary>
    internal sealed class GdiDC : IDisposable
    {
        internal const int TRANSPARENT = 1, OPAQUE = 2;
        internal const int R2_NOT = 6, R2_XORPEN = 7, R2_NOP = 11, R2_COPYPEN = 13, R2_NOTXORPEN = 10;

        internal Sd.Graphics G;
        internal Sd.Bitmap Target;
        internal Action Show;
        internal bool OwnsGraphics;
        internal Sd.Region BaseClip;
        internal uint Pen, Brush, Font;
        internal int BkMode = OPAQUE;
        internal Sd.Color BkColor = Sd.Color.White;
        internal Sd.Color TextColor = Sd.Color.Black;
        internal int Rop2 = R2_COPYPEN;
        internal int PolyFillMode = 1;
        internal int MapMode = 1;
        internal bool Printer;
        internal bool Screen;
        internal int Dpi = 96;
        internal Sd.Size DeviceSize;
        internal Sd.PointF Pos;
        internal GraphicsPath Path;
        internal bool PathOpen;

        internal GdiDC(Sd.Graphics g, Sd.Bitmap target)
        {
            Rebind(g);
            if (target != null) Target = target;
            Pen = GdiHandles.StockPen;
            Brush = GdiHandles.StockBrush;
            Font = GdiHandles.StockFont;
        }

        /// <summary>Moves the DC onto other graphics of the same surface (the selected objects
        /// and modes stay; the clip becomes the new graphics' clip). On a window's image it draws
        /// on the image.</summary>
        internal void Rebind(Sd.Graphics g)
        {
            G = g;
            Tuple<Sd.Bitmap, Action> w = GdiHandles.WindowImageOf(g);
            Target = w.Item1;
            Show = w.Item2;
            BaseClip = g.Clip;
            G.SmoothingMode = SmoothingMode.None;
        }

        public void Dispose()
        {
            if (Path != null) Path.Dispose();
            Path = null;
            if (OwnsGraphics && G != null) G.Dispose();
            G = null;
        }

        internal GdiPen CurrentPen { get { return GdiHandles.Get<GdiPen>(Pen) ?? GdiHandles.Get<GdiPen>(GdiHandles.StockPen); } }
        internal GdiBrush CurrentBrush { get { return GdiHandles.Get<GdiBrush>(Brush) ?? GdiHandles.Get<GdiBrush>(GdiHandles.StockBrush); } }
        internal GdiFont CurrentFont { get { return GdiHandles.Get<GdiFont>(Font) ?? GdiHandles.Get<GdiFont>(GdiHandles.StockFont); } }

        // ---- the path bracket ----

        internal void BeginPath()
        {
            if (Path != null) Path.Dispose();
            Path = new GraphicsPath();
            PathOpen = true;
        }

        internal bool EndPath()
        {
            if (!PathOpen) return false;
            PathOpen = false;
            return true;
        }

        internal void FlattenPath() { if (Path != null) Path.Flatten(); }

        /// <summary>Hands out the path's points with their GDI point types (PT_MOVETO 6,
        /// PT_LINETO 2, PT_BEZIERTO 4, PT_CLOSEFIGURE 1 or-ed in); with Size 0 only the count.</summary>
        internal int GetPath(IntPtr Points, IntPtr Types, int Size)
        {
            if (Path == null || PathOpen) return -1;
            if (Path.PointCount == 0) return 0;
            Sd.PointF[] pts = Path.PathPoints;
            byte[] types = Path.PathTypes;
            if (Size == 0) return pts.Length;
            if (Size < pts.Length) return -1;
            int[] xy = new int[pts.Length * 2];
            byte[] t = new byte[pts.Length];
            for (int i = 0; i < pts.Length; i++)
            {
                xy[2 * i] = (int)Math.Round(pts[i].X);
                xy[2 * i + 1] = (int)Math.Round(pts[i].Y);
                int kind = types[i] & 0x7;
                t[i] = (byte)(kind == 0 ? 6 : kind == 3 ? 4 : 2);
                if ((types[i] & 0x80) != 0) t[i] |= 1;
            }
            if (Points != IntPtr.Zero) Marshal.Copy(xy, 0, Points, xy.Length);
            if (Types != IntPtr.Zero) Marshal.Copy(t, 0, Types, t.Length);
            return pts.Length;
        }

        GraphicsPath TakePath()
        {
            GraphicsPath p = Path;
            Path = null;
            PathOpen = false;
            if (p != null) p.FillMode = PolyFillMode == 2 ? FillMode.Winding : FillMode.Alternate;
            return p;
        }

        internal bool StrokePath() { return PaintPath(false, true); }
        internal bool StrokeAndFillPath() { return PaintPath(true, true); }

        bool PaintPath(bool fill, bool stroke)
        {
            if (PathOpen || Path == null) return false;
            using (GraphicsPath p = TakePath()) Paint(p, fill, stroke);
            return true;
        }

        // ---- drawing; while the path bracket is open, the figures go into the path ----

        internal void MoveTo(int X, int Y)
        {
            Pos = new Sd.PointF(X, Y);
            if (PathOpen) Path.StartFigure();
        }

        internal void LineTo(int X, int Y)
        {
            Sd.PointF to = new Sd.PointF(X, Y);
            if (PathOpen)
                Path.AddLine(Pos, to);
            else
                using (GraphicsPath p = new GraphicsPath())
                {
                    p.AddLine(Pos, to);
                    Paint(p, false, true);
                }
            Pos = to;
        }

        internal void Figure(Action<GraphicsPath> Build, bool Fill, bool Stroke)
        {
            if (PathOpen)
            {
                Path.StartFigure();
                Build(Path);
                return;
            }
            using (GraphicsPath p = new GraphicsPath())
            {
                p.FillMode = PolyFillMode == 2 ? FillMode.Winding : FillMode.Alternate;
                Build(p);
                Paint(p, Fill, Stroke);
            }
        }

        internal static Sd.Point[] ToPoints(TPoint[] Points, int Count)
        {
            int n = Math.Min(Count, Points == null ? 0 : Points.Length);
            Sd.Point[] r = new Sd.Point[n];
            for (int i = 0; i < n; i++) r[i] = new Sd.Point(Points[i].X, Points[i].Y);
            return r;
        }

        internal void Polygon(Sd.Point[] pts)
        {
            if (pts.Length < 2) return;
            Figure(p => p.AddPolygon(pts), true, true);
        }

        internal void PolyBezier(Sd.Point[] pts)
        {
            if (pts.Length < 4) return;
            int n = 1 + (pts.Length - 1) / 3 * 3;
            if (n != pts.Length) Array.Resize(ref pts, n);
            Figure(p => p.AddBeziers(pts), false, true);
        }

        /// <summary>GDI rectangles exclude the right and bottom edges, so the outline runs along
        /// Right-1 and Bottom-1.</summary>
        static Sd.Rectangle Box(int l, int t, int r, int b)
        {
            if (r < l) { int s = l; l = r; r = s; }
            if (b < t) { int s = t; t = b; b = s; }
            return new Sd.Rectangle(l, t, Math.Max(0, r - l - 1), Math.Max(0, b - t - 1));
        }

        internal void Rectangle(int l, int t, int r, int b)
        {
            Sd.Rectangle box = Box(l, t, r, b);
            Figure(p => p.AddRectangle(box), true, true);
        }

        internal void Ellipse(int l, int t, int r, int b)
        {
            Sd.Rectangle box = Box(l, t, r, b);
            Figure(p => p.AddEllipse(box), true, true);
        }

        /// <summary>Arc: the elliptic arc inside the box, counter-clockwise from the ray through
        /// (x3,y3) to the ray through (x4,y4).</summary>
        internal void Arc(int l, int t, int r, int b, int x3, int y3, int x4, int y4)
        {
            Sd.Rectangle box = Box(l, t, r, b);
            if (box.Width <= 0 || box.Height <= 0) return;
            double cx = box.Left + box.Width / 2.0, cy = box.Top + box.Height / 2.0;
            double a1 = Angle(x3 - cx, y3 - cy, box), a2 = Angle(x4 - cx, y4 - cy, box);
            // Screen angles grow clockwise; the arc runs counter-clockwise from a1 to a2.
            double sweep = a1 - a2;
            if (sweep <= 0) sweep += 360;
            Figure(p => p.AddArc(box, (float)a1, (float)-sweep), false, true);
        }

        static double Angle(double dx, double dy, Sd.Rectangle box)
        {
            // The angle of the point on the ellipse in the direction (dx,dy), in the parameter
            // space that AddArc uses (degrees, clockwise on screen).
            double a = Math.Atan2(dy * box.Width, dx * box.Height) * 180 / Math.PI;
            return a < 0 ? a + 360 : a;
        }

        /// <summary>Fills a rectangle with a brush; not a path figure, and not affected by the
        /// raster operation.</summary>
        internal void FillRect(int l, int t, int r, int b, uint BrushHandle)
        {
            GdiBrush gb = GdiHandles.Get<GdiBrush>(BrushHandle);
            if (gb == null || r <= l || b <= t) return;
            using (Sd.Brush br = gb.Make(this, c => c))
                if (br != null) G.FillRectangle(br, l, t, r - l, b - t);
            Flush();
        }

        internal void FrameRect(int l, int t, int r, int b, uint BrushHandle)
        {
            FillRect(l, t, r, t + 1, BrushHandle);
            FillRect(l, b - 1, r, b, BrushHandle);
            FillRect(l, t, l + 1, b, BrushHandle);
            FillRect(r - 1, t, r, b, BrushHandle);
        }

        internal void FillRegion(Sd.Region rgn, uint BrushHandle)
        {
            GdiBrush gb = GdiHandles.Get<GdiBrush>(BrushHandle);
            if (gb == null) return;
            using (Sd.Brush br = gb.Make(this, c => c))
                if (br != null) G.FillRegion(br, rgn);
            Flush();
        }

        internal static readonly Sd.StringFormat TextFormat = MakeTextFormat();

        static Sd.StringFormat MakeTextFormat()
        {
            Sd.StringFormat f = (Sd.StringFormat)Sd.StringFormat.GenericTypographic.Clone();
            f.FormatFlags |= Sd.StringFormatFlags.MeasureTrailingSpaces | Sd.StringFormatFlags.NoWrap;
            return f;
        }

        /// <summary>The extent of a string in the selected font (unrotated).</summary>
        internal Sd.Size TextExtent(string s)
        {
            GdiFont f = CurrentFont;
            int w = 0;
            if (!string.IsNullOrEmpty(s))
                w = (int)Math.Ceiling(G.MeasureString(s, f.Font, int.MaxValue, TextFormat).Width);
            return new Sd.Size(w, f.CellHeight);
        }

        /// <summary>TextOut: the top-left of the text cell at (X,Y), the baseline turned by the
        /// font's escapement (tenths of a degree, counter-clockwise). The background box is filled
        /// when the background mode is opaque. In a path bracket the glyph outlines go into the path.</summary>
        internal void TextOut(int X, int Y, string s)
        {
            if (string.IsNullOrEmpty(s)) return;
            GdiFont f = CurrentFont;
            using (Matrix m = new Matrix())
            {
                m.Translate(X, Y);
                m.Rotate(-f.Log.lfEscapement / 10f);
                if (PathOpen)
                {
                    using (GraphicsPath gp = new GraphicsPath())
                    {
                        gp.AddString(s, f.Font.FontFamily, (int)f.Font.Style, f.Font.Size, new Sd.PointF(0, 0), TextFormat);
                        gp.Transform(m);
                        Path.AddPath(gp, false);
                    }
                    return;
                }
                Matrix saved = G.Transform;
                try
                {
                    Matrix t = G.Transform;
                    t.Multiply(m);
                    G.Transform = t;
                    if (BkMode == OPAQUE)
                    {
                        Sd.Size ext = TextExtent(s);
                        using (Sd.SolidBrush bk = new Sd.SolidBrush(BkColor)) G.FillRectangle(bk, 0, 0, ext.Width, ext.Height);
                    }
                    using (Sd.SolidBrush fg = new Sd.SolidBrush(TextColor))
                        G.DrawString(s, f.Font, fg, 0, 0, TextFormat);
                }
                finally
                {
                    G.Transform = saved;
                }
            }
            Flush();
        }

        /// <summary>Draws part of an image into a rectangle (BitBlt/StretchBlt with SRCCOPY).</summary>
        internal void DrawImage(Sd.Image img, Sd.Rectangle dest, Sd.Rectangle src, ImageAttributes attrs)
        {
            InterpolationMode im = G.InterpolationMode;
            PixelOffsetMode pm = G.PixelOffsetMode;
            G.InterpolationMode = InterpolationMode.NearestNeighbor;
            G.PixelOffsetMode = PixelOffsetMode.Half;
            Sd.Bitmap bmp = img as Sd.Bitmap, stretched = null;
            if (bmp != null && dest.Width > 0 && dest.Height > 0 && src.Width > 0 && src.Height > 0 && dest.Size != src.Size
                && new Sd.Rectangle(0, 0, bmp.Width, bmp.Height).Contains(src))
            {
                stretched = Stretch(bmp, src, dest.Width, dest.Height);
                img = stretched;
                src = new Sd.Rectangle(0, 0, dest.Width, dest.Height);
            }
            try
            {
                G.DrawImage(img, dest, src.X, src.Y, src.Width, src.Height, Sd.GraphicsUnit.Pixel, attrs);
            }
            finally
            {
                G.InterpolationMode = im;
                G.PixelOffsetMode = pm;
                if (stretched != null) stretched.Dispose();
            }
            Flush();
        }

        /// <summary>Stretches part of a bitmap pixel by pixel, as StretchBlt does: libgdiplus
        /// blends a stretched image's edges with what lies outside it, whatever the interpolation
        /// mode.</summary>
        static Sd.Bitmap Stretch(Sd.Bitmap img, Sd.Rectangle src, int w, int h)
        {
            Sd.Bitmap r = new Sd.Bitmap(w, h, PixelFormat.Format32bppArgb);
            BitmapData sd = img.LockBits(src, ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
            BitmapData rd = r.LockBits(new Sd.Rectangle(0, 0, w, h), ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
            int row = sd.Stride / 4;
            int[] s = new int[row * src.Height], d = new int[w * h];
            Marshal.Copy(sd.Scan0, s, 0, s.Length);
            for (int y = 0; y < h; y++)
                for (int x = 0; x < w; x++)
                    d[y * w + x] = s[y * src.Height / h * row + x * src.Width / w];
            Marshal.Copy(d, 0, rd.Scan0, d.Length);
            img.UnlockBits(sd);
            r.UnlockBits(rd);
            return r;
        }

        internal void SetPixel(int X, int Y, Sd.Color c)
        {
            if (Target != null && G.Transform.IsIdentity)
            {
                if (X >= 0 && Y >= 0 && X < Target.Width && Y < Target.Height && G.IsVisible(X, Y))
                    Target.SetPixel(X, Y, c);
                Flush();
                return;
            }
            using (Sd.SolidBrush b = new Sd.SolidBrush(c)) G.FillRectangle(b, X, Y, 1, 1);
            Flush();
        }

        internal Sd.Color GetPixel(int X, int Y)
        {
            Sd.Point[] p = { new Sd.Point(X, Y) };
            using (Matrix m = G.Transform) m.TransformPoints(p);
            if (Target != null && p[0].X >= 0 && p[0].Y >= 0 && p[0].X < Target.Width && p[0].Y < Target.Height)
                return Target.GetPixel(p[0].X, p[0].Y);
            return Sd.Color.White;
        }

        internal void SelectClip(Sd.Region rgn)
        {
            Sd.Region r = BaseClip.Clone();
            if (rgn != null) r.Intersect(rgn);
            G.Clip = r;
        }

        /// <summary>What was drawn goes out: on a window's image outside a paint message it is
        /// shown on the window.</summary>
        void Flush()
        {
            if (Show != null) Show();
            else if (Target == null) G.Flush();
        }

        /// <summary>Fills and/or strokes a figure with the selected brush and pen, through the
        /// raster operation: copy draws directly; XOR, NOTXOR and NOT combine with the pixels of
        /// the bitmap or window image the DC draws on; on other graphics they assume a white
        /// background (the pixels underneath cannot be read back).</summary>
        internal void Paint(GraphicsPath fig, bool fill, bool stroke)
        {
            if (Rop2 == R2_NOP) return;
            bool combine = Rop2 == R2_XORPEN || Rop2 == R2_NOTXORPEN || Rop2 == R2_NOT;
            if (!combine)
            {
                Draw(G, fig, fill, stroke, c => c);
                Flush();
                return;
            }
            if (Target == null)
            {
                Func<Sd.Color, Sd.Color> map;
                if (Rop2 == R2_XORPEN) map = c => Sd.Color.FromArgb(255 - c.R, 255 - c.G, 255 - c.B);
                else if (Rop2 == R2_NOT) map = c => Sd.Color.Black;
                else map = c => c;
                Draw(G, fig, fill, stroke, map);
                Flush();
                return;
            }
            // Render the figure into a mask over its bounds, then combine pixel by pixel.
            Sd.RectangleF wb;
            using (Sd.Pen wp = new Sd.Pen(Sd.Color.Black, Math.Max(1, CurrentPen.Width) + 2))
                wb = fig.GetBounds(G.Transform, wp);
            Sd.Rectangle area = Sd.Rectangle.Intersect(new Sd.Rectangle(0, 0, Target.Width, Target.Height),
                Sd.Rectangle.FromLTRB((int)Math.Floor(wb.Left) - 1, (int)Math.Floor(wb.Top) - 1, (int)Math.Ceiling(wb.Right) + 2, (int)Math.Ceiling(wb.Bottom) + 2));
            if (area.Width <= 0 || area.Height <= 0) return;
            using (Sd.Bitmap mask = new Sd.Bitmap(area.Width, area.Height, PixelFormat.Format32bppArgb))
            {
                using (Sd.Graphics mg = Sd.Graphics.FromImage(mask))
                {
                    mg.Clear(Sd.Color.Transparent);
                    mg.SmoothingMode = SmoothingMode.None;
                    Matrix t = new Matrix();
                    t.Translate(-area.X, -area.Y);
                    t.Multiply(G.Transform);
                    mg.Transform = t;
                    using (Sd.Region clip = G.Clip)
                    {
                        if (!clip.IsInfinite(G))
                        {
                            Sd.Region c = clip.Clone();
                            c.Transform(G.Transform);
                            c.Translate(-area.X, -area.Y);
                            mg.ResetTransform();
                            mg.Clip = c;
                            mg.Transform = t;
                        }
                    }
                    Draw(mg, fig, fill, stroke, c => c);
                }
                Combine(mask, area);
            }
            Flush();
        }

        void Combine(Sd.Bitmap mask, Sd.Rectangle area)
        {
            // Only the pixels the figure covers are read and written in the target (locking a
            // part of it is no use: libgdiplus writes a locked part back only when it starts at
            // the origin, and locking all of it for each figure is slow).
            BitmapData md = mask.LockBits(new Sd.Rectangle(0, 0, area.Width, area.Height), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
            try
            {
                int[] m = new int[area.Width];
                for (int y = 0; y < area.Height; y++)
                {
                    Marshal.Copy(md.Scan0 + y * md.Stride, m, 0, area.Width);
                    for (int x = 0; x < area.Width; x++)
                    {
                        if ((m[x] & unchecked((int)0xFF000000)) == 0) continue;
                        int t = Target.GetPixel(area.X + x, area.Y + y).ToArgb(), rgb;
                        if (Rop2 == R2_XORPEN) rgb = (t ^ m[x]) & 0xFFFFFF;
                        else if (Rop2 == R2_NOTXORPEN) rgb = ~(t ^ m[x]) & 0xFFFFFF;
                        else rgb = ~t & 0xFFFFFF;
                        Target.SetPixel(area.X + x, area.Y + y, Sd.Color.FromArgb(unchecked((int)0xFF000000) | rgb));
                    }
                }
            }
            finally
            {
                mask.UnlockBits(md);
            }
        }

        void Draw(Sd.Graphics g, GraphicsPath fig, bool fill, bool stroke, Func<Sd.Color, Sd.Color> map)
        {
            if (fill)
                using (Sd.Brush b = CurrentBrush.Make(this, map))
                    if (b != null) g.FillPath(b, fig);
            if (stroke)
                using (Sd.Pen p = CurrentPen.Make(map))
                    if (p != null) g.DrawPath(p, fig);
        }
    }
}
