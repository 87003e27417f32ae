/*
 * These tests select a shape, either by clicking its edge or through SelectShapeByCode, and set
 * the inspector's controls the way a user does. Combo and colour boxes go through Editor.Choose,
 * typed text is committed with Editor.Enter, and spin edits and check boxes are set directly. Each
 * test then checks the selected shape's properties. The group boxes that appear depend on the kind
 * of shape selected. With no selection, the pen and brush controls change the canvas defaults.
 */
extern alias IxroLor;
using CAD;
using Elrevia.Vcl;
using Xunit;

namespace Tests.Editor
{
    /// <summary>The inspector tab: a click on a shape fills it, and its controls edit the
    /// selected shape.</summary>
    public class InspectorTests
    {
        [Fact]
        public void PenBrushAngleInfoLockAndFlipOfTheSelectedShapeAreEdited()
        {
            Editor.Run(e =>
            {
                var m = e.Main;
                var s = e.DrawRect(100, 100, 200, 160);
                // Clearing the selection first makes the next click on the edge fill the inspector
                // from this shape.
                e.Click(500, 500);
                e.Click(100, 130);
                Assert.True(m.gbShare.Visible);
                Assert.False(m.gbLine.Visible);
                // The item index is the enum's ordinal, so each list must hold its values in the
                // enum's order.
                Editor.Choose(m.cbPenStyle, (int)TPenStyle.psDash);
                Editor.Choose(m.clrPenColor, TColor.clRed);
                m.sePenWidth.Value = 3;
                Editor.Choose(m.cbBrushStyle, (int)TBrushStyle.bsSolid);
                Editor.Choose(m.clrBrushColor, TColor.clBlue);
                Assert.Equal(TPenStyle.psDash, s.Pen.Style);
                Assert.Equal(TColor.clRed, s.Pen.Color);
                Assert.Equal(3, s.Pen.Width);
                Assert.Equal(TBrushStyle.bsSolid, s.Brush.Style);
                Assert.Equal(TColor.clBlue, s.Brush.Color);

                m.edtAngle.Text = "30";
                Editor.Enter(m.edtAngle);
                // 30 typed into the angle box is stored in radians: 30 × π/180 = π/6 ≈ 0.5236,
                // compared to 4 decimals.
                Assert.Equal(System.Math.PI / 6, s.Angle, 4);
                m.edtInfo.Text = "Door";
                Editor.Enter(m.edtInfo);
                Assert.Equal("Door", s.Info);
                // Check boxes apply as soon as they change, with no Enter.
                m.cbFlipHorizontal.Checked = true;
                m.cbFlipVertical.Checked = true;
                Assert.True(s.IsFlipHorz && s.IsFlipVert);
                m.cbLock.Checked = true;
                Assert.True(s.Locked);
            });
        }

        /// <summary>Selecting a shape shows its flip state and leaves it as it was.</summary>
        [Fact]
        public void SelectingAShapeDoesNotFlipIt()
        {
            Editor.Run(e =>
            {
                var a = e.DrawRect(100, 100, 200, 160);
                var b = e.DrawRect(300, 100, 400, 160);
                e.Click(100, 130);
                e.Main.cbFlipHorizontal.Checked = true;
                // Selecting b sets the flip box to b's state without applying it to b, and a keeps
                // its flip.
                e.Click(300, 130);
                Assert.True(a.IsFlipHorz);
                Assert.False(b.IsFlipHorz);
            });
        }

        /// <summary>With nothing selected the pen and brush controls set the canvas's defaults
        /// for new shapes.</summary>
        [Fact]
        public void WithoutASelectionTheDefaultsForNewShapesAreEdited()
        {
            Editor.Run(e =>
            {
                // Nothing is selected at start, so the colour goes to the canvas pen and the next
                // rectangle takes it.
                Editor.Choose(e.Main.clrPenColor, TColor.clGreen);
                Assert.Equal(TColor.clGreen, e.Main.MyCAD1.Pen.Color);
                Assert.Equal(TColor.clGreen, e.DrawRect(100, 100, 200, 160).Pen.Color);
            });
        }

        [Fact]
        public void ArrowsOfASelectedLineAreEdited()
        {
            Editor.Run(e =>
            {
                var m = e.Main;
                m.Line.Execute();
                // On an empty canvas the line action's shape gets id 0.
                m.MyCAD1.SelectShapeByCode(0);
                Assert.True(m.gbLine.Visible);
                Assert.False(m.gbRectangle.Visible);
                var line = (TMyLine)m.MyCAD1.GetSelectedShape();
                m.edtArrowAngle.Text = "20";
                // Each arrow value takes effect only after Enter.
                Editor.Enter(m.edtArrowAngle);
                m.edtArrowLength.Text = "12";
                Editor.Enter(m.edtArrowLength);
                m.edtArrowOffset.Text = "2";
                Editor.Enter(m.edtArrowOffset);
                Editor.Choose(m.cbArrowStyle, (int)TArrowStyle.ADouble);
                Assert.Equal(20, line.ArrowAngle);
                Assert.Equal(12, line.ArrowLength);
                Assert.Equal(2, line.ArrowOffset);
                Assert.Equal(TArrowStyle.ADouble, line.ArrowStyle);
            });
        }

