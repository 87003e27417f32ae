/*
 * Implements a bitmap button that paints itself: it marks its window owner-drawn and draws frame,
 * glyph and caption in DrawItem, using theme services when themes are on and plain frame drawing
 * otherwise. A Kind value picks a stock preset that sets caption, Default, Cancel, ModalResult and
 * glyph together, and GetKind falls back to bkCustom once any of those is changed by hand. Setters
 * store a field and invalidate only on a real change, and message handlers repaint on font, enable
 * and hover changes. The stored_* methods save the preset-driven properties only for custom
 * buttons, and MetaClass creates instances from an owner.
 */
using System;
using System.Drawing;
using System.IO;
using Elrevia.Delphi;
using Elrevia.Vcl;
using RenameFrm;
using UserKeyAdd;

namespace Elrevia.Vcl {
    /// <summary>
    /// Button whose glyph, NumGlyphs and drawing are delegated to the object held in FGlyph, with
    /// painting done through a private FCanvas attached to the device context of each draw request.
    /// </summary>
    [Elrevia.Delphi.TUnitName("Elrevia.Vcl.Buttons")]
    public class TBitBtn : TButton
	{
	    #region Fields
        /// <summary>
        /// Owned canvas, created in the constructor and freed in Dispose; its Handle is set only
        /// while DrawItem runs and reset to zero at the end.
        /// </summary>
        internal Elrevia.Vcl.TCanvas FCanvas = null;
        /// <summary>
        /// Held as object and cast to fz at every use; created in the constructor with its OnChange
        /// wired to GlyphChanged, so every member that touches it assumes construction has run.
        /// </summary>
        internal System.Object FGlyph = null;
        internal TButtonStyle FStyle = TButtonStyle.bsAutoDetect;
        internal TBitBtnKind FKind = TBitBtnKind.bkCustom;
        internal TButtonLayout FLayout = TButtonLayout.blGlyphLeft;
        internal Int32 FSpacing = 4;
        /// <summary>
        /// -1 is the lowest value SetMargin accepts and matches the Margin property default.
        /// </summary>
        internal Int32 FMargin = -1;
        /// <summary>
        /// Set by SetButtonStyle; DrawItem reads it for the defaulted look and the focus rectangle.
        /// </summary>
        internal Boolean IsFocused = false;
        /// <summary>
        /// Set by SetGlyph and cleared when a stock Kind installs its own glyph; GetKind treats
        /// true as a reason to report bkCustom.
        /// </summary>
        internal Boolean FModifiedGlyph = false;
        /// <summary>
        /// Tracked only while themes are on, and selects the hot themed state in DrawItem.
        /// </summary>
        internal Boolean FMouseInControl = false;
        private const UInt32 DFC_BUTTON = 4;
        private const Int32 DFCS_BUTTONPUSH = 0x10;
        private const Int32 DFCS_INACTIVE = 0x100;
        private const Int32 DFCS_PUSHED = 0x200;
        /// <summary>
        /// The four DFCS values are combined into the flags passed to DrawFrameControl in the
        /// unthemed branch.
        /// </summary>
        private const Int32 DFCS_ADJUSTRECT = 0x2000;
        /// <summary>
        /// OR-ed into the window style in CreateParams so that the button is painted by this class.
        /// </summary>
        private const UInt32 BS_OWNERDRAW = 0xB;
        #endregion
        /// <summary>
        /// Paints the whole button for one draw request: bit 1 of itemState means pressed, bit 16
        /// means default, and Enabled gives the disabled state. The resulting TButtonState is what
        /// the glyph object uses to pick its image, and the two branches below differ only in how
        /// the frame is drawn and how the content rectangle is found.
        /// </summary>
        internal void DrawItem([System.Runtime.InteropServices.In] tagDRAWITEMSTRUCT @DrawItemStruct)
        {
            FCanvas.Handle = DrawItemStruct.hDC;
            bool __leq__down = (bool)(((UInt32)(DrawItemStruct.itemState) & 1) != 0);
            bool __leq__default = (bool)(((UInt32)(DrawItemStruct.itemState) & 16) != 0);
            TButtonState __leq__State = TButtonState.bsUp;
            TRect __leq__R = this.ClientRect;
            TThemedButton __leq__Details = TThemedButton.tbPushButtonNormal;
            Int32 __leq__Flags = (int)(0);
            FCanvas.Handle = DrawItemStruct.hDC;
            FCanvas.Font = this.Font;
            __leq__down = (bool)(((UInt32)(DrawItemStruct.itemState) & 1) != 0);
            __leq__default = (bool)(((UInt32)(DrawItemStruct.itemState) & 16) != 0);
            // Disabled wins over pressed, so a disabled button is never drawn down even if bit 1
            // is set.
            if(!this.Enabled)
            			{
            				__leq__State = TButtonState.bsDisabled;
            			}
            			else
            			if(__leq__down)
            			{
            				__leq__State = TButtonState.bsDown;
            			}
            			else
            			{
            				__leq__State = TButtonState.bsUp;
            			}
            // Themed path: the element state is chosen by priority disabled, pressed, hot,
            // defaulted, normal; e.g. a focused button under the mouse is drawn hot, not
            // defaulted.
            if(Elrevia.Vcl.Units.Themes.ThemeServices().ThemesEnabled)
            			{
            				if(!this.Enabled)
            					__leq__Details = TThemedButton.tbPushButtonDisabled;
            				else
            				if(__leq__down)
            					__leq__Details = TThemedButton.tbPushButtonPressed;
            				else
            				if(FMouseInControl)
            					__leq__Details = TThemedButton.tbPushButtonHot;
            				else
            				if(this.IsFocused || __leq__default)
            					__leq__Details = TThemedButton.tbPushButtonDefaulted;
            				else
            					__leq__Details = TThemedButton.tbPushButtonNormal;
            				TThemedElementDetails __leq__ButtonDetail = new TThemedElementDetails();
            				__leq__ButtonDetail = Elrevia.Vcl.Units.Themes.ThemeServices().GetElementDetails(__leq__Details);
            				// The parent background is painted first so transparent parts of the
            				// themed element show the parent instead of stale pixels.
            				Elrevia.Vcl.Units.Themes.ThemeServices().DrawParentBackground(this.Handle, DrawItemStruct.hDC, __leq__ButtonDetail, true);
            				Elrevia.Vcl.Units.Themes.ThemeServices().DrawElement(DrawItemStruct.hDC, __leq__ButtonDetail, DrawItemStruct.rcItem);
            				// Glyph and caption go inside the theme's content rectangle, not the
            				// full client rect, so they stay clear of the themed border.
            				__leq__R = Elrevia.Vcl.Units.Themes.ThemeServices().ContentRect(FCanvas.Handle, __leq__ButtonDetail, DrawItemStruct.rcItem);
            				TPoint __leq__Offset = new TPoint();
            				// A pressed themed button shifts its content one pixel right only,
            				// passed as an offset rather than by moving R.
            				if(__leq__Details == TThemedButton.tbPushButtonPressed)
            					__leq__Offset = Elrevia.Vcl.Units.Types.Point(1, 0);
            				else
            					__leq__Offset = Elrevia.Vcl.Units.Types.Point(0, 0);
            				(FGlyph as fz).Draw(FCanvas, __leq__R, __leq__Offset, this.Caption, FLayout, FMargin, FSpacing, __leq__State, false, this.DrawTextBiDiModeFlags((Int32)(0)));
            				// The focus rectangle is drawn only when focused and default together,
            				// on the content rectangle found above.
            				if(IsFocused && __leq__default)
            				{
            					FCanvas.Pen.Color = Elrevia.Vcl.Units.Graphics.clWindowFrame;
            					FCanvas.Brush.Color = Elrevia.Vcl.Units.Graphics.clBtnFace;
            					Elrevia.Vcl.Units.Windows.DrawFocusRect(FCanvas.Handle, ref __leq__R);
            				}
            			}
            			else
            			{
            				// Unthemed path: R starts as the full client rect and shrinks one
            				// pixel for each frame drawn around it.
            				__leq__R = this.ClientRect;
            				// Base flags are 0x10 | 0x2000 = 0x2010; a pressed button adds 0x200
            				// and bit 4 of itemState adds 0x100, so pressed and inactive gives
            				// 0x2310.
            				__leq__Flags = (int)(DFCS_BUTTONPUSH | DFCS_ADJUSTRECT);
            				if(__leq__down)
            				{
            					__leq__Flags = (int)(__leq__Flags | DFCS_PUSHED);
            				}
            				if(((UInt32)(DrawItemStruct.itemState) & 4) != 0)
            				{
            					__leq__Flags = (int)(__leq__Flags | DFCS_INACTIVE);
            				}
            				// A focused or default button gets a one-pixel window-frame outline
            				// with a clear brush, and R is then inset by 1 so later drawing sits
            				// inside it.
            				if(IsFocused || __leq__default)
            				{
            					FCanvas.Pen.Color = Elrevia.Vcl.Units.Graphics.clWindowFrame;
            					FCanvas.Pen.Width = 1;
            					FCanvas.Brush.Style = TBrushStyle.bsClear;
            					FCanvas.Rectangle(__leq__R.Left, __leq__R.Top, __leq__R.Right, __leq__R.Bottom);
            					Elrevia.Vcl.Units.Windows.InflateRect(ref __leq__R, -1, -1);
            				}
            				// A pressed button is drawn as a shadow-coloured rectangle instead of
            				// the system frame; otherwise DrawFrameControl draws the frame and,
            				// with DFCS_ADJUSTRECT, narrows R itself.
            				if(__leq__down)
            				{
            					FCanvas.Pen.Color = Elrevia.Vcl.Units.Graphics.clBtnShadow;
            					FCanvas.Pen.Width = 1;
            					FCanvas.Brush.Color = Elrevia.Vcl.Units.Graphics.clBtnFace;
            					FCanvas.Rectangle(__leq__R.Left, __leq__R.Top, __leq__R.Right, __leq__R.Bottom);
            					Elrevia.Vcl.Units.Windows.InflateRect(ref __leq__R, -1, -1);
            				}
            				else
            				{
            					Elrevia.Vcl.Units.Windows.DrawFrameControl(DrawItemStruct.hDC, ref __leq__R, DFC_BUTTON, (UInt32)__leq__Flags);
            				}
            				// When focused, R is rebuilt from ClientRect inset by one, replacing
            				// the rectangle narrowed above; for a 75x25 client area that is
            				// (1,1,74,24).
            				if(IsFocused)
            				{
            					__leq__R = this.ClientRect;
            					Elrevia.Vcl.Units.Windows.InflateRect(ref __leq__R, -1, -1);
            				}
            				FCanvas.Font = this.Font;
            				// Pressed content moves one pixel right and down here, unlike the
            				// themed branch, which uses the Draw offset.
            				if(__leq__down)
            				{
            					Elrevia.Vcl.Units.Types.OffsetRect(ref __leq__R, 1, 1);
            				}
            				(FGlyph as fz).Draw(FCanvas, __leq__R, Elrevia.Vcl.Units.Types.Point(0, 0), this.Caption, FLayout, FMargin, FSpacing, __leq__State, false, this.DrawTextBiDiModeFlags((Int32)(0)));
            				// Focus rectangle sits 4 pixels inside the client rect: for 75x25 it
            				// spans (4,4,71,21).
            				if(IsFocused && __leq__default)
            				{
            					__leq__R = this.ClientRect;
            					Elrevia.Vcl.Units.Windows.InflateRect(ref __leq__R, -(4), -(4));
            					FCanvas.Pen.Color = Elrevia.Vcl.Units.Graphics.clWindowFrame;
            					FCanvas.Brush.Color = Elrevia.Vcl.Units.Graphics.clBtnFace;
            					Elrevia.Vcl.Units.Windows.DrawFocusRect(FCanvas.Handle, ref __leq__R);
            				}
            			}
            // Detaches the canvas from the message's device context so no later canvas use draws
            // through it.
            FCanvas.Handle = (UInt32)(0);
        }
        #region Methods

