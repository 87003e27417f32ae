/*
 * Defines a four-corner rectangle shape that a drawing canvas creates through a nested factory and
 * then draws, hit-tests, drags, rotates and resizes. The corners are kept in ThePoints in unzoomed
 * coordinates. Methods that render scale them with GetPointInZoom and convert them with MyPtToPt
 * before calling DrawRectangle or PowerDrawShape. AddPointByMouse fills all four corners from two
 * clicks, and IsDrawingFinished reports completion once four exist. Resizing depends on InWhichHot
 * having first set SelectedHotId. Sizing only previews the new outline, while SizeChangeValue
 * writes the result back into ThePoints and recomputes CenterPoint.
 */
namespace CAD
{
    using System;
    using System.Runtime.CompilerServices;
    using Elrevia.Delphi;
    using Elrevia.Vcl;

    [Elrevia.Delphi.TUnitName("CAD")]
    public class TMyRectangle : TMyShape
    {
        /// <summary>
        /// Factory class reference that lets the canvas build a TMyRectangle without naming the
        /// type. It records the instance type handle and links to the shared base shape reference
        /// as its parent.
        /// </summary>
        [CLSCompliant(false)]
        [System.Runtime.InteropServices.ComVisible(false)]
        public class RectangleFactory : TMyShape.ShapeClassRef
        {
            public RectangleFactory()
            {
                this.FInstanceTypeHandle = typeof(TMyRectangle).TypeHandle;
                this.FClassParent = TMyShape.ShapeClassRef.Shared;
            }

            /// <summary>
            /// Creates the single Instance when the factory type is first touched. It also forces
            /// TMyRectangle's own static constructor to run, so that the CAD unit it depends on is
            /// initialised before any shape is built.
            /// </summary>
            static RectangleFactory()
            {
                TMyRectangle.RectangleFactory.Instance = new TMyRectangle.RectangleFactory();
                RuntimeHelpers.RunClassConstructor(typeof(TMyRectangle).TypeHandle);
            }

            /// <summary>
            /// Returns a new rectangle whose owner is the given canvas. The result is typed as
            /// object, as the base signature requires.
            /// </summary>
            public override object CreateShape(DrawingCanvas AOwner)
            {
                object ReferenceCopy = new TMyRectangle(AOwner);
                return ReferenceCopy;
            }

            public static TMyRectangle.RectangleFactory Instance;
        }

        /// <summary>
        /// Draws a drag preview without moving the shape. Each zoomed corner is shifted on screen
        /// by the offset that GetDxDy derives from FromP and ToP. The negative-count guard keeps
        /// the array length at zero or more.
        /// </summary>
        internal override void Draging(TCanvas MyCanvas, Elrevia.Vcl.TPoint FromP, Elrevia.Vcl.TPoint ToP)
        {
            int dX = 0;
            int dY = 0;
            CAD.Units.CAD.GetDxDy(FromP, ToP, ref dX, ref dY);
            int PointsCount = this.GetPointsCount();
            Elrevia.Vcl.TPoint[] TempPoints = new Elrevia.Vcl.TPoint[PointsCount >= 0 ? PointsCount : 0];
            for (int i = 0; i < PointsCount; i++)
            {
                TempPoints[i] = CAD.Units.CAD.MyPtToPt(this.GetPointInZoom(i));
                TempPoints[i].X += dX;
                TempPoints[i].Y += dY;
            }
            this.DrawRectangle(MyCanvas, TempPoints);
        }

        /// <summary>
        /// Hot squares appear at the corners only when the owning canvas has HotShow set. The
        /// diamond at the zoomed text anchor is drawn in every case.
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
        /// During first placement the outline is an axis-aligned rectangle spanning the two mouse
        /// points, drawn directly with no stored corners.
        /// </summary>
        internal override void Drawing(TCanvas MyCanvas, Elrevia.Vcl.TPoint FromP, Elrevia.Vcl.TPoint ToP)
        {
            MyCanvas.Rectangle(FromP.X, FromP.Y, ToP.X, ToP.Y);
        }