        [Fact]
        public void ArcOfASelectedEllipticArcIsEdited()
        {
            Editor.Run(e =>
            {
                var m = e.Main;
                m.ElliArc.Execute();
                m.MyCAD1.SelectShapeByCode(0);
                Assert.True(m.gbElliArc.Visible);
                Editor.Choose(m.cbArcMode, (int)TArcMode.amEllipse);
                Editor.Choose(m.cbArcStyle, (int)TArcStyle.asSector);
                var arc = (TMyElliArc)m.MyCAD1.GetSelectedShape();
                Assert.Equal(TArcMode.amEllipse, arc.ArcMode);
                Assert.Equal(TArcStyle.asSector, arc.ArcStyle);
            });
        }

        [Fact]
        public void TextOfASelectedTextShapeIsEdited()
        {
            Editor.Run(e =>
            {
                var m = e.Main;
                m.Text.Execute();
                m.MyCAD1.SelectShapeByCode(0);
                Assert.True(m.gbText.Visible);
                var text = (TMyText)m.MyCAD1.GetSelectedShape();
                m.cbIsBorder.Checked = true;
                m.cbIsSolid.Checked = true;
                m.cbWordWrap.Checked = true;
                Editor.Choose(m.cbHAlignment, (int)TAlignment.taCenter);
                Editor.Choose(m.cbVAlignment, (int)TVAlignment.vaBottom);
                // Lines[1] is the part after the line break, "second".
                m.Memo1.Lines.Text = "first\r\nsecond";
                Editor.Enter(m.Memo1);
                Assert.True(text.IsBorder && text.IsSolid && text.WordWrap);
                Assert.Equal(TAlignment.taCenter, text.HAlignment);
                Assert.Equal(TVAlignment.vaBottom, text.VAlignment);
                Assert.Equal("second", text.Lines[1]);
            });
        }

        [Fact]
        public void PictureOfASelectedImageIsEdited()
        {
            Editor.Run(e =>
            {
                var m = e.Main;
                string pic = e.File("pic.bmp");
                // A 30 by 20 bitmap, so the loaded picture can be identified by its width.
                using (var b = new System.Drawing.Bitmap(30, 20)) b.Save(pic, System.Drawing.Imaging.ImageFormat.Bmp);
                Editor.Press(m.sbImage);
                // Drawing an image asks for a picture; null answers with none, and the two clicks
                // set the frame.
                e.WhenFileDialog(null);                       // no picture at first
                e.Click(100, 100);
                e.Click(200, 160);
                var image = (TMyImage)m.MyCAD1.GetShapeByNo(0);
                m.MyCAD1.SelectShapeByCode((int)image.ShapeId);
                Assert.True(m.gbImage.Visible);
                e.WhenFileDialog(pic);
                Editor.Press(m.sbLoad);
                Assert.Equal(30, image.FBitmap.Width);
                m.seBrightness.Value = 20;
                m.seContrast.Value = 10;
                m.cbGrayscale.Checked = true;
                m.cbTransparent.Checked = true;
                m.cbBorder.Checked = true;
                Assert.Equal(20, image.Brightness);
                Assert.Equal(10, image.Contrast);
                Assert.True(image.GrayScale && image.Transparent && image.Border);
            });
        }

        [Fact]
        public void GradientOfTheSelectedShapeIsEdited()
        {
            Editor.Run(e =>
            {
                var m = e.Main;
                var s = e.DrawRect(100, 100, 200, 160);
                // ColorEnd is set on the shape directly, so the colour box reading blue shows the
                // inspector loads from the shape.
                s.ColorEnd = TColor.clBlue;
                e.Click(500, 500);
                // A click on empty page hides the rectangle group, and selecting the shape shows
                // it again.
                Assert.False(m.gbRectangle.Visible);
                e.Click(100, 130);
                Assert.True(m.gbRectangle.Visible);
                Assert.Equal(TColor.clBlue, m.clrColorEnd.Selected);
                Editor.Choose(m.clrColorBegin, TColor.clRed);
                Editor.Choose(m.clrColorEnd, TColor.clYellow);
                Editor.Choose(m.cbGradient, (int)TGradientStyle.gsLinearH);
                Assert.Equal(TColor.clRed, s.ColorBegin);
                Assert.Equal(TColor.clYellow, s.ColorEnd);
                Assert.Equal(TGradientStyle.gsLinearH, s.GradientStyle);
            });
        }
    }
}
