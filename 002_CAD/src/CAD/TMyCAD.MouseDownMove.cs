/*
 * Mouse handling for a CAD drawing control: MouseDown starts an operation chosen by FActionTool,
 * and MouseMove gives live feedback for that operation. For drawing, each press adds a point to
 * WorkingShape. For selecting, the press hit-tests the selected shapes' hot points, text points
 * and bodies, then every shape, and switches FActionTool to resizing, rotating, text-point
 * dragging or dragging. MouseDown must run first, because it sets the fields that MouseMove reads
 * while bMouseDown is true: msOrgPt, msMovPt, bMouseDown, WorkingShape and WorkingShapes. Each
 * preview in MouseMove is drawn twice, once at the stored msMovPt and once at the new point, so
 * every such pair must stay together and in this order.
 */
namespace CAD
{
    using Elrevia.Delphi;
    using Elrevia.Vcl;
    using Elrevia.Vcl.Units;
    using System;
    using CAD.Units;

    public partial class TMyCAD : TGraphicControl
    {
        /// <summary>
        /// Acts only on the left button and only when the tool is not dtClose; every other press
        /// reaches just the base handler. Each handled press resets the origin and moving points to
        /// the press position, marks the button as down and clears ChildWorkingShape before the
        /// tool-specific branch runs.
        /// </summary>
        public override void MouseDown(TMouseButton Button, Elrevia.Vcl.TShiftState Shift, int X, int Y)
        {
            base.MouseDown(Button, Shift, X, Y);
            if (FActionTool != TActionTools.dtClose && Button == TMouseButton.mbLeft)
            {
                msOrgPt = Elrevia.Vcl.Units.Types.Point(X, Y);
                msMovPt = msOrgPt;
                bMouseDown = true;
                ChildWorkingShape = null;
                switch (this.FActionTool)
                {
                    case TActionTools.dtDrawing:
                        {
                            // Drawing first drops the current selection. LastAction records
                            // whether to go back to selecting or keep drawing, depending on
                            // FReturnToSelecting.
                            Units.CAD.SetDragResizeRotateShapeMode(Canvas);
                            RemoveAllWorkingShapes();
                            if (FReturnToSelecting)
                                LastAction = TActionTools.dtSelecting;
                            else
                                LastAction = TActionTools.dtDrawing;
                            // Both points are replaced with the snapped position, so the shape's
                            // new point and the preview start from snapped coordinates rather than
                            // the raw press.
                            this.SnapXY(ref X, ref Y);
                            msMovPt = Elrevia.Vcl.Units.Types.Point(X, Y);
                            msOrgPt = msMovPt;
                            {
                                // The first click creates the shape from FShapeTool. Its ShapeNo
                                // is the current shape count, one past the last index: with 5
                                // shapes it gets 5. A link line also passes its llStart end and
                                // start point to GetMainShape.
                                if (WorkingShape == null)
                                {
                                    WorkingShape = CreateShapeBySpTool(FShapeTool, null);
                                    WorkingShape.ShapeNo = (uint)GetShapesCount();
                                    if (WorkingShape is TMyLinkLine)
                                    {
                                        var WS = (TMyLinkLine)WorkingShape;
                                        TMyPoint StartPt = Units.CAD.PtToMyPt(msMovPt);
                                        GetMainShape(ref WS, TLinkLineEndPoint.llStart, ref StartPt);
                                    }
                                }
                                // Shift constraints (square or horizontal/vertical) are measured
                                // from the last point for polylines and from the first point for
                                // other shapes. They may move msMovPt before the point is added,
                                // and they are skipped while the shape has no points.
                                if (WorkingShape is TMyPolyLine)
                                {
                                    if (WorkingShape.GetPointsCount() > 0)
                                        DrawMakeSquareorHV(Shift, WorkingShape, Units.CAD.MyPtToPt(WorkingShape.GetPointInZoom(WorkingShape.GetPointsCount() - 1)), ref msMovPt);
                                }
                                else if (WorkingShape.GetPointsCount() > 0)
                                    DrawMakeSquareorHV(Shift, WorkingShape, Units.CAD.MyPtToPt(WorkingShape.GetPointInZoom(0)), ref msMovPt);

                                // After the point is stored, msMovPt goes back to the snapped
                                // cursor, and msOrgPt becomes the point actually stored (read in
                                // zoom and converted to screen). The next MouseMove preview
                                // therefore starts from the real last vertex.
                                WorkingShape.AddPointByMouse(msMovPt);
                                msMovPt = Elrevia.Vcl.Units.Types.Point(X, Y);
                                msOrgPt = Units.CAD.MyPtToPt(WorkingShape.GetPointInZoom(WorkingShape.GetPointsCount() - 1));
                                // Only polylines draw their first preview segment at once; other
                                // shapes first appear on the next mouse move.
                                if (WorkingShape is TMyPolyLine)
                                {
                                    WorkingShape.Drawing(Canvas, msOrgPt, msMovPt);
                                }
                            }
                            break;
                        }
                    // Selecting and rotate-selecting share this hit-test; LastAction remembers
                    // which of the two was active.
                    case TActionTools.dtSelecting:
                    case TActionTools.dtRotateSelecting:
                        {
                            this.SetSelectShapeMode();
                            LastAction = this.FActionTool;
                            // First pass over the selected shapes. ChildWorkingShape ends up as
                            // the last hit child of the last selected shape, because the inner
                            // loop does not stop at the first hit. WorkingShape keeps the shape
                            // being tested, and resizing and rotating in MouseMove later act on
                            // it.
                            for (int a = 0, stop = this.GetWorkingShapesCount() - 1; a <= stop; a++)
                            {
                                WorkingShape = WorkingShapes[a];
                                for (int b = 0, stop2 = (WorkingShape.ChildShapesNo != null ? WorkingShape.ChildShapesNo.Length : 0) - 1; b <= stop2; b++)
                                {
                                    if (MyShapes[(int)WorkingShape.ChildShapesNo[b]].IsClickedMe(Canvas, msOrgPt))
                                        ChildWorkingShape = MyShapes[(int)WorkingShape.ChildShapesNo[b]];
                                }
                                // A hot point takes priority. Except for link lines, the origin
                                // jumps to that hot point so resizing measures from it. The tool
                                // changes only when resizing or rotating is enabled, but the
                                // method returns either way.
                                if (WorkingShape.InWhichHot(msOrgPt) >= 0)
                                {
                                    if (!(WorkingShape is TMyLinkLine))
                                        msOrgPt = Units.CAD.MyPtToPt(WorkingShape.GetPointInZoom(WorkingShape.SelectedHotId));
                                    if (FActionTool == TActionTools.dtSelecting && FResizeEnable)
                                        FActionTool = TActionTools.dtResizing;
                                    else if (FActionTool == TActionTools.dtRotateSelecting && FRotateEnable)
                                        FActionTool = TActionTools.dtRotating;
                                    return;
                                }
                                else if (!string.IsNullOrEmpty(WorkingShape.Info) && WorkingShape.InTextPointHot(msOrgPt))
                                {
                                    msOrgPt = Units.CAD.MyPtToPt(WorkingShape.TextOutPoint);
                                    if (FActionTool == TActionTools.dtSelecting)
                                        FActionTool = TActionTools.dtDraggingTextoutPoint;
                                    return;
                                }
                            }
                            // Second pass tests the bodies of selected shapes. Shift-clicking a
                            // selected shape removes it from the selection.
                            for (int a = 0, stop = GetWorkingShapesCount() - 1; a <= stop; a++)
                            {
                                if (IsClickedMeforShape(Canvas, WorkingShapes[a], msOrgPt))
                                {
                                    if ((Shift & TShiftState.ssShift) != 0)
                                    {
                                        RemoveWorkingShape(WorkingShapes[a]);
                                        return;
                                    }
                                    else
                                    {
                                        // Looks for another shape that is also under the cursor
                                        // and that passes IsInRegion against the selected shape's
                                        // bounding box, rounded to whole pixels. The first such
                                        // shape by index wins.
                                        var oshape = (TMyShape)null;
                                        var Shps = new TMyShape[] { WorkingShapes[a] };
                                        TMyRect ltrb = GetShapesLTRB(Shps);
                                        TPoint WSLT = Elrevia.Vcl.Units.Types.Point((int)Math.Round((double)ltrb.Left), (int)Math.Round((double)ltrb.Top));
                                        TPoint WSRB = Elrevia.Vcl.Units.Types.Point((int)Math.Round((double)ltrb.Right), (int)Math.Round((double)ltrb.Bottom));
                                        for (int b = 0, stop5 = GetShapesCount() - 1; b <= stop5; b++)
                                        {
                                            if (!object.Equals(MyShapes[b], WorkingShapes[a])
                                                && IsClickedMeforShape(Canvas, MyShapes[b], msOrgPt)
                                                && IsInRegion(WSLT, WSRB, MyShapes[b]))
                                            {
                                                oshape = MyShapes[b];
                                                break;
                                            }
                                        }
                                        // When such a shape is found, the selection moves to it.
                                        // FOnShapeSelected gets (previous, new) and FOnClick
                                        // follows. The tool stays as it is, so no drag begins.
                                        if (oshape != null)
                                        {
                                            TMyShape wshape = WorkingShapes[a];
                                            this.RemoveAllWorkingShapes();
                                            AddWorkingShapes(oshape);
                                            if (FOnShapeSelected != null)
                                                FOnShapeSelected(wshape, oshape);
                                            if (oshape.FOnClick != null)
                                                oshape.FOnClick(this);
                                            return;
                                        }
                                        else
                                        {
                                            // Otherwise the press starts a drag of the whole
                                            // selection; FOnShapeSelected receives the same shape
                                            // as both old and new.
                                            FActionTool = TActionTools.dtDragging;
                                            if (FOnShapeSelected != null)
                                                FOnShapeSelected(WorkingShapes[a], WorkingShapes[a]);
                                            if (WorkingShapes[a].FOnClick != null)
                                                WorkingShapes[a].FOnClick(this);
                                            return;
                                        }
                                    }
                                }
                            }

                            // Nothing selected was hit, so every shape under the cursor that is
                            // not already selected is collected. The scan runs from the highest
                            // index down, so higher-indexed shapes come first. The array grows by
                            // one slot per hit.
                            TMyShape[] ShapesArr = new TMyShape[0];

                            for (int a = GetShapesCount() - 1; a >= 0; a--)
                            {
                                // With FOperateAllLayer, a shape on any visible layer counts;
                                // otherwise it must be on CurrentLayerId, and that layer must be
                                // visible.
                                if (FOperateAllLayer)
                                {
                                    if (IsInWorkingShape(MyShapes[a]) == -1 && IsClickedMeforShape(Canvas, MyShapes[a], msOrgPt)
                                        && MyLayers[MyShapes[a].LayerID].Visible)
                                    {
                                        Array.Resize(ref ShapesArr, ShapesArr.Length + 1);
                                        ShapesArr[ShapesArr.Length - 1] = MyShapes[a];
                                    }
                                }
                                else if (MyShapes[a].LayerID == CurrentLayerId
                                    && MyLayers[CurrentLayerId].Visible
                                    && IsInWorkingShape(MyShapes[a]) == -1
                                    && IsClickedMeforShape(Canvas, MyShapes[a], msOrgPt))
                                {
                                    Array.Resize(ref ShapesArr, ShapesArr.Length + 1);
                                    ShapesArr[ShapesArr.Length - 1] = MyShapes[a];
                                }
                            }

                            // Two passes: TMyLineLinkLine shapes without a parent are chosen
                            // before any other parentless shape. Shapes that have a parent are
                            // never picked here.
                            for (int a = 0, stop = ShapesArr.Length - 1; a <= stop; a++)
                            {
                                if (ShapesArr[a] is TMyLineLinkLine && !ShapesArr[a].HasParentShape())
                                {
                                    WorkingShape = ShapesArr[a];
                                    ShapesArr = new TMyShape[0];
                                    // Shift adds the hit shape to the selection without events and
                                    // without changing the tool.
                                    if ((Shift & TShiftState.ssShift) != 0)
                                    {
                                        this.AddWorkingShapes(WorkingShape);
                                        return;
                                    }
                                    // With an empty selection FOnShapeSelected gets null as the
                                    // previous shape. Otherwise the first previously selected
                                    // shape is reported as previous and the selection is replaced.
                                    if (this.GetWorkingShapesCount() == 0)
                                    {
                                        this.AddWorkingShapes(WorkingShape);
                                        if (FOnShapeSelected != null)
                                            FOnShapeSelected(null, WorkingShape);
                                        if (WorkingShape.FOnClick != null)
                                            WorkingShape.FOnClick(this);
                                    }
                                    else
                                    {
                                        TMyShape wshape = WorkingShapes[0];
                                        RemoveAllWorkingShapes();
                                        AddWorkingShapes(WorkingShape);
                                        if (FOnShapeSelected != null)
                                            FOnShapeSelected(wshape, WorkingShape);
                                        if (WorkingShape.FOnClick != null)
                                            WorkingShape.FOnClick(this);
                                    }
                                    // The new selection then follows the mouse, because MouseMove
                                    // handles dtDragging.
                                    FActionTool = TActionTools.dtDragging;
                                    return;
                                }
                            }
                            // Same handling as the link-line pass, for the remaining parentless
                            // shapes.
                            for (int a = 0, stop5 = ShapesArr.Length - 1; a <= stop5; a++)
                            {
                                if (!(ShapesArr[a] is TMyLineLinkLine) && !ShapesArr[a].HasParentShape())
                                {
                                    WorkingShape = ShapesArr[a];
                                    ShapesArr = new TMyShape[0];
                                    if ((Shift & TShiftState.ssShift) != 0)
                                    {
                                        this.AddWorkingShapes(WorkingShape);
                                        return;
                                    }
                                    if (this.GetWorkingShapesCount() == 0)
                                    {
                                        this.AddWorkingShapes(WorkingShape);
                                        if (FOnShapeSelected != null)
                                            FOnShapeSelected(null, WorkingShape);
                                        if (WorkingShape.FOnClick != null)
                                            WorkingShape.FOnClick(this);
                                    }
                                    else
                                    {
                                        TMyShape wshape = WorkingShapes[0];
                                        RemoveAllWorkingShapes();
                                        AddWorkingShapes(WorkingShape);
                                        if (FOnShapeSelected != null)
                                            FOnShapeSelected(wshape, WorkingShape);
                                        if (WorkingShape.FOnClick != null)
                                            WorkingShape.FOnClick(this);
                                    }
                                    FActionTool = TActionTools.dtDragging;
                                    return;
                                }
                            }

                            // An empty-space press clears the selection and leaves the tool in its
                            // selecting mode. With bMouseDown set, MouseMove then draws the
                            // rubber-band rectangle.
                            ShapesArr = new TMyShape[0];
                            RemoveAllWorkingShapes();
                            break;
                        }
                }
            }
        }

