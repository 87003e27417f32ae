/*
 * Finishes mouse gestures on a CAD drawing canvas and also supports moving shapes from code,
 * adding layers and pasting copied shapes. MouseUp runs only when a press is pending. It reads the
 * tool chosen at mouse-down (FActionTool) and then draws, selects, resizes, drags, rotates or
 * edits polyline and polygon nodes. Most branches write an undo entry before they change geometry,
 * then restore LastAction and repaint. Paste clones the shapes held in MemShapes onto the canvas.
 * It renumbers them and remaps their parent, child and link references to the new numbers.
 */
namespace CAD
{
    using Elrevia.Delphi;
    using Elrevia.Delphi.Runtime;
    using Elrevia.Delphi.Units;
    using Elrevia.Vcl;
    using Elrevia.Vcl.Units;
    using System;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Drawing.Imaging;
    using System.Media;
    using System.Runtime.InteropServices;
    
    public partial class DrawingCanvas : TGraphicControl
    {
        /// <summary>
        /// Ends the gesture started at mouse-down. It uses msOrgPt as the press point and MovePoint
        /// as the release point. It fires the matching event, clears bMouseDown and releases the
        /// cursor clip. base.MouseUp is called on every path except the child-shape click, which
        /// returns early.
        /// </summary>
        protected internal override void MouseUp(TMouseButton Button, TShiftState Shift, Int32 X, Int32 Y)
        {
            // Without a pending press, only the base handler runs.
            if (this.bMouseDown)
            {
                this.MovePoint = Elrevia.Vcl.Units.Types.Point(X, Y);
                if (this.ChildWorkingShape != null)
                {
                    // A press and release at the same pixel over a child shape counts as a click
                    // on that child. The child replaces the whole working set and becomes the
                    // single selected shape.
                    if ((this.msOrgPt.X == this.MovePoint.X) && (this.msOrgPt.Y == this.MovePoint.Y))
                    {
                        this.WorkingShape = this.ChildWorkingShape;
                        this.RemoveAllWorkingShapes();
                        this.AddWorkingShapes(this.WorkingShape);
                        TChildhapeSelected onChildShapeSelected = this.FOnChildShapeSelected;
                        if (onChildShapeSelected != null)
                        {
                            onChildShapeSelected((TMyShape) this.WorkingShape);
                        }
                        // This early return skips the shared cleanup at the end of the method, so
                        // the press state and cursor clip are reset here.
                        this.bMouseDown = false;
                        this.ReleaseCursorClipArea();
                        this.FActionTool = TActionTools.dtSelecting;
                        this.SelectAllWorkingShapes();
                        this.Invalidate();
                        return;
                    }
                    // If the mouse moved, the pending child is dropped and the gesture is handled
                    // by the normal tool logic below.
                    this.ChildWorkingShape = null;
                }
                switch (this.FActionTool)
                {
                    case TActionTools.dtClose:
                        break;

                    case TActionTools.dtDrawing:
                        if (Button == TMouseButton.mbLeft)
                        {
                            this.Global_Changed = true;
                            // The release point is snapped first and then constrained by the Shift
                            // state (square or horizontal/vertical). Both steps change MovePoint
                            // in place before the shape sees it.
                            SnapXY(ref this.MovePoint.X, ref this.MovePoint.Y);
                            this.DrawMakeSquareorHV(Shift, this.WorkingShape, this.msOrgPt, ref this.MovePoint);
                            // While the shape reports drawing as unfinished, nothing is added and
                            // WorkingShape keeps collecting points on later releases.
                            if (this.WorkingShape.IsDrawingFinished(Button, this.MovePoint))
                            {
                                // ShapeNo is the count before AddShape, so it equals the index the
                                // shape takes once appended. For example, with 7 shapes present
                                // the new one gets ShapeNo 7.
                                this.WorkingShape.ShapeNo = (uint) this.GetShapesCount();
                                this.WorkingShape.ShapeId = (uint) this.NextShapeId;
                                this.WorkingShape.Name = "Shape" + Elrevia.Vcl.Units.SysUtils.IntToStr((long) this.WorkingShape.ShapeId);
                                EditTextStrings(ref this.WorkingShape);
                                UpdateTextPoints(this, ref this.WorkingShape);
                                // The undo entry, selection and event happen only if AddShape
                                // accepts the shape. If it does not, WorkingShape is left as it
                                // was.
                                if (this.AddShape(this.WorkingShape, false, false))
                                {
                                    this.PushtoUndoRedoShapeList(new TMyShape[] { this.WorkingShape }, "ACT_ADD");
                                    this.RemoveAllWorkingShapes();
                                    this.AddWorkingShapes(this.WorkingShape);
                                    this.WorkingShape.Drawed(this.msOrgPt, ref this.MovePoint);
                                    TShapeAdded onShapeAdded = this.FOnShapeAdded;
                                    if (onShapeAdded != null)
                                    {
                                        onShapeAdded(ref this.WorkingShape, this.GetShapesCount());
                                    }
                                    // WorkingShape is cleared after the event so the next press
                                    // starts a fresh shape. The event receives it by reference, so
                                    // a handler can still swap it first.
                                    this.WorkingShape = null;
                                    // With FReturnToSelecting set, a single drawn shape puts the
                                    // canvas back into the previous action with the selecting
                                    // tool.
                                    if (this.FReturnToSelecting)
                                    {
                                        TActionToolToSelecting onActionToolToSelecting = this.FOnActionToolToSelecting;
                                        if (onActionToolToSelecting != null)
                                        {
                                            onActionToolToSelecting();
                                        }
                                        this.FActionTool = this.LastAction;
                                        this.FShapeTool = TDrawTool.SpSelecting;
                                    }
                                    this.Invalidate();
                                }
                            }
                        }
                        break;

                    case TActionTools.dtSelecting:
                    case TActionTools.dtRotateSelecting:
                        // Rubber-band selection covers the rectangle from msOrgPt to MovePoint.
                        // Only visible top-level shapes (no parent) are taken. Matches are added
                        // to whatever working shapes already exist, without clearing them.
                        if (this.FOperateAllLayer)
                        {
                            for (int i = 0; i <= (this.GetShapesCount() - 1); i++)
                            {
                                if ((!this.MyShapes[i].HasParentShape() && this.IsInRegion(this.msOrgPt, this.MovePoint, this.MyShapes[i])) && this.MyShapes[i].Visible)
                                {
                                    this.AddWorkingShapes(this.MyShapes[i]);
                                }
                            }
                        }
                        else
                        {
                            // Same test as above, but limited to shapes on CurrentLayerId.
                            for (int i = 0; i <= (this.GetShapesCount() - 1); i++)
                            {
                                if (((this.MyShapes[i].LayerID == this.CurrentLayerId) && !this.MyShapes[i].HasParentShape()) && (this.IsInRegion(this.msOrgPt, this.MovePoint, this.MyShapes[i]) && this.MyShapes[i].Visible))
                                {
                                    this.AddWorkingShapes(this.MyShapes[i]);
                                }
                            }
                        }
                        this.SelectAllWorkingShapes();
                        this.Invalidate();
                        break;

                    case TActionTools.dtResizing:
                        {
                            this.Global_Changed = true;
                            SnapXY(ref this.MovePoint.X, ref this.MovePoint.Y);
                            // The undo snapshot is taken before SizeChangeValueforShapes changes
                            // the shape, so undo restores the pre-resize geometry.
                            this.PushtoUndoRedoShapeList(new TMyShape[] { this.WorkingShape }, "ACT_CHANGE");
                            // For shapes other than link lines, the resize origin becomes the
                            // zoomed position of the grabbed hot point. The size change is then
                            // measured from the handle instead of from the press pixel.
                            if (!(this.WorkingShape is TMyLinkLine))
                            {
                                this.msOrgPt = CAD.Units.CAD.MyPtToPt(this.WorkingShape.GetPointInZoom((int) this.WorkingShape.SelectedHotId));
                            }
                            this.ResizeMakeSquareorHV(Shift, this.WorkingShape, this.msOrgPt, ref this.MovePoint);
                            this.SizeChangeValueforShapes(this.WorkingShape, CAD.Units.CAD.PtToMyPt(this.msOrgPt), CAD.Units.CAD.PtToMyPt(this.MovePoint));
                            // Link lines attached to the resized shape are refreshed so they
                            // follow its new geometry.
                            this.ChangeLinkShapes(this.WorkingShape);
                            this.FActionTool = this.LastAction;
                            this.Invalidate();
                            TShapeMouseDraggingSizingRotating onShapeMouseResized = this.FOnShapeMouseResized;
                            if (onShapeMouseResized != null)
                            {
                                onShapeMouseResized(this.WorkingShape, this.GetPointByMode(this.msOrgPt), this.GetPointByMode(this.MovePoint));
                                break;
                            }
                            break;
                        }
                    case TActionTools.dtDragging:
                        {
                            this.Global_Changed = true;
                            // GetMousePointbyDragMode may adjust MovePoint according to the drag
                            // mode before the displacement is measured.
                            this.GetMousePointbyDragMode(this.msOrgPt, ref this.MovePoint);
                            float f = 0;
                            float f2 = 0;
                            CAD.Units.CAD.GetDxDy(this.msOrgPt, this.MovePoint, ref f, ref f2);
                            // A zero displacement changes no shape and writes no undo entry, but
                            // the action is still restored and the dragged event still fires.
                            if ((f != 0) || (f2 != 0))
                            {
                                if (this.FSnap || this.FSnapShape)
                                {
                                    // For snapping, the zoomed bounding box of all working shapes
                                    // is shifted by the raw mouse delta. SnapRect then adjusts X
                                    // and Y so that box lands on a snap position. MovePoint is
                                    // rebuilt from the snapped X and Y, and the delta is computed
                                    // again.
                                    TMyRect aa = GetShapesLTRBinZoom(this.WorkingShapes);
                                    TRect rect = CAD.Units.CAD.myRecttoRect(aa);
                                    Elrevia.Vcl.Units.Types.OffsetRect(ref rect, X - this.msOrgPt.X, Y - this.msOrgPt.Y);
                                    this.SnapRect(rect, ref X, ref Y);
                                    this.MovePoint = Elrevia.Vcl.Units.Types.Point(X, Y);
                                }
                                CAD.Units.CAD.GetDxDy(this.msOrgPt, this.MovePoint, ref f, ref f2);
                                this.PushtoUndoRedoShapeList(this.WorkingShapes, "ACT_CHANGE");
                                // Every working shape is moved before any links are refreshed.
                                // Link lines between two moved shapes are therefore recomputed
                                // against both final positions.
                                for (int i = 0; i <= (this.GetWorkingShapesCount() - 1); i++)
                                {
                                    this.DragChangeValueDxDyforShapes(this.WorkingShapes[i], f, f2);
                                }
                                for (int i = 0; i <= (this.GetWorkingShapesCount() - 1); i++)
                                {
                                    this.ChangeLinkShapes(this.WorkingShapes[i]);
                                }
                            }
                            this.FActionTool = this.LastAction;
                            this.Invalidate();
                            TShapeMouseDraggingSizingRotating onShapeMouseDragged = this.FOnShapeMouseDragged;
                            if (onShapeMouseDragged != null)
                            {
                                // The event passes only WorkingShape, even when several working
                                // shapes were moved.
                                onShapeMouseDragged(this.WorkingShape, this.GetPointByMode(this.msOrgPt), this.GetPointByMode(this.MovePoint));
                                break;
                            }
                            break;
                        }
                    case TActionTools.dtDraggingTextoutPoint:
                        this.Global_Changed = true;
                        // The text anchor is stored in unzoomed coordinates by dividing the
                        // release point by FZoom.
                        this.WorkingShape.TextOutPoint.X = (float) (this.MovePoint.X / this.FZoom);
                        this.WorkingShape.TextOutPoint.Y = (float) (this.MovePoint.Y / this.FZoom);
                        this.FActionTool = this.LastAction;
                        this.Invalidate();
                        break;

                    case TActionTools.dtRotating:
                        {
                            this.Global_Changed = true;
                            this.PushtoUndoRedoShapeList(new TMyShape[] { this.WorkingShape }, "ACT_CHANGE");
                            TMyPoint p;
                            // A child shape turns around its root parent's centre, so a grouped
                            // shape rotates about the group rather than its own middle.
                            if (this.WorkingShape.HasParentShape())
                            {
                                p = (this.GetRootParentShape(this.WorkingShape)).GetCenterPoint();
                            }
                            else
                            {
                                p = this.WorkingShape.GetCenterPoint();
                            }
                            // The angle is derived from the press point, the release point and the
                            // pivot converted to zoomed coordinates. All three are then in the
                            // same space as the mouse positions.
                            double Angle = this.WorkingShape.GetRotatedAngle(CAD.Units.CAD.PtToMyPt(this.msOrgPt), CAD.Units.CAD.PtToMyPt(this.MovePoint), this.WorkingShape.ZoomedValuePt(p));
                            this.RotateChangeValueforShapes(this.WorkingShape, p, Angle);
                            this.ChangeLinkShapes(this.WorkingShape);
                            this.FActionTool = this.LastAction;
                            this.Invalidate();
                            TShapeMouseDraggingSizingRotating onShapeMouseRotated = this.FOnShapeMouseRotated;
                            if (onShapeMouseRotated != null)
                            {
                                onShapeMouseRotated(this.WorkingShape, this.GetPointByMode(this.msOrgPt), this.GetPointByMode(this.MovePoint));
                                break;
                            }
                            break;
                        }
                    case TActionTools.dtPolylinePolygonPointRemoving:
                        {
                            // -9 means no node was hit and no event is raised. A hit sends the
                            // node index to FOnNodeDeleted, or -8 when the shape has too few
                            // points to lose one, or -7 when the hit is the last polygon point.
                            int id = -9;
                            Int32 j = -1;
                            // The node search runs only when there are zero or one working shapes.
                            if (((this.WorkingShapes != null ? this.WorkingShapes.Length : 0) - 1) < 1)
                            {
                                for (int i = 0; i <=  ((this.WorkingShapes != null ? this.WorkingShapes.Length : 0) - 1); i++)
                                {
                                    if (this.WorkingShapes[i] is TMyPolygon || this.WorkingShapes[i] is TMyPolyLine)
                                    {
                                        Int32 Id = this.WorkingShapes[i].InWhichHot(this.msOrgPt);
                                        if (Id > -1)
                                        {
                                            if (this.WorkingShapes[i] is TMyPolygon)
                                            {
                                                // A polygon loses a node only while it has more than
                                                // 4 points. When the last point is hit, nothing is
                                                // removed and -7 is reported.
                                                if (this.WorkingShapes[i].GetPointsCount() > 4)
                                                {
                                                    id = Id;
                                                    j = i;

                                                    if (Id == (this.WorkingShapes[i].GetPointsCount() - 1))
                                                    {
                                                        id = -7;
                                                    }
                                                    else
                                                    {
                                                        this.PushtoUndoRedoShapeList(new TMyShape[] { this.WorkingShapes[i] }, "ACT_CHANGE");
                                                        CAD.Units.CAD.RemovePoint(Id, ref this.WorkingShapes[i].ThePoints);
                                                    }
                                                    // After the first point is removed, the new first
                                                    // point is copied into the last slot, so the first
                                                    // and last entries stay equal.
                                                    if (Id == 0)
                                                    {
                                                        this.WorkingShapes[i].SetPoint(this.WorkingShapes[i].GetPointsCount() - 1, this.WorkingShapes[i].GetPoint(0));
                                                    }
                                                }
                                                else
                                                {
                                                    id = -8;
                                                    j = i;
                                                }
                                            }
                                            else if (this.WorkingShapes[i] is TMyPolyLine)
                                            {
                                                id = Id;
                                                j = i;
                                                // A polyline keeps at least 2 points. A hit on a
                                                // 2-point polyline reports -8 and removes nothing.
                                                if (this.WorkingShapes[i].GetPointsCount() > 2)
                                                {
                                                    this.PushtoUndoRedoShapeList(new TMyShape[] { this.WorkingShapes[i] }, "ACT_CHANGE");
                                                    CAD.Units.CAD.RemovePoint(Id, ref this.WorkingShapes[i].ThePoints);
                                                }
                                                else
                                                {
                                                    id = -8;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            this.Invalidate();
                            if (id != -9)
                            {
                                TNodeDeleted del2;
                                del2 = this.FOnNodeDeleted;
                                if (del2 != null)
                                {
                                    // j is the index of the last shape that produced a hit, and
                                    // the event receives that array slot by reference.
                                    del2(ref this.WorkingShapes[j], id);
                                }
                            }
                            break;
                        }
                    case TActionTools.dtPolylinePolygonPointAdding:
                        {
                            int ID = -1;
                            for (int i = 0; i <= ((this.WorkingShapes != null ? this.WorkingShapes.Length : 0) - 1); i++)
                            {
                                if (this.WorkingShapes[i] is TMyPolygon || this.WorkingShapes[i] is TMyPolyLine)
                                {
                                    // IsClickedMeBeforeWhichPoint returns in ID the index of the
                                    // point the click lies before. The new point is inserted at
                                    // that position.
                                    if (((TMyPolyLine) this.WorkingShapes[i]).IsClickedMeBeforeWhichPoint(ref ID, this.MovePoint) && (ID > -1))
                                    {
                                        this.PushtoUndoRedoShapeList(new TMyShape[] { this.WorkingShapes[i] }, "ACT_CHANGE");
                                        TMyPoint p = CAD.Units.CAD.PtToMyPt(this.MovePoint);
                                        // The inserted point is stored unzoomed: both coordinates
                                        // of the release point are divided by FZoom.
                                        float x = (float) (p.X / this.FZoom);
                                        TMyPoint p2 = CAD.Units.CAD.PtToMyPt(this.MovePoint);
                                        CAD.Units.CAD.InsertAPointBeforeId(CAD.Units.CAD.MyPoint(x, (float) (p2.Y / this.FZoom)), ID, ref this.WorkingShapes[i].ThePoints);
                                        this.Invalidate();
                                        TNodeAdded FOnNodeAdded;
                                        FOnNodeAdded = this.FOnNodeAdded;
                                        if (FOnNodeAdded != null)
                                        {
                                            FOnNodeAdded(ref this.WorkingShapes[i], ID);
                                        }
                                    }
                                }
                            }
                            break;
                        }
                }
                // Shared cleanup for every tool branch. The press flag is cleared and the cursor
                // clip is released.
                this.bMouseDown = false;
                this.ReleaseCursorClipArea();
            }

            base.MouseUp(Button, Shift, X, Y);
        }

        

        /// <summary>
        /// Moves a shape from code by Dx and Dy. The dragging event fires before the move, so
        /// handlers see the shape at its old position. Links are refreshed and the canvas is
        /// repainted afterwards. No undo entry is written.
        /// </summary>
        public void Move(TMyShape AShape, [Elrevia.Delphi.Extended] double Dx, [Elrevia.Delphi.Extended] double Dy)
        {

            
            TShapeCodeDraggingSizing fOnShapeCodeDragging = this.FOnShapeCodeDragging;
            if (fOnShapeCodeDragging != null)
            {
                fOnShapeCodeDragging(AShape, (float) Dx, (float) Dy);
            }
            this.DragChangeValueDxDyforShapes(AShape, Dx, Dy);
            this.ChangeLinkShapes(AShape);
            Invalidate();
        }

        /// <summary>
        /// Appends a layer and makes it current. It returns the new layer's id, or -1 if a layer
        /// already has exactly that name under a case-sensitive string.Compare. For example, with 2
        /// layers and NextLayerId 5, the layer goes to index 2 with id 5, FCurrentLayerId becomes
        /// 5, 5 is returned and NextLayerId becomes 6.
        /// </summary>
        public Int32 NewLayer(String ALayerName, [DefaultParameterValue(true)] Boolean aVisible)
        {
            Int32 result = 0;
            for (Int32 i = 0; i <= (this.GetLayersCount() - 1); i++)
            {
                if (string.Compare(this.MyLayers[i].LayerName, ALayerName) == 0)
                {
                    result = -1;
                    return result;
                }
            }
            // The array grows by one, so GetLayersCount() - 1 below addresses the slot just added.
            Array.Resize(ref this.MyLayers, this.GetLayersCount() + 1);
            this.MyLayers[this.GetLayersCount() - 1].LayerName = ALayerName;
            this.MyLayers[this.GetLayersCount() - 1].LayerId = this.NextLayerId;
            this.MyLayers[this.GetLayersCount() - 1].Visible = aVisible;
            result = this.NextLayerId;
            this.FCurrentLayerId = this.NextLayerId;
            TLayerOp onNewLayer = this.FOnNewLayer;
            if (onNewLayer != null)
            {
                // The event receives the id before NextLayerId is advanced, so it matches the
                // returned value.
                onNewLayer(this.NextLayerId, ALayerName, aVisible);
            }
            this.NextLayerId++;
            return result;
        }

        /// <summary>
        /// Clones every shape in MemShapes onto the canvas, each offset by 4 units in X and Y. The
        /// clones are renumbered and become the new working shapes. The work runs in three passes.
        /// The first drops links to shapes outside the copied set. The second builds an old-to-new
        /// ShapeNo map. The third creates the clones and rewrites their references through that
        /// map.
        /// </summary>
        public void Paste()
        {
            this.RemoveAllWorkingShapes();
            ShapeNoRemap ShapesOld2NewNo = new ShapeNoRemap();
            //首先，移除无用的关联对象
            for (int i = 0; i <=  (this.GetMemShapesCount() - 1); i++)
            {
                //First, remove the unused associated objects first
                if (this.MemShapes[i].HasLinkShapes())
                {
                    // A link number counts as unused when FindMemShapeIndexCopy returns -1 for it.
                    // That link is removed from the stored shape, so the clone never points at a
                    // shape that is not being pasted.
                    for (int j = 0; j <= ((this.MemShapes[i].LinkShapesNo != null ? this.MemShapes[i].LinkShapesNo.Length : 0) - 1); j++)
                    {
                        if (FindMemShapeIndexCopy(this, this.MemShapes[i].LinkShapesNo[j]) == -1)
                        {
                            CAD.Units.CAD.RemoveLinklineShape(this.MemShapes[i], (int) this.MemShapes[i].LinkShapesNo[j]);
                        }
                    }
                }
                if (this.MemShapes[i] is TMyLinkLine)
                {
                    TMyLinkLine linkline = (TMyLinkLine) this.MemShapes[i];
                    // A link line end at -1 is unattached. An end attached to a shape outside the
                    // copied set is detached here.
                    if ((linkline.StartSpNo > -1) && (FindMemShapeIndexCopy(this, (uint) linkline.StartSpNo) == -1))
                    {
                        linkline.RemoveSrcLink();
                    }
                    if ((linkline.EndSpNo > -1) && (FindMemShapeIndexCopy(this, (uint) linkline.EndSpNo) == -1))
                    {
                        linkline.RemoveDestLink();
                    }
                }
            }
            Array.Resize(ref ShapesOld2NewNo.OldShapeNo, this.GetMemShapesCount());
            Array.Resize(ref ShapesOld2NewNo.NewShapeNo, this.GetMemShapesCount());
            // New numbers continue from the current shape count, in MemShapes order. For example,
            // with 10 shapes on the canvas and stored shapes numbered 2, 5 and 7, the map is 2 to
            // 10, 5 to 11 and 7 to 12.
            Int32 fnewShapeNo = this.GetShapesCount();
            //record the old and new NO
            for (int i = 0; i <= (this.GetMemShapesCount() - 1); i++)
            {
                ShapesOld2NewNo.OldShapeNo[i] = (int) this.MemShapes[i].ShapeNo;
                ShapesOld2NewNo.NewShapeNo[i] = fnewShapeNo;
                fnewShapeNo++;
            }

            TMyShape[] addedShapes = new TMyShape[0];
            //according the old and new NO paste the shapes.Have to do so because the old and new NO may very different.
            for (int i = 0; i <= (this.GetMemShapesCount() - 1); i++)
            {
                // The clone is created from the stored shape's runtime class name, so it has the
                // same concrete shape type, and AssignAShape then copies the stored shape's data
                // onto it.
                TMyShape shape = this.CreateShapeByName(TMyShape.ClassName(Elrevia.Delphi.TObjectHelper.ClassType(this.MemShapes[i]) as TMyShape.ShapeClassRef), null);
                shape.AssignAShape(this.MemShapes[i]);
                CAD.Units.CAD.OffsetAllPoints(shape, 4, 4);
                shape.ShapeId = (uint) this.NextShapeId;
                shape.Name = "Shape"+SysUtils.IntToStr((long) shape.ShapeId);
                if (shape.HasParentShape())
                {
                    // Parent, child and link numbers still hold pre-paste values after
                    // AssignAShape. Each one is translated through the map so related clones point
                    // at each other.
                    shape.ParentShapeNo = (int) MapOldShapeNoUnsigned(ref ShapesOld2NewNo, (uint) shape.ParentShapeNo);
                }
                if (shape.HasChildShapes())
                {
                    RemapChildShapeNosUnsigned(ref ShapesOld2NewNo, ref shape);
                }
                if (shape.HasLinkShapes())
                {
                    for (int j = 0; j <= ((shape.LinkShapesNo != null ? shape.LinkShapesNo.Length : 0) - 1); j++)
                    {
                        shape.LinkShapesNo[j] = MapOldShapeNoUnsigned(ref ShapesOld2NewNo, shape.LinkShapesNo[j]);
                    }
                }
                if (shape is TMyLinkLine)
                {
                    TMyLinkLine linkline2 = (TMyLinkLine) shape;
                    if (linkline2.StartSpNo > -1)
                    {
                        linkline2.StartSpNo = (int) MapOldShapeNoUnsigned(ref ShapesOld2NewNo, (uint) linkline2.StartSpNo);
                    }
                    if (linkline2.EndSpNo > -1)
                    {
                        linkline2.EndSpNo = (int) MapOldShapeNoUnsigned(ref ShapesOld2NewNo, (uint) linkline2.EndSpNo);
                    }
                }
                // Clones are appended in MemShapes order, so this count equals the number the map
                // gave this shape as long as every AddShape call appends.
                shape.ShapeNo = (uint) this.GetShapesCount();
                this.AddShape(shape, false, false);
                if (FOnShapeAdded != null)
                {
                    FOnShapeAdded(ref shape, GetShapesCount());
                }
                // Child shapes get their own undo entry each. Top-level shapes are gathered into
                // addedShapes and recorded as one entry after the loop.
                if (shape.HasParentShape())
                {
                    this.PushtoUndoRedoShapeList(new TMyShape[1] {shape}, "ACT_ADD");
                }
                this.AddWorkingShapes(shape);
                this.AddWorkingShapes(shape);
                if (!shape.HasParentShape())
                {
                    // The array grows by one, and the shape fills the new last slot.
                    Array.Resize(ref addedShapes, ((addedShapes != null ? addedShapes.Length : 0) - 1) + 2);
                    addedShapes[(addedShapes != null ? addedShapes.Length : 0) - 1] = shape;
                }
            }
            
            // An undo entry is written only when at least one top-level shape was pasted.
            if ((addedShapes != null ? addedShapes.Length : 0) - 1 > -1)
            {
                this.PushtoUndoRedoShapeList(addedShapes, "ACT_ADD");
            }

            // The map arrays are emptied once all references have been rewritten.
            ShapesOld2NewNo.OldShapeNo = new int[0] ;
            ShapesOld2NewNo.NewShapeNo = new int[0] ;
            this.Invalidate();
        }


    }
}
