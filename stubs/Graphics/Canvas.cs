// Stand-in for the missing drawing surface of the framework's Graphics unit: TPen, TBrush, TFont
// and TCanvas (and TControlCanvas from the Controls unit). A canvas draws through a GDI device
// context of stubs/Win32 (GdiHandles), so that Win32 calls made on its Handle (paths, clip
// regions, selected pens and fonts) act on the same drawing. Written from the code's callers.
using System;
using System.Drawing.Imaging;
using System.Threading;
using Elrevia.Delphi;
using Sd = System.Drawing;

namespace Elrevia.Vcl
{
    /// <summary>Base of pens, brushes and fonts: tells its owner (OnChange) when it changes and
    /// keeps the GDI handle made from it until then.</summary>
    public abstract partial class TGraphicsObject : MarshalByRefObject
    {
        internal TNotifyEvent FOnChange;
        internal uint FHandle;

        public void set_OnChange(TNotifyEvent Value) { FOnChange = Value; }

        /// <summary>Tells the owner; the handle made from the old state goes unless the change
        /// is not part of it (a font's colour, a pen's mode).</summary>
        protected void Changed(bool KeepHandle = false)
        {
            if (!KeepHandle) FreeHandle();
            if (FOnChange != null) FOnChange(this);
        }

        internal void FreeHandle()
        {
            if (FHandle != 0) GdiHandles.Remove(FHandle);
            FHandle = 0;
        }

        public void Free() { FreeHandle(); }
    }

    public partial class TPen : TGraphicsObject
    {
        TColor FColor = TColor.clBlack;
        int FWidth = 1;
        TPenStyle FStyle = TPenStyle.psSolid;
        TPenMode FMode = TPenMode.pmCopy;

        public TColor Color { get { return FColor; } set { if (FColor != value) { FColor = value; Changed(); } } }
        public int Width { get { return FWidth; } set { if (FWidth != value) { FWidth = value; Changed(); } } }
        public TPenStyle Style { get { return FStyle; } set { if (FStyle != value) { FStyle = value; Changed(); } } }

        /// <summary>The raster operation the pen draws with (a canvas setting kept in the pen).</summary>
        public TPenMode Mode { get { return FMode; } set { if (FMode != value) { FMode = value; Changed(true); } } }

        /// <summary>A cosmetic GDI pen of this colour, width and style.</summary>
        public uint Handle
        {
            get
            {
                if (FHandle == 0)
                    FHandle = GdiHandles.Add(new GdiPen { Style = (int)FStyle, Width = FWidth, Color = GdiHandles.ToColor((int)FColor) });
                return FHandle;
            }
        }

        public void Assign(MarshalByRefObject Source)
        {
            TPen p = Source as TPen;
            if (p == null) { TPersistentHelper.Assign(this, Source); return; }
            FColor = p.FColor; FWidth = p.FWidth; FStyle = p.FStyle; FMode = p.FMode;
            Changed();
        }
    }

    public partial class TBrush : TGraphicsObject
    {
        TColor FColor = TColor.clWhite;
        TBrushStyle FStyle = TBrushStyle.bsSolid;
        TBitmap FBitmap;

        public TColor Color
        {
            get { return FColor; }
            set { if (FColor != value || FStyle == TBrushStyle.bsClear) { FColor = value; if (FStyle == TBrushStyle.bsClear) FStyle = TBrushStyle.bsSolid; Changed(); } }
        }

        public TBrushStyle Style { get { return FStyle; } set { if (FStyle != value) { FStyle = value; Changed(); } } }

        /// <summary>A pattern bitmap; while set, the brush paints with it instead of its style.
        /// The brush does not own it.</summary>
        public TBitmap Bitmap { get { return FBitmap; } set { FBitmap = value; Changed(); } }

        public uint Handle
        {
            get
            {
                if (FHandle == 0)
                {
                    GdiBrush b = new GdiBrush { Color = GdiHandles.ToColor((int)FColor) };
                    if (FBitmap != null && FBitmap.Image != null)
                    {
                        b.Style = GdiBrush.BS_PATTERN;
                        b.Pattern = new Sd.Bitmap(FBitmap.Image);
                    }
                    else if (FStyle == TBrushStyle.bsSolid) b.Style = GdiBrush.BS_SOLID;
                    else if (FStyle == TBrushStyle.bsClear) b.Style = GdiBrush.BS_NULL;
                    else { b.Style = GdiBrush.BS_HATCHED; b.Hatch = (int)FStyle - (int)TBrushStyle.bsHorizontal; }
                    FHandle = GdiHandles.Add(b);
                }
                return FHandle;
            }
        }