        /// <summary>
        /// Marks the glyph as user-modified, which makes GetKind report bkCustom for any stock
        /// kind.
        /// </summary>
        internal void SetGlyph(TBitmap value)
        {
            (FGlyph as fz).Glyph = value;
            FModifiedGlyph = true;
            this.Invalidate();
        }
        
        internal TBitmap GetGlyph()
        {
            TBitmap result = null;
            result = (FGlyph as fz).Glyph;
            return result;
        }
        
        internal TNumGlyphs GetNumGlyphs()
        {
            TNumGlyphs result = new TNumGlyphs();
            result = (FGlyph as fz).NumGlyphs;
            return result;
        }
        
        /// <summary>
        /// Values above 4 are clamped to TNumGlyphs.MaxValue before comparing, and the button
        /// repaints only when the stored count really changes.
        /// </summary>
        internal void SetNumGlyphs(TNumGlyphs value)
        {
            if((Byte)value < 0)
            				value = TNumGlyphs.MinValue;
            			else
            			if((Byte)value > 4)
            				value = TNumGlyphs.MaxValue;
            			if(value != (FGlyph as fz).NumGlyphs)
            			{
            				(FGlyph as fz).NumGlyphs = value;
            				this.Invalidate();
            			}
        }
        
        /// <summary>
        /// Attached to the glyph object's OnChange in the constructor, so any glyph change repaints
        /// the button.
        /// </summary>
        internal void GlyphChanged(System.Object @Sender)
        {
            this.Invalidate();
        }
        
