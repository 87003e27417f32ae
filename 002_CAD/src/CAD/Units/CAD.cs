/*
 * Static helpers for a shape-drawing editor. They convert between float TMyPoint/TMyRect and
 * integer TPoint/TRect, normalise and rotate angles, and compute slopes and line intersections.
 * They also prepare canvases for shape outlines, hot handles, link markers and rotated text. The
 * gradient fillers size a Pattern bitmap and color every pixel from a Colors ramp, indexed by a
 * distance or diagonal offset that the loops keep within 0..255. The library-file checks load a
 * file into a TMemoryStream, read its first TCAD_LIB_TAG_LEN characters through ReadStrBuffer and
 * compare them ordinally with the tag constants. The shape helpers edit a TMyShape's arrays in
 * place, and the handle painters read HotShow, HotSize and the current tool from the shape's
 * owning TMyCAD.
 */
using System;
using System.Runtime.InteropServices;
using Elrevia.Vcl;
using Dialogs = Elrevia.Vcl.Units.Dialogs;
using Printers = Elrevia.Vcl.Units.Printers;
using Windows = Elrevia.Vcl.Units.Windows;
using TLogFont = Elrevia.Vcl.tagLOGFONT;
using TRGBTriple = Elrevia.Vcl.tagRGBTRIPLE;

namespace CAD.Units
{
    /// <summary>
    /// Holds no instance state: every member is static, and the only mutable shared value is
    /// Global_ColorofHot.
    /// </summary>
    public sealed class CAD
    {
        /// <summary>
        /// Library header tags. Each is exactly TCAD_LIB_TAG_LEN (10) characters long, so one
        /// fixed-length ReadStrBuffer call reads enough of the file to compare against any of them.
        /// </summary>
        public const string TCAD_LIB_TAG = "TCADLIBX.a";
        public const string TCAD_LIB_TAG_X9 = "TCADLIBX.9";
        public const string TCAD_LIB_TAG_X8 = "TCADLIBX.8";
        public const string TCAD_LIB_TAG_X7 = "TCADLIBX.7";
        public const string TCAD_LIB_TAG_X6 = "TCADLIBX.6";
        public const string TCAD_LIB_TAG_X3 = "TCADLIBX.3";
        public const string TCAD_LIB_TAG_X2 = "TCADLIBX.2";
        /// <summary>
        /// Matched only by IsOLDTCADLibFile; IsTCADLibFile does not accept it.
        /// </summary>
        public const string OLD_TCAD_LIB_TAG = "TCADLIB2.1";
        public const byte TCAD_LIB_TAG_LEN = 10;
        public const ushort MaxPixelCount = 32768;
        public const byte CrBreak = 1;
        public const byte HotLinkSpace = 20;
        public const byte HotLinkSize = 5;
        /// <summary>
        /// Sentinel compared with a shape's ParentShapeNo. DrawSquare treats a shape holding this
        /// value as ungrouped and gives it the full-size handle rather than the halved one.
        /// </summary>
        public const sbyte NotGrouped = -1;
        public const sbyte NotSelectedHot = -1;
        /// <summary>
        /// Page sizes in millimetres following the ISO 216 A series, where each size's height
        /// equals the width of the next larger size (A1 height 841 = A0 width, A2 height 594 = A1
        /// width).
        /// </summary>
        public const ushort PageA0Width = 841;
        public const ushort PageA0Height = 1189;
        public const ushort PageA1Width = 594;
        public const ushort PageA1Height = 841;
        public const ushort PageA2Width = 420;
        public const ushort PageA2Height = 594;
        public const ushort PageA3Width = 297;
        public const ushort PageA3Height = 420;
        public const byte PageA4Width = 210;
        public const ushort PageA4Height = 297;
        public const byte PageA5Width = 148;
        public const byte PageA5Height = 210;
        /// <summary>
        /// B sizes use the same width-then-height millimetre layout as the A sizes above.
        /// </summary>
        public const ushort PageB3Width = 353;
        public const ushort PageB3Height = 500;
        public const ushort PageB4Width = 257;
        public const ushort PageB4Height = 364;
        public const byte PageB5Width = 182;
        public const ushort PageB5Height = 257;

        /// <summary>
        /// Brush color for unlocked hot handles, read by SetDrawHotMode on each call. Because it is
        /// a shared static, changing it affects every handle drawn afterwards by any caller, and
        /// DrawLinkSquare's brush also comes from it.
        /// </summary>
        internal static TColor Global_ColorofHot = (TColor)65280;

        /// <summary>
        /// Runs once before the first use of CAD, after the field initializers; InitializeStatics
        /// has an empty body, so no further static setup happens here.
        /// </summary>
        static CAD()
        {
            InitializeStatics();
        }

        /// <summary>
        /// Rounds each coordinate with Math.Round's banker's rounding (2.5 becomes 2, 3.5 becomes
        /// 4). Convert.ToInt32 throws OverflowException for coordinates outside the Int32 range.
        /// </summary>
        public static TPoint MyPtToPt(TMyPoint A)
        {
            TPoint result_Renamed =
                Elrevia.Vcl.Units.Types.Point(Convert.ToInt32(Math.Round(A.X)), Convert.ToInt32(Math.Round(A.Y)));
            return result_Renamed;
        }

        /// <summary>
        /// Widens integer coordinates to float. This is exact for magnitudes up to 2^24; beyond
        /// that float can no longer hold every integer.
        /// </summary>
        public static TMyPoint PtToMyPt(TPoint A)
        {
            TMyPoint result_Renamed;
            result_Renamed.X = (float)A.X;
            result_Renamed.Y = (float)A.Y;
            return result_Renamed;
        }

        /// <summary>
        /// Pads AStr with spaces until its length is ALength + 1, one more than ALength. For
        /// example "ab" with ALength 5 gains four spaces and ends up six characters long.
        /// </summary>
        public static string AppendSpace(string AStr, int ALength)
        {
            int i;
            string result_Renamed = AStr;
            // The count starts at the current length, so a string already longer than ALength
            // comes back unchanged. A null AStr counts as length 0, and null + " " yields " ", so
            // null with ALength 2 returns three spaces.
            for (i = AStr?.Length ?? 0; i <= ALength; i++)
            {
                result_Renamed = result_Renamed + " ";
            }

            return result_Renamed;
        }

        /// <summary>
        /// True only when the file's first 10 characters equal the X6 or the X7 tag.
        /// </summary>
        public static bool IsTCADLibFileX67([System.Runtime.InteropServices.In] string FileName)
        {
            TMemoryStream Fs;
            bool result_Renamed = false;
            Fs = new TMemoryStream();

            // Loads the entire file into memory even though only the 10-character header is
            // compared.
            Fs.LoadFromFile(FileName);
            // A file shorter than the tag cannot carry one, so it is reported as false without
            // reading.
            if (Fs.Size >= TCAD_LIB_TAG_LEN)
            {
                // Rewinds to offset 0, because the header is compared from the very start of the
                // file.
                Fs.Position = 0;
                string LibName = CAD.ReadStrBuffer(Fs, TCAD_LIB_TAG_LEN);
                // Ordinal comparison, so case and culture never make two different tags equal.
                if (string.Compare(LibName, TCAD_LIB_TAG_X6, StringComparison.Ordinal) == 0 || string.Compare(
                        LibName, TCAD_LIB_TAG_X7, StringComparison.Ordinal) == 0)
                {
                    result_Renamed = true;
                }
            }

            Fs.Free();

            return result_Renamed;
        }

        /// <summary>
        /// Same header check as the other Is*File helpers, matching OLD_TCAD_LIB_TAG alone.
        /// </summary>
        public static bool IsOLDTCADLibFile([System.Runtime.InteropServices.In] string FileName)
        {
            TMemoryStream Fs;
            bool result_Renamed = false;
            Fs = new TMemoryStream();

            Fs.LoadFromFile(FileName);
            if (Fs.Size >= TCAD_LIB_TAG_LEN)
            {
                Fs.Position = 0;
                string LibName = CAD.ReadStrBuffer(Fs, TCAD_LIB_TAG_LEN);
                if (string.Compare(LibName, OLD_TCAD_LIB_TAG, StringComparison.Ordinal) == 0)
                {
                    result_Renamed = true;
                }
            }

            return result_Renamed;
        }

        /// <summary>
        /// Differences measured from FromP to Top: FromP (3,4) and Top (10,1) give dx 7 and dy -3.
        /// Both outputs are overwritten through ref, so their incoming values are ignored.
        /// </summary>
        internal static void GetDxDy(TMyPoint FromP, TMyPoint Top, ref float dx, ref float dy)
        {
            dx = (float)(Top.X - FromP.X);
            dy = (float)(Top.Y - FromP.Y);
        }

        /// <summary>
        /// Integer-point overload with float outputs; the int subtraction happens first and its
        /// result is then widened to float.
        /// </summary>
        internal static void GetDxDy(TPoint FromP, TPoint Top, ref float dx, ref float dy)
        {
            dx = Top.X - FromP.X;
            dy = Top.Y - FromP.Y;
        }

        /// <summary>
        /// All-integer overload with the same direction convention, Top minus FromP.
        /// </summary>
        internal static void GetDxDy(TPoint FromP, TPoint Top, ref int dx, ref int dy)
        {
            dx = Top.X - FromP.X;
            dy = Top.Y - FromP.Y;
        }

        /// <summary>
        /// Grows every side outward by Delta through Win32 InflateRect, so (10,10,20,20) with Delta
        /// 2 becomes (8,8,22,22); a negative Delta shrinks the rect instead.
        /// </summary>
        public static TRect ExpandRect(TRect ARect, int Delta)
        {

            TRect result_Renamed = ARect;
            // If InflateRect reports failure, the input rectangle is returned as given.
            if (Windows.InflateRect(ref result_Renamed, Delta, Delta) == false)
            {
                result_Renamed = ARect;
            }

            return result_Renamed;
        }

        /// <summary>
        /// Builds a string of CharCount characters, reading one character per step from the
        /// stream's current position. The Is*File callers rewind the stream and check its size
        /// before calling.
        /// </summary>
        public static string ReadStrBuffer(TStream Fs, int CharCount)
        {
            int IntC, i;
            char Buff = default;
            IntC = CharCount;
            // Pre-filled with spaces so each position can be replaced in place. CharCount 0
            // returns an empty string, and a negative count makes this constructor throw
            // ArgumentOutOfRangeException.
            string result_Renamed = new string(' ', IntC);

            for (i = 1; i <= IntC; i++)
            {
                Fs.Read(ref Buff, 1);
                // Replaces the character at zero-based index i - 1 with the one just read, keeping
                // the length at CharCount throughout.
                result_Renamed = result_Renamed.Remove(i - 1, 1).Insert(i - 1, Buff.ToString());
            }

            return result_Renamed;
        }

        /// <summary>
        /// Straight-line distance rounded to whole pixels: (0,0) to (3,4) gives 5. A distance of
        /// exactly 2.5 rounds to 2 under banker's rounding.
        /// </summary>
        public static int GetLengthinPixel(TMyPoint FromPt, TMyPoint ToPt)
        {
            int result_Renamed = (int)Math.Round(System.Math.Sqrt((FromPt.X - ToPt.X) *
                                                                    (FromPt.X - ToPt.X) + (FromPt.Y - ToPt.Y) *
                                                                    (FromPt.Y - ToPt.Y)));
            return result_Renamed;
        }

