// Stand-in for the action bar classes that the missing VCL.NET ActnMan/ActnMenus/ActnCtrls units
// declare but the first commit does not hold: the colour map base (the colours the XP colour map
// sets, told to every bar that uses the map), the main menu's buttons, the customize menu's
// add/remove items, the tool bar's "more buttons" button, the pop-up stack of a menu, and the
// published bars the forms place (TActionMainMenuBar, TActionToolBar).
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.InteropServices;
using Elrevia.Delphi;

namespace Elrevia.Vcl
{
    /// <summary>The colours an action bar is painted with.</summary>
    [TUnitName("Elrevia.Vcl.ActnMan")]
    public partial class TCustomActionBarColorMap : TActionsComponent
    {
        internal readonly List<TCustomActionBar> FClients = new List<TCustomActionBar>();
        internal TNotifyEvent FOnColorChange;
        TColor FColor, FMenuColor, FBtnFrameColor, FBtnSelectedColor, FBtnSelectedFont, FDisabledColor,
            FDisabledFontColor, FDisabledFontShadow, FFontColor, FFrameTopLeftInner, FFrameTopLeftOuter,
            FFrameBottomRightInner, FFrameBottomRightOuter, FHighlightColor, FHotColor, FHotFontColor,
            FSelectedColor, FSelectedFontColor, FShadowColor, FUnusedColor, FDesignFocus;

        public TCustomActionBarColorMap(Component AOwner) : base(AOwner) { UpdateColors(); }

        /// <summary>Resets every colour to clDefault; a colour map class sets its own.</summary>
        public virtual void UpdateColors()
        {
            FColor = FMenuColor = FBtnFrameColor = FBtnSelectedColor = FBtnSelectedFont = FDisabledColor =
                FDisabledFontColor = FDisabledFontShadow = FFontColor = FFrameTopLeftInner = FFrameTopLeftOuter =
                FFrameBottomRightInner = FFrameBottomRightOuter = FHighlightColor = FHotColor = FHotFontColor =
                FSelectedColor = FSelectedFontColor = FShadowColor = FUnusedColor = FDesignFocus = TColor.clDefault;
            Changed();
        }

        /// <summary>A bar that paints with this map.</summary>
        public void Add(TCustomActionBar ActionBar) { if (!FClients.Contains(ActionBar)) FClients.Add(ActionBar); }
        public void Remove(TCustomActionBar ActionBar) { FClients.Remove(ActionBar); }

        /// <summary>Tells OnColorChange, gives the bars the new background and repaints them.</summary>
        protected internal void Changed()
        {
            if (FOnColorChange != null) FOnColorChange(this);
            foreach (TCustomActionBar bar in FClients.ToArray())
            {
                bar.Color = FColor;
                bar.Invalidate();
            }
        }

        TColor Set(ref TColor field, TColor value) { if (field != value) { field = value; Changed(); } return value; }

        public TColor Color { get { return FColor; } set { Set(ref FColor, value); } }
        public TColor MenuColor { get { return FMenuColor; } set { Set(ref FMenuColor, value); } }
        public TColor BtnFrameColor { get { return FBtnFrameColor; } set { Set(ref FBtnFrameColor, value); } }
        public TColor BtnSelectedColor { get { return FBtnSelectedColor; } set { Set(ref FBtnSelectedColor, value); } }
        public TColor BtnSelectedFont { get { return FBtnSelectedFont; } set { Set(ref FBtnSelectedFont, value); } }
        public TColor DisabledColor { get { return FDisabledColor; } set { Set(ref FDisabledColor, value); } }
        public TColor DisabledFontColor { get { return FDisabledFontColor; } set { Set(ref FDisabledFontColor, value); } }
        public TColor DisabledFontShadow { get { return FDisabledFontShadow; } set { Set(ref FDisabledFontShadow, value); } }
        public TColor FontColor { get { return FFontColor; } set { Set(ref FFontColor, value); } }
        public TColor FrameTopLeftInner { get { return FFrameTopLeftInner; } set { Set(ref FFrameTopLeftInner, value); } }
        public TColor FrameTopLeftOuter { get { return FFrameTopLeftOuter; } set { Set(ref FFrameTopLeftOuter, value); } }
        public TColor FrameBottomRightInner { get { return FFrameBottomRightInner; } set { Set(ref FFrameBottomRightInner, value); } }
        public TColor FrameBottomRightOuter { get { return FFrameBottomRightOuter; } set { Set(ref FFrameBottomRightOuter, value); } }
        public TColor HighlightColor { get { return FHighlightColor; } set { Set(ref FHighlightColor, value); } }
        public TColor HotColor { get { return FHotColor; } set { Set(ref FHotColor, value); } }
        public TColor HotFontColor { get { return FHotFontColor; } set { Set(ref FHotFontColor, value); } }
        public TColor SelectedColor { get { return FSelectedColor; } set { Set(ref FSelectedColor, value); } }
        public TColor SelectedFontColor { get { return FSelectedFontColor; } set { Set(ref FSelectedFontColor, value); } }
        public TColor ShadowColor { get { return FShadowColor; } set { Set(ref FShadowColor, value); } }
        public TColor UnusedColor { get { return FUnusedColor; } set { Set(ref FUnusedColor, value); } }
        public TColor DesignFocus { get { return FDesignFocus; } set { Set(ref FDesignFocus, value); } }

