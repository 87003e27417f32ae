/*
 * Implements selection feedback, snapping, resizing and rotation of shape trees, slot swapping,
 * hover hints, painting and shape creation from code for the CAD control. Shapes live in the
 * MyShapes array and refer to each other by ShapeNo, which is their index there. The recursive
 * rotate helpers, SwapShape and AddShape therefore depend on that number staying in step with the
 * slot. Pointer work goes through SnapXY, which tries the grid first and falls back to nearby
 * shape edges, and through SnapRect, which snaps a whole rectangle by trying its four corners.
 * AddShapeByCode and AddImageShapeByCode build a shape in WorkingShape, append it through
 * AddShape, record it for undo and make it the only working shape.
 */
using System;
using System.Runtime.InteropServices;
using Elrevia.Delphi;
using Elrevia.Vcl;

namespace CAD
{
    public partial class TMyCAD : TGraphicControl
    {
        /// <summary>
        /// Applies a rotation by dAngle about ACp to the shape's stored values and then to every
        /// child, depth first. ChildShapesNo entries are indexes into MyShapes. A locked shape
        /// keeps its own values, but its children are still visited and rotate unless they are
        /// locked themselves.
        /// </summary>
        internal void RotateChangeValueforShapes(TMyShape AShape, TMyPoint ACp, [Extended] double dAngle)
        {
            if (!AShape.Locked)
            {
                AShape.RotateChangeValueByAngle(ACp, dAngle);
            }

            if (AShape.HasChildShapes())
            {
                // A null child list counts as zero children, so the loop body never runs.
                int childCount = AShape.ChildShapesNo != null ? AShape.ChildShapesNo.Length : 0;
                for (int i = 0; i <= childCount - 1; ++i)
                {
                    RotateChangeValueforShapes(MyShapes[(int)AShape.ChildShapesNo[i]], ACp, dAngle);
                }
            }
        }

        /// <summary>
        /// Draws the rotation preview on MyCanvas. Unlike RotateChangeValueforShapes, a shape with
        /// children is never drawn itself. Only leaf shapes are drawn, and a locked leaf is
        /// skipped.
        /// </summary>
        internal void RotatingforShapes(TCanvas MyCanvas, TMyShape AShape, TMyPoint ACp, [Extended] double dAngle)
        {
            if (AShape.HasChildShapes())
            {
                int childCount = AShape.ChildShapesNo != null ? AShape.ChildShapesNo.Length : 0;
                for (int i = 0; i <= childCount - 1; ++i)
                {
                    RotatingforShapes(MyCanvas, MyShapes[(int)AShape.ChildShapesNo[i]], ACp, dAngle);
                }
            }
            else if (!AShape.Locked)
            {
                AShape.Rotating(MyCanvas, ACp, dAngle);
            }
        }

        /// <summary>
        /// Draws hot handles for the current selection. When ChildWorkingShape is set, it alone is
        /// shown (if visible) and WorkingShapes is ignored. Otherwise each working shape is drawn
        /// only if it is non-null, visible and on a visible layer.
        /// </summary>
        internal void SelectAllWorkingShapes()
        {
            if (ChildWorkingShape != null)
            {
                if (ChildWorkingShape.Visible)
                {
                    ChildWorkingShape.DrawHot(Canvas);
                }
            }
            else
            {
                int upperBound = GetWorkingShapesCount() - 1;
                for (int i = 0; i <= upperBound; ++i)
                {
                    if (WorkingShapes[i] != null && IsVisibleLayerByID(WorkingShapes[i].LayerID) && WorkingShapes[i].Visible)
                    {
                        WorkingShapes[i].DrawHot(Canvas);
                    }
                }
            }
        }

        internal void SetCursorClipArea
            ([In] TRect ARect, [Optional, DefaultParameterValue(0)] int DeCreaseX,
            [Optional, DefaultParameterValue(0)] int DeCreaseY, [Optional, DefaultParameterValue(false)] bool HideCursor)
        {
            if (HideCursor)
            {
                base.Cursor = TCursor.crNone;
            }

            _ = TRect.Bounds(ARect.Left, ARect.Top, ARect.Right - DeCreaseX, ARect.Bottom - DeCreaseY);
        }

        /// <summary>
        /// Prepares the canvas for a dotted selection outline in XOR mode, so drawing the same
        /// outline a second time restores the pixels beneath it.
        /// </summary>
        internal void SetSelectShapeMode()
        {
            Canvas.Pen.Width = 1;
            Canvas.Pen.Style = TPenStyle.psDot;
            // The colour is the integer average of the control's Pen colour and 0xFFFFFF; a pen
            // colour of 0 gives 0x7FFFFF.
            Canvas.Pen.Color = (TColor)(((int)Pen.Color + 0xFFFFFF) / 2);
            Canvas.Pen.Mode = TPenMode.pmXor;
            Canvas.Brush.Style = TBrushStyle.bsClear;
        }

