using CAD;
using StrsEdit;
using Tests.Cad;
using Xunit;
using Wf = System.Windows.Forms;

namespace Tests.Framework
{
    /// <summary>The string editor (StrsEdit.TStringsForm): a text shape drawn on the canvas keeps
    /// no lines when the editor is cancelled, and the editor counts its lines.</summary>
    public class StringEditorTests
    {
        /// <summary>Draws a text box on a canvas with two clicks (its corners); the editor opens
        /// as the drawing ends and the user answers it.</summary>
        static TMyText DrawText(System.Action<Wf.Form> answer)
        {
            using (var host = new CadHost())
            {
                host.Cad.ShapeTool = TDrawTool.SpText;
                Ui.Answer(answer, () => { host.Click(20, 40); host.Click(120, 90); });
                Assert.Equal(1, host.Cad.GetShapesCount());
                return (TMyText)host.Cad.MyShapes[0];
            }
        }

        [Fact]
        public void CancelLeavesTheDrawnTextWithoutLines()
        {
            var text = DrawText(f =>
            {
                Ui.Find<Wf.RichTextBox>(f).Text = "typed";
                Ui.Click(f, "Cancel");
            });
            Assert.Equal(0, text.Lines.Count);
        }

        [Theory]
        [InlineData("one", "1 line")]
        [InlineData("one\ntwo\nthree", "3 lines")]
        public void CountLabelFollowsTheTypedLines(string typed, string count)
        {
            var form = new TStringsForm(null);
            try
            {
                form.reStrings.WinControl.Text = typed;
                Assert.Equal(count, form.lblCount.Caption);
            }
            finally { form.Free(); }
        }
    }
}
