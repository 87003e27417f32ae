// Stand-in for the missing VCL GraphUtil unit (Elrevia.Vcl.GraphUtil): the colour shading
// (hue/luminance/saturation on Windows' 0..240 scale) and the small arrow, chevron and check
// marks that the action bars draw.
using System;
using Elrevia.Delphi;

namespace Elrevia.Vcl.Units
{
    [TUnitName("Elrevia.Vcl.GraphUtil")]
    public static partial class GraphUtil
    {
        const int HLSMAX = 240;

        /// <summary>A COLORREF as hue, luminance and saturation, each 0..240.</summary>
        public static void ColorRGBToHLS(uint clrRGB, ref ushort Hue, ref ushort Luminance, ref ushort Saturation)
        {
            double r = (clrRGB & 0xFF) / 255.0, g = ((clrRGB >> 8) & 0xFF) / 255.0, b = ((clrRGB >> 16) & 0xFF) / 255.0;
            double max = System.Math.Max(r, System.Math.Max(g, b)), min = System.Math.Min(r, System.Math.Min(g, b)), l = (max + min) / 2, h = 0, s = 0;
            if (max != min)
            {
                double d = max - min;
                s = l <= 0.5 ? d / (max + min) : d / (2 - max - min);
                if (max == r) h = (g - b) / d;
                else if (max == g) h = 2 + (b - r) / d;
                else h = 4 + (r - g) / d;
                h = (h / 6 + 1) % 1;
            }
            Hue = (ushort)System.Math.Round(h * HLSMAX);
            Luminance = (ushort)System.Math.Round(l * HLSMAX);
            Saturation = (ushort)System.Math.Round(s * HLSMAX);
        }

        /// <summary>Hue, luminance and saturation (0..240) as a COLORREF.</summary>
        static uint ColorHLSToRGB(ushort Hue, ushort Luminance, ushort Saturation)
        {
            double h = (double)Hue / HLSMAX, l = (double)Luminance / HLSMAX, s = (double)Saturation / HLSMAX;
            double r = l, g = l, b = l;
            if (s > 0)
            {
                double q = l < 0.5 ? l * (1 + s) : l + s - l * s, p = 2 * l - q;
                r = Channel(p, q, h + 1.0 / 3);
                g = Channel(p, q, h);
                b = Channel(p, q, h - 1.0 / 3);
            }
            return (uint)System.Math.Round(r * 255) | ((uint)System.Math.Round(g * 255) << 8) | ((uint)System.Math.Round(b * 255) << 16);
        }

        static double Channel(double p, double q, double t)
        {
            t = (t + 1) % 1;
            if (t < 1.0 / 6) return p + (q - p) * 6 * t;
            if (t < 0.5) return q;
            if (t < 2.0 / 3) return p + (q - p) * (2.0 / 3 - t) * 6;
            return p;
        }

        /// <summary>The colour with its luminance moved by n (of 240), or scaled by n/1000 when fScale.</summary>
        public static TColor ColorAdjustLuma(TColor clrRGB, int n, LongBool fScale)
        {
            ushort h = 0, l = 0, s = 0;
            ColorRGBToHLS((uint)Graphics.ColorToRGB(clrRGB), ref h, ref l, ref s);
            int lum = fScale ? l + l * n / 1000 : l + n;
            return (TColor)ColorHLSToRGB(h, (ushort)System.Math.Max(0, System.Math.Min(HLSMAX, lum)), s);
        }

        /// <summary>A lighter shade: the luminance raised by Luminance (of 240).</summary>
        public static TColor GetHighLightColor(TColor Color, int Luminance = 19)
        {
            return ColorAdjustLuma(Color, Luminance, false);
        }

        /// <summary>A darker shade: the luminance moved by Luminance (of 240, negative to darken).</summary>
        public static TColor GetShadowColor(TColor Color, int Luminance = -50)
        {
            return ColorAdjustLuma(Color, Luminance, false);
        }

        /// <summary>A solid triangle in the pen's colour, pointing in Direction, its base Size
        /// pixels from the tip; Location is the corner of the base nearest the origin.</summary>
        public static void DrawArrow(TCanvas ACanvas, TScrollDirection Direction, TPoint Location, int Size)
        {
            TColor brush = ACanvas.Brush.Color;
            TBrushStyle style = ACanvas.Brush.Style;
            ACanvas.Brush.Color = ACanvas.Pen.Color;
            ACanvas.Polygon(ArrowPoints(Direction, Location, Size));
            ACanvas.Brush.Color = brush;
            ACanvas.Brush.Style = style;
        }

        static TPoint[] ArrowPoints(TScrollDirection Direction, TPoint L, int Size)
        {
            switch (Direction)
            {
                case TScrollDirection.sdLeft:
                    return new[] { new TPoint(L.X + Size, L.Y), new TPoint(L.X + Size, L.Y + 2 * Size), new TPoint(L.X, L.Y + Size) };
                case TScrollDirection.sdRight:
                    return new[] { new TPoint(L.X, L.Y), new TPoint(L.X, L.Y + 2 * Size), new TPoint(L.X + Size, L.Y + Size) };
                case TScrollDirection.sdUp:
                    return new[] { new TPoint(L.X, L.Y + Size), new TPoint(L.X + 2 * Size, L.Y + Size), new TPoint(L.X + Size, L.Y) };
                default:
                    return new[] { new TPoint(L.X, L.Y), new TPoint(L.X + 2 * Size, L.Y), new TPoint(L.X + Size, L.Y + Size) };
            }
        }

        /// <summary>Two open arrowheads (a chevron, "&gt;&gt;") in the pen's colour.</summary>
        public static void DrawChevron(TCanvas ACanvas, TScrollDirection Direction, TPoint Location, int Size)
        {
            for (int k = 0; k < 2; k++)
            {
                int o = k * (Size + 1);
                TPoint L = Location;
                bool across = Direction == TScrollDirection.sdLeft || Direction == TScrollDirection.sdRight;
                if (across) L.X += o; else L.Y += o;
                TPoint[] p = ArrowPoints(Direction, L, Size);
                for (int w = 0; w < 2; w++)
                {
                    int dx = across ? w : 0, dy = across ? 0 : w;
                    ACanvas.MoveTo(p[0].X + dx, p[0].Y + dy);
                    ACanvas.LineTo(p[2].X + dx, p[2].Y + dy);
                    ACanvas.LineTo(p[1].X + dx, p[1].Y + dy);
                }
            }
        }

        /// <summary>A check mark in the pen's colour, Size pixels thick, its short stroke starting
        /// at Location; Shadow adds a grey copy one pixel lower.</summary>
        public static void DrawCheck(TCanvas ACanvas, TPoint Location, int Size, bool Shadow = true)
        {
            TColor pen = ACanvas.Pen.Color;
            if (Shadow)
            {
                ACanvas.Pen.Color = GetShadowColor(pen == TColor.clBlack ? TColor.clGray : pen, 60);
                Check(ACanvas, new TPoint(Location.X, Location.Y + 1), Size);
                ACanvas.Pen.Color = pen;
            }
            Check(ACanvas, Location, Size);
        }

        static void Check(TCanvas ACanvas, TPoint L, int Size)
        {
            for (int i = 0; i <= Size; i++)
            {
                ACanvas.MoveTo(L.X, L.Y + i);
                ACanvas.LineTo(L.X + 2, L.Y + 2 + i);
                ACanvas.LineTo(L.X + 7, L.Y - 3 + i);
            }
        }
    }
}
