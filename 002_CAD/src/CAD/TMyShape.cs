/*
 * Models one drawable shape in a CAD canvas. Its geometry is kept as float points in unzoomed
 * units (ThePoints, LinkPoints, CenterPoint, TextOutPoint): screen input is divided by the owner's
 * zoom on the way in, and results are multiplied by it for drawing and hit tests. Setters for
 * angle, colors, gradient, flip and lock call back into the owning TMyCAD, which is always reached
 * by casting Owner, and most of them then invalidate it. Pen, brush and font changes flow to child
 * shapes through DoPenBrushChange. SaveToStream writes one fixed field order, and LoadFromStream
 * reads it back, branching on the owner's DiskFileVersion for point width and for optional fields.
 * The remaining members forward component and persistence plumbing to TComponentHelper,
 * TPersistentHelper and TObjectHelper.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using System.Runtime.CompilerServices;
using Elrevia.Delphi;
using Elrevia.Vcl;
using static Elrevia.Vcl.Units.Types;
using static Elrevia.Vcl.Units.Windows;
using static Elrevia.Vcl.Units.Printers;
using static Elrevia.Vcl.Units.Forms;
using static CAD.Units.CAD;
using SysUtils = Elrevia.Vcl.Units.SysUtils;

namespace CAD
{
	[TUnitName("CAD")]
	public partial class TMyShape : Component, IDisposable, __n540d45434920155a96117943, __n55dcf512b8b3d981086a5e3e
	{
		/// <summary>
		/// Class reference for TMyShape: CreateShape is a virtual factory that builds a shape for a
		/// given TMyCAD and returns it as object, so callers must cast the result.
		/// </summary>
		[CLSCompliant(false)]
		[System.Runtime.InteropServices.ComVisible(false)]
		public class ShapeMetaclass : ClassReference
		{
			/// <summary>
			/// Single shared instance, created by the static constructor below.
			/// </summary>
			public static ShapeMetaclass ParentClassInfo;

			public ShapeMetaclass()
			{
				// Ties this class reference to TMyShape's runtime type.
				FInstanceTypeHandle = typeof(TMyShape).TypeHandle;
			}

			/// <summary>
			/// Creates the shared ParentClassInfo and then forces TMyShape's static constructor to
			/// run, which in turn initializes CAD.Units.CAD.
			/// </summary>
			static ShapeMetaclass()
			{
				ParentClassInfo = new TMyShape.ShapeMetaclass();
				System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TMyShape).TypeHandle);
			}

			/// <summary>
			/// Passes AOwner straight to the constructor, which copies the owner's current pen,
			/// brush and font.
			/// </summary>
			public virtual object CreateShape(TMyCAD AOwner)
			{
				object result = new TMyShape(AOwner);
				return result;
			}

			protected internal virtual void UpdateRegistry(bool Register, [System.Runtime.InteropServices.In] string ClassID, [System.Runtime.InteropServices.In] string ProgID) { TComponentHelper.UpdateRegistry(this, Register, ClassID, ProgID); }

		}

		/// <summary>
		/// Stored as Component, but nearly every method casts Owner to TMyCAD, so any owner of
		/// another type raises InvalidCastException on those calls.
		/// </summary>
		internal Component FOwner;
		/// <summary>
		/// Rotation in radians: it is combined with Math.PI, Cos, Sin and RadToDeg/DegToRad,
		/// accumulated by RotateChangeValueByAngle and remapped by FlipHoriz and FlipVert.
		/// </summary>
		internal float FAngle;
		/// <summary>
		/// Pen, brush and font are owned objects created in the constructor and freed in Dispose;
		/// setters copy into them with Assign instead of replacing them, so the OnChange hooks stay
		/// attached.
		/// </summary>
		internal TBrush FBrush;
		internal string FCaption;
		internal bool FCaptionShow;
		internal TColor FColorBegin;
		internal TColor FColorEnd;
		internal TFont FFont;
		internal TGradientStyle FGradientStyle;
		/// <summary>
		/// Text drawn by DrawInfo at TextOutPoint; Caption is a separate value that SetName fills
		/// in.
		/// </summary>
		internal string FInfo;
		internal bool FIsFlipHorz;
		internal bool FIsFlipVert;
		internal bool FLocked;
		internal TPen FPen;
		internal int FTag;
		/// <summary>
		/// Key/value pairs written after the pen settings; LoadFromStream reads them only for XP.8,
		/// XP.9 and XP.a files.
		/// </summary>
		internal TUserData FUserData;
		internal bool FVisible;
		/// <summary>
		/// Single handler slot: adding to OnClick replaces any earlier handler.
		/// </summary>
		internal TNotifyEvent FOnClick;


		/// <summary>
		/// Value is stored directly only when the shape has no points. Otherwise the rotation is
		/// handed to the owner's RotateChangeValueforShapes, and FAngle changes only if that path
		/// changes it.
		/// </summary>
		internal void SetAngle(float Value)
		{
			TMyPoint k;
			if (GetPointsCount() == 0)
			{
				FAngle = Value;
			}
			else
			{
				TMyCAD tempMyCAD_ = ((TMyCAD)(Owner));
				// A grouped shape pivots on its root parent's center, so all members of a group
				// turn about one point rather than each about its own.
				if (HasParentShape())
				{
					k = tempMyCAD_.GetRootParentShape(this).GetCenterPoint();
				}
				else
				{
					k = GetCenterPoint();
				}

				tempMyCAD_.RotateChangeValueforShapes(this, k, Value);
			}

		}


		/// <summary>
		/// Copies Value's settings into the owned brush; the caller keeps ownership of Value.
		/// </summary>
		internal void SetBrush([System.Runtime.InteropServices.In] TBrush Value)
		{
			FBrush.Assign(Value);
		}


		internal void SetCaption([System.Runtime.InteropServices.In] string Value)
		{
			FCaption = Value;
		}


		internal void SetCaptionShow(bool Value)
		{
			FCaptionShow = Value;
		}


		/// <summary>
		/// A no-op when the color is unchanged. Otherwise the gradient bitmap is rebuilt first so
		/// that children and the repaint see the new colors.
		/// </summary>
		internal void SetColorBegin([System.Runtime.InteropServices.In] TColor Value)
		{
			if (FColorBegin != Value)
			{
				FColorBegin = Value;
				DrawGradient();
				DoPenBrushChange(this);
				((TMyCAD)(Owner)).Invalidate();
			}
		}


		internal void SetColorEnd([System.Runtime.InteropServices.In] TColor Value)
		{
			if (FColorEnd != Value)
			{
				FColorEnd = Value;
				DrawGradient();
				DoPenBrushChange(this);
				((TMyCAD)(Owner)).Invalidate();
			}
		}


		internal void SetFont([System.Runtime.InteropServices.In] TFont Value)
		{
			FFont.Assign(Value);
		}


		/// <summary>
		/// Propagates to children, rebuilds the gradient, then mirrors GradBmp by the current flip
		/// flags so the fill matches a flipped shape before the owner repaints.
		/// </summary>
		internal void SetGradientStyle([System.Runtime.InteropServices.In] TGradientStyle Value)
		{
			if (FGradientStyle != Value)
			{
				FGradientStyle = Value;
				DoPenBrushChange(this);
				DrawGradient();
				FlipReverseCopyRect(ref GradBmp, FIsFlipHorz, FIsFlipVert);
				((TMyCAD)(Owner)).Invalidate();
			}
		}


		internal void SetInfo([System.Runtime.InteropServices.In] string Value)
		{
			FInfo = Value;
		}


		/// <summary>
		/// Value is never stored here; the flag changes only if the owner's FlipHoriz does it (this
		/// class's own FlipHoriz toggles it). The gradient is then rebuilt and mirrored using the
		/// flags as they stand after that call.
		/// </summary>
		internal void SetIsFlipHorz(bool Value)
		{
			if (FIsFlipHorz != Value)
			{
				((TMyCAD)(Owner)).FlipHoriz(this);
				DrawGradient();
				FlipReverseCopyRect(ref GradBmp, FIsFlipHorz, FIsFlipVert);
			}
		}


		/// <summary>
		/// Same pattern as SetIsFlipHorz, using the owner's FlipVert.
		/// </summary>
		internal void SetIsFlipVert(bool Value)
		{
			if (FIsFlipVert != Value)
			{
				((TMyCAD)(Owner)).FlipVert(this);
				DrawGradient();
				FlipReverseCopyRect(ref GradBmp, FIsFlipHorz, FIsFlipVert);
			}
		}


		/// <summary>
		/// FLocked is not written here; locking is left to the owner's LockUnLockforShapes, which
		/// receives the shape and the requested state.
		/// </summary>
		internal void SetLocked([System.Runtime.InteropServices.In] bool Value)
		{
			if (FLocked != Value)
			{
				((TMyCAD)(Owner)).LockUnLockforShapes(this, Value);
				((TMyCAD)(Owner)).Invalidate();
			}
		}


		/// <summary>
		/// Does not rebind FOwner: the current owner and Value are both handed to
		/// TPersistentHelper.Assign.
		/// </summary>
		internal void SetOwner(Component Value)
		{
			TPersistentHelper.Assign(FOwner, Value);
		}


		internal void SetPen([System.Runtime.InteropServices.In] TPen Value)
		{
			FPen.Assign(Value);
		}


		internal void SetTag(int Value)
		{
			FTag = Value;
		}


		internal void SetVisible(bool Value)
		{
			FVisible = Value;
		}


		/// <summary>
		/// OnChange handler for the pen, brush and font. It copies this shape's whole style onto
		/// each child. Nothing is pushed while the owner reports IsLoading, so streaming fields in
		/// one by one does not overwrite children.
		/// </summary>
		internal void DoPenBrushChange(object Sender)
		{
			TMyCAD MyCAD = ((TMyCAD)(Owner));
			if (!MyCAD.IsLoading)
			{
				uint[] childShapes = ChildShapesNo;
				// A null ChildShapesNo counts as no children, giving lastChildId -1 and an empty
				// loop.
				int lastChildId = ((childShapes == null) ? 0 : childShapes.Length) - 1;
				for (int id = 0; id <= lastChildId; id++)
				{
					// Child numbers that no longer resolve are skipped. A number that does resolve
					// is then used directly as an index into MyShapes.
					if (MyCAD.GetShapeByNo(((int)(ChildShapesNo[id]))) == null)
					{
						continue;
					}

					TMyShape ASourceShape = MyCAD.MyShapes[((int)(ChildShapesNo[id]))];
					ASourceShape.Pen.Assign(Pen);
					ASourceShape.Brush.Assign(Brush);
					ASourceShape.Font.Assign(Font);
					// These go through the child's property setters. When a value differs, the
					// child runs its own DoPenBrushChange, so a change cascades down nested
					// groups.
					ASourceShape.ColorBegin = ColorBegin;
					ASourceShape.ColorEnd = ColorEnd;
					ASourceShape.GradientStyle = GradientStyle;
				}
			}

		}


		/// <summary>
		/// Turns two screen points into an integer delta via GetDxDy and applies it through the
		/// virtual DragChangeValuedxdy.
		/// </summary>
		internal virtual void DragChangeValue(TPoint FromP, TPoint ToP)
		{
			int dx = default, dy = default;
			GetDxDy(FromP, ToP, ref dx, ref dy);
			DragChangeValuedxdy(dx, dy);
		}


		/// <summary>
		/// dx and dy are screen pixels at the current zoom, and every stored coordinate moves by
		/// delta/zoom. For example, at zoom 2 a 10 px drag moves each point by 5 units. A zero
		/// delta changes nothing.
		/// </summary>
		internal virtual void DragChangeValuedxdy(double dx, double dy)
		{
			if (!(dx == 0 && dy == 0))
			{
				int lastPointId = GetPointsCount() - 1;
				for (int id = 0; id <= lastPointId; id++)
				{
					PointAddXY(id, dx, dy);
				}

				int lastLinkId = GetLinkPointsCount() - 1;
				for (int id = 0; id <= lastLinkId; id++)
				{
					LinkPointAddXY(id, dx, dy);
				}

				// CenterPoint and TextOutPoint are shifted here rather than recomputed, so the
				// caption keeps its offset from the shape.
				CenterPoint.X = (float)((CenterPoint.X + dx / ((TMyCAD)(Owner)).Zoom));
				CenterPoint.Y = (float)((CenterPoint.Y + dy / ((TMyCAD)(Owner)).Zoom));
				TextOutPoint.X = (float)((TextOutPoint.X + dx / ((TMyCAD)(Owner)).Zoom));
				TextOutPoint.Y = (float)((TextOutPoint.Y + dy / ((TMyCAD)(Owner)).Zoom));
			}

		}


		internal virtual void Draging(TCanvas MyCanvas, TPoint FromP, TPoint ToP)
		{
		}


		/// <summary>
		/// Runs after an interactive draw ends. The center is set to the bounding-box midpoint and
		/// the caption point to 10 units below the lowest point. For points (0,0) and (40,20) that
		/// gives center (20,10) and text point (20,30). At least one point is required.
		/// </summary>
		internal virtual void Drawed(TPoint FromP, ref TPoint ToP)
		{
			CenterPoint = ComputeCenterPoint();
			TextOutPoint.X = CenterPoint.X;
			TextOutPoint.Y = (float)((GetRightBottom().Y + 10.0d));
		}


		internal virtual void DrawHot(TCanvas MyCanvas)
		{
		}


		/// <summary>
		/// Draws a 10 by 10 pixel square centered on APoint in NotXor mode. Drawing the same square
		/// twice restores the pixels, which is how InWhichLinkHot erases an old highlight without a
		/// repaint. Locked shapes get no highlight.
		/// </summary>
		internal void DrawHotLinkSquare(TCanvas MyCanvas, TMyPoint APoint)
		{
			TRect rect;
			if (!Locked)
			{
				SetDrawHotMode(MyCanvas);
				MyCanvas.Pen.Width = 2;
				MyCanvas.Pen.Color = ((TColor)(255));
				MyCanvas.Pen.Mode = TPenMode.pmNotXor;
				MyCanvas.Brush.Style = TBrushStyle.bsClear;
				rect = Rect((int)(Math.Round(APoint.X - 5.0d)), (int)(Math.Round(APoint.Y - 5.0d)), (int)(Math.Round(APoint.X + 5.0d)), (int)(Math.Round(APoint.Y + 5.0d)));
				MyCanvas.Rectangle(rect);
			}

		}


		/// <summary>
		/// Draws Info, not Caption, centered on the zoomed TextOutPoint. It draws only when Info is
		/// non-empty and CaptionShow is true.
		/// </summary>
		internal void DrawInfo(TCanvas MyCanvas)
		{
			TPoint P, cv, ct;
			string info = Info;
			if (((info != null) ? info.Length : 0) > 0 && FCaptionShow)
			{
				cv.X = (int)(Math.Round(TextOutPoint.X * ((TMyCAD)(Owner)).Zoom));
				cv.Y = (int)(Math.Round(TextOutPoint.Y * ((TMyCAD)(Owner)).Zoom));
				ct = GetTextWidthHeight(MyCanvas, FInfo, FFont, 0, ((TMyCAD)(Owner)).FZoom);
				// Centering example: text point (50,30) at zoom 2 gives (100,60); a 40 by 12 text
				// extent then starts at (80,54).
				P.X = (int)(Math.Round((double)cv.X - (double)ct.X / 2.0d));
				ct = GetTextWidthHeight(MyCanvas, FInfo, FFont, 0, ((TMyCAD)(Owner)).FZoom);
				P.Y = (int)(Math.Round((double)cv.Y - (double)ct.Y / 2.0d));
				MyLogTextOut(MyCanvas, P.X, P.Y, FInfo, FFont, 0, ((TMyCAD)(Owner)).FZoom);
			}

		}


		internal virtual void Drawing(TCanvas MyCanvas, TPoint FromP, TPoint ToP)
		{
		}


		/// <summary>
		/// Converts the pixel distance between two screen points to a label in the owner's unit.
		/// Pixels divided by Screen.PixelsPerInch gives inches, which are scaled by Ratio/Zoom. For
		/// example, 192 px at 96 PPI with ratio 1 and zoom 1 is 2 in, or "    50.80 mm"
		/// (right-aligned in 9 characters). An unlisted unit returns null.
		/// </summary>
		internal virtual string GetLengthByUnit(TPoint FromPt, TPoint ToPt)
		{
			string Result = null;
			double ratio, l;
			ratio = ((TMyCAD)(Owner)).Ratio / ((TMyCAD)(Owner)).Zoom;
			l = (double)GetLengthinPixel(PtToMyPt(FromPt), PtToMyPt(ToPt)) / (double)Screen.PixelsPerInch;
			switch (((TMyCAD)(Owner)).TheUNIT)
			{
			case TUnits.mm:
				// Metric units go through millimetres (25.4 per inch) and divide by 10, 100 or
				// 1000 for cm, dm and m.
				Result = (SysUtils.Format("%9.2f", new object[] {(double)((double)((double)((double)(ratio) * (double)l)) * 25.4d)})) + " mm";

				break;
			case TUnits.cm:
				Result = (SysUtils.Format("%9.2f", new object[] {(double)((double)((double)((double)((double)(ratio) * (double)l)) * 25.4d) / 10.0d)})) + " cm";

				break;
			case TUnits.dm:
				Result = (SysUtils.Format("%9.2f", new object[] {(double)((double)((double)((double)((double)(ratio) * (double)l)) * 25.4d) / 100.0d)})) + " dm";

				break;
			case TUnits.m:
				Result = (SysUtils.Format("%9.2f", new object[] {(double)((double)((double)((double)((double)(ratio) * (double)l)) * 25.4d) / 1000.0d)})) + " m";

				break;
			case TUnits.inch:
				Result = (SysUtils.Format("%9.2f", new object[] {(double)((double)((double)(ratio) * (double)l))})) + " in";

				break;
			case TUnits.pixel:
				// Pixel output multiplies the inch value back by PixelsPerInch, so with ratio 1
				// and zoom 1 it reproduces the measured pixel count.
				Result = (SysUtils.Format("%9.2f", new object[] {(double)((double)((double)((double)(ratio) * (double)l)) * (double)((double)((double)(Screen.PixelsPerInch))))})) + " pixel(s)";

				break;
			}

			return Result;
		}


		/// <summary>
		/// Returns a point pushed 25*zoom pixels outside AShape's zoomed bounding box, beyond the
		/// edge nearest APoint, keeping the other coordinate. For example, with box 0..100 by
		/// 0..50, point (90,20) and zoom 1, the edge distances are 90, 10, 20 and 30, so the result
		/// is (125,20).
		/// </summary>
		internal TMyPoint GetMagicPoint(TMyShape AShape, TMyPoint APoint)
		{
			TMyPoint Result;
			double rr, dist, dx, dy, rrr;
			TRect rsr;
			double minDist;
			Result = APoint;
			rr = 25.0d * ((TMyCAD)(Owner)).Zoom;
			TMyCAD sf = ((TMyCAD)(Owner));
			TMyShape[] ASourceShape = { AShape };
			rsr = myRecttoRect(sf.GetShapesLTRBinZoom(ASourceShape));
			// dist, dx, dy and rrr hold the distances to the left, right, top and bottom edges
			// respectively.
			dist = (double)((APoint.X) - (rsr.Left));
			dx = (double)((rsr.Right) - (APoint.X));
			dy = (double)((APoint.Y) - (rsr.Top));
			rrr = (double)((rsr.Bottom) - (APoint.Y));
			minDist = Math.Min(Math.Min(dist, dx), Math.Min(dy, rrr));
			// Each matching test overwrites Result, so on a tie the later edge wins, in the order
			// left, right, top, bottom.
			if (minDist == dist)
			{
				Result = MyPoint((float)(rsr.Left - rr), APoint.Y);
			}

			if (minDist == dx)
			{
				Result = MyPoint((float)(rsr.Right + rr), APoint.Y);
			}

			if (minDist == dy)
			{
				Result = MyPoint(APoint.X, (float)(rsr.Top - rr));
			}

			if (minDist == rrr)
			{
				Result = MyPoint(APoint.X, (float)(rsr.Bottom + rr));
			}

			return Result;
		}


		/// <summary>
		/// Base shapes show a crosshair wherever the mouse is.
		/// </summary>
		internal virtual TCursor GetMouseCursor(int x, int y)
		{
			TCursor Result;
			Result = Elrevia.Vcl.Units.Controls.crCross;
			return Result;
		}


		/// <summary>
		/// Returns the signed angle in radians swept from FromP to Top around CenterPoint. Each
		/// point's angle is an arctan of its slope, adjusted by quadrant and made non-negative; the
		/// result is the difference between the two.
		/// </summary>
		[return: Extended]
		internal double GetRotatedAngle(TMyPoint FromP, TMyPoint Top, TMyPoint CenterPoint)
		{
			double Result;
			double AngleFromC, AngleToC, ra;
			TMyPoint FromPC, ToPC, CC;
			FromPC = FromP;
			ToPC = Top;
			CC = CenterPoint;
			// A vertical offset has no slope, so its angle is ±PI/2 by the sign of dy. If the
			// point coincides with the center, 0/0 yields NaN.
			if (((float)(FromP.X - CC.X)) == 0)
			{
				AngleFromC = (double)(FromP.Y - CC.Y) / Math.Abs((double)(FromP.Y - CC.Y)) * Math.PI / 2.0d;
			}
			else
			{
				// The slope is divided in float, since the point fields are float, and only then
				// widened to double.
				AngleFromC = Elrevia.Delphi.Units.System.ArcTan((double)((FromP.Y - CC.Y) / (FromP.X - CC.X)));
			}

			// Uses the signs reported by PointInQuadrantX/Y to move the principal arctan value
			// into the right half-turn. Taking the absolute value afterwards keeps the angle
			// non-negative.
			if (PointInQuadrantX(FromPC, CC) > 0 && PointInQuadrantY(FromPC, CC) < 0)
				AngleFromC = Math.PI + AngleFromC;
			if (PointInQuadrantX(FromPC, CC) > 0 && PointInQuadrantY(FromPC, CC) > 0)
				AngleFromC = Math.PI + Math.Abs(AngleFromC);
			if (PointInQuadrantX(FromPC, CC) < 0 && PointInQuadrantY(FromPC, CC) > 0)
				AngleFromC = 2.0d * Math.PI - Math.Abs(AngleFromC);
			AngleFromC = Math.Abs(AngleFromC);
			if (((float)(Top.X - CC.X)) == 0)
			{
				AngleToC = (double)(Top.Y - CC.Y) / Math.Abs((double)(Top.Y - CC.Y)) * Math.PI / 2.0d;
			}
			else
			{
				AngleToC = Elrevia.Delphi.Units.System.ArcTan((double)((Top.Y - CC.Y) / (Top.X - CC.X)));
			}

			if (PointInQuadrantX(ToPC, CC) > 0 && PointInQuadrantY(ToPC, CC) < 0)
				AngleToC = Math.PI + AngleToC;
			if (PointInQuadrantX(ToPC, CC) > 0 && PointInQuadrantY(ToPC, CC) > 0)
				AngleToC = Math.PI + Math.Abs(AngleToC);
			if (PointInQuadrantX(ToPC, CC) < 0 && PointInQuadrantY(ToPC, CC) > 0)
				AngleToC = 2.0d * Math.PI - Math.Abs(AngleToC);
			AngleToC = Math.Abs(AngleToC);
			ra = (double)((AngleToC) - (AngleFromC));
			// Snaps to the nearest multiple of FRotateConstraintDegree. For example, 0.8 rad is
			// about 45.84°, which at 15° steps rounds to 3*15 = 45°, about 0.785 rad. Math.Round
			// rounds halves to even, so 22.5° at 15° steps becomes 30°.
			if (((TMyCAD)(Owner)).FRotateConstraintDegree > 0)
			{
				ra = (double)((Math.Round(Elrevia.Vcl.Units.Math.RadToDeg(ra) / ((TMyCAD)(Owner)).FRotateConstraintDegree)) * ((TMyCAD)(Owner)).FRotateConstraintDegree);
				ra = Elrevia.Vcl.Units.Math.DegToRad(ra);
			}

			Result = ra;
			return Result;
		}


		/// <summary>
		/// True when APoint lies within HotSize pixels of the zoomed caption point, tested as a
		/// zero-size rectangle grown by HotSize.
		/// </summary>
		internal bool InTextPointHot(TPoint APoint)
		{
			bool Result;
			if (PtInRect(ExpandRect(PtToARect(MyPtToPt(ZoomedValuePt(TextOutPoint)), MyPtToPt(ZoomedValuePt(TextOutPoint))), ((TMyCAD)(Owner)).HotSize), APoint))
			{
				Result = true;
			}
			else
			{
				Result = false;
			}

			return Result;
		}


		/// <summary>
		/// -1 means no hot handle; shape types with handles return their index.
		/// </summary>
		internal virtual int InWhichHot(TPoint APoint)
		{
			int Result;
			Result = -1;
			return Result;
		}


		/// <summary>
		/// Finds the first link point within 5 px of APoint (zoomed coordinates). It keeps the
		/// owner's single highlight (mcHotLinkShape, mcHotLinkId) in step by drawing and erasing
		/// NotXor squares, and returns the link index or -1.
		/// </summary>
		internal int InWhichLinkHot(TMyPoint APoint)
		{
			int Result;
			TMyPoint P;
			TPoint hotP;
			Result = -1;
			int lastLinkId = GetLinkPointsCount() - 1;
			for (int id = 0; id <= lastLinkId; id++)
			{
				P = GetLinkPointInZoom(id);
				hotP = Point((int)(Math.Round((double)P.X)), (int)(Math.Round((double)GetLinkPointInZoom(id).Y)));
				if (!PtInRect(ExpandRect(PtToARect(hotP, hotP), 5), MyPtToPt(APoint)))
				{
					continue;
				}

				Result = id;
				// Already highlighted under this id: return without drawing, since drawing again
				// would erase the square.
				if (((TMyCAD)(Owner)).mcHotLinkId == id)
				{
					return Result;
				}

				// Order matters: draw the new square, record this shape, erase the previously
				// recorded id with a second NotXor draw, then store the new id.
				DrawHotLinkSquare(((TMyCAD)(Owner)).Canvas, GetLinkPointInZoom(id));
				((TMyCAD)(Owner)).mcHotLinkShape = this;
				if (((TMyCAD)(Owner)).mcHotLinkId > -1 && ((TMyCAD)(Owner)).mcHotLinkShape != null)
				{
					DrawHotLinkSquare(((TMyCAD)(Owner)).Canvas, ((TMyCAD)(Owner)).mcHotLinkShape.GetLinkPoint(((TMyCAD)(Owner)).mcHotLinkId));
				}

				((TMyCAD)(Owner)).mcHotLinkId = id;
				return Result;
			}

			// No hit: erase any standing highlight and clear the owner's hot state so the next hit
			// starts fresh.
			if (((TMyCAD)(Owner)).mcHotLinkId > -1 && ((TMyCAD)(Owner)).mcHotLinkShape != null)
			{
				DrawHotLinkSquare(((TMyCAD)(Owner)).Canvas, ((TMyCAD)(Owner)).mcHotLinkShape.GetLinkPointInZoom(((TMyCAD)(Owner)).mcHotLinkId));
			}

			((TMyCAD)(Owner)).mcHotLinkShape = null;
			((TMyCAD)(Owner)).mcHotLinkId = -1;
			return Result;

		}


		/// <summary>
		/// Base shapes never report a click; shape types with geometry decide hits themselves.
		/// </summary>
		internal virtual bool IsClickedMe(TCanvas MyCanvas, TPoint APoint)
		{
			bool Result;
			Result = false;
			return Result;
		}


		internal virtual bool IsDrawingFinished(TMouseButton Button, TPoint msMovPt)
		{
			bool Result;
			Result = false;
			return Result;
		}


		/// <summary>
		/// The delta is in zoomed pixels and is divided by FZoom before being added to the stored
		/// link point.
		/// </summary>
		internal void LinkPointAddXY(int PointID, double x, double y)
		{
			LinkPoints[PointID].X = (float)((LinkPoints[PointID].X + x / ((TMyCAD)(Owner)).FZoom));
			LinkPoints[PointID].Y = (float)((LinkPoints[PointID].Y + y / ((TMyCAD)(Owner)).FZoom));
		}


		internal void PointAddX(int PointID, [Extended] double x)
		{
			ThePoints[PointID].X = (float)((ThePoints[PointID].X + x / ((TMyCAD)(Owner)).FZoom));
		}


		/// <summary>
		/// Same scaling as LinkPointAddXY, applied to ThePoints. The index is not range-checked,
		/// unlike GetPoint.
		/// </summary>
		internal void PointAddXY(int PointID, [Extended] double x, [Extended] double y)
		{
			ThePoints[PointID].X = (float)((ThePoints[PointID].X + x / ((TMyCAD)(Owner)).FZoom));
			ThePoints[PointID].Y = (float)((ThePoints[PointID].Y + y / ((TMyCAD)(Owner)).FZoom));
		}


		internal void PointAddY(int PointID, [Extended] double y)
		{
			ThePoints[PointID].Y = (float)((ThePoints[PointID].Y + y / ((TMyCAD)(Owner)).FZoom));
		}


		/// <summary>
		/// Rotates every point, link point and the text point about ACp by dAngle, then adds dAngle
		/// to FAngle and normalizes it with RecaclinRad. CenterPoint is left as it is. A shape with
		/// no points does nothing, not even the angle update.
		/// </summary>
		internal virtual void RotateChangeValueByAngle(TMyPoint ACp, double dAngle)
		{
			float a;
			if (GetPointsCount() != 0)
			{
				a = FAngle;
				int lastPointId = GetPointsCount() - 1;
				for (int id = 0; id <= lastPointId; id++)
				{
					TMyPoint P = GetPoint(id);
					SetPoint(id, RotateAPoint(P, ACp, ((float)(dAngle))));
				}

				int lastLinkId = GetLinkPointsCount() - 1;
				for (int id = 0; id <= lastLinkId; id++)
				{
					TMyPoint P = GetLinkPoint(id);
					SetLinkPoint(id, RotateAPoint(P, ACp, ((float)(dAngle))));
				}

				TextOutPoint = RotateAPoint(TextOutPoint, ACp, ((float)(dAngle)));
				FAngle = (float)((a + dAngle));
				RecaclinRad(ref FAngle);
			}

		}


		internal virtual void Rotating(TCanvas MyCanvas, TMyPoint ACp, [Extended] double dAngle)
		{
		}


		internal void SetLinkPoint(int PointID, TMyPoint APoint)
		{
			SetLinkPointX(PointID, APoint.X);
			SetLinkPointY(PointID, APoint.Y);
		}


		internal void SetLinkPointX(int PointID, [Extended] double x)
		{
			LinkPoints[PointID].X = (float)x;
		}


		internal void SetLinkPointY(int PointID, double y)
		{
			LinkPoints[PointID].Y = (float)y;
		}


		internal void SetPointX(int PointID, float x)
		{
			ThePoints[PointID].X = x;
		}


		/// <summary>
		/// The base version only records an undo step. Top-level shapes push themselves under
		/// "ACT_CHANGE"; shapes with a parent push nothing here.
		/// </summary>
		internal virtual void SizeChangeValue(TMyPoint FromP, TMyPoint ToP)
		{
			if (!HasParentShape())
			{
				TMyShape[] TmpShape = { this };
				((TMyCAD)(Owner)).PushtoUndoRedoShapeList(TmpShape, "ACT_CHANGE");
			}

		}


		/// <summary>
		/// Scales each link point, point and the text point relative to ReferPoint. Each is first
		/// rotated back by -FAngle about oldCenterPoint, then has its offset from ReferPoint
		/// multiplied by ScaleRatioX/Y, then is rotated forward again, so the scaling happens along
		/// the shape's own axes.
		/// </summary>
		internal void SizeChangeValueByScale(double ScaleRatioX, double ScaleRatioY, TMyPoint ReferPoint, TMyPoint oldCenterPoint, TMyPoint newCenterPoint)
		{
			TMyPoint q, p;
			float refAngle;
			refAngle = FAngle;
			int lastLinkId = GetLinkPointsCount() - 1;
			for (int id = 0; id <= lastLinkId; id++)
			{
				q = RotateAPoint(GetLinkPoint(id), oldCenterPoint, ((float)((double)(-((double)(refAngle)))))); //将ASourceShape旋转回原来的状态
				// Worked case with angle 0: ReferPoint (0,0), point (10,20) and ratios 2 and 0.5
				// give (20,10).
				p.X = (float)((double)((double)((double)((ReferPoint.X)))) + (double)((double)((double)((double)((double)((double)((q.X) - (ReferPoint.X)))) * ScaleRatioX))));
				p.Y = (float)((double)((double)((double)((ReferPoint.Y)))) + (double)((double)((double)((double)((double)((double)((q.Y) - (ReferPoint.Y)))) * ScaleRatioY))));
				q = p;
				if (refAngle != 0)
				{//找被旋转后所在新位置
					q.X = (float)((double)((double)((double)((q.X)))) + (double)((double)((double)((double)((double)((p.X) - (q.X)))) * (double)((double)((double)(Math.Abs(Elrevia.Delphi.Units.System.Cos(((double)(refAngle))))))))));
					q.Y = (float)((double)((double)((double)((q.Y)))) + (double)((double)((double)((double)((double)((p.Y) - (q.Y)))) * (double)((double)((double)(Math.Abs(Elrevia.Delphi.Units.System.Sin(((double)(refAngle))))))))));
				}

				q = RotateAPoint(q, oldCenterPoint, refAngle); //旋转得新解
				SetLinkPoint(id, q);
			}

			int lastPointId = GetPointsCount() - 1;
			for (int id = 0; id <= lastPointId; id++)
			{
				q = RotateAPoint(GetPoint(id), oldCenterPoint, ((float)((double)(-((double)(refAngle)))))); //将ASourceShape旋转回原来的状态
				p.X = (float)((double)((double)((double)((ReferPoint.X)))) + (double)((double)((double)((double)((double)((double)((q.X) - (ReferPoint.X)))) * ScaleRatioX))));
				p.Y = (float)((double)((double)((double)((ReferPoint.Y)))) + (double)((double)((double)((double)((double)((double)((q.Y) - (ReferPoint.Y)))) * ScaleRatioY))));
				q = p;
				if (refAngle != 0)
				{//找被旋转后所在新位置
					q.X = (float)((double)((double)((double)((q.X)))) + (double)((double)((double)((double)((double)((p.X) - (q.X)))) * (double)((double)((double)(Math.Abs(Elrevia.Delphi.Units.System.Cos(((double)(refAngle))))))))));
					q.Y = (float)((double)((double)((double)((q.Y)))) + (double)((double)((double)((double)((double)((p.Y) - (q.Y)))) * (double)((double)((double)(Math.Abs(Elrevia.Delphi.Units.System.Sin(((double)(refAngle))))))))));
				}

				q = RotateAPoint(q, oldCenterPoint, refAngle); //旋转得新解
				SetPoint(id, q);
			}

			q = RotateAPoint(TextOutPoint, oldCenterPoint, ((float)((double)(-((double)(refAngle)))))); //将ASourceShape旋转回原来的状态
			p.X = (float)((double)((double)((double)((ReferPoint.X)))) + (double)((double)((double)((double)((double)((double)((q.X) - (ReferPoint.X)))) * ScaleRatioX))));
			p.Y = (float)((double)((double)((double)((ReferPoint.Y)))) + (double)((double)((double)((double)((double)((double)((q.Y) - (ReferPoint.Y)))) * ScaleRatioY))));
			q = p;
			if (refAngle != 0)
			{//找被旋转后所在新位置
				q.X = (float)((double)((double)((double)((q.X)))) + (double)((double)((double)((double)((double)((p.X) - (q.X)))) * (double)((double)((double)(Math.Abs(Elrevia.Delphi.Units.System.Cos(((double)(refAngle))))))))));
				q.Y = (float)((double)((double)((double)((q.Y)))) + (double)((double)((double)((double)((double)((p.Y) - (q.Y)))) * (double)((double)((double)(Math.Abs(Elrevia.Delphi.Units.System.Sin(((double)(refAngle))))))))));
			}

			q = RotateAPoint(q, oldCenterPoint, refAngle); //旋转得新解
			TextOutPoint = q;
			// Recomputed from the scaled points; the newCenterPoint argument is not used for this.
			CenterPoint = ComputeCenterPoint();
		}


		internal virtual void Sizing(TCanvas MyCanvas, TPoint FromP, TPoint ToP)
		{
		}


		/// <summary>
		/// Stored unzoomed units to canvas units, for example (10,5) at zoom 1.5 is (15,7.5).
		/// </summary>
		internal TMyPoint ZoomedValuePt([System.Runtime.InteropServices.In] TMyPoint value)
		{
			TMyPoint Result;
			Result.X = (float)((double)((double)((double)(value.X) * (double)((double)((((TMyCAD)(Owner)).FZoom))))));
			Result.Y = (float)((double)((double)((double)(value.Y) * (double)((double)((((TMyCAD)(Owner)).FZoom))))));
			return Result;
		}


		/// <summary>
		/// The screen point is turned into a float point and then divided by zoom inside AddPoint.
		/// </summary>
		protected internal virtual void AddPointByMouse(TPoint APoint)
		{
			AddPoint(PtToMyPt(APoint));
		}


		/// <summary>
		/// Creates a pen with ExtCreatePen from a solid brush description in aColor, selects it
		/// into the canvas, and returns the new and previous handles through NewH and Oldh. The
		/// caller must later select Oldh back and delete NewH.
		/// </summary>
		protected internal void SetPS(TCanvas ACanvas, TPenStyle b, TColor aColor, int w, ref uint NewH, ref uint Oldh)
		{
			int r;
			tagLOGBRUSH temp = new tagLOGBRUSH();

			temp.lbStyle = 0; temp.lbColor = ((uint)(int)aColor);
			// Only the printer canvas scales the width by zoom, clamped to at least 1. For
			// example, w=1 at zoom 0.4 rounds to 0 and becomes 1. Screen drawing uses w unchanged.
			if (Equals(ACanvas, Printer().Canvas))
			{
				r = (int)(Math.Round(w * ((TMyCAD)(Owner)).Zoom));
				if (r < 1)
				{
					r = 1;
				}

			}
			else
			{
				r = w;
			}

			NewH = ExtCreatePen(0x00010100u | e.PenStyles[(int)b], (uint)(r), ref temp, (uint)0, IntPtr.Zero);
			Oldh = SelectObject(ACanvas.Handle, NewH);
		}


		/// <summary>
		/// The style is copied from the owner before the OnChange hooks are attached, so these
		/// initial Assign calls do not reach DoPenBrushChange. Empty point arrays and ParentShapeNo
		/// -1 mark a fresh, ungrouped shape with no geometry.
		/// </summary>
		public TMyShape(TMyCAD AOwner)
		{
			FOwner = AOwner;
			FPen = new TPen();
			FBrush = new TBrush();
			FFont = new TFont();
			FPen.Assign(AOwner.Pen);
			FBrush.Assign(AOwner.Brush);
			FFont.Assign(AOwner.Font);
			FPen.OnChange = new TNotifyEvent(DoPenBrushChange);
			FBrush.OnChange = new TNotifyEvent(DoPenBrushChange);
			FFont.OnChange = new TNotifyEvent(DoPenBrushChange);
			FAngle = 0.0f;
			FCaptionShow = true;
			FColorBegin = ((TColor)(16777215));
			FColorEnd = ((TColor)(0));
			FGradientStyle = TGradientStyle.gsNone;
			FIsFlipHorz = false;
			FIsFlipVert = false;
			FLocked = false;
			FUserData = new TUserData();
			FVisible = true;
			// GradBmp holds the pre-rendered gradient fill that PowerDrawShape rotates and draws.
			GradBmp = new TBitmap();
			GradBmp.PixelFormat = TPixelFormat.pf24bit;
			LinkPoints = new TMyPoint[0];
			ParentShapeNo = -1;
			ThePoints = new TMyPoint[0];
		}


		/// <summary>
		/// Runs once, guarded by Disposed_. It drops relations and points, frees each owned drawing
		/// object, and then calls the base Dispose.
		/// </summary>
		public virtual void Dispose()
		{
			if (!Disposed_)
			{
				ChildShapesNo = new uint[0];
				LinkShapesNo = new uint[0];
				RemoveAllPoints(this);
				FPen.Free();
				// The brush bitmap is freed before the brush itself; AssignAShape and
				// LoadFromStream allocate these bitmaps with new TBitmap.
				if (FBrush.Bitmap != null)
				{
					FBrush.Bitmap.Free();
				}

				FBrush.Free();
				FFont.Free();
				GradBmp.Free();
				FUserData.Free();
				base.Dispose();
				Disposed_ = true;
			}

		}


		/// <summary>
		/// Grows the array by one on each call and stores the point divided by FZoom, so callers
		/// pass zoomed coordinates. For example, (100,50) at zoom 2 is stored as (50,25).
		/// </summary>
		public void AddLinkPoint(TMyPoint APoint)
		{
			int count = GetLinkPointsCount();
			Array.Resize(ref LinkPoints, count + 1);
			LinkPoints[count].X = (float)((double)APoint.X / ((TMyCAD)(Owner)).FZoom);
			LinkPoints[count].Y = (float)((double)APoint.Y / ((TMyCAD)(Owner)).FZoom);
		}


		/// <summary>
		/// Same convention as AddLinkPoint for the main outline points.
		/// </summary>
		public void AddPoint(TMyPoint APoint)
		{
			int count = GetPointsCount();
			Array.Resize(ref ThePoints, count + 1);
			ThePoints[count].X = (float)((double)APoint.X / ((TMyCAD)(Owner)).FZoom);
			ThePoints[count].Y = (float)((double)APoint.Y / ((TMyCAD)(Owner)).FZoom);
		}


		/// <summary>
		/// Full copy, including identity (ShapeNo) and grouping relations (children, links,
		/// parent). Flip, lock and gradient fields are written directly, which bypasses the setters
		/// that would call into the owner and repaint. Assigning a shape to itself does nothing.
		/// </summary>
		public virtual void AssignAShape(TMyShape Source)
		{
			if (!Equals(this, Source))
			{
				Tag = Source.Tag;
				Caption = Source.Caption;
				ShapeId = Source.ShapeId;
				LayerID = Source.LayerID;
				SelectedHotId = -1;
				GradBmp.Assign(Source.GradBmp);
				FColorBegin = Source.ColorBegin;
				FColorEnd = Source.ColorEnd;
				FGradientStyle = Source.GradientStyle;
				FIsFlipHorz = Source.IsFlipHorz;
				FIsFlipVert = Source.IsFlipVert;
				FLocked = Source.Locked;
				Info = Source.Info;
				Pen.Assign(Source.Pen);
				Brush.Assign(Source.Brush);
				// Gives this shape its own bitmap copy, so freeing one shape's brush bitmap in
				// Dispose leaves the other's intact.
				if (Source.Brush.Bitmap != null)
				{
					Brush.Bitmap = new TBitmap();
					Brush.Bitmap.Assign(Source.Brush.Bitmap);
				}

				Font.Assign(Source.Font);
				int i = Source.GetPointsCount();
				ThePoints = new TMyPoint[((i < 0) ? 0 : i)];
				int lastId = i - 1;
				// TMyPoint is a struct, so these element copies are independent of the source
				// arrays.
				for (int id = 0; id <= lastId; id++)
				{
					ThePoints[id] = Source.ThePoints[id];
				}

				i = Source.GetLinkPointsCount();
				LinkPoints = new TMyPoint[((i < 0) ? 0 : i)];
				lastId = i - 1;
				for (int id = 0; id <= lastId; id++)
				{
					LinkPoints[id] = Source.LinkPoints[id];
				}

				ShapeNo = Source.ShapeNo;
				uint[] sourceChildShapes = Source.ChildShapesNo;
				i = (sourceChildShapes == null) ? 0 : sourceChildShapes.Length;
				ChildShapesNo = new uint[((i < 0) ? 0 : i)];
				lastId = i - 1;
				for (int id = 0; id <= lastId; id++)
				{
					ChildShapesNo[id] = Source.ChildShapesNo[id];
				}

				uint[] sourceLinkShapes = Source.LinkShapesNo;
				i = (sourceLinkShapes == null) ? 0 : sourceLinkShapes.Length;
				LinkShapesNo = new uint[((i < 0) ? 0 : i)];
				lastId = i - 1;
				for (int id = 0; id <= lastId; id++)
				{
					LinkShapesNo[id] = Source.LinkShapesNo[id];
				}

				ParentShapeNo = Source.ParentShapeNo;
				FAngle = Source.Angle;
				// Recomputed from the copied points, so the source must have at least one point.
				// TextOutPoint is copied as is.
				CenterPoint = ComputeCenterPoint();
				TextOutPoint = Source.TextOutPoint;
				FUserData.Assign(Source.UserData);
			}

		}


		/// <summary>
		/// Same copy as AssignAShape, but ShapeNo and the child, link and parent relations are left
		/// untouched, so the target keeps its own identity and grouping.
		/// </summary>
		public virtual void AssignWithoutRelation(TMyShape Source)
		{
			if (!Equals(this, Source))
			{
				Tag = Source.Tag;
				Caption = Source.Caption;
				ShapeId = Source.ShapeId;
				LayerID = Source.LayerID;
				SelectedHotId = -1;
				GradBmp.Assign(Source.GradBmp);
				FColorBegin = Source.ColorBegin;
				FColorEnd = Source.ColorEnd;
				FGradientStyle = Source.GradientStyle;
				FIsFlipHorz = Source.IsFlipHorz;
				FIsFlipVert = Source.IsFlipVert;
				FLocked = Source.Locked;
				Info = Source.Info;
				Pen.Assign(Source.Pen);
				Brush.Assign(Source.Brush);
				if (Source.Brush.Bitmap != null)
				{
					Brush.Bitmap = new TBitmap();
					Brush.Bitmap.Assign(Source.Brush.Bitmap);
				}

				Font.Assign(Source.Font);
				int j = Source.GetPointsCount();
				ThePoints = new TMyPoint[((j < 0) ? 0 : j)];
				int lastId = j - 1;
				for (int id = 0; id <= lastId; id++)
				{
					ThePoints[id] = Source.ThePoints[id];
				}

				j = Source.GetLinkPointsCount();
				LinkPoints = new TMyPoint[((j < 0) ? 0 : j)];
				lastId = j - 1;
				for (int id = 0; id <= lastId; id++)
				{
					LinkPoints[id] = Source.LinkPoints[id];
				}

				FAngle = Source.Angle;
				CenterPoint = ComputeCenterPoint();
				TextOutPoint = Source.TextOutPoint;
				FUserData.Assign(Source.UserData);
			}

		}


		/// <summary>
		/// Midpoint of the axis-aligned bounding box of ThePoints only; link points do not count.
		/// At least one point is required.
		/// </summary>
		public TMyPoint ComputeCenterPoint()
		{
			TMyPoint Result;
			Result.X = (float)(GetLeftTop().X + (GetRightBottom().X - GetLeftTop().X) / 2.0d);
			Result.Y = (float)(GetLeftTop().Y + (GetRightBottom().Y - GetLeftTop().Y) / 2.0d);
			return Result;
		}


		/// <summary>
		/// The base version draws only the info text.
		/// </summary>
		public virtual void Draw(TCanvas MyCanvas)
		{
			DrawInfo(MyCanvas);
		}


		/// <summary>
		/// Mirrors every point and link point horizontally about the pivot (the root parent's
		/// center when grouped), maps a non-zero angle to PI - angle, toggles the flag and
		/// repaints. For example, with pivot X 50 a point at X 30 moves to 70.
		/// </summary>
		public virtual void FlipHoriz()
		{
			TMyPoint cp;
			TMyCAD MyCAD_ = ((TMyCAD)(Owner));
			if (HasParentShape())
			{
				cp = MyCAD_.GetRootParentShape(this).GetCenterPoint();
			}
			else
			{
				cp = GetCenterPoint();
			}

			int lastPointId = GetPointsCount() - 1;
			for (int id = 0; id <= lastPointId; id++)
			{
				SetPointX(id, (float)((cp.X - (GetPoint(id).X - cp.X))));
			}

			int lastLinkId = GetLinkPointsCount() - 1;
			for (int id = 0; id <= lastLinkId; id++)
			{
				SetLinkPointX(id, (cp.X - (GetLinkPoint(id).X - cp.X)));
			}

			if (FAngle != 0)
			{
				FAngle = (float)(Math.PI - FAngle);
			}

			FIsFlipHorz = ! (FIsFlipHorz);
			MyCAD_.Invalidate();
		}


		/// <summary>
		/// Vertical counterpart of FlipHoriz: Y is mirrored about the pivot and a non-zero angle is
		/// negated.
		/// </summary>
		public virtual void FlipVert()
		{
			TMyPoint cp;
			TMyCAD MyCAD_ = ((TMyCAD)(Owner));
			if (HasParentShape())
			{
				cp = MyCAD_.GetRootParentShape(this).GetCenterPoint();
			}
			else
			{
				cp = GetCenterPoint();
			}

			int lastPointId = GetPointsCount() - 1;
			for (int id = 0; id <= lastPointId; id++)
			{
				SetPointY(id, (float)((cp.Y - (GetPoint(id).Y - cp.Y))));
			}

			int lastLinkId = GetLinkPointsCount() - 1;
			for (int id = 0; id <= lastLinkId; id++)
			{
				SetLinkPointY(id, (cp.Y - (GetLinkPoint(id).Y - cp.Y)));
			}

			if (FAngle != 0)
			{
				FAngle = (float)((double)((-((double)(FAngle)))));
			}

			FIsFlipVert = ! (FIsFlipVert);
			MyCAD_.Invalidate();
		}


		public virtual TMyPoint GetCenterPoint()
		{
			TMyPoint Result;
			Result = CenterPoint;
			return Result;
		}


		/// <summary>
		/// CenterPoint scaled by FZoom, for drawing and hit tests.
		/// </summary>
		public virtual TMyPoint GetCenterPointInZoom()
		{
			TMyPoint Result;
			TMyCAD tempMyCAD_ = ((TMyCAD)(Owner));
			Result = MyPoint((float)((CenterPoint.X * tempMyCAD_.FZoom)), (float)((CenterPoint.Y * tempMyCAD_.FZoom)));
			return Result;
		}


		/// <summary>
		/// Axis-aligned height in unzoomed units; GetMyHeight instead measures in the shape's own
		/// rotated frame.
		/// </summary>
		public float GetHeight()
		{
			float Result;
			Result = (float)(Math.Abs((double)((GetRightBottom().Y) - (GetLeftTop().Y))));
			return Result;
		}


		/// <summary>
		/// The base version returns null.
		/// </summary>
		public virtual string GetInfo()
		{
			string Result = default;
			return Result;
		}


		/// <summary>
		/// Combines the minimum X with the maximum Y, so the result is a bounding-box corner, not
		/// necessarily a vertex. Larger Y is treated as lower. At least one point is required.
		/// </summary>
		public TMyPoint GetLeftBottom()
		{
			TMyPoint Result;
			Result = ThePoints[0];
			int lastId = GetPointsCount() - 1;
			for (int id = 1; id <= lastId; id++)
			{
				if (Result.X > ThePoints[id].X)
				{
					Result.X = ThePoints[id].X;
				}

				if (Result.Y < ThePoints[id].Y)
				{
					Result.Y = ThePoints[id].Y;
				}
			}

			return Result;
		}


		public TMyPoint GetLeftTop()
		{
			TMyPoint Result;
			Result = ThePoints[0];
			int lastId = GetPointsCount() - 1;
			for (int id = 1; id <= lastId; id++)
			{
				if (Result.X > ThePoints[id].X)
				{
					Result.X = ThePoints[id].X;
				}

				if (Result.Y > ThePoints[id].Y)
				{
					Result.Y = ThePoints[id].Y;
				}
			}

			return Result;
		}


		/// <summary>
		/// Out-of-range ids return (0,0) instead of throwing; SetLinkPoint and LinkPointAddXY index
		/// without this check.
		/// </summary>
		public TMyPoint GetLinkPoint(int PointID)
		{
			TMyPoint Result;
			if (PointID > GetLinkPointsCount() - 1 || PointID < 0)
			{
				Result = MyPoint(0, 0);
			}
			else
			{
				Result.X = LinkPoints[PointID].X;
				Result.Y = LinkPoints[PointID].Y;
			}

			return Result;
		}


		public TMyPoint GetLinkPointInZoom(int PointID)
		{
			TMyPoint Result;
			Result = ZoomedValuePt(GetLinkPoint(PointID));
			return Result;
		}


		public int GetLinkPointsCount()
		{
			int Result;
			TMyPoint[] points = LinkPoints;
			Result = (points == null) ? 0 : points.Length;
			return Result;
		}


		/// <summary>
		/// Rotates copies of the points by -FAngle about CenterPoint to undo the rotation, takes
		/// their bounding box, and measures between two points that Getintersection derives from
		/// its corners. A rotated 40 by 20 rectangle therefore reports 20, while GetHeight would
		/// report more.
		/// </summary>
		public float GetMyHeight()
		{
			float Result;
			double angle;
			TMyRect r;
			TMyPoint p1, p2;
			TMyPoint[] fakeP;
			angle = FAngle;
			fakeP = new TMyPoint[GetPointsCount()];
			int lastId = GetPointsCount() - 1;
			for (int id = 0; id <= lastId; id++)
			{
				fakeP[id] = RotateAPoint(GetPoint(id), CenterPoint, ((float)((double)(-((double)(angle))))));
			}

			r = GetPointsLTRB(fakeP);
			p1 = Getintersection(MyPoint(r.Right, r.Bottom), MyPoint(r.Left, r.Bottom), MyPoint(r.Right, r.Top), MyPoint(r.Right, r.Bottom));
			p2 = Getintersection(MyPoint(r.Left, r.Top), MyPoint(r.Right, r.Top), MyPoint(r.Right, r.Top), MyPoint(r.Right, r.Bottom));
			Result = (float)(GetLengthinPixel(p1, p2));
			return Result;
		}


		/// <summary>
		/// Width counterpart of GetMyHeight, using the same un-rotation and corner construction.
		/// </summary>
		public float GetMyWidth()
		{
			float Result;
			double angle;
			TMyRect r;
			TMyPoint p1, p2;
			TMyPoint[] fakeP;
			angle = FAngle;
			fakeP = new TMyPoint[GetPointsCount()];
			int lastId = GetPointsCount() - 1;
			for (int id = 0; id <= lastId; id++)
			{
				fakeP[id] = RotateAPoint(GetPoint(id), CenterPoint, ((float)((double)(-((double)(angle))))));
			}

			r = GetPointsLTRB(fakeP);
			p1 = Getintersection(MyPoint(r.Left, r.Top), MyPoint(r.Left, r.Bottom), MyPoint(r.Right, r.Top), MyPoint(r.Left, r.Top));
			p2 = Getintersection(MyPoint(r.Left, r.Top), MyPoint(r.Right, r.Top), MyPoint(r.Right, r.Top), MyPoint(r.Right, r.Bottom));
			Result = (float)(GetLengthinPixel(p1, p2));
			return Result;
		}


		public TMyPoint GetPoint(int PointID)
		{
			TMyPoint Result;
			if (PointID > GetPointsCount() - 1 || PointID < 0)
			{
				Result = MyPoint(0, 0);
			}
			else
			{
				Result.X = ThePoints[PointID].X;
				Result.Y = ThePoints[PointID].Y;
			}

			return Result;
		}


		public TMyPoint GetPointInZoom(int PointID)
		{
			TMyPoint Result;
			Result = ZoomedValuePt(GetPoint(PointID));
			return Result;
		}


		/// <summary>
		/// Zoomed point rounded to pixels, then mirrored by the owner's XYMode: Mode1 flips Y
		/// against the control height, Mode2 flips both axes, Mode3 flips X. For example, with
		/// Height 300, (40,100) in Mode1 becomes (40,200). Other modes leave it unchanged.
		/// </summary>
		public TPoint GetPointInZoomWithMode(int PointID)
		{
			TPoint Result;
			// Only the upper bound is checked here; a negative id gets (0,0) from GetPoint, which
			// the mode mirroring may still move (for example to (0,Height) in Mode1).
			if (PointID > GetPointsCount() - 1)
			{
				Result = Point(0, 0);
			}

			else
			{
				Result = MyPtToPt(GetPointInZoom(PointID));
				switch (((TMyCAD)(Owner)).XYMode)
				{
				case TXYMode.Mode1:
					Result = Point(Result.X, ((TControl)(Owner)).Height - Result.Y);
					break;
				case TXYMode.Mode2:
					Result = Point(((TControl)(Owner)).Width - Result.X, ((TControl)(Owner)).Height - Result.Y);
					break;
				case TXYMode.Mode3:
					Result = Point(((TControl)(Owner)).Width - Result.X, Result.Y);
					break;
				}

			}

			return Result;
		}


		public int GetPointsCount()
		{
			int Result;
			TMyPoint[] points = ThePoints;
			Result = (points == null) ? 0 : points.Length;
			return Result;
		}


		public TMyPoint GetRightBottom()
		{
			TMyPoint Result;
			Result = ThePoints[0];
			int lastId = GetPointsCount() - 1;
			for (int id = 1; id <= lastId; id++)
			{
				if (Result.X < ThePoints[id].X)
				{
					Result.X = ThePoints[id].X;
				}

				if (Result.Y < ThePoints[id].Y)
				{
					Result.Y = ThePoints[id].Y;
				}
			}

			return Result;
		}


		public TMyPoint GetRightTop()
		{
			TMyPoint Result;
			Result = ThePoints[0];
			int lastId = GetPointsCount() - 1;
			for (int id = 1; id <= lastId; id++)
			{
				if (Result.X < ThePoints[id].X)
				{
					Result.X = ThePoints[id].X;
				}

				if (Result.Y > ThePoints[id].Y)
				{
					Result.Y = ThePoints[id].Y;
				}
			}

			return Result;
		}


		public int GetShapeId()
		{
			int Result;
			Result = ((int)(ShapeId));
			return Result;
		}


		public float GetWidth()
		{
			float Result;
			Result = (float)(Math.Abs((double)((GetRightBottom().X) - (GetLeftTop().X))));
			return Result;
		}


		/// <summary>
		/// Equivalent to the array having at least one entry; null counts as empty.
		/// </summary>
		public bool HasChildShapes()
		{
			bool Result;
			uint[] childShapes = ChildShapesNo;
			Result = ((childShapes == null) ? 0 : childShapes.Length) - 1 > -1;
			return Result;
		}


		public bool HasLinkShapes()
		{
			bool Result;
			uint[] linkShapes = LinkShapesNo;
			Result = ((linkShapes == null) ? 0 : linkShapes.Length) - 1 > -1;
			return Result;
		}


		/// <summary>
		/// Relies on the -1 sentinel set in the constructor for "no parent".
		/// </summary>
		public bool HasParentShape()
		{
			bool Result;
			Result = ParentShapeNo > -1;
			return Result;
		}


		/// <summary>
		/// Reads the field sequence written by SaveToStream, branching on the owner's
		/// DiskFileVersion. XP.3–XP.5 store 20-byte points and XP.6–XP.a store 8-byte float points,
		/// and some fields exist only from certain versions on. Direct writes to brush, font and
		/// pen may fire OnChange, but DoPenBrushChange does nothing while the owner IsLoading.
		/// </summary>
		public virtual void LoadFromStream(TStream AStream)
		{
			int e = 0, f = 0, k = 0, strLen = 0;
			byte b = 0;
			uint shapeNo = 0;
			double ext = 0;
			float reserved = 0;
			TBitmap OutS = null;
			AStream.ReadBuffer(ref e, ((int)(4)));
			// Both sides pass the length to the string helpers as a byte, after reading or writing
			// it as a 4-byte int.
			Name = ReadStrBuffer(AStream, ((byte)(e)));
			AStream.ReadBuffer(ref ShapeId, ((int)(4)));
			AStream.ReadBuffer(ref ShapeNo, ((int)(4)));
			AStream.ReadBuffer(ref LayerID, ((int)(4)));
			AStream.ReadBuffer(ref ParentShapeNo, ((int)(4)));
			AStream.ReadBuffer(ref e, ((int)(4)));
			// Rejects a child count that the remaining stream cannot hold, before any array is
			// allocated; a negative count yields an empty array.
			e = CheckedCount(AStream, e, 4);
			ChildShapesNo = new uint[((e < 0) ? 0 : e)];
			int lastId = e - 1;
			for (int id = 0; id <= lastId; id++)
			{
				AStream.ReadBuffer(ref shapeNo, ((int)(4)));
				ChildShapesNo[id] = shapeNo;
			}

			AStream.ReadBuffer(ref e, ((int)(4)));
			e = CheckedCount(AStream, e, 4);
			LinkShapesNo = new uint[((e < 0) ? 0 : e)];
			lastId = e - 1;
			for (int id = 0; id <= lastId; id++)
			{
				AStream.ReadBuffer(ref shapeNo, ((int)(4)));
				LinkShapesNo[id] = shapeNo;
			}

			int pointSize = 0;
			// pointSize only feeds CheckedCount. Any version not listed leaves it at 0, which lets
			// any count pass and reads no point data.
			if (Equals((((TMyCAD)(Owner)).DiskFileVersion), "XP.3") || Equals((((TMyCAD)(Owner)).DiskFileVersion), "XP.4") || Equals((((TMyCAD)(Owner)).DiskFileVersion), "XP.5"))
			{
				pointSize = 20;
			}
			else if (Equals((((TMyCAD)(Owner)).DiskFileVersion), "XP.6") || Equals((((TMyCAD)(Owner)).DiskFileVersion), "XP.7") || Equals((((TMyCAD)(Owner)).DiskFileVersion), "XP.8") || Equals((((TMyCAD)(Owner)).DiskFileVersion), "XP.9") || Equals((((TMyCAD)(Owner)).DiskFileVersion), "XP.a"))
			{
				pointSize = 8;
			}

			AStream.ReadBuffer(ref e, ((int)(4)));
			e = CheckedCount(AStream, e, pointSize);
			Array.Resize(ref ThePoints, ((e < 0) ? 0 : e));
			if (Equals((((TMyCAD)(Owner)).DiskFileVersion), "XP.3") || Equals((((TMyCAD)(Owner)).DiskFileVersion), "XP.4") || Equals((((TMyCAD)(Owner)).DiskFileVersion), "XP.5"))
			{
				lastId = e - 1;
				for (int id = 0; id <= lastId; id++)
				{
					// XP.3–XP.5 store each coordinate in 10 bytes, matching pointSize 20 per
					// point, and narrow it to float.
					AStream.ReadBuffer(ref ext, ((int)(10)));
					ThePoints[id].X = (float)(ext);
					AStream.ReadBuffer(ref ext, ((int)(10)));
					ThePoints[id].Y = (float)(ext);
				}

			}

			if (Equals((((TMyCAD)(Owner)).DiskFileVersion), "XP.6") || Equals((((TMyCAD)(Owner)).DiskFileVersion), "XP.7") || Equals((((TMyCAD)(Owner)).DiskFileVersion), "XP.8") || Equals((((TMyCAD)(Owner)).DiskFileVersion), "XP.9") || Equals((((TMyCAD)(Owner)).DiskFileVersion), "XP.a"))
			{
				lastId = e - 1;
				for (int id = 0; id <= lastId; id++)
				{
					AStream.ReadBuffer(ref ThePoints[id].X, ((int)(4)));
					AStream.ReadBuffer(ref ThePoints[id].Y, ((int)(4)));
				}

			}

			AStream.ReadBuffer(ref e, ((int)(4)));
			e = CheckedCount(AStream, e, pointSize);
			Array.Resize(ref LinkPoints, ((e < 0) ? 0 : e));
			if (Equals((((TMyCAD)(Owner)).DiskFileVersion), "XP.3") || Equals((((TMyCAD)(Owner)).DiskFileVersion), "XP.4") || Equals((((TMyCAD)(Owner)).DiskFileVersion), "XP.5"))
			{
				lastId = e - 1;
				for (int id = 0; id <= lastId; id++)
				{
					AStream.ReadBuffer(ref ext, ((int)(10)));
					LinkPoints[id].X = (float)(ext);
					AStream.ReadBuffer(ref ext, ((int)(10)));
					LinkPoints[id].Y = (float)(ext);
				}

			}

			if (Equals((((TMyCAD)(Owner)).DiskFileVersion), "XP.6") || Equals((((TMyCAD)(Owner)).DiskFileVersion), "XP.7") || Equals((((TMyCAD)(Owner)).DiskFileVersion), "XP.8") || Equals((((TMyCAD)(Owner)).DiskFileVersion), "XP.9") || Equals((((TMyCAD)(Owner)).DiskFileVersion), "XP.a"))
			{
				lastId = e - 1;
				for (int id = 0; id <= lastId; id++)
				{
					AStream.ReadBuffer(ref LinkPoints[id].X, ((int)(4)));
					AStream.ReadBuffer(ref LinkPoints[id].Y, ((int)(4)));
				}

			}

			// XP.2 stores only the text point here, with no tag or angle.
			if (Equals((((TMyCAD)(Owner)).DiskFileVersion), "XP.2"))
			{
				AStream.ReadBuffer(ref TextOutPoint.X, ((int)(10)));
				AStream.ReadBuffer(ref TextOutPoint.Y, ((int)(10)));
			}

			else if (Equals((((TMyCAD)(Owner)).DiskFileVersion), "XP.3") || Equals((((TMyCAD)(Owner)).DiskFileVersion), "XP.4") || Equals((((TMyCAD)(Owner)).DiskFileVersion), "XP.5"))
			{
				AStream.ReadBuffer(ref ext, ((int)(10)));
				TextOutPoint.X = (float)(ext);
				AStream.ReadBuffer(ref ext, ((int)(10)));
				TextOutPoint.Y = (float)(ext);
				AStream.ReadBuffer(ref k, ((int)(4)));
				Tag = k;
				AStream.ReadBuffer(ref ext, ((int)(10)));
				FAngle = (float)(ext);
			}

			else if (Equals((((TMyCAD)(Owner)).DiskFileVersion), "XP.6") || Equals((((TMyCAD)(Owner)).DiskFileVersion), "XP.7") || Equals((((TMyCAD)(Owner)).DiskFileVersion), "XP.8") || Equals((((TMyCAD)(Owner)).DiskFileVersion), "XP.9") || Equals((((TMyCAD)(Owner)).DiskFileVersion), "XP.a"))
			{
				AStream.ReadBuffer(ref TextOutPoint.X, ((int)(4)));
				AStream.ReadBuffer(ref TextOutPoint.Y, ((int)(4)));
				AStream.ReadBuffer(ref k, ((int)(4)));
				Tag = k;
				AStream.ReadBuffer(ref FAngle, ((int)(4)));
			}

			((TMyCAD)(Owner)).ReadBitmapBuffer(AStream, ref OutS);
			if (OutS != null)
			{
				Brush.Bitmap = new TBitmap();
				Brush.Bitmap.Assign(OutS);
			}

			AStream.ReadBuffer(ref f, ((int)(4)));
			if (OutS == null)
			{
				FBrush.Color = ((TColor)(f));
			}

			AStream.ReadBuffer(ref b, ((int)(1)));
			if (OutS == null)
			{
				FBrush.Style = ((TBrushStyle)(b));
			}

			AStream.ReadBuffer(ref e, ((int)(4)));
			FCaption = ReadStrBuffer(AStream, ((byte)(e)));
			AStream.ReadBuffer(ref f, ((int)(4)));
			FColorBegin = ((TColor)(f));
			AStream.ReadBuffer(ref f, ((int)(4)));
			FColorEnd = ((TColor)(f));
			AStream.ReadBuffer(ref e, ((int)(4)));
			FFont.Name = ReadStrBuffer(AStream, ((byte)(e)));
			AStream.ReadBuffer(ref b, ((int)(1)));
			FFont.Charset = ((TFontCharset)(b));
			AStream.ReadBuffer(ref f, ((int)(4)));
			FFont.Color = ((TColor)(f));
			AStream.ReadBuffer(ref e, ((int)(4)));
			FFont.Height = e;
			AStream.ReadBuffer(ref e, ((int)(4)));
			FFont.Size = e;
			AStream.ReadBuffer(ref b, ((int)(1)));
			FFont.Pitch = ((TFontPitch)(b));
			AStream.ReadBuffer(ref e, ((int)(4)));
			FFont.PixelsPerInch = e;
			AStream.ReadBuffer(ref b, ((int)(1)));
			FFont.Style = ((TFontStyles)(b));
			// Consumes two 4-byte reserved values. XP.7 is not in this list, so for that version
			// these 8 bytes are not skipped.
			if (Equals((((TMyCAD)(Owner)).DiskFileVersion), "XP.2") || Equals((((TMyCAD)(Owner)).DiskFileVersion), "XP.3") || Equals((((TMyCAD)(Owner)).DiskFileVersion), "XP.4") || Equals((((TMyCAD)(Owner)).DiskFileVersion), "XP.5") || Equals((((TMyCAD)(Owner)).DiskFileVersion), "XP.6") || Equals((((TMyCAD)(Owner)).DiskFileVersion), "XP.8") || Equals((((TMyCAD)(Owner)).DiskFileVersion), "XP.9") || Equals((((TMyCAD)(Owner)).DiskFileVersion), "XP.a"))
			{
				AStream.ReadBuffer(ref reserved, ((int)(4)));
				AStream.ReadBuffer(ref reserved, ((int)(4)));
			}

			AStream.ReadBuffer(ref b, ((int)(1)));
			FGradientStyle = ((TGradientStyle)(b));
			// By this point ColorBegin and ColorEnd are already loaded, so the gradient is built
			// with the file's colors. The flip flags read later are not applied to GradBmp here.
			DrawGradient();
			// XP.2–XP.5 carry two extra bytes that are read and discarded.
			if (Equals((((TMyCAD)(Owner)).DiskFileVersion), "XP.2") || Equals((((TMyCAD)(Owner)).DiskFileVersion), "XP.3") || Equals((((TMyCAD)(Owner)).DiskFileVersion), "XP.4") || Equals((((TMyCAD)(Owner)).DiskFileVersion), "XP.5"))
			{
				AStream.ReadBuffer(ref b, ((int)(1)));
				AStream.ReadBuffer(ref b, ((int)(1)));
			}

			AStream.ReadBuffer(ref e, ((int)(4)));
			FInfo = ReadStrBuffer(AStream, ((byte)(e)));
			AStream.ReadBuffer(ref f, ((int)(4)));
			FPen.Color = ((TColor)(f));
			AStream.ReadBuffer(ref b, ((int)(1)));
			FPen.Mode = ((TPenMode)(b));
			AStream.ReadBuffer(ref b, ((int)(1)));
			FPen.Style = ((TPenStyle)(b));
			AStream.ReadBuffer(ref e, ((int)(4)));
			FPen.Width = e;
			// User data exists only from XP.8 on; each pair is a length-prefixed key followed by a
			// length-prefixed value.
			if (Equals((((TMyCAD)(Owner)).DiskFileVersion), "XP.8") || Equals((((TMyCAD)(Owner)).DiskFileVersion), "XP.9") || Equals((((TMyCAD)(Owner)).DiskFileVersion), "XP.a"))
			{
				AStream.ReadBuffer(ref e, ((int)(4)));
				string key;
				string value;
				lastId = e - 1;
				for (int id = 0; id <= lastId; id++)
				{
					AStream.ReadBuffer(ref strLen, ((int)(4)));
					key = ReadStrBuffer(AStream, ((byte)(strLen)));
					AStream.ReadBuffer(ref strLen, ((int)(4)));
					value = ReadStrBuffer(AStream, ((byte)(strLen)));
					FUserData.AddKeyandValue(key, value);
				}

			}

			// Flip and visibility flags exist only in XP.9 and XP.a, one byte each with non-zero
			// meaning true. Older files keep the current values (the constructor sets false, false
			// and true).
			if (Equals((((TMyCAD)(Owner)).DiskFileVersion), "XP.9") || Equals((((TMyCAD)(Owner)).DiskFileVersion), "XP.a"))
			{
				AStream.ReadBuffer(ref b, ((int)(1)));
				FIsFlipHorz = b != 0;
				AStream.ReadBuffer(ref b, ((int)(1)));
				FIsFlipVert = b != 0;
				AStream.ReadBuffer(ref b, ((int)(1)));
				FVisible = b != 0;
			}

		}


		/// <summary>
		/// Throws EndOfStreamException when count*itemSize exceeds the bytes left. The product is
		/// computed in long so that large counts cannot overflow. For example, 1,000,000 items of 8
		/// bytes with 100 bytes left throws. Zero or negative counts, or itemSize 0, pass
		/// unchanged.
		/// </summary>
		private static int CheckedCount(TStream AStream, int count, int itemSize)
		{
			if (count > 0 && (long)count * itemSize > AStream.Size - AStream.Position)
			{
				throw new System.IO.EndOfStreamException();
			}

			return count;
		}


		private static void ReduceRadAngle(ref float RadAngle)
		{
			if (RadAngle > 1.5707963267948966)
			{
				do
				{
					RadAngle = (float)((double)((double)((RadAngle)) - (double)((double)((1.5707963267948966)))));
				}
				while (!(RadAngle < 1.5707963267948966));
			}

			if (RadAngle < -1.5707963267948966)
			{
				do
				{
					RadAngle = (float)((double)((double)((RadAngle)) + (double)((double)((1.5707963267948966)))));
				}
				while (!(RadAngle > -1.5707963267948966));
			}

		}

		/// <summary>
		/// When FillIt is set, a region is built from pts, any gradient is rotated by FAngle and
		/// drawn clipped to that region, the region is filled with the brush, and the clip is
		/// cleared. The outline is always drawn last.
		/// </summary>
		public void PowerDrawShape(TCanvas MyCanvas, TPoint[] pts, int ptsCount, bool FillIt)
		{
			uint nRgn;
			TBitmap RotBmp;
			if (FillIt)
			{
				nRgn = CreatePolygonRgn(pts, ptsCount, 2);
				if (FGradientStyle != TGradientStyle.gsNone)
				{
					// The gradient bitmap is rotated to the shape's own-frame width and height at
					// the current zoom and placed at the zoomed bounding-box left-top.
					RotBmp = RotImage(GradBmp, FAngle, (int)(Math.Round(GetMyWidth() * ((TMyCAD)(Owner)).Zoom)), (int)(Math.Round(GetMyHeight() * ((TMyCAD)(Owner)).Zoom)));
					SelectClipRgn(MyCanvas.Handle, nRgn);
					MyCanvas.Draw((int)(Math.Round((double)ZoomedValuePt(GetLeftTop()).X)), (int)(Math.Round((double)ZoomedValuePt(GetLeftTop()).Y)), RotBmp);
					RotBmp.Free();
				}

				FillRgn(MyCanvas.Handle, nRgn, FBrush.Handle);
				// The region is deleted right after use, and SelectClipRgn with 0 removes the clip
				// so later drawing is not confined to this shape.
				DeleteObject(nRgn);
				SelectClipRgn(MyCanvas.Handle, 0);
			}

			// Polygon inside BeginPath/EndPath only records the outline. StrokePath then draws it
			// with the canvas's current pen (for example one selected by SetPS) and without the
			// brush, so a fill is not painted over.
			BeginPath(MyCanvas.Handle);
			MyCanvas.Polygon(pts);
			EndPath(MyCanvas.Handle);
			StrokePath(MyCanvas.Handle);
		}


		/// <summary>
		/// Always writes the newest layout: 4-byte float points, the reserved pair, user data and
		/// the three trailing flag bytes. This matches what LoadFromStream reads for XP.9 and XP.a.
		/// </summary>
		public virtual void SaveToStream(TStream AStream)
		{
			int l;
			byte b;
			uint v;
			TFontStyles ss;
			float reserved = 0;
			string str = Name;
			l = ((str != null) ? str.Length : 0);
			// Each string is written as a 4-byte length followed by the text from WriteStrBuffer,
			// which receives the same length as a byte.
			AStream.WriteBuffer(l, ((int)(4)));
			((TMyCAD)(Owner)).WriteStrBuffer(AStream, Name, ((byte)(l)));
			AStream.WriteBuffer(ShapeId, ((int)(4)));
			AStream.WriteBuffer(ShapeNo, ((int)(4)));
			AStream.WriteBuffer(LayerID, ((int)(4)));
			AStream.WriteBuffer(ParentShapeNo, ((int)(4)));
			uint[] childShapes = ChildShapesNo;
			l = (childShapes == null) ? 0 : childShapes.Length;
			AStream.WriteBuffer(l, ((int)(4)));
			int lastId = l - 1;
			for (int id = 0; id <= lastId; id++)
			{
				v = ChildShapesNo[id];
				AStream.WriteBuffer(v, ((int)(4)));
			}

			uint[] linkShapes = LinkShapesNo;
			l = (linkShapes == null) ? 0 : linkShapes.Length;
			AStream.WriteBuffer(l, ((int)(4)));
			lastId = l - 1;
			for (int id = 0; id <= lastId; id++)
			{
				v = LinkShapesNo[id];
				AStream.WriteBuffer(v, ((int)(4)));
			}

			l = GetPointsCount();
			AStream.WriteBuffer(l, ((int)(4)));
			lastId = l - 1;
			for (int id = 0; id <= lastId; id++)
			{
				AStream.WriteBuffer(ThePoints[id].X, ((int)(4)));
				AStream.WriteBuffer(ThePoints[id].Y, ((int)(4)));
			}

			l = GetLinkPointsCount();
			AStream.WriteBuffer(l, ((int)(4)));
			lastId = l - 1;
			for (int id = 0; id <= lastId; id++)
			{
				AStream.WriteBuffer(LinkPoints[id].X, ((int)(4)));
				AStream.WriteBuffer(LinkPoints[id].Y, ((int)(4)));
			}

			AStream.WriteBuffer(TextOutPoint.X, ((int)(4)));
			AStream.WriteBuffer(TextOutPoint.Y, ((int)(4)));
			AStream.WriteBuffer(Tag, ((int)(4)));
			AStream.WriteBuffer(FAngle, ((int)(4)));
			((TMyCAD)(Owner)).WriteBitmapBuffer(AStream, FBrush.Bitmap);
			l = ((int)(FBrush.Color));
			AStream.WriteBuffer(l, ((int)(4)));
			b = ((byte)(((int)(FBrush.Style))));
			AStream.WriteBuffer(b, ((int)(1)));
			str = FCaption;
			l = ((str != null) ? str.Length : 0);
			AStream.WriteBuffer(l, ((int)(4)));
			((TMyCAD)(Owner)).WriteStrBuffer(AStream, FCaption, ((byte)(l)));
			AStream.WriteBuffer(((int)(FColorBegin)), ((int)(4)));
			AStream.WriteBuffer(((int)(FColorEnd)), ((int)(4)));
			str = FFont.Name;
			l = ((str != null) ? str.Length : 0);
			AStream.WriteBuffer(l, ((int)(4)));
			((TMyCAD)(Owner)).WriteStrBuffer(AStream, FFont.Name, ((byte)(l)));
			b = ((byte)(((int)(FFont.Charset))));
			AStream.WriteBuffer(b, ((int)(1)));
			AStream.WriteBuffer(((int)(FFont.Color)), ((int)(4)));
			l = FFont.Height;
			AStream.WriteBuffer(l, ((int)(4)));
			l = FFont.Size;
			AStream.WriteBuffer(l, ((int)(4)));
			b = ((byte)(((int)(FFont.Pitch))));
			AStream.WriteBuffer(b, ((int)(1)));
			AStream.WriteBuffer(FFont.PixelsPerInch, ((int)(4)));
			ss = FFont.Style;
			b = ((byte)(((int)(ss))));
			AStream.WriteBuffer(b, ((int)(1)));
			// Two zero placeholders that keep the layout aligned with the reader's reserved skip.
			AStream.WriteBuffer(reserved, ((int)(4)));
			AStream.WriteBuffer(reserved, ((int)(4)));
			b = ((byte)(((byte)(FGradientStyle))));
			AStream.WriteBuffer(b, ((int)(1)));
			str = FInfo;
			l = ((str != null) ? str.Length : 0);
			AStream.WriteBuffer(l, ((int)(4)));
			((TMyCAD)(Owner)).WriteStrBuffer(AStream, FInfo, ((byte)(l)));
			l = ((int)(FPen.Color));
			AStream.WriteBuffer(l, ((int)(4)));
			b = ((byte)(((int)(FPen.Mode))));
			AStream.WriteBuffer(b, ((int)(1)));
			b = ((byte)(((int)(FPen.Style))));
			AStream.WriteBuffer(b, ((int)(1)));
			l = FPen.Width;
			AStream.WriteBuffer(l, ((int)(4)));
			// User data count, then one length-prefixed key and value per record in stored order.
			l = FUserData.GetCount();
			AStream.WriteBuffer(l, ((int)(4)));
			lastId = l - 1;
			for (int id = 0; id <= lastId; id++)
			{
				string key = FUserData.UserDataRecord[id].Key;
				l = ((key != null) ? key.Length : 0);
				AStream.WriteBuffer(l, ((int)(4)));
				((TMyCAD)(Owner)).WriteStrBuffer(AStream, FUserData.UserDataRecord[id].Key, ((byte)(l)));
				string value = FUserData.UserDataRecord[id].Value;
				l = ((value != null) ? value.Length : 0);
				AStream.WriteBuffer(l, ((int)(4)));
				((TMyCAD)(Owner)).WriteStrBuffer(AStream, FUserData.UserDataRecord[id].Value, ((byte)(l)));
			}

			// Booleans are stored as 0 or 1 bytes, and LoadFromStream treats any non-zero byte as
			// true.
			b = ((byte)(FIsFlipHorz ? 1 : 0));
			AStream.WriteBuffer(b, ((int)(1)));
			b = ((byte)(FIsFlipVert ? 1 : 0));
			AStream.WriteBuffer(b, ((int)(1)));
			b = ((byte)(FVisible ? 1 : 0));
			AStream.WriteBuffer(b, ((int)(1)));
		}


		/// <summary>
		/// After renaming, an empty Caption takes the new name, so an unnamed caption follows the
		/// component name.
		/// </summary>
		public virtual void SetName([System.Runtime.InteropServices.In] [TComponentName] string NewName)
		{
			TComponentHelper.SetName(this, NewName);
			if (string.IsNullOrEmpty(Caption))
			{
				Caption = Name;
			}

		}


		/// <summary>
		/// Stores unzoomed coordinates as given, with no bounds check.
		/// </summary>
		public void SetPoint(int PointID, TMyPoint APoint)
		{
			ThePoints[PointID].X = APoint.X;
			ThePoints[PointID].Y = APoint.Y;
		}


		/// <summary>
		/// Divides by FZoom, so callers pass canvas coordinates; for example (30,60) at zoom 3 is
		/// stored as (10,20).
		/// </summary>
		public void SetPointInZoom(int PointID, TMyPoint APoint)
		{
			ThePoints[PointID].X = (float)((double)((double)((double)(APoint.X) / (double)((double)((((TMyCAD)(Owner)).FZoom))))));
			ThePoints[PointID].Y = (float)((double)((double)((double)(APoint.Y) / (double)((double)((((TMyCAD)(Owner)).FZoom))))));
		}


		public void SetPointXInZoom(int PointID, float x)
		{
			ThePoints[PointID].X = (float)((double)((double)((double)((x)) / (double)((double)((((TMyCAD)(Owner)).FZoom))))));
		}


		public void SetPointY(int PointID, float y)
		{
			ThePoints[PointID].Y = y;
		}


		public void SetPointYInZoom(int PointID, float y)
		{
			ThePoints[PointID].Y = (float)((double)((double)((double)((y)) / (double)((double)((((TMyCAD)(Owner)).Zoom))))));
		}


		[Browsable(false)]
		public Component Owner
		{
			get { return FOwner; }
			set { SetOwner(value); }
		}

		/// <summary>
		/// Setting Angle does not just store a number: for a shape with points it rotates the
		/// geometry through the owner, as SetAngle shows.
		/// </summary>
		[Browsable(true)]
		public float Angle
		{
			get { return FAngle; }
			set { SetAngle(value); }
		}

		[Browsable(true)]
		public TBrush Brush
		{
			get { return FBrush; }
			set { SetBrush(value); }
		}

		[Browsable(true)]
		public string Caption
		{
			get { return FCaption; }
			set { SetCaption(value); }
		}

		[Browsable(true)]
		[DefaultValue((short)(-1))]
		public bool CaptionShow
		{
			get { return FCaptionShow; }
			set { SetCaptionShow(value); }
		}

		[Browsable(true)]
		[DefaultValue(((int)(16777215)))]
		public TColor ColorBegin
		{
			get { return FColorBegin; }
			set { SetColorBegin(value); }
		}

		[Browsable(true)]
		[DefaultValue(((int)(0)))]
		public TColor ColorEnd
		{
			get { return FColorEnd; }
			set { SetColorEnd(value); }
		}

		[Browsable(true)]
		public TFont Font
		{
			get { return FFont; }
			set { SetFont(value); }
		}

		[Browsable(true)]
		[DefaultValue(((short)(23)))]
		public TGradientStyle GradientStyle
		{
			get { return FGradientStyle; }
			set { SetGradientStyle(value); }
		}

		[Browsable(true)]
		public string Info
		{
			get { return FInfo; }
			set { SetInfo(value); }
		}

		[Browsable(true)]
		public bool IsFlipHorz
		{
			get { return FIsFlipHorz; }
			set { SetIsFlipHorz(value); }
		}

		[Browsable(true)]
		public bool IsFlipVert
		{
			get { return FIsFlipVert; }
			set { SetIsFlipVert(value); }
		}

		[Browsable(true)]
		public bool Locked
		{
			get { return FLocked; }
			set { SetLocked(value); }
		}

		[Browsable(true)]
		public TPen Pen
		{
			get { return FPen; }
			set { SetPen(value); }
		}

		[Browsable(true)]
		public int Tag
		{
			get { return FTag; }
			set { SetTag(value); }
		}

		/// <summary>
		/// The setter swaps the reference itself, unlike Pen, Brush and Font, which copy with
		/// Assign. Dispose frees whichever object is current at that time.
		/// </summary>
		[Browsable(true)]
		public TUserData UserData
		{
			get { return FUserData; }
			set { FUserData = value; }
		}

		[Browsable(true)]
		public bool Visible
		{
			get { return FVisible; }
			set { SetVisible(value); }
		}

		/// <summary>
		/// Synchronized methods lock on this instance, so event reads and writes are serialized.
		/// </summary>
		[MethodImpl(MethodImplOptions.Synchronized)]
		public TNotifyEvent get_OnClick()
		{
			return FOnClick;
		}

		[MethodImpl(MethodImplOptions.Synchronized)]
		public void set_OnClick(TNotifyEvent Value)
		{
			FOnClick = Value;
		}

		/// <summary>
		/// Holds a single handler. Add overwrites any existing one; remove clears the slot only if
		/// the stored delegate equals the one passed.
		/// </summary>
		public event TNotifyEvent OnClick
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { set_OnClick(value); }
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove { if (get_OnClick() == value) set_OnClick(null); }
		}

		[return: TComponentName]
		protected internal string GetName()
		{
			return TComponentHelper.GetName(this);
		}

		/// <summary>
		/// Name is kept by TComponentHelper, and setting it goes through SetName, which may also
		/// fill Caption.
		/// </summary>
		public string Name
		{
			get { return GetName(); }
			set { SetName(value); }
		}

		public bool stored_Name()
		{
			return TComponentHelper.stored_Name(this);
		}


		protected internal void ChangeName([System.Runtime.InteropServices.In] [TComponentName] string NewName)
		{
			TComponentHelper.ChangeName(this, NewName);
		}


		protected internal virtual void DefineProperties(TFiler Filer)
		{
			TComponentHelper.DefineProperties(this, Filer);
		}

		/// <summary>
		/// Explicit interface members forward to the protected virtual methods, so calls made
		/// through the interface still reach any override.
		/// </summary>
		void __n55dcf512b8b3d981086a5e3e.DefineProperties(TFiler Filer)
		{
			this.DefineProperties(Filer);
		}


		protected internal virtual void GetChildren(TGetChildProc Proc, Component Root)
		{
			TComponentHelper.GetChildren(this, Proc, Root);
		}

		void __n540d45434920155a96117943.GetChildren(TGetChildProc Proc, Component Root)
		{
			this.GetChildren(Proc, Root);
		}


		protected internal virtual Component GetChildOwner()
		{
			return TComponentHelper.GetChildOwner(this);
		}

		Component __n540d45434920155a96117943.GetChildOwner()
		{
			return this.GetChildOwner();
		}


		protected internal virtual Component GetChildParent()
		{
			return TComponentHelper.GetChildParent(this);
		}

		Component __n540d45434920155a96117943.GetChildParent()
		{
			return this.GetChildParent();
		}


		protected internal virtual MarshalByRefObject GetOwner()
		{
			return TComponentHelper.GetOwner(this);
		}

		MarshalByRefObject __n55dcf512b8b3d981086a5e3e.GetOwner()
		{
			return this.GetOwner();
		}


		protected internal TComponentSite GetSiteObject()
		{
			return TComponentHelper.GetSiteObject(this);
		}


		protected internal void HandleDisposed(object Sender, EventArgs Args)
		{
			TComponentHelper.HandleDisposed(this, Sender, Args);
		}


		/// <summary>
		/// Forwarded to TComponentHelper with this shape as the instance.
		/// </summary>
		protected internal virtual void Loaded()
		{
			TComponentHelper.Loaded(this);
		}

		void __n540d45434920155a96117943.Loaded()
		{
			this.Loaded();
		}


		protected internal virtual void Notification(Component AComponent, TOperation Operation)
		{
			TComponentHelper.Notification(this, AComponent, Operation);
		}

		void __n540d45434920155a96117943.Notification(Component AComponent, TOperation Operation)
		{
			this.Notification(AComponent, Operation);
		}


		protected internal virtual void PaletteCreated()
		{
			TComponentHelper.PaletteCreated(this);
		}

		void __n540d45434920155a96117943.PaletteCreated()
		{
			this.PaletteCreated();
		}


		/// <summary>
		/// Component streaming state is handled by TComponentHelper; the shape's own geometry is
		/// streamed by LoadFromStream and SaveToStream instead.
		/// </summary>
		protected internal virtual void ReadState(TReader Reader)
		{
			TComponentHelper.ReadState(this, Reader);
		}

		void __n540d45434920155a96117943.ReadState(TReader Reader)
		{
			this.ReadState(Reader);
		}


		protected internal void SetAncestor(bool Value)
		{
			TComponentHelper.SetAncestor(this, Value);
		}


		protected internal void SetDesigning(bool Value, [System.Runtime.InteropServices.DefaultParameterValue(true)] bool SetChildren)
		{
			TComponentHelper.SetDesigning(this, Value, SetChildren);
		}


		protected internal void SetInline(bool Value)
		{
			TComponentHelper.SetInline(this, Value);
		}


		protected internal void SetDesignInstance(bool Value)
		{
			TComponentHelper.SetDesignInstance(this, Value);
		}


		protected internal virtual void SetChildOrder(Component Child, int Order)
		{
			TComponentHelper.SetChildOrder(this, Child, Order);
		}

		void __n540d45434920155a96117943.SetChildOrder(Component Child, int Order)
		{
			this.SetChildOrder(Child, Order);
		}


		protected internal virtual void Updating()
		{
			TComponentHelper.Updating(this);
		}

		void __n540d45434920155a96117943.Updating()
		{
			this.Updating();
		}


		protected internal virtual void Updated()
		{
			TComponentHelper.Updated(this);
		}

		void __n540d45434920155a96117943.Updated()
		{
			this.Updated();
		}


		protected internal virtual void ValidateRename(Component AComponent, [System.Runtime.InteropServices.In] string CurName, [System.Runtime.InteropServices.In] string NewName)
		{
			TComponentHelper.ValidateRename(this, AComponent, CurName, NewName);
		}

		void __n540d45434920155a96117943.ValidateRename(Component AComponent, string CurName, string NewName)
		{
			this.ValidateRename(AComponent, CurName, NewName);
		}


		protected internal virtual void ValidateContainer(Component AComponent)
		{
			TComponentHelper.ValidateContainer(this, AComponent);
		}

		void __n540d45434920155a96117943.ValidateContainer(Component AComponent)
		{
			this.ValidateContainer(AComponent);
		}


		protected internal virtual void ValidateInsert(Component AComponent)
		{
			TComponentHelper.ValidateInsert(this, AComponent);
		}

		void __n540d45434920155a96117943.ValidateInsert(Component AComponent)
		{
			this.ValidateInsert(AComponent);
		}


		protected internal virtual void WriteState(TWriter Writer)
		{
			TComponentHelper.WriteState(this, Writer);
		}

		void __n540d45434920155a96117943.WriteState(TWriter Writer)
		{
			this.WriteState(Writer);
		}


		public void DestroyComponents()
		{
			TComponentHelper.DestroyComponents(this);
		}


		public void Destroying()
		{
			TComponentHelper.Destroying(this);
		}


		public virtual bool ExecuteAction(TBasicAction Action)
		{
			return TComponentHelper.ExecuteAction(this, Action);
		}


		public Component FindComponent([System.Runtime.InteropServices.In] string AName)
		{
			return TComponentHelper.FindComponent(this, AName);
		}


		public void FreeNotification(Component AComponent)
		{
			TComponentHelper.FreeNotification(this, AComponent);
		}


		public void RemoveFreeNotification(Component AComponent)
		{
			TComponentHelper.RemoveFreeNotification(this, AComponent);
		}


		public TComponentEnumerator GetEnumerator()
		{
			return TComponentHelper.GetEnumerator(this);
		}


		public virtual Component GetParentComponent()
		{
			return TComponentHelper.GetParentComponent(this);
		}


		public virtual string GetNamePath()
		{
			return TComponentHelper.GetNamePath(this);
		}


		public virtual bool HasParent()
		{
			return TComponentHelper.HasParent(this);
		}


		public void InsertComponent(Component AComponent)
		{
			TComponentHelper.InsertComponent(this, AComponent);
		}


		public void RemoveComponent(Component AComponent)
		{
			TComponentHelper.RemoveComponent(this, AComponent);
		}


		public virtual void SetParentComponent(Component Value)
		{
			TComponentHelper.SetParentComponent(this, Value);
		}


		public void SetSubComponent(bool IsSubComponent)
		{
			TComponentHelper.SetSubComponent(this, IsSubComponent);
		}


		public virtual bool UpdateAction(TBasicAction Action)
		{
			return TComponentHelper.UpdateAction(this, Action);
		}


		public bool IsImplementorOf([System.Runtime.InteropServices.In] [IInterface] object I)
		{
			return TComponentHelper.IsImplementorOf(this, I);
		}


		public bool ReferenceInterface([System.Runtime.InteropServices.In] [IInterface] object I, TOperation Operation)
		{
			return TComponentHelper.ReferenceInterface(this, I, Operation);
		}


		public static void ChangeComponentName(Component Instance, [System.Runtime.InteropServices.In] string NewName)
		{
			TComponentHelper.ChangeComponentName(Instance, NewName);
		}


		public static void SetComponentParent(Component Instance, Component Parent)
		{
			TComponentHelper.SetComponentParent(Instance, Parent);
		}


		protected internal virtual void AssignTo(MarshalByRefObject Dest)
		{
			TPersistentHelper.AssignTo(this, Dest);
		}

		void __n55dcf512b8b3d981086a5e3e.AssignTo(MarshalByRefObject Dest)
		{
			this.AssignTo(Dest);
		}


		public virtual void Assign(MarshalByRefObject Source)
		{
			TPersistentHelper.Assign(this, Source);
		}


		public virtual IDesignerNotify GetRootDesigner()
		{
			return TPersistentHelper.GetRootDesigner(this);
		}


		/// <summary>
		/// Forwarded to TObjectHelper.Free; shape cleanup itself is in Dispose.
		/// </summary>
		public void Free()
		{
			TObjectHelper.Free(this);
		}


		public ClassReference ClassType()
		{
			return TObjectHelper.ClassType(this);
		}


		/// <summary>
		/// Static class-level queries take a ShapeMetaclass as Self and forward it to
		/// TObjectHelper.
		/// </summary>
		public static string ClassName(ShapeMetaclass Self)
		{
			return TObjectHelper.ClassName(Self);
		}


		public static bool ClassNameIs(ShapeMetaclass Self, [System.Runtime.InteropServices.In] string Name)
		{
			return TObjectHelper.ClassNameIs(Self, Name);
		}


		public static ClassReference ClassParent(ShapeMetaclass Self)
		{
			return TObjectHelper.ClassParent(Self);
		}


		public static Type ClassInfo(ShapeMetaclass Self)
		{
			return TObjectHelper.ClassInfo(Self);
		}


		public static bool InheritsFrom(ShapeMetaclass Self, ClassReference AClass)
		{
			return TObjectHelper.InheritsFrom(Self, AClass);
		}


		public static MemberInfo MethodAddress(ShapeMetaclass Self, [System.Runtime.InteropServices.In] string AName)
		{
			return TObjectHelper.MethodAddress(Self, AName);
		}


		public static string MethodName(ShapeMetaclass Self, MemberInfo ACode)
		{
			return TObjectHelper.MethodName(Self, ACode);
		}


		public object FieldAddress([System.Runtime.InteropServices.In] string AName)
		{
			return TObjectHelper.FieldAddress(this, AName);
		}


		public void Dispatch(ref object Message)
		{
			TObjectHelper.Dispatch(this, ref Message);
		}

		/// <summary>
		/// Runs the static constructor of CAD.Units.CAD, whose members this file imports with using
		/// static, before the type is first used.
		/// </summary>
		static TMyShape()
		{
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(CAD.Units.CAD).TypeHandle);
		}
	}

}