        public void Assign(MarshalByRefObject Source)
        {
            TBrush b = Source as TBrush;
            if (b == null) { TPersistentHelper.Assign(this, Source); return; }
            FColor = b.FColor; FStyle = b.FStyle; FBitmap = b.FBitmap;
            Changed();
        }
    }

    public partial class TFont : TGraphicsObject
    {
        TColor FColor = TColor.clWindowText;
        int FHeight = -11;
        string FName = "MS Sans Serif";
        TFontStyles FStyle;
        TFontCharset FCharset = TFontCharset.DEFAULT_CHARSET;
        TFontPitch FPitch;
        int FPixelsPerInch = 96;

        public TColor Color { get { return FColor; } set { if (FColor != value) { FColor = value; Changed(true); } } }

        /// <summary>The character height in pixels, negative as LOGFONT has it.</summary>
        public int Height { get { return FHeight; } set { if (FHeight != value) { FHeight = value; Changed(); } } }

        /// <summary>The size in points at PixelsPerInch.</summary>
        public int Size
        {
            get { return -Gdi32.MulDiv(FHeight, 72, FPixelsPerInch); }
            set { Height = -Gdi32.MulDiv(value, FPixelsPerInch, 72); }
        }

        public string Name { get { return FName; } set { if (FName != value) { FName = value; Changed(); } } }
        public TFontStyles Style { get { return FStyle; } set { if (FStyle != value) { FStyle = value; Changed(); } } }
        public TFontCharset Charset { get { return FCharset; } set { if (FCharset != value) { FCharset = value; Changed(); } } }
        public TFontPitch Pitch { get { return FPitch; } set { if (FPitch != value) { FPitch = value; Changed(); } } }
        public int PixelsPerInch { get { return FPixelsPerInch; } set { FPixelsPerInch = value; } }

        /// <summary>The GDI font. Assigning a handle (one from CreateFontIndirect, say with an
        /// escapement) makes the font take it over: name, height, style, charset and pitch are
        /// read back from it and it is used as it is until the next change.</summary>
        public uint Handle
        {
            get
            {
                if (FHandle == 0)
                {
                    tagLOGFONT lf = new tagLOGFONT();
                    lf.lfHeight = FHeight;
                    lf.lfWeight = (FStyle & TFontStyles.fsBold) != 0 ? 700 : 400;
                    lf.lfItalic = (byte)((FStyle & TFontStyles.fsItalic) != 0 ? 1 : 0);
                    lf.lfUnderline = (byte)((FStyle & TFontStyles.fsUnderline) != 0 ? 1 : 0);
                    lf.lfStrikeOut = (byte)((FStyle & TFontStyles.fsStrikeOut) != 0 ? 1 : 0);
                    lf.lfCharSet = (byte)FCharset;
                    lf.lfPitchAndFamily = (byte)FPitch;
                    lf.lfFaceName = FName;
                    FHandle = GdiHandles.Add(new GdiFont(lf));
                }
                return FHandle;
            }
            set
            {
                if (value == FHandle) return;
                GdiFont f = GdiHandles.Get<GdiFont>(value);
                FreeHandle();
                if (f != null)
                {
                    tagLOGFONT lf = f.Log;
                    FHeight = lf.lfHeight;
                    FName = lf.lfFaceName;
                    FCharset = (TFontCharset)lf.lfCharSet;
                    FPitch = (TFontPitch)(lf.lfPitchAndFamily & 3);
                    FStyle = (lf.lfWeight >= 600 ? TFontStyles.fsBold : 0) | (lf.lfItalic != 0 ? TFontStyles.fsItalic : 0)
                        | (lf.lfUnderline != 0 ? TFontStyles.fsUnderline : 0) | (lf.lfStrikeOut != 0 ? TFontStyles.fsStrikeOut : 0);
                }
                FHandle = value;
                if (FOnChange != null) FOnChange(this);
            }
        }

