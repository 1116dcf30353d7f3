using Tizen.NUI;
using Tizen.TV.App.ChannelList.ChannelList;
using Tizen.TV.App.ChannelList.Common;
using Xunit;
using Key = Tizen.NUI.Key;

namespace ChannelList.Tests
{
    /// <summary>The channel list (002): its screen over the TV service stand-in's eight channels.</summary>
    [Collection("TV service")]
    public class ChannelListTests
    {
        private static void Press(string keyName)
        {
            Window.Instance.FeedKey(new Key(keyName, keyName, 0, 0, 0, Key.StateType.Down) { LogicalKey = keyName });
            Window.Instance.FeedKey(new Key(keyName, keyName, 0, 0, 0, Key.StateType.Up) { LogicalKey = keyName });
        }

        private static (ChannelListApp, ChannelViewModel) Start()
        {
            CategoryCache.CurrentCategory = Category.CategoryAll; // the channel manager tests leave a favourite list chosen
            var app = new ChannelListApp();
            var model = new ChannelViewModel(CLViewType.ChannelList);
            app.SetChannelViewModel(model);
            app.CreateView();
            app.LoadChannels(true);
            return (app, model);
        }

        [Fact]
        public void OkOnAChannelTunesIt()
        {
            var (app, model) = Start();
            Assert.Equal(8, model.ChannelItems.Count);
            Assert.True(ChannelListApp.LayoutManager.MainLayout.ChannelList.SetFocusTo(2));
            Press("Return");
            Assert.Equal(model.ChannelItems[2].ServiceId, TVSUtil.GetCurrentServiceId());
            Assert.True(model.ChannelItems[2].IsSelected);
            app.Dispose();
        }

        [Fact]
        public void AnEmptyDatabaseShowsTheNoChannelScreen()
        {
            using (TVServiceSeed.Lines(""))
            {
                var (app, model) = Start();
                Assert.Empty(model.ChannelItems);
                Assert.True(ChannelListApp.LayoutManager.MainLayout.IsNoChannelLayout());
                app.Dispose();
            }
        }

        [Fact]
        public void TheEditButtonShowsItsText()
        {
            var (app, _) = Start();
            Assert.Equal("Edit", ChannelListApp.LayoutManager.MainLayout.EditButton.Text);
            app.Dispose();
        }

        [Fact]
        public void ATypedNumberOfNoChannelTunesNothing()
        {
            // Service 0 is a channel here: a number of no channel once answered 0 and tuned it.
            using (TVServiceSeed.Lines("1001|1|0|One|2|1|0|0\n0|5|0|Five|2|1|0|0\n"))
            {
                var (app, _) = Start();
                EventManager.Instance.SendEvent(Event.NumberEntered, "6");
                Assert.Equal(1001UL, TVSUtil.GetCurrentServiceId());
                app.Dispose();
            }
        }

        [Fact]
        public void ATypedNumberTunesItsChannel()
        {
            var (app, _) = Start();
            // What the number entry sends once the typed digits stand (after its pause, or on OK).
            EventManager.Instance.SendEvent(Event.NumberEntered, "9");
            Assert.Equal(1007UL, TVSUtil.GetCurrentServiceId());
            app.Dispose();
        }

        [Fact]
        public void TheAntennaRowComesBackAfterALayoutWithoutIt()
        {
            // A source without antenna removes the row; a later source with antenna and sort shows it again.
            var (app, _) = Start();
            var layout = ChannelListApp.LayoutManager.MainLayout;
            layout.SetAntennaLayout(AntennaLayoutVariant.None);
            Assert.Null(layout.AntennaButton);
            layout.SetAntennaLayout(AntennaLayoutVariant.AntennaAndSort);
            Assert.True(layout.AntennaButton.IsOnWindow);
            app.Dispose();
        }

        [Fact]
        public void TheGenreOptionListIsAnnouncedByItsTitle()
        {
            // The text the option list speaks before its first item when a genre list opens (the categories ask the
            // layout for the list).
            var (app, _) = Start();
            Assert.Equal("Genre selection", ChannelListApp.LayoutManager.MainLayout.GetListOption(ListOptionVariant.Genre, null).Item2);
            app.Dispose();
        }
    }
}
