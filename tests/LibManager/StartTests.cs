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

        /// <summary>The File menu drops down and its item runs its action: Save library as,
        /// which only the menu offers.</summary>
        [Fact]
        public void MenuItemRunsItsAction()
        {
            LibApp.Run(a =>
            {
                var bar = a.Main.ActionMainMenuBar1;
                var file = (TCustomActionControl)bar.get_Controls(0);
                string copy = a.File("copy.lib");
                string[] items = null;
                a.WhenFileDialog(copy);
                var t = new System.Windows.Forms.Timer { Interval = 50 };
                t.Tick += (s, e) =>
                {
                    if (!bar.InMenuLoop || bar.PopupStack.Count() < 2) return;
                    t.Stop();
                    var popup = bar.PopupStack.Peek();
                    items = Captions(popup);
                    LibApp.Press(popup.get_Controls(System.Array.IndexOf(items, "Save library &as...")));
                };
                t.Start();
                LibApp.Press(file);
                for (int i = 0; i < 100 && !System.IO.File.Exists(copy); i++) { System.Threading.Thread.Sleep(20); Elrevia.Vcl.Units.Forms.Application.ProcessMessages(); }
                t.Dispose();
                Assert.Equal(new[] { "&New library", "New &shape", "&Open...", "S&ave", "Save library &as..." }, items);
                Assert.True(System.IO.File.Exists(copy));
                Assert.False(bar.InMenuLoop);
            });
        }
    }
}
