/*
 * Implements action-manager popup menus, the drop-shadow strips they show, and a tool dock form
 * that passes dialog characters to the application's main form. A TCustomActionPopupMenu is built
 * from an action client's items. CreateControl hides unused items and marks the menu expandable,
 * and CreateControls then adds an expand button whose click, or a keystroke, runs Expand to reveal
 * them. Showing the menu runs VisibleChanging, which sizes and places it on the monitor, and
 * CMVisibleChanged, which attaches two TShadowWindow strips to its right and bottom edges. Each
 * strip copies the screen under its bounds while hidden and paints a darkened copy. Each class has
 * a nested factory singleton linked to its base class's factory, so instances can be created
 * through a class reference.
 */
namespace Elrevia.Vcl {
  using Elrevia.Delphi;
  using System;
  using System.ComponentModel;
  using System.Runtime;
  using System.Runtime.CompilerServices;
  using System.Runtime.InteropServices;
  using System.Security.Permissions;
  using Elrevia.Vcl.Units;
  
  /* unit Elrevia.Vcl.ActnMan */
  [TUnitName("Elrevia.Vcl.ActnMan")]
  public class TXToolDockForm : TToolDockForm {
    
    /// <summary>
    /// Class-reference factory for TXToolDockForm. FClassParent chains it to the base form factory,
    /// so the factory objects mirror the class hierarchy.
    /// </summary>
    [ComVisible(false)]
    [CLSCompliant(false)]
    public class ToolDockFormFactory : TToolDockForm.ToolDockFormFactoryBase {
      public static ToolDockFormFactory Instance;
      
      /// <summary>
      /// Creates the singleton before anything can ask for it. It then runs TXToolDockForm's static
      /// constructor, which in turn initializes the unit type.
      /// </summary>
      static ToolDockFormFactory() {
        Instance = new ToolDockFormFactory();
        RuntimeHelpers.RunClassConstructor(typeof(TXToolDockForm).TypeHandle);
      }
      
      public ToolDockFormFactory() {
        FInstanceTypeHandle = typeof(TXToolDockForm).TypeHandle;
        FClassParent = TToolDockForm.ToolDockFormFactoryBase.Instance;
      }
      
      public override Object CreateInstance(Component AOwner) {
        Object result = default(Object);
        result = new TXToolDockForm(AOwner);
        return result;
      }
      
      public override Object CreateInstance(Component AOwner, [DefaultParameterValue(0)] int Dummy, [In][DefaultParameterValue(default(WriterFlags))] WriterFlags BorderIcons) {
        Object result = default(Object);
        result = new TXToolDockForm(AOwner, Dummy, BorderIcons);
        return result;
      }
    }
    
    /// <summary>
    /// Offers a dialog character to the main form first, so the main form's accelerators still work
    /// while this floating dock form has focus. The inherited handling runs only when the main form
    /// left Result at zero, meaning nothing there consumed the key.
    /// </summary>
    [MessageMethod(45062)]
    public virtual void CMDialogChar(ref TWMKey Message) {
        // TXToolDockForm.CMDialogChar
        if (Elrevia.Vcl.Units.Forms.Application.MainForm != null) {
            TForm MainForm = Elrevia.Vcl.Units.Forms.Application.MainForm;
            // Dispatch takes an object by reference, so the message is boxed, dispatched and cast
            // back so that any Result the main form set is kept.
            object Msg = Message;
            MainForm.Dispatch(ref Msg);
            Message = Msg as TWMKey;
        }
        if (Message.Result == 0) {
            base.CMDialogChar(ref Message);
        }
    }
    
    static TXToolDockForm() {
        // TXToolDockForm
        RuntimeHelpers.RunClassConstructor(typeof(Elrevia.Vcl.Units.ActnMan).TypeHandle);
    }
    
    public TXToolDockForm(Component AOwner) : base(AOwner) {
    }
    
    [TIdentifier("CreateNew")]
    public TXToolDockForm(Component AOwner, [DefaultParameterValue(0)] int Dummy, [In][DefaultParameterValue(default(WriterFlags))] WriterFlags BorderIcons) : base(AOwner, Dummy, BorderIcons) {
    }
  }
  
  /* unit Elrevia.Vcl.ActnMenus */
  [TUnitName("Elrevia.Vcl.ActnMenus")]
  public class TCustomActionPopupMenu : TCustomActionMenuBar {
    
    /// <summary>
    /// Class-reference factory for popup menus, chained through FClassParent to the menu bar
    /// factory.
    /// </summary>
    [ComVisible(false)]
    [CLSCompliant(false)]
    public class PopupMenuFactory : TCustomActionMenuBar.MenuBarFactory {
      public static PopupMenuFactory Instance9;
      
      static PopupMenuFactory() {
        Instance9 = new PopupMenuFactory();
        RuntimeHelpers.RunClassConstructor(typeof(TCustomActionPopupMenu).TypeHandle);
      }
      
      public PopupMenuFactory() {
        FInstanceTypeHandle = typeof(TCustomActionPopupMenu).TypeHandle;
        FClassParent = TCustomActionMenuBar.MenuBarFactory.Instance8;
      }
      
      public override Object CreateInstance(Component AOwner) {
        Object result = default(Object);
        result = new TCustomActionPopupMenu(AOwner);
        return result;
      }
    }
    
    private const uint WS_CHILD = 0x40000000;
    private const uint WS_POPUP = 0x80000000;
    private const uint WS_CLIPSIBLINGS = 0x04000000;
    private const uint WS_CLIPCHILDREN = 0x02000000;
    private const uint CS_VREDRAW = 0x0001;
    private const uint CS_DBLCLKS = 0x0008;
    private const uint CS_SAVEBITS = 0x0800;
    private const uint WS_EX_TOPMOST = 0x00000008;
    private const uint SPI_GETMENUDROPALIGNMENT = 0x001B;
    private const uint SPI_GETDROPSHADOW = 0x1024;
    private const uint WM_NCPAINT = 0x0085;
    private const uint SND_ASYNC = 0x0001;
    private const uint SND_NODEFAULT = 0x0002;
    private const uint SND_NOSTOP = 0x0010;
    
    /// <summary>
    /// Bottom shadow strip. It is created and freed together with FRShadow in DisplayShadow, so
    /// HideShadow only checks FRShadow.
    /// </summary>
    internal TShadowWindow FBShadow;
    
