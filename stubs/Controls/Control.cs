// Stand-in for the missing VCL.NET Controls unit's TControl (Elrevia.Vcl.Controls): position and
// size, parent, visibility, caption, colour, font, hints, cursor, popup menu, painting requests,
// the message path (Perform -> WindowProc -> WndProc -> Dispatch by MessageMethod id ->
// DefaultHandler), the default mouse handlers (WM_LBUTTONDOWN -> MouseDown -> OnMouseDown, ...),
// drag and drop, docking, the action link, and the component-helper members. A TControl has no window: its parent
// (a TWinControl, stubs/Controls/WinControl.cs) paints it and hands it its mouse messages.
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Elrevia.Delphi;
using Elrevia.Vcl.Units;
using Math = System.Math;

namespace Elrevia.Vcl
{
    [TUnitName("Elrevia.Vcl.Controls")]
    public partial class TControl : Component, IDisposable, IComponentHelperMembers, IPersistentHelperMembers
    {
        internal TWinControl FParent;
        internal int FLeft, FTop, FWidth, FHeight;
        internal bool FVisible = true, FEnabled = true;
        internal TAlign FAlign;
        internal TAnchors FAnchors = TAnchors.akLeft | TAnchors.akTop;
        internal string FText = "";
        internal TColor FColor = (TColor)unchecked((int)0x8000000F); // clBtnFace
        internal TFont FFont;
        internal bool FParentFont = true, FParentColor = true, FParentShowHint = true;
        internal string FHint = "";
        internal bool FShowHint;
        internal TCursor FCursor = TCursor.crDefault;
        internal TCursor FDragCursor = TCursor.crDrag;
        internal TDragMode FDragMode;
        internal TDragKind FDragKind;
        internal TPopupMenu FPopupMenu;
        internal TControlStyle FControlStyle = TControlStyle.csCaptureMouse | TControlStyle.csClickEvents
            | TControlStyle.csSetCaption | TControlStyle.csDoubleClicks;
        internal TControlState FControlState;
        internal TWndMethod FWindowProc;
        internal bool FIsControl;
        internal TBiDiMode FBiDiMode;
        internal bool FParentBiDiMode = true;
        internal TSizeConstraints FConstraints;
        internal bool FAutoSize;
        internal protected bool Disposed_;

        public TNotifyEvent OnClick, OnDblClick, OnResize;
        public TMouseEvent OnMouseDown, OnMouseUp;
        public TMouseMoveEvent OnMouseMove;
        public TDragOverEvent OnDragOver;
        public TDragDropEvent OnDragDrop;
        public TEndDragEvent OnEndDrag;
        public TStartDragEvent OnStartDrag;
        public TContextPopupEvent OnContextPopup;
        public TEndDragEvent OnEndDock;
        public TStartDockEvent OnStartDock;
        public TMouseActivateEvent OnMouseActivate;
        public TMouseWheelEvent OnMouseWheel;
        public TMouseWheelUpDownEvent OnMouseWheelDown, OnMouseWheelUp;

        static TControl()
        {
            RuntimeHelpers.RunClassConstructor(typeof(Elrevia.Vcl.Units.Controls).TypeHandle);
        }

        public TControl(Component AOwner)
        {
            TComponentHelper.Create(this, AOwner);
            Disposed += HandleDisposed;
            FWindowProc = WndProc;
            FFont = new TFont();
            FFont.set_OnChange(FontChanged);
        }

        // ---------------------------------------------------------------- metaclass

        [ComVisible(false)]
        [CLSCompliant(false)]
        public class ControlClass : ClassReference
        {
            public static TControl.ControlClass Instance;
            static ControlClass() { Instance = new TControl.ControlClass(); }
            public ControlClass() { FInstanceTypeHandle = typeof(TControl).TypeHandle; }
            public virtual object CreateInstance(Component AOwner) { return new TControl(AOwner); }
        }

        // ---------------------------------------------------------------- disposal

        /// <summary>Delphi's Free.</summary>
        public void Free() { Dispose(); }

        public new virtual void Dispose()
        {
            if (Disposed_) return;
            if (Elrevia.Vcl.Units.Controls.FCaptureControl == this) Elrevia.Vcl.Units.Controls.SetCaptureControl(null);
            if (Elrevia.Vcl.Units.Controls.FMouseControl == this) Elrevia.Vcl.Units.Controls.FMouseControl = null;
            if (FParent != null) FParent.RemoveControl(this);
            if (FFont != null) FFont.set_OnChange(null);
            base.Dispose();
            Disposed_ = true;
        }

        protected internal void HandleDisposed(object Sender, EventArgs Args)
        {
            TComponentHelper.HandleDisposed(this, Sender, Args);
        }

        // ---------------------------------------------------------------- bounds

        public int Left { get { return FLeft; } set { SetBounds(value, FTop, FWidth, FHeight); } }
        public int Top { get { return FTop; } set { SetBounds(FLeft, value, FWidth, FHeight); } }
        public int Width { get { return FWidth; } set { SetBounds(FLeft, FTop, value, FHeight); } }
        public int Height { get { return FHeight; } set { SetBounds(FLeft, FTop, FWidth, value); } }

        public TRect BoundsRect
        {
            get { return Types.Rect(FLeft, FTop, FLeft + FWidth, FTop + FHeight); }
            set { SetBounds(value.Left, value.Top, value.Right - value.Left, value.Bottom - value.Top); }
        }

