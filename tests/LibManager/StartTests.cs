/*
 * Checks the main window that LibApp shows at start-up, and that an item dropped from the action
 * menu bar runs its action. The start-up test reads the form's initial state directly: menu
 * captions, toolbar, canvas placement, active page, empty list and all three status panels.
 */
extern alias LibManager;
using System.Linq;
using Elrevia.Vcl;
using Xunit;

namespace Tests.LibManagerTests
{
    public class StartTests
    {
        [Fact]
        public void MainWindowShowsMenusToolBarCanvasListAndStatus()
        {
            LibApp.Run(a =>
            {
                var m = a.Main;
                Assert.True(m.Showing, "showing");
                Assert.Equal(new[] { "&File", "&Edit", "&Options", "&Zoom", "&Help" }, LibApp.Captions(m.ActionMainMenuBar1));
                Assert.Contains("&New library", LibApp.Captions(m.ActionToolBar1));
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
                string copy = a.File("copy.lib");
                string[] items = null;
                a.WhenFileDialog(copy);
                // WithMenu drops the File menu and hands the popup to the lambda, which records
                // the captions and presses Save library as by its position; the loop runs until
                // the copy exists.
                a.WithMenu("&File", popup =>
                {
                    items = LibApp.Captions(popup);
                    LibApp.Press(popup.get_Controls(System.Array.IndexOf(items, "Save library &as...")));
                    return true;
                }, () => System.IO.File.Exists(copy));
                Assert.Equal(new[] { "&New library", "New &shape", "&Open...", "S&ave", "Save library &as..." }, items);
                Assert.True(System.IO.File.Exists(copy));
                // InMenuLoop false shows the menu closed after its item ran.
                Assert.False(bar.InMenuLoop);
            });
        }
    }
}
