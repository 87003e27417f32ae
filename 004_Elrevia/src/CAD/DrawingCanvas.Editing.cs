using System;
using System.ComponentModel;
using System.Drawing;
using Elrevia.Delphi;
using Elrevia.Vcl;
using Elrevia.Vcl.Units;

namespace CAD
{
	public partial class DrawingCanvas : TGraphicControl
	{
		/// <summary>
		/// Disposes every saved undo/redo shape, then shrinks the list to a single reset slot
		/// rather than emptying it, so slot 0 stays available to code that indexes it.
		/// </summary>
		public void ClearAllUndoStuff()
		{
			int num = 0;
			TSavedShape[] undoRedoShapes = this.UndoRedoShapes;
			int num2 = ((undoRedoShapes != null) ? undoRedoShapes.Length : 0) - 1;
			if (num2 >= num)
			{
				int num3 = num2 + 1;
				do
				{
					this.UndoRedoShapes[num].SavedShape.Dispose();
					num++;
				}
				while (num != num3);
			}
			if (this.UndoRedoShapes != null && this.UndoRedoShapes.Length > 0)
			{
				// Keeps only the first entry; it is reinitialised below, so none of the disposed
				// shapes stay reachable through the list.
				TSavedShape[] array = new TSavedShape[1];
				Array.Copy(this.UndoRedoShapes, array, 1);
				array[0].__Initialize__();
				this.UndoRedoShapes = array;
			}
		}

		/// <summary>
		/// Only acts on a polygon that is being drawn and already has at least three points; two
		/// points cannot enclose an area.
		/// </summary>
		public void ClosePolygon()
		{
			if (this.WorkingShape is TMyPolygon && this.WorkingShape.GetPointsCount() > 2)
			{
				// Replays a click at the last mouse position and then a release on the first
				// vertex, so the normal mouse handling closes the shape at its start point.
				this.MouseDown(TMouseButton.mbLeft, default(TShiftState), this.MovePoint.X, this.MovePoint.Y);
				// MouseUp only finishes the shape when the pressed flag is set, so it is forced on
				// before the synthetic release.
				this.bMouseDown = true;
				this.MouseUp(TMouseButton.mbLeft, default(TShiftState), (int)checked((long)System.Math.Round((double)this.WorkingShape.GetPoint(0).X)), (int)checked((long)System.Math.Round((double)this.WorkingShape.GetPoint(0).Y)));
			}
		}

		/// <summary>
		/// Does nothing when nothing is selected. The previous clipboard contents in MemShapes are
		/// freed before the selection is copied in.
		/// </summary>
		public void Copy()
		{
			if (this.GetWorkingShapesCount() > 0)
			{
				TBitmap tbitmap = null;
				try
				{
					tbitmap = new TBitmap();
					TRect trect = CAD.Units.CAD.myRecttoRect(this.GetShapesLTRBinZoom(this.WorkingShapes));
					// Adds a 2-pixel margin on each side so outlines on the bounding edge are not
					// clipped. For example, a 100x50 selection gives a 104x54 bitmap.
					trect = CAD.Units.CAD.ExpandRect(trect, 2);
					tbitmap.Width = trect.Right - trect.Left;
					tbitmap.Height = trect.Bottom - trect.Top;
					int num = 0;
					int num2 = this.GetMemShapesCount() - 1;
					if (num2 >= num)
					{
						int num3 = num2 + 1;
						do
						{
							this.MemShapes[num].Free();
							num++;
						}
						while (num != num3);
					}
					this.MemShapes = new TMyShape[0];
					int num6 = 0;
					int num7 = this.GetWorkingShapesCount() - 1;
					if (num7 >= num6)
					{
						int num8 = num7 + 1;
						do
						{
							AppendShapeTree(this, this.WorkingShapes[num6]);
							// Offsets are converted from zoomed pixels back to model units. For
							// example, Left 200 at zoom 2.0 shifts each shape by 100.
							DrawShapeTreeReversed(this, this.WorkingShapes[num6], tbitmap.Canvas, (float)(trect.Left / this.FZoom), (float)(trect.Top / this.FZoom));
							num6++;
						}
						while (num6 != num8);
					}
				}
				finally
				{
					// Freed on every path, including when appending or drawing throws.
					tbitmap.Free();
				}
			}
		}