        /// <summary>Moves and sizes the control; the parent realigns its children and the
        /// control hears WM_SIZE (its Resize) when its size changed.</summary>
        public virtual void SetBounds(int ALeft, int ATop, int AWidth, int AHeight)
        {
            if (FAutoSize)
            {
                int w = AWidth, h = AHeight;
                if (CanAutoSize(ref w, ref h)) { AWidth = w; AHeight = h; }
            }
            if (FConstraints != null)
            {
                if (FConstraints.MinWidth > 0 && AWidth < (int)FConstraints.MinWidth) AWidth = (int)FConstraints.MinWidth;
                if (FConstraints.MaxWidth > 0 && AWidth > (int)FConstraints.MaxWidth) AWidth = (int)FConstraints.MaxWidth;
                if (FConstraints.MinHeight > 0 && AHeight < (int)FConstraints.MinHeight) AHeight = (int)FConstraints.MinHeight;
                if (FConstraints.MaxHeight > 0 && AHeight > (int)FConstraints.MaxHeight) AHeight = (int)FConstraints.MaxHeight;
            }
            if (AWidth < 0) AWidth = 0;
            if (AHeight < 0) AHeight = 0;
            if (ALeft == FLeft && ATop == FTop && AWidth == FWidth && AHeight == FHeight) return;
            bool sized = AWidth != FWidth || AHeight != FHeight;
            InvalidateControl();
            FLeft = ALeft; FTop = ATop; FWidth = AWidth; FHeight = AHeight;
            BoundsChanged();
            InvalidateControl();
            if (sized) Perform(Messages.WM_SIZE, 0, (AWidth & 0xFFFF) | (AHeight << 16));
            if (FParent != null && !FParent.FAligning) FParent.Realign();
        }

        /// <summary>Hook for windowed controls to move their window.</summary>
        internal virtual void BoundsChanged() { }

        public int ClientWidth { get { return ClientRect.Right; } set { SetClientSize(value, ClientHeight); } }
        public int ClientHeight { get { return ClientRect.Bottom; } set { SetClientSize(ClientWidth, value); } }

        protected internal virtual void SetClientSize(int W, int H)
        {
            TRect r = ClientRect;
            SetBounds(FLeft, FTop, FWidth - r.Right + W, FHeight - r.Bottom + H);
        }

        public TRect ClientRect { get { return GetClientRect(); } }

        protected internal virtual TRect GetClientRect()
        {
            return Types.Rect(0, 0, FWidth, FHeight);
        }

        /// <summary>Screen position of the client area's top-left corner.</summary>
        public virtual TPoint ClientOrigin
        {
            get
            {
                // With no parent this stub gives the control's own Left and Top as its client
                // origin, unlike VCL, which raises EInvalidOperation because a parent is required.
                if (FParent == null) return Types.Point(FLeft, FTop);
                TPoint p = FParent.ClientOrigin;
                p.X += FLeft; p.Y += FTop;
                return p;
            }
        }

        public TPoint ClientToScreen(TPoint Point)
        {
            TPoint o = ClientOrigin;
            return Types.Point(Point.X + o.X, Point.Y + o.Y);
        }

        public TPoint ScreenToClient(TPoint Point)
        {
            TPoint o = ClientOrigin;
            return Types.Point(Point.X - o.X, Point.Y - o.Y);
        }

        /// <summary>
        /// Changing Align leaves Anchors as they were in this stub, unlike VCL, which also sets the
        /// anchors that go with the new alignment.
        /// </summary>
        public TAlign Align
        {
            get { return FAlign; }
            set
            {
                if (FAlign == value) return;
                FAlign = value;
                if (FParent != null) FParent.Realign();
            }
        }

        public TAnchors Anchors { get { return FAnchors; } set { FAnchors = value; } }
        public bool stored_Anchors() { return FAnchors != (TAnchors.akLeft | TAnchors.akTop); }

        public TSizeConstraints Constraints
        {
            get { if (FConstraints == null) FConstraints = new TSizeConstraints(this); return FConstraints; }
            set { Constraints.Assign(value); }
        }

        public virtual bool AutoSize { get { return FAutoSize; } set { if (FAutoSize == value) return; FAutoSize = value; if (value) AdjustSize(); } }

        /// <summary>Applies AutoSize (through CanAutoSize) to the current bounds.</summary>
        protected internal virtual void AdjustSize()
        {
            if (!TComponentHelper.StateOf(this).Loading) SetBounds(FLeft, FTop, FWidth, FHeight);
        }

        protected internal virtual bool CanAutoSize(ref int NewWidth, ref int NewHeight) { return true; }

        // ---------------------------------------------------------------- parent, visibility

        public TWinControl Parent { get { return FParent; } set { SetParent(value); } }

        protected internal virtual void SetParent(TWinControl AParent)
        {
            if (FParent == AParent) return;
            // This stub throws .NET's InvalidOperationException here, where VCL raises its own
            // EInvalidOperation, so a handler written for the VCL exception class does not catch
            // it.
            if (AParent == this) throw new InvalidOperationException("A control cannot be its own parent");
            if (FParent != null) FParent.RemoveControl(this);
            if (AParent != null) AParent.InsertControl(this);
        }

        /// <summary>
        /// This stub gives true only while a parent is set, unlike VCL, where TControl.HasParent
        /// always returns true to mark the control as one that can have a parent when streamed.
        /// </summary>
        public bool HasParent() { return FParent != null; }

        public bool Visible
        {
            get { return FVisible; }
            set { SetVisible(value); }
        }
        public bool stored_Visible() { return true; }

        protected internal virtual void SetVisible(bool Value)
        {
            if (FVisible == Value) return;
            VisibleChanging();
            FVisible = Value;
            Perform(Messages.CM_VISIBLECHANGED, Value ? 1 : 0, 0);
            InvalidateControl(true);
            if (FParent != null) FParent.Realign();
        }

        protected internal virtual void VisibleChanging() { }

        public void Show() { Visible = true; }
        public void Hide() { Visible = false; }

        /// <summary>Visible and every parent visible (a form: shown).</summary>
        public virtual bool Showing { get { return FVisible && FParent != null && FParent.Showing; } }