        /// <summary>
        /// Goes through the Kind property, so this check can itself demote a stock kind to bkCustom
        /// via GetKind.
        /// </summary>
        internal Boolean IsCustom()
        {
            Boolean result = false;
            result = (Kind == TBitBtnKind.bkCustom);
            return result;
        }
        
        /// <summary>
        /// Case-sensitive compare against the stock caption for FKind; for bkCustom the stock
        /// caption is empty, so any non-empty caption counts as custom.
        /// </summary>
        internal Boolean IsCustomCaption()
        {
            Boolean result = false;
            Int32 __leqtemp_name_0000 = (int)(0);
            Boolean __leqtemp_name_0001 = false;
            __leqtemp_name_0000 = System.String.Compare(this.Caption, this.BitBtnCaptions( FKind), false);
            __leqtemp_name_0001 = __leqtemp_name_0000 != 0;
            result = (bool)(__leqtemp_name_0001);
            return result;
        }
        
        internal void SetStyle(TButtonStyle value)
        {
            if(value != FStyle)
            			{
            				FStyle = value;
            				this.Invalidate();
            			}
        }
        
        /// <summary>
        /// Picking a stock kind applies the whole preset: OK and Yes become Default, Cancel and No
        /// become Cancel, and modal result and glyph come from tables indexed by the kind's
        /// ordinal, so every kind must have an entry there.
        /// </summary>
        internal void SetKind(TBitBtnKind value)
        {
            if(value != FKind)
            			{
            				if(value != TBitBtnKind.bkCustom)
            				{
            					Default = value == TBitBtnKind.bkOK || value == TBitBtnKind.bkYes;
            					Cancel = value == TBitBtnKind.bkCancel || value == TBitBtnKind.bkNo;
            					// The caption is replaced unless the component is loading with a
            					// caption already set, so a stored custom caption read from a
            					// stream survives the Kind being applied.
            					if((((TComponentHelper.get_ComponentState(this) & TComponentState.csLoading) != 0) && (Elrevia.Delphi.Units.System.String_Compare(this.Caption, System.String.Empty) == 0)) || ((TComponentHelper.get_ComponentState(this) & TComponentState.csLoading) == 0))
            					{
            						if(value != TBitBtnKind.bkCustom)
            							Caption = this.BitBtnCaptions( value);
            					}
            					ModalResult = Elrevia.Vcl.Units.Buttons.BitBtnModalResults[(int)(value)];
            					(FGlyph as fz).Glyph = Elrevia.Vcl.Units.Buttons.GetBitBtnGlyph( value);
            					NumGlyphs = (TNumGlyphs)2;
            					FModifiedGlyph = false;
            				}
            				// Choosing bkCustom skips the preset and keeps the current caption,
            				// glyph and flags as they are.
            				FKind = value;
            				this.Invalidate();
            			}
        }
        
