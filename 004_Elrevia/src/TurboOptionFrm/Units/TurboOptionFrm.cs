/*
 * Holds the shared option form reference, which application startup assigns as the last form it
 * creates.
 */
using Elrevia.Delphi;
using Elrevia.Delphi.Units;
using Elrevia.Vcl;
using Elrevia.Vcl.Units;
using MainFrm.Units;
using CAD.Units;

namespace TurboOptionFrm.Units
{
  public sealed class TurboOptionFrm
  {
    public static TTurboOptionForm TurboOptionForm;
  }
}
