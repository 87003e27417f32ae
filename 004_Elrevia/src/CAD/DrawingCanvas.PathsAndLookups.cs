/*
 * Builds and draws orthogonal link-line paths between two points and keeps the shape list in order
 * around them. DrawNiceLine_SAV steps one pixel at a time and lets ResolveLinkDirection choose the
 * bends. GetPath walks legs taken from a direction stack and detours around any shape that
 * FindCombineAtPoint reports in the way. Both write the finished path into the TMyLinkLine's point
 * list and trace it with MoveTo/LineTo after SetDragResizeRotateShapeMode has prepared the canvas.
 * The other helpers share MyShapes, FZoom and WorkingShapes: they re-attach link ends to shapes,
 * move through MyShapes by index and parent links, map page dimensions to a page style, and fold
 * several shapes into one TMyGroup.
 */
using System;
using System.Runtime.InteropServices;
using Elrevia.Delphi;
using Elrevia.Vcl;
using Elrevia.Vcl.Units;
using Elrevia.Delphi.System;
using Math = System.Math;

namespace CAD
{
    public partial class DrawingCanvas : TGraphicControl
    {
    #region other procedures

        /// <summary>
        /// Routes a link line from FromPt to ToPt by stepping one pixel at a time in the current
        /// direction. At each step it asks ResolveLinkDirection whether to turn, and each turn is
        /// stored as a bend point on LinkShape. The path is only drawn, and ToPt only appended, if
        /// the walk lands exactly on ToPt.
        /// </summary>
        internal void DrawNiceLine_SAV([In] TCanvas ACanvas, ref TMyLinkLine LinkShape, TMyShape FromShape, TPoint FromPt, TMyShape ToShape, TPoint ToPt, [DefaultParameterValue(TLinkLineStyle.llsFree)] TLinkLineStyle GuideDir)
        {
            // offsets is passed by ref into every ResolveLinkDirection call, so whatever that
            // method stores in it carries over from one step to the next.
            EdgeOffsets offsets = default(EdgeOffsets);
            int direction = 0, x, y, size, counter;
            Boolean isMyShape;
            TPoint ss, ee;
            int px, py;
            // Unit step vectors indexed by direction: left is (-1,0), bottom is (0,1), right is
            // (1,0), top is (0,-1). Screen Y grows downward, so "bottom" adds to Y.
            DirectionOffset[] answers = new DirectionOffset[4];

            // Margin scaled by zoom. With FZoom 1.5 it is Round(30) = 30, and with FZoom 0.5 it is
            // 10.
            size = (int) Math.Round(20 * FZoom);

            answers[(int)Tdirections.dLeft].dx = -1;
            answers[(int)Tdirections.dLeft].dy = 0;
            answers[(int)Tdirections.dbottom].dx = 0;
            answers[(int)Tdirections.dbottom].dy = 1;
            answers[(int)Tdirections.dRight].dx = 1;
            answers[(int)Tdirections.dRight].dy = 0;
            answers[(int)Tdirections.dTop].dx = 0;
            answers[(int)Tdirections.dTop].dy = -1;

            TPoint tempFromPt = Types.Point((int)Math.Round((double)FromPt.X), (int)Math.Round((double)FromPt.Y));
            TPoint lastfromPt=new TPoint();
            TMyShape tempShape = null;
            // Identical start and end points add no points and draw nothing.
            if (ToPt.X!=FromPt.X || ToPt.Y != FromPt.Y) {
                // The free draw style skips routing entirely. It stores the two raw points and
                // draws nothing here.
                if (LinkShape.LinkLineDrawStyle == TLinkLineDrawStyle.lldsFree) {
                    LinkShape.AddPoint(CAD.Units.CAD.PtToMyPt(FromPt));
                    LinkShape.AddPoint(CAD.Units.CAD.PtToMyPt(ToPt));
                }
                else {
                    // In free guide mode the raw start point is stored first and FromPt is then
                    // moved to the shape's magic point. The stored sequence therefore begins raw
                    // start, then magic start.
                    if (GuideDir == TLinkLineStyle.llsFree) {
                        if (FromShape != null) {
                            LinkShape.AddPoint(CAD.Units.CAD.PtToMyPt(FromPt));
                            FromPt = CAD.Units.CAD.MyPtToPt(LinkShape.GetMagicPoint(FromShape, CAD.Units.CAD.PtToMyPt(FromPt))); //获取虚像点
                        }
                        // lastfromPt keeps the caller's ToPt before any snapping, so the raw end
                        // can be appended after the magic end point at the very end.
                        lastfromPt = ToPt;
                        if (ToShape != null) {
                            lastfromPt = ToPt;
                            ToPt = CAD.Units.CAD.MyPtToPt(LinkShape.GetMagicPoint(ToShape, CAD.Units.CAD.PtToMyPt(ToPt)));  //获取虚像点
                        }
                    }

                    // px/py hold the last accepted position of the walk. Each new candidate (x,y)
                    // is one unit step from them.
                    px = FromPt.X;
                    py = FromPt.Y;

                    // First pass: if the points share a row or a column, point straight at the
                    // target. For example, From (0,0) and To (0,-30) gives dTop.
                    if (GuideDir == TLinkLineStyle.llsFree) {
                        if (FromPt.Y == ToPt.Y) {
                            if (ToPt.X != FromPt.X) {
                                if (ToPt.X > FromPt.X) {
                                    direction = (int)Tdirections.dRight;
                                }
                                if (ToPt.X < FromPt.X) {
                                    direction = (int)Tdirections.dLeft;
                                }
                            }
                        }
                        else if (FromPt.X == ToPt.X && ToPt.Y != FromPt.Y) {
                            if (ToPt.Y > FromPt.Y) {
                                direction = (int)Tdirections.dbottom;
                            }
                            if (ToPt.Y < FromPt.Y) {
                                direction = (int)Tdirections.dTop;
                            }
                        }

                        // Second pass overrides the first and starts along the shorter axis. From
                        // (0,0) to (10,40): |10| < |40|, so dRight. From (0,0) to (40,10): the
                        // else branch gives dbottom. When dy is 0 both inner tests fail and the
                        // first pass's choice stays. When dx is 0 the X test is skipped and the
                        // vertical choice from the first pass also stays.
                        if (Math.Abs(FromPt.X - ToPt.X) < Math.Abs(FromPt.Y - ToPt.Y)) {
                            if (ToPt.X != FromPt.X) {
                                if (ToPt.X > FromPt.X) {
                                    direction = (int)Tdirections.dRight;
                                }
                                if (ToPt.X < FromPt.X) {
                                    direction = (int)Tdirections.dLeft;
                                }
                            }
                        }
                        else if (ToPt.Y != FromPt.Y) {
                            if (ToPt.Y > FromPt.Y) {
                                direction = (int)Tdirections.dbottom;
                            }
                            if (ToPt.Y < FromPt.Y) {
                                direction = (int)Tdirections.dTop;
                            }
                        }
                    }
                    else if (GuideDir == TLinkLineStyle.llsHorz) {
                        if (ToPt.X > FromPt.X) {
                            direction = (int)Tdirections.dRight;
                        }
                        if (ToPt.X < FromPt.X) {
                            direction = (int)Tdirections.dLeft;
                        }
                    }
                    else if (GuideDir == TLinkLineStyle.llsVert) {
                        if (ToPt.Y > FromPt.Y) {
                            direction = (int)Tdirections.dbottom;
                        }
                        if (ToPt.Y < FromPt.Y) {
                            direction = (int)Tdirections.dTop;
                        }
                    }

                    // The routed part of the path starts here at FromPt, which is the magic point
                    // when FromShape was given in free guide mode.
                    LinkShape.AddPoint(CAD.Units.CAD.PtToMyPt(FromPt));
                    x = px;
                    y = py;

                    // Walk until the current position equals ToPt exactly. Each pass moves one
                    // pixel, so a long link runs many iterations and many ResolveLinkDirection
                    // calls.
                    while (x != ToPt.X || y != ToPt.Y) {
                        // Any direction outside the dLeft..dTop range ends the walk. This also
                        // keeps the answers[direction] lookup within the four filled entries.
                        if (direction < (int)Tdirections.dLeft || direction > (int)Tdirections.dTop) {
                            break;
                        }
                        // Candidate position one pixel further in the current direction.
                        x = px + answers[direction].dx;
                        y = py + answers[direction].dy;
                        isMyShape = false;
                        if (!isMyShape) {
                            // A bend is recorded only when ResolveLinkDirection returns a
                            // direction different from the current one. The candidate point where
                            // the turn happens becomes a path vertex.
                            if (direction != ResolveLinkDirection(ref offsets, Types.Point(x, y), ToPt, direction)) { //无图形相交
                                direction = ResolveLinkDirection(ref offsets, Types.Point(x, y), ToPt, direction);
                                LinkShape.AddPoint(CAD.Units.CAD.PtToMyPt(Types.Point(x, y)));
                            }
                        }
                        else {
                            if (ResolveLinkDirection2(ref offsets, Types.Point(x, y), ToPt, direction) >-1) {
                                direction = ResolveLinkDirection2(ref offsets, Types.Point(x, y), ToPt, direction);
                                LinkShape.AddPoint(CAD.Units.CAD.PtToMyPt(Types.Point(x, y)));
                            }
                            else { // 有CAD中的图形进入
                                if (direction == (int)Tdirections.dRight) {
                                    if (CAD.Units.CAD.PointInQuadrantY(tempShape.GetCenterPointInZoom(), CAD.Units.CAD.PtToMyPt(Types.Point(x, y))) == 1) {
                                        ss = CAD.Units.CAD.MyPtToPt(tempShape.ZoomedValuePt(tempShape.GetLeftBottom()));
                                        ss = Types.Point(ss.X - size, ss.Y + size);
                                        ee = CAD.Units.CAD.MyPtToPt(tempShape.ZoomedValuePt(tempShape.GetRightBottom()));
                                        ee = Types.Point(ee.X + size, ee.Y + size);
                                    }
                                    else {
                                        ss = CAD.Units.CAD.MyPtToPt(tempShape.ZoomedValuePt(tempShape.GetLeftTop()));
                                        ss = Types.Point(ss.X - size, ss.Y - size);
                                        ee = CAD.Units.CAD.MyPtToPt(tempShape.ZoomedValuePt(tempShape.GetRightTop()));
                                        ee = Types.Point(ee.X + size, ee.Y - size);
                                    }
                                }
                                if (direction == (int)Tdirections.dLeft) {
                                    if (CAD.Units.CAD.PointInQuadrantY(tempShape.GetCenterPointInZoom(), CAD.Units.CAD.PtToMyPt(Types.Point(x, y))) == 1) {
                                        ss = CAD.Units.CAD.MyPtToPt(tempShape.ZoomedValuePt(tempShape.GetRightBottom()));
                                        ss = Types.Point(ss.X + size, ss.Y + size);
                                        ee = CAD.Units.CAD.MyPtToPt(tempShape.ZoomedValuePt(tempShape.GetLeftBottom()));
                                        ee = Types.Point(ee.X - size, ee.Y + size);
                                    }
                                    else {
                                        ss = CAD.Units.CAD.MyPtToPt(tempShape.ZoomedValuePt(tempShape.GetRightTop()));
                                        ss = Types.Point(ss.X + size, ss.Y - size);
                                        ee = CAD.Units.CAD.MyPtToPt(tempShape.ZoomedValuePt(tempShape.GetLeftTop()));
                                        ee = Types.Point(ee.X - size, ee.Y - size);
                                    }
                                }
                                if (direction == (int)Tdirections.dbottom) {
                                    if (CAD.Units.CAD.PointInQuadrantX(tempShape.GetCenterPointInZoom(), CAD.Units.CAD.PtToMyPt(Types.Point(x, y))) == 1) {
                                        ss = CAD.Units.CAD.MyPtToPt(tempShape.ZoomedValuePt(tempShape.GetRightTop()));
                                        ss = Types.Point(ss.X + size, ss.Y - size);
                                        ee = CAD.Units.CAD.MyPtToPt(tempShape.ZoomedValuePt(tempShape.GetRightBottom()));
                                        ee = Types.Point(ee.X + size, ee.Y + size);
                                    }
                                    else {
                                        ss = CAD.Units.CAD.MyPtToPt(tempShape.ZoomedValuePt(tempShape.GetLeftTop()));
                                        ss = Types.Point(ss.X - size, ss.Y - size);
                                        ee = CAD.Units.CAD.MyPtToPt(tempShape.ZoomedValuePt(tempShape.GetLeftBottom()));
                                        ee = Types.Point(ee.X - size, ee.Y + size);
                                    }
                                }
                                if (direction == (int)Tdirections.dTop) {
                                    if (CAD.Units.CAD.PointInQuadrantX(tempShape.GetCenterPointInZoom(), CAD.Units.CAD.PtToMyPt(Types.Point(x, y))) == 1) {
                                        ss = CAD.Units.CAD.MyPtToPt(tempShape.ZoomedValuePt(tempShape.GetRightBottom()));
                                        ss = Types.Point(ss.X + size, ss.Y + size);
                                        ee = CAD.Units.CAD.MyPtToPt(tempShape.ZoomedValuePt(tempShape.GetRightTop()));
                                        ee = Types.Point(ee.X + size, ee.Y - size);
                                    }
                                    else {
                                        ss = CAD.Units.CAD.MyPtToPt(tempShape.ZoomedValuePt(tempShape.GetLeftBottom()));
                                        ss = Types.Point(ss.X - size, ss.Y + size);
                                        ee = CAD.Units.CAD.MyPtToPt(tempShape.ZoomedValuePt(tempShape.GetLeftTop()));
                                        ee = Types.Point(ee.X - size, ee.Y - size);
                                    }
                                }

                                LinkShape.AddPoint(CAD.Units.CAD.PtToMyPt(lastfromPt));
                                break;
                            }
                        }
                        // Accept the candidate, so the next step starts from here.
                        px = x;
                        py = y;
                    }
                    CAD.Units.CAD.SetDragResizeRotateShapeMode(ACanvas);

                    // Drawing happens only when the loop ended on ToPt. If the range check broke
                    // the walk early, the bend points stay on LinkShape but nothing is drawn and
                    // ToPt is not appended.
                    if (x == ToPt.X && y == ToPt.Y) {
                        // Traces every stored point in zoomed coordinates on the control's own
                        // Canvas: MoveTo for the first, then LineTo for each following point.
                        for (counter = 0; counter <= LinkShape.GetPointsCount() - 1; counter++) {
                            if (counter == 0) {
                                Canvas.MoveTo((int)Math.Round(LinkShape.GetPointInZoom(0).X), (int)Math.Round(LinkShape.GetPointInZoom(0).Y));
                            }
                            else {
                                Canvas.LineTo((int)Math.Round(LinkShape.GetPointInZoom(counter).X), (int)Math.Round(LinkShape.GetPointInZoom(counter).Y));
                            }
                        }
                        // Closes the drawn segment to the walk's end position, which equals ToPt
                        // here.
                        Canvas.LineTo(x, y);
                        // ToPt (the magic end point in free guide mode) becomes a vertex only
                        // after the drawing, so it is not part of the traced loop above.
                        LinkShape.AddPoint(CAD.Units.CAD.PtToMyPt(ToPt));

                        // In free guide mode the raw end point is added last, so the stored path
                        // mirrors its start: raw, magic, bends, magic, raw.
                        if (GuideDir == TLinkLineStyle.llsFree) {
                            LinkShape.AddPoint(CAD.Units.CAD.PtToMyPt(lastfromPt));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Paints the bitmap's whole area, from (0,0) to its Width and Height, with a solid brush
        /// in the canvas background colour.
        /// </summary>
        internal void FillBackground(TBitmap ABitmap, TRect ARect)
        {
            ABitmap.Canvas.Brush.Style = TBrushStyle.bsSolid;
            ABitmap.Canvas.Brush.Color = FColorOfBackground;
            ABitmap.Canvas.FillRect(Types.Rect(0, 0, ABitmap.Width, ABitmap.Height));
        }

        /// <summary>
        /// Re-attaches one end of a link line to the shape and hot link point under APoint. The old
        /// shape number is captured before it is overwritten, so the link can be detached from the
        /// old shape and attached to the new one. When a shape is found, APoint is snapped to that
        /// hot point's zoomed position.
        /// </summary>
        internal void GetMainShape(ref TMyLinkLine ALinkLineShape, TLinkLineEndPoint llEndPoint, ref TMyPoint APoint)
        {
            int oldSpNo, shapeNo = 0, pointId = 0;
            if (llEndPoint == TLinkLineEndPoint.llStart)
            {
                oldSpNo = ALinkLineShape.StartSpNo;
                // shapeNo and pointId are filled by the lookup. The checks below treat a value of
                // -1 as no shape found.
                InWhichShapeWhichHotLinkId(ref shapeNo, ref pointId, APoint);
                ALinkLineShape.StartSpNo = shapeNo;
                ALinkLineShape.StartSpPtId = pointId;
                // Detach from the old shape before attaching. If the old and new shape are the
                // same, the link is removed and then added back.
                if (oldSpNo > -1)
                {
                    CAD.Units.CAD.RemoveLinklineShape(MyShapes[oldSpNo], (int)ALinkLineShape.ShapeNo);
                }
                if (shapeNo > -1) 
                {
                    CAD.Units.CAD.AddLinklineShape(MyShapes[ALinkLineShape.StartSpNo], ALinkLineShape.ShapeNo);
                    // Snap the caller's point onto the exact hot link point, so later routing
                    // starts on the shape's anchor rather than the raw mouse position.
                    APoint = MyShapes[ALinkLineShape.StartSpNo].GetPointInZoom(ALinkLineShape.StartSpPtId);
                }
            }
            // Same steps for the end of the link, using the End fields.
            if (llEndPoint == TLinkLineEndPoint.llEnd)
            {
                oldSpNo = ALinkLineShape.EndSpNo;
                InWhichShapeWhichHotLinkId(ref shapeNo, ref pointId, APoint);
                ALinkLineShape.EndSpNo = shapeNo;
                ALinkLineShape.EndSpPtId = pointId; 
                if (oldSpNo > -1)
                {
                    CAD.Units.CAD.RemoveLinklineShape(MyShapes[oldSpNo], (int)ALinkLineShape.ShapeNo);
                }
                if (shapeNo > -1)
                {
                    CAD.Units.CAD.AddLinklineShape(MyShapes[ALinkLineShape.FEndSpNo], ALinkLineShape.ShapeNo);
                    APoint = MyShapes[ALinkLineShape.EndSpNo].GetPointInZoom(ALinkLineShape.EndSpPtId);
                }
            }
        }

        /// <summary>
        /// Constrains the dragged point to the drag mode. For From (10,20) and To (50,70), dgHorz
        /// yields (50,20) and dgVert yields (10,70); other modes leave ToPt unchanged.
        /// </summary>
        internal void GetMousePointbyDragMode(TPoint FromPt, ref TPoint ToPt)
        {
            if (FDragMode == TDragMode.dgHorz)
            {
                ToPt.Y = FromPt.Y;
            }
            if (FDragMode == TDragMode.dgVert)
            {
                ToPt.X = FromPt.X;
            }
        }

        //前面或者下一个,不是子shape
        internal TMyShape GetNextSingleorRootShape(int FromThisShapeNo)
        {
            // Scans forward from the slot after FromThisShapeNo and returns the first shape with
            // no parent. For example, from 3, with shape 4 a child and shape 5 top-level, it
            // returns shape 5; it returns null when none follows.
            int i;
            TMyShape temp = null;
            for (i = FromThisShapeNo + 1; i < GetShapesCount(); i++)
            {
                if (!MyShapes[i].HasParentShape()) 
                {
                    temp = MyShapes[i];
                    break;
                }
            }
            return temp;
        }
 
        /// <summary>
        /// Matches exact width/height pairs to a page style, with the expected pair depending on
        /// orientation. Portrait expects the smaller value in W. Landscape expects the values
        /// swapped: W=297, H=210 gives A4 in landscape, while W=210, H=297 in landscape falls
        /// through to CustomerPage.
        /// </summary>
        internal TPageStyle GetPageStyleByWH([In] uint W, [In] uint H)
        {
            TPageStyle temp;
            if (FPageOrientation == TPrinterOrientation.poPortrait)
            {
                if (W == 841 && H == 1189)
                {
                    temp = TPageStyle.A0;
                }
                else if  (W == 594 && H == 841)
                {
                    temp = TPageStyle.A1;
                }
                else if  (W == 420 && H == 594)
                {
                    temp = TPageStyle.A2;
                }
                else if (W == 297 && H == 420)
                {
                    temp = TPageStyle.A3;
                }
                else if (W == 210 && H == 297)
                {
                    temp = TPageStyle.A4;
                }
                else if  (W == 148 && H == 210)
                {
                    temp = TPageStyle.A5;
                }
                else if  (W == 353 && H == 500)
                {
                    temp = TPageStyle.B3;
                }
                else if  (W == 257 && H == 364)
                {
                    temp = TPageStyle.B4;
                }
                else if (W == 182 && H == 257)
                {
                    temp = TPageStyle.B5;
                }
                else {
                    // Any pair not listed, including a listed pair in the wrong order for the
                    // orientation, is treated as a custom page.
                    temp = TPageStyle.CustomerPage;
                }
            }
            else if(H == 841 && W == 1189)
            {
                temp = TPageStyle.A0;
            }
            else if(H == 594 && W == 841)
            {
                temp = TPageStyle.A1;
            }
            else if(H == 420 && W == 594)
            {
                temp = TPageStyle.A2;
            }
            else if(H == 297 && W == 420)
            {
                temp = TPageStyle.A3;
            }
            else if(H == 210 && W == 297)
            {
                temp = TPageStyle.A4;
            }
            else if(H == 148 && W == 210)
            {
                temp = TPageStyle.A5;
            }
            else if(H == 353 && W == 500)
            {
                temp = TPageStyle.B3;
            }
            else if(H == 257 && W == 364)
            {
                temp = TPageStyle.B4;
            }
            else if(H == 182 && W == 257)
            {
                temp = TPageStyle.B5;
            }
            else {
                temp = TPageStyle.CustomerPage;
            }
            return temp;
        }

        /// <summary>
        /// Builds an orthogonal path leg by leg. Seed points (start, magic points, end) go into
        /// text.LinkLinePts, and GetReferDir splits the route into legs that are stacked in
        /// text.GlobalDirections. Each leg is walked in 15-unit probes that detour around shapes in
        /// the way, and at the end the collected points replace LinkShape's points and are drawn.
        /// </summary>
        internal void GetPath([In] TCanvas ACanvas, ref TMyLinkLine LinkShape, TMyShape StartShape, TMyPoint StartPoint, TMyShape EndShape, TMyPoint EndPoint, [DefaultParameterValue(Tdirections.dNone)] Tdirections GuideDirection)
        {
            LinkLineData text = default(LinkLineData);
            text.EndShape = EndShape;
            int i;  
            float lastX_Coord, lastY_Coord, xx, yy;
            TDirAndPoint[] ad = default(TDirAndPoint[]);
            MyXy[] answers = new MyXy[5];
            byte size;
            TDirAndPoint tempdap = default(TDirAndPoint), dap;
            int rout;
            TMyPoint tempPoint;
            TMyShape tempShape1, tempShape2;

            // The free draw style resets the line to just the two end points, with no routing or
            // drawing.
            if (LinkShape.LinkLineDrawStyle == TLinkLineDrawStyle.lldsFree)
            {
                LinkShape.ThePoints = new TMyPoint[0];
                LinkShape.AddPoint(StartPoint);
                LinkShape.AddPoint(EndPoint);
            }
            else
            {
                CAD.Units.CAD.SetDragResizeRotateShapeMode(ACanvas);

                // Before rerouting, a line with more than two points has its current path traced
                // on ACanvas in the mode just set, using zoomed coordinates.
                if (LinkShape.GetPointsCount() > 2)
                {
                    for (i = 0; i <= LinkShape.GetPointsCount() - 1; i++)
                    {
                        if (i == 0)
                        {
                            ACanvas.MoveTo((int)Math.Round(LinkShape.GetPointInZoom(i).X),(int)Math.Round(LinkShape.GetPointInZoom(i).Y));
                        }
                        else 
                        {
                            ACanvas.LineTo((int)Math.Round(LinkShape.GetPointInZoom(i).X),(int)Math.Round(LinkShape.GetPointInZoom(i).Y));
                        }
                    }
                }
                text.GlobalDirections = new TDirAndPoint[0];
                // Probe step length: each direction moves 15 units per probe, for example dRight
                // adds (15,0) and dTop adds (0,-15).
                size = 15;
                answers[(int)Tdirections.dLeft].dx = (float)-size;
                answers[(int)Tdirections.dLeft].dy = 0;
                answers[(int)Tdirections.dbottom].dx = 0;
                answers[(int)Tdirections.dbottom].dy = (float)size;
                answers[(int)Tdirections.dRight].dx = (float)size;
                answers[(int)Tdirections.dRight].dy = 0;
                answers[(int)Tdirections.dTop].dx = 0;
                answers[(int)Tdirections.dTop].dy = (float)-size;
                // Seed list: [Start, End]. Magic points are inserted between them below, which
                // gives [Start, magicStart, magicEnd, End].
                CAD.Units.CAD.AppendAPoint(StartPoint, ref text.LinkLinePts);
                CAD.Units.CAD.AppendAPoint(EndPoint, ref text.LinkLinePts); //将两个节点的画线的中心点也加入到路径列表中

                if (StartShape != null)                                       //将节点相对的虚像点也加入到路径列表中
                {
                    // For an ordinary shape, the magic point is inserted at index 1 and becomes
                    // the routing start. For a TMyLineLinkLine, StartPoint itself is inserted at
                    // index 1, so it appears twice in the list.
                    if (!(StartShape is TMyLineLinkLine))
                    {
                        tempPoint = StartShape.GetMagicPoint(StartShape, StartPoint);
                        CAD.Units.CAD.InsertAPointBeforeId(tempPoint, 1, ref text.LinkLinePts);
                        StartPoint = tempPoint;
                    }
                }
                if (StartShape is TMyLineLinkLine)
                {
                    CAD.Units.CAD.InsertAPointBeforeId(StartPoint, 1, ref text.LinkLinePts);
                }
                if (text.EndShape != null)
                {
                    if (!(text.EndShape is TMyLineLinkLine))
                    {
                        tempPoint = text.EndShape.GetMagicPoint(text.EndShape, EndPoint);
                        // Inserting before the last index keeps End as the final entry, with the
                        // end-side magic point just ahead of it.
                        CAD.Units.CAD.InsertAPointBeforeId(tempPoint, text.LinkLinePts.Length - 1, ref text.LinkLinePts);
                        EndPoint = tempPoint;
                    }
                }
                if (text.EndShape is TMyLineLinkLine)
                {
                    CAD.Units.CAD.InsertAPointBeforeId(EndPoint, text.LinkLinePts.Length - 1, ref text.LinkLinePts);
                }
                // GetReferDir fills ad with the legs from StartPoint to EndPoint, using
                // GuideDirection.
                CAD.Units.CAD.GetReferDir(StartPoint, EndPoint, ref ad, GuideDirection);

                // Pushed from last to first. If the pop returns the most recently pushed entry,
                // ad[0] is the first leg taken.
                for (i = (ad != null ? ad.Length : 0) - 1; i >= 0; i--) 
                {
                    PushGlobalDirection(ref text, ad[i]);
                }
                // rout is negative when nothing can be popped, and in that case no legs are
                // walked.
                rout = PopGlobalDirection(ref text, ref tempdap);
                // counter is declared outside the leg loop and never reset. The limit of 10 probes
                // therefore applies to the whole call, not to each leg.
                var counter = 0;
                if (rout >= 0) {
                    do {
                        tempPoint = tempdap.Apoint;
                        // Each leg starts from StartPoint, which is moved to the previous leg's
                        // target at the end of every pass.
                        lastX_Coord = StartPoint.X;
                        lastY_Coord = StartPoint.Y;
                        xx = (float)lastX_Coord;
                        yy = (float)lastY_Coord;
                        // Probe until both coordinates are within 20 of the leg target. Going
                        // right from (0,0) to (100,0), the probes reach 15, 30, ..., 90; at 90 the
                        // gap is 10, so the loop stops after 6 probes.
                        while ((float)Math.Abs((double)(xx - tempPoint.X)) > 20 || (float)Math.Abs((double)(yy - tempPoint.Y)) > 20) {
                            xx = (float)((double)lastX_Coord + (double)(answers[(int)(byte)tempdap.Dir].dx));
                            yy = (float)((double)lastY_Coord + (double)(answers[(int)(byte)tempdap.Dir].dy));
                            counter++;
                            if (counter > 10) //限制循环次数
                            {
                                break;
                            }
                            // Looks up the shape at the probe point and the shape at the leg
                            // target, each with a tolerance of 10.
                            tempShape1 = FindCombineAtPoint(this, CAD.Units.CAD.MyPtToPt(CAD.Units.CAD.MyPoint(xx, yy)), 10);
                            tempShape2 = FindCombineAtPoint(this, CAD.Units.CAD.MyPtToPt(tempPoint), 10);
                            // The probe hit a shape other than the one at the leg target. The code
                            // records the corner reached so far, asks for a detour point around
                            // that shape, and drops the legs still pending. It then pushes fresh legs
                            // from the detour to EndPoint, with the detour leg on top.
                            if (tempShape1 != null && !tempShape1.Equals(tempShape2)) //交差了
                            {
                                AddLinkLinePoint(ref text, CAD.Units.CAD.MyPoint(lastX_Coord, lastY_Coord));
                                dap = GetLinkPointAroundShape(this, tempShape1, CAD.Units.CAD.MyPoint(lastX_Coord, lastY_Coord), tempPoint, tempdap.Dir);
                                text.GlobalDirections = new TDirAndPoint[0];
                                CAD.Units.CAD.GetReferDir(dap.Apoint, EndPoint, ref ad, dap.Dir);
                                for (i = (ad != null ? ad.Length : 0) - 1; i >= 0; i--)
                                {
                                    PushGlobalDirection(ref text, ad[i]);
                                }
                                PushGlobalDirection(ref text, dap);
                                rout = PopGlobalDirection(ref text, ref tempdap);
                                if (rout >= 0) 
                                {
                                    tempPoint = tempdap.Apoint;
                                }
                            }
                            else 
                            {
                                // No blocking shape, so the probe point becomes the new last
                                // position.
                                lastX_Coord = xx;
                                lastY_Coord = yy;
                            }
                        }
                        // The leg's target point is added, not the last probe point. In the
                        // example above, (100,0) is recorded rather than (90,0).
                        AddLinkLinePoint(ref text, tempPoint);
                        rout = PopGlobalDirection(ref text, ref tempdap);
                        // Stack empty: every leg has been walked.
                        if (rout == -1)
                        {
                            break;
                        }
                        StartPoint = tempPoint;
                    } while (rout >= 0);
                }

                // The seed list holds at least the start and end, so the line's old points are
                // cleared before the new path is copied in.
                if (text.LinkLinePts.Length - 1 > 0) 
                {
                    LinkShape.ThePoints = new TMyPoint[0];
                }
                // Each path point is copied into LinkShape and drawn at the same time: MoveTo for
                // the first, LineTo for each following point, all rounded to whole pixels.
                for (i = 0; i <= text.LinkLinePts.Length - 1; i++) 
                {
                    LinkShape.AddPoint(text.LinkLinePts[i]);
                    if (i == 0) 
                    {
                        ACanvas.MoveTo((int)Math.Round(text.LinkLinePts[i].X),(int)Math.Round(text.LinkLinePts[i].Y));
                    }
                    else 
                    {
                        ACanvas.LineTo((int)Math.Round(text.LinkLinePts[i].X), (int)Math.Round(text.LinkLinePts[i].Y));
                    }
                }
            }
        }

        /// <summary>
        /// Scans backward from the slot before FromThisShapeNo for the nearest shape with no
        /// parent. Starting from 0 the scan is skipped and null is returned.
        /// </summary>
        internal TMyShape GetPrevSingleorRootShape(int FromThisShapeNo)
        {
            int i;
            TMyShape temp = null;
            i = FromThisShapeNo - 1;
            if (i > -1) {
                do {
                    if (!MyShapes[i].HasParentShape()) {
                        temp = MyShapes[i];
                        break;
                    }
                    i--;
                } while (!(i <= -1));
            }
            return temp;
        }

        /// <summary>
        /// Follows ParentShapeNo links upward until a shape with parent -1 is reached, and returns
        /// that top-level shape. A shape that already has no parent is returned as is.
        /// </summary>
        internal TMyShape GetRootParentShape(TMyShape AShape)
        {
            while (AShape.ParentShapeNo != -1) {
                AShape = MyShapes[AShape.ParentShapeNo];
            }
            TMyShape temp = AShape;
            return temp;
        }

        /// <summary>
        /// Linear search with object.Equals. It returns the first matching index, or -1 when the
        /// shape is not in MyShapes.
        /// </summary>
        internal int GetShapeNoInMyShapes([In] TMyShape AShape)
        {
            int i;
            int temp = -1;

            for (i = 0; i <= GetShapesCount() - 1; i++)
            {
                if (object.Equals(AShape, MyShapes[i]))
                {
                    temp = i;
                    break;
                }
            }
            return temp;
        }

        /// <summary>
        /// Scales the combined bounds of the given shapes by FZoom. A Left of 10 at zoom 2 becomes
        /// 20.
        /// </summary>
        internal TMyRect GetShapesLTRBinZoom(params TMyShape[] AShapes)
        {
            TMyRect ARect = GetShapesLTRB(AShapes);
            ARect.Left = (float)(ARect.Left * FZoom);
            ARect.Right = (float)(ARect.Right * FZoom);
            ARect.Top = (float)(ARect.Top * FZoom);
            ARect.Bottom = (float)(ARect.Bottom * FZoom);
            return ARect;
        }

        internal string GetSystemShapes()
        {
            string temp = null;
            return temp;
        }

        /// <summary>
        /// Number of working shapes, with 0 when the array is null.
        /// </summary>
        internal int GetWorkingShapesCount()
        {
            int temp = (WorkingShapes != null ? WorkingShapes.Length : 0) - 1 + 1;
            return temp;
        }

        /// <summary>
        /// Wraps the given shapes in a new TMyGroup and returns its ShapeId. An empty or null
        /// array, or any shape that is invisible or on a different layer than the first, returns 0
        /// and creates nothing.
        /// </summary>
        internal int GroupShapes(TMyShape[] AShapes, [DefaultParameterValue(true)] Boolean NeedSaved)
        {
            int temp = 0;
            int i, j;
            byte layerNo;
            TMyRect ARect;
            GroupShapeHolder holder = default(GroupShapeHolder);
            int count = AShapes != null ? AShapes.Length : 0;

            if (count - 1 >= 0)
            {
                layerNo = (byte)AShapes[0].LayerID;
                for (i = 0; i <= count - 1; i++)
                {
                    if (AShapes[i].LayerID != layerNo || !AShapes[i].Visible) {
                        return temp;
                    }
                }

                // The group's outline is the four corners of the zoomed bounding box, added
                // left-top, right-top, right-bottom, left-bottom.
                ARect = GetShapesLTRBinZoom(AShapes);
                TMyGroup mGroupShape = new TMyGroup(this);
                holder.mGroupShape = mGroupShape;
                TMyPoint tempPoint;
                tempPoint.X = ARect.Left;
                tempPoint.Y = ARect.Top;
                mGroupShape.AddPoint(tempPoint);
                tempPoint.X = ARect.Right;
                tempPoint.Y = ARect.Top;
                mGroupShape.AddPoint(tempPoint);
                tempPoint.X = ARect.Right;
                tempPoint.Y = ARect.Bottom;
                mGroupShape.AddPoint(tempPoint);
                tempPoint.X = ARect.Left;
                tempPoint.Y = ARect.Bottom;
                mGroupShape.AddPoint(tempPoint);

                // ShapeNo is set to the current shape count before AddShape runs, and each child's
                // ParentShapeNo is set to that same number.
                mGroupShape.ShapeNo = (uint)GetShapesCount();
                mGroupShape.ShapeId = (uint)NextShapeId;
                // The name is derived from the id, so NextShapeId 12 gives "Shape12".
                mGroupShape.Name="Shape" + SysUtils.IntToStr(NextShapeId);

                mGroupShape.ChildShapesNo = new uint[count - 1 + 1];
                for (j = 0; j <= count - 1; j++)
                {
                    mGroupShape.ChildShapesNo[j] = AShapes[j].ShapeNo;
                    AShapes[j].ParentShapeNo = (int)mGroupShape.ShapeNo;
                }

                // Sorts the group's full child number list through the holder, which refers to the
                // new group.
                QuickSortChildShapes(ref holder, 0, mGroupShape.ChildShapesNo.Length - 1);
                mGroupShape.CenterPoint = mGroupShape.ComputeCenterPoint();
                mGroupShape.TextOutPoint.X = mGroupShape.CenterPoint.X;
                // The caption sits horizontally at the group's centre and 10 units below its
                // bottom edge.
                mGroupShape.TextOutPoint.Y = (float)(mGroupShape.GetRightBottom().Y + 10); //文字的位置在关联图形的下方10
                AddShape(mGroupShape, false, false);

                // Undo is recorded only when NeedSaved is true.
                if (NeedSaved)
                {
                    TMyShape[] shapes = new TMyShape[] { mGroupShape };
                    PushtoUndoRedoShapeList(shapes, "ACT_GROUP");
                }
                // The selection is replaced so that only the new group is selected, and the view
                // is invalidated to redraw it.
                RemoveAllWorkingShapes();
                WorkingShape = null;
                AddWorkingShapes(mGroupShape);

                temp = (int)mGroupShape.ShapeId;
                Invalidate();
            }
            return temp;
        }

        #endregion

    }
}