    /// <summary>
    /// Created lazily by SetupExpandBtn, owned by this menu and freed in Dispose.
    /// </summary>
    internal TCustomMenuExpandBtn FExpandBtn;
    
    internal TShadowWindow FRShadow;
    
    /// <summary>
    /// Backing field for Shadow. The constructor sets it to true, and the system drop-shadow
    /// setting may then override it.
    /// </summary>
    internal Boolean FShadow;
    
    /// <summary>
    /// Only a real change recreates the window handle, so assigning the current value costs
    /// nothing.
    /// </summary>
    internal void SetShadow([In] Boolean Value) {
        if (FShadow != Value) {
            FShadow = Value;
            RecreateWnd();
        }
    }
    
    /// <summary>
    /// When the pointer leaves the menu, the highlighted item is cleared unless it has an open
    /// child bar, so the item that owns a visible submenu stays highlighted.
    /// </summary>
    [MessageMethod(45076)]
    public virtual void CMMouseLeave(ref TMessage Message) {
        // TCustomActionPopupMenu.CMMouseLeave
        base.CMMouseLeave(ref Message);
        if (!DesignMode && Selected != null && Selected.ChildActionBar == null) {
            Selected.Control.Selected = false;
        }
    }
    
    /// <summary>
    /// Shows or hides the shadow strips in step with the menu before the inherited handler runs.
    /// </summary>
    [MessageMethod(45067)]
    public virtual void CMVisibleChanged(ref TMessage Message) {
        // TCustomActionPopupMenu.CMVisibleChanged
        if (Visible) {
            DisplayShadow();
        }
        else {
            HideShadow();
        }
        base.CMVisibleChanged(ref Message);
    }
    
    /// <summary>
    /// Gives unused (initially hidden) items a border so that each run of them appears as a framed
    /// block once the menu is expanded. A null neighbour counts as not unused, so the edge is still
    /// drawn unless the item is the first or last one.
    /// </summary>
    protected internal virtual void AddEdges(TCustomMenuItem AnItem) {
        // TCustomActionPopupMenu.AddEdges
        if (AnItem != null && AnItem.ActionClient != null) {
            var Prev = FindPreviousVisibleItem(AnItem.ActionClient);
            var Next = FindNextVisibleItem(AnItem.ActionClient);
            // An unused item gets a top edge only when expanded, when the item above is not unused
            // and when it is not the first item. The bottom edge follows the same rule with the
            // item below and the last item.
            if (AnItem.ActionClient.Unused()) {
                TMenuEdges Edges = 0;
                if (FExpanded) {
                    if (!(Prev?.Unused() == true)) {
                        if (!object.Equals(AnItem.ActionClient, FindFirst())) {
                            Edges |= TMenuEdges.ebTop;
                        }
                    }
                }
                if (FExpanded) {
                    if (!(Next?.Unused() == true)) {
                        if (!object.Equals(AnItem.ActionClient, FindLast())) {
                            Edges |= TMenuEdges.ebBottom;
                        }
                    }
                }
                AnItem.Edges = Edges;
            }
            else {
                if (Prev?.Unused() == true) {
                    if (Prev.Control is TCustomMenuItem) {
                        var MenuItem = Prev.Control as TCustomMenuItem;
                        MenuItem.Edges = MenuItem.Edges | TMenuEdges.ebBottom;
                    }
                }
                if (Next?.Unused() == true) {
                    if (Next.Control is TCustomMenuItem) {
                        var MenuItem = Next.Control as TCustomMenuItem;
                        MenuItem.Edges = MenuItem.Edges | TMenuEdges.ebTop;
                    }
                }
            }
        }
    }
    
    protected internal override void DrawBackground() {
        // TCustomActionPopupMenu.DrawBackground
        base.DrawBackground();
        // Paints the whole client area in the menu colour. ClientRect already excludes the left
        // banner because GetClientRect is overridden.
        Canvas.Brush.Color = ColorMap.MenuColor;
        Canvas.FillRect(ClientRect);
    }
    
    protected internal override bool CanAutoSize(ref int NewWidth, ref int NewHeight) {
        // TCustomActionPopupMenu.CanAutoSize
        var CanAutoSizeResult = base.CanAutoSize(ref NewWidth, ref NewHeight);
        // Widens the autosized width by the right banner, because the base calculation only
        // measures the items.
        NewWidth = NewWidth + GetBannerWidth(TBarEdge.beRight);
        return CanAutoSizeResult;
    }

    protected internal override void CreateControls() {
        // TCustomActionPopupMenu.CreateControls
        base.CreateControls();
        // The expand button is added only if CreateControl hid at least one unused item
        // (FExpandable) and something is still visible. If every item is hidden, Popup expands
        // instead.
        if (!Expanded && FExpandable && FindFirstVisibleItem() != null) {
            SetupExpandBtn();
        }
    }
    
    protected internal override void CreateParams(ref TCreateParams Params) {
        // TCustomActionPopupMenu.CreateParams
        base.CreateParams(ref Params);
        // Unless the menu sits on a form, WS_CHILD is swapped for WS_POPUP so the menu is a
        // top-level window that can extend beyond its owner.
        if (!(Parent is TCustomForm)) {
            Params.Style = Params.Style & ~WS_CHILD | WS_POPUP | WS_CLIPSIBLINGS | WS_CLIPCHILDREN;
        }
        Params.WindowClass.style = CS_SAVEBITS | CS_DBLCLKS | CS_VREDRAW;
        
        // Kept topmost at run time so it floats above other windows. In the designer it stays in
        // normal z-order.
        if (!DesignMode) {
            Params.ExStyle = Params.ExStyle | WS_EX_TOPMOST;
        } 
    }
    
    /// <summary>
    /// Creates both shadow strips on first use. Reassigning Control on each call makes them take a
    /// fresh screen copy and reposition to the menu's current bounds, which matters after the menu
    /// moves or resizes.
    /// </summary>
    protected internal virtual void DisplayShadow() {
        // TCustomActionPopupMenu.DisplayShadow
        if (Shadow && !DesignMode) {
            if (FRShadow == null) {
                FRShadow = new TShadowWindow(this, TControlSide.csRight, 0);
                FBShadow = new TShadowWindow(this, TControlSide.csBottom, 0);
            }
            if (FRShadow != null) {
                FRShadow.Control = this;
                FBShadow.Control = this;
            }
        }
    }
    
