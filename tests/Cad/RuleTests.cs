using CAD;
using Xunit;
using static Tests.Cad.CadHost;

namespace Tests.Cad
{
    /// <summary>The rules the jobs rest on: how deep undo goes, snapping to the grid, zoom, and
    /// the trial version's shape limit.</summary>
    public class RuleTests
    {
        [Fact]
        public void UndoGoesBackAsManyStepsAsUndoRedoSize()
        {
            using (var h = new CadHost())
            {
                h.Cad.UndoRedoSize = 3;
                for (int i = 0; i < 5; i++) h.Rect("R" + i, 10 + 30 * i, 10, 30 + 30 * i, 30);
                for (int i = 0; i < 3; i++) Assert.NotEqual(-1, h.Cad.PopFromUndoRedoShapeList() + 1);
                Assert.Equal(2, h.Cad.GetShapesCount());
                Assert.Equal(-1, h.Cad.PopFromUndoRedoShapeList());   // the older steps were dropped
                Assert.Equal(2, h.Cad.GetShapesCount());
                Assert.NotNull(h.Cad.GetShapeByName("R1"));
            }
        }

        [Fact]
        public void PointsAndMovesSnapToTheGrid()
        {
            using (var h = new CadHost())
            {
                // Grid 20, snap distance 4: 43 → 40, 58 → 60, 138 → 140, 121 → 120.
                h.Cad.ShapeTool = TDrawTool.SpRectangle;
                h.Click(43, 58);
                h.Click(138, 121);
                var r = h.Cad.GetShapeByName("Shape0");
                Assert.Equal(P(40, 60), r.GetLeftTop());
                Assert.Equal(P(140, 120), r.GetRightBottom());

                h.Cad.DeSelectedAllShapesByCode();
                h.Drag(60, 80, 83, 101);            // the box would land at 63,81: it snaps to 60,80
                Assert.Equal(P(60, 80), r.GetLeftTop());

                h.Cad.Snap = false;
                h.Cad.DeSelectedAllShapesByCode();
                h.Drag(80, 100, 87, 103);
                Assert.Equal(P(67, 83), r.GetLeftTop());
            }
        }

        [Fact]
        public void ZoomScalesTheCanvasAndTheMouse()
        {
            using (var h = new CadHost())
            {
                uint pageWidth = h.Cad.PageWidth;
                h.Rect("R", 20, 20, 60, 40);
                h.Cad.Zoom = 2;
                Assert.Equal((int)System.Math.Round(2 * pageWidth * 96 / 25.4), h.Cad.Width);
                Assert.Equal(pageWidth, h.Cad.PageWidth);        // the page keeps its size in mm
                var r = h.Cad.GetShapeByName("R");
                Assert.Equal(P(120, 80), r.GetPointInZoom(2));

                h.Cad.DeSelectedAllShapesByCode();
                h.Click(100, 60);                                // (50, 30) on the page
                Assert.Same(r, h.Cad.GetSelectedShape());
                h.Cad.ShapeTool = TDrawTool.SpRectangle;
                h.Click(200, 200);
                h.Click(280, 240);
                Assert.Equal(P(100, 100), h.Cad.GetSelectedShape().GetLeftTop());
                Assert.Equal(P(140, 120), h.Cad.GetSelectedShape().GetRightBottom());
            }
        }

        [Fact]
        public void ShapePastTheTrialLimitIsRefused()
        {
            using (var h = new CadHost())
            {
                int last = 0;
                string message = PressOkOnMessage(() =>
                {
                    for (int i = 0; i < 300 && last >= 0; i++) last = h.Add(TDrawTool.SpLine, "L" + i, P(i, 0), P(i, 10));
                });
                Assert.Equal(-1, last);
                Assert.Equal(281, h.Cad.GetShapesCount());
                Assert.Equal("you can not draw more shapes in Trial version! ", message);
            }
        }
    }
}
