using StrsEdit;
using Xunit;
using Wf = System.Windows.Forms;

namespace Tests.Framework
{
    /// <summary>Form views: a form made with its owner-only constructor reads its text form file,
    /// which makes the components its fields name and binds their events to its handlers.</summary>
    public class FormViewTests
    {
        [Fact]
        public void ClearButtonReachesTheFormsHandlerThroughItsView()
        {
            var form = new TStringsForm(null);
            try
            {
                Assert.Same(form, form.reStrings.Parent);
                int lines = -1;
                Ui.Answer(f =>
                {
                    form.reStrings.WinControl.Text = "a\nb";
                    Ui.Click(f, "Clear");
                    lines = form.GetStrings().Count;
                    Ui.Click(f, "Cancel");
                }, () => form.ShowModal());
                Assert.Equal(0, lines);
                Assert.Equal("0 lines", form.lblCount.Caption);
            }
            finally { form.Free(); }
        }
    }
}