        public bool Enabled { get { return GetEnabled(); } set { SetEnabled(value); } }
        public bool stored_Enabled() { return true; }

        protected internal virtual bool GetEnabled() { return FEnabled; }

        protected internal virtual void SetEnabled(bool Value)
        {
            if (FEnabled == Value) return;
            FEnabled = Value;
            Perform(Messages.CM_ENABLEDCHANGED, 0, 0);
        }

        public TControlStyle ControlStyle { get { return FControlStyle; } set { FControlStyle = value; } }
        public TControlState ControlState { get { return FControlState; } set { FControlState = value; } }

        // ---------------------------------------------------------------- text, colour, font

        public string Caption { get { return GetText(); } set { SetText(value); } }
        public string Text { get { return GetText(); } set { SetText(value); } }

        protected internal virtual string GetText()
        {
            TMessage m = new TMessage(Messages.WM_GETTEXT, 0, 0);
            WindowProc(ref m);
            return m.Data as string ?? "";
        }

        protected internal virtual void SetText(string Value)
        {
            if (Value == null) Value = "";
            if (GetText() == Value) return;
            TMessage m = new TMessage(Messages.WM_SETTEXT, 0, 0) { Data = Value };
            WindowProc(ref m);
            Perform(Messages.CM_TEXTCHANGED, 0, 0);
        }

        public TColor Color { get { return FColor; } set { SetColor(value); } }
        public bool stored_Color() { return !FParentColor; }
        public bool stored_Font() { return !FParentFont; }
        public bool stored_Caption() { return (FControlStyle & TControlStyle.csSetCaption) != 0 && FText != TComponentHelper.GetName(this); }

        protected internal virtual void SetColor(TColor Value)
        {
            // Setting the colour the control already has still clears ParentColor in this stub,
            // unlike VCL, which changes nothing when the colour is the same.
            if (FColor == Value) { FParentColor = false; return; }
            FColor = Value;
            FParentColor = false;
            Perform(Messages.CM_COLORCHANGED, 0, 0);
        }

        public bool ParentColor
        {
            get { return FParentColor; }
            set
            {
                if (FParentColor == value) return;
                FParentColor = value;
                if (value && FParent != null) { FColor = FParent.FColor; Perform(Messages.CM_COLORCHANGED, 0, 0); }
            }
        }

        public TFont Font { get { return FFont; } set { FFont.Assign(value); } }

        public bool ParentFont
        {
            get { return FParentFont; }
            set
            {
                if (FParentFont == value) return;
                FParentFont = value;
                if (value && FParent != null) FFont.Assign(FParent.Font);
            }
        }

        bool FFontFromParent;
        internal void FontChanged(object Sender)
        {
            if (!FFontFromParent) FParentFont = false;
            Perform(Messages.CM_FONTCHANGED, 0, 0);
        }

        /// <summary>Takes the parent's font and colour where this control follows them.</summary>
        internal void InheritFromParent()
        {
            if (FParent == null) return;
            if (FParentFont)
            {
                FFontFromParent = true;
                try { FFont.Assign(FParent.Font); } finally { FFontFromParent = false; }
            }
            if (FParentColor && FColor != FParent.FColor)
            {
                FColor = FParent.FColor;
                Perform(Messages.CM_COLORCHANGED, 0, 0);
            }
        }

        public TBiDiMode BiDiMode { get { return FBiDiMode; } set { SetBiDiMode(value); } }
        public bool stored_BiDiMode() { return !FParentBiDiMode; }
        protected internal virtual void SetBiDiMode(TBiDiMode Value)
        {
            if (FBiDiMode == Value) return;
            FBiDiMode = Value;
            FParentBiDiMode = false;
            Perform(Messages.CM_BIDIMODECHANGED, 0, 0);
        }
        /// <summary>
        /// This setter only stores the flag in this stub, unlike VCL, which takes the parent's
        /// BiDiMode again when the flag changes and the control has a parent.
        /// </summary>
        public bool ParentBiDiMode { get { return FParentBiDiMode; } set { FParentBiDiMode = value; } }
        /// <summary>
        /// This and UseRightToLeftReading test only BiDiMode in this stub, unlike VCL, which also
        /// requires a Middle East system locale; VCL's alignment test is true only for
        /// bdRightToLeft, while this one is true for every mode except bdLeftToRight.
        /// </summary>
        public bool UseRightToLeftAlignment() { return FBiDiMode != TBiDiMode.bdLeftToRight; }
        public bool UseRightToLeftReading() { return FBiDiMode != TBiDiMode.bdLeftToRight; }
        /// <summary>
        /// This stub only adds the right-to-left reading flag, unlike VCL, which also swaps left
        /// and right text alignment (leaving centred text alone) when UseRightToLeftAlignment is
        /// true.
        /// </summary>
        public int DrawTextBiDiModeFlags(int Flags) { return UseRightToLeftReading() ? Flags | 0x20000 : Flags; }
        public int DrawTextBiDiModeFlagsReadingOnly() { return UseRightToLeftReading() ? 0x20000 : 0; }

        public virtual TAlignment GetControlsAlignment() { return TAlignment.taLeftJustify; }

        internal THelpContext FHelpContext;
        public THelpContext HelpContext { get { return FHelpContext; } set { FHelpContext = value; } }

        // ---------------------------------------------------------------- hint, cursor, popup

        public string Hint { get { return FHint; } set { SetHint(value); } }
        protected internal virtual void SetHint(string Value) { FHint = Value ?? ""; }