        /// <summary>
        /// Normalises two opposite corners given in any order. For example (10,5) and (2,8) give
        /// Left 2, Top 5, Right 10, Bottom 8.
        /// </summary>
        public static TRect PtToARect(TPoint RectLT, TPoint RectRB)
        {

            TRect result_Renamed;
            result_Renamed.Left = Elrevia.Vcl.Units.Math.Min(RectLT.X, RectRB.X);
            result_Renamed.Right = Elrevia.Vcl.Units.Math.Max(RectLT.X, RectRB.X);
            result_Renamed.Top = Elrevia.Vcl.Units.Math.Min(RectLT.Y, RectRB.Y);
            result_Renamed.Bottom = Elrevia.Vcl.Units.Math.Max(RectLT.Y, RectRB.Y);
            return result_Renamed;
        }

        /// <summary>
        /// Sets the canvas up for unlocked hot handles: a one-pixel solid pen of color value 0 in
        /// copy mode, and a solid brush in Global_ColorofHot.
        /// </summary>
        public static void SetDrawHotMode(TCanvas MyCanvas)
        {

            MyCanvas.Pen.Width = 1;
            MyCanvas.Pen.Color = (TColor)0;
            MyCanvas.Pen.Style = TPenStyle.psSolid;
            MyCanvas.Pen.Mode = TPenMode.pmCopy;
            MyCanvas.Brush.Color = Global_ColorofHot;
            MyCanvas.Brush.Style = TBrushStyle.bsSolid;
        }

        /// <summary>
        /// Same pen as SetDrawHotMode, but with a fixed brush color instead of Global_ColorofHot;
        /// DrawSquare uses this mode for locked shapes.
        /// </summary>
        public static void SetDrawLockedHotMode(TCanvas MyCanvas)
        {
            MyCanvas.Pen.Width = 1;
            MyCanvas.Pen.Color = (TColor)0;
            MyCanvas.Pen.Style = TPenStyle.psSolid;
            MyCanvas.Pen.Mode = TPenMode.pmCopy;
            MyCanvas.Brush.Color = (TColor)8421504;
            MyCanvas.Brush.Style = TBrushStyle.bsSolid;
        }

        /// <summary>
        /// Draws AText at (Left, Top) in AFont, rotated by AAngle radians. It builds a GDI font
        /// from the canvas font's LOGFONT, with style, charset, escapement and face name taken from
        /// AFont.
        /// </summary>
        public static void MyLogTextOut(TCanvas MyCanvas, int Left, int Top, string AText, TFont AFont, double AAngle, double AZoom)
        {

            MyCanvas.Font.Color = AFont.Color;
            // The printer canvas keeps the font's own point size, while any other canvas scales it
            // by AZoom: size 10 at zoom 1.5 becomes 15.
            if (ReferenceEquals(MyCanvas, Printers.Printer().Canvas))
            {
                MyCanvas.Font.Size = AFont.Size;
            }
            else
            {
                MyCanvas.Font.Size = Convert.ToInt32(Math.Round(AFont.Size * AZoom));
            }

            TLogFont lf;
            // The size has to be set before this read, because the LOGFONT height copied here is
            // what carries the zoomed size into the new font.
            Windows.GetObject(MyCanvas.Font.Handle, Marshal.SizeOf(typeof(TLogFont)), out lf);
            // Style is tested as a bit set with one bit per TFontStyle ordinal; each of the four
            // flags is forced on or off, so nothing from the canvas font's earlier style survives.
            if (((int)AFont.Style & (1 << (int)TFontStyle.fsItalic)) != 0)
            {
                lf.lfItalic = 1;
            }
            else
            {
                lf.lfItalic = 0;
            }

            if (((int)AFont.Style & (1 << (int)TFontStyle.fsBold)) != 0)
            {
                // 700 and 400 are the GDI bold and normal weights. Any other weight the canvas
                // font had is replaced.
                lf.lfWeight = 700;
            }
            else
            {
                lf.lfWeight = 400;
            }

            if (((int)AFont.Style & (1 << (int)TFontStyle.fsUnderline)) != 0)
            {
                lf.lfUnderline = 1;
            }
            else
            {
                lf.lfUnderline = 0;
            }

            if (((int)AFont.Style & (1 << (int)TFontStyle.fsStrikeOut)) != 0)
            {
                lf.lfStrikeOut = 1;
            }
            else
            {
                lf.lfStrikeOut = 0;
            }

            lf.lfCharSet = (byte)AFont.Charset;
            // Converts radians to tenths of a degree, the GDI escapement unit. It is negated
            // because GDI measures escapement counter-clockwise, so AAngle π/2 gives -900.
            double DegAngle = Math.Round(AAngle * 180 / Math.PI * 10 * -1);
            lf.lfEscapement = Convert.ToInt32(DegAngle);
            // Orientation is set equal to escapement so the glyph angle matches the baseline
            // angle.
            lf.lfOrientation = Convert.ToInt32(DegAngle);
            lf.lfQuality = 4;

            lf.lfFaceName = AFont.Name;
            // The new font handle is assigned to the canvas font so that the following TextOut
            // draws with it.
            MyCanvas.Font.Handle = Windows.CreateFontIndirect(ref lf);

            // Background mode 1 is the GDI transparent mode, so no filled box appears behind the
            // glyphs. TextOut is then given the character count, which is 0 for a null AText.
            Windows.SetBkMode(MyCanvas.Handle, 1);
            Windows.TextOut(MyCanvas.Handle, Left, Top, AText, AText?.Length ?? 0);
        }

        /// <summary>
        /// Measures aStr after assigning AFont to the canvas, returning the width in X and the
        /// height in Y for the unrotated text.
        /// </summary>
        public static TPoint GetTextWidthHeight(TCanvas MyCanvas, string aStr,
                                                TFont AFont, double TheAngle, double AZoom)
        {
            MyCanvas.Font = AFont;
            TPoint result_Renamed;
            result_Renamed.X = MyCanvas.TextWidth(aStr);
            result_Renamed.Y = MyCanvas.TextHeight(aStr);
            return result_Renamed;
        }

        /// <summary>
        /// Brings a radian angle into the open range (-2π, 2π) by removing or adding whole turns: 7
        /// becomes about 0.717 and 13 about 0.434. Values already inside the range are not touched.
        /// </summary>
        public static void RecaclinRad(ref float RadAngle)
        {
            if (RadAngle > 2 * Math.PI)
            {
                do
                {
                    // Each pass removes one full turn in double and narrows the result back to
                    // float; the loop exits once the value drops below 2π.
                    RadAngle = (float)(RadAngle - 2 * Math.PI);
                } while (!(RadAngle < 2 * Math.PI));
            }

            if (RadAngle < -(2 * Math.PI))
            {
                do
                {
                    RadAngle = (float)(RadAngle + 2 * Math.PI);
                } while (!(RadAngle > -(2 * Math.PI)));
            }
        }

        /// <summary>
        /// Integer degree version: 370 becomes 10, 720 becomes 0 and -370 becomes -10. The entry
        /// tests are strict, so 360 and -360 stay as they are.
        /// </summary>
        public static void RecaclinDeg(ref int DegAngle)
        {
            if (DegAngle > 360)
            {
                do
                {
                    DegAngle -= 360;
                } while (!(DegAngle < 360));
            }

            if (DegAngle < -360)
            {
                do
                {
                    DegAngle += 360;
                } while (!(DegAngle > -360));
            }
        }

        public static TMyPoint MyPoint(float X, float Y)
        {
            TMyPoint result_Renamed;
            result_Renamed.X = X;
            result_Renamed.Y = Y;
            return result_Renamed;
        }

        /// <summary>
        /// A printer whose device reports exactly two colors counts as black and white. The current
        /// printer's device context is queried on every call.
        /// </summary>
        public static bool IsBlackWhitePrinter()
        {
            bool result_Renamed =
                Windows.GetDeviceCaps(
                    Printers.Printer().Handle, Windows.NUMCOLORS) == 2;
            return result_Renamed;
        }

        /// <summary>
        /// Rounds each edge separately with banker's rounding. The rect is not normalised, so a
        /// TMyRect with Left &gt; Right stays reversed.
        /// </summary>
        public static TRect myRecttoRect(TMyRect AMyRect)
        {
            TRect result_Renamed;
            result_Renamed.Left = Convert.ToInt32(Math.Round(AMyRect.Left));
            result_Renamed.Top = Convert.ToInt32(Math.Round(AMyRect.Top));
            result_Renamed.Right = Convert.ToInt32(Math.Round(AMyRect.Right));
            result_Renamed.Bottom = Convert.ToInt32(Math.Round(AMyRect.Bottom));
            return result_Renamed;
        }

        /// <summary>
        /// XOR pen mode with a dotted pen and hollow brush: drawing the same outline a second time
        /// restores the pixels underneath, so a drag outline can be erased by redrawing it.
        /// </summary>
        public static void SetDragResizeRotateShapeMode(TCanvas ACanvas)
        {
            ACanvas.Brush.Style = TBrushStyle.bsClear;
            ACanvas.Pen.Color = (TColor)16777215;
            ACanvas.Pen.Style = TPenStyle.psDot;
            ACanvas.Pen.Width = 1;
            ACanvas.Pen.Mode = TPenMode.pmXor;
        }

        /// <summary>
        /// Saturates an int into a byte: 300 gives 255, -5 gives 0 and 128 stays 128.
        /// </summary>
        internal static byte ClampToByte(int i)
        {
            byte result_Renamed;
            if (i > 255)
            {
                result_Renamed = 255;
            }
            else if (i < 0)
            {
                result_Renamed = 0;
            }
            else
            {
                result_Renamed = (byte)i;
            }

            return result_Renamed;
        }

        /// <summary>
        /// Fills a 362×362 pattern with a circular gradient around its middle. Colors is indexed by
        /// the rounded distance from the centre and needs at least 256 entries, because the
        /// farthest pixels land on index 255.
        /// </summary>
        internal static void RadialCentral([System.Runtime.InteropServices.In] TRGBTriple[] Colors, TBitmap Pattern)
        {
            int i, j;
            // Table of squared horizontal distances per column. Columns 180 and 181 both get 0, so
            // the centre is two columns wide, and columns 0 and 361 each lie 180 away.
            int[] DistSqr = new int[362];

            Pattern.Width = 362;
            Pattern.Height = 362;
            for (i = 0; i <= 180; i++)
            {
                int TempVar = 180 - i;
                DistSqr[i] = TempVar * TempVar;
            }

            for (i = 181; i <= 361; i++)
            {
                int TempVar = i - 181;
                DistSqr[i] = TempVar * TempVar;
            }

            /* For each pixel of the destination, find its linear distance from the center
       and then find the corresponding pixel in the source . */

            for (j = 0; j <= 361; j++)
            {
                // Rows are measured from row 180 alone, so row 361 lies 181 away. Corner (0,361)
                // gives sqrt(32400 + 32761) ≈ 255.3, which rounds to index 255.
                int YDist = 180 - j;
                YDist *= YDist;
                for (i = 0; i <= 361; i++)
                {
                    TRGBTriple x = Colors[Convert.ToInt32(Math.Round(Math.Sqrt(DistSqr[i] + YDist)))];
                    // Pixels are written one by one through the canvas; RGB rebuilds a GDI color
                    // from the triple's red, green and blue bytes.
                    Pattern.Canvas.set_Pixels(i, j, (TColor)Windows.RGB(x.rgbtRed, x.rgbtGreen, x.rgbtBlue));
                }
            }
        }

