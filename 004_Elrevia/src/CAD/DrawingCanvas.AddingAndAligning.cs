/*
 * Adds shapes to the canvas, aligns and reorders the selected ones, and handles the mouse-enter
 * and mouse-leave messages, component removal and painting. The code-driven add methods build a
 * shape in WorkingShape, stamp it with ShapeNo (the current shape count) and ShapeId
 * (NextShapeId), and then call AddShape, which appends it to MyShapes and advances NextShapeId. On
 * success the shape is pushed to the undo list, made the only working shape, and the control is
 * invalidated. The align methods record WorkingShapes for undo, shift each shape by a delta scaled
 * by FZoom, and then update linked shapes in a second pass. Paint runs DrawAll and copies the
 * off-screen MyTmpBitmap onto the canvas, under a Processing guard.
 */
#region using

using System;
using Elrevia.Delphi;
using Elrevia.Delphi.System;
using Elrevia.Delphi.Legacy;
using PrintRange = Elrevia.Vcl.Units.Dialogs.PrintRange;
using PrintQuality = Elrevia.Vcl.Units.Dialogs.PrintQuality;
using HelpContext = Elrevia.Vcl.Units.Forms.HelpContext;
using TRect = Elrevia.Vcl.TRect;
using Elrevia.Vcl.Units;
using Elrevia.Vcl;
using CAD.Units;
using System.ComponentModel;
using System.Runtime.InteropServices;
#endregion

namespace CAD
{
    public partial class DrawingCanvas : TGraphicControl
    {
        /// <summary>
        /// Bound by the MessageMethod attribute to the message number shown. Message is not read;
        /// the handler only raises FOnMouseEnter when one is assigned.
        /// </summary>
        [MessageMethod(45075)]
        public virtual void CMMouseEnter(ref TMessage Message)
        {
            if (this.FOnMouseEnter != null)
            {
                this.FOnMouseEnter(this);
            }
        }

        /// <summary>
        /// Counterpart of CMMouseEnter for the leave message, raising FOnMouseLeave only when it is
        /// assigned.
        /// </summary>
        [MessageMethod(45076)]
        public virtual void CMMouseLeave(ref TMessage Message)
        {
            if (this.FOnMouseLeave != null)
            {
                this.FOnMouseLeave(this);
            }
        }

        /// <summary>
        /// Clears FLabelXY or FLabelValue only when that exact component is being removed, so the
        /// canvas keeps no reference to a component on its way out. Any other operation or
        /// component only reaches the base handler.
        /// </summary>
        protected internal override void Notification(System.ComponentModel.Component AComponent, TOperation Operation)
        {
            base.Notification(AComponent, Operation);
            if (Operation == TOperation.opRemove && System.Object.ReferenceEquals(AComponent, FLabelXY))
            {
                this.FLabelXY = null;
            }

            if (Operation == TOperation.opRemove && System.Object.ReferenceEquals(AComponent, FLabelValue))
            {
                this.FLabelValue = null;
            }

        }

        protected internal override void Paint()
        {
            base.Paint();
            TBitmap ABitmap;
            // In design mode the off-screen bitmap first gets a dashed outline over its full size,
            // then its clip rect is filled solid with FColorOfBackground.
            if ((TComponentHelper.get_ComponentState(this) & TComponentState.csDesigning) != 0)
            {
                ABitmap = MyTmpBitmap;
                ABitmap.Canvas.Pen.Style = TPenStyle.psDash;
                ABitmap.Canvas.Brush.Style = TBrushStyle.bsClear;
                ABitmap.Canvas.Rectangle(0, 0, ABitmap.Width, ABitmap.Height);
                ABitmap.Canvas.Brush.Style = TBrushStyle.bsSolid;
                ABitmap.Canvas.Brush.Color = FColorOfBackground;
                ABitmap.Canvas.FillRect(ABitmap.Canvas.ClipRect);
            }

            // Processing blocks re-entry, so a Paint call made while one is still running does
            // nothing. The drawing is rendered by DrawAll and then copied from MyTmpBitmap's clip
            // rect to the canvas's clip rect.
            if (!this.Processing)
            {
                this.Processing = true;
                this.DrawAll(this.Canvas.ClipRect);
                this.Canvas.CopyRect(this.Canvas.ClipRect, this.MyTmpBitmap.Canvas, this.MyTmpBitmap.Canvas.ClipRect);
                // 将选中的Shape重绘
                SelectAllWorkingShapes();

                // OnPaint fires only at run time and only after the copy and the redraw of the
                // selection, so its handler draws over the finished image.
                if (((TComponentHelper.get_ComponentState(this) & TComponentState.csDesigning) == 0) && this.FOnPaint != null)
                {
                    this.FOnPaint(this);
                }

                // Reset only inside the guarded branch, so only the Paint call that set the flag
                // clears it.
                this.Processing = false;
            }

        }

        #region 从文件中导入一些图元组成块，这些图元都有相同的父图元

