/*
 * Implements a push button that paints its own glyph and caption. CreateParams adds BS_OWNERDRAW,
 * so drawing arrives through CNDrawItem. DrawItem lends the message's device context to FCanvas,
 * paints either through theme services or with classic frame calls, and hands the glyph and
 * caption to the ButtonGlyph kept in FGlyph. Kind ties Caption, Default, Cancel, ModalResult and
 * the glyph to a standard button type; GetKind falls back to bkCustom once any of them is changed
 * by hand, and the stored_ methods stream those properties only in that custom case. Click gives
 * the help and close kinds their own actions.
 */
namespace Elrevia.Vcl {
    [Elrevia.Delphi.TUnitName("Elrevia.Vcl.Buttons")]
    public partial class TBitBtn : TButton {
        
        /// <summary>
        /// Canvas with no device context of its own: DrawItem attaches the one from each draw
        /// message and sets the handle back to 0 before returning.
        /// </summary>
        internal Elrevia.Vcl.TCanvas FCanvas;
        
        /// <summary>
        /// Typed as object and cast to ButtonGlyph at each use; created and wired to GlyphChanged
        /// in the constructor, freed in Dispose.
        /// </summary>
        internal object FGlyph;
        
        /// <summary>
        /// Changed only through SetStyle, which repaints when the value differs.
        /// </summary>
        internal TButtonStyle FStyle;
        
        /// <summary>
        /// Raw kind value; the Kind property reads it through GetKind, which may rewrite it to
        /// bkCustom.
        /// </summary>
        internal TBitBtnKind FKind;
        
        internal TButtonLayout FLayout;
        
        /// <summary>
        /// Set to 4 in the constructor, matching the DefaultValue on Spacing.
        /// </summary>
        internal int FSpacing;
        
        /// <summary>
        /// Set to -1 in the constructor; SetMargin refuses anything lower.
        /// </summary>
        internal int FMargin;
        
        /// <summary>
        /// Set by SetButtonStyle; in DrawItem it selects the defaulted theme state, and in classic
        /// mode the extra frame and the reset glyph area.
        /// </summary>
        internal bool IsFocused;
        
        /// <summary>
        /// Set when a glyph is assigned through SetGlyph and cleared by SetKind; while it is set,
        /// GetKind reports bkCustom.
        /// </summary>
        internal bool FModifiedGlyph;
        
        /// <summary>
        /// Hot-tracking flag, set and cleared by the mouse enter and leave handlers only while
        /// themes are enabled.
        /// </summary>
        internal bool FMouseInControl;
        