        public TNotifyEvent get_OnColorChange() { return FOnColorChange; }
        public void set_OnColorChange(TNotifyEvent Value) { FOnColorChange = Value; }
        public event TNotifyEvent OnColorChange { add { FOnColorChange += value; } remove { FOnColorChange -= value; } }

        [ComVisible(false), CLSCompliant(false)]
        public class ColorMapFactoryBase : ClassReference
        {
            public static ColorMapFactoryBase Instance = new ColorMapFactoryBase();
            public ColorMapFactoryBase() { FInstanceTypeHandle = typeof(TCustomActionBarColorMap).TypeHandle; }
            public virtual object CreateInstance(Component AOwner) { return new TCustomActionBarColorMap(AOwner); }
        }
    }

    /// <summary>A button of the main menu bar: pressing it opens its menu through the bar's
    /// menu loop (as a menu item's release does).</summary>
    [TUnitName("Elrevia.Vcl.ActnMenus")]
    public partial class TCustomMenuButton : TCustomButtonControl
    {
        const uint CM_ITEMCLICKED = 0xB403;

        public TCustomMenuButton(Component AOwner) : base(AOwner) { }

        public TCustomActionMenuBar Menu { get { return ActionBar as TCustomActionMenuBar; } }

        protected internal override void MouseDown(TMouseButton Button, TShiftState Shift, int X, int Y)
        {
            base.MouseDown(Button, Shift, X, Y);
            if (Button == TMouseButton.mbLeft && Parent != null && !Separator)
            {
                GCHandle SelfHandle = GCHandle.Alloc(this, GCHandleType.Weak);
                Elrevia.Vcl.Units.Windows.PostMessage(Parent.Handle, CM_ITEMCLICKED, 1, (int)(IntPtr)SelfHandle);
            }
        }

        /// <summary>While its bar shows the menu of another button, pointing at this one opens
        /// this one's menu instead (as a click does).</summary>
        [MessageMethod(45075)]
        public override void CMMouseEnter(ref TMessage Message)
        {
            base.CMMouseEnter(ref Message);
            TCustomActionMenuBar bar = Menu;
            if (bar == null || !bar.InMenuLoop || bar.PopupStack == null || bar.PopupStack.Count() < 2 || Equals(bar.PopupStack.Peek().ParentControl, this)) return;
            GCHandle SelfHandle = GCHandle.Alloc(this, GCHandleType.Weak);
            Elrevia.Vcl.Units.Windows.PostMessage(Parent.Handle, CM_ITEMCLICKED, 1, (int)(IntPtr)SelfHandle);
        }

        /// <summary>The menu loop runs the chosen item; the button's own click does not.</summary>
        protected internal override void Click() { }

        [ComVisible(false), CLSCompliant(false)]
        public class CustomMenuButtonFactory : TCustomButtonControl.CustomButtonControlFactory
        {
            public static CustomMenuButtonFactory Instance = new CustomMenuButtonFactory();
            public CustomMenuButtonFactory()
            {
                FInstanceTypeHandle = typeof(TCustomMenuButton).TypeHandle;
                FClassParent = TCustomButtonControl.CustomButtonControlFactory.Instance11;
            }
            public override object CreateInstance(Component AOwner) { return new TCustomMenuButton(AOwner); }
        }
    }

    /// <summary>An item of a tool bar's customize menu that shows or hides a bar item.</summary>
    [TUnitName("Elrevia.Vcl.ActnMenus")]
    public partial class TCustomAddRemoveItem : TCustomMenuItem
    {
        public TCustomAddRemoveItem(Component AOwner) : base(AOwner) { }

        [ComVisible(false), CLSCompliant(false)]
        public class AddRemoveItemFactoryBase : TCustomMenuItem.TCustomMenuItemClass
        {
            public static AddRemoveItemFactoryBase Instance = new AddRemoveItemFactoryBase();
            public AddRemoveItemFactoryBase()
            {
                FInstanceTypeHandle = typeof(TCustomAddRemoveItem).TypeHandle;
                FClassParent = TCustomMenuItem.TCustomMenuItemClass.Instance15;
            }
            public override object CreateInstance(Component AOwner) { return new TCustomAddRemoveItem(AOwner); }
        }
    }

    /// <summary>A tool bar's "more buttons" button.</summary>
    [TUnitName("Elrevia.Vcl.ActnCtrls")]
    public partial class TCustomToolScrollBtn : TCustomUtilityButton
    {
        public TCustomToolScrollBtn(Component AOwner) : base(AOwner) { }

