/*
 * Represents a rectangle shape as four corner points in ThePoints, kept without zoom and converted
 * to screen pixels through GetPointInZoom and MyPtToPt for drawing and hit tests. AddPointByMouse
 * builds the corners in order around the rectangle from two clicks, so corners 0 and 2 are
 * opposite and so are 1 and 3. Resizing runs in two stages: Sizing draws a preview from zoomed
 * copies of the corners, and SizeChangeValue writes the same edit into ThePoints. Both stages
 * first rotate by -FAngle about the centre to work in an axis-aligned frame, then rotate back.
 * Length, area and cursor output depend on the owning TMyCAD's Zoom, Ratio, TheUNIT and hot-point
 * settings.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Elrevia.Delphi;
using Elrevia.Vcl;
using Elrevia.Vcl.Units;
using CAD.Units;

namespace CAD
{
	[TUnitName("CAD")]
	public class TMyRectangle : TMyShape
	{
		/// <summary>
		/// Runs the CAD unit's class constructor first, so its shared helpers are initialised
		/// before any rectangle code uses them.
		/// </summary>
		static TMyRectangle()
		{
			RuntimeHelpers.RunClassConstructor(typeof(CAD.Units.CAD).TypeHandle);
		}
		
		/// <summary>
		/// Draws a move preview. Each zoomed corner is shifted by the offset GetDxDy derives from
		/// FromP and ToP, and ThePoints itself is left unchanged.
		/// </summary>
		internal override void Draging(TCanvas MyCanvas, TPoint FromP, TPoint ToP)
		{
			int i;
			TPoint[] PolyPoints;
			int dX = 0, dY = 0;
			CAD.Units.CAD.GetDxDy(FromP, ToP, ref dX, ref dY);
			PolyPoints = new TPoint[Math.Max(GetPointsCount(), 0)];
			for (i = 0; i < GetPointsCount(); ++i)
			{
				PolyPoints[i] = CAD.Units.CAD.MyPtToPt(GetPointInZoom(i));
				PolyPoints[i].X = PolyPoints[i].X + dX;
				PolyPoints[i].Y = PolyPoints[i].Y + dY;
			}
			DrawRectangle(MyCanvas, PolyPoints);
		}
		
		/// <summary>
		/// Shows a square handle at each corner only when the owner's HotShow is set, but always
		/// draws the yellow diamond at the zoomed TextOutPoint.
		/// </summary>
		internal override void DrawHot(TCanvas MyCanvas)
		{
			int i;
			for (i = 0; i < GetPointsCount(); ++i)
			{
				if (((TMyCAD) Owner).HotShow)
				{
					CAD.Units.CAD.DrawSquare(this, MyCanvas, GetPointInZoom(i));
				}
			}
			CAD.Units.CAD.DrawDiamond(this, MyCanvas, ZoomedValuePt(TextOutPoint), TColor.clYellow);
		}
		
		/// <summary>
		/// Rubber-band outline used while the rectangle is first dragged out between two screen
		/// points.
		/// </summary>
		internal override void Drawing(TCanvas MyCanvas, TPoint FromP, TPoint ToP)
		{
			MyCanvas.Rectangle(FromP.X, FromP.Y, ToP.X, ToP.Y);
		}
		
		/// <summary>
		/// Draws the outline through the first four entries of P and closes it back to P[0], so P
		/// must hold at least four points.
		/// </summary>
		internal void DrawRectangle(TCanvas MyCanvas, TPoint[] P)
		{
			MyCanvas.MoveTo(P[0].X, P[0].Y);
			MyCanvas.LineTo(P[1].X, P[1].Y);
			MyCanvas.LineTo(P[2].X, P[2].Y);
			MyCanvas.LineTo(P[3].X, P[3].Y);
			MyCanvas.LineTo(P[0].X, P[0].Y);
		}
		
		/// <summary>
		/// FP is the corner that shares X with ToPt and Y with FromPt. So b is the FromPt–FP side
		/// and d is the ToPt–FP side, each converted from pixels to centimetres by 2.54 /
		/// PixelsPerInch.
		/// </summary>
		internal override string GetLengthByUnit(TPoint FromPt, TPoint ToPt)
		{
			double a, b, d;
			string str = null;
			TMyPoint FP;
			FP.X = (float)(ToPt.X);
			FP.Y = (float)(FromPt.Y);
				// a rescales a screen length by Ratio / Zoom. For example, at Zoom 1, Ratio 1 and
				// 96 dpi, a 96-pixel side gives b = 2.54, shown as 25.40 mm, 2.54 cm or 1.00 in.
				a = ((TMyCAD) Owner).Ratio / ((TMyCAD) Owner).Zoom;
				b = CAD.Units.CAD.GetLengthinPixel(CAD.Units.CAD.PtToMyPt(FromPt), FP) * 2.54 / Forms.Screen.PixelsPerInch;
				d = CAD.Units.CAD.GetLengthinPixel(CAD.Units.CAD.PtToMyPt(ToPt), FP) * 2.54 / Forms.Screen.PixelsPerInch;
            {
                TUnits unit = ((TMyCAD)(Owner)).TheUNIT;
                if (unit == TUnits.mm)
                {
                    str = "m=" + SysUtils.Format("%9.2f", new object[] { (a * (b) * 10) }) + " mm" + "\r" + "n=" + SysUtils.Format("%9.2f", new object[] { (a * (d) * 10) }) + "mm";
                }
                else
                {
                    if (unit == TUnits.cm)
                    {
                        str = "m=" + SysUtils.Format("%9.2f", new object[] { (a * b) }) + " cm" + "\r" + "n=" + SysUtils.Format("%9.2f", new object[] { (a * d) }) + "cm";
                    }
                    else
                    {
                        if (unit == TUnits.dm)
                        {
                            str = "m=" + SysUtils.Format("%9.2f", new object[] { ((a * b) / 10) }) + " dm" + "\r" + "n=" + SysUtils.Format("%9.2f", new object[] { ((a * d) / 10) }) + "dm";
                        }
                        else
                        {
                            if (unit == TUnits.m)
                            {
                                str = "m=" + SysUtils.Format("%9.2f", new object[] { ((a * b) / 100) }) + " m" + "\r" + "n=" + SysUtils.Format("%9.2f", new object[] { ((a * d) / 100) }) + "m";
                            }
                            else
                            {
                                if (unit == TUnits.inch)
                                {
                                    str = "m=" + SysUtils.Format("%9.2f", new object[] { ((a * (b)) / 2.54) }) + " in" + "\r" + "n=" + SysUtils.Format("%9.2f", new object[] { ((a * (d)) / 2.54) }) + "in";
                                }
                                else
                                {
                                    // The pixel branch skips the centimetre conversion and scales
                                    // the raw length by a only. For any unit not matched by these
                                    // branches, str stays null.
                                    if (unit == TUnits.pixel)
                                    {
                                        str = "m=" + SysUtils.Format("%9.2f", new object[] { ((a) * (CAD.Units.CAD.GetLengthinPixel(CAD.Units.CAD.PtToMyPt(FromPt), FP))) }) + " pixel(s)" + "\r"
                                           + "n=" + SysUtils.Format("%9.2f", new object[] { ((a) * (CAD.Units.CAD.GetLengthinPixel(CAD.Units.CAD.PtToMyPt(ToPt), FP))) }) + "pixel(s)";
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return str;
		}
		
		/// <summary>
		/// Returns the index of the corner whose square of half-size HotSize contains APoint. When
		/// squares overlap, the highest index wins, and -1 is returned when none match.
		/// SelectedHotId is also set, and the sizing methods read it.
		/// </summary>
		internal override int InWhichHot(TPoint APoint)
		{
			int result = 0;
			SelectedHotId = -1;
			{
				int i;
				for (i = 0; i < GetPointsCount(); ++i)
				{
					TPoint TempP = CAD.Units.CAD.MyPtToPt(GetPointInZoom(i));
					if (Types.PtInRect(CAD.Units.CAD.ExpandRect(CAD.Units.CAD.PtToARect(TempP, TempP), ((TMyCAD) Owner).HotSize), APoint))
					{
						SelectedHotId = i;
					}
				}
            }
            result = SelectedHotId;
			return result;
		}
		
		/// <summary>
		/// Hit-tests the whole rotated quadrilateral through a Win32 polygon region (mode 1 is
		/// ALTERNATE fill). The region handle is deleted before returning so the GDI object is
		/// released.
		/// </summary>
		internal override bool IsClickedMe(TCanvas MyCanvas, TPoint APoint)
		{
			int i;
			uint Rgn;
			bool TempB;
			var PointArray = new TPoint[4];
			for (i = 0; i <= 3; ++i)
			{
				PointArray[i] = CAD.Units.CAD.MyPtToPt(GetPointInZoom(i));
			}
			Rgn = Windows.CreatePolygonRgn(PointArray, 4, 1);
			TempB = (int) Windows.PtInRegion(Rgn, APoint.X, APoint.Y) != 0;
			Windows.DeleteObject(Rgn);
			return TempB;
		}
		
		/// <summary>
		/// Creation ends once four corners exist, which AddPointByMouse reaches on the second
		/// click.
		/// </summary>
		internal override bool IsDrawingFinished(TMouseButton Button, TPoint msMovPt)
		{
			bool result = GetPointsCount() == 4;
			return result;
		}
		
		/// <summary>
		/// Preview only: draws each zoomed corner rotated by dAngle about ACp and leaves the stored
		/// points untouched.
		/// </summary>
		internal override void Rotating(TCanvas MyCanvas, TMyPoint ACp, double dAngle)
		{
			int i;
			TPoint[] PointArray;
			PointArray = new TPoint[Math.Max(GetPointsCount(), 0)];
			for (i = 0; i < GetPointsCount(); ++i)
			{
				PointArray[i] = CAD.Units.CAD.MyPtToPt(CAD.Units.CAD.RotateAPoint(GetPointInZoom(i), ACp, (float) dAngle));
			}
			DrawRectangle(MyCanvas, PointArray);
		}
		
		/// <summary>
		/// Commits a corner drag to ThePoints. ToP is divided by Zoom to get back to unzoomed
		/// coordinates before it is compared with the stored corners.
		/// </summary>
		internal override void SizeChangeValue(TMyPoint FromP, TMyPoint ToP)
		{
			base.SizeChangeValue(FromP, ToP);
			int i = 0;
			int j = 0;
			double A;
			bool NeedRotate;
			TMyPoint P, LTOld, RBOld, RTOld, LBOld;
			int WhichPointChanged = default;
			float dx = 0;
			float dy = 0;
			TMyPoint TempPoint2;
			TMyPoint TempCenterPoint = GetCenterPoint();
			TempPoint2.X = (float) (ToP.X / ((TMyCAD) Owner).Zoom);
			TempPoint2.Y = (float) (ToP.Y / ((TMyCAD) Owner).Zoom);
            {
                // Picks the dragged corner and its two neighbours. In the unrotated frame, i
                // shares the dragged corner's Y and j shares its X: for example, dragging 0 moves
                // 1 vertically and 3 horizontally. A hot id outside 0..3 leaves all three indices
                // at 0.
                int hotId = SelectedHotId;
                if (hotId == 0)
                {
                    WhichPointChanged = 0;
                    i = 1;
                    j = 3;
                }
                else
                {
                    if (hotId == 1)
                    {
                        WhichPointChanged = 1;
                        i = 0;
                        j = 2;
                    }
                    else
                    {
                        if (hotId == 2)
                        {
                            WhichPointChanged = 2;
                            i = 3;
                            j = 1;
                        }
                        else
                        {
                            if (hotId == 3)
                            {
                                WhichPointChanged = 3;
                                i = 2;
                                j = 0;
                            }
                        }
                    }
                }
            }
            // The angle is set to -A only while the unrotated extreme corners are read, and is
            // then set back to A before anything else uses it.
            A = FAngle;
			SetAngle((float) (-A));
			LTOld = GetLeftTop();
			RBOld = GetRightBottom();
			RTOld = GetRightTop();
			LBOld = GetLeftBottom();
			SetAngle((float) A);
			P = CAD.Units.CAD.RotateAPoint(ThePoints[WhichPointChanged], TempCenterPoint, (float) (-A));
			ToP = CAD.Units.CAD.RotateAPoint(TempPoint2, TempCenterPoint, (float) (-A));
			NeedRotate = false;
			// The edit is applied only when one of these quadrant tests holds for the dragged
			// corner relative to the centre, and for the new position relative to the old opposite
			// corner. Otherwise the corners stay as they were.
			if (CAD.Units.CAD.IsAtLeftTop(TempCenterPoint, P) && CAD.Units.CAD.IsAtLeftTop(RBOld, ToP))
			{
				NeedRotate = true;
			}
			if (CAD.Units.CAD.IsAtRightBottom(TempCenterPoint, P) && CAD.Units.CAD.IsAtRightBottom(LTOld, ToP))
			{
				NeedRotate = true;
			}
			if (CAD.Units.CAD.IsAtRightTop(TempCenterPoint, P) && CAD.Units.CAD.IsAtRightTop(LBOld, ToP))
			{
				NeedRotate = true;
			}
			if (CAD.Units.CAD.IsAtLeftBottom(TempCenterPoint, P) && CAD.Units.CAD.IsAtLeftBottom(RTOld, ToP))
			{
				NeedRotate = true;
			}
			if (NeedRotate)
			{
				CAD.Units.CAD.GetDxDy(P, ToP, ref dx, ref dy);
				// dx and dy are measured in the unrotated frame, so each neighbour is shifted
				// along a single axis there before it is rotated back by A. This keeps the shape
				// rectangular at its angle.
				dx = ToP.X - P.X;
				dy = ToP.Y - P.Y;
				P = ToP;
				ThePoints[WhichPointChanged] = CAD.Units.CAD.RotateAPoint(P, TempCenterPoint, (float) A);
				ThePoints[i] = CAD.Units.CAD.RotateAPoint(ThePoints[i], TempCenterPoint, (float) (-A));
				ThePoints[i].Y = ThePoints[i].Y + dy;
				ThePoints[i] = CAD.Units.CAD.RotateAPoint(ThePoints[i], TempCenterPoint, (float) A);
				ThePoints[j] = CAD.Units.CAD.RotateAPoint(ThePoints[j], TempCenterPoint, (float) (-A));
				ThePoints[j].X = ThePoints[j].X + dx;
				ThePoints[j] = CAD.Units.CAD.RotateAPoint(ThePoints[j], TempCenterPoint, (float) A);
			}
			// The cached CenterPoint is refreshed because the corner positions have changed.
			CenterPoint = ComputeCenterPoint();
		}
		
		/// <summary>
		/// Same corner and quadrant logic as SizeChangeValue, applied to zoomed copies in OldPoints
		/// so it only draws a preview outline and never modifies ThePoints.
		/// </summary>
		internal override void Sizing(TCanvas MyCanvas, TPoint FromP, TPoint ToP)
		{
			base.Sizing(MyCanvas, FromP, ToP);
			int i = 0;
			int j = 0;
			int WhichPointChanged = default;
			double A;
			float dx, dy;
			var OldPoints = new TMyPoint[4];
			TPoint[] OldDrawTR;
			TMyPoint CP;
			TMyPoint CorToP, CorFromP;
			for (int k = 0; k <= 3; ++k)
			{
				OldPoints[k] = GetPointInZoom(k);
			}
			CP = GetCenterPointInZoom();
            {
                int hotId = SelectedHotId;
                if (hotId == 0)
                {
                    WhichPointChanged = 0;
                    i = 1;
                    j = 3;
                }
                else
                {
                    if (hotId == 1)
                    {
                        WhichPointChanged = 1;
                        i = 0;
                        j = 2;
                    }
                    else
                    {
                        if (hotId == 2)
                        {
                            WhichPointChanged = 2;
                            i = 3;
                            j = 1;
                        }
                        else
                        {
                            if (hotId == 3)
                            {
                                WhichPointChanged = 3;
                                i = 2;
                                j = 0;
                            }
                        }
                    }
                }
            }
            // The extreme corners are passed through ZoomedValuePt so they share a frame with the
            // zoomed CP and corner copies they are compared against.
            A = FAngle;
			SetAngle((float) (-A));
			TMyPoint CorLeftTop = ZoomedValuePt(GetLeftTop());
			TMyPoint CorRightBottom = ZoomedValuePt(GetRightBottom());
			TMyPoint CorRightTop = ZoomedValuePt(GetRightTop());
			TMyPoint CorLeftBottom = ZoomedValuePt(GetLeftBottom());
			SetAngle((float) A);
			
			CorFromP = CAD.Units.CAD.RotateAPoint(OldPoints[WhichPointChanged], CP, (float) (A * -1));
			CorToP = CAD.Units.CAD.RotateAPoint(CAD.Units.CAD.PtToMyPt(ToP), CP, (float) (A * -1));
            byte matchCount = 0;
			if (CAD.Units.CAD.IsAtLeftTop(CP, CorFromP) && CAD.Units.CAD.IsAtLeftTop(CorRightBottom, CorToP))
			{
				++matchCount;
			}
			if (CAD.Units.CAD.IsAtRightBottom(CP, CorFromP) && CAD.Units.CAD.IsAtRightBottom(CorLeftTop, CorToP))
			{
				++matchCount;
			}
			if (CAD.Units.CAD.IsAtRightTop(CP, CorFromP) && CAD.Units.CAD.IsAtRightTop(CorLeftBottom, CorToP))
			{
				++matchCount;
			}
			if (CAD.Units.CAD.IsAtLeftBottom(CP, CorFromP) && CAD.Units.CAD.IsAtLeftBottom(CorRightTop, CorToP))
			{
				++matchCount;
			}
			// matchCount only needs to be non-zero. It plays the same role as NeedRotate in
			// SizeChangeValue.
			if (matchCount >= 1)
			{
				dx = CorToP.X - CorFromP.X;
				dy = CorToP.Y - CorFromP.Y;
				CorFromP.X = CorFromP.X + dx;
				CorFromP.Y = CorFromP.Y + dy;
				OldPoints[WhichPointChanged] = CAD.Units.CAD.RotateAPoint(CorFromP, CP, (float) A);
				OldPoints[i] = CAD.Units.CAD.RotateAPoint(OldPoints[i], CP, (float) (-A));
				OldPoints[i].Y = OldPoints[i].Y + dy;
				OldPoints[i] = CAD.Units.CAD.RotateAPoint(OldPoints[i], CP, (float) A);
				OldPoints[j] = CAD.Units.CAD.RotateAPoint(OldPoints[j], CP, (float) (-A));
				OldPoints[j].X = OldPoints[j].X + dx;
				OldPoints[j] = CAD.Units.CAD.RotateAPoint(OldPoints[j], CP, (float) A);
				OldDrawTR = new TPoint[4];
				OldDrawTR[0] = CAD.Units.CAD.MyPtToPt(OldPoints[0]);
				OldDrawTR[1] = CAD.Units.CAD.MyPtToPt(OldPoints[1]);
				OldDrawTR[2] = CAD.Units.CAD.MyPtToPt(OldPoints[2]);
				OldDrawTR[3] = CAD.Units.CAD.MyPtToPt(OldPoints[3]);
				DrawRectangle(MyCanvas, OldDrawTR);
			}
		}
		
		/// <summary>
		/// The first click stores one corner. The second click adds the other three: (click X,
		/// first Y), the click itself, then (first X, click Y), which keeps the corners in order
		/// around the rectangle. Later calls add nothing.
		/// </summary>
		protected internal override void AddPointByMouse(TPoint APoint)
		{
			if (GetPointsCount() == 0)
			{
				AddPoint(CAD.Units.CAD.PtToMyPt(APoint));
			}
			else
			{
				if (GetPointsCount() == 1)
				{
					TMyPoint TempP = GetPointInZoom(0);
					AddPoint(CAD.Units.CAD.MyPoint((float) (APoint.X), TempP.Y));
					AddPoint(CAD.Units.CAD.PtToMyPt(APoint));
					AddPoint(CAD.Units.CAD.MyPoint(TempP.X, (float) (APoint.Y)));
				}
			}
		}
		
		public TMyRectangle(TMyCAD AOwner):base(AOwner)
		{
		}

		/// <summary>
		/// Draws the closed outline through PowerDrawShape after SetDrawShapeMode has configured
		/// the canvas. Before that, it writes the string built from the byte table at the canvas
		/// origin in 9-point Arial with a clear brush.
		/// </summary>
		public override void Draw(TCanvas MyCanvas)
		{
			int i;
			TPoint[] AP;
			string s = "";
			var ss = new byte[] { 84, 114, 105, 97, 108 };
			for (i = 0; i <= 4; ++i)
			{
				s = s + ((char) ss[i]).ToString();
			}
			MyCanvas.Brush.Style = TBrushStyle.bsClear;
			MyCanvas.Pen.Color = TColor.clBlack;
			MyCanvas.Font.Size = 9;
			MyCanvas.Font.Name = "Arial";
			MyCanvas.TextOut(0, 0, s);
			CAD.Units.CAD.SetDrawShapeMode(this, MyCanvas);
			// Five points are passed, with the last repeating the first, so the polygon is closed.
			AP = new TPoint[5];
			for (i = 0; i <= 3; ++i)
			{
				AP[i] = CAD.Units.CAD.MyPtToPt(GetPointInZoom(i));
			}
			AP[4] = AP[0];
			PowerDrawShape(MyCanvas, AP, 5, true);
			// Subclasses that are TMyText do not get the info label drawn.
			if (!(this is TMyText))
			{
				DrawInfo(MyCanvas);
			}
		}
		
		/// <summary>
		/// Passes the four stored, unzoomed corners in index order to Getintersection, and the
		/// result is in unzoomed coordinates.
		/// </summary>
		public override TMyPoint GetCenterPoint()
		{
			TMyPoint result = CAD.Units.CAD.Getintersection(ThePoints[0], ThePoints[1], ThePoints[2], ThePoints[3]);
			return result;
		}
		
		/// <summary>
		/// Scales the unzoomed centre by the owner's Zoom for comparison with zoomed points.
		/// </summary>
		public override TMyPoint GetCenterPointInZoom()
		{
			TMyPoint result = default(TMyPoint);
			TMyPoint TempCP = GetCenterPoint();
			result.X = (float) (TempCP.X * ((TMyCAD) Owner).Zoom);
			TempCP = GetCenterPoint();
			result.Y = (float) (TempCP.Y * ((TMyCAD) Owner).Zoom);
			return result;
		}
		
		/// <summary>
		/// Ratio² / PixelsPerInch² turns width × height in pixels into square inches, and 25.4²
		/// converts that to mm². For example, a 96×96 rectangle at 96 dpi with Ratio 1 gives 1.00
		/// inch2 or 645.16 mm2. The result is also stored in Info.
		/// </summary>
		public override string GetInfo()
		{
			double Ratio2;
			double X, Y;
			double PixPerInch2;
			string result = "Area=";
			X = GetMyWidth();
			Y = GetMyHeight();
			Ratio2 = (((TMyCAD) Owner).Ratio) * (((TMyCAD) Owner).Ratio);
			PixPerInch2 = (Forms.Screen.PixelsPerInch) * (Forms.Screen.PixelsPerInch);
            {
                TUnits unit = ((TMyCAD)(Owner)).TheUNIT;
                if (unit == TUnits.mm)
                {
                    result = "Area=" + SysUtils.Format("%9.2f", new object[] { (Ratio2 / PixPerInch2 * (X) * (Y) * 25.4 * 25.4) }) + "mm2";
                }
                else
                {
                    if (unit == TUnits.cm)
                    {
                        result = "Area=" + SysUtils.Format("%9.2f", new object[] { (Ratio2 / PixPerInch2 * (X) * (Y) * 25.4 * 25.4 / 100) }) + "cm2";
                    }
                    else if (unit == TUnits.dm)
                    {
                        result = "Area=" + SysUtils.Format("%9.2f", new object[] { (Ratio2 / PixPerInch2 * (X) * (Y) * 25.4 * 25.4 / 10000) }) + "dm2";
                    }
                    else
                    {
                        if (unit == TUnits.m)
                        {
                            result = "Area=" + SysUtils.Format("%9.2f", new object[] { (Ratio2 / PixPerInch2 * (X) * (Y) * 25.4 * 25.4 / 1000000) }) + "m2";
                        }
                        else
                        {
                            if (unit == TUnits.inch)
                            {
                                result = "Area=" + SysUtils.Format("%9.2f", new object[] { (Ratio2 / PixPerInch2 * (X) * (Y)) }) + "inch2";
                            }
                            else
                            {
                                // The pixel branch applies Ratio² only. For an unmatched unit, the
                                // text stays at "Area=".
                                if (unit == TUnits.pixel)
                                {
                                    result = "Area=" + SysUtils.Format("%9.2f", new object[] { (Ratio2 * ((X) * (Y))) }) + "pixel(s)2";
                                }
                            }
                        }
                    }
                }
            }
            Info = result;
			return result;
		}
		
		/// <summary>
		/// Returns a diagonal resize cursor only when the point is over a hot corner, choosing the
		/// direction by the point's quadrant around CenterPoint. Later tests override earlier ones,
		/// and the default is the cross cursor.
		/// </summary>
		public override TCursor GetMouseCursor(int x, int y)
		{
			int Temp = 0;
			TCursor result = TCursor.crCross;
			TMyPoint Mp = CAD.Units.CAD.MyPoint((float) (x), (float) (y));
			Temp = InWhichHot(Types.Point(x, y));
			if (Temp > -1)
			{
				if (CAD.Units.CAD.IsAtLeftTop(CenterPoint, Mp))
				{
					result = TCursor.crSizeNWSE;
				}
				if (CAD.Units.CAD.IsAtLeftBottom(CenterPoint, Mp))
				{
					result = TCursor.crSizeNESW;
				}
				if (CAD.Units.CAD.IsAtRightTop(CenterPoint, Mp))
				{
					result = TCursor.crSizeNESW;
				}
				if (CAD.Units.CAD.IsAtRightBottom(CenterPoint, Mp))
				{
					result = TCursor.crSizeNWSE;
				}
			}
			return result;
		}
		
		/// <summary>
		/// Metaclass that creates TMyRectangle instances for the shape framework through
		/// CreateShape.
		/// </summary>
		[CLSCompliant(false)]
		[ComVisible(false)]
		public class ClassFactory : TMyShape.ShapeMetaclass
		{
			/// <summary>
			/// Stores a shared instance in db and runs TMyRectangle's static constructor, so the
			/// CAD unit is initialised before any shape is created.
			/// </summary>
			static ClassFactory()
			{
				db = new TMyRectangle.ClassFactory();
				RuntimeHelpers.RunClassConstructor(typeof(TMyRectangle).TypeHandle);
			}

			public ClassFactory()
			{
				// Records the instance type and the parent class info that the TMyShape metaclass
				// machinery reads.
				FInstanceTypeHandle = typeof(TMyRectangle).TypeHandle;
				FClassParent = TMyShape.ShapeMetaclass.ParentClassInfo;
			}
			
			public override object CreateShape(TMyCAD AOwner)
			{
				object result = new TMyRectangle(AOwner);
				return result;
			}
		}
	}
}