    /// <summary>
    /// The menu is hidden before the action runs, so anything the action displays is not covered by
    /// the menu.
    /// </summary>
    protected internal override void ExecAction(TContainedAction Action) {
        Hide();
        base.ExecAction(Action);
    }
    
    /// <summary>
    /// Pops every popup opened above this one off the root menu's stack, which closes open
    /// submenus, before expanding this menu in full.
    /// </summary>
    protected internal void ExpandClick(Object Sender) {
        while (!object.Equals(RootMenu.PopupStack.Peek(), this)) {
            RootMenu.PopupStack.Pop();
        }
        Expand(true);
    }
    
    protected internal override TRect GetClientRect() {
        TRect result = default(TRect);
        result = base.GetClientRect();
        // Moves the client area's left edge right by the width of the left banner, so items and
        // background start after it.
        result.Left = result.Left + GetBannerWidth(TBarEdge.beLeft);
        return result;
    }
    
    [return : TAliasType(typeof(TCustomMenuExpandBtn.CustomMenuExpandBtnFactory))]
    protected internal virtual TCustomMenuExpandBtn.CustomMenuExpandBtnFactory GetExpandBtnClass() {
        // TCustomActionPopupMenu.GetExpandBtnClass
        TCustomMenuExpandBtn.CustomMenuExpandBtnFactory result = default(TCustomMenuExpandBtn.CustomMenuExpandBtnFactory);
        // Override point that lets subclasses supply a different expand button class.
        // SetupExpandBtn creates the button through it.
        result = TCustomMenuExpandBtn.CustomMenuExpandBtnFactory.Instance14;
        return result;
    }
    
    /// <summary>
    /// Checking FRShadow alone is enough because DisplayShadow always creates both strips together.
    /// </summary>
    protected internal virtual void HideShadow() {
        // TCustomActionPopupMenu.HideShadow
        if (FRShadow != null) {
            FRShadow.Hide();
            FBShadow.Hide();
        }
    }
    
    /// <summary>
    /// Child popups inherit this menu's shadow setting.
    /// </summary>
    protected internal override TCustomActionPopupMenu NewPopup() {
        TCustomActionPopupMenu result = default(TCustomActionPopupMenu);
        result = base.NewPopup();
        result.Shadow = Shadow;
        return result;
    }
    
    protected internal override void Notification(Component AComponent, TOperation Operation) {
        // TCustomActionPopupMenu.Notification
        base.Notification(AComponent, Operation);
        // When a child control is removed while this menu is not being destroyed, the control is
        // hidden so the menu no longer shows it.
        if ((TComponentHelper.get_ComponentState(this) & TComponentState.csDestroying) == 0 && Operation == TOperation.opRemove && AComponent is TControl) {
            var Item = AComponent as TControl;
            Item.Visible = false;
        }
    }
    
    /// <summary>
    /// Places the popup on screen. A standalone popup, with no owner bar or parent item, is only
    /// kept within the monitor nearest its current position. A submenu is placed next to its parent
    /// item and then moved to stay within that monitor's work area.
    /// </summary>
    protected internal virtual void PositionPopup(TCustomActionBar AnOwner, TCustomActionControl ParentItem) {
        // TCustomActionPopupMenu.PositionPopup
        if (AnOwner == null || ParentItem == null) {
            var Monitor = Elrevia.Vcl.Units.Forms.Screen.MonitorFromPoint(Elrevia.Vcl.Units.Types.Point(Left, Top), TMonitorDefaultTo.mdNearest);
            TPoint TargetPos = default(TPoint);
            TargetPos.X = Left;
            TargetPos.Y = Top;
            // Keeps the right edge on the monitor. For example, with the monitor at Left 0 and
            // Width 1920, a 200-wide popup at Left 1800 gives 2000 > 1920, so X becomes 1720.
            if (Left + Width > Monitor.Left + Monitor.Width) {
                TargetPos.X = Monitor.Left + Monitor.Width - Width;
            }
            if (Left < Monitor.Left) {
                TargetPos.X = Monitor.Left;
            }
            
            // If the bottom runs past Top + Bottom of the work area, the popup flips so that it
            // ends at its requested Top instead of starting there.
            if (Top + Height > Monitor.WorkareaRect.Top + Monitor.WorkareaRect.Bottom) {
                TargetPos.Y = Top - Height;
            }
            if (Top < Monitor.WorkareaRect.Top) {
                var R = Monitor.WorkareaRect;
                TargetPos.Y = R.Top;
            }
            //always aligned to the top
            if (TargetPos.Y < Monitor.WorkareaRect.Top) {
                var R = Monitor.WorkareaRect;
                TargetPos.Y = R.Top;
            }
            SetBounds(TargetPos.X, TargetPos.Y, Width, Height);
        }
        else {
            TPoint TargetPos = default(TPoint);
            switch (AnOwner.Orientation) {
                // A horizontal bar drops the popup below the parent item, 1 pixel right of the
                // item's left edge.
                case TBarOrientation.boLeftToRight:
                    TargetPos = AnOwner.ClientToScreen(Elrevia.Vcl.Units.Types.Point(ParentItem.Left + 1, ParentItem.Top + ParentItem.Height));
                    break;
                // A right-to-left bar also drops it below the item, but lines up the popup's right
                // edge with the item's right edge.
                case TBarOrientation.boRightToLeft:
                    TargetPos = AnOwner.ClientToScreen(Elrevia.Vcl.Units.Types.Point(ParentItem.Left - Width + ParentItem.Width, ParentItem.Top + ParentItem.Height));
                    break;
                // A vertical menu opens the popup to the right of the parent item, level with the
                // item's top.
                default:
                    TargetPos = ParentItem.Parent.ClientToScreen((ParentItem.BoundsRect).TopLeft);
                    TargetPos.X = TargetPos.X + ParentItem.Width;
                    break;
            }
            LongBool FlipAnim = (LongBool)(-1);
            Elrevia.Vcl.Units.Windows.SystemParametersInfo(SPI_GETMENUDROPALIGNMENT, 0, ref FlipAnim, 0);
            TRect WindowRect = default(TRect);
            // The parent item's screen rectangle picks the monitor, so a submenu stays on the
            // screen of the item that opened it.
            WindowRect.TopLeft = ParentItem.Parent.ClientToScreen((ParentItem.BoundsRect).TopLeft);
            WindowRect.BottomRight = ParentItem.Parent.ClientToScreen((ParentItem.BoundsRect).BottomRight);
            var Monitor = Elrevia.Vcl.Units.Forms.Screen.MonitorFromRect(WindowRect, TMonitorDefaultTo.mdNearest);
            //cutting at the left
            if (TargetPos.X < Monitor.Left) {
                TargetPos.X = Monitor.Left;
            }
            // Right limit is the work area's Right plus its Left when Left is positive. For
            // example, with work area 0..1920, a 300-wide popup at X 1700 gives 2000 > 1920, so X
            // becomes 1620.
            if (TargetPos.X + Width > AddPositive(Monitor.WorkareaRect.Left, Monitor.WorkareaRect.Right)) {
                TargetPos.X = AddPositive(Monitor.WorkareaRect.Left, Monitor.WorkareaRect.Right) - Width;
                //cutting at the right
                if (ParentItem is TCustomMenuItem) {
                    if (TargetPos.X + Width > Monitor.WorkareaRect.Left + Monitor.WorkareaRect.Right - AnOwner.Left + AnOwner.Width) {
                        TargetPos.X = AnOwner.Left - Width + 2;
                    }
                }
            }
            // A popup taller than the work area's bottom coordinate is placed at the monitor's
            // top.
            if (Height > Monitor.WorkareaRect.Bottom) {
                TargetPos.Y = Monitor.Top; //try align with the monitor top
            }
            //more than one screen long?! Oh please...
            else {
                // If the bottom overflows, a menu button's popup moves above the button. Any other
                // parent item's popup is raised so its bottom sits 3 pixels below the item's
                // bottom: Y 900, Height 300 and item height 20 give 900 - 300 + 20 + 3 = 623.
                if (TargetPos.Y + Height > AddPositive(Monitor.WorkareaRect.Top, Monitor.WorkareaRect.Bottom)) {
                    if (ParentItem is TCustomMenuButton) {
                        TargetPos.Y = TargetPos.Y - ParentItem.Height - Height;
                    }
                    else {
                        TargetPos.Y = TargetPos.Y - Height + ParentItem.Height + 3;
                    }
                }
            }
            SetBounds(TargetPos.X, TargetPos.Y, Width, Height);
        }
    }
    
