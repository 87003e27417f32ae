/*
 * These tests drive the file actions of an Editor session and check their results. Each test
 * queues replies to the file dialog (WhenFileDialog) and to message boxes (Answer) before it runs
 * an action, in the order the program asks, and then reads e.Shown, the canvas, the form's
 * EditingFileName and the files written under e.File paths. Drawing writes a one-rectangle file
 * with a separate canvas, so opening and loading a block start from a known file. The export
 * theory looks up each action by field name.
 */
extern alias IxroLor;
using System.IO;
using Elrevia.Vcl;
using Xunit;

namespace Tests.Editor
{
    /// <summary>New, open, save as, the save prompt, load block and the exports, each run
    /// through its action with its dialogs answered.</summary>
    public class FileTests
    {
        /// <summary>A drawing file with one rectangle, written by a canvas of its own.</summary>
        internal static string Drawing(Editor e, string name)
        {
            // This separate canvas keeps the file's contents apart from the editor's own canvas.
            // It is created with no owner and freed once it has been saved.
            var cad = new CAD.DrawingCanvas(null);
            // A rectangle named "Box" from its four corners (10,10), (60,10), (60,40) and (10,40);
            // other tests find it again by that name.
            cad.AddShapeByCode(cad, CAD.TDrawTool.SpRectangle, "Box", new[] { CAD.Units.CAD.MyPoint(10, 10), CAD.Units.CAD.MyPoint(60, 10), CAD.Units.CAD.MyPoint(60, 40), CAD.Units.CAD.MyPoint(10, 40) }, 0, "");
            string file = e.File(name);
            Assert.True(cad.SaveToFile(file));
            cad.Free();
            return file;
        }

        [Fact]
        public void NewDrawingClearsThePage()
        {
            Editor.Run(e =>
            {
                e.DrawRect(10, 10, 60, 40);
                // Two replies in order: Yes to starting a new drawing, then No to saving the
                // changed one.
                e.Answer(TModalResult.mrYes);   // begin a new drawing?
                e.Answer(TModalResult.mrNo);    // save the changed one?
                e.Main.FileNew.Execute();
                Assert.Equal(0, e.Main.MyCAD1.GetShapesCount());
                // A new drawing also clears the changed flag, so no save prompt follows.
                Assert.False(e.Main.MyCAD1.Global_Changed);
            });
        }

        [Fact]
        public void DrawingIsOpened()
        {
            Editor.Run(e =>
            {
                string file = Drawing(e, "box.tcad");
                e.WhenFileDialog(file);
                e.Main.FileOpen.Execute();
                Assert.NotNull(e.Main.MyCAD1.GetShapeByName("Box"));
                Assert.Equal(file, e.Main.EditingFileName);
                // Opening a file sets the zoom box back to item 2.
                Assert.Equal(2, e.Main.cbZoom.ItemIndex);
            });
        }

        [Fact]
        public void FileThatIsNotADrawingIsRefused()
        {
            Editor.Run(e =>
            {
                string file = e.File("notes.tcad");
                // 300 characters of text, with the .tcad name, fill a file that cannot load as a
                // drawing.
                File.WriteAllText(file, new string('x', 300));
                e.WhenFileDialog(file);
                e.Answer(TModalResult.mrOk);
                e.Main.FileOpen.Execute();
                // The refusal is the second entry shown; OK closes it.
                Assert.Contains("is not a TCAD format file", e.Shown[1]);
                // A refused file leaves the editor on its untitled name.
                Assert.Equal("NoName.tcad", e.Main.EditingFileName);
            });
        }

        [Fact]
        public void DrawingIsSavedAs()
        {
            Editor.Run(e =>
            {
                e.Main.Ellipse.Execute();
                string file = e.File("saved.tcad");
                e.WhenFileDialog(file);
                e.Answer(TModalResult.mrOk);
                e.Main.FileSaveAs.Execute();
                Assert.Contains("has been saved to " + file, e.Shown[1]);
                var back = new CAD.DrawingCanvas(null);
                Assert.True(back.LoadFromFile(file));
                // A new canvas reads the saved file back, so the check covers what was written and
                // not the editor's memory.
                Assert.IsType<CAD.TMyEllipse>(back.GetShapeByName("Ellipse"));
                Assert.False(e.Main.MyCAD1.Global_Changed);
            });
        }

