/*
 * Exercises a value list editor placed on a plain form: inserting rows, clearing them, moving a
 * row and refusing a duplicate key. xUnit makes a new instance for each test, so every test gets a
 * fresh form and editor, and Dispose frees the form afterwards.
 */
using System;
using Elrevia.Vcl;
using Xunit;

namespace Tests.Framework
{
    /// <summary>The value list editor as the user data form uses it: rows of key=value under a
    /// title row, cleared, and keys that repeat.</summary>
    public class ValueListEditorTests : IDisposable
    {
        readonly TForm form = new TForm(null, 0);
        readonly TValueListEditor editor;

        public ValueListEditorTests()
        {
            editor = new TValueListEditor(form);
            editor.Parent = form;
        }

        public void Dispose() { form.Free(); }

        string[] Keys()
        {
            // Row 0 is the title row, so the keys are read from row 1 onwards; with only a title
            // row the array is empty.
            var keys = new string[editor.RowCount - 1];
            for (int row = 1; row < editor.RowCount; row++) keys[row - 1] = editor.get_Keys(row);
            return keys;
        }

        [Fact]
        public void ClearedEditorKeepsOneBlankRow()
        {
            editor.InsertRow("a", "1", true);
            editor.InsertRow("b", "2", true);
            editor.Strings.Clear();
            // The cleared editor still shows one data row with an empty key, so Keys returns a
            // single empty string.
            Assert.Equal(new[] { "" }, Keys());
        }

        [Fact]
        public void DuplicateKeyIsAddedAndTheFirstRowAnswers()
        {
            editor.InsertRow("a", "1", true);
            editor.InsertRow("a", "2", true);
            Assert.Equal(new[] { "a", "a" }, Keys());
            // With two rows keyed a, looking up by key returns the first row's value.
            Assert.Equal("1", editor.get_Values("a"));
        }

        /// <summary>A moved grid row moves its line: grid rows count the title row, lines don't.</summary>
        [Fact]
        public void MovedRowMovesItsLine()
        {
            editor.InsertRow("a", "1", true);
            editor.InsertRow("b", "2", true);
            editor.InsertRow("c", "3", true);
            // Grid row 1 holds a and row 3 holds c, so moving row 1 to row 3 puts a last.
            editor.RowMoved(1, 3);
            Assert.Equal(new[] { "b", "c", "a" }, Keys());
        }

        [Fact]
        public void UniqueKeysRefuseADuplicate()
        {
            editor.KeyOptions = TKeyOptions.keyUnique;
            editor.InsertRow("a", "1", true);
            var e = Assert.ThrowsAny<Exception>(() => editor.InsertRow("a", "2", true));
            Assert.Contains("SKeyConflict", e.Message);
            // The failed insert leaves the one earlier row in place.
            Assert.Equal(new[] { "a" }, Keys());
        }
    }
}