        public void Assign(MarshalByRefObject Source)
        {
            TFont f = Source as TFont;
            if (f == null) { TPersistentHelper.Assign(this, Source); return; }
            // The font keeps its own resolution and takes the source's size in points.
            FColor = f.FColor; FName = f.FName; FStyle = f.FStyle; FCharset = f.FCharset; FPitch = f.FPitch;
            FHeight = f.FPixelsPerInch == FPixelsPerInch ? f.FHeight : -Gdi32.MulDiv(f.Size, FPixelsPerInch, 72);
            Changed();
        }
    }

    /// <summary>A drawing surface over a GDI device context. The pen, brush and font are
    /// selected into the DC whenever they change (and when the DC is attached), the pen mode
    /// becoming the DC's raster operation and the brush style its background mode, as the
    /// framework's canvas does.</summary>
    public partial class TCanvas : MarshalByRefObject
    {
        internal uint FHandle;
        internal uint FOwnDC;
        readonly TPen FPen = new TPen();
        readonly TBrush FBrush = new TBrush();
        readonly TFont FFont = new TFont();
        int FLockCount;

        static readonly int[] PenModes = { 1, 16, 11, 6, 13, 4, 14, 5, 12, 3, 15, 2, 9, 8, 7, 10 };

        static TCanvas()
        {
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(GdiHandles).TypeHandle);
        }

        public TCanvas()
        {
            FPen.set_OnChange(s => { if (FHandle != 0) RealizePen(); });
            FBrush.set_OnChange(s => { if (FHandle != 0) RealizeBrush(); });
            FFont.set_OnChange(s => { if (FHandle != 0) RealizeFont(); });
        }

        public TPen Pen { get { return FPen; } set { FPen.Assign(value); } }
        public TBrush Brush { get { return FBrush; } set { FBrush.Assign(value); } }
        public TFont Font { get { return FFont; } set { FFont.Assign(value); } }

        /// <summary>The device context. Reading it makes one when the canvas can (a bitmap's or a
        /// control's canvas) or takes up the one it made before; assigning one draws on that DC
        /// until another (or 0) is assigned. The DC a canvas made stays its own until freed.</summary>
        public uint Handle
        {
            get { RequireHandle(); return FHandle; }
            set
            {
                if (value == FHandle) return;
                if (value != 0 && value != FOwnDC && FOwnDC != 0) OwnDCLeft();
                FHandle = value;
                if (value == 0) return;
                if (value == FOwnDC) OwnDCTakenUp();
                Realize();
            }
        }

        /// <summary>The canvas goes to draw on a DC it was given; its own waits.</summary>
        internal virtual void OwnDCLeft() { }

        /// <summary>The canvas draws on its own DC again.</summary>
        internal virtual void OwnDCTakenUp() { }

        /// <summary>Makes a device context for canvases that can have their own.</summary>
        protected internal virtual void CreateHandle() { }

        internal void SetOwnHandle(uint dc)
        {
            FOwnDC = dc;
            Handle = dc;
        }

        /// <summary>Deletes the DC the canvas made (and stops drawing on it).</summary>
        internal virtual void FreeHandle()
        {
            if (FOwnDC == 0) return;
            if (FHandle == FOwnDC) FHandle = 0;
            GdiHandles.DeleteDC(FOwnDC);
            FOwnDC = 0;
        }

        internal GdiDC DC
        {
            get
            {
                RequireHandle();
                GdiDC d = GdiHandles.Get<GdiDC>(FHandle);
                if (d == null) throw new InvalidOperationException(Elrevia.Vcl.Units.Consts.SNoCanvasHandle);
                return d;
            }
        }

        /// <summary>Lets a canvas move its own DC onto a better surface before it is used.</summary>
        internal virtual void CheckOwnDC() { }

        void RequireHandle()
        {
            CheckOwnDC();
            if (FHandle == 0)
            {
                if (FOwnDC != 0) Handle = FOwnDC;
                else CreateHandle();
            }
            if (FHandle == 0) throw new InvalidOperationException(Elrevia.Vcl.Units.Consts.SNoCanvasHandle);
        }

        void Realize() { RealizePen(); RealizeBrush(); RealizeFont(); }

        void RealizePen()
        {
            GdiDC d = GdiHandles.Get<GdiDC>(FHandle);
            if (d == null) return;
            d.Pen = FPen.Handle;
            d.Rop2 = PenModes[(int)FPen.Mode];
        }

