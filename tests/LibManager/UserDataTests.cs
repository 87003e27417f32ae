/*
 * Exercises the user data editor against the records the main form keeps for the canvas,
 * mUserDataRecords. Shown opens the editor through the EditUserData action, and Add sets the
 * prompt's key and value before pressing a button. Keys flattens the records into key=value; pairs
 * in order, so each test compares one string. The last tests tie the editor to the library: data
 * saved with a shape, a value cut to 255 characters, and data kept when another shape is deleted.
 */
extern alias LibManager;
using Elrevia.Vcl;
using LibManager::UserDataFrm;
using Xunit;

namespace Tests.LibManagerTests
{
    /// <summary>The user data editor: add (through UserKeyAdd), insert, delete, close.</summary>
    public class UserDataTests
    {
        static TUserDataForm Shown(LibApp a)
        {
            // Opens the editor through the action and fails at once if it did not show.
            a.Main.EditUserData.Execute();
            var f = LibManager::UserDataFrm.Units.UserDataFrm.UserDataForm;
            Assert.True(f.Showing);
            return f;
        }

        static void Add(LibApp a, TButton button, string key, string value)
        {
            // Key and value are set before the press, since the button's handler shows the prompt
            // while it runs.
            a.Type(TModalResult.mrOk, key, value);
            Press(button);
        }

        /// <summary>
        /// PerformClick on the underlying Windows Forms button raises its click as a user press
        /// would.
        /// </summary>
        static void Press(TButton b) { ((System.Windows.Forms.Button)b.WinControl).PerformClick(); }

        /// <summary>Clicks a row of the grid, as a user picks it.</summary>
        static void ClickRow(TValueListEditor grid, int row)
        {
            TRect r = grid.CellRect(1, row);
            // The mouse point goes into lParam with x in the low 16 bits and y in the high 16, 4
            // pixels inside the cell's corner: a cell at (10, 20) gives 14 | 24 << 16 = 1572878.
            int at = (r.Left + 4) | ((r.Top + 4) << 16);
            // A button-down then a button-up message, sent straight to the grid, select the row as
            // a click does.
            grid.Perform(0x0201, 1, at);
            grid.Perform(0x0202, 0, at);
        }

        static string Keys(LibApp a)
        {
            var d = a.Main.mUserDataRecords;
            string s = "";
            // Each pair becomes key=value; in index order, so two pairs give color=red;size=2; and
            // no data gives the empty string.
            for (int i = 0; i < d.GetCount(); i++) s += d.GetKeyByNo(i) + "=" + d.GetValueByKey(d.GetKeyByNo(i)) + ";";
            return s;
        }

        [Fact]
        public void AddedKeyGoesIntoTheShapesUserData()
        {
            LibApp.Run(a =>
            {
                var f = Shown(a);
                Add(a, f.btnAdd, "color", "red");
                Add(a, f.btnAdd, "size", "2");
                Assert.Equal("color=red;size=2;", Keys(a));
                Assert.Equal("red", f.UserDataEditor.get_Values("color"));
            });
        }

        [Fact]
        public void CancelledAddLeavesTheDataAsItWas()
        {
            LibApp.Run(a =>
            {
                var f = Shown(a);
                a.Type(TModalResult.mrCancel, "color", "red");
                Press(f.btnAdd);
                Assert.Equal("", Keys(a));
            });
        }

        [Fact]
        public void InsertPutsTheKeyBeforeThePickedRow()
        {
            LibApp.Run(a =>
            {
                var f = Shown(a);
                Add(a, f.btnAdd, "a", "1");
                Add(a, f.btnAdd, "c", "3");
                // Row 0 is the title row, so row 2 is c; inserting there puts b between a and c.
                ClickRow(f.UserDataEditor, 2);
                Add(a, f.btnInsert, "b", "2");
                Assert.Equal("a=1;b=2;c=3;", Keys(a));
            });
        }