		public void CopyToClipBoardAsWmf()
		{
		}

		/// <summary>
		/// The order matters here: the layer list must exist before NewLayer("Layer0"), and the
		/// shape list before any shape is added, so both are set up first.
		/// </summary>
		public DrawingCanvas(Component AOwner) : base(AOwner)
		{
			this.FGridOperation = new TGridObject();
			this.FOperateAllLayer = true;
			this.FHotShow = true;
			this.FHotSize = 4;
			this.FCrossLine = true;
			this.FResizeEnable = true;
			this.FRotateEnable = true;
			this.FVersion = "XP.a";
			this.FDiskFileVersion = "XP.4";
			this.mcHotLinkId = -1;
			this.mcHotLinkShape = null;
			this.MyTmpBitmap = new TBitmap();
			this.FDragMode = TDragMode.dgBoth;
			this.FXYMode = TXYMode.Mode0;
			// Clears one control style bit and sets another on the VCL ControlStyle set.
			this.ControlStyle = (TControlStyle)(((uint)this.ControlStyle & ~2048u) | 64u);
			this.FReturnToSelecting = true;
			this.FBkBitmap = new TBitmap();
			this.FBkBitmapMode = TBkBitmapMode.Center;
			this.SetPageStyle(TPageStyle.A4);
			this.MyShapes = new TMyShape[0];
			this.FArrowOffset = 0;
			this.FArrowAngle = 10;
			this.FArrowLength = 30;
			this.FArrowStyle = TArrowStyle.ANone;
			this.FRotateConstraintDegree = 0;
			this.NextShapeId = 0;
			this.NextLayerId = 0;
			this.NewLayer("Layer0", true);
			this.FPageHeadFont = new TFont();
			this.FPageFootFont = new TFont();
			this.FCADFont = new TFont();
			this.FPen = new TPen();
			this.FBrush = new TBrush();
			this.FLabelXY = null;
			this.FShapeTool = TDrawTool.SpSelecting;
			this.SetColorOfBackground(Elrevia.Vcl.Units.Graphics.clWhite);
			this.FColorOfHot = Elrevia.Vcl.Units.Graphics.clGray;
			this.FUnit = TUnits.mm;
			this.FZoom = 1.0;
			this.FRatio = 1.0;
			this.FSnap = true;
			this.FSnapPixels = 4;
			this.FPageOrientation = TPrinterOrientation.poPortrait;
			this.FPrintBackground = false;
			this.FPageHeadToTop = 15;
			this.FPageFootToBottom = 15;
			this.FPrintABorder = true;
			this.FPrintABorderToBottom = 20;
			this.FPrintABorderToLeft = 20;
			this.FPrintABorderToRight = 20;
			this.FPrintABorderToTop = 20;
			this.FPageHeadAlignment = TAlignment.taCenter;
			this.FPageFootAlignment = TAlignment.taRightJustify;
			this.FLinkLineDrawStyle = TLinkLineDrawStyle.lldsHV;
			this.FShowHotLink = true;
			// Ten undo steps by default.
			this.SetUndoRedoSize(10);
			this.Global_Changed = false;
			this.IsLoading = false;
			this.FLinklineAroundShape = true;
			this.Cursor = Elrevia.Vcl.Units.Controls.crCross;
		}

		/// <summary>
		/// Ids come from NextShapeId, which is advanced only after AddShape. The default name and
		/// caption are "Shape" plus that id.
		/// </summary>
		public TMyShape CreateAddShapeByName(string MyShapeName, TMyShape CloneSourceShape = null)
		{
			TMyShape tmyShape2;
			TMyShape tmyShape = (tmyShape2 = null);
			tmyShape2 = CreateShapeByName(MyShapeName, this);
			if (CloneSourceShape != null)
			{
				tmyShape2.AssignAShape(CloneSourceShape);
			}
			tmyShape2.ShapeId = (uint)this.NextShapeId;
			tmyShape2.Name = string.Concat("Shape", Elrevia.Vcl.Units.SysUtils.IntToStr(this.NextShapeId));
			tmyShape2.Caption = tmyShape2.Name;
			this.AddShape(tmyShape2, false, false);
			this.NextShapeId++;
			tmyShape = tmyShape2;
			return tmyShape;
		}

