/*
 * Part of DrawingCanvas that reroutes link lines after shapes move, builds shapes from a class
 * name or a drawing tool, passes drags down through grouped shapes, and paints page layers into
 * bitmaps. Shapes refer to each other by index into MyShapes: a group lists its members in
 * ChildShapesNo and a shape lists its attached link lines in LinkShapesNo. The group walks in
 * ChangeLinkShapes, DragChangeValueDxDyforShapes and DraggingforShapes follow those indexes
 * recursively. DrawAll layers background fill, background picture, grid and shapes into
 * MyTmpBitmap in that order, so each later layer paints over the earlier ones.
 */
using System;
using Elrevia.Vcl;

namespace CAD
{
	public partial class DrawingCanvas : TGraphicControl
	{
		/// <summary>
		/// Returns a new array of length max(newLength, 0) holding the leading points of the input;
		/// a null input gives an all-default array. For example, shrinking 5 points to 3 keeps
		/// points 0..2, and growing 3 to 5 leaves entries 3 and 4 at default.
		/// </summary>
		private static TMyPoint[] ResizePoints(TMyPoint[] points, int newLength)
		{
			TMyPoint[] result = new TMyPoint[Math.Max(newLength, 0)];
			if (points != null)
			{
				Array.Copy(points, result, Math.Min(points.Length, result.Length));
			}
			return result;
		}
		
