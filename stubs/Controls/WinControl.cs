// Stand-in for the missing VCL.NET Controls unit's TWinControl and TCustomControl
// (Elrevia.Vcl.Controls). A windowed control owns a System.Windows.Forms control (its "window",
// made on demand by CreateHandle -> CreateWnd -> CreateParams -> CreateWindowHandle, through the
// virtual factory CreateWinControl, so standard controls supply their own WinForms control). The
// window's paint, mouse, keyboard, size and focus events become the VCL messages (WM_PAINT,
// WM_LBUTTONDOWN, WM_KEYDOWN, WM_SIZE, WM_SETFOCUS, ...) sent through the control's WindowProc;
// mouse messages over a child without a window (a TGraphicControl) go to that child, and the
// children without windows are painted inside the parent's WM_PAINT on a device context moved to
// and clipped by each child. The window keeps its painted image: WM_PAINT paints only what was
// invalidated, and the window's DCs draw on the image. Children are laid out by Align (alTop,
// alBottom, alLeft, alRight, alClient, in that order).
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Elrevia.Delphi;
using Elrevia.Vcl.Units;
using Math = System.Math;
using Wf = System.Windows.Forms;
using Sd = System.Drawing;

namespace Elrevia.Vcl
{
    /// <summary>What a window is created from (CreateParams fills it).</summary>
    public partial struct TCreateParams
    {
        public string Caption;
        public uint Style;
        public uint ExStyle;
        public int X, Y, Width, Height;
        public uint WndParent;
        public IntPtr Param;
        public tagWNDCLASS WindowClass;
        public string WinClassName;
    }

    /// <summary>The window class part of TCreateParams.</summary>
    public partial struct tagWNDCLASS
    {
        public uint style;
    }

    [TUnitName("Elrevia.Vcl.Controls")]
    public partial class TWinControl : TControl
    {
        internal Wf.Control FHost;
        internal uint FHandle;
        internal readonly List<TControl> FControls = new List<TControl>();   // z-order, bottom first
        internal bool FAligning;
        internal int FAlignLevel;
        internal bool FTabStop;
        internal int FTabOrder = -1;
        internal bool FDoubleBuffered;
        internal bool FParentBackground;
        public TNotifyEvent OnEnter, OnExit;
        public TKeyEvent OnKeyDown, OnKeyUp;
        public TKeyPressEvent OnKeyPress;

        public TWinControl(Component AOwner) : base(AOwner) { }

        [ComVisible(false)]
        [CLSCompliant(false)]
        public class WinControlClass : TControl.ControlClass
        {
            public static TWinControl.WinControlClass Instance;
            static WinControlClass() { Instance = new TWinControl.WinControlClass(); }
            public WinControlClass() { FInstanceTypeHandle = typeof(TWinControl).TypeHandle; FClassParent = TControl.ControlClass.Instance; }
            public override object CreateInstance(Component AOwner) { return new TWinControl(AOwner); }
        }

        public override void Dispose()
        {
            if (Disposed_) return;
            while (FControls.Count > 0)
            {
                TControl c = FControls[FControls.Count - 1];
                // Children owned by another component are only removed here, not disposed; the
                // VCL's TWinControl destructor removes and destroys every child control, whatever
                // its owner.
                if (TComponentHelper.GetOwner(c) == this || TComponentHelper.GetOwner(c) == null) c.Dispose();
                else RemoveControl(c);
            }
            DestroyHandle();
            base.Dispose();
        }

        // ---------------------------------------------------------------- children

        public int ControlCount { get { return FControls.Count; } }
        public TControl get_Controls(int Index) { return FControls[Index]; }


        /// <summary>
        /// Neither CM_CONTROLCHANGE nor CM_CONTROLLISTCHANGE is sent here or in RemoveControl,
        /// unlike the VCL's InsertControl and RemoveControl, which notify the parent of each child
        /// added or removed.
        /// </summary>
        public virtual void InsertControl(TControl AControl)
        {
            AControl.FParent = this;
            FControls.Add(AControl);
            TWinControl w = AControl as TWinControl;
            if (w != null && w.FTabOrder < 0)
            {
                int n = 0;
                foreach (TControl c in FControls) if (c is TWinControl && c != w) n++;
                w.FTabOrder = n;
            }
            AControl.InheritFromParent();
            if (w != null && FHost != null) w.CreateHandle();
            Realign();
            AControl.Invalidate();
        }

        public virtual void RemoveControl(TControl AControl)
        {
            if (!FControls.Contains(AControl)) return;
            AControl.Invalidate();
            if (Elrevia.Vcl.Units.Controls.FMouseControl == AControl) Elrevia.Vcl.Units.Controls.FMouseControl = null;
            TWinControl w = AControl as TWinControl;
            if (w != null && w.FHost != null && FHost != null) FHost.Controls.Remove(w.FHost);
            FControls.Remove(AControl);
            AControl.FParent = null;
            Realign();
        }

        /// <summary>Sends the message to each child until one answers (non-zero Result).</summary>
        public void Broadcast(ref object Message)
        {
            TMessage m = TMessage.Of(Message);
            foreach (TControl c in FControls.ToArray())
            {
                c.WindowProc(ref m);
                if (m.Result != 0) break;
            }
            Message = m;
        }

        /// <summary>The visible child (with or without window) at Pos, topmost first.</summary>
        public TControl ControlAtPos(TPoint Pos, bool AllowDisabled, bool AllowWinControls = false, bool AllLevels = false)
        {
            for (int i = FControls.Count - 1; i >= 0; i--)
            {
                TControl c = FControls[i];
                if (!AllowWinControls && c is TWinControl) continue;
                if (!c.FVisible || (!c.Enabled && !AllowDisabled)) continue;
                // A hit is decided by the child's bounding rectangle alone in this stub; the VCL
                // also asks each child with CM_HITTEST, so a child can refuse points inside its
                // bounds.
                if (Pos.X >= c.FLeft && Pos.Y >= c.FTop && Pos.X < c.FLeft + c.FWidth && Pos.Y < c.FTop + c.FHeight)
                {
                    TWinControl w = c as TWinControl;
                    if (AllLevels && w != null)
                    {
                        TControl inner = w.ControlAtPos(Types.Point(Pos.X - c.FLeft, Pos.Y - c.FTop), AllowDisabled, AllowWinControls, true);
                        if (inner != null) return inner;
                    }
                    return c;
                }
            }
            return null;
        }