		/// <summary>
		/// Returns the new link line's ShapeId, or -1 if an argument is invalid or the line could
		/// not be added. Both link point indexes must be within the range of their shape's link
		/// points.
		/// </summary>
		public int CreateLink(string ALinkShapeName, TMyShape SrcShape, int SrcLinkPtId, TMyShape DestShape, int DestLinkPtId)
		{
			int num = -1;
			if (SrcShape != null && DestShape != null && SrcLinkPtId >= 0 && SrcLinkPtId <= SrcShape.GetLinkPointsCount() - 1 && DestLinkPtId >= 0 && DestLinkPtId <= DestShape.GetLinkPointsCount() - 1)
			{
				this.WorkingShape = new TMyLinkLine(this);
				TMyLinkLine tmyLinkLine = (TMyLinkLine)this.WorkingShape;
				GetPath(this.Canvas, ref tmyLinkLine, SrcShape, SrcShape.LinkPoints[SrcLinkPtId], DestShape, DestShape.LinkPoints[DestLinkPtId], Tdirections.dNone);
				tmyLinkLine.Name = ALinkShapeName;
				tmyLinkLine.ShapeId = (uint)this.NextShapeId;
				// ShapeNo is the index the line will take when appended, so it must be set before
				// AddShape. Ends are recorded by ShapeNo, not ShapeId.
				tmyLinkLine.ShapeNo = (uint)this.GetShapesCount();
				tmyLinkLine.LayerID = this.FCurrentLayerId;
				tmyLinkLine.StartSpNo = (int)SrcShape.ShapeNo;
				tmyLinkLine.StartSpPtId = SrcLinkPtId;
				tmyLinkLine.EndSpNo = (int)DestShape.ShapeNo;
				tmyLinkLine.EndSpPtId = DestLinkPtId;
				// Both end shapes record the line's number so they can find it when they move or
				// are deleted.
				CAD.Units.CAD.AddLinklineShape(SrcShape, tmyLinkLine.ShapeNo);
				CAD.Units.CAD.AddLinklineShape(DestShape, tmyLinkLine.ShapeNo);
				if (this.AddShape(this.WorkingShape, false, false))
				{
					if (this.FOnShapeAdded != null)
					{
						this.FOnShapeAdded(ref this.WorkingShape, this.GetShapesCount());
					}
					TMyShape[] array = new TMyShape[1];
					array[0] = this.WorkingShape;
					this.PushtoUndoRedoShapeList(array, "ACT_ADD");
					num = (int)this.WorkingShape.ShapeId;
					this.RemoveAllWorkingShapes();
				}
				// This runs even when AddShape fails, so a failed line is still left in the
				// selection.
				this.AddWorkingShapes(this.WorkingShape);
				this.Invalidate();
				this.WorkingShape = null;
			}
			return num;
		}

		/// <summary>
		/// Copy must run first, because deleting clears the selection that Copy reads.
		/// </summary>
		public void Cut()
		{
			this.Copy();
			this.DeleteSelectedShapes();
		}

		/// <summary>
		/// Layer ids are gathered first, because each delete removes an entry from MyLayers and
		/// shifts the rest. Only the last delete's result decides the return value and whether the
		/// ids are reset.
		/// </summary>
		public bool DeleteAllLayers()
		{
			bool flag = true;
			int layersCount = this.GetLayersCount();
			int[] array = new int[layersCount];
			int num = 0;
			int num2 = this.GetLayersCount() - 1;
			if (num2 >= num)
			{
				int num3 = num2 + 1;
				do
				{
					array[num] = this.MyLayers[num].LayerId;
					num++;
				}
				while (num != num3);
			}
			int num4 = 0;
			int num5 = array.Length - 1;
			if (num5 >= num4)
			{
				int num6 = num5 + 1;
				do
				{
					flag = this.DeleteLayerByID(array[num4]);
					num4++;
				}
				while (num4 != num6);
			}
			if (flag)
			{
				this.FCurrentLayerId = -1;
				this.NextLayerId = 0;
			}
			return flag;
		}

		/// <summary>
		/// Frees every shape and restarts id numbering at 0. The undo history is not touched.
		/// </summary>
		public void DeleteAllShapes()
		{
			this.RemoveAllWorkingShapes();
			int num = 0;
			int num2 = this.GetShapesCount() - 1;
			if (num2 >= num)
			{
				int num3 = num2 + 1;
				do
				{
					this.MyShapes[num].Free();
					num++;
				}
				while (num != num3);
			}
			this.MyShapes = new TMyShape[0];
			this.NextShapeId = 0;
			this.Invalidate();
		}

