// Stand-in for the missing VCL.NET Menus unit: TMenuItem, TMenu, TPopupMenu and the unit's
// hotkey and shortcut routines. A popup menu hands on to a WinForms ContextMenuStrip: each time
// it pops up, the strip's ToolStripMenuItems are built from the current menu items (caption,
// checked, enabled, visible, sub-items; "-" is a separator), and choosing one clicks the item.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.InteropServices;
using Elrevia.Delphi;
using WinForms = System.Windows.Forms;

namespace Elrevia.Vcl
{
    /// <summary>A menu entry: a caption, a click handler or action, and sub-items.</summary>
    [TUnitName("Elrevia.Vcl.Menus")]
    public partial class TMenuItem : TActionsComponent
    {
        internal readonly List<TMenuItem> FItems = new List<TMenuItem>();
        internal TMenuItem FParent;
        internal TMenu FMenu;
        internal string FCaption = "";
        internal bool FChecked, FEnabled = true, FVisible = true;
        internal TBasicAction FAction;
        internal TNotifyEvent FOnClick;

        public TMenuItem(Component AOwner) : base(AOwner) { }

        public int Count { get { return FItems.Count; } }
        public TMenuItem this[int Index] { get { return FItems[Index]; } }

        public string Caption { get { return FCaption; } set { FCaption = value ?? ""; } }
        public bool Checked { get { return FChecked; } set { FChecked = value; } }
        public bool Enabled { get { return FEnabled; } set { FEnabled = value; } }
        public bool Visible { get { return FVisible; } set { FVisible = value; } }
        public TBasicAction Action { get { return FAction; } set { FAction = value; } }

        public bool IsLine() { return FCaption == "-"; }

        public event TNotifyEvent OnClick { add { FOnClick += value; } remove { FOnClick -= value; } }
        public TNotifyEvent get_OnClick() { return FOnClick; }
        public void set_OnClick(TNotifyEvent Value) { FOnClick = Value; }

        public void Add(TMenuItem Item)
        {
            if (Item.FParent != null) Item.FParent.Remove(Item);
            FItems.Add(Item);
            Item.FParent = this;
        }

        public void Remove(TMenuItem Item)
        {
            if (FItems.Remove(Item)) Item.FParent = null;
        }

        public void Clear()
        {
            foreach (TMenuItem Item in FItems.ToArray()) Item.Dispose();
        }

        /// <summary>Runs the item: its click handler, or else its action.</summary>
        public virtual void Click()
        {
            if (!FEnabled) return;
            if (FOnClick != null) FOnClick(this);
            else if (FAction != null) FAction.Execute();
        }

        /// <summary>The menu this item belongs to, through its parents.</summary>
        public TMenu GetParentMenu()
        {
            TMenuItem Item = this;
            while (Item.FParent != null) Item = Item.FParent;
            return Item.FMenu;
        }

        public override Component GetParentComponent()
        {
            if (FParent != null && FParent.FMenu != null) return FParent.FMenu;
            return FParent;
        }

        public override bool HasParent() { return true; }

        /// <summary>Joins a menu (as a top item) or a menu item (as a sub-item).</summary>
        public override void SetParentComponent(Component Value)
        {
            if (FParent != null) FParent.Remove(this);
            if (Value is TMenu) ((TMenu)Value).Items.Add(this);
            else if (Value is TMenuItem) ((TMenuItem)Value).Add(this);
        }

        /// <summary>The item (this one or below) with that command id; the items have no
        /// window menu handles or shortcuts to look up by.</summary>
        public TMenuItem Find(int Value, TFindItemKind Kind)
        {
            if (Kind == TFindItemKind.fkCommand && Command == Value) return this;
            foreach (TMenuItem Item in FItems)
            {
                TMenuItem Found = Item.Find(Value, Kind);
                if (Found != null) return Found;
            }
            return null;
        }