        internal void SetChildZ(TControl C, bool Front)
        {
            if (!FControls.Remove(C)) return;
            if (Front) FControls.Add(C); else FControls.Insert(0, C);
            TWinControl w = C as TWinControl;
            if (w != null && w.FHost != null) { if (Front) w.FHost.BringToFront(); else w.FHost.SendToBack(); }
            Realign();
            C.Invalidate();
        }

        // ---------------------------------------------------------------- alignment

        public bool AlignDisabled { get { return FAlignLevel > 0; } }
        public void DisableAlign() { FAlignLevel++; }
        public void EnableAlign() { if (--FAlignLevel == 0) Realign(); }

        public void Realign()
        {
            if (FAlignLevel > 0 || FAligning) return;
            TRect r = GetClientRect();
            AdjustClientRect(ref r);
            FAligning = true;
            try { AlignControls(null, ref r); }
            finally { FAligning = false; }
        }

        /// <summary>AutoSize: the control takes the extent of its visible children, plus what
        /// lies around its client area (in the directions its alignment leaves free).</summary>
        protected internal override bool CanAutoSize(ref int NewWidth, ref int NewHeight)
        {
            int right = -1, bottom = -1;
            foreach (TControl c in FControls)
                if (c.FVisible)
                {
                    right = Math.Max(right, c.FLeft + c.FWidth);
                    bottom = Math.Max(bottom, c.FTop + c.FHeight);
                }
            if (right < 0) return true;
            TRect r = GetClientRect();
            AdjustClientRect(ref r);
            if (FAlign != TAlign.alTop && FAlign != TAlign.alBottom && FAlign != TAlign.alClient) NewWidth = right + FWidth - r.Right;
            if (FAlign != TAlign.alLeft && FAlign != TAlign.alRight && FAlign != TAlign.alClient) NewHeight = bottom + FHeight - r.Bottom;
            return true;
        }

        protected internal virtual void AdjustClientRect(ref TRect Rect)
        {
            int b = FBorderWidthValue;
            // BorderWidth is cut from the client rectangle here, so ClientWidth still includes it;
            // in the VCL the border is non-client (WM_NCCALCSIZE shrinks the client area) and
            // TWinControl.AdjustClientRect leaves Rect as it is.
            Rect = Types.Rect(Rect.Left + b, Rect.Top + b, Rect.Right - b, Rect.Bottom - b);
        }

        /// <summary>Lays the aligned children out in Rect: top, bottom, left, right, client, then
        /// the custom-aligned ones (ordered by CustomAlignInsertBefore, placed by
        /// CustomAlignPosition).</summary>
        protected internal virtual void AlignControls(TControl AControl, ref TRect Rect)
        {
            // Children with alNone are never moved here; the VCL's AlignControls also repositions
            // alNone children anchored to the right or bottom when the parent's size changes.
            foreach (TAlign a in new[] { TAlign.alTop, TAlign.alBottom, TAlign.alLeft, TAlign.alRight, TAlign.alClient, TAlign.alCustom })
            {
                List<TControl> list = new List<TControl>();
                foreach (TControl c in FControls) if (c.FAlign == a && c.FVisible) list.Add(c);
                if (a == TAlign.alCustom)
                {
                    AlignCustom(list, ref Rect);
                    continue;
                }
                switch (a)
                {
                    case TAlign.alTop: list.Sort((x, y) => x.FTop.CompareTo(y.FTop)); break;
                    case TAlign.alBottom: list.Sort((x, y) => (y.FTop + y.FHeight).CompareTo(x.FTop + x.FHeight)); break;
                    case TAlign.alLeft: list.Sort((x, y) => x.FLeft.CompareTo(y.FLeft)); break;
                    case TAlign.alRight: list.Sort((x, y) => (y.FLeft + y.FWidth).CompareTo(x.FLeft + x.FWidth)); break;
                }
                foreach (TControl c in list)
                {
                    int w = Rect.Right - Rect.Left, h = Rect.Bottom - Rect.Top;
                    switch (a)
                    {
                        case TAlign.alTop: c.SetBounds(Rect.Left, Rect.Top, w, c.FHeight); Rect.Top += c.FHeight; break;
                        case TAlign.alBottom: c.SetBounds(Rect.Left, Rect.Bottom - c.FHeight, w, c.FHeight); Rect.Bottom -= c.FHeight; break;
                        case TAlign.alLeft: c.SetBounds(Rect.Left, Rect.Top, c.FWidth, h); Rect.Left += c.FWidth; break;
                        case TAlign.alRight: c.SetBounds(Rect.Right - c.FWidth, Rect.Top, c.FWidth, h); Rect.Right -= c.FWidth; break;
                        case TAlign.alClient: c.SetBounds(Rect.Left, Rect.Top, w, h); break;
                    }
                }
            }
        }

        void AlignCustom(List<TControl> list, ref TRect Rect)
        {
            if (list.Count == 0) return;
            List<TControl> sorted = new List<TControl>();
            foreach (TControl c in list)
            {
                int i = 0;
                while (i < sorted.Count && !CustomAlignInsertBefore(c, sorted[i])) i++;
                sorted.Insert(i, c);
            }
            TList alignList = new TList();
            foreach (TControl c in sorted) alignList.Add(c);
            TRect r = Rect;
            for (int i = 0; i < sorted.Count; i++)
            {
                TControl c = sorted[i];
                int l = c.FLeft, t = c.FTop, w = c.FWidth, h = c.FHeight;
                CustomAlignPosition(c, ref l, ref t, ref w, ref h, ref r, new TAlignInfo { AlignList = alignList, ControlIndex = i, Align = TAlign.alCustom });
                c.SetBounds(l, t, w, h);
            }
        }

        /// <summary>Whether C1 goes before C2 among the custom-aligned children.</summary>
        protected internal virtual bool CustomAlignInsertBefore(TControl C1, TControl C2) { return false; }

        /// <summary>Places one custom-aligned child (it keeps its bounds unless overridden).</summary>
        protected internal virtual void CustomAlignPosition(TControl Control, ref int NewLeft, ref int NewTop, ref int NewWidth, ref int NewHeight, ref TRect AlignRect, TAlignInfo AlignInfo) { }

        // ---------------------------------------------------------------- docking

        internal bool FDockSite;