		/// <summary>
		/// Members of a group are handled first, so link lines attached to any nested shape are
		/// rerouted too.
		/// </summary>
		internal void ChangeLinkShapes(TMyShape AShape)
		{
			int Count;
			TMyLinkLine TheLinkLine;
			TMyShape startShape;
			int I, J;
			TMyShape endShape;
			TMyPoint startPoint, endPoint;
			
			TMyPoint[]destArray = default(TMyPoint[]);
			TDirAndPoint[]dirPoint = default(TDirAndPoint[]);
			if (AShape.HasChildShapes())
			{
				for (I = 0; I <= ((AShape.ChildShapesNo != null?AShape.ChildShapesNo.Length:0) - 1); I++)
				{
					ChangeLinkShapes(MyShapes[(int) AShape.ChildShapesNo[I]]);
				}
			}
			if (AShape.HasLinkShapes())
			{
				for (I = 0; I <= ((AShape.LinkShapesNo != null?AShape.LinkShapesNo.Length:0) - 1); I++)
				{
					TheLinkLine = (TMyLinkLine) MyShapes[(int) AShape.LinkShapesNo[I]];
					// A line with three or fewer points is switched to auto mode for good, because
					// the manual branches below read points 2, 3 and GetPointsCount() - 4.
					if (TheLinkLine.GetPointsCount() <= 3)
					{
						TheLinkLine.IsAutoMode = true;
					}
					// Auto mode reroutes the whole line with GetPath between its two ends. An
					// attached end uses the shape's link point scaled by zoom, and a free end uses
					// the line's current first or last zoomed point.
					if (TheLinkLine.IsAutoMode)
					{
						if (TheLinkLine.FStartSpNo > - 1)
						{
							startShape = MyShapes[TheLinkLine.FStartSpNo];
							startPoint = TheLinkLine.ZoomedValuePt(startShape.LinkPoints[TheLinkLine.StartSpPtId]);
						}
						else
						{
							startShape = null;
							startPoint = TheLinkLine.GetPointInZoom(0);
						}
						if (TheLinkLine.FEndSpNo > - 1)
						{
							endShape = MyShapes[TheLinkLine.FEndSpNo];
							endPoint = TheLinkLine.ZoomedValuePt(endShape.LinkPoints[TheLinkLine.EndSpPtId]);
						}
						else
						{
							endShape = null;
							endPoint = TheLinkLine.GetPointInZoom(TheLinkLine.GetPointsCount() - 1);
						}
						this.GetPath(Canvas, ref TheLinkLine, startShape, startPoint, endShape, endPoint, Tdirections.dNone); 
					}
					else
					{
						// Manual mode keeps the user's bends and reroutes only the segment next to
						// the moved shape. If both ends belong to AShape, both blocks run, and the
						// second one works on the result of the first.
						if (TheLinkLine.FStartSpNo == AShape.ShapeNo)
						{
							startShape = MyShapes[TheLinkLine.FStartSpNo];
							startPoint = TheLinkLine.ZoomedValuePt(startShape.LinkPoints[TheLinkLine.StartSpPtId]);
							endShape = null;
							endPoint = TheLinkLine.GetPointInZoom(3);
							// The tail from point 3 to the end is saved; a 7-point line keeps
							// points 3..6 in a 4-entry array. The saved points come from GetPoint,
							// while the path ends come from the zoomed getters.
							destArray = ResizePoints(destArray, TheLinkLine.GetPointsCount() - 3);
							Count = 0;
							for (J = 3; J <= TheLinkLine.GetPointsCount() - 1; J++)
							{
								destArray[Count] = TheLinkLine.GetPoint(J);
								Count++;
							}
							// The direction of segment 2→3 steers how the new path approaches
							// point 3. When GetReferDir yields two directions, no preferred
							// direction is passed.
							CAD.Units.CAD.GetReferDir(TheLinkLine.GetPoint(2), TheLinkLine.GetPoint(3), ref dirPoint, Tdirections.dNone);
							// ThePoints is emptied before GetPath so the new start path is built
							// from nothing, and the saved tail is then appended one point at a
							// time.
							TheLinkLine.ThePoints = new TMyPoint[0];
							if ((dirPoint != null?dirPoint.Length:0) == 2)
							{
								this.GetPath(Canvas, ref TheLinkLine, startShape, startPoint, endShape, endPoint, Tdirections.dNone);
							}
							else
							{
								this.GetPath(Canvas, ref TheLinkLine, startShape, startPoint, endShape, endPoint, dirPoint[0].Dir);
							}
							for (J = 0; J <= ((destArray != null?destArray.Length:0) - 1); J++)
							{
								TheLinkLine.ThePoints = ResizePoints(TheLinkLine.ThePoints, (TheLinkLine.ThePoints != null?TheLinkLine.ThePoints.Length:0) + 1);
								TheLinkLine.ThePoints[(TheLinkLine.ThePoints != null?TheLinkLine.ThePoints.Length:0) - 1] = destArray[J];
							}
						}
						if (TheLinkLine.FEndSpNo == AShape.ShapeNo)
						{
							endShape = MyShapes[TheLinkLine.FEndSpNo];
							endPoint = TheLinkLine.ZoomedValuePt(endShape.LinkPoints[TheLinkLine.EndSpPtId]);
							startShape = null;
							// The free end of the partial route is point count-4, and the
							// direction of segment count-3→count-2 is written into dirPoint.
							startPoint = TheLinkLine.GetPointInZoom(TheLinkLine.GetPointsCount() - 4);
							CAD.Units.CAD.GetReferDir(TheLinkLine.GetPointInZoom(TheLinkLine.GetPointsCount() - 3), TheLinkLine.GetPointInZoom(TheLinkLine.GetPointsCount() - 2), ref dirPoint, Tdirections.dNone);
							destArray = new TMyPoint[0];
							// Points 0..count-4 form the kept prefix; a 7-point line keeps points
							// 0..3.
							for (J = 0; J <= TheLinkLine.GetPointsCount() - 4; J++)
							{
								destArray = ResizePoints(destArray, (destArray != null?destArray.Length:0) + 1);
								destArray[(destArray != null?destArray.Length:0) - 1] = TheLinkLine.GetPoint(J);
							}
							// Start and end are passed swapped, so the path runs from the end
							// shape back toward the prefix. The loop below reads it in reverse so
							// the combined list runs from start to end.
							this.GetPath(Canvas, ref TheLinkLine, endShape, endPoint, startShape, startPoint, Tdirections.dNone);
							for (J = (TheLinkLine.ThePoints != null?TheLinkLine.ThePoints.Length:0) - 1; J >= 0; J--)
							{
								destArray = ResizePoints(destArray, (destArray != null?destArray.Length:0) + 1);
								destArray[(destArray != null?destArray.Length:0) - 1] = TheLinkLine.ThePoints[J];
							}
							TheLinkLine.ThePoints = new TMyPoint[0];
							TheLinkLine.ThePoints = ResizePoints(TheLinkLine.ThePoints, (destArray != null?destArray.Length:0));
							for (J = 0; J <= (destArray != null?destArray.Length:0) - 1; J++)
							{
								TheLinkLine.ThePoints[J] = destArray[J];
							}
						}
					}
				}
			}
		}
		