        static int NextCommand;
        int FCommand;

        /// <summary>The item's command id, unique in the program.</summary>
        public int Command
        {
            get { if (FCommand == 0) FCommand = ++NextCommand; return FCommand; }
        }

        public override void Dispose()
        {
            if (Disposed_) return;
            Clear();
            if (FParent != null) FParent.Remove(this);
            base.Dispose();
        }

        /// <summary>The WinForms entry for this item as it now is: a separator for "-", else a
        /// menu item with its sub-items, which clicks this item when chosen.</summary>
        internal WinForms.ToolStripItem BuildStripItem()
        {
            if (IsLine()) return new WinForms.ToolStripSeparator();
            WinForms.ToolStripMenuItem Result = new WinForms.ToolStripMenuItem(FCaption);
            Result.Checked = FChecked;
            Result.Enabled = FEnabled;
            foreach (TMenuItem Item in FItems)
                if (Item.FVisible) Result.DropDownItems.Add(Item.BuildStripItem());
            if (FItems.Count == 0) Result.Click += delegate { Click(); };
            return Result;
        }
    }

    /// <summary>A menu: a root item whose sub-items are the menu's entries.</summary>
    [TUnitName("Elrevia.Vcl.Menus")]
    public partial class TMenu : TActionsComponent
    {
        internal readonly TMenuItem FItems;
        internal TBiDiMode FBiDiMode;

        public TMenu(Component AOwner) : base(AOwner)
        {
            FItems = new TMenuItem(this);
            FItems.FMenu = this;
        }

        public TMenuItem Items { get { return FItems; } }
        public TBiDiMode BiDiMode { get { return FBiDiMode; } set { FBiDiMode = value; } }

        public bool IsRightToLeft() { return FBiDiMode != TBiDiMode.bdLeftToRight; }

        public TMenuItem FindItem(int Value, TFindItemKind Kind) { return FItems.Find(Value, Kind); }
    }

    /// <summary>A context menu, shown by Popup over a WinForms ContextMenuStrip.</summary>
    [TUnitName("Elrevia.Vcl.Menus")]
    public partial class TPopupMenu : TMenu
    {
        internal WinForms.ContextMenuStrip FStrip;
        internal Component FPopupComponent;
        internal bool FAutoPopup = true;

        public TPopupMenu(Component AOwner) : base(AOwner) { }

        /// <summary>Whether a right click on a control pops the menu up.</summary>
        public bool AutoPopup { get { return FAutoPopup; } set { FAutoPopup = value; } }

        /// <summary>The component whose context menu this is while it pops up.</summary>
        public Component PopupComponent { get { return FPopupComponent; } set { FPopupComponent = value; } }

        /// <summary>The WinForms strip, holding the entries as they were at the last popup.</summary>
        public WinForms.ContextMenuStrip Strip
        {
            get
            {
                if (FStrip == null) FStrip = new WinForms.ContextMenuStrip();
                return FStrip;
            }
        }

        /// <summary>Rebuilds the strip from the items.</summary>
        internal void RebuildStrip()
        {
            WinForms.ContextMenuStrip s = Strip;
            s.Items.Clear();
            foreach (TMenuItem Item in FItems.FItems)
                if (Item.FVisible) s.Items.Add(Item.BuildStripItem());
        }

        /// <summary>Shows the menu at screen point (X, Y).</summary>
        public virtual void Popup(int X, int Y)
        {
            RebuildStrip();
            Strip.Show(new System.Drawing.Point(X, Y));
        }

        public override void Dispose()
        {
            if (Disposed_) return;
            if (FStrip != null) FStrip.Dispose();
            base.Dispose();
        }
    }
}

namespace Elrevia.Vcl.Units
{
    /// <summary>The Menus unit's routines: hotkeys ("&amp;X" in a caption) and shortcut texts.</summary>
    public sealed partial class Menus
    {
        /// <summary>The letters and digits a menu caption may use as its hotkey.</summary>
        public static string ValidMenuHotkeys = "1234567890QWERTYUIOPASDFGHJKLZXCVBNM";

