// Stand-in for the parts of the missing VCL.NET ActnMan unit that the first-commit action-manager
// files use but do not hold: the client list of an action client (TActionClients), the action
// bar style (which picks the colour map, controls and pop-ups a bar is built from) and its
// registry, the designer hook, the drag objects of action-bar customizing, the unit's tables and
// helpers, and the records the unit's nested routines share.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.InteropServices;
using Elrevia.Delphi;

namespace Elrevia.Vcl
{
    public delegate void TActionProc(TActionClient AClient);
    public delegate void TStyleChanged(TCustomActionManager Sender);

    /// <summary>The items of an action client (a bar's items, or an item's sub-items).</summary>
    [TUnitName("Elrevia.Vcl.ActnMan")]
    public partial class TActionClients : TActionClientsCollection
    {
        internal TCaptionOptions FCaptionOptions = TCaptionOptions.coSelective;
        internal bool FSmallIcons = true;
        internal bool FHideUnused = true;

        public TActionClients(MarshalByRefObject AOwner, [TAliasType(typeof(TCollectionItem.CollectionItemClass))] TCollectionItem.CollectionItemClass ItemClass)
            : base(AOwner, ItemClass)
        {
            AutoHotKeys = true;
            Customizable = true;
        }

        [System.Runtime.CompilerServices.IndexerName("ActionClients")]
        public new TActionClientItem this[int Index] { get { return base[Index] as TActionClientItem; } }

        public new TActionClientItem Add() { return (TActionClientItem)((TCollection)this).Add(); }

        /// <summary>The number of items that are shown.</summary>
        public int VisibleCount()
        {
            int Result = 0;
            for (int i = 0; i < Count; i++) if (this[i].Visible) Result++;
            return Result;
        }

        public TCaptionOptions CaptionOptions { get { return FCaptionOptions; } set { FCaptionOptions = value; } }
        public bool SmallIcons { get { return FSmallIcons; } set { FSmallIcons = value; } }
        public bool HideUnused { get { return FHideUnused; } set { FHideUnused = value; } }

        [ComVisible(false), CLSCompliant(false)]
        public class ActionClientsClassRef : TActionClientsCollection.ActionClientsCollectionClass
        {
            public static ActionClientsClassRef Instance = new ActionClientsClassRef();
            public ActionClientsClassRef()
            {
                FInstanceTypeHandle = typeof(TActionClients).TypeHandle;
                FClassParent = TActionClientsCollection.ActionClientsCollectionClass.Instance2;
            }
            public override object CreateInstance(MarshalByRefObject AOwner, [TAliasType(typeof(TCollectionItem.CollectionItemClass))] TCollectionItem.CollectionItemClass ItemClass)
            {
                return new TActionClients(AOwner, ItemClass);
            }
        }
    }

    /// <summary>An action bar style: the colour map and control classes bars are built from.</summary>
    [TUnitName("Elrevia.Vcl.ActnMan")]
    public abstract partial class TActionBarStyle
    {
        public abstract string GetStyleName();
        public abstract TCustomActionBarColorMap.ColorMapFactoryBase GetColorMapClass(TCustomActionBar ActionBar);
        public abstract TCustomActionControl.ActionControlFactory GetControlClass(TCustomActionBar ActionBar, TActionClientItem AnItem);
    }

    /// <summary>A style that also picks the pop-up, add/remove item and scroll button classes.</summary>
    [TUnitName("Elrevia.Vcl.ActnMan")]
    public abstract partial class TActionBarStyleEx : TActionBarStyle
    {
        public abstract TCustomActionPopupMenu.PopupMenuFactory GetPopupClass(TCustomActionBar ActionBar);
        public abstract TCustomAddRemoveItem.AddRemoveItemFactoryBase GetAddRemoveItemClass(TCustomActionBar ActionBar);
        public abstract TCustomToolScrollBtn.ToolScrollBtnFactoryBase GetScrollBtnClass();
    }

    /// <summary>The registered styles: names with their style objects.</summary>
    [TUnitName("Elrevia.Vcl.ActnMan")]
    public partial class TActionBarStyleList : TStringList
    {
        public new TActionBarStyle this[int Index] { get { return (TActionBarStyle)get_Objects(Index); } }
    }

    /// <summary>The XP look: the one style whose controls the framework holds (XPActnCtrls).</summary>
    [TUnitName("Elrevia.Vcl.XPStyleActnCtrls")]
    public partial class TXPStyleActionBars : TActionBarStyleEx
    {
        public override string GetStyleName() { return "XP Style"; }