        /// <summary>
        /// Half-disc version, 362 wide and 181 high. The centre lies on row 0, so distance grows
        /// downward and outward, and the bottom corners reach sqrt(180² + 180²) ≈ 254.6, index 255.
        /// </summary>
        internal static void RadialTop([System.Runtime.InteropServices.In] TRGBTriple[] Colors, TBitmap Pattern)
        {
            int i, j;
            int[] DistSqr = new int[362];
            Pattern.Width = 362;
            Pattern.Height = 181;
            for (i = 0; i <= 180; i++)
            {
                int TempVar = 180 - i;
                DistSqr[i] = TempVar * TempVar;
            }

            for (i = 181; i <= 361; i++)
            {
                int TempVar = i - 181;
                DistSqr[i] = TempVar * TempVar;
            }

            for (j = 0; j <= 180; j++)
            {
                // Row j is j pixels below the centre row, so its squared vertical distance is
                // simply j².
                int YDist = j * j;
                for (i = 0; i <= 361; i++)
                {
                    TRGBTriple x = Colors[Convert.ToInt32(Math.Round(Math.Sqrt(DistSqr[i] + YDist)))];
                    Pattern.Canvas.set_Pixels(i, j, (TColor)Windows.RGB(x.rgbtRed, x.rgbtGreen, x.rgbtBlue));
                }
            }
        }

        /// <summary>
        /// Mirror of RadialTop with the centre on the last row (180): distance grows toward the
        /// top, and row 0 is the farthest.
        /// </summary>
        internal static void RadialBottom([System.Runtime.InteropServices.In] TRGBTriple[] Colors, TBitmap Pattern)
        {
            int i, j;
            int[] DistSqr = new int[362];
            Pattern.Width = 362;
            Pattern.Height = 181;
            for (i = 0; i <= 180; i++)
            {
                int TempVar = 180 - i;
                DistSqr[i] = TempVar * TempVar;
            }

            for (i = 181; i <= 361; i++)
            {
                int TempVar = i - 181;
                DistSqr[i] = TempVar * TempVar;
            }

            for (j = 0; j <= 180; j++)
            {
                int YDist = 180 - j;
                YDist *= YDist;
                for (i = 0; i <= 361; i++)
                {
                    TRGBTriple x = Colors[Convert.ToInt32(Math.Round(Math.Sqrt(DistSqr[i] + YDist)))];
                    Pattern.Canvas.set_Pixels(i, j, (TColor)Windows.RGB(x.rgbtRed, x.rgbtGreen, x.rgbtBlue));
                }
            }
        }

        /// <summary>
        /// 181 wide and 362 high with the centre on column 0, so distance grows to the right. Rows
        /// 180 and 181 both sit at vertical distance 0.
        /// </summary>
        internal static void RadialLeft([System.Runtime.InteropServices.In] TRGBTriple[] Colors, TBitmap Pattern)
        {
            int i, j;
            TRGBTriple rgb;
            int[] DistSqr = new int[362];
            Pattern.Width = 181;
            Pattern.Height = 362;
            for (j = 0; j <= 180; j++)
            {
                int YDist = 180 - j;
                DistSqr[j] = YDist * YDist;
            }

            for (j = 181; j <= 361; j++)
            {
                int YDist = j - 181;
                DistSqr[j] = YDist * YDist;
            }

            for (j = 0; j <= 361; j++)
            {
                for (i = 0; i <= 180; i++)
                {
                    // i itself is the horizontal distance, so no column table is needed; pixel
                    // (180, 0) gives sqrt(32400 + 32400) ≈ 254.6, index 255.
                    rgb = Colors[Convert.ToInt32(Math.Round(Math.Sqrt(i * i + DistSqr[j])))];
                    Pattern.Canvas.set_Pixels(i, j, (TColor)Windows.RGB(rgb.rgbtRed, rgb.rgbtGreen, rgb.rgbtBlue));
                }
            }
        }

        /// <summary>
        /// Mirror of RadialLeft with the centre on column 180: XDist holds (180 - i)², so column 0
        /// is the farthest.
        /// </summary>
        internal static void RadialRight([System.Runtime.InteropServices.In] TRGBTriple[] Colors, TBitmap Pattern)
        {
            int i, j;
            TRGBTriple rgb;
            int[] XDist = new int[181];
            int[] DistSqr = new int[362];
            Pattern.Width = 181;
            Pattern.Height = 362;
            for (i = 0; i <= 180; i++)
            {
                int TempVar = 180 - i;
                XDist[i] = TempVar * TempVar;
            }

            for (j = 0; j <= 180; j++)
            {
                int YDist = 180 - j;
                DistSqr[j] = YDist * YDist;
            }

            for (j = 181; j <= 361; j++)
            {
                int YDist = j - 181;
                DistSqr[j] = YDist * YDist;
            }

            for (j = 0; j <= 361; j++)
            {
                for (i = 0; i <= 180; i++)
                {
                    rgb = Colors[Convert.ToInt32(Math.Round(Math.Sqrt(XDist[i] + DistSqr[j])))];
                    Pattern.Canvas.set_Pixels(i, j, (TColor)Windows.RGB(rgb.rgbtRed, rgb.rgbtGreen, rgb.rgbtBlue));
                }
            }
        }

        /// <summary>
        /// 181×181 quarter gradient centred on the top-left pixel. Pixel (i, j) takes
        /// Colors[round(sqrt(i² + j²))], so (3,4) takes index 5 and (180,180) index 255.
        /// </summary>
        internal static void RadialTopLeft([System.Runtime.InteropServices.In] TRGBTriple[] Colors, TBitmap Pattern)
        {
            int i, j;
            TRGBTriple rgb;
            int[] DistSqr = new int[181];
            Pattern.Width = 181;
            Pattern.Height = 181;
            for (i = 0; i <= 180; i++)
            {
                DistSqr[i] = i * i;
            }

            for (j = 0; j <= 180; j++)
            {
                int YDist = j * j;
                for (i = 0; i <= 180; i++)
                {
                    rgb = Colors[Convert.ToInt32(Math.Round(Math.Sqrt(DistSqr[i] + YDist)))];
                    Pattern.Canvas.set_Pixels(i, j, (TColor)Windows.RGB(rgb.rgbtRed, rgb.rgbtGreen, rgb.rgbtBlue));
                }
            }
        }

        /// <summary>
        /// Quarter gradient centred on the top-right pixel (180, 0): the column distance is 180 - i
        /// and the row distance is j.
        /// </summary>
        internal static void RadialTopRight([System.Runtime.InteropServices.In] TRGBTriple[] Colors, TBitmap Pattern)
        {
            int i, j;
            TRGBTriple rgb;
            int[] XDist = new int[181];
            Pattern.Width = 181;
            Pattern.Height = 181;
            for (i = 0; i <= 180; i++)
            {
                int TempVar = 180 - i;
                XDist[i] = TempVar * TempVar;
            }

            for (j = 0; j <= 180; j++)
            {
                int YDist = j * j;
                for (i = 0; i <= 180; i++)
                {
                    rgb = Colors[Convert.ToInt32(Math.Round(Math.Sqrt(XDist[i] + YDist)))];
                    Pattern.Canvas.set_Pixels(i, j, (TColor)Windows.RGB(rgb.rgbtRed, rgb.rgbtGreen, rgb.rgbtBlue));
                }
            }
        }

        /// <summary>
        /// Quarter gradient centred on the bottom-left pixel (0, 180): the column distance is i and
        /// the row distance is 180 - j.
        /// </summary>
        internal static void RadialBottomLeft([System.Runtime.InteropServices.In] TRGBTriple[] Colors,
                                              TBitmap Pattern)
        {
            int i, j;
            TRGBTriple rgb;
            int[] DistSqr = new int[181];
            Pattern.Width = 181;
            Pattern.Height = 181;
            for (i = 0; i <= 180; i++)
            {
                DistSqr[i] = i * i;
            }

            for (j = 0; j <= 180; j++)
            {
                int YDist = 180 - j;
                YDist *= YDist;
                for (i = 0; i <= 180; i++)
                {
                    rgb = Colors[Convert.ToInt32(Math.Round(Math.Sqrt(DistSqr[i] + YDist)))];
                    Pattern.Canvas.set_Pixels(i, j, (TColor)Windows.RGB(rgb.rgbtRed, rgb.rgbtGreen, rgb.rgbtBlue));
                }
            }
        }

        /// <summary>
        /// Quarter gradient centred on the bottom-right pixel (180, 180); both distances count back
        /// from 180.
        /// </summary>
        internal static void RadialBottomRight([System.Runtime.InteropServices.In] TRGBTriple[] Colors,
                                               TBitmap Pattern)
        {
            int i, j;
            TRGBTriple rgb;
            int[] XDist = new int[181];
            Pattern.Width = 181;
            Pattern.Height = 181;
            for (i = 0; i <= 180; i++)
            {
                int TempVar = 180 - i;
                XDist[i] = TempVar * TempVar;
            }

            for (j = 0; j <= 180; j++)
            {
                int YDist = 180 - j;
                YDist *= YDist;
                for (i = 0; i <= 180; i++)
                {
                    rgb = Colors[Convert.ToInt32(Math.Round(Math.Sqrt(XDist[i] + YDist)))];
                    Pattern.Canvas.set_Pixels(i, j, (TColor)Windows.RGB(rgb.rgbtRed, rgb.rgbtGreen, rgb.rgbtBlue));
                }
            }
        }

        /// <summary>
        /// One pixel wide and 256 high. Row j takes Colors[j], so every ramp entry from 0 to 255
        /// appears exactly once, top to bottom.
        /// </summary>
        internal static void LinearHorizontal([System.Runtime.InteropServices.In] TRGBTriple[] Colors,
                                              TBitmap Pattern)
        {
            int j;
            Pattern.Width = 1;
            Pattern.Height = 256;
            for (j = 0; j <= 255; j++)
            {
                TRGBTriple x = Colors[j];
                Pattern.Canvas.set_Pixels(0, j, (TColor)Windows.RGB(x.rgbtRed, x.rgbtGreen, x.rgbtBlue));
            }
        }

        /// <summary>
        /// 256×1 strip where column i takes Colors[i], running the ramp left to right.
        /// </summary>
        internal static void LinearVertical([System.Runtime.InteropServices.In] TRGBTriple[] Colors,
                                            TBitmap Pattern)
        {
            int i;
            Pattern.Width = 256;
            Pattern.Height = 1;
            for (i = 0; i <= 255; i++)
            {
                TRGBTriple x = Colors[i];
                Pattern.Canvas.set_Pixels(i, 0, (TColor)Windows.RGB(x.rgbtRed, x.rgbtGreen, x.rgbtBlue));
            }
        }

        /// <summary>
        /// 1×512 strip mirrored about its middle: rows j and 511 - j both take Colors[255 - j].
        /// Rows 0 and 511 show Colors[255], and rows 255 and 256 meet at Colors[0].
        /// </summary>
        internal static void ReflectedHorizontal([System.Runtime.InteropServices.In] TRGBTriple[] Colors,
                                                 TBitmap Pattern)
        {
            int j;

            Pattern.Width = 1;
            Pattern.Height = 512;
            for (j = 0; j <= 255; j++)
            {
                TRGBTriple x = Colors[255 - j];
                Pattern.Canvas.set_Pixels(0, j, (TColor)Windows.RGB(x.rgbtRed, x.rgbtGreen, x.rgbtBlue));
                Pattern.Canvas.set_Pixels(0, 511 - j, (TColor)Windows.RGB(x.rgbtRed, x.rgbtGreen, x.rgbtBlue));
            }
        }