        /// <summary>
        /// Tracks the shape under the pointer in mAShape and raises enter and leave events when it
        /// changes. Enter fires for AShape only when AResult is true and it differs from the stored
        /// shape. Leave fires for the stored shape whenever a different shape, or null, arrives.
        /// </summary>
        internal void ShowHintEnterLeaveShape(TMyShape AShape, bool AResult, TPoint APoint)
        {
            if (AResult && !object.Equals(mAShape, AShape) && FOnEnterShape != null)
            {
                FOnEnterShape(AShape);
            }

            if (mAShape != null && !object.Equals(mAShape, AShape) && FOnLeaveShape != null)
            {
                FOnLeaveShape(mAShape);
            }

            // The stored shape is replaced even when AResult is false, so a later call with the
            // same shape raises no enter event.
            mAShape = AShape;
            // A null Hint or Caption compares as empty, so the hint is reactivated only when the
            // caption text differs from the current hint.
            if (AShape != null && ShowHint && !string.Equals(base.Hint ?? string.Empty, AShape.Caption ?? string.Empty))
            {
                // The incoming APoint is overwritten with the screen cursor position, which is
                // where the hint appears.
                Elrevia.Vcl.Units.Windows.GetCursorPos(out APoint);
                base.Hint = AShape.Caption;
                Elrevia.Vcl.Units.Forms.Application.ActivateHint(APoint);
            }
        }

        /// <summary>
        /// Resizes a shape for a drag from aMsOrgPt to aMsmovPt and leaves locked shapes alone.
        /// Groups and combines measure the effect and pass it on to their children. Other shapes
        /// are resized, and their text output point is then scaled to match.
        /// </summary>
        internal void SizeChangeValueforShapes(TMyShape AShape, TMyPoint aMsOrgPt, TMyPoint aMsmovPt)
        {
            checked
            {
                if (!AShape.Locked)
                {
                    double angle;
                    TMyPoint centerPoint;
                    TMyPoint centerPoint2;
                    double width;
                    double height;
                    double width_new;
                    double height_new;
                    if (AShape is TMyGroup || AShape is TMyCombine)
                    {
                        // Picks the hot point opposite the dragged one (0 with 2, 1 with 3) as the
                        // fixed anchor for the children; any other id uses point 0.
                        int pointNo = AShape.SelectedHotId switch
                        {
                            0 => 2,
                            1 => 3,
                            2 => 0,
                            3 => 1,
                            _ => 0,
                        };
                        angle = AShape.Angle;
                        // The angle is negated only while the anchor point is read, then restored
                        // before measuring.
                        AShape.SetAngle((float)(0.0 - angle));
                        TMyPoint point = AShape.GetPoint(pointNo);
                        AShape.SetAngle((float)angle);
                        centerPoint = ((TMyRectangle)AShape).GetCenterPoint();
                        width = ((TMyRectangle)AShape).GetMyWidth();
                        height = ((TMyRectangle)AShape).GetMyHeight();
                        // The size change is applied to read the new centre and size, and then the
                        // reverse drag is applied. SizeChangeValueforChildShapes then receives the
                        // width and height ratios, the anchor and both centres. Example: a width
                        // of 100 becoming 150 gives a ratio of 1.5.
                        AShape.SizeChangeValue(aMsOrgPt, aMsmovPt);
                        centerPoint2 = ((TMyRectangle)AShape).GetCenterPoint();
                        width_new = ((TMyRectangle)AShape).GetMyWidth();
                        height_new = ((TMyRectangle)AShape).GetMyHeight();
                        AShape.SizeChangeValue(aMsmovPt, aMsOrgPt);
                        SizeChangeValueforChildShapes(this, AShape, width_new / width, height_new / height, point, centerPoint, centerPoint2);
                    }
                    else
                    {
                        // Centre, size and bounding box are read with the angle negated, giving
                        // the box before the resize.
                        angle = AShape.FAngle;
                        AShape.SetAngle((float)(0.0 - angle));
                        centerPoint = AShape.GetCenterPoint();
                        width = AShape.GetMyWidth();
                        height = AShape.GetMyHeight();
                        TMyShape[] shapeArrayFroLTRB = { AShape };
                        TMyRect shapesLTRB = GetShapesLTRB(shapeArrayFroLTRB);
                        AShape.SetAngle((float)angle);
                        // The resize is applied at the shape's real angle. The angle is then
                        // negated again, so the new bounding box is read in the same frame as the
                        // first.
                        AShape.SizeChangeValue(aMsOrgPt, aMsmovPt);
                        centerPoint2 = AShape.GetCenterPoint();
                        AShape.SetAngle((float)(0.0 - angle));
                        TMyShape[] shapeArrayFroLTRB2 = { AShape };
                        TMyRect shapesLTRB2 = GetShapesLTRB(shapeArrayFroLTRB2);
                        // For a rotated shape the new box is shifted by the movement of the
                        // centre, so the two boxes can be compared.
                        if (0.0 - angle != 0.0)
                        {
                            CAD.Units.CAD.OffsetMyRect(ref shapesLTRB2, (float)(centerPoint2.X - centerPoint.X), (float)(centerPoint2.Y - centerPoint.Y));
                        }

                        // The anchor is the corner whose edges did not move. It starts at
                        // Left/Top, and an unchanged Right or Bottom edge takes over, so dragging
                        // the left edge keeps X on Right. When Left and Right are both unchanged,
                        // Right wins because it is tested later.
                        TMyPoint point2 = default(TMyPoint);
                        point2.X = shapesLTRB.Left;
                        point2.Y = shapesLTRB.Top;
                        if (shapesLTRB.Left == shapesLTRB2.Left)
                        {
                            point2.X = shapesLTRB.Left;
                        }

                        if (shapesLTRB.Top == shapesLTRB2.Top)
                        {
                            point2.Y = shapesLTRB.Top;
                        }

                        if (shapesLTRB.Right == shapesLTRB2.Right)
                        {
                            point2.X = shapesLTRB.Right;
                        }

                        if (shapesLTRB.Bottom == shapesLTRB2.Bottom)
                        {
                            point2.Y = shapesLTRB.Bottom;
                        }

                        AShape.SetAngle((float)angle);
                        width_new = AShape.GetMyWidth();
                        height_new = AShape.GetMyHeight();
                        // The text output point is rotated into the same frame about the old
                        // centre, scaled away from the anchor by the size ratio, and rotated back.
                        // Example: anchor X 0, text X 50 and a width going from 100 to 200 give X
                        // 100.
                        TMyPoint p = CAD.Units.CAD.RotateAPoint(AShape.TextOutPoint, centerPoint, (float)(0.0 - angle));
                        // A zero original width or height leaves that coordinate unscaled, so it
                        // is never divided by zero.
                        if (width != 0.0)
                        {
                            p.X = (float)((double)point2.X + (double)(p.X - point2.X) * width_new / width);
                        }

                        if (height != 0.0)
                        {
                            p.Y = (float)((double)point2.Y + (double)(p.Y - point2.Y) * height_new / height);
                        }

                        p = CAD.Units.CAD.RotateAPoint(p, centerPoint, (float)angle);
                        AShape.TextOutPoint = p;
                    }
                }
            }
        }

