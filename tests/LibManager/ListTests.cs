/*
 * Checks the main form's library list. Picking a shape loads it and its user data; Rename, Delete
 * and the Delete key change both the list and the stored library; the view items switch the list
 * style. Each test opens a library that MakeLibrary writes to lib.lib, and Stored rereads that
 * file, so the on-disk state is checked apart from the list.
 */
extern alias LibManager;
using Elrevia.Vcl;
using Xunit;

namespace Tests.LibManagerTests
{
    /// <summary>The library list: picking a shape, its popup menu (rename, delete, view style)
    /// and the Delete key.</summary>
    public class ListTests
    {
        /// <summary>
        /// Writes the named one-rectangle shapes to lib.lib and opens it through the Open action;
        /// returns the same host.
        /// </summary>
        static LibApp Opened(LibApp a, params string[] names)
        {
            string file = a.File("lib.lib");
            LibApp.MakeLibrary(file, names);
            a.Open(file);
            return a;
        }

        /// <summary>
        /// Reads lib.lib back with its own TLibManager and returns the stored names in index order,
        /// or an empty array for a library with no shapes.
        /// </summary>
        static string[] Stored(LibApp a)
        {
            var lib = new CAD.TLibManager();
            lib.LoadFromFile(a.File("lib.lib"));
            var r = new string[lib.cmbShapesCount];
            for (int i = 0; i < r.Length; i++) r[i] = lib.GetCmbShapesNameByID(i);
            return r;
        }

        [Fact]
        public void PickingAShapeLoadsItIntoTheCanvasWithItsUserData()
        {
            LibApp.Run(a =>
            {
                Opened(a, "A", "B");
                a.Pick("B");
                Assert.Equal(1, a.Main.MyCAD1.GetShapesCount());
                Assert.IsType<CAD.TMyRectangle>(a.Main.MyCAD1.GetShapeByNo(0));
                Assert.Equal("Current Shape:B", a.Main.StatusBar1.Panels[2].Text);
                var editor = LibManager::UserDataFrm.Units.UserDataFrm.UserDataForm.UserDataEditor;
                // Row 0 of the value list editor is its title row, so row 1 holds the first key,
                // k, which MakeLibrary set to the shape's name.
                Assert.Equal("k", editor.get_Keys(1));
                Assert.Equal("B", editor.get_Values("k"));
            });
        }

        [Fact]
        public void RenameGivesTheShapeTheNewNameInListAndFile()
        {
            LibApp.Run(a =>
            {
                Opened(a, "A", "B");
                a.Pick("A");
                a.Type(TModalResult.mrOk, "Arrow");
                // The OK answer dismisses the confirmation, which lands at Shown index 2 after the
                // two entries left there by opening.
                a.Answer(TModalResult.mrOk);
                a.Main.Rename1.Click();
                Assert.Equal("Rename ok!", a.Shown[2]);
                Assert.Equal(new[] { "Arrow", "B" }, a.Names());
                Assert.Equal(new[] { "Arrow", "B" }, Stored(a));
            });
        }

        /// <summary>After Save library as, a rename goes into the saved copy, which the list then
        /// shows.</summary>
        [Fact]
        public void RenameAfterSaveLibraryAsWorksOnTheCopy()
        {
            LibApp.Run(a =>
            {
                Opened(a, "A", "B");
                a.WhenFileDialog(a.File("copy.lib"));
                // After Save library as the copy is current, so the rename is checked through the
                // list and the status bar; lib.lib is not reread here.
                a.Main.FileSaveLib.Execute();
                a.Pick("A");
                a.Type(TModalResult.mrOk, "Arrow");
                a.Answer(TModalResult.mrOk);
                a.Main.Rename1.Click();
                Assert.Equal(new[] { "Arrow", "B" }, a.Names());
                Assert.Equal("Library Name:copy.lib", a.Main.StatusBar1.Panels[0].Text);
            });
        }

        [Fact]
        public void RenameToABlankNameChangesNothing()
        {
            LibApp.Run(a =>
            {
                Opened(a, "A", "B");
                a.Pick("A");
                a.Type(TModalResult.mrOk, "   ");
                a.Main.Rename1.Click();
                Assert.Equal(new[] { "A", "B" }, a.Names());
                // Shown holds two entries after opening, so a count of 2 means the blank name
                // brought up no further message.
                Assert.Equal(2, a.Shown.Count);
            });
        }

        /// <summary>The rename does not look for the new name among the others: both shapes then
        /// carry it.</summary>
        [Fact]
        public void RenameToAnExistingNameKeepsBothShapes()
        {
            LibApp.Run(a =>
            {
                Opened(a, "A", "B");
                a.Pick("A");
                a.Type(TModalResult.mrOk, "B");
                a.Answer(TModalResult.mrOk);
                a.Main.Rename1.Click();
                // Both stored names are B, because the rename does not turn away a name already in
                // use.
                Assert.Equal(new[] { "B", "B" }, Stored(a));
            });
        }

        [Fact]
        public void CancelledRenameChangesNothing()
        {
            LibApp.Run(a =>
            {
                Opened(a, "A", "B");
                a.Pick("A");
                a.Type(TModalResult.mrCancel, "Arrow");
                a.Main.Rename1.Click();
                Assert.Equal(new[] { "A", "B" }, Stored(a));
            });
        }

        [Fact]
        public void DeleteRemovesTheShapeFromListAndFile()
        {
            LibApp.Run(a =>
            {
                Opened(a, "A", "B", "C");
                a.Pick("B");
                // Deleting the middle of three checks that C moves up rather than being lost.
                a.Main.Delete1.Click();
                Assert.Equal(new[] { "A", "C" }, a.Names());
                Assert.Equal(new[] { "A", "C" }, Stored(a));
            });
        }

        [Fact]
        public void DeletingTheLastShapeLeavesAnEmptyLibrary()
        {
            LibApp.Run(a =>
            {
                Opened(a, "A");
                a.Pick("A");
                a.Main.Delete1.Click();
                Assert.Empty(a.Names());
                // The file still loads after its last shape goes, with no names.
                Assert.Empty(Stored(a));
                Assert.Equal("Shapes Count:0", a.Main.StatusBar1.Panels[1].Text);
            });
        }

        /// <summary>The Delete key takes the shape out of the list; the one on the canvas goes
        /// with it.</summary>
        [Fact]
        public void DeleteKeyRemovesTheShapeOnTheCanvasToo()
        {
            LibApp.Run(a =>
            {
                Opened(a, "A", "B");
                a.Pick("B");
                // 46 is the Delete key's virtual key code; the handler is called directly with no
                // shift state, and because B was on the canvas, the canvas empties too.
                ushort key = 46;
                a.Main.LibListViewKeyDown(a.Main.LibListView, ref key, 0);
                Assert.Equal(new[] { "A" }, a.Names());
                Assert.Equal(0, a.Main.MyCAD1.GetShapesCount());
            });
        }

        [Fact]
        public void ViewStyleSwitchesBetweenListAndIcons()
        {
            LibApp.Run(a =>
            {
                a.Main.List1.Click();
                Assert.Equal(TViewStyle.vsList, a.Main.LibListView.ViewStyle);
                a.Main.Icon1.Click();
                Assert.Equal(TViewStyle.vsIcon, a.Main.LibListView.ViewStyle);
            });
        }
    }
}
