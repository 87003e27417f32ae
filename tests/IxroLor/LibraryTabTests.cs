extern alias IxroLor;
using Elrevia.Vcl;
using Xunit;
using VclControls = Elrevia.Vcl.Units.Controls;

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

                list.Items[0].Selected = true;
                list.BeginDrag(true);
                VclControls.DragTo(m.MyCAD1.ClientToScreen(Elrevia.Vcl.Units.Types.Point(200, 150)));
                VclControls.DragDone(true);
                Assert.IsType<CAD.TMyCombine>(m.MyCAD1.GetShapeByNo(0));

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