        /// <summary>
        /// Snaps a rectangle as a whole. Each of its four corners is tried with SnapXY, and the
        /// smallest non-zero correction on each axis is applied to x and y. A corner that does not
        /// snap, or snaps without moving, contributes nothing.
        /// </summary>
        internal void SnapRect(TRect ARect, ref int x, ref int y)
        {
            TDxDy[] shapeXY = new TDxDy[4];
            checked
            {
                int k = 0;
                while (true)
                {
                    shapeXY[k].Dx = 0;
                    shapeXY[k].Dy = 0;
                    k++;
                    if (k == 4)
                    {
                        break;
                    }
                }

                // ComRect keeps the original corners, and tmpRect is reset before each trial
                // because SnapXY changes the coordinates it is given.
                TRect ComRect = ARect;
                TRect tmpRect = ARect;
                if (SnapXY(ref tmpRect.Left, ref tmpRect.Top))
                {
                    // Each entry holds the original minus the snapped value, so subtracting it
                    // from x moves x by the same amount the corner moved. Example: with grid step
                    // 10 and snap distance 3, Left 12 snaps to 10, giving Dx 2, and x decreases by
                    // 2.
                    shapeXY[0].Dx = ComRect.Left - tmpRect.Left;
                    shapeXY[0].Dy = ComRect.Top - tmpRect.Top;
                }

                tmpRect = ARect;
                if (SnapXY(ref tmpRect.Left, ref tmpRect.Bottom))
                {
                    shapeXY[1].Dx = ComRect.Left - tmpRect.Left;
                    shapeXY[1].Dy = ComRect.Bottom - tmpRect.Bottom;
                }

                tmpRect = ARect;
                if (SnapXY(ref tmpRect.Right, ref tmpRect.Top))
                {
                    shapeXY[2].Dx = ComRect.Right - tmpRect.Right;
                    shapeXY[2].Dy = ComRect.Top - tmpRect.Top;
                }

                tmpRect = ARect;
                if (SnapXY(ref tmpRect.Right, ref tmpRect.Bottom))
                {
                    shapeXY[3].Dx = ComRect.Right - tmpRect.Right;
                    shapeXY[3].Dy = ComRect.Bottom - tmpRect.Bottom;
                }

                // 10000 is a sentinel meaning no correction was found. Ties keep the earlier
                // corner, because only a strictly smaller magnitude replaces the current value.
                int DxMin = 10000;
                int DyMin = 10000;
                int corner = 0;
                while (true)
                {
                    if (shapeXY[corner].Dx != 0 && Math.Abs(shapeXY[corner].Dx) < Math.Abs(DxMin))
                    {
                        DxMin = shapeXY[corner].Dx;
                    }

                    if (shapeXY[corner].Dy != 0 && Math.Abs(shapeXY[corner].Dy) < Math.Abs(DyMin))
                    {
                        DyMin = shapeXY[corner].Dy;
                    }

                    corner++;
                    if (corner == 4)
                    {
                        break;
                    }
                }

                // x and y move only if some corner supplied a correction on that axis.
                if (DxMin != 10000)
                {
                    x -= DxMin;
                }

                if (DyMin != 10000)
                {
                    y -= DyMin;
                }
            }
        }

