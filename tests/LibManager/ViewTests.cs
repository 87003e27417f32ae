/*
 * Checks the main form's zoom paths, which are its Zoom actions, the zoom combo box and the
 * zoom-in tool, by reading MyCAD1.Zoom and the combo text, and the Options actions for the grid,
 * snapping and the inspector page. Toggled values are read first and compared afterwards, so most
 * checks do not depend on start-up settings.
 */
extern alias LibManager;
using Elrevia.Vcl;
using Xunit;

namespace Tests.LibManagerTests
{
    /// <summary>Zoom (actions, combo box, zoom tool) and the Options actions.</summary>
    public class ViewTests
    {
        [Fact]
        public void ZoomActionsDoubleHalveAndFit()
        {
            LibApp.Run(a =>
            {
                var m = a.Main;
                // One zoom-in gives 2 and two zoom-outs after it give 0.5, so each step doubles or
                // halves, and the combo shows the factor as a percentage.
                m.ZoomZoomin.Execute();
                Assert.Equal(2, m.MyCAD1.Zoom);
                Assert.Equal("200%", m.cbZoom.Text);
                m.ZoomZoomout.Execute();
                m.ZoomZoomout.Execute();
                Assert.Equal(0.5, m.MyCAD1.Zoom);
                Assert.Equal("50%", m.cbZoom.Text);
                m.ZoomNicefit.Execute();
                // The canvas fills the box on its tighter side (give or take the millimetre rounding).
                int spare = System.Math.Min(m.ScrollBox1.Width - m.MyCAD1.Width, m.ScrollBox1.Height - m.MyCAD1.Height);
                Assert.InRange(spare, -2, 2);
                // After a fit, the combo shows the factor times 100, rounded by Convert.ToInt32,
                // followed by a percent sign.
                Assert.Equal(System.Convert.ToInt32(m.MyCAD1.Zoom * 100) + "%", m.cbZoom.Text);
            });
        }

        [Fact]
        public void ZoomOutStopsAtOnePercent()
        {
            LibApp.Run(a =>
            {
                // Ten zoom-outs end at 1/64, about 1.56 percent: from 1, six halvings reach it and
                // the other four leave it there.
                for (int i = 0; i < 10; i++) a.Main.ZoomZoomout.Execute();
                Assert.Equal(1 / 64.0, a.Main.MyCAD1.Zoom);
            });
        }

        [Fact]
        public void ZoomComboSetsTheFactorOfItsItem()
        {
            LibApp.Run(a =>
            {
                a.Main.cbZoom.ItemIndex = 5;
                // Setting ItemIndex from code raises no change event, so Change is called to run
                // the handler; item 5 gives a factor of 2.
                a.Main.cbZoom.Change();
                Assert.Equal(2, a.Main.MyCAD1.Zoom);
            });
        }

        /// <summary>With the zoom-in tool down, a drag on the canvas zooms by 1.2.</summary>
        [Fact]
        public void ZoomToolZoomsWhereTheMouseIs()
        {
            LibApp.Run(a =>
            {
                LibApp.Press(a.Main.sbZoomin);
                Assert.True(a.Main.sbZoomin.Down);
                a.Drag(100, 100, 200, 200);
                // The drag zooms by 1.2, compared to 6 decimal places, and adds no shape.
                Assert.Equal(1.2, a.Main.MyCAD1.Zoom, 6);
                Assert.Equal("120%", a.Main.cbZoom.Text);
                Assert.Equal(0, a.Main.MyCAD1.GetShapesCount());
            });
        }

        [Fact]
        public void GridIsToggledAndItsKindChosen()
        {
            LibApp.Run(a =>
            {
                var grid = a.Main.MyCAD1.GridOperation;
                bool shown = grid.GridShow;
                a.Main.OptionsToggleGrid.Execute();
                Assert.Equal(!shown, grid.GridShow);
                a.Main.OptionsPixelGrid.Execute();
                Assert.Equal(CAD.TGridType.gPixel, grid.GridType);
                a.Main.OptionsLineGrid.Execute();
                Assert.Equal(CAD.TGridType.gLine, grid.GridType);
            });
        }

        [Fact]
        public void SnapOptionsToggleWithTheirChecks()
        {
            LibApp.Run(a =>
            {
                var m = a.Main;
                bool grid = m.MyCAD1.Snap, shape = m.MyCAD1.SnapShape;
                m.OptionsSnapToGrid.Execute();
                m.OptionsSnapToShape.Execute();
                Assert.Equal(!grid, m.MyCAD1.Snap);
                Assert.Equal(!shape, m.MyCAD1.SnapShape);
                // These check states are asserted outright, so this part relies on the check
                // states the options have at start-up.
                Assert.False(m.OptionsSnapToGrid.Checked);
                Assert.True(m.OptionsSnapToShape.Checked);
            });
        }

        [Fact]
        public void InspectorActionShowsTheInspectorPage()
        {
            LibApp.Run(a =>
            {
                a.Main.WindowsInspector.Execute();
                Assert.Same(a.Main.tsInspector, a.Main.PageControl1.ActivePage);
            });
        }
    }
}
