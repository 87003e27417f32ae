/*
 * Finishes mouse gestures on the CAD drawing control and provides moving, new-layer and paste
 * operations. MouseUp acts only while bMouseDown is set and uses the shared press point msOrgPt,
 * the release point msMovPt, WorkingShape/WorkingShapes and the current FActionTool to decide what
 * the gesture meant. Depending on that tool it completes a new shape, selects shapes by region,
 * resizes, drags, rotates, moves a text anchor, or removes or inserts a polyline/polygon node.
 * Most edits push an undo entry before changing shapes and then update linked shapes. Move applies
 * the same drag routine from code, NewLayer appends a uniquely named layer, and Paste clones the
 * shapes held in memory and renumbers them.
 */
#region 命名空间
using System;
using System.Runtime.InteropServices;

using Elrevia.Delphi;
using Elrevia.Vcl;
using Elrevia.Vcl.Units;

using CAD.Units;
#endregion
namespace CAD
{
	/// <summary>
	/// Represents the Delphi TMyCAD class.
	/// </summary>
	public partial class TMyCAD : TGraphicControl
	{
        /// <summary>
		/// 鼠标抬起
		/// </summary>
		public override void MouseUp(TMouseButton  Button,TShiftState  Shift,int  X,int  Y)
		{
            // Only a press recorded as active is finished here; otherwise control goes straight to
            // the base handler.
            if (bMouseDown)
			{
				msMovPt = Elrevia.Vcl.Units.Types.Point(X,Y);
				if (ChildWorkingShape != null)
				{
					// Pressing and releasing at the same pixel over a child shape makes that child
					// the only working shape. Because this branch returns early, it must clear
					// bMouseDown and release the cursor clip itself. Any movement drops the child
					// selection instead.
					if (((msOrgPt.X == msMovPt.X) && (msOrgPt.Y == msMovPt.Y)))
					{
						WorkingShape = ChildWorkingShape;
						RemoveAllWorkingShapes();
						AddWorkingShapes(WorkingShape);
						if (FOnChildShapeSelected != null)
						{
							FOnChildShapeSelected(WorkingShape);
						}
						
			
						bMouseDown = false;

						ReleaseCursorClipArea();
						
						// The tool is forced to selecting here rather than restored from
						// LastAction.
						FActionTool = TActionTools.dtSelecting;
						SelectAllWorkingShapes();
						this.Invalidate();
						return ;				
					}
					else
					{
						ChildWorkingShape = null;	
					}
				}
				switch (FActionTool)
				{
					case TActionTools.dtClose:
						break;
						/* 画图 */
					case TActionTools.dtDrawing:
						// Only a left-button release can finish a shape. The point is snapped
						// first and then constrained by Shift to a square or to
						// horizontal/vertical.
						if (Button == TMouseButton.mbLeft)
						{
							Global_Changed = true;
							
							SnapXY(ref msMovPt.X, ref msMovPt.Y);
							
							DrawMakeSquareorHV(Shift,WorkingShape,msOrgPt,ref msMovPt);

                            // Shapes that need more clicks stay unfinished, and WorkingShape stays
                            // in place for the next release.
                            if (WorkingShape.IsDrawingFinished(Button, msMovPt))
							{
								// ShapeNo is the shape count before the add, so with 5 shapes it
								// becomes 5. The name comes from ShapeId, so id 12 gives
								// "Shape12".
								WorkingShape.ShapeNo = (uint) GetShapesCount();
								WorkingShape.ShapeId = (uint) NextShapeId;
								
                                WorkingShape.Name = "Shape" + SysUtils.IntToStr((Int64) WorkingShape.ShapeId);
								SetCommonShapeProperty(ref WorkingShape);
								SetShapeByStyle(this, ref WorkingShape);
								// The undo entry, working selection and added event happen only
								// when AddShape reports success.
								if (AddShape(WorkingShape, false, false))
								{
									PushtoUndoRedoShapeList(new TMyShape[] {WorkingShape}, "ACT_ADD");
										
									RemoveAllWorkingShapes();
									
									AddWorkingShapes(WorkingShape);
									WorkingShape.Drawed(msOrgPt,ref msMovPt);
									if (FOnShapeAdded != null)
									{
										FOnShapeAdded(ref WorkingShape,GetShapesCount());
									}
									
									// Cleared after the event, which receives the shape by ref, so
									// the next press starts a new shape.
									WorkingShape = null;
									
									// With FReturnToSelecting set, each finished shape switches
									// the control back to LastAction and the selecting tool.
									if (FReturnToSelecting)
									{
										if (FOnActionToolToSelecting != null)
										{
											FOnActionToolToSelecting();
										}
										
										FActionTool = LastAction;
										FShapeTool = TDrawTool.SpSelecting;
									}
									

									this.Invalidate();
														
								}
												
								// 画图结束 
								
							}
						}
					

						
						break;

					case TActionTools.dtSelecting:
					case  TActionTools.dtRotateSelecting:
						// Region selection adds every visible shape without a parent that lies in
						// the rectangle from press to release. Child shapes are never picked this
						// way. When FOperateAllLayer is off, the match is limited to
						// CurrentLayerId.
						if (FOperateAllLayer)
						{
                            for (int i = 0; i <= GetShapesCount() - 1; i++)
							{
								if (!(MyShapes[i].HasParentShape())
                                    && IsInRegion(msOrgPt, msMovPt, MyShapes[i])
                                    && MyShapes[i].Visible)
								{
									AddWorkingShapes(MyShapes[i]);
								}
							}
						}
						else
						{
                            for (int i = 0; i <= GetShapesCount() - 1; i++)
							{
                                if (MyShapes[i].LayerID == CurrentLayerId
                               && !(MyShapes[i].HasParentShape())
                               && IsInRegion(msOrgPt, msMovPt, MyShapes[i])
                               && MyShapes[i].Visible)
                                {
                                    AddWorkingShapes(MyShapes[i]);
                                }
							}
						}
						
						SelectAllWorkingShapes();
						
						this.Invalidate();
													
						break;

					case TActionTools.dtResizing:
						Global_Changed = true;
						
						SnapXY(ref msMovPt.X,ref msMovPt.Y);
						
						// The undo entry is pushed before any change, so undoing restores the
						// pre-resize geometry.
						PushtoUndoRedoShapeList(new TMyShape[] {WorkingShape}, "ACT_CHANGE" );
						
						// Except for link lines, the anchor is reset to the zoomed position of the
						// selected hot point, so the resize is measured from that handle rather
						// than from where the press landed.
						if (!(WorkingShape is TMyLinkLine))
						{
							msOrgPt = Units.CAD.MyPtToPt(WorkingShape.GetPointInZoom(WorkingShape.SelectedHotId));
						}
						
						ResizeMakeSquareorHV(Shift,WorkingShape,msOrgPt,ref msMovPt);
						
						SizeChangeValueforShapes(WorkingShape,Units.CAD.PtToMyPt(msOrgPt),Units.CAD.PtToMyPt(msMovPt));
						

						ChangeLinkShapes(WorkingShape);

						FActionTool = LastAction;
						this.Invalidate();
						
						if (FOnShapeMouseResized != null)
						{
							FOnShapeMouseResized(WorkingShape,GetPointByMode(msOrgPt), GetPointByMode(msMovPt));
						}

															
						break;

					case TActionTools.dtDragging:
						Global_Changed = true;
						TPoint pt = new TPoint();
						float Dx = 0;
						float Dy = 0;					
						
						// The release point is first adjusted for the drag mode, then Dx/Dy are
						// taken from it.
						GetMousePointbyDragMode(msOrgPt,ref msMovPt);
						
						Units.CAD.GetDxDy(msOrgPt,msMovPt,ref Dx,ref Dy);
						
						// A zero offset adds no undo entry and changes nothing, but the tool is
						// still restored and the dragged event still fires.
						if ((Dx != 0) || (Dy != 0))
						{
							// With snapping on, the working shapes' zoomed bounding rectangle is
							// shifted by the raw mouse offset and SnapRect adjusts X and Y. For
							// example, a press at (100,100) and release at (113,107) shifts the
							// rectangle by (13,7) before snapping. Dx/Dy are then recomputed from
							// the snapped point.
							if ((FSnap) || (FSnapShape))
							{
								TRect SRect = Units.CAD.myRecttoRect(GetShapesLTRBinZoom(WorkingShapes));
								Elrevia.Vcl.Units.Types.OffsetRect(ref SRect, X - msOrgPt.X, Y - msOrgPt.Y);
								SnapRect(SRect, ref X,ref  Y);
								pt.X = X; pt.Y = Y;
								msMovPt = pt;
								
								
							}
							Units.CAD.GetDxDy(msOrgPt,msMovPt,ref Dx,ref Dy);

							// One undo entry covers the whole working set, taken before any shape
							// moves.
							PushtoUndoRedoShapeList(WorkingShapes, "ACT_CHANGE" );

                            for (int i = 0; i <= GetWorkingShapesCount() - 1; i++)
							{
								DragChangeValueDxDyforShapes(WorkingShapes[i], Dx, Dy);
							}
						

                            // Links are updated in a second pass, after every working shape has
                            // moved, so each link sees final positions.
                            for (int i = 0; i <= GetWorkingShapesCount() - 1; i++)
							{
								ChangeLinkShapes(WorkingShapes[i]);
							}
						
						}
								 
					
						FActionTool = LastAction;
						this.Invalidate();
						
						if (FOnShapeMouseDragged != null)
						{
							FOnShapeMouseDragged(WorkingShape,GetPointByMode(msOrgPt), GetPointByMode(msMovPt));
						}

						break;

					case TActionTools.dtDraggingTextoutPoint:
						Global_Changed = true;
						
						// Dividing by FZoom stores the unzoomed position. A release x of 300 at
						// zoom 1.5 becomes 200.
						WorkingShape.TextOutPoint.X = (float) (this.msMovPt.X/FZoom);
						WorkingShape.TextOutPoint.Y = (float) (this.msMovPt.Y/FZoom);
						
				
						this.FActionTool = this.LastAction;
						this.Invalidate();
						
						break;

					case TActionTools.dtRotating:
						Global_Changed = true;
						TMyPoint MyPoint; 
						
						double MyAngle;
						
						
						PushtoUndoRedoShapeList(new TMyShape[] {WorkingShape} , "ACT_CHANGE");
						
						// A child shape rotates about its root parent's centre, otherwise about
						// its own. The angle is taken from press to release as seen from the
						// zoomed centre.
						if (WorkingShape.HasParentShape())
						{
                            MyPoint = this.GetRootParentShape(WorkingShape).GetCenterPoint();
						}

						else
						{
							MyPoint = WorkingShape.GetCenterPoint();
						}

						MyAngle = WorkingShape.GetRotatedAngle(Units.CAD.PtToMyPt(msOrgPt),Units.CAD.PtToMyPt(msMovPt),WorkingShape.ZoomedValuePt(MyPoint));
						
						RotateChangeValueforShapes(WorkingShape,MyPoint,MyAngle);						
				
						ChangeLinkShapes(WorkingShape);
						
						FActionTool = LastAction;
						this.Invalidate();
						
						if (FOnShapeMouseRotated != null)
						{
							FOnShapeMouseRotated(WorkingShape,GetPointByMode(msOrgPt), GetPointByMode(msMovPt));
						}

						
					
						break;

					// The result code in APointIndex works as follows: -9 means nothing was done
					// and no event fires, -8 means too few points, -7 means the polygon's last
					// point was hit and kept, and any other value is the index removed.
					case TActionTools.dtPolylinePolygonPointRemoving:
						int AWorkingShapeIndex;
						int APointIndex;
					
						APointIndex = - 9;
						AWorkingShapeIndex = - 1;
						// The length minus 1 below 1 means removal runs only when the working set
						// holds zero or one shape.
						if (((WorkingShapes != null ? WorkingShapes.Length : 0) - 1) < 1)
						{
                            for (int i = 0; i <= (WorkingShapes != null ? WorkingShapes.Length : 0) - 1; i++)
							{
								if ((WorkingShapes[i] is TMyPolygon) || (WorkingShapes[i] is TMyPolyLine))
								{
									int AID = WorkingShapes[i].InWhichHot(msOrgPt);
									
									if (AID > - 1)
									{
										if (WorkingShapes[i] is TMyPolygon)
										{
											// A polygon must have more than 4 points before one is
											// removed.
											if (WorkingShapes[i].GetPointsCount() > 4)
											{
												APointIndex = AID;
												AWorkingShapeIndex = i;
                                             
												// Hitting the polygon's last index removes nothing
												// and reports -7.
												if ((AID == (WorkingShapes[i].GetPointsCount() - 1)))
												{
													APointIndex = - 7;
												}
												else
												{
													PushtoUndoRedoShapeList(new TMyShape[]{WorkingShapes[i]} , "ACT_CHANGE" );
                                                    
													Units.CAD.RemovePoint(AID,ref WorkingShapes[i].ThePoints);
												}
                                                

												// After removing point 0, the last point is set to
												// the new first point, so the closing point matches
												// the start.
												if (AID == 0)
												{
                                                    
													WorkingShapes[i].SetPoint(WorkingShapes[i].GetPointsCount() - 1,WorkingShapes[i].GetPoint(0));

												}
												
											}
											else
											{
												APointIndex = - 8;
												AWorkingShapeIndex = i;
											}
										}
										else if (WorkingShapes[i] is TMyPolyLine)
										{
											APointIndex = AID;
											AWorkingShapeIndex = i;
                                        
											// A polyline keeps at least 2 points. At exactly 2
											// nothing is removed and -8 is reported.
											if (WorkingShapes[i].GetPointsCount() > 2)
											{
												PushtoUndoRedoShapeList(new TMyShape[]{WorkingShapes[i]} , "ACT_CHANGE" );
                                                
												Units.CAD.RemovePoint(AID,ref WorkingShapes[i].ThePoints);

											}
											else
											{
												APointIndex = - 8;
											}
											
										}
									}

									
								}
								
							}
						}
					
						this.Invalidate();
						
						
							
						// The event fires for any code other than -9, including the -7 and -8
						// cases where no point was removed.
						if ((APointIndex != - 9) && (FOnNodeDeleted != null))
						{
							FOnNodeDeleted(ref WorkingShapes[AWorkingShapeIndex],APointIndex);
						}
						break;
					

					case TActionTools.dtPolylinePolygonPointAdding:
						int index = - 1;
						
                        for (int i = 0; i <= (WorkingShapes != null ? WorkingShapes.Length : 0) - 1; i++)
						{
							if ((WorkingShapes[i] is TMyPolygon) || (WorkingShapes[i] is TMyPolyLine))
							{
								if (((TMyPolyLine) WorkingShapes[i]).IsClickedMeBeforeWhichPoint(ref index,msMovPt) && (index > - 1))
								{
									PushtoUndoRedoShapeList( new TMyShape[] {WorkingShapes[i]} , "ACT_CHANGE");
									
									// The release point is divided by FZoom so the inserted node
									// is stored unzoomed, before the index found by the hit test.
									TMyPoint MyPoint1 = Units.CAD.MyPoint(Convert.ToSingle(Units.CAD.PtToMyPt(msMovPt).X/FZoom), Convert.ToSingle(Units.CAD.PtToMyPt(msMovPt).Y/FZoom));
									
									Units.CAD.InsertAPointBeforeId(MyPoint1,index,ref WorkingShapes[i].ThePoints);
									
									this.Invalidate();
								
									if (this.FOnNodeAdded != null)
									{
										this.FOnNodeAdded(ref this.WorkingShapes[i],index);
									}
								}
							}
						}
					
					break;


				}
				// Common end of every tool case: the press is over and the cursor clip is
				// released.
				bMouseDown = false;
			
				ReleaseCursorClipArea();

			}
			
			
			// The base handler runs whether or not a press was active.
			base.MouseUp(Button,Shift,X,Y);



		}
		