        /// <summary>
        /// Needs at least four points. It traces 0→1→2→3 and then returns to 0 to close the
        /// outline.
        /// </summary>
        internal void DrawRectangle(TCanvas MyCanvas, Elrevia.Vcl.TPoint[] P)
        {
            MyCanvas.MoveTo(P[0].X, P[0].Y);
            MyCanvas.LineTo(P[1].X, P[1].Y);
            MyCanvas.LineTo(P[2].X, P[2].Y);
            MyCanvas.LineTo(P[3].X, P[3].Y);
            MyCanvas.LineTo(P[0].X, P[0].Y);
        }

        /// <summary>
        /// Builds two lines of text giving the horizontal leg m and the vertical leg n of the
        /// rectangle between the two points. The shared corner takes X from ToPt and Y from FromPt,
        /// so From→Corner is the width and To→Corner is the height.
        /// </summary>
        internal override string GetLengthByUnit(Elrevia.Vcl.TPoint FromPt, Elrevia.Vcl.TPoint ToPt)
        {
            string result = null;
            TMyPoint FromMyPt = CAD.Units.CAD.PtToMyPt(FromPt);
            TMyPoint ToMyPt = CAD.Units.CAD.PtToMyPt(ToPt);
            TMyPoint Corner = new TMyPoint();
            Corner.X = ToPt.X;
            Corner.Y = FromPt.Y;
            // The canvas ratio divided by the zoom converts on-screen lengths to drawing lengths.
            // For example, Ratio 2 at Zoom 4 gives 0.5, so 100 px shown becomes 50.
            double Scale = ((DrawingCanvas)this.Owner).Ratio / ((DrawingCanvas)this.Owner).Zoom;
            // A pixel length times 25.4 / PixelsPerInch gives a length in millimetres. For
            // example, 192 px at 96 ppi gives 50.8.
            double LengthM = CAD.Units.CAD.GetLengthinPixel(FromMyPt, Corner) * 25.4 / Elrevia.Vcl.Units.Forms.Screen.PixelsPerInch;
            double LengthN = CAD.Units.CAD.GetLengthinPixel(ToMyPt, Corner) * 25.4 / Elrevia.Vcl.Units.Forms.Screen.PixelsPerInch;
            TUnits Unit = ((DrawingCanvas)this.Owner).TheUNIT;
            switch (Unit)
            {
                // The units that follow divide millimetres by 10, 100 or 1000, or by 25.4 for
                // inches. For example, 50.8 mm at Scale 1 becomes 5.08 cm or 2.00 in. A unit
                // outside these cases leaves result null.
                case TUnits.mm:
                    {
                        result = "m=" + Elrevia.Vcl.Units.SysUtils.Format("%9.2f", new object[] { Scale * LengthM }) + " mm";
                        result = string.Concat(new string[]
                        {
                            result,
                            "\r",
                            "n=",
                            Elrevia.Vcl.Units.SysUtils.Format("%9.2f", new object[] { Scale * LengthN }),
                            "mm"
                        });
                        break;
                    }
                case TUnits.cm:
                    {
                        result = "m=" + Elrevia.Vcl.Units.SysUtils.Format("%9.2f", new object[] { Scale * LengthM / 10.0 }) + " cm";
                        result = string.Concat(new string[]
                        {
                            result,
                            "\r",
                            "n=",
                            Elrevia.Vcl.Units.SysUtils.Format("%9.2f", new object[] { Scale * LengthN / 10.0 }),
                            "cm"
                        });
                        break;
                    }
                case TUnits.dm:
                    {
                        result = "m=" + Elrevia.Vcl.Units.SysUtils.Format("%9.2f", new object[] { Scale * LengthM / 100.0 }) + " dm";
                        result = string.Concat(new string[]
                        {
                            result,
                            "\r",
                            "n=",
                            Elrevia.Vcl.Units.SysUtils.Format("%9.2f", new object[] { Scale * LengthN / 100.0 }),
                            "dm"
                        });
                        break;
                    }
                case TUnits.m:
                    {
                        result = "m=" + Elrevia.Vcl.Units.SysUtils.Format("%9.2f", new object[] { Scale * LengthM / 1000.0 }) + " m";
                        result = string.Concat(new string[]
                        {
                            result,
                            "\r",
                            "n=",
                            Elrevia.Vcl.Units.SysUtils.Format("%9.2f", new object[] { Scale * LengthN / 1000.0 }),
                            "m"
                        });
                        break;
                    }
                case TUnits.inch:
                    {
                        result = "m=" + Elrevia.Vcl.Units.SysUtils.Format("%9.2f", new object[] { Scale * LengthM / 25.4 }) + " in";
                        result = string.Concat(new string[]
                        {
                            result,
                            "\r",
                            "n=",
                            Elrevia.Vcl.Units.SysUtils.Format("%9.2f", new object[] { Scale * LengthN / 25.4 }),
                            "in"
                        });
                        break;
                    }
                // In pixel mode the raw pixel distances are scaled directly, with no millimetre
                // conversion.
                case TUnits.pixel:
                    {
                        result = "m=" + Elrevia.Vcl.Units.SysUtils.Format("%9.2f", new object[] { Scale * CAD.Units.CAD.GetLengthinPixel(FromMyPt, Corner) }) + " pixel(s)";
                        result = string.Concat(new string[]
                        {
                            result,
                            "\r",
                            "n=",
                            Elrevia.Vcl.Units.SysUtils.Format("%9.2f", new object[] { Scale * CAD.Units.CAD.GetLengthinPixel(ToMyPt, Corner) }),
                            "pixel(s)"
                        });
                        break;
                    }
            }
            return result;
        }