		/// <summary>
		/// -1 and null together mean no link point of any shape is marked hot.
		/// </summary>
		internal void ClearAllLinkHot()
		{
			mcHotLinkId = - 1;
			mcHotLinkShape = null;
		}
		
		/// <summary>
		/// Maps a shape class name to a new instance owned by TheParent, which defaults to this
		/// canvas; a match is String_Compare returning 0. Unknown names return null, so callers
		/// must check the result.
		/// </summary>
		internal TMyShape CreateShapeByName(string MyShapeName, DrawingCanvas TheParent = null)
		{
			if (TheParent == null)
			{
				TheParent = this;
			}
			if (Elrevia.Delphi.Units.System.String_Compare(MyShapeName, "TMyRectangle") == 0)
			{
				return new TMyRectangle(TheParent);
			}
			else if (Elrevia.Delphi.Units.System.String_Compare(MyShapeName, "TMyLinkPoint") == 0)
			{
				return new TMyLinkPoint(TheParent);
			}
			else if (Elrevia.Delphi.Units.System.String_Compare(MyShapeName, "TMyLineLinkLine") == 0)
			{
				return new TMyLineLinkLine(TheParent);
			}
			else if (Elrevia.Delphi.Units.System.String_Compare(MyShapeName, "TMyEllipse") == 0)
			{
				return new TMyEllipse(TheParent);
			}
			else if (Elrevia.Delphi.Units.System.String_Compare(MyShapeName, "TMyLine") == 0)
			{
				return new TMyLine(TheParent);
			}
			else if (Elrevia.Delphi.Units.System.String_Compare(MyShapeName, "TMyRuleLine") == 0)
			{
				return new TMyRuleLine(TheParent);
			}
			else if (Elrevia.Delphi.Units.System.String_Compare(MyShapeName, "TMyPolyLine") == 0)
			{
				return new TMyPolyLine(TheParent);
			}
			else if (Elrevia.Delphi.Units.System.String_Compare(MyShapeName, "TMyPolygon") == 0)
			{
				return new TMyPolygon(TheParent);
			}
			else if (Elrevia.Delphi.Units.System.String_Compare(MyShapeName, "TMyPolyBezier") == 0)
			{
				return new TMyPolyBezier(TheParent);
			}
			else if (Elrevia.Delphi.Units.System.String_Compare(MyShapeName, "TMyText") == 0)
			{
				return new TMyText(TheParent);
			}
			else if (Elrevia.Delphi.Units.System.String_Compare(MyShapeName, "TMyImage") == 0)
			{
				return new TMyImage(TheParent);
			}
			else if (Elrevia.Delphi.Units.System.String_Compare(MyShapeName, "TMyElliArc") == 0)
			{
				return new TMyElliArc(TheParent);
			}
			else if (Elrevia.Delphi.Units.System.String_Compare(MyShapeName, "TMyLinkLine") == 0)
			{
				return new TMyLinkLine(TheParent);
			}
			else if (Elrevia.Delphi.Units.System.String_Compare(MyShapeName, "TMyCombine") == 0)
			{
				return new TMyCombine(TheParent);
			}
			else if (Elrevia.Delphi.Units.System.String_Compare(MyShapeName, "TMyGroup") == 0)
			{
				return new TMyGroup(TheParent);
			}
			else 
			{
				return null;
			}
		}
		
		/// <summary>
		/// Maps the active drawing tool to a new shape; tools with no shape here return null.
		/// </summary>
		internal TMyShape CreateShapeBySpTool(TDrawTool aSpTool, System.ComponentModel.Component TheParent = null)
		{
			if (TheParent == null)
			{
				TheParent = this;
			}
			if (aSpTool == TDrawTool.SpPolyLine)
			{
				return new TMyPolyLine(this);
			}
			else if (aSpTool == TDrawTool.SpLine)
			{
				return new TMyLine(this);
			}
			else if (aSpTool == TDrawTool.SpRuleLine)
			{
				return new TMyRuleLine(this);
			}
			else if (aSpTool == TDrawTool.SpRectangle)
			{
				return new TMyRectangle(this);
			}
			else if (aSpTool == TDrawTool.SpLinkPoint)
			{
				return new TMyLinkPoint(this);
			}
			else if (aSpTool == TDrawTool.SpLineLinkLine)
			{
				return new TMyLineLinkLine(this);
			}
			else if (aSpTool == TDrawTool.SpEllipse)
			{
				return new TMyEllipse(this);
			}
			else if (aSpTool == TDrawTool.SpText)
			{
				return new TMyText(this);
			}
			else if (aSpTool == TDrawTool.SpElliArc)
			{
				return new TMyElliArc(this);
			}
			else if (aSpTool == TDrawTool.SpImage)
			{
				return new TMyImage(this);
			}
			else if (aSpTool == TDrawTool.SpPolyBezier)
			{
				return new TMyPolyBezier(this);
			}
			else if (aSpTool == TDrawTool.SpPolygon)
			{
				return new TMyPolygon(this);
			}
			else if (aSpTool == TDrawTool.SpLinkLine)
			{
				return new TMyLinkLine(this);
			}
			else 
			{
				return null;
			}
		}
		