        /// <summary>
        /// Returns false at once when IsTCADFile rejects the name. Otherwise it loads the file's
        /// shapes for a block and pastes them only if the load succeeded. It then frees and empties
        /// MemShapes in every case. Any exception leads to a false result.
        /// </summary>
        public bool AddBlockfromTCADFile([In]
															string FileName,TBlockLayerMode BlockLayerMode
														)
		{
			int i, Prevctrl, Nextctrl;
			System.Boolean TempResult = false;
            // Set before the file check, so the canvas counts as changed even when the name is
            // rejected or the load fails.
            Global_Changed = true;
			if (IsTCADFile(FileName))
			{
				try
				{
					Elrevia.Vcl.TFileStream TheStream = new Elrevia.Vcl.TFileStream(FileName, 0);
					try
					{
						TempResult = LoadFromStreamforBlock(TheStream, BlockLayerMode);
						if (TempResult)
						{
							PasteforBlock();
						}

						{
							// Loop pattern used throughout: Nextctrl starts at Length-1, which is
							// -1 for an empty or null array, so the body is skipped. Otherwise it
							// is raised to Length and the do-while visits 0..Length-1. For 3
							// entries Nextctrl goes from 2 to 3 and i runs 0, 1, 2.
							Prevctrl = 0;
							Nextctrl = ((this.MemShapes== null)?(0):this.MemShapes.Length) - 1;
							i = Prevctrl;
							if (Nextctrl >= i)
							{
								Nextctrl++;
								do
								{
									this.MemShapes[i].Free();
									i++;
								}
								while (i != Nextctrl);
							}

						}

						// After each entry is freed the array is cut to zero length, so MemShapes
						// holds no freed objects for the next load.
						this.MemShapes = Elrevia.Delphi.ArrayRoutines.SetLength<TMyShape>(this.MemShapes, 0);
					}
					finally
					{
						// The stream is freed even when loading or pasting throws.
						TheStream.Free();
					}
				}
				catch (System.Exception GenExcept)
				{
                    // A thrown non-Exception value arrives wrapped, so the inner object is taken
                    // to make CurrentException hold the thrown value itself. The exception is then
                    // swallowed: the result becomes false and CurrentException goes back to null.
                    object tmp0 = GenExcept is System.Runtime.CompilerServices.RuntimeWrappedException ? ((System.Runtime.CompilerServices.RuntimeWrappedException)GenExcept).WrappedException : GenExcept;
					Elrevia.Delphi.Units.System.CurrentException = tmp0;
                    TempResult = false;
					Elrevia.Delphi.Units.System.CurrentException = null;
				}

			}

			return TempResult;
		}
        #endregion

        #region AddX
        /// <summary>
        /// Returns the ShapeId given to the new image shape. On success the image becomes the
        /// single working shape, and WorkingShape is cleared.
        /// </summary>
        public int AddImageShapeByCode(System.String TheName, TPoint LeftTop, TBitmap ABitmap)
        {
            System.Int32 TempResult = 0;
            WorkingShape = new TMyImage(this);
            // Four points are allotted, but only the first, the top-left corner converted by
            // PtToMyPt, is written here.
            WorkingShape.ThePoints = ArrayRoutines.SetLength<TMyPoint>(WorkingShape.ThePoints, 4);
            WorkingShape.ThePoints[0] = Units.CAD.PtToMyPt(LeftTop);
            ((TMyImage)WorkingShape).SetBitmap(ABitmap);
            WorkingShape.Name = TheName;
            // NextShapeId is read before AddShape advances it. ShapeNo is the count before adding,
            // which is the index AddShape stores the shape at: with 5 shapes, ShapeNo is 5 and the
            // shape lands in MyShapes[5].
            WorkingShape.ShapeId = (uint)NextShapeId;
            TempResult = (int)(WorkingShape.ShapeId);
            WorkingShape.ShapeNo = (uint)GetShapesCount();
            if (AddShape(WorkingShape, false, false))
            {
                if (this.FOnShapeAdded != null)
                {
                    // The handler receives WorkingShape by reference, together with the count that
                    // now includes the new shape.
                    this.FOnShapeAdded(ref WorkingShape, GetShapesCount());
                }

                // Undo is recorded before the selection is replaced by the new shape alone.
                PushtoUndoRedoShapeList(new TMyShape[1] { WorkingShape }, "ACT_ADD");
                RemoveAllWorkingShapes();
                AddWorkingShapes(WorkingShape);
                TempResult = (int)(WorkingShape.ShapeId);
                WorkingShape = null;
                Invalidate();
            }

            return TempResult;
        }
        #endregion AddX