    /// <summary>
    /// Keeps the control colour in line with the menu colour of the new map. Popup reassigns
    /// ColorMap to itself to run this.
    /// </summary>
    protected internal override void SetColorMap(TCustomActionBarColorMap Value) {
        // TCustomActionPopupMenu.SetColorMap
        base.SetColorMap(Value);
        if (ColorMap != null) {
            Color = ColorMap.MenuColor;
        }
    }
    
    protected internal void SetupExpandBtn() {
        // TCustomActionPopupMenu.SetupExpandBtn
        if (FExpandBtn == null) {
            // The button is parented to this menu and aligned with alCustom, so the menu positions
            // it itself. It is made transparent when the action client has a background whose
            // layout is outside the blClient..blAligned range (blAligned excluded).
            FExpandBtn = GetExpandBtnClass().CreateInstance(this) as TCustomMenuExpandBtn;
            FExpandBtn.Align = TAlign.alCustom;
            FExpandBtn.AutoScroll = true;
            FExpandBtn.Parent = this;
            FExpandBtn.ArrowSize = 2;
            FExpandBtn.Hint = Elrevia.Delphi.Units.System.LoadResString(typeof(Elrevia.Vcl.Units.Consts), "Elrevia.Vcl.Consts:SExpand");
            FExpandBtn.ArrowType = TArrowType.atArrows;
            FExpandBtn.Direction = TScrollDirection.sdDown;
            FExpandBtn.Transparent = ActionClient.HasBackground() && (ActionClient.BackgroundLayout < TBackgroundLayout.blClient || ActionClient.BackgroundLayout >= TBackgroundLayout.blAligned);
            // The click runs ExpandClick, which closes deeper popups and then expands this menu.
            FExpandBtn.set_OnClick(ExpandClick);
        }
    }
    
    /// <summary>
    /// Popup menus accept only orientations from boTopToBottom through boBottomToTop. Any other
    /// value is ignored and the current orientation is kept.
    /// </summary>
    protected internal override void SetOrientation([In] TBarOrientation Value) {
        if (Value >= TBarOrientation.boTopToBottom && Value <= TBarOrientation.boBottomToTop) {
            base.SetOrientation(Value);
        }
    }
    
