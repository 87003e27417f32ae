/*
 * Holds the shared about-form reference, which the startup routine assigns after creating the
 * form.
 */
using Elrevia.Delphi;
using Elrevia.Delphi.Units;
using Elrevia.Vcl;
using Elrevia.Vcl.Units;

namespace AboutFrm.Units
{
  public sealed class AboutFrm
  {
    public static TAboutForm AboutForm;
  }
}
