/*
 * Holds a polyline shape made of stored points, with optional arrowheads at either end. Every
 * drawing and hit test reads the points in zoomed coordinates through GetPointInZoom and joins
 * each point to the next one. InWhichHot records the vertex under the mouse in SelectedHotId, and
 * Sizing and SizeChangeValue then act on that vertex. Arrow settings start as copies of the owning
 * canvas's settings. They are written to the stream after the base shape data and read back in the
 * same order.
 */
using System;
using System.Runtime.InteropServices;
using Elrevia.Vcl;
using Elrevia.Delphi;
using Elrevia.Delphi.Units;

namespace CAD
{
	public partial class TMyLine : TMyShape
	{
		/// <summary>
		/// Arrowhead half-angle in degrees. DrawTriangle converts it to radians, so 30 becomes
		/// 30·π/180 ≈ 0.5236.
		/// </summary>
		internal int FArrowAngle;
		/// <summary>
		/// Arrowhead length in unzoomed units. DrawTriangle multiplies it by the canvas zoom and
		/// rounds, so 10 at zoom 1.5 gives 15.
		/// </summary>
		internal byte FArrowLength;
		/// <summary>
		/// Distance passed to SplitLine, which moves the arrow tip along the end segment before the
		/// triangle is built.
		/// </summary>
		internal byte FArrowOffset;
		internal TArrowStyle FArrowStyle;

		/// <summary>
		/// Previews a move by drawing every segment shifted by the dx/dy that GetDxDy derives from
		/// the two mouse points. The loop stops at count−2 because segment i needs point i+1, so a
		/// line with fewer than two points draws nothing.
		/// </summary>
		internal override void  Draging(TCanvas MyCanvas, TPoint FromP, TPoint ToP)
		{
			{
				int APointIndex, tempFor1;
				int dx = 0, dy = 0;
				CAD.Units.CAD.GetDxDy(FromP, ToP, ref dx, ref dy);
				tempFor1 = GetPointsCount() - 2;
				for (APointIndex = 0; APointIndex <= tempFor1; APointIndex++)
				{
					// A checked cast throws OverflowException if a shifted coordinate falls
					// outside the int range.
					MyCanvas.MoveTo(checked((int) Math.Round(GetPointInZoom(APointIndex).X + dx)), checked((int) Math.Round(GetPointInZoom(APointIndex).Y + dy)));
					MyCanvas.LineTo(checked((int) Math.Round(GetPointInZoom(APointIndex + 1).X + dx)), checked((int) Math.Round(GetPointInZoom(APointIndex + 1).Y + dy)));
				}
			}
		}

		/// <summary>
		/// Draws only while the owner's HotShow is set. It puts a square on every vertex and a
		/// yellow diamond at the zoomed TextOutPoint.
		/// </summary>
		internal override void  DrawHot(TCanvas MyCanvas)
		{
			if (((DrawingCanvas) Owner).HotShow)
			{
				int APointIndex, tempFor1;

				tempFor1 = GetPointsCount() - 1;
				for (APointIndex = 0; APointIndex <= tempFor1; APointIndex++)
					CAD.Units.CAD.DrawSquare((TMyShape) this, MyCanvas, GetPointInZoom(APointIndex));
				CAD.Units.CAD.DrawDiamond((TMyShape) this, MyCanvas, ZoomedValuePt( this.TextOutPoint), TColor.clYellow);
			}
		}
		
		/// <summary>
		/// Rubber-band feedback while a line is being created. It draws one straight segment
		/// between the two screen points and does not read the stored points.
		/// </summary>
		internal override void  Drawing(TCanvas MyCanvas, TPoint FromP, TPoint ToP)
		{
			MyCanvas.MoveTo(FromP.X, FromP.Y);
			MyCanvas.LineTo(ToP.X, ToP.Y);
		}

