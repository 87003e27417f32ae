/*
 * Holds the shared main-form reference, which startup assigns first, before the about, page-setup,
 * print-preview and option forms.
 */
using Elrevia.Delphi;
using Elrevia.Delphi.Units;
using Elrevia.Vcl;
using Elrevia.Vcl.Units;
using CAD.Units;
using AboutFrm.Units;
using PageSetupFrm.Units;
using PrintPreviewFrm.Units;
using TurboOptionFrm.Units;

namespace MainFrm.Units
{
  public sealed class MainFrm
  {
    public static TMainForm MainForm;
  }
}