        /// <summary>
        /// Horizontal twin of ReflectedHorizontal: columns 0 and 511 show Colors[255], and columns
        /// 255 and 256 show Colors[0].
        /// </summary>
        internal static void ReflectedVertical([System.Runtime.InteropServices.In] TRGBTriple[] Colors,
                                               TBitmap Pattern)
        {
            int i;
            Pattern.Width = 512;
            Pattern.Height = 1;
            for (i = 0; i <= 255; i++)
            {
                TRGBTriple x = Colors[255 - i];
                Pattern.Canvas.set_Pixels(i, 0, (TColor)Windows.RGB(x.rgbtRed, x.rgbtGreen, x.rgbtBlue));
                Pattern.Canvas.set_Pixels(511 - i, 0, (TColor)Windows.RGB(x.rgbtRed, x.rgbtGreen, x.rgbtBlue));
            }
        }

        /// <summary>
        /// 128×129 tile with index 127 + (j - i), constant along each down-right diagonal.
        /// Top-right (127,0) takes Colors[0], bottom-left (0,128) Colors[255], and the top-left
        /// pixel Colors[127].
        /// </summary>
        internal static void DiagonalLinearForward([System.Runtime.InteropServices.In] TRGBTriple[] Colors,
                                                   TBitmap Pattern)
        {
            int i, j;
            Pattern.Width = 128;
            Pattern.Height = 129;
            for (j = 0; j <= 128; j++)
            {
                for (i = 0; i <= 127; i++)
                {
                    TRGBTriple x = Colors[127 + (j - i)];
                    Pattern.Canvas.set_Pixels(i, j, (TColor)Windows.RGB(x.rgbtRed, x.rgbtGreen, x.rgbtBlue));
                }
            }
        }

        /// <summary>
        /// Index i + j, constant along each down-left diagonal: (0,0) takes Colors[0] and (127,128)
        /// Colors[255].
        /// </summary>
        internal static void DiagonalLinearBackward([System.Runtime.InteropServices.In] TRGBTriple[] Colors,
                                                    TBitmap Pattern)
        {
            int i, j;
            Pattern.Width = 128;
            Pattern.Height = 129;
            for (j = 0; j <= 128; j++)
            {
                for (i = 0; i <= 127; i++)
                {
                    TRGBTriple x = Colors[i + j];
                    Pattern.Canvas.set_Pixels(i, j, (TColor)Windows.RGB(x.rgbtRed, x.rgbtGreen, x.rgbtBlue));
                }
            }
        }

        /// <summary>
        /// 256×256 tile with index |i - j|. The main diagonal takes Colors[0], and values rise
        /// toward the top-right and bottom-left corners, which both reach Colors[255].
        /// </summary>
        internal static void DiagonalReflectedForward([System.Runtime.InteropServices.In] TRGBTriple[] Colors,
                                                      TBitmap Pattern)
        {
            int i, j;
            Pattern.Width = 256;
            Pattern.Height = 256;
            for (j = 0; j <= 255; j++)
            {
                for (i = 0; i <= 255; i++)
                {
                    TRGBTriple x;
                    // The branch keeps the index non-negative; together the two cases compute the
                    // absolute difference.
                    if (i > j)
                    {
                        x = Colors[i - j];
                    }
                    else
                    {
                        x = Colors[j - i];
                    }

                    Pattern.Canvas.set_Pixels(i, j, (TColor)Windows.RGB(x.rgbtRed, x.rgbtGreen, x.rgbtBlue));
                }
            }
        }

        /// <summary>
        /// Index |255 - (i + j)|. The anti-diagonal where i + j = 255 takes Colors[0], and the
        /// top-left and bottom-right corners both reach Colors[255].
        /// </summary>
        internal static void DiagonalReflectedBackward([System.Runtime.InteropServices.In] TRGBTriple[] Colors,
                                                       TBitmap Pattern)
        {
            int i, j;
            Pattern.Width = 256;
            Pattern.Height = 256;
            for (j = 0; j <= 255; j++)
            {
                for (i = 0; i <= 255; i++)
                {
                    TRGBTriple x;
                    if (i + j < 255)
                    {
                        x = Colors[255 - (i + j)];
                    }
                    else
                    {
                        x = Colors[j + i - 255];
                    }

                    Pattern.Canvas.set_Pixels(i, j, (TColor)Windows.RGB(x.rgbtRed, x.rgbtGreen, x.rgbtBlue));
                }
            }
        }

        /// <summary>
        /// 129×256 tile built from two triangular halves. The top half uses 255 - (i + j) and the
        /// bottom half j - i, so column 128 at mid-height gets index 0, while (0,0) and (0,255) get
        /// 255.
        /// </summary>
        internal static void ArrowLeft([System.Runtime.InteropServices.In] TRGBTriple[] Colors, TBitmap Pattern)
        {
            int i, j;
            Pattern.Width = 129;
            Pattern.Height = 256;
            for (j = 0; j <= 127; j++)
            {
                for (i = 0; i <= 128; i++)
                {
                    TRGBTriple x = Colors[255 - (i + j)];
                    Pattern.Canvas.set_Pixels(i, j, (TColor)Windows.RGB(x.rgbtRed, x.rgbtGreen, x.rgbtBlue));
                }
            }

            // Row 128 repeats row 127, since 128 - i equals 255 - (i + 127), so the two halves
            // join without a step.
            for (j = 128; j <= 255; j++)
            {
                for (i = 0; i <= 128; i++)
                {
                    TRGBTriple x = Colors[j - i];
                    Pattern.Canvas.set_Pixels(i, j, (TColor)Windows.RGB(x.rgbtRed, x.rgbtGreen, x.rgbtBlue));
                }
            }
        }

        /// <summary>
        /// Mirror of ArrowLeft: index i - j + 127 above and i + j - 128 below. Column 0 at rows 127
        /// and 128 gets index 0, and the right corners (128,0) and (128,255) get 255.
        /// </summary>
        internal static void ArrowRight([System.Runtime.InteropServices.In] TRGBTriple[] Colors, TBitmap Pattern)
        {
            int i, j;
            Pattern.Width = 129;
            Pattern.Height = 256;
            for (j = 0; j <= 127; j++)
            {
                for (i = 0; i <= 128; i++)
                {
                    TRGBTriple x = Colors[i - j + 127];
                    Pattern.Canvas.set_Pixels(i, j, (TColor)Windows.RGB(x.rgbtRed, x.rgbtGreen, x.rgbtBlue));
                }
            }

            for (j = 128; j <= 255; j++)
            {
                for (i = 0; i <= 128; i++)
                {
                    TRGBTriple x = Colors[i + j - 128];
                    Pattern.Canvas.set_Pixels(i, j, (TColor)Windows.RGB(x.rgbtRed, x.rgbtGreen, x.rgbtBlue));
                }
            }
        }

        /// <summary>
        /// 256×129 tile split into left and right halves, 255 - (i + j) on the left and i - j on
        /// the right. The bottom row at columns 127 and 128 gets index 0, and both top corners get
        /// 255.
        /// </summary>
        internal static void ArrowUp([System.Runtime.InteropServices.In] TRGBTriple[] Colors, TBitmap Pattern)
        {
            int i, j;
            Pattern.Width = 256;
            Pattern.Height = 129;
            for (j = 0; j <= 128; j++)
            {
                for (i = 0; i <= 127; i++)
                {
                    TRGBTriple x = Colors[255 - (i + j)];
                    Pattern.Canvas.set_Pixels(i, j, (TColor)Windows.RGB(x.rgbtRed, x.rgbtGreen, x.rgbtBlue));
                }

                for (i = 128; i <= 255; i++)
                {
                    TRGBTriple x = Colors[i - j];
                    Pattern.Canvas.set_Pixels(i, j, (TColor)Windows.RGB(x.rgbtRed, x.rgbtGreen, x.rgbtBlue));
                }
            }
        }

        /// <summary>
        /// Vertical mirror of ArrowUp: 127 + (j - i) on the left and i + j - 128 on the right. The
        /// top row at columns 127 and 128 gets 0, and the bottom corners (0,128) and (255,128) get
        /// 255.
        /// </summary>
        internal static void ArrowDown([System.Runtime.InteropServices.In] TRGBTriple[] Colors, TBitmap Pattern)
        {
            int i, j;
            Pattern.Width = 256;
            Pattern.Height = 129;
            for (j = 0; j <= 128; j++)
            {
                for (i = 0; i <= 127; i++)
                {
                    TRGBTriple x = Colors[127 + (j - i)];
                    Pattern.Canvas.set_Pixels(i, j, (TColor)Windows.RGB(x.rgbtRed, x.rgbtGreen, x.rgbtBlue));
                }

                for (i = 128; i <= 255; i++)
                {
                    TRGBTriple x = Colors[i + j - 128];
                    Pattern.Canvas.set_Pixels(i, j, (TColor)Windows.RGB(x.rgbtRed, x.rgbtGreen, x.rgbtBlue));
                }
            }
        }

        /// <summary>
        /// 256×256 tile of four triangular quadrant ramps whose values rise toward every corner.
        /// (127,127) and (128,128) get index 1, all four corners get 255, and equal indices trace
        /// diamond-shaped rings.
        /// </summary>
        internal static void Diamond([System.Runtime.InteropServices.In] TRGBTriple[] Colors, TBitmap Pattern)
        {
            int i, j;
            Pattern.Width = 256;
            Pattern.Height = 256;
            for (j = 0; j <= 127; j++)
            {
                for (i = 0; i <= 127; i++)
                {
                    TRGBTriple x = Colors[255 - (i + j)];
                    Pattern.Canvas.set_Pixels(i, j, (TColor)Windows.RGB(x.rgbtRed, x.rgbtGreen, x.rgbtBlue));
                }

                for (i = 128; i <= 255; i++)
                {
                    TRGBTriple x = Colors[i - j];
                    Pattern.Canvas.set_Pixels(i, j, (TColor)Windows.RGB(x.rgbtRed, x.rgbtGreen, x.rgbtBlue));
                }
            }

            for (j = 128; j <= 255; j++)
            {
                for (i = 0; i <= 127; i++)
                {
                    TRGBTriple x = Colors[j - i];
                    Pattern.Canvas.set_Pixels(i, j, (TColor)Windows.RGB(x.rgbtRed, x.rgbtGreen, x.rgbtBlue));
                }

                for (i = 128; i <= 255; i++)
                {
                    TRGBTriple x = Colors[i + j - 255];
                    Pattern.Canvas.set_Pixels(i, j, (TColor)Windows.RGB(x.rgbtRed, x.rgbtGreen, x.rgbtBlue));
                }
            }
        }

        /// <summary>
        /// 256×256 tile whose four quadrants each run their own diagonal ramp. In the top-left
        /// quadrant (0,0) gets 128, (127,0) 255 and (0,127) 1; in the bottom-left quadrant (0,128)
        /// gets 0.
        /// </summary>
        internal static void Butterfly([System.Runtime.InteropServices.In] TRGBTriple[] Colors, TBitmap Pattern)
        {
            int i, j;
            Pattern.Width = 256;
            Pattern.Height = 256;
            for (j = 0; j <= 127; j++)
            {
                for (i = 0; i <= 127; i++)
                {
                    TRGBTriple x = Colors[i - j + 128];
                    Pattern.Canvas.set_Pixels(i, j, (TColor)Windows.RGB(x.rgbtRed, x.rgbtGreen, x.rgbtBlue));
                }

                for (i = 128; i <= 255; i++)
                {
                    TRGBTriple x = Colors[383 - (i + j)];
                    Pattern.Canvas.set_Pixels(i, j, (TColor)Windows.RGB(x.rgbtRed, x.rgbtGreen, x.rgbtBlue));
                }
            }

            for (j = 128; j <= 255; j++)
            {
                for (i = 0; i <= 127; i++)
                {
                    TRGBTriple x = Colors[i + j - 128];
                    Pattern.Canvas.set_Pixels(i, j, (TColor)Windows.RGB(x.rgbtRed, x.rgbtGreen, x.rgbtBlue));
                }

                for (i = 128; i <= 255; i++)
                {
                    TRGBTriple x = Colors[128 + (j - i)];
                    Pattern.Canvas.set_Pixels(i, j, (TColor)Windows.RGB(x.rgbtRed, x.rgbtGreen, x.rgbtBlue));
                }
            }
        }

