/*
 * Routing and lookup helpers for the drawing control: they compute and draw orthogonal link lines
 * between shapes, rebind link ends to shapes, and look up shapes and page sizes. DrawNiceLine_SAV
 * walks one pixel at a time from the source point and records a corner wherever the direction
 * changes. GetPath builds a LinkRouteGeometry from reference directions and detours round any
 * shape that a 15-unit probe step runs into. The lookups share the MyShapes list, indexed by shape
 * number, where ParentShapeNo or a shape index of -1 means none. GroupShapes wraps shapes from one
 * layer in a new TMyGroup and makes it the only working shape.
 */
namespace CAD
{
    public partial class TMyCAD : Elrevia.Vcl.TGraphicControl
    {
        /// <summary>
        /// Routes a link line between two points by stepping one pixel at a time from FromPt and
        /// letting TLineIsIntersectedAlone choose the next direction; each change of direction adds
        /// a corner to LinkShape. When FromPt equals ToPt nothing is added, and in lldsFree style
        /// only the two raw end points are stored.
        /// </summary>
        internal void DrawNiceLine_SAV(Elrevia.Vcl.TCanvas ACanvas, ref TMyLinkLine LinkShape,
            TMyShape FromShape, Elrevia.Vcl.TPoint FromPt, TMyShape ToShape, Elrevia.Vcl.TPoint ToPt,
            TLinkLineStyle GuideDir = TLinkLineStyle.llsFree)
        {
            int direction = default, i;
            int dx, c;
            // direction:方向(上、下、左、右)
            DirectionStep[] dLines = new DirectionStep[4];

            // Unit steps for left, down, right and up in screen coordinates, where y grows
            // downward. The value in direction is used directly as an index into this table.
            dLines[0].dx = -1;
            dLines[0].dy = 0;
            dLines[1].dx = 0;
            dLines[1].dy = 1;
            dLines[2].dx = 1;
            dLines[2].dy = 0;
            dLines[3].dx = 0;
            dLines[3].dy = -1;

            Elrevia.Vcl.TPoint NondirectionToPt = default;
            if (ToPt.X != FromPt.X || ToPt.Y != FromPt.Y)
            {
                if (LinkShape.LinkLineDrawStyle == TLinkLineDrawStyle.lldsFree)
                {
                    LinkShape.AddPoint(CAD.Units.CAD.PtToMyPt(FromPt));
                    LinkShape.AddPoint(CAD.Units.CAD.PtToMyPt(ToPt));
                }
                else
                {
                    if (GuideDir == TLinkLineStyle.llsFree)
                    {
                        // The raw click point is stored first, and then FromPt is moved to the
                        // shape's magic point, so the line leaves from the click and then joins
                        // the shape's attachment point.
                        if (FromShape != null)
                        {
                            LinkShape.AddPoint(CAD.Units.CAD.PtToMyPt(FromPt));
                            FromPt = CAD.Units.CAD.MyPtToPt(LinkShape.GetMagicPoint(FromShape,
                                CAD.Units.CAD.PtToMyPt(FromPt)));
                        }

                        // NondirectionToPt keeps the target before it is snapped onto ToShape, so
                        // it can be appended after the snapped end. Without a ToShape it equals
                        // ToPt.
                        NondirectionToPt = ToPt;
                        if (ToShape != null)
                        {
                            NondirectionToPt = ToPt;
                            ToPt = CAD.Units.CAD.MyPtToPt(LinkShape.GetMagicPoint(ToShape,
                                CAD.Units.CAD.PtToMyPt(ToPt)));
                        }
                    }

                    // The walk starts from FromPt as already snapped, not from the point the
                    // caller passed in.
                    int orignalX = FromPt.X;
                    int origninalY = FromPt.Y;

                    if (GuideDir == TLinkLineStyle.llsFree)
                    {
                        // An exact horizontal or vertical alignment sets the direction here. The
                        // block below leaves that choice alone in these cases, because the offset
                        // it would move along is zero.
                        if (FromPt.Y == ToPt.Y)
                        {
                            if (ToPt.X != FromPt.X)
                            {
                                if (ToPt.X > FromPt.X)
                                {
                                    direction = LinkSides.dRight;
                                }

                                if (ToPt.X < FromPt.X)
                                {
                                    direction = LinkSides.dLeft;
                                }
                            }
                        }
                        else if (FromPt.X == ToPt.X && ToPt.Y != FromPt.Y)
                        {
                            if (ToPt.Y > FromPt.Y)
                            {
                                direction = LinkSides.dbottom;
                            }

                            if (ToPt.Y < FromPt.Y)
                            {
                                direction = LinkSides.dTop;
                            }
                        }

                        //最小位移方向
                        if (System.Math.Abs(FromPt.X - ToPt.X) < System.Math.Abs(FromPt.Y - ToPt.Y))
                        {
                            if (ToPt.X != FromPt.X)
                            {
                                if (ToPt.X > FromPt.X)
                                {
                                    direction = LinkSides.dRight;
                                }

                                if (ToPt.X < FromPt.X)
                                {
                                    direction = LinkSides.dLeft;
                                }
                            }
                        }
                        else if (ToPt.Y != FromPt.Y)
                        {
                            if (ToPt.Y > FromPt.Y)
                            {
                                direction = LinkSides.dbottom;
                            }

                            if (ToPt.Y < FromPt.Y)
                            {
                                direction = LinkSides.dTop;
                            }
                        }
                    }
                    else if (GuideDir == TLinkLineStyle.llsHorz)
                    {
                        if (ToPt.X > FromPt.X)
                        {
                            direction = LinkSides.dRight;
                        }

                        if (ToPt.X < FromPt.X)
                        {
                            direction = LinkSides.dLeft;
                        }
                    }
                    else if (GuideDir == TLinkLineStyle.llsVert)
                    {
                        if (ToPt.Y > FromPt.Y)
                        {
                            direction = LinkSides.dbottom;
                        }

                        if (ToPt.Y < FromPt.Y)
                        {
                            direction = LinkSides.dTop;
                        }
                    }

                    // dx and c act as the cursor (x, y) of the pixel walk. Both start at the
                    // snapped source point.
                    LinkShape.AddPoint(CAD.Units.CAD.PtToMyPt(FromPt));
                    dx = orignalX;
                    c = origninalY;
                    while (dx != ToPt.X || c != ToPt.Y)
                    {
                        // The walk stops here when direction falls outside dLeft..dTop. That keeps
                        // the dLines index in range and ends the loop when no valid direction was
                        // found.
                        if (direction < LinkSides.dLeft || direction > LinkSides.dTop)
                        {
                            break;
                        }

                        dx = orignalX + dLines[direction].dx;
                        c = origninalY + dLines[direction].dy;
                        // The point is recorded only when the direction returned for the next
                        // pixel differs from the current one. That way only corners are stored,
                        // not every pixel.
                        if (direction != TLineIsIntersectedAlone(
                                Elrevia.Vcl.Units.Types.Point(dx, c), ToPt, direction))
                        {
                            direction = TLineIsIntersectedAlone(
                                Elrevia.Vcl.Units.Types.Point(dx, c), ToPt, direction);
                            LinkShape.AddPoint(CAD.Units.CAD.PtToMyPt(Elrevia.Vcl.Units.Types.Point(dx, c)));
                        }

                        orignalX = dx;
                        origninalY = c;
                    }

                    CAD.Units.CAD.SetDragResizeRotateShapeMode(ACanvas);
                    // The line is drawn and finished only when the walk reached ToPt; a walk
                    // broken off early adds nothing more. The stored corners are drawn with their
                    // zoomed positions, and then a last segment runs to the cursor.
                    if (dx == ToPt.X && c == ToPt.Y)
                    {
                        int tempFor = LinkShape.GetPointsCount() - 1;
                        for (i = 0; i <= tempFor; i++)
                        {
                            if (i == 0)
                            {
                                Canvas.MoveTo(
                                    (int) System.Math.Round((double) (LinkShape.GetPointInZoom(0).X)),
                                    (int) System.Math.Round((double) (LinkShape.GetPointInZoom(0).Y)));
                            }
                            else
                            {
                                Canvas.LineTo(
                                    (int) System.Math.Round((double) (LinkShape.GetPointInZoom(i).X)),
                                    (int) System.Math.Round((double) (LinkShape.GetPointInZoom(i).Y)));
                            }
                        }

                        Canvas.LineTo(dx, c);
                        LinkShape.AddPoint(CAD.Units.CAD.PtToMyPt(ToPt));

                        // In free guide mode the unsnapped target follows the snapped one, so the
                        // line ends where the mouse was.
                        if (GuideDir == TLinkLineStyle.llsFree)
                        {
                            LinkShape.AddPoint(CAD.Units.CAD.PtToMyPt(NondirectionToPt));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Paints the whole bitmap, from (0,0) to its width and height, with the background colour
        /// using a solid brush.
        /// </summary>
        internal void FillBackground(Elrevia.Vcl.TBitmap ABitmap, Elrevia.Vcl.TRect ARect)
        {
            ABitmap.Canvas.Brush.Style = Elrevia.Vcl.TBrushStyle.bsSolid;
            ABitmap.Canvas.Brush.Color = FColorOfBackground;
            ABitmap.Canvas.FillRect(
                Elrevia.Vcl.Units.Types.Rect(0, 0, ABitmap.Width, ABitmap.Height));
        }

        /// <summary>
        /// Binds the start or the end of a link line to whatever shape and hot-link point lies
        /// under APoint. InWhichShapeWhichHotLinkId returns index -1 when there is none. The link
        /// is first removed from the shape it was attached to and then added to the new one, so
        /// reattaching to the same shape leaves one registration. On success APoint is moved onto
        /// the hot-link point in zoomed coordinates.
        /// </summary>
        internal void GetMainShape(
            ref TMyLinkLine ALinkLineShape, TLinkLineEndPoint llEndPoint,
            ref TMyPoint APoint)
        {
            int OriginalSpNo;
            int index = default, ptId = default;
            if (llEndPoint == TLinkLineEndPoint.llStart)
            {
                OriginalSpNo = ALinkLineShape.StartSpNo;
                InWhichShapeWhichHotLinkId(ref index, ref ptId, APoint);
                ALinkLineShape.StartSpNo = index;
                ALinkLineShape.StartSpPtId = ptId;
                if (OriginalSpNo > -1)
                {
                    CAD.Units.CAD.RemoveLinklineShape(MyShapes[OriginalSpNo],
                        (int) ALinkLineShape.ShapeNo);
                }

                if (index > -1)
                {
                    CAD.Units.CAD.AddLinklineShape(MyShapes[ALinkLineShape.StartSpNo],
                        ALinkLineShape.ShapeNo);
                    APoint = MyShapes[ALinkLineShape.StartSpNo].GetPointInZoom(ALinkLineShape.StartSpPtId);
                }
            }

            if (llEndPoint == TLinkLineEndPoint.llEnd)
            {
                OriginalSpNo = ALinkLineShape.EndSpNo;
                InWhichShapeWhichHotLinkId(ref index, ref ptId, APoint);
                ALinkLineShape.EndSpNo = index;
                ALinkLineShape.EndSpPtId = ptId;
                if (OriginalSpNo > -1)
                {
                    CAD.Units.CAD.RemoveLinklineShape(MyShapes[OriginalSpNo],
                        (int) ALinkLineShape.ShapeNo);
                }

                if (index > -1)
                {
                    CAD.Units.CAD.AddLinklineShape(MyShapes[ALinkLineShape.FEndSpNo],
                        ALinkLineShape.ShapeNo);
                    APoint = MyShapes[ALinkLineShape.EndSpNo].GetPointInZoom(ALinkLineShape.EndSpPtId);
                }
            }
        }

        /// <summary>
        /// Limits the drag target to one axis. For example, with dgHorz, FromPt (5,5) and ToPt
        /// (9,12), ToPt becomes (9,5). Other drag modes leave ToPt unchanged.
        /// </summary>
        internal void GetMousePointbyDragMode(Elrevia.Vcl.TPoint FromPt, ref Elrevia.Vcl.TPoint ToPt)
        {
            if (FDragMode == TDragMode.dgHorz)
            {
                ToPt = Elrevia.Vcl.Units.Types.Point(ToPt.X, FromPt.Y);
            }

            if (FDragMode == TDragMode.dgVert)
            {
                ToPt = Elrevia.Vcl.Units.Types.Point(FromPt.X, ToPt.Y);
            }
        }

        /// <summary>
        /// Scans forward from the shape after FromThisShapeNo and returns the first shape that has
        /// no parent, which is a single shape or the root of a group. Returns null when none is
        /// left.
        /// </summary>
        internal TMyShape GetNextSingleorRootShape(int FromThisShapeNo)
        {
            int i;
            TMyShape result = null;
            int tempFor = GetShapesCount();
            for (i = FromThisShapeNo + 1; i < tempFor; i++)
            {
                if (!MyShapes[i].HasParentShape())
                {
                    result = MyShapes[i];
                    break;
                }
            }

            return result;
        }

        /// <summary>
        /// Maps a page width and height to a named size by exact match only. In portrait mode W and
        /// H are read as given; in any other orientation they are swapped. For example, W=297 and
        /// H=210 gives A4 in landscape but CustomerPage in portrait. Any size not listed gives
        /// CustomerPage.
        /// </summary>
        internal TPageStyle GetPageStyleByWH(uint W, uint H)
        {
            TPageStyle result;

            if (FPageOrientation == Elrevia.Vcl.TPrinterOrientation.poPortrait)
            {
                if (W == 841 && H == 1189)
                {
                    result = TPageStyle.A0;
                }
                else if (W == 594 && H == 841)
                {
                    result = TPageStyle.A1;
                }
                else if (W == 420 && H == 594)
                {
                    result = TPageStyle.A2;
                }
                else if (W == 297 && H == 420)
                {
                    result = TPageStyle.A3;
                }
                else if (W == 210 && H == 297)
                {
                    result = TPageStyle.A4;
                }
                else if (W == 148 && H == 210)
                {
                    result = TPageStyle.A5;
                }
                else if (W == 353 && H == 500)
                {
                    result = TPageStyle.B3;
                }
                else if (W == 257 && H == 364)
                {
                    result = TPageStyle.B4;
                }
                else if (W == 182 && H == 257)
                {
                    result = TPageStyle.B5;
                }
                else
                {
                    result = TPageStyle.CustomerPage;
                }
            }
            else if (H == 841 && W == 1189)
            {
                result = TPageStyle.A0;
            }
            else if (H == 594 && W == 841)
            {
                result = TPageStyle.A1;
            }
            else if (H == 420 && W == 594)
            {
                result = TPageStyle.A2;
            }
            else if (H == 297 && W == 420)
            {
                result = TPageStyle.A3;
            }
            else if (H == 210 && W == 297)
            {
                result = TPageStyle.A4;
            }
            else if (H == 148 && W == 210)
            {
                result = TPageStyle.A5;
            }
            else if (H == 353 && W == 500)
            {
                result = TPageStyle.B3;
            }
            else if (H == 257 && W == 364)
            {
                result = TPageStyle.B4;
            }
            else if (H == 182 && W == 257)
            {
                result = TPageStyle.B5;
            }
            else
            {
                result = TPageStyle.CustomerPage;
            }

            return result;
        }

        /// <summary>
        /// Recomputes an orthogonal route between two points and stores it in LinkShape. The route
        /// is built from reference directions, and when a probe step hits another shape a detour
        /// from LayingPath is spliced in. BuildPath hands back the next target in tdp2 and returns
        /// -1 once no target is left.
        /// </summary>
        internal void GetPath(Elrevia.Vcl.TCanvas ACanvas, ref TMyLinkLine LinkShape,
            TMyShape StartShape, TMyPoint StartPoint, TMyShape EndShape, TMyPoint EndPoint,
            Tdirections GuideDirection = Tdirections.dNone)
        {
            LinkRouteGeometry route = default;
            route.EndShape = EndShape;
            int i;
            float x, y;
            TDirAndPoint[] temp = default;
            MyXy[] p = new MyXy[5];
            byte b;
            float lastX, lastY;
            TMyPoint mp;
            TDirAndPoint tdp2 = default, tdp3;
            int Index;
            TMyPoint ap;
            TMyShape hitShape, shape;
            int j;
            TMyPoint OrignalStartPoint;
            if (LinkShape.LinkLineDrawStyle == TLinkLineDrawStyle.lldsFree)
            {
                LinkShape.ThePoints = new TMyPoint[0];
                LinkShape.AddPoint(StartPoint);
                LinkShape.AddPoint(EndPoint);
            }
            else
            {
                // A path that already has bends is drawn once more in the mode set for dragging
                // before the new one is worked out.
                CAD.Units.CAD.SetDragResizeRotateShapeMode(ACanvas);
                if (LinkShape.GetPointsCount() > 2)
                {
                    int tempFor = LinkShape.GetPointsCount() - 1;
                    for (i = 0; i <= tempFor; i++)
                    {
                        if (i == 0)
                        {
                            ACanvas.MoveTo(
                                (int) System.Math.Round((double) (LinkShape.GetPointInZoom(i).X)),
                                (int) System.Math.Round((double) (LinkShape.GetPointInZoom(i).Y)));
                        }
                        else
                        {
                            ACanvas.LineTo(
                                (int) System.Math.Round((double) (LinkShape.GetPointInZoom(i).X)),
                                (int) System.Math.Round((double) (LinkShape.GetPointInZoom(i).Y)));
                        }
                    }
                }

                route.GlobalDirections = new TDirAndPoint[0];
                // Probe offsets of 15 units for each direction, in the same left, down, right, up
                // order as dLines. tdp2.Dir is cast to an index into them.
                b = 15;
                p[0].dx = -b;
                p[0].dy = 0;
                p[1].dx = 0;
                p[1].dy = b;
                p[2].dx = b;
                p[2].dy = 0;
                p[3].dx = 0;
                p[3].dy = -b;
                // LinkLinePts starts as [Start, End]. The inserts below put the start shape's
                // attachment point before index 1 and the end shape's point before the last entry,
                // giving [Start, startMagic, endMagic, End].
                CAD.Units.CAD.AppendAPoint(StartPoint, ref route.LinkLinePts);
                CAD.Units.CAD.AppendAPoint(EndPoint, ref route.LinkLinePts);
                if (StartShape != null)
                {
                    if (!(StartShape is TMyLineLinkLine))
                    {
                        mp = StartShape.GetMagicPoint(StartShape, StartPoint);
                        CAD.Units.CAD.InsertAPointBeforeId(mp, 1, ref route.LinkLinePts);
                        StartPoint = mp;
                    }
                }

                // When the start shape is a line-type link, no magic point is looked up and the
                // start point itself is inserted, so the route begins with that point twice.
                if (StartShape is TMyLineLinkLine)
                {
                    CAD.Units.CAD.InsertAPointBeforeId(StartPoint, 1, ref route.LinkLinePts);
                }

                if (route.EndShape != null)
                {
                    if (!(route.EndShape is TMyLineLinkLine))
                    {
                        mp = route.EndShape.GetMagicPoint(route.EndShape, EndPoint);
                        CAD.Units.CAD.InsertAPointBeforeId(mp, route.LinkLinePts.Length - 1,
                            ref route.LinkLinePts);
                        EndPoint = mp;
                    }
                }

                if (route.EndShape is TMyLineLinkLine)
                {
                    CAD.Units.CAD.InsertAPointBeforeId(EndPoint, route.LinkLinePts.Length - 1,
                        ref route.LinkLinePts);
                }

                // The reference directions from the snapped start to the snapped end are passed to
                // InverseAPath from the last entry to the first.
                CAD.Units.CAD.GetReferDir(StartPoint, EndPoint, ref temp, GuideDirection);
                int tempFor2 = (temp != null ? temp.Length : 0) - 1;
                for (i = tempFor2; i >= 0; i--)
                {
                    InverseAPath(ref route, temp[i]);
                }

                Index = BuildPath(ref route, ref tdp2);
                // i counts probe steps over every segment and is reset only here. After more than
                // ten steps in total, each later while loop stops after its first step.
                i = 0;
                if (Index >= 0)
                {
                    do
                    {
                        ap = tdp2.Apoint;
                        lastX = StartPoint.X;
                        lastY = StartPoint.Y;
                        x = lastX;
                        y = lastY;
                        // Steps in 15-unit moves along tdp2.Dir until the probe is within 20 units
                        // of the target on both axes.
                        while (System.Math.Abs(x - ap.X) > 20 || System.Math.Abs(y - ap.Y) > 20)
                        {
                            x = (float) (lastX + p[(int) tdp2.Dir].dx);
                            y = (float) (lastY + p[(int) tdp2.Dir].dy);
                            i++;
                            if (i > 10)
                            {
                                break;
                            }

                            hitShape = GetAboutObject(this,
                                CAD.Units.CAD.MyPtToPt(CAD.Units.CAD.MyPoint(x, y)), 10);
                            shape = GetAboutObject(this, CAD.Units.CAD.MyPtToPt(ap), 10);
                            // A probe that lands on a shape other than the one at the target
                            // counts as an obstacle. The last clear point is recorded, LayingPath
                            // supplies a detour, and its directions to the end point are fed back
                            // in reverse so BuildPath gives a new target.
                            if (hitShape != null && !hitShape.Equals(shape))
                            {
                                AddAPointInBarrierLevel(ref route, CAD.Units.CAD.MyPoint(lastX, lastY));
                                tdp3 = LayingPath(this, hitShape, CAD.Units.CAD.MyPoint(lastX, lastY), ap,
                                    tdp2.Dir);
                                BuildPath(ref route, ref tdp2);
                                CAD.Units.CAD.GetReferDir(tdp3.Apoint, EndPoint, ref temp, tdp3.Dir);
                                int tempFor3 = (temp != null ? temp.Length : 0) - 1;
                                for (j = tempFor3; j >= 0; j--)
                                {
                                    InverseAPath(ref route, temp[j]);
                                }

                                InverseAPath(ref route, tdp3);
                                Index = BuildPath(ref route, ref tdp2);
                                if (Index >= 0)
                                {
                                    ap = tdp2.Apoint;
                                }
                            }
                            else
                            {
                                // Only a clear probe moves the walk forward. After a detour, lastX
                                // and lastY stay put and the next probe starts from the same point
                                // toward the new target.
                                lastX = x;
                                lastY = y;
                            }
                        }

                        // The reached target becomes a route point and the start of the next
                        // segment. The do loop ends when BuildPath returns -1.
                        AddAPointInBarrierLevel(ref route, ap);
                        Index = BuildPath(ref route, ref tdp2);
                        if (Index == -1)
                        {
                            break;
                        }

                        OrignalStartPoint = ap;
                        StartPoint = OrignalStartPoint;
                    } while (Index >= 0);
                }

                // The old points are cleared only when the route has at least two points. Each
                // route point is then stored and drawn as it is, without zooming.
                if (route.LinkLinePts.Length - 1 > 0)
                {
                    LinkShape.ThePoints = new TMyPoint[0];
                }

                int tempFor4 = route.LinkLinePts.Length - 1;
                for (i = 0; i <= tempFor4; i++)
                {
                    LinkShape.AddPoint(route.LinkLinePts[i]);
                    if (i == 0)
                    {
                        ACanvas.MoveTo((int) System.Math.Round((double) (route.LinkLinePts[i].X)),
                            (int) System.Math.Round((double) (route.LinkLinePts[i].Y)));
                    }
                    else
                    {
                        ACanvas.LineTo((int) System.Math.Round((double) (route.LinkLinePts[i].X)),
                            (int) System.Math.Round((double) (route.LinkLinePts[i].Y)));
                    }
                }
            }
        }

        /// <summary>
        /// Scans backward from the shape before FromThisShapeNo and returns the first shape with no
        /// parent, or null when it reaches index 0 without finding one.
        /// </summary>
        internal TMyShape GetPrevSingleorRootShape(int FromThisShapeNo)
        {
            int i;
            TMyShape result = null;
            i = FromThisShapeNo - 1;
            if (i > -1)
            {
                do
                {
                    if (!MyShapes[i].HasParentShape())
                    {
                        result = MyShapes[i];
                        break;
                    }

                    i--;
                } while (!(i <= -1));
            }

            return result;
        }

        /// <summary>
        /// Follows ParentShapeNo links until it reaches a shape whose parent is -1. A shape with no
        /// parent is returned as it is.
        /// </summary>
        internal TMyShape GetRootParentShape(TMyShape AShape)
        {
            while (AShape.ParentShapeNo != -1)
            {
                AShape = MyShapes[AShape.ParentShapeNo];
            }

            TMyShape result = AShape;
            return result;
        }

        /// <summary>
        /// Linear search by object.Equals. Returns the first matching index, or -1 if the shape is
        /// not in MyShapes.
        /// </summary>
        internal int GetShapeNoInMyShapes(TMyShape AShape)
        {
            int i;
            int result = -1;
            int tempFor = GetShapesCount() - 1;
            for (i = 0; i <= tempFor; i++)
            {
                if (object.Equals(AShape, MyShapes[i]))
                {
                    result = i;
                    break;
                }
            }

            return result;
        }

        /// <summary>
        /// Passes on a shallow copy of the array rather than the caller's array. Each edge of the
        /// bounding box is then scaled by FZoom; for example, Left 10 at zoom 1.5 becomes 15.
        /// </summary>
        internal TMyRect GetShapesLTRBinZoom(params TMyShape[] AShapes)
        {
            AShapes = (TMyShape[]) AShapes.Clone();
            TMyRect Result;
            Result = GetShapesLTRB(AShapes);
            Result.Left = (float) (Result.Left * FZoom);
            Result.Right = (float) (Result.Right * FZoom);
            Result.Top = (float) (Result.Top * FZoom);
            Result.Bottom = (float) (Result.Bottom * FZoom);
            return Result;
        }

        internal string GetSystemShapes()
        {
            string result = default;

            return result;
        }

        internal int GetWorkingShapesCount()
        {
            int result;
            // The -1 and +1 cancel out, so this is the array length, or 0 when WorkingShapes is
            // null.
            result = (WorkingShapes != null ? WorkingShapes.Length : 0) - 1 + 1;
            return result;
        }

        /// <summary>
        /// Returns 0 without grouping when AShapes is null or empty, or when any shape is on a
        /// different layer than the first or is hidden. Otherwise it returns the new group's
        /// ShapeId.
        /// </summary>
        internal int GroupShapes(TMyShape[] AShapes, bool NeedSaved = true)
        {
            int result = default;
            int i;
            TMyPoint p = default;
            TMyRect LTRB;
            if ((AShapes != null ? AShapes.Length : 0) - 1 >= 0)
            {
                GroupState state = default;
                byte LayerID;
                LayerID = (byte) AShapes[0].LayerID;
                int tempFor = AShapes.Length - 1;
                for (i = 0; i <= tempFor; i++)
                {
                    if ((AShapes[i].LayerID != LayerID) || !AShapes[i].Visible)
                    {
                        return result;
                    }
                }

                // The group's outline is the zoomed bounding box of its children. Its corners are
                // added in the order top-left, top-right, bottom-right, bottom-left.
                LTRB = GetShapesLTRBinZoom(AShapes);
                state.mGroupShape = new TMyGroup(this);
                p.X = LTRB.Left;
                p.Y = LTRB.Top;
                state.mGroupShape.AddPoint(p);
                p.X = LTRB.Right;
                p.Y = LTRB.Top;
                state.mGroupShape.AddPoint(p);
                p.X = LTRB.Right;
                p.Y = LTRB.Bottom;
                state.mGroupShape.AddPoint(p);
                p.X = LTRB.Left;
                p.Y = LTRB.Bottom;
                state.mGroupShape.AddPoint(p);
                // The group's number is the current shape count, and its id and name come from
                // NextShapeId.
                state.mGroupShape.ShapeNo = (uint) GetShapesCount();
                state.mGroupShape.ShapeId = (uint) NextShapeId;
                state.mGroupShape.Name = "Shape" + Elrevia.Vcl.Units.SysUtils.IntToStr(NextShapeId);
                uint[] childShapesNo = state.mGroupShape.ChildShapesNo;
                System.Array.Resize(ref childShapesNo, AShapes.Length);
                state.mGroupShape.ChildShapesNo = childShapesNo;
                int tempFor2 = AShapes.Length - 1;
                // Each child records the group's number as its parent before
                // SetChildShapesXYbyGroup runs over the child indices 0..Length-1.
                for (i = 0; i <= tempFor2; i++)
                {
                    state.mGroupShape.ChildShapesNo[i] = AShapes[i].ShapeNo;
                    AShapes[i].ParentShapeNo = (int) state.mGroupShape.ShapeNo;
                }

                SetChildShapesXYbyGroup(ref state, 0,
                    (state.mGroupShape.ChildShapesNo != null ? state.mGroupShape.ChildShapesNo.Length : 0) - 1);

                state.mGroupShape.CenterPoint = state.mGroupShape.ComputeCenterPoint();
                state.mGroupShape.TextOutPoint.X = state.mGroupShape.CenterPoint.X;
                // The label sits 10 units below the group's bottom edge, centred horizontally.
                state.mGroupShape.TextOutPoint.Y = (float) (state.mGroupShape.GetRightBottom().Y + 10);
                AddShape(state.mGroupShape, false, false);
                // With NeedSaved false the grouping is not pushed to the undo list. This lets
                // callers that handle undo themselves skip the entry.
                if (NeedSaved)
                {
                    TMyShape[] tempWith2 = new TMyShape[1];
                    tempWith2[0] = state.mGroupShape;
                    PushtoUndoRedoShapeList(tempWith2, "ACT_GROUP");
                }

                // The selection is replaced by the new group alone, and the control is invalidated
                // so it repaints.
                RemoveAllWorkingShapes();
                WorkingShape = null;
                AddWorkingShapes(state.mGroupShape);
                result = (int) state.mGroupShape.ShapeId;
                this.Invalidate();
            }

            return result;
        }
    }
}