		/// <summary>
		/// Returns false if there is no layer with this id. The id is cast to byte, so ids are
		/// taken as lying in 0..255.
		/// </summary>
		public bool DeleteLayerByID(int ALayerID)
		{
			bool flag = true;
			this.RemoveAllWorkingShapes();
			this.WorkingShape = null;
			int layerNoById = this.GetLayerNoById((byte)ALayerID);
			int[] array = null;
			if (layerNoById == -1)
			{
				flag = false;
			}
			else
			{
				int num = 0;
				int num2 = this.GetShapesCount() - 1;
				if (num2 >= num)
				{
					int num3 = num2 + 1;
					do
					{
						// Only top-level shapes are collected; DeleteShapeById removes their child
						// shapes through CollectShapeIds.
						if (this.MyShapes[num].LayerID == ALayerID && this.MyShapes[num].ParentShapeNo == -1)
						{
							Array.Resize(ref array, ((array != null) ? array.Length : 0) + 1);
							array[array.Length - 1] = (int)this.MyShapes[num].ShapeId;
						}
						num++;
					}
					while (num != num3);
				}
				int num7 = 0;
				int num6 = ((array != null) ? array.Length : 0) - 1;
				if (num7 <= num6)
				{
					int num8 = num6 + 1;
					do
					{
						flag &= this.DeleteShapeById(array[num7], true);
						num7++;
					}
					while (num7 != num8);
				}
				if (flag)
				{
					int layerId = this.MyLayers[layerNoById].LayerId;
					string layerName = this.MyLayers[layerNoById].LayerName;
					bool visible = this.MyLayers[layerNoById].Visible;
					int num11 = layerNoById;
					// Shifts the following layers down one place to close the gap before shrinking
					// the array.
					int num10 = this.GetLayersCount() - 2;
					if (num11 <= num10)
					{
						int num12 = num10 + 1;
						do
						{
							this.MyLayers[num11] = this.MyLayers[num11 + 1];
							num11++;
						}
						while (num11 != num12);
					}
					Array.Resize(ref this.MyLayers, this.GetLayersCount() - 1);
					if (this.FOnDeleteLayer != null)
					{
						this.FOnDeleteLayer(layerId, layerName, visible);
					}
					if (this.GetLayersCount() == 0)
					{
						this.FCurrentLayerId = -1;
					}
					else
					{
						// After a delete, the first remaining layer becomes current, or -1 when
						// none are left.
						this.FCurrentLayerId = this.MyLayers[0].LayerId;
					}
					flag = true;
				}
				this.Invalidate();
			}
			return flag;
		}

		public bool DeleteLayerByName(string ALayerName)
		{
			return this.DeleteLayerByID(this.GetLayerIdByName(ALayerName));
		}

		/// <summary>
		/// Refuses the whole delete if any selected shape is locked. Shapes joined to a selected
		/// line link are deleted with it.
		/// </summary>
		public bool DeleteSelectedShapes()
		{
			int[] array = new int[0];
			bool flag = true;
			try
			{
				int workingShapesCount = this.GetWorkingShapesCount();
				int num = 0;
				int num2 = workingShapesCount - 1;
				if (num2 >= num)
				{
					int num3 = num2 + 1;
					do
					{
						if (this.WorkingShapes[num].Locked)
						{
							return false;
						}
						num++;
					}
					while (num != num3);
				}
				// Starts as the same array as WorkingShapes. Array.Resize then makes a copy, so
				// adding joined shapes never grows the selection itself.
				TMyShape[] array2 = this.WorkingShapes;
				int num6 = 0;
				int num5 = workingShapesCount - 1;
				if (num6 <= num5)
				{
					num5++;
					do
					{
						Array.Resize(ref array, array.Length + 1);
						array[array.Length - 1] = (int)this.WorkingShapes[num6].ShapeId;
						if (this.WorkingShapes[num6] is TMyLineLinkLine)
						{
							int num10 = 0;
							uint[] linkShapesNo = this.WorkingShapes[num6].LinkShapesNo;
							int num9 = ((linkShapesNo != null) ? linkShapesNo.Length : 0) - 1;
							if (num10 <= num9)
							{
								num9++;
								do
								{
									TMyShape tmyShape = this.MyShapes[(int)this.WorkingShapes[num6].LinkShapesNo[num10]];
									if (this.IsInWorkingShape(tmyShape) == -1)
									{
										Array.Resize(ref array, array.Length + 1);
										array[array.Length - 1] = (int)tmyShape.ShapeId;
										Array.Resize(ref array2, ((array2 != null) ? array2.Length : 0) + 1);
										array2[array2.Length - 1] = tmyShape;
									}
									num10++;
								}
								while (num10 != num9);
							}
						}
						num6++;
					}
					while (num6 != num5);
				}
				// A single undo entry is pushed for the whole group, so each delete passes
				// NeedSaved=false.
				this.PushtoUndoRedoShapeList(array2, "ACT_DELETE");
				int num16 = 0;
				int num15 = array.Length - 1;
				if (num16 <= num15)
				{
					num15++;
					do
					{
						this.DeleteShapeById(array[num16], false);
						num16++;
					}
					while (num16 != num15);
				}
				this.Invalidate();
			}
			catch (Exception)
			{
				flag = false;
			}
			return flag;
		}