		/// <summary>
		/// 移动图形
		/// </summary>
		public void Move(TMyShape AShape, [Extended] double Dx, [Extended] double Dy)
		{
			// The event fires before the shape changes and receives the offsets as floats. Linked
			// shapes follow the move.
			if (FOnShapeCodeDragging != null) FOnShapeCodeDragging(AShape,(float)Dx,(float)Dy);

			DragChangeValueDxDyforShapes(AShape, Dx, Dy);

			ChangeLinkShapes(AShape);
			
			this.Invalidate();
						
		}


        /// <summary>
		/// 新层/图册
		/// </summary>
		public int NewLayer( string ALayerName, [DefaultParameterValue(true)] bool aVisible)
		{
			int Result;

			// A layer name that already exists, compared case-sensitively, returns -1 and changes
			// nothing.
			for (int i = 0; i <= GetLayersCount() - 1; i++)
			{
				if (MyLayers[i].LayerName == ALayerName)
				{
					Result = (- 1);
					return Result;
				}
			}

			// The array grows by one, and the new layer becomes the current layer. NextLayerId is
			// incremented only after the event, so with NextLayerId 3 the layer, the return value
			// and the event all use 3, and the next layer gets 4.
			MyLayers = DynamicArrayUtils.SetLength(MyLayers,GetLayersCount() + 1);

			MyLayers[GetLayersCount() - 1].LayerName = ALayerName;
			MyLayers[GetLayersCount() - 1].LayerId = NextLayerId;
			MyLayers[GetLayersCount() - 1].Visible = aVisible;
			Result = NextLayerId;
			FCurrentLayerId = NextLayerId;
			
			if (FOnNewLayer != null)
			{
				FOnNewLayer(NextLayerId,ALayerName,aVisible);
			}

			NextLayerId = NextLayerId + 1;
		
			return Result;
		}

