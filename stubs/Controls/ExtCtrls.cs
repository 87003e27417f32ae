// Stand-in for the missing VCL.NET ExtCtrls, Buttons, Spin and colour box controls
// (Elrevia.Vcl.ExtCtrls/Buttons/Samples.Spin): TPanel (a windowed control that paints its bevels
// and caption), TImage and TSplitter (controls without a window, painted by their parent; the
// splitter resizes its neighbour by the mouse), TScrollBox (a scrolling WinForms panel),
// TSpeedButton (a control without a window, grouped by GroupIndex), TSpinEdit (NumericUpDown)
// and TColorBox (a combo box of colours).
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.InteropServices;
using Elrevia.Delphi;
using Elrevia.Vcl.Units;
using Math = System.Math;
using Wf = System.Windows.Forms;
using Sd = System.Drawing;

namespace Elrevia.Vcl
{
    /// <summary>
    /// Declares the bevel and border types and the panel, image, splitter, scroll box, speed
    /// button, spin edit and colour box controls. The panel, image, splitter and speed button paint
    /// themselves with System.Drawing on the Graphics behind their canvas handle. The scroll box,
    /// spin edit and colour box build a WinForms Panel, NumericUpDown or ComboBox in
    /// CreateWinControl, and their properties read or write that host while it exists.
    /// </summary>
    public enum TBevelCut : byte { bvNone, bvLowered, bvRaised, bvSpace }
    [Flags] public enum TBevelEdges : byte { beLeft = 1, beTop = 2, beRight = 4, beBottom = 8 }
    public enum TBevelKind : byte { bkNone, bkTile, bkSoft, bkFlat }
    /// <summary>A bevel width in pixels (1 and up).</summary>
    public partial struct TBevelWidth
    {
        readonly int FValue;
        public TBevelWidth(int Value) { FValue = Value; }
        public static implicit operator int(TBevelWidth Value) { return Value.FValue; }
        public static implicit operator TBevelWidth(int Value) { return new TBevelWidth(Value); }
    }

    /// <summary>A border width in pixels (0 and up).</summary>
    public partial struct TBorderWidth
    {
        readonly int FValue;
        public TBorderWidth(int Value) { FValue = Value; }
        public static implicit operator int(TBorderWidth Value) { return Value.FValue; }
        public static implicit operator TBorderWidth(int Value) { return new TBorderWidth(Value); }
        public static readonly TBorderWidth MinValue = new TBorderWidth(0);
    }

    // ---------------------------------------------------------------- panel

    [TUnitName("Elrevia.Vcl.ExtCtrls")]
    public partial class TCustomPanel : TCustomControl
    {
        internal TBevelCut FBevelOuter = TBevelCut.bvRaised, FBevelInner = TBevelCut.bvNone;
        internal int FBevelWidth = 1, FBorderWidth;
        internal TBorderStyle FBorderStyle = TBorderStyle.bsNone;
        internal TAlignment FAlignment = TAlignment.taCenter;

        public TCustomPanel(Component AOwner) : base(AOwner)
        {
            FControlStyle = TControlStyle.csAcceptsControls | TControlStyle.csCaptureMouse | TControlStyle.csClickEvents
                | TControlStyle.csSetCaption | TControlStyle.csOpaque | TControlStyle.csDoubleClicks | TControlStyle.csReplicatable;
            FWidth = 185; FHeight = 41;
        }

        public new TBevelCut BevelOuter { get { return FBevelOuter; } set { FBevelOuter = value; Realign(); Invalidate(); } }
        public new TBevelCut BevelInner { get { return FBevelInner; } set { FBevelInner = value; Realign(); Invalidate(); } }
        public new TBevelWidth BevelWidth { get { return FBevelWidth; } set { FBevelWidth = value; Realign(); Invalidate(); } }
        public new TBorderWidth BorderWidth { get { return FBorderWidth; } set { FBorderWidth = value; Realign(); Invalidate(); } }
        public TBorderStyle BorderStyle { get { return FBorderStyle; } set { FBorderStyle = value; Realign(); Invalidate(); } }
        public TAlignment Alignment { get { return FAlignment; } set { FAlignment = value; Invalidate(); } }

        int Inset()
        {
            int n = FBorderWidth + (FBorderStyle == TBorderStyle.bsSingle ? 2 : 0);
            if (FBevelOuter != TBevelCut.bvNone) n += FBevelWidth;
            if (FBevelInner != TBevelCut.bvNone) n += FBevelWidth;
            return n;
        }