        /// <summary>Closing a changed drawing asks to save it; Cancel keeps the window open and the
        /// program running.</summary>
        [Fact]
        public void ClosingAChangedDrawingAsksToSaveIt()
        {
            Editor.Run(e =>
            {
                e.DrawRect(10, 10, 60, 40);
                e.Answer(TModalResult.mrCancel);
                e.Main.FileExit.Execute();
                Assert.Contains("has changed, do you want to save it?", e.Shown[0]);
                // Cancel leaves both the main window and the application running.
                Assert.True(e.Main.Showing);
                Assert.False(Elrevia.Vcl.Units.Forms.Application.Terminated);
            });
        }

        /// <summary>The save prompt's answers: Yes saves (under the file's name, or through Save As
        /// while untitled) and goes on, No goes on without saving, Cancel stops.</summary>
        [Theory]
        [InlineData(TModalResult.mrYes, true, true)]
        [InlineData(TModalResult.mrNo, false, true)]
        [InlineData(TModalResult.mrCancel, false, false)]
        public void SavePromptAnswers(TModalResult answer, bool saved, bool goesOn)
        {
            Editor.Run(e =>
            {
                e.DrawRect(10, 10, 60, 40);
                // Giving the drawing a name makes Yes save directly instead of opening Save As.
                e.Main.EditingFileName = e.File("titled.tcad");
                e.Answer(answer);
                // Only a save shows the saved-to message, so only that row queues a second OK.
                if (saved) e.Answer(TModalResult.mrOk);   // saved to ...
                Assert.Equal(goesOn, e.Main.SaveEditingFile());
                // Whether the file exists tells whether the answer led to a save.
                Assert.Equal(saved, File.Exists(e.Main.EditingFileName));
            });
        }

        [Fact]
        public void UntitledDrawingIsSavedThroughSaveAs()
        {
            Editor.Run(e =>
            {
                e.DrawRect(10, 10, 60, 40);
                string file = e.File("picked.tcad");
                // Replies in order: Yes to save, the path for Save As, then OK for the saved-to
                // message.
                e.Answer(TModalResult.mrYes);
                e.WhenFileDialog(file);
                e.Answer(TModalResult.mrOk);
                Assert.True(e.Main.SaveEditingFile());
                Assert.True(File.Exists(file));
            });
        }

        [Fact]
        public void BlockIsLoadedIntoTheDrawing()
        {
            Editor.Run(e =>
            {
                e.Main.Line.Execute();
                string file = Drawing(e, "block.tcad");
                e.WhenFileDialog(file);
                e.Main.FileLoadBlock.Execute();
                // Loading the block adds its rectangle to the line already there, so the count is
                // 1 + 1.
                Assert.Equal(2, e.Main.MyCAD1.GetShapesCount());
            });
        }

        [Theory]
        [InlineData("FileExportBitmap", "out.bmp")]
        [InlineData("FileExportJpeg", "out.jpg")]
        [InlineData("FileExportWmf", "out.wmf")]
        [InlineData("FileExportDxf", "out.dxf")]
        public void DrawingIsExported(string action, string name)
        {
            Editor.Run(e =>
            {
                e.Main.Rectangle.Execute();
                string file = e.File(name);
                e.WhenFileDialog(file);
                e.Answer(TModalResult.mrOk);
                ((TBasicAction)typeof(IxroLor::MainFrm.TMainForm).GetField(action).GetValue(e.Main)).Execute();
                Assert.True(new FileInfo(file).Length > 0);
                if (name.EndsWith(".bmp") || name.EndsWith(".jpg"))
                    using (var img = System.Drawing.Image.FromFile(file)) Assert.Equal(e.Main.MyCAD1.Width, img.Width);
            });
        }
    }
}
