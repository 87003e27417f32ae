/*
 * Implements one item of an action-driven menu. It sizes itself from the system menu height, the
 * image size, the caption and the shortcut text, and it paints the caption, the shortcut, a
 * submenu arrow and edge lines. It also reacts to mouse, keyboard and drag input. CalcBounds
 * stores the shortcut rectangle in FShortCutBounds, which DrawText and DrawShadowedText later read
 * to right-align the shortcut. CMTextchanged keeps FNoPrefix in step with the caption for those
 * same drawing methods. Selection runs through SetSelected, which also selects a parent menu item
 * and tells the owning menu bar, and the nested class serves as the type's class reference and
 * virtual constructor.
 */
namespace Elrevia.Vcl
{
    using System;
    using System.ComponentModel;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using Elrevia.Delphi;

    [TUnitName("Elrevia.Vcl.ActnMenus")]
    public class TCustomMenuItem : TCustomActionControl
    {
        /// <summary>
        /// Runtime type registry for TCustomMenuItem.
        /// </summary>
        [ComVisible(false)]
        [CLSCompliant(false)]
        public class TCustomMenuItemClass : TCustomActionControl.ActionControlFactory
        {
            /// <summary>
            /// Shared runtime type information
            /// </summary>
            public static TCustomMenuItemClass Instance15 = new TCustomMenuItemClass();

            /// <summary>
            /// Records the type handle of TCustomMenuItem and links to the parent class reference
            /// Instance6, so class-hierarchy queries through this reference reach the
            /// action-control factory.
            /// </summary>
            public TCustomMenuItemClass()
            {
                FInstanceTypeHandle = typeof(TCustomMenuItem).TypeHandle;
                FClassParent = TCustomActionControl.ActionControlFactory.Instance6;
            }

            /// <summary>
            /// Initializes static members for TCustomMenuItemClass.
            /// </summary>
            static TCustomMenuItemClass()
            {
                // Forces TCustomMenuItem's static constructor to run before this class reference
                // is used, and through it the ActnMenus unit initialization.
                RuntimeHelpers.RunClassConstructor(typeof(TCustomMenuItem).TypeHandle);
            }

            /// <summary>
            /// Performs object construction and returns an opaque object reference.
            /// </summary>
            public override object CreateInstance(Component AOwner)
            {
                // Virtual constructor: callers holding only the class reference get a new
                // TCustomMenuItem owned by AOwner, which becomes the item's Menu when it is a
                // TCustomActionMenuBar.
                object Result = default(object);
                // virtual constructor
                Result = new TCustomMenuItem(AOwner);
                return Result;
            }

        }

        /// <summary>
        /// Which edge lines are on. It is changed only through SetEdges so the height stays in
        /// step, and DrawUnusedEdges reads it.
        /// </summary>
        internal TMenuEdges FEdges;

        /// <summary>
        /// Owning menu bar, set in the constructor only when the owner is a TCustomActionMenuBar;
        /// otherwise it stays null.
        /// </summary>
        internal TCustomActionMenuBar FMenu;

        /// <summary>
        /// True when the current selection came from the mouse entering the item; cleared whenever
        /// the item is deselected and after a keyed selection.
        /// </summary>
        internal bool FMouseSelected;

        /// <summary>
        /// Shortcut text rectangle measured in CalcBounds; its Right is the text width, and its Top
        /// and Bottom are copied from TextBounds.
        /// </summary>
        internal TRect FShortCutBounds;

        /// <summary>
        /// Base item height, read from the system metrics once in the constructor and used by
        /// CalcBounds.
        /// </summary>
        internal int FCYMenu;

        /// <summary>
        /// Caption with the hotkey marker stripped, refreshed on every text change and drawn
        /// instead of Text when the bar's hotkeys are not persistent.
        /// </summary>
        protected internal string FNoPrefix;