        /// <summary>
        /// Snaps a point in place and reports whether it snapped. When FSnap is set, grid snapping
        /// is tried first on each axis independently. Edges of other shapes are tried only if the
        /// grid snapped neither axis and FSnapShape is set.
        /// </summary>
        internal bool SnapXY(ref int x, ref int y)
        {
            bool snapped = false;
            TGridObject gridObj = FGridOperation;
            checked
            {
                if (FSnap)
                {
                    // The remainder is taken against the floored quotient, so it lies between 0
                    // and the grid step.
                    if (x - (long)Math.Floor((double)x / (double)gridObj.GridWidth) * gridObj.GridWidth < FSnapPixels)
                    {
                        // Example with GridWidth 10 and FSnapPixels 3: x 12 has remainder 2 and
                        // drops to 10, x 18 has remainder 8 (above 7) and rises to 20, and x 15
                        // stays where it is.
                        x = Convert.ToInt32(Math.Floor((double)x / (double)gridObj.GridWidth) * gridObj.GridWidth);
                        snapped = true;
                    }
                    else if (x - (long)Math.Floor((double)x / (double)gridObj.GridWidth) * gridObj.GridWidth > (long)gridObj.GridWidth - FSnapPixels)
                    {
                        // Reached only when the remainder is within FSnapPixels of the next line.
                        // Adding 1.0 to the floored quotient moves x up to that line.
                        x = Convert.ToInt32((Math.Floor((double)x / (double)gridObj.GridWidth) + 1.0) * gridObj.GridWidth);
                        snapped = true;
                    }

                    // Y is handled the same way against GridHeight, whether or not x snapped.
                    if (y - (long)Math.Floor((double)y / (double)gridObj.GridHeight) * gridObj.GridHeight < FSnapPixels)
                    {
                        y = Convert.ToInt32(Math.Floor((double)y / (double)gridObj.GridHeight) * gridObj.GridHeight);
                        snapped = true;
                    }
                    else if (y - (long)Math.Floor((double)y / (double)gridObj.GridHeight) * gridObj.GridHeight > (long)gridObj.GridHeight - FSnapPixels)
                    {
                        y = Convert.ToInt32((Math.Floor((double)y / (double)gridObj.GridHeight) + 1.0) * gridObj.GridHeight);
                        snapped = true;
                    }
                }

                if (!snapped && FSnapShape)
                {
                    // dXY[0] collects offsets to left or top edges, and dXY[1] offsets to right or
                    // bottom edges.
                    TDxDy[] dXY = new TDxDy[2];
                    bool DxOK = false;
                    bool DyOK = false;
                    int k = 0;
                    do
                    {
                        dXY[k].Dx = 0;
                        dXY[k].Dy = 0;
                        k++;
                    }
                    while (k != 2);
                    int upperBound = GetShapesCount() - 1;
                    int i = 0;
                    while (i <= upperBound)
                    {
                        // Only top-level shapes other than WorkingShape are candidates, using
                        // their bounds in zoomed coordinates. Each matching shape overwrites the
                        // stored offset for that side, so the last match in MyShapes wins on each
                        // side.
                        if (!MyShapes[i].HasParentShape() && !object.Equals(MyShapes[i], WorkingShape))
                        {
                            TMyShape[] shapeArray = { MyShapes[i] };
                            TMyRect shapeLtrb = GetShapesLTRBinZoom(shapeArray);
                            // The point must lie strictly within FSnapPixels of the edge, and the
                            // other coordinate must fall in a band scaled from the box. With Top
                            // 100 and Bottom 200, y must be above 80 and below 240.
                            if (x > shapeLtrb.Left - (int)FSnapPixels
                                && x < shapeLtrb.Left + (int)FSnapPixels && y > shapeLtrb.Top * 0.8 && y < shapeLtrb.Bottom * 1.2)
                            {
                                DxOK = true;
                                // Stores the point minus the edge: with Left 100 and x 103 the
                                // offset is 3, and x later becomes 100.
                                dXY[0].Dx = (int)Math.Round((double)x - (double)shapeLtrb.Left);
                            }

                            if (x > shapeLtrb.Right - (int)FSnapPixels
                                && x < shapeLtrb.Right + (int)FSnapPixels && y > shapeLtrb.Top * 0.8 && y < shapeLtrb.Bottom * 1.2)
                            {
                                DxOK = true;
                                dXY[1].Dx = (int)Math.Round((double)x - (double)shapeLtrb.Right);
                            }

                            if (y > shapeLtrb.Top - (int)FSnapPixels
                                && y < shapeLtrb.Top + (int)FSnapPixels && x > shapeLtrb.Left * 0.8 && x < shapeLtrb.Right * 1.2)
                            {
                                DyOK = true;
                                dXY[0].Dy = (int)Math.Round((double)y - (double)shapeLtrb.Top);
                            }

                            if (y > shapeLtrb.Bottom - (int)FSnapPixels
                                && y < shapeLtrb.Bottom + (int)FSnapPixels && x > shapeLtrb.Left * 0.8 && x < shapeLtrb.Right * 1.2)
                            {
                                DyOK = true;
                                dXY[1].Dy = (int)Math.Round((double)y - (double)shapeLtrb.Bottom);
                            }
                        }

                        i++;
                    }

                    // The smallest non-zero offset on each axis wins, and 10000 again means none
                    // was found.
                    int DxMin = 10000;
                    int DyMin = 10000;
                    int side;
                    if (DxOK)
                    {
                        side = 0;
                        do
                        {
                            if (dXY[side].Dx != 0 && Math.Abs(dXY[side].Dx) < Math.Abs(DxMin))
                            {
                                DxMin = dXY[side].Dx;
                            }

                            side++;
                        }
                        while (side != 2);
                    }

                    if (DyOK)
                    {
                        side = 0;
                        do
                        {
                            if (dXY[side].Dy != 0 && Math.Abs(dXY[side].Dy) < Math.Abs(DyMin))
                            {
                                DyMin = dXY[side].Dy;
                            }

                            side++;
                        }
                        while (side != 2);
                    }

                    if (DxMin != 10000)
                    {
                        x -= DxMin;
                    }

                    if (DyMin != 10000)
                    {
                        y -= DyMin;
                    }

                    // A point lying exactly on an edge gives a zero offset, which moves nothing
                    // but still reports success.
                    if (DxOK || DyOK)
                    {
                        snapped = true;
                    }
                }

                return snapped;
            }
        }