        /// <summary>Where a dragged Client may dock: InfluenceRect is the site's screen rectangle.</summary>
        protected internal virtual void GetSiteInfo(TControl Client, ref TRect InfluenceRect, TPoint MousePos, ref bool CanDock)
        {
            TPoint o = ClientOrigin;
            InfluenceRect = Types.Rect(o.X, o.Y, o.X + FWidth, o.Y + FHeight);
            CanDock = FDockSite;
        }

        // ---------------------------------------------------------------- the window

        /// <summary>The window's handle, made on first use.</summary>
        public uint Handle { get { HandleNeeded(); return FHandle; } }

        /// <summary>The handle as it stands (0: no window); setting it adopts the window that
        /// CreateWindowHandle made.</summary>
        public uint WindowHandle
        {
            get { return FHandle; }
            set
            {
                FHandle = value;
                FHost = value == 0 ? null : Wf.Control.FromHandle(new IntPtr(value));
            }
        }

        public bool HandleAllocated() { return FHost != null; }

        public void HandleNeeded() { if (FHost == null) CreateHandle(); }

        /// <summary>The WinForms control this control stands on (made on first use).</summary>
        public Wf.Control WinControl { get { HandleNeeded(); return FHost; } }

        protected internal virtual void CreateHandle()
        {
            // A child's window sits in its parent's, so the parent's comes first (making it
            // makes its children's, this one's too).
            if (FHost == null && FParent != null) FParent.HandleNeeded();
            if (FHost == null) CreateWnd();
        }

        protected internal virtual void CreateWnd()
        {
            TCreateParams p = default(TCreateParams);
            CreateParams(ref p);
            TWinControl saved = Elrevia.Vcl.Units.Controls.CreationControl;
            Elrevia.Vcl.Units.Controls.CreationControl = this;
            try { CreateWindowHandle(p); }
            finally { Elrevia.Vcl.Units.Controls.CreationControl = saved; }
            if (FHost == null) throw new EOutOfResources("Error creating window for " + GetType().Name);
            AttachHost();
        }

        /// <summary>Fills the window's parameters from the control: class, caption, styles, bounds.</summary>
        protected internal virtual void CreateParams(ref TCreateParams Params)
        {
            Params.Caption = FText;
            Params.Style = 0x40000000 | 0x04000000 | 0x02000000;   // WS_CHILD | WS_CLIPSIBLINGS | WS_CLIPCHILDREN
            if (FVisible) Params.Style |= 0x10000000;             // WS_VISIBLE
            if (!Enabled) Params.Style |= 0x08000000;             // WS_DISABLED
            if (FTabStop) Params.Style |= 0x00010000;             // WS_TABSTOP
            Params.X = FLeft; Params.Y = FTop; Params.Width = FWidth; Params.Height = FHeight;
            Params.WndParent = FParent != null && FParent.FHost != null ? FParent.FHandle : 0;
            Params.WinClassName = GetType().Name;
            Params.WindowClass.style = 0x0008;                    // CS_DBLCLKS
        }

        /// <summary>Makes the window class named in Params a subclass of a system class.</summary>
        protected internal void CreateSubClass(ref TCreateParams Params, string ControlClassName)
        {
            // Only the class name is set in this stub; the VCL's CreateSubClass also reads the
            // system class with GetClassInfo and takes its window procedure and class style for
            // the new class.
            Params.WinClassName = ControlClassName;
        }

        protected internal virtual void CreateWindowHandle(TCreateParams Params)
        {
            WindowHandle = Elrevia.Vcl.Units.Controls.CreateWindow(Params.ExStyle, Params.WinClassName, Params.Caption,
                Params.Style, Params.X, Params.Y, Params.Width, Params.Height, Params.WndParent);
        }

        /// <summary>The factory of the window: a plain window that paints through WM_PAINT;
        /// standard controls return their WinForms control.</summary>
        protected internal virtual Wf.Control CreateWinControl(TCreateParams Params)
        {
            return new VclWindow();
        }

        /// <summary>Joins the new window to the control: events, parent, bounds, text, children.</summary>
        internal void AttachHost()
        {
            Wf.Control h = FHost;
            Elrevia.Vcl.Units.Controls.Register(h, this);
            h.Paint += (s, e) => HostPaint(h, e);
            h.Invalidated += (s, e) => { if (!FShowing && FDirty != null) FDirty.Union(e.InvalidRect); };
            h.MouseDown += (s, e) => HostMouse(e, e.Clicks > 1 ? 2 : 0);
            h.MouseUp += (s, e) => HostMouse(e, 1);
            h.MouseMove += (s, e) => HostMouseMove(e);
            h.MouseLeave += (s, e) => Elrevia.Vcl.Units.Controls.MouseOver(null);
            h.MouseWheel += (s, e) => HostWheel(e);
            h.KeyDown += (s, e) => HostKey(e, Messages.WM_KEYDOWN);
            h.KeyUp += (s, e) => HostKey(e, Messages.WM_KEYUP);
            h.KeyPress += (s, e) => HostKeyPress(e);
            h.GotFocus += (s, e) => Perform(Messages.WM_SETFOCUS, 0, 0);
            h.LostFocus += (s, e) => Perform(Messages.WM_KILLFOCUS, 0, 0);
            h.SizeChanged += (s, e) => HostSized();
            h.Disposed += (s, e) => { if (FHost == h) { FHost = null; FHandle = 0; Elrevia.Vcl.Units.Controls.Unregister(h); } };
            h.LocationChanged += (s, e) => HostMoved();
            h.Visible = FVisible;
            h.Enabled = FEnabled;
            ApplyFont();
            ApplyColor();
            if (FParent != null && FParent.FHost != null && h.Parent != FParent.FHost && !(h is Wf.Form))
            {
                FParent.FHost.Controls.Add(h);
                RestackChildren(FParent);
            }
            else if (FParent == null && FParentWindow != 0 && !(h is Wf.Form))
            {
                TWinControl owner = Elrevia.Vcl.Units.Controls.FindControl(FParentWindow);
                if (owner is TCustomForm || owner == null)
                {
                    FPopup = new Wf.Form
                    {
                        FormBorderStyle = Wf.FormBorderStyle.None, ShowInTaskbar = false, StartPosition = Wf.FormStartPosition.Manual,
                        TopMost = true, Visible = false
                    };
                    FPopup.Controls.Add(h);
                }
                else owner.FHost.Controls.Add(h);
            }
            PlaceHost();
            if (FPopup != null)
            {
                FPopup.Visible = FVisible;
                h.VisibleChanged += (s, e) => { if (FPopup != null && !FPlacing) FPopup.Visible = h.Visible; };
            }
            foreach (TControl c in FControls.ToArray())
            {
                TWinControl w = c as TWinControl;
                if (w != null && w.FHost == null) w.CreateHandle();
            }
            Realign();
        }

