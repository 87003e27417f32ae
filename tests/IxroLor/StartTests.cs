extern alias IxroLor;
using System.Linq;
using Elrevia.Vcl;
using Xunit;

namespace Tests.Editor
{
    public class StartTests
    {
        [Fact]
        public void MainWindowShowsMenusToolBarCanvasAndTabs()
        {
            Editor.Run(e =>
            {
                var m = e.Main;
                Assert.True(m.Showing);
                Assert.Equal("Ixrolor 1.0", m.Caption);
                Assert.Equal(new[] { "&File", "&Edit", "&Select", "&Draw", "&Align", "&Options", "&Zoom", "&Windows", "&Help" }, Editor.Captions(m.ActionMainMenuBar1));
                Assert.Contains("&New", Editor.Captions(m.ActionToolBar1));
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

        /// <summary>A control on a bar lays its item's caption out inside its margins, also when
        /// working out its bounds again leaves its size as it was.</summary>
        [Fact]
        public void ItemCaptionIsLaidOutInsideTheMargins()
        {
            Editor.Run(e =>
            {
                var bar = new TActionToolBar(e.Main) { Parent = e.Main };
                var item = e.Main.ActionManager1.ActionBars.Add().Items.Add();
                item.Caption = "Abc";
                var control = new TCustomActionControl(e.Main) { Parent = bar };
                control.ActionClient = item;
                control.CalcBounds();
                Assert.Equal(control.Margins.Left, control.TextBounds.Left);
            });
        }

        /// <summary>Selecting a control that has no item; showing an item whose bar is hidden in a
        /// floating tool form shows the form.</summary>
        [Fact]
        public void SelectionAndShowingAnItemHoldWithoutAClientOrADock()
        {
            Editor.Run(e =>
            {
                var lone = new TCustomActionControl(e.Main);
                lone.Selected = true;
                Assert.True(lone.Selected);

                var item = e.Main.ActionManager1.ActionBars.Add().Items.Add();
                var floating = new TXToolDockForm(e.Main);
                var bar = new TActionToolBar(e.Main) { Visible = false };
                bar.Parent = floating;
                item.ActionBar = bar;
                item.Visible = false;
                item.Visible = true;
                Assert.True(floating.Visible);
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
                string[] items = null;
                e.WithMenu("&Zoom", popup =>
                {
                    items = Editor.Captions(popup);
                    Editor.Press(popup.get_Controls(System.Array.IndexOf(items, "Zoom &In")));
                    return true;
                }, () => e.Main.MyCAD1.Zoom != 1);
                Assert.Equal(new[] { "Zoom &In", "Zoom &Out", "&Fit" }, items);
                Assert.Equal(2, e.Main.MyCAD1.Zoom);
                Assert.False(bar.InMenuLoop);
            });
        }

        /// <summary>The item of a checked action shows a check mark: Options > Snap to grid, on
        /// from the start, painted on a bitmap has dark (menu text) pixels in its glyph column.</summary>
        [Fact]
        public void CheckedActionsMenuItemShowsItsCheck()
        {
            Editor.Run(e =>
            {
                int dark = -1;
                e.WithMenu("&Options", popup =>
                {
                    var item = popup.get_Controls(System.Array.IndexOf(Editor.Captions(popup), "Snap to G&rid"));
                    var b = new TBitmap { Width = item.Width, Height = item.Height };
                    item.Perform(0x000F, (int)b.Canvas.Handle, 0);     // WM_PAINT on the bitmap's DC
                    dark = Enumerable.Range(0, 25 * item.Height).Count(i => { int c = (int)b.Canvas[i % 25, i / 25]; return (c & 255) + (c >> 8 & 255) + (c >> 16 & 255) < 200; });
                    popup.RootMenu.CloseMenu();
                    return true;
                }, () => !e.Main.ActionMainMenuBar1.InMenuLoop);
                Assert.True(e.Main.OptionsSnapToGrid.Checked);
                Assert.True(dark > 0, "no check mark");
            });
        }

        /// <summary>A click outside a dropped-down menu closes it and goes no further: the
        /// rectangle under the click is not selected.</summary>
        [Fact]
        public void ClickOutsideADroppedMenuClosesIt()
        {
            Editor.Run(e =>
            {
                var cad = e.Main.MyCAD1;
                e.DrawRect(100, 100, 200, 160);
                e.Click(500, 500);
                int ticks = 0;
                e.WithMenu("&Options", popup =>
                {
                    if (ticks++ == 0)
                    {
                        // The mouse goes to the rectangle's edge and is pressed: the press waits in
                        // the queue for the menu loop, as the stand-in queues input while it runs.
                        TPoint p = cad.ClientToScreen(new TPoint(100, 140)), q = cad.Parent.ScreenToClient(p);
                        System.Windows.Forms.Cursor.Position = new System.Drawing.Point(p.X, p.Y);
                        Elrevia.Vcl.Units.Windows.PostMessage(cad.Parent.Handle, 0x0201, 1, q.X | (q.Y << 16));
                    }
                    else if (ticks == 20) { popup.RootMenu.CloseMenu(); return true; }
                    return false;
                }, () => !e.Main.ActionMainMenuBar1.InMenuLoop);
                Assert.True(ticks < 20, "the menu stayed open");
                Assert.Equal(0, cad.GetSelectedShapesCount());
            });
        }
    }
}