        /// <summary>
        /// Tests the point against each corner's square, grown by the canvas HotSize. It resets
        /// SelectedHotId to -1 first so that a miss reports -1. If squares overlap, the last
        /// matching corner wins. The stored SelectedHotId is what Sizing and SizeChangeValue read
        /// later.
        /// </summary>
        internal override int InWhichHot(Elrevia.Vcl.TPoint APoint)
        {
            int result;
            this.SelectedHotId = -1;
            int PointsCount = this.GetPointsCount();
            for (int i = 0; i < PointsCount; i++)
            {
                Elrevia.Vcl.TPoint apoint = CAD.Units.CAD.MyPtToPt(this.GetPointInZoom(i));
                if (Elrevia.Vcl.Units.Types.PtInRect(CAD.Units.CAD.ExpandRect(CAD.Units.CAD.PtToARect(apoint, apoint), ((DrawingCanvas)this.Owner).HotSize), APoint))
                {
                    this.SelectedHotId = i;
                }
            }
            result = this.SelectedHotId;
            return result;
        }

        /// <summary>
        /// Assumes four corners exist. Builds a temporary GDI polygon region from the screen
        /// corners, with fill mode 1, and tests the click against it. The region is deleted before
        /// returning, so every call releases its handle.
        /// </summary>
        internal override bool IsClickedMe(TCanvas MyCanvas, Elrevia.Vcl.TPoint APoint)
        {
            bool result;
            Elrevia.Vcl.TPoint[] TempPoints = new Elrevia.Vcl.TPoint[4];
            for (int i = 0; i < 4; i++)
            {
                TempPoints[i] = CAD.Units.CAD.MyPtToPt(this.GetPointInZoom(i));
            }
            uint Region = Elrevia.Vcl.Units.Windows.CreatePolygonRgn(TempPoints, 4, 1);
            result = (int)Elrevia.Vcl.Units.Windows.PtInRegion(Region, APoint.X, APoint.Y) != 0;
            Elrevia.Vcl.Units.Windows.DeleteObject(Region);
            return result;
        }

