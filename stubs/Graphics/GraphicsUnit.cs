// Stand-in for the missing Graphics unit of the framework (Elrevia.Vcl.Graphics): colours, the
// brush style, font charset and bitmap handle kinds, the Win32 records the drawing code fills
// (LOGFONT, LOGBRUSH, RGBTRIPLE, TEXTMETRIC) and the unit class's colour and file-format
// functions. Written from the code's callers.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Sd = System.Drawing;

namespace Elrevia.Vcl
{
    /// <summary>A colour: 0x00BBGGRR for plain colours, 0xFF0000nn for system colour nn, and
    /// the clNone/clDefault markers.</summary>
    public enum TColor : int
    {
        clBlack = 0x000000, clMaroon = 0x000080, clGreen = 0x008000, clOlive = 0x008080,
        clNavy = 0x800000, clPurple = 0x800080, clTeal = 0x808000, clGray = 0x808080,
        clSilver = 0xC0C0C0, clRed = 0x0000FF, clLime = 0x00FF00, clYellow = 0x00FFFF,
        clBlue = 0xFF0000, clFuchsia = 0xFF00FF, clAqua = 0xFFFF00, clWhite = 0xFFFFFF,
        clLtGray = 0xC0C0C0, clDkGray = 0x808080,
        clScrollBar = unchecked((int)0xFF000000), clBackground = unchecked((int)0xFF000001),
        clActiveCaption = unchecked((int)0xFF000002), clInactiveCaption = unchecked((int)0xFF000003),
        clMenu = unchecked((int)0xFF000004), clWindow = unchecked((int)0xFF000005),
        clWindowFrame = unchecked((int)0xFF000006), clMenuText = unchecked((int)0xFF000007),
        clWindowText = unchecked((int)0xFF000008), clCaptionText = unchecked((int)0xFF000009),
        clActiveBorder = unchecked((int)0xFF00000A), clInactiveBorder = unchecked((int)0xFF00000B),
        clAppWorkSpace = unchecked((int)0xFF00000C), clHighlight = unchecked((int)0xFF00000D),
        clHighlightText = unchecked((int)0xFF00000E), clBtnFace = unchecked((int)0xFF00000F),
        clBtnShadow = unchecked((int)0xFF000010), clGrayText = unchecked((int)0xFF000011),
        clBtnText = unchecked((int)0xFF000012), clInactiveCaptionText = unchecked((int)0xFF000013),
        clBtnHighlight = unchecked((int)0xFF000014), cl3DDkShadow = unchecked((int)0xFF000015),
        cl3DLight = unchecked((int)0xFF000016), clInfoText = unchecked((int)0xFF000017),
        clInfoBk = unchecked((int)0xFF000018), clHotLight = unchecked((int)0xFF00001A),
        clMenuHighlight = unchecked((int)0xFF00001D), clMenuBar = unchecked((int)0xFF00001E),
        clNone = 0x1FFFFFFF, clDefault = 0x20000000,
    }

    /// <summary>Brush fill styles, in the framework's order (the shape files store the ordinal).</summary>
    public enum TBrushStyle : byte
    {
        bsSolid = 0, bsClear = 1, bsHorizontal = 2, bsVertical = 3,
        bsFDiagonal = 4, bsBDiagonal = 5, bsCross = 6, bsDiagCross = 7,
    }

    /// <summary>A font character set (0..255), as LOGFONT.lfCharSet holds it.</summary>
    public enum TFontCharset : byte
    {
        ANSI_CHARSET = 0, DEFAULT_CHARSET = 1, SYMBOL_CHARSET = 2,
    }

    public enum TBitmapHandleType : byte { bmDIB = 0, bmDDB = 1 }

    /// <summary>Win32 RGBTRIPLE: blue, green, red bytes.</summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public partial struct tagRGBTRIPLE
    {
        public byte rgbtBlue;
        public byte rgbtGreen;
        public byte rgbtRed;
    }

    /// <summary>Win32 LOGBRUSH.</summary>
    [StructLayout(LayoutKind.Sequential)]
    public partial struct tagLOGBRUSH
    {
        public uint lbStyle;
        public uint lbColor;
        public int lbHatch;
    }

    /// <summary>Win32 LOGFONT. The face name is marshalled with the character set of the
    /// imports that pass it (CharSet.Auto), so the native size matches theirs.</summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
    public partial struct tagLOGFONT
    {
        public int lfHeight;
        public int lfWidth;
        public int lfEscapement;
        public int lfOrientation;
        public int lfWeight;
        public byte lfItalic;
        public byte lfUnderline;
        public byte lfStrikeOut;
        public byte lfCharSet;
        public byte lfOutPrecision;
        public byte lfClipPrecision;
        public byte lfQuality;
        public byte lfPitchAndFamily;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
        public string lfFaceName;
    }

    /// <summary>Win32 TEXTMETRIC (named by the font enumeration callback type).</summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
    public partial struct tagTEXTMETRIC
    {
        public int tmHeight, tmAscent, tmDescent, tmInternalLeading, tmExternalLeading,
            tmAveCharWidth, tmMaxCharWidth, tmWeight, tmOverhang, tmDigitizedAspectX, tmDigitizedAspectY;
        public char tmFirstChar, tmLastChar, tmDefaultChar, tmBreakChar;
        public byte tmItalic, tmUnderlined, tmStruckOut, tmPitchAndFamily, tmCharSet;
    }
}