        /// <summary>
        /// Exchanges the MyShapes slots of two shapes. Shapes refer to each other by ShapeNo, so
        /// every reference in link-line ends, parents, link lists and child lists is swapped first,
        /// and each keeps pointing at the same shape after the move. Passing the same shape twice
        /// does nothing.
        /// </summary>
        internal void SwapShape(TMyShape SrcShape, TMyShape DestShape)
        {
            checked
            {
                if (!object.Equals(SrcShape, DestShape))
                {
                    uint SrcShapeId = SrcShape.ShapeNo;
                    uint DestShapeId = DestShape.ShapeNo;
                    int upperBound = GetShapesCount() - 1;
                    for (int i = 0; i <= upperBound; ++i)
                    {
                        TMyShape newTmp = MyShapes[i];
                        if (newTmp is TMyLinkLine)
                        {
                            TMyLinkLine newTmp2 = (TMyLinkLine)newTmp;
                            // The else-if swaps each reference once: a value equal to the source
                            // becomes the destination and is not then swapped back.
                            if (newTmp2.StartSpNo == SrcShapeId)
                            {
                                newTmp2.StartSpNo = (int)DestShapeId;
                            }
                            else if (newTmp2.StartSpNo == DestShapeId)
                            {
                                newTmp2.StartSpNo = (int)SrcShapeId;
                            }

                            if (((TMyLinkLine)newTmp).EndSpNo == SrcShapeId)
                            {
                                ((TMyLinkLine)newTmp).EndSpNo = (int)DestShapeId;
                            }
                            else if (((TMyLinkLine)newTmp).EndSpNo == DestShapeId)
                            {
                                ((TMyLinkLine)newTmp).EndSpNo = (int)SrcShapeId;
                            }
                        }

                        if (newTmp.ParentShapeNo == SrcShapeId)
                        {
                            newTmp.ParentShapeNo = (int)DestShapeId;
                        }
                        else if (newTmp.ParentShapeNo == DestShapeId)
                        {
                            newTmp.ParentShapeNo = (int)SrcShapeId;
                        }

                        int linkCount = newTmp.LinkShapesNo != null ? newTmp.LinkShapesNo.Length : 0;
                        for (int j = 0; j <= linkCount - 1; ++j)
                        {
                            if (newTmp.LinkShapesNo[j] == SrcShapeId)
                            {
                                newTmp.LinkShapesNo[j] = DestShapeId;
                            }
                            else if (newTmp.LinkShapesNo[j] == DestShapeId)
                            {
                                newTmp.LinkShapesNo[j] = SrcShapeId;
                            }
                        }

                        // Example: with the shapes at slots 2 and 5, a child list {2, 7} becomes
                        // {5, 7}.
                        int childCount = newTmp.ChildShapesNo != null ? newTmp.ChildShapesNo.Length : 0;
                        for (int k = 0; k <= childCount - 1; ++k)
                        {
                            if (newTmp.ChildShapesNo[k] == SrcShapeId)
                            {
                                newTmp.ChildShapesNo[k] = DestShapeId;
                            }
                            else if (newTmp.ChildShapesNo[k] == DestShapeId)
                            {
                                newTmp.ChildShapesNo[k] = SrcShapeId;
                            }
                        }
                    }

                    // Each shape is stored in the other's slot, and its ShapeNo is updated to
                    // match that slot.
                    MyShapes[(int)DestShapeId] = SrcShape;
                    MyShapes[(int)DestShapeId].ShapeNo = DestShapeId;
                    MyShapes[(int)SrcShapeId] = DestShape;
                    MyShapes[(int)SrcShapeId].ShapeNo = SrcShapeId;
                }
            }
        }