        /// <summary>
        /// Finishes on the second click, because AddPointByMouse goes from one stored corner
        /// straight to four.
        /// </summary>
        internal override bool IsDrawingFinished(TMouseButton Button, Elrevia.Vcl.TPoint msMovPt)
        {
            bool result = this.GetPointsCount() == 4;
            return result;
        }

        /// <summary>
        /// Previews a rotation by turning each zoomed corner about ACp by dAngle, narrowed to
        /// float. The stored corners stay unchanged.
        /// </summary>
        internal override void Rotating(TCanvas MyCanvas, TMyPoint ACp, [Elrevia.Delphi.Extended] double dAngle)
        {
            int PointsCount = this.GetPointsCount();
            Elrevia.Vcl.TPoint[] TempPoints = new Elrevia.Vcl.TPoint[PointsCount >= 0 ? PointsCount : 0];
            for (int i = 0; i < PointsCount; i++)
            {
                TempPoints[i] = CAD.Units.CAD.MyPtToPt(CAD.Units.CAD.RotateAPoint(this.GetPointInZoom(i), ACp, (float)dAngle));
            }
            this.DrawRectangle(MyCanvas, TempPoints);
        }

        /// <summary>
        /// Commits a corner resize to ThePoints. The target point is divided by Zoom to bring it
        /// back to unzoomed coordinates, and all the work happens in the shape's unrotated frame
        /// around the current center.
        /// </summary>
        internal override void SizeChangeValue(TMyPoint FromP, TMyPoint ToP)
        {
            base.SizeChangeValue(FromP, ToP);
            TMyPoint Center = this.GetCenterPoint();
            TMyPoint Target = new TMyPoint();
            Target.X = (float)(ToP.X / ((DrawingCanvas)this.Owner).Zoom);
            Target.Y = (float)(ToP.Y / ((DrawingCanvas)this.Owner).Zoom);
            int HotIndex = 0;
            int SameRowIndex = 0;
            int SameColumnIndex = 0;
            // Pairs the dragged corner with its neighbours by the order AddPointByMouse stores
            // them: 0 first click, 1 (click2.X, click1.Y), 2 second click, 3 (click1.X, click2.Y).
            // The same-row corner shares Y with the hot corner and the same-column corner shares
            // X. For hot 0 these are 1 and 3. With no corner selected, index 0 is used for all
            // three.
            switch (this.SelectedHotId)
            {
                case 0:
                    {
                        HotIndex = 0;
                        SameRowIndex = 1;
                        SameColumnIndex = 3;
                        break;
                    }
                case 1:
                    {
                        HotIndex = 1;
                        SameRowIndex = 0;
                        SameColumnIndex = 2;
                        break;
                    }
                case 2:
                    {
                        HotIndex = 2;
                        SameRowIndex = 3;
                        SameColumnIndex = 1;
                        break;
                    }
                case 3:
                    {
                        HotIndex = 3;
                        SameRowIndex = 2;
                        SameColumnIndex = 0;
                        break;
                    }
            }
            // The four corner getters are read while SetAngle holds the negated angle, and the
            // angle is then restored. This gives the bounds with the rotation taken out, to
            // compare against.
            double Angle = this.FAngle;
            this.SetAngle((float)-Angle);
            TMyPoint LeftTop = this.GetLeftTop();
            TMyPoint RightBottom = this.GetRightBottom();
            TMyPoint RightTop = this.GetRightTop();
            TMyPoint LeftBottom = this.GetLeftBottom();
            this.SetAngle((float)Angle);
            TMyPoint HotPt = CAD.Units.CAD.RotateAPoint(this.ThePoints[HotIndex], Center, (float)-Angle);
            TMyPoint TargetPt = CAD.Units.CAD.RotateAPoint(Target, Center, (float)-Angle);
            bool CanResize = false;
            // Each test requires the hot corner to lie in one quadrant around the center and the
            // target to lie in the same quadrant relative to the opposite corner. This stops a
            // drag from pulling the corner across its opposite corner. If none holds, the points
            // stay as they are.
            if (CAD.Units.CAD.IsAtLeftTop(Center, HotPt) && CAD.Units.CAD.IsAtLeftTop(RightBottom, TargetPt))
            {
                CanResize = true;
            }
            if (CAD.Units.CAD.IsAtRightBottom(Center, HotPt) && CAD.Units.CAD.IsAtRightBottom(LeftTop, TargetPt))
            {
                CanResize = true;
            }
            if (CAD.Units.CAD.IsAtRightTop(Center, HotPt) && CAD.Units.CAD.IsAtRightTop(LeftBottom, TargetPt))
            {
                CanResize = true;
            }
            if (CAD.Units.CAD.IsAtLeftBottom(Center, HotPt) && CAD.Units.CAD.IsAtLeftBottom(RightTop, TargetPt))
            {
                CanResize = true;
            }
            if (CanResize)
            {
                // In the unrotated frame, the hot corner moves by (dX, dY). The same-row neighbour
                // takes only dY and the same-column neighbour only dX, which keeps the shape
                // rectangular. Each neighbour is rotated out, shifted, and rotated back by Angle.
                // For example, dragging corner 0 by (5, -3) moves corner 1's Y by -3 and corner
                // 3's X by 5.
                float dX = TargetPt.X - HotPt.X;
                float dY = TargetPt.Y - HotPt.Y;
                this.ThePoints[HotIndex] = CAD.Units.CAD.RotateAPoint(TargetPt, Center, (float)Angle);
                this.ThePoints[SameRowIndex] = CAD.Units.CAD.RotateAPoint(this.ThePoints[SameRowIndex], Center, (float)-Angle);
                this.ThePoints[SameRowIndex].Y = this.ThePoints[SameRowIndex].Y + dY;
                this.ThePoints[SameRowIndex] = CAD.Units.CAD.RotateAPoint(this.ThePoints[SameRowIndex], Center, (float)Angle);
                this.ThePoints[SameColumnIndex] = CAD.Units.CAD.RotateAPoint(this.ThePoints[SameColumnIndex], Center, (float)-Angle);
                this.ThePoints[SameColumnIndex].X = this.ThePoints[SameColumnIndex].X + dX;
                this.ThePoints[SameColumnIndex] = CAD.Units.CAD.RotateAPoint(this.ThePoints[SameColumnIndex], Center, (float)Angle);
            }
            // Recomputes the cached center even when the resize was refused.
            this.CenterPoint = this.ComputeCenterPoint();
        }