        protected internal override void AdjustClientRect(ref TRect Rect)
        {
            int n = Inset();
            Rect = Types.Rect(Rect.Left + n, Rect.Top + n, Rect.Right - n, Rect.Bottom - n);
        }

        static void Bevel(Sd.Graphics g, ref Sd.Rectangle r, TBevelCut cut, int width)
        {
            if (cut == TBevelCut.bvNone) return;
            Sd.Color hi = cut == TBevelCut.bvRaised ? Sd.SystemColors.ControlLightLight : Sd.SystemColors.ControlDark;
            Sd.Color lo = cut == TBevelCut.bvRaised ? Sd.SystemColors.ControlDark : Sd.SystemColors.ControlLightLight;
            for (int i = 0; i < width; i++)
            {
                if (cut != TBevelCut.bvSpace)
                {
                    using (Sd.Pen ph = new Sd.Pen(hi)) { g.DrawLine(ph, r.Left, r.Top, r.Right - 1, r.Top); g.DrawLine(ph, r.Left, r.Top, r.Left, r.Bottom - 1); }
                    using (Sd.Pen pl = new Sd.Pen(lo)) { g.DrawLine(pl, r.Right - 1, r.Top, r.Right - 1, r.Bottom - 1); g.DrawLine(pl, r.Left, r.Bottom - 1, r.Right - 1, r.Bottom - 1); }
                }
                r.Inflate(-1, -1);
            }
        }

        /// <summary>Fills the panel, draws its bevels and its caption.</summary>
        protected internal override void Paint()
        {
            Sd.Graphics g = GdiHandles.GraphicsOf(Canvas.Handle);
            if (g == null) return;
            Sd.Rectangle r = new Sd.Rectangle(0, 0, FWidth, FHeight);
            using (Sd.SolidBrush back = new Sd.SolidBrush(Elrevia.Vcl.Units.Controls.ToColor(Color))) g.FillRectangle(back, r);
            if (FBorderStyle == TBorderStyle.bsSingle) { Wf.ControlPaint.DrawBorder3D(g, r, Wf.Border3DStyle.Sunken); r.Inflate(-2, -2); }
            Bevel(g, ref r, FBevelOuter, FBevelWidth);
            r.Inflate(-FBorderWidth, -FBorderWidth);
            Bevel(g, ref r, FBevelInner, FBevelWidth);
            string text = Caption;
            if (text.Length == 0) return;
            Sd.Font font = Elrevia.Vcl.Units.Controls.ToFont(Font);
            if (font == null) return;
            using (font)
            using (Sd.SolidBrush fore = new Sd.SolidBrush(Elrevia.Vcl.Units.Controls.ToColor(Font.Color)))
            using (Sd.StringFormat f = new Sd.StringFormat { LineAlignment = Sd.StringAlignment.Center, HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.Show })
            {
                f.Alignment = FAlignment == TAlignment.taCenter ? Sd.StringAlignment.Center : FAlignment == TAlignment.taRightJustify ? Sd.StringAlignment.Far : Sd.StringAlignment.Near;
                g.DrawString(text, font, fore, r, f);
            }
        }

        [MessageMethod(45074)]
        public override void CMTextChanged(ref TMessage Message) { Invalidate(); }
    }

    [TUnitName("Elrevia.Vcl.ExtCtrls")]
    public partial class TPanel : TCustomPanel
    {
        public TPanel(Component AOwner) : base(AOwner) { }
    }

    // ---------------------------------------------------------------- image

    [TUnitName("Elrevia.Vcl.ExtCtrls")]
    public partial class TImage : TGraphicControl
    {
        internal TPicture FPicture = new TPicture();
        internal bool FStretch, FCenter, FProportional, FTransparent;

        public TImage(Component AOwner) : base(AOwner)
        {
            FControlStyle |= TControlStyle.csReplicatable;
            FWidth = 105; FHeight = 105;
        }

        /// <summary>The picture shown. Whoever takes it may change it, so taking it schedules a
        /// repaint; nil clears it.</summary>
        public TPicture Picture
        {
            get { Invalidate(); return FPicture; }
            set { if (value == null) FPicture.Graphic = null; else FPicture.Assign(value); Invalidate(); }
        }

        /// <summary>The canvas of the picture's bitmap (drawing on it shows in the image).</summary>
        public new TCanvas Canvas { get { Invalidate(); return FPicture.Bitmap.Canvas; } }