        /// <summary>
        /// Adds one pixel of height for each of the top and bottom edges being turned on, and
        /// removes one for each being turned off. It then adds one more when this item is the bar's
        /// last visible item. For example, Height 20 with no edges set to ebTop|ebBottom gives 22,
        /// or 23 for the last item. An equal value skips everything, so nothing is resized or
        /// repainted.
        /// </summary>
        internal void SetEdges([In] TMenuEdges Value)
        {
            if (FEdges != Value)
            {
                int NewHeight = Height;
                if ((Value & TMenuEdges.ebTop) != 0 && (FEdges & TMenuEdges.ebTop) == 0)
                    NewHeight += 1;
                else if ((Value & TMenuEdges.ebTop) == 0 && (FEdges & TMenuEdges.ebTop) != 0)
                    NewHeight -= 1;

                if ((Value & TMenuEdges.ebBottom) != 0 && (FEdges & TMenuEdges.ebBottom) == 0)
                    NewHeight += 1;
                else if ((Value & TMenuEdges.ebBottom) == 0 && (FEdges & TMenuEdges.ebBottom) != 0)
                    NewHeight -= 1;

                TActionClientItem LastItem = ActionBar.FindLastVisibleItem();
                if (LastItem != null && this.Equals(LastItem.Control))
                    ++NewHeight;

                FEdges = Value;
                Height = NewHeight;
                Invalidate();
            }
        }

        /// <summary>
        /// Mouse-enter handler bound to its message by the MessageMethod attribute. Automatic drag
        /// mode skips selection, and items whose client opens a child bar are not selected here. A
        /// disabled, non-separator item also clears the root menu's DelayItem.
        /// </summary>
        [MessageMethod(45075)]
        public virtual void CMMouseEnter(ref TMessage Message)
        {
            base.CMMouseEnter(ref Message);
            if (DragMode != TDragMode.dmAutomatic)
            {
                if ((ActionClient == null) || (ActionClient.ChildActionBar == null))
                {
                    FMouseSelected = true;
                    SetSelected(true);
                    if (!Separator && !Enabled && (Menu != null))
                    {
                        TCustomActionMenuBar FLocalMenu = Menu;
                        FLocalMenu.RootMenu.DelayItem = null;
                    }
                }
            }
        }

        /// <summary>
        /// After the base text handling, recomputes FNoPrefix from the new caption so drawing never
        /// uses a stripped caption from earlier text.
        /// </summary>
        [MessageMethod(45074)]
        public virtual void CMTextchanged(ref TMessage Message)
        {
            base.CMTextChanged(ref Message);
            FNoPrefix = Elrevia.Vcl.Units.Menus.StripHotkey(Caption);
        }

        protected internal override void CalcLayout()
        {
            base.CalcLayout();
            // Places the glyph at the left margin and centres it vertically with a one-pixel
            // downward nudge: Height 20 and a 16-pixel image give y = 10 - 8 + 1 = 3.
            GlyphPos = Elrevia.Vcl.Units.Types.Point(Margins.Left, Height / 2 - GetImageSize().Y / 2 + 1);
        }

