// Stand-in for the missing help-context number type of the VCL Forms unit that the canvas names
// in a using alias (DrawingCanvas.AddingAndAligning.cs).
namespace Elrevia.Vcl.Units
{
    public partial class Forms
    {
        public enum HelpContext : int { MinValue = 0, MaxValue = int.MaxValue }
    }
}