		/// <summary>
		/// Returns false if the shape is locked. The OnShapeDeleted handler runs before anything is
		/// removed, so it still sees the shape.
		/// </summary>
		public bool DeleteShapeById(int AShapeId, bool NeedSaved = true)
		{
			ShapeIdList shapeIdList = default(ShapeIdList);
			int shapeNoById = this.GetShapeNoById((uint)AShapeId);
			bool flag2;
			if (this.MyShapes[shapeNoById].Locked)
			{
				flag2 = false;
			}
			else
			{
				if (this.FOnShapeDeleted != null)
				{
					this.FOnShapeDeleted(this.MyShapes[shapeNoById]);
				}
				if (NeedSaved)
				{
					this.PushtoUndoRedoShapeList(new TMyShape[]
					{
						this.MyShapes[shapeNoById]
					}, "ACT_DELETE");
				}
				shapeIdList.ShapeIds = new uint[0];
				// Gathers the shape's whole tree of ids before deleting. Deleting one by one
				// changes shape numbers, so indexes cannot be used.
				CollectShapeIds(ref shapeIdList, this, shapeNoById);
				int num = 0;
				uint[] shapeIds = shapeIdList.ShapeIds;
				int num2 = ((shapeIds != null) ? shapeIds.Length : 0) - 1;
				if (num2 >= num)
				{
					int num3 = num2 + 1;
					do
					{
						DeleteShapeById2(this, (int)shapeIdList.ShapeIds[num]);
						num++;
					}
					while (num != num3);
				}
				flag2 = true;
				this.RemoveAllWorkingShapes();
				this.WorkingShape = null;
			}
			return flag2;
		}

		public void DeSelectedAllShapesByCode()
		{
			this.RemoveAllWorkingShapes();
			this.Invalidate();
		}

		/// <summary>
		/// Guarded by Disposed_ so that a second call does nothing. Errors while freeing are
		/// swallowed so that base.Dispose still runs.
		/// </summary>
		public override void Dispose()
		{
			if (!this.Disposed_)
			{
				try
				{
					int num = 0;
					int num2 = this.GetMemShapesCount() - 1;
					if (num2 >= num)
					{
						int num3 = num2 + 1;
						do
						{
							this.MemShapes[num].Free();
							num++;
						}
						while (num != num3);
					}
					this.MemShapes = new TMyShape[0];
					int num6 = 0;
					int num7 = this.GetShapesCount() - 1;
					if (num7 >= num6)
					{
						int num8 = num7 + 1;
						do
						{
							this.MyShapes[num6].Free();
							num6++;
						}
						while (num6 != num8);
					}
					this.MyShapes = new TMyShape[0];
					this.ClearAllUndoStuff();
					// Set to zero after clearing, so the undo list will not grow again during
					// teardown.
					this.FUndoRedoSize = 0;
					this.DeleteAllLayers();
					this.MyTmpBitmap.Free();
					this.FBkBitmap.Free();
					this.FPen.Free();
					this.FBrush.Free();
					this.FCADFont.Free();
					this.FPageHeadFont.Free();
					this.FPageFootFont.Free();
					this.FGridOperation.Free();
				}
				catch (Exception)
				{
				}
				base.Dispose();
				this.Disposed_ = true;
			}
		}