    /// <summary>
    /// Handles keys before the inherited bar logic. Some cases return early so the base never sees
    /// the key. The others fall through to base.WMKeyDown after their own work.
    /// </summary>
    [MessageMethod(256)]
    public virtual void WMKeyDown(ref TWMKey Message) {
        // TCustomActionPopupMenu.WMKeyDown
        TActionClientItem NewItem = default(TActionClientItem);
        int Pos = default(Int32);
        TMessage M = default(TMessage);
        switch (Message.CharCode) {
            // In the designer, inserts a separator item (caption "-") at the selected item's
            // index, then shows and selects it.
            case 109:
                if (DesignMode && Selected != null) {
                    NewItem = Items.Insert(Selected.Index) as TActionClientItem;
                    NewItem.Caption = "-";
                    NewItem.Control.Visible = true;
                    NewItem.Control.Selected = true;
                }
                break;
            // If a child menu is open, it leaves its menu loop and this menu forgets it. Otherwise
            // the original message goes to the parent menu, and its result is copied back before
            // the base handler runs.
            case 37:
                if (FChildMenu != null) {
                    FChildMenu.FInMenuLoop = false;
                    FChildMenu = null;
                    Message.Result = 0;
                }
                else if (FParentMenu != null) {
                    M = Message.OriginalMessage;
                    object Msg = M;
                    FParentMenu.Dispatch(ref Msg);
                    M = Msg as TMessage;
                    Message = new TWMKey(M);
                }
                break;
            // In the designer with Ctrl held, an empty, non-separator item with no action gets a
            // first child item. An unopened item with children is opened through Keyed, and the
            // base handler is skipped.
            case 39:
                if (Selected != null) {
                    if (DesignMode && !Selected.HasItems && !Selected.Separator && Selected.Action == null && (Elrevia.Vcl.Units.Forms.KeyboardStateToShiftState() & TShiftState.ssCtrl) != 0) {
                        Selected.Items.Add();
                        Selected.Control.Invalidate();
                    }
                    if (Selected.HasItems && Selected.ChildActionBar == null) //not expanded
                     {
                        if (Selected.Control.Enabled || DesignMode) {
                            Selected.Control.Keyed();
                            return;
                        }
                    }
                    // With no popup stack of its own, the key goes to the root menu, which then
                    // moves to the next top-level item.
                    if (FPopupStack == null)
                    //this is the original bar
                     {
                        M = Message.OriginalMessage;
                        object Msg = M;
                        RootMenu.Dispatch(ref Msg);
                        M = Msg as TMessage;
                        Message = new TWMKey(M);
                    }
                }
                else if (!object.Equals(RootMenu, this)) {
                    M = Message.OriginalMessage;
                    object Msg = M;
                    RootMenu.Dispatch(ref Msg);
                    M = Msg as TMessage;
                    Message = new TWMKey(M);
                }
                break;
            case 40:
                // On an expandable menu, this key expands the menu if pressed on the last visible
                // item or with Ctrl held. The first visible item is then selected and the base
                // handler is skipped.
                if (Message.CharCode == 40 && FExpandable) {
                    if (object.Equals(Selected, FindLastVisibleItem()) || (Elrevia.Vcl.Units.Forms.KeyboardStateToShiftState() & TShiftState.ssCtrl) != 0) {
                        FExpandBtn.Click();
                        SelectItem(FindFirstVisibleItem().Control);
                        return;
                    }
                }
                break;
            // At design time, inserts a new item at the selection, or just after it when Shift is
            // held, selects it and notifies the designer. Outside design time the key is swallowed
            // without reaching the base handler.
            case 45:
                if ((TComponentHelper.get_ComponentState(this) & TComponentState.csDesigning) != 0 && Selected != null) {
                    NewItem = Selected;
                    Pos = NewItem.Index;
                    if ((Elrevia.Vcl.Units.Forms.KeyboardStateToShiftState() & TShiftState.ssShift) != 0) {
                        Pos++;
                    }
                    NewItem = ActionClient.Items.Insert(Pos) as TActionClientItem;
                    NewItem.Control.Selected = true;
                    Elrevia.Vcl.Units.ActnMan.NotifyDesigner(this);
                }
                else {
                    return;
                }
                break;
        }
        base.WMKeyDown(ref Message);
    }
    
    /// <summary>
    /// Does the default printing first and then paints the non-client frame into the DC passed in
    /// WParam, so printed images include the menu's edges.
    /// </summary>
    [MessageMethod(791)]
    public virtual void WMPrint(ref TMessage Message) {
        // TCustomActionPopupMenu.WMPrint
        object Msg = Message;
        DefaultHandler(ref Msg);
        Message = Msg as TMessage;
        NCPaint((uint)Message.WParam);
    }
    
    [MessageMethod(792)]
    public virtual void WMPrintClient(ref TWMPrint Message) {
        // TCustomActionPopupMenu.WMPrintClient
        base.WMPrintClient(ref Message);
        // Borrows the canvas for the DC passed in the message and always restores the original
        // handle in the finally block, so later painting does not go to the printed DC.
        var SaveCanvas = Canvas.Handle;
        try {
            Canvas.Handle = Message.DC;
            Canvas.Brush.Color = ColorMap.Color;
            Canvas.FillRect(BoundsRect);
            PaintTo(Message.DC, 0, 0);
        }
        finally {
            Canvas.Handle = SaveCanvas;
        }
    }
    
    /// <summary>
    /// Runs before a visibility change. When the menu is currently hidden the change shows it, so
    /// it is prepared here before it appears.
    /// </summary>
    protected internal override void VisibleChanging() {
        // TCustomActionPopupMenu.VisibleChanging
        base.VisibleChanging();
        if (!Visible) {
            var I = default(Int32);
            var Control = FindFirstVisibleItem();
            // A separator at either end of the visible items is hidden, so the menu never starts
            // or ends with a divider line.
            if (Control?.Separator == true) {
                Control.Control.Visible = false;
            }
            Control = FindLastVisibleItem();
            if (Control?.Separator == true) {
                Control.Control.Visible = false;
            }
            
            // Outside the designer, every item's action link is updated so enabled, checked and
            // caption states are current when the menu appears.
            if (!DesignMode) {
                for (I = 0; I <= ItemCount() - 1; I++) {
                    if (Items[I].ActionLink != null) {
                        Items[I].ActionLink.Update();
                    }
                }
            }
            if (ActionClient != null) {
                // A handle must exist before AdjustSize and PositionPopup can measure and place
                // the window. Only child popups, those with a parent menu, are animated.
                HandleNeeded();
                AdjustSize();
                PositionPopup(FParentMenu, FParentControl);
                if (FParentMenu != null) {
                    Animate(true);
                }
                if ((TComponentHelper.get_ComponentState(this) & TComponentState.csDesigning) == 0 && RootMenu != null) {
                    // The first call, with no sound name, stops any sound already playing. The
                    // second plays the "MenuPopup" system sound asynchronously, with no default
                    // sound if it is undefined.
                    Elrevia.Vcl.Units.MMSystem.sndPlaySound(IntPtr.Zero, SND_NODEFAULT);
                    Elrevia.Vcl.Units.MMSystem.sndPlaySound("MenuPopup", SND_NOSTOP | SND_NODEFAULT | SND_ASYNC);
                }
            }
        }
    }
    
