/*
 * Draws and lays out one item of an action bar and handles its mouse, hint, context-menu,
 * selection and drag-and-drop behaviour at run time and design time. The bound item
 * (FActionClient) supplies the caption, image and colours. CalcBounds measures the caption with
 * UpdateTextBounds and sizes the control, then CalcLayout places the glyph (FGlyphPos) and moves
 * the measured text rectangle (FTextBounds) into place, and Paint draws from those two cached
 * values. Sibling controls on the same parent stay consistent by broadcasting custom messages:
 * selecting one control tells the others to deselect, and marking a drop point tells the others to
 * clear theirs.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Elrevia.Delphi;
using Elrevia.Vcl;

namespace Elrevia.Vcl
{
	/// <summary>
	/// The unit-name attribute tags the class with its unit; the static constructor below runs that
	/// unit's class constructor before this type is used.
	/// </summary>
	[TUnitName("Elrevia.Vcl.ActnMan")]
	public class TCustomActionControl : TGraphicControl
	{
	    /// <summary>
	    /// Standard Win32 message ids, plus GDI, image-list and DrawText flags, used by the message
	    /// handlers, DesignWndProc and the drawing code below.
	    /// </summary>
	    private const Int32 WM_SETTEXT = 0x000C;
	    private const Int32 WM_CONTEXTMENU = 0x007B;
	    private const Int32 WM_MOUSEMOVE = 0x0200;
	    private const Int32 WM_LBUTTONDOWN = 0x0201;
	    private const Int32 WM_LBUTTONUP = 0x0202;
	    private const Int32 WM_LBUTTONDBLCLK = 0x0203;
	    private const Int32 WM_RBUTTONDOWN = 0x0204;
	    private const Int32 WM_RBUTTONUP = 0x0205;
	    private const UInt32 PATINVERT = 0x005A0049;
	    private const UInt32 CLR_NONE = 0xFFFFFFFF;
	    private const UInt32 ILD_TRANSPARENT = 0x0001;
	    private const UInt32 DST_BITMAP = 0x0004;
	    private const UInt32 DSS_DISABLED = 0x0020;
	    private const Int32 DT_NOCLIP = 0x0100;
	    private const UInt32 DT_CALCRECT = 0x0400;

	    /// <summary>
	    /// Read only by WMSetText; the ActionBar property instead casts Parent, so the two can
	    /// differ.
	    /// </summary>
	    internal TCustomActionBar FActionBar;
	    /// <summary>
	    /// The bound item; almost every layout and drawing path does nothing, or falls back to
	    /// defaults, while this is null.
	    /// </summary>
	    internal TActionClientItem FActionClient;
	    /// <summary>
	    /// True when this control is showing the insertion marker during a drag; SetDropPoint keeps
	    /// at most one such control per parent by broadcasting.
	    /// </summary>
	    internal bool FDropPoint;
	    internal TButtonLayout FGlyphLayout;
	    /// <summary>
	    /// Top-left of the glyph in client coordinates, computed by CalcLayout and passed straight
	    /// to DrawGlyph or DrawLargeGlyph by Paint.
	    /// </summary>
	    internal TPoint FGlyphPos;
	    /// <summary>
	    /// Inner padding used by CalcBounds to size the control and by CalcLayout to place the
	    /// glyph and text; the constructor sets 4 on every side.
	    /// </summary>
	    internal TRect FMargins;
	    internal bool FSelected;
	    internal bool FSmallIcon;
	    /// <summary>
	    /// Gap between glyph and caption; it stays 0 until set, and ActualSpacing drops it whenever
	    /// there is no image or no caption.
	    /// </summary>
	    internal Int32 FSpacing;
	    /// <summary>
	    /// Caption rectangle: UpdateTextBounds measures it at the origin, and CalcLayout then
	    /// offsets it in place to its drawn position.
	    /// </summary>
	    internal TRect FTextBounds;
	    internal bool FTransparent;

        /// <summary>
        /// Width of the measured caption when a caption will be drawn: the item shows captions,
        /// there is no glyph, or the collection's caption option is coAll. Otherwise 0, so layout
        /// leaves no room for text.
        /// </summary>
        internal Int32 CaptionLength()
        {
            Int32 result;
            // With no action client HasGlyph is false, so the middle test is true and the
            // right-hand operand that reads ActionClient is never reached.
            if (((ActionClient != null) && ShowCaption) || (!HasGlyph() || (ActionClient.ActionClients.CaptionOptions == TCaptionOptions.coAll)))
            {
                result = FTextBounds.Right - FTextBounds.Left;
            }
            else
            {
                result = 0;
            }
            return result;
        }


        /// <summary>
        /// Height counterpart of CaptionLength, using the same condition, so text width and height
        /// are both either counted or both 0.
        /// </summary>
        internal Int32 CaptionHeight()
        {
            Int32 result;
            if (((ActionClient != null) && ShowCaption) || (!HasGlyph() || (ActionClient.ActionClients.CaptionOptions == TCaptionOptions.coAll)))
            {
                result = FTextBounds.Bottom - FTextBounds.Top;
            }
            else
            {
                result = 0;
            }
            return result;
        }


        /// <summary>
        /// Example: a 16-pixel image with a 30-pixel caption uses FSpacing; an image width of 0 or
        /// a caption length of 0 gives 0, so no stray gap appears beside a lone glyph or lone text.
        /// </summary>
        internal Int32 ActualSpacing(TPoint ImageSize)
        {
            Int32 result;
            if (((ImageSize.X == 0) || (CaptionLength() == 0)))
            {
                result = 0;
            }
            else
            {
                result = FSpacing;
            }
            return result;
        }

        [MessageMethod(45074)]
        public virtual void CMTextChanged(ref TMessage Message)
        {
            // DefaultHandler takes the message as a ref object, so it is boxed here and copied
            // back afterwards.
            Object LMessage = Message;
            DefaultHandler(ref LMessage);
            Message = LMessage as TMessage;
            // Re-measure and resize only when the control sits on an action bar; otherwise
            // CalcBounds would read the bar's settings without one.
            if ((ActionBar != null))
            {
                CalcBounds();
            }
        }

        internal TCustomActionBar GetActionBar()
        {
            // A plain cast: null when there is no parent, and an InvalidCastException when the
            // parent is not an action bar.
            return (TCustomActionBar)Parent;
        }

        internal void SetMargins(TRect Value)
        {
            // Compared field by field so that assigning an equal rectangle does not trigger a
            // resize.
            if (((Value.Left != FMargins.Left) || ((Value.Top != FMargins.Top) || ((Value.Right != FMargins.Right) || (Value.Bottom != FMargins.Bottom)))))
            {
                FMargins = Value;
                CalcBounds();
            }
        }


        /// <summary>
        /// Transparency is mirrored in csOpaque: a transparent control clears the flag so the
        /// parent paints beneath it, and an opaque one sets it. The repaint follows the change.
        /// </summary>
        internal void SetTransparent([In] bool Value)
        {
            if ((Value != FTransparent))
            {
                FTransparent = Value;
                if (Value)
                {
                    ControlStyle &= ~TControlStyle.csOpaque;
                }
                else
                {
                    ControlStyle |= TControlStyle.csOpaque;
                }
                Invalidate();
            }
        }


        internal void SetSmallIcon([In] bool Value)
        {
            // An icon-size change alters the measured size, so bounds are recomputed and the
            // parent is asked to realign.
            if ((FSmallIcon != Value))
            {
                FSmallIcon = Value;
                CalcBounds();
                RequestAlign();
            }
        }


        /// <summary>
        /// Bounds are recomputed here only while the bar has alignment disabled.
        /// </summary>
        internal void SetSpacing([In] Int32 Value)
        {
            if ((Value != FSpacing))
            {
                FSpacing = Value;
                if (((ActionBar != null) && ActionBar.AlignDisabled))
                {
                    CalcBounds();
                }
            }
        }

        [MessageMethod(45360)]
        public virtual void CMHintShow(ref TCMHintInfo Message)
        {
            // Hint handling goes through the action link only when the item has one; otherwise the
            // message is left as it arrived.
            if (((ActionClient != null) && (ActionClient.ActionLink != null)))
            {
                // HintInfo is copied to a local so its HintStr can be passed by ref to DoShowHint,
                // which may rewrite the text; the copy is stored back afterwards.
                THintInfo HintInfo_ = Message.HintInfo;
                if (!ActionClient.ActionLink.DoShowHint(ref HintInfo_.HintStr))
                {
                    // A nonzero result tells the hint machinery not to show this hint.
                    Message.Result = 1;
                }
                Message.HintInfo = HintInfo_;
            }
        }

        [MessageMethod(WM_CONTEXTMENU)]
        public virtual void WMContextMenu(ref TWMContextMenu Message)
        {
            TCustomActionPopupMenu PopupMenu;
            // Base handling runs first; the item's own popup is shown only when it has context
            // items.
            base.WMContextMenu(ref Message);
            if (((ActionClient != null) && (ActionClient.ContextItems.Count > 0)))
            {
                // The popup class comes from the action bar, and the popup gets the same owner as
                // this control.
                PopupMenu = (TCustomActionPopupMenu)(ActionBar.GetPopupMenuClass().CreateInstance(TComponentHelper.get_Owner(this)) as TCustomActionBar);
                try
                {
                    // The popup is marked as a context bar, parented to this control's parent and
                    // bound to this item before it is shown at the message's screen position.
                    PopupMenu.ContextBar = true;
                    PopupMenu.Parent = Parent;
                    PopupMenu.ActionClient = ActionClient;
                    PopupMenu.Popup(Message.XPos, Message.YPos);
                }
                finally
                {
                    // Freed in the finally block once Popup returns, so a failure while showing
                    // still releases it.
                    PopupMenu.Free();
                }
            }
        }

        protected internal override void BeginAutoDrag()
        {
            // The control is selected first, so it repaints highlighted and its siblings deselect
            // before dragging starts.
            SetSelected(true);
            // Passing false defers the drag until the mouse has moved past the system drag
            // threshold.
            BeginDrag(false, Elrevia.Vcl.Units.Controls.Mouse.DragThreshold);
        }

        /// <summary>
        /// Places the glyph and moves the measured caption to its drawn position within the current
        /// Width and Height. CalcBounds always calls it after sizing.
        /// </summary>
        protected internal virtual void CalcLayout()
        {
            if ((ActionClient != null))
            {
                Int32 lW;
                Int32 lH;
                TPoint ImageSize;
                // The text is measured with the control's font, so Canvas.Font is assigned before
                // UpdateTextBounds resets FTextBounds to the origin and measures it.
                ImageSize = GetImageSize();
                Canvas.Font.Assign(Font);
                UpdateTextBounds();
                lW = Width;
                lH = Height;
                switch (GlyphLayout)
                {
                    // Example for blGlyphLeft with 4-pixel margins, a 16x16 image, spacing 4,
                    // height 22 and a caption 13 high: the glyph goes to (4, 11-8=3) and the text
                    // moves by (4+16+4, 11-6) = (24, 5), using integer division.
                    case TButtonLayout.blGlyphLeft:

                    case TButtonLayout.blGlyphRight:
                        if ((GlyphLayout == TButtonLayout.blGlyphLeft))
                        {
                            FGlyphPos = Elrevia.Vcl.Units.Types.Point(FMargins.Left, ((lH / 2) - (ImageSize.Y / 2)));
                            Elrevia.Vcl.Units.Types.OffsetRect(ref FTextBounds, ((FMargins.Left + ImageSize.X) + ActualSpacing(ImageSize)), ((lH / 2) - (CaptionHeight() / 2)));
                        }
                        else
                        {
                            // Right layout: the glyph sits against the right margin and the text
                            // starts at the left margin; both are centred vertically.
                            FGlyphPos = Elrevia.Vcl.Units.Types.Point(((lW - FMargins.Right) - ImageSize.X), ((lH / 2) - (ImageSize.Y / 2)));
                            Elrevia.Vcl.Units.Types.OffsetRect(ref FTextBounds, FMargins.Left, ((lH / 2) - (CaptionHeight() / 2)));
                        }
                        break;
                    case TButtonLayout.blGlyphTop:

                    case TButtonLayout.blGlyphBottom:
                        if ((GlyphLayout == TButtonLayout.blGlyphTop))
                        {
                            // With no caption the glyph is centred both ways; otherwise it sits at
                            // the top margin with the text below it.
                            if (ShowCaption)
                            {
                                FGlyphPos = Elrevia.Vcl.Units.Types.Point(((lW / 2) - (ImageSize.X / 2)), FMargins.Top);
                            }
                            else
                            {
                                FGlyphPos = Elrevia.Vcl.Units.Types.Point(((lW / 2) - (ImageSize.X / 2)), ((lH / 2) - (ImageSize.Y / 2)));
                            }
                            // The text goes under the glyph with the raw FSpacing rather than
                            // ActualSpacing. Returning here skips the bottom-layout code below.
                            Elrevia.Vcl.Units.Types.OffsetRect(ref FTextBounds, ((lW / 2) - (CaptionLength() / 2)), (FGlyphPos.Y + ImageSize.Y + FSpacing));
                            return;
                        }
                        // Bottom layout: the text starts at the top margin and the glyph goes
                        // beneath it, after the caption height and the effective spacing.
                        Elrevia.Vcl.Units.Types.OffsetRect(ref FTextBounds, ((lW / 2) - (CaptionLength() / 2)), FMargins.Top);
                        FGlyphPos = Elrevia.Vcl.Units.Types.Point(((lW / 2) - (ImageSize.X / 2)), ((FTextBounds.Top + CaptionHeight()) + ActualSpacing(ImageSize)));
                        break;
                }
            }
        }

        /// <summary>
        /// Completes a drop onto this control. The insertion index is the first item, in this
        /// item's collection, whose control is showing the drop marker, or 0 when none is. The
        /// index is then used to add new items or to move an existing one.
        /// </summary>
        protected internal virtual void DoDragDrop(Object DragObject, Int32 X, Int32 Y)
        {
            Int32 I;
            TActionClientItem NewClientItem;
            Int32 Pos = 0;
            if ((ActionClient != null))
            {
                // DragOver has already marked at most one control as the drop point, so the first
                // match is the target slot.
                for (I = 0; I < ActionClient.ActionClients.Count; I++)
                {
                    if (((ActionClient.ActionClients[I].Control != null) && ActionClient.ActionClients[I].Control.FDropPoint))
                    {
                        Pos = I;
                        break;
                    }
                }
            }
            if (DragObject is TActionDragObject)
            {
                // Alignment and collection notifications are suspended while items are added, and
                // resumed in finally even if an insert fails.
                ActionBar.DisableAlign();
                ActionBar.Items.BeginUpdate();
                try
                {
                    TActionDragObject ADragObject;
                    ADragObject = (TActionDragObject)DragObject;
                    for (I = 0; I < ADragObject.ActionCount; I++)
                    {
                        // Each dragged action gets a new item at Pos, stamped with the manager's
                        // current session count and bound to its action.
                        NewClientItem = ActionBar.Items.Insert(Pos) as TActionClientItem;
                        NewClientItem.LastSession = ActionBar.ActionManager.ActionBars.SessionCount;
                        NewClientItem.Action = ADragObject[I];
                        NewClientItem.Index = Pos;
                    }
                }
                finally
                {
                    ActionBar.Items.EndUpdate();
                    ActionBar.EnableAlign();
                }
            }
            else if (DragObject is TActionItemDragObject)
            {
                TActionItemDragObject AItemDragObject;
                AItemDragObject = (TActionItemDragObject)DragObject;
                // An item coming from another collection is moved into this one at Pos and
                // re-stamped with the current session.
                if (!object.Equals(AItemDragObject.ClientItem.Collection, ActionClient.ActionClients))
                {
                    AItemDragObject.ClientItem.Collection = ActionClient.ActionClients;
                    AItemDragObject.ClientItem.Index = Pos;
                    AItemDragObject.ClientItem.LastSession = ActionBar.ActionManager.ActionBars.SessionCount;
                }
                else
                {
                    // Within one collection, an item taken from before this control's item leaves
                    // a gap that shifts later indices down by one. Example: dragged index 1, this
                    // item at 3, drop point at 4 gives a final index of 3.
                    if ((AItemDragObject.ClientItem.Index < ActionClient.Index))
                    {
                        Pos--;
                    }
                    AItemDragObject.ClientItem.Index = Pos;
                    // At design time the moved item is also selected in the action bar designer,
                    // when one is registered.
                    if (((ActionBar.Designable && (Elrevia.Vcl.Units.ActnMan.ActionBarDesigner != null))))
                    {
                        Elrevia.Vcl.Units.ActnMan.ActionBarDesigner.SetSelection(AItemDragObject.ClientItem);
                    }
                }
            }
            // Parameter 0 goes to CMItemDropPoint on every sibling, which compares it with its own
            // hash code and clears a set drop marker when they differ.
            Elrevia.Vcl.Units.ActnMan.NotifyDesigner(ActionBar);
            TMessage Msg = new TMessage(46097, 0, 0);
            Object LMessage = Msg;
            Parent.Broadcast(ref LMessage);
            Msg = LMessage as TMessage;
        }

        /// <summary>
        /// Decides whether a drop here is allowed and, while the pointer moves, which control shows
        /// the insertion marker.
        /// </summary>
        protected internal override void DragOver(Object Source, Int32 X, Int32 Y, TDragState State, ref bool Accept)
        {
            TActionClientItem Item;
            base.DragOver(Source, X, Y, State, ref Accept);
            // Drops are accepted only on a bound control of a designable bar, and only for action,
            // action-item or category drag objects.
            Accept = ((FActionClient != null) && ((ActionBar.Designable && ((Source is TActionDragObject) || ((Source is TActionItemDragObject) || (Source is TCategoryDragObject))))));
            if ((Accept && (Source is TActionItemDragObject)))
            {
                TActionItemDragObject ADragObject;
                ADragObject = (TActionItemDragObject)Source;
                // An item drag is accepted when it carries no item, or when the item is neither
                // this control's own item nor one of its children. Dropping an item onto itself
                // leaves Accept false.
                Accept = (ADragObject.ClientItem == null);
                if (!Accept && !Object.Equals(ADragObject.ClientItem, ActionClient))
                {
                    Accept = !ActionClient.IsChildItem(ADragObject.ClientItem);
                }
            }
            if (Accept)
            {
                // The marker is placed only on enter and move, so a leave event leaves the marker
                // as it is.
                if (((State == TDragState.dsDragEnter) || (State == TDragState.dsDragMove)))
                {
                    Item = null;
                    switch (ActionBar.Orientation)
                    {
                        // Past the midpoint along the bar's flow, the marker moves to the next or
                        // previous visible item. Example: Width 40 and X 25 on a left-to-right bar
                        // marks the next item.
                        case TBarOrientation.boLeftToRight:
                            if (X > (Width / 2))
                            {
                                Item = ActionBar.FindNextVisibleItem(ActionClient);
                            }
                            break;
                        case TBarOrientation.boRightToLeft:
                            if (X < (Width / 2))
                            {
                                Item = ActionBar.FindPreviousVisibleItem(ActionClient);
                            }
                            break;
                        case TBarOrientation.boTopToBottom:
                            if (Y > (Height / 2))
                            {
                                Item = ActionBar.FindNextVisibleItem(ActionClient);
                            }
                            break;
                        case TBarOrientation.boBottomToTop:
                            if (Y < (Height / 2))
                            {
                                Item = ActionBar.FindPreviousVisibleItem(ActionClient);
                            }
                            break;
                    }
                    // When no neighbour was chosen or none exists, this control's own item takes
                    // the marker.
                    if ((Item == null))
                    {
                        Item = ActionClient;
                    }
                    // Setting DropPoint broadcasts this control's hash code, so every other
                    // sibling clears its marker.
                    Item.Control.DropPoint = true;
                }
            }
        }

        /// <summary>
        /// The action comes from the bound item; with no item the control reports no action.
        /// </summary>
        protected internal override TBasicAction GetAction()
        {
            TBasicAction result;
            if ((FActionClient != null))
            {
                result = FActionClient.Action;
            }
            else
            {
                result = null;
            }
            return result;
        }

        /// <summary>
        /// Caption visibility follows the collection's CaptionOptions: coNone hides it, coSelective
        /// defers to the item, coAll shows it. An unbound control reports true.
        /// </summary>
        protected internal virtual bool GetShowCaption()
        {
            bool result = true;
            if ((FActionClient != null))
            {
                switch (FActionClient.ActionClients.CaptionOptions)
                {
                    case TCaptionOptions.coNone:
                        result = false;
                        break;
                    case TCaptionOptions.coSelective:
                        result = FActionClient.ShowCaption;
                        break;
                    case TCaptionOptions.coAll:
                        result = true;
                        break;
                }
            }
            return result;
        }

        protected internal virtual bool GetShowShortCut()
        {
            bool result = false;
            if ((FActionClient != null))
            {
                // The shortcut counts only when the item asks to show it and its 16-bit value is
                // nonzero.
                result = (FActionClient.ShowShortCut && ((UInt16)FActionClient.ShortCut != 0));
            }
            return result;
        }

        [MessageMethod(45084)]
        public virtual void CMDesignHitTest(ref TWMMouse Message)
        {
            // A result of 1 makes the designer pass mouse messages through to this control at
            // design time.
            Message.Result = 1;
        }

        [MessageMethod(45070)]
        public virtual void CMFontChanged(ref TMessage Message)
        {
            // A new font changes the measured caption, so bounds are recomputed when an item is
            // bound.
            base.CMFontChanged(ref Message);
            if ((ActionClient != null))
            {
                CalcBounds();
            }
        }

        [MessageMethod(46082)]
        public virtual void CMItemSelected(ref TCMItemMsg Message)
        {
            // This is the broadcast from UpdateSelection: the sender becomes selected, and every
            // other sibling deselects because the sender is not itself.
            Selected = object.Equals(Message.Sender, this);
            if (((Selected && (ActionBar.Designable && (Elrevia.Vcl.Units.ActnMan.ActionBarDesigner != null)))))
            {
                // The selected item is mirrored into the action bar designer when the bar is
                // designable and a designer exists.
                Elrevia.Vcl.Units.ActnMan.ActionBarDesigner.SetSelection(FActionClient);
            }
        }

        [MessageMethod(46097)]
        public virtual void CMItemDropPoint(ref TMessage Message)
        {
            // The broadcast parameter is the hash code of the control that just took the marker;
            // any other control showing a marker drops it. Parameter 0 clears all controls whose
            // hash code is not 0.
            if (((Message.LParam != this.GetHashCode()) && DropPoint))
            {
                DropPoint = false;
            }
        }

        protected internal override void DoStartDrag(ref TDragObject DragObject)
        {
            // The drag object carries this control's item and that item's action manager, and is
            // created before base processing sees it.
            DragObject = new TActionItemDragObject();
            ((TActionItemDragObject)DragObject).FClientItem = ActionClient;
            ((TActionItemDragObject)DragObject).ActionManager = ActionClient.ActionClients.ActionManager;
            base.DoStartDrag(ref DragObject);
        }

        protected internal virtual void DrawDesignFocus(ref TRect PaintRect)
        {
            // Paint sets up a clear brush and a 2-pixel pen in the design-focus colour before
            // calling this, so only an outline is drawn.
            Canvas.Rectangle(PaintRect);
        }

        protected internal void DrawDragDropPoint()
        {
            // PatBlt paints with the brush, so a solid brush is selected first. PATINVERT XORs
            // with the screen, so the marker can be inverted back.
            Canvas.Brush.Style = TBrushStyle.bsSolid;
            Canvas.Pen.Color = ActionBar.ColorMap.DesignFocus;
            switch (ActionBar.Orientation)
            {
                case TBarOrientation.boLeftToRight:

                case TBarOrientation.boRightToLeft:
                    // Along a horizontal bar the marker is an I-beam at the left edge: a 6x2 bar
                    // at the top, a 2-pixel stem at x=2 and a bar at the bottom.
                    Elrevia.Vcl.Units.Windows.PatBlt(Canvas.Handle, 0, 0, 6, 2, PATINVERT);
                    Elrevia.Vcl.Units.Windows.PatBlt(Canvas.Handle, 2, 2, 2, (ClientHeight - 4), PATINVERT);
                    Elrevia.Vcl.Units.Windows.PatBlt(Canvas.Handle, 0, (ClientHeight - 2), 6, ClientHeight, PATINVERT);
                    break;
                case TBarOrientation.boTopToBottom:

                case TBarOrientation.boBottomToTop:
                    // Along a vertical bar the same shape is turned sideways: 2x6 ticks at the
                    // left and right ends joined by a 2-pixel line at y=2.
                    Elrevia.Vcl.Units.Windows.PatBlt(Canvas.Handle, 0, 0, 2, 6, PATINVERT);
                    Elrevia.Vcl.Units.Windows.PatBlt(Canvas.Handle, 2, 2, (ClientWidth - 6), 2, PATINVERT);
                    Elrevia.Vcl.Units.Windows.PatBlt(Canvas.Handle, (ClientWidth - 4), 0, 2, 6, PATINVERT);
                    break;
            }
        }

        protected internal virtual void DrawGlyph([In] TPoint Location)
        {
            if (HasGlyph())
            {
                TCustomImageList AImageList;
                // Small glyphs come from the action's action list when there is an action,
                // otherwise from the action manager's images.
                if ((Action != null))
                {
                    AImageList = ActionClient.Action.ActionList.Images;
                }
                else
                {
                    AImageList = ActionClient.OwningCollection.ActionManager.Images;
                }
                if ((AImageList != null))
                {
                    bool Enable;
                    // At run time the image is drawn disabled when the control is disabled or the
                    // item has no image (index -1); at design time it is always drawn enabled.
                    if (((!Enabled || (ActionClient.ImageIndex == -1)) && ((TComponentHelper.get_ComponentState(this) & TComponentState.csDesigning) == 0)))
                    {
                        Enable = false;
                    }
                    else
                    {
                        Enable = true;
                    }
                    AImageList.Draw(Canvas, Location.X, Location.Y, ActionClient.ImageIndex, TDrawingStyle.dsTransparent, TImageType.itImage, Enable);
                }
            }
        }

        /// <summary>
        /// Draws the action's image scaled up to 32x32. It is rendered at native size into Bmp,
        /// stretched into BmpGlyph with white as the transparent colour, and then composed
        /// according to state.
        /// </summary>
        protected internal virtual void DrawLargeGlyph(TPoint Location)
        {
            if ((HasGlyph() && (Action is TCustomAction)))
            {
                TBitmap Bmp;
                TBitmap BmpGlyph;
                TCustomImageList AImageList = ActionClient.OwningCollection.ActionManager.Images;
                TPoint GlyphSize = Elrevia.Vcl.Units.Types.Point(32, 32);
                Bmp = new TBitmap();
                try
                {
                    BmpGlyph = new TBitmap();
                    try
                    {
                        // Bmp starts at the image list's size with white as its brush colour;
                        // white later becomes the transparent colour of the stretched glyph.
                        Bmp.Width = AImageList.Width;
                        Bmp.Height = AImageList.Height;
                        Bmp.Canvas.Brush.Color = TColor.clWhite;
                        if (Enabled)
                        {
                            Bmp.Canvas.CopyRect(Elrevia.Vcl.Units.Types.Rect(0, 0, Bmp.Width, Bmp.Height), Canvas, Bmp.Canvas.ClipRect);
                        }
                        else
                        {
                            Bmp.Canvas.FillRect(BmpGlyph.Canvas.ClipRect);
                        }
                        // The native-size image is drawn transparently at (0,0) with no background
                        // or foreground blending (CLR_NONE).
                        Elrevia.Vcl.Units.CommCtrl.ImageList_DrawEx(AImageList.Handle, ((TCustomAction)Action).ImageIndex, Bmp.Canvas.Handle, 0, 0, 0, 0, CLR_NONE, CLR_NONE, ILD_TRANSPARENT);
                        BmpGlyph.Width = GlyphSize.X;
                        BmpGlyph.Height = GlyphSize.Y;
                        BmpGlyph.Canvas.StretchDraw(Elrevia.Vcl.Units.Types.Rect(0, 0, GlyphSize.X, GlyphSize.Y), Bmp);
                        BmpGlyph.TransparentColor = TColor.clWhite;
                        BmpGlyph.Transparent = true;
                        // Bmp is reused as a 32x32 opaque version: filled with this control's
                        // brush colour, with the transparent glyph drawn on top.
                        Bmp.Width = GlyphSize.X;
                        Bmp.Height = GlyphSize.Y;
                        Bmp.Canvas.Brush.Color = Canvas.Brush.Color;
                        Bmp.Canvas.FillRect(Bmp.Canvas.ClipRect);
                        Bmp.Canvas.Draw(0, 0, BmpGlyph);
                        if ((Enabled || ((TComponentHelper.get_ComponentState(this) & TComponentState.csDesigning) != 0)))
                        {
                            // Over a parent item that has a background picture the transparent
                            // glyph is drawn so the picture shows through; otherwise the opaque
                            // version is drawn.
                            if (ActionClient.ParentItem.HasBackground())
                            {
                                Canvas.StretchDraw(Elrevia.Vcl.Units.Types.Rect(Location.X, Location.Y, (Location.X + GlyphSize.X), (Location.Y + GlyphSize.Y)), BmpGlyph);
                                return;
                            }
                            Canvas.StretchDraw(Elrevia.Vcl.Units.Types.Rect(Location.X, Location.Y, (Location.X + GlyphSize.X), (Location.Y + GlyphSize.Y)), Bmp);
                            return;
                        }
                        // Disabled at run time: DrawState renders the stretched bitmap in the
                        // system's disabled style instead.
                        Elrevia.Vcl.Units.Windows.DrawState(Canvas.Handle, Canvas.Brush.Handle, null, (Int32)BmpGlyph.Handle, 0, Location.X, Location.Y, 0, 0, DST_BITMAP | DSS_DISABLED);
                    }
                    finally
                    {
                        BmpGlyph.Free();
                    }
                }
                finally
                {
                    Bmp.Free();
                }
            }
        }

        /// <summary>
        /// Paints the control's background: either the themed parent background or a fill of
        /// PaintRect with the current brush.
        /// </summary>
        protected internal virtual void DrawBackground(ref TRect PaintRect)
        {
            if ((!FSelected && (((ActionBar != null) && (ActionClient != null)))))
            {
                TRect R;
                // Theme-drawn background applies when the bar has no background picture, or only a
                // banner-style one (blLeftBanner through blRightBanner), so any other picture is
                // not painted over.
                if ((!ActionBar.ActionClient.HasBackground() || (ActionBar.ActionClient.HasBackground() && ((ActionBar.ActionClient.BackgroundLayout >= TBackgroundLayout.blLeftBanner) && (ActionBar.ActionClient.BackgroundLayout <= TBackgroundLayout.blRightBanner)))))
                {
                    // Only when themes are on, the brush still equals the bar's colour map colour
                    // and csParentBackground is set; the parent's themed background is then
                    // painted into this canvas.
                    if ((Elrevia.Vcl.Units.Themes.ThemeServices().ThemesEnabled && ((Canvas.Brush.Color == ActionBar.ColorMap.Color) && ((ControlStyle & TControlStyle.csParentBackground) != 0))))
                    {
                        R = BoundsRect;
                        Elrevia.Vcl.Units.Themes.ThemeServices().DrawParentBackground(ActionBar.Handle, Canvas.Handle, IntPtr.Zero, false, R);
                        // The theme call can leave a different font selected in the device
                        // context, so the font handle is reset and the control font reassigned
                        // before returning without a fill.
                        Canvas.Font.Handle = 0;
                        Canvas.Font.Assign(Font);
                        return;
                    }
                }
            }
            // A brush with a bitmap keeps its style. Otherwise index 0 of BrushStyle is used when
            // the control is opaque or selected, and index 1 when it is transparent and
            // unselected.
            if ((Canvas.Brush.Bitmap == null))
            {
                Canvas.Brush.Style = Elrevia.Vcl.Units.ActnMan.BrushStyle[((!FTransparent || FSelected)) ? 0 : 1];
            }
            Canvas.FillRect(PaintRect);
        }

        protected internal virtual void DrawText(ref TRect ARect, ref UInt32 Flags, String Text)
        {
            // A null caption is passed with length 0 so DrawText is never given a length read from
            // null.
            Elrevia.Vcl.Units.Windows.DrawText(Canvas.Handle, Text, ((Text == null)) ? 0 : Text.Length, ref ARect, Flags);
        }

        /// <summary>
        /// Draws the text twice: first in ShadowColor one pixel down and right, then in TextColor
        /// at the original place, giving a raised disabled look. The canvas font colour ends as
        /// TextColor.
        /// </summary>
        protected internal virtual void DrawShadowedText(TRect Rect, UInt32 Flags, String Text, TColor TextColor, TColor ShadowColor)
        {
            Elrevia.Vcl.Units.Types.OffsetRect(ref Rect, 1, 1);
            Canvas.Font.Color = ShadowColor;
            Elrevia.Vcl.Units.Windows.DrawText(Canvas.Handle, Text, ((Text == null)) ? 0 : Text.Length, ref Rect, Flags);
            Elrevia.Vcl.Units.Types.OffsetRect(ref Rect, -1, -1);
            Canvas.Font.Color = TextColor;
            Elrevia.Vcl.Units.Windows.DrawText(Canvas.Handle, Text, ((Text == null)) ? 0 : Text.Length, ref Rect, Flags);
        }

        /// <summary>
        /// Draws a two-tone etched line: a dark line, then a light line one pixel to its right
        /// (vertical) or below (horizontal).
        /// </summary>
        protected internal virtual void DrawSeparator([In] Int32 Offset)
        {
            if ((ActionBar != null))
            {
                TCanvas C;
                TPoint P1;
                TPoint P2;
                switch (ActionBar.Orientation)
                {
                    case TBarOrientation.boLeftToRight:

                    case TBarOrientation.boRightToLeft:
                        // On a horizontal bar the separator is vertical and centred. Example:
                        // ClientHeight 22 and Offset 2 runs from y=1 to y=21.
                        P1 = Elrevia.Vcl.Units.Types.Point((ClientWidth / 2), (Offset - 1));
                        P2 = Elrevia.Vcl.Units.Types.Point((ClientWidth / 2), ((ClientHeight - Offset) + 1));
                        break;
                    default:
                        // On a vertical bar it is horizontal at mid-height, inset Offset pixels
                        // from both ends.
                        P1 = Elrevia.Vcl.Units.Types.Point(Offset, (ClientHeight / 2));
                        P2 = Elrevia.Vcl.Units.Types.Point((Width - Offset), (ClientHeight / 2));
                        break;
                }
                C = Canvas;
                C.Pen.Width = 1;
                // A separator selected in the designer is filled first so the selection colour
                // shows behind the line.
                if ((FSelected && ((TComponentHelper.get_ComponentState(this) & TComponentState.csDesigning) != 0)))
                {
                    C.FillRect(ClientRect);
                }
                // Unused items take their dark shade from the colour map's highlight colour;
                // others use clBtnShadow on the standard face colour, or a darker shade of their
                // own colour.
                if ((((ActionClient != null) && ActionClient.Unused())))
                {
                    C.Pen.Color = Elrevia.Vcl.Units.GraphUtil.GetShadowColor(ActionBar.ColorMap.HighlightColor, -50);
                }
                else
                {
                    if ((Color == TColor.clBtnFace))
                    {
                        C.Pen.Color = TColor.clBtnShadow;
                    }
                    else
                    {
                        C.Pen.Color = Elrevia.Vcl.Units.GraphUtil.GetShadowColor(Color, -50);
                    }
                }
                C.MoveTo(P1.X, P1.Y);
                C.LineTo(P2.X, P2.Y);
                // The light line uses clBtnHighlight on the standard face colour; otherwise unused
                // items get a lighter shade of the highlight colour and used items the highlight
                // colour itself.
                if ((((ActionClient != null) && ActionClient.Unused())))
                {
                    if ((Color == TColor.clBtnFace))
                    {
                        C.Pen.Color = TColor.clBtnHighlight;
                    }
                    else
                    {
                        C.Pen.Color = Elrevia.Vcl.Units.GraphUtil.GetHighLightColor(ActionBar.ColorMap.HighlightColor, 19);
                    }
                }
                else
                {
                    if ((Color == TColor.clBtnFace))
                    {
                        C.Pen.Color = TColor.clBtnHighlight;
                    }
                    else
                    {
                        C.Pen.Color = ActionBar.ColorMap.HighlightColor;
                    }
                }
                // Equal X coordinates mean a vertical line, so the highlight is moved one pixel
                // right; otherwise it is moved one pixel down.
                if ((P1.X == P2.X))
                {
                    C.MoveTo((P1.X + 1), P1.Y);
                    C.LineTo((P1.X + 1), P2.Y);
                }
                else
                {
                    C.MoveTo(P1.X, (P1.Y + 1));
                    C.LineTo(P2.X, (P2.Y + 1));
                }
            }
        }

        /// <summary>
        /// Returns the glyph area used for layout: (0,0) when no glyph will be shown, the image
        /// list's width and height for small icons, and a fixed 32x32 for large icons, matching
        /// DrawLargeGlyph.
        /// </summary>
        protected internal virtual TPoint GetImageSize()
        {
            TCustomImageList AImageList;
            TCustomImageList AImageList1;
            TPoint result;
            result = Elrevia.Vcl.Units.Types.Point(0, 0);
            if ((HasGlyph() && ActionClient.ShowGlyph))
            {
                if (ActionClient.ActionClients.SmallIcons)
                {
                    // For small icons the image list comes from the action when there is one, else
                    // from the owning manager. A missing list leaves (0,0), so layout reserves no
                    // image space.
                    if ((ActionClient.Action != null))
                    {
                        if (((ActionClient.Action.ActionList != null) && (ActionClient.Action.ActionList.Images != null)))
                        {
                            AImageList = ActionClient.Action.ActionList.Images;
                            result = Elrevia.Vcl.Units.Types.Point(AImageList.Width, AImageList.Height);
                        }
                    }
                    else
                    {
                        if ((ActionClient.OwningCollection.ActionManager.Images != null))
                        {
                            AImageList1 = ActionClient.OwningCollection.ActionManager.Images;
                            result = Elrevia.Vcl.Units.Types.Point(AImageList1.Width, AImageList1.Height);
                        }
                    }
                }
                else
                {
                    result = Elrevia.Vcl.Units.Types.Point(32, 32);
                }
            }
            return result;
        }

        protected internal bool HasGlyph()
        {
            bool result = false;
            if ((FActionClient != null))
            {
                // A glyph counts only when the item has an image and is set to show it; an unbound
                // control has none.
                result = (FActionClient.HasGlyph() && FActionClient.ShowGlyph);
            }
            return result;
        }

        protected internal virtual bool IsChecked()
        {
            bool result = false;
            // Only TCustomAction carries a Checked state; other actions and unbound controls
            // report unchecked.
            if (((ActionClient != null) && (ActionClient.Action is TCustomAction)))
            {
                result = ((TCustomAction)ActionClient.Action).Checked;
            }
            return result;
        }

        protected internal virtual bool IsGrouped()
        {
            // A positive GroupIndex marks the action as part of a group; non-custom actions are
            // never grouped.
            bool result = ((Action is TCustomAction) && (((TCustomAction)Action).GroupIndex > 0));
            return result;
        }

        protected internal virtual bool GetSeparator()
        {
            bool result = false;
            if ((ActionClient != null))
            {
                result = ActionClient.Separator;
            }
            return result;
        }

        /// <summary>
        /// Drawing order matters: brush setup, background, then separator or glyph and caption,
        /// then the design focus outline, and finally the XOR drop marker on top.
        /// </summary>
        protected internal override void Paint()
        {
            TRect LClientRect;
            LClientRect = ClientRect;
            // In the designer the brush style depends only on transparency; at run time a selected
            // control is treated as opaque even when transparent.
            if ((TComponentHelper.get_ComponentState(this) & TComponentState.csDesigning) != 0)
            {
                Canvas.Brush.Style = Elrevia.Vcl.Units.ActnMan.BrushStyle[((FTransparent ? 1 : 0))];
            }
            else
            {
                Canvas.Brush.Style = Elrevia.Vcl.Units.ActnMan.BrushStyle[((!FTransparent || FSelected)) ? 0 : 1];
            }
            // The item's own colour wins unless it is clDefault, in which case the bar's colour
            // map supplies the fill.
            if (((ActionClient != null) && (ActionClient.Color != TColor.clDefault)))
            {
                Canvas.Brush.Color = ActionClient.Color;
            }
            else
            {
                Canvas.Brush.Color = ActionBar.ColorMap.Color;
            }
            DrawBackground(ref LClientRect);
            if (Separator)
            {
                DrawSeparator(2);
            }
            else
            {
                // Glyphs are drawn only when the bar has items; the bar's SmallIcons setting picks
                // native-size or 32x32 drawing.
                if (ActionBar.HasItems())
                {
                    if (ActionBar.Items.SmallIcons)
                    {
                        DrawGlyph(FGlyphPos);
                    }
                    else
                    {
                        DrawLargeGlyph(FGlyphPos);
                    }
                }
                // Text is drawn when captions are shown, and always when there is no glyph, so an
                // item is never left blank.
                if ((ShowCaption || !HasGlyph()))
                {
                    TRect LTextRect;
                    UInt32 LFlags;
                    // Right-to-left flags come from the control's bidi mode; DT_NOCLIP lets the
                    // text extend past FTextBounds.
                    LFlags = (UInt32)(DrawTextBiDiModeFlags(0) | DT_NOCLIP);
                    LTextRect = FTextBounds;
                    Canvas.Brush.Style = TBrushStyle.bsClear;
                    Canvas.Font.Color = ActionBar.ColorMap.FontColor;
                    if (Elrevia.Vcl.Units.Themes.ThemeServices().ThemesEnabled)
                    {
                        Canvas.Font.Assign(Font);
                    }
                    // At run time a selected item uses the selected font colour, and a disabled
                    // one the disabled colour; when both apply, the disabled colour wins because
                    // it is set last.
                    if (!ActionBar.DesignMode)
                    {
                        if (((Enabled || (!Enabled && Selected))))
                        {
                            if (Selected)
                            {
                                Canvas.Font.Color = ActionBar.ColorMap.SelectedFontColor;
                            }
                            if (!Enabled)
                            {
                                Canvas.Font.Color = ActionBar.ColorMap.DisabledFontColor;
                            }
                        }
                    }
                    // Design mode, enabled items and selected disabled items get plain text; a
                    // disabled, unselected item at run time gets shadowed disabled text.
                    if ((ActionBar.DesignMode || (Enabled || (!Enabled && Selected))))
                    {
                        DrawText(ref LTextRect, ref LFlags, Caption);
                    }
                    else
                    {
                        DrawShadowedText(LTextRect, LFlags, Caption, ActionBar.ColorMap.DisabledFontColor, ActionBar.ColorMap.DisabledFontShadow);
                    }
                }
            }
            if ((FSelected && ((ActionBar != null) && ActionBar.DesignMode)))
            {
                // The design focus rectangle is offset by one pixel and its right and bottom edges
                // pulled in by one so the 2-pixel pen stays inside the control.
                LClientRect = ClientRect;
                Elrevia.Vcl.Units.Types.OffsetRect(ref LClientRect, 1, 1);
                LClientRect.Right = LClientRect.Right - 1;
                LClientRect.Bottom = LClientRect.Bottom - 1;
                Canvas.Brush.Style = TBrushStyle.bsClear;
                Canvas.Pen.Color = ActionBar.ColorMap.DesignFocus;
                Canvas.Pen.Width = 2;
                // The focus outline is skipped while a drag is in progress.
                if (!Elrevia.Vcl.Units.Controls.Mouse.IsDragging)
                {
                    DrawDesignFocus(ref LClientRect);
                }
            }
            // Drawn last because PATINVERT XORs with whatever is already painted.
            if (DropPoint)
            {
                DrawDragDropPoint();
            }
        }

        protected internal virtual void PositionChanged()
        {
            RequestAlign();
        }

        protected internal override void RequestAlign()
        {
            base.RequestAlign();
        }

        /// <summary>
        /// Resets the item's usage data only at run time, only outside bar design mode, and only
        /// for an enabled item with no sub-items.
        /// </summary>
        protected internal void ResetUsageData()
        {
            if ((TComponentHelper.get_ComponentState(this) & TComponentState.csDesigning) == 0)
            {
                if (((ActionBar == null) || !ActionBar.DesignMode))
                {
                    if ((((ActionClient != null) && !ActionClient.HasItems) && (Enabled && (FActionClient != null))))
                    {
                        FActionClient.ResetUsageData();
                    }
                }
            }
        }

        /// <summary>
        /// Binds a new item: the old item's ActionBar link is cleared, then colour, transparency,
        /// visibility and caption are copied from the new one. Assigning the same item again does
        /// nothing.
        /// </summary>
        protected internal virtual void SetActionClient(TActionClientItem Value)
        {
            if (!object.Equals(FActionClient, Value))
            {
                if ((FActionClient != null))
                {
                    FActionClient.ActionBar = null;
                }
                FActionClient = Value;
                // Action now reads from the new item, so csActionClient is set when it carries an
                // action.
                if ((Action != null))
                {
                    ControlStyle |= TControlStyle.csActionClient;
                }
                if ((Value != null))
                {
                    switch (FActionClient.Color)
                    {
                        // clNone makes the control transparent and take its parent's colour;
                        // clDefault only takes the parent colour; any other value becomes the
                        // control's own colour.
                        case TColor.clNone:
                            Transparent = true;
                            ParentColor = true;
                            break;
                        case TColor.clDefault:
                            ParentColor = true;
                            break;
                        default:
                            if ((FActionClient.Color == TColor.clDefault))
                            {
                                ParentColor = true;
                            }
                            else
                            {
                                Color = FActionClient.Color;
                            }
                            break;
                    }
                    // Visibility and caption are copied once here; assigning the caption goes
                    // through the control's text handling.
                    Visible = Value.Visible;
                    Caption = FActionClient.Caption;
                }
            }
        }

        /// <summary>
        /// Changing the layout moves the glyph and text and can change the size, so bounds, parent
        /// alignment and a repaint all follow.
        /// </summary>
        protected internal virtual void SetGlyphLayout([In] TButtonLayout Value)
        {
            if ((FGlyphLayout != Value))
            {
                FGlyphLayout = Value;
                CalcBounds();
                RequestAlign();
                Invalidate();
            }
        }

        /// <summary>
        /// The selection broadcast happens before Invalidate, so siblings are told to deselect
        /// before this control repaints. The application hint follows the selected action's long
        /// hint, and is cancelled when the control has no custom action.
        /// </summary>
        protected internal virtual void SetSelected(bool Value)
        {
            if ((Value != FSelected))
            {
                FSelected = Value;
                if (Value)
                {
                    UpdateSelection();
                }
                Invalidate();
                if (Value)
                {
                    if (((ActionClient != null) && (ActionClient.Action is TCustomAction)))
                    {
                        Elrevia.Vcl.Units.Forms.Application.Hint = Elrevia.Vcl.Units.Controls.GetLongHint(((TCustomAction)ActionClient.Action).Hint);
                    }
                    else
                    {
                        Elrevia.Vcl.Units.Forms.Application.CancelHint();
                    }
                }
            }
        }

        protected internal void SetDropPoint(bool Value)
        {
            if ((Value != FDropPoint))
            {
                FDropPoint = Value;
                if ((Value && (Parent != null)))
                {
                    TMessage Msg = new TMessage(46097, 0, this.GetHashCode());
                    Object LMessage = Msg;
                    Parent.Broadcast(ref LMessage);
                    Msg = LMessage as TMessage;
                }
                Invalidate();
            }
        }

        /// <summary>
        /// Broadcasts the selection message (handled by CMItemSelected) to every control on the
        /// parent, passing this control through a GCHandle as the parameter.
        /// </summary>
        protected internal void UpdateSelection()
        {
            if ((Parent != null))
            {
                TMessage Msg;
                GCHandle LHandle;
                // The GCHandle lets the receiver turn the integer parameter back into this
                // control; it is freed in finally once Broadcast returns.
                LHandle = GCHandle.Alloc(this);
                try
                {
                    Msg = new TMessage(46082, 0, (Int32)(IntPtr)LHandle);
                    Msg.Result = 0;
                    Object LMessage = Msg;
                    Parent.Broadcast(ref LMessage);
                    Msg = LMessage as TMessage;
                }
                finally
                {
                    LHandle.Free();
                }
            }
        }

        /// <summary>
        /// Measures the caption with DT_CALCRECT, which only computes the rectangle: starting from
        /// EmptyRect it yields the text's width and height at the origin. Length -1 measures up to
        /// the string's terminator.
        /// </summary>
        protected internal void UpdateTextBounds()
        {
            FTextBounds = Elrevia.Vcl.Units.Types.EmptyRect;
            if ((ActionClient != null))
            {
                // The item's caption is measured when an item is bound, otherwise the control's
                // own Caption.
                Elrevia.Vcl.Units.Windows.DrawText(Canvas.Handle, ActionClient.Caption, -1, ref FTextBounds, DT_CALCRECT);
            }
            else
            {
                Elrevia.Vcl.Units.Windows.DrawText(Canvas.Handle, Caption, -1, ref FTextBounds, DT_CALCRECT);
            }
        }

        /// <summary>
        /// The redeclarations below forward straight to the inherited members and only change how
        /// they are exposed on this class.
        /// </summary>
        protected internal new TColor Color
        {
            get
            {
                TColor result = base.Color;
                return result;
            }
            set
            {
                base.Color = value;
            }
        }

        protected internal new bool stored_Color()
        {
            bool result = base.stored_Color();
            return result;
        }

        protected internal new TDragMode DragMode
        {
            get
            {
                TDragMode result = base.DragMode;
                return result;
            }
            set
            {
                base.DragMode = value;
            }
        }

        /// <summary>
        /// Gives direct access to the glyph position; setting it does not recompute layout or
        /// repaint.
        /// </summary>
        protected internal TPoint GlyphPos
        {
            get
            {
                TPoint result = FGlyphPos;
                return result;
            }
            set
            {
                FGlyphPos = value;
            }
        }

        protected internal new bool ParentColor
        {
            get
            {
                bool result = base.ParentColor;
                return result;
            }
            set
            {
                base.ParentColor = value;
            }
        }

        [MessageMethod(WM_SETTEXT)]
        public virtual void WMSetText(ref TWMSetText Message)
        {
            // DefaultHandler stores the new text first; the message is boxed to pass as ref object
            // and unboxed afterwards.
            Object LMessage = Message;
            DefaultHandler(ref LMessage);
            Message = LMessage as TWMSetText;
            // The bar is resized through the FActionBar field, so nothing happens while that field
            // is null.
            if ((FActionBar != null))
            {
                FActionBar.Resize();
            }
        }

		public TCustomActionControl(Component AOwner) : base(AOwner)
		{
            // csDesignInteractive is added, and the control starts as a 22x22, left-glyph, opaque
            // control with 4-pixel margins and parent hints; FSpacing stays 0.
            ControlStyle |= TControlStyle.csDesignInteractive;
            Height = 22;
            Width = 22;
            FGlyphLayout = TButtonLayout.blGlyphLeft;
            ParentShowHint = true;
            FMargins = Elrevia.Vcl.Units.Types.Rect(4, 4, 4, 4);
            FTransparent = false;
		}

		static TCustomActionControl()
		{
			// Runs the ActnMan unit's static initialization first, so unit values used here such
			// as BrushStyle and ActionBarDesigner are set before any instance exists.
			RuntimeHelpers.RunClassConstructor(typeof(Elrevia.Vcl.Units.ActnMan).TypeHandle);
		}

        /// <summary>
        /// Class-reference object that creates TCustomActionControl instances and records
        /// TGraphicControl's factory as its parent.
        /// </summary>
        [ComVisible(false)]
        [CLSCompliant(false)]
        public class ActionControlFactory : TGraphicControl.GraphicControlClass
		{
			public ActionControlFactory()
			{
                FInstanceTypeHandle = typeof(TCustomActionControl).TypeHandle;
                FClassParent = TGraphicControl.GraphicControlClass.Instance;
            }

            /// <summary>
            /// Builds the shared factory instance, then forces TCustomActionControl's own static
            /// initialization.
            /// </summary>
            static ActionControlFactory()
			{
                Instance6 = new TCustomActionControl.ActionControlFactory();
                RuntimeHelpers.RunClassConstructor(typeof(TCustomActionControl).TypeHandle);
            }
			public static TCustomActionControl.ActionControlFactory Instance6;
			/// <summary>
			/// Creates a plain TCustomActionControl with the given owner.
			/// </summary>
			public override Object CreateInstance(Component AOwner)
			{
                    return new TCustomActionControl(AOwner);
            }
		}
		/// <summary>
		/// The item's back-reference is cleared only if it still points to this control, so an item
		/// already rebound to another control keeps that link. The Disposed_ flag makes repeated
		/// calls no-ops.
		/// </summary>
		public override void Dispose()
		{
			if ( ! Disposed_ )
			{
                    if (((FActionClient != null) && object.Equals(FActionClient.Control, this)))
                    {
                        FActionClient.FControl = null;
                    }
                    base.Dispose();
                    Disposed_ = true;
            }
		}
        /// <summary>
        /// Returning true claims the message for the control itself at design time; false leaves it
        /// to the designer.
        /// </summary>
        public override bool DesignWndProc(ref TMessage Message)
        {
            bool Result = false;
            Object LMessage;
            switch (Message.Msg)
            {
                case WM_CONTEXTMENU:

                case WM_RBUTTONDOWN:

                // Right-click and context-menu messages are claimed only when the item has a
                // context-items collection; otherwise the designer handles them.
                case WM_RBUTTONUP:
                    if (((ActionClient == null) || (ActionClient.FContextItems == null)))
                    {
                        break;
                    }
                    Result = true;
                    break;
                case WM_MOUSEMOVE:

                case WM_LBUTTONDOWN:

                case WM_LBUTTONUP:

                case 45075:

                case 45076:

                // Mouse movement, left-button messages and these three numbered messages are
                // dispatched to the control's own handlers, so selection and dragging work inside
                // the designer.
                case 45359:
                    LMessage = Message;
                    Dispatch(ref LMessage);
                    Message = ((TMessage)LMessage);
                    Result = true;
                    break;
                case WM_LBUTTONDBLCLK:
                    // A double-click opens the bound action in the action bar designer; the
                    // message is claimed even when there is no action.
                    if (((ActionClient != null) && (ActionClient.Action != null)))
                    {
                        Elrevia.Vcl.Units.ActnMan.ActionBarDesigner.EditAction(ActionClient.Action);
                    }
                    Result = true;
                    break;
            }
            return Result;
        }
        /// <summary>
        /// Sizes the control to fit its glyph, spacing, caption and margins for the current layout,
        /// then places the contents with CalcLayout. Nothing changes while no item is bound.
        /// </summary>
        public virtual void CalcBounds()
        {
            if ((ActionClient != null))
            {
                Int32 lW;
                Int32 lH;
                TPoint ImageSize;
                ImageSize = GetImageSize();
                Canvas.Font.Assign(Font);
                UpdateTextBounds();
                lW = Width;
                lH = Height;
                switch (GlyphLayout)
                {
                    case TButtonLayout.blGlyphLeft:

                    case TButtonLayout.blGlyphRight:
                        // Side-by-side layouts add widths and take the taller of image and
                        // caption. Example: margins 4, image 16x16, spacing 4, caption 30x13 gives
                        // 4+16+4+30+4 = 58 wide and max(16,13)+8 = 24 high.
                        lW = (((Margins.Left + ImageSize.X) + ActualSpacing(ImageSize)) + CaptionLength()) + Margins.Right;
                        lH = (Math.Max(ImageSize.Y, CaptionHeight()) + Margins.Top) + Margins.Bottom;
                        break;
                    case TButtonLayout.blGlyphTop:

                    case TButtonLayout.blGlyphBottom:
                        // Stacked layouts add the image and caption widths as well; with the same
                        // numbers that is 4+16+30+4 = 54 wide and 4+16+4+13+4 = 41 high.
                        lW = ((Margins.Left + ImageSize.X) + CaptionLength()) + Margins.Right;
                        lH = (((Margins.Top + ImageSize.Y) + ActualSpacing(ImageSize)) + CaptionHeight()) + Margins.Bottom;
                        break;
                }
                // Resize and re-align only when the size really changed. The layout is worked out
                // again either way, because UpdateTextBounds has moved the text back to the origin.
                if (((lW != Width) || (lH != Height)))
                {
                    SetBounds(Left, Top, lW, lH);
                    CalcLayout();
                    RequestAlign();
                }
                else
                {
                    CalcLayout();
                }
            }
        }

        /// <summary>
        /// Runs the bound action through its action link, but only at run time; in bar design mode
        /// the click only repaints.
        /// </summary>
        protected internal override void Click()
        {
            if (((ActionClient != null) && ActionClient.ActionLink != null))
            {
                if (!ActionBar.DesignMode)
                {
                    // Usage data is reset before the repaint and before the action runs, so the
                    // item counts as used even if the action fails.
                    ResetUsageData();
                }
                Repaint();
                if (!ActionBar.DesignMode)
                {
                    ActionClient.ActionLink.Execute(this);
                }
            }
        }

        public override void DragDrop(Object Source, Int32 X, Int32 Y)
        {
            // Base drop processing runs first, then DoDragDrop inserts or moves items.
            base.DragDrop(Source, X, Y);
            DoDragDrop(Source, X, Y);
        }

        public override void InitiateAction()
        {
            // Update checks go to the bound item rather than the inherited behaviour; an unbound
            // control does nothing.
            if ((FActionClient != null))
            {
                FActionClient.InitiateAction();
            }
        }

        /// <summary>
        /// Handles keyboard activation: usage data is reset, then the parent is notified by a
        /// posted message carrying this control through a GCHandle.
        /// </summary>
        public virtual void Keyed()
        {
            ResetUsageData();
            if ((Parent != null))
            {
                GCHandle LHandle;
                LHandle = GCHandle.Alloc(this, GCHandleType.Normal);
                // Posted, not sent, so it is handled after Keyed returns; the GCHandle is left
                // allocated so the control it carries can still be resolved then.
                Elrevia.Vcl.Units.Windows.PostMessage(Parent.Handle, 46084, 1, (Int32)(IntPtr)LHandle);
            }
        }

        [Browsable(false)]
        public TCustomActionBar ActionBar
        {
            get
            {
                TCustomActionBar result = GetActionBar();
                return result;
            }
        }

        [Browsable(false)]
        public TActionClientItem ActionClient
        {
            get
            {
                TActionClientItem result = FActionClient;
                return result;
            }
            set
            {
                SetActionClient(value);
            }
        }

        /// <summary>
        /// Redeclared so the caption carries the TCaption attribute; reads and writes go to the
        /// inherited Caption.
        /// </summary>
        public new string Caption
        {
            [return: TCaption]
            get
            {
                string result = base.Caption;
                return result;
            }
            [param: In, TCaption]
            set
            {
                base.Caption = value;
            }
        }

        public new bool stored_Caption()
        {
            bool result = base.stored_Caption();
            return result;
        }

        /// <summary>
        /// Writes go through SetDropPoint, so setting true clears the marker on every sibling.
        /// </summary>
        [Browsable(false)]
        public bool DropPoint
        {
            get
            {
                bool result = FDropPoint;
                return result;
            }
            set
            {
                SetDropPoint(value);
            }
        }

        [Browsable(false)]
        public TButtonLayout GlyphLayout
        {
            get
            {
                TButtonLayout result = FGlyphLayout;
                return result;
            }
            [param: In]
            set
            {
                SetGlyphLayout(value);
            }
        }

        [Browsable(false)]
        public TRect Margins
        {
            get
            {
                TRect result = FMargins;
                return result;
            }
            set
            {
                SetMargins(value);
            }
        }

        /// <summary>
        /// Writes go through SetSelected, which broadcasts the selection and updates the
        /// application hint.
        /// </summary>
        [Browsable(false)]
        public bool Selected
        {
            get
            {
                bool result = FSelected;
                return result;
            }
            set
            {
                SetSelected(value);
            }
        }

        [Browsable(false)]
        public bool Separator
        {
            get
            {
                bool result = GetSeparator();
                return result;
            }
        }

        [Browsable(false)]
        public bool ShowCaption
        {
            get
            {
                bool result = GetShowCaption();
                return result;
            }
        }

        [Browsable(false)]
        public bool ShowShortCut
        {
            get
            {
                bool result = GetShowShortCut();
                return result;
            }
        }

        [Browsable(false)]
        public bool SmallIcon
        {
            get
            {
                bool result = FSmallIcon;
                return result;
            }
            [param: In]
            set
            {
                SetSmallIcon(value);
            }
        }

        [Browsable(false)]
        public Int32 Spacing
        {
            get
            {
                Int32 result = FSpacing;
                return result;
            }
            [param: In]
            set
            {
                SetSpacing(value);
            }
        }

        /// <summary>
        /// Setting this writes the field directly with no recalculation; the next CalcLayout or
        /// CalcBounds overwrites it.
        /// </summary>
        [Browsable(false)]
        public TRect TextBounds
        {
            get
            {
                TRect result = FTextBounds;
                return result;
            }
            set
            {
                FTextBounds = value;
            }
        }

        [Browsable(false)]
        public bool Transparent
        {
            get
            {
                bool result = FTransparent;
                return result;
            }
            [param: In]
            set
            {
                SetTransparent(value);
            }
        }

        /// <summary>
        /// The OnClick accessors forward to the inherited ones; MethodImplOptions.Synchronized
        /// makes each call lock on this instance.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public new TNotifyEvent get_OnClick()
        {
            TNotifyEvent result = base.get_OnClick();
            return result;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public new void set_OnClick(TNotifyEvent Value)
        {
            base.set_OnClick(Value);
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public new bool stored_OnClick()
        {
            bool result = base.stored_OnClick();
            return result;
        }

        [Browsable(false)]
        public new event TNotifyEvent OnClick
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                base.OnClick += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                base.OnClick -= value;
            }
        }
	}
}
