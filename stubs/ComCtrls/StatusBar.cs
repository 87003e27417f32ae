// Stand-in for the missing VCL.NET ComCtrls status bar (TCustomStatusBar, TStatusBar,
// TStatusPanels, TStatusPanel), handed on to a WinForms StatusBar: each change of the panels
// collection (a panel added or removed, its text or width changed) lays the WinForms panels out
// again.
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using Elrevia.Delphi;
using WinForms = System.Windows.Forms;

namespace Elrevia.Vcl
{
    /// <summary>A panel of a status bar: its text and width.</summary>
    [TUnitName("Elrevia.Vcl.ComCtrls")]
    public partial class TStatusPanel : TCollectionItem
    {
        internal string FText = "";
        internal int FWidth = 50;

        public TStatusPanel(TCollection Collection) : base(Collection) { }

        public string Text { get { return FText; } set { FText = value ?? ""; Changed(false); } }
        public int Width { get { return FWidth; } set { FWidth = value; Changed(false); } }

        /// <summary>Metaclass of the status panels.</summary>
        [ComVisible(false), CLSCompliant(false)]
        public class StatusPanelClass : TCollectionItem.CollectionItemClass
        {
            public static new StatusPanelClass Instance = new StatusPanelClass();
            public StatusPanelClass() { FInstanceTypeHandle = typeof(TStatusPanel).TypeHandle; FClassParent = TCollectionItem.CollectionItemClass.Instance; }
            public override object CreateItem(TCollection Collection) { return new TStatusPanel(Collection); }
        }
    }

    /// <summary>The panels of a status bar.</summary>
    [TUnitName("Elrevia.Vcl.ComCtrls")]
    public partial class TStatusPanels : TCollection
    {
        internal readonly TCustomStatusBar FStatusBar;

        public TStatusPanels(TCustomStatusBar StatusBar) : base(TStatusPanel.StatusPanelClass.Instance) { FStatusBar = StatusBar; }

        public new TStatusPanel this[int Index] { get { return (TStatusPanel)GetItem(Index); } }
        public new TStatusPanel Add() { return (TStatusPanel)base.Add(); }

        protected internal override MarshalByRefObject GetOwner() { return FStatusBar; }
        protected internal override void Update(TCollectionItem Item) { FStatusBar.UpdatePanels(); }
    }

    [TUnitName("Elrevia.Vcl.ComCtrls")]
    public partial class TCustomStatusBar : TWinControl
    {
        internal readonly TStatusPanels FPanels;

        public TCustomStatusBar(Component AOwner) : base(AOwner)
        {
            FPanels = new TStatusPanels(this);
            Align = TAlign.alBottom;
            Height = 19;
        }

        protected internal override WinForms.Control CreateWinControl(TCreateParams Params) { return new WinForms.StatusBar(); }

        protected internal override void CreateWnd()
        {
            base.CreateWnd();
            StatusBarControl.Dock = WinForms.DockStyle.None;
            StatusBarControl.ShowPanels = true;
            UpdatePanels();
        }

        internal WinForms.StatusBar StatusBarControl { get { return (WinForms.StatusBar)WinControl; } }

        public TStatusPanels Panels { get { return FPanels; } }

        /// <summary>Lays the WinForms panels out as the panels now are.</summary>
        internal void UpdatePanels()
        {
            if (!HandleAllocated()) return;
            WinForms.StatusBar Bar = StatusBarControl;
            Bar.Panels.Clear();
            for (int i = 0; i < FPanels.Count; i++)
            {
                TStatusPanel p = FPanels[i];
                WinForms.StatusBarPanel w = new WinForms.StatusBarPanel();
                w.Text = p.Text;
                w.Width = Math.Max(0, p.Width);
                w.MinWidth = 0;
                Bar.Panels.Add(w);
            }
        }
    }

    [TUnitName("Elrevia.Vcl.ComCtrls")]
    public partial class TStatusBar : TCustomStatusBar
    {
        public TStatusBar(Component AOwner) : base(AOwner) { }
    }
}