        public bool Stretch { get { return FStretch; } set { FStretch = value; Invalidate(); } }
        public bool Center { get { return FCenter; } set { FCenter = value; Invalidate(); } }
        public bool Proportional { get { return FProportional; } set { FProportional = value; Invalidate(); } }
        /// <summary>
        /// Transparent is only stored and triggers a repaint, and Paint never reads it. In the VCL,
        /// setting it passes the flag on to the picture's graphic, so the graphic then draws
        /// transparently.
        /// </summary>
        public bool Transparent { get { return FTransparent; } set { FTransparent = value; Invalidate(); } }

        /// <summary>Whether a picture being loaded shows as it comes in: the stand-in's pictures
        /// load at once, so it only records the wish.</summary>
        public bool IncrementalDisplay { get; set; }

        TRect DestRect()
        {
            int w = FPicture.Width, h = FPicture.Height;
            int cw = FWidth, ch = FHeight;
            if (FStretch || (FProportional && (w > cw || h > ch)))
            {
                if (FProportional && w > 0 && h > 0)
                {
                    double s = Math.Min((double)cw / w, (double)ch / h);
                    w = (int)(w * s); h = (int)(h * s);
                }
                else { w = cw; h = ch; }
            }
            int x = FCenter ? (cw - w) / 2 : 0, y = FCenter ? (ch - h) / 2 : 0;
            return Types.Rect(x, y, x + w, y + h);
        }

        protected internal override void Paint()
        {
            TGraphic g = FPicture.Graphic;
            if (FAutoSize && g != null && !g.Empty && (g.Width != FWidth || g.Height != FHeight))
                SetBounds(FLeft, FTop, g.Width, g.Height);
            if (g == null || g.Empty) return;
            base.Canvas.StretchDraw(DestRect(), g);
        }
    }

    // ---------------------------------------------------------------- splitter

    [TUnitName("Elrevia.Vcl.ExtCtrls")]
    public partial class TSplitter : TGraphicControl
    {
        internal int FMinSize = 30;
        internal TControl FControl;
        internal int FDownPos, FStartSize;
        public TNotifyEvent OnMoved;

        public TSplitter(Component AOwner) : base(AOwner)
        {
            FAlign = TAlign.alLeft;
            FWidth = 3; FHeight = 100;
            FCursor = TCursor.crHSplit;
        }

        bool Vertical { get { return FAlign == TAlign.alLeft || FAlign == TAlign.alRight; } }

        /// <summary>The aligned neighbour the splitter sizes: the control on its near side.</summary>
        TControl FindControl()
        {
            if (FParent == null) return null;
            foreach (TControl c in FParent.FControls)
            {
                if (c == this || !c.FVisible || c.FAlign != FAlign) continue;
                switch (FAlign)
                {
                    case TAlign.alLeft: if (c.FLeft + c.FWidth == FLeft) return c; break;
                    case TAlign.alRight: if (c.FLeft == FLeft + FWidth) return c; break;
                    case TAlign.alTop: if (c.FTop + c.FHeight == FTop) return c; break;
                    case TAlign.alBottom: if (c.FTop == FTop + FHeight) return c; break;
                }
            }
            return null;
        }

        protected internal override void MouseDown(TMouseButton Button, TShiftState Shift, int X, int Y)
        {
            base.MouseDown(Button, Shift, X, Y);
            if (Button != TMouseButton.mbLeft) return;
            FControl = FindControl();
            FDownPos = Vertical ? X : Y;
            if (FControl != null) FStartSize = Vertical ? FControl.FWidth : FControl.FHeight;
        }

        protected internal override void MouseMove(TShiftState Shift, int X, int Y)
        {
            base.MouseMove(Shift, X, Y);
            if (FControl == null || (Shift & TShiftState.ssLeft) == 0) return;
            int delta = (Vertical ? X : Y) - FDownPos;
            if (FAlign == TAlign.alRight || FAlign == TAlign.alBottom) delta = -delta;
            // Only MinSize limits the new size here. The VCL splitter also caps it at the room
            // left in the parent, so the controls on the other side are not squeezed below
            // MinSize.
            int size = Math.Max(FMinSize, FStartSize + delta);
            // The neighbour is resized on every mouse move, as the VCL's rsUpdate style does. The
            // VCL default, rsPattern, only draws a line while dragging and resizes on release.
            if (Vertical) FControl.Width = size; else FControl.Height = size;
            FDownPos = Vertical ? X - (FControl.FWidth - FStartSize) * (FAlign == TAlign.alRight ? -1 : 1) : Y - (FControl.FHeight - FStartSize) * (FAlign == TAlign.alBottom ? -1 : 1);
            FStartSize = Vertical ? FControl.FWidth : FControl.FHeight;
        }

