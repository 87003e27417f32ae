/*
 * Implements the popup that a toolbar's scroll button opens. It lists the overflowed items, a
 * submenu of the default bar's and current bar's actions, and a reset entry. SetActionClient
 * builds these extra entries before handing the client to the base popup menu. Clicks on submenu
 * entries toggle or insert the matching item on the owning toolbar and force it to lay out again,
 * while the reset entry closes the menu and posts a message to the toolbar's window. Sub-popups
 * get their control classes from GetSubMenuControlClass, so submenu entries use the style's
 * add/remove control.
 */
namespace Elrevia.Vcl
{
  using Elrevia.Delphi;
  using Elrevia.Delphi.System;
  using Elrevia.Vcl.Units;
  using System;
  using System.ComponentModel;
  using System.Runtime.InteropServices;
  
  [TUnitName("Elrevia.Vcl.ActnMenus")]
  public class TCustomizeActionToolBar : TCustomActionPopupMenu
  {
    
    /// <summary>
    /// Toolbar this popup acts on, taken from the owner when the owner is a TCustomActionToolBar
    /// and null otherwise.
    /// </summary>
    internal TCustomActionToolBar FActionBar;
    /// <summary>
    /// Parent item of the add/remove submenu; GetSubMenuControlClass recognizes its children by it.
    /// </summary>
    internal TActionClientItem FAddlItem;
    /// <summary>
    /// Action behind the reset entry, owned here and freed in Dispose.
    /// </summary>
    internal TCustomAction FResetAction;
    /// <summary>
    /// Reset entry that DoItemClicked compares clicks against.
    /// </summary>
    internal TActionClientItem FResetItem;
    
    public TCustomizeActionToolBar(Component AOwner) : base(AOwner)
    {
      
      if (AOwner is TCustomActionToolBar)
      {
        this.FActionBar = AOwner as TCustomActionToolBar;
      }
    }
    