		/// <summary>
		/// Paints an integer in brackets at (x, y) on the control canvas with a solid gray brush,
		/// as a visual debug aid.
		/// </summary>
		internal void DebugVar(int x, int y, int i)
		{
			this.Canvas.Brush.Style = TBrushStyle.bsSolid;
			this.Canvas.Brush.Color = (TColor) 0x808080;
			this.Canvas.Pen.Color = (TColor) 0xff;
			this.Canvas.TextOut(x, y, "[" + Elrevia.Vcl.Units.SysUtils.IntToStr(i) + "]");
		}
		
		/// <summary>
		/// Same as DebugVar, but formats a floating-point value with FloatToStr.
		/// </summary>
		internal void DebugVarf(int x, int y, double f)
		{
			this.Canvas.Brush.Style = TBrushStyle.bsSolid;
			this.Canvas.Brush.Color = (TColor) 0x808080;
			this.Canvas.Pen.Color = (TColor) 0xff;
			this.Canvas.TextOut(x, y, "[" + Elrevia.Vcl.Units.SysUtils.FloatToStr(f) + "]");
		}
		
		/// <summary>
		/// Members are offset first and the group shape itself afterwards. The Locked test is made
		/// per shape, so a locked member stays put while the rest of its group moves.
		/// </summary>
		internal void DragChangeValueDxDyforShapes(TMyShape AShape, double dx, double dy)
		{
			int i;
			if (AShape.HasChildShapes())
			{
				for (i = 0; i <= ((AShape.ChildShapesNo != null?AShape.ChildShapesNo.Length:0) - 1); i++)
				{
					DragChangeValueDxDyforShapes(MyShapes[(int) AShape.ChildShapesNo[i]], dx, dy);
				}
			}
			if (! AShape.Locked)
			{
				AShape.DragChangeValuedxdy(dx, dy);
			}
		}
		
		/// <summary>
		/// Unlike DragChangeValueDxDyforShapes, a group shape draws no drag feedback of its own;
		/// only unlocked leaf shapes call Draging.
		/// </summary>
		internal void DraggingforShapes(TCanvas MyCanvas, TMyShape AShape, TPoint aMsOrgPt, TPoint amsMovPt)
		{
			int i;
			if (AShape.HasChildShapes())
			{
				for (i = 0; i <= ((AShape.ChildShapesNo != null?AShape.ChildShapesNo.Length:0) - 1); i++)
				{
					DraggingforShapes(MyCanvas, MyShapes[(int) AShape.ChildShapesNo[i]], aMsOrgPt, amsMovPt);
				}
			}
			else
			{
				if (! AShape.Locked)
				{
					AShape.Draging(MyCanvas, aMsOrgPt, amsMovPt);
				}
			}
		}
		
		/// <summary>
		/// MyTmpBitmap is sized to ARect and everything is drawn with ARect's top-left as the
		/// bitmap origin. For ARect (100, 50, 400, 250) the bitmap is 300×200 and the background
		/// picture is placed at (-100, -50).
		/// </summary>
		internal void DrawAll(TRect ARect)
		{
			MyTmpBitmap.Width = ARect.Right - ARect.Left;
			MyTmpBitmap.Height = ARect.Bottom - ARect.Top;
			FillBackground(MyTmpBitmap, ARect);
			DrawBkBitmap(MyTmpBitmap, -ARect.Left, -ARect.Top, false);
			DrawGrid(MyTmpBitmap, ARect);
			DrawAllShape(MyTmpBitmap.Canvas, ARect);
		}
		