		/// <summary>
		/// ARect is in zoomed pixels. Matching top-level shapes are moved so the region's corner
		/// becomes the origin, drawn, then moved back by the same amount.
		/// </summary>
		public void DrawAllShape(TCanvas MyCanvas, TRect ARect)
		{
			CanvasHolder canvasHolder = default(CanvasHolder);
			canvasHolder.MyCanvas = MyCanvas;
			this.WillDrawShapesNo = new uint[0];
			int num = 0;
			int num2 = this.GetShapesCount() - 1;
			if (num2 >= num)
			{
				int num3 = num2 + 1;
				int num4 = num;
				while (num4 != num3)
				{
					// Child shapes are skipped; the tree walks below draw them through their
					// parent.
					if (!this.MyShapes[num4].HasParentShape() && this.IsVisibleLayerByID(this.MyShapes[num4].LayerID))
					{
						if (this.IsShapeBigthanRegion(ARect, this.MyShapes[num4]) || this.IsPtinRegion(ARect, this.MyShapes[num4]))
						{
							Array.Resize(ref this.WillDrawShapesNo, ((this.WillDrawShapesNo != null) ? this.WillDrawShapesNo.Length : 0) + 1);
							this.WillDrawShapesNo[this.WillDrawShapesNo.Length - 1] = this.MyShapes[num4].ShapeNo;
						}
					}
					num4++;
				}
			}
			int num8 = 0;
			int num7 = ((this.WillDrawShapesNo != null) ? this.WillDrawShapesNo.Length : 0) - 1;
			if (num8 <= num7)
			{
				num7++;
				do
				{
					OffsetShapeTree(this, this.GetShapeByNo((int)this.WillDrawShapesNo[num8]), -ARect.Left / this.FZoom, -ARect.Top / this.FZoom);
					num8++;
				}
				while (num8 != num7);
			}
			int num12 = 0;
			int num11 = ((this.WillDrawShapesNo != null) ? this.WillDrawShapesNo.Length : 0) - 1;
			if (num12 <= num11)
			{
				num11++;
				do
				{
					DrawVisibleShapeTree(ref canvasHolder, this, this.GetShapeByNo((int)this.WillDrawShapesNo[num12]));
					num12++;
				}
				while (num12 != num11);
			}
			int num16 = 0;
			int num15 = ((this.WillDrawShapesNo != null) ? this.WillDrawShapesNo.Length : 0) - 1;
			if (num16 <= num15)
			{
				num15++;
				do
				{
					// Hot-link markers are drawn in a separate pass after all shapes, so later
					// shapes cannot paint over them.
					DrawHotLinkTree(this, ref canvasHolder, this.GetShapeByNo((int)this.WillDrawShapesNo[num16]));
					num16++;
				}
				while (num16 != num15);
			}
			int num20 = 0;
			int num19 = ((this.WillDrawShapesNo != null) ? this.WillDrawShapesNo.Length : 0) - 1;
			if (num20 <= num19)
			{
				num19++;
				do
				{
					// Must exactly undo the earlier offset, or the model coordinates will drift
					// after every paint.
					OffsetShapeTree(this, this.GetShapeByNo((int)this.WillDrawShapesNo[num20]), ARect.Left / this.FZoom, ARect.Top / this.FZoom);
					num20++;
				}
				while (num20 != num19);
			}
			System.Int32 _i_ = num20;
			CanvasHolder MyInputArs = canvasHolder;
			System.Char _ct_;
			System.Char _cl_;
			System.Char _ci_;
			// After the loops, _i_ equals the number of shapes drawn. The watermark appears when
			// that count is more than the total shape count minus 4. For example, with 10 shapes
			// it needs at least 7 drawn, and with 3 or fewer shapes it always appears.
			if (_i_ > GetShapesCount() - 4)
			{
				MyInputArs.MyCanvas.Brush.Style = TBrushStyle.bsClear;
				MyInputArs.MyCanvas.Pen.Color = 0;
				MyInputArs.MyCanvas.Font.Name = "Arial";
				MyInputArs.MyCanvas.Font.Size = 9;
				MyInputArs.MyCanvas.TextOut(0, 0, "Trial");
				_ct_ = 'T';
				_cl_ = 'l';
				_ci_ = 'i';
				// The second watermark lands at a random point inside the control, so its place
				// changes on every repaint.
				MyInputArs.MyCanvas.TextOut(Elrevia.Delphi.Units.System.Random(this.Width), Elrevia.Delphi.Units.System.Random(this.Height), String.Concat(_ct_.ToString(), "r", _ci_.ToString(), "a", _cl_.ToString()));
			}
		}