        public bool ShowHint
        {
            get { return FShowHint; }
            set { FParentShowHint = false; if (FShowHint == value) return; FShowHint = value; Perform(Messages.CM_SHOWHINTCHANGED, 0, 0); }
        }
        public bool stored_ShowHint() { return !FParentShowHint; }
        /// <summary>
        /// This setter only stores the flag in this stub, unlike VCL, which takes the parent's
        /// ShowHint when the flag changes and the control has a parent.
        /// </summary>
        public bool ParentShowHint { get { return FParentShowHint; } set { FParentShowHint = value; } }

        public TCursor Cursor
        {
            get { return FCursor; }
            set { if (FCursor == value) return; FCursor = value; Perform(Messages.CM_CURSORCHANGED, 0, 0); }
        }

        public TCursor DragCursor { get { return FDragCursor; } set { FDragCursor = value; } }

        public TPopupMenu PopupMenu
        {
            get { return FPopupMenu; }
            set
            {
                FPopupMenu = value;
                if (value != null) TComponentHelper.FreeNotification(value, this);
            }
        }

        // ---------------------------------------------------------------- painting

        /// <summary>Asks the parent to repaint this control's area.</summary>
        public virtual void Invalidate() { InvalidateControl(true); }

        /// <summary>
        /// Invalidate passes force, so in this stub it repaints the area even of a hidden control,
        /// unlike VCL, where Invalidate on an invisible control outside design time does nothing.
        /// </summary>
        internal void InvalidateControl(bool force = false)
        {
            if ((FVisible || force) && FParent != null) FParent.InvalidateArea(FLeft, FTop, FWidth, FHeight);
        }

        /// <summary>Repaints now.</summary>
        public virtual void Repaint()
        {
            Invalidate();
            if (FParent != null) FParent.Update();
        }

        public virtual void Refresh() { Repaint(); }

        public virtual void Update() { if (FParent != null) FParent.Update(); }

        /// <summary>A Graphics over the control's client area: the parent's, moved to this
        /// control and clipped to it (null while no window holds the control).</summary>
        public virtual System.Drawing.Graphics GetDeviceGraphics()
        {
            if (FParent == null) return null;
            System.Drawing.Graphics g = FParent.GetDeviceGraphics();
            if (g == null) return null;
            g.TranslateTransform(FLeft, FTop);
            g.IntersectClip(new System.Drawing.Rectangle(0, 0, FWidth, FHeight));
            return g;
        }

        /// <summary>Asks the parent to lay its children out again.</summary>
        protected internal virtual void RequestAlign() { if (FParent != null) FParent.Realign(); }

        [return: HPALETTE]
        protected internal virtual uint GetPalette() { return 0; }

        /// <summary>At design time a message goes here first; true keeps it from the handlers.</summary>
        public virtual bool DesignWndProc(ref TMessage Message) { return false; }

        /// <summary>What a mouse click over an inactive window does to activation.</summary>
        protected internal virtual TMouseActivate MouseActivate(TMouseButton Button, TShiftState Shift, int X, int Y, int HitTest)
        {
            // This stub always answers maDefault and never calls OnMouseActivate, unlike VCL,
            // which asks OnMouseActivate and then the parent while the answer is still maDefault.
            return TMouseActivate.maDefault;
        }

        public void BringToFront() { if (FParent != null) FParent.SetChildZ(this, true); }
        public void SendToBack() { if (FParent != null) FParent.SetChildZ(this, false); }

        // ---------------------------------------------------------------- messages

        public TWndMethod WindowProc { get { return FWindowProc; } set { FWindowProc = value ?? WndProc; } }

        public int Perform(uint Msg, int WParam, int LParam)
        {
            TMessage m = new TMessage(Msg, WParam, LParam);
            FWindowProc(ref m);
            return m.Result;
        }

        public int Perform(uint Msg, uint WParam, int LParam) { return Perform(Msg, (int)WParam, LParam); }
        public int Perform(uint Msg, int WParam, uint LParam) { return Perform(Msg, WParam, (int)LParam); }

        /// <summary>Sends a message that carries an object (a structure or text) in Data.</summary>
        public int Perform(uint Msg, int WParam, object Data)
        {
            TMessage m = new TMessage(Msg, WParam, 0) { Data = Data };
            FWindowProc(ref m);
            return m.Result;
        }

        /// <summary>Hands the message on to its handler. While a control drags, the mouse
        /// messages drive the drag instead.</summary>
        protected internal virtual void WndProc(ref TMessage Message)
        {
            if (TComponentHelper.StateOf(this).Designing && DesignWndProc(ref Message)) return;
            if (Message.Msg >= (int)Messages.WM_MOUSEFIRST && Message.Msg <= (int)Messages.WM_MOUSELAST
                && Elrevia.Vcl.Units.Controls.DragControl == this && Elrevia.Vcl.Units.Controls.DragMouseMessage(this, Message))
                return;
            object boxed = Message;
            Dispatch(ref boxed);
            Message = TMessage.Of(boxed);
        }

        /// <summary>Calls the handler whose MessageMethod id is the message's, or DefaultHandler.</summary>
        public void Dispatch(ref object Message)
        {
            TMessage m = TMessage.Of(Message);
            object boxed = Message;
            if (!MessageDispatch.Dispatch(this, m.Msg, ref boxed)) DefaultHandler(ref boxed);
            Message = boxed;
        }

        /// <summary>What a message without a handler does: a control keeps its own text.</summary>
        public virtual void DefaultHandler(ref object Message)
        {
            TMessage m = TMessage.Of(Message);
            switch ((uint)m.Msg)
            {
                // The whole text is returned whatever WParam says, unlike VCL, which copies at
                // most WParam minus one characters into the caller's buffer and returns that
                // count.
                case Messages.WM_GETTEXT: m.Data = FText; m.Result = FText.Length; break;
                case Messages.WM_GETTEXTLENGTH: m.Result = FText.Length; break;
                case Messages.WM_SETTEXT: FText = m.Data as string ?? ""; m.Result = 1; break;
            }
        }

