using System.Linq;
using Tizen.TV.Service.CoBA.Core;
using Xunit;

namespace Settings.Tests
{
    /// <summary>
    /// The EPG genre row (008) as the live tab creates it: s/epg.row from the EPG package's CompEPG.dll. The device
    /// file of this build does not enable featureconf broadcasting.epg.tvplus.genre_filter_support.
    /// </summary>
    [Collection("CoBA components")]
    public class EpgGenreRowTests
    {
        [Fact]
        public void GenreRowHoldsTheGenreLayerWhichListsNoTilesWithoutTheGenreFilterFeature()
        {
            Host.Start();
            Host.Load("com.quavilor.tv.coba.epg");

            Component row = Host.Create("s/epg.row");

            Component layer = row.ChildAll().Single();
            Assert.Equal("s/epg.genre.layer", layer.ClassID);
            Assert.Empty(layer.ChildAll());
        }
    }
}
