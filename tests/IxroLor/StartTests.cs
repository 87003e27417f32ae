extern alias IxroLor;
using System.Linq;
using Elrevia.Vcl;
using Xunit;

namespace Tests.Editor
{
    public class StartTests
    {
        static string[] Captions(TCustomActionBar bar)
        {
            return Enumerable.Range(0, bar.ControlCount).Select(i => ((TCustomActionControl)bar.get_Controls(i)).Caption).ToArray();
        }

        [Fact]
        public void MainWindowShowsMenusToolBarCanvasAndTabs()
        {
            Editor.Run(e =>
            {
                var m = e.Main;
                Assert.True(m.Showing);
                Assert.Equal("Ixrolor 1.0", m.Caption);
                Assert.Equal(new[] { "&File", "&Edit", "&Select", "&Draw", "&Align", "&Options", "&Zoom", "&Windows", "&Help" }, Captions(m.ActionMainMenuBar1));
                Assert.Contains("&New", Captions(m.ActionToolBar1));
                Assert.True(m.ActionToolBar1.get_Controls(0).Width > 20);
                Assert.True(m.MyCAD1.Visible && m.MyCAD1.Width > 0 && m.MyCAD1.Parent == m.ScrollBox1);
                Assert.Same(m.tsInspector, m.pcWindows.ActivePage);
                Assert.Equal(new[] { "Inspector", "Library", "Layer" }, new[] { m.tsInspector.Caption, m.tsLibrary.Caption, m.tsLayer.Caption });
                Assert.True(m.StatusBar1.Showing);
                Assert.Equal("NoName.tcad", m.EditingFileName);
                Assert.Equal("Layer0", m.tvLayer.Items.FRoots[0].Text);
            });
        }

        /// <summary>The tool bar the action manager built from its action items: pressing an
        /// item runs its action.</summary>
        [Fact]
        public void ToolBarItemRunsItsAction()
        {
            Editor.Run(e =>
            {
                var bar = e.Main.ActionToolBar1;
                var zoomIn = Enumerable.Range(0, bar.ControlCount).Select(i => (TCustomActionControl)bar.get_Controls(i)).Single(c => c.Caption == "Zoom &In");
                Assert.Same(e.Main.ZoomZoomin, zoomIn.ActionClient.Action);
                double before = e.Main.MyCAD1.Zoom;
                zoomIn.Perform(0x0201, 1, 5 | (5 << 16));
                zoomIn.Perform(0x0202, 0, 5 | (5 << 16));
                Assert.Equal(before * 2, e.Main.MyCAD1.Zoom);
            });
        }

        /// <summary>The main menu bar the action manager built: pressing a menu's button opens
        /// its items (the captions of their actions); pressing an item runs its action.</summary>
        [Fact]
        public void MenuItemRunsItsAction()
        {
            Editor.Run(e =>
            {
                var bar = e.Main.ActionMainMenuBar1;
                var zoom = Enumerable.Range(0, bar.ControlCount).Select(i => (TCustomActionControl)bar.get_Controls(i)).Single(c => c.Caption == "&Zoom");
                string[] items = null;
                var t = new System.Windows.Forms.Timer { Interval = 50 };
                t.Tick += (s, a) =>
                {
                    if (!bar.InMenuLoop || bar.PopupStack.Count() < 2) return;
                    t.Stop();
                    var popup = bar.PopupStack.Peek();
                    items = Captions(popup);
                    Editor.Press(popup.get_Controls(System.Array.IndexOf(items, "Zoom &In")));
                };
                t.Start();
                Editor.Press(zoom);
                for (int i = 0; i < 100 && e.Main.MyCAD1.Zoom == 1; i++) { System.Threading.Thread.Sleep(20); Elrevia.Vcl.Units.Forms.Application.ProcessMessages(); }
                t.Dispose();
                Assert.Equal(new[] { "Zoom &In", "Zoom &Out", "&Fit" }, items);
                Assert.Equal(2, e.Main.MyCAD1.Zoom);
                Assert.False(bar.InMenuLoop);
            });
        }
    }
}
