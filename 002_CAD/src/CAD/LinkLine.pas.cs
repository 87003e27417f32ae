/*
 * Models a connector polyline on a DrawingCanvas whose two ends can be attached to other shapes,
 * referenced by index into the owner's MyShapes list plus a link-point id, with -1 meaning the end
 * is unattached. Draw first tidies the vertex list with MergePoints and then paints each segment;
 * where a horizontal segment crosses a vertical segment of another link line, it draws a small
 * half-circle hop. The hot-handle methods share one index scheme: vertices are 0..n-1 and segment
 * midpoints are n..2n-2. InWhichHot stores the hit in SelectedHotId, which Sizing later reads to
 * draw the rubber-band preview. SaveToStream and LoadFromStream write and read the link fields in
 * the same order after the base shape data.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace CAD
{
	[Elrevia.Delphi.TUnitName("CAD")]
	public partial class TMyLinkLine: TMyLine
	{
		/// <summary>
		/// Index of the start shape in the owner's MyShapes list, or -1 when the start is free.
		/// GetStartShape and GetStartPoint index MyShapes with it directly.
		/// </summary>
		internal int FStartSpNo;
		/// <summary>
		/// Link-point id on the start shape, passed to that shape's GetLinkPointInZoom.
		/// </summary>
		internal int FStartSpPtId;
		internal int FEndSpNo;
		internal int FEndSpPtId;
		/// <summary>
		/// Orthogonal versus free routing. Free lines skip the corner and midpoint handles and use
		/// the base resize.
		/// </summary>
		internal TLinkLineDrawStyle FLinkLineDrawStyle;
		internal bool IsAutoMode;
		/// <summary>
		/// Radius of a crossing hop before zoom, set to 8 by the constructor. Draw and
		/// DrawHalfCircle multiply it by the owner's Zoom.
		/// </summary>
		internal byte R;

		internal override void Draging(Elrevia.Vcl.TCanvas MyCanvas, Elrevia.Vcl.TPoint FromP, Elrevia.Vcl.TPoint ToP)
		{
			base.Draging(MyCanvas, FromP, ToP);
			int dx = default, dy = default;
			if (!(HasParentShape()))
			{
				Units.CAD.GetDxDy(FromP, ToP, ref dx, ref dy);
			}
		}

		/// <summary>
		/// Square handle at a segment midpoint. The pen is cleared so only the brush fill shows.
		/// Example: HotSize 4 at (100,50) gives the rectangle 96,46 to 104,54.
		/// </summary>
		internal void DrawCenter(Elrevia.Vcl.TCanvas MyCanvas, TMyPoint APoint)
		{
			if (!(Locked))
			{
				Units.CAD.SetDrawHotMode(MyCanvas);
			}
			else
			{
				Units.CAD.SetDrawLockedHotMode(MyCanvas);
			}
			MyCanvas.Pen.Style = Elrevia.Vcl.TPenStyle.psClear;
			MyCanvas.Rectangle(checked((int) Math.Round(APoint.X - Convert.ToDouble(((DrawingCanvas) Owner).HotSize))), checked((int) Math.Round(APoint.Y - Convert.ToDouble(((DrawingCanvas) Owner).HotSize))), checked((int) Math.Round(APoint.X + Convert.ToDouble(((DrawingCanvas) Owner).HotSize))), checked((int) Math.Round(APoint.Y + Convert.ToDouble(((DrawingCanvas) Owner).HotSize))));
		}

		/// <summary>
		/// Diamond handle for an interior corner. Its four vertices lie HotSize to the left, top,
		/// right and bottom of the point.
		/// </summary>
		internal void DrawCorner(Elrevia.Vcl.TCanvas MyCanvas, TMyPoint APoint)
		{
			Elrevia.Vcl.TPoint[] p = new Elrevia.Vcl.TPoint[4];
			if (!(Locked))
			{
				Units.CAD.SetDrawHotMode(MyCanvas);
			}
			else
			{
				Units.CAD.SetDrawLockedHotMode(MyCanvas);
			}
			MyCanvas.Pen.Style = Elrevia.Vcl.TPenStyle.psClear;
			p[0].X = checked((int) Math.Round(APoint.X - Convert.ToDouble(((DrawingCanvas) Owner).HotSize)));
			p[0].Y = checked((int) Math.Round(APoint.Y));
			p[1].X = checked((int) Math.Round(APoint.X));
			p[1].Y = checked((int) Math.Round(APoint.Y - Convert.ToDouble(((DrawingCanvas) Owner).HotSize)));
			p[2].X = checked((int) Math.Round(APoint.X + Convert.ToDouble(((DrawingCanvas) Owner).HotSize)));
			p[2].Y = checked((int) Math.Round(APoint.Y));
			p[3].X = checked((int) Math.Round(APoint.X));
			p[3].Y = checked((int) Math.Round(APoint.Y + Convert.ToDouble(((DrawingCanvas) Owner).HotSize)));
			MyCanvas.Polygon(p);
		}

		/// <summary>
		/// Draws a hop arc inside the square of radius R*Zoom around the crossing. Example: R=8 and
		/// Zoom 1.5 give 12. The arc starts at the right edge (X+r, Y) and runs round to (X-r-1,
		/// Y+1), just past the left edge. With GDI's default counter-clockwise direction, this
		/// traces the upper half.
		/// </summary>
		internal void DrawHalfCircle(Elrevia.Vcl.TCanvas MyCanvas, TMyPoint CenterPoint)
		{
			int coordinate;
			coordinate = checked((int) Math.Round(Convert.ToDouble(R) * ((DrawingCanvas) Owner).Zoom));
			MyCanvas.Arc(checked((int) Math.Round(CenterPoint.X - Convert.ToDouble(coordinate))), checked((int) Math.Round(CenterPoint.Y - Convert.ToDouble(coordinate))), checked((int) Math.Round(CenterPoint.X + Convert.ToDouble(coordinate))), checked((int) Math.Round(CenterPoint.Y + Convert.ToDouble(coordinate))), checked((int) Math.Round(CenterPoint.X + Convert.ToDouble(coordinate))), checked((int) Math.Round(CenterPoint.Y)), checked((int) Math.Round(CenterPoint.X - Convert.ToDouble(coordinate) - 1)), checked((int) Math.Round(CenterPoint.Y + 1)));
		}

		internal override void DrawHot(Elrevia.Vcl.TCanvas MyCanvas)
		{
			int Id;
			// Free-style lines get a plain square at every vertex and nothing else.
			if (LinkLineDrawStyle == TLinkLineDrawStyle.lldsFree)
			{
				int Limit = default(int);
				Limit = GetPointsCount() - 1;
				if (Limit >= (Id = 0))
				{
					Limit++;
					do
					{
						DrawStartEnd(MyCanvas, GetPointInZoom(Id));
						Id++;
					}
					while(!(Id == Limit));
				}
			}
			else
			{
				int Limit = default(int);
				Limit = GetPointsCount() - 1;
				if (Limit >= (Id = 0))
				{
					Limit++;
					do
					{
						// Only interior vertices are corners. The first and last vertices get the
						// endpoint square further down instead.
						if ((Id > 0) && (Id < GetPointsCount() - 1))
						{
							DrawCorner(MyCanvas, GetPointInZoom(Id));
						}
						// One midpoint handle per segment, for segments Id to Id+1, matching the
						// midpoint hit-test in InWhichHot.
						if ((Id >= 0) && (Id <= GetPointsCount() - 2))
						{
							TMyPoint P = default(TMyPoint);
							P.X = checked((float) ((double) (GetPointInZoom(Id).X + (GetPointInZoom(Id + 1).X - GetPointInZoom(Id).X) / 2d)));
							P.Y = checked((float) ((double) (GetPointInZoom(Id).Y + (GetPointInZoom(Id + 1).Y - GetPointInZoom(Id).Y) / 2d)));
							DrawCenter(MyCanvas, P);
						}
						if ((Id == 0) || (Id == GetPointsCount() - 1))
						{
							DrawStartEnd(MyCanvas, GetPointInZoom(Id));
						}
						Id++;
					}
					while(!(Id == Limit));
				}
			}
			// The text anchor handle is drawn for both styles.
			Units.CAD.DrawDiamond(this, MyCanvas, ZoomedValuePt(TextOutPoint), Units.CAD.Global_ColorofHot);
		}

		/// <summary>
		/// Same square as DrawCenter, but the pen is left on, so endpoint handles are outlined.
		/// </summary>
		internal void DrawStartEnd(Elrevia.Vcl.TCanvas MyCanvas, TMyPoint APoint)
		{
			if (!(Locked))
			{
				Units.CAD.SetDrawHotMode(MyCanvas);
			}
			else
			{
				Units.CAD.SetDrawLockedHotMode(MyCanvas);
			}
			MyCanvas.Rectangle(checked((int) Math.Round(APoint.X - Convert.ToDouble(((DrawingCanvas) Owner).HotSize))), checked((int) Math.Round(APoint.Y - Convert.ToDouble(((DrawingCanvas) Owner).HotSize))), checked((int) Math.Round(APoint.X + Convert.ToDouble(((DrawingCanvas) Owner).HotSize))), checked((int) Math.Round(APoint.Y + Convert.ToDouble(((DrawingCanvas) Owner).HotSize))));
		}

		/// <summary>
		/// Picks a cursor from the handle under the mouse, using the encoding from InWhichHot.
		/// </summary>
		internal override Elrevia.Vcl.TCursor GetMouseCursor(int x, int y)
		{
			Elrevia.Vcl.TCursor GetMouseCursor = default(Elrevia.Vcl.TCursor);
			int Id;
			// Mouse position as a float point, used below only for the break-line test against
			// other link lines.
			TMyPoint p = Units.CAD.MyPoint(checked((float) x), checked((float) y));
			GetMouseCursor = Elrevia.Vcl.TCursor.crCross;
			// 求命中对象
			Id = InWhichHot(Elrevia.Vcl.Units.Types.Point(x, y));
			if ((Id >= 0) && (Id <= GetPointsCount() - 1))
			{
				GetMouseCursor = Elrevia.Vcl.TCursor.crSizeAll;
			}
			else if (Id >= GetPointsCount())
			{
				// Converts a midpoint handle back to its segment index. Example: with 4 points,
				// handle 5 is segment 1, running from point 1 to point 2.
				Id = Id - GetPointsCount();
				// A vertical segment is dragged sideways, so it gets the east-west cursor; a
				// horizontal one gets north-south. Orientation uses the stored points, not the
				// zoomed ones.
				if (IsLineHV(GetPoint(Id), GetPoint(Id + 1)) == TLinkLineStyle.llsVert)
				{
					GetMouseCursor = Elrevia.Vcl.TCursor.crSizeWE;
				}
				if (IsLineHV(GetPoint(Id), GetPoint(Id + 1)) == TLinkLineStyle.llsHorz)
				{
					GetMouseCursor = Elrevia.Vcl.TCursor.crSizeNS;
				}
			}
			// No handle was hit. While drawing or resizing, every link line on the canvas is
			// tested to see whether the mouse lies on a breakable spot.
			if (GetMouseCursor == Elrevia.Vcl.TCursor.crCross)
			{
				DrawingCanvas cad = (DrawingCanvas) Owner;
				if ((cad.FActionTool == TActionTools.dtDrawing) || (cad.FActionTool == TActionTools.dtResizing))
				{
					int Limit = default(int);
					int ShapeId = 0;
					Limit = cad.GetShapesCount() - 1;
					if (Limit >= (ShapeId = 0))
					{
						Limit++;
						do
						{
							if (cad.MyShapes[ShapeId] is TMyLinkLine)
							{
								TMyLinkLine linkline;
								linkline = (TMyLinkLine) cad.MyShapes[ShapeId];
								if (cad.IsBreakLineByAPoint(ref p, ref linkline, null) > -1)
								{
									GetMouseCursor = (Elrevia.Vcl.TCursor) 1;
								}
							}
							ShapeId++;
						}
						while(!(ShapeId == Limit));
					}
				}
			}
			return GetMouseCursor;
		}

		/// <summary>
		/// Returns -1 while the rotate-select tool is active and leaves SelectedHotId unchanged
		/// then. Otherwise it resets SelectedHotId and scans vertices, then midpoints. Each match
		/// overwrites the previous one, so the last hit wins, and a midpoint beats an overlapping
		/// vertex.
		/// </summary>
		internal override int InWhichHot(Elrevia.Vcl.TPoint APoint)
		{
			int InWhichHot = default(int);
			int Id;
			if (((DrawingCanvas) Owner).ShapeTool == TDrawTool.SpRotateSelecting)
			{
				InWhichHot = -1;
			}
			else
			{
				SelectedHotId = -1;
				int Limit = default(int);
				Limit = GetPointsCount() - 1;
				if (Limit >= (Id = 0))
				{
					Limit++;
					do
					{
						// Each vertex is tested against a square expanded by HotSize around its
						// zoomed position.
						if (Elrevia.Vcl.Units.Types.PtInRect(Units.CAD.ExpandRect(Units.CAD.PtToARect(Units.CAD.MyPtToPt(GetPointInZoom(Id)), Units.CAD.MyPtToPt(GetPointInZoom(Id))), ((DrawingCanvas) Owner).HotSize), APoint))
						{
							SelectedHotId = Id;
						}
						Id++;
					}
					while(!(Id == Limit));
				}
				int SegmentLimit = default(int);
				SegmentLimit = GetPointsCount() - 2;
				if (SegmentLimit >= (Id = 0))
				{
					SegmentLimit++;
					do
					{
						TMyPoint p = default(TMyPoint);
						p.X = checked((float) ((double) (GetPointInZoom(Id).X + (GetPointInZoom(Id + 1).X - GetPointInZoom(Id).X) / 2d)));
						p.Y = checked((float) ((double) (GetPointInZoom(Id).Y + (GetPointInZoom(Id + 1).Y - GetPointInZoom(Id).Y) / 2d)));
						if (Elrevia.Vcl.Units.Types.PtInRect(Units.CAD.ExpandRect(Units.CAD.PtToARect(Units.CAD.MyPtToPt(p), Units.CAD.MyPtToPt(p)), ((DrawingCanvas) Owner).HotSize), APoint))
						{
							// Midpoint hits are shifted by the point count so callers can tell
							// them apart from vertex hits.
							SelectedHotId = GetPointsCount() + Id;
						}
						Id++;
					}
					while(!(Id == SegmentLimit));
				}
				InWhichHot = SelectedHotId;
			}
			return InWhichHot;
		}

		/// <summary>
		/// Drawing ends as soon as two points exist, whatever the button or position.
		/// </summary>
		internal override bool IsDrawingFinished(Elrevia.Vcl.TMouseButton Button, Elrevia.Vcl.TPoint msMovPt)
		{
			bool IsDrawingFinished = default(bool);
			IsDrawingFinished = GetPointsCount() >= 2;
			return IsDrawingFinished;
		}

		/// <summary>
		/// Dominant-axis test. The result is vertical only when |dy| is strictly larger than |dx|,
		/// so ties, including zero-length segments, count as horizontal. Example: (0,0) to (3,5) is
		/// vertical.
		/// </summary>
		internal TLinkLineStyle IsLineHV(TMyPoint APoint, TMyPoint BPoint)
		{
			TLinkLineStyle IsLineHV = default(TLinkLineStyle);
			if (Math.Abs(checked(APoint.X - BPoint.X)) < Math.Abs(checked(APoint.Y - BPoint.Y)))
			{
				IsLineHV = TLinkLineStyle.llsVert;
			}
			else
			{
				IsLineHV = TLinkLineStyle.llsHorz;
			}
			return IsLineHV;
		}

		/// <summary>
		/// Mutates ThePoints in place, and Draw calls it on every repaint. Phase one removes
		/// consecutive exact duplicates, one at a time, restarting the scan after each removal.
		/// </summary>
		internal void MergePoints()
		{
			int Id, RemoveIndex, C;
			bool Removed;
			if (GetPointsCount() >= 2)
			{
				Removed = true;
				while (Removed)
				{
					RemoveIndex = -1;
					Removed = false;
					int Limit = default(int);
					Limit = GetPointsCount() - 1;
					if (Limit >= (Id = 1))
					{
						Limit++;
						do
						{
							if (GetPoint(Id).X == GetPoint(Id - 1).X)
							{
								if (GetPoint(Id).Y == GetPoint(Id - 1).Y)
								{
									Removed = true;
									RemoveIndex = Id;
									break;
								}
							}
							Id++;
						}
						while(!(Id == Limit));
					}
					if (RemoveIndex > -1)
					{
						Units.CAD.RemovePoint(RemoveIndex, ref ThePoints);
					}
				}
				// 连接的点个数超过2
				if (GetPointsCount() > 4 || FStartSpNo <= -1 || FEndSpNo <= -1)
				{
					Removed = true;
					while (Removed)
					{
						C = GetPointsCount();
						RemoveIndex = -1;
						Removed = false;
						int Limit = default(int);
						Limit = C - 2;
						if (Limit >= (Id = 1))
						{
							Limit++;
							do
							{
								// Nearly collinear on X. One neighbour is snapped to the other's X
								// before the middle vertex is removed. Example:
								// (0,0),(0,50),(3,100) with the end attached snaps point 0 to X=3
								// and then drops point 1.
								if (JudgePointNear(GetPoint(Id).X, GetPoint(Id - 1).X, 10))
								{
									if (JudgePointNear(GetPoint(Id).X, GetPoint(Id + 1).X, 10))
									{
										Removed = true;
										RemoveIndex = Id;
										// When the end is attached and the neighbour after Id is
										// the last point, the earlier neighbour is moved instead,
										// so the attached end point keeps its position.
										if ((FEndSpNo > -1) && (Id + 1 == C - 1))
										{
											SetPointX(Id - 1, GetPoint(Id + 1).X);
										}
										else
										{
											SetPointX(Id + 1, GetPoint(Id - 1).X);
										}
										break;
									}
								}
								if (JudgePointNear(GetPoint(Id).Y, GetPoint(Id - 1).Y, 10))
								{
									if (JudgePointNear(GetPoint(Id).Y, GetPoint(Id + 1).Y, 10))
									{
										Removed = true;
										RemoveIndex = Id;
										if ((FEndSpNo > -1) && (Id + 1 == C - 1))
										{
											SetPointY(Id - 1, GetPoint(Id + 1).Y);
										}
										else
										{
											SetPointY(Id + 1, GetPoint(Id - 1).Y);
										}
										break;
									}
								}
								Id++;
							}
							while(!(Id == Limit));
						}
						// 两条直线在一条直线上,就能够合并
						if ((RemoveIndex > -1) && (RemoveIndex > 0) && (RemoveIndex < C - 1))
						{
							Units.CAD.RemovePoint(RemoveIndex, ref ThePoints);
						}
					}
				}
			}
		}

		internal void SetEndSpNo([In] int Value)
		{
			FEndSpNo = Value;
		}

		internal void SetEndSpPtId([In] int Value)
		{
			FEndSpPtId = Value;
		}

		internal void SetStartSpNo([In] int Value)
		{
			FStartSpNo = Value;
		}

		internal void SetStartSpPtId([In] int Value)
		{
			FStartSpPtId = Value;
		}

		internal void SetLinkLineDrawStyle([In] TLinkLineDrawStyle Value)
		{
			FLinkLineDrawStyle = Value;
		}

		/// <summary>
		/// Draws a preview of an orthogonal resize from the zoomed points copied into tmp, shifted
		/// by the mouse delta, without changing ThePoints. Free-style lines use the base behaviour
		/// instead.
		/// </summary>
		internal override void Sizing(Elrevia.Vcl.TCanvas MyCanvas, Elrevia.Vcl.TPoint FromP, Elrevia.Vcl.TPoint ToP)
		{
			int Id, Limit;
			TMyPoint[] tmp;
			int dx = 0, dy = 0;
			bool IsPointHot;
			TMyPoint p = default(TMyPoint);
			if (LinkLineDrawStyle == TLinkLineDrawStyle.lldsFree)
			{
				base.Sizing(MyCanvas, FromP, ToP);
			}
			else
			{
				tmp = new TMyPoint[GetPointsCount()];
				Limit = GetPointsCount() - 1;
				if (Limit >= (Id = 0))
				{
					Limit++;
					do
					{
						tmp[Id] = GetPointInZoom(Id);
						Id++;
					}
					while(!(Id == Limit));
				}
				Units.CAD.GetDxDy(FromP, ToP, ref dx, ref dy);
				// Decodes the handle from the last InWhichHot call into a vertex index or a
				// segment index.
				Id = SelectedHotId;
				if (Id > GetPointsCount() - 1)
				{
					Id = Id - GetPointsCount();
					IsPointHot = false;
				}
				else
				{
					IsPointHot = true;
				}
				if (IsPointHot)
				{
					// Dragging vertex 1 while the start is attached: two copies of the first
					// segment's midpoint are inserted, and Id becomes 3, the original vertex. The
					// attached end keeps its own elbow.
					if ((FStartSpNo > -1) && (Id == 1))
					{
						SplitALine(tmp[Id - 1], tmp[Id], ref p);
						Units.CAD.InsertAPointBeforeId(p, Id, ref tmp);
						Id = 2;
						Units.CAD.InsertAPointBeforeId(p, Id, ref tmp);
						Id = 3;
					}
					if (FEndSpNo > -1)
					{
						// Dragging the second-to-last vertex while the end is attached: two copies
						// of the last segment's midpoint are inserted after it.
						if (Id == ((tmp != null) ? tmp.Length : 0) - 1 - 1)
						{
							SplitALine(tmp[Id], tmp[Id + 1], ref p);
							Units.CAD.InsertAPointBeforeId(p, Id + 1, ref tmp);
							Units.CAD.InsertAPointBeforeId(p, Id + 1, ref tmp);
						}
					}
				}
				else
				{
					// 如果开始点是连接线，那么需要分解两个点，前一个和后一个
					if ((FStartSpNo > -1) && (Id == 0))
					{
						// 添加连接点
						SplitALine(tmp[Id], tmp[Id + 1], ref p);
						// The second split uses the first half, giving a quarter point. Example:
						// (0,0)-(80,0) becomes (0,0),(20,0),(20,0),(80,0) with Id=2. The dragged
						// segment then runs from (20,0) to (80,0), and a stub stays on the
						// attached end.
						SplitALine(tmp[Id], p, ref p);
						Units.CAD.InsertAPointBeforeId(p, Id + 1, ref tmp);
						Id = 1;
						Units.CAD.InsertAPointBeforeId(p, Id + 1, ref tmp);
						Id = 2;
					}
					// 如果末尾点是连接线，那么需要分解两个点，前一个和后一个
					if (FEndSpNo > -1)
					{
						// The same two-point split for the last segment when the end is attached,
						// using the quarter point nearest the end.
						if (Id == ((tmp != null) ? tmp.Length : 0) - 1 - 1)
						{
							// 添加连接点
							SplitALine(tmp[Id], tmp[Id + 1], ref p);
							SplitALine(tmp[Id + 1], p, ref p);
							Units.CAD.InsertAPointBeforeId(p, Id + 1, ref tmp);
							Units.CAD.InsertAPointBeforeId(p, Id + 1, ref tmp);
						}
					}
				}
				// Vertex drag. The vertex moves by dx and dy, and each adjacent neighbour moves on
				// one axis only, depending on that segment's orientation, so both segments stay
				// orthogonal. The line then continues unshifted to the vertex beyond.
				if (IsPointHot)
				{
					if (Units.CAD.IsExistPt(Id + 1, tmp))
					{
						// 求直线
						MyCanvas.MoveTo(checked((int) Math.Round(tmp[Id].X + Convert.ToDouble(dx))), checked((int) Math.Round(tmp[Id].Y + Convert.ToDouble(dy))));
						if (IsLineHV(tmp[Id], tmp[Id + 1]) == TLinkLineStyle.llsHorz)
						{
							MyCanvas.LineTo(checked((int) Math.Round(tmp[Id + 1].X)), checked((int) Math.Round(tmp[Id + 1].Y + Convert.ToDouble(dy))));
						}
						if (IsLineHV(tmp[Id], tmp[Id + 1]) == TLinkLineStyle.llsVert)
						{
							MyCanvas.LineTo(checked((int) Math.Round(tmp[Id + 1].X + Convert.ToDouble(dx))), checked((int) Math.Round(tmp[Id + 1].Y)));
						}
						if (Units.CAD.IsExistPt(Id + 2, tmp))
						{
							MyCanvas.LineTo(checked((int) Math.Round(tmp[Id + 2].X)), checked((int) Math.Round(tmp[Id + 2].Y)));
						}
					}
					// 求直线
					if (Units.CAD.IsExistPt(Id - 1, tmp))
					{
						MyCanvas.MoveTo(checked((int) Math.Round(tmp[Id].X + Convert.ToDouble(dx))), checked((int) Math.Round(tmp[Id].Y + Convert.ToDouble(dy))));
						if (IsLineHV(tmp[Id], tmp[Id - 1]) == TLinkLineStyle.llsHorz)
						{
							MyCanvas.LineTo(checked((int) Math.Round(tmp[Id - 1].X)), checked((int) Math.Round(tmp[Id - 1].Y + Convert.ToDouble(dy))));
						}
						if (IsLineHV(tmp[Id], tmp[Id - 1]) == TLinkLineStyle.llsVert)
						{
							MyCanvas.LineTo(checked((int) Math.Round(tmp[Id - 1].X + Convert.ToDouble(dx))), checked((int) Math.Round(tmp[Id - 1].Y)));
						}
						if (Units.CAD.IsExistPt(Id - 2, tmp))
						{
							MyCanvas.LineTo(checked((int) Math.Round(tmp[Id - 2].X)), checked((int) Math.Round(tmp[Id - 2].Y)));
						}
					}
				}
				else
				{
					// Segment drag. A horizontal segment moves by dy only; a vertical one, handled
					// below, moves by dx only. Example: (10,20)-(60,20) with dy=5 previews as
					// (10,25)-(60,25), then joins the neighbours at their old positions.
					if (IsLineHV(tmp[Id], tmp[Id + 1]) == TLinkLineStyle.llsHorz)
					{
						MyCanvas.MoveTo(checked((int) Math.Round(tmp[Id].X)), checked((int) Math.Round(tmp[Id].Y + Convert.ToDouble(dy))));
						if (Units.CAD.IsExistPt(Id + 1, tmp))
						{
							MyCanvas.LineTo(checked((int) Math.Round(tmp[Id + 1].X)), checked((int) Math.Round(tmp[Id + 1].Y + Convert.ToDouble(dy))));
						}
						if (Units.CAD.IsExistPt(Id + 2, tmp))
						{
							MyCanvas.LineTo(checked((int) Math.Round(tmp[Id + 2].X)), checked((int) Math.Round(tmp[Id + 1].Y)));
						}
						MyCanvas.MoveTo(checked((int) Math.Round(tmp[Id].X)), checked((int) Math.Round(tmp[Id].Y + Convert.ToDouble(dy))));
						if (Units.CAD.IsExistPt(Id - 1, tmp))
						{
							MyCanvas.LineTo(checked((int) Math.Round(tmp[Id - 1].X)), checked((int) Math.Round(tmp[Id - 1].Y)));
						}
						if (Units.CAD.IsExistPt(Id - 2, tmp))
						{
							MyCanvas.LineTo(checked((int) Math.Round(tmp[Id - 2].X)), checked((int) Math.Round(tmp[Id - 2].Y)));
						}
					}
					// 求直线
					if (IsLineHV(tmp[Id], tmp[Id + 1]) == TLinkLineStyle.llsVert)
					{
						MyCanvas.MoveTo(checked((int) Math.Round(tmp[Id].X + Convert.ToDouble(dx))), checked((int) Math.Round(tmp[Id].Y)));
						if (Units.CAD.IsExistPt(Id + 1, tmp))
						{
							MyCanvas.LineTo(checked((int) Math.Round(tmp[Id + 1].X + Convert.ToDouble(dx))), checked((int) Math.Round(tmp[Id + 1].Y)));
						}
						if (Units.CAD.IsExistPt(Id + 2, tmp))
						{
							MyCanvas.LineTo(checked((int) Math.Round(tmp[Id + 2].X)), checked((int) Math.Round(tmp[Id + 1].Y)));
						}
						MyCanvas.MoveTo(checked((int) Math.Round(tmp[Id].X + Convert.ToDouble(dx))), checked((int) Math.Round(tmp[Id].Y)));
						if (Units.CAD.IsExistPt(Id - 1, tmp))
						{
							MyCanvas.LineTo(checked((int) Math.Round(tmp[Id - 1].X)), checked((int) Math.Round(tmp[Id - 1].Y)));
						}
						if (Units.CAD.IsExistPt(Id - 2, tmp))
						{
							MyCanvas.LineTo(checked((int) Math.Round(tmp[Id - 2].X)), checked((int) Math.Round(tmp[Id - 2].Y)));
						}
					}
				}
				tmp = new TMyPoint[0];
			}
		}

		/// <summary>
		/// Returns the midpoint along the dominant axis and keeps the other coordinate of APoint,
		/// so the result sits on an axis-aligned line. Example: A(0,0), B(100,6) gives (50,0).
		/// </summary>
		internal void SplitALine(TMyPoint APoint, TMyPoint BPoint, ref TMyPoint CenterPoint)
		{
			if (IsLineHV(APoint, BPoint) == TLinkLineStyle.llsHorz)
			{
				CenterPoint.X = checked((float) ((double) (APoint.X + (BPoint.X - APoint.X) / 2d)));
				CenterPoint.Y = APoint.Y;
			}
			if (IsLineHV(APoint, BPoint) == TLinkLineStyle.llsVert)
			{
				CenterPoint.X = APoint.X;
				CenterPoint.Y = checked((float) ((double) (APoint.Y + (BPoint.Y - APoint.Y) / 2d)));
			}
		}

		/// <summary>
		/// Both ends start unattached, R is 8, and the draw style comes from the owning canvas.
		/// </summary>
		public TMyLinkLine(DrawingCanvas AOwner): base(AOwner)
		{
			FStartSpNo = -1;
			FEndSpNo = -1;
			StartSpPtId = -1;
			EndSpPtId = -1;
			R = 8;
			IsAutoMode = true;
			FLinkLineDrawStyle = AOwner.LinkLineDrawStyle;
		}

		/// <summary>
		/// Copies only the link indices and point ids, and skips self-assignment. Source is
		/// expected to be a TMyLinkLine.
		/// </summary>
		public override void AssignAShape(TMyShape Source)
		{
			base.AssignAShape(Source);
			if (!object.Equals(this, Source))
			{
				FStartSpNo = (Source as TMyLinkLine).FStartSpNo;
				StartSpPtId = (Source as TMyLinkLine).StartSpPtId;
				FEndSpNo = (Source as TMyLinkLine).FEndSpNo;
				EndSpPtId = (Source as TMyLinkLine).EndSpPtId;
			}
		}

		public override void Draw(Elrevia.Vcl.TCanvas MyCanvas)
		{
			int Id, Limit;
			TMyPoint StartPt, LeftPt, RightPt, SegStart, SegEnd;
			TMyPoint CrossPt = default(TMyPoint);
			TMyPoint[] CrossPts = null;
			uint PsValue1 = 0, PsValue2 = 0;
			Units.CAD.SetDrawShapeMode(this, MyCanvas);
			SetPS(MyCanvas, FPen.Style, FPen.Color, FPen.Width, ref PsValue1, ref PsValue2);
			// Draws from geometry already cleaned by MergePoints, so each repaint can change the
			// stored points.
			MergePoints();
			if (!((DrawingCanvas) Owner).FCrossLine)
			{
				Limit = GetPointsCount() - 2;
				if (Limit >= (Id = 0))
				{
					Limit++;
					do
					{
						Units.CAD.LineDraw(this, MyCanvas, GetPointInZoom(Id), GetPointInZoom(Id + 1));
						Id++;
					}
					while(!(Id == Limit));
				}
			}
			else
			{
				Limit = GetPointsCount() - 2;
				if (Limit >= (Id = 0))
				{
					Limit++;
					do
					{
						// FindCrossPoints only reports crossings on horizontal segments. Vertical
						// segments and segments without crossings take the plain branch below.
						if (FindCrossPoints(this, ref CrossPts, this, GetPointInZoom(Id), GetPointInZoom(Id + 1)))
						{
							// Orders the segment left to right so crossings can be consumed from
							// smallest X upward.
							if (GetPointInZoom(Id).X > GetPointInZoom(Id + 1).X)
							{
								SegStart = Units.CAD.MyPoint(GetPointInZoom(Id + 1).X, GetPointInZoom(Id + 1).Y);
								SegEnd = Units.CAD.MyPoint(GetPointInZoom(Id).X, GetPointInZoom(Id).Y);
							}
							else
							{
								SegStart = Units.CAD.MyPoint(GetPointInZoom(Id).X, GetPointInZoom(Id).Y);
								SegEnd = Units.CAD.MyPoint(GetPointInZoom(Id + 1).X, GetPointInZoom(Id + 1).Y);
							}
							StartPt = SegStart;
							while (PopLeftmostPoint(ref CrossPts, ref CrossPt))
							{
								LeftPt = Units.CAD.MyPoint(checked((float) (CrossPt.X - (double) checked((long) Math.Round(Convert.ToDouble(R) * ((DrawingCanvas) Owner).Zoom)))), StartPt.Y);
								RightPt = Units.CAD.MyPoint(checked((float) (CrossPt.X + (double) checked((long) Math.Round(Convert.ToDouble(R) * ((DrawingCanvas) Owner).Zoom)))), StartPt.Y);
								if ((SegEnd.X > RightPt.X) && (LeftPt.X > StartPt.X))
								{
									Units.CAD.LineDraw(this, MyCanvas, StartPt, LeftPt);
									DrawHalfCircle(MyCanvas, CrossPt);
									StartPt = RightPt;
								}
							}
							Units.CAD.LineDraw(this, MyCanvas, StartPt, SegEnd);
						}
						else
						{
							Units.CAD.LineDraw(this, MyCanvas, GetPointInZoom(Id), GetPointInZoom(Id + 1));
						}
						Id++;
					}
					while(!(Id == Limit));
				}
			}
			Units.CAD.SetDrawTriangleMode(this, MyCanvas);
			// ALeft puts the arrowhead at the last point and ARight at the first, each aimed along
			// the adjacent segment.
			switch (ArrowStyle)
			{
				case TArrowStyle.ALeft:
					DrawTriangle(MyCanvas, GetPointInZoom(GetPointsCount() - 1), GetPointInZoom(GetPointsCount() - 2));
					break;
				case TArrowStyle.ARight:
					DrawTriangle(MyCanvas, GetPointInZoom(0), GetPointInZoom(1));
					break;
				case TArrowStyle.ADouble:
					DrawTriangle(MyCanvas, GetPointInZoom(GetPointsCount() - 1), GetPointInZoom(GetPointsCount() - 2));
					DrawTriangle(MyCanvas, GetPointInZoom(0), GetPointInZoom(1));
					break;
			}
			Units.CAD.SetDrawShapeMode(this, MyCanvas);
			DrawInfo(MyCanvas);
		}

		/// <summary>
		/// For an attached end, returns the link point on the target shape, in zoomed coordinates,
		/// rather than the line's own last vertex.
		/// </summary>
		public TMyPoint GetEndPoint()
		{
			TMyPoint GetEndPoint;
			if (FEndSpNo == -1)
			{
				GetEndPoint = GetPointInZoom(GetPointsCount() - 1);
			}
			else
			{
				GetEndPoint = ((DrawingCanvas) Owner).MyShapes[FEndSpNo].GetLinkPointInZoom(FEndSpPtId);
			}
			return GetEndPoint;
		}

		public TMyShape GetEndShape()
		{
			TMyShape GetEndShape;
			if (FEndSpNo == -1)
			{
				GetEndShape = null;
			}
			else
			{
				GetEndShape = ((DrawingCanvas) Owner).MyShapes[FEndSpNo];
			}
			return GetEndShape;
		}

		public TMyPoint GetStartPoint()
		{
			TMyPoint GetStartPoint;
			if (FStartSpNo == -1)
			{
				GetStartPoint = GetPointInZoom(0);
			}
			else
			{
				GetStartPoint = ((DrawingCanvas) Owner).MyShapes[FStartSpNo].GetLinkPointInZoom(FStartSpPtId);
			}
			return GetStartPoint;
		}

		public TMyShape GetStartShape()
		{
			TMyShape GetStartShape;
			if (FStartSpNo == -1)
			{
				GetStartShape = null;
			}
			else
			{
				GetStartShape = ((DrawingCanvas) Owner).MyShapes[FStartSpNo];
			}
			return GetStartShape;
		}

		/// <summary>
		/// Reads four 4-byte integers in the order SaveToStream writes them. The style byte is read
		/// only for the listed file version strings; for any other version the line keeps the
		/// owner's style from the constructor.
		/// </summary>
		public override void LoadFromStream(Elrevia.Vcl.TStream AStream)
		{
			byte StyleByte = 0;
			int Value = 0;
			string Version;
			base.LoadFromStream(AStream);
			AStream.ReadBuffer(ref Value, 4);
			FStartSpNo = Value;
			AStream.ReadBuffer(ref Value, 4);
			FStartSpPtId = Value;
			AStream.ReadBuffer(ref Value, 4);
			FEndSpNo = Value;
			AStream.ReadBuffer(ref Value, 4);
			FEndSpPtId = Value;
			Version = Elrevia.Vcl.Units.SysUtils.Trim(((DrawingCanvas) Owner).FDiskFileVersion);
			if ((Version == "XP.5") || (Version == "XP.6") || (Version == "XP.7") || (Version == "XP.8") || (Version == "XP.9") || (Version == "XP.a"))
			{
				AStream.ReadBuffer(ref StyleByte, 1);
				FLinkLineDrawStyle = (TLinkLineDrawStyle) StyleByte;
			}
		}

		public void RemoveAllLink()
		{
			RemoveSrcLink();
			RemoveDestLink();
		}

		public void RemoveDestLink()
		{
			FEndSpNo = -1;
			EndSpPtId = -1;
		}

		public void RemoveSrcLink()
		{
			FStartSpNo = -1;
			StartSpPtId = -1;
		}

		/// <summary>
		/// Always writes the style byte after the four link integers, so the loader must see one of
		/// its listed versions to stay aligned.
		/// </summary>
		public override void SaveToStream(Elrevia.Vcl.TStream AStream)
		{
			base.SaveToStream(AStream);
			int Value = FStartSpNo;
			AStream.WriteBuffer(Value, 4);
			Value = FStartSpPtId;
			AStream.WriteBuffer(Value, 4);
			Value = FEndSpNo;
			AStream.WriteBuffer(Value, 4);
			Value = FEndSpPtId;
			AStream.WriteBuffer(Value, 4);
			byte StyleByte = (byte) FLinkLineDrawStyle;
			AStream.WriteBuffer(StyleByte, 1);
		}

		/// <summary>
		/// Setting these only stores the index or id; nothing checks that it is valid for MyShapes.
		/// </summary>
		[Browsable(false)]
		public int EndSpNo
		{
			get
			{
				return FEndSpNo;
			}
			set
			{
				SetEndSpNo(value);
			}
		}

		[Browsable(false)]
		public int EndSpPtId
		{
			get
			{
				return FEndSpPtId;
			}
			set
			{
				SetEndSpPtId(value);
			}
		}

		[Browsable(false)]
		public int StartSpNo
		{
			get
			{
				return FStartSpNo;
			}
			set
			{
				SetStartSpNo(value);
			}
		}

		[Browsable(false)]
		public int StartSpPtId
		{
			get
			{
				return FStartSpPtId;
			}
			set
			{
				SetStartSpPtId(value);
			}
		}

		[Browsable(true)]
		[DefaultValue((short) 0)]
		public TLinkLineDrawStyle LinkLineDrawStyle
		{
			get
			{
				return FLinkLineDrawStyle;
			}
			set
			{
				SetLinkLineDrawStyle(value);
			}
		}

		/// <summary>
		/// For a horizontal p1-p2, it collects the crossings with vertical segments of every link
		/// line in the owner's WillDrawShapesNo list. A crossing needs p1.Y strictly between the
		/// other segment's Y values and that segment's X strictly between p1.X and p2.X, so
		/// touching at endpoints does not count. Each crossing is recorded as (x, p1.Y).
		/// </summary>
		private static bool FindCrossPoints([In] TMyLinkLine Self, ref TMyPoint[] CenterPts, TMyShape AShape, TMyPoint p1, TMyPoint p2)
		{
			bool FindCrossPoints = default(bool);
			TMyShape tmpShape;
			int Id, i, ShapeLimit, PointLimit;
			DrawingCanvas tmpOwner;
			FindCrossPoints = false;
			// CenterPts is emptied first, so a call never keeps crossings from the previous
			// segment.
			CenterPts = new TMyPoint[0];
			tmpOwner = (DrawingCanvas) Self.Owner;
			if (Self.IsLineHV(p1, p2) == TLinkLineStyle.llsHorz)
			{
				ShapeLimit = ((tmpOwner.WillDrawShapesNo != null) ? tmpOwner.WillDrawShapesNo.Length : 0) - 1;
				if (ShapeLimit >= (Id = 0))
				{
					ShapeLimit++;
					do
					{
						tmpShape = tmpOwner.GetShapeByNo((int) tmpOwner.WillDrawShapesNo[Id]);
						if (tmpShape is TMyLinkLine)
						{
							PointLimit = tmpShape.GetPointsCount() - 2;
							if (PointLimit >= (i = 0))
							{
								PointLimit++;
								do
								{
									if (Self.IsLineHV(tmpShape.GetPointInZoom(i), tmpShape.GetPointInZoom(i + 1)) == TLinkLineStyle.llsVert)
									{
										if (((p1.Y > tmpShape.GetPointInZoom(i).Y) && (p1.Y < tmpShape.GetPointInZoom(i + 1).Y)) || ((p1.Y < tmpShape.GetPointInZoom(i).Y) && (p1.Y > tmpShape.GetPointInZoom(i + 1).Y)))
										{
											if (((tmpShape.GetPointInZoom(i).X > p1.X) && (tmpShape.GetPointInZoom(i).X < p2.X)) || ((tmpShape.GetPointInZoom(i).X < p1.X) && (tmpShape.GetPointInZoom(i).X > p2.X)))
											{
												FindCrossPoints = true;
												Array.Resize(ref CenterPts, ((CenterPts != null) ? CenterPts.Length : 0) + 1);
												CenterPts[CenterPts.Length - 1] = Units.CAD.MyPoint(tmpShape.GetPointInZoom(i).X, p1.Y);
											}
										}
									}
									i++;
								}
								while(!(i == PointLimit));
							}
						}
						Id++;
					}
					while(!(Id == ShapeLimit));
				}
			}
			return FindCrossPoints;
		}

		/// <summary>
		/// Removes the crossing with the smallest X and returns it in APt; on ties the earliest one
		/// wins. Only X is searched, and Y comes from the first element. This works because every
		/// crossing from FindCrossPoints shares p1.Y. Returns false when the array is empty.
		/// </summary>
		private static bool PopLeftmostPoint(ref TMyPoint[] CenterPts, ref TMyPoint APt)
		{
			bool PopLeftmostPoint = default(bool);
			int Id, Limit;
			int MinId = default(int);
			PopLeftmostPoint = false;
			if (((CenterPts != null) ? CenterPts.Length : 0) - 1 > -1)
			{
				PopLeftmostPoint = true;
				APt.X = CenterPts[0].X;
				APt.Y = CenterPts[0].Y;
				MinId = 0;
				Limit = ((CenterPts != null) ? CenterPts.Length : 0) - 1;
				if (Limit >= (Id = 1))
				{
					Limit++;
					do
					{
						if (CenterPts[Id].X < APt.X)
						{
							APt.X = CenterPts[Id].X;
							MinId = Id;
						}
						Id++;
					}
					while(!(Id == Limit));
				}
				Units.CAD.RemovePoint(MinId, ref CenterPts);
			}
			return PopLeftmostPoint;
		}

		/// <summary>
		/// True when the two values differ by at most 10, inclusive.
		/// </summary>
		private static bool JudgePointNear(double v1, double v2, byte Sr)
		{
			bool JudgePointNear = default(bool);
			JudgePointNear = false;
			if (Math.Abs(v1 - v2) <= 10)
			{
				JudgePointNear = true;
			}
			return JudgePointNear;
		}

		/// <summary>
		/// Class-info object that the shape registry uses to create link lines. Its parent is the
		/// line class info.
		/// </summary>
		[System.CLSCompliant(false)]
		[ComVisible(false)]
		public class LinkLineFactory: TMyLine.LineClassInfo
		{
			public static new LinkLineFactory Instance;

			public LinkLineFactory(): base()
			{
				FInstanceTypeHandle = typeof(TMyLinkLine).TypeHandle;
				FClassParent = TMyLine.LineClassInfo.Instance;
			}

			/// <summary>
			/// Creates the single Instance and forces TMyLinkLine's class constructor to run.
			/// </summary>
			static LinkLineFactory()
			{
				Instance = new TMyLinkLine.LinkLineFactory();
				System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TMyLinkLine).TypeHandle);
			}

			public override object CreateShape(DrawingCanvas AOwner)
			{
				object CreateShape = default(object);
				CreateShape = new TMyLinkLine(AOwner);
				return CreateShape;
			}

		}

	}
}