        /// <summary>
        /// Dropping a category creates a new action client item at this item's index, or at 0
        /// without a client, with one child per action in the category. The category is marked used
        /// (UsageCount 1, current session count) and each child copies that session. Its control is
        /// enabled only when the category had actions. Alignment and both item collections stay in
        /// update mode until all children exist. The finally blocks end the updates in reverse
        /// order, re-enable alignment and notify the designer even if creation throws. Other drag
        /// objects go to the base handling.
        /// </summary>
        protected internal override void DoDragDrop(object DragObject, int X, int Y)
        {
            if (DragObject is TCategoryDragObject)
            {
                // If the object is a category drag object - create a new action client
                ActionBar.DisableAlign();
                ActionBar.ActionClient.Items.BeginUpdate();

                int Idx;
                if (ActionClient != null)
                    Idx = ActionClient.Index;
                else
                    Idx = 0;

                TCategoryDragObject ADragObject = (TCategoryDragObject) DragObject;
                TCustomActionManager FActionManager = ActionBar.ActionManager;
                var ACategoryItem = FActionManager.GetActionClientItemClass().CreateItem(ActionBar.ActionClient.Items) as TActionClientItem;
                try
                {
                    try
                    {
                        ACategoryItem.UsageCount = 1; // set category to used
                        ACategoryItem.Caption = ADragObject.Category; // add proper category
                        ACategoryItem.LastSession = ActionBar.ActionManager.ActionBars.SessionCount; // set category to used today
                        ACategoryItem.Index = Idx; // set category position
                        ACategoryItem.Items.BeginUpdate();
                        for (int J = 0, LastIdx = ADragObject.ActionCount - 1; J <= LastIdx; ++J)
                        {
                            TCustomActionManager FLocalActionManager = ActionBar.ActionManager;
                            TActionClientItem AActionItem = FLocalActionManager.GetActionClientItemClass().CreateItem(ACategoryItem.Items) as TActionClientItem;
                            AActionItem.Action = ADragObject[J]; // set client i to corresponding action
                            AActionItem.LastSession = ACategoryItem.LastSession; // "mark" client i to be used
                        }
                        ActionBar.CreateControl(ACategoryItem);
                        ACategoryItem.Control.Enabled = (ADragObject.ActionCount > 0);
                    }
                    finally
                    {
                        ACategoryItem.Items.EndUpdate();
                    }
                }
                finally
                {
                    ActionBar.ActionClient.Items.EndUpdate();
                    ActionBar.EnableAlign();
                    Elrevia.Vcl.Units.ActnMan.NotifyDesigner(ActionBar);
                }
            }
            else
                base.DoDragDrop(DragObject, X, Y);
        }

        /// <summary>
        /// Empty hook for descendants that draw their own edges.
        /// </summary>
        protected internal virtual void DrawEdge(TMenuEdges Edges)
        {
        }

        /// <summary>
        /// Draws a right-pointing arrow 11 pixels from the right edge and near the vertical centre,
        /// only when the client has at least one visible child. The brush takes the pen colour so
        /// the arrow is filled in the selected or normal font colour.
        /// </summary>
        protected internal virtual void DrawSubMenuGlyph()
        {
            // paint a triangle
            if ((ActionClient != null) && ActionClient.HasItems && (ActionClient.Items.VisibleCount() != 0))
            {
                TCanvas FCanvas = Canvas;
                if (Selected)
                    FCanvas.Pen.Color = ActionBar.ColorMap.SelectedFontColor;
                else
                    FCanvas.Pen.Color = ActionBar.ColorMap.FontColor;
                FCanvas.Brush.Color = FCanvas.Pen.Color;
                if (Selected)
                    Canvas.Pen.Color = Menu.ColorMap.SelectedFontColor;
                Elrevia.Vcl.Units.GraphUtil.DrawArrow(Canvas, TScrollDirection.sdRight, Elrevia.Vcl.Units.Types.Point(Width - 11, Height / 2 - 3), 3);
            }
        }

        /// <summary>
        /// Draws the caption and then, when shortcuts are shown, the shortcut text in the same
        /// colours. While the item is selected the shadow uses the bar's hot colour. The shortcut
        /// rectangle is shifted so its right edge sits 21 pixels inside the item: Width 154 and
        /// FShortCutBounds.Right 40 give an offset of 93. Flags are rebuilt for the shortcut call
        /// rather than reused from the caption call.
        /// </summary>
        protected internal override void DrawShadowedText(TRect Rect, uint Flags, string Text, TColor TextColor, TColor ShadowColor)
        {
            if ((Parent is TCustomActionBar) && (!ActionBar.PersistentHotKeys))
                Text = FNoPrefix;

            if (Selected)
                ShadowColor = ActionBar.ColorMap.HotColor;

            base.DrawShadowedText(Rect, Flags, Text, TextColor, ShadowColor);

            if (ShowShortCut)
            {
                Flags = (uint) DrawTextBiDiModeFlags(2);
                TRect R = FShortCutBounds;
                Elrevia.Vcl.Units.Types.OffsetRect(ref R, Width - 21 - FShortCutBounds.Right, 0);
                base.DrawShadowedText(R, Flags, ActionClient.ShortCutText, TextColor, ShadowColor);
            }
        }