        /// <summary>Puts the children's windows in the parent's window in VCL z-order.</summary>
        static void RestackChildren(TWinControl parent)
        {
            foreach (TControl c in parent.FControls)
            {
                TWinControl w = c as TWinControl;
                if (w != null && w.FHost != null && w.FHost.Parent == parent.FHost) w.FHost.BringToFront();
            }
        }

        bool FPlacing;
        internal virtual void PlaceHost()
        {
            if (FHost == null) return;
            FPlacing = true;
            try
            {
                if (FPopup != null) { FPopup.SetBounds(FLeft, FTop, FWidth, FHeight); FHost.SetBounds(0, 0, FWidth, FHeight); }
                else FHost.SetBounds(FLeft, FTop, FWidth, FHeight);
            }
            finally { FPlacing = false; }
        }

        internal uint FParentWindow;
        internal Wf.Form FPopup;

        /// <summary>The window a control without a parent control sits in: one of the program's
        /// windows, or (a form or the application) a borderless top-level popup of its own, placed
        /// in screen coordinates by Left and Top.</summary>
        public uint ParentWindow
        {
            get { return FParentWindow; }
            set
            {
                if (FParentWindow == value) return;
                FParentWindow = value;
                if (FParent == null && FHost != null) RecreateWnd();
            }
        }

        internal override void BoundsChanged() { PlaceHost(); }

        void HostSized()
        {
            if (FPlacing || FHost == null) return;
            if (FPopup != null)
            {
                FWidth = FHost.Width; FHeight = FHost.Height;
                PlaceHost();
                Perform(Messages.WM_SIZE, 0, (FWidth & 0xFFFF) | (FHeight << 16));
                return;
            }
            Sd.Size s = FHost.Size;
            if (s.Width == FWidth && s.Height == FHeight) return;
            FWidth = s.Width; FHeight = s.Height;
            Perform(Messages.WM_SIZE, 0, (s.Width & 0xFFFF) | (s.Height << 16));
            if (FParent != null) FParent.Realign();
        }

        /// <summary>The window was moved from outside (a Win32 call): the control follows; a
        /// popup's whole window moves.</summary>
        void HostMoved()
        {
            if (FPlacing || FHost == null) return;
            if (FPopup != null)
            {
                FLeft += FHost.Left; FTop += FHost.Top;
                PlaceHost();
                return;
            }
            FLeft = FHost.Left; FTop = FHost.Top;
        }

        protected internal virtual void DestroyHandle()
        {
            if (FHost == null) return;
            foreach (TControl c in FControls) { TWinControl w = c as TWinControl; if (w != null) w.DestroyHandle(); }
            DestroyWnd();
        }

        protected internal void DestroyWindowHandle() { DestroyWnd(); }

        protected internal virtual void DestroyWnd()
        {
            Wf.Control h = FHost;
            if (h == null) return;
            FText = h.Text ?? FText;
            FHost = null;
            FHandle = 0;
            Elrevia.Vcl.Units.Controls.Unregister(h);
            if (h.Parent != null) h.Parent.Controls.Remove(h);
            h.Dispose();
            if (FPopup != null) { FPopup.Dispose(); FPopup = null; }
        }

        /// <summary>Makes the window again (after a style change).</summary>
        public void RecreateWnd()
        {
            if (FHost == null) return;
            DestroyHandle();
            CreateHandle();
        }

        public override bool Showing
        {
            get { return FVisible && (FPopup != null ? FPopup.Visible : FHost != null ? FHost.Visible : FParent != null && FParent.Showing); }
        }

        protected internal override void SetVisible(bool Value)
        {
            base.SetVisible(Value);
            if (FHost != null) FHost.Visible = Value;
            if (FPopup != null) { PlaceHost(); FPopup.Visible = Value; }
        }

        protected internal override void SetEnabled(bool Value)
        {
            base.SetEnabled(Value);
            if (FHost != null) FHost.Enabled = Value;
        }

        /// <summary>The text lives in the window while there is one.</summary>
        public override void DefaultHandler(ref object Message)
        {
            TMessage m = TMessage.Of(Message);
            if (FHost != null)
            {
                switch ((uint)m.Msg)
                {
                    // The text is handed back as a string in Data, not copied into a caller's
                    // buffer at LParam as Win32 WM_GETTEXT does; WM_SETTEXT also reads its string
                    // from Data.
                    case Messages.WM_GETTEXT: m.Data = FHost.Text ?? ""; m.Result = ((string)m.Data).Length; return;
                    case Messages.WM_GETTEXTLENGTH: m.Result = (FHost.Text ?? "").Length; return;
                    case Messages.WM_SETTEXT: FText = m.Data as string ?? ""; FHost.Text = FText; m.Result = 1; return;
                }
            }
            base.DefaultHandler(ref Message);
        }

        // ---------------------------------------------------------------- painting

        public override void Invalidate() { if (FHost != null) FHost.Invalidate(true); }

        internal void InvalidateArea(int X, int Y, int W, int H)
        {
            if (FHost != null) FHost.Invalidate(new Sd.Rectangle(X, Y, W, H), true);
        }

        public override void Update() { if (FHost != null) FHost.Update(); }

        public override void Repaint() { Invalidate(); Update(); }

        /// <summary>Graphics over the window's image: what is drawn on it outside a paint
        /// message is shown on the window.</summary>
        public override System.Drawing.Graphics GetDeviceGraphics()
        {
            return FHost == null || !FHost.IsHandleCreated ? null : GdiHandles.OnWindowImage(Image(FHost), ShowImage);
        }