        /// <summary>
        /// Paints the button for one owner-draw message. IsDown and DrawFocused come from bits 1
        /// and 16 of itemState. State, the glyph's drawing state, is disabled, down or up in that
        /// order of priority. The themed branch picks one TThemedButton detail, paints the parent
        /// background and the element, then draws the glyph in the theme's content rectangle; the
        /// classic branch builds the frame by hand, shrinking R as each border is drawn.
        /// </summary>
        internal void DrawItem([System.Runtime.InteropServices.In()] tagDRAWITEMSTRUCT DrawItemStruct) {
            this.FCanvas.Handle = DrawItemStruct.hDC;
            bool DrawFocused;
            bool IsDown;
            TButtonState State;
            TThemedButton Detail;
            TRect R = this.ClientRect;
            this.FCanvas.Handle = DrawItemStruct.hDC;
            this.FCanvas.Font = this.Font;
            IsDown = (DrawItemStruct.itemState & 1) != 0;
            DrawFocused = (DrawItemStruct.itemState & 16) != 0;
            if (!this.Enabled) {
                State = TButtonState.bsDisabled;
            }
            else {
                if (IsDown) {
                    State = TButtonState.bsDown;
                }
                else {
                    State = TButtonState.bsUp;
                }
            }
            int DrawFlags;
            // Themed detail priority is disabled, pressed, hot, defaulted, normal; for example, an
            // enabled, unpressed button under the mouse is shown hot even when it is focused.
            if (Elrevia.Vcl.Units.Themes.ThemeServices().ThemesEnabled) {
                if (!this.Enabled) {
                    Detail = TThemedButton.tbPushButtonDisabled;
                }
                else {
                    if (IsDown) {
                        Detail = TThemedButton.tbPushButtonPressed;
                    }
                    else {
                        if (this.FMouseInControl) {
                            Detail = TThemedButton.tbPushButtonHot;
                        }
                        else {
                            if ((this.IsFocused | DrawFocused)) {
                                Detail = TThemedButton.tbPushButtonDefaulted;
                            }
                            else {
                                Detail = TThemedButton.tbPushButtonNormal;
                            }
                        }
                    }
                }
                TThemedElementDetails Details = Elrevia.Vcl.Units.Themes.ThemeServices().GetElementDetails(Detail);
                Elrevia.Vcl.Units.Themes.ThemeServices().DrawParentBackground(this.Handle, DrawItemStruct.hDC, Details, true);
                Elrevia.Vcl.Units.Themes.ThemeServices().DrawElement(DrawItemStruct.hDC, Details, DrawItemStruct.rcItem);
                // R becomes the theme's content area, so the glyph is laid out inside the
                // element's borders.
                R = Elrevia.Vcl.Units.Themes.ThemeServices().ContentRect(this.FCanvas.Handle, Details, DrawItemStruct.rcItem);
                TPoint Point;
                // A pressed themed button shifts its glyph one pixel to the right only.
                if (Detail == TThemedButton.tbPushButtonPressed) {
                    Point = Elrevia.Vcl.Units.Types.Point(1, 0);
                }
                else {
                    Point = Elrevia.Vcl.Units.Types.Point(0, 0);
                }
                (this.FGlyph as ButtonGlyph).Draw(this.FCanvas, R, Point, this.Caption, this.FLayout, this.FMargin, this.FSpacing, State, false, this.DrawTextBiDiModeFlags(0));
                // The focus rectangle needs both IsFocused and the focus bit from the message,
                // while the defaulted look above needs only one of them.
                if ((this.IsFocused & DrawFocused)) {
                    this.FCanvas.Pen.Color = Elrevia.Vcl.Units.Graphics.clWindowFrame;
                    this.FCanvas.Brush.Color = Elrevia.Vcl.Units.Graphics.clBtnFace;
                    Elrevia.Vcl.Units.Windows.DrawFocusRect(this.FCanvas.Handle, ref R);
                }
            }
            else {
                // Classic path example with ClientRect (0,0,75,25), IsFocused set and the button
                // pressed: the frame is drawn at the full rectangle and R shrinks to (1,1,74,24),
                // then the shadow rectangle is drawn there and R shrinks to (2,2,73,23). R is then
                // reset to (1,1,74,24) for the focused case and offset to (2,2,75,25) for the
                // pressed glyph.
                R = this.ClientRect;
                DrawFlags = Elrevia.Vcl.Units.Windows.DFCS_BUTTONPUSH | Elrevia.Vcl.Units.Windows.DFCS_ADJUSTRECT;
                if (IsDown) {
                    DrawFlags = DrawFlags | Elrevia.Vcl.Units.Windows.DFCS_PUSHED;
                }
                // Bit 4 of itemState adds DFCS_INACTIVE to the flags passed to DrawFrameControl.
                if ((DrawItemStruct.itemState & 4) != 0) {
                    DrawFlags = DrawFlags | Elrevia.Vcl.Units.Windows.DFCS_INACTIVE;
                }
                if ((this.IsFocused | DrawFocused)) {
                    this.FCanvas.Pen.Color = Elrevia.Vcl.Units.Graphics.clWindowFrame;
                    this.FCanvas.Pen.Width = 1;
                    this.FCanvas.Brush.Style = TBrushStyle.bsClear;
                    this.FCanvas.Rectangle(R.Left, R.Top, R.Right, R.Bottom);
                    Elrevia.Vcl.Units.Windows.InflateRect(ref R, -1, -1);
                }
                // A pressed button gets a flat rectangle in the shadow colour; otherwise
                // DrawFrameControl draws the push-button frame from DrawFlags.
                if (IsDown) {
                    this.FCanvas.Pen.Color = Elrevia.Vcl.Units.Graphics.clBtnShadow;
                    this.FCanvas.Pen.Width = 1;
                    this.FCanvas.Brush.Color = Elrevia.Vcl.Units.Graphics.clBtnFace;
                    this.FCanvas.Rectangle(R.Left, R.Top, R.Right, R.Bottom);
                    Elrevia.Vcl.Units.Windows.InflateRect(ref R, -1, -1);
                }
                else {
                    Elrevia.Vcl.Units.Windows.DrawFrameControl(DrawItemStruct.hDC, ref R, 4, ((uint)(DrawFlags)));
                }
                // When IsFocused is set, the glyph area is reset to the client rectangle inset by
                // one pixel, discarding the insets taken above.
                if (this.IsFocused) {
                    R = this.ClientRect;
                    Elrevia.Vcl.Units.Windows.InflateRect(ref R, -1, -1);
                }
                this.FCanvas.Font = this.Font;
                if (IsDown) {
                    Elrevia.Vcl.Units.Types.OffsetRect(ref R, 1, 1);
                }
                (this.FGlyph as ButtonGlyph).Draw(this.FCanvas, R, Elrevia.Vcl.Units.Types.Point(0, 0), this.Caption, this.FLayout, this.FMargin, this.FSpacing, State, false, this.DrawTextBiDiModeFlags(0));
                // The focus rectangle sits 4 pixels inside the client edge, for example
                // (4,4,71,21) for a 75 by 25 button.
                if ((this.IsFocused & DrawFocused)) {
                    R = this.ClientRect;
                    Elrevia.Vcl.Units.Windows.InflateRect(ref R, -4, -4);
                    this.FCanvas.Pen.Color = Elrevia.Vcl.Units.Graphics.clWindowFrame;
                    this.FCanvas.Brush.Color = Elrevia.Vcl.Units.Graphics.clBtnFace;
                    Elrevia.Vcl.Units.Windows.DrawFocusRect(this.FCanvas.Handle, ref R);
                }
            }
            // Detaches the borrowed device context, so FCanvas holds no handle once the message
            // has been handled.
            this.FCanvas.Handle = ((uint)(0));
        }
        