        protected internal override void MouseUp(TMouseButton Button, TShiftState Shift, int X, int Y)
        {
            base.MouseUp(Button, Shift, X, Y);
            if (FControl != null && OnMoved != null) OnMoved(this);
            FControl = null;
        }

        protected internal override void Paint()
        {
            Sd.Graphics g = GdiHandles.GraphicsOf(Canvas.Handle);
            if (g == null) return;
            using (Sd.SolidBrush b = new Sd.SolidBrush(Elrevia.Vcl.Units.Controls.ToColor(Color))) g.FillRectangle(b, 0, 0, FWidth, FHeight);
        }
    }

    // ---------------------------------------------------------------- scroll box

    [TUnitName("Elrevia.Vcl.Forms")]
    public partial class TScrollingWinControl : TWinControl
    {
        public TScrollingWinControl(Component AOwner) : base(AOwner) { }
    }

    /// <summary>A box whose contents scroll: children past its right or bottom edge bring up
    /// scroll bars. As in the VCL, scrolling moves the children (their Left and Top are where they
    /// show): WinForms moves the windowed ones, the box moves the others.</summary>
    [TUnitName("Elrevia.Vcl.Forms")]
    public partial class TScrollBox : TScrollingWinControl
    {
        internal TBorderStyle FBorderStyle = TBorderStyle.bsSingle;
        Sd.Point FScrollPos;

        public TScrollBox(Component AOwner) : base(AOwner)
        {
            FControlStyle = TControlStyle.csAcceptsControls | TControlStyle.csCaptureMouse | TControlStyle.csClickEvents
                | TControlStyle.csSetCaption | TControlStyle.csDoubleClicks;
            FWidth = 185; FHeight = 41;
        }

        public TBorderStyle BorderStyle { get { return FBorderStyle; } set { FBorderStyle = value; if (FHost != null) ((Wf.Panel)FHost).BorderStyle = value == TBorderStyle.bsSingle ? Wf.BorderStyle.Fixed3D : Wf.BorderStyle.None; } }

        protected internal override Wf.Control CreateWinControl(TCreateParams Params)
        {
            Wf.Panel p = new Wf.Panel();
            p.AutoScroll = true;
            p.BorderStyle = FBorderStyle == TBorderStyle.bsSingle ? Wf.BorderStyle.Fixed3D : Wf.BorderStyle.None;
            p.Scroll += (s, e) => SyncScroll();
            p.MouseWheel += (s, e) => SyncScroll();
            FScrollPos = Sd.Point.Empty;
            return p;
        }

        /// <summary>Moves the children without windows by the distance the box scrolled.</summary>
        internal void SyncScroll()
        {
            Wf.Panel p = FHost as Wf.Panel;
            if (p == null) return;
            Sd.Point now = p.AutoScrollPosition;
            int dx = now.X - FScrollPos.X, dy = now.Y - FScrollPos.Y;
            FScrollPos = now;
            if (dx == 0 && dy == 0) return;
            foreach (TControl c in FControls)
                if (!(c is TWinControl)) { c.FLeft += dx; c.FTop += dy; }
            p.Invalidate(true);
        }

        /// <summary>The scroll area covers every child, windowed or not.</summary>
        internal void UpdateExtent()
        {
            Wf.Panel p = FHost as Wf.Panel;
            if (p == null) return;
            int w = 0, h = 0;
            foreach (TControl c in FControls)
                if (c.FVisible) { w = Math.Max(w, c.FLeft + c.FWidth - FScrollPos.X); h = Math.Max(h, c.FTop + c.FHeight - FScrollPos.Y); }
            p.AutoScrollMinSize = new Sd.Size(w, h);
            SyncScroll();
        }

        protected internal override void AlignControls(TControl AControl, ref TRect Rect)
        {
            base.AlignControls(AControl, ref Rect);
            UpdateExtent();
        }

        /// <summary>Scrolls so that the control shows.</summary>
        public void ScrollInView(TControl AControl)
        {
            Wf.Panel p = FHost as Wf.Panel;
            if (p == null || AControl == null) return;
            p.AutoScrollPosition = new Sd.Point(Math.Max(0, AControl.FLeft - FScrollPos.X), Math.Max(0, AControl.FTop - FScrollPos.Y));
            SyncScroll();
        }