        /// <summary>
        /// Shares the filler signature but leaves Pattern's size and pixels unchanged.
        /// </summary>
        internal static void DoNothing([System.Runtime.InteropServices.In] TRGBTriple[] Colors, TBitmap Pattern)
        {
        }

        /// <summary>
        /// True only when the header equals TCAD_LIB_TAG_X2.
        /// </summary>
        public static bool IsTCADLibX2File([System.Runtime.InteropServices.In] string FileName)
        {
            TMemoryStream Fs;
            bool result_Renamed = false;

            Fs = new TMemoryStream();

            Fs.LoadFromFile(FileName);
            if (Fs.Size >= TCAD_LIB_TAG_LEN)
            {
                Fs.Position = 0;
                if (string.Compare(CAD.ReadStrBuffer(Fs, TCAD_LIB_TAG_LEN), TCAD_LIB_TAG_X2, StringComparison.Ordinal) == 0)
                {
                    result_Renamed = true;
                }
            }

            Fs.Free();

            return result_Renamed;
        }

        /// <summary>
        /// Angle in radians, from 0 to 2π inclusive, of the direction between FromP and CP. Atan
        /// gives a slope angle in (-π/2, π/2), and the quadrant of CP relative to FromP then places
        /// it on the full turn.
        /// </summary>
        [return: Elrevia.Delphi.Extended]
        public static double GetSlopeAngle(TMyPoint FromP, TMyPoint CP)
        {
            double result_Renamed;
            // A zero X difference would divide by zero, so the vertical case starts from π/2. The
            // quadrant tests then turn it into π/2 when CP has the smaller Y and 3π/2 otherwise;
            // identical points give 3π/2.
            if (FromP.X - CP.X == 0)
            {
                result_Renamed = 90 * Math.PI / 180;
            }
            else
            {
                result_Renamed = Math.Atan((FromP.Y - CP.Y) / (FromP.X - CP.X));
            }

            // Both quadrant tests count ties as positive. Worked case: FromP (0,0) and CP (10,10)
            // give atan(1) = π/4, both tests return 1, and the result is π + π/4 = 5π/4.
            if (PointInQuadrantX(FromP, CP) > 0 &&
                PointInQuadrantY(FromP, CP) < 0)
            {
                result_Renamed = Math.PI - Math.Abs(result_Renamed);
            }

            if (PointInQuadrantX(FromP, CP) > 0 &&
                PointInQuadrantY(FromP, CP) > 0)
            {
                result_Renamed = Math.PI + Math.Abs(result_Renamed);
            }

            // When both tests are negative, CP has smaller X and Y, so atan is already positive
            // and is returned as it is.
            if (PointInQuadrantX(FromP, CP) < 0 &&
                PointInQuadrantY(FromP, CP) > 0)
            {
                result_Renamed = 2 * Math.PI - Math.Abs(result_Renamed);
            }

            return result_Renamed;
        }

        /// <summary>
        /// Vector from FromP to Top as a TPoint, the integer counterpart of GetDxDy; RotImage feeds
        /// these vectors to xComp and yComp.
        /// </summary>
        public static TPoint Vektor(TPoint FromP, TPoint Top)
        {
            TPoint result_Renamed;
            result_Renamed.X = Top.X - FromP.X;
            result_Renamed.Y = Top.Y - FromP.Y;
            return result_Renamed;
        }

        /// <summary>
        /// Returns a new bitmap holding srcbit scaled to AWidth×AHeight and rotated by Angle
        /// radians about its centre. The result grows so the rotated corners fit; no smoothing is
        /// applied.
        /// </summary>
        public static TBitmap RotImage(TBitmap srcbit, [Elrevia.Delphi.Extended] double Angle, int AWidth,
                                       int AHeight)
        {
            int x, y, NewX, NewY;
            TBitmap result_Renamed;
            TPoint Origin, TopLeft, BottomLeft, BottomRight;
            int Center, xprime;
            TPoint MidPoint;
            // Integer division, so an odd size puts the centre half a pixel left of or above the
            // true middle.
            MidPoint = Elrevia.Vcl.Units.Types.Point(AWidth / 2, AHeight / 2);
            result_Renamed = new TBitmap();

            // srcbit is first stretched into a 24-bit working copy of the requested size, so
            // rotation always works on AWidth×AHeight pixels whatever the source size.
            TBitmap orgbit = new TBitmap();
            orgbit.PixelFormat = TPixelFormat.pf24bit;
            orgbit.Width = AWidth;
            orgbit.Height = AHeight;
            orgbit.Canvas.FillRect(Elrevia.Vcl.Units.Types.Rect(0, 0, AWidth, AHeight));
            orgbit.Canvas.StretchDraw(Elrevia.Vcl.Units.Types.Rect(0, 0, AWidth, AHeight), srcbit);
            // A zero angle skips rotation and copies the working bitmap, carrying over the
            // source's transparency settings.
            if (Angle == 0)
            {
                result_Renamed.Assign(orgbit);
                result_Renamed.Transparent = srcbit.Transparent;
                result_Renamed.TransparentMode = srcbit.TransparentMode;
            }
            else
            {
                // A value between -2π and 0 gains one full turn (-π/2 becomes 3π/2); the loop
                // below removes whole turns from values of 2π or more.
                if (Angle < 0)
                {
                    Angle = 2 * Math.PI + Angle;
                }

                while (Angle >= 2 * Math.PI)
                {
                    Angle = Angle - 2 * Math.PI;
                }

                /* Pick the corner points according to the quadrant of the angle. */

                if (Angle <= Math.PI / 2)
                {
                    // In every quadrant, Origin is the corner with the smallest rotated y, TopLeft
                    // the largest, BottomLeft the smallest rotated x and BottomRight the largest.
                    // The size calculation below depends on this assignment.
                    Origin = Elrevia.Vcl.Units.Types.Point(0, 0);
                    TopLeft = Elrevia.Vcl.Units.Types.Point(orgbit.Width, orgbit.Height);
                    BottomLeft = Elrevia.Vcl.Units.Types.Point(0, orgbit.Height);
                    BottomRight = Elrevia.Vcl.Units.Types.Point(orgbit.Width, 0);
                }
                else if (Angle <= Math.PI)
                {
                    Origin = Elrevia.Vcl.Units.Types.Point(0, orgbit.Height);
                    TopLeft = Elrevia.Vcl.Units.Types.Point(orgbit.Width, 0);
                    BottomLeft = Elrevia.Vcl.Units.Types.Point(orgbit.Width, orgbit.Height);
                    BottomRight = Elrevia.Vcl.Units.Types.Point(0, 0);
                }
                else if (Angle <= 3 * Math.PI / 2)
                {
                    Origin = Elrevia.Vcl.Units.Types.Point(orgbit.Width, orgbit.Height);
                    TopLeft = Elrevia.Vcl.Units.Types.Point(0, 0);
                    BottomLeft = Elrevia.Vcl.Units.Types.Point(orgbit.Width, 0);
                    BottomRight = Elrevia.Vcl.Units.Types.Point(0, orgbit.Height);
                }
                else
                {
                    Origin = Elrevia.Vcl.Units.Types.Point(orgbit.Width, 0);
                    TopLeft = Elrevia.Vcl.Units.Types.Point(0, orgbit.Height);
                    BottomLeft = Elrevia.Vcl.Units.Types.Point(0, 0);
                    BottomRight = Elrevia.Vcl.Units.Types.Point(orgbit.Width, orgbit.Height);
                }

                /* Work out the size of the result bitmap. */

                Center = yComp(Vektor(MidPoint, Origin), Angle);
                // Center (computed just above) and xprime are the smallest rotated y and x
                // relative to MidPoint. For 100×50 at π/2: MidPoint (50,25), Center -50, xprime
                // -25, height 50 + 50 = 100, width 25 + 25 = 50, so the dimensions swap.
                xprime = xComp(Vektor(MidPoint, BottomLeft), Angle);
                result_Renamed.Height = Math.Abs(yComp(Vektor(MidPoint, TopLeft), Angle)) + Math.Abs(Center);
                result_Renamed.Width = Math.Abs(xComp(Vektor(MidPoint, BottomRight), Angle)) + Math.Abs(xprime);
                // Shifting both by MidPoint turns them into offsets that move rotated pixels into
                // the result's top-left; in the worked case Center becomes -25 and xprime becomes
                // 25.
                Center += MidPoint.Y;
                xprime += MidPoint.X;
                // The result is cleared to color value 0, so any area the rotated image does not
                // cover keeps that fill.
                result_Renamed.Canvas.Brush.Color = (TColor)0;
                result_Renamed.Canvas.Pen.Color = (TColor)0;
                result_Renamed.Canvas.FillRect(Elrevia.Vcl.Units.Types.Rect(0, 0, result_Renamed.Width, result_Renamed.Height));

                /* Copy and rotate each pixel of the source bitmap into the result bitmap.
        No smoothing is done. */

                for (y = 0; y <= orgbit.Height - 1; y++)
                {
                    for (x = 0; x <= orgbit.Width - 1; x++)
                    {
                        // Each source pixel is rotated about MidPoint and then shifted by the
                        // offsets. In the worked case, source (99,49) has vector (49,24), rotates
                        // to (-24,49) and lands at (50 - 24 - 25, 25 + 49 + 25) = (1,99).
                        NewX = xComp(Vektor(MidPoint, Elrevia.Vcl.Units.Types.Point(x, y)), Angle);
                        NewY = yComp(Vektor(MidPoint, Elrevia.Vcl.Units.Types.Point(x, y)), Angle);
                        NewX = MidPoint.X + NewX - xprime;
                        NewY = MidPoint.Y + NewY - Center;
                        result_Renamed.Canvas.set_Pixels(NewX, NewY, orgbit.Canvas.get_Pixels(x, y));
                        // Each pixel is also copied to one neighbour: below for angles under π/2
                        // or between π and 3π/2, to the right otherwise. This fills target pixels
                        // that rounding would leave unhit.
                        if (Angle < Math.PI / 2 ||
                            Angle > Math.PI && Angle < 3 * Math.PI / 2)
                        {
                            result_Renamed.Canvas.set_Pixels(NewX, NewY + 1, orgbit.Canvas.get_Pixels(x, y));
                        }
                        else
                        {
                            result_Renamed.Canvas.set_Pixels(NewX + 1, NewY, orgbit.Canvas.get_Pixels(x, y));
                        }
                    }
                }

                // Transparency settings are copied from the source, as in the zero-angle branch.
                result_Renamed.Transparent = srcbit.Transparent;
                result_Renamed.TransparentMode = srcbit.TransparentMode;
                orgbit.Free();
            }

            return result_Renamed;
        }

        /// <summary>
        /// Rotated x component, x cos θ - y sin θ, rounded with banker's rounding; the vector
        /// (10,0) at π/2 gives 0.
        /// </summary>
        public static int xComp(TPoint Vektor, [Elrevia.Delphi.Extended] double Angle)
        {
            int xComp = (int)Math.Round((Vektor.X * Math.Cos(Angle)) - (Vektor.Y * Math.Sin(Angle)));
            return xComp;
        }

        /// <summary>
        /// Rotated y component, x sin θ + y cos θ; the vector (10,0) at π/2 gives 10.
        /// </summary>
        public static int yComp(TPoint Vektor, [Elrevia.Delphi.Extended] double Angle)
        {
            int yComp = (int)Math.Round((Vektor.X * Math.Sin(Angle)) + (Vektor.Y * Math.Cos(Angle)));
            return yComp;
        }

