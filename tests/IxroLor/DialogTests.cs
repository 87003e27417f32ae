/*
 * Each test starts the IxroLor editor with Editor.Run and queues an answer with WhenModal before
 * executing the menu action that opens a dialog. The queued answer is handed the dialog once it
 * shows. It works the dialog's controls and must close it. After the action returns, the test
 * checks the drawing canvas MyCAD1, or files and logs in the test's own directory e.Dir.
 */
extern alias IxroLor;
using System;
using System.IO;
using System.Linq;
using System.Threading;
using Elrevia.Vcl;
using IxroLor::PageSetupFrm;
using IxroLor::PrintPreviewFrm;
using IxroLor::TurboOptionFrm;
using Xunit;
using Wf = System.Windows.Forms;

namespace Tests.Editor
{
    /// <summary>The program's own dialogs (print preview, page setup, turbo options, about) and
    /// the help links, each opened through its action and used as a user would.</summary>
    public class DialogTests
    {
        /// <summary>
        /// Clicking through the button's WinForms control runs its handlers as a user's click
        /// would, including any modal result it sets.
        /// </summary>
        static void PressButton(TButton b) { ((Wf.Button)b.WinControl).PerformClick(); }

        [Fact]
        public void DrawingIsPrintedFromThePreview()
        {
            Editor.Run(e =>
            {
                // The variable is read back and restored in finally so that later tests do not
                // print into this test's directory, which is removed with the host.
                string old = Environment.GetEnvironmentVariable("IXROLOR_PRINT_DIR");
                Environment.SetEnvironmentVariable("IXROLOR_PRINT_DIR", e.Dir);
                try
                {
                    e.DrawRect(100, 100, 200, 160);
                    // The answer has to be queued before FilePrint.Execute, because the preview
                    // opens as a modal form within that call.
                    e.WhenModal(f =>
                    {
                        var p = (TPrintPreviewForm)f;
                        Assert.True(p.Image1.Picture.Bitmap.Width > 0);
                        // The first zoom entry gives a scale of 0.5.
                        Editor.Choose(p.cbZoom, 0);
                        Assert.Equal(0.5, p.TheScale);
                        PressButton(p.bbPrint);
                        PressButton(p.bbPrintCurrentLayer);
                        p.Close();
                    });
                    e.Main.FilePrint.Execute();
                    // Two presses, one for each print button, are expected to leave two PNG files
                    // in the directory named by the variable.
                    Assert.Equal(2, Directory.GetFiles(e.Dir, "*.png").Length);
                }
                finally { Environment.SetEnvironmentVariable("IXROLOR_PRINT_DIR", old); }
            });
        }

        [Fact]
        public void PageIsSetUp()
        {
            Editor.Run(e =>
            {
                var cad = e.Main.MyCAD1;
                string pic = e.File("back.bmp");
                // A 40 by 30 picture is written so that the loaded background can be recognised
                // later by its width of 40.
                using (var b = new System.Drawing.Bitmap(40, 30)) b.Save(pic, System.Drawing.Imaging.ImageFormat.Bmp);
                // The width before setup, kept so the check below can show that the A5 page makes
                // the canvas narrower.
                int a4Width = cad.Width;
                e.WhenModal(f =>
                {
                    var p = (TPageSetupForm)f;
                    Assert.Equal(8, p.seSnapPixel.Value);
                    // The unit at index 1 is checked afterwards as mm, and the ratio text "50" is
                    // checked as 0.5.
                    Editor.Choose(p.cbUnit, 1);
                    p.seSnapPixel.Value = 5;
                    p.seGridWidth.Value = 40;
                    p.seGridHeight.Value = 30;
                    p.edtRatio.Text = "50";
                    PressButton(p.btnSetup);
                    Editor.Choose(p.cbPageStyle, 5);
                    Editor.Choose(p.clrPageColor, TColor.clYellow);
                    // Loading opens a nested file dialog while this answer is still running. Its
                    // answer is queued first so that it is taken in its turn.
                    e.WhenFileDialog(pic);
                    PressButton(p.btnLoad);
                    // The position at index 1 is checked afterwards as Stretch. bbClose then ends
                    // the dialog.
                    Editor.Choose(p.cbPosition, 1);
                    PressButton(p.bbClose);
                });
                e.Main.FilePageSetup.Execute();
                Assert.Equal(CAD.TUnits.mm, cad.TheUNIT);
                Assert.Equal(5, cad.get_SnapPixels());
                Assert.Equal(40, cad.GridOperation.GridWidth);
                Assert.Equal(30, cad.GridOperation.GridHeight);
                Assert.Equal(0.5, cad.Ratio);
                Assert.Equal(CAD.TPageStyle.A5, cad.PageStyle);
                Assert.True(cad.Width < a4Width);
                Assert.Equal(TColor.clYellow, cad.ColorOfBackground);
                Assert.Equal(40, cad.BkBitmap.Width);
                Assert.Equal(CAD.TBkBitmapMode.Stretch, cad.BkBitmapMode);
            });
        }

        [Fact]
        public void UndoStepsAreSetInTurboOptions()
        {
            Editor.Run(e =>
            {
                e.WhenModal(f =>
                {
                    var t = (TTurboOptionForm)f;
                    // The defaults the dialog shows for a fresh editor: the undo box checked and
                    // 10 steps.
                    Assert.True(t.cbUndoFeature.Checked);
                    Assert.Equal(10, t.seUndoStep.Value);
                    t.seUndoStep.Value = 3;
                    PressButton(t.bbOK);
                });
                e.Main.OptionsTurboOption.Execute();
                Assert.Equal(3, e.Main.MyCAD1.UndoRedoSize);
            });
        }