        /// <summary>
        /// A read with side effects: if Default, Cancel or ModalResult no longer match the stock
        /// kind, or the glyph was changed, FKind is permanently reset to bkCustom. Example: Kind =
        /// bkOK then Default = false, and the next read returns bkCustom.
        /// </summary>
        internal TBitBtnKind GetKind()
        {
            TBitBtnKind result = new TBitBtnKind();
            if(FKind != TBitBtnKind.bkCustom)
            			{
            				Boolean __leq__isDefault = FKind == TBitBtnKind.bkOK || FKind == TBitBtnKind.bkYes;
            				Boolean __leq__isCancel = FKind == TBitBtnKind.bkCancel || FKind == TBitBtnKind.bkNo;
            				if(__leq__isDefault != Default || __leq__isCancel != Cancel || ModalResult != Elrevia.Vcl.Units.Buttons.BitBtnModalResults[(int)(FKind)] || FModifiedGlyph)
            				{
            					FKind = TBitBtnKind.bkCustom;
            				}
            			}
            			result = FKind;
            return result;
        }
        
        internal void SetLayout(TButtonLayout value)
        {
            if(FLayout != value)
            			{
            				FLayout = value;
            				this.Invalidate();
            			}
        }
        
        internal void SetSpacing(Int32 value)
        {
            if(FSpacing != value)
            			{
            				FSpacing = value;
            				this.Invalidate();
            			}
        }
        
        /// <summary>
        /// Values below -1 are ignored without error, and so is setting the current value.
        /// </summary>
        internal void SetMargin(Int32 value)
        {
            if(value != FMargin && value >= -1)
            			{
            				FMargin = value;
            				this.Invalidate();
            			}
        }
        
        /// <summary>
        /// Loads the caption for a stock kind from resource strings; bkCustom and any unlisted kind
        /// give an empty string, which SetKind and IsCustomCaption rely on.
        /// </summary>
        internal System.String BitBtnCaptions(TBitBtnKind Kind)
        {
            System.String result = null;
            switch(Kind)
            			{
            				case TBitBtnKind.bkOK:
            					result = Elrevia.Delphi.Units.System.LoadResString(typeof(Elrevia.Vcl.Units.Consts), "Elrevia.Vcl.Consts:SOKButton");
            				break;
            				case TBitBtnKind.bkCancel:
            					result = Elrevia.Delphi.Units.System.LoadResString(typeof(Elrevia.Vcl.Units.Consts), "Elrevia.Vcl.Consts:SCancelButton");
            				break;
            				case TBitBtnKind.bkHelp:
            					result = Elrevia.Delphi.Units.System.LoadResString(typeof(Elrevia.Vcl.Units.Consts), "Elrevia.Vcl.Consts:SHelpButton");
            				break;
            				case TBitBtnKind.bkYes:
            					result = Elrevia.Delphi.Units.System.LoadResString(typeof(Elrevia.Vcl.Units.Consts), "Elrevia.Vcl.Consts:SYesButton");
            				break;
            				case TBitBtnKind.bkNo:
            					result = Elrevia.Delphi.Units.System.LoadResString(typeof(Elrevia.Vcl.Units.Consts), "Elrevia.Vcl.Consts:SNoButton");
            				break;
            				case TBitBtnKind.bkClose:
            					result = Elrevia.Delphi.Units.System.LoadResString(typeof(Elrevia.Vcl.Units.Consts), "Elrevia.Vcl.Consts:SCloseButton");
            				break;
            				case TBitBtnKind.bkAbort:
            					result = Elrevia.Delphi.Units.System.LoadResString(typeof(Elrevia.Vcl.Units.Consts), "Elrevia.Vcl.Consts:SAbortButton");
            				break;
            				case TBitBtnKind.bkRetry:
            					result = Elrevia.Delphi.Units.System.LoadResString(typeof(Elrevia.Vcl.Units.Consts), "Elrevia.Vcl.Consts:SRetryButton");
            				break;
            				case TBitBtnKind.bkIgnore:
            					result = Elrevia.Delphi.Units.System.LoadResString(typeof(Elrevia.Vcl.Units.Consts), "Elrevia.Vcl.Consts:SIgnoreButton");
            				break;
            				case TBitBtnKind.bkAll:
            					result = Elrevia.Delphi.Units.System.LoadResString(typeof(Elrevia.Vcl.Units.Consts), "Elrevia.Vcl.Consts:SAllButton");
            				break;
            				case TBitBtnKind.bkCustom:
            				default:
            					result = System.String.Empty;
            				break;
            			}
            return result;
        }
        
