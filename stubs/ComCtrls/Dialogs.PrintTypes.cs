// Stand-in for the missing print-dialog types of the VCL Dialogs unit that the canvas names in
// its using aliases (DrawingCanvas.AddingAndAligning.cs): the page range and print quality of a
// print job.
namespace Elrevia.Vcl.Units
{
    public sealed partial class Dialogs
    {
        public enum PrintRange : byte { prAllPages, prSelection, prPageNums }
        public enum PrintQuality : short { pqHigh = -4, pqMedium = -3, pqLow = -2, pqDraft = -1 }
    }
}
