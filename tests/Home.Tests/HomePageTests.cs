using Tizen.Tv.App.CoBA.Components.Home;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.ViewPlugin.Page;
using Xunit;

namespace Home.Tests
{
    // The home app's media category page (005): what the Home category holds and how a tile click reaches its component.
    public class HomePageTests
    {
        private class ProbeEntity : Entity
        {
            public Element SelectedElement;

            public override void OnSelected(Element element) => SelectedElement = element;
        }

        [Fact]
        public void ClickOnAPageTileSelectsItsComponentWithItsCurrentElement()
        {
            var entity = new ProbeEntity { ClassID = "d/topbanner.setup.tile" };
            entity.CurrentElement = new Element(entity, "{\"title\":\"Set up\",\"type\":\"Tile\"}");
            var tile = new Tile(null);
            Tile.FillTile(tile, entity, null);

            NewPageModel.GetInstance().OnItemClick(tile);

            Assert.Same(entity.CurrentElement, entity.SelectedElement);
        }
    }
}