        /// <summary>Paints the control (and its children without windows) onto DC at X, Y.</summary>
        public void PaintTo(uint DC, int X, int Y)
        {
            Sd.Graphics g = GdiHandles.GraphicsOf(DC);
            if (g == null) return;
            Sd.Drawing2D.GraphicsState state = g.Save();
            try
            {
                g.TranslateTransform(X, Y);
                g.IntersectClip(new Sd.Rectangle(0, 0, FWidth, FHeight));
                if (FHost != null && !(this is TCustomControl) && !(this is TCustomForm))
                    using (Sd.Bitmap b = new Sd.Bitmap(Math.Max(1, FWidth), Math.Max(1, FHeight)))
                    {
                        FHost.DrawToBitmap(b, new Sd.Rectangle(0, 0, b.Width, b.Height));
                        g.DrawImageUnscaled(b, 0, 0);
                    }
                // A TCustomControl or form gets only its own WM_PAINT here, and none of its
                // windowed children is drawn into DC; the VCL's PaintTo also sends WM_ERASEBKGND
                // and paints each visible windowed child through that child's PaintTo.
                uint dc = GdiHandles.CreateDC(g);
                try { Perform(Messages.WM_PAINT, (int)dc, 0); }
                finally { GdiHandles.DeleteDC(dc); }
            }
            finally { g.Restore(state); }
        }

        [MessageMethod(0x0318)]
        public virtual void WMPrintClient(ref TWMPrint Message) { PaintTo(Message.DC, 0, 0); }

        public bool DoubleBuffered { get { return FDoubleBuffered; } set { FDoubleBuffered = value; } }
        public bool ParentBackground { get { return FParentBackground; } set { FParentBackground = value; } }

        // The window keeps its image, as a window on a composited desktop does (and a dialog's
        // saved bits): the VCL drawing of its paint messages and of its DCs outside them, clear
        // where the VCL drew nothing so that the WinForms control's own painting shows there. Only
        // what was invalidated is painted again by WM_PAINT; a part uncovered (a dialog closed
        // over it) or drawn outside a paint message is shown from the image.
        Sd.Bitmap FImage;
        Sd.Region FDirty;
        bool FShowing;

        /// <summary>The image at the window's client size; a new one is all to be painted.</summary>
        Sd.Bitmap Image(Wf.Control h)
        {
            Sd.Size s = h.ClientSize;
            s = new Sd.Size(Math.Max(1, s.Width), Math.Max(1, s.Height));
            if (FImage == null || FImage.Size != s)
            {
                FImage = new Sd.Bitmap(s.Width, s.Height, Sd.Imaging.PixelFormat.Format32bppArgb);
                FDirty = new Sd.Region();
            }
            return FImage;
        }

        void ShowImage()
        {
            FShowing = true;
            try { if (FHost != null) FHost.Invalidate(); }
            finally { FShowing = false; }
        }

        void HostPaint(Wf.Control h, Wf.PaintEventArgs e)
        {
            Sd.Bitmap image = Image(h);
            using (Sd.Region todo = FDirty.Clone())
            using (Sd.Graphics g = GdiHandles.OnWindowImage(image, null))
            {
                todo.Intersect(e.ClipRectangle);
                FDirty.Exclude(e.ClipRectangle);
                if (!todo.IsEmpty(g))
                {
                    g.Clip = todo;
                    g.Clear(Sd.Color.Transparent);
                    uint dc = GdiHandles.CreateDC(g);
                    try { Perform(Messages.WM_PAINT, (int)dc, 0); }
                    finally { GdiHandles.DeleteDC(dc); }
                }
            }
            e.Graphics.DrawImage(image, e.ClipRectangle, e.ClipRectangle, Sd.GraphicsUnit.Pixel);
        }

        [MessageMethod(0x000F)]
        public virtual void WMPaint(ref TWMPaint Message)
        {
            // A WM_PAINT with DC 0 paints nothing here, because the window paints through
            // HostPaint; the VCL's WMPaint instead begins a paint of its own on the window in that
            // case.
            if (Message.DC != 0) PaintHandler(Message);
        }

        /// <summary>Paints the window (PaintWindow) and then the children without windows.</summary>
        protected internal void PaintHandler(TWMPaint Message)
        {
            PaintWindow(Message.DC);
            PaintControls(Message.DC, null);
        }

        /// <summary>
        /// Empty here, so nothing is painted for a plain TWinControl; the VCL's PaintWindow passes
        /// WM_PAINT with DC to DefaultHandler, so the window class paints itself.
        /// </summary>
        protected internal virtual void PaintWindow(uint DC) { }

        /// <summary>Sends each visible child without a window (from First, bottom first) a
        /// WM_PAINT on a device context moved to the child and clipped by it.</summary>
        public void PaintControls(uint DC, TControl First)
        {
            Sd.Graphics g = GdiHandles.GraphicsOf(DC);
            if (g == null) return;
            int start = First == null ? 0 : Math.Max(0, FControls.IndexOf(First));
            for (int i = start; i < FControls.Count; i++)
            {
                TControl c = FControls[i];
                if (c is TWinControl || !c.FVisible || c.FWidth <= 0 || c.FHeight <= 0) continue;
                Sd.Drawing2D.GraphicsState state = g.Save();
                try
                {
                    g.TranslateTransform(c.FLeft, c.FTop);
                    g.IntersectClip(new Sd.Rectangle(0, 0, c.FWidth, c.FHeight));
                    if (g.IsVisibleClipEmpty) continue;
                    uint child = GdiHandles.CreateDC(g);
                    try { c.Perform(Messages.WM_PAINT, (int)child, 0); }
                    finally { GdiHandles.DeleteDC(child); }
                }
                finally { g.Restore(state); }
            }
        }

        /// <summary>A new size: the children are laid out again, then Resize (OnResize).</summary>
        [MessageMethod(0x0005)]
        public override void WMSize(ref TMessage Message)
        {
            Realign();
            base.WMSize(ref Message);
        }

        [MessageMethod(0x0082)]
        public virtual void WMNCDestroy(ref TWMNoParams Message) { }

        /// <summary>Shows the control's cursor (or the screen's) over it.</summary>
        [MessageMethod(0x0020)]
        public virtual void WMSetCursor(ref TWMSetCursor Message)
        {
            if (FHost == null) return;
            TCursor c = Elrevia.Vcl.Units.Forms.Screen.Cursor != TCursor.crDefault ? Elrevia.Vcl.Units.Forms.Screen.Cursor : Cursor;
            // Only this control's own cursor is shown; the VCL's WMSetCursor, for a hit in the
            // client area, uses the cursor of the child without a window that lies under the
            // mouse.
            FHost.Cursor = Elrevia.Vcl.Units.Controls.ToCursor(c);
            Message.Result = 1;
        }

