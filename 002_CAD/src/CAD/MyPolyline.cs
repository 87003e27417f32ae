/*
 * Polyline and polygon shapes for the drawing canvas, built point by point as the user clicks and
 * ended when IsDrawingFinished reports true. Incoming screen points are mirrored according to the
 * canvas XY mode before being stored. A polyline ends when its last two points coincide, and the
 * duplicate is then removed. A polygon ends near its first or second-to-last point and then copies
 * the first point into the last slot, and editing keeps that pair moving together. Each shape has
 * a class-info singleton whose CreateShape builds a new instance owned by the given canvas.
 */
using Elrevia.Delphi;
using Elrevia.Vcl;
using System;
using CAD.Units;

namespace CAD {
[TUnitName("CAD")]
public partial class TMyPolyLine: TMyLine
{
	internal override bool IsDrawingFinished(TMouseButton Button, TPoint msMovPt)
	{
		bool Result;
		if (GetPointsCount() > 2)
		{
			// True only when the last two zoomed points match exactly; for example, points
			// (10,20), (40,50) and (40,50) give true.
			Result = (GetPointInZoom(GetPointsCount() - 2).X == GetPointInZoom(GetPointsCount() - 1).X) && (GetPointInZoom(GetPointsCount() - 2).Y == GetPointInZoom(GetPointsCount() - 1).Y);
			if (Result)
			{
				// Drops the last point by copying all but it into a shorter array; a null array
				// clamps to length 0.
				int NewLength = (ThePoints != null ? ThePoints.Length : 0) - 1;
				if (NewLength < 0)
				NewLength = 0;
				TMyPoint[] NewPoints = new TMyPoint[NewLength];
				if (NewLength > 0)
				System.Array.Copy(ThePoints , NewPoints , NewLength);
				ThePoints = NewPoints;
			}
		}
		else
		Result = false;
		return Result;
	}
	public TMyPolyLine(DrawingCanvas AOwner): base (AOwner)
	{
		FArrowStyle = TArrowStyle.ANone;
	}
	public void AppendPoint(TPoint APoint)
	{
		DrawingCanvas MyCAD = (DrawingCanvas) Owner;
		switch (MyCAD.FXYMode)
		{
			case TXYMode.Mode1:
				// Mode1 flips Y against the canvas height (height 400, Y 30 gives 370), Mode2
				// flips both axes and Mode3 flips X only; any other mode leaves the point as it
				// is.
				APoint.Y = MyCAD.Height - APoint.Y;
				break;
			case TXYMode.Mode2:
				APoint.Y = MyCAD.Height - APoint.Y;
				APoint.X = MyCAD.Width - APoint.X;
				break;
			case TXYMode.Mode3:
				APoint.X = MyCAD.Width - APoint.X;
				break;
		}
		this.AddPoint(CAD.Units.CAD.PtToMyPt(APoint));
	}
	[CLSCompliant(false)]
	[System.Runtime.InteropServices.ComVisible(false)]
	public partial class PolyLineClassInfo: TMyLine.LineClassInfo
	{
		public static TMyPolyLine.PolyLineClassInfo PolyLineInstance;
		public PolyLineClassInfo()
		{
			FInstanceTypeHandle = typeof(TMyPolyLine).TypeHandle;
			// Links this class info to the line class info, forming a parent chain.
			FClassParent = TMyLine.LineClassInfo.Instance;
		}
		static PolyLineClassInfo()
		{
			// Runs once, on first use of the class, to create the shared instance.
			PolyLineInstance = new TMyPolyLine.PolyLineClassInfo();
		}
		public override object CreateShape(DrawingCanvas AOwner)
		{
			object Result = new TMyPolyLine(AOwner);
			return Result;
		}
	}
}
[TUnitName("CAD")]
public partial class TMyPolygon: TMyPolyLine
{
	internal override void DrawHot(TCanvas MyCanvas)
	{
		// The loop stops at count-2 because the last point duplicates the first in a closed
		// polygon.
		if (((DrawingCanvas) Owner).HotShow)
		{ for (int i = 0; i <= GetPointsCount() - 2; ++i)
			{ CAD.Units.CAD.DrawSquare(this , MyCanvas , GetPointInZoom(i)); }
			CAD.Units.CAD.DrawDiamond(this , MyCanvas , ZoomedValuePt(TextOutPoint), TColor.clYellow);
		}
	}
	internal override bool IsClickedMe(TCanvas MyCanvas, TPoint APoint)
	{
		bool Result;
		int i;
		TPoint[] TestPts = new TPoint[GetPointsCount()];
		for (i = 0; i <= GetPointsCount() - 1; i++)
		TestPts[i] = CAD.Units.CAD.MyPtToPt(GetPointInZoom(i));
		uint RGN;
		// Builds a region from the zoomed vertices, tests the click against it and deletes it so
		// the handle is released.
		RGN = Elrevia.Vcl.Units.Windows.CreatePolygonRgn(TestPts , GetPointsCount() , 1);
		Result = Elrevia.Vcl.Units.Windows.PtInRegion(RGN , APoint.X , APoint.Y) != 0;
		Elrevia.Vcl.Units.Windows.DeleteObject(RGN);
		TestPts = new TPoint[0];
		return Result;
	}
	internal override bool IsDrawingFinished(TMouseButton Button, TPoint msMovPt)
	{
		bool Result;
		if (GetPointsCount() > 2)
		{
			// Both axes must be strictly within HotSize; with HotSize 5 and a first point at
			// (100,100), a mouse at (103,96) finishes the shape.
			if (System.Math.Abs(msMovPt.X - GetPointInZoom(0).X) < ((DrawingCanvas) Owner).HotSize && System.Math.Abs(msMovPt.Y - GetPointInZoom(0).Y) < ((DrawingCanvas) Owner).HotSize)
			Result = true;
			else
			if (System.Math.Abs(msMovPt.X - GetPointInZoom(GetPointsCount() - 2).X) < ((DrawingCanvas) Owner).HotSize && System.Math.Abs(msMovPt.Y - GetPointInZoom(GetPointsCount() - 2).Y) < ((DrawingCanvas) Owner).HotSize)
			Result = true;
			else
			Result = false;
		}
		else
		Result = false;
		if (Result)
		{ SetPoint(GetPointsCount() - 1 , GetPoint(0));
		}
		return Result;
	}
	internal override void SizeChangeValue(TMyPoint FromP, TMyPoint ToP)
	{
		float dX, dY;
		dX = ToP.X - FromP.X;
		dY = ToP.Y - FromP.Y;
		// When the first or last point is dragged, its twin moves by the same delta so the outline
		// stays closed.
		PointAddXY(SelectedHotId , dX , dY);
		if (SelectedHotId == 0)
		PointAddXY(GetPointsCount() - 1 , dX , dY);
		if (SelectedHotId == GetPointsCount() - 1)
		PointAddXY(0 , dX , dY);
	}
	internal override void Sizing(TCanvas MyCanvas, TPoint FromP, TPoint ToP)
	{
		int dX = default(int), dY = default(int);
		CAD.Units.CAD.GetDxDy(FromP , ToP , ref dX , ref dY);
		// Rubber-band preview draws segments from the shifted selected point to its neighbours.
		// When the last point is selected, it also draws from the shifted first point to the
		// second, because those two points coincide.
		if (SelectedHotId - 1 >= 0)
		{ MyCanvas.MoveTo((int) System.Math.Round(GetPointInZoom(SelectedHotId).X + dX), (int) System.Math.Round(GetPointInZoom(SelectedHotId).Y + dY));
			MyCanvas.LineTo((int) System.Math.Round(GetPointInZoom(SelectedHotId - 1).X), (int) System.Math.Round(GetPointInZoom(SelectedHotId - 1).Y));
			if (SelectedHotId == GetPointsCount() - 1)
			{ MyCanvas.MoveTo((int) System.Math.Round(GetPointInZoom(0).X + dX), (int) System.Math.Round(GetPointInZoom(0).Y + dY));
				MyCanvas.LineTo((int) System.Math.Round(GetPointInZoom(1).X), (int) System.Math.Round(GetPointInZoom(1).Y));
			}
		}
		if (SelectedHotId + 1 < GetPointsCount())
		{ MyCanvas.MoveTo((int) System.Math.Round(GetPointInZoom(SelectedHotId).X + dX), (int) System.Math.Round(GetPointInZoom(SelectedHotId).Y + dY));
			MyCanvas.LineTo((int) System.Math.Round(GetPointInZoom(SelectedHotId + 1).X), (int) System.Math.Round(GetPointInZoom(SelectedHotId + 1).Y));
			if (SelectedHotId == 0)
			{ MyCanvas.MoveTo((int) System.Math.Round(GetPointInZoom(GetPointsCount() - 1).X + dX), (int) System.Math.Round(GetPointInZoom(GetPointsCount() - 1).Y + dY));
				MyCanvas.LineTo((int) System.Math.Round(GetPointInZoom(GetPointsCount() - 2).X), (int) System.Math.Round(GetPointInZoom(GetPointsCount() - 2).Y));
			}
		}
	}
	public override void Draw(TCanvas MyCanvas)
	{
		int i;
		CAD.Units.CAD.SetDrawShapeMode(this , MyCanvas);
		TPoint[] TestPts = new TPoint[GetPointsCount()];
		for (i = 0; i <= GetPointsCount() - 1; i++)
		TestPts[i] = CAD.Units.CAD.MyPtToPt(GetPointInZoom(i));
		// Every stored point is passed, including the closing duplicate.
		PowerDrawShape(MyCanvas , TestPts , GetPointsCount() , true);
		TestPts = new TPoint[0];
		DrawInfo(MyCanvas);
	}
	public TMyPolygon(DrawingCanvas AOwner): base (AOwner)
	{
	}
	[System.Runtime.InteropServices.ComVisible(false)]
	[CLSCompliant(false)]
	public partial class PolygonClassInfo: TMyPolyLine.PolyLineClassInfo
	{
		public static TMyPolygon.PolygonClassInfo PolygonInstance;
		public PolygonClassInfo()
		{
			FInstanceTypeHandle = typeof(TMyPolygon).TypeHandle;
			// The parent is the polyline info, so polygon info chains through polyline to line.
			FClassParent = TMyPolyLine.PolyLineClassInfo.PolyLineInstance;
		}
		static PolygonClassInfo()
		{
			PolygonInstance = new TMyPolygon.PolygonClassInfo();
		}
		public override object CreateShape(DrawingCanvas AOwner)
		{
			object Result = new TMyPolygon(AOwner);
			return Result;
		}
	}
}

}