        /// <summary>
        /// Returns +1 when ToP is at or right of Axis in X and -1 otherwise. Ties count as +1,
        /// which GetSlopeAngle's vertical case depends on.
        /// </summary>
        public static int PointInQuadrantX(TMyPoint Axis, TMyPoint ToP)
        {
            int result_Renamed;
            if (ToP.X >= Axis.X)
            {
                result_Renamed = 1;
            }
            else
            {
                result_Renamed = -1;
            }

            return result_Renamed;
        }

        /// <summary>
        /// Y counterpart of PointInQuadrantX: +1 when ToP.Y is at least Axis.Y.
        /// </summary>
        public static int PointInQuadrantY(TMyPoint Axis, TMyPoint ToP)
        {
            int result_Renamed;
            if (ToP.Y >= Axis.Y)
            {
                result_Renamed = 1;
            }
            else
            {
                result_Renamed = -1;
            }

            return result_Renamed;
        }

        /// <summary>
        /// Intersection of the line through p1 and q1 with the line through p2 and q2, using
        /// slope-intercept forms with separate branches for lines whose x does not change.
        /// </summary>
        public static TMyPoint Getintersection(TMyPoint p1, TMyPoint p2, TMyPoint q1, TMyPoint q2)
        {
            double xP1 = p1.X, yP1 = p1.Y;
            double xP2 = p2.X, yP2 = p2.Y;
            double xQ1 = q1.X, yQ1 = q1.Y;
            double xQ2 = q2.X, yQ2 = q2.Y;
            double l1, l2, x1, y1;
            TMyPoint ResultPoint;

            if (xQ1 == xP1 && xQ2 == xP2)
            {
                x1 = xP1;
                y1 = (yQ1 - yP1) / 2;
            }
            else if (xQ1 == xP1 && xQ2 != xP2)
            {
                // When the first line is vertical, x is fixed at xP1 and y comes from the second
                // line's equation. For example p1 (5,0), q1 (5,10), p2 (0,0) and q2 (10,10) give
                // l2 = 1 and (5,5).
                x1 = xP1;
                l2 = (yQ2 - yP2) / (xQ2 - xP2);
                y1 = l2 * (x1 - xP2) + yP2;
            }
            else if (xQ2 == xP2 && xQ1 != xP1)
            {
                // When the second line is vertical, the roles swap: x comes from p2 and y from the
                // first line's equation.
                x1 = xP2;
                l1 = (yQ1 - yP1) / (xQ1 - xP1);
                y1 = l1 * (x1 - xP1) + yP1;
            }
            else
            {
                l1 = (yQ1 - yP1) / (xQ1 - xP1);
                l2 = (yQ2 - yP2) / (xQ2 - xP2);
                if (yQ1 == yP1 && yQ2 == yP2)
                {
                    x1 = (xQ1 - xP1) / 2;
                    y1 = yP1;
                }
                else
                {
                    // Equal slopes mean parallel lines. A message box is shown and the code
                    // continues; double division by zero then yields infinity or NaN rather than
                    // throwing.
                    if (l2 == l1)
                    {
                        Dialogs.ShowMessage("error");
                    }

                    // Solves l1(x - xP1) + yP1 = l2(x - xP2) + yP2 for x. For example p1 (0,0), q1
                    // (10,10), p2 (0,10) and q2 (10,0) give l1 = 1, l2 = -1, x = -10 / -2 = 5 and
                    // y = 5.
                    x1 = (l2 * xP2 - yP2 - l1 * xP1 + yP1) / (l2 - l1);
                    y1 = l1 * (x1 - xP1) + yP1;
                }
            }

            ResultPoint.X = (float)x1;
            ResultPoint.Y = (float)y1;
            return ResultPoint;
        }

        /// <summary>
        /// Moves all four edges by (dx, dy), summing in double and narrowing back to float; width
        /// and height stay the same.
        /// </summary>
        public static void OffsetMyRect(ref TMyRect AMyRect, [Elrevia.Delphi.Extended] double dx,
                                        [Elrevia.Delphi.Extended] double dy)
        {
            AMyRect.Left = (float)(AMyRect.Left + dx);
            AMyRect.Top = (float)(AMyRect.Top + dy);
            AMyRect.Right = (float)(AMyRect.Right + dx);
            AMyRect.Bottom = (float)(AMyRect.Bottom + dy);
        }

        /// <summary>
        /// True when BPoint's X is at most CtPoint's and its Y at least CtPoint's. The comparisons
        /// are inclusive, so a point on an axis passes more than one IsAt test, and an identical
        /// point passes all four.
        /// </summary>
        public static bool IsAtLeftBottom(TMyPoint CtPoint, TMyPoint BPoint)
        {
            bool result_Renamed = false;
            if (BPoint.X <= CtPoint.X && BPoint.Y >= CtPoint.Y)
            {
                result_Renamed = true;
            }

            return result_Renamed;
        }

        /// <summary>
        /// Replaces ReferDirPoint with up to two axis-aligned legs leading from SrcPt to DestPt.
        /// Each entry holds the leg's direction and the point where it ends.
        /// </summary>
        internal static void GetReferDir(TMyPoint SrcPt, TMyPoint DestPt, ref TDirAndPoint[] ReferDirPoint,
                                         Tdirections GuideDirection)
        {
            Tdirections ADir;
            // Be sure there is a fresh start, no accumulation of references.
            ReferDirPoint = new TDirAndPoint[0];

            // With a vertical guide or none, the horizontal leg ends at (DestPt.X, SrcPt.Y) and
            // the vertical leg then reaches DestPt. For example (0,0) to (10,5) with dTop gives
            // [dRight at (10,0), dbottom at (10,5)].
            if (GuideDirection == Tdirections.dTop || GuideDirection == Tdirections.dbottom ||
                GuideDirection == Tdirections.dNone)
            {
                // A leg is added only when that coordinate differs. A purely horizontal move
                // therefore yields a single entry already ending at DestPt, and identical points
                // yield an empty array.
                if (DestPt.X != SrcPt.X)
                {
                    Array.Resize(ref ReferDirPoint, ReferDirPoint.Length + 1);
                    if (DestPt.X > SrcPt.X)
                    {
                        ADir = Tdirections.dRight;
                    }
                    else
                    {
                        ADir = Tdirections.dLeft;
                    }

                    ReferDirPoint[ReferDirPoint.Length - 1].Dir = ADir;
                    ReferDirPoint[ReferDirPoint.Length - 1].Apoint = MyPoint(DestPt.X, SrcPt.Y);
                }

                if (DestPt.Y != SrcPt.Y)
                {
                    Array.Resize(ref ReferDirPoint, ReferDirPoint.Length + 1);
                    if (DestPt.Y > SrcPt.Y)
                    {
                        // dbottom is chosen when DestPt has the larger Y and dTop when it has the
                        // smaller Y.
                        ADir = Tdirections.dbottom;
                    }
                    else
                    {
                        ADir = Tdirections.dTop;
                    }

                    ReferDirPoint[ReferDirPoint.Length - 1].Dir = ADir;
                    ReferDirPoint[ReferDirPoint.Length - 1].Apoint = DestPt;
                }
            }

            // With a left or right guide the order reverses: the vertical leg ends at (SrcPt.X,
            // DestPt.Y) before the horizontal leg reaches DestPt. Any guide outside these five
            // values leaves the array empty.
            if (GuideDirection == Tdirections.dLeft ||
                GuideDirection == Tdirections.dRight)
            {
                if (DestPt.Y != SrcPt.Y)
                {
                    Array.Resize(ref ReferDirPoint, ReferDirPoint.Length + 1);
                    if (DestPt.Y > SrcPt.Y)
                    {
                        ADir = Tdirections.dbottom;
                    }
                    else
                    {
                        ADir = Tdirections.dTop;
                    }

                    ReferDirPoint[ReferDirPoint.Length - 1].Dir = ADir;
                    ReferDirPoint[ReferDirPoint.Length - 1].Apoint = MyPoint(SrcPt.X, DestPt.Y);
                }

                if (DestPt.X != SrcPt.X)
                {
                    Array.Resize(ref ReferDirPoint, ReferDirPoint.Length + 1);
                    if (DestPt.X > SrcPt.X)
                    {
                        ADir = Tdirections.dRight;
                    }
                    else
                    {
                        ADir = Tdirections.dLeft;
                    }

                    ReferDirPoint[ReferDirPoint.Length - 1].Dir = ADir;
                    ReferDirPoint[ReferDirPoint.Length - 1].Apoint = DestPt;
                }
            }
        }

        /// <summary>
        /// Inclusive test for BPoint at or left of CtPoint in X and at most CtPoint's Y.
        /// </summary>
        public static bool IsAtLeftTop(TMyPoint CtPoint, TMyPoint BPoint)
        {
            bool result_Renamed = false;
            if (BPoint.X <= CtPoint.X && BPoint.Y <= CtPoint.Y)
            {
                result_Renamed = true;
            }

            return result_Renamed;
        }

        /// <summary>
        /// Inclusive test for BPoint at or right of CtPoint in X and at most CtPoint's Y.
        /// </summary>
        public static bool IsAtRightTop(TMyPoint CtPoint, TMyPoint BPoint)
        {
            bool result_Renamed = false;
            if (BPoint.X >= CtPoint.X && BPoint.Y <= CtPoint.Y)
            {
                result_Renamed = true;
            }

            return result_Renamed;
        }

        /// <summary>
        /// Inclusive test for BPoint at or right of CtPoint in X and at least CtPoint's Y.
        /// </summary>
        public static bool IsAtRightBottom(TMyPoint CtPoint, TMyPoint BPoint)
        {
            bool result_Renamed = false;
            if (BPoint.X >= CtPoint.X && BPoint.Y >= CtPoint.Y)
            {
                result_Renamed = true;
            }

            return result_Renamed;
        }

        /// <summary>
        /// Index check only: true when AID is a valid position in ArrPts. A null or empty array
        /// gives iMax -1, so every AID fails.
        /// </summary>
        public static bool IsExistPt(int AID, TMyPoint[] ArrPts)
        {
            int iMax = (ArrPts != null ? ArrPts.Length : 0) - 1;
            bool result_Renamed = false;
            if (AID >= 0 && AID <= iMax)
            {
                result_Renamed = true;
            }

            return result_Renamed;
        }

        /// <summary>
        /// TPoint-array twin of IsExistPt, with the same null and range rules.
        /// </summary>
        public static bool IsExistPt1(int AID, TPoint[] ArrPts)
        {
            int iMax = (ArrPts != null ? ArrPts.Length : 0) - 1;
            bool result_Renamed = false;
            if (AID >= 0 && AID <= iMax)
            {
                result_Renamed = true;
            }

            return result_Renamed;
        }

        /// <summary>
        /// Translates a shape in place: the first GetPointsCount outline points, the first
        /// GetLinkPointsCount link points and TextOutPoint all move by (Offsetx, Offsety), so the
        /// text keeps its place relative to the outline.
        /// </summary>
        public static void OffsetAllPoints(TMyShape AShape, [System.Runtime.InteropServices.DefaultParameterValue(4d)] [Elrevia.Delphi.Extended] double Offsetx, [System.Runtime.InteropServices.DefaultParameterValue(4d)] [Elrevia.Delphi.Extended] double Offsety)
        {
            int i;
            int PointCount = AShape.GetPointsCount();
            for (i = 0; i <= PointCount - 1; i++)
            {
                AShape.ThePoints[i].X = (float)(AShape.ThePoints[i].X + Offsetx);
                AShape.ThePoints[i].Y = (float)(AShape.ThePoints[i].Y + Offsety);
            }

            int LinkPointCount = AShape.GetLinkPointsCount();
            for (i = 0; i <= LinkPointCount - 1; i++)
            {
                AShape.LinkPoints[i].X = (float)(AShape.LinkPoints[i].X + Offsetx);
                AShape.LinkPoints[i].Y = (float)(AShape.LinkPoints[i].Y + Offsety);
            }

            AShape.TextOutPoint.X = (float)(AShape.TextOutPoint.X + Offsetx);
            AShape.TextOutPoint.Y = (float)(AShape.TextOutPoint.Y + Offsety);
        }

