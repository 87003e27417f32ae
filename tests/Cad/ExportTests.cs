using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CAD;
using Elrevia.Vcl;
using Xunit;
using Sd = System.Drawing;

namespace Tests.Cad
{
    /// <summary>Export to BMP, JPEG, WMF and DXF, print preview and print: a red rectangle is
    /// found again in what each job writes.</summary>
    public class ExportTests
    {
        static CadHost RedRectangle()
        {
            var h = new CadHost();
            h.Cad.Brush.Color = (TColor)0x0000FF;    // red
            h.Rect("R", 100, 80, 200, 160);
            h.Cad.DeSelectedAllShapesByCode();
            return h;
        }

        static void AssertRedInsideWhiteOutside(Func<int, int, Sd.Color> pixel, double scale = 1)
        {
            Sd.Color inside = pixel((int)(150 * scale), (int)(120 * scale)), outside = pixel((int)(300 * scale), (int)(250 * scale));
            Assert.True(inside.R > 200 && inside.G < 60 && inside.B < 60, "inside: " + inside);
            Assert.True(outside.R > 200 && outside.G > 200 && outside.B > 200, "outside: " + outside);
        }

        static void Export(string ext, Action<DrawingCanvas, string> save, Action<DrawingCanvas, string> check)
        {
            string file = CadHost.TempFile(ext);
            try
            {
                using (var h = RedRectangle())
                {
                    save(h.Cad, file);
                    check(h.Cad, file);
                }
            }
            finally { File.Delete(file); }
        }

        [Fact]
        public void BitmapExportHoldsTheShape()
        {
            Export(".bmp", (cad, f) => cad.SaveToBmp(f), (cad, f) => { using (var b = new Sd.Bitmap(f)) AssertRedInsideWhiteOutside(b.GetPixel); });
        }

        [Fact]
        public void JpegExportHoldsTheShape()
        {
            Export(".jpg", (cad, f) => cad.SaveToJpg(f, 90), (cad, f) =>
            {
                Assert.Equal(new byte[] { 0xFF, 0xD8 }, File.ReadAllBytes(f).Take(2));
                using (var b = new Sd.Bitmap(f)) AssertRedInsideWhiteOutside(b.GetPixel);
            });
        }

        [Fact]
        public void MetafileExportReadsBack()
        {
            Export(".wmf", (cad, f) => cad.SaveToWmf(f), (cad, f) =>
            {
                TBitmap b = global::CAD.Units.CAD.LoadGraphicsFile(f);
                Assert.Equal(cad.Width, b.Width);
                AssertRedInsideWhiteOutside((x, y) => Sd.ColorTranslator.FromWin32((int)b.Canvas[x, y]));
            });
        }

        [Fact]
        public void DxfExportReadsBack()
        {
            Export(".dxf", (cad, f) =>
            {
                cad.AddShapeByCode(cad, TDrawTool.SpEllipse, "E", new[] { CadHost.P(250, 20), CadHost.P(300, 20), CadHost.P(300, 60), CadHost.P(250, 60) }, 0, "");
                cad.AddShapeByCode(cad, TDrawTool.SpText, "T", new[] { CadHost.P(20, 200), CadHost.P(90, 200), CadHost.P(90, 230), CadHost.P(20, 230) }, 0, "");
                ((TMyText)cad.GetShapeByName("T")).Lines.Add("Hi");
                cad.SaveToDxf(f);
            }, (cad, f) =>
            {
                string[] lines = File.ReadAllLines(f);
                var pairs = Enumerable.Range(0, lines.Length / 2).Select(i => (Code: int.Parse(lines[2 * i].Trim()), Value: lines[2 * i + 1].Trim())).ToList();
                Assert.Equal((0, "EOF"), pairs.Last());
                Assert.Equal(2, pairs.Count(p => p == (0, "POLYLINE")));
                Assert.Equal(1, pairs.Count(p => p == (0, "TEXT")));
                Assert.Contains((1, "Hi"), pairs);
                Assert.Contains((8, "Layer0"), pairs);
                // The rectangle's four corners come first, closed, with Y pointing up.
                int first = pairs.IndexOf((0, "POLYLINE"));
                Assert.Equal((70, "1"), pairs[first + 3]);
                Func<int, double[]> coords = code => pairs.Skip(first).Where(p => p.Code == code).Take(4).Select(p => double.Parse(p.Value, System.Globalization.CultureInfo.InvariantCulture)).ToArray();
                Assert.Equal(new[] { 100.0, 200, 200, 100 }, coords(10));
                Assert.Equal(new double[] { cad.Height - 80, cad.Height - 80, cad.Height - 160, cad.Height - 160 }, coords(20));
            });
        }

        [Fact]
        public void PrintPreviewDrawsThePage()
        {
            using (var h = RedRectangle())
            {
                var bmp = new TBitmap();
                h.Cad.PrintPreview(new int[0], bmp, 2);
                Assert.Equal((int)Math.Round(2 * h.Cad.PageWidth * 96 / 25.4), bmp.Width);
                AssertRedInsideWhiteOutside((x, y) => Sd.ColorTranslator.FromWin32((int)bmp.Canvas[x, y]), 2);
            }
        }

        [Fact]
        public void PrintWritesThePageThroughThePrinter()
        {
            string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Environment.SetEnvironmentVariable("IXROLOR_PRINT_DIR", dir);
            try
            {
                using (var h = RedRectangle()) h.Cad.Print(new int[0], 1);
                string page = Assert.Single(Directory.GetFiles(dir, "*.png"));
                using (var b = new Sd.Bitmap(page))
                    AssertRedInsideWhiteOutside(b.GetPixel, 150 / 96.0);   // the printer's 150 dpi
            }
            finally
            {
                Environment.SetEnvironmentVariable("IXROLOR_PRINT_DIR", null);
                if (Directory.Exists(dir)) Directory.Delete(dir, true);
            }
        }
    }
}
