/*
 * Handles the editing of selected shapes on the drawing canvas. It removes and highlights working
 * shapes, constrains and snaps mouse points, resizes and rotates shapes together with their
 * children, swaps shape slots, and reads and writes length-prefixed bitmap and string data on
 * streams. Shapes live in MyShapes at the index given by their ShapeNo, and parent, child and link
 * relations store those numbers, so SwapShape must remap every reference when it exchanges two
 * slots. The selection is the WorkingShapes array, and WorkingShape and ChildWorkingShape are
 * single references that are cleared when their shape leaves it. SnapRect builds on SnapXY, and
 * the hover handler keeps the last hovered shape in mAShape so enter and leave events fire only
 * when it changes.
 */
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
            TPoint textSize;
            printer = Elrevia.Vcl.Units.Printers.Printer();
            switch (this.PageHeadAlignment)
            {
                case TAlignment.taLeftJustify:
                    _ = checked((long)Math.Round((uint)this.FPrintABorderToLeft * this.FZoom));
                    break;
                case TAlignment.taRightJustify:
                    {
                        double headRightPageWidth = printer.PageWidth;
                        textSize = global::CAD.Units.CAD.GetTextWidthHeight(printer.Canvas, this.FPageHead, this.FPageHeadFont, 0.0, 1.0);
                        _ = checked((long)Math.Round(headRightPageWidth - textSize.X * this.FZoom - (uint)this.FPrintABorderToRight * this.FZoom));
                    }
                    break;
                case TAlignment.taCenter:
                    {
                        double headCenterPageWidth = printer.PageWidth;
                        TPoint headCenterTextSize = global::CAD.Units.CAD.GetTextWidthHeight(printer.Canvas, this.FPageHead, this.FPageHeadFont, 0.0, 1.0);
                        _ = checked((long)Math.Round((headCenterPageWidth - headCenterTextSize.X * this.FZoom) / 2.0));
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
                        double footRightPageWidth = printer.PageWidth;
                        textSize = global::CAD.Units.CAD.GetTextWidthHeight(printer.Canvas, this.FPageFoot, this.FPageFootFont, 0.0, 1.0);
                        _ = checked((long)Math.Round(footRightPageWidth - textSize.X * this.FZoom - (uint)this.FPrintABorderToRight * this.FZoom));
                    }
                    break;
                case TAlignment.taCenter:
                    {
                        double footCenterPageWidth = printer.PageWidth;
                        TPoint footCenterTextSize = global::CAD.Units.CAD.GetTextWidthHeight(printer.Canvas, this.FPageFoot, this.FPageFootFont, 0.0, 1.0);
                        _ = checked((long)Math.Round((footCenterPageWidth - footCenterTextSize.X * this.FZoom) / 2.0));
                    }
                    break;
            }
            double pageHeight = printer.PageHeight;
            byte footToBottom = this.FPageFootToBottom;
            textSize = global::CAD.Units.CAD.GetTextWidthHeight(printer.Canvas, this.FPageFoot, this.FPageFootFont, 0.0, 1.0);
            _ = checked((long)Math.Round(pageHeight - (footToBottom + textSize.Y) * this.FZoom));
        }

        /// <summary>
        /// Reads one bitmap stored as an 8-byte length followed by that many bytes of bitmap data,
        /// the layout WriteBitmapBuffer writes. ABitmap is set to null first, so a zero length
        /// returns true with a null bitmap. Any exception while reading or loading returns false.
        /// </summary>
        internal bool ReadBitmapBuffer(TStream Fs, ref TBitmap ABitmap)
        {
            bool result;
            long bitmapLength = default(long);
            try
            {
                ABitmap = null;
                // The length prefix is a 64-bit value. A zero or negative length creates no bitmap
                // and consumes nothing beyond these 8 bytes.
                Fs.ReadBuffer(ref bitmapLength, 8);
                if (bitmapLength > 0L)
                {
                    ABitmap = new TBitmap();
                    TMemoryStream bitmapStream = new TMemoryStream();
                    // Copying exactly bitmapLength bytes into a separate memory stream limits
                    // LoadFromStream to this record. Fs is then left just past the bitmap, ready
                    // for whatever follows it.
                    bitmapStream.CopyFrom(Fs, bitmapLength);
                    // CopyFrom leaves the memory stream at its end, so it is rewound before
                    // loading.
                    bitmapStream.Position = 0L;
                    ABitmap.LoadFromStream(bitmapStream);
                    bitmapStream.Free();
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
        /// Empties the selection through RemoveWorkingShape rather than by dropping the array. This
        /// way WorkingShape and ChildWorkingShape are cleared whenever they are among the removed
        /// shapes.
        /// </summary>
        internal void RemoveAllWorkingShapes()
        {
            if (this.GetWorkingShapesCount() > 0)
            {
                do
                {
                    // Always takes index 0, because each removal shifts the remaining entries down
                    // by one.
                    this.RemoveWorkingShape(this.WorkingShapes[0]);
                }
                while (this.GetWorkingShapesCount() != 0);
                this.WorkingShapes = new TMyShape[0];
            }
        }

        /// <summary>
        /// Removes one shape from WorkingShapes and keeps the order of the rest. Nothing happens
        /// unless IsInWorkingShape gives an index in 0..count-1, so a shape that is not selected is
        /// ignored.
        /// </summary>
        internal void RemoveWorkingShape(TMyShape AShape)
        {
            int workingCount = this.GetWorkingShapesCount();
            int workingIndex = this.IsInWorkingShape(AShape);
            if (workingIndex >= 0 & workingIndex < workingCount)
            {
                // The single references are cleared so that neither one still points at a shape
                // that has left the selection.
                if (object.Equals(AShape, this.WorkingShape))
                {
                    this.WorkingShape = null;
                }
                if (object.Equals(AShape, this.ChildWorkingShape))
                {
                    this.ChildWorkingShape = null;
                }
                // A lone entry is replaced by an empty array instead of being shifted.
                if (workingCount == 1)
                {
                    this.WorkingShapes = new TMyShape[0];
                    return;
                }
                // Later entries move left by one, then the array shrinks. Example: with count 4
                // and index 1, entries 2 and 3 move to 1 and 2, and the array is resized to 3.
                int lastShiftIndex = workingCount - 2;
                for (int i = workingIndex; i <= lastShiftIndex; i++)
                {
                    this.WorkingShapes[i] = this.WorkingShapes[i + 1];
                }
                Array.Resize(ref this.WorkingShapes, workingCount - 1);
            }
        }

        /// <summary>
        /// When the lowest bit of Shift is set, this constrains the moving point during a resize. A
        /// rectangle is squared against its opposite corner. A two-point TMyLine or TMyRuleLine is
        /// made horizontal or vertical through its fixed end. aMsOrgPt is not read.
        /// </summary>
        internal void ResizeMakeSquareorHV(TShiftState Shift, TMyShape AShape, TPoint aMsOrgPt, ref TPoint aMsMovPt)
        {
            if (((byte)Shift & 1) != 0)
            {
                if (AShape is TMyRectangle)
                {
                    int hotId = AShape.SelectedHotId;
                    int anchorId;
                    // The anchor is the diagonally opposite corner, since corners pair as 0–2 and
                    // 1–3. Unknown hot ids fall back to corner 0.
                    switch (hotId)
                    {
                        case 0:
                            anchorId = 2;
                            break;
                        case 1:
                            anchorId = 3;
                            break;
                        case 2:
                            anchorId = 0;
                            break;
                        case 3:
                            anchorId = 1;
                            break;
                        default:
                            anchorId = 0;
                            break;
                    }
                    // On the 0–2 diagonal the x and y offsets from the anchor share a sign. On the
                    // 1–3 diagonal they have opposite signs, hence -1.
                    int diagonalSign;
                    if (AShape.SelectedHotId == 0 || AShape.SelectedHotId == 2)
                    {
                        diagonalSign = 1;
                    }
                    else
                    {
                        diagonalSign = -1;
                    }
                    TMyPoint anchorPoint = AShape.GetPointInZoom(anchorId);
                    // The anchor and the mouse point are both rotated by -FAngle about the center,
                    // so squaring happens in the shape's unrotated frame. The rotation by FAngle
                    // before the return maps the point back.
                    anchorPoint = global::CAD.Units.CAD.RotateAPoint(anchorPoint, AShape.GetCenterPointInZoom(), (float)(-(float)AShape.FAngle));
                    aMsMovPt = global::CAD.Units.CAD.MyPtToPt(global::CAD.Units.CAD.RotateAPoint(global::CAD.Units.CAD.PtToMyPt(aMsMovPt), AShape.GetCenterPointInZoom(), (float)(-(float)AShape.FAngle)));
                    double squareDeltaY = (double)aMsMovPt.Y - (double)anchorPoint.Y;
                    double squareDeltaX = (double)aMsMovPt.X - (double)anchorPoint.X;
                    // The smaller delta sets the square's side. Example: anchor (0,0), mouse
                    // (30,10), sign 1: since |10| < |30|, X becomes 10, giving (10,10).
                    if (Math.Abs(squareDeltaY) < Math.Abs(squareDeltaX))
                    {
                        aMsMovPt.X = (int)checked((long)Math.Round((double)anchorPoint.X + (double)diagonalSign * squareDeltaY));
                    }
                    else
                    {
                        aMsMovPt.Y = (int)checked((long)Math.Round((double)anchorPoint.Y + (double)diagonalSign * squareDeltaX));
                    }
                    aMsMovPt = global::CAD.Units.CAD.MyPtToPt(global::CAD.Units.CAD.RotateAPoint(global::CAD.Units.CAD.PtToMyPt(aMsMovPt), AShape.GetCenterPointInZoom(), AShape.FAngle));
                    return;
                }
                if (TMyShape.ClassNameIs(Elrevia.Delphi.TObjectHelper.ClassType(AShape) as TMyShape.ShapeClassRef, "TMyLine") || TMyShape.ClassNameIs(Elrevia.Delphi.TObjectHelper.ClassType(AShape) as TMyShape.ShapeClassRef, "TMyRuleLine"))
                {
                    if (AShape.GetPointsCount() == 2)
                    {
                        // The end opposite the dragged one stays fixed: hot id 1 fixes end 0 and
                        // hot id 0 fixes end 1. Any other id leaves end 0 fixed.
                        int fixedEndId = 0;
                        if (AShape.SelectedHotId == 1)
                        {
                            fixedEndId = 0;
                        }
                        if (AShape.SelectedHotId == 0)
                        {
                            fixedEndId = 1;
                        }
                        TMyPoint fixedEndPoint = AShape.GetPointInZoom(fixedEndId);
                        double lineDeltaX = (double)this.MovePoint.X - fixedEndPoint.X;
                        double lineDeltaY = (double)aMsMovPt.Y - fixedEndPoint.Y;
                        // If the horizontal distance is the smaller one, the line is made vertical
                        // by copying the fixed end's X. Otherwise it is made horizontal by copying
                        // the fixed end's Y.
                        if (Math.Abs(lineDeltaX) < Math.Abs(lineDeltaY))
                        {
                            TMyPoint verticalFixedEnd = AShape.GetPointInZoom(fixedEndId);
                            aMsMovPt.X = (int)checked((long)Math.Round((double)verticalFixedEnd.X));
                        }
                        else
                        {
                            TMyPoint horizontalFixedEnd = AShape.GetPointInZoom(fixedEndId);
                            aMsMovPt.Y = (int)checked((long)Math.Round((double)horizontalFixedEnd.Y));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Applies a rotation by dAngle about ACp to stored shape values, then recurses into each
        /// child by looking up MyShapes at the numbers in ChildShapesNo. A locked shape keeps its
        /// own values, but its children are still visited.
        /// </summary>
        internal void RotateChangeValueforShapes(TMyShape AShape, TMyPoint ACp, double dAngle)
        {
            if (!AShape.Locked)
            {
                AShape.RotateChangeValueByAngle(ACp, dAngle);
            }
            if (AShape.HasChildShapes())
            {
                int lastChildIndex = unchecked(((AShape.ChildShapesNo != null) ? AShape.ChildShapesNo.Length : 0) - 1);
                for (int i = 0; i <= lastChildIndex; i++)
                {
                    this.RotateChangeValueforShapes(this.MyShapes[(int)AShape.ChildShapesNo[i]], ACp, dAngle);
                }
            }
        }

        /// <summary>
        /// Draws the rotation preview for leaf shapes only. A shape with children is not drawn
        /// itself; the call recurses into its children instead. Locked leaves are not drawn.
        /// </summary>
        internal void RotatingforShapes(TCanvas MyCanvas, TMyShape AShape, TMyPoint ACp, double dAngle)
        {
            if (AShape.HasChildShapes())
            {
                int lastChildIndex = unchecked(((AShape.ChildShapesNo != null) ? AShape.ChildShapesNo.Length : 0) - 1);
                for (int i = 0; i <= lastChildIndex; i++)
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
        /// Draws hot handles for the selection. While a child shape is being edited, only
        /// ChildWorkingShape gets handles. Otherwise each non-null working shape that is visible
        /// and on a visible layer gets them.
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
                int lastWorkingIndex = this.GetWorkingShapesCount() - 1;
                for (int i = 0; i <= lastWorkingIndex; i++)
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
        /// Sets up the canvas for a selection frame. The 1-pixel dotted XOR pen means drawing the
        /// same frame twice restores the pixels under it, and the clear brush leaves the inside
        /// unfilled.
        /// </summary>
        internal void SetSelectShapeMode()
        {
            this.Canvas.Pen.Width = 1;
            this.Canvas.Pen.Style = TPenStyle.psDot;
            // Averages the component pen colour with white (16777215) as whole integers. Example:
            // black, 0, gives 8388607.
            this.Canvas.Pen.Color = (TColor)(((int)this.Pen.Color + 16777215) / 2);
            this.Canvas.Pen.Mode = TPenMode.pmXor;
            this.Canvas.Brush.Style = TBrushStyle.bsClear;
        }

        /// <summary>
        /// Reports hover changes. FOnEnterShape fires when AResult is true and AShape differs from
        /// the last hovered shape. FOnLeaveShape fires for the previous shape when it was non-null
        /// and differs, so passing null acts as leaving.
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
            // mAShape is updated only after both tests, so they compare against the previously
            // hovered shape.
            this.mAShape = AShape;
            if (AShape != null && this.ShowHint)
            {
                // The hint is set and shown again only when the caption differs from the current
                // Hint, so moving within one shape does not restart it. Null strings are compared
                // as empty.
                if (string.CompareOrdinal(this.Hint ?? string.Empty, AShape.Caption ?? string.Empty) != 0)
                {
                    TPoint cursorPoint;
                    Elrevia.Vcl.Units.Windows.GetCursorPos(out cursorPoint);
                    this.Hint = AShape.Caption;
                    Elrevia.Vcl.Units.Forms.Application.ActivateHint(cursorPoint);
                }
            }
        }

        /// <summary>
        /// Resizes an unlocked shape for a drag from aMsOrgPt to aMsmovPt. Groups and combines are
        /// scaled as a whole through ScaleShapeRecursive. Other shapes resize themselves, and
        /// TextOutPoint is then moved proportionally so the label keeps its relative place.
        /// </summary>
        internal void SizeChangeValueforShapes(TMyShape AShape, TMyPoint aMsOrgPt, TMyPoint aMsmovPt)
        {
            if (!AShape.Locked)
            {
                if (AShape is TMyGroup || AShape is TMyCombine)
                {
                    int hotId = AShape.SelectedHotId;
                    int anchorId;
                    switch (hotId)
                    {
                        case 0:
                            anchorId = 2;
                            break;
                        case 1:
                            anchorId = 3;
                            break;
                        case 2:
                            anchorId = 0;
                            break;
                        case 3:
                            anchorId = 1;
                            break;
                        default:
                            anchorId = 0;
                            break;
                    }
                    // The anchor corner is read with the angle temporarily negated, and the angle
                    // is then restored.
                    double savedAngle = AShape.Angle;
                    AShape.SetAngle((float)(-savedAngle));
                    TMyPoint fixedCorner = AShape.GetPoint(anchorId);
                    AShape.SetAngle((float)savedAngle);
                    TMyPoint oldCenter = ((TMyRectangle)AShape).GetCenterPoint();
                    double oldWidth = ((TMyRectangle)AShape).GetMyWidth();
                    double oldHeight = ((TMyRectangle)AShape).GetMyHeight();
                    // The drag is applied only to measure the new center and size, then undone by
                    // the reverse drag. ScaleShapeRecursive receives the factors newWidth/oldWidth
                    // and newHeight/oldHeight, e.g. a width going from 100 to 150 gives 1.5.
                    AShape.SizeChangeValue(aMsOrgPt, aMsmovPt);
                    TMyPoint newCenter = ((TMyRectangle)AShape).GetCenterPoint();
                    double newWidth = ((TMyRectangle)AShape).GetMyWidth();
                    double newHeight = ((TMyRectangle)AShape).GetMyHeight();
                    AShape.SizeChangeValue(aMsmovPt, aMsOrgPt);
                    ScaleShapeRecursive(this, AShape, newWidth / oldWidth, newHeight / oldHeight, fixedCorner, oldCenter, newCenter);
                    return;
                }
                else
                {
                    double shapeAngle = AShape.FAngle;
                    // Center, size and bounds are measured with the angle negated, so the before
                    // and after boxes can be compared in the same frame.
                    AShape.SetAngle((float)(-(float)shapeAngle));
                    TMyPoint centerBefore = AShape.GetCenterPoint();
                    double widthBefore = AShape.GetMyWidth();
                    double heightBefore = AShape.GetMyHeight();
                    TMyShape[] shapesBefore = new TMyShape[1];
                    shapesBefore[0] = AShape;
                    TMyRect boundsBefore = this.GetShapesLTRB(shapesBefore);
                    AShape.SetAngle((float)shapeAngle);
                    AShape.SizeChangeValue(aMsOrgPt, aMsmovPt);
                    TMyPoint centerAfter = AShape.GetCenterPoint();
                    AShape.SetAngle((float)(-(float)shapeAngle));
                    TMyShape[] shapesAfter = new TMyShape[1];
                    shapesAfter[0] = AShape;
                    TMyRect boundsAfter = this.GetShapesLTRB(shapesAfter);
                    // For a rotated shape, the after-bounds are shifted by how far the center
                    // moved before the edge comparison below.
                    if ((float)(-(float)shapeAngle) != 0f)
                    {
                        global::CAD.Units.CAD.OffsetMyRect(ref boundsAfter, (float)centerAfter.X - centerBefore.X, (float)centerAfter.Y - centerBefore.Y);
                    }
                    // The text anchor is the edge that stayed put. It starts at top-left; an
                    // unchanged right or bottom edge replaces it, and because those tests run
                    // later, they win when both opposite edges are unchanged.
                    TMyPoint textAnchor = default(TMyPoint);
                    textAnchor.X = boundsBefore.Left;
                    textAnchor.Y = boundsBefore.Top;
                    if (boundsBefore.Left == boundsAfter.Left)
                    {
                        textAnchor.X = boundsBefore.Left;
                    }
                    if (boundsBefore.Top == boundsAfter.Top)
                    {
                        textAnchor.Y = boundsBefore.Top;
                    }
                    if (boundsBefore.Right == boundsAfter.Right)
                    {
                        textAnchor.X = boundsBefore.Right;
                    }
                    if (boundsBefore.Bottom == boundsAfter.Bottom)
                    {
                        textAnchor.Y = boundsBefore.Bottom;
                    }
                    AShape.SetAngle((float)shapeAngle);
                    double widthAfter = AShape.GetMyWidth();
                    double heightAfter = AShape.GetMyHeight();
                    // The label point is turned into the unrotated frame about the old center,
                    // scaled from the anchor, then rotated back. Example: anchor X 0, text X 40,
                    // width 100 to 150 gives X 60. An axis whose old size is zero is not scaled.
                    TMyPoint textPoint = global::CAD.Units.CAD.RotateAPoint(AShape.TextOutPoint, centerBefore, (float)(-(float)shapeAngle));
                    if (widthBefore != 0.0)
                    {
                        textPoint.X = (float)(textAnchor.X + (textPoint.X - textAnchor.X) * widthAfter / widthBefore);
                    }
                    if (heightBefore != 0.0)
                    {
                        textPoint.Y = (float)(textAnchor.Y + (textPoint.Y - textAnchor.Y) * heightAfter / heightBefore);
                    }
                    textPoint = global::CAD.Units.CAD.RotateAPoint(textPoint, centerBefore, (float)shapeAngle);
                    AShape.TextOutPoint = textPoint;
                }
            }
        }

        /// <summary>
        /// Snaps a dragged rectangle by its corners. Each of the four corners goes through SnapXY,
        /// and (x, y) is then moved by the smallest non-zero correction found for each axis, so X
        /// and Y may follow different corners.
        /// </summary>
        internal void SnapRect(TRect ARect, ref int x, ref int y)
        {
            TDxDy[] cornerMoves = new TDxDy[4];
            int cornerIndex = 0;
            do
            {
                cornerMoves[cornerIndex].Dx = 0;
                cornerMoves[cornerIndex].Dy = 0;
                cornerIndex++;
            }
            while (cornerIndex != 4);
            TRect originalRect = ARect;
            TRect snappedRect = ARect;
            if (this.SnapXY(ref snappedRect.Left, ref snappedRect.Top))
            {
                // Each entry is original minus snapped, so subtracting it from x or y moves the
                // point the same way the corner moved.
                cornerMoves[0].Dx = originalRect.Left - snappedRect.Left;
                cornerMoves[0].Dy = originalRect.Top - snappedRect.Top;
            }
            snappedRect = ARect;
            if (this.SnapXY(ref snappedRect.Left, ref snappedRect.Bottom))
            {
                cornerMoves[1].Dx = originalRect.Left - snappedRect.Left;
                cornerMoves[1].Dy = originalRect.Bottom - snappedRect.Bottom;
            }
            snappedRect = ARect;
            if (this.SnapXY(ref snappedRect.Right, ref snappedRect.Top))
            {
                cornerMoves[2].Dx = originalRect.Right - snappedRect.Right;
                cornerMoves[2].Dy = originalRect.Top - snappedRect.Top;
            }
            snappedRect = ARect;
            if (this.SnapXY(ref snappedRect.Right, ref snappedRect.Bottom))
            {
                cornerMoves[3].Dx = originalRect.Right - snappedRect.Right;
                cornerMoves[3].Dy = originalRect.Bottom - snappedRect.Bottom;
            }
            // 10000 marks that no correction has been found yet. Example: Dx values 3 and -2 leave
            // moveX at -2, so x grows by 2.
            int moveX = 10000;
            int moveY = 10000;
            cornerIndex = 0;
            do
            {
                if (cornerMoves[cornerIndex].Dx != 0 && Math.Abs(cornerMoves[cornerIndex].Dx) < Math.Abs(moveX))
                {
                    moveX = cornerMoves[cornerIndex].Dx;
                }
                if (cornerMoves[cornerIndex].Dy != 0 && Math.Abs(cornerMoves[cornerIndex].Dy) < Math.Abs(moveY))
                {
                    moveY = cornerMoves[cornerIndex].Dy;
                }
                cornerIndex++;
            }
            while (cornerIndex != 4);
            if (moveX != 10000)
            {
                x -= moveX;
            }
            if (moveY != 10000)
            {
                y -= moveY;
            }
        }

        /// <summary>
        /// Snaps x and y in place and returns whether any snap occurred. The grid is tried first
        /// when FSnap is set. Shape edges are tried only if the grid changed nothing and FSnapShape
        /// is set, using top-level shapes other than WorkingShape.
        /// </summary>
        internal bool SnapXY(ref int x, ref int y)
        {
            TGridObject grid = this.FGridOperation;
            TDxDy[] edgeOffsets = new TDxDy[2];
            bool result = false;
            if (this.FSnap)
            {
                // The remainder is taken against the nearest grid line, not the lower one. With
                // GridWidth 10 and FSnapPixels 3, x=21 gives 21-20=1 < 3, so x becomes 20. x=28
                // gives |28-30|=2 < 3, so it rounds to 30.
                if (Math.Abs(x - checked((long)Math.Round((double)x / (double)(uint)grid.GridWidth)) * (long)(uint)grid.GridWidth) < (long)this.FSnapPixels)
                {
                    // Convert.ToInt32 rounds to the nearest grid line with ties to even, matching
                    // the Math.Round used in the test.
                    x = Convert.ToInt32(Convert.ToInt32((double)x / (double)(uint)grid.GridWidth) * grid.GridWidth);
                    result = true;
                }
                else
                {
                    if (x - checked((long)Math.Round((double)x / (double)(uint)grid.GridWidth)) * (long)(uint)grid.GridWidth > grid.GridWidth - this.FSnapPixels)
                    {
                        x = Convert.ToInt32(Convert.ToInt32((double)x / (double)(uint)grid.GridWidth + 1.0) * grid.GridWidth);
                        result = true;
                    }
                }
                // Y is handled separately from X, so one axis can snap while the other does not;
                // either one sets result.
                if (Math.Abs(y - checked((long)Math.Round((double)y / (double)(uint)grid.GridHeight)) * (long)(uint)grid.GridHeight) < (long)this.FSnapPixels)
                {
                    y = Convert.ToInt32(Convert.ToInt32((double)y / (double)(uint)grid.GridHeight) * grid.GridHeight);
                    result = true;
                }
                else
                {
                    if (y - checked((long)Math.Round((double)y / (double)(uint)grid.GridHeight)) * (long)(uint)grid.GridHeight > grid.GridHeight - this.FSnapPixels)
                    {
                        y = (int)checked((long)Math.Round((double)((Convert.ToInt32((double)y / (double)(uint)grid.GridHeight) + 1) * grid.GridHeight)));
                        result = true;
                    }
                }
            }
            if (!result && this.FSnapShape)
            {
                result = false;
                bool xEdgeFound = false;
                bool yEdgeFound = false;
                int resetSlot = 0;
                do
                {
                    edgeOffsets[resetSlot].Dx = 0;
                    edgeOffsets[resetSlot].Dy = 0;
                    resetSlot++;
                }
                while (resetSlot != 2);
                int lastShapeIndex = this.GetShapesCount() - 1;
                for (int shapeIndex = 0; shapeIndex <= lastShapeIndex; shapeIndex++)
                {
                    // Shapes with a parent are skipped, so only outer shapes attract the point,
                    // and the shape being worked on never attracts it.
                    if (!this.MyShapes[shapeIndex].HasParentShape() && !object.Equals(this.MyShapes[shapeIndex], this.WorkingShape))
                    {
                        TMyShape[] singleShape = new TMyShape[1];
                        singleShape[0] = this.MyShapes[shapeIndex];
                        TMyRect shapeBounds = this.GetShapesLTRBinZoom(singleShape);
                        // x must lie strictly within FSnapPixels of the left edge, and y between
                        // 0.8×Top and 1.2×Bottom of the zoomed bounds. Example: Top 100, Bottom
                        // 200 accepts y in (80, 240).
                        if (x > (double)shapeBounds.Left - (double)this.FSnapPixels && x < (double)shapeBounds.Left + (double)this.FSnapPixels && y > (double)shapeBounds.Top * 0.8 && y < (double)shapeBounds.Bottom * 1.2)
                        {
                            xEdgeFound = true;
                            // Each slot holds the signed distance to that edge. A later matching
                            // shape overwrites the slot, so the last shape to match in a slot
                            // decides it.
                            edgeOffsets[0].Dx = (int)checked((long)Math.Round((double)x - (double)shapeBounds.Left));
                        }
                        if (x > (double)shapeBounds.Right - (double)this.FSnapPixels && x < (double)shapeBounds.Right + (double)this.FSnapPixels && y > (double)shapeBounds.Top * 0.8 && y < (double)shapeBounds.Bottom * 1.2)
                        {
                            xEdgeFound = true;
                            edgeOffsets[1].Dx = (int)checked((long)Math.Round((double)x - (double)shapeBounds.Right));
                        }
                        if (y > (double)shapeBounds.Top - (double)this.FSnapPixels && y < (double)shapeBounds.Top + (double)this.FSnapPixels && x > (double)shapeBounds.Left * 0.8 && x < (double)shapeBounds.Right * 1.2)
                        {
                            yEdgeFound = true;
                            edgeOffsets[0].Dy = (int)checked((long)Math.Round((double)y - (double)shapeBounds.Top));
                        }
                        if (y > (double)shapeBounds.Bottom - (double)this.FSnapPixels && y < (double)shapeBounds.Bottom + (double)this.FSnapPixels && x > (double)shapeBounds.Left * 0.8 && x < (double)shapeBounds.Right * 1.2)
                        {
                            yEdgeFound = true;
                            edgeOffsets[1].Dy = (int)checked((long)Math.Round((double)y - (double)shapeBounds.Bottom));
                        }
                    }
                }
                // The non-zero offset with the smallest absolute value is subtracted per axis. An
                // offset of zero moves nothing, but a found edge still makes the result true.
                int offsetX = 10000;
                int offsetY = 10000;
                if (xEdgeFound)
                {
                    int xSlot = 0;
                    do
                    {
                        if (edgeOffsets[xSlot].Dx != 0 && Math.Abs(edgeOffsets[xSlot].Dx) < Math.Abs(offsetX))
                        {
                            offsetX = edgeOffsets[xSlot].Dx;
                        }
                        xSlot++;
                    }
                    while (xSlot != 2);
                }
                if (yEdgeFound)
                {
                    int ySlot = 0;
                    do
                    {
                        if (edgeOffsets[ySlot].Dy != 0 && Math.Abs(edgeOffsets[ySlot].Dy) < Math.Abs(offsetY))
                        {
                            offsetY = edgeOffsets[ySlot].Dy;
                        }
                        ySlot++;
                    }
                    while (ySlot != 2);
                }
                if (offsetX != 10000)
                {
                    x -= offsetX;
                }
                if (offsetY != 10000)
                {
                    y -= offsetY;
                }
                if (xEdgeFound || yEdgeFound)
                {
                    result = true;
                }
            }
            return result;
        }

        /// <summary>
        /// Exchanges the MyShapes slots of two different shapes and rewrites every stored shape
        /// number so relations still reach the same objects. Link line ends, ParentShapeNo,
        /// LinkShapesNo and ChildShapesNo are covered. Each value is tested against the source
        /// number first and the destination only in the else branch, so it is swapped once and not
        /// flipped back.
        /// </summary>
        internal void SwapShape(TMyShape SrcShape, TMyShape DestShape)
        {
            if (!object.Equals(SrcShape, DestShape))
            {
                uint srcShapeNo = SrcShape.ShapeNo;
                uint destShapeNo = DestShape.ShapeNo;
                int lastShapeIndex = checked(this.GetShapesCount() - 1);
                for (int i = 0; i <= lastShapeIndex; i++)
                {
                    TMyShape shape = this.MyShapes[i];
                    if (shape is TMyLinkLine)
                    {
                        TMyLinkLine linkLine = (TMyLinkLine)shape;
                        if ((long)linkLine.StartSpNo == (long)((ulong)srcShapeNo))
                        {
                            linkLine.StartSpNo = unchecked((int)destShapeNo);
                        }
                        else
                        {
                            if ((long)linkLine.StartSpNo == (long)((ulong)destShapeNo))
                            {
                                linkLine.StartSpNo = unchecked((int)srcShapeNo);
                            }
                        }
                        if ((long)((TMyLinkLine)shape).EndSpNo == (long)((ulong)srcShapeNo))
                        {
                            ((TMyLinkLine)shape).EndSpNo = unchecked((int)destShapeNo);
                        }
                        else
                        {
                            if ((long)((TMyLinkLine)shape).EndSpNo == (long)((ulong)destShapeNo))
                            {
                                ((TMyLinkLine)shape).EndSpNo = unchecked((int)srcShapeNo);
                            }
                        }
                    }
                    if ((long)shape.ParentShapeNo == (long)((ulong)srcShapeNo))
                    {
                        shape.ParentShapeNo = unchecked((int)destShapeNo);
                    }
                    else
                    {
                        if ((long)shape.ParentShapeNo == (long)((ulong)destShapeNo))
                        {
                            shape.ParentShapeNo = unchecked((int)srcShapeNo);
                        }
                    }
                    int lastLinkIndex = unchecked(((shape.LinkShapesNo != null) ? shape.LinkShapesNo.Length : 0) - 1);
                    int j;
                    for (j = 0; j <= lastLinkIndex; j++)
                    {
                        if (shape.LinkShapesNo[j] == srcShapeNo)
                        {
                            shape.LinkShapesNo[j] = destShapeNo;
                        }
                        else
                        {
                            if (shape.LinkShapesNo[j] == destShapeNo)
                            {
                                shape.LinkShapesNo[j] = srcShapeNo;
                            }
                        }
                    }
                    int lastChildIndex = unchecked(((shape.ChildShapesNo != null) ? shape.ChildShapesNo.Length : 0) - 1);
                    for (j = 0; j <= lastChildIndex; j++)
                    {
                        if (shape.ChildShapesNo[j] == srcShapeNo)
                        {
                            shape.ChildShapesNo[j] = destShapeNo;
                        }
                        else
                        {
                            if (shape.ChildShapesNo[j] == destShapeNo)
                            {
                                shape.ChildShapesNo[j] = srcShapeNo;
                            }
                        }
                    }
                }
                // The slots are exchanged only after all references are remapped, and each moved
                // shape's ShapeNo is set to its new index, so ShapeNo keeps matching the position
                // in MyShapes.
                this.MyShapes[(int)destShapeNo] = SrcShape;
                this.MyShapes[(int)destShapeNo].ShapeNo = destShapeNo;
                this.MyShapes[(int)srcShapeNo] = DestShape;
                this.MyShapes[(int)srcShapeNo].ShapeNo = srcShapeNo;
            }
        }

        /// <summary>
        /// Does nothing when no value label is attached.
        /// </summary>
        internal void UpdateLabelValue(string astring)
        {
            if (this.FLabelValue != null)
            {
                this.FLabelValue.Caption = astring;
            }
        }

        /// <summary>
        /// Shows the point as "(x,y)" after GetPointByMode maps it, e.g. a mapped point (12,34)
        /// shows "(12,34)". Does nothing without a label.
        /// </summary>
        internal void UpdateLabelXY(int X, int Y)
        {
            if (this.FLabelXY != null)
            {
                TPoint rawPoint = Elrevia.Vcl.Units.Types.Point(X, Y);
                TPoint shownPoint = this.GetPointByMode(rawPoint);
                this.FLabelXY.Caption = string.Concat(new string[]
                {
                    "(",
                    Elrevia.Vcl.Units.SysUtils.IntToStr(shownPoint.X),
                    ",",
                    Elrevia.Vcl.Units.SysUtils.IntToStr(shownPoint.Y),
                    ")"
                });
            }
        }

        /// <summary>
        /// Writes an 8-byte length and then the bitmap bytes. A null bitmap, or one that saves
        /// nothing, writes only a zero length, which ReadBitmapBuffer reads back as a null bitmap.
        /// Any exception returns false.
        /// </summary>
        internal bool WriteBitmapBuffer(TStream Fs, TBitmap ABitmap)
        {
            bool result;
            try
            {
                TMemoryStream bitmapStream = new TMemoryStream();
                bitmapStream.Size = 0L;
                if (ABitmap != null)
                {
                    ABitmap.SaveToStream(bitmapStream);
                }
                // The position is reset so the size check and the copy below start from the
                // beginning of the saved data.
                bitmapStream.Position = 0L;
                if (bitmapStream.Size > 0L)
                {
                    long bitmapLength = bitmapStream.Size;
                    Fs.WriteBuffer(bitmapLength, 8);
                    bitmapStream.Position = 0L;
                    Fs.CopyFrom(bitmapStream, bitmapStream.Size);
                }
                else
                {
                    long zeroLength = 0L;
                    Fs.WriteBuffer(zeroLength, 8);
                }
                bitmapStream.Free();
                result = true;
            }
            catch (Exception)
            {
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Writes one byte for each of the first CharCount characters. CharCount larger than the
        /// string raises an exception and returns false. Zero or a negative count writes nothing
        /// and returns true.
        /// </summary>
        internal bool WriteStrBuffer(TStream Fs, string AStr, int CharCount)
        {
            bool result;
            try
            {
                int charsToWrite = CharCount;
                // i runs from 1 to CharCount, so AStr[i - 1] covers indices 0 to CharCount - 1.
                for (int i = 1; i <= (int)charsToWrite; i++)
                {
                    char currentChar = AStr[i - 1];
                    Fs.WriteBuffer(currentChar, 1);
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