        /// <summary>
        /// Assigning a glyph by hand marks it modified, which turns Kind into bkCustom on its next
        /// read.
        /// </summary>
        internal void SetGlyph(TBitmap Value) {
            (this.FGlyph as ButtonGlyph).Glyph = Value;
            this.FModifiedGlyph = true;
            this.Invalidate();
        }
        
        internal TBitmap GetGlyph() {
            TBitmap a = (this.FGlyph as ButtonGlyph).Glyph;
            return a;
        }
        
        internal TNumGlyphs GetNumGlyphs() {
            TNumGlyphs a = (this.FGlyph as ButtonGlyph).NumGlyphs;
            return a;
        }
        
        /// <summary>
        /// Values above 4 are replaced by TNumGlyphs.MaxValue. The glyph object is updated and the
        /// button repainted only when the count actually changes.
        /// </summary>
        internal void SetNumGlyphs(TNumGlyphs Value) {
            if (((byte)(Value)) < 0) {
                Value = TNumGlyphs.MinValue;
            }
            else if (((byte)(Value)) > 4) {
                Value = TNumGlyphs.MaxValue;
            }
            if ((Value != (this.FGlyph as ButtonGlyph).NumGlyphs)) {
                (this.FGlyph as ButtonGlyph).NumGlyphs = Value;
                this.Invalidate();
            }
        }
        
        /// <summary>
        /// Handler for the ButtonGlyph's OnChange, hooked up in the constructor, so any change to
        /// the glyph repaints the button.
        /// </summary>
        internal void GlyphChanged(object Sender) {
            this.Invalidate();
        }
        
        /// <summary>
        /// Goes through the Kind property, so GetKind's demotion to bkCustom applies before the
        /// test.
        /// </summary>
        internal bool IsCustom() {
            bool a = (this.Kind == TBitBtnKind.bkCustom);
            return a;
        }
        
        /// <summary>
        /// The caption is stored only when it differs, case-sensitively, from the built-in caption
        /// for FKind. For bkCustom the built-in caption is the empty string, so an empty custom
        /// caption is not stored.
        /// </summary>
        internal bool IsCustomCaption() {
            int a;
            bool b;
            string S = this.Caption;
            string BuiltInCaption = this.BitBtnCaptions(this.FKind);
            a = string.Compare(S, BuiltInCaption, false);
            b = a != 0;
            return b;
        }
        
        internal void SetStyle(TButtonStyle Value) {
            if ((Value != this.FStyle)) {
                this.FStyle = Value;
                this.Invalidate();
            }
        }
        
        /// <summary>
        /// Choosing a standard kind rewrites Default, Cancel, ModalResult, the glyph, NumGlyphs and
        /// usually the caption. Choosing bkCustom only records the kind and keeps all of them as
        /// they are. Either way the button repaints.
        /// </summary>
        internal void SetKind(TBitBtnKind Value) {
            if (Value != this.FKind) {
                if (Value != TBitBtnKind.bkCustom) {
                    this.Default = Value == TBitBtnKind.bkOK || Value == TBitBtnKind.bkYes;
                    this.Cancel = Value == TBitBtnKind.bkCancel || Value == TBitBtnKind.bkNo;
                    // The caption is replaced whenever the component is not loading; while loading
                    // it is replaced only if still empty, so a caption streamed in before Kind is
                    // kept.
                    if ((Elrevia.Delphi.TComponentHelper.get_ComponentState(this) & Elrevia.Vcl.TComponentState.csLoading) != 0 && Elrevia.Delphi.Units.System.String_Compare(this.Caption, "") == 0 || (Elrevia.Delphi.TComponentHelper.get_ComponentState(this) & Elrevia.Vcl.TComponentState.csLoading) == 0) {
                        if (Value != TBitBtnKind.bkCustom) {
                            this.Caption = this.BitBtnCaptions(Value);
                        }
                    }
                    // BitBtnModalResults is indexed by the kind's ordinal value.
                    this.ModalResult = Elrevia.Vcl.Units.Buttons.BitBtnModalResults[((int)(Value))];
                    (this.FGlyph as ButtonGlyph).Glyph = Elrevia.Vcl.Units.Buttons.GetBitBtnGlyph(Value);
                    this.set_NumGlyphs(TNumGlyphs.TwoGlyphs);
                    this.FModifiedGlyph = false;
                }
                this.FKind = Value;
                this.Invalidate();
            }
        }
        
