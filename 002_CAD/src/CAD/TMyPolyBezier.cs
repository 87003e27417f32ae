/*
 * Keeps a chain of cubic Bezier segments as one flat list of points, where indices 0, 3, 6 and so
 * on are anchors and the points on either side of an anchor are its control handles; it draws,
 * hit-tests and edits that list on a canvas. Points arrive through AddPointByMouse, which splits
 * the clicked point into an anchor and a following handle each time a segment is complete.
 * IsDrawingFinished drops a doubled last point and pads the list to the 1 + 3n length that
 * PolyBezier accepts. InWhichHot stores the grabbed index in SelectedHotId, which Sizing reads to
 * preview a drag and SizeChangeValue reads to commit it.
 */
namespace CAD {
    using System;
    using Elrevia.Delphi;
    using Elrevia.Delphi.Units;
    using Elrevia.Vcl;
    using Elrevia.Vcl.Units;
    using Math = System.Math;

    [TUnitName("CAD")]
    public class TMyPolyBezier : TMyShape {
        public TMyPolyBezier(DrawingCanvas AOwner) : base(AOwner) {
        }

        /// <summary>
        /// Previews a move: every point is shifted by the offset GetDxDy derives from FromP and ToP
        /// and rounded to whole pixels, while the stored points stay unchanged.
        /// </summary>
        internal override void Draging(TCanvas MyCanvas, TPoint FromP, TPoint ToP) {
            int I;

            var Step2 = GetPointsCount();
            var PPP = new TPoint[Step2];

            int DX = 0;
            int DY = 0;
            CAD.Units.CAD.GetDxDy(FromP, ToP, ref DX, ref DY);
            var loopTemp1 = GetPointsCount() - 1;
            for (I = 0; I <= loopTemp1; I++) {
                PPP[I].X = (int)Math.Round(GetPointInZoom(I).X + DX);
                PPP[I].Y = (int)Math.Round(GetPointInZoom(I).Y + DY);
            }

            MyCanvas.PolyBezier(PPP);
        }

        internal override void DrawHot(TCanvas MyCanvas) {
            if (((DrawingCanvas)Owner).HotShow) {
                int I;
                var loopTemp2 = GetPointsCount() - 1;
                for (I = 0; I <= loopTemp2; I++) {
                    CAD.Units.CAD.DrawSquare(this, MyCanvas, GetPointInZoom(I));
                }

                if (GetPointsCount() > 4) {
                    for (I = 2; I <= GetPointsCount() - 3; I += 3) {
                        MyCanvas.Pen.Color = (TColor)Graphics.clGray;
                        MyCanvas.MoveTo((int)Math.Round(GetPointInZoom(I).X), (int)Math.Round(GetPointInZoom(I).Y));
                        MyCanvas.LineTo((int)Math.Round(GetPointInZoom(I + 2).X), (int)Math.Round(GetPointInZoom(I + 2).Y));
                    }
                }

                CAD.Units.CAD.DrawDiamond(this, MyCanvas, ZoomedValuePt(TextOutPoint), (TColor)Graphics.clYellow);
            }
        }

        /// <summary>
        /// Rubber-band preview while points are still being placed: the placed points are padded
        /// with ToP up to N = 4 + 3K so that PolyBezier gets a 1 + 3n count. Integer division
        /// truncates toward zero, so 2 points give K = 1 and N = 7, 5 points also give N = 7, and 7
        /// points give K = 2 and N = 10. FromP is not used.
        /// </summary>
        internal override void Drawing(TCanvas MyCanvas, TPoint FromP, TPoint ToP) {
            int I;

            var Step2 = GetPointsCount();
            var K = (Step2 - 4) / 3 + 1;
            var N = 4 + K * 3;
            var PPP = new TPoint[N];

            var loopTemp3 = Step2 - 1;
            for (I = 0; I <= loopTemp3; I++) {
                PPP[I] = CAD.Units.CAD.MyPtToPt(GetPointInZoom(I));
            }

            var loopTemp4 = N - 1;
            for (I = Step2; I <= loopTemp4; I++) {
                PPP[I] = ToP;
            }

            MyCanvas.PolyBezier(PPP);
        }

