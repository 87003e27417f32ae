/*
 * Drives LibManager's File actions end to end through LibApp and checks each result in up to three
 * places: the library list, the status bar panels and the file on disk. The file is read back with
 * a separate CAD.TLibManager, so the check does not depend on the open form. Libraries are mostly
 * built by LibApp.MakeLibrary, one rectangle per name, and then opened through the Open action.
 * Names, button answers and file paths are set up with Type, Answer and WhenFileDialog before the
 * action that asks for them is executed, and the messages shown are read back from Shown.
 */
extern alias LibManager;
using System.IO;
using System.Text;
using Elrevia.Vcl;
using Xunit;

namespace Tests.LibManagerTests
{
    /// <summary>The File jobs: new library, new shape, save, save library as, open.</summary>
    public class LibraryTests
    {
        [Fact]
        public void NewLibraryEmptiesListCanvasAndName()
        {
            // A two-shape library is opened first so the reset is visible: FileNew must empty both
            // list entries and the canvas and put the panels back to NoNameLib and a count of 0.
            LibApp.Run(a =>
            {
                string file = a.File("two.lib");
                LibApp.MakeLibrary(file, "A", "B");
                a.Open(file);
                a.Main.FileNew.Execute();
                Assert.Empty(a.Names());
                Assert.Equal(0, a.Main.MyCAD1.GetShapesCount());
                Assert.Equal("Library Name:NoNameLib", a.Main.StatusBar1.Panels[0].Text);
                Assert.Equal("Shapes Count:0", a.Main.StatusBar1.Panels[1].Text);
            });
        }

        [Fact]
        public void NewShapeClearsTheCanvas()
        {
            LibApp.Run(a =>
            {
                a.DrawRect(60, 60, 160, 120);
                // One drawn rectangle gives a count of 1, so the later 0 shows that New shape
                // cleared the canvas.
                Assert.Equal(1, a.Main.MyCAD1.GetShapesCount());
                a.Main.FileNewShape.Execute();
                Assert.Equal(0, a.Main.MyCAD1.GetShapesCount());
                Assert.Equal("Current Shape:NoNameShape", a.Main.StatusBar1.Panels[2].Text);
            });
        }

        [Fact]
        public void SaveAsksShapeNameAndFileAndWritesTheLibrary()
        {
            LibApp.Run(a =>
            {
                // SaveNewLibrary draws a rectangle, answers the name prompt with Box and the file
                // dialog with shapes.lib, and then runs Save.
                string file = a.SaveNewLibrary("Box");
                Assert.True(CAD.Units.CAD.IsTCADLibFile(file));
                Assert.Equal(new[] { "Box" }, a.Names());
                Assert.Equal("Shapes Count:1", a.Main.StatusBar1.Panels[1].Text);
                // A fresh TLibManager reads the file back, so the check covers what was written,
                // not only what the list shows.
                var lib = new CAD.TLibManager();
                lib.LoadFromFile(file);
                Assert.Equal("Box", lib.GetCmbShapesNameByID(0));
            });
        }

        [Fact]
        public void SaveIntoAnOpenedLibraryWritesItWithoutAskingTheFile()
        {
            LibApp.Run(a =>
            {
                string file = a.File("two.lib");
                LibApp.MakeLibrary(file, "A", "B");
                a.Open(file);
                a.DrawRect(60, 60, 160, 120);
                a.Type(TModalResult.mrOk, "C");
                // No WhenFileDialog is set: with a library open, Save only asks for the shape name
                // and writes into that file, so the reloaded library grows from two shapes to
                // three.
                a.Main.FileSave.Execute();
                Assert.Equal(new[] { "A", "B", "C" }, a.Names());
                var lib = new CAD.TLibManager();
                lib.LoadFromFile(file);
                Assert.Equal(3, lib.cmbShapesCount);
            });
        }

        [Fact]
        public void SavingUnderAnExistingNameAsksAndReplaces()
        {
            LibApp.Run(a =>
            {
                string file = a.File("two.lib");
                LibApp.MakeLibrary(file, "A", "B");
                a.Open(file);
                a.DrawRect(60, 60, 160, 120);
                // Two rectangles make the new B differ from the stored one, which MakeLibrary
                // built from a single rectangle.
                a.DrawRect(200, 60, 260, 120);
                a.Type(TModalResult.mrOk, "B");
                // Yes accepts the replace question; the list keeps two names, and picking B loads
                // 2 shapes instead of 1, so the entry was replaced, not appended.
                a.Answer(TModalResult.mrYes);
                a.Main.FileSave.Execute();
                Assert.Contains("This User-Define Shape exist, do you want replace it ?", a.Shown);
                Assert.Equal(new[] { "A", "B" }, a.Names());
                a.Pick("B");
                Assert.Equal(2, a.Main.MyCAD1.GetShapesCount());
            });
        }

        [Fact]
        public void CancellingTheShapeNameWritesNothing()
        {
            LibApp.Run(a =>
            {
                a.DrawRect(60, 60, 160, 120);
                // Cancelling the name prompt ends the save, so no file at all appears in Dir.
                a.Type(TModalResult.mrCancel);
                a.Main.FileSave.Execute();
                Assert.Empty(a.Names());
                Assert.Empty(Directory.GetFiles(a.Dir));
            });
        }

        [Fact]
        public void SavingAnEmptyCanvasDoesNothing()
        {
            LibApp.Run(a =>
            {
                // On an empty canvas Save shows nothing, not even the name prompt, and the count
                // stays 0.
                a.Main.FileSave.Execute();
                Assert.Empty(a.Shown);
                Assert.Equal("Shapes Count:0", a.Main.StatusBar1.Panels[1].Text);
            });
        }