		/// <summary>
		/// b is the end that gets the arrow and a is its neighbour, which sets the direction. b is
		/// first replaced by the start point SplitLine returns for ArrowOffset. GetTriangle then
		/// builds the two base corners from that tip, the angle in radians and the zoomed length.
		/// The tip and both corners are filled as one polygon.
		/// </summary>
		internal void  DrawTriangle(TCanvas MyCanvas, TMyPoint b, TMyPoint a)
		{
			TwoPoint tp;
			TwoPoint tp2;
			tp2 = CAD.Units.CAD.SplitLine(b, a, this.ArrowOffset);
			b = tp2.StartPoint;

			tp = CAD.Units.CAD.GetTriangle(b, a, (float) (ArrowAngle * Math.PI / 180), (byte)Math.Round((uint)ArrowLength * ((DrawingCanvas)Owner).Zoom));

			TPoint[] Vertices = {CAD.Units.CAD.MyPtToPt(b), CAD.Units.CAD.MyPtToPt(tp.StartPoint), CAD.Units.CAD.MyPtToPt(tp.EndPoint) };
			MyCanvas.Polygon(Vertices);
		}

		/// <summary>
		/// Resets SelectedHotId to −1, then tests each vertex against a one-point rect expanded by
		/// the owner's HotSize. The loop does not break, so when hot zones overlap the highest
		/// matching index wins. The result is −1 when no vertex is hit.
		/// </summary>
		internal override int  InWhichHot(TPoint APoint)
		{
			SelectedHotId = - 1;
			TRect r = new TRect();
			int tempFor1 = GetPointsCount() - 1;
			for (int PointIndex = 0; PointIndex <= tempFor1; PointIndex++)
			{
				r = CAD.Units.CAD.PtToARect(CAD.Units.CAD.MyPtToPt(GetPointInZoom(PointIndex)), CAD.Units.CAD.MyPtToPt(GetPointInZoom(PointIndex)));
				if (Elrevia.Vcl.Units.Types.PtInRect(CAD.Units.CAD.ExpandRect(r, ((DrawingCanvas) Owner).HotSize), APoint))
					SelectedHotId = PointIndex;
			}
			int result = SelectedHotId;
			return result;
		}
		/// <summary>
		/// Returns true at the first segment within about 8 pixels of APoint. A vertical segment
		/// gets its rect widened 8 px left and right, and a horizontal one 8 px up and down. A
		/// diagonal segment must contain the point inside its unexpanded bounding rect and then
		/// pass the distance test below.
		/// </summary>
		internal override bool  IsClickedMe(TCanvas MyCanvas, TPoint APoint)
		{
			bool result;
			int PointIndex;
			TPoint P1, P2;
			result = false;
			for (PointIndex = 0; PointIndex <= GetPointsCount() - 2; PointIndex++)
			{
				P1 = CAD.Units.CAD.MyPtToPt(GetPointInZoom(PointIndex));
				P2 = CAD.Units.CAD.MyPtToPt(GetPointInZoom(PointIndex + 1));
				if (P2.X == P1.X)
				{
					if (Elrevia.Vcl.Units.Types.PtInRect(Elrevia.Vcl.Units.Types.Rect(Elrevia.Vcl.Units.Math.Min(P1.X, P2.X) - 8, Elrevia.Vcl.Units.Math.Min(P1.Y, P2.Y), Elrevia.Vcl.Units.Math.Max(P1.X, P2.X) + 8, Elrevia.Vcl.Units.Math.Max(P1.Y, P2.Y)), APoint))
					{
						result = true;
						break;
					}
				}
				else if (P2.Y == P1.Y)
				{
					if (Elrevia.Vcl.Units.Types.PtInRect(Elrevia.Vcl.Units.Types.Rect(Elrevia.Vcl.Units.Math.Min(P1.X, P2.X), Elrevia.Vcl.Units.Math.Min(P1.Y, P2.Y) - 8, Elrevia.Vcl.Units.Math.Max(P1.X, P2.X), Elrevia.Vcl.Units.Math.Max(P1.Y, P2.Y) + 8), APoint))
					{
						result = true;
						break;
					}
				}
				else if (Elrevia.Vcl.Units.Types.PtInRect(Elrevia.Vcl.Units.Types.Rect(Elrevia.Vcl.Units.Math.Min(P1.X, P2.X), Elrevia.Vcl.Units.Math.Min(P1.Y, P2.Y), Elrevia.Vcl.Units.Math.Max(P1.X, P2.X), Elrevia.Vcl.Units.Math.Max(P1.Y, P2.Y)), APoint))
				{
					// For the diagonal case, solve along the longer axis so the slope stays at or
					// below 1. For example, P1=(0,0), P2=(100,50) and APoint=(40,25) give a line Y
					// of 0.5·40=20, and 25 lies in [12,28], so it is a hit. Neither divisor can be
					// zero, because vertical and horizontal segments were handled earlier.
					if (Math.Abs(P2.X - P1.X) > Math.Abs(P2.Y - P1.Y))
					{
						if (APoint.Y <= (((double) (P2.Y - P1.Y) / (double) (P2.X - P1.X)) * (APoint.X - P1.X)) + P1.Y + 8d && APoint.Y >= (((double) (P2.Y - P1.Y) / (double) (P2.X - P1.X)) * (APoint.X - P1.X)) + P1.Y - 8d)
						{
							result = true;
							break;
						}
					}
					else if (APoint.X <= (((double) (P2.X - P1.X) / (double) (P2.Y - P1.Y)) * (APoint.Y - P1.Y)) + P1.X + 8d && APoint.X >= (((double) (P2.X - P1.X) / (double) (P2.Y - P1.Y)) * (APoint.Y - P1.Y)) + P1.X - 8d)
					{
						result = true;
						break;
					}
				}
			}
			return result;
		}
		/// <summary>
		/// Creation ends as soon as two points exist. The button and mouse position do not affect
		/// the result.
		/// </summary>
		internal override bool  IsDrawingFinished(TMouseButton Button, TPoint msMovPt)
		{
			bool result = GetPointsCount() == 2;
			
			return result;
		}