        public override TCustomActionBarColorMap.ColorMapFactoryBase GetColorMapClass(TCustomActionBar ActionBar)
        {
            return TXPColorMap.ColorMapFactory.Instance;
        }

        /// <summary>Pop-up menus get menu items, the main menu bar menu buttons, tool bars
        /// buttons (drop-down buttons for items with sub-items).</summary>
        public override TCustomActionControl.ActionControlFactory GetControlClass(TCustomActionBar ActionBar, TActionClientItem AnItem)
        {
            if (ActionBar is TCustomActionPopupMenu) return TXPStyleMenuItem.XPStyleMenuItemFactory.XPStyleMenuItemClass;
            if (ActionBar is TCustomActionMenuBar) return TXPStyleMenuButton.MenuButtonFactory.Instance;
            if (AnItem != null && AnItem.HasItems) return TXPStyleDropDownBtn.DropDownButtonFactory.Instance22;
            return TXPStyleButton.XPStyleButtonFactory.XPStyleButtonClass;
        }

        /// <summary>A tool bar's pop-up is its customize menu; other bars get menus.</summary>
        public override TCustomActionPopupMenu.PopupMenuFactory GetPopupClass(TCustomActionBar ActionBar)
        {
            if (ActionBar is TCustomActionToolBar) return TXPStyleCustomizePopup.CustomizePopupFactory.Instance21;
            return TXPStylePopupMenu.PopupMenuFactory.Instance24;
        }

        public override TCustomAddRemoveItem.AddRemoveItemFactoryBase GetAddRemoveItemClass(TCustomActionBar ActionBar)
        {
            return TXPStyleAddRemoveItem.AddRemoveItemFactory.Instance;
        }

        public override TCustomToolScrollBtn.ToolScrollBtnFactoryBase GetScrollBtnClass()
        {
            return TXPStyleToolScrollBtn.ToolScrollBtnFactory.Instance;
        }
    }

    /// <summary>The action bar designer hook (set only inside a designer).</summary>
    public partial interface IActionBarDesigner
    {
        void Modified(TCustomActionBar ActionBar);
        void SetActiveMenu(TCustomActionMenuBar Menu);
        void SetSelection(TActionClientItem Item);
        void EditAction(TContainedAction Action);
    }

    // ---- drag objects of action-bar customizing ----

    [TUnitName("Elrevia.Vcl.ActnMan")]
    public partial class TActionDragBaseClass : TDragObject
    {
        internal TCustomActionManager FActionManager;
        public TCustomActionManager ActionManager { get { return FActionManager; } set { FActionManager = value; } }
    }

    /// <summary>Drags an action client item (a control of a bar).</summary>
    [TUnitName("Elrevia.Vcl.ActnMan")]
    public partial class TActionItemDragObject : TActionDragBaseClass
    {
        internal TActionClientItem FClientItem;
        public TActionClientItem ClientItem { get { return FClientItem; } }
    }

    /// <summary>Drags actions (from an action list).</summary>
    [TUnitName("Elrevia.Vcl.ActnMan")]
    public partial class TActionDragObject : TActionDragBaseClass
    {
        internal readonly List<TContainedAction> FActions = new List<TContainedAction>();
        public void AddAction(TContainedAction Action) { FActions.Add(Action); }
        public int ActionCount { get { return FActions.Count; } }
        public TContainedAction this[int Index] { get { return FActions[Index]; } }
    }

    /// <summary>Drags a category: its name and its actions.</summary>
    [TUnitName("Elrevia.Vcl.ActnMan")]
    public partial class TCategoryDragObject : TActionDragObject
    {
        internal string FCategory;
        public TCategoryDragObject(string Category) { FCategory = Category; }
        public string Category { get { return FCategory; } }
    }

    // ---- records shared by the unit's nested routines ----

    /// <summary>TActionClientsCollection.InternalRethinkHotkeys: the letters still free and
    /// the captions assigned so far.</summary>
    public partial struct HotkeyState
    {
        public string Available;
        public TStringList Did;
        public TStringList Doing;
        public TStringList Best;
        public int BestCount;
        public string BestAvailable;
    }

    /// <summary>TCustomActionManager.DefineProperties: the filer being written to.</summary>
    public partial struct DefinePropertiesContext
    {
        public TFiler Filer;
    }

    /// <summary>TCustomActionToolBar.HideUnusedItems: the scroll button's place and the last
    /// item shown.</summary>
    public partial struct ToolBarLayoutState
    {
        public TRect ScrollBtnBounds;
        public TActionClientItem LastItem;
    }

    /// <summary>The controls a tool bar hid because they did not fit, last hidden on top.</summary>
    public partial class HiddenItemStack : TStack { }