        void RealizeBrush()
        {
            GdiDC d = GdiHandles.Get<GdiDC>(FHandle);
            if (d == null) return;
            d.Brush = FBrush.Handle;
            d.BkColor = GdiHandles.ToColor((int)FBrush.Color);
            d.BkMode = FBrush.Style == TBrushStyle.bsSolid ? GdiDC.OPAQUE : GdiDC.TRANSPARENT;
        }

        void RealizeFont()
        {
            GdiDC d = GdiHandles.Get<GdiDC>(FHandle);
            if (d == null) return;
            d.Font = FFont.Handle;
            d.TextColor = GdiHandles.ToColor((int)FFont.Color);
        }

        public void Lock() { Monitor.Enter(this); FLockCount++; }
        public void Unlock() { FLockCount--; Monitor.Exit(this); }

        public virtual void Free() { FreeHandle(); }

        /// <summary>The visible part of the surface, in its own coordinates.</summary>
        public TRect ClipRect
        {
            get
            {
                Sd.RectangleF r = DC.G.VisibleClipBounds;
                return new TRect((int)Math.Floor(r.Left), (int)Math.Floor(r.Top), (int)Math.Ceiling(r.Right), (int)Math.Ceiling(r.Bottom));
            }
        }

        /// <summary>The colour of one pixel (Pixels[X, Y]).</summary>
        public TColor this[int X, int Y]
        {
            get { return (TColor)GdiHandles.ToColorRef(DC.GetPixel(X, Y)); }
            set { DC.SetPixel(X, Y, GdiHandles.ToColor((int)value)); }
        }

        public void MoveTo(int X, int Y) { DC.MoveTo(X, Y); }
        public void LineTo(int X, int Y) { DC.LineTo(X, Y); }
        public void Polygon(TPoint[] Points) { DC.Polygon(GdiDC.ToPoints(Points, Points.Length)); }
        public void PolyBezier(TPoint[] Points) { DC.PolyBezier(GdiDC.ToPoints(Points, Points.Length)); }
        public void Rectangle(int X1, int Y1, int X2, int Y2) { DC.Rectangle(X1, Y1, X2, Y2); }
        public void Rectangle(TRect Rect) { DC.Rectangle(Rect.Left, Rect.Top, Rect.Right, Rect.Bottom); }
        public void Ellipse(int X1, int Y1, int X2, int Y2) { DC.Ellipse(X1, Y1, X2, Y2); }

        public void Arc(int X1, int Y1, int X2, int Y2, int X3, int Y3, int X4, int Y4)
        {
            DC.Arc(X1, Y1, X2, Y2, X3, Y3, X4, Y4);
        }

        public void FillRect(TRect Rect) { DC.FillRect(Rect.Left, Rect.Top, Rect.Right, Rect.Bottom, FBrush.Handle); }
        public void FrameRect(TRect Rect) { DC.FrameRect(Rect.Left, Rect.Top, Rect.Right, Rect.Bottom, FBrush.Handle); }

        public void TextOut(int X, int Y, string Text)
        {
            GdiDC d = DC;
            d.TextOut(X, Y, Text);
            d.Pos = new Sd.PointF(X + d.TextExtent(Text).Width, Y);
        }

        /// <summary>Writes the text at (X,Y) clipped to Rect, filling Rect with the brush first
        /// unless the brush is clear.</summary>
        public void TextRect(TRect Rect, int X, int Y, string Text)
        {
            GdiDC d = DC;
            Sd.Rectangle r = Sd.Rectangle.FromLTRB(Rect.Left, Rect.Top, Rect.Right, Rect.Bottom);
            Sd.Region saved = d.G.Clip;
            int bk = d.BkMode;
            try
            {
                d.G.SetClip(r, System.Drawing.Drawing2D.CombineMode.Intersect);
                if (FBrush.Style != TBrushStyle.bsClear) d.FillRect(Rect.Left, Rect.Top, Rect.Right, Rect.Bottom, FBrush.Handle);
                d.BkMode = GdiDC.TRANSPARENT;
                d.TextOut(X, Y, Text);
            }
            finally
            {
                d.BkMode = bk;
                d.G.Clip = saved;
            }
        }

        public int TextWidth(string Text) { return DC.TextExtent(Text).Width; }
        public int TextHeight(string Text) { return DC.TextExtent(Text).Height; }

