extern alias IxroLor;
using System;
using Elrevia.Vcl;
using IxroLor::MainFrm;
using Tests.Framework;
using VclForms = Elrevia.Vcl.Units.Forms;

namespace Tests.Editor
{
    /// <summary>IxroLor as its Main builds it: the five forms, the main form shown.</summary>
    sealed class Editor : ProgramHost
    {
        public readonly TMainForm Main;

        public static void Run(Action<Editor> body) { Run(() => new Editor(), body); }

        Editor() : base("ixrolor")
        {
            VclForms.Application.Title = "Ixrolor 1.0";
            Create(TMainForm.MainFormFactory.Instance, f => IxroLor::MainFrm.Units.MainFrm.MainForm = (TMainForm)f);
            Create(AboutFrm.TAboutForm.AboutFormFactory.Instance, f => AboutFrm.Units.AboutFrm.AboutForm = (AboutFrm.TAboutForm)f);
            Create(IxroLor::PageSetupFrm.TPageSetupForm.PageSetupFormFactory.Instance,
                f => IxroLor::PageSetupFrm.Units.PageSetupFrm.PageSetupForm = (IxroLor::PageSetupFrm.TPageSetupForm)f);
            Create(IxroLor::PrintPreviewFrm.TPrintPreviewForm.PrintPreviewFormFactory.Instance,
                f => IxroLor::PrintPreviewFrm.Units.PrintPreviewFrm.PrintPreviewForm = (IxroLor::PrintPreviewFrm.TPrintPreviewForm)f);
            Create(IxroLor::TurboOptionFrm.TTurboOptionForm.TurboOptionFormFactory.Instance,
                f => IxroLor::TurboOptionFrm.Units.TurboOptionFrm.TurboOptionForm = (IxroLor::TurboOptionFrm.TTurboOptionForm)f);
            Main = IxroLor::MainFrm.Units.MainFrm.MainForm;
            Show(Main);
        }

        protected override TCustomActionMenuBar MainMenuBar { get { return Main.ActionMainMenuBar1; } }
        protected override CAD.DrawingCanvas Canvas { get { return Main.MyCAD1; } }
        protected override TControl RectangleButton { get { return Main.sbRectangle; } }

        /// <summary>Chooses an item of a combo box as the user does in its list.</summary>
        public static void Choose(TCustomCombo combo, int index)
        {
            combo.ItemIndex = index;
            combo.Click();
            combo.Select();
        }

        /// <summary>Chooses a colour of a colour box as the user does in its list.</summary>
        public static void Choose(TCustomColorBox box, TColor color)
        {
            box.Selected = color;
            box.Click();
            box.Select();
        }

        /// <summary>Types Enter into an edit (or memo).</summary>
        public static void Enter(TWinControl edit) { edit.Perform(0x0100, 13, 0); }
    }
}
