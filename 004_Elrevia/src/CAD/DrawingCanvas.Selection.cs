using System;
using Elrevia.Delphi;
using Elrevia.Vcl;

namespace CAD
{
    public partial class DrawingCanvas : TGraphicControl
    {
        internal void PrintHeadFoot()
        {
            TPrinter printer;
            TPoint pTW;
            printer = Elrevia.Vcl.Units.Printers.Printer();
            switch (this.PageHeadAlignment)
            {
                case TAlignment.taLeftJustify:
                    // The positions are page coordinates: the borders and text sizes are scaled by
                    // FZoom.
                    _ = checked((long)Math.Round((uint)this.FPrintABorderToLeft * this.FZoom));
                    break;
                case TAlignment.taRightJustify:
                    {
                        double num = printer.PageWidth;
                        pTW = global::CAD.Units.CAD.GetTextWidthHeight(printer.Canvas, this.FPageHead, this.FPageHeadFont, 0.0, 1.0);
                        // Right alignment is the page width minus the scaled text width minus the
                        // scaled right border.
                        _ = checked((long)Math.Round(num - pTW.X * this.FZoom - (uint)this.FPrintABorderToRight * this.FZoom));
                    }
                    break;
                case TAlignment.taCenter:
                    {
                        double num2 = printer.PageWidth;
                        TPoint pTW2 = global::CAD.Units.CAD.GetTextWidthHeight(printer.Canvas, this.FPageHead, this.FPageHeadFont, 0.0, 1.0);
                        // Centring uses the page width without borders.
                        _ = checked((long)Math.Round((num2 - pTW2.X * this.FZoom) / 2.0));
                    }
                    break;
            }
            _ = checked((long)Math.Round((uint)this.FPageHeadToTop * this.FZoom));
            switch (this.PageFootAlignment)
            {
                case TAlignment.taLeftJustify:
                    _ = checked((long)Math.Round((uint)this.FPrintABorderToLeft * this.FZoom));
                    break;
                case TAlignment.taRightJustify:
                    {
                        double num3 = printer.PageWidth;
                        pTW = global::CAD.Units.CAD.GetTextWidthHeight(printer.Canvas, this.FPageFoot, this.FPageFootFont, 0.0, 1.0);
                        _ = checked((long)Math.Round(num3 - pTW.X * this.FZoom - (uint)this.FPrintABorderToRight * this.FZoom));
                    }
                    break;
                case TAlignment.taCenter:
                    {
                        double num4 = printer.PageWidth;
                        TPoint pTW3 = global::CAD.Units.CAD.GetTextWidthHeight(printer.Canvas, this.FPageFoot, this.FPageFootFont, 0.0, 1.0);
                        _ = checked((long)Math.Round((num4 - pTW3.X * this.FZoom) / 2.0));
                    }
                    break;
            }
            double num5 = printer.PageHeight;
            byte b = this.FPageFootToBottom;
            pTW = global::CAD.Units.CAD.GetTextWidthHeight(printer.Canvas, this.FPageFoot, this.FPageFootFont, 0.0, 1.0);
            // The footer baseline is measured up from the page bottom by the gap plus the text
            // height, both scaled.
            _ = checked((long)Math.Round(num5 - (b + pTW.Y) * this.FZoom));
        }