        /// <summary>
        /// Appends AShape to MyShapes. The shape takes the current layer unless UseOldLayerId is
        /// set. NextShapeId advances unless UseOldShapeId is set, so callers must read NextShapeId
        /// before calling. With no layers, a message is shown and the application is terminated.
        /// Once more than 280 shapes exist, the trial message is shown, the application is
        /// terminated and nothing is added.
        /// </summary>
        public bool AddShape(TMyShape AShape, [System.Runtime.InteropServices.Optional, DefaultParameterValue(false)]bool UseOldLayerId, [System.Runtime.InteropServices.Optional, DefaultParameterValue(false)]bool UseOldShapeId)
		{
			int i;
			System.Boolean TempResult;
            // Checked before anything else. With exactly 280 shapes the add goes ahead, reaching
            // 281. The next call sees 281 > 280 and stops.
            if (GetShapesCount() > 280)
            {
                Elrevia.Vcl.Units.Dialogs.ShowMessage("you can not draw more shapes in Trial version! ");
                Elrevia.Vcl.Units.Forms.Application.Terminate();
                return false;
            }

            // A null AShape fails this type test, so it returns false without touching MyShapes.
            if (AShape is TMyShape)
			{
				// Terminate is called but the method still returns false normally, leaving
				// MyShapes unchanged.
				if (GetLayersCount() == 0)
				{
					Dialogs.ShowMessage("Error!There is no Layer!");
					TempResult = false;
					Elrevia.Vcl.Units.Forms.Application.Terminate();
				}
				else
				{
					// i is the old count, which is the index of the new slot: with 3 shapes the
					// array grows to 4 and AShape is stored at MyShapes[3].
					i = GetShapesCount();
					this.MyShapes = Elrevia.Delphi.ArrayRoutines.SetLength<TMyShape>(this.MyShapes, GetShapesCount() + 1);
					if (!UseOldLayerId)
					{
						AShape.LayerID = this.FCurrentLayerId;
					}

					this.MyShapes[i] = AShape;
					if (!UseOldShapeId)
					{
						this.NextShapeId++;
					}

					TempResult = true;
				}

			}
			else
			{
				TempResult = false;
			}

			return TempResult;
		}

        #region AddX

        /// <summary>
        /// Builds a shape of the given tool type from the given points, adds it to the current
        /// layer, records it for undo and selects it. Returns the new ShapeId, or -1 if the point
        /// count does not fit, the tool makes no shape here, or AddShape fails. Expected point
        /// counts are: 2 for lines, at least 2 for polylines and polygons, 4 for rectangles, link
        /// lines, ellipses and text, 3n+1 for beziers (4, 7, 10…), and 3 for elliptic arcs.
        /// </summary>
        public int AddShapeByCode(DrawingCanvas AOwner, TDrawTool ShapeStyle, System.String TheName, TMyPoint[] ThePoints, [System.Runtime.InteropServices.Optional, DefaultParameterValue(0d)][Extended]System.Double TheAngle,[System.Runtime.InteropServices.Optional, DefaultParameterValue("")]System.String OnlyForText)
        {
            int i, Prevctrl, Nextctrl;
            System.Int32 TempResult = -1;
            switch (ShapeStyle)
            {
                case TDrawTool.SpLine:
                // The "- 1 + 1" expression is just the point count, with null counting as 0. A
                // null array therefore fails every count check, and -1 is returned before any
                // shape is built.
                case TDrawTool.SpRuleLine: if (((ThePoints == null) ? (0) : ThePoints.Length) - 1 + 1 != 2)
                        {
                            return -1;
                        }
                        else
                        {
                        }

                        break;
                case TDrawTool.SpPolyLine:
                case TDrawTool.SpPolygon: if (((ThePoints == null) ? (0) : ThePoints.Length) - 1 + 1 < 2)
                        {
                            return -1;
                        }
                        else
                        {
                        }

                        break;
                case TDrawTool.SpRectangle:
                case TDrawTool.SpLineLinkLine:
                case TDrawTool.SpEllipse:
                case TDrawTool.SpText: if (((ThePoints == null) ? (0) : ThePoints.Length) - 1 + 1 != 4)
                        {
                            return -1;
                        }
                        else
                        {
                        }

                        break;
                // Freehand and graphics-pen shapes are rejected outright, so the second switch
                // never reaches its empty cases for them.
                case TDrawTool.SpFreeHand: return -1;
                case TDrawTool.SpGraphicsPen: return -1;
                // The count modulo 3 must be 1: 7 points gives 1 and is accepted, 6 gives 0 and is
                // rejected. A single point also gives 1 and passes.
                case TDrawTool.SpPolyBezier: if ((((ThePoints == null) ? (0) : ThePoints.Length) - 1 + 1) % 3 != 1)
                        {
                            return -1;
                        }

                        break;
                case TDrawTool.SpElliArc: if (((ThePoints == null) ? (0) : ThePoints.Length) - 1 + 1 != 3)
                        {
                            return -1;
                        }
                        else
                        {
                        }

                        break;
                default: return -1;
            }

            // Only tool types with a shape class get past the first switch, so WorkingShape is
            // always assigned a new shape here.
            switch (ShapeStyle)
            {
                case TDrawTool.SpLine: WorkingShape = new TMyLine(AOwner); break;
                case TDrawTool.SpRuleLine: WorkingShape = new TMyRuleLine(AOwner); break;
                case TDrawTool.SpPolyLine: WorkingShape = new TMyPolyLine(AOwner); break;
                case TDrawTool.SpRectangle: WorkingShape = new TMyRectangle(AOwner); break;
                case TDrawTool.SpFreeHand: break;
                case TDrawTool.SpLineLinkLine: WorkingShape = new TMyLineLinkLine(AOwner); break;
                case TDrawTool.SpEllipse: WorkingShape = new TMyEllipse(AOwner); break;
                // For text shapes the text goes into Info before any points are added.
                case TDrawTool.SpText: WorkingShape = new TMyText(AOwner); WorkingShape.Info = OnlyForText;break;
                case TDrawTool.SpGraphicsPen: break;
                case TDrawTool.SpPolygon: WorkingShape = new TMyPolygon(AOwner); break;
                case TDrawTool.SpPolyBezier: WorkingShape = new TMyPolyBezier(AOwner); break;
                case TDrawTool.SpElliArc: WorkingShape = new TMyElliArc(AOwner); break;

            }
            {
                // Each given point is added in order through AddPoint, using the loop pattern
                // described above.
                Prevctrl = 0;
                Nextctrl = ((ThePoints == null) ? (0) : ThePoints.Length) - 1;
                i = Prevctrl;
                if (Nextctrl >= i)
                {
                    Nextctrl++;
                    do
                    {
                        WorkingShape.AddPoint(ThePoints[i]);
                        i++;
                    }
                    while (i != Nextctrl);
                }

            }
            // LinkPoints is emptied here, so any link point comes only from the line-link step
            // below.
            WorkingShape.LinkPoints = ArrayRoutines.SetLength<TMyPoint>(WorkingShape.LinkPoints, 0);
            if (ShapeStyle == TDrawTool.SpPolygon)
            {
                // The polygon is closed by repeating its first point: A, B, C becomes A, B, C, A.
                WorkingShape.AddPoint(ThePoints[0]);
            }
            if (ShapeStyle == TDrawTool.SpLineLinkLine)
            {
                // The link point is the centre at the current zoom, taken from the points just
                // added.
                WorkingShape.AddLinkPoint(WorkingShape.GetCenterPointInZoom());
            }
            // The centre is what the shape is turned and flipped about.
            WorkingShape.CenterPoint = WorkingShape.ComputeCenterPoint();
            WorkingShape.Name = TheName;
            // Same numbering rule as AddImageShapeByCode: ShapeId comes from NextShapeId, and
            // ShapeNo is the index the shape will occupy.
            WorkingShape.ShapeId = (uint)NextShapeId;
            WorkingShape.ShapeNo = (uint)GetShapesCount();
            // The double angle is narrowed to float.
            WorkingShape.SetAngle((float)(TheAngle));

            if (AddShape(WorkingShape, false, false))
            {
                if (this.FOnShapeAdded != null)
                {
                    this.FOnShapeAdded(ref WorkingShape, GetShapesCount());
                }

                PushtoUndoRedoShapeList(new TMyShape[1] { WorkingShape }, "ACT_ADD");
                // TempResult is set only after AddShape succeeds, so any failure returns -1.
                TempResult = (int)(WorkingShape.ShapeId);
                RemoveAllWorkingShapes();
                AddWorkingShapes(WorkingShape);
                Invalidate();
            }

            return TempResult;
        }