        /// <summary>
        /// Same caption-then-shortcut sequence as DrawShadowedText on the plain text path. Because
        /// Flags is passed by reference, the caller's variable ends up holding the flags of the
        /// shortcut call when a shortcut is drawn.
        /// </summary>
        protected internal override void DrawText(ref TRect ARect, ref uint Flags, string Text)
        {
            if ((Parent is TCustomActionBar) && (!ActionBar.PersistentHotKeys))
                Text = FNoPrefix;

            base.DrawText(ref ARect, ref Flags, Text);

            if (ShowShortCut)
            {
                Flags = (uint) DrawTextBiDiModeFlags(2);
                TRect R = FShortCutBounds;
                Elrevia.Vcl.Units.Types.OffsetRect(ref R, Width - 21 - FShortCutBounds.Right, 0);
                base.DrawText(ref R, ref Flags, ActionClient.ShortCutText);
            }
        }

        /// <summary>
        /// Draws the top edge as a shadow-coloured line along the first row of the client area, and
        /// the bottom edge as an unused-coloured line along its last row, each only when its flag
        /// is set in FEdges.
        /// </summary>
        protected internal virtual void DrawUnusedEdges()
        {
            TRect R = ClientRect;
            if ((FEdges & TMenuEdges.ebTop) != 0)
            {
                Canvas.Pen.Color = ActionBar.ColorMap.ShadowColor;
                Canvas.MoveTo(R.Left, R.Top);
                Canvas.LineTo(R.Right, R.Top);
            }

            if ((FEdges & TMenuEdges.ebBottom) != 0)
            {
                Canvas.Pen.Color = ActionBar.ColorMap.UnusedColor;
                Canvas.MoveTo(R.Left, R.Bottom - 1);
                Canvas.LineTo(R.Right, R.Bottom - 1);
            }

            if ((FEdges & TMenuEdges.ebRight) != 0)
                if ((Edges & TMenuEdges.ebTop) != 0)
                    R.Top = R.Top + 1;
        }

        /// <summary>
        /// After the base handling, an item with no child bar acts as a click. A grouped action
        /// without AutoCheck is checked, and a non-separator posts a message to the parent window
        /// carrying a weak GC handle to this item. Since the message is posted, the parent handles
        /// it after the current mouse processing returns.
        /// </summary>
        protected internal override void MouseUp(TMouseButton Button, TShiftState Shift, int X, int Y)
        {
            base.MouseUp(Button, Shift, X, Y);
            if (ActionClient == null || ActionClient.ChildActionBar == null)
            {
                if (Action is TCustomAction)
                {
                    TCustomAction FAction = Action as TCustomAction;
                    if (FAction.GroupIndex > 0 && !FAction.AutoCheck)
                        FAction.Checked = true;
                }
                if (!Separator)
                {
                    GCHandle SelfHandle = GCHandle.Alloc(this, GCHandleType.Weak);
                    Elrevia.Vcl.Units.Windows.PostMessage(Parent.Handle, 46083u, 1, (int) (IntPtr) SelfHandle);
                }
            }
        }

        /// <summary>
        /// The submenu arrow is drawn only for items with children. Edge lines are drawn at run
        /// time always, but in design mode only while the item is not selected.
        /// </summary>
        protected internal override void Paint()
        {
            base.Paint();
            if (ActionClient.HasItems)
                DrawSubMenuGlyph();

            if ((!ActionBar.DesignMode) || (ActionBar.DesignMode && !Selected))
                DrawUnusedEdges();
        }

        /// <summary>
        /// A moved item marks its client for an unused check and makes sure the menu is expanded.
        /// </summary>
        protected internal override void PositionChanged()
        {
            base.PositionChanged();
            if (ActionClient != null)
                ActionClient.CheckUnused = true;
            if (!Menu.Expanded)
                Menu.Expand(true);
        }

