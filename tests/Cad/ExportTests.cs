/*
 * Each export and print path of the drawing canvas is checked the same way: a canvas holding one
 * red rectangle is written out, then read back and sampled for red inside the shape and white
 * outside. Export puts the save and check steps around a temporary file and deletes the file
 * afterwards. Pixel checks go through Mostly, so a few odd pixels don't fail a test. The DXF test
 * reads group-code and value line pairs instead of pixels, and the print test looks for PNG pages
 * in a folder named by an environment variable.
 */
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
        /// <summary>
        /// Builds a host whose rectangle spans canvas pixels 100 to 200 across and 80 to 160 down.
        /// The checks below sample this rectangle.
        /// </summary>
        static CadHost RedRectangle()
        {
            var h = new CadHost();
            // A TColor keeps red in its low byte, so 0x0000FF is pure red.
            h.Cad.Brush.Color = (TColor)0x0000FF;    // red
            h.Rect("R", 100, 80, 200, 160);
            h.Cad.DeSelectedAllShapesByCode();
            return h;
        }

        /// <summary>Whether most of the pixels from (x0,y0) to (x1,y1) pass: the trial watermark
        /// is written at a random place and may cover a few of them.</summary>
        static bool Mostly(Func<int, int, Sd.Color> pixel, int x0, int y0, int x1, int y1, Func<Sd.Color, bool> test)
        {
            int all = 0, passed = 0;
            // Both bounds are inclusive, and the inner loop's increment counts every pixel
            // visited.
            for (int x = x0; x <= x1; x++)
                for (int y = y0; y <= y1; y++, all++)
                    if (test(pixel(x, y))) passed++;
            // At least three quarters must pass. A 17 x 17 square has 289 pixels, so 217 must
            // pass: 217 x 4 = 868 is at least 867, but 216 x 4 = 864 is not.
            return passed * 4 >= all * 3;
        }

        static void AssertRedInsideWhiteOutside(Func<int, int, Sd.Color> pixel, double scale = 1)
        {
            // (150,120) is the rectangle's centre and (300,250) lies outside it. With r = 8 each
            // square is 17 pixels wide. A scale of 2 moves the inside centre to (300,240) with r =
            // 16.
            int r = (int)(8 * scale), x = (int)(150 * scale), y = (int)(120 * scale), ox = (int)(300 * scale), oy = (int)(250 * scale);
            Assert.True(Mostly(pixel, x - r, y - r, x + r, y + r, c => c.R > 200 && c.G < 60 && c.B < 60), "inside: " + pixel(x, y));
            Assert.True(Mostly(pixel, ox - r, oy - r, ox + r, oy + r, c => c.R > 200 && c.G > 200 && c.B > 200), "outside: " + pixel(ox, oy));
        }

        static void Export(string ext, Action<DrawingCanvas, string> save, Action<DrawingCanvas, string> check)
        {
            string file = CadHost.TempFile(ext);
            try
            {
                // The check runs before the host is disposed, because the WMF and DXF checks read
                // the live canvas's Width and Height.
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
            // The Bitmap is disposed inside the check, since GDI+ keeps its file open until then
            // and the delete would fail.
            Export(".bmp", (cad, f) => cad.SaveToBmp(f), (cad, f) => { using (var b = new Sd.Bitmap(f)) AssertRedInsideWhiteOutside(b.GetPixel); });
        }

        /// <summary>A vertical linear gradient runs from the begin colour at the left to the end
        /// colour at the right, the same from top to bottom.</summary>
        [Fact]
        public void GradientFillRunsFromTheBeginToTheEndColour()
        {
            Export(".bmp", (cad, f) =>
            {
                TMyShape s = cad.GetShapeByName("R");
                s.Brush.Style = TBrushStyle.bsClear;          // a solid brush is filled over the gradient
                s.ColorBegin = (TColor)0x0000FF;
                s.ColorEnd = (TColor)0xFF0000;
                s.GradientStyle = TGradientStyle.gsLinearV;
                cad.SaveToBmp(f);
            }, (cad, f) =>
            {
                using (var b = new Sd.Bitmap(f))
                {
                    // Columns 102 and 198 lie two pixels inside the left and right edges, and rows
                    // 82 to 158 stay inside the top and bottom. In the middle, half of 255 is
                    // about 128 for both red and blue.
                    Assert.True(Mostly(b.GetPixel, 102, 82, 102, 158, c => c.R > 240 && c.G < 15 && c.B < 15), "left: " + b.GetPixel(102, 120));
                    Assert.True(Mostly(b.GetPixel, 150, 82, 150, 158, c => Math.Abs(c.R - 128) < 15 && c.G < 15 && Math.Abs(c.B - 128) < 15), "middle: " + b.GetPixel(150, 120));
                    Assert.True(Mostly(b.GetPixel, 198, 82, 198, 158, c => c.R < 15 && c.G < 15 && c.B > 240), "right: " + b.GetPixel(198, 120));
                }
            });
        }

        [Fact]
        public void JpegExportHoldsTheShape()
        {
            Export(".jpg", (cad, f) => cad.SaveToJpg(f, 90), (cad, f) =>
            {
                // A JPEG file starts with the FF D8 start-of-image marker.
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
                // Equal widths mean the read-back pixels line up with canvas pixels at scale 1.
                Assert.Equal(cad.Width, b.Width);
                // The canvas gives Win32 colour values, and FromWin32 turns them into
                // System.Drawing colours.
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
                // Even lines hold group codes and odd lines hold values. If a file has an odd
                // number of lines, the last one is dropped.
                var pairs = Enumerable.Range(0, lines.Length / 2).Select(i => (Code: int.Parse(lines[2 * i].Trim()), Value: lines[2 * i + 1].Trim())).ToList();
                Assert.Equal((0, "EOF"), pairs.Last());
                // The rectangle and the ellipse give the two polylines. The text gives the TEXT
                // entity, with its string under code 1 and its layer under code 8.
                Assert.Equal(2, pairs.Count(p => p == (0, "POLYLINE")));
                Assert.Equal(1, pairs.Count(p => p == (0, "TEXT")));
                Assert.Contains((1, "Hi"), pairs);
                Assert.Contains((8, "Layer0"), pairs);
                // The rectangle's four corners come first, closed, with Y pointing up.
                int first = pairs.IndexOf((0, "POLYLINE"));
                // A code 70 flag of 1 marks the polyline as closed.
                Assert.Equal((70, "1"), pairs[first + 3]);
                // Takes the first four X (code 10) or Y (code 20) values from the first polyline
                // onward.
                Func<int, double[]> coords = code => pairs.Skip(first).Where(p => p.Code == code).Take(4).Select(p => double.Parse(p.Value, System.Globalization.CultureInfo.InvariantCulture)).ToArray();
                // The X values follow Rect's corner order: left-top, right-top, right-bottom,
                // left-bottom.
                Assert.Equal(new[] { 100.0, 200, 200, 100 }, coords(10));
                // Y is flipped against the canvas height. With a height of 299, row 80 becomes 219
                // and row 160 becomes 139.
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
                // PageWidth is in millimetres: the width is converted to 96 dpi pixels and doubled
                // by the zoom of 2. A 210 mm page gives 1587.
                Assert.Equal((int)Math.Round(2 * h.Cad.PageWidth * 96 / 25.4), bmp.Width);
                AssertRedInsideWhiteOutside((x, y) => Sd.ColorTranslator.FromWin32((int)bmp.Canvas[x, y]), 2);
            }
        }

        [Fact]
        public void PrintWritesThePageThroughThePrinter()
        {
            string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            // The variable is cleared in finally so later tests print normally.
            Environment.SetEnvironmentVariable("IXROLOR_PRINT_DIR", dir);
            try
            {
                using (var h = RedRectangle()) h.Cad.Print(new int[0], 1);
                // A one-shape drawing must print as exactly one page.
                string page = Assert.Single(Directory.GetFiles(dir, "*.png"));
                // At a scale of 150/96, the inside centre becomes (234,187) with r = 12.
                using (var b = new Sd.Bitmap(page))
                    AssertRedInsideWhiteOutside(b.GetPixel, 150 / 96.0);   // the printer's 150 dpi
            }
            finally
            {
                Environment.SetEnvironmentVariable("IXROLOR_PRINT_DIR", null);
                // The recursive delete also removes the page files.
                if (Directory.Exists(dir)) Directory.Delete(dir, true);
            }
        }
    }
}
