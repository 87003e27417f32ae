// Stand-in for the unit-private parts of the missing VCL.NET ComCtrls/Dialogs units that the
// first-commit rich edit, combo box ex and open dialog files use: the line list of a rich edit
// (a memo's line list, stubs/Controls, that also says whether streams are plain text), the window
// style tables those controls build their create parameters from, the rich edit library holder,
// and the open dialog's file-name separator record.
using Elrevia.Delphi;

namespace Elrevia.Vcl
{
    /// <summary>A rich edit's Lines: the lines of its text, and whether streams are read and
    /// written as plain text.</summary>
    [TUnitName("Elrevia.Vcl.ComCtrls")]
    public partial class RichEditLines : MemoLines
    {
        public TCustomRichEdit RichEdit { get { return (TCustomRichEdit)Memo; } set { Memo = value; } }
        public bool PlainText;
    }

    /// <summary>TCustomRichEdit.CreateParams: scroll bars disabled rather than hidden, and
    /// selection kept shown, when the properties say not to hide them.</summary>
    public static partial class WindowStyleFlags
    {
        const uint ES_NOHIDESEL = 0x100, ES_DISABLENOSCROLL = 0x2000;
        public static readonly uint[] HideScrollBars = { ES_DISABLENOSCROLL, 0 };
        public static readonly uint[] HideSelections = { ES_NOHIDESEL, 0 };
    }

    /// <summary>Holds the rich edit library for the rich edit windows. The stand-in's rich edit
    /// window needs no library of its own, so initializing only records that it was asked for.</summary>
    public partial class HandleHolder
    {
        public bool Initialized;
        public void InitializeRichEd20() { Initialized = true; }
    }

    /// <summary>TCustomComboBoxEx: the extended styles of TComboBoxExStyleEx, by ordinal.</summary>
    public static partial class ComboExStyleTable
    {
        public static readonly uint[] ComboExStyles = { 0x10, 0x1, 0x2, 0x8, 0x4 };
    }

    /// <summary>TCustomComboBoxEx: the combo styles of TComboBoxExStyle (drop-down, simple,
    /// drop-down list).</summary>
    public static partial class ComboBoxExStyleTable
    {
        public static readonly uint[] ComboBoxExStyles = { 0x2, 0x1, 0x3 };
    }

    /// <summary>TOpenDialog.GetFileNames: the character between the names of a multiple selection.</summary>
    public partial struct SeparatorHolder
    {
        public char Separator;
    }
}
