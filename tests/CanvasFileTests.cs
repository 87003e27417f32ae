using System.IO;
using CAD;
using Xunit;

namespace Tests
{
    /// <summary>The canvas's own file format: a drawing saved to a .tcad file loads back into a
    /// fresh canvas with the same shapes.</summary>
    public class CanvasFileTests
    {
        [Fact]
        public void SavedDrawingLoadsBackIntoAFreshCanvas()
        {
            var cad = new DrawingCanvas(null);
            var pts = new[] { CAD.Units.CAD.MyPoint(10, 10), CAD.Units.CAD.MyPoint(110, 10), CAD.Units.CAD.MyPoint(110, 60), CAD.Units.CAD.MyPoint(10, 60) };
            cad.AddShapeByCode(cad, TDrawTool.SpRectangle, "Rect1", pts, 0, "");
            cad.AddShapeByCode(cad, TDrawTool.SpLine, "Line1", new[] { CAD.Units.CAD.MyPoint(0, 0), CAD.Units.CAD.MyPoint(50, 80) }, 0, "");
            Assert.Equal(2, cad.GetShapesCount());

            string file = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".tcad");
            try
            {
                Assert.True(cad.SaveToFile(file));
                var other = new DrawingCanvas(null);
                Assert.True(other.LoadFromFile(file));
                Assert.Equal(2, other.GetShapesCount());
                Assert.IsType<TMyRectangle>(other.GetShapeByName("Rect1"));
                Assert.IsType<TMyLine>(other.GetShapeByName("Line1"));
                foreach (var name in new[] { "Rect1", "Line1" })
                {
                    TMyShape a = cad.GetShapeByName(name), b = other.GetShapeByName(name);
                    Assert.Equal(a.ThePoints, b.ThePoints);
                    Assert.Equal(a.LayerID, b.LayerID);
                }
            }
            finally { File.Delete(file); }
        }
    }
}