        /// <summary>
        /// Tests APoint against each point's rectangle expanded by HotSize without stopping at a
        /// match, so where rectangles overlap the highest index wins. Returns -1, and leaves
        /// SelectedHotId at -1, when nothing is hit.
        /// </summary>
        internal override int InWhichHot(TPoint APoint) {
            int I;
            SelectedHotId = -1;
            var loopTemp5 = GetPointsCount() - 1;
            for (I = 0; I <= loopTemp5; I++) {
                if (Types.PtInRect(CAD.Units.CAD.ExpandRect(CAD.Units.CAD.PtToARect(CAD.Units.CAD.MyPtToPt(GetPointInZoom(I)), CAD.Units.CAD.MyPtToPt(GetPointInZoom(I))), ((DrawingCanvas)Owner).HotSize),
                APoint)) {
                    SelectedHotId = I;
                }
            }

            return SelectedHotId;
        }

        /// <summary>
        /// Hit-tests the curve itself rather than its points: GDI flattens the Bezier into a
        /// polyline, and the result is true when any flattened vertex lies within 10 pixels of
        /// APoint. An empty path gives false.
        /// </summary>
        internal override bool IsClickedMe(TCanvas MyCanvas, TPoint APoint) {
            int I;
            int J;
            bool Result = false;
            TPoint[] p = null;
            TPoint[] E = null;
            byte[] T = null;

            var N = GetPointsCount();
            p = new TPoint[N];
            var loopTemp6 = GetPointsCount() - 1;
            for (I = 0; I <= loopTemp6; I++) {
                p[I].X = (int)Math.Round(GetPointInZoom(I).X);
                p[I].Y = (int)Math.Round(GetPointInZoom(I).Y);
            }

            // PolyBezier between BeginPath and EndPath is recorded as a path instead of being
            // painted, so FlattenPath can turn it into line segments.
            Elrevia.Vcl.Units.Windows.BeginPath(MyCanvas.Handle);
            MyCanvas.PolyBezier(p);
            Elrevia.Vcl.Units.Windows.EndPath(MyCanvas.Handle);
            Elrevia.Vcl.Units.Windows.FlattenPath(MyCanvas.Handle);
            // Called with a size of 0, GetPath only reports how many vertices the path holds, and
            // the second call then fills E and T.
            J = Elrevia.Vcl.Units.Windows.GetPath(MyCanvas.Handle, E, T, 0);
            if (J > 0) {
                E = new TPoint[J];
                T = new byte[J];

                if (Elrevia.Vcl.Units.Windows.GetPath(MyCanvas.Handle, E, T, J) >= 0) {
                    var loopTemp7 = J - 1;
                    for (I = 0; I <= loopTemp7; I++) {
                        if (CAD.Units.CAD.GetLengthinPixel(CAD.Units.CAD.PtToMyPt(APoint), CAD.Units.CAD.PtToMyPt(E[I])) < 10) {
                            Result = true;
                        }
                    }
                }
            }

            return Result;
        }

        /// <summary>
        /// Drawing ends when the last two points coincide, for example when the same spot is added
        /// twice. The duplicate is dropped, and if more than four points remain, msMovPt is
        /// appended until (count - 1) is a multiple of three. Example: 9 points ending in a
        /// duplicate become 8, RRR = 7 % 3 = 1, so two points are added for 10 = 1 + 3·3. Fewer
        /// than four points after the drop return false.
        /// </summary>
        internal override bool IsDrawingFinished(TMouseButton Button, TPoint msMovPt) {
            bool Result;
            var Step2 = GetPointsCount();
            if (Step2 >= 4) {
                if (GetPointInZoom(Step2 - 2).X == GetPointInZoom(Step2 - 1).X && GetPointInZoom(Step2 - 2).Y == GetPointInZoom(Step2 - 1).Y) {
                    var NewLength = (this.ThePoints != null ? this.ThePoints.Length : 0) - 1;
                    var NewPoints = new TMyPoint[NewLength < 0 ? 0 : NewLength];
                    if (this.ThePoints != null) {
                        Array.Copy(this.ThePoints, NewPoints, NewPoints.Length);
                    }

                    this.ThePoints = NewPoints;

                    Step2 = GetPointsCount();
                    if (Step2 == 4) {
                        Result = true;
                    } else if (Step2 > 4) {
                        var RRR = (Step2 - 1) % 3;
                        if (RRR != 0) {
                            for (int I = RRR; I <= 3 - 1; I++) {
                                AddPoint(CAD.Units.CAD.PtToMyPt(msMovPt));
                            }
                        }

                        Result = true;
                    } else {
                        Result = false;
                    }
                } else {
                    Result = false;
                }
            } else {
                Result = false;
            }

            return Result;
        }