		/// <summary>
		/// Fills the whole bitmap with FColorOfBackground when FPrintBackground is set, otherwise
		/// with white.
		/// </summary>
		internal void DrawBackground(TBitmap ABitmap)
		{
			ABitmap.Canvas.Brush.Style = TBrushStyle.bsSolid;
			if (FPrintBackground)
			{
				ABitmap.Canvas.Brush.Color = FColorOfBackground;
			}
			else
			{
				ABitmap.Canvas.Brush.Color = (TColor) 0xffffff;
			}
			ABitmap.Canvas.FillRect(Elrevia.Vcl.Units.Types.Rect(0, 0, ABitmap.Width, ABitmap.Height));
		}
		
		/// <summary>
		/// Nothing is drawn without a background picture of positive size. The mode checks are
		/// separate ifs, and at most one of them matches. Center and Stretch place the picture
		/// relative to the control's Width and Height rather than ABitmap's size.
		/// </summary>
		internal void DrawBkBitmap(TBitmap ABitmap, int OffSetX, int OffSetY, bool TiletoOther = false)
		{
			int i, J, ROffSetW, ROffSetH;
			if (BkBitmap != null && BkBitmap.Width > 0 && BkBitmap.Height > 0)
			{
				if (FBkBitmapMode == TBkBitmapMode.LeftTop)
				{
					ABitmap.Canvas.CopyRect(Elrevia.Vcl.Units.Types.Rect(OffSetX, OffSetY, BkBitmap.Width + OffSetX, BkBitmap.Height + OffSetY), BkBitmap.Canvas, BkBitmap.Canvas.ClipRect);
				}
				if (FBkBitmapMode == TBkBitmapMode.Center)
				{
					ABitmap.Canvas.CopyRect(Elrevia.Vcl.Units.Types.Rect((Width - BkBitmap.Width) / 2 + OffSetX, (Height - BkBitmap.Height) / 2 + OffSetY, (Width - BkBitmap.Width) / 2 + BkBitmap.Width + OffSetX, (Height - BkBitmap.Height) / 2 + BkBitmap.Height + OffSetY), BkBitmap.Canvas, BkBitmap.Canvas.ClipRect);
				}
				if (FBkBitmapMode == TBkBitmapMode.Stretch)
				{
					ABitmap.Canvas.CopyRect(Elrevia.Vcl.Units.Types.Rect(OffSetX, OffSetY, Width + OffSetX, Height + OffSetY), BkBitmap.Canvas, BkBitmap.Canvas.ClipRect);
				}
				if (FBkBitmapMode == TBkBitmapMode.Tiled)
				{
					// TiletoOther selects the area to cover: the control's size, or the target
					// bitmap's own size.
					if (! TiletoOther)
					{
						ROffSetW = Width;
						ROffSetH = Height;
					}
					else
					{
						ROffSetW = ABitmap.Width;
						ROffSetH = ABitmap.Height;
					}
					// The loop bounds are inclusive, so one extra tile covers any remainder: width
					// 250 with 100-wide tiles gives J = 0..2, three tiles spanning 0..300.
					for (J = 0; J <= ROffSetW / BkBitmap.Width; J++)
					{
						for (i = 0; i <= ROffSetH / BkBitmap.Height; i++)
						{
							ABitmap.Canvas.CopyRect(Elrevia.Vcl.Units.Types.Rect(J * BkBitmap.Width + OffSetX, i * BkBitmap.Height + OffSetY, (J + 1) * BkBitmap.Width + OffSetX, (i + 1) * BkBitmap.Height + OffSetY), BkBitmap.Canvas, BkBitmap.Canvas.ClipRect);
						}
					}
				}
			}
		}
		
		/// <summary>
		/// Draws a 1-pixel black frame inset from each edge by its print margin scaled by FZoom.
		/// With FZoom 2 and a left margin of 10, the left side sits at x = 20.
		/// </summary>
		internal void DrawBorder(TBitmap ABitmap)
		{
			if (FPrintABorder)
			{
				ABitmap.Canvas.Pen.Color = (TColor) 0x0;
				ABitmap.Canvas.Pen.Width = 1;
				ABitmap.Canvas.Pen.Style = TPenStyle.psSolid;
				ABitmap.Canvas.Brush.Style = TBrushStyle.bsClear;
				ABitmap.Canvas.Rectangle(Elrevia.Vcl.Units.Types.Rect((int) System.Math.Round(FPrintABorderToLeft * FZoom), (int) System.Math.Round(FPrintABorderToTop * FZoom), (int) System.Math.Round(ABitmap.Width - FPrintABorderToRight * FZoom), (int) System.Math.Round(ABitmap.Height - FPrintABorderToBottom * FZoom)));
			}
		}
		
