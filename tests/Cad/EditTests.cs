using System.Linq;
using CAD;
using Xunit;
using static Tests.Cad.CadHost;

namespace Tests.Cad
{
    /// <summary>The edit jobs on the selection: move, resize, rotate, group, clipboard, delete,
    /// undo, order, flip, lock, align.</summary>
    public class EditTests
    {
        [Fact]
        public void ShapeIsMovedByDraggingIt()
        {
            using (var h = new CadHost())
            {
                h.Rect("R", 40, 40, 100, 80);
                h.Cad.DeSelectedAllShapesByCode();
                h.Drag(60, 60, 120, 100);
                Assert.Equal(P(100, 80), h.Cad.GetShapeByName("R").GetLeftTop());
            }
        }

        [Fact]
        public void ShapeIsResizedByItsCornerHandle()
        {
            using (var h = new CadHost())
            {
                h.Rect("R", 40, 40, 100, 80);          // selected after adding, handles shown
                h.Drag(100, 80, 160, 140);
                var r = h.Cad.GetShapeByName("R");
                Assert.Equal(P(40, 40), r.GetLeftTop());
                Assert.Equal(P(160, 140), r.GetRightBottom());
            }
        }

        /// <summary>SizeShape moves any handle InWhichHot hands out, the last point's too.</summary>
        [Fact]
        public void LastPointIsMovedBySizeShape()
        {
            using (var h = new CadHost())
            {
                h.Add(TDrawTool.SpLine, "L", P(20, 20), P(100, 60));
                var l = h.Cad.GetShapeByName("L");
                h.Cad.SizeShape(l, 1, P(140, 100));
                Assert.Equal(P(140, 100), l.GetPoint(1));
            }
        }

        [Fact]
        public void ShapeIsRotatedAboutItsCentre()
        {
            using (var h = new CadHost())
            {
                h.Rect("R", 40, 40, 120, 80);
                var r = h.Cad.GetShapeByName("R");
                var c = r.GetCenterPoint();
                h.Cad.Rotate(r, (float)(System.Math.PI / 2));
                Assert.Equal(System.Math.PI / 2, r.Angle, 3);
                Assert.Equal(c.X, r.GetCenterPoint().X, 1);
                Assert.Equal(c.Y, r.GetCenterPoint().Y, 1);
                Assert.Equal(40, r.GetWidth(), 1);   // the 80 x 40 box now stands upright
            }
        }

        [Fact]
        public void SelectedShapesAreGroupedAndUngrouped()
        {
            using (var h = new CadHost())
            {
                h.Rect("A", 20, 20, 60, 60);
                h.Rect("B", 100, 20, 140, 60);
                h.Cad.SelectAllShapes();
                h.Cad.GroupWorkingShape();
                var g = Assert.IsType<TMyGroup>(h.Cad.GetSelectedShape());
                Assert.True(h.Cad.GetShapeByName("A").HasParentShape() && h.Cad.GetShapeByName("B").HasParentShape());
                h.Cad.DeSelectedAllShapesByCode();
                h.Click(120, 40);                    // a click on a child picks the group
                Assert.Same(g, h.Cad.GetSelectedShape());

                h.Cad.UnGroupShape(g, true);
                Assert.Null(h.Cad.MyShapes.OfType<TMyGroup>().FirstOrDefault());
                Assert.False(h.Cad.GetShapeByName("A").HasParentShape());
                Assert.Equal(2, h.Cad.GetShapesCount());
            }
        }

        [Fact]
        public void CopiedShapeIsPastedThenDeletedAndTheDeleteUndone()
        {
            using (var h = new CadHost())
            {
                h.Rect("R", 20, 20, 60, 60);
                h.Cad.Copy();
                h.Cad.Paste();
                Assert.Equal(2, h.Cad.GetShapesCount());
                var pasted = h.Cad.GetSelectedShape();
                Assert.NotEqual("R", pasted.Name);
                Assert.IsType<TMyRectangle>(pasted);

                h.Cad.DeleteSelectedShapes();
                Assert.Equal(1, h.Cad.GetShapesCount());
                h.Cad.PopFromUndoRedoShapeList();
                Assert.Equal(2, h.Cad.GetShapesCount());
                Assert.NotNull(h.Cad.GetShapeByName(pasted.Name));
            }
        }

        [Fact]
        public void ShapeIsBroughtToFrontAndSentToBack()
        {
            using (var h = new CadHost())
            {
                h.Rect("A", 20, 20, 60, 60);
                h.Rect("B", 40, 40, 80, 80);
                h.Rect("C", 60, 60, 100, 100);
                var a = h.Cad.GetShapeByName("A");
                h.Cad.BringToFront(a, true);
                Assert.Equal(new[] { "B", "C", "A" }, h.Cad.MyShapes.Select(s => s.Name));
                h.Cad.SendToBackByStep(a, true);
                Assert.Equal(new[] { "B", "A", "C" }, h.Cad.MyShapes.Select(s => s.Name));
                h.Cad.SendToBack(h.Cad.GetShapeByName("C"), true);
                Assert.Equal(new[] { "C", "B", "A" }, h.Cad.MyShapes.Select(s => s.Name));
            }
        }

        [Fact]
        public void ShapeIsFlipped()
        {
            using (var h = new CadHost())
            {
                h.Add(TDrawTool.SpLine, "L", P(20, 20), P(100, 60));
                var l = h.Cad.GetShapeByName("L");
                h.Cad.FlipHoriz(l);
                Assert.Equal(P(100, 20), l.GetPoint(0));
                Assert.Equal(P(20, 60), l.GetPoint(1));
                h.Cad.FlipVert(l);
                Assert.Equal(P(100, 60), l.GetPoint(0));
                Assert.Equal(P(20, 20), l.GetPoint(1));
            }
        }

        [Fact]
        public void LockedShapeNeitherMovesNorDeletes()
        {
            using (var h = new CadHost())
            {
                h.Rect("R", 40, 40, 100, 80);
                var r = h.Cad.GetShapeByName("R");
                h.Cad.LockUnLockforShapes(r, true);
                h.Cad.DeSelectedAllShapesByCode();
                h.Drag(60, 60, 120, 100);
                Assert.Equal(P(40, 40), r.GetLeftTop());
                Assert.False(h.Cad.DeleteSelectedShapes());
                Assert.Equal(1, h.Cad.GetShapesCount());

                h.Cad.LockUnLockforShapes(r, false);
                h.Cad.DeSelectedAllShapesByCode();
                h.Drag(60, 60, 120, 100);
                Assert.Equal(P(100, 80), r.GetLeftTop());
            }
        }

        [Fact]
        public void SelectedShapesAreAligned()
        {
            using (var h = new CadHost())
            {
                h.Rect("A", 20, 20, 60, 60);
                h.Rect("B", 100, 40, 160, 120);
                h.Cad.SelectAllShapes();
                h.Cad.AlignLeft();
                Assert.Equal(20, h.Cad.GetShapeByName("B").GetLeftTop().X, 1);
                h.Cad.AlignBottom();
                Assert.Equal(120, h.Cad.GetShapeByName("A").GetRightBottom().Y, 1);
                h.Cad.AlignTop();                    // A now spans 80..120, B 40..120
                Assert.Equal(40, h.Cad.GetShapeByName("A").GetLeftTop().Y, 1);
            }
        }
    }
}