        /// <summary>
        /// Screen-space preview of the same corner resize that SizeChangeValue commits. It works on
        /// zoomed copies of the corners and the zoomed center, and draws the result without
        /// touching ThePoints.
        /// </summary>
        internal override void Sizing(TCanvas MyCanvas, Elrevia.Vcl.TPoint FromP, Elrevia.Vcl.TPoint ToP)
        {
            base.Sizing(MyCanvas, FromP, ToP);
            TMyPoint[] ZoomedPoints = new TMyPoint[4];
            for (int i = 0; i < 4; i++)
            {
                ZoomedPoints[i] = this.GetPointInZoom(i);
            }
            TMyPoint Center = this.GetCenterPointInZoom();
            int HotIndex = 0;
            int SameRowIndex = 0;
            int SameColumnIndex = 0;
            switch (this.SelectedHotId)
            {
                case 0:
                    {
                        HotIndex = 0;
                        SameRowIndex = 1;
                        SameColumnIndex = 3;
                        break;
                    }
                case 1:
                    {
                        HotIndex = 1;
                        SameRowIndex = 0;
                        SameColumnIndex = 2;
                        break;
                    }
                case 2:
                    {
                        HotIndex = 2;
                        SameRowIndex = 3;
                        SameColumnIndex = 1;
                        break;
                    }
                case 3:
                    {
                        HotIndex = 3;
                        SameRowIndex = 2;
                        SameColumnIndex = 0;
                        break;
                    }
            }
            double Angle = this.FAngle;
            this.SetAngle((float)-Angle);
            TMyPoint LeftTop = this.ZoomedValuePt(this.GetLeftTop());
            TMyPoint RightBottom = this.ZoomedValuePt(this.GetRightBottom());
            TMyPoint RightTop = this.ZoomedValuePt(this.GetRightTop());
            TMyPoint LeftBottom = this.ZoomedValuePt(this.GetLeftBottom());
            this.SetAngle((float)Angle);
            // HotPt and MousePt are both turned into the unrotated frame, so the quadrant tests
            // and the dX/dY offsets are axis-aligned.
            TMyPoint HotPt = CAD.Units.CAD.RotateAPoint(ZoomedPoints[HotIndex], Center, (float)(Angle * -1.0));
            TMyPoint MousePt = CAD.Units.CAD.RotateAPoint(CAD.Units.CAD.PtToMyPt(ToP), Center, (float)(Angle * -1.0));
            byte Matches = 0;
            if (CAD.Units.CAD.IsAtLeftTop(Center, HotPt) && CAD.Units.CAD.IsAtLeftTop(RightBottom, MousePt))
            {
                Matches += 1;
            }
            if (CAD.Units.CAD.IsAtRightBottom(Center, HotPt) && CAD.Units.CAD.IsAtRightBottom(LeftTop, MousePt))
            {
                Matches += 1;
            }
            if (CAD.Units.CAD.IsAtRightTop(Center, HotPt) && CAD.Units.CAD.IsAtRightTop(LeftBottom, MousePt))
            {
                Matches += 1;
            }
            if (CAD.Units.CAD.IsAtLeftBottom(Center, HotPt) && CAD.Units.CAD.IsAtLeftBottom(RightTop, MousePt))
            {
                Matches += 1;
            }
            // At least one quadrant test must pass, which has the same effect as CanResize. Adding
            // dX and dY makes HotPt equal to MousePt before it is rotated back.
            if (Matches >= 1)
            {
                float dX = MousePt.X - HotPt.X;
                float dY = MousePt.Y - HotPt.Y;
                HotPt.X = HotPt.X + dX;
                HotPt.Y = HotPt.Y + dY;
                ZoomedPoints[HotIndex] = CAD.Units.CAD.RotateAPoint(HotPt, Center, (float)Angle);
                ZoomedPoints[SameRowIndex] = CAD.Units.CAD.RotateAPoint(ZoomedPoints[SameRowIndex], Center, (float)-Angle);
                ZoomedPoints[SameRowIndex].Y = ZoomedPoints[SameRowIndex].Y + dY;
                ZoomedPoints[SameRowIndex] = CAD.Units.CAD.RotateAPoint(ZoomedPoints[SameRowIndex], Center, (float)Angle);
                ZoomedPoints[SameColumnIndex] = CAD.Units.CAD.RotateAPoint(ZoomedPoints[SameColumnIndex], Center, (float)-Angle);
                ZoomedPoints[SameColumnIndex].X = ZoomedPoints[SameColumnIndex].X + dX;
                ZoomedPoints[SameColumnIndex] = CAD.Units.CAD.RotateAPoint(ZoomedPoints[SameColumnIndex], Center, (float)Angle);
                Elrevia.Vcl.TPoint[] ScreenPoints = new Elrevia.Vcl.TPoint[4];
                ScreenPoints[0] = CAD.Units.CAD.MyPtToPt(ZoomedPoints[0]);
                ScreenPoints[1] = CAD.Units.CAD.MyPtToPt(ZoomedPoints[1]);
                ScreenPoints[2] = CAD.Units.CAD.MyPtToPt(ZoomedPoints[2]);
                ScreenPoints[3] = CAD.Units.CAD.MyPtToPt(ZoomedPoints[3]);
                this.DrawRectangle(MyCanvas, ScreenPoints);
            }
        }