		/// <summary>
		/// Previews a rotation by turning each zoomed point about ACp by dAngle. Each point from
		/// index 1 on is joined back to the previous rotated point, which is why the points are
		/// kept in AArr. Math.Max keeps the array size from going negative.
		/// </summary>
		internal override void  Rotating(TCanvas MyCanvas, TMyPoint ACp, [Elrevia.Delphi.Extended] double dAngle)
		{
            int PointIndex, tempFor1;
			TPoint[] AArr = new TPoint[Math.Max(GetPointsCount(), 0)];
            tempFor1 = GetPointsCount() - 1;
			for (PointIndex = 0; PointIndex <= tempFor1; PointIndex++)
			{
				AArr[PointIndex] = CAD.Units.CAD.MyPtToPt(CAD.Units.CAD.RotateAPoint(GetPointInZoom(PointIndex), ACp, (float) dAngle));
                if (PointIndex >= 1)
				{
					MyCanvas.MoveTo(AArr[PointIndex].X, AArr[PointIndex].Y);
					MyCanvas.LineTo(AArr[PointIndex - 1].X, AArr[PointIndex - 1].Y);
				}
			}
			AArr = new TPoint[0];
		}

		internal void  SetArrowAngle([In()] int Value)
		{
			FArrowAngle = Value;
		}
		
		internal void  SetArrowLength([In()] byte Value)
		{
			FArrowLength = Value;
		}
		
		internal void  SetArrowOffset([In()] byte Value)
		{
			FArrowOffset = Value;
		}
		
		internal void  SetArrowStyle([In()] TArrowStyle Value)
		{
			FArrowStyle = Value;
		}

