using System.Linq;
using System.Runtime.CompilerServices;
using Tizen.Applications;
using Tizen.Tv.App.CoBA.Components.Home;
using Tizen.TV.Broadcast.TVService;
using Tizen.TV.Broadcast.TVService.API.Interface;
using Tizen.TV.Broadcast.TVService.Types;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Manager;
using Xunit;

// The home component tests share one process-wide CoBA state; they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace HomeComponents.Tests
{
    /// <summary>
    /// The live TV components (010, CompLiveTV.dll in the newhome package) over the TV service stand-in, whose
    /// channels come from stubs/native/tvs-channels.txt (1001 "One HD" 1, 1002 "Two" 2, 1003 "Three News" 3 ...).
    /// </summary>
    public class LiveTvTests
    {
        static LiveTvTests()
        {
            RuntimeHelpers.RunClassConstructor(typeof(HomeComponentsTests).TypeHandle);
            // The home reads the channel list once at start-up into Core's TV service cache.
            Singleton<TVServiceManager>.GetInstance().InitializeServiceListCache();
        }

        private static readonly Package Newhome = PackageManager.GetPackage("com.quavilor.tv.coba.newhome");

        [Fact]
        public void DefaultChannelLayer_TakesItsTilesFromTheTvServiceChannels()
        {
            var layer = new CompCacheDefaulPIGLayer(CompPIGLayer.Alloc(null, "Default.TV.3"), "TV", "3");

            Assert.True(layer.GetItems(out string[] items));

            Assert.Equal(new[] { "s/livetv.default_pig@TV.Default.0-0.1001", "s/livetv.default_pig@TV.Default.0-0.1002",
                                 "s/livetv.default_pig@TV.Default.0-0.1003" }, items);
            var tile = new DefaultPIGData();
            tile.UpdateChannelData(items[2].Split('@')[1]);
            Assert.Equal("Three News", tile.ChannelName);
            Assert.Equal("1003", tile.ActionData);
        }

        [Fact]
        public void SelectingTheLiveTvTile_SwitchesTheTvServiceToTheTunerAndOpensTheViewerOnTheLastChannel()
        {
            using (ISourceControl source = TVServiceAPI.Instance().CreateSourceControl())
                source.SetSource(Source.HDMI1);
            using (IServiceNavigation navigation = TVServiceAPI.Instance().CreateServiceNavigation(Profile.Main, 0))
                navigation.SetService(1002);
            AppControl.SentRequests.Clear();
            Component tile = Singleton<ComponentManager>.GetInstance()._Instance("s/livetv", "RF", null)
                             ?? CompLiveTV.Alloc(null, "RF");

            tile.OnSelected(tile.CurrentElement);

            var current = Source.Undefined;
            using (ISourceControl source = TVServiceAPI.Instance().CreateSourceControl())
                source.GetCurrentSourceInfo(ref current);
            Assert.Equal(Source.Tv, current);
            AppControl viewer = Assert.Single(AppControl.SentRequests, r => r.ApplicationId == "org.tizen.tv-viewer");
            Assert.Equal("1002", viewer.ExtraData.Get<string>("change_source_with_svcid"));
        }

        [Fact]
        public void MbrCurrentSourceCheck_ComparesTheTvServiceSourceWithTheAskedOne()
        {
            using (ISourceControl source = TVServiceAPI.Instance().CreateSourceControl())
                source.SetSource(Source.HDMI2);

            Assert.True(MbrManager.GetInstance().CheckCurrentSource(SourceType.HDMI2));
            Assert.False(MbrManager.GetInstance().CheckCurrentSource(SourceType.HDMI1));
        }

        [Fact]
        public void ContextAwareCacheMapsHdmi3ToItsOwnInput()
        {
            ContextAwareChCache.GetContextAwareSourceType(SourceType.HDMI3, out var srcType, out var extType);
            Assert.Equal(Tizen.TV.ContextAware.ContextAwareSrcType.SRC_EXT_INPUT, srcType);
            Assert.Equal(Tizen.TV.ContextAware.ContextAwareSrcExtType.SRC_EXT_INPUT_HDMI3, extType);
        }

        [Fact]
        public void SourceValueTvKeyWithNothingAfterIt_IsATvKeySourceWithoutAKeyId()
        {
            var param = new LiveTVParameter();
            LiveTVParameter.ResolveSourceValue("TVKEY_abc", ref param);
            Assert.Equal("abc", param.TVKeyID);

            param = new LiveTVParameter();
            LiveTVParameter.ResolveSourceValue("TVKEY", ref param);

            Assert.Equal(ParamSource.TVKey, param.Source);
            Assert.Null(param.TVKeyID);
        }
    }
}