        /// <summary>
        /// The first switch runs on every move, button held or not: drawing previews, cursor shape
        /// and hover hints. The second switch runs only while the button is held and drives
        /// selection rectangles, resizing, dragging, text-point moves and rotation.
        /// </summary>
        public override void MouseMove(TShiftState Shift, int X, int Y)
        {
            base.MouseMove(Shift, X, Y);
            if (FActionTool != TActionTools.dtClose)
            {
                switch (this.FActionTool)
                {
                    // Runs whether or not the button is held, so the preview segment follows the
                    // cursor between clicks.
                    case TActionTools.dtDrawing:
                        {
                            Units.CAD.SetDragResizeRotateShapeMode(Canvas);
                            // Link lines skip grid snapping. They look up the shape and hot link
                            // point under the cursor and store them as the line's end, so the end
                            // can attach to a shape.
                            if (ShapeTool == TDrawTool.dtLinkLine)
                            {
                                InWhichShapeWhichHotLinkId(ref LastHotShapeNo, ref LastHotLinkID,
                                    Units.CAD.MyPoint((float)X, (float)Y));
                                if (WorkingShape != null)
                                {
                                    ((TMyLinkLine)(object)WorkingShape).EndSpNo = LastHotShapeNo;
                                    ((TMyLinkLine)(object)WorkingShape).EndSpPtId = LastHotLinkID;
                                }
                            }
                            else
                                SnapXY(ref X, ref Y);
                            // The preview is drawn at the old point, msMovPt is moved and
                            // constrained for Shift, and it is drawn again. The label then shows
                            // the length between origin and cursor.
                            if (WorkingShape != null)
                            {
                                WorkingShape.Drawing(Canvas, msOrgPt, msMovPt);
                                msMovPt = Types.Point(X, Y);
                                DrawMakeSquareorHV(Shift, WorkingShape, msOrgPt, ref msMovPt);
                                WorkingShape.Drawing(Canvas, msOrgPt, msMovPt);
                                UpdateLabelValue(WorkingShape.GetLengthByUnit(msOrgPt, msMovPt));
                            }
                            break;
                        }
                    case TActionTools.dtSelecting:
                    case TActionTools.dtRotateSelecting:
                        {
                            // Takes the cursor from the first selected shape that reports
                            // something other than crCross. If every shape reports crCross, the
                            // last one's cursor stays; with nothing selected the cursor is left
                            // unchanged.
                            for (int a = 0, stop = GetWorkingShapesCount() - 1; a <= stop; a++)
                            {
                                Cursor = WorkingShapes[a].GetMouseCursor(X, Y);
                                if (Cursor != TCursor.crCross)
                                    break;
                            }

                            // Hover hints appear only while the button is up. The shape with the
                            // highest index, no parent and under the cursor gets the enter call;
                            // with none, null is passed with false.
                            if (!bMouseDown)
                            {
                                TMyShape oshape = null;
                                for (int a = GetShapesCount() - 1; a >= 0; a--)
                                {
                                    if (!MyShapes[a].HasParentShape() && MyShapes[a].IsClickedMe(this.Canvas, Elrevia.Vcl.Units.Types.Point(X, Y)))
                                    {
                                        oshape = MyShapes[a];
                                        break;
                                    }
                                }
                                if (oshape != null)
                                    ShowHintEnterLeaveShape(oshape, true, Elrevia.Vcl.Units.Types.Point(X, Y));
                                else
                                    ShowHintEnterLeaveShape(oshape, false, Elrevia.Vcl.Units.Types.Point(X, Y));
                            }
                            break;
                        }
                }

                UpdateLabelXY(X, Y);
                if (bMouseDown)
                {
                    // While the button is held, the cursor is confined using the control's client
                    // origin and size.
                    SetCursorClipArea(Types.Rect(base.ClientOrigin.X, base.ClientOrigin.Y, Width, Height), 0, 0, false);
                    switch (this.FActionTool)
                    {
                        case TActionTools.dtDrawing:
                        case TActionTools.dtClose:
                            {
                                break;
                            }
                        // Rubber-band selection: the rectangle from origin to the previous point
                        // is drawn, then the one to the new point.
                        case TActionTools.dtSelecting:
                        case TActionTools.dtRotateSelecting:
                            {
                                SetSelectShapeMode();
                                Canvas.Rectangle((int)msOrgPt.X, (int)msOrgPt.Y, (int)msMovPt.X, (int)msMovPt.Y);
                                msMovPt = Types.Point(X, Y);
                                Canvas.Rectangle((int)msOrgPt.X, (int)msOrgPt.Y, (int)msMovPt.X, (int)msMovPt.Y);
                                break;
                            }
                        // Locked shapes ignore resizing. Non-link shapes snap the moving point.
                        // Link lines instead search for a hot link point after sizing, so their
                        // end can attach to a shape.
                        case TActionTools.dtResizing:
                            {
                                if (!WorkingShape.Locked)
                                {
                                    Units.CAD.SetDragResizeRotateShapeMode(Canvas);
                                    WorkingShape.Sizing(Canvas, msOrgPt, msMovPt);
                                    msMovPt = Types.Point(X, Y);
                                    if (!(WorkingShape is TMyLinkLine))
                                        SnapXY(ref msMovPt.X, ref msMovPt.Y);
                                    ResizeMakeSquareorHV(Shift, WorkingShape, msOrgPt, ref msMovPt);
                                    WorkingShape.Sizing(Canvas, msOrgPt, msMovPt);
                                    if (WorkingShape is TMyLinkLine)
                                        InWhichShapeWhichHotLinkId(ref LastHotShapeNo, ref LastHotLinkID, Units.CAD.PtToMyPt(msMovPt));
                                    if (FOnShapeMouseResizing != null)
                                        FOnShapeMouseResizing(WorkingShape, GetPointByMode(msOrgPt), GetPointByMode(msMovPt));
                                    UpdateLabelValue(WorkingShape.GetLengthByUnit(msOrgPt, msMovPt));
                                }
                                break;
                            }
                        // ms keeps the previous moving point for every shape in the loop. msMovPt
                        // is overwritten during the first pass, so without ms the later shapes
                        // would be drawn at the new point instead of the old one.
                        case TActionTools.dtDragging:
                            {
                                var ms = msMovPt;
                                // Snapping applies only once the cursor has left the origin. The
                                // selection's zoomed bounding box is shifted by the mouse offset,
                                // and SnapRect may adjust X and Y. Example: origin (100,100) and
                                // cursor (130,110) shift the box by (30,10).
                                if (FSnap || FSnapShape)
                                {
                                    if (X - msOrgPt.X != 0 || Y - msOrgPt.Y != 0)
                                    {
                                        var newrt = Units.CAD.myRecttoRect(GetShapesLTRBinZoom(WorkingShapes));
                                        Types.OffsetRect(ref newrt, X - (int)msOrgPt.X, Y - (int)msOrgPt.Y);
                                        SnapRect(newrt, ref X, ref Y);
                                    }
                                }

                                Units.CAD.SetDragResizeRotateShapeMode(Canvas);
                                for (int a = 0, stop2 = GetWorkingShapesCount() - 1; a <= stop2; a++)
                                {
                                    var oshape = WorkingShapes[a];
                                    if (FOnShapeMouseDragging != null)
                                        FOnShapeMouseDragging(oshape, GetPointByMode(msOrgPt), GetPointByMode(msMovPt));
                                    DraggingforShapes(Canvas, oshape, msOrgPt, ms);
                                    msMovPt = Types.Point(X, Y);
                                    // The drag mode may limit the new point relative to the origin
                                    // before the shape is drawn at its new place.
                                    GetMousePointbyDragMode(msOrgPt, ref msMovPt);
                                    DraggingforShapes(Canvas, oshape, msOrgPt, msMovPt);
                                }
                                break;
                            }
                        // The diamond sits at TextOutPoint plus the mouse offset. With
                        // TextOutPoint (50,40), origin (100,100) and cursor (110,95), it is drawn
                        // at (60,35). It is drawn once at the old offset, then at the new one.
                        case TActionTools.dtDraggingTextoutPoint:
                            {
                                Units.CAD.DrawDiamond(WorkingShape, Canvas, Units.CAD.MyPoint(
                                    (float)((double)WorkingShape.TextOutPoint.X + (double)msMovPt.X - msOrgPt.X),
                                    (float)((double)WorkingShape.TextOutPoint.Y + (double)msMovPt.Y - msOrgPt.Y)
                                    ), TColors.clGreen);
                                msMovPt = Types.Point(X, Y);
                                Units.CAD.SetDragResizeRotateShapeMode(Canvas);
                                Units.CAD.DrawDiamond(WorkingShape, Canvas, Units.CAD.MyPoint(
                                    (float)((double)WorkingShape.TextOutPoint.X + (double)msMovPt.X - msOrgPt.X),
                                    (float)((double)WorkingShape.TextOutPoint.Y + (double)msMovPt.Y - msOrgPt.Y)
                                    ), TColors.clGreen);
                                break;
                            }
                        case TActionTools.dtRotating:
                            {
                                Units.CAD.SetDragResizeRotateShapeMode(Canvas);
                                var oshape = WorkingShape;
                                if (FOnShapeMouseRotating != null)
                                    FOnShapeMouseRotating(oshape, GetPointByMode(msOrgPt), GetPointByMode(msMovPt));
                                // The angle is computed from the origin and moving points around
                                // rp. The shape is drawn at the old angle, msMovPt is updated, and
                                // it is drawn at the new angle.
                                TMyPoint rp;
                                // A child shape turns about the centre of its root parent, so a
                                // group rotates as one piece. The root is looked up through this
                                // control.
                                if (oshape.HasParentShape())
                                    rp = this.GetRootParentShape(oshape).GetCenterPointInZoom();
                                else
                                    rp = oshape.GetCenterPointInZoom();
                                double ra = oshape.GetRotatedAngle(Units.CAD.PtToMyPt(msOrgPt), Units.CAD.PtToMyPt(msMovPt), rp);
                                RotatingforShapes(Canvas, oshape, rp, ra);
                                msMovPt = Types.Point(X, Y);
                                ra = oshape.GetRotatedAngle(Units.CAD.PtToMyPt(msOrgPt), Units.CAD.PtToMyPt(msMovPt), rp);
                                RotatingforShapes(Canvas, oshape, rp, ra);
                                break;
                            }
                    }
                }
            }
        }
    }
}