		/// <summary>
		/// Moves the vertex chosen earlier by InWhichHot by the mouse delta. For a rule line it
		/// then recomputes the angle and length text from points 0 and 1. Atan returns values in
		/// (−π/2, π/2), so (0,0)→(10,10) gives π/4, and the reversed direction gives π/4 as well.
		/// An equal X is handled separately as π/2 to avoid dividing by zero.
		/// </summary>
		internal override void  SizeChangeValue(TMyPoint FromP, TMyPoint ToP)
		{
			base.SizeChangeValue(FromP, ToP);
			TMyPoint p0;
			TMyPoint p1;
			PointAddXY(SelectedHotId, ToP.X - FromP.X, ToP.Y - FromP.Y);
			if (this is TMyRuleLine)
			{
                p0 = GetPoint(0);
				p1 = GetPoint(1);
                float my;
				if ((p1.X - p0.X) == 0)
				{
 					FAngle = (float)Math.PI / 2; 
                    FInfo = Elrevia.Vcl.Units.SysUtils.Trim(GetLengthByUnit(CAD.Units.CAD.MyPtToPt(p0), CAD.Units.CAD.MyPtToPt(p1)));
				}
                else
                {
                    my = (p1.Y - p0.Y) / (p1.X - p0.X);
                    FAngle = (float)Math.Atan(my);
                    FInfo = Elrevia.Vcl.Units.SysUtils.Trim(GetLengthByUnit(CAD.Units.CAD.MyPtToPt(p0), CAD.Units.CAD.MyPtToPt(p1)));

                 }
			}
			// The centre must follow the moved vertex, because later rotation and hot drawing use
			// it.
			CenterPoint = ComputeCenterPoint();
		}
		
		/// <summary>
		/// Draws the two segments that touch the selected vertex: the vertex moves by dx/dy and its
		/// neighbours stay fixed. The first vertex has no previous segment and the last has no next
		/// one, so each side is guarded separately.
		/// </summary>
		internal override void  Sizing(TCanvas MyCanvas, TPoint FromP, TPoint ToP)
		{
			int dx = 0, dy = 0;
			CAD.Units.CAD.GetDxDy(FromP, ToP, ref dx, ref dy);
			if (SelectedHotId - 1 >= 0)
			{
				MyCanvas.MoveTo(checked((int) Math.Round(GetPointInZoom(SelectedHotId).X + dx)), checked((int) Math.Round(GetPointInZoom(SelectedHotId).Y + dy)));
				MyCanvas.LineTo(checked((int) Math.Round(GetPointInZoom(SelectedHotId - 1).X)), checked((int) Math.Round(GetPointInZoom(SelectedHotId - 1).Y)));
			}
			if (SelectedHotId + 1 < GetPointsCount())
			{
				MyCanvas.MoveTo(checked((int) Math.Round(GetPointInZoom(SelectedHotId).X + dx)), checked((int) Math.Round(GetPointInZoom(SelectedHotId).Y + dy)));
				MyCanvas.LineTo(checked((int) Math.Round(GetPointInZoom(SelectedHotId + 1).X)), checked((int) Math.Round(GetPointInZoom(SelectedHotId + 1).Y)));
			}
		}

		/// <summary>
		/// Takes its arrow offset, length, angle and style from the owning canvas, so new lines
		/// follow the canvas's current arrow settings.
		/// </summary>
		public TMyLine(DrawingCanvas AOwner):base(AOwner)
		{
			if (Owner is DrawingCanvas)
			{
				ArrowOffset = AOwner.ArrowOffset;
				ArrowLength = AOwner.ArrowLength;
				ArrowAngle = AOwner.ArrowAngle;
				ArrowStyle = AOwner.ArrowStyle;
			}
		}

		/// <summary>
		/// Base data is copied first, then arrow length, angle and style. Both casts throw
		/// InvalidCastException if Source is not a TMyLine.
		/// </summary>
		public override void  AssignAShape(TMyShape Source)
		{
			base.AssignAShape(Source);
			if (!this.Equals(Source))
			{
                this.ArrowLength = ((TMyLine)((TMyLine)Source)).ArrowLength;
				this.ArrowAngle = ((TMyLine)((TMyLine) Source)).ArrowAngle;
				this.ArrowStyle = ((TMyLine)((TMyLine) Source)).ArrowStyle;
			}
		}
		
