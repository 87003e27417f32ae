/*
 * Defines an ellipse shape built on the rectangle shape that paints a rotated ellipse instead of a
 * box. Draw and Draging both sample 73 points around the outline. They scale by the owner's Zoom
 * and rotate by FAngle about the zoomed center. Draw then hands the polygon to PowerDrawShape,
 * while Draging strokes it as a GDI path. Drawing is the plain axis-aligned version from two
 * corner points. GetInfo turns the unzoomed half-axes into an area string in the canvas unit and
 * caches it in Info, and a nested factory creates instances and chains to the rectangle factory.
 */
using System;

using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

using Elrevia.Delphi.System;
using Elrevia.Vcl;
using Elrevia.Delphi;

using CAD.Units;


namespace CAD
{
    [global::Elrevia.Delphi.TUnitName("CAD")]
    public partial class TMyEllipse : TMyRectangle
    {

        #region Объявление функцональных частей

        /// <summary>
        /// All state comes from the rectangle base; no ellipse-specific fields are set here.
        /// </summary>
        public TMyEllipse(DrawingCanvas AOwner)
            : base(AOwner)
        {
        }

        [ComVisible(false), CLSCompliant(false)]
        public partial class EllipseFactory : TMyRectangle.RectangleFactory
        {
            /// <summary>
            /// Single factory object, created once by the static constructor below.
            /// </summary>
            public static TMyEllipse.EllipseFactory Instance;

            public EllipseFactory()
            {
                FInstanceTypeHandle = typeof(TMyEllipse).TypeHandle;
                // Links this factory to the rectangle factory's instance as its parent entry.
                FClassParent = TMyRectangle.RectangleFactory.Instance;
            }

            static EllipseFactory()
            {
                Instance = new EllipseFactory();
                // Forces the TMyEllipse static constructor, and through it the CAD.Units.CAD one,
                // to run once the factory exists.
                RuntimeHelpers.RunClassConstructor(typeof(TMyEllipse).TypeHandle);
            }

            public override object CreateShape(DrawingCanvas AOwner)
            {
                return new TMyEllipse(AOwner);
            }

        }

        #endregion
        #region Объявление других функций
        #region Вспомагательные функции

        /// <summary>
        /// Paints the live outline while the shape is dragged. The center is moved by the offset
        /// GetDxDy returns for FromP and ToP, and the same rotated 73-point outline as Draw is
        /// traced into a GDI path.
        /// </summary>
        internal override void Draging(TCanvas MyCanvas, TPoint FromP, TPoint ToP)
        {
            int I;
            double X, Y, co;
            TMyPoint P;
            double sn;
            int IX, IY;
            double w, h;
            // Initialized because both are passed by ref to GetDxDy.
            int dx = 0, dy = 0;

            

            CAD.Units.CAD.GetDxDy(FromP, ToP, ref dx, ref dy);
            P = GetCenterPointInZoom();
            double AngleRad;


            P.X = (float)((double)P.X + (double)dx);
            P.Y = (float)((double)P.Y + (double)dy);
            AngleRad = FAngle;
            // Half-axes in screen pixels: the stored width and height, halved and multiplied by
            // Zoom.
            w = GetMyWidth() * (Owner as DrawingCanvas).Zoom / 2d;
            h = GetMyHeight() * (Owner as DrawingCanvas).Zoom / 2d;
            co = Elrevia.Delphi.Units.System.Cos(AngleRad);
            sn = Elrevia.Delphi.Units.System.Sin(AngleRad);
            Elrevia.Vcl.Units.Windows.BeginPath(MyCanvas.Handle);

            for (I = 0; I <= 72; ++I)
            {
                X = w * Elrevia.Delphi.Units.System.Sin(I * 3.141592653589793238462643383 / 36d);
                Y = h * Elrevia.Delphi.Units.System.Cos(I * 3.141592653589793238462643383 / 36d);
                // 2D rotation by FAngle, then translation to the moved center.
                IX = (int)Math.Round(X * co - Y * sn + P.X);
                IY = (int)Math.Round(X * sn + Y * co + P.Y);

                if (I == 0)
                    MyCanvas.MoveTo(IX, IY);
                else
                    MyCanvas.LineTo(IX, IY);
            }

            Elrevia.Vcl.Units.Windows.EndPath(MyCanvas.Handle);
            // Between BeginPath and EndPath the MoveTo/LineTo calls only record the path. Nothing
            // is painted until StrokeAndFillPath outlines and fills it with the current pen and
            // brush.
            Elrevia.Vcl.Units.Windows.StrokeAndFillPath(MyCanvas.Handle);
        }

        internal override void Drawing(TCanvas MyCanvas, TPoint FromP, TPoint ToP)
        {
          // Axis-aligned ellipse inside the box spanned by the two points, with no rotation or
          // zoom applied.
          MyCanvas.Ellipse(FromP.X, FromP.Y, ToP.X, ToP.Y);
        }

        #endregion

