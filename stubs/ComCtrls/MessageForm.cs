// Stand-in for the missing VCL.NET Dialogs unit's TMessageForm: the form that the first-commit
// Dialogs.CreateMessageDialog builds its message boxes on. It holds the message label, copies
// the whole box as text to the clipboard on Ctrl+C, and opens the help topic for its Help button.
using System;
using System.ComponentModel;
using System.Text;
using Elrevia.Delphi;

namespace Elrevia.Vcl
{
    [TUnitName("Elrevia.Vcl.Dialogs")]
    public partial class TMessageForm : TForm
    {
        /// <summary>The label showing the message.</summary>
        public TLabel Message;

        public TMessageForm(Component AOwner, int Dummy) : base(AOwner, Dummy) { }

        /// <summary>Ctrl+C puts the caption, the message and the button captions on the clipboard.</summary>
        public void CustomKeyDown(object Sender, ref ushort Key, TShiftState Shift)
        {
            if (Shift != TShiftState.ssCtrl || Key != 'C') return;
            const string Line = "---------------------------\r\n";
            StringBuilder Text = new StringBuilder(Line);
            Text.Append(Caption).Append("\r\n").Append(Line);
            if (Message != null) Text.Append(Message.Caption).Append("\r\n").Append(Line);
            string Buttons = "";
            for (int i = 0; i < ComponentCount; i++)
            {
                TButton Button = TComponentHelper.get_Components(this, i) as TButton;
                if (Button != null) Buttons += (Buttons.Length > 0 ? "   " : "") + Button.Caption;
            }
            Text.Append(Buttons).Append("\r\n").Append(Line);
            System.Windows.Forms.Clipboard.SetText(Text.ToString());
        }

        public void HelpButtonClick(object Sender)
        {
            Elrevia.Vcl.Units.Forms.Application.HelpContext(HelpContext);
        }
    }
}