        [MessageMethod(0x0021)]
        public virtual void WMMouseActivate(ref TWMMouseActivate Message)
        {
            // The left button and position 0, 0 are always passed here; the VCL's handler takes
            // the button from the message's MouseMsg and uses the cursor's position.
            TMouseActivate a = MouseActivate(TMouseButton.mbLeft, Elrevia.Vcl.Units.Forms.KeyboardStateToShiftState(), 0, 0, Message.HitTestCode);
            Message.Result = a == TMouseActivate.maNoActivate ? 3 : a == TMouseActivate.maNoActivateAndEat ? 4 : a == TMouseActivate.maActivateAndEat ? 2 : 1;
        }

        [MessageMethod(45081)]
        public virtual void CMShowingChanged(ref TMessage Message) { if (FHost != null) FHost.Visible = Showing; }

        [MessageMethod(45093)]
        public virtual void CMWinIniChange(ref TWMWinIniChange Message) { Broadcast_(Message.OriginalMessage); }

        void Broadcast_(TMessage m) { object o = m; Broadcast(ref o); }

        /// <summary>An accelerator key (Alt+letter): each child may take it.</summary>
        [MessageMethod(45062)]
        public virtual void CMDialogChar(ref TWMKey Message) { Broadcast_(Message.OriginalMessage); }

        [MessageMethod(0x0014)]
        public virtual void WMEraseBkgnd(ref TWMEraseBkgnd Message) { Message.Result = 1; }

        // ---------------------------------------------------------------- mouse

        static int Keys(Wf.MouseButtons b)
        {
            int k = 0;
            if ((b & Wf.MouseButtons.Left) != 0) k |= 1;
            if ((b & Wf.MouseButtons.Right) != 0) k |= 2;
            if ((b & Wf.MouseButtons.Middle) != 0) k |= 0x10;
            Wf.Keys m = Wf.Control.ModifierKeys;
            if ((m & Wf.Keys.Shift) != 0) k |= 4;
            if ((m & Wf.Keys.Control) != 0) k |= 8;
            return k;
        }

        static int Pack(int x, int y) { return (x & 0xFFFF) | (y << 16); }

        /// <summary>Kind 0 down, 1 up, 2 double click.</summary>
        void HostMouse(Wf.MouseEventArgs e, int Kind)
        {
            uint msg;
            switch (e.Button)
            {
                case Wf.MouseButtons.Left: msg = Kind == 0 ? Messages.WM_LBUTTONDOWN : Kind == 1 ? Messages.WM_LBUTTONUP : Messages.WM_LBUTTONDBLCLK; break;
                case Wf.MouseButtons.Right: msg = Kind == 0 ? Messages.WM_RBUTTONDOWN : Kind == 1 ? Messages.WM_RBUTTONUP : Messages.WM_RBUTTONDBLCLK; break;
                case Wf.MouseButtons.Middle: msg = Kind == 0 ? Messages.WM_MBUTTONDOWN : Kind == 1 ? Messages.WM_MBUTTONUP : Messages.WM_MBUTTONDBLCLK; break;
                default: return;
            }
            int keys = Keys(Wf.Control.MouseButtons | (Kind == 1 ? Wf.MouseButtons.None : e.Button));
            if (Kind == 1) keys &= ~(e.Button == Wf.MouseButtons.Left ? 1 : e.Button == Wf.MouseButtons.Right ? 2 : 0x10);
            if (Elrevia.Vcl.Units.Windows.QueueInput(FHandle, msg, keys, Pack(e.X, e.Y))) return;
            Perform(msg, keys, Pack(e.X, e.Y));
        }

        void HostMouseMove(Wf.MouseEventArgs e)
        {
            TPoint p = Types.Point(e.X, e.Y);
            TControl over = Elrevia.Vcl.Units.Controls.GetCaptureControl() == null ? ControlAtPos(p, false) : null;
            Elrevia.Vcl.Units.Controls.MouseOver(over ?? this);
            if (Elrevia.Vcl.Units.Windows.QueueInput(FHandle, Messages.WM_MOUSEMOVE, Keys(e.Button | Wf.Control.MouseButtons), Pack(e.X, e.Y))) return;
            Perform(Messages.WM_MOUSEMOVE, Keys(e.Button | Wf.Control.MouseButtons), Pack(e.X, e.Y));
        }

        void HostWheel(Wf.MouseEventArgs e)
        {
            bool handled = false;
            DoMouseWheel(KeysToShiftState(Keys(Wf.Control.MouseButtons)), e.Delta, ClientToScreen(Types.Point(e.X, e.Y)), ref handled);
        }

        public TMouseWheelEvent OnMouseWheel;
        protected internal virtual bool DoMouseWheel(TShiftState Shift, int WheelDelta, TPoint MousePos, ref bool Handled)
        {
            // Only OnMouseWheel fires here; when that leaves Handled false, the VCL's DoMouseWheel
            // goes on to DoMouseWheelDown or DoMouseWheelUp (OnMouseWheelDown, OnMouseWheelUp).
            if (OnMouseWheel != null) OnMouseWheel(this, Shift, WheelDelta, MousePos, ref Handled);
            return Handled;
        }

        /// <summary>Mouse messages over a child without a window (or to the child that holds the
        /// capture) go to that child, in its coordinates.</summary>
        protected internal override void WndProc(ref TMessage Message)
        {
            if (Message.Msg >= (int)Messages.WM_MOUSEFIRST && Message.Msg <= (int)Messages.WM_MOUSELAST
                && Message.Msg != (int)Messages.WM_MOUSEWHEEL && IsControlMouseMsg(Message))
                return;
            base.WndProc(ref Message);
        }

        bool IsControlMouseMsg(TMessage Message)
        {
            TControl target = null;
            TControl cap = Elrevia.Vcl.Units.Controls.GetCaptureControl();
            if (cap != null && cap != this)
            {
                if (cap.FParent != this) return false;
                target = cap;
            }
            else if (cap == null)
            {
                target = ControlAtPos(Types.Point((short)Message.LParam, (short)(Message.LParam >> 16)), false);
            }
            if (target == null) return false;
            int x = (short)Message.LParam - target.FLeft, y = (short)(Message.LParam >> 16) - target.FTop;
            TMessage m = new TMessage(Message.Msg, Message.WParam, Pack(x, y));
            target.WindowProc(ref m);
            Message.Result = m.Result;
            return true;
        }

        // ---------------------------------------------------------------- keyboard and focus

