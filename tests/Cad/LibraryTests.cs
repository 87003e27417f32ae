using System.IO;
using CAD;
using Xunit;

namespace Tests.Cad
{
    /// <summary>Shape libraries (TLibManager) as LibManager keeps them and IxroLor uses them,
    /// and the user data a library shape carries.</summary>
    public class LibraryTests
    {
        [Fact]
        public void LibraryShapesAreSavedReloadedRenamedAndDeleted()
        {
            string file = CadHost.TempFile(".lib");
            try
            {
                using (var h = new CadHost())
                {
                    var lib = new TLibManager();
                    var data = new TUserData();
                    data.AddKeyandValue("Part", "A-1");
                    h.Rect("R", 10, 10, 50, 30);
                    lib.AppendNewShape("Box", h.Cad.MyShapes, data, h.Cad.Width, h.Cad.Height);
                    h.Add(TDrawTool.SpLine, "L", CadHost.P(0, 0), CadHost.P(40, 40));
                    lib.AppendNewShape("BoxAndLine", h.Cad.MyShapes, new TUserData(), h.Cad.Width, h.Cad.Height);
                    lib.SavetoFile(file);
                    lib.Free();
                }

                var back = new TLibManager();
                Assert.True(back.LoadFromFile(file));
                Assert.Equal(2, back.cmbShapesCount);
                Assert.Equal("BoxAndLine", back.GetCmbShapesNameByID(1));
                TMyPoint[] links = null; TMyShape[] shapes = null; int w = 0, hh = 0;
                var got = new TUserData();
                Assert.True(back.GetCmbShape("Box", ref links, ref got, ref shapes, ref w, ref hh, false));
                Assert.IsType<TMyRectangle>(Assert.Single(shapes));
                Assert.Equal("A-1", got.GetValueByKey("Part"));

                Assert.True(back.RenameCmbShapeName("Box", "Crate"));
                back.DeleteShape("BoxAndLine");
                Assert.Equal(1, back.cmbShapesCount);
                Assert.Equal("Crate", back.GetCmbShapesNameByID(0));
                back.Free();
            }
            finally { File.Delete(file); }
        }

        [Fact]
        public void LibraryShapeIsDroppedOntoADrawing()
        {
            using (var src = new CadHost())
            using (var h = new CadHost())
            {
                var lib = new TLibManager();
                src.Rect("R", 10, 10, 50, 30);
                src.Add(TDrawTool.SpLine, "L", CadHost.P(10, 30), CadHost.P(50, 50));
                lib.AppendNewShape("Sign", src.Cad.MyShapes, new TUserData(), src.Cad.Width, src.Cad.Height);

                int id = h.Cad.AddUserDefineShapefromLib(lib, "Sign", 200, 150, h.Cad);
                var combine = Assert.IsType<TMyCombine>(h.Cad.GetShapeByID(id));
                Assert.Equal(3, h.Cad.GetShapesCount());          // the combine and its two children
                Assert.True(combine.HasChildShapes());
                Assert.Equal(200, combine.GetCenterPoint().X, 0);
                Assert.Equal(150, combine.GetCenterPoint().Y, 0);
                lib.Free();
            }
        }

        [Fact]
        public void UserDataRecordsAreAddedChangedRenamedAndDeleted()
        {
            var data = new TUserData();
            Assert.True(data.AddKeyandValue("Owner", "Ann"));
            Assert.True(data.AddKeyandValue("Size", "3"));
            Assert.False(data.AddKeyandValue("Owner", "Bob"));   // keys are unique
            Assert.True(data.ChangeValueByKey("Size", "4"));
            Assert.True(data.ReNameKey("Size", "Width"));
            Assert.Equal("4", data.GetValueByKey("Width"));
            Assert.True(data.DeleteRecordByKey("Owner"));
            Assert.Equal(1, data.GetCount());
            Assert.Equal("Width", data.GetKeyByNo(0));

            using (var h = new CadHost())
            {
                h.Rect("R", 10, 10, 50, 30);
                h.Cad.GetShapeByName("R").UserData.Assign(data);
                string file = CadHost.TempFile(".tcad");
                try
                {
                    h.Cad.SaveToFile(file);
                    var other = new DrawingCanvas(null);
                    other.LoadFromFile(file);
                    Assert.Equal("4", other.GetShapeByName("R").UserData.GetValueByKey("Width"));
                }
                finally { File.Delete(file); }
            }
        }
    }
}