        /// <summary>
        /// Demotes FKind to bkCustom, for good, when Default, Cancel, ModalResult or the glyph no
        /// longer match what SetKind set. For example, a bkOK button whose Default is set to false
        /// reads back as bkCustom, and setting Default back to true does not restore bkOK.
        /// </summary>
        internal TBitBtnKind GetKind() {
            TBitBtnKind a;
            if ((this.FKind != TBitBtnKind.bkCustom)) {
                if ((((this.FKind == TBitBtnKind.bkOK) || (this.FKind == TBitBtnKind.bkYes)) != this.Default)
                            || (((this.FKind == TBitBtnKind.bkCancel) || (this.FKind == TBitBtnKind.bkNo)) != this.Cancel)
                            || (this.ModalResult != Elrevia.Vcl.Units.Buttons.BitBtnModalResults[((int)(this.FKind))])
                            || this.FModifiedGlyph) {
                    this.FKind = TBitBtnKind.bkCustom;
                }
            }
            a = this.FKind;
            return a;
        }
        
        internal void SetLayout(TButtonLayout Value) {
            if ((this.FLayout != Value)) {
                this.FLayout = Value;
                this.Invalidate();
            }
        }
        
        internal void SetSpacing(int Value) {
            if ((this.FSpacing != Value)) {
                this.FSpacing = Value;
                this.Invalidate();
            }
        }
        
        /// <summary>
        /// Margin keeps -1 as its lowest value; a smaller value is ignored and the old margin
        /// stays.
        /// </summary>
        internal void SetMargin(int Value) {
            if (((Value != this.FMargin) 
                        && (Value >= -1))) {
                this.FMargin = Value;
                this.Invalidate();
            }
        }
        
        /// <summary>
        /// Loads the resource string for each standard kind; bkCustom and any kind without a case
        /// give the empty string.
        /// </summary>
        internal string BitBtnCaptions(TBitBtnKind Kind) {
            string a;
            switch (Kind) {
                case TBitBtnKind.bkOK:
                    a = Elrevia.Delphi.Units.System.LoadResString(typeof(Elrevia.Vcl.Units.Consts), "Elrevia.Vcl.Consts:SOKButton");
                    break;
                case TBitBtnKind.bkCancel:
                    a = Elrevia.Delphi.Units.System.LoadResString(typeof(Elrevia.Vcl.Units.Consts), "Elrevia.Vcl.Consts:SCancelButton");
                    break;
                case TBitBtnKind.bkHelp:
                    a = Elrevia.Delphi.Units.System.LoadResString(typeof(Elrevia.Vcl.Units.Consts), "Elrevia.Vcl.Consts:SHelpButton");
                    break;
                case TBitBtnKind.bkYes:
                    a = Elrevia.Delphi.Units.System.LoadResString(typeof(Elrevia.Vcl.Units.Consts), "Elrevia.Vcl.Consts:SYesButton");
                    break;
                case TBitBtnKind.bkNo:
                    a = Elrevia.Delphi.Units.System.LoadResString(typeof(Elrevia.Vcl.Units.Consts), "Elrevia.Vcl.Consts:SNoButton");
                    break;
                case TBitBtnKind.bkClose:
                    a = Elrevia.Delphi.Units.System.LoadResString(typeof(Elrevia.Vcl.Units.Consts), "Elrevia.Vcl.Consts:SCloseButton");
                    break;
                case TBitBtnKind.bkAbort:
                    a = Elrevia.Delphi.Units.System.LoadResString(typeof(Elrevia.Vcl.Units.Consts), "Elrevia.Vcl.Consts:SAbortButton");
                    break;
                case TBitBtnKind.bkRetry:
                    a = Elrevia.Delphi.Units.System.LoadResString(typeof(Elrevia.Vcl.Units.Consts), "Elrevia.Vcl.Consts:SRetryButton");
                    break;
                case TBitBtnKind.bkIgnore:
                    a = Elrevia.Delphi.Units.System.LoadResString(typeof(Elrevia.Vcl.Units.Consts), "Elrevia.Vcl.Consts:SIgnoreButton");
                    break;
                case TBitBtnKind.bkAll:
                    a = Elrevia.Delphi.Units.System.LoadResString(typeof(Elrevia.Vcl.Units.Consts), "Elrevia.Vcl.Consts:SAllButton");
                    break;
                default:
                    a = "";
                    break;
            }
            return a;
        }

        /// <summary>
        /// Reports the control's current Width and Height as the item size, then writes the edited
        /// structure back into the message.
        /// </summary>
        [Elrevia.Delphi.MessageMethod(48172)]
        public virtual void CNMeasureItem(ref TWMMeasureItem Message) {
            tagMEASUREITEMSTRUCT a = Message.MeasureItemStruct;
            a.itemWidth = ((uint)( this.Width));
            a.itemHeight = ((uint)( this.Height));
            Message.MeasureItemStruct = a;
        }
        
