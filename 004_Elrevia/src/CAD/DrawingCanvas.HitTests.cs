/*
 * Hit-testing, block loading and printing helpers for the drawing canvas. The hit tests check a
 * point or rectangle against the shapes in MyShapes, and the working-shape list affects which
 * shapes are tested. LoadFromStreamforBlock reads a drawing stream into the MemShapes buffer
 * without touching MyShapes, and PasteforBlock then copies that buffer onto the canvas with
 * renumbered links, so the load must run first. The print helpers draw the background bitmap and
 * an optional border straight onto the printer canvas.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;

using Elrevia.Vcl;
using Elrevia.Vcl.Units;
using Elrevia.Delphi;

namespace CAD
{
	public partial class DrawingCanvas : TGraphicControl
	{
		/// <summary>
		/// Scans shapes in list order and returns the first one with a hot link point under APoint.
		/// When more than one shape is in the working list, those shapes are skipped; a single
		/// working shape is still tested. AShapeNo receives the shape's ShapeNo, not its loop
		/// index. On a miss both outputs are set to -1.
		/// </summary>
		internal bool InWhichShapeWhichHotLinkId(ref int AShapeNo, ref int AHotLinkId, TMyPoint APoint)
		{
			Boolean Result;
			int i;

			Result = false;
			for (i = 0; i <= GetShapesCount() - 1; i++)
			{
				if ((IsInWorkingShape(MyShapes[i]) == -1) || ((GetWorkingShapesCount() == 1) && (IsInWorkingShape(MyShapes[i]) > -1)))
				{
					if (MyShapes[i].GetLinkPointsCount() > 0)
					{
						// AHotLinkId is overwritten for every shape tested, so only a value above
						// -1 means a hit.
						AHotLinkId = MyShapes[i].InWhichLinkHot(APoint);
						if (AHotLinkId > -1)
						{
							Result = true;
							AShapeNo = (int) MyShapes[i].ShapeNo;
							return Result;
						}
					}
				}
			}
			AShapeNo = -1;
			AHotLinkId = -1;
			return Result;
		}

		/// <summary>
		/// Finds the first link line segment that APoint lies on, within HotSize across the
		/// segment. On a hit it snaps APoint onto the segment, returns the segment's start index j
		/// and sets ALinkLineShape. Otherwise it returns -1 with ALinkLineShape null. Only vertical
		/// and horizontal segments are tested.
		/// </summary>
		internal int IsBreakLineByAPoint(ref TMyPoint APoint, ref TMyLinkLine ALinkLineShape, [DefaultParameterValue (null)] TMyShape ExcludeShape)
		{
			int IsBreakLineByAPoint = 0;

			int i, j;
			TMyLinkLine ALinkLine;

			IsBreakLineByAPoint = -1;
			ALinkLineShape = null;

			for (i = 0; i <= GetShapesCount() - 1; i++)
			{
				if (MyShapes[i] is TMyLinkLine)
				{
					ALinkLine = (TMyLinkLine) MyShapes[i];
					// Lets a caller exclude the line it is currently editing, so it never matches
					// its own segments.
					if (!Equals(ALinkLine, ExcludeShape))
					{
						for (j = 0; j <= ALinkLine.GetPointsCount()-2; j++)
						{
							if (ALinkLine.IsLineHV(ALinkLine.GetPoint(j), ALinkLine.GetPoint(j + 1)) == TLinkLineStyle.llsVert)
							{
								// The check along the segment is strict, so a point level with
								// either endpoint never matches. For a segment from (100,10) to
								// (100,50) with HotSize 3, the point (102,30) passes both tests
								// and its X is snapped to 100.
								if ((APoint.Y > ALinkLine.GetPoint(j).Y && APoint.Y < ALinkLine.GetPoint(j + 1).Y) || (APoint.Y < ALinkLine.GetPoint(j).Y && APoint.Y > ALinkLine.GetPoint(j + 1).Y))
								{
									if ((APoint.X >= ALinkLine.GetPoint(j).X - HotSize) && (APoint.X <= ALinkLine.GetPoint(j).X + HotSize))
									{
										APoint.X = ALinkLine.GetPoint(j).X;
										IsBreakLineByAPoint = j;
										ALinkLineShape = ALinkLine;
										return IsBreakLineByAPoint;
									}
								}
							}
							else if (ALinkLine.IsLineHV(MyShapes[i].GetPoint(j), MyShapes[i].GetPoint(j + 1)) == TLinkLineStyle.llsHorz)
							{
								if ((APoint.X > ALinkLine.GetPoint(j).X && APoint.X < ALinkLine.GetPoint(j + 1).X) || (APoint.X < ALinkLine.GetPoint(j).X && APoint.X > ALinkLine.GetPoint(j + 1).X))
								{
									if ((APoint.Y >= ALinkLine.GetPoint(j).Y - HotSize) && (APoint.Y <= ALinkLine.GetPoint(j).Y + HotSize))
									{
										APoint.Y = ALinkLine.GetPoint(j).Y;
										IsBreakLineByAPoint = j;
										ALinkLineShape = ALinkLine;
										return IsBreakLineByAPoint;
									}
								}
							}
						}
					}
				}
			}

			return IsBreakLineByAPoint;
		}

		/// <summary>
		/// A hidden shape never counts as clicked, even if a child would. Otherwise the shape
		/// counts as clicked if it or any listed child reports a hit.
		/// </summary>
		internal bool IsClickedMeforShape(TCanvas MyCanvas, TMyShape AShape, TPoint MousePoint)
		{
			bool Result;

			int i;

			if (!AShape.Visible)
			{
				Result = false;
			}
			else if (AShape.IsClickedMe(MyCanvas, MousePoint))
			{
				Result = true;
			}
			else
			{
				if ((AShape.ChildShapesNo ?? new uint[0]).Length - 1 > -1)
				{
					for (i = 0; i <= (AShape.ChildShapesNo ?? new uint[0]).Length - 1; i++)
					{
						// Child numbers are used directly as indices into MyShapes, and a child's
						// own visibility is not checked here.
						if (MyShapes[(int) AShape.ChildShapesNo[i]].IsClickedMe(MyCanvas, MousePoint))
						{
							return true;
						}
					}
				}
				Result = false;
			}

			return Result;
		}

		/// <summary>
		/// True only when the whole shape, or its root group, lies strictly inside the rectangle
		/// after its bounds are scaled by FZoom.
		/// </summary>
		internal bool IsInRegion(TPoint LeftTop, TPoint RightBottom, TMyShape AShape)
		{
			Boolean Result;

			Result = false;

			if (AShape.HasParentShape())
			{
				// A grouped shape is replaced by its root parent so a rubber-band selection takes
				// whole groups or nothing.
				AShape = GetRootParentShape(AShape);
			}

			// Min and Max let the corners come in any order. Example: corners (200,10) and
			// (20,150) at zoom 2, with bounds 15..60 by 10..50, scale to 30..120 by 20..100, which
			// is inside 20..200 by 10..150, so the result is true.
			if (AShape.GetLeftTop().X * FZoom > System.Math.Min(LeftTop.X, RightBottom.X))
			{
				if (AShape.GetLeftTop().Y * FZoom > System.Math.Min(LeftTop.Y, RightBottom.Y))
				{
					if (AShape.GetRightBottom().X * FZoom < System.Math.Max(LeftTop.X, RightBottom.X))
					{
						if (AShape.GetRightBottom().Y * FZoom < System.Math.Max(LeftTop.Y, RightBottom.Y))
						{
							Result = true;
						}
					}
				}
			}

			return Result;
		}

		/// <summary>
		/// Returns the index of AShape in WorkingShapes, or -1. The loop does not stop early, so a
		/// duplicate entry yields its last index.
		/// </summary>
		internal int IsInWorkingShape(TMyShape AShape)
		{
			int Result = 0;
			int i;

			Result = -1;
			for (i = 0; i <= GetWorkingShapesCount() - 1; i++)
			{
				if (Equals(WorkingShapes[i], AShape))
				{
					Result = i;
				}
			}
			return Result;
		}

		/// <summary>
		/// True if any zoomed vertex lies strictly inside the rectangle. Only vertices are checked,
		/// so a segment that crosses the rectangle with both ends outside does not count. A shape
		/// with no points gives false.
		/// </summary>
		internal bool IsPtinRegion(TRect ARect, TMyShape AShape)
		{
			int i;
			TMyPoint APoint;

			bool IsPtinRegion = false;

			for (i = 0; i <= AShape.GetPointsCount() - 1; i++)
			{
				APoint = AShape.GetPointInZoom(i);
				if (APoint.X > System.Math.Min(ARect.Left, ARect.Right) && APoint.Y > System.Math.Min(ARect.Top, ARect.Bottom) && APoint.X < System.Math.Max(ARect.Left, ARect.Right) && APoint.Y < System.Math.Max(ARect.Top, ARect.Bottom))
				{
					IsPtinRegion = true;
					break;
				}
			}

			return IsPtinRegion;
		}

		/// <summary>
		/// Same vertex test as IsPtinRegion but only against the rectangle's horizontal span,
		/// ignoring Y.
		/// </summary>
		internal bool IsPtinRegionX(TRect ARect, TMyShape AShape)
		{
			int i;
			TMyPoint APoint;

			bool IsPtinRegionX = false;

			for (i = 0; i <= AShape.GetPointsCount() - 1; i++)
			{
				APoint = AShape.GetPointInZoom(i);
				if (APoint.X > System.Math.Min(ARect.Left, ARect.Right) && APoint.X < System.Math.Max(ARect.Left, ARect.Right))
				{
					IsPtinRegionX = true;
					break;
				}
			}

			return IsPtinRegionX;
		}

		/// <summary>
		/// Same vertex test but only against the rectangle's vertical span, ignoring X.
		/// </summary>
		internal bool IsPtinRegionY(TRect ARect, TMyShape AShape)
		{
			int i;
			TMyPoint APoint;

			bool IsPtinRegionY = false;

			for (i = 0; i <= AShape.GetPointsCount() - 1; i++)
			{
				APoint = AShape.GetPointInZoom(i);
				if (APoint.Y > System.Math.Min(ARect.Top, ARect.Bottom) && APoint.Y < System.Math.Max(ARect.Top, ARect.Bottom))
				{
					IsPtinRegionY = true;
					break;
				}
			}

			return IsPtinRegionY;
		}

		/// <summary>
		/// Compares the zoomed shape size with the rectangle size. Example: width 60 at zoom 2
		/// gives 120, which beats a 100-wide rectangle, so the result is true even if the height
		/// fits.
		/// </summary>
		internal bool IsShapeBigthanRegion(TRect ARect, TMyShape AShape)
		{
			bool Result;

			Result = false;

			if (AShape.GetWidth()*FZoom > System.Math.Abs(ARect.Right - ARect.Left) || AShape.GetHeight()*FZoom > System.Math.Abs(ARect.Top - ARect.Bottom))
			{
				Result = true;
			}

			return Result;
		}

		/// <summary>
		/// Reads a saved drawing into MemShapes for a later PasteforBlock. The header also sets
		/// canvas state: background colour, unit, background bitmap, FRatio, and width or height
		/// when the stored size is larger. Returns false if any read or shape creation throws;
		/// IsLoading is cleared in both cases.
		/// </summary>
		internal bool LoadFromStreamforBlock(TStream Stream, TBlockLayerMode BlockLayerMode)
		{
			LayerList ALayer = default(LayerList);

			IsLoading = true;

			bool Result;
			string SectionSignature = "";
			string CAD97Signature = "";
			string VersionSignature = "";
			string NameSignature = "";
			string ShapeName = "";
			int ShapeCount = 0;
			int LayerCount = 0;
			int iLayerNo;
			TMyShape AShape;
			byte DefaultLayer = 0;
			int TempInt32 = 0;
			TBitmap MyBitmap;
			int TempCount = 0;
			int TempLayerCount = 0;

			int OldExistShapesCount;

			OldExistShapesCount = GetShapesCount();

			// Existing non-empty shape names get an "A" prefix for the duration of the load and
			// lose it again after the shapes are read.
			for (TempCount = 0; TempCount <= OldExistShapesCount - 1; TempCount++)
			{
				if (!String.IsNullOrEmpty(MyShapes[TempCount].Name))
				{
					MyShapes[TempCount].Name = "A" + MyShapes[TempCount].Name;
				}
			}

			// Any shapes left from an earlier block load are freed before the buffer is reset.
			for (int i = 0; i <= GetMemShapesCount() - 1; i++)
			{
				MemShapes[i].Free();
			}
			MemShapes = new TMyShape[0];

			FZoom = 1.0;
			Result = true;
			DeSelectedAllShapesByCode();
			RemoveAllWorkingShapes();
			try
			{
				// Header layout: 64-byte section, 64-byte signature, 16-byte version, 10-byte
				// name, 64 skipped bytes, then Int32 colour, width and height, a unit byte, the
				// bitmap, an Int32 bitmap mode and a double ratio.
				Stream.Position = 0;
				SectionSignature = CAD.Units.CAD.ReadStrBuffer(Stream, 64);
				CAD97Signature = CAD.Units.CAD.ReadStrBuffer(Stream, 64);
				VersionSignature = CAD.Units.CAD.ReadStrBuffer(Stream, 16);
				FDiskFileVersion = Elrevia.Vcl.Units.SysUtils.Trim(VersionSignature);
				NameSignature = CAD.Units.CAD.ReadStrBuffer(Stream, 10);
				CAD.Units.CAD.ReadStrBuffer(Stream, 64);
				Stream.ReadBuffer(ref TempInt32, sizeof (Int32));
				FColorOfBackground = (TColor) TempInt32;
				Stream.ReadBuffer(ref TempInt32, sizeof (Int32));
				// Width and height only grow, so loading a smaller drawing never shrinks the
				// canvas.
				if (Width < TempInt32)
				{
					Width = TempInt32;
				}
				Stream.ReadBuffer(ref TempInt32, sizeof (Int32));
				if (Height < TempInt32)
				{
					Height = TempInt32;
				}
				Stream.ReadBuffer(ref DefaultLayer, sizeof (byte));
				FUnit = (TUnits) DefaultLayer;
				MyBitmap = null;
				ReadBitmapBuffer(Stream, ref MyBitmap);
				if (!Equals(MyBitmap, null))
				{
					SetBkBitmap(MyBitmap);
					Canvas.CopyRect(Types.Rect(0, 0, Width, Height), MyBitmap.Canvas, Types.Rect(0, 0, Width, Height));
				}
				else
				{
					SetBkBitmap(null);
				}

				Stream.ReadBuffer(ref TempInt32, sizeof (Int32));
				FBkBitmapMode = (TBkBitmapMode) ((byte) TempInt32);
				Stream.ReadBuffer(ref FRatio, sizeof (double));

				// Each layer record is an Int32 name length, the name, an Int32 id and an Int32
				// flag where only 1 means visible.
				Stream.ReadBuffer(ref LayerCount, sizeof (Int32));

				if (LayerCount > 0)
				{
					for (iLayerNo = 0; iLayerNo <= LayerCount - 1; iLayerNo++)
					{
						Array.Resize(ref ALayer.mLayers, (ALayer.mLayers ?? new LayerRec[0]).Length + 1);
						Stream.ReadBuffer(ref TempInt32, sizeof (Int32));
						ALayer.mLayers[iLayerNo].LayerName = CAD.Units.CAD.ReadStrBuffer(Stream, (byte) TempInt32);
						Stream.ReadBuffer(ref TempInt32, sizeof (Int32));
						ALayer.mLayers[iLayerNo].LayerId = TempInt32;
						Stream.ReadBuffer(ref TempInt32, sizeof (Int32));
						if (TempInt32 == 1)
						{
							ALayer.mLayers[iLayerNo].Visible = true;
						}
						else
						{
							ALayer.mLayers[iLayerNo].Visible = false;
						}
					}
				}
				// One Int32 before the shape count is read and discarded.
				Stream.ReadBuffer(ref TempInt32, sizeof (Int32));
				Stream.ReadBuffer(ref ShapeCount, sizeof (Int32));
				if (ShapeCount != 0)
				{
					for (int i = 0; i <= ShapeCount - 1; i++)
					{
						// Each shape record starts with a 16-byte class name used to create the
						// right shape type before it reads its own data.
						ShapeName = CAD.Units.CAD.ReadStrBuffer(Stream, 16);
						AShape = null;
						AShape = CreateShapeByName(Elrevia.Vcl.Units.SysUtils.Trim(ShapeName), null);
						AShape.LoadFromStream(Stream);
						// Buffered shapes get ids from NextShapeId upward and empty names;
						// PasteforBlock assigns the final id and name.
						AShape.ShapeId = (uint)(NextShapeId + i);
						AShape.Name = "";
						Array.Resize(ref MemShapes, (MemShapes ?? new TMyShape[0]).Length + 1);
						MemShapes[i] = AShape;
					}
				}
				
				// In Merge mode every loaded shape goes to the current layer. In Import mode,
				// layers that go past the canvas's layer count are created with a "Block" prefix,
				// and each shape's stored layer id is looked up by its index in the file's layer
				// list.
				if (BlockLayerMode == TBlockLayerMode.Merge)
				{
					for (int i = 0; i <= (MemShapes ?? new TMyShape[0]).Length - 1; i++)
					{
						MemShapes[i].LayerID = FCurrentLayerId;
					}
				}

				TempLayerCount = GetLayersCount();
				if (BlockLayerMode == TBlockLayerMode.Import)
				{
					if (TempLayerCount < (ALayer.mLayers ?? new LayerRec[0]).Length)
					{
						for (int i = 1; i <= (ALayer.mLayers ?? new LayerRec[0]).Length - TempLayerCount; i++)
						{
							// New layers take names from the file positions past the canvas count.
							// With 2 canvas layers and 4 in the file, layers "Block" plus names 2
							// and 3 are added.
							NewLayer("Block" + ALayer.mLayers[TempLayerCount + i - 1].LayerName, true);
						}
					}

					for (int i = 0; i <= (MemShapes ?? new TMyShape[0]).Length - 1; i++)
					{
						// The stored id is mapped to its position in the file's layer list, then
						// to the canvas layer id at that position.
						MemShapes[i].LayerID = GetLayerIdByNo(FindLayerIndex(ref ALayer, (byte) MemShapes[i].LayerID));
					}
				}

				MyBitmap?.Free();
				ClearAllUndoStuff();

				for (TempCount = 0; TempCount <= OldExistShapesCount - 1; TempCount++)
				{
					if (!String.IsNullOrEmpty(MyShapes[TempCount].Name))
					{
						MyShapes[TempCount].Name = MyShapes[TempCount].Name.Substring(1);
					}
				}

				// Pen and brush change handlers are attached again and the gradient is redrawn, so
				// the loaded shapes draw with their stored styles.
				for (int i = 0; i <= (MemShapes ?? new TMyShape[0]).Length - 1; i++)
				{
					MemShapes[i].FPen.set_OnChange(MemShapes[i].DoPenBrushChange);
					MemShapes[i].FBrush.set_OnChange(MemShapes[i].DoPenBrushChange);
					MemShapes[i].DrawGradient();
					MemShapes[i].DoPenBrushChange(MemShapes[i]);
				}
			}
			catch (Exception)
			{
				Result = false;
			}
			IsLoading = false;
			
			return Result;
		}

		/// <summary>
		/// Copies MemShapes onto the canvas as new shapes offset by 4 pixels. All shape-number
		/// references are rewritten to the new positions. The top-level copies become the working
		/// selection and form one undo entry.
		/// </summary>
		internal void PasteforBlock()
		{
			ShapeNoMap ShapeMap = default(ShapeNoMap);

			TMyShape AShape;

			TMyShape[] TempMultiShapes = new TMyShape[0];
			RemoveAllWorkingShapes();

			int j, k, MemShapesCount, MultiShapesCount;

			// References to shapes outside the buffer are dropped first. This edits MemShapes
			// itself, so the stripped links stay gone for later pastes.
			for (int i = 0; i <= GetMemShapesCount() - 1; i++)
			{
				if (MemShapes[i].HasLinkShapes())
				{
					for (j = 0, k = (MemShapes[i].LinkShapesNo ?? new uint[0]).Length - 1; j <= k; j++)
					{
						if (FindMemShapeIndex(this, MemShapes[i].LinkShapesNo[j]) == -1)
						{
							CAD.Units.CAD.RemoveLinklineShape(MemShapes[i], (int)MemShapes[i].LinkShapesNo[j]);
						}
					}
				}
				if (MemShapes[i] is TMyLinkLine)
				{
					if (((TMyLinkLine) MemShapes[i]).StartSpNo > -1)
					{
						if (FindMemShapeIndex(this, (uint) ((TMyLinkLine) MemShapes[i]).StartSpNo) == -1)
						{
							((TMyLinkLine) MemShapes[i]).RemoveSrcLink();
						}
					}
					if (((TMyLinkLine) MemShapes[i]).EndSpNo > -1)
					{
						if (FindMemShapeIndex(this, (uint) ((TMyLinkLine) MemShapes[i]).EndSpNo) == -1)
						{
							((TMyLinkLine) MemShapes[i]).RemoveDestLink();
						}
					}
				}
			}

			MemShapesCount = GetMemShapesCount();
			Array.Resize(ref ShapeMap.OldShapeNo, MemShapesCount);
			Array.Resize(ref ShapeMap.NewShapeNo, MemShapesCount);
			int OldShapesCnt = GetShapesCount();
			// New numbers follow the current shape count in buffer order. With 5 shapes on the
			// canvas, buffered shapes numbered 0, 1 and 2 map to 5, 6 and 7.
			for (int i = 0; i <= GetMemShapesCount() - 1; i++)
			{
				ShapeMap.OldShapeNo[i] = (int) MemShapes[i].ShapeNo;
				ShapeMap.NewShapeNo[i] = OldShapesCnt;
				OldShapesCnt++;
			}

			for (int i = 0; i <= GetMemShapesCount() - 1; i++)
			{
				AShape = CreateShapeByName(MemShapes[i].GetType().Name, null);
				AShape.AssignAShape(MemShapes[i]);

				CAD.Units.CAD.OffsetAllPoints(AShape, 4, 4);

				AShape.ShapeId = (uint)NextShapeId;
				AShape.Name = "Shape" + Elrevia.Vcl.Units.SysUtils.IntToStr((long)AShape.ShapeId);

				if (AShape.HasParentShape())
				{
					AShape.ParentShapeNo = (int) MapOldShapeNo(ref ShapeMap, (uint) AShape.ParentShapeNo);
				}

				if (AShape.HasChildShapes())
				{
					RemapChildShapeNos(ref ShapeMap, ref AShape);
				}
				if (AShape.HasLinkShapes())
				{
					for (j = 0, k = (AShape.LinkShapesNo ?? new uint[0]).Length - 1; j <= k; j++)
					{
						AShape.LinkShapesNo[j] = MapOldShapeNo(ref ShapeMap, AShape.LinkShapesNo[j]);
					}
				}
				if (AShape is TMyLinkLine)
				{
					if (((TMyLinkLine) AShape).StartSpNo > -1)
					{
						((TMyLinkLine) AShape).StartSpNo = (int) MapOldShapeNo(ref ShapeMap, (uint) ((TMyLinkLine) AShape).StartSpNo);
					}
					if (((TMyLinkLine) AShape).EndSpNo > -1)
					{
						((TMyLinkLine) AShape).EndSpNo = (int) MapOldShapeNo(ref ShapeMap, (uint) ((TMyLinkLine) AShape).EndSpNo);
					}
				}

				// This number matches the map only while each AddShape call grows the count by
				// one, in the same order as the map was built.
				AShape.ShapeNo = (uint)GetShapesCount();
				AddShape(AShape, true, false);
				// Only shapes without a parent are collected; their children are added but are
				// reached through their group.
				if (!AShape.HasParentShape())
				{
					Array.Resize(ref TempMultiShapes, TempMultiShapes.Length + 1);
					TempMultiShapes[TempMultiShapes.Length - 1] = AShape;
				}
			}
			MultiShapesCount = TempMultiShapes.Length - 1;
			if (MultiShapesCount > -1)
			{
				PushtoUndoRedoShapeList(TempMultiShapes, "ACT_ADD");
			}

			for (int i = 0; i <= MultiShapesCount; i++)
			{
				AddWorkingShapes(TempMultiShapes[i]);
			}

			ShapeMap.OldShapeNo = new int[0];
			ShapeMap.NewShapeNo = new int[0];

			Invalidate();
		}

		/// <summary>
		/// Draws the background bitmap on the printer canvas in the current mode, with its size
		/// scaled by AScale and rounded. Stretch ignores AScale and fills the page. Nothing is
		/// drawn when there is no bitmap or it is empty.
		/// </summary>
		internal void PrintBkBitmap(double AScale)
		{
			if (!Equals(BkBitmap, null) && BkBitmap.Width > 0 && BkBitmap.Height > 0)
			{
				int i;
				int j;

				TPrinter mPrinter = Elrevia.Vcl.Units.Printers.Printer();
				if (FBkBitmapMode == TBkBitmapMode.LeftTop)
				{
					mPrinter.Canvas.CopyRect(Types.Rect(0, 0, (int) System.Math.Round(BkBitmap.Width*AScale), (int) System.Math.Round(BkBitmap.Height*AScale)), BkBitmap.Canvas, Types.Rect(0, 0, BkBitmap.Width, BkBitmap.Height));
				}
				if (FBkBitmapMode == TBkBitmapMode.Center)
				{
					// The scaled image is centred with integer halves. A 200-pixel bitmap at scale
					// 2 on a 1000-wide page spans 300 to 700.
					mPrinter.Canvas.CopyRect(Types.Rect((int) ((mPrinter.PageWidth - (long) System.Math.Round(BkBitmap.Width*AScale))/2), (int) ((mPrinter.PageHeight - (long) System.Math.Round(BkBitmap.Height*AScale))/2), (int) ((mPrinter.PageWidth - (long) System.Math.Round(BkBitmap.Width*AScale))/2 + (long) System.Math.Round(BkBitmap.Width*AScale)), (int) ((mPrinter.PageHeight - (long) System.Math.Round(BkBitmap.Height*AScale))/2 + (long) System.Math.Round(BkBitmap.Height*AScale))), BkBitmap.Canvas, Types.Rect(0, 0, BkBitmap.Width, BkBitmap.Height));
				}
				if (FBkBitmapMode == TBkBitmapMode.Stretch)
				{
					mPrinter.Canvas.CopyRect(Types.Rect(0, 0, mPrinter.PageWidth, mPrinter.PageHeight), BkBitmap.Canvas, Types.Rect(0, 0, BkBitmap.Width, BkBitmap.Height));
				}
				if (FBkBitmapMode == TBkBitmapMode.Tiled)
				{
					// The loops run one tile past the page count. With a 1000-wide page and
					// 400-pixel tiles, columns 0 to 3 are drawn and the last one ends at 1600,
					// past the page edge.
					for (i = 0; i <= mPrinter.PageWidth / (long) System.Math.Round(BkBitmap.Width*AScale) + 1; i++)
					{
						for (j = 0; j <= mPrinter.PageHeight / (long) System.Math.Round(BkBitmap.Height*AScale) + 1; j++)
						{
							mPrinter.Canvas.CopyRect(Types.Rect((int) (i*(long) System.Math.Round(BkBitmap.Width*AScale)), (int) (j*(long) System.Math.Round(BkBitmap.Height*AScale)), (int) ((i + 1)*(long) System.Math.Round(BkBitmap.Width*AScale)), (int) ((j + 1)*(long) System.Math.Round(BkBitmap.Height*AScale))), BkBitmap.Canvas, Types.Rect(0, 0, BkBitmap.Width, BkBitmap.Height));
						}
					}
				}
			}
		}

		/// <summary>
		/// When FPrintABorder is set, draws a 1-pixel black frame with a clear brush so the page
		/// content shows through. The margins are multiplied by FZoom; a left margin of 10 at zoom
		/// 1.5 gives 15. The right and bottom edges are measured in from the page size.
		/// </summary>
		internal void PrintBorder()
		{
			TPrinter mPrinter = Elrevia.Vcl.Units.Printers.Printer();

			if (FPrintABorder)
			{
				mPrinter.Canvas.Brush.Style = Elrevia.Vcl.TBrushStyle.bsClear;
				mPrinter.Canvas.Pen.Color = TColor.clBlack;
				mPrinter.Canvas.Pen.Width = 1;
				mPrinter.Canvas.Pen.Style = Elrevia.Vcl.TPenStyle.psSolid;
				mPrinter.Canvas.Brush.Style = Elrevia.Vcl.TBrushStyle.bsClear;
				mPrinter.Canvas.Rectangle(Types.Rect((int) System.Math.Round(FPrintABorderToLeft*FZoom), (int) System.Math.Round(FPrintABorderToTop*FZoom), (int) System.Math.Round(mPrinter.PageWidth - FPrintABorderToRight*FZoom), (int) System.Math.Round(mPrinter.PageHeight - FPrintABorderToBottom*FZoom)));
			}
		}
	}
}