        [MessageMethod(0x0005)]
        public virtual void WMSize(ref TMessage Message) { Resize(); }

        [MessageMethod(0x0200)]
        public virtual void WMMouseMove(ref TWMMouse Message)
        {
            MouseMove(KeysToShiftState(Message.Keys), Message.XPos, Message.YPos);
        }

        [MessageMethod(0x0201)]
        public virtual void WMLButtonDown(ref TWMMouse Message)
        {
            if ((FControlStyle & TControlStyle.csCaptureMouse) != 0) MouseCapture = true;
            if ((FControlStyle & TControlStyle.csClickEvents) != 0) FControlState |= TControlState.csClicked;
            FControlState |= TControlState.csLButtonDown;
            DoMouseDown(Message, TMouseButton.mbLeft, 0);
        }

        [MessageMethod(0x0203)]
        public virtual void WMLButtonDblClk(ref TWMMouse Message)
        {
            if ((FControlStyle & TControlStyle.csCaptureMouse) != 0) MouseCapture = true;
            if ((FControlStyle & TControlStyle.csClickEvents) != 0) DblClick();
            DoMouseDown(Message, TMouseButton.mbLeft, TShiftState.ssDouble);
        }

        [MessageMethod(0x0202)]
        public virtual void WMLButtonUp(ref TWMMouse Message)
        {
            if ((FControlStyle & TControlStyle.csCaptureMouse) != 0) MouseCapture = false;
            FControlState &= ~TControlState.csLButtonDown;
            if ((FControlState & TControlState.csClicked) != 0)
            {
                FControlState &= ~TControlState.csClicked;
                if (Message.XPos >= 0 && Message.YPos >= 0 && Message.XPos < ClientWidth && Message.YPos < ClientHeight) Click();
            }
            DoMouseUp(Message, TMouseButton.mbLeft);
        }

        [MessageMethod(0x0204)]
        public virtual void WMRButtonDown(ref TWMMouse Message) { DoMouseDown(Message, TMouseButton.mbRight, 0); }

        [MessageMethod(0x0205)]
        public virtual void WMRButtonUp(ref TWMMouse Message)
        {
            DoMouseUp(Message, TMouseButton.mbRight);
            if (Message.Result == 0)
            {
                TPoint p = ClientToScreen(Types.Point(Message.XPos, Message.YPos));
                Perform(Messages.WM_CONTEXTMENU, 0, (p.X & 0xFFFF) | (p.Y << 16));
            }
        }

        [MessageMethod(0x0206)]
        public virtual void WMRButtonDblClk(ref TWMMouse Message) { DoMouseDown(Message, TMouseButton.mbRight, TShiftState.ssDouble); }

        [MessageMethod(0x0207)]
        public virtual void WMMButtonDown(ref TWMMouse Message) { DoMouseDown(Message, TMouseButton.mbMiddle, 0); }

        [MessageMethod(0x0208)]
        public virtual void WMMButtonUp(ref TWMMouse Message) { DoMouseUp(Message, TMouseButton.mbMiddle); }

        /// <summary>Shows the popup menu at the mouse, unless OnContextPopup handles it.</summary>
        [MessageMethod(0x007B)]
        public virtual void WMContextMenu(ref TWMContextMenu Message)
        {
            if (Message.Result != 0) return;
            TPoint screen = Types.Point(Message.XPos, Message.YPos);
            bool handled = false;
            DoContextPopup(ScreenToClient(screen), ref handled);
            if (handled) { Message.Result = 1; return; }
            if (FPopupMenu != null && FPopupMenu.AutoPopup)
            {
                FPopupMenu.PopupComponent = this;
                FPopupMenu.Popup(screen.X, screen.Y);
                Message.Result = 1;
            }
        }

        protected internal virtual void DoContextPopup(TPoint MousePos, ref bool Handled)
        {
            if (OnContextPopup != null) OnContextPopup(this, MousePos, ref Handled);
        }

        [MessageMethod(45068)] public virtual void CMEnabledChanged(ref TMessage Message) { Invalidate(); }
        [MessageMethod(45069)] public virtual void CMColorChanged(ref TMessage Message) { Invalidate(); }
        [MessageMethod(45070)] public virtual void CMFontChanged(ref TMessage Message) { Invalidate(); }
        [MessageMethod(45074)] public virtual void CMTextChanged(ref TMessage Message) { Invalidate(); }
        [MessageMethod(45067)] public virtual void CMVisibleChanged(ref TMessage Message) { }
        [MessageMethod(45075)] public virtual void CMMouseEnter(ref TMessage Message) { if (FParent != null) FParent.Perform(Messages.CM_MOUSEENTER, 0, this); }
        [MessageMethod(45076)] public virtual void CMMouseLeave(ref TMessage Message) { if (FParent != null) FParent.Perform(Messages.CM_MOUSELEAVE, 0, this); }
        [MessageMethod(45116)] public virtual void CMBiDiModeChanged(ref TMessage Message) { Invalidate(); }
        [MessageMethod(45065)] public virtual void CMParentColorChanged(ref TMessage Message) { InheritFromParent(); }
        [MessageMethod(45064)] public virtual void CMParentFontChanged(ref TMessage Message) { InheritFromParent(); }

        internal static TShiftState KeysToShiftState(int Keys)
        {
            TShiftState s = 0;
            if ((Keys & 4) != 0) s |= TShiftState.ssShift;
            if ((Keys & 8) != 0) s |= TShiftState.ssCtrl;
            if ((Keys & 1) != 0) s |= TShiftState.ssLeft;
            if ((Keys & 2) != 0) s |= TShiftState.ssRight;
            if ((Keys & 0x10) != 0) s |= TShiftState.ssMiddle;
            if ((System.Windows.Forms.Control.ModifierKeys & System.Windows.Forms.Keys.Alt) != 0) s |= TShiftState.ssAlt;
            return s;
        }