        /// <summary>
        /// Each owner-draw request is painted by DrawItem.
        /// </summary>
        [Elrevia.Delphi.MessageMethod(48171)]
        public virtual void CNDrawItem(ref TWMDrawItem Message) {
            this.DrawItem(Message.DrawItemStruct);
        }
        
        /// <summary>
        /// The caption font changed, so the button repaints after the base handling.
        /// </summary>
        [Elrevia.Delphi.MessageMethod(45070)]
        public virtual void CMFontChanged(ref TMessage Message) {
            base.CMFontChanged(ref Message);
            this.Invalidate();
        }
        
        /// <summary>
        /// The disabled look and glyph state depend on Enabled, so the button repaints after the
        /// base handling.
        /// </summary>
        [Elrevia.Delphi.MessageMethod(45068)]
        public virtual void CMEnabledChanged(ref TMessage Message) {
            base.CMEnabledChanged(ref Message);
            this.Invalidate();
        }
        
        /// <summary>
        /// Hot tracking starts only with themes enabled, outside the designer, and only on the
        /// first enter while the flag is still clear.
        /// </summary>
        [Elrevia.Delphi.MessageMethod(45075)]
        public virtual void CMMouseEnter(ref TMessage Message) {
            base.CMMouseEnter(ref Message);
            if ((Elrevia.Vcl.Units.Themes.ThemeServices().ThemesEnabled && !this.FMouseInControl && (Elrevia.Delphi.TComponentHelper.get_ComponentState(this) & Elrevia.Vcl.TComponentState.csDesigning) == 0)) {
                this.FMouseInControl = true;
                this.Repaint();
            }
        }
        
        /// <summary>
        /// Clears the hot state on leave; there is no designer check here, but the flag can only
        /// have been set outside the designer.
        /// </summary>
        [Elrevia.Delphi.MessageMethod(45076)]
        public virtual void CMMouseLeave(ref TMessage Message) {
            base.CMMouseLeave(ref Message);
            if ((Elrevia.Vcl.Units.Themes.ThemeServices().ThemesEnabled && this.FMouseInControl)) {
                this.FMouseInControl = false;
                this.Repaint();
            }
        }

        /// <summary>
        /// Sends a double click on as another left-button-down message. The position is packed with
        /// X in the low 16 bits and Y in the high 16 bits, so X 10 and Y 5 give 327690.
        /// </summary>
        [Elrevia.Delphi.MessageMethod(515)]
        public virtual void WMLButtonDblClk(ref TWMMouse Message) {
            this.Perform(Elrevia.Vcl.Units.Messages.WM_LBUTTONDOWN, ((uint)(Message.Keys)), ((ushort)(Message.XPos)) | (((ushort)(Message.YPos)) << 16));
        }
        
        /// <summary>
        /// An action's image is copied in only while the button has no glyph and the action's
        /// ImageIndex lies within its image list, so an assigned glyph is never overwritten.
        /// </summary>
        protected internal override void ActionChange(object Sender, bool CheckDefaults) {
            base.ActionChange(Sender, CheckDefaults);
            if (Sender is TCustomAction) {
                TCustomAction TheAction = (Sender as TCustomAction);
                if (this.get_Glyph().Empty && TheAction.ActionList != null && TheAction.ActionList.Images != null && TheAction.ImageIndex >= 0 && TheAction.ImageIndex < TheAction.ActionList.Images.Count) {
                    CopyImage(this, TheAction.ActionList.Images, TheAction.ImageIndex);
                }
            }
        }
        
        /// <summary>
        /// The glyph state is worked out first, and the glyph is prepared only after
        /// base.CreateHandle has made the handle.
        /// </summary>
        protected internal override void CreateHandle() {
            TButtonState State;
            if (this.Enabled) {
                State = TButtonState.bsUp;
            }
            else {
                State = TButtonState.bsDisabled;
            }
            base.CreateHandle();
            (this.FGlyph as ButtonGlyph).CreateButtonGlyph(State);
        }
        
        protected internal override void CreateParams(ref TCreateParams Params) {
            base.CreateParams(ref Params);
            // BS_OWNERDRAW tells Windows that the button is drawn by its owner, which brings the
            // draw and measure messages handled by CNDrawItem and CNMeasureItem.
            Params.Style = Params.Style | Elrevia.Vcl.Units.Windows.BS_OWNERDRAW;
        }
        
        [return: HPALETTE()]
        protected internal override uint GetPalette() {
            // The button's palette is the glyph bitmap's palette.
            uint a = this.get_Glyph().Palette;
            return a;
        }
        
        /// <summary>
        /// Receives the new default state; the flag feeds DrawItem, and Refresh runs only when the
        /// state changes.
        /// </summary>
        protected internal override void SetButtonStyle(bool ADefault) {
            if ((ADefault != this.IsFocused)) {
                this.IsFocused = ADefault;
                this.Refresh();
            }
        }