        /// <summary>
        /// Each read builds a new TControlScrollBar that works directly on the WinForms panel. In
        /// the VCL, the box owns one scroll bar object per direction and returns that same object
        /// every time.
        /// </summary>
        public TControlScrollBar HorzScrollBar { get { return new TControlScrollBar(this, TScrollBarKind.sbHorizontal); } }
        public TControlScrollBar VertScrollBar { get { return new TControlScrollBar(this, TScrollBarKind.sbVertical); } }
    }

    /// <summary>A scroll bar of a scroll box: its position and range.</summary>
    [TUnitName("Elrevia.Vcl.Forms")]
    public partial class TControlScrollBar : MarshalByRefObject
    {
        readonly TScrollBox FBox;
        readonly TScrollBarKind FKind;

        internal TControlScrollBar(TScrollBox Box, TScrollBarKind Kind) { FBox = Box; FKind = Kind; }

        Wf.Panel Panel { get { return FBox.FHost as Wf.Panel; } }

        public int Position
        {
            get { Wf.Panel p = Panel; return p == null ? 0 : FKind == TScrollBarKind.sbHorizontal ? -p.AutoScrollPosition.X : -p.AutoScrollPosition.Y; }
            set
            {
                Wf.Panel p = Panel;
                if (p == null) return;
                Sd.Point cur = new Sd.Point(-p.AutoScrollPosition.X, -p.AutoScrollPosition.Y);
                if (FKind == TScrollBarKind.sbHorizontal) cur.X = value; else cur.Y = value;
                p.AutoScrollPosition = cur;
                FBox.SyncScroll();
            }
        }

        public int Range
        {
            get { Wf.Panel p = Panel; return p == null ? 0 : FKind == TScrollBarKind.sbHorizontal ? p.AutoScrollMinSize.Width : p.AutoScrollMinSize.Height; }
            set
            {
                Wf.Panel p = Panel;
                if (p == null) return;
                Sd.Size s = p.AutoScrollMinSize;
                if (FKind == TScrollBarKind.sbHorizontal) s.Width = value; else s.Height = value;
                p.AutoScrollMinSize = s;
            }
        }

        /// <summary>
        /// Visible here only reports whether WinForms currently shows the bar. In the VCL, Visible
        /// is a read/write property that can hide the bar.
        /// </summary>
        public bool Visible { get { Wf.Panel p = Panel; return p != null && (FKind == TScrollBarKind.sbHorizontal ? p.HorizontalScroll.Visible : p.VerticalScroll.Visible); } }
    }

    // ---------------------------------------------------------------- speed button

    [TUnitName("Elrevia.Vcl.Buttons")]
    public partial class TSpeedButton : TGraphicControl
    {
        internal ButtonGlyph FGlyph = new ButtonGlyph();
        internal int FGroupIndex;
        internal bool FDown, FAllowAllUp, FFlat, FMouseInControl, FDragging;
        internal TButtonLayout FLayout = TButtonLayout.blGlyphLeft;
        internal int FSpacing = 4, FMargin = -1;
        internal TButtonState FState = TButtonState.bsUp;

        public TSpeedButton(Component AOwner) : base(AOwner)
        {
            FWidth = 23; FHeight = 22;
            FControlStyle = TControlStyle.csCaptureMouse | TControlStyle.csDoubleClicks;
            FGlyph.set_OnChange(s => Invalidate());
        }

        public TBitmap Glyph { get { return FGlyph.Glyph; } set { FGlyph.Glyph = value; Invalidate(); } }
        public TNumGlyphs NumGlyphs { get { return FGlyph.NumGlyphs; } set { FGlyph.NumGlyphs = value; Invalidate(); } }
        public int GroupIndex { get { return FGroupIndex; } set { FGroupIndex = value; } }
        public bool AllowAllUp { get { return FAllowAllUp; } set { FAllowAllUp = value; } }
        public bool Flat { get { return FFlat; } set { FFlat = value; Invalidate(); } }
        public TButtonLayout Layout { get { return FLayout; } set { FLayout = value; Invalidate(); } }
        public int Spacing { get { return FSpacing; } set { FSpacing = value; Invalidate(); } }
        public int Margin { get { return FMargin; } set { FMargin = value; Invalidate(); } }

