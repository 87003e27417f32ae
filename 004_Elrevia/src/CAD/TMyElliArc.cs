namespace CAD
{
    using System;
    using System.Runtime.CompilerServices;
    using Elrevia.Delphi;
    using Elrevia.Vcl;

    /// <summary>
    /// Elliptic arc on three points: ThePoints[0] is the centre, ThePoints[1] the start point and
    /// ThePoints[2] a point on the end ray. Like GDI's Arc, the curve starts on the start ray and
    /// runs counterclockwise on the screen to where it meets the end ray; a start and end on the
    /// same ray give the whole curve. In amCircle mode the radius is the distance to the start
    /// point. In amEllipse mode that distance is the radius along the start ray, and the distance
    /// to the end point is the radius across it. ArcStyle draws the curve alone (asArc), closed by
    /// its chord (asChord), or closed by two radii as a pie (asSector). The curve follows from the
    /// points alone, so moving, resizing and rotating move the points; a flip mirrors them and
    /// turns the sweep clockwise.
    /// </summary>
    [Elrevia.Delphi.TUnitName("CAD")]
    public class TMyElliArc : TMyShape
    {
        internal TArcMode FArcMode;

        internal TArcStyle FArcStyle;

        [CLSCompliant(false)]
        [System.Runtime.InteropServices.ComVisible(false)]
        public class ElliArcFactory : TMyShape.ShapeClassRef
        {
            public static TMyElliArc.ElliArcFactory Instance;

            public ElliArcFactory()
            {
                this.FInstanceTypeHandle = typeof(TMyElliArc).TypeHandle;
                this.FClassParent = TMyShape.ShapeClassRef.Shared;
            }

            /// <summary>
            /// Creating the shared factory also runs TMyElliArc's static constructor.
            /// </summary>
            static ElliArcFactory()
            {
                TMyElliArc.ElliArcFactory.Instance = new TMyElliArc.ElliArcFactory();
                RuntimeHelpers.RunClassConstructor(typeof(TMyElliArc).TypeHandle);
            }

            public override object CreateShape(DrawingCanvas AOwner)
            {
                object ReferenceCopy = new TMyElliArc(AOwner);
                return ReferenceCopy;
            }
        }

        [System.ComponentModel.Browsable(true)]
        public TArcMode ArcMode
        {
            get
            {
                TArcMode result = FArcMode;
                return result;
            }
            set
            {
                SetArcMode(value);
            }
        }

        [System.ComponentModel.Browsable(true)]
        public TArcStyle ArcStyle
        {
            get
            {
                TArcStyle result = FArcStyle;
                return result;
            }
            set
            {
                SetArcStyle(value);
            }
        }

        internal void SetArcMode(TArcMode Value)
        {
            FArcMode = Value;
        }

        internal void SetArcStyle(TArcStyle Value)
        {
            FArcStyle = Value;
        }

        /// <summary>
        /// The curve for centre C, start point S and end point E, all in zoomed screen units, as
        /// points 5 degrees of the curve's parameter apart. For example, with C (0,0), S (50,0)
        /// and E (0,-50) in amCircle mode, the curve is the quarter circle from (50,0) up to
        /// (0,-50). A start point on the centre gives the centre alone.
        /// </summary>
        internal TPoint[] GetArcPoints(TMyPoint C, TMyPoint S, TMyPoint E)
        {
            double a = Math.Sqrt((S.X - C.X) * (S.X - C.X) + (S.Y - C.Y) * (S.Y - C.Y));
            if (a == 0)
            {
                return new TPoint[1] { CAD.Units.CAD.MyPtToPt(C) };
            }
            // e1 points along the start ray and e2 a quarter turn clockwise on the screen from it,
            // so a growing parameter t turns clockwise.
            double e1x = (S.X - C.X) / a;
            double e1y = (S.Y - C.Y) / a;
            double e2x = -e1y;
            double e2y = e1x;
            double ex = E.X - C.X;
            double ey = E.Y - C.Y;
            double b = FArcMode == TArcMode.amCircle ? a : Math.Sqrt(ex * ex + ey * ey);
            // The end ray's angle from the start ray, then the parameter where it meets the curve.
            double EndRay = Math.Atan2(ex * e2x + ey * e2y, ex * e1x + ey * e1y);
            double EndT = Math.Atan2(a * Math.Sin(EndRay), b * Math.Cos(EndRay));
            // A mirrored arc (flipped on one axis only) sweeps the other way.
            if (FIsFlipHorz != FIsFlipVert)
            {
                if (EndT <= 0)
                    EndT = EndT + 2 * Math.PI;
            }
            else if (EndT >= 0)
            {
                EndT = EndT - 2 * Math.PI;
            }
            int Steps = Math.Max(1, (int)Math.Ceiling(Math.Abs(EndT) / (Math.PI / 36)));
            TPoint[] Result = new TPoint[Steps + 1];
            for (int i = 0; i <= Steps; i++)
            {
                double t = EndT * i / Steps;
                Result[i].X = (int)Math.Round(C.X + a * Math.Cos(t) * e1x + b * Math.Sin(t) * e2x);
                Result[i].Y = (int)Math.Round(C.Y + a * Math.Cos(t) * e1y + b * Math.Sin(t) * e2y);
            }
            return Result;
        }

        /// <summary>
        /// The outline that ArcStyle draws: the curve alone, the curve and its first point again
        /// (the chord), or the centre, the curve and the centre again (the pie).
        /// </summary>
        internal TPoint[] GetOutline(TMyPoint C, TMyPoint S, TMyPoint E)
        {
            TPoint[] Arc = GetArcPoints(C, S, E);
            TPoint[] Result;
            switch (FArcStyle)
            {
                case TArcStyle.asChord:
                    {
                        Result = new TPoint[Arc.Length + 1];
                        Array.Copy(Arc, Result, Arc.Length);
                        Result[Arc.Length] = Arc[0];
                        break;
                    }
                case TArcStyle.asSector:
                    {
                        Result = new TPoint[Arc.Length + 2];
                        Result[0] = CAD.Units.CAD.MyPtToPt(C);
                        Array.Copy(Arc, 0, Result, 1, Arc.Length);
                        Result[Arc.Length + 1] = Result[0];
                        break;
                    }
                default:
                    {
                        Result = Arc;
                        break;
                    }
            }
            return Result;
        }

        /// <summary>
        /// Strokes the outline with the current pen, as an open chain of lines.
        /// </summary>
        internal void DrawOutline(TCanvas MyCanvas, TPoint[] P)
        {
            MyCanvas.MoveTo(P[0].X, P[0].Y);
            for (int i = 1; i < P.Length; i++)
            {
                MyCanvas.LineTo(P[i].X, P[i].Y);
            }
        }

        /// <summary>
        /// Drag preview: the outline moved by the mouse offset. Stored points are not changed.
        /// </summary>
        internal override void Draging(TCanvas MyCanvas, TPoint FromP, TPoint ToP)
        {
            int dX = 0;
            int dY = 0;
            CAD.Units.CAD.GetDxDy(FromP, ToP, ref dX, ref dY);
            TMyPoint[] P = new TMyPoint[3];
            for (int i = 0; i < 3; i++)
            {
                P[i] = this.GetPointInZoom(i);
                P[i].X += dX;
                P[i].Y += dY;
            }
            this.DrawOutline(MyCanvas, this.GetOutline(P[0], P[1], P[2]));
        }

        /// <summary>
        /// Handles on the centre, the start point and the end point are drawn only when the
        /// owner's HotShow is set. The text anchor is always marked.
        /// </summary>
        internal override void DrawHot(TCanvas MyCanvas)
        {
            int PointsCount = this.GetPointsCount();
            for (int i = 0; i < PointsCount; i++)
            {
                if (((DrawingCanvas)this.Owner).HotShow)
                {
                    CAD.Units.CAD.DrawSquare(this, MyCanvas, this.GetPointInZoom(i));
                }
            }
            CAD.Units.CAD.DrawDiamond(this, MyCanvas, this.ZoomedValuePt(this.TextOutPoint), (TColor)0x00FFFF);
        }

        /// <summary>
        /// Rubber band while drawing. After the centre it is the radius line from the centre; after
        /// the start point it is the outline with the mouse as the end point. The mouse still on the
        /// start point draws nothing, so the erase right after that click matches the draw before
        /// it.
        /// </summary>
        internal override void Drawing(TCanvas MyCanvas, TPoint FromP, TPoint ToP)
        {
            if (this.GetPointsCount() < 2)
            {
                MyCanvas.MoveTo(FromP.X, FromP.Y);
                MyCanvas.LineTo(ToP.X, ToP.Y);
            }
            else if (FromP.X != ToP.X || FromP.Y != ToP.Y)
            {
                this.DrawOutline(MyCanvas, this.GetOutline(this.GetPointInZoom(0), this.GetPointInZoom(1), CAD.Units.CAD.PtToMyPt(ToP)));
            }
        }

        /// <summary>
        /// Returns the index of the handle under APoint, or -1 if none, and keeps it in
        /// SelectedHotId for the resize code. When handles overlap, the last index wins.
        /// </summary>
        internal override int InWhichHot(TPoint APoint)
        {
            this.SelectedHotId = -1;
            int PointsCount = this.GetPointsCount();
            for (int i = 0; i < PointsCount; i++)
            {
                TPoint HotPoint = CAD.Units.CAD.MyPtToPt(this.GetPointInZoom(i));
                if (Elrevia.Vcl.Units.Types.PtInRect(CAD.Units.CAD.ExpandRect(CAD.Units.CAD.PtToARect(HotPoint, HotPoint), ((DrawingCanvas)this.Owner).HotSize), APoint))
                {
                    this.SelectedHotId = i;
                }
            }
            return this.SelectedHotId;
        }

        /// <summary>
        /// A chord or a pie is hit anywhere inside its filled outline. A plain arc is hit within 8
        /// pixels of the curve, the same band as a line.
        /// </summary>
        internal override bool IsClickedMe(TCanvas MyCanvas, TPoint APoint)
        {
            bool result = false;
            TPoint[] P = this.GetOutline(this.GetPointInZoom(0), this.GetPointInZoom(1), this.GetPointInZoom(2));
            if (FArcStyle == TArcStyle.asArc)
            {
                for (int i = 0; i < P.Length - 1; i++)
                {
                    double dX = P[i + 1].X - P[i].X;
                    double dY = P[i + 1].Y - P[i].Y;
                    double Length2 = dX * dX + dY * dY;
                    // The nearest point of the segment, as a fraction of its length from P[i].
                    double t = Length2 == 0 ? 0 : ((APoint.X - P[i].X) * dX + (APoint.Y - P[i].Y) * dY) / Length2;
                    t = Math.Max(0, Math.Min(1, t));
                    double NearX = P[i].X + t * dX - APoint.X;
                    double NearY = P[i].Y + t * dY - APoint.Y;
                    if (NearX * NearX + NearY * NearY <= 64)
                    {
                        result = true;
                    }
                }
            }
            else
            {
                uint Region = Elrevia.Vcl.Units.Windows.CreatePolygonRgn(P, P.Length, 2);
                result = (int)Elrevia.Vcl.Units.Windows.PtInRegion(Region, APoint.X, APoint.Y) != 0;
                Elrevia.Vcl.Units.Windows.DeleteObject(Region);
            }
            return result;
        }

        /// <summary>
        /// Finished once the third click has stored the end point.
        /// </summary>
        internal override bool IsDrawingFinished(TMouseButton Button, TPoint msMovPt)
        {
            bool result = this.GetPointsCount() == 3;
            return result;
        }

        /// <summary>
        /// Rotation preview around ACp; only the drawn outline turns.
        /// </summary>
        internal override void Rotating(TCanvas MyCanvas, TMyPoint ACp, [Elrevia.Delphi.Extended] double dAngle)
        {
            TMyPoint[] P = new TMyPoint[3];
            for (int i = 0; i < 3; i++)
            {
                P[i] = CAD.Units.CAD.RotateAPoint(this.GetPointInZoom(i), ACp, (float)dAngle);
            }
            this.DrawOutline(MyCanvas, this.GetOutline(P[0], P[1], P[2]));
        }

        /// <summary>
        /// Commits a handle drag: the grabbed point moves by the mouse offset, which is in zoomed
        /// screen units and is stored unzoomed.
        /// </summary>
        internal override void SizeChangeValue(TMyPoint FromP, TMyPoint ToP)
        {
            base.SizeChangeValue(FromP, ToP);
            this.PointAddXY(this.SelectedHotId, ToP.X - FromP.X, ToP.Y - FromP.Y);
            this.CenterPoint = this.ComputeCenterPoint();
        }

        /// <summary>
        /// Live preview of a handle drag, drawn from zoomed copies of the points.
        /// </summary>
        internal override void Sizing(TCanvas MyCanvas, TPoint FromP, TPoint ToP)
        {
            int dX = 0;
            int dY = 0;
            CAD.Units.CAD.GetDxDy(FromP, ToP, ref dX, ref dY);
            TMyPoint[] P = new TMyPoint[3];
            for (int i = 0; i < 3; i++)
            {
                P[i] = this.GetPointInZoom(i);
            }
            P[this.SelectedHotId].X += dX;
            P[this.SelectedHotId].Y += dY;
            this.DrawOutline(MyCanvas, this.GetOutline(P[0], P[1], P[2]));
        }

        /// <summary>
        /// An arc draws its curve with the pen only; a chord or a pie is filled and outlined like
        /// the other closed shapes.
        /// </summary>
        public override void Draw(TCanvas MyCanvas)
        {
            CAD.Units.CAD.SetDrawShapeMode(this, MyCanvas);
            TPoint[] Outline = this.GetOutline(this.GetPointInZoom(0), this.GetPointInZoom(1), this.GetPointInZoom(2));
            if (FArcStyle == TArcStyle.asArc)
            {
                this.DrawOutline(MyCanvas, Outline);
            }
            else
            {
                this.PowerDrawShape(MyCanvas, Outline, Outline.Length, true);
            }
            this.DrawInfo(MyCanvas);
        }

        public override void AssignAShape(TMyShape Source)
        {
            base.AssignAShape(Source);
            if (!object.Equals(this, Source))
            {
                FArcMode = ((TMyElliArc)Source).ArcMode;
                FArcStyle = ((TMyElliArc)Source).ArcStyle;
            }
        }

        /// <summary>
        /// Reads the two bytes that SaveToStream writes after the base shape data: the arc mode,
        /// then the arc style.
        /// </summary>
        public override void LoadFromStream(TStream AStream)
        {
            byte b = 0;
            base.LoadFromStream(AStream);
            AStream.ReadBuffer(ref b, 1);
            FArcMode = (TArcMode)b;
            AStream.ReadBuffer(ref b, 1);
            FArcStyle = (TArcStyle)b;
        }

        public override void SaveToStream(TStream AStream)
        {
            byte b;
            base.SaveToStream(AStream);
            b = (byte)FArcMode;
            AStream.WriteBuffer(b, 1);
            b = (byte)FArcStyle;
            AStream.WriteBuffer(b, 1);
        }

        public TMyElliArc(DrawingCanvas AOwner) : base(AOwner)
        {
            FArcMode = TArcMode.amCircle;
            FArcStyle = TArcStyle.asArc;
        }

        static TMyElliArc()
        {
            RuntimeHelpers.RunClassConstructor(typeof(CAD.Units.CAD).TypeHandle);
        }
    }
}