        /// <summary>
        /// Midpoint of two points, used by AddPointByMouse to place a new anchor halfway between
        /// the previous handle and the clicked point.
        /// </summary>
        internal TMyPoint LineCenterPoint(TMyPoint APoint, TMyPoint BPoint) {
            TMyPoint Result = new TMyPoint();
            Result.X = APoint.X + (BPoint.X - APoint.X) / 2;
            Result.Y = APoint.Y + (BPoint.Y - APoint.Y) / 2;
            return Result;
        }

        /// <summary>
        /// Integer variant: the halving truncates toward zero, so (0,0) and (5,-5) give (2,-2).
        /// </summary>
        internal TPoint LineCenterPoint(TPoint APoint, TPoint BPoint) {
            TPoint Result = new TPoint();
            Result.X = APoint.X + (BPoint.X - APoint.X) / 2;
            Result.Y = APoint.Y + (BPoint.Y - APoint.Y) / 2;
            return Result;
        }

        /// <summary>
        /// Previews the curve rotated by dAngle about ACp without changing the stored points.
        /// </summary>
        internal override void Rotating(TCanvas MyCanvas, TMyPoint ACp, double dAngle) {
            int I;
            var Step2 = GetPointsCount();
            var VM = new TPoint[Step2];
            var loopTemp9 = GetPointsCount() - 1;
            for (I = 0; I <= loopTemp9; I++) {
                VM[I] = CAD.Units.CAD.MyPtToPt(CAD.Units.CAD.RotateAPoint(GetPointInZoom(I), ACp, (float)dAngle));
            }

            MyCanvas.PolyBezier(VM);
        }

