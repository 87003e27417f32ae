/*
 * Tests of the library manager's drawing tools. Each test presses a tool's speed button and then
 * clicks the canvas with the mouse. The theory finds the button by its field name through
 * reflection and replays a list of clicks. It then checks that exactly one shape of the expected
 * type exists. Tools that open a dialog have the answer registered before the clicks.
 */
extern alias LibManager;
using Elrevia.Vcl;
using Xunit;

namespace Tests.LibManagerTests
{
    /// <summary>Drawing the shape with the speed buttons' tools and the mouse.</summary>
    public class DrawTests
    {
        /// <summary>
        /// Each row gives a button field name, the expected shape type name, and space-separated
        /// x,y clicks. The polyline's and bezier's last click repeats the one before it, and the
        /// polygon's returns to its first point. Every sequence must leave one finished shape.
        /// </summary>
        [Theory]
        [InlineData("sbLine", "TMyLine", "100,100 200,150")]
        [InlineData("sbPolyLine", "TMyPolyLine", "100,100 200,150 150,250 150,250")]
        [InlineData("sbPolygon", "TMyPolygon", "100,100 200,150 150,250 100,100")]
        [InlineData("sbRectangle", "TMyRectangle", "100,100 200,150")]
        [InlineData("sbEllipse", "TMyEllipse", "100,100 200,150")]
        [InlineData("sbElliArc", "TMyElliArc", "100,100 200,100 200,200")]
        [InlineData("sbPolyBezier", "TMyPolyBezier", "100,100 150,50 200,150 250,100 250,100")]
        [InlineData("sbLinkPoint", "TMyLinkPoint", "100,100")]
        public void EachShapeKindIsDrawnWithTheMouse(string button, string kind, string clicks)
        {
            LibApp.Run(a =>
            {
                var cad = a.Main.MyCAD1;
                // The button is read from a public field of TMainForm by name, so each row's name
                // must match a field exactly.
                LibApp.Press((TControl)typeof(LibManager::MainFrm.TMainForm).GetField(button).GetValue(a.Main));
                foreach (string p in clicks.Split(' '))
                {
                    string[] xy = p.Split(',');
                    a.Click(int.Parse(xy[0]), int.Parse(xy[1]));
                }
                Assert.Equal(1, cad.GetShapesCount());
                Assert.Equal(kind, cad.GetShapeByNo(0).GetType().Name);
                // After the shape is finished, the selecting tool is down again.
                Assert.True(a.Main.sbSelecting.Down);
            });
        }

        [Fact]
        public void TextShapeIsDrawnWithTheMouse()
        {
            LibApp.Run(a =>
            {
                LibApp.Press(a.Main.sbText);
                // The text dialog is answered with Cancel. The answer is registered before the
                // clicks that open the dialog, and a text shape is still made.
                a.WhenModal(f => f.ModalResult = TModalResult.mrCancel);
                a.Click(100, 100);
                a.Click(200, 150);
                Assert.IsType<CAD.TMyText>(a.Main.MyCAD1.GetShapeByNo(0));
            });
        }

        /// <summary>A new image shape asks for its picture at once (MyCAD1ShapeAdded).</summary>
        [Fact]
        public void ImageShapeIsDrawnAndTakesAPicture()
        {
            LibApp.Run(a =>
            {
                string pic = a.File("pic.bmp");
                // The picture is 30 pixels wide, and that width is what the check at 541 looks for
                // in the shape's bitmap.
                using (var b = new System.Drawing.Bitmap(30, 20)) b.Save(pic, System.Drawing.Imaging.ImageFormat.Bmp);
                LibApp.Press(a.Main.sbImage);
                // The file dialog answer must be waiting before the clicks, because the picture is
                // asked for as soon as the shape is added.
                a.WhenFileDialog(pic);
                a.Click(100, 100);
                a.Click(200, 150);
                var image = Assert.IsType<CAD.TMyImage>(a.Main.MyCAD1.GetShapeByNo(0));
                Assert.Equal(30, image.FBitmap.Width);
            });
        }
    }
}
