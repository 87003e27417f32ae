/*
 * Editor dialog built around a rich edit control: callers read its Lines via GetStrings, a label
 * shows the current line count, and a button empties the text.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Elrevia.Vcl;
using Elrevia.Vcl.Units;
using Elrevia.Delphi;
namespace StrsEdit
{
    [TUnitName("StrsEdit")]
    public partial class TStringsForm : TForm
    {
        public TLabel lblCount;
        public TRichEdit reStrings;
        public TButton btnOK;
        public TButton btnCancel;
        public TButton btnClear;

        /// <summary>
        /// Hands out the control's own Lines object, so later edits in the dialog show through it.
        /// </summary>
        public TStrings GetStrings()
        {
            TStrings Result = reStrings.Lines;
            return Result;
        }

        public void reStringsChange(Object Sender)
        {
            TStrings s = reStrings.Lines;

            string s1;
            s1 = SysUtils.Format("%d line", new object[] { s.Count });
            // Adds "s" for every count but 1: 0 gives "0 lines", 1 gives "1 line", 3 gives "3
            // lines".
            if (s.Count != 1) s1 = s1 + "s";
            lblCount.Caption = s1;
        }

        public void btnClearClick(Object Sender)
        {
            reStrings.Lines.Clear();
        }

        /// <summary>
        /// Forces the StrsEdit unit's class constructor to run before the form type is used.
        /// </summary>
        static TStringsForm()
        {
            RuntimeHelpers.RunClassConstructor(typeof(global::StrsEdit.Units.StrsEdit).TypeHandle);
        }

        public TStringsForm(Component AOwner)
            : base(AOwner)
        {
        }

        [TIdentifier("CreateNew")]
        public TStringsForm(Component AOwner, [DefaultParameterValue(0)]int Dummy, [In, DefaultParameterValue(default(WriterFlags))]WriterFlags Variant)
            : base(AOwner, Dummy, Variant)
        {
        }

    }
}