        public TBitBtn(System.ComponentModel.Component AOwner) : 
                base(AOwner) {
            // The glyph object is created before any property can reach it, and its OnChange is
            // routed to GlyphChanged.
            this.FGlyph = new ButtonGlyph();
            (this.FGlyph as ButtonGlyph).set_OnChange(new Elrevia.Vcl.TNotifyEvent(this.GlyphChanged));
            this.FCanvas = new Elrevia.Vcl.TCanvas();
            this.FStyle = TButtonStyle.bsAutoDetect;
            this.FKind = TBitBtnKind.bkCustom;
            this.FLayout = TButtonLayout.blGlyphLeft;
            this.FSpacing = 4;
            this.FMargin = -1;
            this.ControlStyle = (Elrevia.Vcl.TControlStyle)((int)(this.ControlStyle) | (int)(TControlStyle.csReflector));
            this.DoubleBuffered = true;
        }
        
        /// <summary>
        /// Disposed_ makes a second call do nothing; the base is disposed before the glyph and
        /// canvas are freed.
        /// </summary>
        public override void Dispose() {
            if (!this.Disposed_) {
                base.Dispose();
                (this.FGlyph as ButtonGlyph).Free();
                this.FCanvas.Free();
                this.Disposed_ = true;
            }
        }
        
        /// <summary>
        /// bkHelp shows help for the nearest control whose HelpContext is not 0, starting at the
        /// button itself and walking up Parent; bkClose closes the parent form. In those two cases
        /// base.Click runs only when no such control or form is found; other kinds always use it.
        /// </summary>
        protected internal override void Click() {
            TWinControl CheckForm;
            TCustomForm CheckSelfForm;
            switch (this.FKind) {
                case TBitBtnKind.bkHelp:
                    CheckForm = this;
                    while (CheckForm != null && CheckForm.HelpContext == 0) {
                        CheckForm = CheckForm.Parent;
                    }
                    if (CheckForm != null) {
                        Elrevia.Vcl.Units.Forms.Application.HelpContext(CheckForm.HelpContext);
                        return;
                    }
                    else {
                        base.Click();
                        return;
                    }
                case TBitBtnKind.bkClose:
                    CheckSelfForm = Elrevia.Vcl.Units.Forms.GetParentForm(this, true);
                    if (CheckSelfForm != null) {
                        CheckSelfForm.Close();
                        return;
                    }
                    else {
                        base.Click();
                        return;
                    }
                default:
                    base.Click();
                    return;
            }
        }
        
        [System.ComponentModel.BrowsableAttribute(true)]
        public TBasicAction Action {
            get {
                TBasicAction a = base.Action;
                return a;
            }
            set {
                base.Action = value;
            }
        }
        
        [System.Runtime.CompilerServices.SpecialName()]
        public TAnchors get_Anchors() {
            TAnchors a = base.Anchors;
            return a;
        }
        
        [System.Runtime.CompilerServices.SpecialName()]
        public void set_Anchors(TAnchors Value) {
            base.Anchors = Value;
        }
        
        public bool stored_Anchors() {
            bool a = base.stored_Anchors();
            return a;
        }
        
        [System.Runtime.CompilerServices.SpecialName()]
        public TBiDiMode get_BiDiMode() {
            TBiDiMode a = base.BiDiMode;
            return a;
        }
        
        [System.Runtime.CompilerServices.SpecialName()]
        public void set_BiDiMode(TBiDiMode Value) {
            base.BiDiMode = Value;
        }
        
        public bool stored_BiDiMode() {
            bool a = base.stored_BiDiMode();
            return a;
        }
        
        [System.Runtime.CompilerServices.SpecialName()]
        public bool get_Cancel() {
            bool a = base.Cancel;
            return a;
        }
        
        [System.Runtime.CompilerServices.SpecialName()]
        public void set_Cancel(bool Value) {
            base.Cancel = Value;
        }
        
        /// <summary>
        /// Cancel is streamed only for a custom kind, since a standard kind sets it again in
        /// SetKind; Default, Glyph, ModalResult and NumGlyphs below follow the same rule.
        /// </summary>
        public bool stored_Cancel() {
            bool a = this.IsCustom();
            return a;
        }
        
        [System.Runtime.CompilerServices.SpecialName()]
        [return: Elrevia.Delphi.TCaption()]
        public string get_Caption() {
            string a = base.Caption;
            return a;
        }
        
        [System.Runtime.CompilerServices.SpecialName()]
        public void set_Caption([System.Runtime.InteropServices.In()] [Elrevia.Delphi.TCaption()] string Value) {
            base.Caption = Value;
        }
        
        /// <summary>
        /// Caption is streamed only when it differs from the built-in caption, as IsCustomCaption
        /// decides.
        /// </summary>
        public bool stored_Caption() {
            bool a = this.IsCustomCaption();
            return a;
        }
        
