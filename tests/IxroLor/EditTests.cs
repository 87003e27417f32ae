/*
 * Each test hands its body to Editor.Run, which is given a factory for a new Editor, draws
 * rectangles through the host's mouse helpers, and then works the canvas MyCAD1 either with
 * simulated clicks and drags or by executing the main form's actions. It then checks what the
 * canvas reports: the selection, shape order, points, angle, flags and bounds. Left and Edge turn
 * a shape into the number an assertion compares. The alignment theory looks up each action by
 * field name, so one body covers all six Align actions.
 */
extern alias IxroLor;
using System;
using System.Linq;
using Elrevia.Vcl;
using Xunit;

namespace Tests.Editor
{
    /// <summary>Selecting and editing shapes with the mouse and through the Edit, Select and
    /// Align actions.</summary>
    public class EditTests
    {
        /// <summary>
        /// Point 0 is the corner the rectangle was drawn from. For a rectangle drawn from (100,100)
        /// it gives 100, and 140 once the shape is dragged 40 to the right.
        /// </summary>
        static float Left(CAD.TMyShape s) { return s.GetPoint(0).X; }

        [Fact]
        public void ShapesAreSelectedByClickMoreAllAndNone()
        {
            Editor.Run(e =>
            {
                var cad = e.Main.MyCAD1;
                var a = e.DrawRect(100, 100, 200, 160);
                var b = e.DrawRect(300, 100, 400, 160);
                // (500,500) lies outside both rectangles, so this click clears whatever drawing
                // left selected.
                e.Click(500, 500);
                Assert.Equal(0, cad.GetSelectedShapesCount());
                // x 100 is on the left edge of a, so the click hits a and not empty page.
                e.Click(100, 140);
                Assert.Same(a, cad.GetSelectedShape());
                // The shared property group of the inspector appears once a shape is selected.
                Assert.True(e.Main.gbShare.Visible);
                // With only ids 0 and 1 on the canvas, the selection stays at the one shape.
                e.Main.SelectMoreShapes.Execute();            // shape id 2 is not there
                Assert.Equal(1, cad.GetSelectedShapesCount());
                e.Click(300, 140, 4);                           // Shift adds
                Assert.Equal(2, cad.GetSelectedShapesCount());
                e.Main.DeselectShape.Execute();
                Assert.Equal(0, cad.GetSelectedShapesCount());
                e.Main.SelectAllShapes.Execute();
                Assert.Equal(2, cad.GetSelectedShapesCount());
                // a was drawn first and got id 0, b got id 1, so this selects b alone.
                e.Main.SelectShape.Execute();                 // the shape of id 1
                Assert.Same(b, cad.GetSelectedShape());
            });
        }

        [Fact]
        public void SelectedShapeIsMovedResizedAndRotated()
        {
            Editor.Run(e =>
            {
                var s = e.DrawRect(100, 100, 200, 160);
                // Pressing on the left edge at x 100 and moving by (+40,+40) carries point 0 from
                // (100,100) to (140,140).
                e.Drag(100, 130, 140, 170);                      // move by its edge
                Assert.Equal(140, Left(s));
                Assert.Equal(140, s.GetPoint(0).Y);
                // After the move the rectangle spans 140..240 by 140..200, so (240,200) is its far
                // corner. Dragging that corner 40 to the right makes point 2's X 240+40 = 280.
                e.Drag(240, 200, 280, 240);                      // resize by its corner handle
                Assert.Equal(280, s.GetPoint(2).X);
                Editor.Press(e.Main.sbRotateSelecting);
                // (140,170) is on the left edge of the resized rectangle (140..280 by 140..240),
                // so this click selects it in rotate mode.
                e.Click(140, 170);
                // The drag starts on the far corner (280,240); the test checks only that some
                // rotation happened, not the exact angle.
                e.Drag(280, 240, 200, 300);                      // rotate by a handle
                Assert.NotEqual(0, s.Angle);
            });
        }