        #endregion AddX

        #region  AddME
        /// <summary>
        /// User Add the Shapes
        /// User Special
        /// </summary>
        /// <param name="CenterX">X position where you want to add</param>
        /// <param name="CenterY">Y position where you want to add</param>
        public int AddUserDefineShapefromLib(TLibManager ALibManager, string UDShapeName, int CenterX,int CenterY, DrawingCanvas OwnerCAD)
        {
            int i, Prevctrl, Nextctrl;
            int j, Prevctrl3, Nextctrl3;
            int k, Prevctrl0, Nextctrl0;
            TMyShape[] MyShapes = null;
            int TheShapeId = -1;
            TMyShape AShape;
            int CountOfTextPos = 0; int CountMyShape = 0;
            TMyPoint[] TheMyPoints = null;
            TMyPoint[] TheCorners = null;
            TMyRect workingRect;
            double iWidth, iHeight;
            TUserData TheUserData = new TUserData();
            // GetCmbShape fills TheMyPoints, TheUserData, MyShapes and the two counts for the
            // named library shape. When it returns false nothing is added and -1 is returned.
            if (
                ALibManager.GetCmbShape(UDShapeName, ref TheMyPoints, ref TheUserData, ref MyShapes, ref CountOfTextPos, ref CountMyShape, true)
            )
            {
                // A box the size of the library shapes' bounds at the current zoom is centred on
                // CenterX and CenterY. For width 100, height 40 and centre (200,150), the corners
                // are (150,130), (250,130), (250,170) and (150,170).
                workingRect = GetShapesLTRBinZoom(MyShapes);
                iWidth = workingRect.Right - workingRect.Left;
                iHeight = workingRect.Bottom - workingRect.Top;
                TheCorners = ArrayRoutines.SetLength<TMyPoint>(TheCorners, 4);
                TheCorners[0].X = (float)(CenterX - iWidth / 2);
                TheCorners[0].Y = (float)(CenterY - iHeight / 2);
                TheCorners[1].X = (float)(CenterX + iWidth / 2);
                TheCorners[1].Y = (float)(CenterY - iHeight / 2);
                TheCorners[2].X = (float)(CenterX + iWidth / 2);
                TheCorners[2].Y = (float)(CenterY + iHeight / 2);
                TheCorners[3].X = (float)(CenterX - iWidth / 2);
                TheCorners[3].Y = (float)(CenterY + iHeight / 2);
                {
                    // Every library shape point and its TextOutPoint are moved by the box's
                    // top-left corner divided by FZoom. With FZoom 2 and corner X 150, each X
                    // grows by 75.
                    Prevctrl = 0;
                    Nextctrl = ((MyShapes == null) ? (0) : MyShapes.Length) - 1;
                    i = Prevctrl;
                    if (Nextctrl >= i)
                    {
                        Nextctrl++;
                        do
                        {
                            {
                                Prevctrl3 = 0;
                                Nextctrl3 = ((MyShapes[i].ThePoints == null) ? (0) : MyShapes[i].ThePoints.Length) - 1;
                                j = Prevctrl3;
                                if (Nextctrl3 >= j)
                                {
                                    Nextctrl3++;
                                    do
                                    {
                                        MyShapes[i].ThePoints[j].X = (float)(MyShapes[i].ThePoints[j].X + TheCorners[0].X / FZoom);
                                        MyShapes[i].ThePoints[j].Y = (float)(MyShapes[i].ThePoints[j].Y + TheCorners[0].Y / FZoom);
                                        j++;
                                    }
                                    while (j != Nextctrl3);
                                }

                            }

                            MyShapes[i].TextOutPoint.X = (float)(MyShapes[i].TextOutPoint.X + TheCorners[0].X / FZoom);

                            MyShapes[i].TextOutPoint.Y = (float)(MyShapes[i].TextOutPoint.Y + TheCorners[0].Y / FZoom);

                            i++;
                        }
                        while (i != Nextctrl);
                    }

                }

                {
                    // These points are instead scaled by FZoom and then offset by the corner,
                    // unlike the shape points above. With a point of (10,5), zoom 2 and corner
                    // (150,130), the result is (170,140).
                    Prevctrl0 = 0;
                    Nextctrl0 = ((TheMyPoints == null) ? (0) : TheMyPoints.Length) - 1;
                    k = Prevctrl0;
                    if (Nextctrl0 >= k)
                    {
                        Nextctrl0++;
                        do
                        {
                            TheMyPoints[k].X = (float)(TheMyPoints[k].X * FZoom + TheCorners[0].X);
                            TheMyPoints[k].Y = (float)(TheMyPoints[k].Y * FZoom + TheCorners[0].Y);
                            k++;
                        }
                        while (k != Nextctrl0);
                    }

                }
                // The combined shape takes the four corners as its points and the converted points
                // as its link points.
                WorkingShape = new TMyCombine(this);
                {
                    Prevctrl = 0;
                    Nextctrl = ((TheCorners == null) ? (0) : TheCorners.Length) - 1;
                    i = Prevctrl;
                    if (Nextctrl >= i)
                    {
                        Nextctrl++;
                        do
                        {
                            WorkingShape.AddPoint(TheCorners[i]);
                            i++;
                        }
                        while (i != Nextctrl);
                    }

                }

                {
                    Prevctrl0 = 0;
                    Nextctrl0 = ((TheMyPoints == null) ? (0) : TheMyPoints.Length) - 1;
                    k = Prevctrl0;
                    if (Nextctrl0 >= k)
                    {
                        Nextctrl0++;
                        do
                        {
                            WorkingShape.AddLinkPoint(TheMyPoints[k]);
                            k++;
                        }
                        while (k != Nextctrl0);
                    }

                }
                WorkingShape.ShapeNo = (uint)GetShapesCount();
                WorkingShape.ShapeId = (uint)NextShapeId;
                WorkingShape.LayerID = FCurrentLayerId;
                // The name uses the ShapeId just set, for example "Shape12".
                WorkingShape.Name = "Shape" + SysUtils.IntToStr(WorkingShape.ShapeId);
                WorkingShape.CenterPoint = WorkingShape.ComputeCenterPoint();
                WorkingShape.TextOutPoint.X = WorkingShape.CenterPoint.X;
                // The text position sits at the centre X, 10 units below the shape's bottom edge.
                WorkingShape.TextOutPoint.Y = (float)(WorkingShape.GetRightBottom().Y + 10);

                WorkingShape.UserData.Assign(TheUserData);
                if (AddShape(WorkingShape, false, false))
                {
                    {
                        // Children are added only after the combined shape, so each ParentShapeNo
                        // names a shape already in MyShapes. Because the combine's AddShape
                        // advanced NextShapeId, child ids follow it: with combine 12, the children
                        // get 13, 14 and so on.
                        Nextctrl = 0;
                        Nextctrl0 = ((MyShapes == null) ? (0) : MyShapes.Length) - 1;
                        j = Nextctrl;
                        if (Nextctrl0 >= j)
                        {
                            Nextctrl0++;
                            do
                            {
                                // TMyGroup entries are skipped, so they get no copy and no entry
                                // in ChildShapesNo.
                                if (!(MyShapes[j] is TMyGroup))
                                {
                                    // A new shape of the same class, owned by OwnerCAD, takes the
                                    // library shape's data through AssignAShape.
                                    AShape = CreateShapeByName(TMyShape.ClassName(Elrevia.Delphi.TObjectHelper.ClassType(MyShapes[j]) as TMyShape.ShapeClassRef), OwnerCAD);
                                    AShape.AssignAShape(MyShapes[j]);
                                    AShape.Name =
                                        "Shape" + SysUtils.IntToStr(NextShapeId);
                                    AShape.ShapeNo = (uint)(GetShapesCount());
                                    AShape.ShapeId = (uint)NextShapeId;
                                    AShape.ParentShapeNo = (int)(WorkingShape.ShapeNo);
                                    AShape.Info = MyShapes[j].Info;
                                    AShape.CenterPoint = AShape.ComputeCenterPoint();
                                    AddShape(AShape, false, false);
                                    // The array grows by one, since length - 1 + 2 equals length +
                                    // 1. An empty array becomes length 1, and the child's ShapeNo
                                    // goes into index 0.
                                    WorkingShape.ChildShapesNo = Elrevia.Delphi.ArrayRoutines.SetLength<uint>(WorkingShape.ChildShapesNo, ((((WorkingShape.ChildShapesNo == null) ? (0) : WorkingShape.ChildShapesNo.Length) - 1) + 2));
                                    WorkingShape.ChildShapesNo[((WorkingShape.ChildShapesNo == null) ? (0) : WorkingShape.ChildShapesNo.Length) - 1] = AShape.ShapeNo;
                                }

                                j++;
                            }
                            while (j != Nextctrl0);

                        }

                    }
                    if (this.FOnShapeAdded != null)
                    {
                        this.FOnShapeAdded(ref WorkingShape, GetShapesCount());
                    }

                    // Only the combined shape goes into the undo list; its children are not
                    // listed.
                    PushtoUndoRedoShapeList(new TMyShape[1] { WorkingShape }, "ACT_ADD");
                    RemoveAllWorkingShapes();
                    AddWorkingShapes(WorkingShape);
                    TheShapeId = (int)(WorkingShape.ShapeId);

                }
                // This cleanup runs whether or not the combined shape was added.
                WorkingShape = null;
                Invalidate();
                TheMyPoints = Elrevia.Delphi.ArrayRoutines.SetLength<TMyPoint>(TheMyPoints, 0);
                MyShapes = Elrevia.Delphi.ArrayRoutines.SetLength<TMyShape>(MyShapes, 0);
                TheUserData.Free();
            }

            return TheShapeId;
        }