        void HostKey(Wf.KeyEventArgs e, uint Msg)
        {
            if (Elrevia.Vcl.Units.Windows.QueueInput(FHandle, Msg, (int)e.KeyCode, 0)) { e.Handled = true; e.SuppressKeyPress = true; return; }
            TMessage m = new TMessage(Msg, (int)e.KeyCode, 0);
            WindowProc(ref m);
            if (m.WParam == 0 || m.Result != 0) { e.Handled = true; e.SuppressKeyPress = true; }
        }

        void HostKeyPress(Wf.KeyPressEventArgs e)
        {
            if (Elrevia.Vcl.Units.Windows.QueueInput(FHandle, Messages.WM_CHAR, e.KeyChar, 0)) { e.Handled = true; return; }
            TMessage m = new TMessage(Messages.WM_CHAR, e.KeyChar, 0);
            WindowProc(ref m);
            if (m.WParam == 0) e.Handled = true;
            else e.KeyChar = (char)m.WParam;
        }

        [MessageMethod(0x0100)]
        public virtual void WMKeyDown(ref TWMKey Message)
        {
            ushort key = Message.CharCode;
            TCustomForm form = Elrevia.Vcl.Units.Forms.GetParentForm(this);
            if (form != null && form != this && form.KeyPreview) form.KeyDown(ref key, Elrevia.Vcl.Units.Forms.KeyboardStateToShiftState());
            if (key != 0) KeyDown(ref key, Elrevia.Vcl.Units.Forms.KeyboardStateToShiftState());
            Message.CharCode = key;
        }

        [MessageMethod(0x0101)]
        public virtual void WMKeyUp(ref TWMKey Message)
        {
            ushort key = Message.CharCode;
            TCustomForm form = Elrevia.Vcl.Units.Forms.GetParentForm(this);
            if (form != null && form != this && form.KeyPreview) form.KeyUp(ref key, Elrevia.Vcl.Units.Forms.KeyboardStateToShiftState());
            if (key != 0) KeyUp(ref key, Elrevia.Vcl.Units.Forms.KeyboardStateToShiftState());
            Message.CharCode = key;
        }

        [MessageMethod(0x0102)]
        public virtual void WMChar(ref TWMKey Message)
        {
            char key = (char)Message.CharCode;
            TCustomForm form = Elrevia.Vcl.Units.Forms.GetParentForm(this);
            if (form != null && form != this && form.KeyPreview) form.KeyPress(ref key);
            if (key != '\0') KeyPress(ref key);
            Message.CharCode = key;
        }

        protected internal virtual void KeyDown(ref ushort Key, TShiftState Shift) { if (OnKeyDown != null) OnKeyDown(this, ref Key, Shift); }
        protected internal virtual void KeyUp(ref ushort Key, TShiftState Shift) { if (OnKeyUp != null) OnKeyUp(this, ref Key, Shift); }
        protected internal virtual void KeyPress(ref char Key) { if (OnKeyPress != null) OnKeyPress(this, ref Key); }
        public TKeyEvent get_OnKeyDown() { return OnKeyDown; }
        public void set_OnKeyDown(TKeyEvent Value) { OnKeyDown = Value; }
        public TKeyEvent get_OnKeyUp() { return OnKeyUp; }
        public void set_OnKeyUp(TKeyEvent Value) { OnKeyUp = Value; }
        public TKeyPressEvent get_OnKeyPress() { return OnKeyPress; }
        public void set_OnKeyPress(TKeyPressEvent Value) { OnKeyPress = Value; }
        public TNotifyEvent get_OnEnter() { return OnEnter; }
        public void set_OnEnter(TNotifyEvent Value) { OnEnter = Value; }
        public TNotifyEvent get_OnExit() { return OnExit; }
        public void set_OnExit(TNotifyEvent Value) { OnExit = Value; }

        [MessageMethod(0x0007)]
        public virtual void WMSetFocus(ref TMessage Message)
        {
            TCustomForm form = Elrevia.Vcl.Units.Forms.GetParentForm(this);
            if (form != null && form != this) form.FActiveControl = this;
            Perform(Messages.CM_ENTER, 0, 0);
        }

        [MessageMethod(0x0008)]
        public virtual void WMKillFocus(ref TMessage Message) { Perform(Messages.CM_EXIT, 0, 0); }

        [MessageMethod(45082)] public virtual void CMEnter(ref TMessage Message) { DoEnter(); }
        [MessageMethod(45083)] public virtual void CMExit(ref TMessage Message) { DoExit(); }

        protected internal virtual void DoEnter() { if (OnEnter != null) OnEnter(this); }
        protected internal virtual void DoExit() { if (OnExit != null) OnExit(this); }

        public virtual bool CanFocus()
        {
            for (TControl c = this; c != null; c = c.FParent) if (!c.FVisible || !c.Enabled) return false;
            return true;
        }

        public virtual void SetFocus()
        {
            TCustomForm form = Elrevia.Vcl.Units.Forms.GetParentForm(this);
            if (form != null && form != this) form.FActiveControl = this;
            // A control that cannot take the focus is passed over silently here; the VCL's
            // SetFocus goes through the form's FocusControl, which raises EInvalidOperation for a
            // disabled or invisible control.
            if (FHost != null && FHost.CanFocus) FHost.Focus();
        }

        public virtual bool Focused() { return FHost != null && FHost.Focused; }

        // ---------------------------------------------------------------- frame, IME, brush

        internal bool FCtl3D = true, FParentCtl3D = true;
        public bool Ctl3D { get { return FCtl3D; } set { FCtl3D = value; FParentCtl3D = false; Invalidate(); } }
        public bool stored_Ctl3D() { return !FParentCtl3D; }
        public bool ParentCtl3D { get { return FParentCtl3D; } set { FParentCtl3D = value; if (value && FParent != null) FCtl3D = FParent.FCtl3D; } }

        internal TBevelCut FBevelInner, FBevelOuter = TBevelCut.bvLowered;
        internal TBevelEdges FBevelEdges = TBevelEdges.beLeft | TBevelEdges.beTop | TBevelEdges.beRight | TBevelEdges.beBottom;
        internal TBevelKind FBevelKind;
        internal int FBevelWidthValue = 1, FBorderWidthValue;
        internal TImeMode FImeMode = TImeMode.imDontCare;
        internal string FImeName = "";
        internal TBrush FBrush;