		/// <summary>
		/// w1 comes from GridHeight and is the vertical step; h1 comes from GridWidth and is the
		/// horizontal step.
		/// </summary>
		internal void DrawGrid(TBitmap ABitmap, TRect ARect)
		{
			int i, i1;
			int w1, h1, x1, y1;
			if (FGridOperation.GridType != TGridType.gNone)
			{
				w1 = (int) System.Math.Round((double) FGridOperation.GridHeight);
				h1 = (int) System.Math.Round((double) FGridOperation.GridWidth);
				
				// A spacing that rounds to zero skips the grid, which also keeps the modulo below
				// from dividing by zero.
				if (w1 != 0 && h1 != 0)
				{
					// The offsets align the grid to canvas coordinates rather than to the bitmap.
					// With ARect.Left 130 and h1 50, y1 is 30, so vertical lines fall at bitmap x
					// -30, 20, 70, which are canvas x 100, 150, 200.
					x1 = ARect.Top % w1;
					y1 = ARect.Left % h1;
					// Processing stays true while the grid is drawn and is reset to false
					// afterwards.
					Processing = true;
					if (FGridOperation.GridShow)
					{
						if (FGridOperation.GridType == TGridType.gPixel)
						{
							// Pixels use the same -y1 and -x1 shift as the line grid.
							for (i = - y1; i <= ABitmap.Width; i += h1)
							{
								for (i1 = - x1; i1 <= ABitmap.Height; i1 += w1)
								{
									ABitmap.Canvas.Pen.Color = FGridOperation.GridColor;
									ABitmap.Canvas.Pen.Style = TPenStyle.psSolid;
									ABitmap.Canvas.Pen.Width = FGridOperation.GridPenSize;
									ABitmap.Canvas.Pen.Mode = TPenMode.pmCopy;
									ABitmap.Canvas.Brush.Style = TBrushStyle.bsSolid;
									ABitmap.Canvas.Brush.Color = FGridOperation.GridColor;
									// Each grid point becomes a filled square reaching GridPenSize
									// on each side of the intersection, and then the center pixel
									// itself is set.
									ABitmap.Canvas.Rectangle(i - FGridOperation.GridPenSize, i1 - FGridOperation.GridPenSize, i + FGridOperation.GridPenSize, i1 + FGridOperation.GridPenSize);
									ABitmap.Canvas[i, i1] = FGridOperation.GridColor;
								}
							}
						}
						if (FGridOperation.GridType == TGridType.gLine)
						{
							ABitmap.Canvas.Pen.Color = FGridOperation.GridColor;
							ABitmap.Canvas.Pen.Style = TPenStyle.psSolid;
							ABitmap.Canvas.Pen.Width = FGridOperation.GridPenSize;
							ABitmap.Canvas.Pen.Mode = TPenMode.pmCopy;
							for (i = - y1; i <= ABitmap.Width; i += h1)
							{
								ABitmap.Canvas.MoveTo(i, 0);
								ABitmap.Canvas.LineTo(i, ABitmap.Height);
							}
							for (i = - x1; i <= ABitmap.Height; i += w1)
							{
								ABitmap.Canvas.MoveTo(0, i);
								ABitmap.Canvas.LineTo(ABitmap.Width, i);
							}
						}
					}
					Processing = false;
				}
			}
		}
		
