/*
 * Holds stateless static helpers for a drawing canvas, with one exception: the hot-handle colour
 * field, which SetDrawHotMode reads. The helpers convert between float points (TMyPoint) and
 * integer GDI points and rects, and do the geometry shapes need: angles, rotations, line
 * intersections, arrow heads and two-leg orthogonal guide paths. They also edit point arrays in
 * place, set up pens and brushes for shapes and their hot handles, and draw rotated text by
 * building a font through GDI. On the bitmap side they load, rotate, mirror and recolour bitmaps
 * pixel by pixel, and fill pattern bitmaps from a colour table. The pattern generators share one
 * (Colors, Pattern) signature: each one sizes Pattern itself, then reads Colors at an index
 * derived from pixel position, so the table must have at least 256 entries. The library-file
 * checks all read the first ten characters of a file through ReadStrBuffer and compare them with
 * fixed tags.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Elrevia.Vcl;
using StrsEdit.Units;
using Elrevia.Vcl.Units;
using Elrevia.Delphi.Units;
using Math = System.Math;

namespace CAD.Units
{
    /// <summary>
    /// Static-only class: every member is static, so callers use it as CAD.Name without creating an
    /// instance.
    /// </summary>
    public sealed class CAD
    {
        /// <summary>
        /// Each tag is exactly TCAD_LIB_TAG_LEN characters long, which is how many characters the
        /// IsTCADLibFileX* checks read from the file head before comparing ordinally.
        /// </summary>
        public const string TCAD_LIB_TAG_X9 = "TCADLIBX.9";
        public const string TCAD_LIB_TAG_X8 = "TCADLIBX.8";
        public const string TCAD_LIB_TAG_X7 = "TCADLIBX.7";
        public const string TCAD_LIB_TAG_X6 = "TCADLIBX.6";
        /// <summary>
        /// Length of every tag above; the header checks refuse files shorter than this before
        /// reading.
        /// </summary>
        public const byte TCAD_LIB_TAG_LEN = 10;

        /// <summary>
        /// Brush colour that SetDrawHotMode uses for unlocked hot handles; because it is static,
        /// changing it affects every canvas drawn afterwards.
        /// </summary>
        internal static TColor Global_ColorofHot = TColor.clLime;
        public static TPoint MyPtToPt(TMyPoint A)
        {
            TPoint p;
            // Math.Round rounds halves to even by default, so a float point at (2.5, 3.5) maps to
            // (2, 4).
            p = Types.Point((int)Math.Round(A.X), (int)Math.Round(A.Y));
            return p;
        }


        public static TMyPoint PtToMyPt(TPoint A)
        {
            // Exact for any int up to 16777216 in magnitude; larger coordinates lose low bits in
            // the float.
            TMyPoint p = new TMyPoint();

            p.X = (float)A.X;
            p.Y = (float)A.Y;
            return p;
        }

        /// <summary>
        /// Pads with trailing spaces starting from the current length; the loop runs through
        /// ALength inclusive, so "ab" with ALength 5 gets four spaces (i = 2..5) and a string
        /// longer than ALength comes back unchanged.
        /// </summary>
        public static string AppendSpace(string AStr, int ALength)
        {
            int i;
            string Result = AStr;
            for (i = AStr.Length; i <= ALength; i++)
            {
                Result += " ";
            }
            return Result;
        }

        public static bool IsOLDTCADLibFile(string FileName)
        {
            bool Result = false;
            // Loads the whole file into memory just to inspect its first ten characters.
            TMemoryStream s = new TMemoryStream();
            s.LoadFromFile(FileName);
            // Files shorter than ten bytes are reported as not matching instead of being read past
            // their end.
            if (s.Size >= 10)
            {
                s.Position = 0;
                // Reads exactly ten characters from the start and compares them with one fixed
                // header; any other header, including the TCADLIBX tags, gives false.
                if (ReadStrBuffer(s, 10) == "TCADLIB2.1")
                    Result = true;
            }
            return Result;
        }



        /// <summary>
        /// Float overload of the delta helper: dx and dy are Top minus FromP, so FromP (1,2) and
        /// Top (4,0) give dx 3 and dy -2.
        /// </summary>
        internal static void GetDxDy(TMyPoint FromP, TMyPoint Top, ref float dx, ref float dy)
        {
            dx = (float)(Top.X - FromP.X);

            dy = (float)(Top.Y - FromP.Y);


        }

        /// <summary>
        /// Same subtraction for integer points, returned as floats so callers can mix them with
        /// TMyPoint maths.
        /// </summary>
        internal static void GetDxDy(TPoint FromP, TPoint Top, ref float dx, ref float dy)
        {
            dx = (float)(Top.X - FromP.X);
            dy = (float)(Top.Y - FromP.Y);
        }

        /// <summary>
        /// Pure integer version; it never rounds or converts.
        /// </summary>
        internal static void GetDxDy(TPoint FromP, TPoint Top, ref int dx, ref int dy)
        {
            dx = Top.X - FromP.X;
            dy = Top.Y - FromP.Y;
        }
        /// <summary>
        /// inflate a rect by Delta on every side
        /// </summary>
        public static TRect ExpandRect(TRect ARect, int Delta)
        {
            // InflateRect grows each side by Delta, so (10,10,20,20) with Delta 2 becomes
            // (8,8,22,22); a negative Delta shrinks it, and if the call reports failure (returns
            // 0) the input rect comes back untouched.
            TRect Result = ARect;
            if (Windows.InflateRect(ref Result, Delta, Delta) == 0)
                Result = ARect;
            return Result;
        }

        /// <summary>
        /// Reads CharCount single characters from the stream's current position and joins them into
        /// a string; callers set Position and check Size beforehand.
        /// </summary>
        public static string ReadStrBuffer(TStream Fs, int CharCount)
        {

            int i;
            string Result = "";
            System.Char c = ' ';
            // Starts from CharCount spaces so every 0-based slot exists when the loop below
            // replaces it.
            Result = Result.PadRight(CharCount);


            // The loop counter is 1-based, so each read character replaces slot i - 1.
            for (i = 1; i <= CharCount; i++)
            {
                Fs.Read(ref c, 1);

                // Replaces one slot without changing the string's length, so the result is always
                // exactly CharCount long.
                Result = Result.Remove(i - 1, 1).Insert(i - 1, c.ToString());

            }
            return Result;
        }

        /// <summary>
        /// get the dis of FromPt==>ToPt in Pixel
        /// </summary>
        public static int GetLengthinPixel(TMyPoint FromPt, TMyPoint ToPt)
        {
            int Result;
            // Euclidean distance rounded to whole pixels: (0,0) to (3,4) gives 5, and (0,0) to
            // (1,1) gives 1 (1.414 rounded).
            Result = (int)Math.Round(System.Math.Sqrt(
                    (FromPt.X - ToPt.X) * (FromPt.X - ToPt.X) +
                    (FromPt.Y - ToPt.Y) * (FromPt.Y - ToPt.Y)));
            return Result;
        }

        /// <summary>
        /// Normalises two arbitrary corners into a rect whose Left is at most Right and Top at most
        /// Bottom; corners (10,5) and (2,8) give Left 2, Top 5, Right 10, Bottom 8.
        /// </summary>
        public static TRect PtToARect(TPoint RectLT, TPoint RectRB)
        {
            TRect Result = new TRect();
            Result.Left = Math.Min(RectLT.X, RectRB.X);
            Result.Right = Math.Max(RectLT.X, RectRB.X);
            Result.Top = Math.Min(RectLT.Y, RectRB.Y);
            Result.Bottom = Math.Max(RectLT.Y, RectRB.Y);
            return Result;
        }

        /// <summary>
        /// Pen and brush for an unlocked hot handle: a thin solid black outline with a solid fill
        /// in Global_ColorofHot; DrawSquare and DrawLinkSquare call it before drawing.
        /// </summary>
        public static void SetDrawHotMode(TCanvas MyCanvas)
        {
            MyCanvas.Pen.Width = 1;
            MyCanvas.Pen.Color = TColor.clBlack;
            MyCanvas.Pen.Style = TPenStyle.psSolid;
            MyCanvas.Pen.Mode = TPenMode.pmCopy;
            MyCanvas.Brush.Color = Global_ColorofHot;
            MyCanvas.Brush.Style = TBrushStyle.bsSolid;

        }

        /// <summary>
        /// Same outline as SetDrawHotMode, but with a fixed grey fill, so locked shapes show
        /// handles that look different from editable ones.
        /// </summary>
        public static void SetDrawLockedHotMode(TCanvas MyCanvas)
        {
            MyCanvas.Pen.Width = 1;
            MyCanvas.Pen.Color = TColor.clBlack;
            MyCanvas.Pen.Style = TPenStyle.psSolid;
            MyCanvas.Pen.Mode = TPenMode.pmCopy;
            MyCanvas.Brush.Color = TColor.clGray;
            MyCanvas.Brush.Style = TBrushStyle.bsSolid;
        }



        /// <summary>
        /// Draws AText at (Left, Top) rotated by AAngle radians. It first sizes the canvas font,
        /// then copies that font's LOGFONT, rewrites its style, charset, angle, quality and face,
        /// installs the resulting font handle on the canvas, and finally calls GDI TextOut with a
        /// transparent background.
        /// </summary>
        public static void MyLogTextOut(TCanvas MyCanvas, int Left, int Top, string AText, TFont AFont, double AAngle, double AZoom)
        {
            tagLOGFONT LogFont;
            MyCanvas.Font.Color = AFont.Color;
            // Printer output keeps the font's own size; screen output multiplies it by AZoom, so
            // size 10 at zoom 1.5 becomes 15.
            if (MyCanvas == Printers.Printer().Canvas)
                MyCanvas.Font.Size = AFont.Size;
            else
                MyCanvas.Font.Size = (int)Math.Round(AFont.Size * AZoom);

            // Pulls the LOGFONT of the font just sized, so the height set above survives into the
            // font built below.
            Windows.GetObject(MyCanvas.Font.Handle, Marshal.SizeOf(typeof(tagLOGFONT)), out LogFont);
            if ((AFont.Style & TFontStyles.fsItalic) != 0)
                LogFont.lfItalic = 1;
            else
                LogFont.lfItalic = 0;

            // Only two weights are produced: 700 when the bold flag is set and 400 otherwise.
            if ((AFont.Style & TFontStyles.fsBold) != 0)
                LogFont.lfWeight = 700;
            else
                LogFont.lfWeight = 400;

            if ((AFont.Style & TFontStyles.fsUnderline) != 0)
                LogFont.lfUnderline = 1;
            else
                LogFont.lfUnderline = 0;
            if ((AFont.Style & TFontStyles.fsStrikeOut) != 0)
                LogFont.lfStrikeOut = 1;
            else
                LogFont.lfStrikeOut = 0;

            LogFont.lfCharSet = (byte)AFont.Charset;
            // Converts radians to tenths of a degree and negates the result, so AAngle = π/2
            // becomes -900; escapement and orientation are given the same value so the glyphs turn
            // with the baseline.
            LogFont.lfEscapement = (int)Math.Round(AAngle * 180 / Math.PI * 10) * (-1);
            LogFont.lfOrientation = (int)Math.Round(AAngle * 180 / Math.PI * 10) * (-1);
            LogFont.lfQuality = 4; // ANTIALIASED_QUALITY
            LogFont.lfFaceName = AFont.Name;
            // Replaces the canvas font handle with the one built from LogFont; from here on the
            // canvas draws with the rotated font.
            MyCanvas.Font.Handle = Windows.CreateFontIndirect(ref LogFont);
            // Works on the raw device context because TextOut below also bypasses the canvas
            // methods.
            Windows.SetBkMode(MyCanvas.Handle, 1);
            // A nil string (an info never set) is the empty string, as in Delphi.
            Windows.TextOut(MyCanvas.Handle, Left, Top, AText, AText?.Length ?? 0);
        }

        /// <summary>
        /// Returns the text extent as a point: X is the width and Y is the height that MyCanvas
        /// measures for aStr after its font has been replaced by AFont.
        /// </summary>
        public static TPoint GetTextWidthHeight(TCanvas MyCanvas, string aStr, TFont AFont, double TheAngle, double AZoom)
        {
            TPoint Result = new TPoint();
            // Assigns AFont to the canvas as a side effect that lasts beyond this call.
            MyCanvas.Font = AFont;
            Result.X = MyCanvas.TextWidth(aStr);
            Result.Y = MyCanvas.TextHeight(aStr);
            return Result;
        }


        /// <summary>
        /// Removes whole turns until the angle lies within -2π..2π: 7 becomes about 0.717 and -7
        /// about -0.717, while exactly 2π stays as it is.
        /// </summary>
        public static void RecaclinRad(ref float RadAngle)
        {
            while (RadAngle > 2 * Math.PI)
            {
                RadAngle = (float)(RadAngle - 2 * Math.PI);
            }
            while (RadAngle < -2 * Math.PI)
            {
                RadAngle = (float)(RadAngle + 2 * Math.PI);
            }

        }

        /// <summary>
        /// Small builder for TMyPoint values, used by GetReferDir and elsewhere.
        /// </summary>
        public static TMyPoint MyPoint(float X, float Y)
        {
            TMyPoint Result = new TMyPoint();
            Result.X = X;
            Result.Y = Y;
            return Result;
        }

        public static bool IsBlackWhitePrinter()
        {
            // True when GetDeviceCaps on the current printer's handle returns 2 for index 24;
            // SetDrawShapeMode uses this to switch shape colours to grey.
            bool Result = (Windows.GetDeviceCaps(Printers.Printer().Handle, 24) == 2);
            return Result;
        }

        /// <summary>
        /// Rounds each edge on its own (halves to even), so a float rect can move by up to half a
        /// pixel per edge.
        /// </summary>
        public static TRect myRecttoRect(TMyRect AMyRect)
        {
            TRect Result = new TRect();
            Result.Left = (int)Math.Round(AMyRect.Left);
            Result.Top = (int)Math.Round(AMyRect.Top);
            Result.Right = (int)Math.Round(AMyRect.Right);
            Result.Bottom = (int)Math.Round(AMyRect.Bottom);
            return Result;
        }

        /// <summary>
        /// Dotted white pen in XOR mode with no fill: drawing the same outline a second time
        /// restores the pixels underneath, so drag, resize and rotate feedback can be erased just
        /// by drawing it again.
        /// </summary>
        public static void SetDragResizeRotateShapeMode(TCanvas ACanvas)
        {
            ACanvas.Brush.Style = TBrushStyle.bsClear;
            ACanvas.Pen.Color = TColor.clWhite;
            ACanvas.Pen.Style = TPenStyle.psDot;
            ACanvas.Pen.Width = 1;
            ACanvas.Pen.Mode = TPenMode.pmXor;
        }


        /// <summary>
        /// Loads a picture file into a TBitmap. A missing file gives a 32x32 red cross; an existing
        /// file with an extension outside the six listed throws before any bitmap is created.
        /// </summary>
        public static TBitmap LoadGraphicsFile(string Filename)
        {
            TBitmap Result = null;
            TCanvas MyCanvas;
            string EXTs;
            if (SysUtils.FileExists(Filename))
            {
                TIcon Icon;
                TMetafile Metafile;

                // The type comes only from the last three characters, upper-cased, so "pic.jpeg"
                // yields "PEG" and throws below, while a name shorter than three characters is
                // used whole.
                EXTs = SysUtils.UpperCase(Filename.Length >= 3 ? Filename.Substring(Filename.Length - 3) : Filename);

                if
                 ((
                     EXTs != ("BMP") &&
                            EXTs != ("EMF") &&
                            EXTs != ("ICO") &&
                            EXTs != ("JPG") &&
                            EXTs != ("PNG") &&
                            EXTs != ("WMF")))
                {

                    throw new System.Exception("Assertion failure");
                }

                // Created here for every accepted extension, so Result is still null below only
                // when the file does not exist.
                Result = new TBitmap();
                if
                (EXTs == ("BMP") || EXTs == ("JPG") ||
                           EXTs == ("PNG")
                            )
                {

                    // Bitmap, JPEG and PNG files go straight into the bitmap.
                    Result.PixelFormat = TPixelFormat.pf24bit;
                    Result.LoadFromFile(Filename);
                }
                if (EXTs == "ICO")
                {
                    Icon = new TIcon();
                    // Icon load errors are swallowed; the caller then gets a bitmap that holds
                    // whatever was set before the failure.
                    try
                    {
                        Icon.LoadFromFile(Filename);
                        Result.Height = Icon.Height;
                        Result.Width = Icon.Width;
                        Result.PixelFormat = TPixelFormat.pf24bit;
                        Result.Canvas.Draw(0, 0, Icon);
                    }
                    catch
                    {
                    }
                    // Frees the icon in every case, since the empty catch never lets an exception
                    // escape this block.
                    Icon.Free();
                }
                if ((EXTs == "WMF") || (EXTs == "EMF"))
                {
                    Metafile = new TMetafile();
                    // Metafile errors are not caught here: the finally only frees the metafile and
                    // the exception reaches the caller.
                    try
                    {
                        Metafile.LoadFromFile(Filename);
                        Result.Height = Metafile.Height;
                        Result.Width = Metafile.Width;
                        Result.PixelFormat = TPixelFormat.pf24bit;
                        Result.Canvas.Draw(0, 0, Metafile);
                    }
                    finally
                    {
                        Metafile.Free();
                    }
                }
            }
            // Placeholder for a missing file: a 32x32 bitmap crossed by two red diagonals drawn
            // with a 3-pixel pen.
            if (Result == null)
            {
                Result = new TBitmap();
                Result.Height = 32;
                Result.Width = 32;
                Result.PixelFormat = TPixelFormat.pf24bit;
                MyCanvas = Result.Canvas;
                MyCanvas.Pen.Color = TColor.clRed;
                MyCanvas.Pen.Width = 3;
                MyCanvas.MoveTo(2, 2);
                MyCanvas.LineTo(29, 29);
                MyCanvas.MoveTo(2, 29);
                MyCanvas.LineTo(29, 2);
            }
            return Result;
        }

        /// <summary>
        /// Fills a 362x362 bitmap with a gradient centred in the middle: each pixel takes
        /// Colors[round(distance)]. The table gives columns 180 and 181 both distance 0, so the
        /// centre is two pixels wide. Corner (0,0) has distance sqrt(32400+32400) ≈ 254.6, which
        /// rounds to index 255.
        /// </summary>
        internal static void RadialCentral(tagRGBTRIPLE[] Colors, TBitmap Pattern)
        {
            // RadiusTable caches the squared horizontal distance for each column so the inner loop
            // only adds and takes a square root.
            int dPattern; int i; int[] RadiusTable = new int[362];
            Pattern.Width = 362;
            Pattern.Height = 362;
            for (int i2 = (0); i2 <= (180); i2++)
            {
                i = 180 - i2;
                RadiusTable[i2] = i * i;
            }
            for (int i3 = (181); i3 <= (361); i3++)
            {
                i = i3 - 181;
                RadiusTable[i3] = i * i;
            }
            for (int i4 = (0); i4 <= (361); i4++)
            {
                // Squared vertical distance of the row: row 0 gives 180² and row 361 gives 181² =
                // 32761.
                dPattern = 180 - i4;
                dPattern = dPattern * dPattern;
                for (int i5 = (0); i5 <= (361); i5++)
                {
                    // The largest sum, column 0 with row 361, is 32400 + 32761 = 65161; its square
                    // root 255.3 rounds to 255, so Colors must hold 256 entries.
                    tagRGBTRIPLE Color = Colors[(int)Math.Round(Math.Sqrt(RadiusTable[i5] + dPattern))];
                    Pattern.Canvas[i5, i4] = (TColor)Windows.RGB(Color.rgbtRed, Color.rgbtGreen, Color.rgbtBlue);
                }
            }
        }

        /// <summary>
        /// Half-disc gradient, 362 wide by 181 tall, centred on the top edge: row 0 has vertical
        /// distance 0, so the colour index grows toward the bottom corners, where it reaches 255.
        /// </summary>
        internal static void RadialTop(tagRGBTRIPLE[] Colors, TBitmap Pattern)
        {
            int dPattern; int[] RadiusTable = new int[362];
            Pattern.Width = 362;
            Pattern.Height = 181;
            for (int i2 = (0); i2 <= (180); i2++)
            {
                dPattern = 180 - i2;
                RadiusTable[i2] = dPattern * dPattern;
            }
            for (int i3 = (181); i3 <= (361); i3++)
            {
                dPattern = i3 - 181;
                RadiusTable[i3] = dPattern * dPattern;
            }
            for (int i4 = (0); i4 <= (180); i4++)
            {
                // Row distance is the row number itself, which places the centre on row 0.
                dPattern = i4 * i4;
                for (int i5 = (0); i5 <= (361); i5++)
                {
                    tagRGBTRIPLE Color = Colors[(int)Math.Round(Math.Sqrt(RadiusTable[i5] + dPattern))];
                    Pattern.Canvas[i5, i4] = (TColor)Windows.RGB(Color.rgbtRed, Color.rgbtGreen, Color.rgbtBlue);
                }
            }
        }

        /// <summary>
        /// Mirror image of RadialTop: 362x181 with the centre on the bottom row 180, because the
        /// row distance is 180 minus the row.
        /// </summary>
        internal static void RadialBottom(tagRGBTRIPLE[] Colors, TBitmap Pattern)
        {
            int dPattern; int[] RadiusTable = new int[362];
            Pattern.Width = 362;
            Pattern.Height = 181;
            for (int i2 = (0); i2 <= (180); i2++)
            {
                dPattern = 180 - i2;
                RadiusTable[i2] = dPattern * dPattern;
            }
            for (int i3 = (181); i3 <= (361); i3++)
            {
                dPattern = i3 - 181;
                RadiusTable[i3] = dPattern * dPattern;
            }
            for (int i4 = (0); i4 <= (180); i4++)
            {
                dPattern = 180 - i4;
                dPattern = dPattern * dPattern;
                for (int i5 = (0); i5 <= (361); i5++)
                {
                    tagRGBTRIPLE Color = Colors[(int)Math.Round(Math.Sqrt(RadiusTable[i5] + dPattern))];
                    Pattern.Canvas[i5, i4] = (TColor)Windows.RGB(Color.rgbtRed, Color.rgbtGreen, Color.rgbtBlue);
                }
            }
        }
        /// <summary>
        /// Half-disc gradient, 181 wide by 362 tall, centred on the left edge: the column distance
        /// is the column number, and the rows use the same two-row centre as RadialCentral.
        /// </summary>
        internal static void RadialLeft(tagRGBTRIPLE[] Colors, TBitmap Pattern)
        {
            int dPattern; int[] RadiusTable = new int[362];
            Pattern.Width = 181;
            Pattern.Height = 362;
            for (int i2 = (0); i2 <= (180); i2++)
            {
                dPattern = 180 - i2;
                RadiusTable[i2] = dPattern * dPattern;
            }

            for (int i3 = (181); i3 <= (361); i3++)
            {
                dPattern = i3 - 181;
                RadiusTable[i3] = dPattern * dPattern;
            }
            for (int i4 = (0); i4 <= (361); i4++)
            {
                for (int i5 = (0); i5 <= (180); i5++)
                {
                    // Column distance i5² is computed inline because the columns here run only
                    // from 0 to 180.
                    tagRGBTRIPLE Color = Colors[(int)Math.Round(Math.Sqrt((i5 * i5) + RadiusTable[i4]))];
                    Pattern.Canvas[i5, i4] = (TColor)Windows.RGB(Color.rgbtRed, Color.rgbtGreen, Color.rgbtBlue);
                }
            }
        }

        /// <summary>
        /// Mirror of RadialLeft with the centre on the right edge: XTable gives column 180 distance
        /// 0 and column 0 distance 180.
        /// </summary>
        internal static void RadialRight(tagRGBTRIPLE[] Colors, TBitmap Pattern)
        {
            int dPattern; int[] RadiusTable = new int[362];
            int[] XTable = new int[181];

            Pattern.Width = 181;
            Pattern.Height = 362;
            for (int i2 = (0); i2 <= (180); i2++)
            {
                dPattern = 180 - i2;
                XTable[i2] = dPattern * dPattern;
            }
            for (int i3 = (0); i3 <= (180); i3++)
            {
                dPattern = 180 - i3;
                RadiusTable[i3] = dPattern * dPattern;
            }
            for (int i4 = (181); i4 <= (361); i4++)
            {
                dPattern = i4 - 181;
                RadiusTable[i4] = dPattern * dPattern;
            }
            for (int i5 = (0); i5 <= (361); i5++)
            {
                for (int i6 = (0); i6 <= (180); i6++)
                {
                    tagRGBTRIPLE Color = Colors[(int)Math.Round(Math.Sqrt(XTable[i6] + RadiusTable[i5]))];
                    Pattern.Canvas[i6, i5] = (TColor)Windows.RGB(Color.rgbtRed, Color.rgbtGreen, Color.rgbtBlue);
                }
            }
        }


        /// <summary>
        /// Quarter-disc gradient on a 181x181 bitmap measured from pixel (0,0): (0,0) takes
        /// Colors[0], and (180,180) takes round(254.6) = Colors[255].
        /// </summary>
        internal static void RadialTopLeft(tagRGBTRIPLE[] Colors, TBitmap Pattern)
        {
            int dPattern; int[] RadiusTable = new int[181];

            Pattern.Width = 181;
            Pattern.Height = 181;
            for (int i2 = (0); i2 <= (180); i2++)
            {
                RadiusTable[i2] = i2 * i2;
            }
            for (int i3 = (0); i3 <= 180; i3++)
            {
                dPattern = i3 * i3;
                for (int i4 = (0); i4 <= (180); i4++)
                {
                    tagRGBTRIPLE Color = Colors[(int)Math.Round(Math.Sqrt(RadiusTable[i4] + dPattern))];
                    Pattern.Canvas[i4, i3] = (TColor)Windows.RGB(Color.rgbtRed, Color.rgbtGreen, Color.rgbtBlue);
                }
            }
        }
        /// <summary>
        /// Quarter-disc gradient centred on the top-right pixel (180,0): columns count down from
        /// 180 and rows count up from 0.
        /// </summary>
        internal static void RadialTopRight(tagRGBTRIPLE[] Colors, TBitmap Pattern)
        {
            int dPattern; int[] RadiusTable = new int[181];
            Pattern.Width = 181;
            Pattern.Height = 181;
            for (int i2 = (0); i2 <= (180); i2++)
            {
                dPattern = 180 - i2;
                RadiusTable[i2] = dPattern * dPattern;
            }
            for (int i3 = (0); i3 <= 180; i3++)
            {
                dPattern = i3 * i3;
                for (int i4 = (0); i4 <= (180); i4++)
                {
                    tagRGBTRIPLE Color = Colors[(int)Math.Round(Math.Sqrt(RadiusTable[i4] + dPattern))];
                    Pattern.Canvas[i4, i3] = (TColor)Windows.RGB(Color.rgbtRed, Color.rgbtGreen, Color.rgbtBlue);
                }
            }
        }
        /// <summary>
        /// Quarter-disc gradient centred on the bottom-left pixel (0,180).
        /// </summary>
        internal static void RadialBottomLeft(tagRGBTRIPLE[] Colors, TBitmap Pattern)
        {
            int dPattern; int[] RadiusTable = new int[181];

            Pattern.Width = 181;
            Pattern.Height = 181;
            for (int i2 = (0); i2 <= (180); i2++)
            {
                RadiusTable[i2] = i2 * i2;
            }
            for (int i3 = (0); i3 <= 180; i3++)
            {
                dPattern = 180 - i3;
                dPattern = dPattern * dPattern;
                for (int i4 = (0); i4 <= (180); i4++)
                {
                    tagRGBTRIPLE Color = Colors[(int)Math.Round(Math.Sqrt(RadiusTable[i4] + dPattern))];
                    Pattern.Canvas[i4, i3] = (TColor)Windows.RGB(Color.rgbtRed, Color.rgbtGreen, Color.rgbtBlue);
                }
            }
        }
        /// <summary>
        /// Quarter-disc gradient centred on the bottom-right pixel (180,180); that pixel takes
        /// Colors[0] and (0,0) takes Colors[255].
        /// </summary>
        internal static void RadialBottomRight(tagRGBTRIPLE[] Colors, TBitmap Pattern)
        {
            int dPattern; int[] RadiusTable = new int[181];

            Pattern.Width = 181;
            Pattern.Height = 181;
            for (int i2 = (0); i2 <= (180); i2++)
            {
                dPattern = 180 - i2;
                RadiusTable[i2] = dPattern * dPattern;
            }
            for (int i3 = (0); i3 <= (180); i3++)
            {
                dPattern = 180 - i3;
                dPattern = dPattern * dPattern;
                for (int i4 = (0); i4 <= (180); i4++)
                {
                    tagRGBTRIPLE Color = Colors[(int)Math.Round(Math.Sqrt(RadiusTable[i4] + dPattern))];
                    Pattern.Canvas[i4, i3] = (TColor)Windows.RGB(Color.rgbtRed, Color.rgbtGreen, Color.rgbtBlue);
                }
            }
        }
        /// <summary>
        /// A single column of 256 pixels, where row i takes Colors[i]: Colors[0] at the top and
        /// Colors[255] at the bottom.
        /// </summary>
        internal static void LinearHorizontal(tagRGBTRIPLE[] Colors, TBitmap Pattern)
        {
            Pattern.Width = 1;
            Pattern.Height = 256;
            for (int i2 = (0); i2 <= (255); i2++)
            {
                tagRGBTRIPLE Color = Colors[i2];
                Pattern.Canvas[0, i2] = (TColor)Windows.RGB(Color.rgbtRed, Color.rgbtGreen, Color.rgbtBlue);
            }
        }
        /// <summary>
        /// A single row of 256 pixels, where column i takes Colors[i], from left to right.
        /// </summary>
        internal static void LinearVertical(tagRGBTRIPLE[] Colors, TBitmap Pattern)
        {
            Pattern.Width = 256;
            Pattern.Height = 1;
            for (int i2 = (0); i2 <= (255); i2++)
            {
                tagRGBTRIPLE Color = Colors[i2];
                Pattern.Canvas[i2, 0] = (TColor)Windows.RGB(Color.rgbtRed, Color.rgbtGreen, Color.rgbtBlue);
            }
        }

        /// <summary>
        /// A 1x512 column mirrored about its middle: rows i and 511 - i both take Colors[255 - i],
        /// so both ends show Colors[255] and rows 255 and 256 show Colors[0].
        /// </summary>
        internal static void ReflectedHorizontal(tagRGBTRIPLE[] Colors, TBitmap Pattern)
        {
            Pattern.Width = 1;
            Pattern.Height = 512;
            for (int i2 = (0); i2 <= (255); i2++)
            {
                tagRGBTRIPLE Color = Colors[(255 - i2)];
                Pattern.Canvas[0, i2] = (TColor)Windows.RGB(Color.rgbtRed, Color.rgbtGreen, Color.rgbtBlue);
                Pattern.Canvas[0, 511 - i2] = (TColor)Windows.RGB(Color.rgbtRed, Color.rgbtGreen, Color.rgbtBlue);
            }
        }

        /// <summary>
        /// Horizontal version of ReflectedHorizontal: 512x1, with Colors[255] at both ends and
        /// Colors[0] at columns 255 and 256.
        /// </summary>
        internal static void ReflectedVertical(tagRGBTRIPLE[] Colors, TBitmap Pattern)
        {
            Pattern.Width = 512;
            Pattern.Height = 1;
            for (int i2 = (0); i2 <= (255); i2++)
            {
                tagRGBTRIPLE Color = Colors[(255 - i2)];
                Pattern.Canvas[i2, 0] = (TColor)Windows.RGB(Color.rgbtRed, Color.rgbtGreen, Color.rgbtBlue);
                Pattern.Canvas[511 - i2, 0] = (TColor)Windows.RGB(Color.rgbtRed, Color.rgbtGreen, Color.rgbtBlue);
            }
        }
        /// <summary>
        /// 128x129 diagonal gradient with index 127 + row - column: the top-right pixel (127,0)
        /// takes Colors[0] and the bottom-left pixel (0,128) takes Colors[255], so the index stays
        /// within 0..255.
        /// </summary>
        internal static void DiagonalLinearForward(tagRGBTRIPLE[] Colors, TBitmap Pattern)
        {
            Pattern.Width = 128;
            Pattern.Height = 129;
            for (int i2 = (0); i2 <= (128); i2++)
            {
                for (int i3 = (0); i3 <= (127); i3++)
                {
                    tagRGBTRIPLE Color = Colors[(127 + (i2 - i3))];
                    Pattern.Canvas[i3, i2] = (TColor)Windows.RGB(Color.rgbtRed, Color.rgbtGreen, Color.rgbtBlue);
                }
            }
        }
        /// <summary>
        /// Opposite diagonal with index column + row: (0,0) takes Colors[0] and (127,128) takes
        /// Colors[255].
        /// </summary>
        internal static void DiagonalLinearBackward(tagRGBTRIPLE[] Colors, TBitmap Pattern)
        {
            Pattern.Width = 128;
            Pattern.Height = 129;
            for (int i2 = (0); i2 <= (128); i2++)
            {
                for (int i3 = (0); i3 <= (127); i3++)
                {
                    tagRGBTRIPLE Color = Colors[(i3 + i2)];
                    Pattern.Canvas[i3, i2] = (TColor)Windows.RGB(Color.rgbtRed, Color.rgbtGreen, Color.rgbtBlue);
                }
            }
        }
        /// <summary>
        /// 256x256 gradient indexed by |column - row|: the main diagonal takes Colors[0], and the
        /// corners (255,0) and (0,255) take Colors[255].
        /// </summary>
        internal static void DiagonalReflectedForward(tagRGBTRIPLE[] Colors, TBitmap Pattern)
        {
            Pattern.Width = 256;
            Pattern.Height = 256;
            for (int i2 = (0); i2 <= (255); i2++)
            {
                for (int i3 = (0); i3 <= (255); i3++)
                {
                    tagRGBTRIPLE Color;
                    if (i3 > i2)
                        Color = Colors[(i3 - i2)];
                    else
                        Color = Colors[i2 - i3];
                    Pattern.Canvas[i3, i2] = (TColor)((int)Windows.RGB(Color.rgbtRed, Color.rgbtGreen, Color.rgbtBlue));
                }
            }
        }
        /// <summary>
        /// 256x256 gradient indexed by |column + row - 255|: the anti-diagonal takes Colors[0], and
        /// (0,0) and (255,255) take Colors[255].
        /// </summary>
        internal static void DiagonalReflectedBackward(tagRGBTRIPLE[] Colors, TBitmap Pattern)
        {
            Pattern.Width = 256;
            Pattern.Height = 256;
            for (int i2 = (0); i2 <= (255); i2++)
            {
                for (int i3 = (0); i3 <= (255); i3++)
                {
                    tagRGBTRIPLE Color;
                    if (i3 + i2 < 255)
                        Color = Colors[255 - (i3 + i2)];
                    else
                        Color = Colors[i2 + i3 - 255];
                    Pattern.Canvas[i3, i2] = (TColor)((int)Windows.RGB(Color.rgbtRed, Color.rgbtGreen, Color.rgbtBlue));
                }
            }
        }
        /// <summary>
        /// 129x256 chevron. In the upper half, index 255 - (column + row) gives (0,0) Colors[255]
        /// and (128,127) Colors[0]; in the lower half, index row - column gives (128,128) Colors[0]
        /// and (0,255) Colors[255]. The lowest index therefore sits at the middle of the right
        /// edge.
        /// </summary>
        internal static void ArrowLeft(tagRGBTRIPLE[] Colors, TBitmap Pattern)
        {
            tagRGBTRIPLE Color;

            Pattern.Width = 129;
            Pattern.Height = 256;
            for (int i2 = (0); i2 <= (127); i2++)
            {
                for (int i3 = (0); i3 <= (128); i3++)
                {
                    Color = Colors[(255 - (i3 + i2))];
                    Pattern.Canvas[i3, i2] = (TColor)Windows.RGB(Color.rgbtRed, Color.rgbtGreen, Color.rgbtBlue);
                }
            }
            for (int i2 = (128); i2 <= (255); i2++)
            {
                for (int i3 = (0); i3 <= (128); i3++)
                {
                    Color = Colors[(i2 - i3)];
                    Pattern.Canvas[i3, i2] = (TColor)Windows.RGB(Color.rgbtRed, Color.rgbtGreen, Color.rgbtBlue);
                }
            }
        }
        /// <summary>
        /// Mirror of ArrowLeft: the upper half uses column - row + 127 and the lower half column +
        /// row - 128, so (0,127) and (0,128) take Colors[0] and the right-hand corners take
        /// Colors[255].
        /// </summary>
        internal static void ArrowRight(tagRGBTRIPLE[] Colors, TBitmap Pattern)
        {
            tagRGBTRIPLE Color;

            Pattern.Width = 129;
            Pattern.Height = 256;
            for (int i2 = (0); i2 <= (127); i2++)
            {
                for (int i3 = (0); i3 <= (128); i3++)
                {
                    Color = Colors[((i3 - i2) + 127)];
                    Pattern.Canvas[i3, i2] = (TColor)Windows.RGB(Color.rgbtRed, Color.rgbtGreen, Color.rgbtBlue);
                }
            }
            for (int i2 = (128); i2 <= (255); i2++)
            {
                for (int i3 = (0); i3 <= (128); i3++)
                {
                    Color = Colors[((i3 + i2) - 128)];
                    Pattern.Canvas[i3, i2] = (TColor)Windows.RGB(Color.rgbtRed, Color.rgbtGreen, Color.rgbtBlue);
                }
            }
        }
        /// <summary>
        /// 256x129 chevron. The left half uses 255 - (column + row), so (127,128) is Colors[0]; the
        /// right half uses column - row, so (128,128) is Colors[0] and (255,0) is Colors[255]. The
        /// lowest index therefore sits at the middle of the bottom edge.
        /// </summary>
        internal static void ArrowUp(tagRGBTRIPLE[] Colors, TBitmap Pattern)
        {
            tagRGBTRIPLE Color;

            Pattern.Width = 256;
            Pattern.Height = 129;
            for (int i2 = (0); i2 <= (128); i2++)
            {
                for (int i3 = (0); i3 <= (127); i3++)
                {
                    Color = Colors[(255 - (i3 + i2))];
                    Pattern.Canvas[i3, i2] = (TColor)Windows.RGB(Color.rgbtRed, Color.rgbtGreen, Color.rgbtBlue);
                }
                for (int i3 = (128); i3 <= (255); i3++)
                {
                    Color = Colors[(i3 - i2)];
                    Pattern.Canvas[i3, i2] = (TColor)Windows.RGB(Color.rgbtRed, Color.rgbtGreen, Color.rgbtBlue);
                }
            }
        }
        /// <summary>
        /// Mirror of ArrowUp: the left half uses 127 + row - column and the right half column + row
        /// - 128, so (127,0) and (128,0) take Colors[0] and the bottom corners take Colors[255].
        /// </summary>
        internal static void ArrowDown(tagRGBTRIPLE[] Colors, TBitmap Pattern)
        {
            tagRGBTRIPLE Color;

            Pattern.Width = 256;
            Pattern.Height = 129;
            for (int i2 = (0); i2 <= (128); i2++)
            {
                for (int i3 = (0); i3 <= (127); i3++)
                {
                    Color = Colors[(127 + (i2 - i3))];
                    Pattern.Canvas[i3, i2] = (TColor)Windows.RGB(Color.rgbtRed, Color.rgbtGreen, Color.rgbtBlue);
                }
                for (int i3 = (128); i3 <= (255); i3++)
                {
                    Color = Colors[((i3 + i2) - 128)];
                    Pattern.Canvas[i3, i2] = (TColor)Windows.RGB(Color.rgbtRed, Color.rgbtGreen, Color.rgbtBlue);
                }
            }
        }
        /// <summary>
        /// 256x256 diamond built one quadrant at a time, each quadrant measured from its outer
        /// corner: the four centre pixels (127..128, 127..128) all take Colors[1], and the four
        /// corners take Colors[255].
        /// </summary>
        internal static void Diamond(tagRGBTRIPLE[] Colors, TBitmap Pattern)
        {
            tagRGBTRIPLE Color;

            Pattern.Width = 256;
            Pattern.Height = 256;
            for (int i2 = (0); i2 <= (127); i2++)
            {
                for (int i3 = (0); i3 <= (127); i3++)
                {
                    Color = Colors[(255 - (i3 + i2))];
                    Pattern.Canvas[i3, i2] = (TColor)Windows.RGB(Color.rgbtRed, Color.rgbtGreen, Color.rgbtBlue);
                }
                for (int i3 = (128); i3 <= (255); i3++)
                {
                    Color = Colors[(i3 - i2)];
                    Pattern.Canvas[i3, i2] = (TColor)Windows.RGB(Color.rgbtRed, Color.rgbtGreen, Color.rgbtBlue);
                }
            }
            for (int i2 = (128); i2 <= (255); i2++)
            {
                for (int i3 = (0); i3 <= (127); i3++)
                {
                    Color = Colors[(i2 - i3)];
                    Pattern.Canvas[i3, i2] = (TColor)Windows.RGB(Color.rgbtRed, Color.rgbtGreen, Color.rgbtBlue);
                }
                for (int i3 = (128); i3 <= (255); i3++)
                {
                    Color = Colors[((i2 + i3) - 255)];
                    Pattern.Canvas[i3, i2] = (TColor)Windows.RGB(Color.rgbtRed, Color.rgbtGreen, Color.rgbtBlue);
                }
            }
        }
        /// <summary>
        /// 256x256 pattern built from four differently oriented diagonal ramps. For example, (0,0)
        /// and (128,128) take Colors[128], (127,0) and (128,0) take Colors[255], and (0,128) takes
        /// Colors[0]; every index stays within 0..255.
        /// </summary>
        internal static void Butterfly(tagRGBTRIPLE[] Colors, TBitmap Pattern)
        {
            tagRGBTRIPLE Color;

            Pattern.Width = 256;
            Pattern.Height = 256;
            for (int i2 = (0); i2 <= (127); i2++)
            {
                for (int i3 = (0); i3 <= (127); i3++)
                {
                    Color = Colors[((i3 - i2) + 128)];
                    Pattern.Canvas[i3, i2] = (TColor)Windows.RGB(Color.rgbtRed, Color.rgbtGreen, Color.rgbtBlue);
                }
                for (int i3 = (128); i3 <= (255); i3++)
                {
                    Color = Colors[(383 - (i3 + i2))];
                    Pattern.Canvas[i3, i2] = (TColor)Windows.RGB(Color.rgbtRed, Color.rgbtGreen, Color.rgbtBlue);
                }
            }
            for (int i2 = (128); i2 <= (255); i2++)
            {
                for (int i3 = (0); i3 <= (127); i3++)
                {
                    Color = Colors[(i3 + i2) - 128];
                    Pattern.Canvas[i3, i2] = (TColor)Windows.RGB(Color.rgbtRed, Color.rgbtGreen, Color.rgbtBlue);
                }
                for (int i3 = (128); i3 <= (255); i3++)
                {
                    Color = Colors[(128 + (i2 - i3))];
                    Pattern.Canvas[i3, i2] = (TColor)Windows.RGB(Color.rgbtRed, Color.rgbtGreen, Color.rgbtBlue);
                }
            }
        }
        /// <summary>
        /// Has the same signature as the generators but leaves Pattern exactly as it was passed in.
        /// </summary>
        internal static void DoNothing(tagRGBTRIPLE[] Colors, TBitmap Pattern)
        {
        }
        /// <summary>
        /// Grows the array by one and puts APoint last; a null array is an empty one. It returns
        /// false only if the resize or store throws.
        /// </summary>
        public static bool AppendAPoint(TMyPoint APoint, ref TMyPoint[] ArrPt)
        {
            bool Result = true;
            try
            {
                // The new length is the old length plus one, so a null array becomes one element
                // long and [A,B] becomes [A,B,APoint].
                System.Array.Resize(ref ArrPt, (ArrPt != null ? ArrPt.Length : 0) - 1 + 2);
                ArrPt[ArrPt.Length - 1] = APoint;
            }
            catch
            {

                return false;
            }
            return Result;
        }

        /// <summary>
        /// Angle of FromP as seen from CP, in radians, and in roughly 0..2π. Equal X values are
        /// taken as -π/2 before the quadrant corrections below adjust them.
        /// </summary>
        public static double GetSlopeAngle(TMyPoint FromP, TMyPoint CP)
        {
            double Result;
            // Example with CP at (0,0): FromP (1,1) gives atan(1) = π/4 with no correction, and
            // FromP (0,5) starts at -π/2.
            if (FromP.X - CP.X == 0)
                Result = -Math.PI / 2;
            else
                Result = Math.Atan((FromP.Y - CP.Y) / (FromP.X - CP.X));

            // The quadrant helpers get FromP as the axis and CP as the tested point. With CP at
            // (0,0), FromP (-1,1) gives π - π/4 = 3π/4 here, and FromP (0,5) gives π - π/2 = π/2.
            if ((PointInQuadrantX(FromP, CP) > 0) && (PointInQuadrantY(FromP, CP) < 0))
                Result = Math.PI + Result;

            // FromP (-1,-1) gives π + π/4 = 5π/4, and FromP (0,-5) gives π + π/2 = 3π/2.
            if ((PointInQuadrantX(FromP, CP) > 0) && (PointInQuadrantY(FromP, CP) > 0))
                Result = Math.PI + Math.Abs(Result);

            // FromP (1,-1) starts at atan(-1) = -π/4 and ends at 2π - π/4 = 7π/4.
            if ((PointInQuadrantX(FromP, CP) < 0) && (PointInQuadrantY(FromP, CP) > 0))
                Result = 2 * Math.PI - Math.Abs(Result);

            return Result;
        }

        /// <summary>
        /// Difference Top minus FromP as a point; RotImage uses it to get offsets from the bitmap
        /// centre.
        /// </summary>
        public static TPoint Vektor(TPoint FromP, TPoint Top)
        {
            TPoint Result = new TPoint();
            Result.X = Top.X - FromP.X;
            Result.Y = Top.Y - FromP.Y;
            return Result;
        }

        /// <summary>
        /// Returns a new bitmap holding srcbit scaled to AWidth x AHeight and turned by Angle
        /// radians. Every source pixel is mapped forward around the centre with xComp and yComp
        /// onto a black background. The caller owns the returned bitmap; srcbit itself is not
        /// changed.
        /// </summary>
        public static TBitmap RotImage(TBitmap srcbit, double Angle, int AWidth, int AHeight)
        {
            int x, y, i, j;
            TBitmap Result;
            TPoint MidPoint, sLeftTop, sRightTop, sLeftBottom, sRightBottom;
            int deta_x, deta_y;
            TBitmap sbit;
            MidPoint = Types.Point(AWidth / 2, AHeight / 2);
            Result = new TBitmap();
            sbit = new TBitmap();
            sbit.PixelFormat = TPixelFormat.pf24bit;
            sbit.Width = AWidth;
            sbit.Height = AHeight;

            sbit.Canvas.FillRect(Types.Rect(0, 0, AWidth, AHeight));

            // Scales the source to the requested size first, so both the rotation and the output
            // size work from AWidth x AHeight and not from srcbit's own size.
            sbit.Canvas.StretchDraw(Types.Rect(0, 0, AWidth, AHeight), srcbit);

            // With no rotation, the scaled copy is returned as it is, keeping the source's
            // transparency settings.
            if (Angle == 0)
            {
                Result.Assign((MarshalByRefObject)sbit);
                Result.Transparent = srcbit.Transparent;
                Result.TransparentMode = srcbit.TransparentMode;
            }
            else
            {
                // Brings the angle into 0..2π so that exactly one of the four corner layouts below
                // applies.
                if (Angle < 0)
                    Angle = Angle + 2 * Math.PI;
                while (Angle >= 2 * Math.PI)
                    Angle = Angle - 2 * Math.PI;

                // For each quarter turn, the corners are relabelled so that the projections below
                // give the extreme left, top, right and bottom of the turned image.
                if (Angle <= Math.PI / 2)
                {
                    sLeftTop = Types.Point(0, 0);
                    sRightBottom = Types.Point(sbit.Width, sbit.Height);
                    sLeftBottom = Types.Point(0, sbit.Height);
                    sRightTop = Types.Point(sbit.Width, 0);
                }
                else if (Angle <= Math.PI)
                {
                    sLeftTop = Types.Point(0, sbit.Height);
                    sRightBottom = Types.Point(sbit.Width, 0);
                    sLeftBottom = Types.Point(sbit.Width, sbit.Height);
                    sRightTop = Types.Point(0, 0);
                }
                else if (Angle <= 3 * Math.PI / 2)
                {
                    sLeftTop = Types.Point(sbit.Width, sbit.Height);
                    sRightBottom = Types.Point(0, 0);
                    sLeftBottom = Types.Point(sbit.Width, 0);
                    sRightTop = Types.Point(0, sbit.Height);
                }
                else
                {
                    sLeftTop = Types.Point(sbit.Width, 0);
                    sRightBottom = Types.Point(0, sbit.Height);
                    sLeftBottom = Types.Point(0, 0);
                    sRightTop = Types.Point(sbit.Width, sbit.Height);
                }
                // deta_y and deta_x are the most negative rotated offsets. For a 100x50 image at
                // π/2, the centre is (50,25), sLeftTop gives yComp(-50,-25) = -50 and sLeftBottom
                // gives xComp(-50,25) = -25.
                deta_y = (int)yComp(Vektor(MidPoint, sLeftTop), Angle);
                deta_x = (int)xComp(Vektor(MidPoint, sLeftBottom), Angle);
                // The output spans from the negative extreme to the positive one: in the same
                // example the height is 50 + 50 = 100 and the width is 25 + 25 = 50, so the image
                // comes out tall.
                Result.Height = Math.Abs(yComp(Vektor(MidPoint, sRightBottom), Angle)) + Math.Abs(deta_y);
                Result.Width = Math.Abs(xComp(Vektor(MidPoint, sRightTop), Angle)) + Math.Abs(deta_x);
                // Adding the centre turns the offsets into shifts; subtracting them below moves
                // every rotated pixel into non-negative coordinates.
                deta_y = deta_y + MidPoint.Y;
                deta_x = deta_x + MidPoint.X;

                Result.Canvas.Brush.Color = TColor.clBlack;
                Result.Canvas.Pen.Color = TColor.clBlack;
                Result.Canvas.FillRect(Types.Rect(0, 0, Result.Width, Result.Height));
                for (j = 0; j <= sbit.Height - 1; j++)
                {
                    for (i = 0; i <= sbit.Width - 1; i++)
                    {
                        // Forward mapping: each source pixel is rotated about MidPoint and then
                        // shifted by the deta values.
                        x = xComp(Vektor(MidPoint, Types.Point(i, j)), Angle);
                        y = yComp(Vektor(MidPoint, Types.Point(i, j)), Angle);

                        x = MidPoint.X + x - deta_x;
                        y = MidPoint.Y + y - deta_y;
                        Result.Canvas[x, y] = sbit.Canvas[i, j];
                        // Rounding in forward mapping can skip destination pixels, so each source
                        // pixel is also written one pixel below (first and third quarter turns) or
                        // one pixel to the right (otherwise) to fill those gaps.
                        if ((Angle < Math.PI / 2) || ((Angle > Math.PI) && (Angle < 3 * Math.PI / 2)))
                        {
                            Result.Canvas[x, y + 1] = sbit.Canvas[i, j];
                        }
                        else
                        {
                            Result.Canvas[x + 1, y] = sbit.Canvas[i, j];
                        }
                    }
                }
                Result.Transparent = srcbit.Transparent;
                Result.TransparentMode = srcbit.TransparentMode;
                sbit.Free();
            }

            return Result;


        }

        /// <summary>
        /// x part of a vector turned by Angle, rounded to an int: x·cos − y·sin, so (10,0) at π/2
        /// gives 0.
        /// </summary>
        public static int xComp(TPoint Vektor, double Angle)
        {
            int Result = (int)Math.Round(Vektor.X * Math.Cos(Angle) - Vektor.Y * Math.Sin(Angle));
            return Result;
        }

        /// <summary>
        /// y part of a vector turned by Angle, rounded to an int: x·sin + y·cos, so (10,0) at π/2
        /// gives 10.
        /// </summary>
        public static int yComp(TPoint Vektor, double Angle)
        {
            int Result = (int)Math.Round((Double)(Vektor.X * Math.Sin(Angle)) + Vektor.Y * Math.Cos(Angle));


            return Result;
        }

        /// <summary>
        /// Returns 1 when ToP lies at or to the right of Axis and -1 otherwise; an equal X counts
        /// as the positive side.
        /// </summary>
        public static int PointInQuadrantX(TMyPoint Axis, TMyPoint ToP)
        {
            int Result;
            if (ToP.X >= Axis.X)
                Result = 1;
            else
                Result = -1;
            return Result;
        }

        /// <summary>
        /// Returns 1 when ToP.Y is at or beyond Axis.Y and -1 otherwise; an equal Y counts as the
        /// positive side.
        /// </summary>
        public static int PointInQuadrantY(TMyPoint Axis, TMyPoint ToP)
        {
            int Result;
            if (ToP.Y >= Axis.Y)
                Result = 1;
            else
                Result = -1;
            return Result;
        }

        /// <summary>
        /// Inserts APoint at position AId, moving that element and all later ones back by one:
        /// [A,B,C] with AId 1 becomes [A,APoint,B,C]. AId must name an existing element, so
        /// appending at the end needs AppendAPoint; an out-of-range AId gives false and leaves the
        /// array unchanged.
        /// </summary>
        public static bool InsertAPointBeforeId(TMyPoint APoint, int AId, ref TMyPoint[] ArrPt)
        {
            bool Result = false;
            int i;
            try
            {
                // A null array makes Length throw here; the catch below turns that into false.
                if ((AId >= 0) && (AId <= ArrPt.Length - 1))
                {

                    System.Array.Resize(ref ArrPt, ArrPt.Length - 1 + 2);
                    // Shifts from the end downward so that no element is overwritten before it has
                    // been copied.
                    for (i = ArrPt.Length - 1; i >= (AId + 1); i -= 1)
                    {
                        ArrPt[i] = ArrPt[i - 1];
                    }
                    ArrPt[AId] = APoint;
                    Result = true;
                }
            }
            catch
            {
                return false;
            }
            return Result;
        }

        /// <summary>
        /// Intersection of the line through p1 and q1 with the line through p2 and q2, written in
        /// slope form. Vertical lines (equal X values) get their own branches so those slopes are
        /// never computed. For p1 (0,0), q1 (2,2), p2 (0,2) and q2 (2,0), the slopes are 1 and -1
        /// and the result is (1,1).
        /// </summary>
        public static TMyPoint Getintersection(TMyPoint p1, TMyPoint p2, TMyPoint q1, TMyPoint q2)
        {
            TMyPoint Result;
            double x1 = p1.X; double y1 = p1.Y;
            double x2 = p2.X; double y2 = p2.Y;
            double x3 = q1.X; double y3 = q1.Y;
            double x4 = q2.X; double y4 = q2.Y;
            double m, n, px, py;
            if ((x3 == x1) && (x4 == x2))
            {
                px = x1;
                py = (y3 - y1) / 2;
            }
            else if ((x3 == x1) && (x4 != x2))
            {
                px = x1;
                n = (y4 - y2) / (x4 - x2);
                py = n * (px - x2) + y2;
            }
            else if ((x4 == x2) && (x3 != x1))
            {
                px = x2;
                m = (y3 - y1) / (x3 - x1);
                py = m * (px - x1) + y1;
            }
            else
            {
                m = (y3 - y1) / (x3 - x1);
                n = (y4 - y2) / (x4 - x2);
                if ((y3 == y1) && (y4 == y2))
                {
                    px = (x3 - x1) / 2;
                    py = y1;
                }
                else
                {
                    // Equal slopes show a message box, and then the division below goes ahead;
                    // with doubles, dividing by zero gives an infinite or NaN coordinate instead
                    // of throwing.
                    if (n == m)
                        Dialogs.ShowMessage("error");

                    // Solves m(x − x1) + y1 = n(x − x2) + y2 for x; y is then taken from the first
                    // line.
                    px = (n * x2 - y2 - m * x1 + y1) / (n - m);
                    py = m * (px - x1) + y1;
                }
            }

            Result.X = (float)(px);
            Result.Y = (float)(py);
            return Result;
        }

        /// <summary>
        /// Moves all four edges by the same amounts, so the width and height stay the same.
        /// </summary>
        public static void OffsetMyRect(ref TMyRect AMyRect, double dx, double dy)
        {
            AMyRect.Left = (float)(AMyRect.Left + dx);
            AMyRect.Top = (float)(AMyRect.Top + dy);
            AMyRect.Right = (float)(AMyRect.Right + dx);
            AMyRect.Bottom = (float)(AMyRect.Bottom + dy);
        }

        /// <summary>
        /// Computes the two base corners of an arrow head with its tip at b, pointing away from a.
        /// Each corner lies l units from b on a line turned jiadu either way from the direction
        /// toward a. For a (0,0), b (30,0), the default jiadu (about 10 degrees) and l 30, the
        /// corners are about (0.46, 5.21) and (0.46, -5.21).
        /// </summary>
        public static TwoPoint GetTriangle(TMyPoint b, TMyPoint a, float jiadu = 0.17453292F, byte l = 30)
        {
            float jd;

            TwoPoint Result;
            float tan;
            TMyPoint i, m;
            jd = jiadu;
            // A horizontal segment skips the division below: the angle from the vertical is π/2,
            // minus the half-angle.
            if (b.Y == a.Y)
                tan = (float)(Math.PI / 2 - jd);
            else
            {
                try
                {
                    // Angle between the segment and the vertical axis, folded into 0..π/2; the
                    // signs are restored below by comparing b with a.
                    tan = (float)(Math.Abs(Math.Atan((b.X - a.X) / (b.Y - a.Y))) - jd);
                }
                catch
                {
                    tan = (float)(Math.PI / 2 - jd);
                }
            }


            // The corners move back toward a along X: they go left of b when b lies right of a.
            if (b.X > a.X)
            {
                i.X = (float)(b.X - Math.Sin(tan) * l);
                // The second corner uses the same angle plus twice the half-angle, which places it
                // symmetrically on the other side of the shaft.
                m.X = (float)(b.X - Math.Sin(tan + 2 * jd) * l);
            }
            else
            {
                i.X = (float)(b.X + Math.Sin(tan) * l);
                m.X = (float)(b.X + Math.Sin(tan + 2 * jd) * l);
            }

            // Same correction for Y: the corners go above b when b lies below a in Y.
            if (b.Y > a.Y)
            {
                i.Y = (float)(b.Y - Math.Cos(tan) * l);
                m.Y = (float)(b.Y - Math.Cos(tan + 2 * jd) * l);
            }
            else
            {
                i.Y = (float)(b.Y + Math.Cos(tan) * l);
                m.Y = (float)(b.Y + Math.Cos(tan + 2 * jd) * l);
            }

            Result.StartPoint = i;
            Result.EndPoint = m;
            return Result;
        }

        /// <summary>
        /// Uses the same construction as GetTriangle with zero spread, so both returned points are
        /// the same: the point Space units from b toward a. For b (10,0), a (0,0) and Space 4, both
        /// are (6,0) up to floating-point error.
        /// </summary>
        public static TwoPoint SplitLine(TMyPoint b, TMyPoint a, int Space)
        {
            TwoPoint Result;
            float sintan;
            TMyPoint i, m;


            if (b.Y == a.Y)
            {
                sintan = (float)(Math.PI / 2);

            }
            else
            {
                try
                {
                    sintan = (float)(Math.Abs(Math.Atan((b.X - a.X) / (b.Y - a.Y))) - 0);
                }
                catch
                {
                    sintan = (float)(Math.PI / 2);
                }
            }


            if (b.X > a.X)
            {
                i.X = (float)(b.X - Math.Sin(sintan) * Space);
                m.X = (float)(b.X - Math.Sin(sintan + 0) * Space);
            }
            else
            {
                i.X = (float)(b.X + Math.Sin(sintan) * Space);
                m.X = (float)(b.X + Math.Sin(sintan + 0) * Space);
            }

            if (b.Y > a.Y)
            {
                i.Y = (float)(b.Y - Math.Cos(sintan) * Space);
                m.Y = (float)(b.Y - Math.Cos(sintan + 0) * Space);
            }
            else
            {
                i.Y = (float)(b.Y + Math.Cos(sintan) * Space);
                m.Y = (float)(b.Y + Math.Cos(sintan + 0) * Space);
            }

            Result.StartPoint = i;
            Result.EndPoint = m;
            return Result;
        }

        /// <summary>
        /// True when BPoint.X ≤ CtPoint.X and BPoint.Y ≥ CtPoint.Y; the comparisons are inclusive,
        /// so a point equal to CtPoint passes all four IsAt* tests.
        /// </summary>
        public static bool IsAtLeftBottom(TMyPoint CtPoint, TMyPoint BPoint)
        {
            bool Result;
            Result = false;
            if (BPoint.X <= CtPoint.X)
                if (BPoint.Y >= CtPoint.Y)
                    Result = true;

            return Result;
        }

        /// <summary>
        /// 得到参考线路径
        /// </summary>
        internal static void GetReferDir(TMyPoint SrcPt, TMyPoint DestPt,
            ref TDirAndPoint[] ReferDirPoint, Tdirections GuideDirection)
        {
            // Clears the output, then adds at most two axis-aligned legs from SrcPt to DestPt.
            // Each leg stores its direction and its end point, and a leg of zero length is left
            // out, so equal points give an empty array.
            Array.Resize(ref ReferDirPoint, 0);
            Tdirections lastlineDir;
            // A vertical guide or dNone goes horizontal first: Src (0,0) to Dest (10,5) gives
            // (dRight, (10,0)) and then (dbottom, (10,5)).
            if (GuideDirection == Tdirections.dTop || GuideDirection == Tdirections.dbottom ||
                GuideDirection == Tdirections.dNone)
            {
                if (DestPt.X != SrcPt.X)
                {

                    Array.Resize(ref ReferDirPoint, ReferDirPoint.Length - 1 + 2);

                    if (DestPt.X > SrcPt.X)
                        lastlineDir = Tdirections.dRight;
                    else
                        lastlineDir = Tdirections.dLeft;

                    // The first leg ends where the horizontal move meets the source row.
                    ReferDirPoint[ReferDirPoint.Length - 1].Dir = lastlineDir;
                    ReferDirPoint[ReferDirPoint.Length - 1].Apoint = MyPoint(DestPt.X, SrcPt.Y);


                }
                if (DestPt.Y != SrcPt.Y)
                {
                    Array.Resize(ref ReferDirPoint, ReferDirPoint.Length - 1 + 2);
                    if (DestPt.Y > SrcPt.Y)
                        lastlineDir = Tdirections.dbottom;
                    else
                        lastlineDir = Tdirections.dTop;

                    ReferDirPoint[ReferDirPoint.Length - 1].Dir = lastlineDir;
                    ReferDirPoint[ReferDirPoint.Length - 1].Apoint = DestPt;

                }
            }

            // A horizontal guide goes vertical first: the same points give (dbottom, (0,5)) and
            // then (dRight, (10,5)). Any guide value outside the five tested leaves the array
            // empty.
            if (GuideDirection == Tdirections.dLeft || GuideDirection == Tdirections.dRight)
            {
                if (DestPt.Y != SrcPt.Y)
                {

                    Array.Resize(ref ReferDirPoint, ReferDirPoint.Length - 1 + 2);
                    if (DestPt.Y > SrcPt.Y)
                        lastlineDir = Tdirections.dbottom;
                    else
                        lastlineDir = Tdirections.dTop;

                    ReferDirPoint[ReferDirPoint.Length - 1].Dir = lastlineDir;
                    ReferDirPoint[ReferDirPoint.Length - 1].Apoint = MyPoint(SrcPt.X, DestPt.Y);


                }
                if (DestPt.X != SrcPt.X)
                {

                    Array.Resize(ref ReferDirPoint, ReferDirPoint.Length - 1 + 2);



                    if (DestPt.X > SrcPt.X)
                        lastlineDir = Tdirections.dRight;
                    else
                        lastlineDir = Tdirections.dLeft;

                    ReferDirPoint[ReferDirPoint.Length - 1].Dir = lastlineDir;
                    ReferDirPoint[ReferDirPoint.Length - 1].Apoint = DestPt;

                }

            }
        }

        /// <summary>
        /// Inclusive test: true when BPoint.X ≤ CtPoint.X and BPoint.Y ≤ CtPoint.Y.
        /// </summary>
        public static bool IsAtLeftTop(TMyPoint CtPoint, TMyPoint BPoint)
        {
            bool Result = false;
            if (BPoint.X <= CtPoint.X && BPoint.Y <= CtPoint.Y)
            {
                Result = true;
            }
            return Result;
        }

        /// <summary>
        /// Inclusive test: true when BPoint.X ≥ CtPoint.X and BPoint.Y ≤ CtPoint.Y.
        /// </summary>
        public static bool IsAtRightTop(TMyPoint CtPoint, TMyPoint BPoint)
        {
            bool Result = false;
            if (BPoint.X >= CtPoint.X && BPoint.Y <= CtPoint.Y)
            {
                Result = true;
            }

            return Result;
        }

        /// <summary>
        /// Inclusive test: true when BPoint.X ≥ CtPoint.X and BPoint.Y ≥ CtPoint.Y.
        /// </summary>
        public static bool IsAtRightBottom(TMyPoint CtPoint, TMyPoint BPoint)
        {
            bool Result = false;
            if (BPoint.X >= CtPoint.X && BPoint.Y >= CtPoint.Y)
            {
                Result = true;
            }
            return Result;
        }

        /// <summary>
        /// Only checks that AID is a valid index into ArrPts; it does not look at point values. A
        /// null array throws on Length.
        /// </summary>
        public static bool IsExistPt(int AID, TMyPoint[] ArrPts)
        {
            int iMax = ArrPts.Length - 1;
            bool Result = false;
            if ((AID >= 0) && (AID <= iMax))
            {
                Result = true;
            }
            return Result;

        }


        /// <summary>
        /// Moves the shape's outline points, its link points and its text anchor by the same
        /// offset, 4 by 4 by default, so they stay aligned with each other.
        /// </summary>
        public static void OffsetAllPoints(TMyShape AShape, double Offsetx = 4, double Offsety = 4)
        {
            // The loop bounds come from the shape's count methods and not from the arrays'
            // lengths.
            for (int i = 0; i <= AShape.GetPointsCount() - 1; i++)
            {
                AShape.ThePoints[i].X = (float)(AShape.ThePoints[i].X + Offsetx);
                AShape.ThePoints[i].Y = (float)(AShape.ThePoints[i].Y + Offsety);
            }


            for (int i = 0; i <= AShape.GetLinkPointsCount() - 1; i++)
            {
                AShape.LinkPoints[i].X = (float)(AShape.LinkPoints[i].X + Offsetx);
                AShape.LinkPoints[i].Y = (float)(AShape.LinkPoints[i].Y + Offsety);
            }

            AShape.TextOutPoint.X = (float)(AShape.TextOutPoint.X + Offsetx);
            AShape.TextOutPoint.Y = (float)(AShape.TextOutPoint.Y + Offsety);
        }



        public static void RemoveAllPoints(TMyShape AShape)
        {
            // Empties only ThePoints; LinkPoints and TextOutPoint stay as they are.
            Array.Resize(ref AShape.ThePoints, 0);
        }

        /// <summary>
        /// Adds AShapeNo to the shape's link list unless it is already there, so the list never
        /// holds the same number twice.
        /// </summary>
        public static void AddLinklineShape(TMyShape AShape, uint AShapeNo)
        {
            for (int i = 0; i <= AShape.LinkShapesNo.Length - 1; i++)
            {
                if (AShape.LinkShapesNo[i] == AShapeNo)
                {
                    return;
                }
            }
            // Grows the list by exactly one slot and writes the new number into the last position.
            Array.Resize(ref AShape.LinkShapesNo, AShape.LinkShapesNo.Length - 1 + 2);
            AShape.LinkShapesNo[AShape.LinkShapesNo.Length - 1] = AShapeNo;
        }

        /// <summary>
        /// Draws one hot handle at APoint, and only while the owning DrawingCanvas has HotShow set.
        /// Top-level shapes (ParentShapeNo -1) get a handle reaching HotSize from the point; child
        /// shapes get half that (HotSize &gt;&gt; 1, so 5 becomes 2).
        /// </summary>
        public static void DrawSquare(TMyShape AShape, TCanvas MyCanvas, TMyPoint APoint)
        {
            // The hard cast means AShape.Owner must be a DrawingCanvas; any other owner throws
            // here.
            DrawingCanvas MyCAD = (DrawingCanvas)(AShape.Owner);
            if (MyCAD.HotShow)
            {
                if (!AShape.Locked)
                {
                    SetDrawHotMode(MyCanvas);
                    // In the rotate tools, handles are drawn only while RotateEnable is set, and
                    // top-level shapes then get a circle instead of a square, marking the rotate
                    // handle.
                    if (MyCAD.FActionTool == TActionTools.dtRotating || MyCAD.FActionTool == TActionTools.dtRotateSelecting)
                    {
                        if (MyCAD.RotateEnable)
                        {
                            if (AShape.ParentShapeNo == -1)
                                MyCanvas.Ellipse((int)Math.Round(APoint.X - MyCAD.HotSize), (int)Math.Round(APoint.Y - MyCAD.HotSize), (int)Math.Round(APoint.X + MyCAD.HotSize), (int)Math.Round(APoint.Y + MyCAD.HotSize));
                            else
                                MyCanvas.Rectangle((int)Math.Round(APoint.X - (MyCAD.HotSize >> 1)), (int)Math.Round(APoint.Y - (MyCAD.HotSize >> 1)), (int)Math.Round(APoint.X + (MyCAD.HotSize >> 1)), (int)Math.Round(APoint.Y + (MyCAD.HotSize >> 1)));
                        }
                    }
                    else
                    {
                        if (AShape.ParentShapeNo == -1)
                            MyCanvas.Rectangle((int)Math.Round(APoint.X - MyCAD.HotSize), (int)Math.Round(APoint.Y - MyCAD.HotSize), (int)Math.Round(APoint.X + MyCAD.HotSize), (int)Math.Round(APoint.Y + MyCAD.HotSize));
                        else
                            MyCanvas.Rectangle((int)Math.Round(APoint.X - (MyCAD.HotSize >> 1)), (int)Math.Round(APoint.Y - (MyCAD.HotSize >> 1)), (int)Math.Round(APoint.X + (MyCAD.HotSize >> 1)), (int)Math.Round(APoint.Y + (MyCAD.HotSize >> 1)));
                    }
                }
                else
                {
                    // Locked shapes get grey square handles whatever tool is active.
                    SetDrawLockedHotMode(MyCanvas);
                    if (AShape.ParentShapeNo == -1)
                        MyCanvas.Rectangle((int)Math.Round(APoint.X - MyCAD.HotSize), (int)Math.Round(APoint.Y - MyCAD.HotSize), (int)Math.Round(APoint.X + MyCAD.HotSize), (int)Math.Round(APoint.Y + MyCAD.HotSize));
                    else
                        MyCanvas.Rectangle((int)Math.Round(APoint.X - (MyCAD.HotSize >> 1)), (int)Math.Round(APoint.Y - (MyCAD.HotSize >> 1)), (int)Math.Round(APoint.X + (MyCAD.HotSize >> 1)), (int)Math.Round(APoint.Y + (MyCAD.HotSize >> 1)));
                }
            }
        }

        /// <summary>
        /// Draws a small blue X over a link point. With halves rounding to even, a point at (10,10)
        /// gives strokes from (8,8) to (12,12) and from (12,8) to (8,12).
        /// </summary>
        public static void DrawLinkSquare(TCanvas MyCanvas, TMyPoint a)
        {
            SetDrawHotMode(MyCanvas);

            // Overrides the pen colour that SetDrawHotMode just set; the hot-mode brush stays on
            // the canvas afterwards.
            MyCanvas.Pen.Mode = TPenMode.pmCopy;
            MyCanvas.Pen.Color = TColor.clBlue;
            MyCanvas.MoveTo((int)Math.Round(a.X - 2.5), (int)Math.Round(a.Y - 2.5));
            MyCanvas.LineTo((int)Math.Round(a.X + 2.5), (int)Math.Round(a.Y + 2.5));

            MyCanvas.MoveTo((int)Math.Round(a.X + 2.5), (int)Math.Round(a.Y - 2.5));
            MyCanvas.LineTo((int)Math.Round(a.X - 2.5), (int)Math.Round(a.Y + 2.5));
        }

        /// <summary>
        /// Marks every link point at its zoomed position, but only while the owning canvas has
        /// HotShow set.
        /// </summary>
        public static void DrawLinkHot(TMyShape AShape, TCanvas MyCanvas)
        {
            if (((DrawingCanvas)AShape.Owner).HotShow)
            {
                for (int i = 0; i <= AShape.GetLinkPointsCount() - 1; i++)
                {
                    DrawLinkSquare(MyCanvas, AShape.GetLinkPointInZoom(i));
                }
            }

        }

        /// <summary>
        /// Draws a diamond of half-width HotSize around CenterPt with the canvas's current pen and
        /// brush. Text shapes and shapes with empty or null Info draw nothing.
        /// </summary>
        public static void DrawDiamond(TMyShape AShape, TCanvas MyCanvas, TMyPoint CenterPt, TColor AColor)
        {
            DrawingCanvas MyCAD;
            TPoint[] Points = new TPoint[4];

            MyCAD = (DrawingCanvas)(AShape.Owner);
            if (!(AShape is TMyText))
            {
                if (!string.IsNullOrEmpty(AShape.Info))
                {
                    Points[0].X = (int)Math.Round(CenterPt.X - MyCAD.HotSize);
                    Points[0].Y = (int)Math.Round(CenterPt.Y);
                    Points[1].X = (int)Math.Round(CenterPt.X);
                    Points[1].Y = (int)Math.Round(CenterPt.Y - MyCAD.HotSize);
                    Points[2].X = (int)Math.Round(CenterPt.X + MyCAD.HotSize);
                    Points[2].Y = (int)Math.Round(CenterPt.Y);
                    Points[3].X = (int)Math.Round(CenterPt.X);
                    Points[3].Y = (int)Math.Round(CenterPt.Y + MyCAD.HotSize);
                    MyCanvas.Polygon(Points);
                }
            }
        }

        /// <summary>
        /// Draws a single segment with the canvas's current pen, after rounding both ends to
        /// pixels.
        /// </summary>
        public static void LineDraw(TMyShape AShape, TCanvas MyCanvas, TMyPoint StartPt, TMyPoint ToPt)
        {
            MyCanvas.MoveTo((int)Math.Round(StartPt.X), (int)Math.Round(StartPt.Y));
            MyCanvas.LineTo((int)Math.Round(ToPt.X), (int)Math.Round(ToPt.Y));


        }

        /// <summary>
        /// Removes element Id by moving the later elements forward and trimming the last slot:
        /// [A,B,C] with Id 1 becomes [A,C]. An Id outside the array does nothing.
        /// </summary>
        public static void RemovePoint(int Id, ref TMyPoint[] Arrpt)
        {
            if (Id >= 0)
            {
                if (Id <= Arrpt.Length - 1)
                {

                    for (int i = Id; i <= Arrpt.Length - 1 - 1; i++)
                    {
                        Arrpt[i] = Arrpt[i + 1];
                    }

                    Array.Resize(ref Arrpt, Arrpt.Length - 1);
                }
            }
        }


        /// <summary>
        /// Removes one occurrence of AShapeNo from the link list. The search keeps the last
        /// matching index, and it compares after widening to long, so a negative AShapeNo never
        /// matches any entry.
        /// </summary>
        public static void RemoveLinklineShape(TMyShape AShape, int AShapeNo)
        {
            int Index = -1;
            for (int i = 0; i <= AShape.LinkShapesNo.Length - 1; i++)
            {
                if ((long)(AShape.LinkShapesNo[i]) == AShapeNo)
                {
                    Index = i;
                }
            }
            if (Index > -1)
            {
                // Closes the gap left by the removed entry before the array is shortened by one.
                for (int i = Index; i <= AShape.LinkShapesNo.Length - 1 - 1; i++)
                {
                    AShape.LinkShapesNo[i] = AShape.LinkShapesNo[i + 1];
                }
                if (AShape.LinkShapesNo.Length - 1 > -1)
                {
                    Array.Resize(ref AShape.LinkShapesNo, AShape.LinkShapesNo.Length - 1);
                }
            }
        }

        /// <summary>
        /// Turns APoint about ACp by AAngle radians with the standard rotation formula; (10,0)
        /// about (0,0) at π/2 gives about (0,10).
        /// </summary>
        public static TMyPoint RotateAPoint(TMyPoint APoint, TMyPoint ACp, float AAngle)
        {
            TMyPoint Result;
            double cos, sin, dx2, dy2;
            cos = Math.Cos(AAngle);
            sin = Math.Sin(AAngle);
            dx2 = 2 * (APoint.X - ACp.X);
            dy2 = 2 * (APoint.Y - ACp.Y);
            Result.X = (float)(ACp.X + (dx2 * cos - dy2 * sin) / 2);
            Result.Y = (float)(ACp.Y + (dx2 * sin + dy2 * cos) / 2);
            return Result;
        }

        /// <summary>
        /// Fills with the pen colour so an arrow head drawn as a solid polygon matches its line; it
        /// also copies the shape's font onto the canvas.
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
        /// Copies the shape's pen and brush onto the canvas. When printing to a printer that
        /// IsBlackWhitePrinter accepts, colours are replaced by the average of their channels: a
        /// pure red pen (255,0,0) prints as grey 85.
        /// </summary>
        public static void SetDrawShapeMode(TMyShape AShape, TCanvas MyCanvas)
        {
            byte PenGray, BrushGray;
            if (MyCanvas == Printers.Printer().Canvas)
            {
                MyCanvas.Brush.Style = AShape.Brush.Style;
                if (IsBlackWhitePrinter())
                {
                    PenGray = Convert.ToByte((Windows.GetRValue((uint)(int)AShape.Pen.Color)
                         + Windows.GetGValue((uint)(int)AShape.Pen.Color) + Windows.GetBValue((uint)(int)AShape.Pen.Color)) / 3);
                    MyCanvas.Pen.Color = (TColor)Windows.RGB(PenGray, PenGray, PenGray);
                    BrushGray = Convert.ToByte((Windows.GetRValue((uint)(int)AShape.Brush.Color)
                         + Windows.GetGValue((uint)(int)AShape.Brush.Color)
                         + Windows.GetBValue((uint)(int)AShape.Brush.Color)) / 3);
                    MyCanvas.Brush.Color = (TColor)(Windows.RGB(BrushGray, BrushGray, BrushGray));
                }
                else
                {
                    MyCanvas.Pen.Color = AShape.Pen.Color;
                    MyCanvas.Brush.Color = AShape.Brush.Color;
                }
                // On the printer, a clear style on the shape's FBrush forces a clear canvas brush,
                // after the colour choice above.
                if (AShape.FBrush.Style == TBrushStyle.bsClear)
                    MyCanvas.Brush.Style = TBrushStyle.bsClear;

                MyCanvas.Pen.Style = AShape.Pen.Style;
                MyCanvas.Pen.Width = AShape.Pen.Width;
                MyCanvas.Pen.Mode = TPenMode.pmCopy;
            }
            else
            {
                MyCanvas.Pen.Color = AShape.Pen.Color;
                MyCanvas.Pen.Style = AShape.Pen.Style;
                MyCanvas.Pen.Width = AShape.Pen.Width;
                MyCanvas.Pen.Mode = TPenMode.pmCopy;
                MyCanvas.Brush.Color = AShape.Brush.Color;
                MyCanvas.Brush.Style = AShape.Brush.Style;
            }
        }

        /// <summary>
        /// Bounding box of the points: Left and Right are the smallest and largest X, Top and
        /// Bottom the smallest and largest Y. Points (3,7) and (1,9) give Left 1, Top 7, Right 3,
        /// Bottom 9. An empty array throws at element 0.
        /// </summary>
        public static TMyRect GetPointsLTRB(TMyPoint[] APoints)
        {
            int i;
            double top, bottom, left, right;
            TMyRect Result;
            Result.Left = 0; Result.Top = 0; Result.Right = 0; Result.Bottom = 0;

            // Seeds each extreme from the first point; in this method the local named top holds
            // the minimum X, left the maximum X, bottom the minimum Y and right the maximum Y.
            top = APoints[0].X;
            left = APoints[0].X;
            bottom = APoints[0].Y;
            right = APoints[0].Y;


            for (i = 0; i <= APoints.Length - 1; i++)
            {

                if (APoints[i].X < top)
                    top = APoints[i].X;
                if (APoints[i].X > left)
                    left = APoints[i].X;
                if (APoints[i].Y < bottom)
                    bottom = APoints[i].Y;
                if (APoints[i].Y > right)
                    right = APoints[i].Y;
            }

            // Maps the locals back to edges: minimum X to Left, minimum Y to Top, maximum X to
            // Right, maximum Y to Bottom.
            Result.Left = (float)top; Result.Top = (float)bottom; Result.Right = (float)left; Result.Bottom = (float)right;
            return Result;
        }

        /// <summary>
        /// Accepts a file whose first ten characters equal any of the seven TCADLIBX tags listed
        /// below, compared with ordinary string equality.
        /// </summary>
        public static bool IsTCADLibFile(string FileName)
        {
            TMemoryStream s;
            bool Result = false;
            s = new TMemoryStream();
            s.LoadFromFile(FileName);
            if (s.Size >= 10)
            {
                s.Position = 0;
                string str2 = ReadStrBuffer(s, 10);
                if ((str2 == "TCADLIBX.a") ||
                (str2 == "TCADLIBX.9") ||
                (str2 == "TCADLIBX.8") ||
                (str2 == "TCADLIBX.7") ||
                (str2 == "TCADLIBX.6") ||
                (str2 == "TCADLIBX.3") ||
                (str2 == "TCADLIBX.2"))
                {
                    Result = true;
                }
            }
            s.Free();
            return Result;
        }

        /// <summary>
        /// Narrower check that accepts only the X6 and X7 tags, compared ordinally.
        /// </summary>
        public static bool IsTCADLibFileX67([System.Runtime.InteropServices.In] string FileName)
        {
            TMemoryStream Fs;
            bool result_Renamed = false;
            Fs = new TMemoryStream();

            Fs.LoadFromFile(FileName);
            if (Fs.Size >= TCAD_LIB_TAG_LEN)
            {
                Fs.Position = 0;
                string LibName = CAD.ReadStrBuffer(Fs, TCAD_LIB_TAG_LEN);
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
        /// Accepts only the X9 tag.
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
        /// Accepts only the X8 tag; it compares the read string directly without storing it.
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

        /// <summary>
        /// Mirrors Bitmap in place by copying it into a destination rect whose coordinates run
        /// backwards. Flip mirrors top to bottom and Reverse mirrors left to right; for a bitmap
        /// 100 wide, Reverse makes the destination run from x 99 to x -1.
        /// </summary>
        public static void FlipReverseCopyRect(ref TBitmap Bitmap, bool Flip, bool Reverse)
        {
            int FX, TX, FY, TY;
            TBitmap NewBitmap = new TBitmap();
            NewBitmap.Width = Bitmap.Width;
            NewBitmap.Height = Bitmap.Height;
            NewBitmap.PixelFormat = TPixelFormat.pf24bit;
            if (Flip)
            {
                FY = Bitmap.Height - 1;
                TY = -1;
            }
            else
            {
                FY = 0;
                TY = Bitmap.Height;
            }
            if (Reverse)
            {
                FX = Bitmap.Width - 1;
                TX = -1;
            }
            else
            {
                FX = 0;
                TX = Bitmap.Width;
            }
            // CopyRect stretches the source into the reversed destination rect, which produces the
            // mirror image; when both flags are false it is a plain copy.
            NewBitmap.Canvas.CopyRect(Types.Rect(FX, FY, TX, TY), Bitmap.Canvas, Types.Rect(0, 0,
              Bitmap.Width, Bitmap.Height));
            // Copies the mirrored pixels back into the caller's bitmap before the temporary bitmap
            // is freed.
            Bitmap.Assign(NewBitmap);
            NewBitmap.Free();
        }

        /// <summary>
        /// Replaces every pixel by the average of its red, green and blue values, the same grey that
        /// SetDrawShapeMode uses for black-and-white printers. Nothing changes when IsGray is false.
        /// </summary>
        public static void GrayScaleBitmap(ref TBitmap Bitmap, bool IsGray)
        {
            uint Color;
            byte Gray;
            if (!IsGray)
                return;
            for (int y = 0; y <= Bitmap.Height - 1; y++)
            {
                for (int x = 0; x <= Bitmap.Width - 1; x++)
                {
                    Color = (uint)(int)Bitmap.Canvas[x, y];
                    // Integer division truncates: (255 + 0 + 1) / 3 gives 85.
                    Gray = (byte)((Windows.GetRValue(Color) + Windows.GetGValue(Color) + Windows.GetBValue(Color)) / 3);
                    Bitmap.Canvas[x, y] = (TColor)Windows.RGB(Gray, Gray, Gray);
                }
            }
        }

        /// <summary>
        /// Stretches every channel away from the middle value 128 (Contrast above 0) or pulls it
        /// toward 128 (below 0) by Contrast/255 of its distance, clamped to 0..255. For example,
        /// Contrast 255 turns 192 into 255 and 64 into 0, and Contrast -255 turns every channel into
        /// 128. Contrast 0 leaves the bitmap unchanged.
        /// </summary>
        public static void AdjustContrastBitmap(ref TBitmap Bitmap, int Contrast)
        {
            uint Color;
            if (Contrast == 0)
                return;
            for (int y = 0; y <= Bitmap.Height - 1; y++)
            {
                for (int x = 0; x <= Bitmap.Width - 1; x++)
                {
                    Color = (uint)(int)Bitmap.Canvas[x, y];
                    // Worked case with Contrast 100: a channel of 200 becomes 128 + 72·355/255 =
                    // 128 + 100 = 228.
                    Bitmap.Canvas[x, y] = (TColor)Windows.RGB(
                        ClampToByte(128 + (Windows.GetRValue(Color) - 128) * (255 + Contrast) / 255),
                        ClampToByte(128 + (Windows.GetGValue(Color) - 128) * (255 + Contrast) / 255),
                        ClampToByte(128 + (Windows.GetBValue(Color) - 128) * (255 + Contrast) / 255));
                }
            }
        }

        /// <summary>
        /// Adds Brightness to every channel, clamped to 0..255; for example, 200 with Brightness 100
        /// becomes 255. Brightness 0 leaves the bitmap unchanged.
        /// </summary>
        public static void AdjustBrightBitmap(ref TBitmap Bitmap, int Brightness)
        {
            uint Color;
            if (Brightness == 0)
                return;
            for (int y = 0; y <= Bitmap.Height - 1; y++)
            {
                for (int x = 0; x <= Bitmap.Width - 1; x++)
                {
                    Color = (uint)(int)Bitmap.Canvas[x, y];
                    // Each channel is offset on its own, so colour ratios change once one channel
                    // hits a limit: (250,100,0) with Brightness 10 becomes (255,110,10).
                    Bitmap.Canvas[x, y] = (TColor)Windows.RGB(
                        ClampToByte(Windows.GetRValue(Color) + Brightness),
                        ClampToByte(Windows.GetGValue(Color) + Brightness),
                        ClampToByte(Windows.GetBValue(Color) + Brightness));
                }
            }
        }

        /// <summary>
        /// Limits an int to 0..255 before it becomes a colour channel: 300 gives 255, -5 gives 0,
        /// and 42 stays 42.
        /// </summary>
        internal static byte ClampToByte(int i)
        {
            byte j;
            if (i > 255)
                j = 255;
            else if (i < 0)
                j = 0;
            else
                j = (byte)i;
            return j;
        }
    }

}
