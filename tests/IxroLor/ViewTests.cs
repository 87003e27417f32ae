/*
 * Tests of the view options, driven through the main form's actions, the zoom combo and a zoom
 * drag. Each check reads the canvas's grid operation, its snap flags or its zoom. The last test
 * reads the status bar label after a mouse move.
 */
extern alias IxroLor;
using CAD;
using Xunit;

namespace Tests.Editor
{
    /// <summary>Grid and snap options, zoom, and the mouse position in the status bar.</summary>
    public class ViewTests
    {
        [Fact]
        public void GridIsShownHiddenAndItsKindChosen()
        {
            Editor.Run(e =>
            {
                var grid = e.Main.MyCAD1.GridOperation;
                // The grid starts shown, so the first toggle hides it and the second shows it
                // again.
                e.Main.OptionsToggleGrid.Execute();
                Assert.False(grid.GridShow);
                e.Main.OptionsToggleGrid.Execute();
                Assert.True(grid.GridShow);
                e.Main.OptionsPixelGrid.Execute();
                Assert.Equal(TGridType.gPixel, grid.GridType);
                e.Main.OptionsLineGrid.Execute();
                Assert.Equal(TGridType.gLine, grid.GridType);
            });
        }

        /// <summary>Snapping to the grid pulls a click near a grid line onto it; turned off, the
        /// click stays where it is.</summary>
        [Fact]
        public void SnapToGridAndToShapeAreTurnedOnAndOff()
        {
            Editor.Run(e =>
            {
                // Snapping to the grid is on from the start, so the corner clicked at 103 lands on
                // the grid line at 100.
                Assert.Equal(100, e.DrawRect(103, 104, 203, 164).GetPoint(0).X);
                e.Main.OptionsSnapToGrid.Execute();
                Assert.False(e.Main.OptionsSnapToGrid.Checked);
                // With snapping off, the same x of 103 is kept.
                Assert.Equal(103, e.DrawRect(103, 304, 203, 364).GetPoint(0).X);
                e.Main.OptionsSnapToShape.Execute();
                Assert.True(e.Main.MyCAD1.SnapShape);
                Assert.True(e.Main.OptionsSnapToShape.Checked);
            });
        }

        [Fact]
        public void DrawingIsZoomedInOutToFitAndByTheCombo()
        {
            Editor.Run(e =>
            {
                var m = e.Main;
                // Zoom starts at 1 and one zoom-in doubles it. The combo text follows as a
                // percentage.
                m.ZoomZoomin.Execute();
                Assert.Equal(2, m.MyCAD1.Zoom);
                Assert.Equal("200%", m.cbZoom.Text);
                // Two zoom-outs from 2 give 0.5, so each one halves the zoom.
                m.ZoomZoomout.Execute();
                m.ZoomZoomout.Execute();
                Assert.Equal(0.5, m.MyCAD1.Zoom);
                m.ZoomNicefit.Execute();
                Assert.True(m.MyCAD1.Height <= m.ScrollBox1.Height && m.MyCAD1.Width <= m.ScrollBox1.Width);
                // Combo item 5 is the 200% entry, as the zoom of 2 shows.
                Editor.Choose(m.cbZoom, 5);
                Assert.Equal(2, m.MyCAD1.Zoom);
                Editor.Press(m.sbZoomIn);
                // A drag with the zoom tool, starting from zoom 2, must give 2.4 (checked to six
                // places) and the combo text 240%.
                e.Drag(100, 100, 140, 140);
                Assert.Equal(2.4, m.MyCAD1.Zoom, 6);
                Assert.Equal("240%", m.cbZoom.Text);
            });
        }

        [Fact]
        public void MousePositionShowsInTheStatusBar()
        {
            Editor.Run(e =>
            {
                // At the starting zoom, the label shows the canvas point as (x,y).
                e.MoveTo(120, 80, 0);
                Assert.Equal("(120,80)", e.Main.lblLabelXY.Caption);
            });
        }
    }
}