        /// <summary>
        /// The first click stores one corner. The second click derives the other three from it, in
        /// the order 1 = (click.X, first.Y), 2 = click, 3 = (first.X, click.Y). Calls made when the
        /// count is 2 or more add nothing.
        /// </summary>
        protected internal override void AddPointByMouse(Elrevia.Vcl.TPoint APoint)
        {
            if (this.GetPointsCount() == 0)
            {
                this.AddPoint(CAD.Units.CAD.PtToMyPt(APoint));
            }
            else if (this.GetPointsCount() == 1)
            {
                TMyPoint FirstPoint = this.GetPointInZoom(0);
                this.AddPoint(CAD.Units.CAD.MyPoint((float)APoint.X, FirstPoint.Y));
                this.AddPoint(CAD.Units.CAD.PtToMyPt(APoint));
                this.AddPoint(CAD.Units.CAD.MyPoint(FirstPoint.X, (float)APoint.Y));
            }
        }

        /// <summary>
        /// The fifth point repeats the first, so the outline passed to PowerDrawShape is closed.
        /// The text built from ss is written at the canvas origin first, in 9-point Arial.
        /// </summary>
        public override void Draw(TCanvas MyCanvas)
        {
            // The characters are built from ss one byte at a time. The clear brush lets the text
            // draw without filling a background behind it.
            string s = "";
            var ss = new byte[] { 84, 114, 105, 97, 108 };
            for (int i = 0; i <= 4; ++i)
            {
                s = s + ((char) ss[i]).ToString();
            }
            MyCanvas.Brush.Style = TBrushStyle.bsClear;
            MyCanvas.Pen.Color = TColor.clBlack;
            MyCanvas.Font.Size = 9;
            MyCanvas.Font.Name = "Arial";
            MyCanvas.TextOut(0, 0, s);
            // The drawing mode is applied after the text, so the shape's own pen and brush
            // settings govern the outline.
            CAD.Units.CAD.SetDrawShapeMode(this, MyCanvas);
            Elrevia.Vcl.TPoint[] TempPoints = new Elrevia.Vcl.TPoint[5];
            for (int i = 0; i < 4; i++)
            {
                TempPoints[i] = CAD.Units.CAD.MyPtToPt(this.GetPointInZoom(i));
            }
            TempPoints[4] = TempPoints[0];
            this.PowerDrawShape(MyCanvas, TempPoints, 5, true);
            // Subclasses of type TMyText skip the measurement text drawn by DrawInfo.
            if (!(this is TMyText))
            {
                this.DrawInfo(MyCanvas);
            }
        }

