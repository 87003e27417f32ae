using CAD;
using Elrevia.Vcl;
using Xunit;
using Classes = Elrevia.Vcl.Units.Classes;

namespace Tests.Cad
{
    /// <summary>The component package, as a form designer uses it (the README's example).</summary>
    public class PackageTests
    {
        [Fact]
        public void RegisterPutsTheCanvasOnItsPalettePage()
        {
            TelvaVel.Units.TelvaVel.Register();
            Assert.Contains("Pelvivel", Classes.PalettePages());
            var component = Assert.Single(Classes.ComponentsOnPage("Pelvivel"));
            Assert.Equal(typeof(DrawingCanvas), component.InstanceType);

            // Dropping it on a form: the designer makes it through its metaclass.
            var form = new TForm(null, 0);
            var control = (TControl)((TControl.ControlClass)component).CreateInstance(form);
            control.Parent = form;
            Assert.IsType<DrawingCanvas>(control);
            Assert.Same(form, control.Parent);
            form.Free();
        }
    }
}