        /// <summary>
        /// Deselecting also clears FMouseSelected. In both cases, a parent client item whose
        /// control is a menu item is set selected. Then the base state changes and the menu bar is
        /// told through DoItemSelected.
        /// </summary>
        protected internal override void SetSelected(bool Value)
        {
            if (!Value)
                FMouseSelected = false;

            if (ActionClient.ParentItem is TActionClientItem)
                if ((ActionClient.ParentItem as TActionClientItem).Control is TCustomMenuItem)
                    (ActionClient.ParentItem as TActionClientItem).Control.Selected = true;

            base.SetSelected(Value);
            if (Menu != null)
                Menu.DoItemSelected(this);
        }

        /// <summary>
        /// When an item is dragged over itself, its open child menu closes, and a pending root
        /// DelayItem for the dragged client is cleared. After the base has decided Accept, an
        /// accepted drag over a menu bar that is in its menu loop selects this item.
        /// </summary>
        protected internal override void DragOver(object Source, int X, int Y, TDragState State, ref bool Accept)
        {
            // only check for to close menus when DraggingItem
            if (Source is TActionItemDragObject)
            {
                TActionItemDragObject FSource = Source as TActionItemDragObject;
                if (this.ActionClient.Equals(FSource.ClientItem))
                {
                    if (this.ActionClient.ChildActionBar is TCustomActionMenuBar)
                    {
                        TCustomActionMenuBar FChildMenu = this.ActionClient.ChildActionBar as TCustomActionMenuBar;
                        FChildMenu.CloseMenu();
                    }
                }

                if (Menu.RootMenu.DelayItem != null)
                    if (Menu.RootMenu.DelayItem.ActionClient.Equals(FSource.ClientItem))
                        Menu.RootMenu.DelayItem = null;
            }

            base.DragOver(Source, X, Y, State, ref Accept);
            if (Accept && (ActionBar is TCustomActionMenuBar))
                if ((ActionBar as TCustomActionMenuBar).InMenuLoop)
                    Selected = true;
        }

        protected internal TCustomActionMenuBar Menu { get { { TCustomActionMenuBar Result = default(TCustomActionMenuBar); Result = FMenu; return Result; } } }

        protected internal bool MouseSelected { get { { bool Result = default(bool); Result = FMouseSelected; return Result; } } }

        /// <summary>
        /// The setter is used by CalcBounds to empty the rectangle before measuring.
        /// </summary>
        protected internal TRect ShortCutBounds { get { { TRect Result = default(TRect); Result = FShortCutBounds; return Result; } } set { FShortCutBounds = value; } }

        /// <summary>
        /// Turns mouse capture off. Margins (2,0,10,0) and Spacing 10 feed the glyph position and
        /// width calculations.
        /// </summary>
        public TCustomMenuItem(Component AOwner) : base(AOwner)
        {
            ControlStyle = ControlStyle & ~TControlStyle.csCaptureMouse;
            Margins = Elrevia.Vcl.Units.Types.Rect(2, 0, 10, 0);
            Spacing = 10;
            if ((AOwner is TCustomActionMenuBar))
                FMenu = AOwner as TCustomActionMenuBar;
            FCYMenu = Elrevia.Vcl.Units.Windows.GetSystemMetrics(15);
        }