		/// <summary>
		/// Link lines are not flipped, since their path comes from the shapes they join. The undo
		/// state is saved before the flip.
		/// </summary>
		public void FlipHoriz(TMyShape AShape)
		{
			if (AShape != null)
			{
				if (!(AShape is TMyLinkLine))
				{
					this.PushtoUndoRedoShapeList(new TMyShape[]
					{
						AShape
					}, "ACT_CHANGE");
					FlipShapeHorizontal(this, AShape);
				}
			}
		}

		public void FlipVert(TMyShape AShape)
		{
			if (AShape != null)
			{
				if (!(AShape is TMyLinkLine))
				{
					this.PushtoUndoRedoShapeList(new TMyShape[]
					{
						AShape
					}, "ACT_CHANGE");
					FlipShapeVertical(this, AShape);
				}
			}
		}

		/// <summary>
		/// If names repeat, the last match wins. Returns -1 when no layer has the name.
		/// </summary>
		public int GetLayerIdByName(string ALayerName)
		{
			int result = -1;
			int num = 0;
			int num2 = this.GetLayersCount() - 1;
			if (num2 >= num)
			{
				int num3 = num2 + 1;
				do
				{
					if (string.CompareOrdinal(this.MyLayers[num].LayerName, ALayerName) == 0)
					{
						result = (int)this.MyLayers[num].LayerId;
					}
					num++;
				}
				while (num != num3);
			}
			return result;
		}

		public int GetLayerIdByNo(int ALayerNo)
		{
			int result = -1;
			if (ALayerNo > -1 && ALayerNo < (int)this.GetLayersCount())
			{
				result = (int)this.MyLayers[ALayerNo].LayerId;
			}
			return result;
		}

		public string GetLayerNameByID(byte ALayerId)
		{
			string text = "";
			int num = 0;
			int num2 = this.GetLayersCount() - 1;
			if (num2 >= num)
			{
				int num3 = num2 + 1;
				do
				{
					if ((int)this.MyLayers[num].LayerId == (int)ALayerId)
					{
						text = this.MyLayers[num].LayerName;
					}
					num++;
				}
				while (num != num3);
			}
			return text;
		}

		public int GetLayerNoById(byte ALayerId)
		{
			int result = -1;
			int num = 0;
			int num2 = this.GetLayersCount() - 1;
			if (num2 >= num)
			{
				int num3 = num2 + 1;
				do
				{
					if ((int)this.MyLayers[num].LayerId == (int)ALayerId)
					{
						result = num;
					}
					num++;
				}
				while (num != num3);
			}
			return result;
		}

		/// <summary>
		/// An unknown name gives -1, which becomes 255 after the byte cast.
		/// </summary>
		public byte GetLayerNoByName(string ALayerName)
		{
			int layerIdByName = this.GetLayerIdByName(ALayerName);
			return (byte)this.GetLayerNoById((byte)layerIdByName);
		}

		/// <summary>
		/// The count is returned as a byte, so a list longer than 255 layers would wrap.
		/// </summary>
		public byte GetLayersCount()
		{
			byte result;
			LayerRec[] array = this.MyLayers;
			result = (byte)((array != null) ? array.Length : 0);
			return result;
		}

		/// <summary>
		/// Returns the id of the last layer in the list, which is the largest only if ids were
		/// added in increasing order. Returns -1 when there are no layers.
		/// </summary>
		public int GetMaxLayerId()
		{
			int result;
			if (this.GetLayersCount() > 0u)
			{
				result = (int)this.MyLayers[checked((int)(this.GetLayersCount() - 1))].LayerId;
			}
			else
			{
				result = -1;
			}
			return result;
		}

		public int GetMemShapesCount()
		{
			int result;
			checked
			{
				TMyShape[] array = this.MemShapes;
				result = ((array != null) ? array.Length : 0) - 1 + 1;
			}
			return result;
		}
	}
}
