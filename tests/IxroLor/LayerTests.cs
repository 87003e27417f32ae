/*
 * Tests of the editor's layer tab, each run inside Editor.Run on the main form. They press the
 * tab's speed buttons, set the layer tree's selection, or call the tree's rename handler directly.
 * Each check reads back either the tree's root nodes or the drawing canvas's layer queries. The
 * tests depend on what the canvas does with layers and shapes, and not only on what the tree
 * shows.
 */
extern alias IxroLor;
using System;
using System.Linq;
using System.Reflection;
using Elrevia.Vcl;
using Xunit;
using VclForms = Elrevia.Vcl.Units.Forms;
using Wf = System.Windows.Forms;

namespace Tests.Editor
{
    /// <summary>The layer tab: new, choose current, show/hide, rename, delete.</summary>
    public class LayerTests
    {
        /// <summary>
        /// Returns the captions of the layer tree's root nodes, top to bottom, with one entry per
        /// layer.
        /// </summary>
        static string[] Names(Editor e) { return e.Main.tvLayer.Items.FRoots.Select(n => n.Text).ToArray(); }

        [Fact]
        public void LayersAreAddedChosenHiddenRenamedAndDeleted()
        {
            Editor.Run(e =>
            {
                var m = e.Main;
                var cad = m.MyCAD1;
                // The layer page is opened first, so the buttons pressed below are the layer tab's
                // buttons.
                m.WindowsLayer.Execute();
                Assert.Same(m.tsLayer, m.pcWindows.ActivePage);
                Editor.Press(m.sbNewLayer);
                Assert.Equal(new[] { "Layer0", "Layer1" }, Names(e));

                // Layer 1 is made current directly, so the check at 33 shows that choosing tree
                // node 0 moves the current layer back to layer 0 rather than leaving it as it was.
                cad.CurrentLayerId = cad.GetLayerIdByNo(1);
                m.tvLayer.Selected = m.tvLayer.Items.FRoots[0];
                VclForms.Application.ProcessMessages();        // the tree draws the chosen node
                Assert.Equal(cad.GetLayerIdByNo(0), cad.CurrentLayerId);

                // Show/hide works on the chosen layer 0. The node's image index 1 is what the tree
                // shows for a hidden layer.
                Editor.Press(m.sbShowHide);
                Assert.False(cad.IsVisibleLayerByID(cad.GetLayerIdByNo(0)));
                Assert.Equal(1, m.tvLayer.Items.FRoots[0].ImageIndex);

                string name = "Walls";
                // The tree's edit-finished handler is called as it would be after an in-place edit
                // of node 1. The name is passed by reference, so the handler could change it.
                m.tvLayerEdited(m.tvLayer, m.tvLayer.Items.FRoots[1], ref name);
                Assert.Equal("Walls", cad.GetLayerNameByID((byte)cad.GetLayerIdByNo(1)));

                // Layer 1 must be the selected node, so that the delete button removes it and one
                // layer remains.
                m.tvLayer.Selected = m.tvLayer.Items.FRoots[1];
                Editor.Press(m.sbDeleteLayer);
                Assert.Equal(1, cad.GetLayersCount());
            });
        }

        /// <summary>A layer that holds a locked shape stays, also when its last shape is not
        /// locked.</summary>
        [Fact]
        public void LayerWithALockedShapeIsNotDeleted()
        {
            Editor.Run(e =>
            {
                var m = e.Main;
                m.WindowsLayer.Execute();
                Editor.Press(m.sbNewLayer);
                // The new layer is current, so both rectangles go on layer 1, as the check at 65
                // confirms.
                var locked = e.DrawRect(100, 100, 200, 160);
                // EditLock runs right after the first rectangle, so only that rectangle is locked.
                // The second rectangle, drawn later, is the unlocked last shape that the summary
                // speaks of.
                m.EditLock.Execute();
                e.DrawRect(300, 100, 400, 160);
                m.tvLayer.Selected = m.tvLayer.Items.FRoots[1];
                Editor.Press(m.sbDeleteLayer);
                Assert.Equal(2, m.MyCAD1.GetLayersCount());
                Assert.Equal(m.MyCAD1.GetLayerIdByNo(1), (int)locked.LayerID);
            });
        }

        /// <summary>A click on the chosen new layer opens its name for editing; a quick click on a
        /// tool then (its release already waiting) still chooses the tool, and the shape goes on
        /// that layer.</summary>
        [Fact]
        public void ToolClickedWhileALayerNameIsEditedDrawsOnThatLayer()
        {
            Editor.Run(e =>
            {
                var m = e.Main;
                m.WindowsLayer.Execute();
                Editor.Press(m.sbNewLayer);
                // The underlying WinForms node is put into label editing, which is the state in
                // which the tool click has to get through.
                m.tvLayer.Items.FRoots[1].FNode.BeginEdit();
                Wf.Control panel = m.sbRectangle.Parent.WinControl;
                // WndProc is protected, so reflection is used to feed the button's parent panel
                // mouse messages synchronously.
                var wndProc = typeof(Wf.Control).GetMethod("WndProc", BindingFlags.NonPublic | BindingFlags.Instance);
                // The point is packed with x in the low word and y in the high word. For example,
                // Left 10 and Top 20 give 14 | (24 << 16).
                int at = (m.sbRectangle.Left + 4) | ((m.sbRectangle.Top + 4) << 16);
                Action<int, int> send = (msg, keys) => wndProc.Invoke(panel, new object[] { Wf.Message.Create(panel.Handle, msg, (IntPtr)keys, (IntPtr)at) });
                // The left-button release is queued with BeginInvoke before the press is sent, so
                // it is already waiting when the press is handled.
                panel.BeginInvoke(new Action(() => send(0x0202, 0)));
                send(0x0201, 1);
                VclForms.Application.ProcessMessages();
                // Two canvas clicks give the rectangle's corners. The checks then require one
                // shape, and that shape must be on the new layer 1.
                e.Click(50, 50);
                e.Click(150, 120);
                Assert.Equal(1, m.MyCAD1.GetShapesCount());
                Assert.Equal(m.MyCAD1.GetLayerIdByNo(1), (int)m.MyCAD1.GetShapeByNo(0).LayerID);
            });
        }

        /// <summary>An empty name typed over a layer's keeps the old name.</summary>
        [Fact]
        public void EmptyLayerNameKeepsTheOldOne()
        {
            Editor.Run(e =>
            {
                var node = e.Main.tvLayer.Items.FRoots[0];
                string name = "";
                // An empty name is handed to the rename handler for the default layer. The handler
                // must write the old name back through the reference and must leave the canvas
                // name unchanged.
                e.Main.tvLayerEdited(e.Main.tvLayer, node, ref name);
                Assert.Equal("Layer0", name);
                Assert.Equal("Layer0", e.Main.MyCAD1.GetLayerNameByID(0));
            });
        }
    }
}
