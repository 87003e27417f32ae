/*
 * Starts the application: it initializes it, sets its title, creates five forms through their
 * factory instances, stores each form in its unit's static field, and then runs it. The main form
 * is created first, and Run is called only after all five fields are set.
 */
using System;
using Elrevia.Vcl.Units;

namespace IxroLor.Units
{
  public sealed class IxroLor
  {
    [STAThread]
    public static void Main()
    {
      Forms.Application.Initialize();
      Forms.Application.Title = "Ixrolor 1.0";

      // CreateForm takes the form by reference as object, so a typed static field cannot be passed
      // directly. Each block therefore copies the field into an object local and casts the result
      // back with as, which stores null if the created object is not a TMainForm.
      object mainForm = MainFrm.Units.MainFrm.MainForm;
      Forms.Application.CreateForm(MainFrm.TMainForm.MainFormFactory.Instance, ref mainForm);
      MainFrm.Units.MainFrm.MainForm = mainForm as MainFrm.TMainForm;

      object aboutForm = AboutFrm.Units.AboutFrm.AboutForm;
      Forms.Application.CreateForm(AboutFrm.TAboutForm.AboutFormFactory.Instance, ref aboutForm);
      AboutFrm.Units.AboutFrm.AboutForm = aboutForm as AboutFrm.TAboutForm;

      object pageSetupForm = PageSetupFrm.Units.PageSetupFrm.PageSetupForm;
      Forms.Application.CreateForm(PageSetupFrm.TPageSetupForm.PageSetupFormFactory.Instance, ref pageSetupForm);
      PageSetupFrm.Units.PageSetupFrm.PageSetupForm = pageSetupForm as PageSetupFrm.TPageSetupForm;

      object printPreviewForm = PrintPreviewFrm.Units.PrintPreviewFrm.PrintPreviewForm;
      Forms.Application.CreateForm(PrintPreviewFrm.TPrintPreviewForm.PrintPreviewFormFactory.Instance, ref printPreviewForm);
      PrintPreviewFrm.Units.PrintPreviewFrm.PrintPreviewForm = printPreviewForm as PrintPreviewFrm.TPrintPreviewForm;

      object turboOptionForm = TurboOptionFrm.Units.TurboOptionFrm.TurboOptionForm;
      Forms.Application.CreateForm(TurboOptionFrm.TTurboOptionForm.TurboOptionFormFactory.Instance, ref turboOptionForm);
      TurboOptionFrm.Units.TurboOptionFrm.TurboOptionForm = turboOptionForm as TurboOptionFrm.TTurboOptionForm;

      Forms.Application.Run();
    }
  }
}