        /// <summary>Pressed state of a grouped button; pressing one releases the others of its group.</summary>
        public bool Down
        {
            get { return FDown; }
            set
            {
                if (FGroupIndex == 0) value = false;
                if (value == FDown) return;
                if (FDown && !FAllowAllUp && !value) return;
                FDown = value;
                FState = value ? TButtonState.bsExclusive : TButtonState.bsUp;
                Invalidate();
                if (value) ReleaseGroup();
            }
        }

        void ReleaseGroup()
        {
            if (FParent == null || FGroupIndex == 0) return;
            foreach (TControl c in FParent.FControls)
            {
                TSpeedButton b = c as TSpeedButton;
                if (b != null && b != this && b.FGroupIndex == FGroupIndex && b.FDown)
                {
                    b.FDown = false;
                    b.FState = TButtonState.bsUp;
                    b.Invalidate();
                }
            }
        }

        protected internal override void MouseDown(TMouseButton Button, TShiftState Shift, int X, int Y)
        {
            base.MouseDown(Button, Shift, X, Y);
            if (Button != TMouseButton.mbLeft || !Enabled) return;
            if (!FDown) { FState = TButtonState.bsDown; Invalidate(); }
            FDragging = true;
        }

        protected internal override void MouseUp(TMouseButton Button, TShiftState Shift, int X, int Y)
        {
            base.MouseUp(Button, Shift, X, Y);
            if (!FDragging) return;
            FDragging = false;
            bool inside = X >= 0 && X < ClientWidth && Y >= 0 && Y < ClientHeight;
            if (FGroupIndex == 0) { FState = TButtonState.bsUp; Invalidate(); }
            else if (inside) Down = !FDown || !FAllowAllUp ? true : false;
            else { FState = FDown ? TButtonState.bsExclusive : TButtonState.bsUp; Invalidate(); }
            if (inside) Click();
        }

        /// <summary>Pressing the button in code: it goes down (in a group) and clicks.</summary>
        protected internal override void Click() { base.Click(); }

        [MessageMethod(45075)]
        public override void CMMouseEnter(ref TMessage Message) { base.CMMouseEnter(ref Message); FMouseInControl = true; if (FFlat) Invalidate(); }
        [MessageMethod(45076)]
        public override void CMMouseLeave(ref TMessage Message) { base.CMMouseLeave(ref Message); FMouseInControl = false; if (FFlat) Invalidate(); }

        protected internal override void Paint()
        {
            Sd.Graphics g = GdiHandles.GraphicsOf(Canvas.Handle);
            if (g == null) return;
            Sd.Rectangle r = new Sd.Rectangle(0, 0, FWidth, FHeight);
            TButtonState state = !Enabled ? TButtonState.bsDisabled : FDown ? TButtonState.bsExclusive : FState;
            using (Sd.SolidBrush back = new Sd.SolidBrush(FDown ? Sd.SystemColors.ControlLight : Elrevia.Vcl.Units.Controls.ToColor(Color))) g.FillRectangle(back, r);
            if (state == TButtonState.bsDown || state == TButtonState.bsExclusive) Wf.ControlPaint.DrawBorder3D(g, r, Wf.Border3DStyle.SunkenOuter);
            else if (!FFlat || FMouseInControl) Wf.ControlPaint.DrawBorder3D(g, r, FFlat ? Wf.Border3DStyle.RaisedInner : Wf.Border3DStyle.Raised);
            TRect client = Types.Rect(1, 1, FWidth - 1, FHeight - 1);
            TPoint offset = state == TButtonState.bsDown || state == TButtonState.bsExclusive ? Types.Point(1, 1) : Types.Point(0, 0);
            Canvas.Font = Font;
            FGlyph.Draw(Canvas, client, offset, Caption, FLayout, FMargin, FSpacing, state, FFlat, DrawTextBiDiModeFlags(0));
        }
    }

    // ---------------------------------------------------------------- spin edit

    /// <summary>An edit for a whole number with up and down arrows.</summary>
    [TUnitName("Elrevia.Vcl.Samples.Spin")]
    public partial class TSpinEdit : TCustomEdit
    {
        internal int FValue, FMinValue, FMaxValue, FIncrement = 1;
        bool FSetting;

        public TSpinEdit(Component AOwner) : base(AOwner) { FText = "0"; }

        Wf.NumericUpDown Spin { get { return FHost as Wf.NumericUpDown; } }

