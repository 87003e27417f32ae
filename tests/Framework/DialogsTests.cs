/*
 * Drives Dialogs.MessageDlg and Dialogs.InputQuery through Ui.Answer, which makes the dialog call
 * and answers the modal window it opens by clicking a captioned button or pressing a key. The
 * message box tests compare the returned integer with the value each test expects for the button
 * used. The input box tests type "Gear" and check that the ref value changes only when OK closes
 * the box.
 */
using Elrevia.Vcl;
using Elrevia.Vcl.Units;
using Xunit;
using Wf = System.Windows.Forms;

namespace Tests.Framework
{
    /// <summary>The Dialogs unit: a message box returns the button the user answers with, and the
    /// input box gives back what the user typed only on OK.</summary>
    public class DialogsTests
    {
        const TMsgDlgButtons YesNoCancel = TMsgDlgButtons.mbYes | TMsgDlgButtons.mbNo | TMsgDlgButtons.mbCancel;

        /// <summary>
        /// Ui.Answer returns nothing, so the dialog's result is caught in the closure and returned
        /// once the window has closed.
        /// </summary>
        static int Ask(System.Action<Wf.Form> answer)
        {
            int result = 0;
            Ui.Answer(answer, () => result = Dialogs.MessageDlg("Save changes?", TMsgDlgType.mtConfirmation, YesNoCancel, 0));
            return result;
        }

        [Fact]
        public void MessageBoxReturnsTheClickedButton()
        {
            Assert.Equal(7, Ask(f => Ui.Click(f, Consts.SMsgDlgNo)));
        }

        [Theory]
        [InlineData(Wf.Keys.Enter, 6)]
        [InlineData(Wf.Keys.Escape, 2)]
        public void EnterAnswersYesAndEscapeCancels(Wf.Keys key, int result)
        {
            Assert.Equal(result, Ask(f => Ui.Press(f, key)));
        }

        static bool Query(string button, ref string value)
        {
            bool ok = false;
            // A ref parameter cannot be used inside a lambda, so the call works on the copy v. The
            // copy is written back only after the dialog returns.
            string v = value;
            Ui.Answer(f =>
            {
                // The text is typed before either button is clicked, so the Cancel test shows that
                // typed text is thrown away.
                Ui.Find<Wf.TextBox>(f).Text = "Gear";
                Ui.Click(f, button);
            }, () => ok = Dialogs.InputQuery("Define Shape Name", "Name:", ref v));
            value = v;
            return ok;
        }

        [Fact]
        public void InputBoxGivesTheTypedTextOnOk()
        {
            string name = "Shape1";
            Assert.True(Query(Consts.SMsgDlgOK, ref name));
            Assert.Equal("Gear", name);
        }

        [Fact]
        public void InputBoxKeepsTheValueOnCancel()
        {
            string name = "Shape1";
            Assert.False(Query(Consts.SMsgDlgCancel, ref name));
            Assert.Equal("Shape1", name);
        }
    }
}