        public override void Draw(TCanvas MyCanvas)
        {
            // Called first so the canvas mode for this shape is in place before PowerDrawShape
            // paints.
            CAD.Units.CAD.SetDrawShapeMode((TMyShape)this, MyCanvas);
            int I;
            double X, Y, co;
            TMyPoint P;
            double sn;
            // 72 segments plus a closing point equal to the first.
            const uint CirclePointNum = (72 + 1);
            TPoint[] T;
            int IX, IY;
            double w, h;
            double AngleRad;

            T = new TPoint[(int)CirclePointNum]; //    {dynamische Feldvariable}

            P = GetCenterPointInZoom();


            AngleRad = FAngle;
            w = GetMyWidth() * (Owner as DrawingCanvas).Zoom / 2d;
            h = GetMyHeight() * (Owner as DrawingCanvas).Zoom / 2d;
            co = Elrevia.Delphi.Units.System.Cos(AngleRad);
            sn = Elrevia.Delphi.Units.System.Sin(AngleRad);


            // Same sampling and rotation as Draging, but around the unmoved center.
            for (I = 0; I <= CirclePointNum - 1; ++I)
            {
                X = w * Elrevia.Delphi.Units.System.Sin(I * 3.141592653589793238462643383 / 36d);
                Y = h * Elrevia.Delphi.Units.System.Cos(I * 3.141592653589793238462643383 / 36d);
                IX = (int)Math.Round(X * co - Y * sn + P.X);
                IY = (int)Math.Round(X * sn + Y * co + P.Y);

                T[I].X = IX;
                T[I].Y = IY;
            }

            // Hands the closed polygon with all 73 points to the shared shape painter; DrawInfo
            // then adds the info text on top.
            PowerDrawShape(MyCanvas, T, (int)(CirclePointNum), true);

            DrawInfo(MyCanvas);
        }

        /// <summary>
        /// Area is pi times a times b, where a and b are the unzoomed half-axes, scaled by Ratio
        /// squared. For example, with Ratio 1 at 96 DPI, half-axes of 96 and 48 pixels give pi
        /// times 0.5 square inches, about 1.57 in inch units. The mm, cm, dm and m cases scale the
        /// inch result by 25.4 squared, then divide by 1, 100, 10000 or 1000000.
        /// </summary>
        public override string GetInfo()
        {
            double UInchw, PixelsPerInch2, w, h;
            string s = "Area=";

            w = GetMyWidth() / 2d;
            h = GetMyHeight() / 2d;

            double w0 = (Owner as DrawingCanvas).Ratio;
            UInchw = w0 * w0;

            PixelsPerInch2 = Elrevia.Vcl.Units.Forms.Screen.PixelsPerInch * Elrevia.Vcl.Units.Forms.Screen.PixelsPerInch;

            // A unit value not listed below leaves s as just the "Area=" prefix.
            switch ((Owner as DrawingCanvas).TheUNIT)
            {
                case TUnits.mm:
                    s = s + Elrevia.Vcl.Units.SysUtils.Format("%9.2f", new object[] { UInchw / PixelsPerInch2 * 3.141592653589793238462643383 * w * h * 25.4 * 25.4 }) + "mm2";
                    break;

                case TUnits.cm:
                    s = s + Elrevia.Vcl.Units.SysUtils.Format("%9.2f", new object[] { UInchw / PixelsPerInch2 * 3.141592653589793238462643383 * w * h * 25.4 * 25.4 / 100.0 }) + "cm2";
                    break;

                case TUnits.dm:
                    s = s + Elrevia.Vcl.Units.SysUtils.Format("%9.2f", new object[] { UInchw / PixelsPerInch2 * 3.141592653589793238462643383 * w * h * 25.4 * 25.4 / 10000.0 }) + "dm2";
                    break;

                case TUnits.m:
                    s = s + Elrevia.Vcl.Units.SysUtils.Format("%9.2f", new object[] { UInchw / PixelsPerInch2 * 3.141592653589793238462643383 * w * h * 25.4 * 25.4 / 1000000.0 }) + "m2";
                    break;

                case TUnits.inch:
                    s = s + Elrevia.Vcl.Units.SysUtils.Format("%9.2f", new object[] { UInchw / PixelsPerInch2 * 3.141592653589793238462643383 * w * h }) + "inch2";
                    break;

                case TUnits.pixel:
                    // The pixel case skips the PixelsPerInch division, giving Ratio squared times
                    // pi times both half-axes.
                    s = s + Elrevia.Vcl.Units.SysUtils.Format("%9.2f", new object[] { UInchw * 3.141592653589793238462643383 * w * h }) + "pixel(s)2";
                    break;
            };

            // The string is cached in Info as well as returned.
            Info = s;
            return s;
        }



        #endregion

        /// <summary>
        /// Makes sure the CAD.Units.CAD helper class is initialized before any ellipse method calls
        /// into it.
        /// </summary>
        static TMyEllipse()
        {
            RuntimeHelpers.RunClassConstructor(typeof(CAD.Units.CAD).TypeHandle);
        }


    }
}