         #endregion AddME

        #region Align
        /// <summary>
        /// Skipped when exactly one shape is selected. The base rect bounds the whole selection,
        /// and each shape moves down by base bottom minus its own bottom, scaled by FZoom. With
        /// base bottom 120, shape bottom 90 and zoom 2, dy is 60. With no selection the loops do
        /// nothing, but the undo push and repaint still run.
        /// </summary>
        public void AlignBottom()
        {

            TMyRect TheBaseRect;
            if (GetWorkingShapesCount() != 1)
            {
                // The selection is recorded for undo before any shape moves.
                PushtoUndoRedoShapeList(this.WorkingShapes, "ACT_CHANGE");
                {
                    int i, Prevctrl, Nextctrl;
                    TMyShape AShape;
                    TheBaseRect = GetShapesLTRB(WorkingShapes);
                    Prevctrl = 0;
                    Nextctrl = GetWorkingShapesCount() - 1;
                    i = Prevctrl;
                    if (Nextctrl >= i)
                    {
                        Nextctrl++;
                        do
                        {
                            AShape = this.WorkingShapes[i];
                            TMyRect TheRect = GetShapesLTRB(new TMyShape[1] { AShape });
                            DragChangeValueDxDyforShapes(AShape, 0, (TheBaseRect.Bottom - TheRect.Bottom) * FZoom);
                            i++;
                        }
                        while (i != Nextctrl);
                    }

                }
                {
                    // Links are updated in a separate pass, after every shape has moved, so each
                    // update sees the final positions.
                    int i, Prevctrl, Nextctrl;
                    TMyShape AShape;
                    Prevctrl = 0;
                    Nextctrl = GetWorkingShapesCount() - 1;
                    i = Prevctrl;
                    if (Nextctrl >= i)
                    {
                        Nextctrl++;
                        do
                        {
                            AShape = this.WorkingShapes[i];
                            ChangeLinkShapes(AShape);
                            i++;
                        }
                        while (i != Nextctrl);
                    }

                }
                Invalidate();
            }

        }