        [System.ComponentModel.BrowsableAttribute(true)]
        public TSizeConstraints Constraints {
            get {
                TSizeConstraints a = base.Constraints;
                return a;
            }
            [param: System.Runtime.InteropServices.In()]
            set {
                base.Constraints = value;
            }
        }
        
        [System.Runtime.CompilerServices.SpecialName()]
        public bool get_Default() {
            bool a = base.Default;
            return a;
        }
        
        [System.Runtime.CompilerServices.SpecialName()]
        public void set_Default(bool Value) {
            base.Default = Value;
        }
        
        public bool stored_Default() {
            bool a = this.IsCustom();
            return a;
        }
        
        [System.Runtime.CompilerServices.SpecialName()]
        public bool get_Enabled() {
            bool a = base.Enabled;
            return a;
        }
        
        [System.Runtime.CompilerServices.SpecialName()]
        public void set_Enabled(bool Value) {
            base.Enabled = Value;
        }
        
        public bool stored_Enabled() {
            bool a = base.stored_Enabled();
            return a;
        }
        
        /// <summary>
        /// Glyph reads and writes go through GetGlyph and SetGlyph, so assigning one here marks the
        /// glyph modified.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName()]
        public TBitmap get_Glyph() {
            TBitmap a = this.GetGlyph();
            return a;
        }
        
        [System.Runtime.CompilerServices.SpecialName()]
        public void set_Glyph(TBitmap Value) {
            this.SetGlyph(Value);
        }
        
        public bool stored_Glyph() {
            bool a = this.IsCustom();
            return a;
        }
        
        /// <summary>
        /// Reads return GetKind's possibly demoted value, not FKind directly.
        /// </summary>
        [System.ComponentModel.BrowsableAttribute(true)]
        [System.ComponentModel.DefaultValueAttribute(((short)(0)))]
        public TBitBtnKind Kind {
            get {
                TBitBtnKind a = this.GetKind();
                return a;
            }
            set {
                this.SetKind(value);
            }
        }
        
        [System.ComponentModel.BrowsableAttribute(true)]
        [System.ComponentModel.DefaultValueAttribute(((short)(0)))]
        public TButtonLayout Layout {
            get {
                TButtonLayout a = this.FLayout;
                return a;
            }
            set {
                this.SetLayout(value);
            }
        }
        
        /// <summary>
        /// Writes go through SetMargin, which ignores values below -1.
        /// </summary>
        [System.ComponentModel.BrowsableAttribute(true)]
        [System.ComponentModel.DefaultValueAttribute(((int)(-1)))]
        public int Margin {
            get {
                int a = this.FMargin;
                return a;
            }
            set {
                this.SetMargin(value);
            }
        }
        
        [System.Runtime.CompilerServices.SpecialName()]
        public TModalResult get_ModalResult() {
            TModalResult a = base.ModalResult;
            return a;
        }
        
        [System.Runtime.CompilerServices.SpecialName()]
        public void set_ModalResult(TModalResult Value) {
            base.ModalResult = Value;
        }
        
        public bool stored_ModalResult() {
            bool a = this.IsCustom();
            return a;
        }
        
        /// <summary>
        /// Reads and writes pass through to the ButtonGlyph, with SetNumGlyphs capping values above
        /// 4.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName()]
        public TNumGlyphs get_NumGlyphs() {
            TNumGlyphs a = this.GetNumGlyphs();
            return a;
        }
        
        [System.Runtime.CompilerServices.SpecialName()]
        public void set_NumGlyphs(TNumGlyphs Value) {
            this.SetNumGlyphs(Value);
        }
        
        public bool stored_NumGlyphs() {
            bool a = this.IsCustom();
            return a;
        }
        
        [System.ComponentModel.BrowsableAttribute(true)]
        [System.ComponentModel.DefaultValueAttribute(((short)(-1)))]
        public bool ParentShowHint {
            get {
                bool a = base.ParentShowHint;
                return a;
            }
            set {
                base.ParentShowHint = value;
            }
        }
        
        [System.ComponentModel.BrowsableAttribute(true)]
        [System.ComponentModel.DefaultValueAttribute(((short)(-1)))]
        public bool ParentBiDiMode {
            get {
                bool a = base.ParentBiDiMode;
                return a;
            }
            set {
                base.ParentBiDiMode = value;
            }
        }
        
        [System.Runtime.CompilerServices.SpecialName()]
        public bool get_ShowHint() {
            bool a = base.ShowHint;
            return a;
        }
        
        [System.Runtime.CompilerServices.SpecialName()]
        public void set_ShowHint(bool Value) {
            base.ShowHint = Value;
        }
        
        public bool stored_ShowHint() {
            bool a = base.stored_ShowHint();
            return a;
        }
        
