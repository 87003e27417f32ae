/*
 * Implements a measuring line: a TMyLine with double arrows by default that draws end ticks and a
 * label. The label shows either the measured length in the canvas unit or free user text. Draw
 * paints the segments and arrowheads, then rotates the first two points about the zoomed center so
 * the line lies flat, lays out ticks and label in that flat frame, and rotates them back. The
 * three extra settings follow the base data in the stream. AssignAShape copies only the user text
 * on top of the base copy.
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


namespace CAD
{
    [global::Elrevia.Delphi.TUnitName("CAD")]
    public partial class TMyRuleLine : TMyLine
    {
        /// <summary>
        /// Text drawn instead of the measured length when FShowUserInfo is true.
        /// </summary>
        internal string FUserInfo;
        internal bool FShowUserInfo;
        /// <summary>
        /// With tsLine, Draw adds a short perpendicular tick at each end of the first segment.
        /// </summary>
        internal TTickStyle FTickStyle;

        #region Объявление функцональных частей

        public TMyRuleLine(DrawingCanvas AOwner) : base(AOwner)
        {
            // Defaults are a small font, double arrows with angle 10 and length 20, and the
            // measured length shown instead of user text.
            Font.Size = (byte)8;
            FArrowAngle = (byte)10;
            FArrowLength = (byte)20;
            FArrowStyle = TArrowStyle.ADouble;
            FUserInfo = "";
            FShowUserInfo = false;
            FTickStyle = TTickStyle.tsLine;
        }
        [ComVisible(false), CLSCompliant(false)]
        public partial class RuleLineFactory : TMyLine.LineClassInfo
        {
            /// <summary>
            /// Single factory instance, created by the static constructor; its parent entry is the
            /// line factory's instance.
            /// </summary>
            public static TMyRuleLine.RuleLineFactory Instance;

            public RuleLineFactory()
            {
                FInstanceTypeHandle = typeof(CAD.TMyRuleLine).TypeHandle;
                FClassParent = TMyLine.LineClassInfo.Instance;
            }

            static RuleLineFactory()
            {
                Instance = new RuleLineFactory();
                System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TMyRuleLine).TypeHandle);
            }

            public override object CreateShape(DrawingCanvas AOwner)
            {
               return new TMyRuleLine(AOwner); 
            }

        }

        #endregion

        #region Объявление других функций

        public override void Draw(TCanvas MyCanvas)
        {
            CAD.Units.CAD.SetDrawShapeMode((TMyShape)this, MyCanvas);

            int I, count;
            float angle;
            TMyPoint AFrom, ATo;
            TPoint FromP, ToP, S, S1;
            string DrawStr;
            TMyPoint DrawPoint;

            uint rgn = 0, oldRgn = 0;
            // rgn and oldRgn come back through ref, and rgn is released with DeleteObject at the
            // end of Draw.
            SetPS(MyCanvas, FPen.Style, FPen.Color, FPen.Width, ref rgn, ref oldRgn);
            I = 0;
            // count is the number of points minus 2, so the loop draws every segment between
            // consecutive points; with 2 points it draws one.
            count = this.GetPointsCount() - 2;
            for (I = 0; I <= count; I++)
                CAD.Units.CAD.LineDraw(this, MyCanvas, this.GetPointInZoom(I), this.GetPointInZoom(I + 1));


            CAD.Units.CAD.SetDrawTriangleMode(this, MyCanvas);



            // Arrowheads use only the last two points; a style not listed draws none.
            switch (ArrowStyle)
            {
                case TArrowStyle.ALeft:
                    this.DrawTriangle(MyCanvas, this.GetPointInZoom(this.GetPointsCount() - 1), this.GetPointInZoom(this.GetPointsCount() - 2));
                    break;

                case TArrowStyle.ARight:
                    this.DrawTriangle(MyCanvas, this.GetPointInZoom(this.GetPointsCount() - 2), this.GetPointInZoom(this.GetPointsCount() - 1));
                    break;

                case TArrowStyle.ADouble:
                    this.DrawTriangle(MyCanvas, this.GetPointInZoom(this.GetPointsCount() - 1), this.GetPointInZoom(this.GetPointsCount() - 2));
                    this.DrawTriangle(MyCanvas, this.GetPointInZoom(this.GetPointsCount() - 2), this.GetPointInZoom(this.GetPointsCount() - 1));
                    break;
            };

            AFrom = GetPointInZoom(0);
            ATo = GetPointInZoom(1);

            if (ATo.X == AFrom.X)
                angle = (float)(Math.PI / 2.0);
            else
                angle = (float)System.Math.Atan((double)((ATo.Y - AFrom.Y) / (ATo.X - AFrom.X)));

            if ((double)angle >= Math.PI / 2.0 - 0.01 && (double)angle <= Math.PI / 2.0 + 0.01)
            {
                angle = (float)((double)angle * -1d);
            }
            // The angle used from here on comes from GetSlopeAngle, normalized by RecaclinRad and
            // kept in FAngle.
            angle = (float)CAD.Units.CAD.GetSlopeAngle(ATo, AFrom);


            CAD.Units.CAD.RecaclinRad(ref angle);
            FAngle = angle;



            // Angles between pi/2 and 3pi/2 are turned by pi, so the label frame faces the same
            // way as for the line read from its other end. For example, 3pi/4 becomes 7pi/4.
            if (angle < 3.0 * (Math.PI / 2.0) && angle > (Math.PI / 2.0))
                angle = (float)((double)angle + Math.PI);


            // Rotating both ends by minus angle about the center lays the line horizontal, so
            // ticks and text can be placed with plain x/y offsets.
            AFrom = CAD.Units.CAD.RotateAPoint(AFrom, GetCenterPointInZoom(), (float)((double)-1 * angle));
            ATo = CAD.Units.CAD.RotateAPoint(ATo, GetCenterPointInZoom(), (float)((double)-1 * angle));


            // Start tick: from 10 pixels above to 10 pixels below the flat start point, then
            // rotated back by angle. Its length is fixed in screen pixels and does not scale with
            // zoom.
            FromP.X = (int)Math.Round((double)AFrom.X);
            FromP.Y = (int)Math.Round(AFrom.Y - 10);
            ToP.X = (int)Math.Round((double)AFrom.X);
            ToP.Y = (int)Math.Round(AFrom.Y + 10);
            FromP = CAD.Units.CAD.MyPtToPt(CAD.Units.CAD.RotateAPoint(CAD.Units.CAD.PtToMyPt(FromP), GetCenterPointInZoom(), angle));
            ToP = CAD.Units.CAD.MyPtToPt(CAD.Units.CAD.RotateAPoint(CAD.Units.CAD.PtToMyPt(ToP), GetCenterPointInZoom(), angle));



            // The same tick is built for the other end.
            S.X = (int)Math.Round((double)ATo.X);
            S.Y = (int)Math.Round(ATo.Y - 10);
            S1.X = (int)Math.Round((double)ATo.X);
            S1.Y = (int)Math.Round(ATo.Y + 10);
            S = CAD.Units.CAD.MyPtToPt(CAD.Units.CAD.RotateAPoint(CAD.Units.CAD.PtToMyPt(S), GetCenterPointInZoom(), angle));
            S1 = CAD.Units.CAD.MyPtToPt(CAD.Units.CAD.RotateAPoint(CAD.Units.CAD.PtToMyPt(S1), GetCenterPointInZoom(), angle));


            if (FTickStyle == TTickStyle.tsLine)
            {
                MyCanvas.MoveTo(FromP.X, FromP.Y);
                MyCanvas.LineTo(ToP.X, ToP.Y);

                MyCanvas.MoveTo(S.X, S.Y);
                MyCanvas.LineTo(S1.X, S1.Y);
            }

            if (this.FShowUserInfo)
                DrawStr = UserInfo;
            else
            {

                // Rotation keeps distances, so the flat points give the true length between points
                // 0 and 1.
                FInfo= GetLengthByUnit(CAD.Units.CAD.MyPtToPt(AFrom), CAD.Units.CAD.MyPtToPt(ATo));
                DrawStr = FInfo;
            }


            // Centres the text along the flat line: the left end plus half of the length left over
            // after the text width.
            DrawPoint.X = (float)(System.Math.Min(AFrom.X, ATo.X) +
              (CAD.Units.CAD.GetLengthinPixel(AFrom, ATo) - CAD.Units.CAD.GetTextWidthHeight(MyCanvas, DrawStr, FFont, 0.0, ((DrawingCanvas)this.Owner).FZoom).X) / 2.0);

            // Puts the text its own height plus 3 pixels above the flat line before the point is
            // rotated back.
            DrawPoint.Y = (float)((double)AFrom.Y - (double)CAD.Units.CAD.GetTextWidthHeight(MyCanvas, DrawStr, FFont, 0.0, ((DrawingCanvas)this.Owner).FZoom).Y - 3.0);

            DrawPoint = CAD.Units.CAD.RotateAPoint(DrawPoint, GetCenterPointInZoom(), angle);


            // The text is drawn turned by the same angle, so it runs along the line.
            CAD.Units.CAD.MyLogTextOut(MyCanvas, (int)Math.Round((double)DrawPoint.X), (int)Math.Round((double)DrawPoint.Y), DrawStr, FFont, angle, ((DrawingCanvas)this.Owner).FZoom);


            Elrevia.Vcl.Units.Windows.DeleteObject(rgn);
        }

        /// <summary>
        /// Reads in the order SaveToStream writes: a flag byte, a tick-style byte, a 4-byte length,
        /// then the text.
        /// </summary>
        public override void LoadFromStream(TStream AStream)
        {
            byte I = 0;
            int L = 0;
            base.LoadFromStream(AStream);


            AStream.ReadBuffer(ref I, 1);
            // Any nonzero byte counts as true.
            FShowUserInfo = (I == 0 ? false : true);

            AStream.ReadBuffer(ref I, 1);
            FTickStyle = (TTickStyle)I;

            AStream.ReadBuffer(ref L, 4);
            // The stored length is handed to ReadStrBuffer as a byte.
            FUserInfo = CAD.Units.CAD.ReadStrBuffer(AStream, (byte)L);
        }

        public override void SaveToStream(TStream AStream)
        {
            base.SaveToStream(AStream);


            byte b = unchecked((byte)(FShowUserInfo ? 1 : 0));
            AStream.WriteBuffer(b, 1);

            b = unchecked((byte)(byte)FTickStyle);
            AStream.WriteBuffer(b, 1);

            int L;
            // A null text is written with length 0.
            L = FUserInfo == null ? 0 : FUserInfo.Length;
            AStream.WriteBuffer(L, 4);
            ((DrawingCanvas)this.Owner).WriteStrBuffer(AStream, FUserInfo, (byte)L);
        }

        [System.ComponentModel.Browsable(true)]
        public bool ShowUserInfo
        {
            get
            {
                return this.FShowUserInfo;
            }
            [param: In]
            set
            {
                this.SetShowUserInfo(value);
            }
        }
        internal void SetShowUserInfo([In] bool Value)
        {
			FShowUserInfo = Value;
        }

        [System.ComponentModel.Browsable(true)]
        public TTickStyle TickStyle
        {
            get
            {
                return this.FTickStyle;
            }

            set
            {
                this.SetTickStyle(value);
            }
        }
        internal void SetTickStyle(TTickStyle Value)
        {
			FTickStyle = Value;
        }

        [System.ComponentModel.Browsable(true)]
        public string UserInfo
        {
            get
            {
                return this.FUserInfo;
            }
            [param: In]
            set
            {
                this.SetUserInfo(value);
            }
        }
        internal void SetUserInfo([In] string Value)
        {
			FUserInfo = Value;
        }

        public override void AssignAShape(TMyShape Source)
        {
            base.AssignAShape(Source);
            // Skips the copy when a shape is assigned to itself.
            if (!object.Equals(this, (object)Source))
            {
                // Source is cast with as, so it is expected to be a TMyRuleLine. Only UserInfo is
                // copied beyond what the base copies.
                this.FUserInfo = (string)((Source as global::CAD.TMyRuleLine).UserInfo);
            }
        }
        #endregion

        /// <summary>
        /// Initializes the CAD.Units.CAD helper class before any rule-line code uses it.
        /// </summary>
        static TMyRuleLine()
        {
            RuntimeHelpers.RunClassConstructor(typeof(CAD.Units.CAD).TypeHandle);
        }
    }
}