        protected internal override Wf.Control CreateWinControl(TCreateParams Params)
        {
            Wf.NumericUpDown n = new Wf.NumericUpDown();
            Limits(n);
            n.Value = Math.Min(n.Maximum, Math.Max(n.Minimum, FValue));
            n.ValueChanged += (s, e) => { if (!FSetting) { FValue = (int)n.Value; Change(); } };
            return n;
        }

        void Limits(Wf.NumericUpDown n)
        {
            bool bounded = FMaxValue != 0 || FMinValue != 0;
            n.Minimum = bounded ? FMinValue : int.MinValue;
            n.Maximum = bounded ? FMaxValue : int.MaxValue;
            n.Increment = FIncrement;
        }

        int Check(int v)
        {
            // The clamp applies here when either limit is non-zero. The VCL's CheckValue clamps
            // only when MaxValue differs from MinValue. For example, with MinValue and MaxValue
            // both 5, a value of 9 becomes 5 here but stays 9 in the VCL.
            if (FMaxValue != 0 || FMinValue != 0) v = Math.Max(FMinValue, Math.Min(FMaxValue, v));
            return v;
        }

        /// <summary>The number, kept within MinValue..MaxValue (when either is set).</summary>
        public int Value
        {
            get
            {
                Wf.NumericUpDown n = Spin;
                int typed;
                if (n != null && int.TryParse(n.Text, out typed) && typed != (int)n.Value) return Check(typed);
                return n != null ? (int)n.Value : FValue;
            }
            set
            {
                value = Check(value);
                bool changed = value != Value;
                FValue = value;
                FText = value.ToString();
                Wf.NumericUpDown n = Spin;
                if (n != null)
                {
                    FSetting = true;
                    try { n.Value = value; }
                    finally { FSetting = false; }
                }
                if (changed) Change();
            }
        }

        public int MinValue { get { return FMinValue; } set { FMinValue = value; if (Spin != null) Limits(Spin); } }
        public int MaxValue { get { return FMaxValue; } set { FMaxValue = value; if (Spin != null) Limits(Spin); } }
        public int Increment { get { return FIncrement; } set { FIncrement = value; if (Spin != null) Limits(Spin); } }

        public override void DefaultHandler(ref object Message)
        {
            TMessage m = TMessage.Of(Message);
            if ((uint)m.Msg == Messages.WM_SETTEXT)
            {
                int v;
                if (int.TryParse(m.Data as string, out v)) Value = v;
                m.Result = 1;
                return;
            }
            if ((uint)m.Msg == Messages.WM_GETTEXT) { m.Data = Value.ToString(); m.Result = ((string)m.Data).Length; return; }
            base.DefaultHandler(ref Message);
        }
    }

    // ---------------------------------------------------------------- colour box

    /// <summary>A drop-down list of colours, each shown with a swatch and its name.</summary>
    [TUnitName("Elrevia.Vcl.ExtCtrls")]
    public partial class TCustomColorBox : TCustomComboBox
    {
        internal TColorBoxStyle FColorStyle = TColorBoxStyle.cbStandardColors | TColorBoxStyle.cbExtendedColors | TColorBoxStyle.cbSystemColors;
        internal TColor FSelected = TColor.clBlack;

        static readonly string[] Standard = { "clBlack", "clMaroon", "clGreen", "clOlive", "clNavy", "clPurple", "clTeal", "clGray",
            "clSilver", "clRed", "clLime", "clYellow", "clBlue", "clFuchsia", "clAqua", "clWhite" };
        static readonly KeyValuePair<string, int>[] Extended = {
            new KeyValuePair<string, int>("clMoneyGreen", 0xC0DCC0), new KeyValuePair<string, int>("clSkyBlue", 0xF0CAA6),
            new KeyValuePair<string, int>("clCream", 0xF0FBFF), new KeyValuePair<string, int>("clMedGray", 0xA4A0A0) };

        public TCustomColorBox(Component AOwner) : base(AOwner)
        {
            FStyle = TComboBoxStyle.csOwnerDrawFixed;
            PopulateList();
            Selected = TColor.clBlack;
        }

        public new TColorBoxStyle Style
        {
            get { return FColorStyle; }
            set { FColorStyle = value; TColor s = Selected; PopulateList(); Selected = s; }
        }

