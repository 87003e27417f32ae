/*
 * Drives the running editor through Editor.Run and checks that each drawing tool, chosen by
 * pressing its tool-bar button and then clicking on the canvas, makes one shape of the expected
 * kind. The IxroLor alias reaches the main form type, whose button fields are looked up by name.
 * The text and image tools open a string editor or a file dialog. Their answers are registered
 * with WhenModal and WhenFileDialog before the clicks that open them. The text test also saves the
 * drawing and reads it back into a second canvas.
 */
extern alias IxroLor;
using System;
using Elrevia.Vcl;
using Xunit;

namespace Tests.Editor
{
    public class DrawTests
    {
        [Theory]
        [InlineData("sbLine", "TMyLine", "100,100 200,150")]
        [InlineData("sbLinkLine", "TMyLinkLine", "100,100 200,150")]
        [InlineData("sbRuleLine", "TMyRuleLine", "100,100 200,150")]
        [InlineData("sbPolyLine", "TMyPolyLine", "100,100 200,150 150,250 150,250")]
        [InlineData("sbPolygon", "TMyPolygon", "100,100 200,150 150,250 100,100")]
        [InlineData("sbRectangle", "TMyRectangle", "100,100 200,150")]
        [InlineData("sbEllipse", "TMyEllipse", "100,100 200,150")]
        [InlineData("sbElliArc", "TMyElliArc", "100,100 200,100 200,200")]
        [InlineData("sbPolyBezier", "TMyPolyBezier", "100,100 150,50 200,150 250,100 250,100")]
        [InlineData("sbLinkPoint", "TMyLineLinkLine", "100,100")]
        public void EachShapeKindIsDrawnWithTheMouse(string button, string kind, string clicks)
        {
            Editor.Run(e =>
            {
                var cad = e.Main.MyCAD1;
                // GetField reads the public button field named in the test data from the main
                // form, and that button is pressed.
                Editor.Press((TControl)typeof(IxroLor::MainFrm.TMainForm).GetField(button).GetValue(e.Main));
                // Each space-separated x,y pair is one click. The polyline and Bezier rows end by
                // clicking their last point twice, and the polygon row ends back at its first
                // point.
                foreach (string p in clicks.Split(' '))
                {
                    string[] xy = p.Split(',');
                    e.Click(int.Parse(xy[0]), int.Parse(xy[1]));
                }
                Assert.Equal(1, cad.GetShapesCount());
                Assert.Equal(kind, cad.GetShapeByNo(0).GetType().Name);
                // Once the shape is made, the Selecting button is down again and the drawing is
                // marked as changed.
                Assert.True(e.Main.sbSelecting.Down);
                Assert.True(cad.Global_Changed);
            });
        }

        /// <summary>While a rectangle is drawn the status bar shows its sides in the unit (mm):
        /// 480 x 240 pixels at 96 ppi (on the snap grid).</summary>
        [Fact]
        public void RectangleSidesShowInTheStatusBar()
        {
            Editor.Run(e =>
            {
                Editor.Press(e.Main.sbRectangle);
                e.Click(100, 100);
                // The move from (100, 100) to (580, 340) covers 480 by 240 pixels. At 96 ppi that
                // is 5 by 2.5 inches, shown as 127 and 63.5 mm.
                e.MoveTo(580, 340, 0);
                Assert.Equal("m=   127.00 mm\rn=    63.50mm", e.Main.lblLabelValue.Caption);
            });
        }

        /// <summary>A new text shape takes its lines from the string editor.</summary>
        [Fact]
        public void TextShapeIsDrawnWithTheMouse()
        {
            Editor.Run(e =>
            {
                Editor.Press(e.Main.sbText);
                e.WhenModal(f =>
                {
                    var editor = (StrsEdit.TStringsForm)f;
                    // The second line is 306 characters long: six for Stairs and 300 more s
                    // characters.
                    editor.reStrings.Lines.Text = "Hall\r\nStairs" + new string('s', 300);
                    ((System.Windows.Forms.Button)editor.btnOK.WinControl).PerformClick();
                });
                e.Click(100, 100);
                e.Click(200, 150);
                var text = Assert.IsType<CAD.TMyText>(e.Main.MyCAD1.GetShapeByNo(0));
                Assert.Equal("Stairs" + new string('s', 300), text.Lines[1]);
                // A line longer than 255 characters is saved and read back whole.
                string file = e.File("text.tcad");
                Assert.True(e.Main.MyCAD1.SaveToFile(file));
                // A separate canvas, constructed with null, reads the file, so the comparison
                // rests on what was saved.
                var back = new CAD.DrawingCanvas(null);
                Assert.True(back.LoadFromFile(file));
                Assert.Equal(text.Lines.Text, ((CAD.TMyText)back.GetShapeByNo(0)).Lines.Text);
            });
        }

        /// <summary>A new image shape asks for its picture at once.</summary>
        [Fact]
        public void ImageShapeIsDrawnWithTheMouseAndTakesAPicture()
        {
            Editor.Run(e =>
            {
                string pic = e.File("pic.bmp");
                // A 30 by 20 BMP gives the file dialog a picture to return, and its width of 30 is
                // checked once the shape is made.
                using (var b = new System.Drawing.Bitmap(30, 20)) b.Save(pic, System.Drawing.Imaging.ImageFormat.Bmp);
                Editor.Press(e.Main.sbImage);
                e.WhenFileDialog(pic);
                e.Click(100, 100);
                e.Click(200, 150);
                var image = Assert.IsType<CAD.TMyImage>(e.Main.MyCAD1.GetShapeByNo(0));
                Assert.Equal(30, image.FBitmap.Width);
            });
        }
    }
}