        /// <summary>
        /// Moves each selected shape horizontally so its own centre point sits on the middle of the
        /// selection's bounds. With Left 10 and Right 50 the target X is 30. Skipped when exactly
        /// one shape is selected.
        /// </summary>
        public void AlignHorizontalCenter()
        {
            {
                int i, Prevctrl, Nextctrl;
                TMyShape AShape;
                if (GetWorkingShapesCount() != 1)
                {
                    PushtoUndoRedoShapeList(this.WorkingShapes, "ACT_CHANGE");
                    //将区域设置为最小包容矩形，赋给变量MinRect
                    TMyRect MinRect = GetShapesLTRB(WorkingShapes);
                    float MyCenter = (float)((MinRect.Right - MinRect.Left) / 2d + MinRect.Left);
                    //把图元的位置设在最小包容矩形
                    Prevctrl = 0;
                    Nextctrl = GetWorkingShapesCount() - 1;
                    i = Prevctrl;
                    if (Nextctrl >= i)
                    {
                        Nextctrl++;
                        do
                        {
                            AShape = this.WorkingShapes[i];
                            // The delta uses the shape's centre point, not its bounding box: a
                            // centre at X 22 with target 30 and zoom 2 gives dx = 16.
                            DragChangeValueDxDyforShapes(AShape, (MyCenter - AShape.GetCenterPoint().X) * FZoom, 0);
                            i++;
                        }
                        while (i != Nextctrl);
                    }

                    {
                        Prevctrl = 0;
                        Nextctrl = GetWorkingShapesCount() - 1;
                        i = Prevctrl;
                        if (Nextctrl >= i)
                        {
                            Nextctrl++;
                            do
                            {
                                AShape = this.WorkingShapes[i];
                                ChangeLinkShapes(AShape);
                                i++;
                            }
                            while (i != Nextctrl);
                        }

                    }
                    Invalidate();
                }
            }

        }

