using CAD;
using Elrevia.Vcl;
using Elrevia.Vcl.Units;
using StrsEdit;
using Xunit;
using Wf = System.Windows.Forms;

namespace Tests.Framework
{
    /// <summary>The string editor (StrsEdit.TStringsForm): a text shape drawn on the canvas takes
    /// its lines from the editor, and the editor counts its lines.</summary>
    public class StringEditorTests
    {
        /// <summary>Draws a text box on a canvas with two clicks (its corners); the editor opens
        /// as the drawing ends and the user answers it.</summary>
        static TMyText DrawText(System.Action<Wf.Form> answer)
        {
            var form = new TForm(null, 0);
            try
            {
                form.SetBounds(0, 0, 400, 300);
                var cad = new DrawingCanvas(form);
                cad.Parent = form;
                cad.SetBounds(0, 0, 400, 300);
                form.Show();
                cad.ShapeTool = TDrawTool.SpText;
                Ui.Answer(answer, () =>
                {
                    foreach (int xy in new[] { (40 << 16) | 20, (90 << 16) | 120 })
                    {
                        cad.Perform(Messages.WM_LBUTTONDOWN, 1, xy);
                        cad.Perform(Messages.WM_LBUTTONUP, 0, xy);
                    }
                });
                Assert.Equal(1, cad.GetShapesCount());
                return (TMyText)cad.MyShapes[0];
            }
            finally { form.Free(); }
        }

        [Fact]
        public void OkGivesTheDrawnTextTheTypedLines()
        {
            var text = DrawText(f =>
            {
                Ui.Find<Wf.RichTextBox>(f).Text = "first\nsecond";
                Ui.Click(f, "OK");
            });
            Assert.Equal(2, text.Lines.Count);
            Assert.Equal("first", text.Lines[0]);
            Assert.Equal("second", text.Lines[1]);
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