        /// <summary>
        /// Height is FCYMenu; a separator gets two thirds of it in integer steps (20 gives
        /// (20/3)&lt;&lt;1 = 12), and an image taller than 16 gives its height plus 4. Width is
        /// computed, and bounds set, only when the item has a client.
        /// </summary>
        public override void CalcBounds()
        {
            base.CalcBounds();
            var ImgSize = GetImageSize();
            // calculate proper height for control
            int LHeight = FCYMenu;
            if (Separator)
                LHeight = (FCYMenu / 3) << 1;
            else
                if (ImgSize.Y > 16)
                    LHeight = ImgSize.Y + 4;

            int LWidth;
            if (ActionClient != null)
            {
                int LShortCutWidth;
                // Room reserved beside the shortcut: 24 for images up to 16 wide, otherwise the
                // image width plus 6 (a 32-wide image gives 38).
                if (ImgSize.X <= 16)
                    LShortCutWidth = 24;
                else
                    LShortCutWidth = ImgSize.X + 6;

                TRect Rect = TextBounds;
                // Moves the text so it starts at x 24 and sits roughly centred in the new height.
                Elrevia.Vcl.Units.Types.OffsetRect(ref Rect, 24 - TextBounds.Left, LHeight / 2 - TextBounds.Bottom / 2 - 1);
                TextBounds = Rect;
                ShortCutBounds = Elrevia.Vcl.Units.Types.EmptyRect;
                if (ActionClient.ShortCut != 0)
                {
                    // FShortCutBounds was just emptied, so measuring grows it from the origin and
                    // its Right becomes the shortcut text width.
                    Elrevia.Vcl.Units.Windows.DrawText(Canvas.Handle, ActionClient.ShortCutText, -1, ref FShortCutBounds, 1024 /* DT_CALCRECT  */);
                    FShortCutBounds.Top = TextBounds.Top;
                    FShortCutBounds.Bottom = TextBounds.Bottom;
                    // Example: text ending at 80, a shortcut 40 wide, a reserve of 24 and Spacing
                    // 10 give a width of 154.
                    LWidth = TextBounds.Right + FShortCutBounds.Right + LShortCutWidth + Spacing;
                }
                else
                {
                    TRect LRect = TextBounds;
                    // Without a shortcut, the width is the text's right end plus its left offset,
                    // so the space after the text matches the space before it.
                    LWidth = LRect.Right + TextBounds.Left;
                }

                SetBounds(Left, Top, LWidth, LHeight);
            }
        }

        /// <summary>
        /// Does not call the base; it only returns focus to the root menu's parent form when that
        /// form exists and the root menu has AutoFocus.
        /// </summary>
        protected internal override void Click()
        {
            TCustomForm FParentForm = Menu.RootMenu.FParentForm;
            if ((FParentForm != null) && (Menu.RootMenu.AutoFocus))
                FParentForm.SetFocus();
        }

        /// <summary>
        /// Closes an open child menu bar before the base dispose; Disposed_ makes repeated calls do
        /// nothing.
        /// </summary>
        public override void Dispose()
        {
            if (!Disposed_)
            {
                if ((ActionClient != null) && (ActionClient.ChildActionBar is TCustomActionMenuBar))
                    (ActionClient.ChildActionBar as TCustomActionMenuBar).CloseMenu();
                base.Dispose();
                Disposed_ = true;
            }
        }

        /// <summary>
        /// Selects the item and then leaves FMouseSelected false. It checks a grouped action
        /// without AutoCheck, as MouseUp does, and finally runs the base handling.
        /// </summary>
        public override void Keyed()
        {
            SetSelected(true);
            FMouseSelected = false;
            if (Action is TCustomAction)
            {
                TCustomAction FAction = Action as TCustomAction;
                if (FAction.GroupIndex > 0 && !FAction.AutoCheck)
                    FAction.Checked = true;
            }

            base.Keyed();
        }

        /// <summary>
        /// After the base drop, a menu bar whose root menu has a parent hands focus to the
        /// application window.
        /// </summary>
        public override void DragDrop(object Source, int X, int Y)
        {
            base.DragDrop(Source, X, Y);
            if (ActionBar is TCustomActionMenuBar)
            {
                TCustomActionMenuBar LocalSelf = ActionBar as TCustomActionMenuBar;
                if ((LocalSelf.RootMenu != null) && (LocalSelf.RootMenu.Parent != null))
                    Elrevia.Vcl.Units.Windows.SetFocus(Elrevia.Vcl.Units.Forms.Application.Handle);
            }
        }

        /// <summary>
        /// The setter goes through SetEdges, so the height and the repaint follow every change.
        /// </summary>
        [Browsable(false)]
        public TMenuEdges Edges { get { { TMenuEdges Result = default(TMenuEdges); Result = FEdges; return Result; } } [param: In] set { SetEdges(value); } }

        /// <summary>
        /// Runs the ActnMenus unit initialization before this type is first used.
        /// </summary>
        static TCustomMenuItem()
        {
            RuntimeHelpers.RunClassConstructor(typeof(Elrevia.Vcl.Units.ActnMenus).TypeHandle);
        }

    }
}
