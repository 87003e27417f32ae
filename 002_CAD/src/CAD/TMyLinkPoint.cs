/*
 * Implements a small square marker of adjustable Size, placed with one click and drawn as an X
 * across its corners. AddPointByMouse expands the click into four corners scaled by the canvas
 * zoom, and Draw joins opposite corners. SaveToStream writes the Size byte after the base fields,
 * and LoadFromStream reads it back in the same order. InWhichHot reports no hot spot, and a nested
 * factory creates instances.
 */
using System;
using System.ComponentModel;

using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Drawing;

using Elrevia.Delphi.System;
using Elrevia.Vcl;
using Elrevia.Delphi;

using CAD.Units;

namespace CAD {
    [global::Elrevia.Delphi.TUnitName("CAD")]
    public partial class TMyLinkPoint : TMyRectangle {
        /// <summary>
        /// Side length before zoom; 8 by default and limited to 0..255 by the byte type.
        /// </summary>
        internal byte FSize;

        internal override void Drawing(TCanvas MyCanvas, TPoint FromP, TPoint ToP)
        {
            // Preview circle Size pixels across with its top-left at FromP; ToP and the zoom are
            // not used.
            MyCanvas.Ellipse(
                           FromP.X,
                           FromP.Y,
                           FromP.X + Size,
                           FromP.Y + Size);
        }

        public TMyLinkPoint(CAD.DrawingCanvas AOwner) : base(AOwner)
        {
            FSize = (byte)8;
        }

        /// <summary>
        /// Returns -1 for every point, so no handle of this shape is ever reported as hit.
        /// </summary>
        internal override int InWhichHot(TPoint APoint)
        {
            int result;

            result = -1;
            return result;
        }

        public override void Draw(TCanvas MyCanvas)
        {
            CAD.Units.CAD.SetDrawShapeMode((TMyShape)this, MyCanvas);
            MyCanvas.Brush.Color = MyCanvas.Pen.Color;
            MyCanvas.Brush.Style = TBrushStyle.bsSolid;

            // Diagonal from corner 0 to corner 2, then from corner 1 to corner 3, forming an X.
            MyCanvas.MoveTo((int)Math.Round((double)GetPointInZoom(0).X), (int)Math.Round((double)GetPointInZoom(0).Y));
            MyCanvas.LineTo((int)Math.Round((double)GetPointInZoom(2).X), (int)Math.Round((double)GetPointInZoom(2).Y));

            MyCanvas.MoveTo((int)Math.Round((double)GetPointInZoom(1).X), (int)Math.Round((double)GetPointInZoom(1).Y));
            MyCanvas.LineTo((int)Math.Round((double)GetPointInZoom(3).X), (int)Math.Round((double)GetPointInZoom(3).Y));
        }

        protected internal override void AddPointByMouse(TPoint APoint)
        {
            double HalfSize;

            // Only the first call builds the square; later calls leave the points untouched.
            if (GetPointsCount() == 0)
            {
                // Example: Size 8 at zoom 2 gives HalfSize 8, so a click at (100,50) yields
                // corners (92,42), (108,42), (108,58) and (92,58) in that order.
                HalfSize = this.Size * (this.Owner as DrawingCanvas).FZoom / 2d;
                //координаты прямоугольника
                AddPoint(CAD.Units.CAD.MyPoint((float)(APoint.X - HalfSize), (float)(APoint.Y - HalfSize)));
                AddPoint(CAD.Units.CAD.MyPoint((float)(APoint.X + HalfSize), (float)(APoint.Y - HalfSize)));
                AddPoint(CAD.Units.CAD.MyPoint((float)(APoint.X + HalfSize), (float)(APoint.Y + HalfSize)));
                AddPoint(CAD.Units.CAD.MyPoint((float)(APoint.X - HalfSize), (float)(APoint.Y + HalfSize)));
            }
        }

        [System.ComponentModel.Browsable(true)]
        public byte Size
        {
            get
            {
                return this.FSize;
            }
            [param: In]
            set
            {
                this.SetSize(value);
            }
        }
        /// <summary>
        /// Stores the value as is, with no range check or redraw.
        /// </summary>
        internal void SetSize([In] byte Value)
        {
			FSize = Value;
        }

        public override void LoadFromStream(TStream AStream)
        {
            byte b = 0;

            base.LoadFromStream(AStream);

            // Reads the one byte SaveToStream appends after the base data; the two orders must
            // match.
            AStream.ReadBuffer(ref b, 1);
            this.FSize = b;
        }

        public override void SaveToStream(TStream AStream)
        {
            byte b;

            base.SaveToStream(AStream);
            b = this.FSize;

            AStream.WriteBuffer(b, 1);
        }


        static TMyLinkPoint()
        {
            RuntimeHelpers.RunClassConstructor(typeof(CAD.Units.CAD).TypeHandle);
        }


        [ComVisible(false), CLSCompliant(false)]
        public partial class LinkPointFactory : global::CAD.TMyRectangle.RectangleFactory
        {
            public static global::CAD.TMyLinkPoint.LinkPointFactory dc;

            public LinkPointFactory()
            {
                this.FInstanceTypeHandle = typeof(global::CAD.TMyLinkPoint).TypeHandle;
                this.FClassParent = global::CAD.TMyRectangle.RectangleFactory.Instance;
            }

            static LinkPointFactory()
            {
                global::CAD.TMyLinkPoint.LinkPointFactory.dc = new global::CAD.TMyLinkPoint.LinkPointFactory();
                RuntimeHelpers.RunClassConstructor(typeof(global::CAD.TMyLinkPoint).TypeHandle);
            }

            public override object CreateShape(global::CAD.DrawingCanvas AOwner)
            {
                object result;

                result = (object)new global::CAD.TMyLinkPoint(AOwner);
                return result;
            }
        }
    }
}
