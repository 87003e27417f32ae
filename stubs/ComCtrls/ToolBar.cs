// Stand-in for the missing VCL.NET ComCtrls tool bar (TToolBar, TToolButton), as the first-commit
// ComCtrls unit's drop-down menu hooks use it: a tool bar's buttons are the tool buttons placed on
// it, in order; clicking one runs it, and a drop-down menu shown for a button (FTempMenu) can be
// cancelled.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Elrevia.Delphi;

namespace Elrevia.Vcl
{
    [TUnitName("Elrevia.Vcl.ComCtrls")]
    public partial class TToolButton : TGraphicControl
    {
        internal bool FGrouped;

        public TToolButton(Component AOwner) : base(AOwner) { }

        /// <summary>Whether arrow keys and the mouse move a drop-down menu on to this button.</summary>
        public bool Grouped { get { return FGrouped; } set { FGrouped = value; } }

        /// <summary>The button's position among its tool bar's buttons (-1 when on none).</summary>
        public int Index
        {
            get { TToolBar Bar = Parent as TToolBar; return Bar == null ? -1 : Bar.Buttons.IndexOf(this); }
        }
    }

    [TUnitName("Elrevia.Vcl.ComCtrls")]
    public partial class TToolBar : TToolWindow
    {
        /// <summary>The drop-down menu shown for a button while it is open.</summary>
        internal TPopupMenu FTempMenu;
        /// <summary>Whether the open drop-down menu ended with a choice.</summary>
        internal bool FMenuResult;
        /// <summary>Whether losing the mouse capture cancels the open drop-down menu.</summary>
        internal bool FCaptureChangeCancels = true;

        public TToolBar(Component AOwner) : base(AOwner) { }

        internal List<TToolButton> Buttons
        {
            get
            {
                List<TToolButton> Result = new List<TToolButton>();
                for (int i = 0; i < ControlCount; i++)
                {
                    TToolButton b = get_Controls(i) as TToolButton;
                    if (b != null) Result.Add(b);
                }
                return Result;
            }
        }

        public int ButtonCount { get { return Buttons.Count; } }
        public TToolButton this[int Index] { get { return Buttons[Index]; } }

        public void ClickButton(TToolButton Button) { Button.Click(); }

        /// <summary>Closes the open drop-down menu without a choice.</summary>
        public void CancelMenu()
        {
            FMenuResult = false;
            if (FTempMenu != null && FTempMenu.FStrip != null) FTempMenu.FStrip.Close();
        }
    }

    /// <summary>Walks a tool bar's buttons.</summary>
    [TUnitName("Elrevia.Vcl.ComCtrls")]
    public partial class TToolBarEnumerator { }

    /// <summary>The link between a tool button and its action.</summary>
    [TUnitName("Elrevia.Vcl.ComCtrls")]
    public partial class TToolButtonActionLink : TControlActionLink
    {
        public TToolButtonActionLink(object AClient) : base(AClient) { }
    }
}