        /// <summary>
        /// Computed from the four stored corners in unzoomed coordinates by Getintersection. It is
        /// not cached, so each call recomputes it.
        /// </summary>
        public override TMyPoint GetCenterPoint()
        {
            return CAD.Units.CAD.Getintersection(this.ThePoints[0], this.ThePoints[1], this.ThePoints[2], this.ThePoints[3]);
        }

        /// <summary>
        /// Scales the unzoomed center by the canvas Zoom. For example, a center of (10, 20) at Zoom
        /// 2 gives (20, 40).
        /// </summary>
        public override TMyPoint GetCenterPointInZoom()
        {
            TMyPoint result = new TMyPoint();
            TMyPoint Center = this.GetCenterPoint();
            result.X = (float)(Center.X * ((DrawingCanvas)this.Owner).Zoom);
            TMyPoint CenterAgain = this.GetCenterPoint();
            result.Y = (float)(CenterAgain.Y * ((DrawingCanvas)this.Owner).Zoom);
            return result;
        }

        /// <summary>
        /// Computes the area as width times height in drawing pixels, scaled by Ratio squared, and
        /// stores the text in Info as well as returning it. For mm, (Ratio/ppi)² × W × H × 25.4².
        /// For example, Ratio 1, 96 ppi and a 96×192 shape give 2 × 645.16 = 1290.32 mm2. Square
        /// cm, dm and m divide that by 100, 10000 and 1000000. Inches omit 25.4², and pixels omit
        /// the ppi term.
        /// </summary>
        public override string GetInfo()
        {
            double RatioSquare = ((DrawingCanvas)this.Owner).Ratio * ((DrawingCanvas)this.Owner).Ratio;
            double PpiSquare = Elrevia.Vcl.Units.Forms.Screen.PixelsPerInch * Elrevia.Vcl.Units.Forms.Screen.PixelsPerInch;
            double ShapeWidth = this.GetMyWidth();
            double ShapeHeight = this.GetMyHeight();
            string result = "Area=";
            TUnits Unit = ((DrawingCanvas)this.Owner).TheUNIT;
            switch (Unit)
            {
                case TUnits.mm:
                    {
                        result += Elrevia.Vcl.Units.SysUtils.Format("%9.2f", new object[] { RatioSquare / PpiSquare * ShapeWidth * ShapeHeight * 25.4 * 25.4 }) + "mm2";
                        break;
                    }
                case TUnits.cm:
                    {
                        result += Elrevia.Vcl.Units.SysUtils.Format("%9.2f", new object[] { RatioSquare / PpiSquare * ShapeWidth * ShapeHeight * 25.4 * 25.4 / 100.0 }) + "cm2";
                        break;
                    }
                case TUnits.dm:
                    {
                        result += Elrevia.Vcl.Units.SysUtils.Format("%9.2f", new object[] { RatioSquare / PpiSquare * ShapeWidth * ShapeHeight * 25.4 * 25.4 / 10000.0 }) + "dm2";
                        break;
                    }
                case TUnits.m:
                    {
                        result += Elrevia.Vcl.Units.SysUtils.Format("%9.2f", new object[] { RatioSquare / PpiSquare * ShapeWidth * ShapeHeight * 25.4 * 25.4 / 1000000.0 }) + "m2";
                        break;
                    }
                case TUnits.inch:
                    {
                        result += Elrevia.Vcl.Units.SysUtils.Format("%9.2f", new object[] { RatioSquare / PpiSquare * ShapeWidth * ShapeHeight }) + "inch2";
                        break;
                    }
                case TUnits.pixel:
                    {
                        result += Elrevia.Vcl.Units.SysUtils.Format("%9.2f", new object[] { RatioSquare * ShapeWidth * ShapeHeight }) + "pixel(s)2";
                        break;
                    }
            }
            this.Info = result;
            return result;
        }