        /// <summary>
        /// 粘贴
        /// </summary>
		public  void Paste()
		{
			int ShapeCount;
			
			RemoveAllWorkingShapes();

			ShapeRenumberRecord LinkLineTemp = new ShapeRenumberRecord();
			TMyShape AShape;

			TMyShape[] PasteShapes = new TMyShape[0];
			
			// The first pass strips links, link-line sources and link-line targets whose shape
			// number GetOldShapeNo cannot find (-1). It edits MemShapes in place, so later pastes
			// see the stripped links.
			for (int i = 0; i <= GetMemShapesCount() - 1; i++)
			{
				if (MemShapes[i].HasLinkShapes())
				{
                    for (int j = 0; j <= (MemShapes[i].LinkShapesNo != null ? MemShapes[i].LinkShapesNo.Length : 0) - 1; j++)
					{
						if (GetOldShapeNo(this, this.MemShapes[i].LinkShapesNo[j]) == (- 1))
						{
							Units.CAD.RemoveLinklineShape(this.MemShapes[i],(int) this.MemShapes[i].LinkShapesNo[j]);
						}
					}
				}
				
				if (MemShapes[i] is TMyLinkLine)
				{
					TMyLinkLine MemLinkLine = (TMyLinkLine) MemShapes[i];
					if ((MemLinkLine.StartSpNo > - 1) && (GetOldShapeNo(this, (uint) MemLinkLine.StartSpNo) == - 1))
					{
						MemLinkLine.RemoveSrcLink();
					}
					if ((MemLinkLine.EndSpNo > - 1) && (GetOldShapeNo(this, (uint) MemLinkLine.EndSpNo) == - 1))
					{
						MemLinkLine.RemoveDestLink();
					}
				}
				
			}

			ShapeCount = GetMemShapesCount();
		
			// The table maps the j-th memory shape's old ShapeNo to the current count plus j. With
			// 10 shapes and copies numbered 2, 5 and 7, these become 10, 11 and 12.
			LinkLineTemp.OldShapeNo = DynamicArrayUtils.SetLength(LinkLineTemp.OldShapeNo,ShapeCount);
			LinkLineTemp.NewShapeNo = DynamicArrayUtils.SetLength(LinkLineTemp.NewShapeNo,ShapeCount);

			int NewNo = GetShapesCount();

			for (int j = 0; j <= GetMemShapesCount() - 1; j++)
			{
				LinkLineTemp.OldShapeNo[j] = (int) this.MemShapes[j].ShapeNo;
				LinkLineTemp.NewShapeNo[j] = NewNo;
				NewNo = NewNo + 1;
			}

			for (int j = 0; j <= GetMemShapesCount() - 1; j++)
			{
				// Each copy is created from its source's class, takes its properties, and is
				// offset by 4,4 so it does not sit exactly on the source. It then gets a fresh
				// ShapeId and name.
				AShape = CreateShapeByName(TMyShape.ClassName(TObjectHelper.ClassType(MemShapes[j]) as TMyShape.ShapeMetaclass), null);
				AShape.AssignAShape(MemShapes[j]);
				Units.CAD.OffsetAllPoints(AShape,4,4);
				AShape.ShapeId = (uint) NextShapeId;
			
				AShape.Name = "Shape" + SysUtils.IntToStr((Int64) AShape.ShapeId);
				
				// Parent, child, link and link-line endpoint numbers are translated through the
				// table so the copies refer to each other rather than to the originals.
				if (AShape.HasParentShape())
				{
					AShape.ParentShapeNo = (int) GetNewShapeNo(ref LinkLineTemp,(uint) AShape.ParentShapeNo);
				}
				
				
				if (AShape.HasChildShapes())
				{
					UpdateShapeNoChildShape(ref LinkLineTemp,ref AShape);
				}
				
				if (AShape.HasLinkShapes())
				{
                    for (int k = 0; k <= (AShape.LinkShapesNo != null ? AShape.LinkShapesNo.Length : 0) - 1; k++)
					{
						AShape.LinkShapesNo[k] = GetNewShapeNo(ref LinkLineTemp,AShape.LinkShapesNo[k]);
					}
				}

				if (AShape is TMyLinkLine)
				{
					TMyLinkLine NewLinkLine = (TMyLinkLine) AShape;
					if (NewLinkLine.StartSpNo > - 1)
					{
						NewLinkLine.StartSpNo = (int) GetNewShapeNo(ref LinkLineTemp,(uint) NewLinkLine.StartSpNo);
					}
					if (NewLinkLine.EndSpNo > - 1)
					{
						NewLinkLine.EndSpNo = (int) GetNewShapeNo(ref LinkLineTemp,(uint) NewLinkLine.EndSpNo);
					}
				}
				
				// ShapeNo is the count before the add, matching the new number the table assigned
				// to this position.
				AShape.ShapeNo = (uint) GetShapesCount();
			
				AddShape(AShape, false, false);
				
				if (FOnShapeAdded != null)
				{
					FOnShapeAdded(ref AShape,GetShapesCount());
				}

											
				
				// Each pasted shape gets its own ACT_ADD entry. The top-level copies are also
				// collected for one grouped ACT_ADD entry after the loop.
				PushtoUndoRedoShapeList(new TMyShape[]{AShape} , "ACT_ADD");
				
				AddWorkingShapes(AShape);
				
				AddWorkingShapes(AShape);

				if (!AShape.HasParentShape())
				{
					PasteShapes = DynamicArrayUtils.SetLength(PasteShapes,(PasteShapes != null ? PasteShapes.Length : 0) - 1 + 2);
					PasteShapes[(PasteShapes != null ? PasteShapes.Length : 0) - 1] = AShape;
				}
				
			}
			
			if (((PasteShapes != null ? PasteShapes.Length : 0) - 1) > - 1)
			{
				PushtoUndoRedoShapeList(PasteShapes, "ACT_ADD");
			}

			// The renumbering table is emptied once every copy has been added.
			LinkLineTemp.OldShapeNo = DynamicArrayUtils.SetLength(LinkLineTemp.OldShapeNo,0);
			LinkLineTemp.NewShapeNo = DynamicArrayUtils.SetLength(LinkLineTemp.NewShapeNo,0);

			this.Invalidate();
		}



    }
}