        internal void DoMouseDown(TWMMouse Message, TMouseButton Button, TShiftState Shift)
        {
            if ((FControlStyle & TControlStyle.csNoStdEvents) == 0)
                MouseDown(Button, KeysToShiftState(Message.Keys) | Shift, Message.XPos, Message.YPos);
            if (Button == TMouseButton.mbLeft && FDragMode == TDragMode.dmAutomatic && FDragKind == TDragKind.dkDrag
                && (Shift & TShiftState.ssDouble) == 0)
                BeginAutoDrag();
        }

        internal void DoMouseUp(TWMMouse Message, TMouseButton Button)
        {
            if ((FControlStyle & TControlStyle.csNoStdEvents) == 0)
                MouseUp(Button, KeysToShiftState(Message.Keys), Message.XPos, Message.YPos);
        }

        /// <summary>While set, the control gets the mouse messages wherever the mouse is.</summary>
        public bool MouseCapture
        {
            get { return Elrevia.Vcl.Units.Controls.GetCaptureControl() == this; }
            set
            {
                if (value) Elrevia.Vcl.Units.Controls.SetCaptureControl(this);
                else if (Elrevia.Vcl.Units.Controls.GetCaptureControl() == this) Elrevia.Vcl.Units.Controls.SetCaptureControl(null);
            }
        }

        // ---------------------------------------------------------------- mouse events

        protected internal virtual void MouseDown(TMouseButton Button, TShiftState Shift, int X, int Y)
        {
            if (OnMouseDown != null) OnMouseDown(this, Button, Shift, X, Y);
        }

        protected internal virtual void MouseMove(TShiftState Shift, int X, int Y)
        {
            if (OnMouseMove != null) OnMouseMove(this, Shift, X, Y);
        }

        protected internal virtual void MouseUp(TMouseButton Button, TShiftState Shift, int X, int Y)
        {
            if (OnMouseUp != null) OnMouseUp(this, Button, Shift, X, Y);
        }

        protected internal virtual void Click()
        {
            if (OnClick != null) OnClick(this);
        }

        protected internal virtual void DblClick()
        {
            if (OnDblClick != null) OnDblClick(this);
        }

        protected internal virtual void Resize()
        {
            if (OnResize != null) OnResize(this);
        }
        public TNotifyEvent get_OnClick() { return OnClick; }
        public void set_OnClick(TNotifyEvent Value) { OnClick = Value; }
        public bool stored_OnClick() { return OnClick != null; }
        public TNotifyEvent get_OnDblClick() { return OnDblClick; }
        public void set_OnDblClick(TNotifyEvent Value) { OnDblClick = Value; }
        public TNotifyEvent get_OnResize() { return OnResize; }
        public void set_OnResize(TNotifyEvent Value) { OnResize = Value; }
        public TMouseEvent get_OnMouseDown() { return OnMouseDown; }
        public void set_OnMouseDown(TMouseEvent Value) { OnMouseDown = Value; }
        public TMouseMoveEvent get_OnMouseMove() { return OnMouseMove; }
        public void set_OnMouseMove(TMouseMoveEvent Value) { OnMouseMove = Value; }
        public TMouseEvent get_OnMouseUp() { return OnMouseUp; }
        public void set_OnMouseUp(TMouseEvent Value) { OnMouseUp = Value; }
        public TDragOverEvent get_OnDragOver() { return OnDragOver; }
        public void set_OnDragOver(TDragOverEvent Value) { OnDragOver = Value; }
        public TDragDropEvent get_OnDragDrop() { return OnDragDrop; }
        public void set_OnDragDrop(TDragDropEvent Value) { OnDragDrop = Value; }
        public TEndDragEvent get_OnEndDrag() { return OnEndDrag; }
        public void set_OnEndDrag(TEndDragEvent Value) { OnEndDrag = Value; }
        public TStartDragEvent get_OnStartDrag() { return OnStartDrag; }
        public void set_OnStartDrag(TStartDragEvent Value) { OnStartDrag = Value; }
        public TContextPopupEvent get_OnContextPopup() { return OnContextPopup; }
        public void set_OnContextPopup(TContextPopupEvent Value) { OnContextPopup = Value; }
        public TEndDragEvent get_OnEndDock() { return OnEndDock; }
        public void set_OnEndDock(TEndDragEvent Value) { OnEndDock = Value; }
        public TStartDockEvent get_OnStartDock() { return OnStartDock; }
        public void set_OnStartDock(TStartDockEvent Value) { OnStartDock = Value; }
        public TMouseActivateEvent get_OnMouseActivate() { return OnMouseActivate; }
        public void set_OnMouseActivate(TMouseActivateEvent Value) { OnMouseActivate = Value; }
        public TMouseWheelEvent get_OnMouseWheel() { return OnMouseWheel; }
        public void set_OnMouseWheel(TMouseWheelEvent Value) { OnMouseWheel = Value; }
        public TMouseWheelUpDownEvent get_OnMouseWheelDown() { return OnMouseWheelDown; }
        public void set_OnMouseWheelDown(TMouseWheelUpDownEvent Value) { OnMouseWheelDown = Value; }
        public TMouseWheelUpDownEvent get_OnMouseWheelUp() { return OnMouseWheelUp; }
        public void set_OnMouseWheelUp(TMouseWheelUpDownEvent Value) { OnMouseWheelUp = Value; }

        // ---------------------------------------------------------------- drag and drop

        public TDragMode DragMode { get { return FDragMode; } set { SetDragMode(value); } }
        protected internal virtual void SetDragMode(TDragMode Value) { FDragMode = Value; }
        public TDragKind DragKind { get { return FDragKind; } set { FDragKind = value; } }

