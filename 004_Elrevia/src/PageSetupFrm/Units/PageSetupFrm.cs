/*
 * Holds the shared page-setup form reference, which application startup assigns after creating the
 * form.
 */
using Elrevia.Delphi;
using Elrevia.Delphi.Units;
using Elrevia.Vcl;
using Elrevia.Vcl.Units;
using CAD.Units;
using MainFrm.Units;

namespace PageSetupFrm.Units
{
  public sealed class PageSetupFrm
  {
    public static TPageSetupForm PageSetupForm;
  }
}
