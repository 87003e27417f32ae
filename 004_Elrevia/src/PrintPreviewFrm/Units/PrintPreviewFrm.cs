/*
 * Holds the shared print-preview form reference, which application startup assigns after creating
 * the form.
 */
using Elrevia.Delphi;
using Elrevia.Delphi.Units;
using Elrevia.Vcl;
using Elrevia.Vcl.Units;
using MainFrm.Units;
using CAD.Units;

namespace PrintPreviewFrm.Units
{
  public sealed class PrintPreviewFrm
  {
    public static TPrintPreviewForm PrintPreviewForm;
  }
}