        internal void UpdateLabelValue(string astring)
        {
            // Does nothing when no value label is linked or it has been cleared by Notification.
            if (FLabelValue != null)
            {
                FLabelValue.Caption = astring;
            }
        }

        internal void UpdateLabelXY(int X, int Y)
        {
            if (FLabelXY != null)
            {
                // The pixel position is converted by GetPointByMode before it is shown as "(x,y)".
                TPoint Pt = GetPointByMode(Elrevia.Vcl.Units.Types.Point(X, Y));
                FLabelXY.Caption = "(" + Elrevia.Vcl.Units.SysUtils.IntToStr(Pt.X) + "," + Elrevia.Vcl.Units.SysUtils.IntToStr(Pt.Y) + ")";
            }
        }

        /// <summary>
        /// Raises OnMouseEnter with the control as sender when the mapped message arrives; the
        /// message contents are not used.
        /// </summary>
        [MessageMethod(45075)]
        public virtual void CMMouseEnter(ref TMessage Message)
        {
            if (FOnMouseEnter != null)
            {
                FOnMouseEnter(this);
            }
        }

        /// <summary>
        /// Raises OnMouseLeave with the control as sender, likewise ignoring the message contents.
        /// </summary>
        [MessageMethod(45076)]
        public virtual void CMMouseLeave(ref TMessage Message)
        {
            if (FOnMouseLeave != null)
            {
                FOnMouseLeave(this);
            }
        }

        /// <summary>
        /// Clears the stored label references when either label component is removed, so
        /// UpdateLabelXY and UpdateLabelValue skip them afterwards.
        /// </summary>
        protected internal override void Notification(System.ComponentModel.Component AComponent, TOperation Operation)
        {
            base.Notification(AComponent, Operation);
            if (Operation == TOperation.opRemove && object.Equals(AComponent, FLabelXY))
            {
                FLabelXY = null;
            }

            if (Operation == TOperation.opRemove && object.Equals(AComponent, FLabelValue))
            {
                FLabelValue = null;
            }
        }

        /// <summary>
        /// Repaints the control. When bit 16 of the component state is set, the off-screen bitmap
        /// first gets a dashed border and is filled with the background colour.
        /// </summary>
        protected internal override void Paint()
        {
            base.Paint();
            if (((int)TComponentHelper.get_ComponentState(this) & 16) != 0)
            {
                TBitmap tmpbmp = MyTmpBitmap;
                tmpbmp.Canvas.Pen.Style = TPenStyle.psDash;
                tmpbmp.Canvas.Brush.Style = TBrushStyle.bsClear;
                tmpbmp.Canvas.Rectangle(0, 0, tmpbmp.Width, tmpbmp.Height);
                tmpbmp.Canvas.Brush.Style = TBrushStyle.bsSolid;
                tmpbmp.Canvas.Brush.Color = FColorOfBackground;
                tmpbmp.Canvas.FillRect(tmpbmp.Canvas.ClipRect);
            }

            // Processing guards against re-entry: a nested Paint call does only the base paint and
            // the bitmap preparation.
            if (!Processing)
            {
                Processing = true;
                // DrawAll receives the canvas clip rectangle, then MyTmpBitmap is copied onto the
                // canvas. The hot handles are drawn after the copy so it does not cover them.
                DrawAll(Canvas.ClipRect);
                Canvas.CopyRect(Canvas.ClipRect, MyTmpBitmap.Canvas, MyTmpBitmap.Canvas.ClipRect);
                SelectAllWorkingShapes();
                // OnPaint is raised only when bit 16 of the component state is clear.
                if (((int)TComponentHelper.get_ComponentState(this) & 16) == 0 && FOnPaint != null)
                {
                    FOnPaint(this);
                }

                Processing = false;
            }
        }