        /// <summary>
        /// Answers a measure request with the control's current width and height, writing the
        /// modified struct back into the message.
        /// </summary>
        [Elrevia.Delphi.MessageMethod(48172)]
        public virtual void CNMeasureItem(ref TWMMeasureItem @Message)
        {
            tagMEASUREITEMSTRUCT __leq__MeasureItemStruct = Message.MeasureItemStruct;
            __leq__MeasureItemStruct.itemWidth = (UInt32)(this.Width);
            __leq__MeasureItemStruct.itemHeight = (UInt32)(this.Height);
            Message.MeasureItemStruct = __leq__MeasureItemStruct;
        }
        
        /// <summary>
        /// Owner-draw requests are forwarded to DrawItem with the message's draw struct.
        /// </summary>
        [Elrevia.Delphi.MessageMethod(48171)]
        public virtual void CNDrawItem(ref TWMDrawItem @Message)
        {
            this.DrawItem(Message.DrawItemStruct);
        }
        
        /// <summary>
        /// Font and enabled changes both affect the painted caption and glyph state, so the button
        /// repaints after the inherited handling.
        /// </summary>
        [Elrevia.Delphi.MessageMethod(45070)]
        public virtual void CMFontChanged(ref TMessage @Message)
        {
            base.CMFontChanged(ref Message);
            this.Invalidate();
        }
        
        [Elrevia.Delphi.MessageMethod(45068)]
        public virtual void CMEnabledChanged(ref TMessage @Message)
        {
            base.CMEnabledChanged(ref Message);
            this.Invalidate();
        }
        
        /// <summary>
        /// Hover is tracked only with themes on and outside design mode; Repaint is used so the hot
        /// state shows at once rather than on the next paint cycle.
        /// </summary>
        [Elrevia.Delphi.MessageMethod(45075)]
        public virtual void CMMouseEnter(ref TMessage @Message)
        {
            base.CMMouseEnter(ref Message);
            if(Elrevia.Vcl.Units.Themes.ThemeServices().ThemesEnabled && (FMouseInControl == false) && ((TComponentHelper.get_ComponentState(this) & TComponentState.csDesigning) == 0))
            		{
            			FMouseInControl = true;
            			this.Repaint();
            		}
        }
        
        /// <summary>
        /// Unlike enter, leave does not check design mode, so it clears any hover state left
        /// behind.
        /// </summary>
        [Elrevia.Delphi.MessageMethod(45076)]
        public virtual void CMMouseLeave(ref TMessage @Message)
        {
            base.CMMouseLeave(ref Message);
            if(Elrevia.Vcl.Units.Themes.ThemeServices().ThemesEnabled && (FMouseInControl == true))
            		{
            			FMouseInControl = false;
            			this.Repaint();
            		}
        }
        
        /// <summary>
        /// Re-sends the event as message 513 with the same key state, packing X into the low 16
        /// bits and Y into the high 16 bits; X = 10, Y = 3 gives 10 | (3 &lt;&lt; 16) = 196618.
        /// </summary>
        [Elrevia.Delphi.MessageMethod(515)]
        public virtual void WMLButtonDblClk(ref TWMMouse @Message)
        {
            this.Perform(513, Message.Keys, (UInt16)(Message.XPos) | (UInt16)(Message.YPos)<<16);
        }
        
        /// <summary>
        /// An action's image is copied into the glyph only when the glyph is still empty, the
        /// action has an image list, and ImageIndex lies within 0 to Count - 1.
        /// </summary>
        protected internal override void ActionChange(System.Object Sender, Boolean CheckDefaults)
        {
            base.ActionChange(Sender, CheckDefaults);
            if(Sender is Elrevia.Vcl.TCustomAction)
            		{
            			Elrevia.Vcl.TCustomAction __leq__Action = Sender as Elrevia.Vcl.TCustomAction;
            			if(this.Glyph.Empty)
            				if((__leq__Action.ActionList != null) && (__leq__Action.ActionList.Images != null))
            					if(__leq__Action.ImageIndex >= 0 && __leq__Action.ImageIndex < __leq__Action.ActionList.Images.Count)
            						LoadGlyphFromImageList(this, __leq__Action.ActionList.Images, __leq__Action.ImageIndex);
            		}
        }
        