        /// <summary>
        /// The format is an 8-byte length followed by that many bitmap bytes. A length of zero or
        /// less means no bitmap, and ABitmap stays null. Any exception returns false.
        /// </summary>
        internal bool ReadBitmapBuffer(TStream Fs, ref TBitmap ABitmap)
        {
            bool result;
            long num = default(long);
            try
            {
                ABitmap = null;
                Fs.ReadBuffer(ref num, 8);
                if (num > 0L)
                {
                    ABitmap = new TBitmap();
                    TMemoryStream tMemoryStream = new TMemoryStream();
                    // The exact length is copied into a memory stream, so LoadFromStream cannot
                    // read past this record in Fs.
                    tMemoryStream.CopyFrom(Fs, num);
                    tMemoryStream.Position = 0L;
                    ABitmap.LoadFromStream(tMemoryStream);
                    tMemoryStream.Free();
                }
                result = true;
            }
            catch (Exception)
            {
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Always removes the first entry so the current-shape references are cleared for every
        /// shape. The loop ends when the count reaches zero.
        /// </summary>
        internal void RemoveAllWorkingShapes()
        {
            if (this.GetWorkingShapesCount() > 0)
            {
                do
                {
                    this.RemoveWorkingShape(this.WorkingShapes[0]);
                }
                while (this.GetWorkingShapesCount() != 0);
                this.WorkingShapes = new TMyShape[0];
            }
        }

        /// <summary>
        /// Removes by shifting the later entries down one place, keeping their order. WorkingShape
        /// and ChildWorkingShape are cleared if they were this shape, so neither is left pointing
        /// at a deselected shape.
        /// </summary>
        internal void RemoveWorkingShape(TMyShape AShape)
        {
            int num = this.GetWorkingShapesCount();
            int num2 = this.IsInWorkingShape(AShape);
            // A shape not in the list gives a negative index and nothing changes.
            if (num2 >= 0 & num2 < num)
            {
                if (object.Equals(AShape, this.WorkingShape))
                {
                    this.WorkingShape = null;
                }
                if (object.Equals(AShape, this.ChildWorkingShape))
                {
                    this.ChildWorkingShape = null;
                }
                if (num == 1)
                {
                    this.WorkingShapes = new TMyShape[0];
                    return;
                }
                int num3 = num - 2;
                for (int i = num2; i <= num3; i++)
                {
                    this.WorkingShapes[i] = this.WorkingShapes[i + 1];
                }
                Array.Resize(ref this.WorkingShapes, num - 1);
            }
        }

        internal void ResizeMakeSquareorHV(TShiftState Shift, TMyShape AShape, TPoint aMsOrgPt, ref TPoint aMsMovPt)
        {
            // Bit 1 of the shift set is the Shift key. Without it the moved point passes through
            // unchanged.
            if (((byte)Shift & 1) != 0)
            {
                // Rectangles are kept square. The dragged corner is projected onto the diagonal
                // through the opposite corner, in the shape's own unrotated frame.
                if (AShape is TMyRectangle)
                {
                    int num = AShape.SelectedHotId;
                    int num2;
                    // Maps the dragged corner to the corner opposite it (0↔2, 1↔3), which stays
                    // fixed while resizing. Any other handle falls back to corner 0.
                    switch (num)
                    {
                        case 0:
                            num2 = 2;
                            break;
                        case 1:
                            num2 = 3;
                            break;
                        case 2:
                            num2 = 0;
                            break;
                        case 3:
                            num2 = 1;
                            break;
                        default:
                            num2 = 0;
                            break;
                    }
                    int num3;
                    // Corners 0 and 2 lie on one diagonal, so dx and dy share a sign. Corners 1
                    // and 3 lie on the other diagonal, so the signs are opposite.
                    if (AShape.SelectedHotId == 0 || AShape.SelectedHotId == 2)
                    {
                        num3 = 1;
                    }
                    else
                    {
                        num3 = -1;
                    }
                    TMyPoint pointInZoom = AShape.GetPointInZoom(num2);
                    // Both the anchor and the mouse point are rotated by the negative angle so the
                    // square can be built axis-aligned. The result is rotated back afterwards.
                    pointInZoom = global::CAD.Units.CAD.RotateAPoint(pointInZoom, AShape.GetCenterPointInZoom(), (float)(-(float)AShape.FAngle));
                    aMsMovPt = global::CAD.Units.CAD.MyPtToPt(global::CAD.Units.CAD.RotateAPoint(global::CAD.Units.CAD.PtToMyPt(aMsMovPt), AShape.GetCenterPointInZoom(), (float)(-(float)AShape.FAngle)));
                    double num4 = (double)aMsMovPt.Y - (double)pointInZoom.Y;
                    double num5 = (double)aMsMovPt.X - (double)pointInZoom.X;
                    // The shorter side sets the size. For example, with the anchor at (0,0) and
                    // the mouse at (10,4) on corner 0, |4| < |10|, so X becomes 0 + 1*4 and the
                    // point is (4,4).
                    if (Math.Abs(num4) < Math.Abs(num5))
                    {
                        aMsMovPt.X = (int)checked((long)Math.Round((double)pointInZoom.X + (double)num3 * num4));
                    }
                    else
                    {
                        aMsMovPt.Y = (int)checked((long)Math.Round((double)pointInZoom.Y + (double)num3 * num5));
                    }
                    aMsMovPt = global::CAD.Units.CAD.MyPtToPt(global::CAD.Units.CAD.RotateAPoint(global::CAD.Units.CAD.PtToMyPt(aMsMovPt), AShape.GetCenterPointInZoom(), AShape.FAngle));
                    return;
                }
                // A two-point line or rule line is made horizontal or vertical. The moved end
                // copies one coordinate from the fixed end.
                if (TMyShape.ClassNameIs(Elrevia.Delphi.TObjectHelper.ClassType(AShape) as TMyShape.ShapeClassRef, "TMyLine") || TMyShape.ClassNameIs(Elrevia.Delphi.TObjectHelper.ClassType(AShape) as TMyShape.ShapeClassRef, "TMyRuleLine"))
                {
                    if (AShape.GetPointsCount() == 2)
                    {
                        int num8 = 0;
                        if (AShape.SelectedHotId == 1)
                        {
                            num8 = 0;
                        }
                        if (AShape.SelectedHotId == 0)
                        {
                            num8 = 1;
                        }
                        TMyPoint pointInZoom2 = AShape.GetPointInZoom(num8);
                        // The horizontal distance comes from this.MovePoint, but the vertical one
                        // comes from aMsMovPt.
                        double num6 = (double)this.MovePoint.X - pointInZoom2.X;
                        double num7 = (double)aMsMovPt.Y - pointInZoom2.Y;
                        // A smaller horizontal distance makes the line vertical (same X).
                        // Otherwise the line becomes horizontal (same Y).
                        if (Math.Abs(num6) < Math.Abs(num7))
                        {
                            TMyPoint tMyPoint = AShape.GetPointInZoom(num8);
                            aMsMovPt.X = (int)checked((long)Math.Round((double)tMyPoint.X));
                        }
                        else
                        {
                            TMyPoint tMyPoint = AShape.GetPointInZoom(num8);
                            aMsMovPt.Y = (int)checked((long)Math.Round((double)tMyPoint.Y));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// A locked shape is not rotated itself, but its children are still visited and rotated
        /// unless they are locked.
        /// </summary>
        internal void RotateChangeValueforShapes(TMyShape AShape, TMyPoint ACp, double dAngle)
        {
            if (!AShape.Locked)
            {
                AShape.RotateChangeValueByAngle(ACp, dAngle);
            }
            if (AShape.HasChildShapes())
            {
                int num = unchecked(((AShape.ChildShapesNo != null) ? AShape.ChildShapesNo.Length : 0) - 1);
                for (int i = 0; i <= num; i++)
                {
                    this.RotateChangeValueforShapes(this.MyShapes[(int)AShape.ChildShapesNo[i]], ACp, dAngle);
                }
            }
        }

        /// <summary>
        /// Only leaf shapes draw the rotation preview. A shape with children draws nothing itself
        /// and relies on its descendants.
        /// </summary>
        internal void RotatingforShapes(TCanvas MyCanvas, TMyShape AShape, TMyPoint ACp, double dAngle)
        {
            if (AShape.HasChildShapes())
            {
                int num = unchecked(((AShape.ChildShapesNo != null) ? AShape.ChildShapesNo.Length : 0) - 1);
                for (int i = 0; i <= num; i++)
                {
                    this.RotatingforShapes(MyCanvas, this.MyShapes[(int)AShape.ChildShapesNo[i]], ACp, dAngle);
                }
                return;
            }
            if (!AShape.Locked)
            {
                AShape.Rotating(MyCanvas, ACp, dAngle);
            }
        }

        /// <summary>
        /// When a child shape is being worked on, only its handles are drawn. Otherwise handles are
        /// drawn for visible shapes on visible layers.
        /// </summary>
        internal void SelectAllWorkingShapes()
        {
            if (this.ChildWorkingShape != null)
            {
                if (this.ChildWorkingShape.Visible)
                {
                    this.ChildWorkingShape.DrawHot(this.Canvas);
                }
            }
            else
            {
                int num = this.GetWorkingShapesCount() - 1;
                for (int i = 0; i <= num; i++)
                {
                    if (this.WorkingShapes[i] != null && this.IsVisibleLayerByID(this.WorkingShapes[i].LayerID))
                    {
                        if (this.WorkingShapes[i].Visible)
                        {
                            this.WorkingShapes[i].DrawHot(this.Canvas);
                        }
                    }
                }
            }
        }

        internal void SetCursorClipArea(TRect ARect, int DeCreaseX = 0, int DeCreaseY = 0, bool HideCursor = false)
        {
            if (HideCursor)
            {
                this.Cursor = TCursor.crNone;
            }
        }

        /// <summary>
        /// With the XOR pen mode, drawing the same outline twice erases it, which suits a
        /// rubber-band selection. The colour is the mean of the pen colour and white. For black (0)
        /// this gives 8388607.
        /// </summary>
        internal void SetSelectShapeMode()
        {
            this.Canvas.Pen.Width = 1;
            this.Canvas.Pen.Style = TPenStyle.psDot;
            this.Canvas.Pen.Color = (TColor)(((int)this.Pen.Color + 16777215) / 2);
            this.Canvas.Pen.Mode = TPenMode.pmXor;
            this.Canvas.Brush.Style = TBrushStyle.bsClear;
        }

        /// <summary>
        /// The enter event fires before the leave event for the previous shape. The hint is
        /// re-shown only when the caption differs from the current one, to avoid flicker while the
        /// mouse moves inside a shape.
        /// </summary>
        internal void ShowHintEnterLeaveShape(TMyShape AShape, bool AResult, TPoint APoint)
        {
            if (AResult && !object.Equals(this.mAShape, AShape) && this.FOnEnterShape != null)
            {
                this.FOnEnterShape(AShape);
            }
            if (this.mAShape != null && !object.Equals(this.mAShape, AShape))
            {
                if (this.FOnLeaveShape != null)
                {
                    this.FOnLeaveShape(this.mAShape);
                }
            }
            // Remembered even when null, so leaving into empty space fires the leave event once.
            this.mAShape = AShape;
            if (AShape != null && this.ShowHint)
            {
                if (string.CompareOrdinal(this.Hint ?? string.Empty, AShape.Caption ?? string.Empty) != 0)
                {
                    TPoint point;
                    Elrevia.Vcl.Units.Windows.GetCursorPos(out point);
                    this.Hint = AShape.Caption;
                    Elrevia.Vcl.Units.Forms.Application.ActivateHint(point);
                }
            }
        }

        /// <summary>
        /// Locked shapes are left unchanged. Groups and combines are rescaled through their
        /// children. Other shapes are resized directly and keep their text position in proportion.
        /// </summary>
        internal void SizeChangeValueforShapes(TMyShape AShape, TMyPoint aMsOrgPt, TMyPoint aMsmovPt)
        {
            if (!AShape.Locked)
            {
                if (AShape is TMyGroup || AShape is TMyCombine)
                {
                    int num = AShape.SelectedHotId;
                    int num2;
                    switch (num)
                    {
                        case 0:
                            num2 = 2;
                            break;
                        case 1:
                            num2 = 3;
                            break;
                        case 2:
                            num2 = 0;
                            break;
                        case 3:
                            num2 = 1;
                            break;
                        default:
                            num2 = 0;
                            break;
                    }
                    // The fixed corner is read with the angle negated, which gives its position in
                    // the unrotated frame. The angle is then restored.
                    double num3 = AShape.Angle;
                    AShape.SetAngle((float)(-num3));
                    TMyPoint point = AShape.GetPoint(num2);
                    AShape.SetAngle((float)num3);
                    TMyPoint centerPoint = ((TMyRectangle)AShape).GetCenterPoint();
                    double myWidth = ((TMyRectangle)AShape).GetMyWidth();
                    double myHeight = ((TMyRectangle)AShape).GetMyHeight();
                    // The shape is resized and then resized back, only to measure the new width,
                    // height and centre. ScaleShapeRecursive then applies the change, scaling by
                    // the width and height ratios about the fixed corner.
                    AShape.SizeChangeValue(aMsOrgPt, aMsmovPt);
                    TMyPoint centerPoint2 = ((TMyRectangle)AShape).GetCenterPoint();
                    double myWidth2 = ((TMyRectangle)AShape).GetMyWidth();
                    double myHeight2 = ((TMyRectangle)AShape).GetMyHeight();
                    AShape.SizeChangeValue(aMsmovPt, aMsOrgPt);
                    ScaleShapeRecursive(this, AShape, myWidth2 / myWidth, myHeight2 / myHeight, point, centerPoint, centerPoint2);
                    return;
                }
                else
                {
                    double fAngle = AShape.FAngle;
                    AShape.SetAngle((float)(-(float)fAngle));
                    TMyPoint AP = AShape.GetCenterPoint();
                    double myWidth3 = AShape.GetMyWidth();
                    double myHeight3 = AShape.GetMyHeight();
                    TMyShape[] array = new TMyShape[1];
                    array[0] = AShape;
                    TMyRect tMyRect = this.GetShapesLTRB(array);
                    AShape.SetAngle((float)fAngle);
                    AShape.SizeChangeValue(aMsOrgPt, aMsmovPt);
                    TMyPoint AP2 = AShape.GetCenterPoint();
                    AShape.SetAngle((float)(-(float)fAngle));
                    TMyShape[] array2 = new TMyShape[1];
                    array2[0] = AShape;
                    TMyRect tMyRect2 = this.GetShapesLTRB(array2);
                    // With a nonzero angle, the new box is shifted by the movement of the centre.
                    // Both boxes are then compared in one unrotated frame.
                    if ((float)(-(float)fAngle) != 0f)
                    {
                        global::CAD.Units.CAD.OffsetMyRect(ref tMyRect2, (float)AP2.X - AP.X, (float)AP2.Y - AP.Y);
                    }
                    TMyPoint tMyPoint = default(TMyPoint);
                    tMyPoint.X = tMyRect.Left;
                    tMyPoint.Y = tMyRect.Top;
                    // The edge that stayed in place becomes the anchor for scaling the text point.
                    // When neither edge matched, the old Left/Top is used.
                    if (tMyRect.Left == tMyRect2.Left)
                    {
                        tMyPoint.X = tMyRect.Left;
                    }
                    if (tMyRect.Top == tMyRect2.Top)
                    {
                        tMyPoint.Y = tMyRect.Top;
                    }
                    if (tMyRect.Right == tMyRect2.Right)
                    {
                        tMyPoint.X = tMyRect.Right;
                    }
                    if (tMyRect.Bottom == tMyRect2.Bottom)
                    {
                        tMyPoint.Y = tMyRect.Bottom;
                    }
                    AShape.SetAngle((float)fAngle);
                    double myWidth4 = AShape.GetMyWidth();
                    double myHeight4 = AShape.GetMyHeight();
                    TMyPoint tMyPoint2 = global::CAD.Units.CAD.RotateAPoint(AShape.TextOutPoint, AP, (float)(-(float)fAngle));
                    // A zero old width or height leaves that coordinate of the text point
                    // unscaled. For example, with the anchor X at 0, text X at 5 and the width
                    // going from 10 to 20, the new text X is 10.
                    if (myWidth3 != 0.0)
                    {
                        tMyPoint2.X = (float)(tMyPoint.X + (tMyPoint2.X - tMyPoint.X) * myWidth4 / myWidth3);
                    }
                    if (myHeight3 != 0.0)
                    {
                        tMyPoint2.Y = (float)(tMyPoint.Y + (tMyPoint2.Y - tMyPoint.Y) * myHeight4 / myHeight3);
                    }
                    tMyPoint2 = global::CAD.Units.CAD.RotateAPoint(tMyPoint2, AP, (float)fAngle);
                    AShape.TextOutPoint = tMyPoint2;
                }
            }
        }

        /// <summary>
        /// Snaps each of the four corners separately and records how far each one moved. Only x and
        /// y are shifted. ARect itself is never changed.
        /// </summary>
        internal void SnapRect(TRect ARect, ref int x, ref int y)
        {
            TDxDy[] array = new TDxDy[4];
            int num3 = 0;
            do
            {
                array[num3].Dx = 0;
                array[num3].Dy = 0;
                num3++;
            }
            while (num3 != 4);
            TRect rectangle = ARect;
            TRect rectangle2 = ARect;
            if (this.SnapXY(ref rectangle2.Left, ref rectangle2.Top))
            {
                array[0].Dx = rectangle.Left - rectangle2.Left;
                array[0].Dy = rectangle.Top - rectangle2.Top;
            }
            rectangle2 = ARect;
            if (this.SnapXY(ref rectangle2.Left, ref rectangle2.Bottom))
            {
                array[1].Dx = rectangle.Left - rectangle2.Left;
                array[1].Dy = rectangle.Bottom - rectangle2.Bottom;
            }
            rectangle2 = ARect;
            if (this.SnapXY(ref rectangle2.Right, ref rectangle2.Top))
            {
                array[2].Dx = rectangle.Right - rectangle2.Right;
                array[2].Dy = rectangle.Top - rectangle2.Top;
            }
            rectangle2 = ARect;
            if (this.SnapXY(ref rectangle2.Right, ref rectangle2.Bottom))
            {
                array[3].Dx = rectangle.Right - rectangle2.Right;
                array[3].Dy = rectangle.Bottom - rectangle2.Bottom;
            }
            // The smallest nonzero move on each axis is chosen separately, so the x and y moves
            // may come from different corners. For example, moves of 3 and -1 in X give -1. 10000
            // means no corner snapped on that axis.
            int num = 10000;
            int num2 = 10000;
            num3 = 0;
            do
            {
                if (array[num3].Dx != 0 && Math.Abs(array[num3].Dx) < Math.Abs(num))
                {
                    num = array[num3].Dx;
                }
                if (array[num3].Dy != 0 && Math.Abs(array[num3].Dy) < Math.Abs(num2))
                {
                    num2 = array[num3].Dy;
                }
                num3++;
            }
            while (num3 != 4);
            if (num != 10000)
            {
                // The offsets are original minus snapped, so subtracting them moves x and y by the
                // same amount the chosen corner moved.
                x -= num;
            }
            if (num2 != 10000)
            {
                y -= num2;
            }
        }

        /// <summary>
        /// Tries the grid first. Shape edges are tried only when grid snapping is off or did not
        /// move the point. Returns true if either kind of snap applied.
        /// </summary>
        internal bool SnapXY(ref int x, ref int y)
        {
            TGridObject tGridObject = this.FGridOperation;
            TDxDy[] array = new TDxDy[2];
            bool result = false;
            if (this.FSnap)
            {
                // The remainder is taken against the nearest grid line, not the lower one. With
                // GridWidth 10 and FSnapPixels 3, x=21 gives 21-20=1 < 3, so x becomes 20. x=28
                // gives |28-30|=2 < 3, so it rounds to 30.
                if (Math.Abs(x - checked((long)Math.Round((double)x / (double)(uint)tGridObject.GridWidth)) * (long)(uint)tGridObject.GridWidth) < (long)this.FSnapPixels)
                {
                    x = Convert.ToInt32(Convert.ToInt32((double)x / (double)(uint)tGridObject.GridWidth) * tGridObject.GridWidth);
                    result = true;
                }
                else
                {
                    // Reached only when the remainder to the nearest line is at least FSnapPixels.
                    // If it is also above GridWidth-FSnapPixels, x moves to the next grid line.
                    if (x - checked((long)Math.Round((double)x / (double)(uint)tGridObject.GridWidth)) * (long)(uint)tGridObject.GridWidth > tGridObject.GridWidth - this.FSnapPixels)
                    {
                        x = Convert.ToInt32(Convert.ToInt32((double)x / (double)(uint)tGridObject.GridWidth + 1.0) * tGridObject.GridWidth);
                        result = true;
                    }
                }
                if (Math.Abs(y - checked((long)Math.Round((double)y / (double)(uint)tGridObject.GridHeight)) * (long)(uint)tGridObject.GridHeight) < (long)this.FSnapPixels)
                {
                    y = Convert.ToInt32(Convert.ToInt32((double)y / (double)(uint)tGridObject.GridHeight) * tGridObject.GridHeight);
                    result = true;
                }
                else
                {
                    if (y - checked((long)Math.Round((double)y / (double)(uint)tGridObject.GridHeight)) * (long)(uint)tGridObject.GridHeight > tGridObject.GridHeight - this.FSnapPixels)
                    {
                        y = (int)checked((long)Math.Round((double)((Convert.ToInt32((double)y / (double)(uint)tGridObject.GridHeight) + 1) * tGridObject.GridHeight)));
                        result = true;
                    }
                }
            }
            // Shape snapping compares the point with the zoomed bounds of every top-level shape
            // except the one being worked on. Child shapes are skipped so that a group acts as one
            // box.
            if (!result && this.FSnapShape)
            {
                result = false;
                bool flag = false;
                bool flag2 = false;
                int num = 0;
                do
                {
                    array[num].Dx = 0;
                    array[num].Dy = 0;
                    num++;
                }
                while (num != 2);
                int num3 = this.GetShapesCount() - 1;
                for (int num2 = 0; num2 <= num3; num2++)
                {
                    if (!this.MyShapes[num2].HasParentShape() && !object.Equals(this.MyShapes[num2], this.WorkingShape))
                    {
                        TMyShape[] array2 = new TMyShape[1];
                        array2[0] = this.MyShapes[num2];
                        TMyRect shapesLTRBinZoom = this.GetShapesLTRBinZoom(array2);
                        // The point is near a left edge when it is within FSnapPixels of it
                        // horizontally and vertically within the band Top*0.8 to Bottom*1.2. The
                        // band is scaled by the coordinates themselves, not by the shape height.
                        if (x > (double)shapesLTRBinZoom.Left - (double)this.FSnapPixels && x < (double)shapesLTRBinZoom.Left + (double)this.FSnapPixels && y > (double)shapesLTRBinZoom.Top * 0.8 && y < (double)shapesLTRBinZoom.Bottom * 1.2)
                        {
                            flag = true;
                            // Slot 0 keeps the left/top offset and slot 1 keeps the right/bottom
                            // offset. A later shape overwrites an earlier one, so the last
                            // matching shape wins per slot.
                            array[0].Dx = (int)checked((long)Math.Round((double)x - (double)shapesLTRBinZoom.Left));
                        }
                        if (x > (double)shapesLTRBinZoom.Right - (double)this.FSnapPixels && x < (double)shapesLTRBinZoom.Right + (double)this.FSnapPixels && y > (double)shapesLTRBinZoom.Top * 0.8 && y < (double)shapesLTRBinZoom.Bottom * 1.2)
                        {
                            flag = true;
                            array[1].Dx = (int)checked((long)Math.Round((double)x - (double)shapesLTRBinZoom.Right));
                        }
                        if (y > (double)shapesLTRBinZoom.Top - (double)this.FSnapPixels && y < (double)shapesLTRBinZoom.Top + (double)this.FSnapPixels && x > (double)shapesLTRBinZoom.Left * 0.8 && x < (double)shapesLTRBinZoom.Right * 1.2)
                        {
                            flag2 = true;
                            array[0].Dy = (int)checked((long)Math.Round((double)y - (double)shapesLTRBinZoom.Top));
                        }
                        if (y > (double)shapesLTRBinZoom.Bottom - (double)this.FSnapPixels && y < (double)shapesLTRBinZoom.Bottom + (double)this.FSnapPixels && x > (double)shapesLTRBinZoom.Left * 0.8 && x < (double)shapesLTRBinZoom.Right * 1.2)
                        {
                            flag2 = true;
                            array[1].Dy = (int)checked((long)Math.Round((double)y - (double)shapesLTRBinZoom.Bottom));
                        }
                    }
                }
                // 10000 marks "no offset found". A zero offset is ignored as a candidate, so a
                // point already on an edge is not moved.
                int num4 = 10000;
                int num5 = 10000;
                if (flag)
                {
                    int num6 = 0;
                    do
                    {
                        // The nonzero offset with the smallest magnitude wins. Subtracting it puts
                        // the point exactly on that edge.
                        if (array[num6].Dx != 0 && Math.Abs(array[num6].Dx) < Math.Abs(num4))
                        {
                            num4 = array[num6].Dx;
                        }
                        num6++;
                    }
                    while (num6 != 2);
                }
                if (flag2)
                {
                    int num7 = 0;
                    do
                    {
                        if (array[num7].Dy != 0 && Math.Abs(array[num7].Dy) < Math.Abs(num5))
                        {
                            num5 = array[num7].Dy;
                        }
                        num7++;
                    }
                    while (num7 != 2);
                }
                if (num4 != 10000)
                {
                    x -= num4;
                }
                if (num5 != 10000)
                {
                    y -= num5;
                }
                // Reports a snap even if the only offsets found were zero, so that callers treat
                // the point as snapped.
                if (flag || flag2)
                {
                    result = true;
                }
            }
            return result;
        }

        /// <summary>
        /// ShapeNo must equal the shape's index in MyShapes. Swapping two shapes therefore
        /// exchanges every stored reference to the two numbers, and then exchanges the array slots.
        /// </summary>
        internal void SwapShape(TMyShape SrcShape, TMyShape DestShape)
        {
            if (!object.Equals(SrcShape, DestShape))
            {
                uint shapeNo = SrcShape.ShapeNo;
                uint shapeNo2 = DestShape.ShapeNo;
                int num = checked(this.GetShapesCount() - 1);
                for (int i = 0; i <= num; i++)
                {
                    TMyShape tMyShape = this.MyShapes[i];
                    if (tMyShape is TMyLinkLine)
                    {
                        TMyLinkLine tMyLinkLine = (TMyLinkLine)tMyShape;
                        // The else-if keeps each reference from being swapped and then swapped
                        // straight back. The same pattern is used for the parent, link and child
                        // numbers.
                        if ((long)tMyLinkLine.StartSpNo == (long)((ulong)shapeNo))
                        {
                            tMyLinkLine.StartSpNo = unchecked((int)shapeNo2);
                        }
                        else
                        {
                            if ((long)tMyLinkLine.StartSpNo == (long)((ulong)shapeNo2))
                            {
                                tMyLinkLine.StartSpNo = unchecked((int)shapeNo);
                            }
                        }
                        if ((long)((TMyLinkLine)tMyShape).EndSpNo == (long)((ulong)shapeNo))
                        {
                            ((TMyLinkLine)tMyShape).EndSpNo = unchecked((int)shapeNo2);
                        }
                        else
                        {
                            if ((long)((TMyLinkLine)tMyShape).EndSpNo == (long)((ulong)shapeNo2))
                            {
                                ((TMyLinkLine)tMyShape).EndSpNo = unchecked((int)shapeNo);
                            }
                        }
                    }
                    if ((long)tMyShape.ParentShapeNo == (long)((ulong)shapeNo))
                    {
                        tMyShape.ParentShapeNo = unchecked((int)shapeNo2);
                    }
                    else
                    {
                        if ((long)tMyShape.ParentShapeNo == (long)((ulong)shapeNo2))
                        {
                            tMyShape.ParentShapeNo = unchecked((int)shapeNo);
                        }
                    }
                    int num2 = unchecked(((tMyShape.LinkShapesNo != null) ? tMyShape.LinkShapesNo.Length : 0) - 1);
                    int j;
                    for (j = 0; j <= num2; j++)
                    {
                        if (tMyShape.LinkShapesNo[j] == shapeNo)
                        {
                            tMyShape.LinkShapesNo[j] = shapeNo2;
                        }
                        else
                        {
                            if (tMyShape.LinkShapesNo[j] == shapeNo2)
                            {
                                tMyShape.LinkShapesNo[j] = shapeNo;
                            }
                        }
                    }
                    int num3 = unchecked(((tMyShape.ChildShapesNo != null) ? tMyShape.ChildShapesNo.Length : 0) - 1);
                    for (j = 0; j <= num3; j++)
                    {
                        if (tMyShape.ChildShapesNo[j] == shapeNo)
                        {
                            tMyShape.ChildShapesNo[j] = shapeNo2;
                        }
                        else
                        {
                            if (tMyShape.ChildShapesNo[j] == shapeNo2)
                            {
                                tMyShape.ChildShapesNo[j] = shapeNo;
                            }
                        }
                    }
                }
                // The slots are exchanged only after all references are rewritten, and each
                // shape's ShapeNo is set to its new index.
                this.MyShapes[(int)shapeNo2] = SrcShape;
                this.MyShapes[(int)shapeNo2].ShapeNo = shapeNo2;
                this.MyShapes[(int)shapeNo] = DestShape;
                this.MyShapes[(int)shapeNo].ShapeNo = shapeNo;
            }
        }

        internal void UpdateLabelValue(string astring)
        {
            if (this.FLabelValue != null)
            {
                this.FLabelValue.Caption = astring;
            }
        }

        /// <summary>
        /// The shown coordinates are converted by GetPointByMode, not raw pixels.
        /// </summary>
        internal void UpdateLabelXY(int X, int Y)
        {
            if (this.FLabelXY != null)
            {
                TPoint point = Elrevia.Vcl.Units.Types.Point(X, Y);
                TPoint pointByMode = this.GetPointByMode(point);
                this.FLabelXY.Caption = string.Concat(new string[]
                {
                    "(",
                    Elrevia.Vcl.Units.SysUtils.IntToStr(pointByMode.X),
                    ",",
                    Elrevia.Vcl.Units.SysUtils.IntToStr(pointByMode.Y),
                    ")"
                });
            }
        }

        /// <summary>
        /// Writes the counterpart of ReadBitmapBuffer. A null or empty bitmap is written as a
        /// length of 0.
        /// </summary>
        internal bool WriteBitmapBuffer(TStream Fs, TBitmap ABitmap)
        {
            bool result;
            try
            {
                TMemoryStream tMemoryStream = new TMemoryStream();
                tMemoryStream.Size = 0L;
                if (ABitmap != null)
                {
                    ABitmap.SaveToStream(tMemoryStream);
                }
                tMemoryStream.Position = 0L;
                if (tMemoryStream.Size > 0L)
                {
                    long num = tMemoryStream.Size;
                    Fs.WriteBuffer(num, 8);
                    tMemoryStream.Position = 0L;
                    Fs.CopyFrom(tMemoryStream, tMemoryStream.Size);
                }
                else
                {
                    long num = 0L;
                    Fs.WriteBuffer(num, 8);
                }
                tMemoryStream.Free();
                result = true;
            }
            catch (Exception)
            {
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Writes CharCount characters at one byte each, with no length prefix. The reader must
        /// know the count. If AStr is shorter, an exception returns false after part of the string
        /// has been written.
        /// </summary>
        internal bool WriteStrBuffer(TStream Fs, string AStr, byte CharCount)
        {
            bool result;
            try
            {
                byte b = CharCount;
                for (int i = 1; i <= (int)b; i++)
                {
                    char value = AStr[i - 1];
                    Fs.WriteBuffer(value, 1);
                }
                result = true;
            }
            catch (Exception)
            {
                result = false;
            }
            return result;
        }
    }
}