        public bool Dragging() { return Elrevia.Vcl.Units.Controls.DragControl == this; }

        /// <summary>Starts dragging this control: at once, or once the mouse has moved Threshold
        /// pixels (-1: the Mouse.DragThreshold).</summary>
        public void BeginDrag(bool Immediate, int Threshold = -1)
        {
            if (Elrevia.Vcl.Units.Controls.DragControl != null) return;
            if (Threshold < 0) Threshold = Elrevia.Vcl.Units.Controls.Mouse.DragThreshold;
            Elrevia.Vcl.Units.Controls.DragInit(this, Immediate, Threshold);
        }

        protected internal virtual void BeginAutoDrag() { BeginDrag(false); }

        public void EndDrag(bool Drop) { if (Dragging()) Elrevia.Vcl.Units.Controls.DragDone(Drop); }

        /// <summary>Asks the control whether it accepts the dragged Source at X, Y.</summary>
        protected internal virtual void DragOver(object Source, int X, int Y, TDragState State, ref bool Accept)
        {
            Accept = OnDragOver != null;
            if (Accept) OnDragOver(this, Source, X, Y, State, ref Accept);
        }

        public virtual void DragDrop(object Source, int X, int Y)
        {
            if (OnDragDrop != null) OnDragDrop(this, Source, X, Y);
        }

        protected internal virtual void DoStartDrag(ref TDragObject DragObject)
        {
            if (OnStartDrag != null) OnStartDrag(this, ref DragObject);
        }

        protected internal virtual void DoEndDrag(object Target, int X, int Y)
        {
            if (OnEndDrag != null) OnEndDrag(this, Target, X, Y);
        }

        protected internal virtual void DoDragDrop(object DragObject, int X, int Y) { DragDrop(DragObject, X, Y); }

        // ---------------------------------------------------------------- docking

        internal TWinControl FHostDockSite;
        internal int FUndockWidth, FUndockHeight;

        /// <summary>The control this one is docked in.</summary>
        public TWinControl HostDockSite { get { return FHostDockSite; } set { FHostDockSite = value; } }
        public int UndockWidth { get { return FUndockWidth > 0 ? FUndockWidth : FWidth; } set { FUndockWidth = value; } }
        public int UndockHeight { get { return FUndockHeight > 0 ? FUndockHeight : FHeight; } set { FUndockHeight = value; } }

        /// <summary>Docked in a window of its floating dock site class.</summary>
        public bool Floating
        {
            get { return FHostDockSite != null && GetFloatingDockSiteClass().InstanceType.IsInstanceOfType(FHostDockSite); }
        }

        protected internal virtual TWinControl.WinControlClass GetFloatingDockSiteClass() { return TForm.FormClassFactory.Instance; }

        /// <summary>Moves the control into NewDockSite at ARect (in the site's client coordinates).</summary>
        public virtual void Dock(TWinControl NewDockSite, TRect ARect)
        {
            FHostDockSite = NewDockSite;
            if (NewDockSite != null) Parent = NewDockSite;
            BoundsRect = ARect;
        }

        /// <summary>Floats the control in a new window of its floating dock site class at
        /// ScreenPos (screen coordinates).</summary>
        public bool ManualFloat(TRect ScreenPos)
        {
            TWinControl site = (TWinControl)GetFloatingDockSiteClass().CreateInstance(Elrevia.Vcl.Units.Forms.Application);
            site.SetBounds(ScreenPos.Left, ScreenPos.Top, ScreenPos.Right - ScreenPos.Left, ScreenPos.Bottom - ScreenPos.Top);
            Dock(site, Types.Rect(0, 0, site.ClientWidth, site.ClientHeight));
            Align = TAlign.alClient;
            site.Visible = true;
            return true;
        }

        /// <summary>
        /// Both are empty in this stub, unlike VCL, where DoStartDock calls OnStartDock and
        /// DoEndDock calls OnEndDock, so assigned dock events never fire here.
        /// </summary>
        protected internal virtual void DoStartDock(ref TDragObject DragObject) { }
        protected internal virtual void DoEndDock(object Target, int X, int Y) { }

        // ---------------------------------------------------------------- actions

        internal TControlActionLink FActionLink;

        public TBasicAction Action
        {
            get { return GetAction(); }
            set { SetAction(value); }
        }

        protected internal virtual TBasicAction GetAction() { return FActionLink == null ? null : FActionLink.Action; }

        protected internal virtual void SetAction(TBasicAction Value)
        {
            if (Value == null)
            {
                if (FActionLink != null) { FActionLink.Free(); FActionLink = null; }
                return;
            }
            if (FActionLink == null) FActionLink = (TControlActionLink)GetActionLinkClass().CreateInstance(this);
            FActionLink.Action = Value;
            FActionLink.OnChange = DoActionChange;
            // This stub passes this control's own loading state as CheckDefaults, unlike VCL,
            // which passes whether the action being assigned is still loading.
            ActionChange(Value, TComponentHelper.StateOf(this).Loading);
            TComponentHelper.FreeNotification(Value, this);
        }

        public TControlActionLink ActionLink { get { return FActionLink; } set { FActionLink = value; } }

        protected internal virtual TControlActionLink.ActionLinkClassRef GetActionLinkClass() { return TControlActionLink.ActionLinkClassRef.Instance; }

        internal void DoActionChange(object Sender)
        {
            if (FActionLink != null && Sender == FActionLink.Action) ActionChange(Sender, false);
        }