        /// <summary>
        /// The state is taken from Enabled before the inherited handle creation, then the glyph
        /// object builds its images for that state once the handle exists.
        /// </summary>
        protected internal override void CreateHandle()
        {
            TButtonState __leq__State = TButtonState.bsUp;
            if(Enabled)
            			__leq__State = TButtonState.bsUp;
            			else
            			__leq__State = TButtonState.bsDisabled;
            base.CreateHandle();
            (FGlyph as fz).CreateButtonGlyph(__leq__State);
        }
        
        protected internal override void CreateParams(ref Elrevia.Vcl.TCreateParams @Params)
        {
            base.CreateParams(ref Params);
            Params.Style = Params.Style | BS_OWNERDRAW;
        }
        
        /// <summary>
        /// Returns the glyph bitmap's palette, so the button's palette follows whatever glyph is
        /// loaded.
        /// </summary>
        [return: HPALETTE]
        protected internal override UInt32 GetPalette()
        {
            UInt32 result = (UInt32)(0);
            result = this.Glyph.Palette;
            return result;
        }
        
        /// <summary>
        /// Receives the default-look flag and keeps it in IsFocused; Refresh runs only when the
        /// flag actually flips.
        /// </summary>
        protected internal override void SetButtonStyle(Boolean @ADefault)
        {
            if(@ADefault != IsFocused)
            		{
            			IsFocused = @ADefault;
            			Refresh();
            		}
        }
        
        /// <summary>
        /// csReflector is added to ControlStyle and double buffering is on; the glyph object and
        /// canvas created here are both used by DrawItem.
        /// </summary>
        public TBitBtn(System.ComponentModel.Component AOwner) : base(AOwner)
        {
            FGlyph = new fz();
            (FGlyph as fz).set_OnChange(new TNotifyEvent(GlyphChanged));
            FCanvas = new TCanvas();
            this.ControlStyle = this.ControlStyle | TControlStyle.csReflector;
            DoubleBuffered = true;
        }
        
        /// <summary>
        /// Disposed_ guards against a second call freeing the glyph object and canvas twice; the
        /// inherited Dispose runs before they are freed.
        /// </summary>
        public override void Dispose()
        {
            if(!Disposed_)
            {
                base.Dispose();
                (FGlyph as fz).Free();
                FCanvas.Free();
                Disposed_ = true;
            }
        }
        
