using Tizen.NUI;
using Tizen.TV.App.ChannelList.ChannelManager;
using Tizen.TV.App.ChannelList.Common;
using Xunit;
using Key = Tizen.NUI.Key;

namespace ChannelList.Tests
{
    /// <summary>The channel manager (003): its channel list.</summary>
    [Collection("TV service")]
    public class ChannelManagerTests
    {
        private static void Press(string keyName)
        {
            Window.Instance.FeedKey(new Key(keyName, keyName, 0, 0, 0, Key.StateType.Down) { LogicalKey = keyName });
            Window.Instance.FeedKey(new Key(keyName, keyName, 0, 0, 0, Key.StateType.Up) { LogicalKey = keyName });
        }

        [Fact]
        public void TheListShowsTheChannelsAndReturnChecksTheFocusedOne()
        {
            var layouts = new LayoutManager();
            var model = new ChannelListViewModel(CLViewType.ManagableSatellite);
            model.BindLayout(layouts);
            Assert.Equal(8, model.LoadChannels());
            Assert.True(layouts.MainLayout.ChannelList.SetFocusTo(1));
            Press("Return");
            Assert.Equal(new[] { 1 }, model.CheckedItems);
            Assert.True(model.ChannelItems[1].IsChecked);
            layouts.Dispose();
        }
    }
}