        [Fact]
        public void DeleteRemovesThePickedRow()
        {
            LibApp.Run(a =>
            {
                var f = Shown(a);
                Add(a, f.btnAdd, "a", "1");
                Add(a, f.btnAdd, "b", "2");
                // Row 2 is b, so only a remains.
                ClickRow(f.UserDataEditor, 2);
                Press(f.btnDelete);
                Assert.Equal("a=1;", Keys(a));
            });
        }

        [Fact]
        public void DeleteWithNoRowPickedDeletesNothing()
        {
            LibApp.Run(a =>
            {
                var f = Shown(a);
                Add(a, f.btnAdd, "a", "1");
                // With no row clicked, Delete leaves the single key in place.
                Press(f.btnDelete);
                Assert.Equal("a=1;", Keys(a));
            });
        }

        /// <summary>Keys loaded with a picked shape before the editor first shows stay in view.</summary>
        [Fact]
        public void KeysOfAPickedShapeShowBesideTheirValues()
        {
            LibApp.Run(a =>
            {
                LibApp.MakeLibrary(a.File("lib.lib"), "A");
                a.Open(a.File("lib.lib"));
                a.Pick("A");
                var grid = Shown(a).UserDataEditor;
                // Column 0 holds the keys; a right edge above 0 for row 2's key cell means that
                // column is still in view.
                Assert.True(grid.CellRect(0, 2).Right > 0, "the key column is scrolled out");
            });
        }

        [Fact]
        public void CloseHidesTheEditor()
        {
            LibApp.Run(a =>
            {
                var f = Shown(a);
                Press(f.btnClose);
                Assert.False(f.Showing);
            });
        }

        /// <summary>The data edited for the canvas is stored with the shape when it is saved.</summary>
        [Fact]
        public void UserDataIsSavedWithTheShape()
        {
            LibApp.Run(a =>
            {
                var f = Shown(a);
                Add(a, f.btnAdd, "color", "red");
                string file = a.SaveNewLibrary("Box");
                a.Main.FileNewShape.Execute();
                // Picking Box loads it with its stored data, which must hold exactly the one pair
                // typed before saving.
                a.Pick("Box");
                Assert.Equal("color=red;", Keys(a));
            });
        }

        /// <summary>A value longer than 255 characters is stored cut to 255, and the shape saved
        /// after it still reads.</summary>
        [Fact]
        public void LongValueIsStoredCutAndTheLibraryStaysWhole()
        {
            LibApp.Run(a =>
            {
                LibApp.MakeLibrary(a.File("lib.lib"), "A");
                a.Open(a.File("lib.lib"));
                a.Main.FileNewShape.Execute();
                // The 300-character value is added once, before two shapes are saved; Box's copy
                // must read back cut to 255 characters, and Two must still be listed after it.
                Add(a, Shown(a).btnAdd, "note", new string('x', 300));
                foreach (string name in new[] { "Box", "Two" })
                {
                    a.DrawRect(60, 60, 160, 120);
                    a.Type(TModalResult.mrOk, name);
                    a.Main.FileSave.Execute();
                    a.Main.FileNewShape.Execute();
                }
                Assert.Equal(new[] { "A", "Box", "Two" }, a.Names());
                a.Pick("Box");
                Assert.Equal("note=" + new string('x', 255) + ";", Keys(a));
            });
        }

        /// <summary>The Delete key on another shape of the list keeps the data edited for the
        /// canvas.</summary>
        [Fact]
        public void DeletingAnotherShapeKeepsTheCanvasUserData()
        {
            LibApp.Run(a =>
            {
                LibApp.MakeLibrary(a.File("lib.lib"), "A", "B");
                a.Open(a.File("lib.lib"));
                a.Pick("B");
                a.Main.FileNewShape.Execute();
                Add(a, Shown(a).btnAdd, "color", "red");
                ushort key = 46;
                // The Delete key on B, still selected, removes it from the list, while the pair
                // added for the new canvas stays in the records.
                a.Main.LibListViewKeyDown(a.Main.LibListView, ref key, 0);
                Assert.Equal(new[] { "A" }, a.Names());
                Assert.Contains("color=red;", Keys(a));
            });
        }
    }
}