		/// <summary>
		/// Sets the shape drawing mode and pen, then draws the segments. It switches to triangle
		/// mode for the arrowheads and restores shape mode before DrawInfo. ALeft puts the arrow on
		/// the last point and ARight on the first, and ADouble draws both. Any other style draws no
		/// arrow.
		/// </summary>
		public override void  Draw(TCanvas MyCanvas)
		{
			int PointIndex, tempFor1;
			uint PenSize = default(uint), PenColor = default(uint);
			CAD.Units.CAD.SetDrawShapeMode(this, MyCanvas);
			SetPS(MyCanvas, FPen.Style, FPen.Color, FPen.Width, ref PenSize, ref PenColor);
			tempFor1 = GetPointsCount() - 2;
			for (PointIndex = 0; PointIndex <= tempFor1; PointIndex++)
				CAD.Units.CAD.LineDraw((TMyShape) this, MyCanvas, GetPointInZoom(PointIndex), GetPointInZoom(PointIndex + 1));
			CAD.Units.CAD.SetDrawTriangleMode(this, MyCanvas);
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
			CAD.Units.CAD.SetDrawShapeMode(this, MyCanvas);
			DrawInfo(MyCanvas);
		}
		
		/// <summary>
		/// Only objects whose runtime type name is exactly TMyRuleLine or TMyLine get a value,
		/// which is also stored in Info. It is the length between the first two zoomed points. Any
		/// other type gets null.
		/// </summary>
		public override string  GetInfo()
		{
			string result = default(string);
			if (this.GetType().Name == "TMyRuleLine" || this.GetType().Name == "TMyLine")
			{
				result = Info=GetLengthByUnit(CAD.Units.CAD.MyPtToPt(GetPointInZoom(0)), CAD.Units.CAD.MyPtToPt(GetPointInZoom(1)));
			}
			return result;
		}

		/// <summary>
		/// Runs the same 8-pixel hit test as IsClickedMe. On a hit it reports the index of the
		/// second point of the segment that was hit, so a hit between points 1 and 2 gives 2. On a
		/// miss the index is −1.
		/// </summary>
		public bool IsClickedMeBeforeWhichPoint(ref int BeforeWhichPointID, TPoint APoint)
		{
			int PointIndex;
			TPoint P1, P2;
			bool result = false;
			BeforeWhichPointID = - 1;
			for (PointIndex = 0; PointIndex <= GetPointsCount() - 2; PointIndex++)
			{
				P1 = CAD.Units.CAD.MyPtToPt(GetPointInZoom(PointIndex));
				P2 = CAD.Units.CAD.MyPtToPt(GetPointInZoom(PointIndex + 1));
                BeforeWhichPointID = PointIndex + 1;
                if (P2.X == P1.X)
				{
					if (Elrevia.Vcl.Units.Types.PtInRect(Elrevia.Vcl.Units.Types.Rect(Elrevia.Vcl.Units.Math.Min(P1.X, P2.X) - 8, Elrevia.Vcl.Units.Math.Min(P1.Y, P2.Y), Elrevia.Vcl.Units.Math.Max(P1.X, P2.X) + 8, Elrevia.Vcl.Units.Math.Max(P1.Y, P2.Y)), APoint))
					{
						result = true;
						break;
					}
				}
				else if (P2.Y == P1.Y)
				{
					if (Elrevia.Vcl.Units.Types.PtInRect(Elrevia.Vcl.Units.Types.Rect(Elrevia.Vcl.Units.Math.Min(P1.X, P2.X), Elrevia.Vcl.Units.Math.Min(P1.Y, P2.Y) - 8, Elrevia.Vcl.Units.Math.Max(P1.X, P2.X), Elrevia.Vcl.Units.Math.Max(P1.Y, P2.Y) + 8), APoint))
					{
						result = true;
						break;
					}
				}
				else if (Elrevia.Vcl.Units.Types.PtInRect(Elrevia.Vcl.Units.Types.Rect(Elrevia.Vcl.Units.Math.Min(P1.X, P2.X), Elrevia.Vcl.Units.Math.Min(P1.Y, P2.Y), Elrevia.Vcl.Units.Math.Max(P1.X, P2.X), Elrevia.Vcl.Units.Math.Max(P1.Y, P2.Y)), APoint))
				{
					if (Math.Abs(P2.X - P1.X) > Math.Abs(P2.Y - P1.Y))
					{
						if (APoint.Y <= (((double) (P2.Y - P1.Y) / (double) (P2.X - P1.X)) * (APoint.X - P1.X)) + P1.Y + 8d && APoint.Y >= (((double) (P2.Y - P1.Y) / (double) (P2.X - P1.X)) * (APoint.X - P1.X)) + P1.Y - 8d)
						{
							result = true;
							break;
						}
					}
					else if (APoint.X <= (((double) (P2.X - P1.X) / (double) (P2.Y - P1.Y)) * (APoint.Y - P1.Y)) + P1.X + 8d && APoint.X >= (((double) (P2.X - P1.X) / (double) (P2.Y - P1.Y)) * (APoint.Y - P1.Y)) + P1.X - 8d)
					{
						result = true;
						break;
					}
				}
			}
			if (!(result))
                BeforeWhichPointID = - 1;
			return result;
		}
		
