/*
 * Holds the state of a page-based drawing control and the setters and editing methods that change
 * it. Page size is kept in millimetres and turned into the control's pixel Width and Height by
 * zoom and screen pixels per inch, with Processing raised around each resize. Several setters
 * check a range and silently ignore values outside it, and many call Invalidate to trigger a
 * repaint. The split methods build new link-line shapes, add them with AddShape, record each step
 * with PushtoUndoRedoShapeList, and rewire connections by shape number through AddLinklineShape
 * and RemoveLinklineShape.
 */
using System;
using Elrevia.Vcl;

namespace CAD
{
	[Elrevia.Delphi.TUnitName("CAD")]
	public partial class TMyCAD : Elrevia.Vcl.TGraphicControl
	{
		internal bool bMouseDown;
		internal TActionTools FActionTool;
		internal TActionTools LastAction;
		internal int mcHotLinkId;
		internal Elrevia.Vcl.TPoint msOrgPt;
		internal Elrevia.Vcl.TPoint msMovPt;
		/// <summary>
		/// SetCurrentLayerId searches this array over the first GetLayersCount entries, matching on
		/// LayerId.
		/// </summary>
		internal LayerRec[] MyLayers;
		internal Elrevia.Vcl.TBitmap MyTmpBitmap;
		/// <summary>
		/// Set to true by SetPageHeight, SetPageWidth, SetPageStyle and SetZoom while they change
		/// Width or Height, and reset to false afterwards.
		/// </summary>
		internal bool Processing;
		internal uint[] WillDrawShapesNo;
		internal int LastHotLinkID;
		internal int LastHotShapeNo;
		internal int NextLayerId;
		internal int FArrowAngle;
		internal byte FArrowLength;
		internal byte FArrowOffset;
		internal TArrowStyle FArrowStyle;
		internal Elrevia.Vcl.TBitmap FBkBitmap;
		internal TBkBitmapMode FBkBitmapMode;
		internal Elrevia.Vcl.TBrush FBrush;
		internal Elrevia.Vcl.TFont FCADFont;
		internal Elrevia.Vcl.TColor FColorOfBackground;
		internal Elrevia.Vcl.TColor FColorOfHot;
		internal bool FCrossLine;
		internal int FCurrentLayerId;
		internal string FDiskFileVersion;
		internal TDragMode FDragMode;
		internal bool FHotShow;
		internal byte FHotSize;
		internal Elrevia.Vcl.TLabel FLabelValue;
		internal Elrevia.Vcl.TLabel FLabelXY;
		internal bool FLinklineAroundShape;
		internal TLinkLineDrawStyle FLinkLineDrawStyle;
		internal bool FOperateAllLayer;
		internal string FPageFoot;
		internal Elrevia.Vcl.TAlignment FPageFootAlignment;
		internal Elrevia.Vcl.TFont FPageFootFont;
		internal byte FPageFootToBottom;
		internal string FPageHead;
		internal Elrevia.Vcl.TAlignment FPageHeadAlignment;
		internal Elrevia.Vcl.TFont FPageHeadFont;
		internal byte FPageHeadToTop;
		internal uint FPageHeight;
		internal Elrevia.Vcl.TPrinterOrientation FPageOrientation;
		internal TPageStyle FPageStyle;
		internal uint FPageWidth;
		internal Elrevia.Vcl.TPen FPen;
		internal bool FPrintABorder;
		internal byte FPrintABorderToBottom;
		internal byte FPrintABorderToLeft;
		internal byte FPrintABorderToRight;
		internal byte FPrintABorderToTop;
		internal bool FPrintBackground;
		internal double FRatio;
		internal bool FResizeEnable;
		internal bool FReturnToSelecting;
		internal int FRotateConstraintDegree;
		internal bool FRotateEnable;
		internal TDrawTool FShapeTool;
		internal bool FShowHotLink;
		internal bool FSnap;
		internal byte FSnapPixels;
		internal bool FSnapShape;
		internal byte FUndoRedoSize;
		internal TUnits FUnit;
		internal string FVersion;
		internal TXYMode FXYMode;
		/// <summary>
		/// Scale factor in every page-size conversion: pixels = round(zoom × millimetres ×
		/// PixelsPerInch / 25.4).
		/// </summary>
		internal double FZoom;
		internal TActionToolToSelecting FOnActionToolToSelecting;
		internal TLayerOp FOnDeleteLayer;
		internal Elrevia.Vcl.TNotifyEvent FOnMouseEnter;
		internal Elrevia.Vcl.TNotifyEvent FOnMouseLeave;
		internal TLayerOp FOnNewLayer;
		internal Elrevia.Vcl.TNotifyEvent FOnPaint;
		public bool Global_Changed;
		public bool IsLoading;
		/// <summary>
		/// Used as the ShapeId of each shape the split methods create; AddShapeforLoadfromStream
		/// increments it unless the stream supplies old ids.
		/// </summary>
		public int NextShapeId;
		/// <summary>
		/// Only angles 0 to 359 are stored; for example, 360 or -1 leaves the previous angle
		/// unchanged.
		/// </summary>
		internal void SetArrowAngle(int Value)
		{
			if (Value >= 0 && Value <= 359)
			{
				this.FArrowAngle = Value;
			}
		}
		/// <summary>
		/// Only lengths 10 to 80 are stored; any other value is silently dropped.
		/// </summary>
		internal void SetArrowLength(byte Value)
		{
			if (Value >= 10 && Value <= 80)
			{
				this.FArrowLength = Value;
			}
		}
		internal void SetArrowOffset(byte Value)
		{
			this.FArrowOffset = Value;
		}
		internal void SetArrowStyle(TArrowStyle Value)
		{
			this.FArrowStyle = Value;
		}
		/// <summary>
		/// Converts the caller's bitmap to 24-bit in place before its contents are assigned into
		/// the owned FBkBitmap; a null value skips the conversion but is still passed to Assign.
		/// </summary>
		internal void SetBkBitmap(Elrevia.Vcl.TBitmap Value)
		{
			if (Value != null)
			{
				Value.PixelFormat = Elrevia.Vcl.TPixelFormat.pf24bit;
			}
			this.FBkBitmap.Assign(Value);
			this.Invalidate();
		}
		internal void SetBkBitmapMode(TBkBitmapMode Value)
		{
			this.FBkBitmapMode = Value;
			this.Invalidate();
		}
		internal void SetBrush(Elrevia.Vcl.TBrush Value)
		{
			this.FBrush.Assign(Value);
		}
		internal void SetCADFont(Elrevia.Vcl.TFont Value)
		{
			this.FCADFont.Assign(Value);
		}
		internal void SetColorOfBackground(Elrevia.Vcl.TColor Value)
		{
			if (Value != this.FColorOfBackground)
			{
				this.FColorOfBackground = Value;
				this.Invalidate();
			}
		}
		/// <summary>
		/// Also copies the colour into the unit-level Global_ColorofHot, so code that reads that
		/// global sees the new hot colour.
		/// </summary>
		internal void SetColorOfHot(Elrevia.Vcl.TColor Value)
		{
			this.FColorOfHot = Value;
			CAD.Units.CAD.Global_ColorofHot = this.FColorOfHot;
		}
		internal void SetCrossLine(bool Value)
		{
			this.FCrossLine = Value;
		}
		/// <summary>
		/// Accepts only an id that matches an existing layer; an unknown id leaves the current
		/// layer and the working shapes unchanged. On a match, the working-shape selection is
		/// cleared.
		/// </summary>
		internal void SetCurrentLayerId(int Value)
		{
			int LastIdx = this.GetLayersCount() - 1;
			for (int I = 0; I <= LastIdx; I++)
			{
				if (this.MyLayers[I].LayerId == Value)
				{
					this.FCurrentLayerId = Value;
					this.RemoveAllWorkingShapes();
				}
			}
		}
		internal void SetDiskFileVersion(string Value)
		{
			this.FDiskFileVersion = Value;
		}
		internal void SetDragShapeMode(TDragMode Value)
		{
			this.FDragMode = Value;
		}
		internal void SetGridOperation(TGridObject Value)
		{
			this.FGridOperation.Assign(Value);
		}
		internal void SetHotShow(bool Value)
		{
			this.FHotShow = Value;
		}
		internal void SetHotSize(byte Value)
		{
			this.FHotSize = Value;
		}
		/// <summary>
		/// The Equals check stops the same label from being registered again. FreeNotification asks
		/// the label to notify this control when the label is freed.
		/// </summary>
		internal void SetLabelValue(Elrevia.Vcl.TLabel Value)
		{
			if (!System.Object.Equals(Value, this.FLabelValue))
			{
				this.FLabelValue = Value;
				if (this.FLabelValue != null)
				{
					this.FLabelValue.FreeNotification(this);
				}
			}
		}
		internal void SetLabelXY(Elrevia.Vcl.TLabel Value)
		{
			if (!System.Object.Equals(Value, this.FLabelXY))
			{
				this.FLabelXY = Value;
				if (this.FLabelXY != null)
				{
					this.FLabelXY.FreeNotification(this);
				}
			}
		}
		internal void SetLinklineAroundShape(bool Value)
		{
			this.FLinklineAroundShape = Value;
		}
		internal void SetLinkLineDrawStyle(TLinkLineDrawStyle Value)
		{
			if (this.FLinkLineDrawStyle != Value)
			{
				this.FLinkLineDrawStyle = Value;
			}
		}
		/// <summary>
		/// Changing the flag deselects every shape, so a selection made under one layer scope does
		/// not carry over to the other.
		/// </summary>
		internal void SetOperateAllLayer(bool Value)
		{
			if (this.FOperateAllLayer != Value)
			{
				this.FOperateAllLayer = Value;
				this.DeSelectedAllShapesByCode();
			}
		}
		internal void SetPageFoot(string Value)
		{
			this.FPageFoot = Value;
		}
		internal void SetPageFootAlignment(Elrevia.Vcl.TAlignment Value)
		{
			this.FPageFootAlignment = Value;
		}
		internal void SetPageFootFont(Elrevia.Vcl.TFont Value)
		{
			this.FPageFootFont.Assign(Value);
		}
		internal void SetPageFootToBottom(byte Value)
		{
			this.FPageFootToBottom = Value;
		}
		internal void SetPageHead(string Value)
		{
			this.FPageHead = Value;
		}
		internal void SetPageHeadAlignment(Elrevia.Vcl.TAlignment Value)
		{
			this.FPageHeadAlignment = Value;
		}
		internal void SetPageHeadFont(Elrevia.Vcl.TFont Value)
		{
			this.FPageHeadFont.Assign(Value);
		}
		internal void SetPageHeadToTop(byte Value)
		{
			this.FPageHeadToTop = Value;
		}
		/// <summary>
		/// Example: zoom 1, 297 mm, 96 PPI gives 297 × 96 / 25.4 ≈ 1122.5, so Height is 1123 px.
		/// The page style is then derived again from the new width and height.
		/// </summary>
		internal void SetPageHeight(uint Value)
		{
			this.Processing = true;
			this.FPageHeight = Value;
			this.Height = (int)((double)System.Math.Round(this.FZoom * this.FPageHeight * (double)Elrevia.Vcl.Units.Forms.Screen.PixelsPerInch / 25.4)
				);
			this.FPageStyle = this.GetPageStyleByWH(this.FPageWidth, this.FPageHeight);
			this.Processing = false;
		}
		/// <summary>
		/// Reapplies the current style so that SetPageStyle performs the landscape swap. A style
		/// from the table reloads its portrait sizes first, so repeated calls do not swap twice.
		/// </summary>
		internal void SetPageOrientation(Elrevia.Vcl.TPrinterOrientation Value)
		{
			if (this.FPageOrientation != Value)
			{
				this.FPageOrientation = Value;
				this.SetPageStyle(this.FPageStyle);
			}
		}
		/// <summary>
		/// Each listed style sets portrait width and height in millimetres. Any other style keeps
		/// the current dimensions, which the landscape step below can then swap.
		/// </summary>
		internal void SetPageStyle(TPageStyle Value)
		{
			this.Processing = true;
			this.FPageStyle = Value;
			switch (this.FPageStyle)
			{
				case TPageStyle.A0:
				{
					this.FPageWidth = 841;
					this.FPageHeight = 1189;
					break;
				}

				case TPageStyle.A1:
				{
					this.FPageWidth = 594;
					this.FPageHeight = 841;
					break;
				}

				case TPageStyle.A2:
				{
					this.FPageWidth = 420;
					this.FPageHeight = 594;
					break;
				}

				case TPageStyle.A3:
				{
					this.FPageWidth = 297;
					this.FPageHeight = 420;
					break;
				}

				case TPageStyle.A4:
				{
					this.FPageWidth = 210;
					this.FPageHeight = 297;
					break;
				}

				case TPageStyle.A5:
				{
					this.FPageWidth = 148;
					this.FPageHeight = 210;
					break;
				}

				case TPageStyle.B3:
				{
					this.FPageWidth = 353;
					this.FPageHeight = 500;
					break;
				}

				case TPageStyle.B4:
				{
					this.FPageWidth = 257;
					this.FPageHeight = 364;
					break;
				}

				case TPageStyle.B5:
				{
					this.FPageWidth = 182;
					this.FPageHeight = 257;
					break;
				}

				default:
				{
					break;
				}
			}
			// Landscape swaps the two sides; for example, A4 becomes 297 × 210 mm, which is 1123 ×
			// 794 px at zoom 1 and 96 PPI.
			if (this.FPageOrientation == Elrevia.Vcl.TPrinterOrientation.poLandscape)
			{
				uint Swap = this.FPageWidth;
				this.FPageWidth = this.FPageHeight;
				this.FPageHeight = Swap;
			}
			this.Width = (int)((double)System.Math.Round(this.FZoom * this.FPageWidth * (double)Elrevia.Vcl.Units.Forms.Screen.PixelsPerInch / 25.4))
				;
			this.Height = (int)((double)System.Math.Round(this.FZoom * this.FPageHeight * (double)Elrevia.Vcl.Units.Forms.Screen.PixelsPerInch / 25.4)
				);
			this.Processing = false;
		}
		/// <summary>
		/// Mirrors SetPageHeight for the horizontal side: Width is rescaled and the page style is
		/// derived again from both sides.
		/// </summary>
		internal void SetPageWidth(uint Value)
		{
			this.Processing = true;
			this.FPageWidth = Value;
			this.Width = (int)((double)System.Math.Round(this.FZoom * this.FPageWidth * (double)Elrevia.Vcl.Units.Forms.Screen.PixelsPerInch / 25.4))
				;
			this.FPageStyle = this.GetPageStyleByWH(this.FPageWidth, this.FPageHeight);
			this.Processing = false;
		}
		internal void SetPen(Elrevia.Vcl.TPen Value)
		{
			this.FPen.Assign(Value);
		}
		internal void SetPrintABorder(bool Value)
		{
			this.FPrintABorder = Value;
		}
		internal void SetPrintABorderToBottom(byte Value)
		{
			this.FPrintABorderToBottom = Value;
		}
		internal void SetPrintABorderToLeft(byte Value)
		{
			this.FPrintABorderToLeft = Value;
		}
		internal void SetPrintABorderToRight(byte Value)
		{
			this.FPrintABorderToRight = Value;
		}
		internal void SetPrintABorderToTop(byte Value)
		{
			this.FPrintABorderToTop = Value;
		}
		internal void SetPrintBackground(bool Value)
		{
			this.FPrintBackground = Value;
		}
		internal void SetRatio(double Value)
		{
			this.FRatio = Value;
			this.Invalidate();
		}
		internal void SetResizeEnable(bool Value)
		{
			this.FResizeEnable = Value;
		}
		internal void SetReturnToSelecting(bool Value)
		{
			this.FReturnToSelecting = Value;
		}
		/// <summary>
		/// Negative degrees are ignored, and so is a value equal to the current one.
		/// </summary>
		internal void SetRotateConstraintDegree(int Value)
		{
			if (Value >= 0 && this.FRotateConstraintDegree != Value)
			{
				this.FRotateConstraintDegree = Value;
			}
		}
		internal void SetRotateEnable(bool Value)
		{
			this.FRotateEnable = Value;
		}
		/// <summary>
		/// Maps a drawing tool to an action mode. Every shape-creating tool and SpNone select
		/// drawing mode and drop the working shape and link hot marks. The remaining listed tools
		/// each map to their own mode, and any other value leaves FActionTool as it was. A repaint
		/// is requested in every case.
		/// </summary>
		internal void SetShapeTool(TDrawTool Value)
		{
			this.FShapeTool = Value;
			if ((Value == TDrawTool.SpLine) || (Value == TDrawTool.SpRuleLine) || (Value == TDrawTool.SpLinkPoint) || (Value == TDrawTool.SpLineLinkLine)
				 || (Value == TDrawTool.SpRectangle) || (Value == TDrawTool.SpEllipse) || (Value == TDrawTool.SpPolyLine) || (Value == TDrawTool.SpText)
				 || (Value == TDrawTool.SpImage) || (Value == TDrawTool.SpPolyBezier) || (Value == TDrawTool.SpPolygon) || (Value == TDrawTool.SpElliArc) ||
				 (Value == TDrawTool.SpNone))
			{
				this.FActionTool = TActionTools.dtDrawing;
				this.WorkingShape = null;
				this.ClearAllLinkHot();
			}
			if ((Value == TDrawTool.SpSelecting))
			{
				this.FActionTool = TActionTools.dtSelecting;
			}
			if ((Value == TDrawTool.SpRotateSelecting))
			{
				this.FActionTool = TActionTools.dtRotateSelecting;
			}
			if ((Value == TDrawTool.SpPolylinePolygonPointAdding))
			{
				this.FActionTool = TActionTools.dtPolylinePolygonPointAdding;
			}
			if ((Value == TDrawTool.SpPolylinePolygonPointRemoving))
			{
				this.FActionTool = TActionTools.dtPolylinePolygonPointRemoving;
			}
			if ((Value == TDrawTool.SpClose))
			{
				this.FActionTool = TActionTools.dtClose;
			}
			this.Invalidate();
		}
		internal void SetShowHotLink(bool Value)
		{
			this.FShowHotLink = Value;
		}
		internal void SetSnap(bool Value)
		{
			this.FSnap = Value;
		}
		/// <summary>
		/// The snap distance must be strictly smaller than both grid sides; for example, with a 10
		/// × 8 grid, 8 is rejected and 7 is accepted.
		/// </summary>
		internal void SetSnapPixels(byte Value)
		{
			if (Value < this.FGridOperation.GridWidth && Value < this.FGridOperation.GridHeight)
			{
				this.FSnapPixels = Value;
			}
		}
		internal void SetSnapShape(bool Value)
		{
			this.FSnapShape = Value;
		}
		/// <summary>
		/// A size of 0 also clears all undo data; setting the same size again does nothing.
		/// </summary>
		internal void SetUndoRedoSize(byte Value)
		{
			if (this.FUndoRedoSize != Value)
			{
				this.FUndoRedoSize = Value;
				if (Value == 0)
				{
					this.ClearAllUndoStuff();
				}
			}
		}
		internal void SetUnit(TUnits Value)
		{
			this.FUnit = Value;
			this.Invalidate();
		}
		internal void SetXYMode(TXYMode Value)
		{
			if (this.FXYMode != Value)
			{
				this.FXYMode = Value;
			}
		}
		/// <summary>
		/// Recomputes both pixel sides from the PageHeight and PageWidth properties at the new
		/// zoom.
		/// </summary>
		internal void SetZoom(double Value)
		{
			this.Processing = true;
			this.FZoom = Value;
			this.Height = (int)((double)System.Math.Round(this.FZoom * this.PageHeight * (double)Elrevia.Vcl.Units.Forms.Screen.PixelsPerInch / 25.4)
				);
			this.Width = (int)((double)System.Math.Round(this.FZoom * this.PageWidth * (double)Elrevia.Vcl.Units.Forms.Screen.PixelsPerInch / 25.4)
				);
			this.Processing = false;
		}
		/// <summary>
		/// Stores a shape read from a stream at the given index. With no layers it shows an error,
		/// terminates the application and returns false.
		/// </summary>
		internal bool AddShapeforLoadfromStream(int AShapeNo, TMyShape AShape, [System.Runtime.InteropServices.DefaultParameterValueAttribute(false
			)] [System.Runtime.InteropServices.OptionalAttribute()] bool UseOldShapeId)
		{
			bool Result = default(bool);
			if (this.GetLayersCount() == 0)
			{
				Elrevia.Vcl.Units.Dialogs.ShowMessage("Error!There is no Layer!");
				Result = false;
				Elrevia.Vcl.Units.Forms.Application.Terminate();
			}
			else
			{
				this.GetShapesCount();
				// The caller must pass an index inside MyShapes, because the array is not grown
				// here.
				this.MyShapes[AShapeNo] = AShape;
				if (!UseOldShapeId)
				{
					this.NextShapeId++;
				}
				Result = true;
			}
			return Result;
		}
		/// <summary>
		/// Adds a shape to the working selection. A child shape is replaced by its root parent, a
		/// shape already present (by Equals) is skipped, and otherwise the array is reallocated one
		/// slot longer with the shape appended.
		/// </summary>
		internal void AddWorkingShapes(TMyShape AShape)
		{
			if (AShape.HasParentShape())
			{
				AShape = this.GetRootParentShape(AShape);
			}
			int Count = this.GetWorkingShapesCount();
			for (int I = 0; I < Count; I++)
			{
				if (System.Object.Equals(this.WorkingShapes[I], AShape))
				{
					return;
				}
			}
			TMyShape[] OldShapes = this.WorkingShapes;
			TMyShape[] NewShapes = new TMyShape[Count + 1];
			if (OldShapes != null)
			{
				System.Array.Copy(OldShapes, NewShapes, System.Math.Min(OldShapes.Length, Count + 1));
			}
			this.WorkingShapes = NewShapes;
			this.WorkingShapes[Count] = AShape;
		}
		/// <summary>
		/// Splits WillSplitShape at APoint after point index AfterId and joins WorkingLinkLine
		/// there through a new LineLinkLine junction. Example: with points p0 to p4 and AfterId 2,
		/// the new line holds APoint, p3, p4, and the original keeps p0, p1, p2, APoint. Returns
		/// false and changes nothing when AfterId is negative.
		/// </summary>
		internal bool BreakLine(TMyLinkLine WorkingLinkLine, TMyPoint APoint, TMyLinkLine WillSplitShape, int AfterId)
		{
			TMyLineLinkLine LLL;
			bool Result = false;
			if (AfterId > -1)
			{
				TMyShape[] tmp0 =
				{
					WillSplitShape
				};
				// The line is recorded as changed before its points are cut, so undo can restore
				// the unsplit state.
				this.PushtoUndoRedoShapeList(tmp0, "ACT_CHANGE");
				Result = true;
				TMyLinkLine tmpLinkLineR = new TMyLinkLine(this);
				// The id and shape number are read just before each AddShape call, so the order of
				// the two additions decides which numbers each new shape gets.
				tmpLinkLineR.ShapeId = (uint)this.NextShapeId;
				tmpLinkLineR.ShapeNo = (uint)this.GetShapesCount();
				tmpLinkLineR.Name = "Shape" + Elrevia.Vcl.Units.SysUtils.IntToStr((long)tmpLinkLineR.ShapeId);
				tmpLinkLineR.ThePoints = new TMyPoint[0];
				tmpLinkLineR.AddPoint(APoint);
				int LastIdx = WillSplitShape.GetPointsCount() - 1;
				for (int I = AfterId + 1; I <= LastIdx; I++)
				{
					tmpLinkLineR.AddPoint(WillSplitShape.GetPointInZoom(I));
				}
				// The new tail takes over the split line's end connection.
				tmpLinkLineR.EndSpNo = WillSplitShape.EndSpNo;
				tmpLinkLineR.EndSpPtId = WillSplitShape.EndSpPtId;
				// If that end shape exists, its link list drops the old line's number and gains
				// the new tail's number.
				if (!(tmpLinkLineR.GetEndShape() == null))
				{
					CAD.Units.CAD.RemoveLinklineShape(tmpLinkLineR.GetEndShape(), (int)WillSplitShape.ShapeNo);
					CAD.Units.CAD.AddLinklineShape(tmpLinkLineR.GetEndShape(), tmpLinkLineR.ShapeNo);
				}
				// Break off the LinkLine shape..
				this.AddShape(tmpLinkLineR, false, false);
				TMyShape[] tmp5 =
				{
					tmpLinkLineR
				};
				this.PushtoUndoRedoShapeList(tmp5, "ACT_ADD");
				// Add the LineLinkLine as the segment..
				LLL = new TMyLineLinkLine(this);
				LLL.ShapeId = (uint)this.NextShapeId;
				LLL.ShapeNo = (uint)this.GetShapesCount();
				LLL.Name = "Shape" + Elrevia.Vcl.Units.SysUtils.IntToStr((long)LLL.ShapeId);
				LLL.AddPointByMouse(CAD.Units.CAD.MyPtToPt(APoint));
				// The line being drawn now ends on point 0 of the junction.
				WorkingLinkLine.EndSpNo = (int)LLL.ShapeNo;
				WorkingLinkLine.EndSpPtId = 0;
				this.AddShape(LLL, false, false);
				CAD.Units.CAD.AddLinklineShape(LLL, tmpLinkLineR.ShapeNo);
				TMyShape[] tmp6 =
				{
					LLL
				};
				this.PushtoUndoRedoShapeList(tmp6, "ACT_ADD");
				// The tail starts at the junction, so the two halves meet at APoint.
				tmpLinkLineR.FStartSpNo = (int)LLL.ShapeNo;
				tmpLinkLineR.StartSpPtId = 0;
				// Keeps points 0 to AfterId of the original, then appends APoint so the original
				// ends at the junction.
				int KeepCount = AfterId + 1;
				TMyPoint[] OldPoints = WillSplitShape.ThePoints;
				TMyPoint[] KeptPoints = new TMyPoint[KeepCount];
				if (OldPoints != null)
				{
					System.Array.Copy(OldPoints, KeptPoints, System.Math.Min(OldPoints.Length, KeepCount));
				}
				WillSplitShape.ThePoints = KeptPoints;
				WillSplitShape.AddPoint(APoint);
				WillSplitShape.FEndSpNo = (int)LLL.ShapeNo;
				WillSplitShape.EndSpPtId = 0;
				// The junction records both the trimmed original and the drawn line as attached to
				// it.
				CAD.Units.CAD.AddLinklineShape(LLL, WillSplitShape.ShapeNo);
				CAD.Units.CAD.AddLinklineShape(LLL, WorkingLinkLine.ShapeNo);
				TMyShape[] tmp13 =
				{
					WorkingLinkLine
				};
				this.PushtoUndoRedoShapeList(tmp13, "ACT_ADD");
			}
			return Result;
		}
		/// <summary>
		/// Splits LinkLineShape at APoint using a junction LineLinkLine supplied by the caller. It
		/// works like BreakLine, but no new junction is created and the result is always true.
		/// </summary>
		internal bool BreakLineByAPoint(TMyPoint APoint, TMyLinkLine LinkLineShape, int AfterId, TMyLineLinkLine LineLinkLineShape)
		{
			bool Result = true;
			TMyShape[] tmp0 =
			{
				LinkLineShape
			};
			this.PushtoUndoRedoShapeList(tmp0, "ACT_CHANGE");
			// The point is converted through the line's ZoomedValuePt before it is used for both
			// halves.
			APoint = LinkLineShape.ZoomedValuePt(APoint);
			TMyLinkLine tmpLinkLineR = new TMyLinkLine(this);
			tmpLinkLineR.ShapeId = (uint)this.NextShapeId;
			tmpLinkLineR.ShapeNo = (uint)this.GetShapesCount();
			tmpLinkLineR.Name = "Shape" + Elrevia.Vcl.Units.SysUtils.IntToStr((long)tmpLinkLineR.ShapeId);
			tmpLinkLineR.ThePoints = new TMyPoint[0];
			tmpLinkLineR.AddPoint(APoint);
			int LastIdx = LinkLineShape.GetPointsCount() - 1;
			for (int I = AfterId + 1; I <= LastIdx; I++)
			{
				tmpLinkLineR.AddPoint(LinkLineShape.GetPointInZoom(I));
			}
			// The tail starts at the supplied junction, and the junction lists the tail's number.
			tmpLinkLineR.FStartSpNo = (int)LineLinkLineShape.ShapeNo;
			tmpLinkLineR.StartSpPtId = 0;
			CAD.Units.CAD.AddLinklineShape(LineLinkLineShape, tmpLinkLineR.ShapeNo);
			tmpLinkLineR.FEndSpNo = LinkLineShape.FEndSpNo;
			tmpLinkLineR.EndSpPtId = LinkLineShape.EndSpPtId;
			if (!(tmpLinkLineR.GetEndShape() == null))
			{
				CAD.Units.CAD.RemoveLinklineShape(tmpLinkLineR.GetEndShape(), (int)LinkLineShape.ShapeNo);
				CAD.Units.CAD.AddLinklineShape(tmpLinkLineR.GetEndShape(), tmpLinkLineR.ShapeNo);
			}
			this.AddShape(tmpLinkLineR, false, false);
			TMyShape[] tmp5 =
			{
				tmpLinkLineR
			};
			this.PushtoUndoRedoShapeList(tmp5, "ACT_ADD");
			// Clamped at zero, so an AfterId of -1 or less keeps no old points and the line is
			// left with APoint only.
			int KeepCount = System.Math.Max(AfterId + 1, 0);
			TMyPoint[] OldPoints = LinkLineShape.ThePoints;
			TMyPoint[] KeptPoints = new TMyPoint[KeepCount];
			if (OldPoints != null)
			{
				System.Array.Copy(OldPoints, KeptPoints, System.Math.Min(OldPoints.Length, KeepCount));
			}
			LinkLineShape.ThePoints = KeptPoints;
			LinkLineShape.AddPoint(APoint);
			// The trimmed original now ends at point 0 of the junction, which also lists it.
			LinkLineShape.FEndSpNo = (int)LineLinkLineShape.ShapeNo;
			LinkLineShape.EndSpPtId = 0;
			CAD.Units.CAD.AddLinklineShape(LineLinkLineShape, LinkLineShape.ShapeNo);
			return Result;
		}
	}
}
