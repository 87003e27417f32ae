/*
 * Tests of the library manager's editing features. They select shapes with the mouse, run the Edit
 * and Align actions, and call the form's key-down handlers with keys passed by reference. The
 * inspector is driven through its controls, and changes show up on the shape itself. Where the
 * tests call MyCAD1ShapeSelected directly, it fills the inspector group for that shape's kind.
 * Message boxes and dialogs are answered by registering the answer before the action that opens
 * them.
 */
extern alias LibManager;
using Elrevia.Vcl;
using Xunit;

namespace Tests.LibManagerTests
{
    /// <summary>Editing the shape: selecting with the mouse, the Edit actions, the arrow keys and
    /// the inspector.</summary>
    public class EditTests
    {
        [Fact]
        public void ShapesAreCopiedCutPastedDeletedAndUndone()
        {
            LibApp.Run(a =>
            {
                var m = a.Main;
                var cad = m.MyCAD1;
                a.DrawRect(100, 100, 200, 160);
                // The click at (100,130) falls on the rectangle's left edge, which selects it.
                a.Click(100, 130);
                Assert.True(m.EditCopy.Enabled);
                // Paste stays disabled until a copy has filled the clipboard.
                Assert.False(m.EditPaste.Enabled);
                m.EditCopy.Execute();
                Assert.True(m.EditPaste.Enabled);
                m.EditPaste.Execute();
                Assert.Equal(2, cad.GetShapesCount());
                // The counts go 2 after paste, 1 after cut, 2 after the second paste, 1 after
                // delete, and back to 2 after undo.
                m.EditCut.Execute();
                Assert.Equal(1, cad.GetShapesCount());
                m.EditPaste.Execute();
                m.EditDelete.Execute();
                Assert.Equal(1, cad.GetShapesCount());
                m.EditUndo.Execute();
                Assert.Equal(2, cad.GetShapesCount());
            });
        }

        [Fact]
        public void ShapesAreGroupedAndUngrouped()
        {
            LibApp.Run(a =>
            {
                var cad = a.Main.MyCAD1;
                var r = a.DrawRect(100, 100, 200, 160);
                a.DrawRect(300, 100, 400, 160);
                a.Click(100, 130);
                // The third argument 4 adds the second rectangle to the selection, as the count of
                // 2 confirms.
                a.Click(300, 130, 4);
                Assert.Equal(2, cad.GetSelectedShapesCount());
                a.Main.EditGroup.Execute();
                Assert.IsType<CAD.TMyGroup>(cad.GetSelectedShape());
                Assert.True(a.Main.EditUngroup.Enabled);
                a.Main.EditUngroup.Execute();
                // After ungrouping, the first rectangle has no parent shape again and both shapes
                // are back at the top level.
                Assert.False(r.HasParentShape());
                Assert.Equal(2, cad.GetShapesCount());
            });
        }

        [Fact]
        public void UngroupWithoutOneSelectedShapeSaysSo()
        {
            LibApp.Run(a =>
            {
                // The OK answer has to be registered first, because the message box is modal.
                a.Answer(TModalResult.mrOk);
                a.Main.EditUngroup.Execute();
                Assert.Equal("No shape selected or more shapes selected!", a.Shown[0]);
            });
        }

        [Fact]
        public void ShapeIsBroughtToFrontAndSentToBack()
        {
            LibApp.Run(a =>
            {
                var cad = a.Main.MyCAD1;
                var s = a.DrawRect(100, 100, 200, 160);
                a.DrawRect(250, 100, 300, 160);
                a.DrawRect(350, 100, 400, 160);
                // The first rectangle starts at index 0. The index then goes 2 after bring to
                // front, 1 after one step back, 0 after send to back, and 1 after one step
                // forward.
                a.Click(100, 130);
                a.Main.EditBringToFront.Execute();
                Assert.Same(s, cad.GetShapeByNo(2));
                a.Main.EditSendToBackByStep.Execute();
                Assert.Same(s, cad.GetShapeByNo(1));
                a.Main.EditSendToBack.Execute();
                Assert.Same(s, cad.GetShapeByNo(0));
                a.Main.EditBringToFrontByStep.Execute();
                Assert.Same(s, cad.GetShapeByNo(1));
            });
        }