        /// <summary>
        /// Creates an image shape at LeftTop with the given bitmap, records an undo entry and makes
        /// it the only working shape. Returns the id assigned to it.
        /// </summary>
        public int AddImageShapeByCode(string TheName, TPoint LeftTop, TBitmap ABitmap)
        {
            WorkingShape = new TMyImage(this);
            TMyPoint[] imagePoints = WorkingShape.ThePoints;
            // The point array is resized to four entries, and only the first is set here, from
            // LeftTop.
            Array.Resize(ref imagePoints, 4);
            WorkingShape.ThePoints = imagePoints;
            WorkingShape.ThePoints[0] = CAD.Units.CAD.PtToMyPt(LeftTop);
            ((TMyImage)WorkingShape).SetBitmap(ABitmap);
            WorkingShape.Name = TheName;
            // The id comes from NextShapeId, which AddShape advances. ShapeNo is the current
            // count, which is the slot AddShape appends to.
            WorkingShape.ShapeId = (uint)NextShapeId;
            int result = (int)WorkingShape.ShapeId;
            WorkingShape.ShapeNo = (uint)GetShapesCount();
            if (AddShape(WorkingShape))
            {
                if (FOnShapeAdded != null)
                {
                    // The handler receives WorkingShape by reference and may replace it; the undo
                    // entry and the returned id then use the replacement.
                    FOnShapeAdded(ref WorkingShape, GetShapesCount());
                }

                TMyShape[] shapeArray = { WorkingShape };
                PushtoUndoRedoShapeList(shapeArray, "ACT_ADD");
                RemoveAllWorkingShapes();
                AddWorkingShapes(WorkingShape);
                result = (int)WorkingShape.ShapeId;
                // WorkingShape is cleared once the shape has been handed to the working-shape
                // list.
                WorkingShape = null;
                Invalidate();
            }

            return result;
        }

        /// <summary>
        /// Appends a shape to MyShapes. With more than 280 existing shapes, or with no layers, it
        /// shows a message, asks the application to terminate and returns false; a null shape also
        /// returns false. Otherwise the shape takes the new last slot and the current layer unless
        /// UseOldLayerId is set. NextShapeId advances unless UseOldShapeId is set.
        /// </summary>
        public bool AddShape(TMyShape AShape, [Optional, DefaultParameterValue(false)] bool UseOldLayerId, [Optional, DefaultParameterValue(false)] bool UseOldShapeId)
        {
            if (GetShapesCount() > 280)
            {
                Elrevia.Vcl.Units.Dialogs.ShowMessage("you can not draw more shapes in Trial version! ");
                Elrevia.Vcl.Units.Forms.Application.Terminate();
                return false;
            }

            if (AShape == null)
            {
                return false;
            }

            if (GetLayersCount() == 0)
            {
                Elrevia.Vcl.Units.Dialogs.ShowMessage("Error!There is no Layer!");
                Elrevia.Vcl.Units.Forms.Application.Terminate();
                return false;
            }

            // AddShape sets neither ShapeId nor ShapeNo, so callers assign both beforehand to
            // match NextShapeId and this slot.
            int ShapeCount = GetShapesCount();
            TMyShape[] shapes = MyShapes;
            Array.Resize(ref shapes, ShapeCount + 1);
            MyShapes = shapes;
            if (!UseOldLayerId)
            {
                AShape.LayerID = FCurrentLayerId;
            }

            MyShapes[ShapeCount] = AShape;
            if (!UseOldShapeId)
            {
                NextShapeId++;
            }

            return true;
        }

