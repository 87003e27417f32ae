using CAD;
using Xunit;

namespace Tests.Cad
{
    /// <summary>Layers: new, rename, hide, delete, merge.</summary>
    public class LayerTests
    {
        [Fact]
        public void NewLayerIsRenamedAndHidden()
        {
            using (var h = new CadHost())
            {
                int id = h.Cad.NewLayer("Layer" + (h.Cad.GetMaxLayerId() + 1), true);
                Assert.Equal(2, h.Cad.GetLayersCount());
                h.Cad.CurrentLayerId = id;
                h.Rect("R", 20, 20, 60, 60);
                Assert.Equal(id, h.Cad.GetShapeByName("R").LayerID);

                h.Cad.SetLayerNameByName("Walls", "Layer1");
                Assert.Equal(id, h.Cad.GetLayerIdByName("Walls"));

                h.Cad.InVisibleLayerByID(id);
                Assert.False(h.Cad.IsVisibleLayerByID(id));
                h.Cad.DeSelectedAllShapesByCode();
                h.Click(40, 40);                       // a shape on a hidden layer cannot be picked
                Assert.Equal(0, h.Cad.GetSelectedShapesCount());
            }
        }

        [Fact]
        public void LayersAreMergedAndDeleted()
        {
            using (var h = new CadHost())
            {
                int a = h.Cad.NewLayer("A", true);
                int b = h.Cad.NewLayer("B", true);
                h.Cad.CurrentLayerId = a;
                h.Rect("RA", 20, 20, 60, 60);
                h.Cad.CurrentLayerId = b;
                h.Rect("RB", 100, 20, 140, 60);

                Assert.True(h.Cad.MergeLayers(a, b));
                Assert.Equal(2, h.Cad.GetLayersCount());
                Assert.Equal(a, h.Cad.GetShapeByName("RB").LayerID);
                Assert.Equal(2, h.Cad.GetShapesCountInALayer(a));

                Assert.True(h.Cad.DeleteLayerByID(a));
                Assert.Equal(1, h.Cad.GetLayersCount());
                Assert.Equal(-1, h.Cad.GetLayerIdByName("A"));
                Assert.Equal(0, h.Cad.GetShapesCount());   // its shapes go with it
            }
        }
    }
}