namespace Elrevia.Vcl.Units
{
    /// <summary>The Graphics unit: colour constants and conversions, the picture file filter.</summary>
    public partial class Graphics
    {
        public const Elrevia.Vcl.TColor clBlack = Elrevia.Vcl.TColor.clBlack;
        public const Elrevia.Vcl.TColor clWhite = Elrevia.Vcl.TColor.clWhite;
        public const Elrevia.Vcl.TColor clGray = Elrevia.Vcl.TColor.clGray;
        public const Elrevia.Vcl.TColor clYellow = Elrevia.Vcl.TColor.clYellow;
        public const Elrevia.Vcl.TColor clFuchsia = Elrevia.Vcl.TColor.clFuchsia;
        public const Elrevia.Vcl.TColor clBtnFace = Elrevia.Vcl.TColor.clBtnFace;
        public const Elrevia.Vcl.TColor clBtnShadow = Elrevia.Vcl.TColor.clBtnShadow;
        public const Elrevia.Vcl.TColor clWindowFrame = Elrevia.Vcl.TColor.clWindowFrame;

        static readonly Sd.KnownColor[] SystemColorTable =
        {
            Sd.KnownColor.ScrollBar, Sd.KnownColor.Desktop, Sd.KnownColor.ActiveCaption,
            Sd.KnownColor.InactiveCaption, Sd.KnownColor.Menu, Sd.KnownColor.Window,
            Sd.KnownColor.WindowFrame, Sd.KnownColor.MenuText, Sd.KnownColor.WindowText,
            Sd.KnownColor.ActiveCaptionText, Sd.KnownColor.ActiveBorder, Sd.KnownColor.InactiveBorder,
            Sd.KnownColor.AppWorkspace, Sd.KnownColor.Highlight, Sd.KnownColor.HighlightText,
            Sd.KnownColor.Control, Sd.KnownColor.ControlDark, Sd.KnownColor.GrayText,
            Sd.KnownColor.ControlText, Sd.KnownColor.InactiveCaptionText, Sd.KnownColor.ControlLightLight,
            Sd.KnownColor.ControlDarkDark, Sd.KnownColor.ControlLight, Sd.KnownColor.InfoText,
            Sd.KnownColor.Info, Sd.KnownColor.Control, Sd.KnownColor.HotTrack,
            Sd.KnownColor.GradientActiveCaption, Sd.KnownColor.GradientInactiveCaption,
            Sd.KnownColor.MenuHighlight, Sd.KnownColor.MenuBar,
        };

        /// <summary>Turns a system colour into its current RGB value (0x00BBGGRR); other colours
        /// come back unchanged.</summary>
        public static int ColorToRGB(Elrevia.Vcl.TColor Color)
        {
            int c = (int)Color;
            if (c < 0)
            {
                int index = c & 0xFF;
                Sd.Color s = index < SystemColorTable.Length ? Sd.Color.FromKnownColor(SystemColorTable[index]) : Sd.Color.Black;
                return s.R | (s.G << 8) | (s.B << 16);
            }
            return c;
        }

        public static Elrevia.Vcl.TFontCharset GetDefFontCharSet() { return Elrevia.Vcl.TFontCharset.DEFAULT_CHARSET; }

        /// <summary>An 8x8 checkerboard of the two colours, the pattern VCL uses for dithered
        /// backgrounds.</summary>
        public static Elrevia.Vcl.TBitmap AllocPatternBitmap(Elrevia.Vcl.TColor BkColor, Elrevia.Vcl.TColor FgColor)
        {
            Elrevia.Vcl.TBitmap result = new Elrevia.Vcl.TBitmap();
            result.Width = 8;
            result.Height = 8;
            for (int y = 0; y < 8; y++)
                for (int x = 0; x < 8; x++)
                    result.Canvas[x, y] = ((x + y) & 1) == 0 ? BkColor : FgColor;
            return result;
        }

        /// <summary>The picture file formats the stand-in reads and writes: extension,
        /// description and the graphic class that loads it.</summary>
        internal static readonly List<KeyValuePair<string, KeyValuePair<string, Type>>> FileFormats =
            new List<KeyValuePair<string, KeyValuePair<string, Type>>>
            {
                Format("bmp", "Bitmaps", typeof(Elrevia.Vcl.TBitmap)),
                Format("jpg", "JPEG Image File", typeof(Elrevia.Vcl.TJPEGImage)),
                Format("jpeg", "JPEG Image File", typeof(Elrevia.Vcl.TJPEGImage)),
                Format("png", "Portable Network Graphics", typeof(Elrevia.Vcl.TBitmap)),
                Format("gif", "GIF Image", typeof(Elrevia.Vcl.TBitmap)),
                Format("ico", "Icons", typeof(Elrevia.Vcl.TIcon)),
                Format("wmf", "Metafiles", typeof(Elrevia.Vcl.TMetafile)),
                Format("emf", "Enhanced Metafiles", typeof(Elrevia.Vcl.TMetafile)),
            };

        static KeyValuePair<string, KeyValuePair<string, Type>> Format(string ext, string desc, Type t)
        {
            return new KeyValuePair<string, KeyValuePair<string, Type>>(ext, new KeyValuePair<string, Type>(desc, t));
        }

        /// <summary>An open-dialog filter listing every format whose graphic class descends from
        /// GraphicClass: first all of them together, then one entry per format.</summary>
        public static string GraphicFilter(Elrevia.Delphi.ClassReference GraphicClass)
        {
            Type root = GraphicClass.InstanceType;
            List<string> masks = new List<string>();
            System.Text.StringBuilder entries = new System.Text.StringBuilder();
            foreach (var f in FileFormats)
            {
                if (!root.IsAssignableFrom(f.Value.Value)) continue;
                masks.Add("*." + f.Key);
                entries.AppendFormat("|{0} (*.{1})|*.{1}", f.Value.Key, f.Key);
            }
            string all = string.Join(";", masks.ToArray());
            return string.Format("All ({0})|{0}", all) + entries.ToString();
        }
    }
}
