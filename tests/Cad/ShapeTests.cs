/*
 * Builds drawings through a CadHost and checks four things on its canvas: adding every shape kind
 * by code, the area text in different units, arc angles from three points, and moving a handle.
 * Each test creates its own host in a using block, so the host is disposed when the test ends.
 * Shapes are added through the host's Add and Rect helpers, or straight on the canvas, and are
 * then looked up by name or by ID. Points come from the static P helper imported from CadHost.
 */
using CAD;
using Xunit;
using static Tests.Cad.CadHost;

namespace Tests.Cad
{
    /// <summary>Adding each shape kind by code, a shape's area, and resizing by a handle.</summary>
    public class ShapeTests
    {
        [Fact]
        public void EachShapeKindIsAddedByCode()
        {
            using (var h = new CadHost())
            {
                var cad = h.Cad;
                // Two-point shapes take their two end points, and the name given here is the one
                // GetShapeByName finds later.
                h.Add(TDrawTool.SpLine, "Line", P(13, 4), P(40, 50));
                h.Add(TDrawTool.SpRuleLine, "Rule", P(131, 41), P(140, 150));
                h.Add(TDrawTool.SpPolyLine, "PolyLine", P(90, 11), P(80, 70), P(110, 120));
                // The polygon gets three points here, and four are checked further down.
                h.Add(TDrawTool.SpPolygon, "Polygon", P(190, 11), P(180, 70), P(210, 120));
                h.Rect("Rect", 20, 150, 80, 200);
                // The ellipse is given as the four corners of a 50 by 60 box, in order around it.
                h.Add(TDrawTool.SpEllipse, "Ellipse", P(300, 20), P(350, 20), P(350, 80), P(300, 80));
                h.Add(TDrawTool.SpElliArc, "Arc", P(230, 211), P(280, 211), P(280, 270));
                h.Add(TDrawTool.SpPolyBezier, "Bezier", P(100, 100), P(123, 211), P(180, 270), P(220, 270));
                // The text shape goes straight to the canvas rather than through the host. The
                // call passes the canvas itself, a four-corner box, 0.5 and the string that later
                // shows up as the shape's Info.
                cad.AddShapeByCode(cad, TDrawTool.SpText, "Text", new[] { P(130, 140), P(200, 140), P(200, 180), P(130, 180) }, 0.5, "Hello");
                // Pt1 and Pt2 are 8 by 8 boxes centred on (100, 250) and (300, 150), and the link
                // created below joins them.
                h.Add(TDrawTool.SpLineLinkLine, "Pt1", P(96, 246), P(104, 246), P(104, 254), P(96, 254));
                h.Add(TDrawTool.SpLineLinkLine, "Pt2", P(296, 146), P(304, 146), P(304, 154), P(296, 154));
                // A 16 by 12 bitmap is enough to place an image shape. AddImageShapeByCode returns
                // the new shape's ID, as CreateLink does, and both IDs are checked to be
                // non-negative.
                var bmp = new Elrevia.Vcl.TBitmap { Width = 16, Height = 12 };
                int image = cad.AddImageShapeByCode("Image", Elrevia.Vcl.Units.Types.Point(330, 200), bmp);
                int link = cad.CreateLink("Link", cad.GetShapeByName("Pt1"), 0, cad.GetShapeByName("Pt2"), 0);

                // The count is thirteen: the eleven named shapes added above, plus the image and
                // the link.
                Assert.Equal(13, cad.GetShapesCount());
                Assert.True(image >= 0 && link >= 0);
                Assert.IsType<TMyLine>(cad.GetShapeByName("Line"));
                Assert.IsType<TMyRuleLine>(cad.GetShapeByName("Rule"));
                Assert.IsType<TMyPolyLine>(cad.GetShapeByName("PolyLine"));
                Assert.IsType<TMyPolygon>(cad.GetShapeByName("Polygon"));
                Assert.Equal(4, cad.GetShapeByName("Polygon").GetPointsCount()); // closed by the first point
                Assert.IsType<TMyRectangle>(cad.GetShapeByName("Rect"));
                Assert.IsType<TMyEllipse>(cad.GetShapeByName("Ellipse"));
                Assert.IsType<TMyElliArc>(cad.GetShapeByName("Arc"));
                Assert.IsType<TMyPolyBezier>(cad.GetShapeByName("Bezier"));
                Assert.Equal("Hello", cad.GetShapeByName("Text").Info);
                Assert.IsType<TMyLineLinkLine>(cad.GetShapeByName("Pt1"));
                Assert.IsType<TMyImage>(cad.GetShapeByID(image));
                // IsType returns the shape already cast, so the link line's point count can be
                // read below.
                var line = Assert.IsType<TMyLinkLine>(cad.GetShapeByID(link));
                Assert.True(cad.GetShapeByName("Pt1").HasLinkShapes() && cad.GetShapeByName("Pt2").HasLinkShapes());
                Assert.True(line.GetPointsCount() >= 2);
            }
        }