    public TCustomActionPopupMenu(Component AOwner) : base(AOwner) {
        // Popup menus start hidden and are not drawn on the design surface, are not aligned, stack
        // vertically, have raised edges on all four sides and size themselves to their items.
        ControlStyle |= TControlStyle.csNoDesignVisible;
        Visible = false;
        Align = TAlign.alNone;
        Orientation = TBarOrientation.boTopToBottom;
        BorderWidth = TBorderWidth.MinValue;
        EdgeBorders = TEdgeBorders.ebLeft | TEdgeBorders.ebTop | TEdgeBorders.ebRight | TEdgeBorders.ebBottom;
        EdgeInner = TEdgeStyle.esRaised;
        EdgeOuter = TEdgeStyle.esRaised;
        VertMargin = 0;
        HorzMargin = 0;
        AutoSize = true;
        // A menu owned by an action bar shares that bar's action manager.
        if (AOwner is TCustomActionBar) {
            ActionManager = (AOwner as TCustomActionBar).ActionManager;
        }
        FShadow = true;
        LongBool Result = default(LongBool);
        // On Windows 5.1 and later, the system drop-shadow setting replaces the default of true.
        // Because this goes through Shadow, a change recreates the window.
        if (Elrevia.Vcl.Units.SysUtils.CheckWin32Version(5, 1) && (int)Elrevia.Vcl.Units.Windows.SystemParametersInfo(SPI_GETDROPSHADOW, 0, ref Result, 0) != 0) {
            Shadow = (int)Result != 0;
        }
    }
    
    public override void Dispose() {
        // TCustomActionPopupMenu.Destroy
        if (!Disposed_) {
            // Detaches from the action client so the client no longer refers to this bar. Hiding
            // first removes the shadows before the expand button and the base bar are freed.
            if (ActionClient != null) {
                ActionClient.ChildActionBar = null;
            }
            Visible = false;
            object ExpandBtn_ = FExpandBtn;
            Elrevia.Vcl.Units.SysUtils.FreeAndNil(ref ExpandBtn_);
            FExpandBtn = ExpandBtn_ as TCustomMenuExpandBtn;
            base.Dispose();
            Disposed_ = true;
        }
    }
    
    public override bool DesignWndProc(ref TMessage Message) {
        bool result = default(bool);
        result = true;
        return result;
    }
    
    /// <summary>
    /// Each new item control gets its edges. While the menu is not expanded, an unused item is
    /// hidden and the menu is marked expandable, which later lets CreateControls add the expand
    /// button.
    /// </summary>
    public override TCustomActionControl CreateControl(TActionClientItem AnItem) {
        TCustomActionControl result = default(TCustomActionControl);
        result = base.CreateControl(AnItem);
        if (result is TCustomMenuItem) {
            AddEdges(result as TCustomMenuItem);
        }
        if (!Expanded && result.ActionClient.Unused()) {
            FExpandable = true;
            result.Visible = false;
        }
        return result;
    }
    
    /// <summary>
    /// Hides the menu and stores the cursor position on the root menu before the base class closes
    /// it.
    /// </summary>
    public override void CloseMenu() {
        // TCustomActionPopupMenu.CloseMenu
        Visible = false;
        if (RootMenu != null) {
            RootMenu.FMousePos = Elrevia.Vcl.Units.Controls.Mouse.CursorPos;
        }
        base.CloseMenu();
    }
    
    /// <summary>
    /// Shows the hidden items. Alignment is paused while they appear, and every visible menu item
    /// has its edges recalculated and its bounds measured again.
    /// </summary>
    protected internal override void Expand(bool Full) {
        // TCustomActionPopupMenu.Expand
        FExpanded = true;
        DisableAlign();
        try {
            if (FExpandBtn != null) {
                FExpandBtn.Visible = false;
            }
            HideShadow();
            base.Expand(Full);
            for (var I = 0; I <= Items.Count - 1; I++) {
                if (Items[I].Visible && Items[I].Control is TCustomMenuItem) {
                    AddEdges(Items[I].Control as TCustomMenuItem);
                    Items[I].Control.CalcBounds();
                }
            }
        }
        finally {
            // In the finally block, alignment comes back and a submenu is placed again next to its
            // parent control. The frame is repainted by sending WM_NCPAINT with 1, and the shadows
            // are rebuilt around the new size.
            EnableAlign();
            if (FParentControl != null) {
                PositionPopup(TComponentHelper.get_Owner(FParentControl) as TCustomActionBar, FParentControl);
            }
            Elrevia.Vcl.Units.Windows.SendMessage(Handle, WM_NCPAINT, 1, 0);
            DisplayShadow();
        }
    }
    
    /// <summary>
    /// Shows the menu as its own root at the given screen point. It does nothing when there are no
    /// items. If every item starts hidden as unused, the menu expands at once so it is not empty.
    /// </summary>
    public void Popup(int X, int Y) {
        // TCustomActionPopupMenu.Popup
        if (ItemCount() != 0) {
            ParentWindow = Elrevia.Vcl.Units.Forms.Application.Handle;
            FRootMenu = this;
            if (FindFirstVisibleItem() == null) {
                Expand(false);
            }
            SetBounds(X, Y, Width, Height);
            PersistentHotKeys = true;
            // Assigning ColorMap to itself runs SetColorMap so that Color matches the menu colour
            // before the menu is shown. Setting Visible then runs VisibleChanging, which keeps the
            // menu on the monitor, and TrackMenu runs the menu loop.
            ColorMap = ColorMap;
            Visible = true;
            TrackMenu();
        }
    }
    
    [Browsable(false)]
    public TCustomMenuExpandBtn ExpandBtn {
        get {
            TCustomMenuExpandBtn result = default(TCustomMenuExpandBtn);
            result = FExpandBtn;
            return result;
        }
        // Only replaces the field. Neither the old button nor the new one is freed or parented
        // here.
        set {
            FExpandBtn = value;
        }
    }
    
    [Browsable(false)]
    public Boolean Shadow {
        get {
            Boolean result = default(Boolean);
            result = FShadow;
            return result;
        }
        [param : In]
        set {
            SetShadow(value);
        }
    }
    
    static TCustomActionPopupMenu() {
        // TCustomActionPopupMenu
        RuntimeHelpers.RunClassConstructor(typeof(Elrevia.Vcl.Units.ActnMenus).TypeHandle);
    }
    
    /// <summary>
    /// Returns B plus A, but adds A only when it is positive. For example, (100, 1920) gives 2020
    /// and (-1920, 0) gives 0.
    /// </summary>
    private static int AddPositive(int A, int B) {
        int result = B;
        if (A > 0) {
            result += A;
        }
        return result;
    }
  }
  
  /* unit Elrevia.Vcl.ShadowWnd */
  [TUnitName("Elrevia.Vcl.ShadowWnd")]
  public class TShadowWindow : TCustomControl {
    