    /// <summary>TActionClientItem's HelpContext property (the first-commit class holds its accessors).</summary>
    public static class TActionClientItemHelper
    {
        extension(TActionClientItem Self) { public THelpContext HelpContext { get { return Self.get_HelpContext(); } } }
    }

    /// <summary>Marks TShadowWindow's CreateShadow constructor apart from Create.</summary>
    public enum ResultKind : byte { }
}

namespace Elrevia.Vcl.Units
{
    /// <summary>The ActnMan unit: the style registry, the designer hook and the unit's tables.</summary>
    public sealed partial class ActnMan
    {
        /// <summary>The registered action bar styles; the XP style is the one registered.</summary>
        public static TActionBarStyleList ActionBarStyles;
        public static string DefaultActnBarStyle;
        public static IActionBarDesigner ActionBarDesigner;

        /// <summary>An empty schedule: every item counts as used, none is hidden.</summary>
        public const string cDefaultSchedule = "";

        /// <summary>Room between rows for a horizontal separator (none, shown).</summary>
        public static readonly int[] SepSize = { 0, 2 };
        /// <summary>Drag mode of bar controls (run time, design time).</summary>
        public static readonly TDragMode[] ControlDragMode = { TDragMode.dmManual, TDragMode.dmAutomatic };
        /// <summary>Brush of a control's background (opaque, transparent).</summary>
        public static readonly TBrushStyle[] BrushStyle = { TBrushStyle.bsSolid, TBrushStyle.bsClear };

        static ActnMan()
        {
            ActionBarStyles = new TActionBarStyleList();
            TXPStyleActionBars xp = new TXPStyleActionBars();
            ActionBarStyles.AddObject(xp.GetStyleName(), xp);
            DefaultActnBarStyle = xp.GetStyleName();
        }

        public static void NotifyDesigner(TCustomActionBar ActionBar)
        {
            if (ActionBarDesigner != null) ActionBarDesigner.Modified(ActionBar);
        }

        /// <summary>Appends the actions of ActionList that are in ACategory.</summary>
        public static void AddActions(ref TContainedAction[] Actions, TCustomActionList ActionList, string ACategory)
        {
            if (ActionList == null) return;
            List<TContainedAction> list = new List<TContainedAction>(Actions ?? new TContainedAction[0]);
            for (int i = 0; i < ActionList.ActionCount; i++)
            {
                TContainedAction a = ActionList.get_Actions(i);
                if (string.Equals(a.Category, ACategory, StringComparison.OrdinalIgnoreCase)) list.Add(a);
            }
            Actions = list.ToArray();
        }

        /// <summary>Orders priority schedule rows by their usage count (the row's name).</summary>
        public static int PrioritySort(TStringList List, int Index1, int Index2)
        {
            return int.Parse(List.get_Names(Index1)).CompareTo(int.Parse(List.get_Names(Index2)));
        }
    }

    /// <summary>The ActnCtrls unit's tables.</summary>
    public sealed partial class ActnCtrls
    {
        /// <summary>How far a pressed button's arrow moves (up, down).</summary>
        public static readonly int[] Offset = { 0, 1 };
        /// <summary>Per bar orientation: the "more buttons" button's arrow and its dock side
        /// (at the end the items run towards).</summary>
        public static readonly TScrollDirection[] ArrowDirection = { TScrollDirection.sdDown, TScrollDirection.sdDown, TScrollDirection.sdRight, TScrollDirection.sdRight };
        public static readonly TAlign[] BtnAlignment = { TAlign.alRight, TAlign.alLeft, TAlign.alBottom, TAlign.alTop };
    }

    /// <summary>The ActnMenus unit: the menu being designed and the menus that are open.</summary>
    public sealed partial class ActnMenus
    {
        public static TCustomActionMenuBar ActiveMenu;
        static readonly List<TCustomActionMenuBar> MenuList = new List<TCustomActionMenuBar>();
        public static void AddMenuToList(TCustomActionMenuBar Menu) { MenuList.Add(Menu); }
        public static void RemoveMenuFromList(TCustomActionMenuBar Menu) { MenuList.Remove(Menu); }
    }

    /// <summary>The XPActnCtrls unit.</summary>
    public sealed partial class XPActnCtrls
    {
        public static bool IsMouseButtonPressed()
        {
            return (System.Windows.Forms.Control.MouseButtons & System.Windows.Forms.MouseButtons.Left) != 0;
        }
    }

    /// <summary>Units whose static setup the framework files run (they hold nothing else here).</summary>
    public sealed partial class ActnColorMaps { }
    public sealed partial class ActnList { }
    public sealed partial class ToolWin { }
    public sealed partial class ShadowWnd { }
}