        /// <summary>
        /// Help and Close kinds replace the inherited click behaviour, and fall back to it only
        /// when no help context or parent form is found.
        /// </summary>
        protected internal override void Click()
        {
            Elrevia.Vcl.TWinControl __leq__TopForm = null;
            Elrevia.Vcl.TCustomForm __leq__Form = null;
            switch(FKind)
            		{
            			case TBitBtnKind.bkHelp:
            				{
            					// Walks up the parent chain from this button to the first control
            					// with a non-zero HelpContext; if none has one, the loop ends at
            					// null.
            					__leq__TopForm = this;
            					for(; (__leq__TopForm != null) && (__leq__TopForm.HelpContext == 0); 
            						__leq__TopForm = __leq__TopForm.Parent);
            					if(__leq__TopForm != null)
            						Elrevia.Vcl.Units.Forms.Application.HelpContext(__leq__TopForm.HelpContext);
            					else
            						base.Click();
            			}
            			break;
            			case TBitBtnKind.bkClose:
            				{
            					// Closes the parent form found by GetParentForm with its second
            					// argument true.
            					__leq__Form = Elrevia.Vcl.Units.Forms.GetParentForm(this, true);
            					if(__leq__Form != null)
            						__leq__Form.Close();
            					else
            						base.Click();
            			}
            			break;
            			default:
            				base.Click();
            			break;
            		}
        }
        #endregion
        #region Properties
        /// <summary>
        /// The following members re-expose inherited properties unchanged, several adding a
        /// stored_* check that decides whether the value is saved.
        /// </summary>
        [System.ComponentModel.Browsable(true)]
		public new Elrevia.Vcl.TBasicAction Action
		{
			get { return base.Action; }
			set { base.Action = value; }
		}
        [System.Runtime.CompilerServices.SpecialName]
        public new Elrevia.Vcl.TAnchors get_Anchors()
        {
            Elrevia.Vcl.TAnchors __result = base.Anchors;
            return __result;
        }
        [System.Runtime.CompilerServices.SpecialName]
        public new void set_Anchors(Elrevia.Vcl.TAnchors Value)
        {
            base.Anchors = Value;
        }
        public Boolean stored_Anchors()
        {
            Boolean __result = base.stored_Anchors();
            return __result;
        }
        [System.Runtime.CompilerServices.SpecialName]
        public new Elrevia.Vcl.TBiDiMode get_BiDiMode()
        {
            Elrevia.Vcl.TBiDiMode __result = base.BiDiMode;
            return __result;
        }
        [System.Runtime.CompilerServices.SpecialName]
        public new void set_BiDiMode(Elrevia.Vcl.TBiDiMode Value)
        {
            base.BiDiMode = Value;
        }
        public Boolean stored_BiDiMode()
        {
            Boolean __result = base.stored_BiDiMode();
            return __result;
        }
        [System.Runtime.CompilerServices.SpecialName]
        public new Boolean get_Cancel()
        {
            Boolean __result = base.Cancel;
            return __result;
        }
        [System.Runtime.CompilerServices.SpecialName]
        public new void set_Cancel(Boolean Value)
        {
            base.Cancel = Value;
        }
        /// <summary>
        /// Cancel, Default, ModalResult, Glyph and NumGlyphs are stored only for custom buttons,
        /// because a stock Kind rebuilds them in SetKind on load.
        /// </summary>
        public Boolean stored_Cancel()
        {
            Boolean __result = IsCustom();
            return __result;
        }
        [System.Runtime.CompilerServices.SpecialName]
        [return: TCaption]
        public new System.String get_Caption()
        {
            System.String __result = null;
            __result = base.Caption;
            return __result;
        }
        [System.Runtime.CompilerServices.SpecialName]
        public new void set_Caption([System.Runtime.InteropServices.In] [TCaption] System.String Value)
        {
            base.Caption = Value;
        }
        /// <summary>
        /// Caption is stored only when it differs from the stock caption of the current kind.
        /// </summary>
        public Boolean stored_Caption()
        {
            Boolean __result = IsCustomCaption();
            return __result;
        }
        [System.ComponentModel.Browsable(true)]
		public new Elrevia.Vcl.TSizeConstraints Constraints
		{
			get { return base.Constraints; }
			[param: System.Runtime.InteropServices.In]
			set { base.Constraints = value; }
		}
        [System.Runtime.CompilerServices.SpecialName]
        public new Boolean get_Default()
        {
            Boolean __result = base.Default;
            return __result;
        }
        [System.Runtime.CompilerServices.SpecialName]
        public new void set_Default(Boolean Value)
        {
            base.Default = Value;
        }
        public Boolean stored_Default()
        {
            Boolean __result = IsCustom();
            return __result;
        }
        [System.Runtime.CompilerServices.SpecialName]
        public new Boolean get_Enabled()
        {
            Boolean __result = base.Enabled;
            return __result;
        }
        [System.Runtime.CompilerServices.SpecialName]
        public new void set_Enabled(Boolean Value)
        {
            base.Enabled = Value;
        }
        public Boolean stored_Enabled()
        {
            Boolean __result = base.stored_Enabled();
            return __result;
        }
        public TBitmap Glyph
        {
            get
            {
                TBitmap __result = null;
                __result = GetGlyph();
                return __result;
            }
            set { SetGlyph(value); }
        }
        public Boolean stored_Glyph()
        {
            Boolean __result = IsCustom();
            return __result;
        }
        /// <summary>
        /// Reading Kind goes through GetKind and can change FKind to bkCustom as a side effect.
        /// </summary>
        [System.ComponentModel.Browsable(true)]
		[System.ComponentModel.DefaultValue((short)(0))]
		public TBitBtnKind Kind
		{
			get { return GetKind(); }
			set { SetKind(value); }
		}
        [System.ComponentModel.Browsable(true)]
		[System.ComponentModel.DefaultValue((short)(0))]
		public TButtonLayout Layout
		{
			get { return FLayout; }
			set { SetLayout(value); }
		}
        [System.ComponentModel.Browsable(true)]
		[System.ComponentModel.DefaultValue(-1)]
		public System.Int32 Margin
		{
			get { return FMargin; }
			set { SetMargin(value); }
		}
        [System.Runtime.CompilerServices.SpecialName]
        public new Elrevia.Vcl.TModalResult get_ModalResult()
        {
            Elrevia.Vcl.TModalResult __result = base.ModalResult;
            return __result;
        }
        [System.Runtime.CompilerServices.SpecialName]
        public new void set_ModalResult(Elrevia.Vcl.TModalResult Value)
        {
            base.ModalResult = Value;
        }
        public Boolean stored_ModalResult()
        {
            Boolean __result = IsCustom();
            return __result;
        }
        /// <summary>
        /// Reads and writes go through the glyph object, and writes are clamped by SetNumGlyphs.
        /// </summary>
        public TNumGlyphs NumGlyphs
        {
            get
            {
                TNumGlyphs __result = new TNumGlyphs();
                __result = GetNumGlyphs();
                return __result;
            }
            set { SetNumGlyphs(value); }
        }
        public Boolean stored_NumGlyphs()
        {
            Boolean __result = IsCustom();
            return __result;
        }
        [System.ComponentModel.Browsable(true)]
		[System.ComponentModel.DefaultValue((short)(-1))]
		public new System.Boolean ParentShowHint
		{
			get { return base.ParentShowHint; }
			set { base.ParentShowHint = value; }
		}
        [System.ComponentModel.DefaultValue((short)(-1))]
		[System.ComponentModel.Browsable(true)]
		public new System.Boolean ParentBiDiMode
		{
			get { return base.ParentBiDiMode; }
			set { base.ParentBiDiMode = value; }
		}
        [System.Runtime.CompilerServices.SpecialName]
        public new Boolean get_ShowHint()
        {
            Boolean __result = base.ShowHint;
            return __result;
        }
        [System.Runtime.CompilerServices.SpecialName]
        public new void set_ShowHint(Boolean Value)
        {
            base.ShowHint = Value;
        }
        public Boolean stored_ShowHint()
        {
            Boolean __result = base.stored_ShowHint();
            return __result;
        }
        [System.ComponentModel.Browsable(true)]
		[System.ComponentModel.DefaultValue((short)(0))]
		public TButtonStyle Style
		{
			get { return FStyle; }
			set { SetStyle(value); }
		}
        [System.ComponentModel.Browsable(true)]
		[System.ComponentModel.DefaultValue(4)]
		public System.Int32 Spacing
		{
			get { return FSpacing; }
			set { SetSpacing(value); }
		}
        [System.ComponentModel.Browsable(true)]
		[System.ComponentModel.DefaultValue((short)(-1))]
		public new Elrevia.Vcl.TTabOrder TabOrder
		{
			get { return base.TabOrder; }
			set { base.TabOrder = value; }
		}
        [System.ComponentModel.DefaultValue((short)(-1))]
		[System.ComponentModel.Browsable(true)]
		public new System.Boolean TabStop
		{
			get { return base.TabStop; }
			set { base.TabStop = value; }
		}
        [System.Runtime.CompilerServices.SpecialName]
        public new Boolean get_Visible()
        {
            Boolean __result = base.Visible;
            return __result;
        }
        [System.Runtime.CompilerServices.SpecialName]
        public new void set_Visible(Boolean Value)
        {
            base.Visible = Value;
        }
        public Boolean stored_Visible()
        {
            Boolean __result = base.stored_Visible();
            return __result;
        }