        /// <summary>Takes caption, enabled, hint, visible and the click handler from the action
        /// (only unset ones when CheckDefaults).</summary>
        protected internal virtual void ActionChange(object Sender, bool CheckDefaults)
        {
            TCustomAction a = Sender as TCustomAction;
            if (a == null) return;
            // This stub replaces the caption only when it is empty, unlike VCL, which also
            // replaces a caption that still equals the control's name.
            if (!CheckDefaults || Caption == "") Caption = a.Caption;
            if (!CheckDefaults || Enabled) Enabled = a.Enabled;
            if (!CheckDefaults || Hint == "") Hint = a.Hint;
            if (!CheckDefaults || Visible) Visible = a.Visible;
            if (!CheckDefaults || OnClick == null) OnClick = a.get_OnExecute();
        }

        public virtual void InitiateAction() { if (FActionLink != null) FActionLink.Update(); }

        // ---------------------------------------------------------------- component helper

        public Component Owner { get { return TComponentHelper.GetOwner(this); } }
        public string Name { get { return TComponentHelper.GetName(this); } set { TComponentHelper.SetName(this, value); } }
        public int Tag { get { return TComponentHelper.GetTag(this); } set { TComponentHelper.SetTag(this, value); } }

        protected internal virtual void Notification(Component AComponent, TOperation Operation)
        {
            TComponentHelper.Notification(this, AComponent, Operation);
            if (Operation == TOperation.opRemove)
            {
                if (AComponent == FPopupMenu) FPopupMenu = null;
                if (FActionLink != null && AComponent == FActionLink.Action) SetAction(null);
            }
        }
        void IComponentHelperMembers.Notification(Component AComponent, TOperation Operation) { Notification(AComponent, Operation); }

        protected internal virtual void Loaded()
        {
            // This stub does not apply the assigned action here, unlike VCL, whose Loaded calls
            // ActionChange with CheckDefaults set when an action is assigned.
            TComponentHelper.Loaded(this);
            InheritFromParent();
        }
        void IComponentHelperMembers.Loaded() { Loaded(); }

        protected internal virtual void GetChildren(TGetChildProc Proc, Component Root) { TComponentHelper.GetChildren(this, Proc, Root); }
        void IComponentHelperMembers.GetChildren(TGetChildProc Proc, Component Root) { GetChildren(Proc, Root); }
        protected internal virtual Component GetChildOwner() { return TComponentHelper.GetChildOwner(this); }
        Component IComponentHelperMembers.GetChildOwner() { return GetChildOwner(); }
        protected internal virtual Component GetChildParent() { return TComponentHelper.GetChildParent(this); }
        Component IComponentHelperMembers.GetChildParent() { return GetChildParent(); }
        protected internal virtual void PaletteCreated() { }
        void IComponentHelperMembers.PaletteCreated() { PaletteCreated(); }
        protected internal virtual void ReadState(TReader Reader) { TComponentHelper.ReadState(this, Reader); }
        void IComponentHelperMembers.ReadState(TReader Reader) { ReadState(Reader); }
        protected internal virtual void SetChildOrder(Component Child, int Order) { TComponentHelper.SetChildOrder(this, Child, Order); }
        void IComponentHelperMembers.SetChildOrder(Component Child, int Order) { SetChildOrder(Child, Order); }
        protected internal virtual void Updating() { TComponentHelper.Updating(this); }
        void IComponentHelperMembers.Updating() { Updating(); }
        protected internal virtual void Updated() { TComponentHelper.Updated(this); }
        void IComponentHelperMembers.Updated() { Updated(); }
        protected internal virtual void ValidateRename(Component AComponent, string CurName, string NewName) { TComponentHelper.ValidateRename(this, AComponent, CurName, NewName); }
        void IComponentHelperMembers.ValidateRename(Component AComponent, string CurName, string NewName) { ValidateRename(AComponent, CurName, NewName); }
        protected internal virtual void ValidateContainer(Component AComponent) { TComponentHelper.ValidateContainer(this, AComponent); }
        void IComponentHelperMembers.ValidateContainer(Component AComponent) { ValidateContainer(AComponent); }
        protected internal virtual void ValidateInsert(Component AComponent) { TComponentHelper.ValidateInsert(this, AComponent); }
        void IComponentHelperMembers.ValidateInsert(Component AComponent) { ValidateInsert(AComponent); }
        protected internal virtual void WriteState(TWriter Writer) { TComponentHelper.WriteState(this, Writer); }
        void IComponentHelperMembers.WriteState(TWriter Writer) { WriteState(Writer); }
        protected internal virtual void AssignTo(MarshalByRefObject Dest) { TPersistentHelper.AssignTo(this, Dest); }
        void IPersistentHelperMembers.AssignTo(MarshalByRefObject Dest) { AssignTo(Dest); }
        protected internal virtual void DefineProperties(TFiler Filer) { TComponentHelper.DefineProperties(this, Filer); }
        void IPersistentHelperMembers.DefineProperties(TFiler Filer) { DefineProperties(Filer); }
        /// <summary>
        /// This stub gives null, unlike VCL's TComponent.GetOwner, which returns the component's
        /// owner.
        /// </summary>
        MarshalByRefObject IPersistentHelperMembers.GetOwner() { return null; }

        public Component FindComponent(string AName) { return TComponentHelper.FindComponent(this, AName); }
        public void FreeNotification(Component AComponent) { TComponentHelper.FreeNotification(this, AComponent); }
        public void RemoveFreeNotification(Component AComponent) { TComponentHelper.RemoveFreeNotification(this, AComponent); }
        public void InsertComponent(Component AComponent) { TComponentHelper.InsertComponent(this, AComponent); }
        public void RemoveComponent(Component AComponent) { TComponentHelper.RemoveComponent(this, AComponent); }
        public int ComponentCount { get { return TComponentHelper.get_ComponentCount(this); } }
        public virtual Component GetParentComponent() { return FParent; }
        public virtual void SetParentComponent(Component Value) { TWinControl w = Value as TWinControl; if (w != null) Parent = w; }
    }
}