    /// <summary>
    /// Class-reference factory for shadow windows. It also offers a creation method that takes a
    /// side.
    /// </summary>
    [ComVisible(false)]
    [CLSCompliant(false)]
    public class ShadowWindowFactory : TCustomControl.CustomControlFactoryBase {
      public static ShadowWindowFactory Instance;
      
      static ShadowWindowFactory() {
        Instance = new ShadowWindowFactory();
        RuntimeHelpers.RunClassConstructor(typeof(TShadowWindow).TypeHandle);
      }
      
      public ShadowWindowFactory() {
        FInstanceTypeHandle = typeof(TShadowWindow).TypeHandle;
        FClassParent = TCustomControl.CustomControlFactoryBase.Instance;
      }
      
      public override Object CreateInstance(Component AOwner) {
        Object result = default(Object);
        result = new TShadowWindow(AOwner);
        return result;
      }
      
      public virtual Object CreateShadowInstance(Component AOwner, TControlSide ControlSide, [In][DefaultParameterValue(default(ResultKind))] ResultKind CreateShadow) {
        Object result = default(Object);
        result = new TShadowWindow(AOwner, ControlSide, CreateShadow);
        return result;
      }
    }
    
    private const uint WS_CHILD = 0x40000000;
    private const uint WS_POPUP = 0x80000000;
    private const uint CS_VREDRAW = 0x0001;
    private const uint CS_DBLCLKS = 0x0008;
    private const uint CS_SAVEBITS = 0x0800;
    private const uint WS_EX_TOPMOST = 0x00000008;
    
    /// <summary>
    /// The control the shadow follows. A free notification is registered on it, so Notification
    /// clears this field if the control is destroyed.
    /// </summary>
    internal TControl FControl;
    
    /// <summary>
    /// Device-dependent bitmap that holds the darkened copy of the screen under the strip. Paint
    /// draws from it.
    /// </summary>
    internal TBitmap FDesktop;
    
    internal TControlSide FSide;
    
    /// <summary>
    /// Moves the free notification from the old control to the new one, works out the control's
    /// screen top-left corner and places the strip beside it. Side must already be set, because it
    /// is read here.
    /// </summary>
    internal void SetControl([In] TControl Value) {
        if (FControl != null) {
            FControl.RemoveFreeNotification(this);
        }
        FControl = Value;
        if (FControl != null) {
            FControl.FreeNotification(this);
            TPoint P = default(TPoint);
            // A control with a parent is converted to screen coordinates. A top-level control's
            // bounds are already in screen coordinates.
            if (FControl.Parent != null) {
                P = FControl.ClientToScreen(FControl.ClientRect.TopLeft);
            }
            else {
                P = FControl.BoundsRect.TopLeft;
            }
            // Hiding first is required: SetBounds copies the screen only while the strip is
            // hidden, and a visible strip would copy itself.
            Hide();
            switch (FSide) {
                // The right strip is 4 pixels wide, starts 4 pixels below the control's top and
                // ends level with its bottom. A control at (100,50) sized 200x300 gets
                // (300,54,4,296). Controls 4 pixels high or less get no strip, which then stays
                // hidden.
                case TControlSide.csRight:
                    if (Control.Height > 4) {
                        SetBounds(P.X + Control.Width, P.Y + 4, 4, Control.Height - 4);
                    }
                    else {
                        return;
                    }
                    break;
                // The bottom strip is 4 pixels high and starts 4 pixels in from the left. The same
                // 200x300 control gets (104,350,200,4).
                case TControlSide.csBottom:
                    if (Control.Width > 4) {
                        SetBounds(P.X + 4, P.Y + Control.Height, Control.Width, 4);
                    }
                    else {
                        return;
                    }
                    break;
            }
            Show();
        }
    }
    
    /// <summary>
    /// The constructor sets ParentWindow, so the strip becomes a topmost popup window rather than a
    /// child of another control.
    /// </summary>
    protected internal override void CreateParams(ref TCreateParams Params) {
        // TShadowWindow.CreateParams
        base.CreateParams(ref Params);
        if (ParentWindow != 0) {
            Params.Style = Params.Style & ~WS_CHILD | WS_POPUP;
        }
        Params.WindowClass.style = CS_SAVEBITS | CS_DBLCLKS | CS_VREDRAW;
        Params.ExStyle = Params.ExStyle | WS_EX_TOPMOST;
    }
    
    protected internal override void Paint() {
        // TShadowWindow.Paint
        base.Paint();
        // The bitmap has the window's size from the last SetBounds, so the darkened snapshot is
        // drawn one to one.
        Canvas.StretchDraw(Elrevia.Vcl.Units.Types.Rect(0, 0, Width, Height), FDesktop);
    }
    
    /// <summary>
    /// Reports no erasing and leaves the background alone. Paint covers the whole strip, so erasing
    /// would only cause a flash.
    /// </summary>
    [MessageMethod(20)]
    public virtual void WMEraseBkgnd(ref TWMEraseBkgnd Message) {
        // TShadowWindow.WMEraseBkgnd
        Message.Result = 0;
    }
    
    protected internal override void Notification(Component AComponent, TOperation Operation) {
        // TShadowWindow.Notification
        base.Notification(AComponent, Operation);
        // If the followed control is destroyed, the reference is dropped and the strip hidden so
        // it does not hang on screen alone.
        if (Operation == TOperation.opRemove && object.Equals(AComponent, FControl)) {
            FControl = null;
            Visible = false;
        }
    }
    
    /// <summary>
    /// Returns the HLS lightness of one pixel in the snapshot. SetBounds uses it to skip pixels
    /// that are already dark.
    /// </summary>
    private static int GetLuminance
              (
                [In] TShadowWindow Self, 
                int X, 
                int Y
              ) {
        int result = default(Int32);
        ushort h = default(ushort), L = default(ushort), S = default(ushort);
        Elrevia.Vcl.Units.GraphUtil.ColorRGBToHLS((uint)Self.FDesktop.Canvas[X, Y], ref h, ref L, ref S);
        result = L;
        return result;
    }
    