    static TCustomizeActionToolBar()
    {
      System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Elrevia.Vcl.Units.ActnMenus).TypeHandle);
    }
    
    public override void Dispose()
    {
      
      if (!Disposed_)
      {
        
        Object Obj = this.FResetAction;
        Units.SysUtils.FreeAndNil(ref Obj);
        this.FResetAction = Obj as TCustomAction;
        base.Dispose();
        Disposed_ = true;
      }
    }
    
    [Elrevia.Delphi.MessageMethod(0xb402)]
    public virtual void CMItemSelected(ref TCMItemMsg Message)
    {
      
      // Any item selection closes the whole menu.
      this.CloseMenu();
    }
    
    protected internal override bool CanAutoSize(ref int NewWidth, ref int NewHeight)
    {
      bool Result = base.CanAutoSize(ref NewWidth, ref NewHeight);
      
      // Auto-sizing is refused while sub-popups are open.
      if (this.FPopupStack != null && this.FPopupStack.Count() > 0)
      {
        Result = false;
      }
      return Result;
    }
    
    [return: TAliasType(typeof(TCustomAddRemoveItem.AddRemoveItemFactoryBase))]
    protected internal virtual TCustomAddRemoveItem.AddRemoveItemFactoryBase GetAddRemoveItemClass()
    {
      TCustomAddRemoveItem.AddRemoveItemFactoryBase Result = default(TCustomAddRemoveItem.AddRemoveItemFactoryBase);
      
      // Falls back to the first registered style when Style() returns null.
      if ((((TActionBarStyleEx) (this.Style()))) != null)
      {
        Result = ((TActionBarStyleEx) (this.Style())).GetAddRemoveItemClass(this);
      }
      else
      {
        Result = ((TActionBarStyleEx) (Elrevia.Vcl.Units.ActnMan.ActionBarStyles[0])).GetAddRemoveItemClass(this);
      }
      return Result;
    }
    
    protected internal override TActionClientItem DoItemClicked(TCustomActionControl AnItem)
    {
      TActionClientItem Result = default(TActionClientItem);
      
      TCustomActionToolBar Bar;
      TActionClientItem tmpItem;
      // A non-separator add/remove control toggles the visibility of the matching toolbar item,
      // and hiding also hides its control at once. With no match, a new item with the same action
      // is inserted at the entry's index within the submenu.
      if (!AnItem.Separator && this.GetAddRemoveItemClass().InstanceType.IsInstanceOfType(AnItem))
      {
        tmpItem = FindMatchingItem(this, AnItem.ActionClient);
        if ((Object) (tmpItem) != null)
        {
          tmpItem.Visible = !tmpItem.Visible;
          if (!tmpItem.Visible)
          {
            tmpItem.Control.Visible = false;
          }
        }
        else
        {
          tmpItem = (TActionClientItem) (this.RootMenu.ParentControl.ActionBar.ActionClient.Items.Insert(AnItem.ActionClient.Index));
          tmpItem.Action = AnItem.ActionClient.Action;
        }
        // Realign, then SetBounds with unchanged bounds, reruns the toolbar's overflow hiding;
        // this branch returns null.
        this.FActionBar.Realign();
        Bar = this.FActionBar;
        this.FActionBar.SetBounds(Bar.Left, Bar.Top, Bar.Width, Bar.Height);
      }
      else if (object.Equals(AnItem.ActionClient, this.FResetItem))
      {
        // The reset entry closes the menu first, then posts a message to the toolbar's window
        // rather than sending it, so the toolbar handles it later from its message queue.
        this.CloseMenu();
        Result = AnItem.ActionClient;
        Units.Windows.PostMessage(this.FActionBar.Handle, 0xb409, 0, 0);
      }
      else
      {
        Result = base.DoItemClicked(AnItem);
      }
      return Result;
    }
    
    protected internal override TCustomActionControl GetActionControl([In]
                                                                       int Index)
    {
      TCustomActionControl Result = default(TCustomActionControl);
      
      // An out-of-range index gives null instead of throwing.
      if (Index >= 0 && Index < this.ItemCount())
      {
        Result = ((TActionClientItem) (this.ActionClient.Items[Index])).Control;
      }
      else
      {
        Result = null;
      }
      return Result;
    }
    
    /// <summary>
    /// Empty override: base clearing is skipped, and the items stay as built.
    /// </summary>
    protected internal override void Clear()
    {
    }
    
    protected internal virtual void GetSubMenuControlClass(TCustomActionBar Sender, TActionClient AnItem, [TAliasType(typeof(TCustomActionControl.ActionControlFactory))]
                                                                                                            ref TCustomActionControl.ActionControlFactory ControlClass)
    {
      // Only children of the add/remove item use the add/remove control; clients that are not
      // TActionClientItem leave ControlClass unchanged.
      if (AnItem is TActionClientItem)
      {
        TActionClientItem CI = AnItem as TActionClientItem;
        if (object.Equals(CI.ParentItem, this.FAddlItem))
        {
          ControlClass = this.GetAddRemoveItemClass();
        }
        else
        {
          ControlClass = this.GetControlClass((TActionClientItem) (AnItem));
        }
      }
    }
    
    protected internal override TCustomActionPopupMenu NewPopup()
    {
      TCustomActionPopupMenu Result = default(TCustomActionPopupMenu);
      
      Result = base.NewPopup();
      // Each sub-popup reuses this menu's control-class rule and its shadow setting.
      Result.set_OnGetControlClass(new TGetControlClassEvent(GetSubMenuControlClass));
      Result.Shadow = this.Shadow;
      return Result;
    }
    
    protected internal override void SetActionClient([In]
                                                     TActionClient Value)
    {
      // Extra entries are added only when there is both a client and an owning toolbar, and only
      // when the default bars have an entry whose ID equals the toolbar's action client index.
      if ((Object) (Value) != null && (Object) (this.FActionBar) != null)
      {
        TActionBarItem DefaultBar = null;
        if ((Object) (this.FActionBar.ActionManager.DefaultActionBars) != null)
        {
          DefaultBar = this.FActionBar.ActionManager.DefaultActionBars.FindItemID(this.FActionBar.ActionClient.Index) as TActionBarItem;
        }
        if ((Object) (DefaultBar) != null)
        {
          // Order of the extra entries: a divider if the client already has items, then the
          // add/remove item, then, if the default bar has items, a divider when the submenu is
          // non-empty and finally the reset entry.
          if (Value.Items.Count > 0)
          {
            AddDivider(Value.Items);
          }
          this.FAddlItem = Value.Items.Add();
          this.FAddlItem.Caption = Elrevia.Delphi.Units.System.LoadResString(typeof(Elrevia.Vcl.Units.Consts), "Elrevia.Vcl.Consts:SAddRemoveButtons");
          // The submenu takes every default bar item, then the current bar's items except the
          // last, skipping actions already present; with 5 bar items, indices 0 to 3 are
          // considered.
          AddIfNotPresent(this.FAddlItem.Items, DefaultBar.Items, DefaultBar.Items.Count - 1);
          TActionBarItem AB = this.RootMenu.ParentControl.ActionBar.ActionClient as TActionBarItem;
          AddIfNotPresent(this.FAddlItem.Items, AB.Items, AB.Items.Count - 2);
          if (DefaultBar.Items.Count > 0)
          {
            this.FResetAction = new TCustomAction(this);
            {
              var ResetAction = this.FResetAction;
              ResetAction.Caption = Elrevia.Delphi.Units.System.LoadResString(typeof(Elrevia.Vcl.Units.Consts), "Elrevia.Vcl.Consts:SResetActionToolBar");
            }
            if (this.FAddlItem.Items.Count > 0)
            {
              AddDivider(Value.Items);
            }
            this.FResetItem = Value.Items.Add();
            {
              var ResetItem = this.FResetItem;
              ResetItem.Action = this.FResetAction;
              ResetItem.UsageCount = -1;
            }
          }
        }
      }
      // Customizable is switched off after the base has taken the client.
      base.SetActionClient(Value);
      this.ActionClient.Items.Customizable = false;
    }
    
    private static TActionClientItem FindMatchingItem([In]
                                                      TCustomizeActionToolBar Self, TActionClientItem MatchItem)
    {
      TActionClientItem Result = default(TActionClientItem);
      
      TActionClients Clients = default(TActionClients);
      
      int Index, Last;
      
      Result = null;
      // Searches the toolbar's own items for the first one with the same Action, so items without
      // an action match each other. Returns null when nothing matches.
      Clients = Self.RootMenu.ParentControl.ActionBar.ActionClient.Items;
      for (Index = 0, Last = Clients.Count - 1; Index <= Last; Index++)
      {
        if (object.Equals(Clients[Index].Action, MatchItem.Action))
        {
          Result = Clients[Index];
          break;
        }
      }
      return Result;
    }
    
    protected internal TActionClientItem AddlItem
    {
      get
      {
        TActionClientItem Result = default(TActionClientItem);
        
        Result = this.FAddlItem;
        return Result;
      }
    }
    
    protected internal override int ItemCount()
    {
      int Result = default(int);
      
      // Zero when there is no action client.
      if ((Object) (this.ActionClient) != null)
      {
        Result = this.ActionClient.Items.Count;
      }
      else
      {
        Result = 0;
      }
      return Result;
    }
    
    [System.ComponentModel.Browsable(false)]
    public TActionClientItem AdditionalItem
    {
      get
      {
        TActionClientItem Result = default(TActionClientItem);
        
        Result = this.FAddlItem;
        return Result;
      }
    }
    
    private static void AddDivider(TActionClients ActionClients)
    {
      
      // Appends a divider, captioned "-", with UsageCount -1.
      TActionClientItem ANewItem = ActionClients.Add();
      ANewItem.Caption = "-";
      ANewItem.UsageCount = -1;
    }
    
    private static void AddIfNotPresent(TActionClients ToItems, TActionClients FromItems, int Count)
    {
      int Index, Index2;
      
      bool ItemExists = default(bool);
      
      TActionClientItem NewItem = default(TActionClientItem);
      
      // Count is the last index to copy, inclusive, so a negative Count copies nothing. Each
      // source item whose Action is not yet in ToItems is copied without its sub-items and with
      // UsageCount -1. Duplicate actions within FromItems are skipped too, because ToItems grows
      // before the next check.
      for (Index = 0; Index <= Count; Index++)
      {
        ItemExists = false;
        for (Index2 = 0; Index2 <= ToItems.Count - 1; Index2++)
        {
          if (object.Equals(ToItems[Index2].Action, FromItems[Index].Action))
          {
            ItemExists = true;
            break;
          }
        }
        if (!ItemExists)
        {
          NewItem = ToItems.Add();
          NewItem.Assign(FromItems[Index]);
          NewItem.Items = null;
          NewItem.UsageCount = -1;
        }
      }
    }
    
    [CLSCompliant(false), ComVisible(false)]
    public class CustomizeToolBarFactory : TCustomActionPopupMenu.PopupMenuFactory
    {
      
      /// <summary>
      /// Shared factory instance, filled by the static constructor.
      /// </summary>
      public static TCustomizeActionToolBar.CustomizeToolBarFactory Instance19;
      
      public CustomizeToolBarFactory()
      {
        FInstanceTypeHandle = typeof(TCustomizeActionToolBar).TypeHandle;
        // The popup menu factory serves as the parent class.
        FClassParent = TCustomActionPopupMenu.PopupMenuFactory.Instance9;
      }
      
      static CustomizeToolBarFactory()
      {
        // Fills the shared instance before running the popup class's static constructor.
        TCustomizeActionToolBar.CustomizeToolBarFactory.Instance19 = new TCustomizeActionToolBar.CustomizeToolBarFactory();
        System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TCustomizeActionToolBar).TypeHandle);
      }
      
      public override Object CreateInstance(Component AOwner)
      {
        Object Result = null;
        
        Result = new TCustomizeActionToolBar(AOwner);
        return Result;
      }
    }
  }
}