        [ComVisible(false), CLSCompliant(false)]
        public class ToolScrollBtnFactoryBase : TCustomUtilityButton.CustomUtilityButtonFactory
        {
            public static ToolScrollBtnFactoryBase Instance = new ToolScrollBtnFactoryBase();
            public ToolScrollBtnFactoryBase()
            {
                FInstanceTypeHandle = typeof(TCustomToolScrollBtn).TypeHandle;
                FClassParent = TCustomUtilityButton.CustomUtilityButtonFactory.Instance13;
            }
            public override object CreateInstance(Component AOwner) { return new TCustomToolScrollBtn(AOwner); }
        }
    }

    /// <summary>The open menus of a menu loop, the root menu at the bottom. A menu popped off
    /// is hidden and kept by the menu below it for its next pop-up.</summary>
    [TUnitName("Elrevia.Vcl.ActnMenus")]
    public partial class TMenuStack : TStack
    {
        internal TCustomActionMenuBar FMenu;

        public TMenuStack(TCustomActionMenuBar AMenu) { FMenu = AMenu; }

        public new TCustomActionMenuBar Peek() { return (TCustomActionMenuBar)base.Peek(); }

        /// <summary>The menu at Index, counted from the root menu (0).</summary>
        public TCustomActionMenuBar this[int Index] { get { return (TCustomActionMenuBar)List[Index]; } }

        public new TCustomActionMenuBar Pop()
        {
            TCustomActionMenuBar Result = (TCustomActionMenuBar)base.Pop();
            Result.Visible = false;
            TCustomActionPopupMenu popup = Result as TCustomActionPopupMenu;
            if (popup != null && Count() > 0)
            {
                TCustomActionMenuBar below = Peek();
                if (below.FCachedMenu != popup)
                {
                    if (below.FCachedMenu != null) below.FCachedMenu.Dispose();
                    below.FCachedMenu = popup;
                }
            }
            return Result;
        }
    }

    /// <summary>TCustomActionMenuBar's animation routines: showing or hiding, and where the
    /// menu's item is.</summary>
    public partial struct AnimationInfo
    {
        public bool Show;
        public TPoint P;
    }

    /// <summary>AnimateWindow flags of the menu animations: each pair is (menu below its item,
    /// menu above it); HideShow is (hide, show).</summary>
    public static partial class AnimationStyles
    {
        const int AW_VER_POSITIVE = 0x4, AW_VER_NEGATIVE = 0x8, AW_HIDE = 0x10000, AW_ACTIVATE = 0x20000,
            AW_SLIDE = 0x40000, AW_BLEND = 0x80000;
        public static readonly int[] UnfoldAnimationStyle = { AW_VER_POSITIVE, AW_VER_NEGATIVE };
        public static readonly int[] SlideAnimationStyle = { AW_SLIDE | AW_VER_POSITIVE, AW_SLIDE | AW_VER_NEGATIVE };
        public static readonly int[] FadeAnimationStyle = { AW_BLEND, AW_BLEND };
        public static readonly int[] HideShow = { AW_HIDE, AW_ACTIVATE };
    }

    [TUnitName("Elrevia.Vcl.ActnMenus")]
    public partial class TCustomActionMainMenuBar : TCustomActionMenuBar
    {
        public TCustomActionMainMenuBar(Component AOwner) : base(AOwner) { }

        /// <summary>As with a Windows menu, a button pressed over no menu item (elsewhere in the
        /// window, say) closes the menus and goes no further.</summary>
        protected internal override void ProcessMouseMsg(ref tagMSG Msg)
        {
            switch (Msg.message)
            {
                case Elrevia.Vcl.Units.Messages.WM_LBUTTONDOWN: case Elrevia.Vcl.Units.Messages.WM_LBUTTONDBLCLK: case Elrevia.Vcl.Units.Messages.WM_RBUTTONDOWN:
                case Elrevia.Vcl.Units.Messages.WM_RBUTTONDBLCLK: case Elrevia.Vcl.Units.Messages.WM_MBUTTONDOWN:
                    if (GetMouseHoverItem(Msg) == null) { CloseMenu(); return; }
                    break;
            }
            base.ProcessMouseMsg(ref Msg);
        }
    }

    /// <summary>The main menu bar a form places.</summary>
    [TUnitName("Elrevia.Vcl.ActnMenus")]
    public partial class TActionMainMenuBar : TCustomActionMainMenuBar
    {
        public TActionMainMenuBar(Component AOwner) : base(AOwner) { }
    }

    /// <summary>The tool bar a form places.</summary>
    [TUnitName("Elrevia.Vcl.ActnCtrls")]
    public partial class TActionToolBar : TCustomActionToolBar
    {
        public TActionToolBar(Component AOwner) : base(AOwner) { }
    }
}