        /// <summary>Fills the list from Style: standard, extended and system colours, none, default.</summary>
        void PopulateList()
        {
            FItems.Clear();
            if ((FColorStyle & TColorBoxStyle.cbStandardColors) != 0)
                foreach (string n in Standard) FItems.AddObject(n.Substring(2), (TColor)Enum.Parse(typeof(TColor), n));
            if ((FColorStyle & TColorBoxStyle.cbExtendedColors) != 0)
                foreach (KeyValuePair<string, int> e in Extended) FItems.AddObject(e.Key.Substring(2), (TColor)e.Value);
            if ((FColorStyle & TColorBoxStyle.cbSystemColors) != 0)
                foreach (TColor c in Enum.GetValues(typeof(TColor)))
                    if (((int)c & 0xFF000000) == unchecked((int)0xFF000000)) FItems.AddObject(c.ToString().Substring(2), c);
            if ((FColorStyle & TColorBoxStyle.cbIncludeNone) != 0) FItems.AddObject("None", TColor.clNone);
            if ((FColorStyle & TColorBoxStyle.cbIncludeDefault) != 0) FItems.AddObject("Default", TColor.clDefault);
            if ((FColorStyle & TColorBoxStyle.cbCustomColor) != 0) FItems.InsertObject(0, "Custom...", TColor.clBlack);
        }

        int IndexOfColor(TColor c)
        {
            int first = (FColorStyle & TColorBoxStyle.cbCustomColor) != 0 ? 1 : 0;
            for (int i = first; i < FItems.Count; i++) if ((TColor)FItems.get_Objects(i) == c) return i;
            return -1;
        }

        /// <summary>The chosen colour; a colour not in the list becomes the custom entry.</summary>
        public TColor Selected
        {
            get
            {
                int i = ItemIndex;
                return i < 0 ? FSelected : (TColor)FItems.get_Objects(i);
            }
            set
            {
                FSelected = value;
                int i = IndexOfColor(value);
                if (i < 0)
                {
                    if ((FColorStyle & TColorBoxStyle.cbCustomColor) != 0) { FItems.set_Objects(0, value); i = 0; }
                    else { FItems.AddObject("$" + ((int)value).ToString("X8"), value); i = FItems.Count - 1; }
                }
                ItemIndex = i;
                Invalidate();
            }
        }

        protected internal override Wf.Control CreateWinControl(TCreateParams Params)
        {
            Wf.ComboBox c = (Wf.ComboBox)base.CreateWinControl(Params);
            c.DrawMode = Wf.DrawMode.OwnerDrawFixed;
            c.DrawItem += (s, e) =>
            {
                e.DrawBackground();
                if (e.Index < 0 || e.Index >= FItems.Count) return;
                Sd.Rectangle sw = new Sd.Rectangle(e.Bounds.Left + 2, e.Bounds.Top + 2, e.Bounds.Height - 4 + 8, e.Bounds.Height - 4);
                using (Sd.SolidBrush b = new Sd.SolidBrush(Elrevia.Vcl.Units.Controls.ToColor((TColor)FItems.get_Objects(e.Index)))) e.Graphics.FillRectangle(b, sw);
                e.Graphics.DrawRectangle(Sd.Pens.Black, sw);
                using (Sd.SolidBrush t = new Sd.SolidBrush(e.ForeColor))
                    e.Graphics.DrawString(FItems[e.Index], e.Font, t, sw.Right + 4, e.Bounds.Top + 1);
            };
            return c;
        }

        /// <summary>Choosing the custom entry asks for a colour.</summary>
        protected internal override void Select()
        {
            if ((FColorStyle & TColorBoxStyle.cbCustomColor) != 0 && ItemIndex == 0)
            {
                using (Wf.ColorDialog d = new Wf.ColorDialog { Color = Elrevia.Vcl.Units.Controls.ToColor((TColor)FItems.get_Objects(0)) })
                    if (d.ShowDialog() == Wf.DialogResult.OK) FItems.set_Objects(0, (TColor)(d.Color.R | (d.Color.G << 8) | (d.Color.B << 16)));
            }
            FSelected = Selected;
            base.Select();
        }
    }

    [TUnitName("Elrevia.Vcl.ExtCtrls")]
    public partial class TColorBox : TCustomColorBox
    {
        public TColorBox(Component AOwner) : base(AOwner) { }
    }
}

namespace Elrevia.Vcl.Units
{
    /// <summary>The ExtCtrls unit (the controls above); it has nothing to set up.</summary>
    [TUnitName("Elrevia.Vcl.ExtCtrls")]
    public partial class ExtCtrls
    {
        static ExtCtrls() { }
    }
}