        [Fact]
        public void ShapeIsFlipped()
        {
            LibApp.Run(a =>
            {
                var s = a.DrawRect(100, 100, 200, 160);
                // No click comes before the flips, so they act on the rectangle that is still
                // selected after it was drawn.
                a.Main.EditFlipHorizontal.Execute();
                Assert.True(s.IsFlipHorz);
                a.Main.EditFlipVertical.Execute();
                Assert.True(s.IsFlipVert);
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
            LibApp.Run(a =>
            {
                // The two rectangles differ in every edge and centre, so each alignment has to
                // move one of them. For example, s spans 100 to 200 horizontally (centre 150) and
                // t spans 300 to 360 (centre 330).
                var s = a.DrawRect(100, 100, 200, 160);
                var t = a.DrawRect(300, 200, 360, 300);
                a.Click(100, 130);
                a.Click(300, 250, 4);
                var act = (TCustomAction)typeof(LibManager::MainFrm.TMainForm).GetField(action).GetValue(a.Main);
                Assert.True(act.Enabled);
                act.Execute();
                // Precision 0 compares the values rounded to whole units.
                Assert.Equal(Edge(a, s, k), Edge(a, t, k), 0);
            });
        }

        /// <summary>
        /// Returns edge k of the shape's bounds, in the summary's order: left, right, top, bottom,
        /// then the horizontal and vertical centres. For example, k = 4 on bounds 100 to 200 gives
        /// 150.
        /// </summary>
        static float Edge(LibApp a, CAD.TMyShape s, int k)
        {
            var r = a.Main.MyCAD1.GetShapesLTRB(s);
            return new[] { r.Left, r.Right, r.Top, r.Bottom, (r.Left + r.Right) / 2, (r.Top + r.Bottom) / 2 }[k];
        }

        /// <summary>With the list focused, the arrow keys nudge the selected shape.</summary>
        [Fact]
        public void ArrowKeysNudgeTheSelectedShape()
        {
            LibApp.Run(a =>
            {
                var s = a.DrawRect(100, 100, 200, 160);
                a.Click(100, 130);
                // 39 and 40 are the right and down arrow keys. Each nudge moves the corner from
                // 100 to 101. The handler clears a key it has used to 0, as checked at 690.
                ushort right = 39, down = 40;
                a.Main.LibListViewKeyDown(a.Main.LibListView, ref right, 0);
                a.Main.LibListViewKeyDown(a.Main.LibListView, ref down, 0);
                Assert.Equal(101, s.GetPoint(0).X);
                Assert.Equal(101, s.GetPoint(0).Y);
                Assert.Equal(0, right);
            });
        }

        /// <summary>Selecting a shape fills the inspector; its pen and brush controls then change
        /// that shape.</summary>
        [Fact]
        public void InspectorShowsAndEditsTheSelectedShape()
        {
            LibApp.Run(a =>
            {
                var m = a.Main;
                var s = a.DrawRect(100, 100, 200, 160);
                a.Click(100, 130);
                // A rectangle shows only the shared group and not the line group.
                Assert.True(m.gbShare.Visible);
                Assert.False(m.gbLine.Visible);
                m.sePenWidth.Value = 4;
                Assert.Equal(4, s.Pen.Width);
                m.cbBrushStyle.ItemIndex = (int)TBrushStyle.bsCross;
                // Setting ItemIndex does not run the change handler, so Change is called
                // explicitly. The index is cast from the enum, so the combo's order must match it.
                m.cbBrushStyle.Change();
                Assert.Equal(TBrushStyle.bsCross, s.Brush.Style);
                m.edtAngle.Text = "90";
                ushort enter = 13;
                // The angle is typed in degrees and takes effect on Enter. It is stored in
                // radians, so 90 gives π/2 ≈ 1.571, checked to three places.
                m.edtAngleKeyDown(m.edtAngle, ref enter, 0);
                Assert.Equal(System.Math.PI / 2, s.Angle, 3);
            });
        }

        /// <summary>With nothing selected the pen controls set the canvas's pen for new shapes.</summary>
        [Fact]
        public void InspectorWithNothingSelectedSetsTheCanvasPen()
        {
            LibApp.Run(a =>
            {
                // With no shape selected, the width goes to the canvas pen, and the rectangle
                // drawn next takes that width.
                a.Main.sePenWidth.Value = 3;
                Assert.Equal(3, a.Main.MyCAD1.Pen.Width);
                var s = a.DrawRect(100, 100, 200, 160);
                Assert.Equal(3, s.Pen.Width);
            });
        }

        /// <summary>A line's arrow group: the style applies at once, the numbers on Enter.</summary>
        [Fact]
        public void InspectorEditsALinesArrows()
        {
            LibApp.Run(a =>
            {
                var m = a.Main;
                LibApp.Press(m.sbLine);
                a.Click(100, 100);
                a.Click(200, 100);
                // The clicks at 100 and 200 make a horizontal line, and the third click at its
                // midpoint selects it.
                a.Click(150, 100);
                var line = Assert.IsType<CAD.TMyLine>(m.MyCAD1.GetSelectedShape());
                Assert.True(m.gbLine.Visible);
                m.cbArrowStyle.ItemIndex = (int)CAD.TArrowStyle.ADouble;
                m.cbArrowStyle.Change();
                Assert.Equal(CAD.TArrowStyle.ADouble, line.ArrowStyle);
                m.edtArrowLength.Text = "25";
                ushort enter = 13;
                // The arrow length takes effect only when Enter reaches the handler.
                m.edtArrowLengthKeyDown(m.edtArrowLength, ref enter, 0);
                Assert.Equal(25, line.ArrowLength);
            });
        }

        /// <summary>A text shape's group: the lines on Enter, alignment and frame at once.</summary>
        [Fact]
        public void InspectorEditsATextShape()
        {
            LibApp.Run(a =>
            {
                var m = a.Main;
                LibApp.Press(m.sbText);
                a.WhenModal(f => f.ModalResult = TModalResult.mrCancel);
                a.Click(100, 100);
                a.Click(200, 150);
                var text = Assert.IsType<CAD.TMyText>(m.MyCAD1.GetShapeByNo(0));
                // The selection handler is called directly to fill the text group for the new
                // shape.
                m.MyCAD1ShapeSelected(null, text);
                Assert.True(m.gbText.Visible);
                // The two CRLF-separated lines must give the shape two lines once Enter is
                // pressed.
                m.Memo1.Lines.Text = "one\r\ntwo";
                ushort enter = 13;
                m.Memo1KeyDown(m.Memo1, ref enter, 0);
                Assert.Equal(2, text.Lines.Count);
                m.cbVAlignment.ItemIndex = (int)CAD.TVAlignment.vaBottom;
                m.cbVAlignment.Change();
                Assert.Equal(CAD.TVAlignment.vaBottom, text.VAlignment);
                // The check box is flipped from the shape's current value, so the test holds
                // whichever way IsBorder starts.
                m.cbIsBorder.Checked = !text.IsBorder;
                Assert.Equal(m.cbIsBorder.Checked, text.IsBorder);
            });
        }

        /// <summary>An image shape's group: a new picture, grey scale.</summary>
        [Fact]
        public void InspectorEditsAnImageShape()
        {
            LibApp.Run(a =>
            {
                var m = a.Main;
                // The two pictures differ in width (30 and 50), so a reload is visible on the
                // shape's bitmap.
                string small = a.File("small.bmp"), big = a.File("big.bmp");
                using (var b = new System.Drawing.Bitmap(30, 20)) b.Save(small, System.Drawing.Imaging.ImageFormat.Bmp);
                using (var b = new System.Drawing.Bitmap(50, 40)) b.Save(big, System.Drawing.Imaging.ImageFormat.Bmp);
                LibApp.Press(m.sbImage);
                a.WhenFileDialog(small);
                a.Click(100, 100);
                a.Click(200, 150);
                var image = Assert.IsType<CAD.TMyImage>(m.MyCAD1.GetShapeByNo(0));
                // The shape is selected in the canvas and the handler is called, so that the image
                // group appears and its controls act on this shape.
                m.MyCAD1.SelectShapeByCode((int)image.ShapeId);
                m.MyCAD1ShapeSelected(null, image);
                Assert.True(m.gbImage.Visible);
                // The new picture's answer is registered before the load button opens the file
                // dialog.
                a.WhenFileDialog(big);
                LibApp.Press(m.sbLoad);
                Assert.Equal(50, image.FBitmap.Width);
                m.cbGrayscale.Checked = true;
                Assert.True(image.GrayScale);
            });
        }

        /// <summary>An arc's group: its mode and style.</summary>
        [Fact]
        public void InspectorEditsAnArc()
        {
            LibApp.Run(a =>
            {
                var m = a.Main;
                LibApp.Press(m.sbElliArc);
                a.Click(100, 100);
                a.Click(200, 100);
                a.Click(200, 200);
                var arc = Assert.IsType<CAD.TMyElliArc>(m.MyCAD1.GetShapeByNo(0));
                // The arc is selected both in the canvas and in the inspector before its style and
                // mode combos are changed.
                m.MyCAD1.SelectShapeByCode((int)arc.ShapeId);
                m.MyCAD1ShapeSelected(null, arc);
                Assert.True(m.gbElliArc.Visible);
                m.cbArcStyle.ItemIndex = (int)CAD.TArcStyle.asSector;
                m.cbArcStyle.Change();
                Assert.Equal(CAD.TArcStyle.asSector, arc.ArcStyle);
                m.cbArcMode.ItemIndex = (int)CAD.TArcMode.amEllipse;
                m.cbArcMode.Change();
                Assert.Equal(CAD.TArcMode.amEllipse, arc.ArcMode);
            });
        }
    }
}