        /// <summary>
        /// Commits a drag of the point at SelectedHotId. Moving a handle (index % 3 of 2 or 1)
        /// turns the opposite handle about their shared anchor by the angle GetRotatedAngle
        /// measures for the drag. Moving an anchor (index % 3 of 0) carries both of its handles
        /// along. Only the changed points are written back, then GetInfo runs and CenterPoint is
        /// recomputed.
        /// </summary>
        internal override void SizeChangeValue(TMyPoint FromP, TMyPoint ToP) {
            base.SizeChangeValue(FromP, ToP);
            int I;
            // Working copy in zoomed coordinates; entries are changed here and then stored with
            // SetPointInZoom.
            var HHH = new TMyPoint[GetPointsCount() + 1];
            var loopTemp10 = GetPointsCount() - 1;
            for (I = 0; I <= loopTemp10; I++) {
                HHH[I].X = GetPointInZoom(I).X;
                HHH[I].Y = GetPointInZoom(I).Y;
            }

            float DX = 0;
            float DY = 0;
            CAD.Units.CAD.GetDxDy(FromP, ToP, ref DX, ref DY);
            double DAngle;
            var SIP = SelectedHotId;
            // With 10 points the range is 2..7: anchors 3 and 6, and handles 2, 4, 5 and 7, each
            // paired with the handle two places away across its anchor. Points 0, 1, 8 and 9 have
            // no such pair and take the else branch, moving alone.
            if (SIP >= 2 && SIP < GetPointsCount() - 2) {
                if (SIP % 3 == 2) {
                    HHH[SIP].X += DX;
                    HHH[SIP].Y += DY;
                    DAngle = GetRotatedAngle(FromP, ToP, HHH[SIP + 1]);
                    HHH[SIP + 2] = CAD.Units.CAD.RotateAPoint(HHH[SIP + 2], HHH[SIP + 1], (float)DAngle);

                    SetPointInZoom(SIP, HHH[SIP]);
                    SetPointInZoom(SIP + 2, HHH[SIP + 2]);
                }

                if (SIP % 3 == 1) {
                    HHH[SIP].X += DX;
                    HHH[SIP].Y += DY;
                    DAngle = GetRotatedAngle(FromP, ToP, HHH[SIP - 1]);
                    HHH[SIP - 2] = CAD.Units.CAD.RotateAPoint(HHH[SIP - 2], HHH[SIP - 1], (float)DAngle);

                    SetPointInZoom(SIP, HHH[SIP]);
                    SetPointInZoom(SIP - 2, HHH[SIP - 2]);
                }

                if (SIP % 3 == 0) {
                    HHH[SIP].X += DX;
                    HHH[SIP].Y += DY;
                    HHH[SIP - 1].X += DX;
                    HHH[SIP - 1].Y += DY;
                    HHH[SIP + 1].X += DX;
                    HHH[SIP + 1].Y += DY;

                    SetPointInZoom(SIP + 1, HHH[SIP + 1]);
                    SetPointInZoom(SIP - 1, HHH[SIP - 1]);
                    SetPointInZoom(SIP, HHH[SIP]);
                }
            } else {
                HHH[SIP].X += DX;
                HHH[SIP].Y += DY;
                SetPointInZoom(SIP, HHH[SIP]);
            }

            GetInfo();
            CenterPoint = ComputeCenterPoint();
        }

        /// <summary>
        /// Preview counterpart of SizeChangeValue. It applies the same rules to a copy using
        /// whole-pixel offsets, draws a helper line between the two handles of the affected joint,
        /// then draws the whole curve, and does not write the copy back.
        /// </summary>
        internal override void Sizing(TCanvas MyCanvas, TPoint FromP, TPoint ToP) {
            int I;
            double dAngle;
            var HHH = new TMyPoint[GetPointsCount() + 1];
            var loopTemp11 = GetPointsCount() - 1;
            for (I = 0; I <= loopTemp11; I++) {
                HHH[I].X = GetPointInZoom(I).X;
                HHH[I].Y = GetPointInZoom(I).Y;
            }

            int DX = 0;
            int DY = 0;

            CAD.Units.CAD.GetDxDy(FromP, ToP, ref DX, ref DY);
            var SIP = SelectedHotId;
            if (SIP >= 2 && SIP < GetPointsCount() - 2) {
                if (SIP % 3 == 2) {
                    HHH[SIP].X += DX;
                    HHH[SIP].Y += DY;
                    dAngle = GetRotatedAngle(CAD.Units.CAD.PtToMyPt(FromP), CAD.Units.CAD.PtToMyPt(ToP), HHH[SIP + 1]);
                    HHH[SIP + 2] = CAD.Units.CAD.RotateAPoint(HHH[SIP + 2], HHH[SIP + 1], (float)dAngle);
                    MyCanvas.MoveTo((int)Math.Round(HHH[SIP].X), (int)Math.Round(HHH[SIP].Y));
                    MyCanvas.LineTo((int)Math.Round(HHH[SIP + 2].X), (int)Math.Round(HHH[SIP + 2].Y));
                }

                if (SIP % 3 == 1) {
                    HHH[SIP].X += DX;
                    HHH[SIP].Y += DY;
                    dAngle = GetRotatedAngle(CAD.Units.CAD.PtToMyPt(FromP), CAD.Units.CAD.PtToMyPt(ToP), HHH[SIP - 1]);
                    HHH[SIP - 2] = CAD.Units.CAD.RotateAPoint(HHH[SIP - 2], HHH[SIP - 1], (float)dAngle);
                    MyCanvas.MoveTo((int)Math.Round(HHH[SIP].X), (int)Math.Round(HHH[SIP].Y));
                    MyCanvas.LineTo((int)Math.Round(HHH[SIP - 2].X), (int)Math.Round(HHH[SIP - 2].Y));
                }

                if (SIP % 3 == 0) {
                    HHH[SIP].X += DX;
                    HHH[SIP].Y += DY;
                    HHH[SIP - 1].X += DX;
                    HHH[SIP - 1].Y += DY;
                    HHH[SIP + 1].X += DX;
                    HHH[SIP + 1].Y += DY;
                    MyCanvas.MoveTo((int)Math.Round(HHH[SIP - 1].X), (int)Math.Round(HHH[SIP - 1].Y));
                    MyCanvas.LineTo((int)Math.Round(HHH[SIP + 1].X), (int)Math.Round(HHH[SIP + 1].Y));
                }
            } else {
                HHH[SIP].X += DX;
                HHH[SIP].Y += DY;
            }

            var NNN = GetPointsCount();
            var PPP = new TPoint[NNN];
            var loopTemp12 = GetPointsCount() - 1;
            for (I = 0; I <= loopTemp12; I++) {
                PPP[I] = CAD.Units.CAD.MyPtToPt(HHH[I]);
            }

            MyCanvas.PolyBezier(PPP);

            GetInfo();
        }