        /// <summary>
        /// Builds a shape of the given style from ThePoints, records an undo entry and makes it the
        /// only working shape. Returns the new shape's id, or -1 when the point count does not fit
        /// the style, the style is refused, or AddShape refuses the shape.
        /// </summary>
        public int AddShapeByCode(TMyCAD AOwner, TDrawTool ShapeStyle, string TheName,
            TMyPoint[] ThePoints, [Optional, DefaultParameterValue(0.0)] [Extended] double TheAngle,
            [Optional, DefaultParameterValue("")] string OnlyForText)
        {
            // pointCount serves first as a reject flag and later as the result.
            int pointCount = 0;
            int pointsLength = (ThePoints != null) ? ThePoints.Length : 0;
            // Lines and rule lines need exactly 2 points, polylines and polygons at least 2, and
            // rectangles, link lines, ellipses and text exactly 4. Elliptic arcs need 3 and
            // polybeziers 3n+1 (4, 7, 10 and so on). Image and move are always refused, and an
            // unlisted style passes unchecked. A null array counts as 0 points.
            switch (ShapeStyle)
            {
                case TDrawTool.SpLine:
                case TDrawTool.SpRule:
                    if (pointsLength != 2)
                    {
                        pointCount = -1;
                    }

                    break;
                case TDrawTool.SpPolyLine:
                case TDrawTool.SpPolygon:
                    if (pointsLength < 2)
                    {
                        pointCount = -1;
                    }

                    break;
                case TDrawTool.SpRectangle:
                case TDrawTool.SpLineLinkLine:
                case TDrawTool.SpEllipse:
                case TDrawTool.SpText:
                    if (pointsLength != 4)
                    {
                        pointCount = -1;
                    }

                    break;
                case TDrawTool.SpImage:
                case TDrawTool.SpMove:
                    pointCount = -1;
                    break;
                case TDrawTool.SpPolyBezier:
                    if (pointsLength % 3 != 1)
                    {
                        pointCount = -1;
                    }

                    break;
                case TDrawTool.SpElliArc:
                    if (pointsLength != 3)
                    {
                        pointCount = -1;
                    }

                    break;
            }

            if (pointCount == -1)
            {
                return -1;
            }

            // From here pointCount holds the result, which stays -1 unless AddShape succeeds.
            pointCount = -1;
            switch (ShapeStyle)
            {
                case TDrawTool.SpLine:
                    WorkingShape = new TMyLine(AOwner);
                    break;
                case TDrawTool.SpRule:
                    WorkingShape = new TMyRuleLine(AOwner);
                    break;
                case TDrawTool.SpPolyLine:
                    WorkingShape = new TMyPolyLine(AOwner);
                    break;
                case TDrawTool.SpRectangle:
                    WorkingShape = new TMyRectangle(AOwner);
                    break;
                case TDrawTool.SpImage:
                    break;
                case TDrawTool.SpLineLinkLine:
                    WorkingShape = new TMyLineLinkLine(AOwner);
                    break;
                case TDrawTool.SpEllipse:
                    WorkingShape = new TMyEllipse(AOwner);
                    break;
                case TDrawTool.SpText:
                    WorkingShape = new TMyText(AOwner);
                    // Text shapes take their text from OnlyForText.
                    WorkingShape.Info = OnlyForText;
                    break;
                case TDrawTool.SpMove:
                    break;
                case TDrawTool.SpPolygon:
                    WorkingShape = new TMyPolygon(AOwner);
                    break;
                case TDrawTool.SpPolyBezier:
                    WorkingShape = new TMyPolyBezier(AOwner);
                    break;
                case TDrawTool.SpElliArc:
                    WorkingShape = new TMyElliArc(AOwner);
                    break;
            }

            int j = 0;
            int NumbSum = ((ThePoints != null) ? ThePoints.Length : 0) - 1;
            if (NumbSum >= j)
            {
                int i = NumbSum + 1;
                do
                {
                    // Each given point is added in order through AddPoint.
                    WorkingShape.AddPoint(ThePoints[j]);
                    j++;
                }
                while (j != i);
            }

            // Link points start empty on every shape built here.
            WorkingShape.LinkPoints = new TMyPoint[0];
            if (ShapeStyle == TDrawTool.SpPolygon)
            {
                // A polygon is closed by repeating its first point at the end.
                WorkingShape.AddPoint(ThePoints[0]);
            }

            if (ShapeStyle == TDrawTool.SpLineLinkLine)
            {
                // A line-link line gets one link point at its centre in zoomed coordinates,
                // computed after all points have been added.
                WorkingShape.AddLinkPoint(WorkingShape.GetCenterPointInZoom());
            }

            WorkingShape.Name = TheName;
            WorkingShape.ShapeId = (uint)NextShapeId;
            WorkingShape.ShapeNo = (uint)GetShapesCount();
            // The id is read from NextShapeId before AddShape advances it, and ShapeNo is the slot
            // AddShape will fill.
            WorkingShape.SetAngle((float)TheAngle);
            if (AddShape(WorkingShape))
            {
                if (FOnShapeAdded != null)
                {
                    FOnShapeAdded(ref WorkingShape, GetShapesCount());
                }

                TMyShape[] shapeArray = { WorkingShape };
                PushtoUndoRedoShapeList(shapeArray, "ACT_ADD");
                pointCount = (int)WorkingShape.ShapeId;
                // Unlike AddImageShapeByCode, this leaves WorkingShape pointing at the new shape
                // after the call.
                RemoveAllWorkingShapes();
                AddWorkingShapes(WorkingShape);
                Invalidate();
            }

            return pointCount;
        }
    }
}