        [Fact]
        public void SaveLibraryAsWritesACopyAndMakesItCurrent()
        {
            LibApp.Run(a =>
            {
                string file = a.File("two.lib"), copy = a.File("copy.lib");
                LibApp.MakeLibrary(file, "A", "B");
                a.Open(file);
                Assert.Equal(new[] { "A", "B" }, a.Names());
                a.WhenFileDialog(copy);
                a.Main.FileSaveLib.Execute();
                // The copy must match the open file byte for byte, and the status bar then names
                // the copy.
                Assert.Equal(File.ReadAllBytes(file), File.ReadAllBytes(copy));
                Assert.Equal("Library Name:copy.lib", a.Main.StatusBar1.Panels[0].Text);
            });
        }

        [Fact]
        public void OpenListsTheLibrarysShapes()
        {
            LibApp.Run(a =>
            {
                string file = a.File("two.lib");
                LibApp.MakeLibrary(file, "A", "B");
                a.Open(file);
                Assert.Equal(new[] { "A", "B" }, a.Names());
                Assert.Equal(2, a.Main.LibImageList.Count);
                Assert.Equal("Library Name:two.lib", a.Main.StatusBar1.Panels[0].Text);
                Assert.Equal("Shapes Count:2", a.Main.StatusBar1.Panels[1].Text);
            });
        }

        /// <summary>An older library is updated in place before it opens: retagged as the
        /// current format.</summary>
        [Theory]
        [InlineData("TCADLIBX.6")]
        [InlineData("TCADLIBX.8")]
        [InlineData("TCADLIBX.9")]
        public void OlderLibraryIsUpdatedThenOpened(string tag)
        {
            LibApp.Run(a =>
            {
                string file = a.File("old.lib");
                // The file holds only the ten-byte tag, with no shapes after it.
                File.WriteAllBytes(file, Encoding.ASCII.GetBytes(tag));
                // Two OK answers dismiss the two update messages, which are Shown entries 1 and 2;
                // afterwards the file holds exactly TCADLIBX.a.
                a.Open(file, TModalResult.mrOk, TModalResult.mrOk);
                Assert.Equal(new[] { "Try updating...", " updated!" }, a.Shown.GetRange(1, 2).ToArray());
                Assert.Equal("TCADLIBX.a", Encoding.ASCII.GetString(File.ReadAllBytes(file)));
                Assert.Equal("Library Name:old.lib", a.Main.StatusBar1.Panels[0].Text);
            });
        }

        /// <summary>An X9 library's shapes and user data come through the update.</summary>
        [Fact]
        public void X9LibraryKeepsItsShapesThroughTheUpdate()
        {
            LibApp.Run(a =>
            {
                string file = a.File("old.lib");
                LibApp.MakeLibrary(file, "A", "B");
                byte[] bytes = File.ReadAllBytes(file);
                // The first ten bytes of a fresh library are overwritten in place with the older
                // tag, so the rest stays as MakeLibrary wrote it and the update must carry both
                // shapes and their user data across.
                Encoding.ASCII.GetBytes("TCADLIBX.9").CopyTo(bytes, 0);
                File.WriteAllBytes(file, bytes);
                a.Open(file, TModalResult.mrOk, TModalResult.mrOk);
                Assert.Equal(new[] { "A", "B" }, a.Names());
                a.Pick("B");
                Assert.Equal(1, a.Main.MyCAD1.GetShapesCount());
                Assert.Equal("B", a.Main.mUserDataRecords.GetValueByKey("k"));
            });
        }

        /// <summary>An error in a handler the message loop runs (Open from the File menu, on an X8
        /// library cut short) is shown as VCL's Application.HandleException shows it, and the
        /// program goes on.</summary>
        [Fact]
        public void AnErrorWhileOpeningIsShownAndTheProgramGoesOn()
        {
            LibApp.Run(a =>
            {
                string file = a.File("short.lib");
                // Only two bytes follow the tag, so reading the rest fails during the update.
                File.WriteAllBytes(file, Encoding.ASCII.GetBytes("TCADLIBX.8\x05\x00"));
                object error = null;
                a.WhenFileDialog(file);
                a.Answer(TModalResult.mrOk);
                // The message box hook records the exception being handled; error stays null until
                // then, and that ends the menu loop below.
                a.WhenMessageBox(() => error = Elrevia.Delphi.Units.System.ExceptObject());
                // Control 2 of the dropped File menu is Open, so the action runs from the message
                // loop, which stops once error is set.
                a.WithMenu("&File", popup => { LibApp.Press(popup.get_Controls(2)); return true; }, () => error != null);   // &Open...
                Assert.Equal("Try updating...", a.Shown[1]);
                Assert.IsType<EReadError>(error);
                // The main form still showing after the EReadError means the program went on.
                Assert.True(a.Main.Showing);
            });
        }

        [Fact]
        public void AFileThatIsNotALibraryIsRefused()
        {
            LibApp.Run(a =>
            {
                string file = a.File("notes.txt");
                File.WriteAllText(file, "just some text");
                a.Open(file, TModalResult.mrOk);
                // The text is matched exactly as written, spacing included.
                Assert.Equal(file + "is not a TCAD  Library  file!", a.Shown[1]);
                Assert.Equal("Library Name:NoNameLib", a.Main.StatusBar1.Panels[0].Text);
            });
        }
    }
}
