using CAD;
using Xunit;
using Elrevia.Vcl;
using Elrevia.Vcl.Units;
using Tests.Framework;
using static Tests.Cad.CadHost;

namespace Tests.Cad
{
    /// <summary>The rules the jobs rest on: how deep undo goes, the trial version's shape limit,
    /// and which way a gradient fill runs.</summary>
    public class RuleTests
    {
        [Fact]
        public void UndoGoesBackAsManyStepsAsUndoRedoSize()
        {
            using (var h = new CadHost())
            {
                h.Cad.UndoRedoSize = 3;
                for (int i = 0; i < 5; i++) h.Rect("R" + i, 10 + 30 * i, 10, 30 + 30 * i, 30);
                for (int i = 0; i < 3; i++) Assert.NotEqual(-1, h.Cad.PopFromUndoRedoShapeList() + 1);
                Assert.Equal(2, h.Cad.GetShapesCount());
                Assert.Equal(-1, h.Cad.PopFromUndoRedoShapeList());   // the older steps were dropped
                Assert.Equal(2, h.Cad.GetShapesCount());
                Assert.NotNull(h.Cad.GetShapeByName("R1"));
            }
        }

        [Fact]
        public void ShapePastTheTrialLimitIsRefused()
        {
            using (var h = new CadHost())
            {
                int last = 0;
                string message = null;
                Ui.Answer(f =>
                {
                    for (int i = 0; i < Forms.Screen.CustomFormCount; i++)
                        if (Forms.Screen[i] is TMessageForm && Forms.Screen[i].Showing) message = ((TMessageForm)Forms.Screen[i]).Message.Caption;
                    Ui.Click(f, Consts.SMsgDlgOK);
                }, () =>
                {
                    for (int i = 0; i < 300 && last >= 0; i++) last = h.Add(TDrawTool.SpLine, "L" + i, P(i, 0), P(i, 10));
                });
                Assert.Equal(-1, last);
                Assert.Equal(281, h.Cad.GetShapesCount());
                Assert.Equal("you can not draw more shapes in Trial version! ", message);
            }
        }

        /// <summary>A vertical linear gradient runs from the begin colour at the left to the end
        /// colour at the right, the same from top to bottom.</summary>
        [Fact]
        public void GradientFillRunsFromTheBeginToTheEndColour()
        {
            string file = TempFile(".bmp");
            try
            {
                using (var h = new CadHost())
                {
                    h.Rect("R", 100, 80, 200, 160);
                    h.Cad.DeSelectedAllShapesByCode();
                    TMyShape s = h.Cad.GetShapeByName("R");
                    s.Brush.Style = TBrushStyle.bsClear;   // a solid brush is filled over the gradient
                    s.ColorBegin = (TColor)0x0000FF;
                    s.ColorEnd = (TColor)0xFF0000;
                    s.GradientStyle = TGradientStyle.gsLinearV;
                    h.Cad.SaveToBmp(file);
                }
                using (var b = new System.Drawing.Bitmap(file))
                {
                    Assert.True(Mostly(b, 102, c => c.R > 240 && c.G < 15 && c.B < 15), "left: " + b.GetPixel(102, 120));
                    Assert.True(Mostly(b, 150, c => System.Math.Abs(c.R - 128) < 15 && c.G < 15 && System.Math.Abs(c.B - 128) < 15), "middle: " + b.GetPixel(150, 120));
                    Assert.True(Mostly(b, 198, c => c.R < 15 && c.G < 15 && c.B > 240), "right: " + b.GetPixel(198, 120));
                }
            }
            finally { System.IO.File.Delete(file); }
        }

        /// <summary>Whether most of the column x from y 82 to 158 passes: the trial watermark is
        /// written at a random place and may cover a few of its pixels.</summary>
        static bool Mostly(System.Drawing.Bitmap b, int x, System.Func<System.Drawing.Color, bool> test)
        {
            int passed = 0;
            for (int y = 82; y <= 158; y++) if (test(b.GetPixel(x, y))) passed++;
            return passed * 4 >= 77 * 3;
        }
    }
}