        public void Draw(int X, int Y, TGraphic Graphic)
        {
            if (Graphic == null || Graphic.Empty) return;
            Graphic.Draw(this, new TRect(X, Y, X + Graphic.Width, Y + Graphic.Height));
        }

        public void StretchDraw(TRect Rect, TGraphic Graphic)
        {
            if (Graphic == null || Graphic.Empty) return;
            Graphic.Draw(this, Rect);
        }

        /// <summary>Copies a rectangle of another canvas into Dest, stretching it to fit. The
        /// source must be a bitmap's canvas (a window's pixels cannot be read back).</summary>
        public void CopyRect(TRect Dest, TCanvas Canvas, TRect Source)
        {
            Sd.Bitmap src = Canvas == null ? null : Canvas.DC.Target;
            if (src == null) return;
            DC.DrawImage(src, Sd.Rectangle.FromLTRB(Dest.Left, Dest.Top, Dest.Right, Dest.Bottom),
                Sd.Rectangle.FromLTRB(Source.Left, Source.Top, Source.Right, Source.Bottom), null);
        }

        /// <summary>Draws a System.Drawing image stretched into Rect, leaving out the pixels of
        /// TransparentColor when one is given.</summary>
        public void DrawImage(Sd.Image Image, TRect Rect, Sd.Color? TransparentColor)
        {
            using (ImageAttributes attrs = new ImageAttributes())
            {
                if (TransparentColor.HasValue) attrs.SetColorKey(TransparentColor.Value, TransparentColor.Value);
                DC.DrawImage(Image, Sd.Rectangle.FromLTRB(Rect.Left, Rect.Top, Rect.Right, Rect.Bottom),
                    new Sd.Rectangle(0, 0, Image.Width, Image.Height), attrs);
            }
        }
    }

    /// <summary>The canvas of a control. Inside a paint message the control is given a DC; at
    /// other times the canvas makes its own over the control's device graphics.</summary>
    public partial class TControlCanvas : TCanvas
    {
        TControl FControl;
        Sd.Graphics FGraphics;
        bool FStale;

        public TControl Control
        {
            get { return FControl; }
            set { if (FControl != value) { FreeHandle(); Handle = 0; FControl = value; } }
        }

        /// <summary>Where text is measured while the control has no window yet.</summary>
        static readonly Sd.Bitmap MeasureSurface = new Sd.Bitmap(1, 1);
        bool FMeasuring;

        protected internal override void CreateHandle()
        {
            if (FControl == null) return;
            Sd.Graphics g = FControl.GetDeviceGraphics();
            FMeasuring = g == null;
            if (g == null) g = Sd.Graphics.FromImage(MeasureSurface);
            FGraphics = g;
            SetOwnHandle(GdiHandles.CreateDC(g));
        }

        /// <summary>Once the control has a window, the DC made for measuring moves onto it.</summary>
        internal override void CheckOwnDC()
        {
            if (!FMeasuring || FOwnDC == 0 || FHandle != FOwnDC) return;
            Sd.Graphics g = FControl.GetDeviceGraphics();
            if (g == null) return;
            FMeasuring = false;
            GdiHandles.Get<GdiDC>(FOwnDC).Rebind(g);
            FGraphics.Dispose();
            FGraphics = g;
        }

        /// <summary>After a paint message lent the canvas another DC the control may have moved
        /// or changed size, so the canvas's own DC is put on fresh device graphics.</summary>
        internal override void OwnDCLeft() { FStale = true; }

        internal override void OwnDCTakenUp()
        {
            if (!FStale) return;
            FStale = false;
            Sd.Graphics g = FControl == null ? null : FControl.GetDeviceGraphics();
            if (g == null) return;
            GdiHandles.Get<GdiDC>(FOwnDC).Rebind(g);
            if (FGraphics != null && FGraphics != g) FGraphics.Dispose();
            FGraphics = g;
        }

        /// <summary>The text goes out left to right in every case: the stand-in draws no
        /// right-to-left reading order, so there are no text flags to update.</summary>
        public void UpdateTextFlags() { }

        internal override void FreeHandle()
        {
            base.FreeHandle();
            if (FGraphics != null) FGraphics.Dispose();
            FGraphics = null;
        }
    }
}