        /// <summary>
        /// Replaces ThePoints with an empty array; link points, linked shapes and TextOutPoint keep
        /// their values.
        /// </summary>
        public static void RemoveAllPoints(TMyShape AShape)
        {
            AShape.ThePoints = new TMyPoint[0];
        }

        /// <summary>
        /// Appends AShapeNo to the shape's linked-shape list unless it is already present, so
        /// numbers added through this method are never duplicated.
        /// </summary>
        public static void AddLinklineShape(TMyShape AShape, uint AShapeNo)
        {
            int i;
            for (i = 0; i <= (AShape.LinkShapesNo != null ? AShape.LinkShapesNo.Length : 0) - 1; i++)
            {
                if (AShape.LinkShapesNo[i] == AShapeNo)
                {
                    return;
                }
            }

            // Array.Resize on a null array creates a one-element array, so the first link needs no
            // special case. The resized array is stored back before its new last slot is written.
            uint[] NewShapesNo = AShape.LinkShapesNo;
            Array.Resize(ref NewShapesNo, (NewShapesNo != null ? NewShapesNo.Length : 0) + 1);
            AShape.LinkShapesNo = NewShapesNo;
            AShape.LinkShapesNo[AShape.LinkShapesNo.Length - 1] = AShapeNo;
        }

        /// <summary>
        /// Draws one hot handle at APoint using the owning TMyCAD's settings; nothing is drawn
        /// while HotShow is off.
        /// </summary>
        public static void DrawSquare(TMyShape AShape, TCanvas MyCanvas, TMyPoint APoint)
        {
            TMyCAD MyCAD = (TMyCAD)(object)AShape.Owner;
            if (MyCAD.HotShow)
            {
                if (!AShape.Locked)
                {
                    CAD.SetDrawHotMode(MyCanvas);
                    // During the rotation tools, handles appear only when RotateEnable is set: a
                    // circle of radius HotSize for ungrouped shapes, a square of half-size HotSize
                    // >> 1 for grouped ones. With RotateEnable off the canvas mode changes but
                    // nothing is drawn.
                    if (MyCAD.FActionTool == TActionTools.dtRotating ||
                        MyCAD.FActionTool == TActionTools.dtRotateSelecting)
                    {
                        if (MyCAD.RotateEnable)
                        {
                            if (AShape.ParentShapeNo == CAD.NotGrouped)
                            {
                                MyCanvas.Ellipse(Convert.ToInt32(Math.Round(APoint.X - MyCAD.HotSize)),
                                                   Convert.ToInt32(Math.Round(APoint.Y - MyCAD.HotSize)),
                                                   Convert.ToInt32(
                                                       Math.Round(APoint.X +
                                                                  MyCAD.HotSize)),
                                                   Convert.ToInt32(
                                                       Math.Round(APoint.Y +
                                                                  MyCAD.HotSize)));
                            }
                            else
                            {
                                MyCanvas.Rectangle(
                                    Convert.ToInt32(Math.Round(APoint.X - (MyCAD.HotSize >> 1))),
                                    Convert.ToInt32(Math.Round(APoint.Y - (MyCAD.HotSize >> 1))),
                                    Convert.ToInt32(
                                        Math.Round(APoint.X +
                                                   (MyCAD.HotSize >> 1))),
                                    Convert.ToInt32(
                                        Math.Round(APoint.Y +
                                                   (MyCAD.HotSize >> 1))));
                            }
                        }
                    }
                    else
                    {
                        // Other tools draw squares. HotSize 4 at (100,50) gives (96,46)-(104,54)
                        // for an ungrouped shape, and (98,48)-(102,52) for a grouped one, since
                        // HotSize >> 1 is 2.
                        if (AShape.ParentShapeNo == NotGrouped)
                        {
                            MyCanvas.Rectangle(Convert.ToInt32(Math.Round(APoint.X - MyCAD.HotSize)),
                                             Convert.ToInt32(Math.Round(APoint.Y - MyCAD.HotSize)),
                                             Convert.ToInt32(Math.Round(APoint.X + MyCAD.HotSize)),
                                             Convert.ToInt32(Math.Round(APoint.Y + MyCAD.HotSize)));
                        }
                        else
                        {
                            MyCanvas.Rectangle(
                                Convert.ToInt32(Math.Round(APoint.X - (MyCAD.HotSize >> 1))),
                                Convert.ToInt32(Math.Round(APoint.Y - (MyCAD.HotSize >> 1))),
                                Convert.ToInt32(Math.Round(APoint.X + (MyCAD.HotSize >> 1))),
                                Convert.ToInt32(Math.Round(APoint.Y + (MyCAD.HotSize >> 1))));
                        }
                    }
                }
                else
                {
                    // Locked shapes get the square form in the locked brush color, whatever tool
                    // is active.
                    CAD.SetDrawLockedHotMode(MyCanvas);
                    if (AShape.ParentShapeNo == NotGrouped)
                    {
                        MyCanvas.Rectangle(Convert.ToInt32(Math.Round(APoint.X - MyCAD.HotSize)),
                                         Convert.ToInt32(Math.Round(APoint.Y - MyCAD.HotSize)),
                                         Convert.ToInt32(Math.Round(APoint.X + MyCAD.HotSize)),
                                         Convert.ToInt32(Math.Round(APoint.Y + MyCAD.HotSize)));
                    }
                    else
                    {
                        MyCanvas.Rectangle(
                            Convert.ToInt32(Math.Round(APoint.X - (MyCAD.HotSize >> 1))),
                            Convert.ToInt32(Math.Round(APoint.Y - (MyCAD.HotSize >> 1))),
                            Convert.ToInt32(Math.Round(APoint.X + (MyCAD.HotSize >> 1))),
                            Convert.ToInt32(Math.Round(APoint.Y + (MyCAD.HotSize >> 1))));
                    }
                }
            }
        }

        /// <summary>
        /// Draws a small cross of two diagonals about a. The ±2.5 offsets go through banker's
        /// rounding, so at a.X = 10 the ends land on 8 and 12 (7.5 rounds up, 12.5 rounds down).
        /// </summary>
        public static void DrawLinkSquare(TCanvas MyCanvas, TMyPoint a)
        {
            CAD.SetDrawHotMode(MyCanvas);
            // Pen mode and color are set after SetDrawHotMode, so the cross uses its own fixed pen
            // color while width and brush come from hot mode.
            MyCanvas.Pen.Mode = TPenMode.pmCopy;
            MyCanvas.Pen.Color = (TColor)16711680;
            MyCanvas.MoveTo(Convert.ToInt32(Math.Round(a.X - 2.5)),
                          Convert.ToInt32(Math.Round(a.Y - 2.5)));
            MyCanvas.LineTo(Convert.ToInt32(Math.Round(a.X + 2.5)),
                          Convert.ToInt32(Math.Round(a.Y + 2.5)));
            MyCanvas.MoveTo(Convert.ToInt32(Math.Round(a.X + 2.5)),
                          Convert.ToInt32(Math.Round(a.Y - 2.5)));
            MyCanvas.LineTo(Convert.ToInt32(Math.Round(a.X - 2.5)),
                          Convert.ToInt32(Math.Round(a.Y + 2.5)));
        }

        /// <summary>
        /// Draws a cross at every link point, placed through GetLinkPointInZoom, and only while the
        /// owner's HotShow is on.
        /// </summary>
        public static void DrawLinkHot(TMyShape AShape, TCanvas MyCanvas)
        {
            if (((TMyCAD)(object)AShape.Owner).HotShow)
            {
                int LinkPointCount = AShape.GetLinkPointsCount();
                for (int i = 0; i <= LinkPointCount - 1; i++)
                {
                    DrawLinkSquare(MyCanvas, AShape.GetLinkPointInZoom(i));
                }
            }
        }

        /// <summary>
        /// Draws a diamond of half-width HotSize around CenterPt for shapes with non-empty Info,
        /// skipping TMyText shapes. It uses whatever pen and brush the canvas currently holds.
        /// </summary>
        public static void DrawDiamond(TMyShape AShape, TCanvas MyCanvas, TMyPoint CenterPt,
                                       TColor AColor)
        {
            TMyCAD MyCAD;
            TPoint[] APoints = new TPoint[4];
            MyCAD = (TMyCAD)(object)AShape.Owner;
            if (!(AShape is TMyText))
            {
                if ((AShape.Info?.Length ?? 0) > 0)
                {
                    // Vertices run left, top, right, bottom: HotSize 4 at (50,50) gives (46,50),
                    // (50,46), (54,50) and (50,54).
                    APoints[0].X = Convert.ToInt32(Math.Round(CenterPt.X - MyCAD.HotSize));
                    APoints[0].Y = Convert.ToInt32(Math.Round(CenterPt.Y));
                    APoints[1].X = Convert.ToInt32(Math.Round(CenterPt.X));
                    APoints[1].Y = Convert.ToInt32(Math.Round(CenterPt.Y - MyCAD.HotSize));
                    APoints[2].X = Convert.ToInt32(Math.Round(CenterPt.X + MyCAD.HotSize));
                    APoints[2].Y = Convert.ToInt32(Math.Round(CenterPt.Y));
                    APoints[3].X = Convert.ToInt32(Math.Round(CenterPt.X));
                    APoints[3].Y = Convert.ToInt32(Math.Round(CenterPt.Y + MyCAD.HotSize));
                    MyCanvas.Polygon(APoints);
                }
            }
        }

        /// <summary>
        /// Draws a segment between the rounded endpoints with the canvas's current pen.
        /// </summary>
        public static void LineDraw(TMyShape AShape, TCanvas MyCanvas, TMyPoint StartPt, TMyPoint ToPt)
        {
            MyCanvas.MoveTo(Convert.ToInt32(Math.Round(StartPt.X)),
                          Convert.ToInt32(Math.Round(StartPt.Y)));
            MyCanvas.LineTo(Convert.ToInt32(Math.Round(ToPt.X)),
                          Convert.ToInt32(Math.Round(ToPt.Y)));
        }

        /// <summary>
        /// Deletes the element at Id by shifting later elements down one place and shrinking the
        /// array: removing Id 1 from [A, B, C] gives [A, C]. An out-of-range Id or a null array
        /// leaves it untouched.
        /// </summary>
        public static void RemovePoint(int Id, ref TMyPoint[] Arrpt)
        {
            int i;
            if (Id >= 0)
            {
                if (Id <= (Arrpt != null ? Arrpt.Length : 0) - 1)
                {
                    // The loop stops at Length - 2 because the last slot is dropped by the resize
                    // that follows.
                    for (i = Id; i <= Arrpt.Length - 2; i++)
                    {
                        Arrpt[i] = Arrpt[i + 1];
                    }

                    Array.Resize(ref Arrpt, Arrpt.Length - 1);
                }
            }
        }

