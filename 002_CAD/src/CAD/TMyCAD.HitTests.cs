/*
 * Implements TMyCAD's block paste, Shift-constrained resizing, hit tests against regions, link
 * lines and link hot points, the working-shape selection array, and printing of the background
 * bitmap, header/footer positions and page border. PasteforBlock cuts links to shapes for which
 * IsInShape returns -1, maps each memory shape's old number to a new sequential number, clones the
 * shapes with a 4,4 offset, rewrites their parent, child and link numbers through that map, then
 * records the top-level copies for undo and selects them. WorkingShapes is shared by
 * RemoveAllWorkingShapes, RemoveWorkingShape and IsInWorkingShape, and removing an entry also
 * clears WorkingShape or ChildWorkingShape when they refer to it.
 */
using Elrevia.Delphi;
using System;
using Elrevia.Vcl;
using Elrevia.Vcl.Units;
namespace CAD
{
	public partial class TMyCAD : TGraphicControl
	{
	internal void PasteforBlock()
	{
		// Procedure PasteforBlock

		RemoveAllWorkingShapes();
		ShapeRenumberSnapshot Snapshot = new ShapeRenumberSnapshot();
		int i;
		// Retrieve all shapes in TheMemShapes
		int n_0 = GetMemShapesCount()-1;
		i = 0;
		if(n_0 >= i)
		    while (true)
		    {
				if (MemShapes[i].HasLinkShapes())
				{
					int n_1 = MemShapes[i].LinkShapesNo
.Length
-1;
					for(int j = 0;j <= n_1; j++)
					{
						// A link number for which IsInShape returns -1 is dropped from the memory
						// shape before copying.
						if(IsInShape(MemShapes[i].LinkShapesNo[j]) == -1)
						{
							CAD.Units.CAD.RemoveLinklineShape(MemShapes[i], (int)MemShapes[i].LinkShapesNo[j]);
						}
					}
				}
				if ((MemShapes[i]) is TMyLinkLine)
				{
					TMyLinkLine linelineshape = (TMyLinkLine)(MemShapes[i]);
					// A value of -1 in StartSpNo or EndSpNo means the end is not attached, so only
					// attached ends are checked and cut.
					if (linelineshape.StartSpNo > -1)
					{
						if (IsInShape((uint)linelineshape.StartSpNo) == -1)
						{
							linelineshape.RemoveSrcLink();
						}
					}
					if (linelineshape.EndSpNo > -1)
					{
						if (IsInShape((uint)linelineshape.EndSpNo) == -1)
						{
							linelineshape.RemoveDestLink();
						}
					}
				}
				if (i == n_0) break;
				i++;
			}
			// Copy Old Shapes to TheNewShapes.
			i = GetMemShapesCount();
			Array.Resize(ref Snapshot.OldShapeNo, i);
			Array.Resize(ref Snapshot.NewShapeNo, i);
			// Pasted shapes are numbered on from the current shape count.
			int CurrentShapesCount = GetShapesCount();
			// Prepare Snapshot
			int n_2 = GetMemShapesCount()-1;
			i = 0;
			if(n_2 >= i)
			    while (true)
			    {
					// Example: with 10 shapes on the canvas and memory shapes numbered 5, 7 and 2,
					// the map becomes 5→10, 7→11 and 2→12.
					Snapshot.OldShapeNo[i] = (int)MemShapes[i].ShapeNo;
					Snapshot.NewShapeNo[i] = CurrentShapesCount;
					CurrentShapesCount++;
					if (i == n_2) break;
					i++;
				}
			// First, Copy the Shapes from Memory
			TMyShape[] MyNewShapes = new TMyShape[0];
			int n_3 = GetMemShapesCount()-1;
			i = 0;
			if(n_3 >= i)
			    while (true)
			    {
					// The copy is created with the same runtime class as the memory shape, and
					// AssignAShape then copies its contents.
					TMyShape MyNewShape = CreateShapeByName(TMyShape.ClassName(Elrevia.Delphi.TObjectHelper.ClassType(MemShapes[i]) as TMyShape.ShapeMetaclass), null);
					MyNewShape.AssignAShape(MemShapes[i]);
					// Offset it
					CAD.Units.CAD.OffsetAllPoints(MyNewShape, 4, 4);
					// Set Its ID and Name
					MyNewShape.ShapeId = (uint)NextShapeId;
					// Example: ShapeId 42 gives the name "Shape42".
					MyNewShape.Name = "Shape"+SysUtils.IntToStr((long)(MyNewShape.ShapeId));
					// Fix Its ParentShapeNo
					if (MyNewShape.HasParentShape())
					{
						// Parent, child and link numbers are translated through Snapshot so that
						// copies refer to the other copies and not to the originals.
						MyNewShape.ParentShapeNo = (int)ConvertOldShapeNotoNewShapeNo(ref Snapshot, (uint)MyNewShape.ParentShapeNo);
					}
					if (MyNewShape.HasChildShapes())
					{
						ConvertChildShapesNo(ref Snapshot, ref MyNewShape);
					}
					if (MyNewShape.HasLinkShapes())
					{
						int n_4 = MyNewShape.LinkShapesNo
.Length
-1;
						for(int k = 0;k <= n_4; k++)
						{
							MyNewShape.LinkShapesNo[k] = ConvertOldShapeNotoNewShapeNo(ref Snapshot, MyNewShape.LinkShapesNo[k]);
						}
					}
					if ((MyNewShape) is TMyLinkLine)
					{
						TMyLinkLine linelineshape = (TMyLinkLine)(MyNewShape);
						if (linelineshape.StartSpNo > -1)
						{
							linelineshape.StartSpNo = (int)ConvertOldShapeNotoNewShapeNo(ref Snapshot, (uint)linelineshape.StartSpNo);
						}
						if (linelineshape.EndSpNo > -1)
						{
							linelineshape.EndSpNo = (int)ConvertOldShapeNotoNewShapeNo(ref Snapshot, (uint)linelineshape.EndSpNo);
						}
					}
					// The shape count before AddShape equals the NewShapeNo stored for this index.
					// That holds only if each AddShape call grows GetShapesCount by exactly one
					// and shapes are added in Snapshot order.
					MyNewShape.ShapeNo = (uint)GetShapesCount();
					// Add New Shape To TheParentShape
					AddShape(MyNewShape, true, false);
					// Child shapes are left out of the undo entry and the selection list, so only
					// root copies are collected.
					if (!MyNewShape.HasParentShape())
					{
						Array.Resize(ref MyNewShapes, MyNewShapes.Length+1);
						MyNewShapes[MyNewShapes.Length-1] = MyNewShape;
					}
					if (i == n_3) break;
					i++;
				}
			// No undo entry is pushed when the paste produced no top-level shape.
			if (MyNewShapes.Length-1 > -1)
			{
				PushtoUndoRedoShapeList(MyNewShapes, "ACT_ADD");
			}
			int n_5 = MyNewShapes.Length-1;
			i = 0;
			if(n_5 >= i)
			    while (true)
			    {
					AddWorkingShapes(MyNewShapes[i]);
					if (i == n_5) break;
					i++;
				}
			Array.Resize(ref Snapshot.OldShapeNo, 0);
			Array.Resize(ref Snapshot.NewShapeNo, 0);
			Invalidate();
		}
		internal void ResizeMakeSquareorHV(TShiftState Shift, TMyShape AShape, TPoint aMsOrgPt, ref TPoint aMsMovPt)
		{
			// Procedure ResizeMakeSquareorHV.
			const int ShiftKeyMask = 1;
			// Bit 1 of Shift is tested as the Shift key; without it the moved point is returned
			// unchanged.
			if (((int)Shift & ShiftKeyMask) != 0)
			{
				if ((AShape) is TMyRectangle)
				{
					int ExcludeHotLinkId = 0;
					// The anchor is the corner opposite the dragged hot point: 0 pairs with 2, and
					// 1 pairs with 3. Any other hot id leaves the anchor at 0 and Dir at -1.
					switch(AShape.SelectedHotId)
					{
						case 0 :
							ExcludeHotLinkId = 2;
							break;
						case 1 :
							ExcludeHotLinkId = 3;
							break;
						case 2 :
							ExcludeHotLinkId = 0;
							break;
						case 3 :
							ExcludeHotLinkId = 1;
							break;
						default:
							break;
					}
					int Dir;
					// Dir chooses the diagonal. Corners 0 and 2 follow the diagonal where x and y
					// grow together; corners 1 and 3 follow the other one.
					if (AShape.SelectedHotId == 0 || AShape.SelectedHotId == 2)
					{
						Dir = 1;
					}
					else
					{
						Dir = -1;
					}
					TMyPoint aMyLastHotPos = AShape.GetPointInZoom(ExcludeHotLinkId);
					aMyLastHotPos = CAD.Units.CAD.RotateAPoint(aMyLastHotPos, AShape.GetCenterPointInZoom(), (float)(-AShape.FAngle));
					aMsMovPt = CAD.Units.CAD.MyPtToPt(CAD.Units.CAD.RotateAPoint(CAD.Units.CAD.PtToMyPt(aMsMovPt), AShape.GetCenterPointInZoom(), (float)(-AShape.FAngle)));
					double yVal = (double)aMsMovPt.Y-aMyLastHotPos.Y;
					double xVal = (double)aMsMovPt.X-aMyLastHotPos.X;
					// The smaller displacement sets both sides. Example: anchor (0,0), mouse
					// (30,10), Dir 1 gives X = 10 and the point (10,10). With Dir -1 the point
					// becomes (-10,10).
					if (System.Math.Abs(yVal) < System.Math.Abs(xVal))
					{
						aMsMovPt.X = Convert.ToInt32(aMyLastHotPos.X+Dir*yVal);
					}
					else
					{
						aMsMovPt.Y = Convert.ToInt32(aMyLastHotPos.Y+Dir*xVal);
					}
					aMsMovPt = CAD.Units.CAD.MyPtToPt(CAD.Units.CAD.RotateAPoint(CAD.Units.CAD.PtToMyPt(aMsMovPt), AShape.GetCenterPointInZoom(), AShape.FAngle));
				}
				else
				{
					// Exact class names are compared, so only TMyLine and TMyRuleLine take this
					// branch.
					if (TMyShape.ClassNameIs(Elrevia.Delphi.TObjectHelper.ClassType(AShape) as TMyShape.ShapeMetaclass, "TMyLine") || TMyShape.ClassNameIs(Elrevia.Delphi.TObjectHelper.ClassType(AShape) as TMyShape.ShapeMetaclass, "TMyRuleLine"))
					{
						if (AShape.GetPointsCount() == 2)
						{
							int ExcludeHotLinkId = 0;
							// The anchor is the endpoint that is not being dragged.
							if (AShape.SelectedHotId == 1)
							{
								ExcludeHotLinkId = 0;
							}
							if (AShape.SelectedHotId == 0)
							{
								ExcludeHotLinkId = 1;
							}
							// If the X distance from the anchor is the smaller one, X is locked to
							// the anchor's X and the segment becomes vertical; otherwise Y is
							// locked and it becomes horizontal.
							if (System.Math.Abs((double)msMovPt.X-AShape.GetPointInZoom(ExcludeHotLinkId).X) < System.Math.Abs((double)aMsMovPt.Y-AShape.GetPointInZoom(ExcludeHotLinkId).Y))
							{
								aMsMovPt.X = Convert.ToInt32(System.Math.Round((double)AShape.GetPointInZoom(ExcludeHotLinkId).X));
							}
							else
							{
								aMsMovPt.Y = Convert.ToInt32(System.Math.Round((double)AShape.GetPointInZoom(ExcludeHotLinkId).Y));
							}
						}
					}
				}
			}
		}
		internal bool IsInRegion(TPoint LeftTop, TPoint RightBottom, TMyShape AShape)
		{
			// Function IsInRegion.
			bool Result;
			Result = false;
			if (AShape.HasParentShape())
			{
				// A child shape is judged by the bounds of its root parent, so a group is selected
				// by region only as a whole.
				AShape = GetRootParentShape(AShape);
			}
			// Bounds are scaled by FZoom and must lie strictly inside the rectangle, whose corners
			// may be given in any order. A shape that touches an edge does not count as inside.
			if (AShape.GetLeftTop().X*FZoom > Elrevia.Vcl.Units.Math.Min(LeftTop.X, RightBottom.X) && AShape.GetLeftTop().Y*FZoom > Elrevia.Vcl.Units.Math.Min(LeftTop.Y, RightBottom.Y) && AShape.GetRightBottom().X*FZoom < Elrevia.Vcl.Units.Math.Max(LeftTop.X, RightBottom.X) && AShape.GetRightBottom().Y*FZoom < Elrevia.Vcl.Units.Math.Max(LeftTop.Y, RightBottom.Y))
			{
				Result = true;
			}
			return Result;
		}
		internal int IsBreakLineByAPoint(ref TMyPoint APoint, ref TMyLinkLine ALinkLineShape, TMyShape ExcludeShape = null)
		{
			// Function IsBreakLineByAPoint.
			int i;
			int j;
			int HitStart;
			// On a miss the method returns -1 and ALinkLineShape stays null.
			ALinkLineShape = null;
			HitStart = -1;
			int n_0 = GetShapesCount()-1;
			i = 0;
			if(n_0 >= i)
			    while (true)
			    {
					if ((MyShapes[i]) is TMyLinkLine)
					{
						TMyLinkLine LinkLineShape = (TMyLinkLine)(MyShapes[i]);
						if (!object.Equals(LinkLineShape, ExcludeShape))
						{
							// Each segment runs from point j to point j+1, so a line with n points
							// has n-1 segments.
							int n_1 = LinkLineShape.GetPointsCount()-2;
							j = 0;
							if(n_1 >= j)
							    while (true)
							    {
									if (LinkLineShape.IsLineHV(LinkLineShape.GetPoint(j), LinkLineShape.GetPoint(j+1)) == TLinkLineStyle.llsVert)
									{
										// The point must lie strictly between the segment's end Y
										// values and within HotSize of its X. Example: segment
										// (100,50)-(100,200), HotSize 4, point (103,120) gives X =
										// 100 and returns j.
										if (APoint.Y > LinkLineShape.GetPoint(j).Y && APoint.Y < LinkLineShape.GetPoint(j+1).Y || APoint.Y < LinkLineShape.GetPoint(j).Y && APoint.Y > LinkLineShape.GetPoint(j+1).Y)
										{
											if (APoint.X >= (double)(LinkLineShape.GetPoint(j).X)-(double)HotSize && APoint.X <= (double)(LinkLineShape.GetPoint(j).X)+(double)HotSize)
											{
												APoint.X = LinkLineShape.GetPoint(j).X;
												HitStart = j;
												ALinkLineShape = LinkLineShape;
												return HitStart;
											}
										}
									}
									if (LinkLineShape.IsLineHV(MyShapes[i].GetPoint(j), MyShapes[i].GetPoint(j+1)) == TLinkLineStyle.llsHorz)
									{
										// Horizontal segments are tested the same way on swapped
										// axes, snapping Y onto the segment.
										if (APoint.X > LinkLineShape.GetPoint(j).X && APoint.X < LinkLineShape.GetPoint(j+1).X || APoint.X < LinkLineShape.GetPoint(j).X && APoint.X > LinkLineShape.GetPoint(j+1).X)
										{
											if (APoint.Y >= (double)(LinkLineShape.GetPoint(j).Y)-(double)HotSize && APoint.Y <= (double)(LinkLineShape.GetPoint(j).Y)+(double)HotSize)
											{
												APoint.Y = LinkLineShape.GetPoint(j).Y;
												HitStart = j;
												ALinkLineShape = LinkLineShape;
												return HitStart;
											}
										}
									}
									if (j == n_1) break;
									j++;
								}
						}
					}
					if (i == n_0) break;
					i++;
				}
			return HitStart;
		}
		internal bool InWhichShapeWhichHotLinkId(ref int AShapeNo, ref int AHotLinkId, TMyPoint APoint)
		{
			// Function InWhichShapeWhichHotLinkId.
			int i;
			bool Result;
			Result = false;
			// Test all shapes in TheShapeList, see that users click the Hot point of Link Points.
			int n_0 = GetShapesCount()-1;
			i = 0;
			if(n_0 >= i)
			    while (true)
			    {
					// Only shapes outside the selection are tested, plus the sole selected shape
					// when exactly one is selected. The first match in MyShapes order wins.
					if (IsInWorkingShape(MyShapes[i]) == -1 || GetWorkingShapesCount() == 1 && IsInWorkingShape(MyShapes[i]) > -1)
					{
						if (MyShapes[i].GetLinkPointsCount() > 0)
						{
							AHotLinkId = MyShapes[i].InWhichLinkHot(APoint);
							//Start from Zero.
							if (AHotLinkId > -1)
							{
								Result = true;
								AShapeNo = (int)MyShapes[i].ShapeNo;
								return Result;
							}
						}
					}
					if (i == n_0) break;
					i++;
				}
			// Avoid error.
			AShapeNo = -1;
			AHotLinkId = -1;
			return Result;
		}
		internal bool IsClickedMeforShape(TCanvas MyCanvas, TMyShape AShape, TPoint MousePoint)
		{
			// Function IsClickedMeforShape.
			int i;
			bool Result;
			Result = false;
			// An invisible shape returns false without its children being tested.
			if (!AShape.Visible)
			{
				Result = false;
				return Result;
			}
			if (AShape.IsClickedMe(MyCanvas, MousePoint))
			{
				Result = true;
				return Result;
			}
			// Test Child Shapes
			int ChildCount = AShape.ChildShapesNo != null ? AShape.ChildShapesNo.Length : 0;
			if (ChildCount-1 > -1)
			{
				int n_1 = ChildCount-1;
				i = 0;
				if(n_1 >= i)
				    while (true)
				    {
						// Child numbers index MyShapes directly, so a shape number must equal its
						// position there. Only direct children are tested, through their own
						// IsClickedMe.
						if (MyShapes[(int)AShape.ChildShapesNo[i]].IsClickedMe(MyCanvas, MousePoint))
						{
							Result = true;
							return Result;
						}
						if (i == n_1) break;
						i++;
					}
			}
			Result = false;
			return Result;
		}
		internal void RemoveAllWorkingShapes()
		{
			// Procedure RemoveAllWorkingShapes.
			if (GetWorkingShapesCount() > 0)
			{
				// Index 0 is removed repeatedly through RemoveWorkingShape, so WorkingShape and
				// ChildWorkingShape are cleared as well. Each call shrinks the array by one, so
				// the loop ends.
				do 
				{
					RemoveWorkingShape(WorkingShapes[0]);
				}
				while(!(GetWorkingShapesCount() == 0));
				Array.Resize(ref WorkingShapes, 0);
			}
		}
		internal void RemoveWorkingShape(TMyShape AShape)
		{
			// Procedure RemoveWorkingShape.
			int i, j;
			int PointLength = GetWorkingShapesCount();
			i = IsInWorkingShape(AShape);
			// A shape that is not in the array gives -1 and nothing changes.
			if (i >= 0 && i < PointLength)
			{
				if (object.Equals(AShape, WorkingShape))
				{
					WorkingShape = null;
				}
				if (object.Equals(AShape, ChildWorkingShape))
				{
					ChildWorkingShape = null;
				}
				if (PointLength == 1)
				{
					Array.Resize(ref WorkingShapes, 0);
				}
				else
				{
					// Later entries are shifted left over the removed slot. Example: [A,B,C] with
					// B removed copies C into index 1 and resizes to [A,C].
					int n_0 = PointLength-2;
					j = i;
					if(n_0 >= j)
					    while (true)
					    {
							WorkingShapes[j] = WorkingShapes[j+1];
							if (j == n_0) break;
							j++;
						}
					Array.Resize(ref WorkingShapes, PointLength-1);
				}
			}
		}
		internal int IsInWorkingShape(TMyShape AShape)
		{
			// Function IsInWorkingShape.
			int i;
			int Result;
			Result = -1;
			int n_0 = GetWorkingShapesCount()-1;
			i = 0;
			// The loop does not stop at the first match, so the index of the last match is
			// returned; the result is -1 if the shape is absent.
			if(n_0 >= i)
			    while (true)
			    {
					if (object.Equals(WorkingShapes[i], AShape))
					{
						Result = i;
					}
					if (i == n_0) break;
					i++;
				}
			return Result;
		}
		internal bool IsShapeBigthanRegion(TRect ARect, TMyShape AShape)
		{
			// Function IsShapeBigthanRegion.
			bool Result = false;
			// The shape's size is scaled by FZoom. A size equal to the rectangle's counts as not
			// bigger.
			if (AShape.GetWidth()*FZoom > System.Math.Abs(ARect.Right-ARect.Left) || AShape.GetHeight()*FZoom > System.Math.Abs(ARect.Top-ARect.Bottom))
			{
				Result = true;
			}
			return Result;
		}
		internal bool IsPtinRegion(TRect ARect, TMyShape AShape)
		{
			// Function IsPtinRegion.
			int i;
			bool Result;
			Result = false;
			int n_0 = AShape.GetPointsCount()-1;
			i = 0;
			if(n_0 >= i)
			    while (true)
			    {
					// The result is true as soon as any zoomed point lies strictly inside the
					// rectangle; a shape with no points gives false.
					if (AShape.GetPointInZoom(i).X > (double)(Elrevia.Vcl.Units.Math.Min(ARect.Left, ARect.Right)) && AShape.GetPointInZoom(i).Y > (double)(Elrevia.Vcl.Units.Math.Min(ARect.Top, ARect.Bottom)) && AShape.GetPointInZoom(i).X < (double)(Elrevia.Vcl.Units.Math.Max(ARect.Left, ARect.Right)) && AShape.GetPointInZoom(i).Y < (double)(Elrevia.Vcl.Units.Math.Max(ARect.Top, ARect.Bottom)))
					{
						Result = true;
						break;
					}
					if (i == n_0) break;
					i++;
				}
			return Result;
		}
		internal bool IsPtinRegionX(TRect ARect, TMyShape AShape)
		{
			// Function IsPtinRegionX.
			int i;
			bool Result;
			Result = false;
			int n_0 = AShape.GetPointsCount()-1;
			i = 0;
			if(n_0 >= i)
			    while (true)
			    {
					// Only the X band is tested, so Y is ignored.
					if (AShape.GetPointInZoom(i).X > (double)(Elrevia.Vcl.Units.Math.Min(ARect.Left, ARect.Right)) && AShape.GetPointInZoom(i).X < (double)(Elrevia.Vcl.Units.Math.Max(ARect.Left, ARect.Right)))
					{
						Result = true;
						break;
					}
					if (i == n_0) break;
					i++;
				}
			return Result;
		}
		internal bool IsPtinRegionY(TRect ARect, TMyShape AShape)
		{
			// Function IsPtinRegionY.
			int i;
			bool Result;
			Result = false;
			int n_0 = AShape.GetPointsCount()-1;
			i = 0;
			if(n_0 >= i)
			    while (true)
			    {
					// Only the Y band is tested, so X is ignored.
					if (AShape.GetPointInZoom(i).Y > (double)(Elrevia.Vcl.Units.Math.Min(ARect.Top, ARect.Bottom)) && AShape.GetPointInZoom(i).Y < (double)(Elrevia.Vcl.Units.Math.Max(ARect.Top, ARect.Bottom)))
					{
						Result = true;
						break;
					}
					if (i == n_0) break;
					i++;
				}
			return Result;
		}
		internal void PrintBkBitmap(double AScale)
		{
			// Procedure PrintBkBitmap.
			int I;
			int J;
			TPrinter Printer1 = Elrevia.Vcl.Units.Printers.Printer();
			// An absent or empty bitmap prints nothing, and each mode matches at most one branch.
			if ((BkBitmap != null) && BkBitmap.Width > 0 && BkBitmap.Height > 0)
			{
				if (FBkBitmapMode == TBkBitmapMode.LeftTop)
				{
					Printer1.Canvas.CopyRect(Types.Rect(0, 0, Convert.ToInt32(System.Math.Round(BkBitmap.Width*AScale)), Convert.ToInt32(System.Math.Round(BkBitmap.Height*AScale))), BkBitmap.Canvas, Types.Rect(0, 0, BkBitmap.Width, BkBitmap.Height));
				}
				if (FBkBitmapMode == TBkBitmapMode.Center)
				{
					// Example: a page 4800 wide and a 1000-wide bitmap at scale 2 give a scaled
					// width of 2000, so the image spans x = 1400 to 3400.
					Printer1.Canvas.CopyRect(Types.Rect(Convert.ToInt32((Printer1.PageWidth-Convert.ToInt64(System.Math.Round(BkBitmap.Width*AScale)))/2), Convert.ToInt32((Printer1.PageHeight-Convert.ToInt64(System.Math.Round(BkBitmap.Height*AScale)))/2), Convert.ToInt32((Printer1.PageWidth-Convert.ToInt64(System.Math.Round(BkBitmap.Width*AScale)))/2+Convert.ToInt64(System.Math.Round(BkBitmap.Width*AScale))), Convert.ToInt32((Printer1.PageHeight-Convert.ToInt64(System.Math.Round(BkBitmap.Height*AScale)))/2+Convert.ToInt64(System.Math.Round(BkBitmap.Height*AScale)))), BkBitmap.Canvas, Types.Rect(0, 0, BkBitmap.Width, BkBitmap.Height));
				}
				if (FBkBitmapMode == TBkBitmapMode.Stretch)
				{
					// Stretch fills the whole page and ignores AScale.
					Printer1.Canvas.CopyRect(Types.Rect(0, 0, Printer1.PageWidth, Printer1.PageHeight), BkBitmap.Canvas, Types.Rect(0, 0, BkBitmap.Width, BkBitmap.Height));
				}
				if (FBkBitmapMode == TBkBitmapMode.Tile)
				{
					// Example: page width 4800 and a tile width of 2000 give n_10 = 3, so columns
					// 0 to 3 are drawn. That covers x up to 8000, and the extra tiles fall beyond
					// the page edge.
					int n_10 = Convert.ToInt32(Printer1.PageWidth/Convert.ToInt64(System.Math.Round(BkBitmap.Width*AScale))+1);
					for(I = 0;I <= n_10; I++)
					{
						int n_11 = Convert.ToInt32(Printer1.PageHeight/Convert.ToInt64(System.Math.Round(BkBitmap.Height*AScale))+1);
						for(J = 0;J <= n_11; J++)
						{
							Printer1.Canvas.CopyRect(Types.Rect(I*Convert.ToInt32(System.Math.Round(BkBitmap.Width*AScale)), J*Convert.ToInt32(System.Math.Round(BkBitmap.Height*AScale)), (I+1)*Convert.ToInt32(System.Math.Round(BkBitmap.Width*AScale)), (J+1)*Convert.ToInt32(System.Math.Round(BkBitmap.Height*AScale))), BkBitmap.Canvas, Types.Rect(0, 0, BkBitmap.Width, BkBitmap.Height));
						}
					}
				}
			}
		}
		internal void PrintHeadFoot()
		{
			// Procedure PrintHeadFoot.
			TPrinter Printer1 = Elrevia.Vcl.Units.Printers.Printer();
			// For left alignment the offset is the left border distance times FZoom. For right
			// alignment the zoomed text width and right border are taken from the page width. For
			// centre alignment half of what remains after the zoomed text width is used.
			switch(PageHeadAlignment)
			{
				case TAlignment.taLeftJustify :
					Convert.ToInt64(System.Math.Round(FPrintABorderToLeft*FZoom));
					break;
				case TAlignment.taRightJustify :
					Convert.ToInt64(System.Math.Round(Printer1.PageWidth-(CAD.Units.CAD.GetTextWidthHeight(Printer1.Canvas, FPageHead, FPageHeadFont, 0, 1).X)*FZoom-FPrintABorderToRight*FZoom));
					break;
				case TAlignment.taCenter :
					Convert.ToInt64(System.Math.Round((Printer1.PageWidth-(CAD.Units.CAD.GetTextWidthHeight(Printer1.Canvas, FPageHead, FPageHeadFont, 0, 1).X)*FZoom)/2));
					break;
				default:
					break;
			}
			Convert.ToInt64(System.Math.Round(FPageHeadToTop*FZoom));
			switch(PageFootAlignment)
			{
				case TAlignment.taLeftJustify :
					Convert.ToInt64(System.Math.Round(FPrintABorderToLeft*FZoom));
					break;
				case TAlignment.taRightJustify :
					Convert.ToInt64(System.Math.Round(Printer1.PageWidth-(CAD.Units.CAD.GetTextWidthHeight(Printer1.Canvas, FPageFoot, FPageFootFont, 0, 1).X)*FZoom-FPrintABorderToRight*FZoom));
					break;
				case TAlignment.taCenter :
					Convert.ToInt64(System.Math.Round((Printer1.PageWidth-(CAD.Units.CAD.GetTextWidthHeight(Printer1.Canvas, FPageFoot, FPageFootFont, 0, 1).X)*FZoom)/2));
					break;
				default:
					break;
			}
			// The footer's Y is the page height minus the zoomed sum of the footer-to-bottom
			// distance and the footer text height.
			Convert.ToInt64(System.Math.Round(Printer1.PageHeight-(FPageFootToBottom+(CAD.Units.CAD.GetTextWidthHeight(Printer1.Canvas, FPageFoot, FPageFootFont, 0, 1).Y))*FZoom));
		}
		internal void PrintBorder()
		{
			// Procedure PrintBorder.
			TPrinter Printer1 = Elrevia.Vcl.Units.Printers.Printer();
			if (FPrintABorder)
			{
				// A clear brush draws only the outline, as a 1-pixel solid black rectangle.
				Printer1.Canvas.Brush.Style = TBrushStyle.bsClear;
				Printer1.Canvas.Pen.Color = TColor.clBlack;
				Printer1.Canvas.Pen.Width = 1;
				Printer1.Canvas.Pen.Style = TPenStyle.psSolid;
				Printer1.Canvas.Brush.Style = TBrushStyle.bsClear;
				// The rectangle is inset from each page edge by that side's border distance times
				// FZoom.
				Printer1.Canvas.Rectangle(Types.Rect(Convert.ToInt32(System.Math.Round(FPrintABorderToLeft*FZoom)), Convert.ToInt32(System.Math.Round(FPrintABorderToTop*FZoom)), Convert.ToInt32(System.Math.Round(Printer1.PageWidth-FPrintABorderToRight*FZoom)), Convert.ToInt32(System.Math.Round(Printer1.PageHeight-FPrintABorderToBottom*FZoom))));
			}
		}
		}
}
