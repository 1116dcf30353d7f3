using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using Tizen.Tv.App.CoBA.Components.Home;
using Xunit;

namespace HomeComponents.Tests
{
    /// <summary>The home tabs (009) and the On Now row (010): which rows and tabs the components list.</summary>
    public class HomeTabsTests
    {
        static HomeTabsTests()
        {
            RuntimeHelpers.RunClassConstructor(typeof(LiveTvTests).TypeHandle);
        }

        [Fact]
        public void TabLayer_ListsTheHomeTabFirstAndTheAppsTabLast()
        {
            new CompTabLayerCache().GetTabList(out Dictionary<string, string> tabs);

            Assert.Equal(CompHomeTab.CLASS_ID, tabs.Keys.First());
            Assert.Equal("d/apps.tab", tabs.Keys.Last());
        }

        [Fact]
        public void HomeTab_HasTheRecentAndLauncherRowsAboveTheOptionsAndBottomBar()
        {
            Assert.True(new CompHomeTabCache().GetItems(out string[] rows));

            Assert.Equal(new[] { "d/recent.row@OnNow", CompLauncher.CLASS_ID, "d/continuewatchrow" }, rows.Take(3));
            Assert.Equal(new[] { CompOptionRow.CLASS_ID, "s/terra.bottom@" + CompHomeTab.CLASS_ID }, rows.Skip(rows.Length - 2));
        }

        [Fact]
        public void LiveTab_StartsWithTheOnNowRowAndEndsWithTheBottomBar()
        {
            Assert.True(new CompLiveTabCache().GetItems(out string[] rows));

            Assert.Equal("s/livetv.row@OnNow", rows.First());
            Assert.Equal("s/terra.bottom@" + CompLiveTab.CLASS_ID, rows.Last());
        }

        [Fact]
        public void OnNowRow_HasADefaultChannelLayerWhenTheTvServiceHasChannels()
        {
            var onNow = new OnNow(reason => { });

            // Up to 10 channels of the TV source (s/livetv.pig_layer@Default.<TV source>.10), bound on a worker thread.
            bool HasDefaultLayer() => onNow.GetComponents().Any(id => id.StartsWith("s/livetv.pig_layer@Default.") && id.EndsWith(".10"));
            for (int i = 0; i < 50 && !HasDefaultLayer(); i++) Thread.Sleep(100);
            Assert.True(HasDefaultLayer());
        }
    }
}