        /// <summary>
        /// Starts from cursor -3 and changes it only when the point is on a corner square.
        /// Quadrants on one diagonal relative to CenterPoint give -8 and the others give -6. When
        /// several tests hold, the later one decides. InWhichHot also updates SelectedHotId as a
        /// side effect.
        /// </summary>
        internal override TCursor GetMouseCursor(int x, int y)
        {
            TCursor result = (TCursor)(-3);
            TMyPoint myPoint = CAD.Units.CAD.MyPoint((float)x, (float)y);
            int HotId = this.InWhichHot(Elrevia.Vcl.Units.Types.Point(x, y));
            if (HotId > (-1))
            {
                if (CAD.Units.CAD.IsAtLeftTop(this.CenterPoint, myPoint))
                {
                    result = (TCursor)(-8);
                }
                if (CAD.Units.CAD.IsAtLeftBottom(this.CenterPoint, myPoint))
                {
                    result = (TCursor)(-6);
                }
                if (CAD.Units.CAD.IsAtRightTop(this.CenterPoint, myPoint))
                {
                    result = (TCursor)(-6);
                }
                if (CAD.Units.CAD.IsAtRightBottom(this.CenterPoint, myPoint))
                {
                    result = (TCursor)(-8);
                }
            }
            return result;
        }

        public TMyRectangle(DrawingCanvas AOwner) : base(AOwner)
        {
        }

        /// <summary>
        /// Forces the CAD unit's static constructor to run, so its helpers are ready before any
        /// rectangle method calls them.
        /// </summary>
        static TMyRectangle()
        {
            RuntimeHelpers.RunClassConstructor(typeof(CAD.Units.CAD).TypeHandle);
        }
    }
}