        /// <summary>Areas of a 10-inch square and a 10-inch circle (96 ppi).</summary>
        [Fact]
        public void AreaIsGivenInTheCanvasUnit()
        {
            using (var h = new CadHost())
            {
                // At 96 ppi, 960 pixels is 10 inches, so the square covers 100 square inches and
                // the ellipse inside it about 78.54.
                h.Rect("R", 0, 0, 960, 960);
                h.Add(TDrawTool.SpEllipse, "E", P(0, 0), P(960, 0), P(960, 960), P(0, 960));
                // GetInfo follows TheUNIT at the time of the call. 100 in² is 6.4516 dm², shown as
                // 6.45, and 78.54 in² is 506.71 cm², or 5.07 dm². The value is right-aligned in
                // nine characters.
                h.Cad.TheUNIT = TUnits.dm;
                Assert.Equal("Area=     6.45dm2", h.Cad.GetShapeByName("R").GetInfo());
                Assert.Equal("Area=     5.07dm2", h.Cad.GetShapeByName("E").GetInfo());
                h.Cad.TheUNIT = TUnits.cm;
                Assert.Equal("Area=   506.71cm2", h.Cad.GetShapeByName("E").GetInfo());
            }
        }

        /// <summary>Arc angles in upward-y terms: a point straight above the centre is at 90
        /// degrees and one straight below at 270, as the Atan branches give beside them.</summary>
        [Fact]
        public void PointsStraightAboveAndBelowTheCentreTakeTheirAngles()
        {
            using (var h = new CadHost())
            {
                double r = 0, a1 = 0, a2 = 0;
                // Subtracting from the canvas height turns the upward-y values 150 and 50 into
                // canvas rows.
                int top = h.Cad.Height;                 // y = 0 flipped
                h.Cad.GetRA1A2By3Points(P(100, top - 150), P(0, 0), P(100, top - 50), P(100, 100), ref r, ref a1, ref a2);
                // Both points lie 50 from (100, 100) along the vertical, so r is 50. The arrays
                // are compared with exact double equality, so the angles must come out as exactly
                // 270 and 90.
                Assert.Equal(new[] { 50.0, 270, 90 }, new[] { r, a1, a2 });
            }
        }

        /// <summary>SizeShape moves any handle InWhichHot hands out, the last point's too.</summary>
        [Fact]
        public void LastPointIsMovedBySizeShape()
        {
            using (var h = new CadHost())
            {
                h.Add(TDrawTool.SpLine, "L", P(20, 20), P(100, 60));
                var l = h.Cad.GetShapeByName("L");
                // Handle 1 of a two-point line is its last point, and here it moves from (100, 60)
                // to (140, 100).
                h.Cad.SizeShape(l, 1, P(140, 100));
                Assert.Equal(P(140, 100), l.GetPoint(1));
            }
        }
    }
}