        /// <summary>The rubber band shows on the canvas while the mouse moves; where it was, the
        /// canvas is as before once the mouse has moved on (drawn again with the XOR pen).</summary>
        [Fact]
        public void RubberBandLeavesNoTrail()
        {
            Editor.Run(e =>
            {
                var cad = e.Main.MyCAD1;
                // The canvas is repainted first, so the baseline is read from the painted page and
                // not from an unpainted buffer.
                cad.Repaint();
                // Reads column 199 for y 110..139 as a comma-joined list of pixel values. That
                // range stays between the band's top at 100 and its bottom at 150 or 250, so only
                // a vertical side of the band can cross it.
                Func<string> edge = () => string.Join(",", Enumerable.Range(110, 30).Select(y => (int)cad.Canvas[199, y]));
                string before = edge();
                e.Down(100, 100);
                e.MoveTo(200, 150);
                // With the band's right side near x 200, its outline crosses the sampled column,
                // so the pixels must differ.
                Assert.NotEqual(before, edge());
                e.MoveTo(250, 250);
                // At (250,250) the column lies inside the band, away from its outline, so the
                // earlier outline must have been drawn over again and the pixels restored.
                Assert.Equal(before, edge());
                // The button is released to end the drag before the session closes.
                e.Up(250, 250);
            });
        }

        [Fact]
        public void PolylinePointIsAddedAndRemoved()
        {
            Editor.Run(e =>
            {
                Editor.Press(e.Main.sbPolyLine);
                // Three clicks at x 100, 300 and 300 leave two points, so the repeated click at
                // 300 adds no third point.
                foreach (var p in new[] { 100, 300, 300 }) e.Click(p, 100);
                var line = e.Main.MyCAD1.GetShapeByNo(0);
                Assert.Equal(2, line.GetPointsCount());
                Editor.Press(e.Main.sbAddAPoint);
                // (200,100) lies on the segment between (100,100) and (300,100), where the new
                // point is inserted.
                e.Click(200, 100);
                Assert.Equal(3, line.GetPointsCount());
                Editor.Press(e.Main.sbRemoveAPoint);
                e.Click(200, 100);
                Assert.Equal(2, line.GetPointsCount());
            });
        }

        [Fact]
        public void ShapesAreCopiedCutPastedDeletedAndUndone()
        {
            Editor.Run(e =>
            {
                var m = e.Main;
                var cad = m.MyCAD1;
                e.DrawRect(100, 100, 200, 160);
                // The menu state is refreshed first, so Paste's Enabled reflects that nothing has
                // been copied yet.
                m.RefreshMenu();
                Assert.False(m.EditPaste.Enabled);
                m.EditCopy.Execute();
                Assert.True(m.EditPaste.Enabled);
                // Shape count trace: drawn 1, paste 2, cut 1, paste 2, delete 1, undo 2. Cut and
                // delete each remove one shape, the current selection.
                m.EditPaste.Execute();
                Assert.Equal(2, cad.GetShapesCount());
                m.EditCut.Execute();
                Assert.Equal(1, cad.GetShapesCount());
                m.EditPaste.Execute();
                m.EditDelete.Execute();
                Assert.Equal(1, cad.GetShapesCount());
                m.EditUndo.Execute();
                Assert.Equal(2, cad.GetShapesCount());
            });
        }

        /// <summary>One undo takes back a paste, the next one the drawing.</summary>
        [Fact]
        public void OneUndoTakesBackAPaste()
        {
            Editor.Run(e =>
            {
                var m = e.Main;
                e.DrawRect(100, 100, 200, 160);
                m.EditCopy.Execute();
                m.EditPaste.Execute();
                // Undo steps back one action at a time: first the paste (2 to 1), then the drawing
                // (1 to 0).
                m.EditUndo.Execute();
                Assert.Equal(1, m.MyCAD1.GetShapesCount());
                m.EditUndo.Execute();
                Assert.Equal(0, m.MyCAD1.GetShapesCount());
            });
        }

        [Fact]
        public void ShapesAreGroupedAndUngrouped()
        {
            Editor.Run(e =>
            {
                var cad = e.Main.MyCAD1;
                var a = e.DrawRect(100, 100, 200, 160);
                e.DrawRect(300, 100, 400, 160);
                e.Main.SelectAllShapes.Execute();
                // Grouping two selected rectangles gives each a parent and leaves the new group
                // selected.
                e.Main.EditGroup.Execute();
                Assert.True(a.HasParentShape());
                var group = cad.GetSelectedShape();
                Assert.IsType<CAD.TMyGroup>(group);
                e.Main.EditUngroup.Execute();
                Assert.False(a.HasParentShape());
                // After ungrouping, the top-level count is two again, so the group itself is gone.
                Assert.Equal(2, cad.GetShapesCount());
            });
        }

        /// <summary>Ungrouping needs exactly one selected shape; otherwise it says so.</summary>
        [Fact]
        public void UngroupWithoutOneSelectedShapeSaysSo()
        {
            Editor.Run(e =>
            {
                // The answer is queued before the action runs, so the message box it raises is
                // closed with OK. With nothing drawn, no shape is selected.
                e.Answer(TModalResult.mrOk);
                e.Main.EditUngroup.Execute();
                Assert.Equal("No shape selected or more shapes selected!", e.Shown[0]);
            });
        }

