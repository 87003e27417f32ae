using System.IO;
using CAD;
using Xunit;

namespace Tests.Cad
{
    /// <summary>Drawing files: recognising one, and loading one as a block into a drawing.</summary>
    public class FileTests
    {
        [Fact]
        public void SavedDrawingIsLoadedAsABlock()
        {
            string file = CadHost.TempFile(".tcad");
            try
            {
                using (var src = new CadHost())
                {
                    src.Rect("R", 20, 20, 60, 60);
                    src.Add(TDrawTool.SpLine, "L", CadHost.P(0, 0), CadHost.P(50, 80));
                    Assert.True(src.Cad.SaveToFile(file));
                }
                using (var h = new CadHost())
                {
                    h.Rect("Mine", 200, 200, 240, 240);
                    Assert.True(h.Cad.AddBlockfromTCADFile(file, TBlockLayerMode.Import));
                    Assert.Equal(3, h.Cad.GetShapesCount());
                    Assert.NotNull(h.Cad.GetShapeByName("Mine"));
                    Assert.Contains(h.Cad.MyShapes, s => s is TMyLine);
                }
            }
            finally { File.Delete(file); }
        }

        [Fact]
        public void FileThatIsNotADrawingIsRefused()
        {
            string file = CadHost.TempFile(".tcad");
            try
            {
                File.WriteAllText(file, "Some other header" + new string(' ', 100));
                using (var h = new CadHost())
                {
                    h.Rect("R", 20, 20, 60, 60);
                    Assert.False(h.Cad.IsTCADFile(file));
                    Assert.False(h.Cad.LoadFromFile(file));
                    Assert.False(h.Cad.AddBlockfromTCADFile(file, TBlockLayerMode.Merge));
                    Assert.Equal(1, h.Cad.GetShapesCount());   // the drawing is left as it was
                }
            }
            finally { File.Delete(file); }
        }
    }
}