        /// <summary>
        /// Moves each shape right or left so its left edge matches the selection's leftmost edge.
        /// With base left 10, shape left 40 and zoom 1, dx is -30.
        /// </summary>
        public void AlignLeft()
        {

            TMyRect TheBaseRect;
            if (GetWorkingShapesCount() != 1)
            {
                PushtoUndoRedoShapeList(this.WorkingShapes, "ACT_CHANGE");
                {
                    int i, Prevctrl, Nextctrl;
                    TMyShape AShape;
                    TheBaseRect = GetShapesLTRB(WorkingShapes);
                    Prevctrl = 0;
                    Nextctrl = GetWorkingShapesCount() - 1;
                    i = Prevctrl;
                    if (Nextctrl >= i)
                    {
                        Nextctrl++;
                        do
                        {
                            AShape = this.WorkingShapes[i];
                            TMyRect TheRect = GetShapesLTRB(new TMyShape[1] { AShape });
                            DragChangeValueDxDyforShapes(AShape, (TheBaseRect.Left - TheRect.Left) * FZoom, 0);
                            i++;
                        }
                        while (i != Nextctrl);
                    }

                }
                {
                    int i, Prevctrl, Nextctrl;
                    TMyShape AShape;
                    Prevctrl = 0;
                    Nextctrl = GetWorkingShapesCount() - 1;
                    i = Prevctrl;
                    if (Nextctrl >= i)
                    {
                        Nextctrl++;
                        do
                        {
                            AShape = this.WorkingShapes[i];
                            ChangeLinkShapes(AShape);
                            i++;
                        }
                        while (i != Nextctrl);
                    }

                }
                Invalidate();
            }

        }

        /// <summary>
        /// Moves each shape so its right edge matches the selection's rightmost edge, scaling the
        /// difference by FZoom. It uses the same undo-first and links-last order as AlignLeft.
        /// </summary>
        public void AlignRight()
        {
            {
                int i, Prevctrl, Nextctrl;
                TMyShape AShape;
                TMyRect TheBaseRect;
                if (GetWorkingShapesCount() != 1)
                {
                    PushtoUndoRedoShapeList(this.WorkingShapes, "ACT_CHANGE");
                    TheBaseRect = GetShapesLTRB(WorkingShapes);
                    Prevctrl = 0;
                    Nextctrl = GetWorkingShapesCount() - 1;
                    i = Prevctrl;
                    if (Nextctrl >= i)
                    {
                        Nextctrl++;
                        do
                        {
                            AShape = this.WorkingShapes[i];
                            TMyRect TheRect = GetShapesLTRB(new TMyShape[1] { AShape });
                            DragChangeValueDxDyforShapes(AShape, (TheBaseRect.Right - TheRect.Right) * FZoom, 0);
                            i++;
                        }
                        while (i != Nextctrl);
                    }

                    {
                        Prevctrl = 0;
                        Nextctrl = GetWorkingShapesCount() - 1;
                        i = Prevctrl;
                        if (Nextctrl >= i)
                        {
                            Nextctrl++;
                            do
                            {
                                AShape = this.WorkingShapes[i];
                                ChangeLinkShapes(AShape);
                                i++;
                            }
                            while (i != Nextctrl);
                        }

                    }
                    Invalidate();
                }
            }

        }

        /// <summary>
        /// Moves each shape so its top edge matches the selection's topmost edge. With base top 5,
        /// shape top 25 and zoom 2, dy is -40.
        /// </summary>
        public void AlignTop()
        {

            TMyRect TheBaseRect;
            if (GetWorkingShapesCount() != 1)
            {
                PushtoUndoRedoShapeList(this.WorkingShapes, "ACT_CHANGE");
                {
                    int i, Prevctrl, Nextctrl;
                    TMyShape AShape;
                    TheBaseRect = GetShapesLTRB(WorkingShapes);
                    Prevctrl = 0;
                    Nextctrl = GetWorkingShapesCount() - 1;
                    i = Prevctrl;
                    if (Nextctrl >= i)
                    {
                        Nextctrl++;
                        do
                        {
                            AShape = this.WorkingShapes[i];
                            TMyRect TheRect = GetShapesLTRB(new TMyShape[1] { AShape });
                            DragChangeValueDxDyforShapes(AShape, 0, (TheBaseRect.Top - TheRect.Top) * FZoom);
                            i++;
                        }
                        while (i != Nextctrl);
                    }

                }
                {
                    int i, Prevctrl, Nextctrl;
                    TMyShape AShape;
                    Prevctrl = 0;
                    Nextctrl = GetWorkingShapesCount() - 1;
                    i = Prevctrl;
                    if (Nextctrl >= i)
                    {
                        Nextctrl++;
                        do
                        {
                            AShape = this.WorkingShapes[i];
                            ChangeLinkShapes(AShape);
                            i++;
                        }
                        while (i != Nextctrl);
                    }

                }
                Invalidate();
            }

        }

