extern alias IxroLor;
using Elrevia.Vcl;
using Xunit;
using Messages = Elrevia.Vcl.Units.Messages;

namespace Tests.Editor
{
    /// <summary>Shape libraries: opened into a tab of the library page, a shape dragged from
    /// the tab onto the drawing, the tab closed.</summary>
    public class LibraryTabTests
    {
        /// <summary>A library with one shape ("Sign": a rectangle), as LibManager saves one.</summary>
        static string Library(Editor e, string name)
        {
            var cad = new CAD.DrawingCanvas(null);
            cad.AddShapeByCode(cad, CAD.TDrawTool.SpRectangle, "R", new[] { CAD.Units.CAD.MyPoint(10, 10), CAD.Units.CAD.MyPoint(60, 10), CAD.Units.CAD.MyPoint(60, 40), CAD.Units.CAD.MyPoint(10, 40) }, 0, "");
            var lib = new CAD.TLibManager();
            lib.AppendNewShape("Sign", cad.MyShapes, new CAD.TUserData(), 200, 200);
            string file = e.File(name);
            lib.SavetoFile(file);
            lib.Free();
            cad.Free();
            return file;
        }

        [Fact]
        public void LibraryIsOpenedItsShapeDraggedOntoTheDrawingAndItsTabClosed()
        {
            Editor.Run(e =>
            {
                var m = e.Main;
                string file = Library(e, "signs.lib");
                e.WhenFileDialog(file);
                m.FileOpenLib.Execute();
                Assert.Same(m.tsLibrary, m.pcWindows.ActivePage);
                var tab = m.pcLibrary.ActivePage;
                Assert.Equal("signs", tab.Caption);
                var list = m.mListView;
                Assert.Equal("Sign", list.Items[0].Caption);

                // The icon pressed, the mouse dragged onto the canvas and released there, as the
                // host delivers it to the list view: Mono packs a release left of the list view
                // without masking x, so its y reads -1. The shape is centred where the drag went.
                list.Items[0].Selected = true;
                list.Perform(Messages.WM_LBUTTONDOWN, 1, 20 | (20 << 16));
                var drop = list.ScreenToClient(m.MyCAD1.ClientToScreen(Elrevia.Vcl.Units.Types.Point(200, 150)));
                list.Perform(Messages.WM_MOUSEMOVE, 1, (drop.X + 40 & 0xFFFF) | (drop.Y + 40 << 16));
                list.Perform(Messages.WM_MOUSEMOVE, 1, (drop.X & 0xFFFF) | (drop.Y << 16));
                list.Perform(Messages.WM_LBUTTONUP, 0, drop.X | (drop.Y << 16));
                var shape = Assert.IsType<CAD.TMyCombine>(m.MyCAD1.GetShapeByNo(0));
                Assert.Equal(new[] { 200f, 150f }, new[] { (shape.ThePoints[0].X + shape.ThePoints[2].X) / 2, (shape.ThePoints[0].Y + shape.ThePoints[2].Y) / 2 });

                m.miClose.Click();
                Assert.Null(m.pcLibrary.ActivePage);
                Assert.Empty(m.LibManagers);
            });
        }

        /// <summary>A library already open is not opened twice.</summary>
        [Fact]
        public void LibraryIsNotOpenedTwice()
        {
            Editor.Run(e =>
            {
                string file = Library(e, "signs.lib");
                e.Main.LoadLibrary(file);
                e.Answer(TModalResult.mrOk);
                e.Main.LoadLibrary(file);
                Assert.Contains("has been opened!", e.Shown[0]);
                Assert.Single(e.Main.LibManagers);
            });
        }
    }
}
