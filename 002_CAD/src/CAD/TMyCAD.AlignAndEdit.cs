/*
 * Handles editing of the canvas shape list: inserting a combined shape from a library, aligning
 * the selected shapes, moving a shape in the drawing order, clearing undo data, closing a polygon,
 * copy and cut, creating link lines, the constructor defaults, and deleting all layers or shapes.
 * Most edits share one sequence: record WorkingShapes in the undo list, move each shape with
 * DragChangeValueDxDyforShapes using deltas scaled by FZoom, re-route links with ChangeLinkShapes,
 * then Invalidate. The shared state is MyShapes, the WorkingShapes selection, the temporary
 * WorkingShape field (reset to null after use), NextShapeId, FZoom and UndoRedoShapes.
 */
using System;
using Elrevia.Vcl;
using Elrevia.Vcl.Units;

namespace CAD
{
    public partial class TMyCAD : TGraphicControl
    {
        /// <summary>
        /// Fetches the named combined shape from the library and centres its bounding box on
        /// CenterX/CenterY. It then adds a TMyCombine parent whose four points are the box corners,
        /// followed by one child per non-group library shape. Returns the parent's ShapeId, or -1
        /// if GetCmbShape fails or AddShape rejects the parent.
        /// </summary>
        public int AddUserDefineShapefromLib(TLibManager ALibManager, string UDShapeName, int CenterX, int CenterY, TMyCAD OwnerCAD)
        {
            int result = -1;
            TMyShape[] TheShapes = null;
            TMyPoint[] ALinkPoints = null, TheLinkPoint = null;
            int OldRight = 0, OldBottom = 0;
            TUserData AUserData = new TUserData();
            if (ALibManager.GetCmbShape(UDShapeName, ref TheLinkPoint, ref AUserData,
                 ref TheShapes, ref OldRight, ref OldBottom, true))
            {
                // The box is measured in zoomed coordinates, so the corners below are in zoomed
                // space. Example: centre (100,50), width 40 and height 20 give corners (80,40),
                // (120,40), (120,60) and (80,60), clockwise from top-left.
                TMyRect ShapeLTRB = GetShapesLTRBinZoom(TheShapes);
                double NewWidth = ShapeLTRB.Right - ShapeLTRB.Left;
                double NewHeight = ShapeLTRB.Bottom - ShapeLTRB.Top;
                // ALinkPoints starts null, so Array.Resize creates a fresh four-element array
                // whose elements are then set field by field.
                Array.Resize(ref ALinkPoints, 4);
                ALinkPoints[0].X = (float)(CenterX - NewWidth / 2);
                ALinkPoints[0].Y = (float)(CenterY - NewHeight / 2);
                ALinkPoints[1].X = (float)(CenterX + NewWidth / 2);
                ALinkPoints[1].Y = (float)(CenterY - NewHeight / 2);
                ALinkPoints[2].X = (float)(CenterX + NewWidth / 2);
                ALinkPoints[2].Y = (float)(CenterY + NewHeight / 2);
                ALinkPoints[3].X = (float)(CenterX - NewWidth / 2);
                ALinkPoints[3].Y = (float)(CenterY + NewHeight / 2);
                // Child points are stored unzoomed, so the top-left corner is divided by FZoom
                // before it is added. Example: FZoom 2 and corner X 80 shift every child point and
                // text point right by 40.
                for (int i = 0; i <= (TheShapes == null ? 0 : TheShapes.Length) - 1; ++i)
                {
                    for (int j = 0; j <= (TheShapes[i].ThePoints == null ? 0 : TheShapes[i].ThePoints.Length) - 1; ++j)
                    {
                        TheShapes[i].ThePoints[j].X = (float)(TheShapes[i].ThePoints[j].X + (ALinkPoints[0].X / FZoom));
                        TheShapes[i].ThePoints[j].Y = (float)(TheShapes[i].ThePoints[j].Y + (ALinkPoints[0].Y / FZoom));
                    }
                    TheShapes[i].TextOutPoint.X = (float)(TheShapes[i].TextOutPoint.X + (ALinkPoints[0].X / FZoom));
                    TheShapes[i].TextOutPoint.Y = (float)(TheShapes[i].TextOutPoint.Y + (ALinkPoints[0].Y / FZoom));
                }
                // Library link points go the other way: they are scaled up by FZoom and then
                // offset by the corner, which puts them in the same zoomed space as the four
                // corners.
                for (int i = 0; i <= (TheLinkPoint == null ? 0 : TheLinkPoint.Length) - 1; ++i)
                {
                    TheLinkPoint[i].X = (float)(TheLinkPoint[i].X * FZoom + ALinkPoints[0].X);
                    TheLinkPoint[i].Y = (float)(TheLinkPoint[i].Y * FZoom + ALinkPoints[0].Y);
                }

                // WorkingShape holds the new parent only during this call and is set back to null
                // below, whether or not AddShape succeeds.
                WorkingShape = new TMyCombine(this);
                for (int i = 0; i <= ALinkPoints.Length - 1; ++i)
                    WorkingShape.AddPoint(ALinkPoints[i]);
                for (int i = 0; i <= (TheLinkPoint == null ? 0 : TheLinkPoint.Length) - 1; ++i)
                    WorkingShape.AddLinkPoint(TheLinkPoint[i]);

                // The parent's ShapeNo is the shape count before it is added. Each child's ShapeNo
                // below is taken the same way, just before its own AddShape.
                WorkingShape.ShapeNo = (uint)GetShapesCount();
                WorkingShape.ShapeId = (uint)NextShapeId;
                WorkingShape.LayerID = FCurrentLayerId;
                WorkingShape.Name = "Shape" + SysUtils.IntToStr(WorkingShape.ShapeId);
                WorkingShape.CenterPoint = WorkingShape.ComputeCenterPoint();
                WorkingShape.TextOutPoint.X = WorkingShape.CenterPoint.X;
                // The caption anchor sits horizontally at the centre, 10 units below the parent's
                // bottom edge.
                WorkingShape.TextOutPoint.Y = (float)(WorkingShape.GetRightBottom().Y + 10);
                WorkingShape.UserData.Assign(AUserData);
                if (AddShape(WorkingShape, false, false))
                {
                    for (int j = 0; j <= (TheShapes == null ? 0 : TheShapes.Length) - 1; ++j)
                    {
                        // Group shapes from the library are skipped, so only non-group shapes
                        // become children of the new parent.
                        if (!(TheShapes[j] is TMyGroup))
                        {
                            // A new instance of the same class as the library shape is created by
                            // its class name, then given the library shape's data through
                            // AssignAShape.
                            TMyShape NewShape = CreateShapeByName(TMyShape.ClassName(Elrevia.Delphi.TObjectHelper.ClassType(TheShapes[j]) as TMyShape.ShapeMetaclass), OwnerCAD);
                            NewShape.AssignAShape(TheShapes[j]);
                            NewShape.Name = "Shape" + SysUtils.IntToStr(NextShapeId);
                            NewShape.ShapeNo = (uint)GetShapesCount();
                            NewShape.ShapeId = (uint)NextShapeId;
                            NewShape.ParentShapeNo = (int)WorkingShape.ShapeNo;
                            NewShape.Info = TheShapes[j].Info;
                            NewShape.CenterPoint = NewShape.ComputeCenterPoint();
                            AddShape(NewShape, false, false);
                            // ChildShapesNo is read into a local array, grown by one, and written
                            // back, which appends this child's number to the parent.
                            uint[] ChildShapesNo = WorkingShape.ChildShapesNo;
                            Array.Resize(ref ChildShapesNo, (ChildShapesNo == null ? 0 : ChildShapesNo.Length) + 1);
                            ChildShapesNo[ChildShapesNo.Length - 1] = NewShape.ShapeNo;
                            WorkingShape.ChildShapesNo = ChildShapesNo;
                        }
                    }
                    // The added-shape event and the undo entry cover only the parent, and both
                    // happen after all children are in place.
                    if (FOnShapeAdded != null)
                        FOnShapeAdded(ref WorkingShape, GetShapesCount());
                    PushtoUndoRedoShapeList(new TMyShape[1] { WorkingShape }, "ACT_ADD");
                    // The selection is replaced so that only the new parent is selected.
                    RemoveAllWorkingShapes();
                    AddWorkingShapes(WorkingShape);
                    result = (int)WorkingShape.ShapeId;
                }
                WorkingShape = null;
                Invalidate();

                // The temporary arrays are emptied, and AUserData is freed because the parent got
                // its own copy through UserData.Assign.
                Array.Resize(ref TheLinkPoint, 0);
                Array.Resize(ref TheShapes, 0);
                AUserData.Free();
            }
            return result;
        }
        /// <summary>
        /// Moves each selected shape vertically so its bottom edge meets the bottom of the
        /// selection's combined box. It does nothing when exactly one shape is selected. The undo
        /// entry is pushed before any move, so it holds the pre-alignment state.
        /// </summary>
        public void AlignBottom()
        {
            double Dy;
            if (GetWorkingShapesCount() != 1)
            {
                PushtoUndoRedoShapeList(WorkingShapes, "ACT_CHANGE");
                TMyRect LTRB = GetShapesLTRB(WorkingShapes);
                for (int i = 0; i < GetWorkingShapesCount(); ++i)
                {
                    TMyRect ShapeLTRB = GetShapesLTRB(new TMyShape[] { WorkingShapes[i] });
                    // The offset is in unzoomed units and is scaled by FZoom for the drag routine.
                    // Example: union bottom 200, shape bottom 150 and FZoom 2 give Dy = 100.
                    Dy = (LTRB.Bottom - ShapeLTRB.Bottom) * FZoom;
                    DragChangeValueDxDyforShapes(WorkingShapes[i], 0, Dy);
                }
                // Links are re-routed in a second pass, after every shape has moved, so each link
                // line sees the final positions at both ends.
                for (int i = 0; i < GetWorkingShapesCount(); ++i)
                    ChangeLinkShapes(WorkingShapes[i]);
                Invalidate();
            }
        }
        /// <summary>
        /// Moves the selected shapes in X so that each shape's centre point, not its box, lines up
        /// with the horizontal midpoint of the combined box.
        /// </summary>
        public void AlignHorizontalCenter()
        {
            if (GetWorkingShapesCount() != 1)
            {
                PushtoUndoRedoShapeList(WorkingShapes, "ACT_CHANGE");
                TMyRect ShapeLTRB = GetShapesLTRB(WorkingShapes);
                // Example: a combined box from Left 0 to Right 100 gives NewCenterX 50. A shape
                // centred at X 20 then moves by 30 × FZoom.
                float NewCenterX = (float)((ShapeLTRB.Right - ShapeLTRB.Left) / 2 + ShapeLTRB.Left);
                for (int i = 0; i < GetWorkingShapesCount(); ++i)
                {
                    DragChangeValueDxDyforShapes(WorkingShapes[i], (NewCenterX - WorkingShapes[i].GetCenterPoint().X) * FZoom, 0);
                }
                for (int i = 0; i < GetWorkingShapesCount(); ++i)
                    ChangeLinkShapes(WorkingShapes[i]);
                Invalidate();
            }
        }
        /// <summary>
        /// Moves each selected shape horizontally so its left edge matches the leftmost edge of the
        /// selection. The offset is scaled by FZoom, as in AlignBottom.
        /// </summary>
        public void AlignLeft()
        {
            double Dx;
            if (GetWorkingShapesCount() != 1)
            {
                PushtoUndoRedoShapeList(WorkingShapes, "ACT_CHANGE");
                TMyRect LTRB = GetShapesLTRB(WorkingShapes);
                for (int i = 0; i < GetWorkingShapesCount(); ++i)
                {
                    TMyRect ShapeLTRB = GetShapesLTRB(new TMyShape[] { WorkingShapes[i] });
                    Dx = (LTRB.Left - ShapeLTRB.Left) * FZoom;
                    DragChangeValueDxDyforShapes(WorkingShapes[i], Dx, 0);
                }
                for (int i = 0; i < GetWorkingShapesCount(); ++i)
                    ChangeLinkShapes(WorkingShapes[i]);
                Invalidate();
            }
        }
        /// <summary>
        /// Moves each selected shape horizontally so its right edge matches the rightmost edge of
        /// the selection.
        /// </summary>
        public void AlignRight()
        {
            double Dx;
            if (GetWorkingShapesCount() != 1)
            {
                PushtoUndoRedoShapeList(WorkingShapes, "ACT_CHANGE");
                TMyRect LTRB = GetShapesLTRB(WorkingShapes);
                for (int i = 0; i < GetWorkingShapesCount(); ++i)
                {
                    TMyRect ShapeLTRB = GetShapesLTRB(new TMyShape[] { WorkingShapes[i] });
                    Dx = (LTRB.Right - ShapeLTRB.Right) * FZoom;
                    DragChangeValueDxDyforShapes(WorkingShapes[i], Dx, 0);
                }
                for (int i = 0; i < GetWorkingShapesCount(); ++i)
                    ChangeLinkShapes(WorkingShapes[i]);
                Invalidate();
            }
        }
        /// <summary>
        /// Moves each selected shape vertically so its top edge matches the topmost edge of the
        /// selection.
        /// </summary>
        public void AlignTop()
        {
            double Dy;
            if (GetWorkingShapesCount() != 1)
            {
                PushtoUndoRedoShapeList(WorkingShapes, "ACT_CHANGE");
                TMyRect LTRB = GetShapesLTRB(WorkingShapes);
                for (int i = 0; i < GetWorkingShapesCount(); ++i)
                {
                    TMyRect ShapeLTRB = GetShapesLTRB(new TMyShape[] { WorkingShapes[i] });
                    Dy = (LTRB.Top - ShapeLTRB.Top) * FZoom;
                    DragChangeValueDxDyforShapes(WorkingShapes[i], 0, Dy);
                }
                for (int i = 0; i < GetWorkingShapesCount(); ++i)
                    ChangeLinkShapes(WorkingShapes[i]);
                Invalidate();
            }
        }
        /// <summary>
        /// Moves the selected shapes in Y so that each centre point lines up with the vertical
        /// midpoint of the combined box.
        /// </summary>
        public void AlignVerticalCenter()
        {
            if (GetWorkingShapesCount() != 1)
            {
                PushtoUndoRedoShapeList(WorkingShapes, "ACT_CHANGE");
                TMyRect ShapeLTRB = GetShapesLTRB(WorkingShapes);
                float NewCenterY = (float)((ShapeLTRB.Bottom - ShapeLTRB.Top) / 2 + ShapeLTRB.Top);
                for (int i = 0; i < GetWorkingShapesCount(); ++i)
                {
                    DragChangeValueDxDyforShapes(WorkingShapes[i], 0, (NewCenterY - WorkingShapes[i].GetCenterPoint().Y) * FZoom);
                }
                for (int i = 0; i < GetWorkingShapesCount(); ++i)
                    ChangeLinkShapes(WorkingShapes[i]);
                Invalidate();
            }
        }
        /// <summary>
        /// Returns true only when both shapes are non-null and share a parent number of at least 0.
        /// Two top-level shapes with ParentShapeNo -1 therefore do not count as siblings.
        /// </summary>
        public bool areTheyBrother(TMyShape AShape, TMyShape BShape)
        {
            bool result;
            if ((AShape != null) && (BShape != null))
            {
                if ((AShape.ParentShapeNo > -1) && (BShape.ParentShapeNo > -1) && (AShape.ParentShapeNo == BShape.ParentShapeNo))
                    result = true;
                else
                    result = false;
            }
            else
                result = false;
            return result;
        }
        /// <summary>
        /// Keeps swapping the shape with the next single or root shape found from its current
        /// ShapeNo, and stops when none is left. It repaints and, if NeedSave is set, records undo
        /// even when no swap took place.
        /// </summary>
        public void BringToFront(TMyShape AShape, bool NeedSave = true)
        {
            TMyShape nextShape;
            if (AShape != null)
            {
                nextShape = GetNextSingleorRootShape((int)AShape.ShapeNo);
                if (nextShape != null)
                    do
                    {
                        SwapShape(AShape, nextShape);
                        // The next shape is looked up again from AShape.ShapeNo after each swap,
                        // so the loop depends on SwapShape updating that number.
                        nextShape = GetNextSingleorRootShape((int)AShape.ShapeNo);
                    }
                    while (nextShape != null);
                Invalidate();
                if (NeedSave)
                    PushtoUndoRedoShapeList(new TMyShape[1] { AShape }, "ACT_BRINGTOFRONT");
            }
        }
        /// <summary>
        /// Moves the shape forward by a single swap. It repaints and records undo only when a swap
        /// actually happened.
        /// </summary>
        public void BringToFrontByStep(TMyShape AShape, bool NeedSave = true)
        {
            TMyShape nextShape;
            if (AShape != null)
            {
                nextShape = GetNextSingleorRootShape((int)AShape.ShapeNo);
                if (nextShape != null)
                {
                    SwapShape(AShape, nextShape);
                    Invalidate();
                    if (NeedSave)
                        PushtoUndoRedoShapeList(new TMyShape[1] { AShape }, "ACT_BRINGTOFRONTBYSTEP");
                }
            }
        }
        /// <summary>
        /// Disposes every saved shape in the undo list. It then shrinks a non-empty list to a
        /// single slot rather than emptying it.
        /// </summary>
        public void ClearAllUndoStuff()
        {
            for (int i = 0; i <= (UndoRedoShapes == null ? 0 : UndoRedoShapes.Length) - 1; ++i)
                (UndoRedoShapes[i].SavedShape).Dispose();
            if ((UndoRedoShapes == null ? 0 : UndoRedoShapes.Length) - 1 != -1)
            {
                Array.Resize(ref UndoRedoShapes, 1);
            }
        }
        /// <summary>
        /// Closes a polygon that has at least three points by simulating a click. The press is at
        /// the last mouse position and the release is at the first vertex.
        /// </summary>
        public void ClosePolygon()
        {
            if ((WorkingShape is TMyPolygon) && (WorkingShape.GetPointsCount() > 2))
            {
                MouseDown(TMouseButton.mbLeft, default(TShiftState), msMovPt.X, msMovPt.Y);
                // bMouseDown is set between the two calls, so MouseUp handles the release as the
                // end of a press.
                bMouseDown = true;
                MouseUp(TMouseButton.mbLeft, default(TShiftState), (int)Math.Round(WorkingShape.GetPoint(0).X), (int)Math.Round(WorkingShape.GetPoint(0).Y));
            }
        }
        /// <summary>
        /// Empties MemShapes, freeing its previous shapes. For each selected shape it then calls
        /// SaveShapetoFile and draws the shape into a bitmap sized to the selection's zoomed box
        /// widened by ExpandRect. The bitmap is freed in finally, even if drawing throws.
        /// </summary>
        public void Copy()
        {
            if (GetWorkingShapesCount() > 0)
            {
                TBitmap bitmap = null;
                try
                {
                    bitmap = new TBitmap();
                    TRect Rect = CAD.Units.CAD.myRecttoRect(GetShapesLTRBinZoom(WorkingShapes));
                    Rect = CAD.Units.CAD.ExpandRect(Rect, 2);
                    bitmap.Width = Rect.Right - Rect.Left;
                    bitmap.Height = Rect.Bottom - Rect.Top;
                    for (int i = 0; i <= GetMemShapesCount() - 1; ++i)
                        MemShapes[i].Free();
                    MemShapes = new TMyShape[0];
                    for (int i = 0; i <= GetWorkingShapesCount() - 1; ++i)
                    {
                        SaveShapetoFile(this, WorkingShapes[i]);
                        // Dividing the box origin by FZoom converts it to unzoomed units, which
                        // moves the drawing so the box's top-left lands near the bitmap origin.
                        DrawShapeToCanvas(this, WorkingShapes[i], bitmap.Canvas, (float)(Rect.Left / FZoom), (float)(Rect.Top / FZoom));
                    }
                }
                finally
                {
                    bitmap.Free();
                }
            }
        }
        public void CopyToClipBoardAsWmf()
        {
        }
        /// <summary>
        /// Sets the defaults for a new canvas. These include A4 page style, zoom and ratio of 1,
        /// snapping at 4 pixels, no arrows, an undo size of 10, selection as the starting tool, and
        /// a first layer named Layer0.
        /// </summary>
        public TMyCAD(System.ComponentModel.Component AOwner) : base(AOwner)
        {
            FGridOperation = new TGridObject();
            FOperateAllLayer = true;
            FHotShow = true;
            FHotSize = 4;
            FCrossLine = true;
            FResizeEnable = true;
            FRotateEnable = true;
            FVersion = "XP.a";
            FDiskFileVersion = "XP.4";
            mcHotLinkId = -1;
            mcHotLinkShape = null;
            MyTmpBitmap = new TBitmap();
            FDragMode = TDragMode.dgBoth;
            FXYMode = TXYMode.Mode0;
            // This clears csReplicatable and sets csOpaque, leaving the other style bits as they
            // were.
            ControlStyle = (TControlStyle)((int)ControlStyle & ~(int)TControlStyle.csReplicatable | (int)TControlStyle.csOpaque);
            FReturnToSelecting = true;
            FBkBitmap = new TBitmap();
            FBkBitmapMode = TBkBitmapMode.Center;
            SetPageStyle(TPageStyle.A4);
            MyShapes = new TMyShape[0];
            FArrowOffset = 0;
            FArrowAngle = 10;
            FArrowLength = 30;
            FArrowStyle = TArrowStyle.ANone;
            FRotateConstraintDegree = 0;
            NextShapeId = 0;
            NextLayerId = 0;
            // NewLayer runs after NextLayerId is reset to 0, so Layer0 takes its id from a fresh
            // counter.
            NewLayer("Layer0", true);
            FPageHeadFont = new TFont();
            FPageFootFont = new TFont();
            FCADFont = new TFont();
            FPen = new TPen();
            FBrush = new TBrush();
            FLabelXY = null;
            FShapeTool = TDrawTool.SpSelecting;
            SetColorOfBackground(Graphics.clWhite);
            FColorOfHot = Graphics.clGray;
            FUnit = TUnits.mm;
            FZoom = 1;
            FRatio = 1;
            FSnap = true;
            FSnapPixels = 4;
            FPageOrientation = TPrinterOrientation.poPortrait;
            FPrintBackground = false;
            FPageHeadToTop = 15;
            FPageFootToBottom = 15;
            FPrintABorder = true;
            FPrintABorderToBottom = 20;
            FPrintABorderToLeft = 20;
            FPrintABorderToRight = 20;
            FPrintABorderToTop = 20;
            FPageHeadAlignment = TAlignment.taCenter;
            FPageFootAlignment = TAlignment.taRightJustify;
            FLinkLineDrawStyle = TLinkLineDrawStyle.lldsHV;
            FShowHotLink = true;
            SetUndoRedoSize(10);
            Global_Changed = false;
            IsLoading = false;
            FLinklineAroundShape = true;
            Cursor = Controls.crCross;
        }
        /// <summary>
        /// Creates a shape of the named class, optionally copying CloneSourceShape into it, and
        /// gives it the current NextShapeId. Its name and caption are both set to "Shape" plus that
        /// id. After AddShape, NextShapeId is incremented and the shape is returned.
        /// </summary>
        public TMyShape CreateAddShapeByName(string MyShapeName, TMyShape CloneSourceShape = null)
        {
            TMyShape NewShape, result = null;
            NewShape = CreateShapeByName(MyShapeName, this);
            if (CloneSourceShape != null)
                NewShape.AssignAShape(CloneSourceShape);
            NewShape.ShapeId = (uint)NextShapeId;
            NewShape.Name = "Shape" + SysUtils.IntToStr(NextShapeId);
            NewShape.Caption = NewShape.Name;
            AddShape(NewShape, false, false);
            ++NextShapeId;
            result = NewShape;
            return result;
        }
        /// <summary>
        /// Adds a link line between two link points. It returns -1, and changes nothing, if either
        /// shape is null or either index is outside its shape's link point range.
        /// </summary>
        public int CreateLink(string ALinkShapeName, TMyShape SrcShape, int SrcLinkPtId, TMyShape DestShape, int DestLinkPtId)
        {
            int result = -1;
            if ((SrcShape != null) && (DestShape != null) && (SrcLinkPtId >= 0) && (SrcLinkPtId <= SrcShape.GetLinkPointsCount() - 1) &&
                (DestLinkPtId >= 0) && (DestLinkPtId <= DestShape.GetLinkPointsCount() - 1))
            {
                WorkingShape = new TMyLinkLine(this);
                var tmpWorkingShape = (TMyLinkLine)WorkingShape;
                // GetPath fills tmpWorkingShape with the route between the two link points,
                // starting with no forced direction.
                GetPath(Canvas, ref tmpWorkingShape, SrcShape, SrcShape.LinkPoints[SrcLinkPtId], DestShape, DestShape.LinkPoints[DestLinkPtId], Tdirections.dNone);
                tmpWorkingShape.Name = ALinkShapeName;
                tmpWorkingShape.ShapeId = (uint)NextShapeId;
                tmpWorkingShape.ShapeNo = (uint)GetShapesCount();
                tmpWorkingShape.LayerID = FCurrentLayerId;
                tmpWorkingShape.StartSpNo = (int)SrcShape.ShapeNo;
                tmpWorkingShape.StartSpPtId = SrcLinkPtId;
                tmpWorkingShape.EndSpNo = (int)DestShape.ShapeNo;
                tmpWorkingShape.EndSpPtId = DestLinkPtId;
                // Both end shapes get the line's ShapeNo before AddShape. This lets them find the
                // line when they move.
                CAD.Units.CAD.AddLinklineShape(SrcShape, tmpWorkingShape.ShapeNo);
                CAD.Units.CAD.AddLinklineShape(DestShape, tmpWorkingShape.ShapeNo);
                if (AddShape(WorkingShape, false, false))
                {
                    if (FOnShapeAdded != null)
                        FOnShapeAdded(ref WorkingShape, GetShapesCount());
                    PushtoUndoRedoShapeList(new TMyShape[1] { WorkingShape }, "ACT_ADD");
                    result = (int)WorkingShape.ShapeId;
                    RemoveAllWorkingShapes();
                }
                AddWorkingShapes(WorkingShape);
                Invalidate();
                WorkingShape = null;
            }
            return result;
        }
        /// <summary>
        /// Cut is Copy followed by deleting the selection, so MemShapes holds the cut shapes
        /// afterwards.
        /// </summary>
        public void Cut()
        {
            Copy();
            DeleteSelectedShapes();
        }
        /// <summary>
        /// The layer ids are gathered first because DeleteLayerByID changes MyLayers while the loop
        /// runs. The result reflects only the last deletion. When there are no layers, the result
        /// stays true and the counters are reset.
        /// </summary>
        public bool DeleteAllLayers()
        {
            int i;
            bool result = true;
            int[] delLayerIDs = new int[GetLayersCount()];
            for (i = 0; i <= GetLayersCount() - 1; ++i)
                delLayerIDs[i] = MyLayers[i].LayerId;
            for (i = 0; i <= delLayerIDs.Length - 1; ++i)
                result = DeleteLayerByID(delLayerIDs[i]);
            Array.Resize(ref delLayerIDs, 0);
            if (result)
            {
                FCurrentLayerId = -1;
                NextLayerId = 0;
            }
            return result;
        }
        /// <summary>
        /// The selection is cleared before the shapes are freed, so WorkingShapes never refers to
        /// freed shapes. NextShapeId then starts again at 0.
        /// </summary>
        public void DeleteAllShapes()
        {
            RemoveAllWorkingShapes();
            for (int i = 0; i <= GetShapesCount() - 1; ++i)
                MyShapes[i].Free();
            MyShapes = new TMyShape[0];
            NextShapeId = 0;
            Invalidate();
        }
    }
}