		/// <summary>
		/// Works out where the page head and foot text go, using their alignments, the print
		/// margins and FZoom. Right and centered placement measure the text with
		/// GetTextWidthHeight. For centered text with a bitmap width of 800, FZoom 1 and text 200
		/// wide, X is (800 - 200) / 2 = 300.
		/// </summary>
		internal void DrawHeadFoot(TBitmap ABitmap)
		{
			TPoint HeadPoint, FootPoint, TextSize;
			TAlignment alignment = FPageHeadAlignment;
			if(alignment == TAlignment.taLeftJustify)
			{
				HeadPoint.X = (int) System.Math.Round(FPrintABorderToLeft * FZoom);
			}
			else if(alignment == TAlignment.taRightJustify)
			{
				TextSize = CAD.Units.CAD.GetTextWidthHeight(ABitmap.Canvas, FPageHead, FPageHeadFont, 0, FZoom);
				HeadPoint.X = (int) System.Math.Round(ABitmap.Width * FZoom - TextSize.X - FPrintABorderToRight * FZoom);
			}
			else if(alignment == TAlignment.taCenter)
			{
				TextSize = CAD.Units.CAD.GetTextWidthHeight(ABitmap.Canvas, FPageHead, FPageHeadFont, 0, FZoom);
				HeadPoint.X = (int) System.Math.Round((ABitmap.Width * FZoom - TextSize.X) / 2);
			}
			HeadPoint.Y = (int) System.Math.Round(FPageHeadToTop * FZoom);
			alignment = FPageFootAlignment;
			if(alignment == TAlignment.taLeftJustify)
			{
				FootPoint.X = (int) System.Math.Round(FPrintABorderToLeft * FZoom);
			}
			else if(alignment == TAlignment.taRightJustify)
			{
				TextSize = CAD.Units.CAD.GetTextWidthHeight(ABitmap.Canvas, FPageFoot, FPageFootFont, 0, FZoom);
				FootPoint.X = (int) System.Math.Round(ABitmap.Width * FZoom - TextSize.X - FPrintABorderToRight * FZoom);
			}
			else if(alignment == TAlignment.taCenter)
			{
				TextSize = CAD.Units.CAD.GetTextWidthHeight(ABitmap.Canvas, FPageFoot, FPageFootFont, 0, FZoom);
				FootPoint.X = (int) System.Math.Round((ABitmap.Width * FZoom - TextSize.X) / 2);
			}
			TextSize = CAD.Units.CAD.GetTextWidthHeight(ABitmap.Canvas, FPageFoot, FPageFootFont, 0, FZoom);
			// The foot's top edge is its text height plus the scaled bottom gap above the bitmap's
			// bottom edge.
			FootPoint.Y = (int) System.Math.Round(ABitmap.Height - (FPageFootToBottom * FZoom + TextSize.Y));
		}
		
		/// <summary>
		/// Only acts while Shift is held, and adjusts msMovPt in place.
		/// </summary>
		internal void DrawMakeSquareorHV(TShiftState Shift, TMyShape AShape, TPoint msOrgPt, ref TPoint msMovPt)
		{
			if ((Shift & TShiftState.ssShift) != 0)
			{
				if (AShape is TMyLine)
				{
					// A line snaps to horizontal or vertical along whichever axis moved more.
					// Origin (0,0) to (10,3) becomes (10,0), and a tie snaps horizontal.
					if (Math.Abs(msMovPt.X - msOrgPt.X) < Math.Abs(msMovPt.Y - msOrgPt.Y))
					{
						msMovPt.X = msOrgPt.X;
					}
					else
					{
						msMovPt.Y = msOrgPt.Y;
					}
				}
				else if (WorkingShape is TMyRectangle)
				{
					// A zero delta is nudged to 1 because the sign of each delta is found by
					// dividing by it below.
					if (msMovPt.X - msOrgPt.X == 0)
					{
						msMovPt.X = msOrgPt.X + 1;
					}
					if (msMovPt.Y - msOrgPt.Y == 0)
					{
						msMovPt.Y = msOrgPt.Y + 1;
					}
					// The longer side is cut to the shorter one and keeps its sign. Origin (0,0)
					// to (-30,10) gives X = round(10 × (30 / -30)) = -10, so the point becomes
					// (-10,10).
					if (Math.Abs(msMovPt.X - msOrgPt.X) > Math.Abs(msMovPt.Y - msOrgPt.Y))
					{
						msMovPt.X = (int) (msOrgPt.X + (int) System.Math.Round(Math.Abs(msMovPt.Y - msOrgPt.Y) * (Math.Abs(msMovPt.X - msOrgPt.X) / (double) (msMovPt.X - msOrgPt.X))));
					}
					else
					{
						msMovPt.Y = (int) (msOrgPt.Y + (int) System.Math.Round(Math.Abs(msMovPt.X - msOrgPt.X) * (Math.Abs(msMovPt.Y - msOrgPt.Y) / (double) (msMovPt.Y - msOrgPt.Y))));
					}
				}
			}
		}
	}
}