		/// <summary>
		/// The read order must match SaveToStream exactly: base data, a 4-byte angle, then one byte
		/// each for length, offset and style.
		/// </summary>
		public override void  LoadFromStream(TStream AStream)
		{
			byte b = default(byte);
			int i = default(int);
			base.LoadFromStream(AStream);
			AStream.ReadBuffer(ref i, 4);
			FArrowAngle = i;
			AStream.ReadBuffer(ref b, 1);
			FArrowLength = b;
			AStream.ReadBuffer(ref b, 1);
			FArrowOffset = b;
			AStream.ReadBuffer(ref b, 1);
			FArrowStyle = (CAD.TArrowStyle) b;
		}

		public override void  SaveToStream(TStream AStream)
		{

			int i;
			byte b;
			base.SaveToStream(AStream);
			i = FArrowAngle;
			AStream.WriteBuffer(i, 4);
			b = (byte) FArrowLength;
			AStream.WriteBuffer(b, 1);
			b = (byte) FArrowOffset;
			AStream.WriteBuffer(b, 1);
			b = (byte) FArrowStyle;
			AStream.WriteBuffer(b, 1);
		}

		/// <summary>
		/// The setters route through the Set methods, which only store the value and do not redraw.
		/// </summary>
		[System.ComponentModel.Browsable(true)]
		public int ArrowAngle
		{
			get
			{
				int result = FArrowAngle;
				return result;
			}
			set
			{
				SetArrowAngle(value);
			}
		}

		[System.ComponentModel.Browsable(true)]
		public byte ArrowLength
		{
			get
			{
				byte result = FArrowLength;
				return result;
			}
			set
			{
				SetArrowLength(value);
			}
		}
		
		[System.ComponentModel.Browsable(true)]
		public byte ArrowOffset
		{
			get
			{
				byte result = FArrowOffset;
				return result;
			}
			set
			{
				SetArrowOffset(value);
			}
		}

		[System.ComponentModel.Browsable(true)]
		public TArrowStyle ArrowStyle
		{
			get
			{
				TArrowStyle result = FArrowStyle;
				return result;
			}
			set
			{
				SetArrowStyle(value);
			}
		}
		/// <summary>
		/// Class-reference object for TMyLine. The static constructor creates the single Instance
		/// and forces TMyLine's static initialisation. CreateShape returns a new TMyLine bound to
		/// the given canvas.
		/// </summary>
		[System.CLSCompliant(false)]
		[System.Runtime.InteropServices.ComVisible(false)]
		public class LineClassInfo:TMyShape.ShapeClassRef {
			public static LineClassInfo Instance;

			public LineClassInfo(): base()
			{
				FInstanceTypeHandle = typeof(TMyLine).TypeHandle;
				FClassParent = TMyShape.ShapeClassRef.Shared;
			}
			
			static LineClassInfo()
			{
				Instance = new TMyLine.LineClassInfo();
				System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof( TMyLine).TypeHandle);
			}
			public override object CreateShape(DrawingCanvas AOwner)
			{
				object result = new TMyLine(AOwner);
				return result;
			}
		}
		
		/// <summary>
		/// Forces the CAD unit's static initialisation before TMyLine is first used.
		/// </summary>
		static TMyLine()
		{
		System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof( CAD.Units.CAD).TypeHandle);
		}
	}
}