        /// <summary>
        /// Removes one occurrence of AShapeNo from LinkShapesNo. The search runs to the end, so
        /// with duplicates the last match is the one removed.
        /// </summary>
        public static void RemoveLinklineShape(TMyShape AShape, int AShapeNo)
        {
            int i;
            int index = -1;
            for (i = 0; i <= (AShape.LinkShapesNo != null ? AShape.LinkShapesNo.Length : 0) - 1; i++)
            {
                // Comparing a uint with an int promotes both to long, so a negative AShapeNo never
                // matches.
                if (AShape.LinkShapesNo[i] == AShapeNo)
                {
                    index = i;
                }
            }

            if (index > -1)
            {
                for (i = index; i <= AShape.LinkShapesNo.Length - 2; i++)
                {
                    AShape.LinkShapesNo[i] = AShape.LinkShapesNo[i + 1];
                }

                if (AShape.LinkShapesNo.Length - 1 > -1)
                {
                    uint[] NewShapesNo = AShape.LinkShapesNo;
                    Array.Resize(ref NewShapesNo, NewShapesNo.Length - 1);
                    AShape.LinkShapesNo = NewShapesNo;
                }
            }
        }

        /// <summary>
        /// Return a new point that is <paramref name="APoint"/> rotated by <paramref name="AAngle"/> radians about point
        /// <paramref name="ACp"/>.
        /// </summary>
        public static TMyPoint RotateAPoint(TMyPoint APoint, TMyPoint ACp, float AAngle)
        {
            double dcos = Math.Cos(AAngle);
            double dsin = Math.Sin(AAngle);
            double dx, dy;
            // The offsets are doubled here and halved in the result, so the net effect is a plain
            // rotation about ACp: (10,0) about (0,0) by π/2 gives (0,10).
            dx = 2 * (APoint.X - ACp.X);
            dy = 2 * (APoint.Y - ACp.Y);
            TMyPoint result;
            result.X = (float)(ACp.X + (dx * dcos - dy * dsin) / 2);
            result.Y = (float)(ACp.Y + (dx * dsin + dy * dcos) / 2);
            return result;
        }

        /// <summary>
        /// Copies the shape's font and pen to the canvas and fills with the pen's color, so filled
        /// figures drawn next take the outline color.
        /// </summary>
        public static void SetDrawTriangleMode(TMyShape AShape, TCanvas MyCanvas)
        {
            MyCanvas.Font = AShape.Font;
            MyCanvas.Pen.Color = AShape.Pen.Color;
            MyCanvas.Pen.Style = AShape.Pen.Style;
            MyCanvas.Pen.Width = AShape.Pen.Width;
            MyCanvas.Pen.Mode = TPenMode.pmCopy;
            MyCanvas.Brush.Style = TBrushStyle.bsSolid;
            MyCanvas.Brush.Color = AShape.Pen.Color;
        }

        /// <summary>
        /// On the printer canvas, a black-and-white printer gets gray versions of the shape's pen
        /// and brush colors; other canvases receive the shape's pen and brush unchanged.
        /// </summary>
        public static void SetDrawShapeMode(TMyShape AShape, TCanvas MyCanvas)
        {
            byte GrayValue;
            if (ReferenceEquals(MyCanvas, Printers.Printer().Canvas))
            {
                MyCanvas.Brush.Style = AShape.Brush.Style;
                if (CAD.IsBlackWhitePrinter())
                {
                    // The gray level is the plain average of red, green and blue: (200,100,0)
                    // gives 100. The sum of three bytes is at most 765, so the quotient always
                    // fits a byte.
                    GrayValue = (byte)((Windows.GetRValue((uint)(int)AShape.Pen.Color) +
                                        Windows.GetGValue((uint)(int)AShape.Pen.Color) +
                                        Windows.GetBValue((uint)(int)AShape.Pen.Color)) / 3);
                    MyCanvas.Pen.Color = (TColor)(int)Windows.RGB(GrayValue, GrayValue, GrayValue);
                    GrayValue = (byte)((Windows.GetRValue((uint)(int)AShape.Brush.Color) +
                                        Windows.GetGValue((uint)(int)AShape.Brush.Color) +
                                        Windows.GetBValue((uint)(int)AShape.Brush.Color)) / 3);
                    MyCanvas.Brush.Color = (TColor)(int)Windows.RGB(GrayValue, GrayValue, GrayValue);
                }
                else
                {
                    MyCanvas.Pen.Color = AShape.Pen.Color;
                    MyCanvas.Brush.Color = AShape.Brush.Color;
                }

                // A clear FBrush style overrides the brush style copied above, leaving the shape
                // hollow on paper.
                if (AShape.FBrush.Style == TBrushStyle.bsClear)
                {
                    MyCanvas.Brush.Style = TBrushStyle.bsClear;
                }

                MyCanvas.Pen.Style = AShape.Pen.Style;
                MyCanvas.Pen.Width = AShape.Pen.Width;
                MyCanvas.Pen.Mode = TPenMode.pmCopy;
            }
            else
            {
                // screen
                MyCanvas.Pen.Color = AShape.Pen.Color;
                MyCanvas.Pen.Style = AShape.Pen.Style;
                MyCanvas.Pen.Width = AShape.Pen.Width;
                MyCanvas.Pen.Mode = TPenMode.pmCopy;
                MyCanvas.Brush.Color = AShape.Brush.Color;
                MyCanvas.Brush.Style = AShape.Brush.Style;
            }
        }

        /// <summary>
        /// Bounding box of APoints. The first element seeds the extremes, so the array must hold at
        /// least one point. For example (3,7), (-1,2) and (5,4) give Left -1, Top 2, Right 5,
        /// Bottom 7.
        /// </summary>
        public static TMyRect GetPointsLTRB(TMyPoint[] APoints)
        {
            int i;
            double TempL, TempR;
            TMyRect result_Renamed;
            result_Renamed.Left = 0;
            result_Renamed.Top = 0;
            result_Renamed.Right = 0;
            result_Renamed.Bottom = 0;
            double TempT, TempB;
            TempL = APoints[0].X;
            TempR = APoints[0].X;
            TempT = APoints[0].Y;
            TempB = APoints[0].Y;
            int PointCount;
            if (APoints == null)
            {
                PointCount = 0;
            }
            else
            {
                PointCount = APoints.Length;
            }

            for (i = 0; i <= PointCount - 1; i++)
            {
                if (APoints[i].X < TempL)
                {
                    TempL = APoints[i].X;
                }

                if (APoints[i].X > TempR)
                {
                    TempR = APoints[i].X;
                }

                if (APoints[i].Y < TempT)
                {
                    TempT = APoints[i].Y;
                }

                if (APoints[i].Y > TempB)
                {
                    TempB = APoints[i].Y;
                }
            }

            result_Renamed.Left = (float)TempL;
            result_Renamed.Top = (float)TempT;
            result_Renamed.Right = (float)TempR;
            result_Renamed.Bottom = (float)TempB;
            return result_Renamed;
        }

        /// <summary>
        /// Accepts any of seven tags: TCAD_LIB_TAG and the X9, X8, X7, X6, X3 and X2 tags.
        /// OLD_TCAD_LIB_TAG is not among them and has its own check.
        /// </summary>
        public static bool IsTCADLibFile([System.Runtime.InteropServices.In] string FileName)
        {
            TMemoryStream Fs;
            bool result_Renamed = false;

            Fs = new TMemoryStream();

            Fs.LoadFromFile(FileName);
            if (Fs.Size >= TCAD_LIB_TAG_LEN)
            {
                Fs.Position = 0;
                string LibName = CAD.ReadStrBuffer(Fs, TCAD_LIB_TAG_LEN);
                if (string.Compare(LibName, TCAD_LIB_TAG, StringComparison.Ordinal) == 0 || string.Compare(LibName,
                             TCAD_LIB_TAG_X9, StringComparison.Ordinal) == 0 ||
                    string.Compare(LibName, TCAD_LIB_TAG_X8, StringComparison.Ordinal) == 0 || string.Compare(
                            LibName, TCAD_LIB_TAG_X7, StringComparison.Ordinal) == 0 ||
                    string.Compare(LibName, TCAD_LIB_TAG_X6, StringComparison.Ordinal) == 0 || string.Compare(
                            LibName, TCAD_LIB_TAG_X3, StringComparison.Ordinal) == 0 ||
                    string.Compare(LibName, TCAD_LIB_TAG_X2, StringComparison.Ordinal) == 0)
                {
                    result_Renamed = true;
                }
            }

            Fs.Free();

            return result_Renamed;
        }

        /// <summary>
        /// Mirrors Bitmap vertically when Flip is set and horizontally when Reverse is set. It
        /// copies into a destination rectangle with swapped edges, which GDI's stretching copy
        /// draws mirrored.
        /// </summary>
        public static void FlipReverseCopyRect(ref TBitmap Bitmap, [System.Runtime.InteropServices.In] bool Flip,
                                               [System.Runtime.InteropServices.In] bool Reverse)
        {
            TBitmap TempBitmap = new TBitmap();

            TempBitmap.Width = Bitmap.Width;

            TempBitmap.Height = Bitmap.Height;
            TempBitmap.PixelFormat = TPixelFormat.pf24bit;

            int cy1, cy2, cx1, cx2;
            if (Flip)
            {
                // For a 100-high bitmap, Flip gives a destination from 99 to -1, a height of -100,
                // so source row 0 lands on row 99.
                cy1 = Bitmap.Height - 1;
                cy2 = -1;
            }
            else
            {
                cy1 = 0;
                cy2 = Bitmap.Height;
            }

            if (Reverse)
            {
                cx1 = Bitmap.Width - 1;
                cx2 = -1;
            }
            else
            {
                cx1 = 0;
                cx2 = Bitmap.Width;
            }

            TempBitmap.Canvas.CopyRect(Elrevia.Vcl.Units.Types.Rect(cx1, cy1, cx2, cy2), Bitmap.Canvas,
                                       Elrevia.Vcl.Units.Types.Rect(0, 0, Bitmap.Width, Bitmap.Height));
            // Bitmap is never reassigned; Assign writes the mirrored image into the caller's
            // existing object, and the temporary is then freed.
            Bitmap.Assign(TempBitmap);
            TempBitmap.Free();
        }

        /// <summary>
        /// True only when the header equals TCAD_LIB_TAG_X9.
        /// </summary>
        public static bool IsTCADLibFileX9([System.Runtime.InteropServices.In] string FileName)
        {
            TMemoryStream Fs;
            bool result_Renamed = false;

            Fs = new TMemoryStream();

            Fs.LoadFromFile(FileName);
            if (Fs.Size >= TCAD_LIB_TAG_LEN)
            {
                Fs.Position = 0;
                string LibName = CAD.ReadStrBuffer(Fs, TCAD_LIB_TAG_LEN);
                if (string.Compare(LibName, TCAD_LIB_TAG_X9, StringComparison.Ordinal) == 0)
                {
                    result_Renamed = true;
                }
            }

            Fs.Free();

            return result_Renamed;
        }

        /// <summary>
        /// True only when the header equals TCAD_LIB_TAG_X8, compared through
        /// String.CompareOrdinal.
        /// </summary>
        public static bool IsTCADLibFileX8([System.Runtime.InteropServices.In] string FileName)
        {
            TMemoryStream Fs;
            bool result_Renamed = false;

            Fs = new TMemoryStream();

            Fs.LoadFromFile(FileName);
            if (Fs.Size >= TCAD_LIB_TAG_LEN)
            {
                Fs.Position = 0;
                if (String.CompareOrdinal(ReadStrBuffer(Fs, TCAD_LIB_TAG_LEN), TCAD_LIB_TAG_X8) == 0)
                {
                    result_Renamed = true;
                }
            }

            Fs.Free();

            return result_Renamed;
        }

        public static void InitializeStatics()
        {
        }
    }
}