        /// <summary>
        /// Vertical counterpart of AlignHorizontalCenter: each shape's centre Y moves to the middle
        /// between the bounds' Top and Bottom. With Top 0 and Bottom 80 the target Y is 40.
        /// </summary>
        public void AlignVerticalCenter()
        {
            {
                int i, Prevctrl, Nextctrl;
                TMyShape AShape;
                if (GetWorkingShapesCount() != 1)
                {
                    PushtoUndoRedoShapeList(this.WorkingShapes, "ACT_CHANGE");
                    //将区域设置为最小包容矩形，赋给变量MinRect
                    TMyRect MinRect = GetShapesLTRB(WorkingShapes);
                    float MyCenter = (float)((MinRect.Bottom - MinRect.Top) / 2d + MinRect.Top);
                    //把图元的位置设在最小包容矩形
                    Prevctrl = 0;
                    Nextctrl = GetWorkingShapesCount() - 1;
                    i = Prevctrl;
                    if (Nextctrl >= i)
                    {
                        Nextctrl++;
                        do
                        {
                            AShape = this.WorkingShapes[i];
                            DragChangeValueDxDyforShapes(AShape, 0, (MyCenter - AShape.GetCenterPoint().Y) * FZoom);
                            i++;
                        }
                        while (i != Nextctrl);
                    }

                    {
                        Prevctrl = 0;
                        Nextctrl = GetWorkingShapesCount() - 1;
                        i = Prevctrl;
                        if (Nextctrl >= i)
                        {
                            Nextctrl++;
                            do
                            {
                                AShape = this.WorkingShapes[i];
                                ChangeLinkShapes(AShape);
                                i++;
                            }
                            while (i != Nextctrl);
                        }

                    }
                    Invalidate();
                }
            }

        }

        #endregion Align

        #region AreIt
        /// <summary>
        /// True only when both shapes are non-null and share the same ParentShapeNo, which must be
        /// above -1. Shapes without a parent (-1) are never siblings, and a null argument gives
        /// false.
        /// </summary>
        public bool areTheyBrother([In] TMyShape AShape, [In] TMyShape BShape)
        {
            bool TempResult = default(bool);
            if ((object)AShape != null && (object)BShape != null)
            {
                if (AShape.ParentShapeNo > -1 && BShape.ParentShapeNo > -1 && AShape.ParentShapeNo == BShape.ParentShapeNo)
                {
                    TempResult = true;
                }
                else
                {
                    TempResult = false;
                }

            }

            return TempResult;
        }

        #endregion AreIt

        #region BringToFront ShapeDataForm

        /// <summary>
        /// Swaps AShape forward past each following single or root shape until
        /// GetNextSingleorRootShape finds none after it.
        /// </summary>
        public void BringToFront(TMyShape AShape,[System.Runtime.InteropServices.Optional, DefaultParameterValue(true)]bool NeedSave)
        {
            if ((object)AShape != null)
            {
                TMyShape MyShape =
                    GetNextSingleorRootShape((int)AShape.ShapeNo);
                if ((object)MyShape != null)
                {
                    
                    // Each lookup starts from AShape.ShapeNo, so the loop ends only because
                    // SwapShape moves AShape's number forward.
                    do
                    {
                        SwapShape(AShape, MyShape);
                        MyShape =
                            GetNextSingleorRootShape((int)AShape.ShapeNo);
                    }
                    while ((object)MyShape != null);
                }

                // The repaint, and the undo entry when NeedSave is set, happen even when no swap
                // took place.
                Invalidate();
                if(NeedSave)
                {
                    this.PushtoUndoRedoShapeList(new TMyShape[1] { AShape }, "ACT_BRINGTOFRONT");
                }
            }

        }

        /// <summary>
        /// Makes at most one swap, with the next single or root shape. It repaints and records undo
        /// only when such a shape exists.
        /// </summary>
        public void BringToFrontByStep(TMyShape AShape,
                                        [System.Runtime.InteropServices.Optional, DefaultParameterValue(true)]bool NeedSave
                                        )
        {
            if ((object)AShape != null)
            {
                TMyShape MyShape =
                    GetNextSingleorRootShape((int)AShape.ShapeNo);
                if ((object)MyShape != null)
                {
                    SwapShape(AShape, MyShape);
                    Invalidate();
                    if(NeedSave)
                    {
                        this.PushtoUndoRedoShapeList(new TMyShape[1] { AShape }, "ACT_BRINGTOFRONTBYSTEP");
                    }
                }
            }
        }
        #endregion BringToFront
    }
}
