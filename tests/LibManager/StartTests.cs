extern alias LibManager;
using System.Linq;
using Elrevia.Vcl;
using Xunit;

namespace Tests.LibManagerTests
{
    public class StartTests
    {
        static string[] Captions(TCustomActionBar bar)
        {
            return Enumerable.Range(0, bar.ControlCount).Select(i => ((TCustomActionControl)bar.get_Controls(i)).Caption).ToArray();
        }

        [Fact]
        public void MainWindowShowsMenusToolBarCanvasListAndStatus()
        {
            LibApp.Run(a =>
            {
                var m = a.Main;
                Assert.True(m.Showing, "showing");
                Assert.Equal(new[] { "&File", "&Edit", "&Options", "&Zoom", "&Help" }, Captions(m.ActionMainMenuBar1));
                Assert.Contains("&New library", Captions(m.ActionToolBar1));
                Assert.True(m.MyCAD1.Visible && m.MyCAD1.Parent == m.ScrollBox1, "canvas");
                Assert.True(m.MyCAD1.Width > 0 && m.MyCAD1.Height > 0);
                Assert.Same(m.tsLibrary, m.PageControl1.ActivePage);
                Assert.Equal(0, m.LibListView.Items.Count);
                Assert.Equal("Library Name:NoNameLib", m.StatusBar1.Panels[0].Text);
                Assert.Equal("Shapes Count:0", m.StatusBar1.Panels[1].Text);
                Assert.Equal("Current Shape:NoNameShape", m.StatusBar1.Panels[2].Text);
            });
        }
    }
}