        /// <summary>
        /// Writes go through SetStyle, which repaints only on a change.
        /// </summary>
        [System.ComponentModel.BrowsableAttribute(true)]
        [System.ComponentModel.DefaultValueAttribute(((short)(0)))]
        public TButtonStyle Style {
            get {
                TButtonStyle a = this.FStyle;
                return a;
            }
            set {
                this.SetStyle(value);
            }
        }
        
        /// <summary>
        /// The DefaultValue of 4 matches the value the constructor assigns.
        /// </summary>
        [System.ComponentModel.BrowsableAttribute(true)]
        [System.ComponentModel.DefaultValueAttribute(4)]
        public int Spacing {
            get {
                int a = this.FSpacing;
                return a;
            }
            set {
                this.SetSpacing(value);
            }
        }
        
        [System.ComponentModel.BrowsableAttribute(true)]
        [System.ComponentModel.DefaultValueAttribute(((short)(-1)))]
        public TTabOrder TabOrder {
            get {
                TTabOrder a = base.TabOrder;
                return a;
            }
            set {
                base.TabOrder = value;
            }
        }
        
        [System.ComponentModel.BrowsableAttribute(true)]
        [System.ComponentModel.DefaultValueAttribute(((short)(-1)))]
        public bool TabStop {
            get {
                bool a = base.TabStop;
                return a;
            }
            set {
                base.TabStop = value;
            }
        }
        
        [System.Runtime.CompilerServices.SpecialName()]
        public bool get_Visible() {
            bool a = base.Visible;
            return a;
        }
        
        [System.Runtime.CompilerServices.SpecialName()]
        public void set_Visible(bool Value) {
            base.Visible = Value;
        }
        
        public bool stored_Visible() {
            bool a = base.stored_Visible();
            return a;
        }
        
        /// <summary>
        /// Synchronized makes this accessor lock the instance for the length of the call; the
        /// OnEnter and OnExit accessors below do the same and forward to the base.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        public TNotifyEvent get_OnEnter() {
            TNotifyEvent a = base.get_OnEnter();
            return a;
        }
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        public void set_OnEnter(TNotifyEvent Value) {
            base.set_OnEnter(Value);
        }
        
        public event TNotifyEvent OnEnter {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add {
                base.OnEnter += value;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove {
                base.OnEnter -= value;
            }
        }
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        public TNotifyEvent get_OnExit() {
            TNotifyEvent a = base.get_OnExit();
            return a;
        }
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        public void set_OnExit(TNotifyEvent Value) {
            base.set_OnExit(Value);
        }
        
        public event TNotifyEvent OnExit {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add {
                base.OnExit += value;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove {
                base.OnExit -= value;
            }
        }
        
        /// <summary>
        /// Runs the Buttons unit's class constructor before TBitBtn is used, so that unit is
        /// initialized before SetKind reads its BitBtnModalResults table and glyphs.
        /// </summary>
        static TBitBtn() {
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Elrevia.Vcl.Units.Buttons).TypeHandle);
        }
        
        /// <summary>
        /// Resizes the current glyph bitmap to the image list's size, fills it with clFuchsia and
        /// draws the image at Index on top. It edits the bitmap from get_Glyph in place rather than
        /// calling SetGlyph, so FModifiedGlyph is left unchanged.
        /// </summary>
        private static void CopyImage([System.Runtime.InteropServices.In()] TBitBtn Self, TCustomImageList ImageList, int Index) {
            // Copy image from ImageList
            TBitmap TmpImage = Self.get_Glyph();
            TmpImage.Width = ImageList.Width;
            TmpImage.Height = ImageList.Height;
            TmpImage.Canvas.Brush.Color = Elrevia.Vcl.Units.Graphics.clFuchsia;
            TmpImage.Canvas.FillRect(Elrevia.Vcl.Units.Types.Rect(0, 0, TmpImage.Width, TmpImage.Height));
            ImageList.Draw(TmpImage.Canvas, 0, 0, Index, true);
        }

        /// <summary>
        /// Class reference for TBitBtn, chained to the button reference through FClassParent; its
        /// static constructor fills Instance and then runs TBitBtn's static constructor.
        /// </summary>
        [System.CLSCompliant(false)]
        [System.Runtime.InteropServices.ComVisible(false)]
        public class BitBtnFactory : TButton.ButtonClassFactory {
            
            public static BitBtnFactory Instance;
            
            public BitBtnFactory() {
                base.FInstanceTypeHandle = typeof(Elrevia.Vcl.TBitBtn).TypeHandle;
                base.FClassParent = TButton.ButtonClassFactory.Instance;
            }
            
            static BitBtnFactory() {
                Instance = new Elrevia.Vcl.TBitBtn.BitBtnFactory();
                System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TBitBtn).TypeHandle);
            }
            
            /// <summary>
            /// Creates a button owned by AOwner.
            /// </summary>
            public override object CreateInstance(System.ComponentModel.Component AOwner) {
                return new Elrevia.Vcl.TBitBtn(AOwner);
            }
        }
    }
}