        /// <summary>Without an undo limit the box shows unchecked and the step editor disabled;
        /// OK keeps no limit (0). Checking the box enables the step, which OK then stores.</summary>
        [Theory]
        [InlineData(false, 0)]
        [InlineData(true, 4)]
        public void UndoLimitIsOnlyWhereTheBoxIsChecked(bool check, int size)
        {
            Editor.Run(e =>
            {
                // A size of 0 means no undo limit, so the dialog opens with the box unchecked.
                e.Main.MyCAD1.UndoRedoSize = 0;
                e.WhenModal(f =>
                {
                    var t = (TTurboOptionForm)f;
                    Assert.False(t.cbUndoFeature.Checked);
                    Assert.False(t.seUndoStep.Enabled);
                    t.cbUndoFeature.Checked = check;
                    Assert.Equal(check, t.seUndoStep.Enabled);
                    // The step is set to 4 in both cases; it is only kept when the box is checked,
                    // so the unchecked case still ends at 0.
                    t.seUndoStep.Value = 4;
                    PressButton(t.bbOK);
                });
                e.Main.OptionsTurboOption.Execute();
                Assert.Equal(size, e.Main.MyCAD1.UndoRedoSize);
            });
        }

        /// <summary>With a limit set, unchecking the box keeps it unchecked, and OK turns the
        /// limit off.</summary>
        [Fact]
        public void UncheckingTheBoxTurnsTheUndoLimitOff()
        {
            Editor.Run(e =>
            {
                e.WhenModal(f =>
                {
                    var t = (TTurboOptionForm)f;
                    t.cbUndoFeature.Checked = false;
                    Assert.False(t.cbUndoFeature.Checked);
                    Assert.False(t.seUndoStep.Enabled);
                    PressButton(t.bbOK);
                });
                e.Main.OptionsTurboOption.Execute();
                Assert.Equal(0, e.Main.MyCAD1.UndoRedoSize);
            });
        }

        [Fact]
        public void AboutBoxIsShownAndClosedByAClick()
        {
            Editor.Run(e =>
            {
                e.WhenModal(f =>
                {
                    Assert.Same(AboutFrm.Units.AboutFrm.AboutForm, f);
                    // Clicking the box's picture closes it, so the action returns and Showing is
                    // false.
                    Editor.Press(AboutFrm.Units.AboutFrm.AboutForm.Image1);
                });
                e.Main.HelpAbout.Execute();
                Assert.False(AboutFrm.Units.AboutFrm.AboutForm.Showing);
            });
        }

        /// <summary>What the About box covered shows again, as it was, once the box closes: here
        /// the top of an arc whose three points lie outside the box.</summary>
        [Fact]
        public void CanvasUnderTheAboutBoxShowsAgainWhenItCloses()
        {
            Editor.Run(e =>
            {
                var cad = e.Main.MyCAD1;
                Editor.Press(e.Main.sbElliArc);
                foreach (int x in new[] { 500, 580, 420 }) e.Click(x, 400);   // centre, start, end: a half circle up to y 320
                e.WhenModal(f => Editor.Press(AboutFrm.Units.AboutFrm.AboutForm.Image1));
                e.Main.HelpAbout.Execute();                     // the box covers (350,200)-(670,380)
                // Messages are pumped for about half a second so the canvas can repaint before the
                // screen is read.
                for (int i = 0; i < 25; i++) { Wf.Application.DoEvents(); Thread.Sleep(20); }
                // The arc has radius 80 about (500,400), so its top is at y 320. The 7-pixel
                // column from y 317 to y 323 covers it, inside the area the box covered.
                TPoint top = cad.ClientToScreen(new TPoint(510, 317));
                using (var b = new System.Drawing.Bitmap(1, 7))
                {
                    using (var g = System.Drawing.Graphics.FromImage(b)) g.CopyFromScreen(top.X, top.Y, 0, 0, b.Size);
                    // At least one pixel in the column with red below 128 is taken as the arc
                    // drawn again.
                    Assert.Contains(Enumerable.Range(0, 7), y => b.GetPixel(0, y).R < 128);
                }
            });
        }

        /// <summary>Home and order pages go to the desktop's opener (here one that writes down
        /// what it is given); without an opener nothing opens and the program goes on.</summary>
        [Fact]
        public void HelpPagesGoToTheDesktopOpener()
        {
            Editor.Run(e =>
            {
                string old = Environment.GetEnvironmentVariable("PATH");
                string log = e.File("opened.txt");
                // The script in e.Dir appends each address it is given as a line of the log, so
                // the two help actions can be checked in order.
                File.WriteAllText(e.File("xdg-open"), "#!/bin/sh\necho \"$1\" >> '" + log + "'\n");
                System.Diagnostics.Process.Start("chmod", "+x " + e.File("xdg-open")).WaitForExit();
                try
                {
                    // With PATH holding only e.Dir, the script above is the opener that is found.
                    Environment.SetEnvironmentVariable("PATH", e.Dir);
                    e.Main.HelpHome.Execute();
                    e.Main.HelpOrder.Execute();
                    // The opener runs as a separate process, so the test waits up to about five
                    // seconds (100 × 50 ms) for both lines to appear.
                    for (int i = 0; i < 100 && (!File.Exists(log) || File.ReadAllLines(log).Length < 2); i++) Thread.Sleep(50);
                    Assert.Equal(new[] { "http://www.vendor.example", "http://www.vendor.example/html/buynow.htm" }, File.ReadAllLines(log));
                    // An empty PATH leaves no opener to find; pressing the order button must still
                    // leave the main form showing.
                    Environment.SetEnvironmentVariable("PATH", "");
                    Editor.Press(e.Main.sbOrder);
                    Assert.True(e.Main.Showing);
                }
                finally { Environment.SetEnvironmentVariable("PATH", old); }
            });
        }
    }
}
