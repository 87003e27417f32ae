// Stand-in for the missing VCL.NET ComCtrls page control (TCustomTabControl, TPageControl,
// TTabSheet), handed on to a WinForms TabControl whose TabPages are the sheets' windows. A sheet
// joins a page control through PageControl (or by being parented to it); the active page is the
// selected tab, and changing it, by code or by a click on a tab, shows the new sheet (its OnShow).
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Elrevia.Delphi;
using WinForms = System.Windows.Forms;

namespace Elrevia.Vcl
{
    [TUnitName("Elrevia.Vcl.ComCtrls")]
    public partial class TCustomTabControl : TWinControl
    {
        public TCustomTabControl(Component AOwner) : base(AOwner) { }

        protected internal override WinForms.Control CreateWinControl(TCreateParams Params) { return new WinForms.TabControl(); }

        internal WinForms.TabControl TabControl { get { return (WinForms.TabControl)WinControl; } }
    }

    [TUnitName("Elrevia.Vcl.ComCtrls")]
    public partial class TPageControl : TCustomTabControl
    {
        internal readonly List<TTabSheet> FPages = new List<TTabSheet>();
        internal TTabSheet FActivePage;
        bool FSelecting;

        public TPageControl(Component AOwner) : base(AOwner) { }

        protected internal override void CreateWnd()
        {
            base.CreateWnd();
            TabControl.SelectedIndexChanged += SelectedIndexChanged;
            SyncTabs();
        }

        public TTabSheet ActivePage
        {
            get { return FActivePage; }
            set
            {
                if (value != null && value.FPageControl != this) return;
                ChangeActivePage(value);
                SyncTabs();
            }
        }

        /// <summary>Makes Page the active sheet, which it hears (OnShow).</summary>
        internal void ChangeActivePage(TTabSheet Page)
        {
            if (FActivePage == Page) return;
            FActivePage = Page;
            if (Page != null) Page.DoShow();
        }

        void SelectedIndexChanged(object Sender, EventArgs e)
        {
            if (FSelecting) return;
            WinForms.TabPage Tab = TabControl.SelectedTab;
            TTabSheet Page = null;
            foreach (TTabSheet p in FPages) if (p.HandleAllocated() && p.TabPage == Tab) Page = p;
            ChangeActivePage(Page);
        }

        /// <summary>Puts the sheets' tabs that have windows in page order and selects the
        /// active one's.</summary>
        internal void SyncTabs()
        {
            if (!HandleAllocated()) return;
            FSelecting = true;
            try
            {
                WinForms.TabControl.TabPageCollection Tabs = TabControl.TabPages;
                int At = 0;
                foreach (TTabSheet p in FPages)
                {
                    if (!p.HandleAllocated()) continue;
                    if (At >= Tabs.Count || Tabs[At] != p.TabPage)
                    {
                        if (p.TabPage.Parent == TabControl) Tabs.Remove(p.TabPage);
                        Tabs.Insert(At, p.TabPage);
                    }
                    At++;
                }
                if (FActivePage != null && FActivePage.HandleAllocated())
                {
                    // The tab control shows a page only when the selection changes, and a tab
                    // put in at the selected place stays hidden: the selection is made anew.
                    if (TabControl.SelectedTab == FActivePage.TabPage) TabControl.SelectedIndex = -1;
                    TabControl.SelectedTab = FActivePage.TabPage;
                }
            }
            finally { FSelecting = false; }
        }

        internal void InsertPage(TTabSheet Page)
        {
            FPages.Add(Page);
            if (FActivePage == null) ChangeActivePage(Page);
            SyncTabs();
        }

        internal void RemovePage(TTabSheet Page)
        {
            int i = FPages.IndexOf(Page);
            if (i < 0) return;
            FPages.RemoveAt(i);
            if (FActivePage == Page)
            {
                FActivePage = null;
                ChangeActivePage(FPages.Count == 0 ? null : FPages[Math.Min(i, FPages.Count - 1)]);
            }
            SyncTabs();
        }
    }

    [TUnitName("Elrevia.Vcl.ComCtrls")]
    public partial class TTabSheet : TWinControl
    {
        internal TPageControl FPageControl;
        internal TNotifyEvent FOnShow;

        public TTabSheet(Component AOwner) : base(AOwner) { }

        protected internal override WinForms.Control CreateWinControl(TCreateParams Params) { return new WinForms.TabPage(); }

        protected internal override void CreateWnd()
        {
            base.CreateWnd();
            if (FPageControl != null) FPageControl.SyncTabs();
        }

        internal WinForms.TabPage TabPage { get { return (WinForms.TabPage)WinControl; } }

        /// <summary>The page control this sheet is a page of; setting it also parents the sheet
        /// (to no control for none).</summary>
        public TPageControl PageControl
        {
            get { return FPageControl; }
            set
            {
                if (FPageControl == value) return;
                if (FPageControl != null) FPageControl.RemovePage(this);
                FPageControl = value;
                Parent = value;
                if (value != null) value.InsertPage(this);
            }
        }

        protected internal override void SetParent(TWinControl AParent)
        {
            base.SetParent(AParent);
            TPageControl Pages = AParent as TPageControl;
            if (Pages != null) PageControl = Pages;
        }

        protected internal virtual void DoShow()
        {
            if (FOnShow != null) FOnShow(this);
        }

        public override void Dispose()
        {
            if (Disposed_) return;
            PageControl = null;
            base.Dispose();
        }

        public event TNotifyEvent OnShow { add { FOnShow += value; } remove { FOnShow -= value; } }
        public TNotifyEvent get_OnShow() { return FOnShow; }
        public void set_OnShow(TNotifyEvent Value) { FOnShow = Value; }
    }
}
