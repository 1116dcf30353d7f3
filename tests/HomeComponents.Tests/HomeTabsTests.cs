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
