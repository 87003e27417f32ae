/*
 * Implements a link-point marker that, once placed, tries to split a line on the canvas at its own
 * center and then re-centres itself on that break. It draws as a filled ellipse inside the square
 * of four corners built by TMyLinkPoint.AddPointByMouse. Its center is kept as its single link
 * point. A nested factory creates instances and chains to the link-point factory.
 */
using System;

using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Drawing;

using Elrevia.Delphi.System;
using Elrevia.Vcl;
using Elrevia.Delphi;

using CAD.Units;

namespace CAD
{
    [global::Elrevia.Delphi.TUnitName("CAD")]
    public partial class TMyLineLinkLine : TMyLinkPoint
    {
        /// <summary>
        /// Runs after placement. If the canvas reports a line at the center (an index above -1),
        /// that line is split there and this marker is passed in as the point at the break.
        /// </summary>
        internal override void Drawed(TPoint FromP, ref TPoint ToP)
        {
            int I;
            TMyPoint P;

            TMyLinkLine Line = null;


            P = GetCenterPoint();

            // P and Line are passed by ref, so P may come back moved onto the found line.
            I = ((DrawingCanvas)this.Owner).IsBreakLineByAPoint(ref P, ref Line, null);
            if (I > -1)
            {
                ((DrawingCanvas)this.Owner).BreakLineByAPoint(P, Line, I, this);
                // The base AddPointByMouse only adds corners when there are none, so the points
                // are cleared first. The square is then rebuilt around P in zoomed screen
                // coordinates.
                CAD.Units.CAD.RemoveAllPoints(this);
                AddPointByMouse(CAD.Units.CAD.MyPtToPt(ZoomedValuePt(P)));
            }
        }

        internal override void DrawHot(TCanvas MyCanvas)
        {
            CAD.Units.CAD.SetDrawShapeMode((TMyShape)this, MyCanvas);

            MyCanvas.Brush.Color = TColor.clLime;
            MyCanvas.Brush.Style = TBrushStyle.bsSolid;
            MyCanvas.Pen.Color = TColor.clBlack;

            // Points 0 and 2 are opposite corners of the square, so the ellipse fills it.
            MyCanvas.Ellipse((int)Math.Round((double)GetPointInZoom(0).X), (int)Math.Round((double)GetPointInZoom(0).Y),
               (int)Math.Round((double)GetPointInZoom(2).X), (int)Math.Round((double)GetPointInZoom(2).Y));
        }
        protected internal override void AddPointByMouse(TPoint APoint)
        {
            base.AddPointByMouse(APoint);
            // Four points means the base has just built the square; the center then becomes the
            // single link point.
            if (GetPointsCount() == 4)
            {
                this.LinkPoints = new TMyPoint[1];
                this.LinkPoints[0] = GetCenterPoint();
            }
        }

        public override void Draw(TCanvas MyCanvas)
        {
            CAD.Units.CAD.SetDrawShapeMode((TMyShape)this, MyCanvas);
            // The brush takes the pen colour so the dot is solid in one colour.
            MyCanvas.Brush.Color = MyCanvas.Pen.Color;


            MyCanvas.Brush.Style = TBrushStyle.bsSolid;

            MyCanvas.Ellipse((int)Math.Round((double)GetPointInZoom(0).X), (int)Math.Round((double)GetPointInZoom(0).Y),
               (int)Math.Round((double)GetPointInZoom(2).X), (int)Math.Round((double)GetPointInZoom(2).Y));
        }

        static TMyLineLinkLine()
        {
            RuntimeHelpers.RunClassConstructor(typeof(CAD.Units.CAD).TypeHandle);
        }

        public TMyLineLinkLine(CAD.DrawingCanvas AOwner) : base(AOwner)
        {

        }

        [ComVisible(false), CLSCompliant(false)]
        public partial class LineLinkLineFactory : global::CAD.TMyLinkPoint.LinkPointFactory
        {
            public static global::CAD.TMyLineLinkLine.LineLinkLineFactory dd;

            public LineLinkLineFactory()
            {
                this.FInstanceTypeHandle = typeof(global::CAD.TMyLineLinkLine).TypeHandle;
                // The parent entry is the link-point factory's static instance.
                this.FClassParent = global::CAD.TMyLinkPoint.LinkPointFactory.dc;
            }

            static LineLinkLineFactory()
            {
                global::CAD.TMyLineLinkLine.LineLinkLineFactory.dd = new global::CAD.TMyLineLinkLine.LineLinkLineFactory();
                RuntimeHelpers.RunClassConstructor(typeof(global::CAD.TMyLineLinkLine).TypeHandle);
            }

            public override object CreateShape(global::CAD.DrawingCanvas AOwner)
            {
                object result;

                result = (object)new global::CAD.TMyLineLinkLine(AOwner);
                return result;
            }
        }
    }
}