        [Fact]
        public void ShapeIsBroughtToFrontAndSentToBack()
        {
            Editor.Run(e =>
            {
                var cad = e.Main.MyCAD1;
                var a = e.DrawRect(100, 100, 200, 160);
                var b = e.DrawRect(120, 120, 220, 180);
                var c = e.DrawRect(140, 140, 240, 200);
                // Drawing order sets the list order: a is at 0, b at 1 and c at 2 before a is
                // moved. Trace: to front 2, back one step 1, to back 0, front one step 1.
                cad.SelectShapeByCode((int)a.ShapeId);
                e.Main.EditBringToFront.Execute();
                Assert.Same(a, cad.GetShapeByNo(2));
                e.Main.EditSendToBackByStep.Execute();
                Assert.Same(a, cad.GetShapeByNo(1));
                e.Main.EditSendToBack.Execute();
                Assert.Same(a, cad.GetShapeByNo(0));
                e.Main.EditBringToFrontByStep.Execute();
                Assert.Same(a, cad.GetShapeByNo(1));
            });
        }

        [Fact]
        public void ShapeIsFlipped()
        {
            Editor.Run(e =>
            {
                var s = e.DrawRect(100, 100, 200, 160);
                // Flipping acts on the rectangle without a click, so the test relies on the newly
                // drawn shape being selected.
                e.Main.EditFlipHorizontal.Execute();
                Assert.True(s.IsFlipHorz);
                e.Main.EditFlipVertical.Execute();
                Assert.True(s.IsFlipVert);
            });
        }

        /// <summary>A locked shape stays where it is when dragged; unlocked, it moves.</summary>
        [Fact]
        public void ShapeIsLockedAndUnlocked()
        {
            Editor.Run(e =>
            {
                var s = e.DrawRect(100, 100, 200, 160);
                e.Main.EditLock.Execute();
                Assert.True(s.Locked);
                // Once the shape is locked, Lock is disabled for the selection.
                Assert.False(e.Main.EditLock.Enabled);
                // The drag starts on the left edge and moves 40 to the right; locked, X stays 100,
                // and unlocked it becomes 140.
                e.Drag(100, 130, 140, 130);
                Assert.Equal(100, Left(s));
                e.Main.EditUnlock.Execute();
                Assert.False(s.Locked);
                e.Drag(100, 130, 140, 130);
                Assert.Equal(140, Left(s));
            });
        }

        /// <summary>k: which edge or centre the shapes share (left, right, top, bottom,
        /// horizontal centre, vertical centre).</summary>
        [Theory]
        [InlineData("AlignLeft", 0)]
        [InlineData("AlignRight", 1)]
        [InlineData("AlignTop", 2)]
        [InlineData("AlignBottom", 3)]
        [InlineData("AlignHorizontalCenter", 4)]
        [InlineData("AlignVerticalCenter", 5)]
        public void SelectedShapesAreAligned(string action, int k)
        {
            Editor.Run(e =>
            {
                // The two rectangles differ on every measure (left 100/300, right 200/360, top
                // 100/200, bottom 160/300, centres 150/330 and 130/250), so each action has to
                // move a shape for the edges to match.
                var a = e.DrawRect(100, 100, 200, 160);
                var b = e.DrawRect(300, 200, 360, 300);
                e.Main.SelectAllShapes.Execute();
                // The menu is refreshed so the action's Enabled state reflects the two selected
                // shapes.
                e.Main.RefreshMenu();
                // GetField with no binding flags finds public fields only, so each action name
                // must be a public field of the main form.
                var act = (TCustomAction)typeof(IxroLor::MainFrm.TMainForm).GetField(action).GetValue(e.Main);
                Assert.True(act.Enabled);
                act.Execute();
                // Precision 0 compares the two values rounded to whole units.
                Assert.Equal(Edge(e, a, k), Edge(e, b, k), 0);
            });
        }

        /// <summary>
        /// The measure is taken from the bounds GetShapesLTRB gives, and k indexes the six values.
        /// For bounds 100..200 across, k 4 gives (100+200)/2 = 150.
        /// </summary>
        static float Edge(Editor e, CAD.TMyShape s, int k)
        {
            var r = e.Main.MyCAD1.GetShapesLTRB(s);
            return new[] { r.Left, r.Right, r.Top, r.Bottom, (r.Left + r.Right) / 2, (r.Top + r.Bottom) / 2 }[k];
        }
    }
}