        public TBevelCut BevelInner { get { return FBevelInner; } set { FBevelInner = value; Invalidate(); } }
        public TBevelCut BevelOuter { get { return FBevelOuter; } set { FBevelOuter = value; Invalidate(); } }
        public TBevelEdges BevelEdges { get { return FBevelEdges; } set { FBevelEdges = value; Invalidate(); } }
        public TBevelKind BevelKind { get { return FBevelKind; } set { FBevelKind = value; Invalidate(); } }
        public TBevelWidth BevelWidth { get { return FBevelWidthValue; } set { FBevelWidthValue = value; Invalidate(); } }

        /// <summary>Space kept free inside the control's edge: its children align within it.</summary>
        public TBorderWidth BorderWidth { get { return FBorderWidthValue; } set { FBorderWidthValue = value; Realign(); Invalidate(); } }

        public TImeMode ImeMode { get { return FImeMode; } set { FImeMode = value; } }
        public string ImeName { get { return FImeName; } set { FImeName = value ?? ""; } }

        /// <summary>The background brush (the control's colour).</summary>
        public TBrush Brush
        {
            get
            {
                if (FBrush == null) FBrush = new TBrush();
                FBrush.Color = Color;
                return FBrush;
            }
        }

        public bool TabStop { get { return FTabStop; } set { FTabStop = value; if (FHost != null) FHost.TabStop = value; } }

        public TTabOrder TabOrder
        {
            get { return (TTabOrder)FTabOrder; }
            // Only this control's number changes; the VCL's SetTabOrder moves the control in its
            // parent's tab list and renumbers its siblings, so here two children can share a
            // TabOrder.
            set { FTabOrder = (int)value; if (FHost != null) FHost.TabIndex = Math.Max(0, (int)value); }
        }

        // ---------------------------------------------------------------- font and colour

        [MessageMethod(45070)]
        public override void CMFontChanged(ref TMessage Message)
        {
            ApplyFont();
            foreach (TControl c in FControls) c.Perform(Messages.CM_PARENTFONTCHANGED, 0, 0);
            base.CMFontChanged(ref Message);
        }

        [MessageMethod(45069)]
        public override void CMColorChanged(ref TMessage Message)
        {
            ApplyColor();
            foreach (TControl c in FControls) c.Perform(Messages.CM_PARENTCOLORCHANGED, 0, 0);
            base.CMColorChanged(ref Message);
        }

        internal void ApplyFont()
        {
            if (FHost == null) return;
            Sd.Font f = Elrevia.Vcl.Units.Controls.ToFont(Font);
            if (f != null) FHost.Font = f;
            FHost.ForeColor = Elrevia.Vcl.Units.Controls.ToColor(Font.Color);
        }

        internal virtual void ApplyColor()
        {
            if (FHost != null) FHost.BackColor = Elrevia.Vcl.Units.Controls.ToColor(Color);
        }

        public override TPoint ClientOrigin
        {
            get
            {
                if (FHost != null && FHost.IsHandleCreated)
                {
                    Sd.Point p = FHost.PointToScreen(Sd.Point.Empty);
                    return Types.Point(p.X, p.Y);
                }
                return base.ClientOrigin;
            }
        }

        protected internal override TRect GetClientRect()
        {
            if (FHost != null)
            {
                Sd.Rectangle r = FHost.ClientRectangle;
                return Types.Rect(0, 0, r.Width, r.Height);
            }
            return base.GetClientRect();
        }
    }

    /// <summary>The plain window of a TWinControl: double buffered, focusable, drawn entirely by
    /// the control's WM_PAINT.</summary>
    public class VclWindow : Wf.Control
    {
        public VclWindow()
        {
            SetStyle(Wf.ControlStyles.AllPaintingInWmPaint | Wf.ControlStyles.OptimizedDoubleBuffer
                | Wf.ControlStyles.UserPaint | Wf.ControlStyles.Selectable | Wf.ControlStyles.ResizeRedraw, true);
        }

        protected override bool IsInputKey(Wf.Keys keyData) { return true; }
        protected override void OnPaintBackground(Wf.PaintEventArgs e) { e.Graphics.Clear(BackColor); }
        protected override void OnMouseDown(Wf.MouseEventArgs e) { if (CanFocus && !Focused) Focus(); FPressing = false; base.OnMouseDown(e); }

        bool FPressing;
        Wf.Message? FRelease;

        /// <summary>Windows hands a press to the control before the focus change it brings; here the
        /// window takes the focus first, and what that runs (a tree's label edit ends and runs the
        /// loop) could hand on the release before the press: that release waits for the press.</summary>
        protected override void WndProc(ref Wf.Message m)
        {
            if (FPressing && m.Msg == 0x0202) { FRelease = m; return; }
            bool press = m.Msg == 0x0201;
            if (press) FPressing = true;
            try { base.WndProc(ref m); }
            finally { if (press) FPressing = false; }
            if (press && FRelease != null) { Wf.Message r = FRelease.Value; FRelease = null; base.WndProc(ref r); }
        }
    }

    [TUnitName("Elrevia.Vcl.Controls")]
    public partial class TCustomControl : TWinControl
    {
        internal TCanvas FCanvas;

        public TCustomControl(Component AOwner) : base(AOwner)
        {
            FCanvas = new TControlCanvas();
            (FCanvas as TControlCanvas).Control = this;
        }

        [ComVisible(false)]
        [CLSCompliant(false)]
        public class CustomControlFactoryBase : TWinControl.WinControlClass
        {
            public static new TCustomControl.CustomControlFactoryBase Instance;
            static CustomControlFactoryBase() { Instance = new TCustomControl.CustomControlFactoryBase(); }
            public CustomControlFactoryBase() { FInstanceTypeHandle = typeof(TCustomControl).TypeHandle; FClassParent = TWinControl.WinControlClass.Instance; }
            public override object CreateInstance(Component AOwner) { return new TCustomControl(AOwner); }
        }

        public TCanvas Canvas { get { return FCanvas; } }

        protected internal virtual void Paint() { }

        /// <summary>Paints through the canvas, which borrows the paint message's device context.</summary>
        protected internal override void PaintWindow(uint DC)
        {
            FCanvas.Lock();
            try
            {
                FCanvas.Handle = DC;
                try { Paint(); }
                finally { FCanvas.Handle = 0; }
            }
            finally { FCanvas.Unlock(); }
        }

        public override void Dispose()
        {
            if (Disposed_) return;
            FCanvas.Free();
            base.Dispose();
        }
    }
}