        /// <summary>
        /// Event accessors delegate to the inherited OnEnter and OnExit with synchronized methods,
        /// locking on the instance for each add, remove, get and set.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        public new TNotifyEvent get_OnEnter()
        {
            TNotifyEvent __result = base.get_OnEnter();
            return __result;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        public new void set_OnEnter(TNotifyEvent Value)
        {
            base.set_OnEnter(Value);
        }
		public new event TNotifyEvent OnEnter
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add { base.OnEnter += value; }
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			remove { base.OnEnter -= value; }
		}
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        public new TNotifyEvent get_OnExit()
        {
            TNotifyEvent __result = base.get_OnExit();
            return __result;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        public new void set_OnExit(TNotifyEvent Value)
        {
            base.set_OnExit(Value);
        }
		public new event TNotifyEvent OnExit
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add { base.OnExit += value; }
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			remove { base.OnExit -= value; }
		}
        #endregion
        /// <summary>
        /// Runs the class constructor of the Buttons unit first, since this class reads
        /// BitBtnModalResults and GetBitBtnGlyph from it.
        /// </summary>
        static TBitBtn()
        {
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Elrevia.Vcl.Units.Buttons).TypeHandle);
        }
        /// <summary>
        /// Resizes the button's glyph to the image list's image size, fills it with clFuchsia and
        /// draws image Index at the top-left corner; the caller checks that Index is in range.
        /// </summary>
        private static void LoadGlyphFromImageList([System.Runtime.InteropServices.In] Elrevia.Vcl.TBitBtn Self, Elrevia.Vcl.TCustomImageList ImageList, Int32 Index)
        {
            TBitmap __leq__IL = Self.Glyph;
            __leq__IL.Width = ImageList.Width;
            __leq__IL.Height = ImageList.Height;
            __leq__IL.Canvas.Brush.Color = Elrevia.Vcl.Units.Graphics.clFuchsia;
            __leq__IL.Canvas.FillRect(Elrevia.Vcl.Units.Types.Rect(0, 0, __leq__IL.Width, __leq__IL.Height));
            ImageList.Draw(__leq__IL.Canvas, 0, 0, Index, true);
        }
        /// <summary>
        /// Class reference for TBitBtn: records the instance type and its parent class reference so
        /// TBitBtn objects can be made from an owner alone.
        /// </summary>
        [System.Runtime.InteropServices.ComVisible(false)]
        [System.CLSCompliant(false)]
        public class MetaClass : Elrevia.Vcl.TButton.wa
        {
            /// <summary>
            /// Shared instance created on first use of the type; the static constructor below makes
            /// sure TBitBtn's own static setup has run first.
            /// </summary>
            public static TBitBtn.MetaClass MetaInstance = new TBitBtn.MetaClass();
            public MetaClass() : base()
            {
                FInstanceTypeHandle = typeof(TBitBtn).TypeHandle;
                FClassParent = Elrevia.Vcl.TButton.wa.bmb;
            }
            static MetaClass()
            {
                System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TBitBtn).TypeHandle);
            }
            /// <summary>
            /// Constructs a new TBitBtn for the given owner, so it runs the full constructor set-up
            /// of glyph object and canvas.
            /// </summary>
            public override System.Object CreateInstance(System.ComponentModel.Component AOwner)
            {
                System.Object result = new Elrevia.Vcl.TBitBtn(AOwner);
                return result;
            }
        };
    }
}
