/*
 * Runs a hand-driven menu loop for an action-based menu bar and the cascade of popup menus opened
 * from it. TrackMenu makes the bar its own root and calls ProcessMenuLoop. That loop pumps
 * messages itself: item messages go to DoItemSelected, DoItemClicked and DoItemKeyed, key messages
 * go to the topmost open menu, mouse messages go through ProcessMouseMsg, and idle time goes to
 * Idle. Open menus sit on the root's PopupStack, which InitMenuLoop creates with the root at the
 * bottom and DoneMenuLoop frees together with the popup and expand timers, so the stack and timers
 * exist only while a loop runs. The chosen leaf item is kept in FSelectedItem and executed by
 * TrackMenu once the loop has ended.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.ComponentModel;
using Elrevia.Delphi;
using Elrevia.Vcl.Units;

namespace Elrevia.Vcl
{
    /// <summary>
    /// Represents a menu on a toolbar.
    /// </summary>
    [TUnitName("Elrevia.Vcl.ActnMenus")]
    public partial class TCustomActionMenuBar : TCustomActionDockBar
    {
        #region Constants

        /// <summary>
        /// Standard Win32 message ids. ProcessMenuLoop and ProcessMessage sort raw messages by
        /// these, using WM_KEYFIRST..WM_KEYLAST as the keyboard range and
        /// WM_MOUSEFIRST..WM_MOUSELAST as the mouse range.
        /// </summary>
        private const int WM_CLOSE = 0x0010;
        private const int WM_QUIT = 0x0012;
        private const int WM_MOUSEACTIVATE = 0x0021;
        private const int WM_HELP = 0x004D;
        private const int WM_CONTEXTMENU = 0x007B;
        private const int WM_NCHITTEST = 0x0084;
        private const int WM_NCLBUTTONDOWN = 0x00A1;
        private const int WM_NCRBUTTONDOWN = 0x00A4;
        private const int WM_NCMBUTTONDOWN = 0x00A7;
        private const int WM_KEYFIRST = 0x0100;
        private const int WM_KEYDOWN = 0x0100;
        private const int WM_SYSKEYDOWN = 0x0104;
        private const int WM_KEYLAST = 0x0108;
        private const int WM_MOUSEFIRST = 0x0200;
        private const int WM_MOUSEMOVE = 0x0200;
        private const int WM_LBUTTONDOWN = 0x0201;
        private const int WM_LBUTTONUP = 0x0202;
        private const int WM_LBUTTONDBLCLK = 0x0203;
        private const int WM_RBUTTONDOWN = 0x0204;
        private const int WM_RBUTTONDBLCLK = 0x0206;
        private const int WM_MBUTTONDOWN = 0x0207;
        private const int WM_MOUSELAST = 0x020A;

        /// <summary>
        /// Control messages passed between menu bars and item controls; CM_ITEMSELECTED,
        /// CM_ITEMCLICKED and CM_ITEMKEYED carry a GCHandle to the item control in lParam, and a
        /// nonzero wParam means the receiver must free that handle.
        /// </summary>
        private const int CM_FONTCHANGED = 0xB00E;
        private const int CM_MOUSEENTER = 0xB013;
        private const int CM_MOUSELEAVE = 0xB014;
        private const int CM_RELEASE = 0xB021;
        private const int CM_ACTION = 0xB045;
        private const int CM_ITEMSELECTED = 0xB402;
        private const int CM_ITEMCLICKED = 0xB403;
        private const int CM_ITEMKEYED = 0xB404;
        private const int CM_ENTERMENULOOP = 0xB410;

        /// <summary>
        /// Query ids for SystemParametersInfo: menu show delay, menu animation, menu fade and
        /// selection fade.
        /// </summary>
        private const int SPI_GETMENUSHOWDELAY = 0x006A;
        private const int SPI_GETMENUANIMATION = 0x1002;
        private const int SPI_GETMENUFADE = 0x1012;
        private const int SPI_GETSELECTIONFADE = 0x1014;

        /// <summary>
        /// sndPlaySound flags used by ExecAction.
        /// </summary>
        private const int SND_ASYNC = 0x0001;
        private const int SND_NODEFAULT = 0x0002;
        private const int SND_NOSTOP = 0x0010;

        private const int AW_BLEND = 0x00080000;
        private const int PM_REMOVE = 0x0001;
        private const int HTCLIENT = 1;
        private const int MA_NOACTIVATE = 3;
        private const int HELP_CONTEXTPOPUP = 0x0008;
        private const int mrOk = 1;

        private const int VK_RETURN = 0x0D;
        private const int VK_MENU = 0x12;
        private const int VK_ESCAPE = 0x1B;
        private const int VK_END = 0x23;
        private const int VK_HOME = 0x24;
        private const int VK_UP = 0x26;
        private const int VK_DOWN = 0x28;
        private const int VK_DELETE = 0x2E;
        private const int VK_F1 = 0x70;

        #endregion Constants

        #region Internal Members

        /// <summary>
        /// Cleared once a submenu has been opened by a click, and by CloseMenu on the parent; the
        /// animation helpers read the parent's copy to decide whether a showing popup animates.
        /// </summary>
        internal bool FAnimatePopups;
        internal TAnimationStyle FAnimationStyle;
        /// <summary>
        /// Set when Alt is pressed inside the loop, after the menu has been closed.
        /// </summary>
        internal bool FCancelMenu;
        /// <summary>
        /// Menu item waiting for the popup timer; DoMenuDelay opens its submenu if the cursor is
        /// still over it when the timer fires.
        /// </summary>
        internal TCustomActionControl FDelayItem;
        internal TCustomActionControl FDragItem;
        internal bool FExpandable;
        internal bool FExpanded;
        internal bool FInMenuLoop;
        /// <summary>
        /// True only while DoItemKeyed runs; Animate checks the root's copy, so popups opened from
        /// the keyboard on the root appear without animation.
        /// </summary>
        internal bool FItemKeyed;
        internal TControl FMouseControl;
        internal TPoint FMousePos;
        internal TCustomForm FParentForm;
        internal TCustomActionMenuBar FParentMenu;
        internal TCustomActionControl FParentControl;
        /// <summary>
        /// Stack of open menus, with the root at the bottom and the deepest popup on top; null
        /// outside a menu loop.
        /// </summary>
        internal TMenuStack FPopupStack;
        internal TMenuPopupEvent FOnPopup;
        /// <summary>
        /// Interval in milliseconds for the expand timer; the constructor sets 4000.
        /// </summary>
        internal int FExpandDelay;
        /// <summary>
        /// Menu that owns the loop and the popup stack; TrackMenu sets it to the bar itself, and
        /// CreatePopup copies it into each popup.
        /// </summary>
        internal TCustomActionMenuBar FRootMenu;
        internal bool FDefaultFont;
        internal TGetPopupClassEvent FOnGetPopupClass;
        internal int FAnimateDuration;
        internal TNotifyEvent FOnEnterMenuLoop;
        internal TExitMenuEvent FOnExitMenuLoop;
        internal bool FUseSystemFont;
        internal bool FAutoFocus;

        #endregion Internal Members

        #region Protected Members

        /// <summary>
        /// Item returned by DoItemClicked or DoItemKeyed for a leaf; TrackMenu executes its action
        /// after the loop ends.
        /// </summary>
        protected internal TActionClientItem FSelectedItem;
        /// <summary>
        /// Popup kept for reuse by NewPopup; it is freed by DoneMenuLoop, Dispose and
        /// RecreateControls.
        /// </summary>
        protected internal TCustomActionPopupMenu FCachedMenu;
        protected internal TCustomActionMenuBar FChildMenu;
        /// <summary>
        /// Both timers are created in InitMenuLoop and freed in DoneMenuLoop, so they are only
        /// valid during a loop.
        /// </summary>
        protected internal TTimer FExpandTimer;
        protected internal TTimer FPopupTimer;

        #endregion Protected Members

        /// <summary>
        /// Forces the ActnMenus unit's static constructor to run before this type is used.
        /// </summary>
        static TCustomActionMenuBar()
        {
            RuntimeHelpers.RunClassConstructor(typeof(Elrevia.Vcl.Units.ActnMenus).TypeHandle);
        }

        /// <summary>
        /// SysUtils.FreeAndNil takes an object by reference, so the typed field is passed through
        /// an object local and the nulled result is written back.
        /// </summary>
        private static void FreeAndNil<T>(ref T Obj) where T : class
        {
            object Temp = Obj;
            SysUtils.FreeAndNil(ref Temp);
            Obj = Temp as T;
        }

        #region Protected Methods

        /// <summary>
        /// Chooses an animation for showing or hiding this popup from FAnimationStyle, but skips
        /// animation in design mode and when the root is handling a keyed item.
        /// </summary>
        protected internal void Animate([DefaultParameterValue(true)] bool Show)
        {
            AnimationInfo ani = default(AnimationInfo);

            ani.Show = Show;
            if (!(DesignMode) && !(RootMenu.FItemKeyed))
            {
                switch (FAnimationStyle)
                {
                    case TAnimationStyle.asDefault:
                        DefaultAnimation(ref ani, this);
                        break;
                    case TAnimationStyle.asUnFold:
                        FoldAnimation(ref ani, this, AnimationStyles.UnfoldAnimationStyle);
                        break;
                    case TAnimationStyle.asSlide:
                        // Slide runs 100 ms shorter than the configured duration and then restores
                        // it; for example 150 becomes 50 during the call and is 150 again
                        // afterwards, while durations of 100 or less are used unchanged.
                        if (FAnimateDuration > 100)
                        {
                            FAnimateDuration -= 100;
                            FoldAnimation(ref ani, this, AnimationStyles.SlideAnimationStyle);
                            FAnimateDuration += 100;
                        }
                        else
                        {
                            FoldAnimation(ref ani, this, AnimationStyles.SlideAnimationStyle);
                        }
                        break;
                    case TAnimationStyle.asFade:
                        FoldAnimation(ref ani, this, AnimationStyles.FadeAnimationStyle);
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Runs when the menu loop finds no message waiting. It updates mouse enter and leave,
        /// shows or cancels hints, runs the application's OnIdle and action updates, and blocks in
        /// WaitMessage only when idle work reports done.
        /// </summary>
        protected internal void Idle(tagMSG Msg)
        {
            DoMouseIdle();
            // A hint showing with no control under the mouse is cancelled.
            if ((Forms.Application.ShowHint) && (MouseControl == null))
            {
                Forms.Application.CancelHint();
            }

            // The selected item's action hint becomes the application hint; with nothing selected,
            // the hint is cancelled.
            if ((Selected != null) && (Selected.Action != null))
            {
                Forms.Application.Hint = Units.Controls.GetLongHint(((TCustomAction)Selected.Action).Hint);
            }
            else
            {
                Forms.Application.CancelHint();
            }

            // Done defaults to true; an OnIdle handler can set it false to skip action updates and
            // keep the loop from waiting.
            bool Done = true;
            try
            {
                if (Forms.Application.get_OnIdle() != null)
                {
                    Forms.Application.get_OnIdle()(this, ref Done);
                }

                if (Done)
                {
                    DoActionIdle();
                }
            }
            catch (System.Exception e)
            {
                // Exceptions thrown as non-Exception objects are unwrapped before being handed to
                // the application's exception handler through CurrentException.
                object LException = (e is RuntimeWrappedException) ? ((RuntimeWrappedException)e).WrappedException : e;
                Elrevia.Delphi.Units.System.CurrentException = LException;
                Forms.Application.HandleException(this);
                Elrevia.Delphi.Units.System.CurrentException = null;
            }

            // On the main thread, pending synchronized calls are run; if any ran, the wait is
            // skipped so the loop polls again at once.
            if ((Equals(System.Threading.Thread.CurrentThread, Elrevia.Delphi.Units.System.MainThread())) && (Classes.CheckSynchronize(0)))
            {
                Done = false;
            }

            if (Done)
            {
                Windows.WaitMessage();
            }
        }

        /// <summary>
        /// Closes every open popup above the root. Each CloseMenu on the top popup pops it from the
        /// root's stack, so Count-1 calls leave only the root; for example, a stack of 3 gets 2
        /// calls.
        /// </summary>
        protected internal void ClearSubMenus()
        {
            if ((FInMenuLoop) && (FPopupStack != null))
            {
                for (int i = PopupStack.Count() - 1; i >= 1; i--)
                {
                    PopupStack.Peek().CloseMenu();
                }
            }
        }

        /// <summary>
        /// After each handled message, a top menu whose loop flag was cleared is closed and so
        /// popped.
        /// </summary>
        protected internal void CleanupStack()
        {
            if (!(FPopupStack.Peek().FInMenuLoop))
            {
                FPopupStack.Peek().CloseMenu();
            }
        }

        /// <summary>
        /// Opens the submenu of Item as a new popup owned by AOwner and pushes it on the stack
        /// through NewPopup. It returns null, and does nothing, when no loop is running, when Item
        /// already has the top popup, or when Item has no visible child items.
        /// </summary>
        protected internal virtual TCustomActionPopupMenu CreatePopup(TCustomActionMenuBar AOwner, TCustomActionControl Item)
        {
            TCustomActionPopupMenu Result = null;

            if ((InMenuLoop) && (AOwner != null) && (Item != null) && (FPopupStack.Count() != 0) && !(Equals(FPopupStack.Peek().ParentControl, Item)) && (Item.ActionClient != null) && (Item.ActionClient.Items.VisibleCount() != 0))
            {
                DoPopup(Item);
                FDelayItem = null;
                Result = NewPopup();
                // Alignment is held off while the popup is set up, so the controls are laid out
                // once in the finally block.
                Result.DisableAlign();
                try
                {
                    Result.ColorMap = ColorMap;
                    Result.Color = Result.ColorMap.MenuColor;
                    Result.RootMenu = RootMenu;
                    Result.Designable = Designable;
                    Item.ActionClient.ChildActionBar = Result;
                    Result.Font.Assign(Font);
                    Result.ParentMenu = AOwner;
                    Result.FInMenuLoop = true;
                    Result.ParentControl = Item;
                    // Assigning ActionClient can change the client's Visible flag, so the value is
                    // saved and put back.
                    bool oldVisible = Item.ActionClient.Visible;
                    Result.ActionClient = Item.ActionClient;
                    Item.ActionClient.Visible = oldVisible;
                    // The popup starts fully expanded if this menu is expanded, in design mode,
                    // when it has no visible item yet, or when its items do not hide unused ones.
                    Result.Expanded = (Expanded || DesignMode || (Result.FindFirstVisibleItem() == null) || !(Item.ActionClient.Items.HideUnused));
                    if (Result.Expanded)
                    {
                        Result.Expand(false);
                    }

                    // Parenting the popup to the application window keeps it a separate top-level
                    // window.
                    Result.ParentWindow = Forms.Application.Handle;
                    Result.DesignMode = AOwner.DesignMode;
                }
                finally
                {
                    Result.EnableAlign();
                }

                Result.Show();

                if (Item is TCustomMenuButton)
                {
                    Item.Invalidate();
                }

                // The expand timer runs only for a popup that still has hidden items to reveal.
                FExpandTimer.Enabled = (Result.Expandable && !(Result.Expanded));
            }

            return Result;
        }

        /// <summary>
        /// Tracks which control is under the cursor and sends CM_MOUSELEAVE to the old one and
        /// CM_MOUSEENTER to the new one. This happens only when both the control and the cursor
        /// position have changed, and the control found under the cursor is returned either way.
        /// </summary>
        protected internal TControl DoMouseIdle()
        {
            TControl CaptureControl;
            TControl MoveTarget;
            TPoint P = default(TPoint);
            Windows.GetCursorPos(out P);
            MoveTarget = Units.Controls.FindDragTarget(P, true);
            CaptureControl = Units.Controls.GetCaptureControl();
            if ((!(Equals(MouseControl, MoveTarget))) && (!(Types.PointsEqual(FMousePos, Units.Controls.Mouse.CursorPos))))
            {
                FMousePos = Units.Controls.Mouse.CursorPos;
                // With the mouse captured, only the capturing control gets enter and leave
                // messages; without capture, any control under the cursor gets them.
                if (((MouseControl != null) && (CaptureControl == null)) || ((CaptureControl != null) && (Equals(MouseControl, CaptureControl))))
                {
                    MouseControl.Perform(CM_MOUSELEAVE, 0, 0);
                }

                MouseControl = MoveTarget;
                if (((MouseControl != null) && (CaptureControl == null)) || ((CaptureControl != null) && (Equals(MouseControl, CaptureControl))))
                {
                    MouseControl.Perform(CM_MOUSEENTER, 0, 0);
                }
            }

            return MoveTarget;
        }

        /// <summary>
        /// Handles a newly selected item: a menu item becomes the root's delay item and the popup
        /// timer restarts, so its submenu opens after the system delay.
        /// </summary>
        protected internal void DoItemSelected(TCustomActionControl AnItem)
        {
            if (AnItem is TCustomMenuItem)
            {
                RootMenu.FDelayItem = AnItem;
            }
            else
            {
                FDelayItem = null;
            }

            RootMenu.FPopupTimer.Enabled = true;
            // For an expandable top popup, the expand timer is restarted. Its Tag is set to 1 when
            // the selection is not the first visible item, which makes ExpandTimer update the
            // expand button instead of expanding.
            if (RootMenu.FPopupStack.Peek().Expandable)
            {
                RootMenu.FExpandTimer.Enabled = false;
                if (!(Equals(Selected, FindFirstVisibleItem())))
                {
                    RootMenu.FExpandTimer.Tag = 1;
                }

                RootMenu.FExpandTimer.Enabled = !DesignMode;
            }
        }

        /// <summary>
        /// Returns the factory for new popups: the style's choice from GetPopupClass, which an
        /// OnGetPopupClass handler may replace.
        /// </summary>
        [return: TAliasType(typeof(TCustomActionPopupMenu.PopupMenuFactory))]
        protected internal virtual TCustomActionPopupMenu.PopupMenuFactory DoGetPopupClass()
        {
            TCustomActionPopupMenu.PopupMenuFactory Result;

            Result = GetPopupClass();
            if (FOnGetPopupClass != null)
            {
                FOnGetPopupClass(this, ref Result);
            }

            return Result;
        }

        /// <summary>
        /// Handles a click on an item. An item with child items opens its submenu and the method
        /// returns null. A leaf item closes the menus and is returned, so the loop records it for
        /// execution.
        /// </summary>
        protected internal virtual TActionClientItem DoItemClicked(TCustomActionControl AnItem)
        {
            TActionClientItem Result = null;

            // For an item owned by this bar, any open submenus are closed first, and a button is
            // repainted.
            if (Equals(TComponentHelper.get_Owner(AnItem), this))
            {
                if (AnItem is TCustomMenuButton)
                {

                    ClearSubMenus();
                    AnItem.Invalidate();
                }

                FDelayItem = null;
            }

            if (AnItem.ActionClient.HasItems)
            {
                // The stack is popped until the delay item's parent is on top, so the new popup
                // opens beside the menu that holds the item.
                if (FDelayItem != null)
                {
                    while (!(Equals(FPopupStack.Peek(), FDelayItem.Parent)))
                    {
                        RootMenu.PopupStack.Pop();
                    }

                    FDelayItem = null;
                }

                // A hidden clicked item means its menu was not expanded, so the top menu is fully
                // expanded first.
                if (!(AnItem.Visible))
                {
                    FPopupStack.Peek().Expand(true);
                }

                // Pending non-key messages are processed so the previous changes are painted
                // before the new popup appears.
                RootMenu.ProcessMessages();
                if ((AnItem is TCustomMenuButton) && (FPopupStack.Count() == 2))
                {
                    while (FPopupStack.Count() > 2)
                    {
                        FPopupStack.Peek().CloseMenu();
                    }
                }

                CreatePopup(FPopupStack.Peek(), AnItem);
                // After the first submenu opens, later popups from this bar are shown without
                // animation.
                FAnimatePopups = false;
            }
            else
            {
                Result = AnItem.ActionClient;
                if (!(DesignMode)) // {because we want to see the items}
                {
                    LongBool LSelectionFade = default(LongBool);
                    Windows.SystemParametersInfo(SPI_GETSELECTIONFADE, 0, ref LSelectionFade, 0);
                    // With selection fade on, the popups between the root and the top are hidden
                    // at once, leaving the root and the top.
                    if ((FPopupStack.Count() > 1) && ((int)LSelectionFade != 0))
                    {
                        for (int i = 1; i <= FPopupStack.Count() - 2; i++)
                        {
                            FPopupStack[i].Visible = false;
                        }
                    }

                    ClearSubMenus();
                    CloseMenu();
                }
            }

            return Result;
        }

        /// <summary>
        /// Handles keyboard activation of an item like a click, with FItemKeyed set so no animation
        /// runs. If a submenu opened instead of returning an item, its first visible item is
        /// selected.
        /// </summary>
        protected internal virtual TActionClientItem DoItemKeyed(TCustomActionControl AnItem)
        {
            FItemKeyed = true;
            TActionClientItem Result;

            try
            {
                Result = DoItemClicked(AnItem);
                if (Result == null)
                {
                    TActionClientItem NextItem = FPopupStack.Peek().FindFirstVisibleItem();
                    if ((NextItem != null) && (NextItem.Control != null))
                    {
                        NextItem.Control.Selected = true;
                    }
                }
            }
            finally
            {
                FItemKeyed = false;
            }

            return Result;
        }

        /// <summary>
        /// Runs when the popup timer fires. If the delay item has no open submenu yet, popups above
        /// its parent are closed and its submenu is opened, but only if the cursor is still inside
        /// the item.
        /// </summary>
        protected internal void DoMenuDelay(object Sender)
        {
            FPopupTimer.Enabled = false;
            if ((DelayItem != null) && (FDelayItem.Parent != null) && (((TCustomActionControl)FDelayItem).ActionClient.ChildActionBar == null))
            {
                // The stack is never popped below its bottom menu.
                while ((RootMenu.PopupStack.Count() > 1) && !(Equals(RootMenu.PopupStack.Peek(), FDelayItem.Parent)))
                {
                    RootMenu.PopupStack.Pop();
                }

                TPoint P = default(TPoint);
                Windows.GetCursorPos(out P);
                if (Types.PtInRect(FDelayItem.BoundsRect, FPopupStack.Peek().ScreenToClient(P)))
                {
                    CreatePopup(FPopupStack.Peek(), FDelayItem);
                }
            }
        }

        /// <summary>
        /// Ends a menu loop: it closes the menu, clears the active-menu registration, shows the
        /// caret again and frees the cached popup, both timers and the stack.
        /// </summary>
        protected internal virtual void DoneMenuLoop()
        {
            CloseMenu();
            MouseControl = null;
            FreeAndNil(ref FCachedMenu);
            ActnMenus.ActiveMenu = null;
            if ((Designable) && (ActnMan.ActionBarDesigner != null))
            {
                ActnMan.ActionBarDesigner.SetActiveMenu(null);
            }

            FAnimatePopups = true;
            Windows.ShowCaret(0);
            FreeAndNil(ref FPopupTimer);
            FreeAndNil(ref FPopupStack);
            FreeAndNil(ref FExpandTimer);
        }

        protected internal virtual void DoPopup(TCustomActionControl Item)
        {
            if (FOnPopup != null)
            {
                FOnPopup(this, Item);
            }
        }

        /// <summary>
        /// Plays the menu-command system sound and runs the selected item's action link. The Action
        /// argument only gates the call: nothing runs at design time or when it is null.
        /// </summary>
        protected internal virtual void ExecAction(TContainedAction Action)
        {
            if ((Action != null) && ((TComponentHelper.get_ComponentState(this) & TComponentState.csDesigning) == 0) && !(DesignMode))
            {
                MMSystem.sndPlaySound(IntPtr.Zero, SND_NODEFAULT);
                MMSystem.sndPlaySound("MenuCommand", SND_ASYNC | SND_NODEFAULT | SND_NOSTOP);
                FSelectedItem.ActionLink.Execute(null);
            }
        }

        /// <summary>
        /// Marks this menu expanded and no longer expandable, then shows every item control whose
        /// item is Visible. With Full, the root is also flagged expanded, so popups opened
        /// afterwards start expanded.
        /// </summary>
        protected internal virtual void Expand(bool Full)
        {
            FExpanded = true;
            if (Full)
            {
                RootMenu.Expanded = Full;
            }

            FExpandable = false;
            if (HasItems())
            {
                DisableAlign();
                try
                {
                    for (int i = 0; i <= Items.Count - 1; i++)
                    {
                        Items[i].Control.Visible = Items[i].Visible;
                    }

                    RequestAlign();
                }
                finally
                {
                    EnableAlign();
                }
            }
        }

        /// <summary>
        /// Fires after the expand delay. When Tag is 1, the top popup's expand button is made not
        /// flat; otherwise the top popup is fully expanded.
        /// </summary>
        protected internal void ExpandTimer(object Sender)
        {
            FExpandTimer.Enabled = false;
            if (RootMenu.PopupStack.Peek().Expandable)
            {
                if ((FExpandTimer.Tag == 1))
                {
                    TCustomMenuExpandBtn ExpandBtn = ((TCustomActionPopupMenu)FPopupStack.Peek()).ExpandBtn;
                    ExpandBtn.Flat = false;
                }
                else
                {
                    FExpanded = true;
                    FPopupStack.Peek().Expand(true);
                }
            }
        }

        protected internal void GetDefaultSounds()
        {
        }

        /// <summary>
        /// A popup with no design mode of its own takes its parent menu's, so a cascade shares one
        /// design state.
        /// </summary>
        protected internal override bool GetDesignMode()
        {
            bool Result = base.GetDesignMode();
            if ((!(Result)) && (FParentMenu != null) && (!(Equals(FParentMenu, this))))
            {
                Result = FParentMenu.DesignMode;
            }

            return Result;
        }

        /// <summary>
        /// Takes the popup factory from this bar's style, or from the first registered action bar
        /// style when the bar has none.
        /// </summary>
        [return: TAliasType(typeof(TCustomActionPopupMenu.PopupMenuFactory))]
        protected internal virtual TCustomActionPopupMenu.PopupMenuFactory GetPopupClass()
        {
            TCustomActionPopupMenu.PopupMenuFactory Result;

            if (Style() != null)
            {
                Result = ((TActionBarStyleEx)Style()).GetPopupClass(this);
            }
            else
            {
                Result = ((TActionBarStyleEx)ActnMan.ActionBarStyles[0]).GetPopupClass(this);
            }

            return Result;
        }

        /// <summary>
        /// Finds the item control under the message's screen point by checking each open menu's
        /// window. Because the loop runs from the top of the stack down and keeps the last match, a
        /// lower-index matching menu wins; null is returned when the point is not over an item
        /// control.
        /// </summary>
        protected internal TCustomActionControl GetMouseHoverItem(tagMSG Msg)
        {
            TControl ChildControl;
            TCustomActionMenuBar Root;
            TCustomActionControl Result = null;
            ChildControl = null;
            Root = RootMenu;
            if (Root != null)
            {
                for (int i = Root.PopupStack.Count() - 1; i >= 0; i--)
                {
                    if (Windows.WindowFromPoint(Msg.pt) == Root.PopupStack[i].Handle)
                    {
                        TCustomActionMenuBar ChildMenu = Root.PopupStack[i];
                        ChildControl = ChildMenu.ControlAtPos(ChildMenu.ScreenToClient(Msg.pt), true, false, false);
                    }
                }

                if (ChildControl is TCustomActionControl)
                {
                    Result = ((TCustomActionControl)ChildControl);
                }
            }

            return Result;
        }

        /// <summary>
        /// Returns the client item of the first item control marked Selected, or null when none is.
        /// </summary>
        protected internal TActionClientItem GetSelected()
        {
            TActionClientItem Result = null;
            for (int i = 0; i <= ItemCount() - 1; i++)
            {
                if (this[i] != null && (this[i].Selected))
                {
                    Result = this[i].ActionClient;
                    break;
                }
            }

            return Result;
        }

        /// <summary>
        /// Prepares a menu loop: it resets the selection and expansion state, sizes the popup timer
        /// from the system menu show delay, and creates the stack with this menu at the bottom. It
        /// also hides the caret and registers this as the active menu.
        /// </summary>
        protected internal virtual void InitMenuLoop()
        {
            int LParams;
            TCustomForm LParent;

            FMousePos = Units.Controls.Mouse.CursorPos;
            FSelectedItem = null;
            FExpanded = false;
            FDelayItem = null;
            LParams = 0;

            TTimer T;
            // At design time the popup delay is 1 ms; a system delay of 0 is also raised to 1 ms,
            // since the timer needs a positive interval.
            if ((TComponentHelper.get_ComponentState(this) & TComponentState.csDesigning) != 0)
            {
                LParams = 1;
            }
            else
            {
                Windows.SystemParametersInfo(SPI_GETMENUSHOWDELAY, 0, ref LParams, 0);
                if (LParams == 0)
                {
                    LParams = 1;
                }
            }

            // With AutoFocus at run time, the parent form takes focus before the loop starts.
            if (((TComponentHelper.get_ComponentState(this) & TComponentState.csDesigning) == 0) && (FAutoFocus))
            {
                LParent = Forms.GetParentForm(this, true);
                if (LParent != null)
                {
                    LParent.SetFocus();
                }
            }

            FPopupTimer = new TTimer(null);
            FPopupTimer.OnTimer += new TNotifyEvent(DoMenuDelay);
            FPopupTimer.Interval = (uint)LParams;
            FPopupTimer.Enabled = false;
            FPopupStack = new TMenuStack(this);
            FPopupStack.Push(this);
            FExpandTimer = new TTimer(null);
            T = FExpandTimer;
            T.Enabled = false;
            T.Interval = (uint)FExpandDelay;
            T.OnTimer += new TNotifyEvent(ExpandTimer);
            FInMenuLoop = true;
            Windows.HideCaret(0);
            ActnMenus.ActiveMenu = this;
            if ((Designable) && (ActnMan.ActionBarDesigner != null))
            {
                ActnMan.ActionBarDesigner.SetActiveMenu(ActnMenus.ActiveMenu);
            }
        }

        /// <summary>
        /// Decides whether a message bypasses the menu loop and is dispatched normally. Outside
        /// design mode, or while the mouse is already dragging, the answer is false.
        /// </summary>
        protected internal bool IsDesignMsg(ref tagMSG Msg)
        {
            bool Result = (DesignMode && !(Units.Controls.Mouse.IsDragging));
            if (Result)
            {
                // During a drag of a menu item, every message except a left-button release goes
                // through normally.
                Result = ((FDragItem != null) || (Units.Controls.Mouse.IsDragging));
                if (Result)
                {
                    Result = !(Msg.message == WM_LBUTTONUP);
                }
                else
                {
                    // Otherwise, messages go through when the parent form is not the foreground
                    // window; on a designer surface, item clicks are still kept for the loop.
                    Result = (((FParentForm != null) && (Windows.GetForegroundWindow() != FParentForm.Handle)));
                    if ((TComponentHelper.get_ComponentState(this) & TComponentState.csDesigning) != 0)
                    {
                        Result = ((Result) && !(Msg.message == CM_ITEMCLICKED));
                    }
                    else
                    {
                        // Outside the designer, messages go through only while the root is not in
                        // its loop.
                        Result = ((RootMenu != null) && !(RootMenu.InMenuLoop));
                    }
                }
            }

            return Result;
        }

        protected internal override void Loaded()
        {
            base.Loaded();
            if (FUseSystemFont)
            {
                Font.Assign(Forms.Screen.MenuFont);
            }
        }

        /// <summary>
        /// Without AutoFocus, a default mouse activation becomes no activation, so clicking the bar
        /// does not take focus from the form.
        /// </summary>
        protected internal override TMouseActivate MouseActivate(TMouseButton Button, TShiftState Shift, int X, int Y, int HitTest)
        {
            TMouseActivate Result = base.MouseActivate(Button, Shift, X, Y, HitTest);
            if ((Result == TMouseActivate.maDefault) && !(FAutoFocus))
            {
                Result = TMouseActivate.maNoActivate;
            }

            return Result;
        }

        /// <summary>
        /// Returns a popup to open, reusing the top menu's cached popup after resetting its expand
        /// button, flags and bounds to 150 by 50, or creating one from the factory. The result is
        /// pushed on this menu's stack.
        /// </summary>
        protected internal virtual TCustomActionPopupMenu NewPopup()
        {
            TCustomActionPopupMenu Result = null;
            if (RootMenu.PopupStack.Peek().FCachedMenu != null)
            {
                Result = RootMenu.PopupStack.Peek().FCachedMenu;
                FreeAndNil(ref Result.FExpandBtn);
                Result.FExpandable = false;
                Result.FExpanded = false;
                Result.SetBounds(0, 0, 150, 50);
            }

            if (Result == null)
            {
                Result = (TCustomActionPopupMenu)DoGetPopupClass().CreateInstance(this);
            }

            FPopupStack.Push(Result);

            return Result;
        }

        /// <summary>
        /// Clears the selected item or the mouse control when the component behind it is being
        /// removed; the mouse control is checked only if the removed control is not the selected
        /// one.
        /// </summary>
        protected internal override void Notification(System.ComponentModel.Component AComponent, TOperation Operation)
        {
            base.Notification(AComponent, Operation);
            if (Operation == TOperation.opRemove && (AComponent is TCustomActionControl))
            {
                if (Equals(((TCustomActionControl)AComponent).ActionClient, FSelectedItem))
                {
                    FSelectedItem = null;
                }
                else if (Equals(AComponent, FMouseControl))
                {
                    FMouseControl = null;
                }
            }
        }

        /// <summary>
        /// The menu loop itself. It runs only if no loop is active and keeps pulling messages until
        /// FInMenuLoop is cleared, then DoneMenuLoop always runs. It returns null.
        /// </summary>
        protected internal virtual TActionClientItem ProcessMenuLoop()
        {
            tagMSG Msg;

            TActionClientItem Result = null;

            if (!(FInMenuLoop))
            {

                InitMenuLoop();
                try
                {

                    do
                    {

                        if ((int)Windows.PeekMessage(out Msg, 0, 0, 0, PM_REMOVE) != 0)
                        {

                            // A context-menu message while the root is a popup menu, and a key
                            // message the application handles at design time, are removed and
                            // dropped.
                            if (
                                !(Msg.message == WM_CONTEXTMENU &&
                                (RootMenu is TCustomActionPopupMenu))
                                &&
                                !((TComponentHelper.get_ComponentState(this) & TComponentState.csDesigning) != 0 &&
                                Forms.Application.IsKeyMsg(ref Msg))
                                )
                            {

                                if (IsDesignMsg(ref Msg))
                                {
                                    Windows.TranslateMessage(ref Msg);
                                    Windows.DispatchMessage(ref Msg);
                                }
                                else
                                {
                                    GCHandle ObjectHandle;

                                    switch (Msg.message)
                                    {
                                        case WM_HELP:
                                            {
                                                // F1 help without modifiers uses the selected item's
                                                // help context, falling back to the active form's.
                                                // It shows a context popup if the form has a help
                                                // border icon and a help topic otherwise.
                                                if ((Forms.KeyboardStateToShiftState() == 0) && (FPopupStack.Peek().Selected != null))
                                                {
                                                    int HelpContext = (int)FPopupStack.Peek().Selected.HelpContext;
                                                    if (HelpContext == 0)
                                                    {
                                                        HelpContext = (int)Forms.Screen.ActiveForm.HelpContext;
                                                    }

                                                    if ((((byte)Forms.Screen.ActiveForm.BorderIcons) & ((byte)TBorderIcon.biHelp)) != 0)
                                                    {
                                                        Forms.Application.HelpCommand(HELP_CONTEXTPOPUP, HelpContext);
                                                    }
                                                    else
                                                    {
                                                        Forms.Application.HelpContext((THelpContext)HelpContext);
                                                    }
                                                }
                                            }
                                            break;
                                        case WM_CLOSE:
                                        case WM_NCLBUTTONDOWN:
                                        case WM_NCRBUTTONDOWN:
                                        case WM_NCMBUTTONDOWN:
                                        case CM_RELEASE:
                                            {
                                                // Closing, non-client clicks and release requests
                                                // end the menu first, then pending messages are
                                                // processed and the message is dispatched.
                                                CloseMenu();
                                                RootMenu.ProcessMessages();
                                                Windows.DispatchMessage(ref Msg);
                                            }
                                            break;
                                        case CM_ITEMSELECTED:
                                            {
                                                // lParam holds a GCHandle to the item control. A
                                                // nonzero wParam marks a handle allocated by the
                                                // sender, which is freed here after use.
                                                ObjectHandle = (GCHandle)new IntPtr((int)Msg.lParam);
                                                DoItemSelected(ObjectHandle.Target as TCustomActionControl);
                                                if (Msg.wParam != 0)
                                                {
                                                    if (ObjectHandle.IsAllocated)
                                                    {
                                                        ObjectHandle.Free();
                                                    }
                                                }
                                            }
                                            break;
                                        case CM_ITEMCLICKED:
                                            {
                                                ObjectHandle = (GCHandle)new IntPtr((int)Msg.lParam);
                                                FSelectedItem = DoItemClicked(ObjectHandle.Target as TCustomActionControl);
                                                if (Msg.wParam != 0)
                                                {
                                                    if (ObjectHandle.IsAllocated)
                                                    {
                                                        ObjectHandle.Free();
                                                    }
                                                }
                                            }
                                            break;
                                        case CM_ITEMKEYED:
                                            {
                                                ObjectHandle = (GCHandle)new IntPtr((int)Msg.lParam);
                                                FSelectedItem = DoItemKeyed(ObjectHandle.Target as TCustomActionControl);
                                                if (Msg.wParam != 0)
                                                {
                                                    if (ObjectHandle.IsAllocated)
                                                    {
                                                        ObjectHandle.Free();
                                                    }
                                                }
                                            }
                                            break;
                                        default:
                                            {
                                                if ((Msg.message >= WM_KEYFIRST) && (Msg.message <= WM_KEYLAST))
                                                {
                                                    // Any key press makes hotkey underlines persistent
                                                    // for the rest of the loop.
                                                    if (!(PersistentHotKeys))
                                                    {
                                                        PersistentHotKeys = true;
                                                    }

                                                    // Alt closes the menu and is passed on normally.
                                                    if (Msg.message == WM_SYSKEYDOWN && Msg.wParam == VK_MENU)
                                                    {
                                                        CloseMenu();
                                                        FCancelMenu = true;
                                                        Windows.TranslateMessage(ref Msg);
                                                        Windows.DispatchMessage(ref Msg);
                                                    }
                                                    else
                                                    {
                                                        // F1 is dispatched only with Ctrl held outside
                                                        // design mode; all other keys go to the top menu as
                                                        // VCL messages, where handlers such as WMKeyDown act
                                                        // on them.
                                                        if (!(Msg.wParam == VK_F1 && ((Forms.KeyboardStateToShiftState() != TShiftState.ssCtrl) || DesignMode)))
                                                        {
                                                            TMessage LMessage = new TMessage(Msg.message, Msg.wParam, Msg.lParam);
                                                            object MessageObject = LMessage;
                                                            FPopupStack.Peek().Dispatch(ref MessageObject);
                                                        }
                                                    }
                                                }
                                                else if ((Msg.message >= WM_MOUSEFIRST) && (Msg.message <= WM_MOUSELAST))
                                                {
                                                    ProcessMouseMsg(ref Msg);
                                                }
                                                else
                                                {
                                                    Windows.TranslateMessage(ref Msg);
                                                    Windows.DispatchMessage(ref Msg);
                                                }
                                            }
                                            break;
                                    }
                                    // After each handled message, a top popup that left its loop
                                    // is closed.
                                    CleanupStack();
                                }
                            } // {Loop otherwise}
                        }
                        else
                        {
                            Idle(Msg);
                        }
                    } while (FInMenuLoop);
                }
                finally
                {
                    DoneMenuLoop();
                }
            }

            return Result;
        }

        /// <summary>
        /// Removes one pending message. It returns false when the queue is empty or the message is
        /// a key message, which is removed but not dispatched. Other messages are dispatched unless
        /// they are WM_QUIT, hint or MDI messages.
        /// </summary>
        protected internal bool ProcessMessage(ref tagMSG Msg)
        {
            bool Result = false;
            if ((int)Windows.PeekMessage(out Msg, 0, 0, 0, PM_REMOVE) != 0)
            {
                Result = true;
                if (!(Msg.message == WM_QUIT) && !(Forms.Application.IsHintMsg(ref Msg)) && !(Forms.Application.IsMDIMsg(ref Msg)))
                {
                    if (Msg.message >= WM_KEYFIRST && Msg.message <= WM_KEYLAST)
                    {
                        Result = false;
                    }
                    else
                    {
                        Windows.TranslateMessage(ref Msg);
                        Windows.DispatchMessage(ref Msg);
                    }
                }
            }
            return Result;
        }

        /// <summary>
        /// Drains pending messages until the queue is empty or a key message is reached.
        /// </summary>
        protected internal void ProcessMessages()
        {
            tagMSG Msg = default(tagMSG);
            do
            {
            } while (ProcessMessage(ref Msg));
        }

        /// <summary>
        /// Handles mouse messages that are not over any menu item, then always dispatches the
        /// message.
        /// </summary>
        protected internal virtual void ProcessMouseMsg(ref tagMSG Msg)
        {
            TCustomActionControl AControl = GetMouseHoverItem(Msg);
            if (AControl == null)
            {
                switch (Msg.message)
                {
                    case WM_MOUSEMOVE:
                        {
                            if (Units.Controls.Mouse.IsDragging)
                            {
                                // Dragging out of the top popup onto an action bar or action
                                // control of the parent form ends the root's loop, so the drop can
                                // land there.
                                if (Windows.WindowFromPoint(Msg.pt) != RootMenu.PopupStack.Peek().Handle)
                                {

                                    TCustomForm LParent = Forms.GetParentForm(this, true);
                                    if (LParent != null)
                                    {
                                        TControl ChildControl = LParent.ControlAtPos(LParent.ScreenToClient(Msg.pt), false, true, false);
                                        if ((ChildControl != null) && ((ChildControl is TCustomActionBar) || (ChildControl is TCustomActionControl)))
                                        {
                                            RootMenu.FInMenuLoop = false;
                                        }
                                    }


                                }
                            }
                        }
                        break;
                    case WM_LBUTTONDOWN:
                    case WM_LBUTTONDBLCLK:
                    case WM_RBUTTONDOWN:
                    case WM_RBUTTONDBLCLK:
                    case WM_MBUTTONDOWN:
                        // A click outside the items closes the root menu on a designer surface or
                        // when the root is a popup menu.
                        if ((TComponentHelper.get_ComponentState(this) & TComponentState.csDesigning) != 0 || (RootMenu is TCustomActionPopupMenu))
                        {
                            RootMenu.CloseMenu();
                        }

                        break;

                }
            }

            Windows.DispatchMessage(ref Msg);
        }

        protected internal void SelectItem(TCustomActionControl AnItem)
        {
            if (AnItem != null)
            {
                AnItem.Selected = true;
            }
        }

        /// <summary>
        /// Moves the selection forward or backward. When this is the top menu, design mode with
        /// Ctrl swaps the item's position after CheckMove, which throws if moving is not allowed;
        /// otherwise the next item is selected. For a lower menu, an item of this bar with an
        /// action ends the top popup's loop and is selected, and any other item is keyed.
        /// </summary>
        protected internal void Select(bool Forward)
        {
            TActionClientItem NextItem = null;
            if (GetNextItem(Forward, ref NextItem))
            {
                if (Equals(RootMenu.PopupStack.Peek(), this))
                {
                    if (DesignMode && (Forms.KeyboardStateToShiftState() == TShiftState.ssCtrl))
                    {
                        if ((NextItem != null) && (Selected != null))
                        {
                            CheckMove(Selected);
                            CheckMove(NextItem);
                            Selected.Index = NextItem.Index;
                        }
                    }
                    else
                    {
                        SelectItem(NextItem.Control);
                    }
                }
                else if (Equals(NextItem.Control.Parent, this) && (NextItem.Action != null))
                {
                    RootMenu.PopupStack.Peek().FInMenuLoop = false;
                    RootMenu.FDelayItem = null;
                    NextItem.Control.Selected = true;
                }
                else
                {
                    NextItem.Control.Keyed();
                }
            }
        }

        /// <summary>
        /// Changing design mode closes an open menu before the new mode applies.
        /// </summary>
        protected internal override void SetDesignMode(bool Value)
        {
            if (DesignMode != Value)
            {
                CloseMenu();
            }

            base.SetDesignMode(Value);
        }

        protected internal override void SetParent(TWinControl AParent)
        {
            base.SetParent(AParent);
            FParentForm = Forms.GetParentForm(this, true);
        }

        /// <summary>
        /// Only a change from off to on is passed to every menu on the stack, so all open popups
        /// show hotkeys together.
        /// </summary>
        protected internal override void SetPersistentHotKeys(bool Value)
        {
            bool NewPersistent = !(Value == PersistentHotKeys) && Value;
            base.SetPersistentHotKeys(Value);
            if ((NewPersistent) && (FPopupStack != null))
            {
                for (int i = 0; i <= FPopupStack.Count() - 1; i++)
                {
                    ((TCustomActionMenuBar)FPopupStack.List[i]).PersistentHotKeys = true;
                }
            }
        }

        protected internal override void WndProc(ref TMessage Message)
        {
            int idx = Message.Msg;
            // Non-client hit tests are answered as client area before the base handler sees the
            // message.
            if (idx == WM_NCHITTEST)
            {
                Message.Result = HTCLIENT;
            }

            base.WndProc(ref Message);
        }

        #endregion Protected Methods

        #region Public Methods

        /// <summary>
        /// Defaults: default animation lasting 150 ms, a 4000 ms expand delay, no outer edge, and
        /// the screen menu font. The bar also registers itself in the unit's menu list.
        /// </summary>
        public TCustomActionMenuBar(System.ComponentModel.Component AOwner) : base(AOwner)
        {
            FAnimationStyle = TAnimationStyle.asDefault;
            EdgeOuter = TEdgeStyle.esNone;
            FExpandDelay = 4000;
            FDefaultFont = true;
            FAnimatePopups = true;
            ActnMenus.AddMenuToList(this);
            FAnimateDuration = 150;
            FUseSystemFont = true;
            Font.Assign(Forms.Screen.MenuFont);
        }

        /// <summary>
        /// Runs once: it removes the bar from the menu list, detaches from the parent menu's child
        /// link and frees the cached popup.
        /// </summary>
        public override void Dispose()
        {
            if (!(Disposed_))
            {
                ActnMenus.RemoveMenuFromList(this);
                if (FParentMenu != null)
                {
                    FParentMenu.FChildMenu = null;
                }

                FreeAndNil(ref FCachedMenu);
                base.Dispose();
                Disposed_ = true;
            }
        }

        /// <summary>
        /// Menu item controls show captions but no tooltips. A non-separator stays enabled only if
        /// its item has an action or at least one visible child item.
        /// </summary>
        public override TCustomActionControl CreateControl(TActionClientItem AnItem)
        {
            TCustomActionControl Result = base.CreateControl(AnItem);
            Result.ShowHint = false;
            AnItem.ShowCaption = true;
            if (!(Result.Separator))
            {
                Result.Enabled = ((Result.Enabled) && ((AnItem.Action != null) || ((AnItem.HasItems) && (AnItem.Items.VisibleCount() > 0))));
            }

            return Result;
        }

        /// <summary>
        /// Closes this menu. The root's delay item and mouse control are cleared and the parent
        /// stops animating popups. If only the root is on the stack, its selection is cleared;
        /// otherwise the top of the stack is popped, whichever menu that is.
        /// </summary>
        public virtual void CloseMenu()
        {
            if (RootMenu != null)
            {
                RootMenu.DelayItem = null;
                RootMenu.MouseControl = null;
            }

            if (ParentMenu != null)
            {
                ParentMenu.FAnimatePopups = false;
            }

            InMenuLoop = false;
            if (RootMenu != null && (RootMenu.PopupStack != null))
            {
                if (Equals(RootMenu.PopupStack.Peek(), RootMenu))
                {
                    InMenuLoop = false;
                    if (Selected != null)
                    {
                        Selected.Control.Selected = false;
                    }
                }
                else
                {
                    RootMenu.PopupStack.Pop();
                }
            }
        }

        public override void RecreateControls()
        {
            FreeAndNil(ref FCachedMenu);
            base.RecreateControls();
        }

        /// <summary>
        /// Popups use their root's style, so a cascade looks the same throughout.
        /// </summary>
        public override TActionBarStyle Style()
        {
            TActionBarStyle Result;

            if ((RootMenu != null) && (!(Equals(this, RootMenu))))
            {
                Result = RootMenu.Style();
            }
            else
            {
                Result = base.Style();
            }

            return Result;
        }

        /// <summary>
        /// Entry point for running the menu. OnEnterMenuLoop fires before the loop and
        /// OnExitMenuLoop always fires after it. Its flag is true when no item was chosen or the
        /// chosen action is disabled.
        /// </summary>
        public virtual void TrackMenu()
        {
            if (!(InMenuLoop))
            {
                FRootMenu = this;
                bool SendExecute = true;
                if (FOnEnterMenuLoop != null)
                {
                    FOnEnterMenuLoop(this);
                }

                try
                {
                    ProcessMenuLoop();
                    SendExecute = ((FSelectedItem == null) || !(((TCustomAction)FSelectedItem.Action).Enabled));
                    if ((!(DesignMode)) && (FSelectedItem != null))
                    {
                        // The chosen item's usage data is reset and the bar repainted before its
                        // action runs.
                        FSelectedItem.ResetUsageData();
                        Update();
                        ExecAction(FSelectedItem.Action);
                    }
                }
                finally
                {
                    if (FOnExitMenuLoop != null)
                    {
                        FOnExitMenuLoop(this, SendExecute);
                    }
                }
            }
        }
        #endregion Public Methods

        #region Public Properties

        [Browsable(false)]
        public TAnimationStyle AnimationStyle
        {
            get { return FAnimationStyle; }
        set {
                FAnimationStyle = value;
            }
        }
        [Browsable(false)]
        public bool AutoFocus
        {
            get { return FAutoFocus; }
        set {
                FAutoFocus = value;
            }
        }
        [Browsable(false)]
        public int ExpandDelay
        {
            get { return FExpandDelay; }
        set {
                FExpandDelay = value;
            }
        }

        [Browsable(false)]
        public bool InMenuLoop
        {
            get { return FInMenuLoop; }
        set {
                FInMenuLoop = value;
            }
        }
        [Browsable(false)]
        public TCustomActionControl ParentControl
        {
            get { return FParentControl; }
        set {
                FParentControl = value;
            }
        }
        [Browsable(false)]
        public TMenuStack PopupStack
        {
            get { return FPopupStack; }
        }
        [Browsable(false)]
        public TCustomActionMenuBar RootMenu
        {
            get { return FRootMenu; }
        set {
                FRootMenu = value;
            }
        }
        [Browsable(false)]
        public bool UseSystemFont
        {
            get { return FUseSystemFont; }
        set
            {
                SetUseSystemFont(value);
            }
        }

        /// <summary>
        /// Each event holds a single handler: add replaces any existing one, and remove clears it
        /// only when the same handler is passed.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public TNotifyEvent get_OnEnterMenuLoop()
        {
            TNotifyEvent value = FOnEnterMenuLoop;
            return value;
        }
        [MethodImpl(MethodImplOptions.Synchronized)]
        public void set_OnEnterMenuLoop(TNotifyEvent Value)
        {
            FOnEnterMenuLoop = Value;
        }
        [Browsable(false)]
        public event TNotifyEvent OnEnterMenuLoop
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                set_OnEnterMenuLoop(value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                if ((object)get_OnEnterMenuLoop() == (object)value)
                {
                    set_OnEnterMenuLoop(null);
                }
            }
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public TExitMenuEvent get_OnExitMenuLoop()
        {
            TExitMenuEvent value = FOnExitMenuLoop;
            return value;
        }
        [MethodImpl(MethodImplOptions.Synchronized)]
        public void set_OnExitMenuLoop(TExitMenuEvent Value)
        {
            FOnExitMenuLoop = Value;
        }
        [Browsable(false)]
        public event TExitMenuEvent OnExitMenuLoop
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                set_OnExitMenuLoop(value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                if ((object)get_OnExitMenuLoop() == (object)value)
                {
                    set_OnExitMenuLoop(null);
                }
            }
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public TGetPopupClassEvent get_OnGetPopupClass()
        {
            TGetPopupClassEvent value = FOnGetPopupClass;
            return value;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public void set_OnGetPopupClass(TGetPopupClassEvent Value)
        {
            FOnGetPopupClass = Value;
        }
        [Browsable(false)]
        public event TGetPopupClassEvent OnGetPopupClass
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                set_OnGetPopupClass(value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                if ((object)get_OnGetPopupClass() == (object)value)
                {
                    set_OnGetPopupClass(null);
                }
            }
        }
        [MethodImpl(MethodImplOptions.Synchronized)]
        public TMenuPopupEvent get_OnPopup()
        {
            TMenuPopupEvent value = FOnPopup;
            return value;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public void set_OnPopup(TMenuPopupEvent Value)
        {
            FOnPopup = Value;
        }
        [Browsable(false)]
        public event TMenuPopupEvent OnPopup
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                set_OnPopup(value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                if ((object)get_OnPopup() == (object)value)
                {
                    set_OnPopup(null);
                }
            }
        }
        #endregion

        #region Protected Properties

        /// <summary>
        /// Returns the number of milliseconds the pop-up menu animates
        /// </summary>
        protected internal int AnimateDuration
        {
            get { return FAnimateDuration; }
            set
            {
                SetAnimateDuration(value);
            }
        }

        protected internal TCustomActionControl DelayItem
        {
            get { return FDelayItem; }
            set { FDelayItem = value; }
        }

        protected internal bool Expandable
        {
            get { return FExpandable; }
            set { FExpandable = value; }
        }

        protected internal bool Expanded
        {
            get { return FExpanded; }
            set { FExpanded = value; }
        }

        protected internal TControl MouseControl
        {
            get { return FMouseControl; }
            set
            {
                SetMouseControl(value);
            }
        }

        protected internal TCustomActionMenuBar ParentMenu
        {
            get { return FParentMenu; }
            set
            {
                SetParentMenu(value);
            }
        }

        /// <summary>
        /// Returns which client item is currently selected in this menu bar.
        /// </summary>
        protected internal TActionClientItem Selected
        {
            get
            {
                TActionClientItem Result = GetSelected();
                return Result;
            }
        }

        #endregion Protected Properties

        /// <summary>
        /// Factory that creates TCustomActionMenuBar instances; Instance8 is its shared instance,
        /// and its parent factory is the dock bar's.
        /// </summary>
        [CLSCompliant(false)]
        [ComVisible(false)]
        public class MenuBarFactory : TCustomActionDockBar.DockBarFactory
        {
            public static TCustomActionMenuBar.MenuBarFactory Instance8;

            public MenuBarFactory()
                : base()
            {
                FInstanceTypeHandle = typeof(TCustomActionMenuBar).TypeHandle;
                FClassParent = TCustomActionDockBar.DockBarFactory.Instance7;
            }

            static MenuBarFactory()
            {
                Instance8 = new TCustomActionMenuBar.MenuBarFactory();
                RuntimeHelpers.RunClassConstructor(typeof(TCustomActionMenuBar).TypeHandle);
            }

            public override object CreateInstance(System.ComponentModel.Component AOwner)
            {
                object value = new TCustomActionMenuBar(AOwner);
                return value;
            }
        }
    }
}