        /// <summary>
        /// Each click appends a point. When the count reaches 4, 7, 10 and so on, a segment is
        /// complete and the last point is split into an anchor and a handle. Example with four
        /// clicks: point 3 is copied to index 4, then index 3 moves to the midpoint of point 2 and
        /// the old point 3, so the click becomes the next segment's first handle. Drawing is called
        /// once before the split and once after, with the same mouse point.
        /// </summary>
        protected internal override void AddPointByMouse(TPoint APoint) {
            AddPoint(CAD.Units.CAD.PtToMyPt(APoint));
            var Step2 = GetPointsCount();
            if (Step2 == 4 || Step2 > 4 && (Step2 - 4) % 3 == 0) {
                Drawing(((DrawingCanvas)Owner).Canvas, Types.Point(0, 0), APoint);
                AddPoint(GetPointInZoom(Step2 - 1));
                SetPoint(Step2 - 1, LineCenterPoint(GetPoint(Step2 - 2), GetPoint(Step2 - 1)));
                Drawing(((DrawingCanvas)Owner).Canvas, Types.Point(0, 0), APoint);
            }
        }

        /// <summary>
        /// Strokes the stored curve as a GDI path with a pen that SetPS builds from FPen, and also
        /// fills the enclosed area unless the brush style is bsClear.
        /// </summary>
        public override void Draw(TCanvas MyCanvas) {
            int I;

            var Step2 = GetPointsCount();
            var PPP = new TPoint[Step2];
            var loopTemp13 = GetPointsCount() - 1;
            for (I = 0; I <= loopTemp13; I++) {
                PPP[I] = CAD.Units.CAD.MyPtToPt(GetPointInZoom(I));
            }

            CAD.Units.CAD.SetDrawShapeMode(this, MyCanvas);
            Elrevia.Vcl.Units.Windows.BeginPath(MyCanvas.Handle);
            UInt32 PS = 0;
            UInt32 OPS = 0;
            SetPS(MyCanvas, FPen.Style, FPen.Color, FPen.Width, ref PS, ref OPS);
            MyCanvas.PolyBezier(PPP);
            Elrevia.Vcl.Units.Windows.EndPath(MyCanvas.Handle);
            if (FBrush.Style == TBrushStyle.bsClear) {
                Elrevia.Vcl.Units.Windows.StrokePath(MyCanvas.Handle);
            } else {
                Elrevia.Vcl.Units.Windows.StrokeAndFillPath(MyCanvas.Handle);
            }

            // The previous pen OPS is selected back before PS is deleted, because a GDI object
            // should not be deleted while it is still selected into a device context.
            Elrevia.Vcl.Units.Windows.SelectObject(MyCanvas.Handle, OPS);
            Elrevia.Vcl.Units.Windows.DeleteObject(PS);

            DrawInfo(MyCanvas);
        }
    }
}
