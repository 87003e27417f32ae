/*
 * Implements a CAD canvas's editing operations: construction with defaults, creating shapes and
 * link lines, copying and deleting selected shapes, managing layers, drawing the visible shapes of
 * a region, flipping, and disposal. The methods share the shape array MyShapes, the selection
 * WorkingShapes, the copy buffer MemShapes, the layer array MyLayers, the undo list UndoRedoShapes
 * and the id counters NextShapeId and NextLayerId. Changing operations push the affected shapes to
 * the undo list before they change anything. Deletions first collect ids and then delete by id,
 * because deleting rearranges MyShapes and clears the selection.
 */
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
		/// Disposes the saved shape of every undo entry, including entry 0, then shrinks the list
		/// to a single entry. That entry is a copy of the old first one, reset by __Initialize__.
		/// For example, five entries become one reset entry. A null or empty list is left
		/// untouched.
		/// </summary>
		public void ClearAllUndoStuff()
		{
			int savedNo = 0;
			TSavedShape[] undoRedoShapes = this.UndoRedoShapes;
			int lastSavedNo = ((undoRedoShapes != null) ? undoRedoShapes.Length : 0) - 1;
			if (lastSavedNo >= savedNo)
			{
				int savedNoLimit = lastSavedNo + 1;
				do
				{
					this.UndoRedoShapes[savedNo].SavedShape.Dispose();
					savedNo++;
				}
				while (savedNo != savedNoLimit);
			}
			if (this.UndoRedoShapes != null && this.UndoRedoShapes.Length > 0)
			{
				TSavedShape[] keptShapes = new TSavedShape[1];
				Array.Copy(this.UndoRedoShapes, keptShapes, 1);
				keptShapes[0].__Initialize__();
				this.UndoRedoShapes = keptShapes;
			}
		}

		/// <summary>
		/// Runs only for a polygon being drawn that already has at least three points. It replays a
		/// left-button press at the last mouse position and then a release on the first vertex, so
		/// the ordinary mouse handlers finish the shape. bMouseDown is set between the two calls,
		/// after MouseDown has done its own handling. The first vertex's float coordinates are
		/// rounded to integer pixels for the release.
		/// </summary>
		public void ClosePolygon()
		{
			if (this.WorkingShape is TMyPolygon && this.WorkingShape.GetPointsCount() > 2)
			{
				this.MouseDown(TMouseButton.mbLeft, default(TShiftState), this.MovePoint.X, this.MovePoint.Y);
				this.bMouseDown = true;
				this.MouseUp(TMouseButton.mbLeft, default(TShiftState), (int)checked((long)System.Math.Round((double)this.WorkingShape.GetPoint(0).X)), (int)checked((long)System.Math.Round((double)this.WorkingShape.GetPoint(0).Y)));
			}
		}

		/// <summary>
		/// Fills MemShapes from the current selection. The bitmap is sized to the selection's
		/// zoomed bounds grown by 2 pixels on each side. The bitmap is freed in the finally block,
		/// so nothing drawn on it outlives the call.
		/// </summary>
		public void Copy()
		{
			if (this.GetWorkingShapesCount() > 0)
			{
				TBitmap bitmap = null;
				try
				{
					bitmap = new TBitmap();
					TRect selectionRect = CAD.Units.CAD.myRecttoRect(this.GetShapesLTRBinZoom(this.WorkingShapes));
					selectionRect = CAD.Units.CAD.ExpandRect(selectionRect, 2);
					bitmap.Width = selectionRect.Right - selectionRect.Left;
					bitmap.Height = selectionRect.Bottom - selectionRect.Top;
					// The previous copy buffer is freed and emptied before the new selection is
					// appended.
					int memShapeNo = 0;
					int lastMemShapeNo = this.GetMemShapesCount() - 1;
					if (lastMemShapeNo >= memShapeNo)
					{
						int memShapeNoLimit = lastMemShapeNo + 1;
						do
						{
							this.MemShapes[memShapeNo].Free();
							memShapeNo++;
						}
						while (memShapeNo != memShapeNoLimit);
					}
					this.MemShapes = new TMyShape[0];
					int workingShapeNo = 0;
					int lastWorkingShapeNo = this.GetWorkingShapesCount() - 1;
					if (lastWorkingShapeNo >= workingShapeNo)
					{
						int workingShapeNoLimit = lastWorkingShapeNo + 1;
						do
						{
							AppendShapeTree(this, this.WorkingShapes[workingShapeNo]);
							// The offset divides the pixel corner by the zoom, so the shapes land
							// at the bitmap's origin. For example, Left = 200 at zoom 2 gives 100
							// model units.
							DrawShapeTreeReversed(this, this.WorkingShapes[workingShapeNo], bitmap.Canvas, (float)(selectionRect.Left / this.FZoom), (float)(selectionRect.Top / this.FZoom));
							workingShapeNo++;
						}
						while (workingShapeNo != workingShapeNoLimit);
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
		/// Sets the defaults a new canvas needs. The shape array and NextLayerId are set up before
		/// NewLayer, so the canvas always starts with one layer, "Layer0". The undo list is sized
		/// to 10, the zoom and ratio start at 1, and the tool starts as selecting.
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
			// Clears one control-style bit and sets another; both are flags of the control-style
			// set.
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
			this.SetUndoRedoSize(10);
			this.Global_Changed = false;
			this.IsLoading = false;
			this.FLinklineAroundShape = true;
			this.Cursor = Elrevia.Vcl.Units.Controls.crCross;
		}

		/// <summary>
		/// The new shape takes the current NextShapeId as its id and builds its name and caption
		/// from it. For example, NextShapeId 7 gives ShapeId 7 and the name "Shape7", and
		/// NextShapeId then becomes 8. When CloneSourceShape is given, its properties are assigned
		/// first, and the id, name and caption then overwrite the copied values. The counter
		/// advances whatever AddShape returns.
		/// </summary>
		public TMyShape CreateAddShapeByName(string MyShapeName, TMyShape CloneSourceShape = null)
		{
			TMyShape newShape;
			TMyShape result = (newShape = null);
			newShape = CreateShapeByName(MyShapeName, this);
			if (CloneSourceShape != null)
			{
				newShape.AssignAShape(CloneSourceShape);
			}
			newShape.ShapeId = (uint)this.NextShapeId;
			newShape.Name = string.Concat("Shape", Elrevia.Vcl.Units.SysUtils.IntToStr(this.NextShapeId));
			newShape.Caption = newShape.Name;
			this.AddShape(newShape, false, false);
			this.NextShapeId++;
			result = newShape;
			return result;
		}

		/// <summary>
		/// Returns the new line's id, or -1 when either shape is null, a link-point index is out of
		/// range, or AddShape fails. Valid indices run from 0 to GetLinkPointsCount() - 1.
		/// </summary>
		public int CreateLink(string ALinkShapeName, TMyShape SrcShape, int SrcLinkPtId, TMyShape DestShape, int DestLinkPtId)
		{
			int newShapeId = -1;
			if (SrcShape != null && DestShape != null && SrcLinkPtId >= 0 && SrcLinkPtId <= SrcShape.GetLinkPointsCount() - 1 && DestLinkPtId >= 0 && DestLinkPtId <= DestShape.GetLinkPointsCount() - 1)
			{
				this.WorkingShape = new TMyLinkLine(this);
				TMyLinkLine linkLine = (TMyLinkLine)this.WorkingShape;
				GetPath(this.Canvas, ref linkLine, SrcShape, SrcShape.LinkPoints[SrcLinkPtId], DestShape, DestShape.LinkPoints[DestLinkPtId], Tdirections.dNone);
				linkLine.Name = ALinkShapeName;
				linkLine.ShapeId = (uint)this.NextShapeId;
				// ShapeNo is set to the current shape count, the position just past the last
				// existing shape. Both end shapes record that number before AddShape runs.
				linkLine.ShapeNo = (uint)this.GetShapesCount();
				linkLine.LayerID = this.FCurrentLayerId;
				linkLine.StartSpNo = (int)SrcShape.ShapeNo;
				linkLine.StartSpPtId = SrcLinkPtId;
				linkLine.EndSpNo = (int)DestShape.ShapeNo;
				linkLine.EndSpPtId = DestLinkPtId;
				CAD.Units.CAD.AddLinklineShape(SrcShape, linkLine.ShapeNo);
				CAD.Units.CAD.AddLinklineShape(DestShape, linkLine.ShapeNo);
				if (this.AddShape(this.WorkingShape, false, false))
				{
					if (this.FOnShapeAdded != null)
					{
						this.FOnShapeAdded(ref this.WorkingShape, this.GetShapesCount());
					}
					TMyShape[] addedShapes = new TMyShape[1];
					addedShapes[0] = this.WorkingShape;
					this.PushtoUndoRedoShapeList(addedShapes, "ACT_ADD");
					newShapeId = (int)this.WorkingShape.ShapeId;
					// After a successful add, the selection is cleared so that the line added just
					// below becomes the only selected shape. When the add fails, the line is
					// appended to the existing selection instead.
					this.RemoveAllWorkingShapes();
				}
				this.AddWorkingShapes(this.WorkingShape);
				this.Invalidate();
				this.WorkingShape = null;
			}
			return newShapeId;
		}

		public void Cut()
		{
			this.Copy();
			this.DeleteSelectedShapes();
		}

		/// <summary>
		/// Layer ids are copied first, because each DeleteLayerByID call shrinks MyLayers and
		/// shifts the later layers down. The return value comes from the last deletion only. With
		/// no layers, it stays true and the current layer and id counter are reset.
		/// </summary>
		public bool DeleteAllLayers()
		{
			bool deleted = true;
			int layersCount = this.GetLayersCount();
			int[] layerIds = new int[layersCount];
			int layerNo = 0;
			int lastLayerNo = this.GetLayersCount() - 1;
			if (lastLayerNo >= layerNo)
			{
				int layerNoLimit = lastLayerNo + 1;
				do
				{
					layerIds[layerNo] = this.MyLayers[layerNo].LayerId;
					layerNo++;
				}
				while (layerNo != layerNoLimit);
			}
			int idIndex = 0;
			int lastIdIndex = layerIds.Length - 1;
			if (lastIdIndex >= idIndex)
			{
				int idIndexLimit = lastIdIndex + 1;
				do
				{
					deleted = this.DeleteLayerByID(layerIds[idIndex]);
					idIndex++;
				}
				while (idIndex != idIndexLimit);
			}
			if (deleted)
			{
				this.FCurrentLayerId = -1;
				this.NextLayerId = 0;
			}
			return deleted;
		}

		/// <summary>
		/// Clears the selection before freeing, then frees every shape and resets NextShapeId to 0,
		/// so the next shape created gets id 0 again.
		/// </summary>
		public void DeleteAllShapes()
		{
			this.RemoveAllWorkingShapes();
			int shapeNo = 0;
			int lastShapeNo = this.GetShapesCount() - 1;
			if (lastShapeNo >= shapeNo)
			{
				int shapeNoLimit = lastShapeNo + 1;
				do
				{
					this.MyShapes[shapeNo].Free();
					shapeNo++;
				}
				while (shapeNo != shapeNoLimit);
			}
			this.MyShapes = new TMyShape[0];
			this.NextShapeId = 0;
			this.Invalidate();
		}

		/// <summary>
		/// The id is cast to byte for the lookup, so ids are matched in the range 0 to 255. Only
		/// top-level shapes (ParentShapeNo == -1) of the layer are collected. Their ids are
		/// gathered before any deletion, because deletion changes MyShapes.
		/// </summary>
		public bool DeleteLayerByID(int ALayerID)
		{
			bool deleted = true;
			this.RemoveAllWorkingShapes();
			this.WorkingShape = null;
			int layerNoById = this.GetLayerNoById((byte)ALayerID);
			int[] shapeIds = null;
			if (layerNoById == -1)
			{
				deleted = false;
			}
			else
			{
				int shapeNo = 0;
				int lastShapeNo = this.GetShapesCount() - 1;
				if (lastShapeNo >= shapeNo)
				{
					int shapeNoLimit = lastShapeNo + 1;
					do
					{
						if (this.MyShapes[shapeNo].LayerID == ALayerID && this.MyShapes[shapeNo].ParentShapeNo == -1)
						{
							Array.Resize(ref shapeIds, ((shapeIds != null) ? shapeIds.Length : 0) + 1);
							shapeIds[shapeIds.Length - 1] = (int)this.MyShapes[shapeNo].ShapeId;
						}
						shapeNo++;
					}
					while (shapeNo != shapeNoLimit);
				}
				int idIndex = 0;
				int lastIdIndex = ((shapeIds != null) ? shapeIds.Length : 0) - 1;
				if (idIndex <= lastIdIndex)
				{
					int idIndexLimit = lastIdIndex + 1;
					do
					{
						// Each shape is deleted with its own undo entry. deleted stays true only
						// if every deletion succeeds. A single locked shape therefore keeps the
						// layer itself in place.
						deleted &= this.DeleteShapeById(shapeIds[idIndex], true);
						idIndex++;
					}
					while (idIndex != idIndexLimit);
				}
				if (deleted)
				{
					// The layer's id, name and visibility are saved before the later layers shift
					// down, so the event still receives the removed layer's values. For example,
					// layers with ids [0, 3, 5], deleting 3: layer 5 moves to slot 1, the array
					// shrinks to two entries, and the current layer becomes id 0.
					int layerId = this.MyLayers[layerNoById].LayerId;
					string layerName = this.MyLayers[layerNoById].LayerName;
					bool visible = this.MyLayers[layerNoById].Visible;
					int filledLayerNo = layerNoById;
					int lastFilledLayerNo = this.GetLayersCount() - 2;
					if (filledLayerNo <= lastFilledLayerNo)
					{
						int filledLayerNoLimit = lastFilledLayerNo + 1;
						do
						{
							this.MyLayers[filledLayerNo] = this.MyLayers[filledLayerNo + 1];
							filledLayerNo++;
						}
						while (filledLayerNo != filledLayerNoLimit);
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
						this.FCurrentLayerId = this.MyLayers[0].LayerId;
					}
					deleted = true;
				}
				this.Invalidate();
			}
			return deleted;
		}

		/// <summary>
		/// An unknown name yields -1, which DeleteLayerByID casts to byte 255. That fails unless a
		/// layer with id 255 exists.
		/// </summary>
		public bool DeleteLayerByName(string ALayerName)
		{
			return this.DeleteLayerByID(this.GetLayerIdByName(ALayerName));
		}

		/// <summary>
		/// Deletes the whole selection as one undo step. If any selected shape is locked, it
		/// returns false before anything is recorded or deleted. Any exception during the work also
		/// yields false.
		/// </summary>
		public bool DeleteSelectedShapes()
		{
			int[] shapeIds = new int[0];
			bool deleted = true;
			try
			{
				int workingShapesCount = this.GetWorkingShapesCount();
				int checkedShapeNo = 0;
				int lastCheckedShapeNo = workingShapesCount - 1;
				if (lastCheckedShapeNo >= checkedShapeNo)
				{
					int checkedShapeNoLimit = lastCheckedShapeNo + 1;
					do
					{
						if (this.WorkingShapes[checkedShapeNo].Locked)
						{
							return false;
						}
						checkedShapeNo++;
					}
					while (checkedShapeNo != checkedShapeNoLimit);
				}
				// undoShapes starts as the same array as WorkingShapes. Array.Resize allocates a
				// new array when it grows, so appending linked shapes never changes the selection
				// itself.
				TMyShape[] undoShapes = this.WorkingShapes;
				int workingShapeNo = 0;
				int workingShapeNoLimit = workingShapesCount - 1;
				if (workingShapeNo <= workingShapeNoLimit)
				{
					workingShapeNoLimit++;
					do
					{
						Array.Resize(ref shapeIds, shapeIds.Length + 1);
						shapeIds[shapeIds.Length - 1] = (int)this.WorkingShapes[workingShapeNo].ShapeId;
						// For this line type, each number in LinkShapesNo is used as an index into
						// MyShapes. Linked shapes that aren't selected are deleted too, and added
						// to the undo record.
						if (this.WorkingShapes[workingShapeNo] is TMyLineLinkLine)
						{
							int linkNo = 0;
							uint[] linkShapesNo = this.WorkingShapes[workingShapeNo].LinkShapesNo;
							int linkNoLimit = ((linkShapesNo != null) ? linkShapesNo.Length : 0) - 1;
							if (linkNo <= linkNoLimit)
							{
								linkNoLimit++;
								do
								{
									TMyShape linkedShape = this.MyShapes[(int)this.WorkingShapes[workingShapeNo].LinkShapesNo[linkNo]];
									if (this.IsInWorkingShape(linkedShape) == -1)
									{
										Array.Resize(ref shapeIds, shapeIds.Length + 1);
										shapeIds[shapeIds.Length - 1] = (int)linkedShape.ShapeId;
										Array.Resize(ref undoShapes, ((undoShapes != null) ? undoShapes.Length : 0) + 1);
										undoShapes[undoShapes.Length - 1] = linkedShape;
									}
									linkNo++;
								}
								while (linkNo != linkNoLimit);
							}
						}
						workingShapeNo++;
					}
					while (workingShapeNo != workingShapeNoLimit);
				}
				// A single undo entry covers the batch, so the deletions below pass NeedSaved =
				// false. Ids were collected in advance because DeleteShapeById clears the
				// selection after its first call.
				this.PushtoUndoRedoShapeList(undoShapes, "ACT_DELETE");
				int idIndex = 0;
				int idIndexLimit = shapeIds.Length - 1;
				if (idIndex <= idIndexLimit)
				{
					idIndexLimit++;
					do
					{
						this.DeleteShapeById(shapeIds[idIndex], false);
						idIndex++;
					}
					while (idIndex != idIndexLimit);
				}
				this.Invalidate();
			}
			catch (Exception)
			{
				deleted = false;
			}
			return deleted;
		}

		/// <summary>
		/// Returns false for a locked shape and changes nothing in that case. Otherwise the
		/// deletion event fires while the shape still exists, an undo entry is pushed if NeedSaved
		/// is set, and the ids gathered by CollectShapeIds from that shape's number are removed one
		/// by one. The selection and the working shape are cleared afterwards.
		/// </summary>
		public bool DeleteShapeById(int AShapeId, bool NeedSaved = true)
		{
			ShapeIdList shapeIdList = default(ShapeIdList);
			int shapeNoById = this.GetShapeNoById((uint)AShapeId);
			bool deleted;
			if (this.MyShapes[shapeNoById].Locked)
			{
				deleted = false;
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
				CollectShapeIds(ref shapeIdList, this, shapeNoById);
				int idIndex = 0;
				uint[] shapeIds = shapeIdList.ShapeIds;
				int lastIdIndex = ((shapeIds != null) ? shapeIds.Length : 0) - 1;
				if (lastIdIndex >= idIndex)
				{
					int idIndexLimit = lastIdIndex + 1;
					do
					{
						DeleteShapeById2(this, (int)shapeIdList.ShapeIds[idIndex]);
						idIndex++;
					}
					while (idIndex != idIndexLimit);
				}
				deleted = true;
				this.RemoveAllWorkingShapes();
				this.WorkingShape = null;
			}
			return deleted;
		}

		public void DeSelectedAllShapesByCode()
		{
			this.RemoveAllWorkingShapes();
			this.Invalidate();
		}

		/// <summary>
		/// Runs only once, guarded by Disposed_. The order is: copy buffer, shapes, undo list,
		/// layers, then drawing resources. Any exception in these steps is swallowed, so
		/// base.Dispose still runs and the flag is still set.
		/// </summary>
		public override void Dispose()
		{
			if (!this.Disposed_)
			{
				try
				{
					int memShapeNo = 0;
					int lastMemShapeNo = this.GetMemShapesCount() - 1;
					if (lastMemShapeNo >= memShapeNo)
					{
						int memShapeNoLimit = lastMemShapeNo + 1;
						do
						{
							this.MemShapes[memShapeNo].Free();
							memShapeNo++;
						}
						while (memShapeNo != memShapeNoLimit);
					}
					this.MemShapes = new TMyShape[0];
					int shapeNo = 0;
					int lastShapeNo = this.GetShapesCount() - 1;
					if (lastShapeNo >= shapeNo)
					{
						int shapeNoLimit = lastShapeNo + 1;
						do
						{
							this.MyShapes[shapeNo].Free();
							shapeNo++;
						}
						while (shapeNo != shapeNoLimit);
					}
					this.MyShapes = new TMyShape[0];
					this.ClearAllUndoStuff();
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
		/// Draws the shapes that touch ARect onto MyCanvas, with ARect's top-left corner at the
		/// canvas origin. Only top-level shapes on visible layers are chosen. A shape is chosen
		/// when it is larger than the region or has a point inside it, and its ShapeNo is recorded
		/// in WillDrawShapesNo.
		/// </summary>
		public void DrawAllShape(TCanvas MyCanvas, TRect ARect)
		{
			CanvasHolder canvasHolder = default(CanvasHolder);
			canvasHolder.MyCanvas = MyCanvas;
			this.WillDrawShapesNo = new uint[0];
			int firstShapeNo = 0;
			int lastShapeNo = this.GetShapesCount() - 1;
			if (lastShapeNo >= firstShapeNo)
			{
				int shapeNoLimit = lastShapeNo + 1;
				int shapeNo = firstShapeNo;
				while (shapeNo != shapeNoLimit)
				{
					if (!this.MyShapes[shapeNo].HasParentShape() && this.IsVisibleLayerByID(this.MyShapes[shapeNo].LayerID))
					{
						if (this.IsShapeBigthanRegion(ARect, this.MyShapes[shapeNo]) || this.IsPtinRegion(ARect, this.MyShapes[shapeNo]))
						{
							Array.Resize(ref this.WillDrawShapesNo, ((this.WillDrawShapesNo != null) ? this.WillDrawShapesNo.Length : 0) + 1);
							this.WillDrawShapesNo[this.WillDrawShapesNo.Length - 1] = this.MyShapes[shapeNo].ShapeNo;
						}
					}
					shapeNo++;
				}
			}
			// Shape coordinates are moved in place by the region corner divided by the zoom. For
			// example, Left = 200 at zoom 2 moves every tree by -100 model units. Every chosen
			// shape is moved before any is drawn.
			int offsetIndex = 0;
			int offsetLimit = ((this.WillDrawShapesNo != null) ? this.WillDrawShapesNo.Length : 0) - 1;
			if (offsetIndex <= offsetLimit)
			{
				offsetLimit++;
				do
				{
					OffsetShapeTree(this, this.GetShapeByNo((int)this.WillDrawShapesNo[offsetIndex]), -ARect.Left / this.FZoom, -ARect.Top / this.FZoom);
					offsetIndex++;
				}
				while (offsetIndex != offsetLimit);
			}
			int drawIndex = 0;
			int drawLimit = ((this.WillDrawShapesNo != null) ? this.WillDrawShapesNo.Length : 0) - 1;
			if (drawIndex <= drawLimit)
			{
				drawLimit++;
				do
				{
					DrawVisibleShapeTree(ref canvasHolder, this, this.GetShapeByNo((int)this.WillDrawShapesNo[drawIndex]));
					drawIndex++;
				}
				while (drawIndex != drawLimit);
			}
			// Hot links are drawn in a separate pass after every shape, so they are painted over
			// the shapes.
			int hotLinkIndex = 0;
			int hotLinkLimit = ((this.WillDrawShapesNo != null) ? this.WillDrawShapesNo.Length : 0) - 1;
			if (hotLinkIndex <= hotLinkLimit)
			{
				hotLinkLimit++;
				do
				{
					DrawHotLinkTree(this, ref canvasHolder, this.GetShapeByNo((int)this.WillDrawShapesNo[hotLinkIndex]));
					hotLinkIndex++;
				}
				while (hotLinkIndex != hotLinkLimit);
			}
			// Applies the opposite offset to return every chosen shape to its model coordinates.
			// If an exception occurs in the earlier passes, the shapes stay shifted.
			int restoreIndex = 0;
			int restoreLimit = ((this.WillDrawShapesNo != null) ? this.WillDrawShapesNo.Length : 0) - 1;
			if (restoreIndex <= restoreLimit)
			{
				restoreLimit++;
				do
				{
					OffsetShapeTree(this, this.GetShapeByNo((int)this.WillDrawShapesNo[restoreIndex]), ARect.Left / this.FZoom, ARect.Top / this.FZoom);
					restoreIndex++;
				}
				while (restoreIndex != restoreLimit);
			}
			System.Int32 _i_ = restoreIndex;
			CanvasHolder MyInputArs = canvasHolder;
			System.Char _ct_;
			System.Char _cl_;
			System.Char _ci_;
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
				MyInputArs.MyCanvas.TextOut(Elrevia.Delphi.Units.System.Random(this.Width), Elrevia.Delphi.Units.System.Random(this.Height), String.Concat(_ct_.ToString(), "r", _ci_.ToString(), "a", _cl_.ToString()));
			}
		}

		/// <summary>
		/// Link lines and null are ignored. The undo entry is pushed before the flip, so it stores
		/// the shape as it was.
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

		/// <summary>
		/// Works like FlipHoriz, but flips vertically.
		/// </summary>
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
		/// The name match is ordinal and case-sensitive. If names repeat, the last matching layer
		/// wins. Returns -1 when no layer matches.
		/// </summary>
		public int GetLayerIdByName(string ALayerName)
		{
			int result = -1;
			int layerNo = 0;
			int lastLayerNo = this.GetLayersCount() - 1;
			if (lastLayerNo >= layerNo)
			{
				int layerNoLimit = lastLayerNo + 1;
				do
				{
					if (string.CompareOrdinal(this.MyLayers[layerNo].LayerName, ALayerName) == 0)
					{
						result = (int)this.MyLayers[layerNo].LayerId;
					}
					layerNo++;
				}
				while (layerNo != layerNoLimit);
			}
			return result;
		}

		/// <summary>
		/// Returns -1 for a slot outside 0 to GetLayersCount() - 1.
		/// </summary>
		public int GetLayerIdByNo(int ALayerNo)
		{
			int result = -1;
			if (ALayerNo > -1 && ALayerNo < (int)this.GetLayersCount())
			{
				result = (int)this.MyLayers[ALayerNo].LayerId;
			}
			return result;
		}

		/// <summary>
		/// Returns an empty string when no layer has the id. If ids repeat, the last match wins.
		/// </summary>
		public string GetLayerNameByID(byte ALayerId)
		{
			string layerName = "";
			int layerNo = 0;
			int lastLayerNo = this.GetLayersCount() - 1;
			if (lastLayerNo >= layerNo)
			{
				int layerNoLimit = lastLayerNo + 1;
				do
				{
					if ((int)this.MyLayers[layerNo].LayerId == (int)ALayerId)
					{
						layerName = this.MyLayers[layerNo].LayerName;
					}
					layerNo++;
				}
				while (layerNo != layerNoLimit);
			}
			return layerName;
		}

		/// <summary>
		/// Returns the array slot of the layer, or -1 when none matches. If ids repeat, the last
		/// match wins.
		/// </summary>
		public int GetLayerNoById(byte ALayerId)
		{
			int result = -1;
			int layerNo = 0;
			int lastLayerNo = this.GetLayersCount() - 1;
			if (lastLayerNo >= layerNo)
			{
				int layerNoLimit = lastLayerNo + 1;
				do
				{
					if ((int)this.MyLayers[layerNo].LayerId == (int)ALayerId)
					{
						result = layerNo;
					}
					layerNo++;
				}
				while (layerNo != layerNoLimit);
			}
			return result;
		}

		/// <summary>
		/// For an unknown name, the id -1 becomes 255. The slot is then -1 unless a layer with id
		/// 255 exists, and the result cast to byte is 255.
		/// </summary>
		public byte GetLayerNoByName(string ALayerName)
		{
			int layerIdByName = this.GetLayerIdByName(ALayerName);
			return (byte)this.GetLayerNoById((byte)layerIdByName);
		}

		/// <summary>
		/// The count is returned as a byte, so an array of more than 255 layers would wrap.
		/// </summary>
		public byte GetLayersCount()
		{
			byte result;
			LayerRec[] layers = this.MyLayers;
			result = (byte)((layers != null) ? layers.Length : 0);
			return result;
		}

		/// <summary>
		/// Reads the id of the last layer in the array without searching. It is the largest id only
		/// while layers are stored in ascending id order. Returns -1 with no layers.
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

		/// <summary>
		/// Returns the length of MemShapes, or 0 when it is null; the -1 and +1 cancel out.
		/// </summary>
		public int GetMemShapesCount()
		{
			int result;
			checked
			{
				TMyShape[] memShapes = this.MemShapes;
				result = ((memShapes != null) ? memShapes.Length : 0) - 1 + 1;
			}
			return result;
		}
	}
}