        /// <summary>The hotkey of a caption: the character after its last single "&amp;"
        /// ("" when none; "&amp;&amp;" is a literal ampersand).</summary>
        public static string GetHotkey(string Text)
        {
            string Result = "";
            if (Text == null) return Result;
            for (int i = 0; i < Text.Length - 1; i++)
            {
                if (Text[i] != '&') continue;
                i++;
                if (Text[i] != '&') Result = Text[i].ToString();
            }
            return Result;
        }

        /// <summary>The caption without hotkey marks: "&amp;File" gives "File", "A&amp;&amp;B"
        /// gives "A&amp;B", and a trailing "(&amp;X)" goes altogether.</summary>
        public static string StripHotkey(string Text)
        {
            if (Text == null) return "";
            System.Text.StringBuilder Result = new System.Text.StringBuilder();
            for (int i = 0; i < Text.Length; i++)
            {
                if (Text[i] == '&')
                {
                    if (i > 0 && i + 2 < Text.Length && Text[i - 1] == '(' && Text[i + 2] == ')')
                    {
                        Result.Length--;
                        i += 2;
                        continue;
                    }
                    if (i + 1 < Text.Length) i++;
                    else continue;
                }
                Result.Append(Text[i]);
            }
            return Result.ToString();
        }

        const int scShift = 0x2000, scCtrl = 0x4000, scAlt = 0x8000;

        /// <summary>The text of a shortcut: the modifier names then the key's name, e.g. Ctrl
        /// with key 'C'. Names are the Consts resource strings; "" for no shortcut.</summary>
        public static string ShortCutToText(TShortCut ShortCut)
        {
            int Key = (ushort)ShortCut & 0xFF;
            string Name;
            if (Key >= 0x30 && Key <= 0x39) Name = ((char)Key).ToString();
            else if (Key >= 0x41 && Key <= 0x5A) Name = ((char)Key).ToString();
            else if (Key >= 0x60 && Key <= 0x69) Name = ((char)(Key - 0x60 + '0')).ToString();
            else if (Key >= 0x70 && Key <= 0x87) Name = "F" + (Key - 0x6F);
            else
            {
                switch (Key)
                {
                    case 0x08: Name = Consts.SmkcBkSp; break;
                    case 0x09: Name = Consts.SmkcTab; break;
                    case 0x0D: Name = Consts.SmkcEnter; break;
                    case 0x1B: Name = Consts.SmkcEsc; break;
                    case 0x20: Name = Consts.SmkcSpace; break;
                    case 0x21: Name = Consts.SmkcPgUp; break;
                    case 0x22: Name = Consts.SmkcPgDn; break;
                    case 0x23: Name = Consts.SmkcEnd; break;
                    case 0x24: Name = Consts.SmkcHome; break;
                    case 0x25: Name = Consts.SmkcLeft; break;
                    case 0x26: Name = Consts.SmkcUp; break;
                    case 0x27: Name = Consts.SmkcRight; break;
                    case 0x28: Name = Consts.SmkcDown; break;
                    case 0x2D: Name = Consts.SmkcIns; break;
                    case 0x2E: Name = Consts.SmkcDel; break;
                    default: return "";
                }
                Name = Res(Name);
            }
            string Result = "";
            if (((ushort)ShortCut & scShift) != 0) Result += Res(Consts.SmkcShift);
            if (((ushort)ShortCut & scCtrl) != 0) Result += Res(Consts.SmkcCtrl);
            if (((ushort)ShortCut & scAlt) != 0) Result += Res(Consts.SmkcAlt);
            return Result + Name;
        }

        static string Res(string Key) { return Elrevia.Delphi.Units.System.LoadResString(typeof(Consts), Key); }
    }
}