    /// <summary>
    /// Changes one snapshot pixel's luminance by FadeValue. Negative values darken it.
    /// </summary>
    private static void FadePixel
                        (
                          [In] TShadowWindow Self, 
                          int X, 
                          int Y, 
                          int Multiplier, 
                          int FadeValue
                        ) {
        var PrevColor = Self.FDesktop.Canvas[X, Y];
        Self.FDesktop.Canvas[X, Y] = Elrevia.Vcl.Units.GraphUtil.ColorAdjustLuma(PrevColor, FadeValue, (LongBool)0);
    }
    
    static TShadowWindow() {
        // TShadowWindow
        RuntimeHelpers.RunClassConstructor(typeof(Elrevia.Vcl.Units.ShadowWnd).TypeHandle);
    }
    
    /// <summary>
    /// The strip defaults to the right side and starts hidden. It gets the application window as
    /// parent, which CreateParams turns into a popup style.
    /// </summary>
    public TShadowWindow(Component AOwner) : base(AOwner) {
        // TShadowWindow.Create
        Side = TControlSide.csRight;
        FDesktop = new TBitmap();
        FDesktop.HandleType = TBitmapHandleType.bmDDB;
        Hide();
        ParentWindow = Elrevia.Vcl.Units.Forms.Application.Handle;
    }
    
    /// <summary>
    /// Sets the side after the basic constructor has finished, so the strip is ready to be given a
    /// Control.
    /// </summary>
    [TIdentifier("CreateShadow")]
    public TShadowWindow(Component AOwner, TControlSide ControlSide, [In][DefaultParameterValue(default(ResultKind))] ResultKind CreateShadow) : this(AOwner) {
        // TShadowWindow.CreateShadow
        Side = ControlSide;
    }
    
    public override void Dispose() {
        // TShadowWindow.Destroy
        if (!Disposed_) {
            object Desktop_ = FDesktop;
            Elrevia.Vcl.Units.SysUtils.FreeAndNil(ref Desktop_);
            FDesktop = Desktop_ as TBitmap;
            base.Dispose();
            Disposed_ = true;
        }
    }
    
    /// <summary>
    /// When hidden, resizes the snapshot, copies the screen area under the new bounds, then darkens
    /// it. A visible strip only moves and keeps its old picture.
    /// </summary>
    public override void SetBounds(int ALeft, int ATop, int AWidth, int AHeight) {
        // TShadowWindow.SetBounds
        base.SetBounds(ALeft, ATop, AWidth, AHeight);
        if (!Visible) {
            FDesktop.Width = Width;
            FDesktop.Height = Height;
            int Y = default(Int32);
            int X = default(Int32);
            uint DesktopDC = Elrevia.Vcl.Units.Windows.GetDC(Elrevia.Vcl.Units.Windows.GetDesktopWindow());
            try {
                // Source and destination sizes match, so this copy is one to one. The desktop DC
                // is released in the finally block even if the copy fails.
                Elrevia.Vcl.Units.Windows.StretchBlt(FDesktop.Canvas.Handle, 0, 0, Width, Height, DesktopDC, Left, Top, Width, Height, Elrevia.Vcl.Units.Windows.SRCCOPY);
            }
            finally {
                Elrevia.Vcl.Units.Windows.ReleaseDC(Elrevia.Vcl.Units.Windows.GetDesktopWindow(), DesktopDC);
            }
            switch (Side) {
                case TControlSide.csRight:
                    // Column X starts at row Y = X, so the top end of the right strip is cut on a
                    // diagonal and those pixels keep the plain screen copy. Only pixels with
                    // lightness 58 or more are darkened.
                    for (X = 0; X <= Width - 1; X++) {
                        for (Y = X; Y <= Height - 1; Y++) {
                            if (GetLuminance(this, X, Y) >= 58) {
                                if (Y <= Width) {
                                    // Near the top, the fade fades out. With Width 4, pixel (0,0)
                                    // gets -58 + 0 + 40 = -18 and (3,3) gets -58 + 45 + 10 = -3.
                                    FadePixel(this, X, Y, X, -58 + X * 15 + (Width - Y) * 10);
                                }
                                else if (Y >= Height) {
                                    FadePixel(this, X, Y, X, -58 - (Width - X) * 15 - (Height - 8 - Y) * 15);
                                }
                                else {
                                    // Below the top section, the column next to the control gets
                                    // -58 and the outer column (X = 3) gets -58 + 45 = -13, so the
                                    // shadow gets lighter away from the menu.
                                    FadePixel(this, X, Y, X, -58 + X * 15);
                                }
                            }
                        }
                    }
                    break;
                case TControlSide.csBottom:
                    // Row Y covers X from Y to Width - 1 - Y, which cuts diagonals at both ends of
                    // the bottom strip. Only pixels with lightness 58 or more are darkened.
                    for (Y = 0; Y <= Height - 1; Y++) {
                        for (X = Y; X <= Width - 1 - Y; X++) {
                            if (GetLuminance(this, X, Y) >= 58) {
                                if (X <= Height) {
                                    // At the left end, with Height 4, pixel (0,0) gets -58 + 0 +
                                    // 40 = -18.
                                    FadePixel(this, X, Y, Y, -58 + Y * 15 + (Height - X) * 10);
                                }
                                else if (X >= Width - Height) {
                                    // At the right end, with Width 200 and Height 4, pixel (196,0)
                                    // gets -58 - 60 - 60 = -178 and (199,0) gets -58 - 60 + 105 =
                                    // -13.
                                    FadePixel(this, X, Y, Y, -58 - (Height - Y) * 15 - (Width - 8 - X) * 15);
                                }
                                else {
                                    // Along the middle, the row next to the menu gets -58 and row
                                    // 3 gets -58 + 45 = -13.
                                    FadePixel(this, X, Y, Y, -58 + Y * 15);
                                }
                            }
                        }
                    }
                    break;
            }
        }
    }
    
    [Browsable(false)]
    public TControl Control {
        get {
            TControl result = default(TControl);
            result = FControl;
            return result;
        }
        [param : In]
        set {
            // Assigning a control moves the strip next to it, takes a fresh screen copy and shows
            // the strip. Reassigning the same control refreshes it.
            SetControl(value);
        }
    }
    
    [Browsable(false)]
    public TControlSide Side {
        get {
            TControlSide result = default(TControlSide);
            result = FSide;
            return result;
        }
        // Only stores the side. The strip moves to the new side the next time Control is assigned.
        set {
            FSide = value;
        }
    }
  }
}
