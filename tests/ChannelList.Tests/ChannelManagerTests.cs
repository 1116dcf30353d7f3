using System.Collections.Generic;
using System.Linq;
using Tizen.Applications;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.App.ChannelList.ChannelManager;
using Tizen.TV.App.ChannelList.Common;
using Xunit;
using Key = Tizen.NUI.Key;

namespace ChannelList.Tests
{
    /// <summary>
    /// The channel manager (003) as its program starts it, driven by keys, over a fresh copy of the TV service
    /// stand-in's seed (channels 1 One HD, 2 Two, 3 Three News, 4 Four Sport, 5, 7, 9, 12; list 1: 1 and 3).
    /// </summary>
    [Collection("TV service")]
    public class ChannelManagerTests
    {
        private static void Press(params string[] keyNames)
        {
            foreach (string keyName in keyNames)
            {
                Window.Instance.FeedKey(new Key(keyName, keyName, 0, 0, 0, Key.StateType.Down) { LogicalKey = keyName });
                Window.Instance.FeedKey(new Key(keyName, keyName, 0, 0, 0, Key.StateType.Up) { LogicalKey = keyName });
            }
        }

        /// <summary>The texts shown under a view.</summary>
        private static IEnumerable<string> Texts(View view) => view.Children.SelectMany(Texts).Prepend((view as TextLabel)?.Text);

        /// <summary>Runs the loop until the condition holds (the PIN popup answers a valid PIN from a timer).</summary>
        private static void RunUntil(System.Func<bool> done)
        {
            for (int i = 0; i < 200 && !done(); i++)
            {
                HostLoop.RunFor(50);
            }
            Assert.True(done());
        }

        /// <summary>The channel manager from its start (what Program.OnCreate, OnResume and the first focus gain do) to
        /// its pause; focus on the first channel.</summary>
        private sealed class Session : System.IDisposable
        {
            private readonly System.Threading.SynchronizationContext runner = System.Threading.SynchronizationContext.Current;
            private readonly ChannelManagerApp app;
            private readonly ButtonManager buttons;

            public Session()
            {
                // The app posts its timers' work to the context it starts on: the loop's (RunUntil runs it).
                TizenSynchronizationContext.Initialize();
                app = new ChannelManagerApp();
                Tizen.TV.FLUX.Component.ComponentEntry.Initialize();
                TVSUtil.SetContext((AppContext)"com.quavilor.tv.channel-manager");
                CategoryCache.CurrentCategory = Category.CategoryAll;
                Model = new ChannelListViewModel(CLViewType.ManagableSatellite);
                buttons = new ButtonManager(Model);
                app.SetChannelListViewModel(Model);
                app.SetButtonManager(buttons);
                app.CreateView();
                // The categories are shown once their loading thread is done (it posts that to the loop).
                using (var loaded = new System.Threading.ManualResetEventSlim())
                {
                    EventManager.EventCallback done = (data, user) => loaded.Set();
                    EventManager.Instance.RegisterEvent(Event.CategoriesListLoaded, done);
                    app.LoadData();
                    RunUntil(() => loaded.IsSet);
                    EventManager.Instance.UnregisterEvent(Event.CategoriesListLoaded, done);
                }
                app.OnResume();
                app.AfterOnResume();
                app.LoadChannels(false);
                app.FirstFocusGained();
                Assert.True(ChannelManagerApp.LayoutManager.MainLayout.ChannelList.SetFocusTo(0));
            }

            public ChannelListViewModel Model { get; }

            /// <summary>The program's pause (it exits then); its TV service sessions stay for the next test.</summary>
            public void Dispose()
            {
                app.OnPause();
                buttons.MuteEvents();
                ChannelManagerApp.LayoutManager.Dispose();
                Model.Dispose();
                System.Threading.SynchronizationContext.SetSynchronizationContext(runner);
            }
        }

        [Fact]
        public void TheListShowsTheChannelsAndReturnChecksTheFocusedOne()
        {
            using (TVServiceSeed.Shipped())
            {
                using var session = new Session();
                var model = session.Model;
                Assert.Equal(8, model.ChannelItems.Count);
                Press("Down", "Return");
                Assert.Equal(new[] { 1 }, model.CheckedItems);
                Assert.True(model.ChannelItems[1].IsChecked);
                // The shown texts: the count of checked channels, the category names (their string ids' text).
                var texts = Texts(ChannelManagerApp.LayoutManager.MainLayout.RootLayout).ToList();
                Assert.Contains("Selected : 1/8", texts);
                Assert.Contains("All", texts);
                Assert.Contains("TV", texts);
            }
        }

        [Fact]
        public void LockAndUnlockAskThePinAndWriteTheLock()
        {
            using (TVServiceSeed.Shipped())
            {
                using var session = new Session();
                var model = session.Model;
                // Check 2 Two, Right to Select all, Down to Lock (third button), Return, the PIN 0000 (vconf.ini).
                Press("Down", "Return", "Right", "Down", "Down", "Down", "Return", "0", "0", "0", "0");
                RunUntil(() => model.ChannelItems[1].IsLocked);
                // Check it again: the button is Unlock now.
                Press("Down", "Return", "Right", "Down", "Down", "Down", "Return", "0", "0", "0", "0");
                RunUntil(() => !model.ChannelItems[1].IsLocked);
            }
        }

        [Fact]
        public void DeletedTVPlusChannelIsRestored()
        {
            using (TVServiceSeed.Lines("2001|1|0|News One|2|1|0|0\n2002|2|0|Plus Movies|14|1|0|0\n2003|3|0|Sport Three|2|1|0|0\n"))
            {
                using var session = new Session();
                var model = session.Model;
                // Check 2 Plus Movies (a TV Plus channel), Delete (second button), confirm.
                Press("Down", "Return", "Right", "Down", "Down", "Return", "Return");
                Assert.Equal(new ulong[] { 2001, 2003 }, model.ChannelItems.Select(c => c.ServiceId));
                // Restore TV Plus (shown after Lock now that a channel is deleted), confirm.
                Press("Right", "Down", "Down", "Down", "Down", "Return", "Return");
                Assert.Equal(new ulong[] { 2001, 2002, 2003 }, model.ChannelItems.Select(c => c.ServiceId));
            }
        }

        [Fact]
        public void ChangeNumberMovesTheCheckedChannelAndWritesTheNumbers()
        {
            using (TVServiceSeed.Shipped())
            {
                using var session = new Session();
                // Check 2 Two, Right to the buttons, Change Number, one place down, Return.
                Press("Down", "Return", "Right", "Down", "Return", "Down", "Return");
                Assert.Equal(1002UL, TVSUtil.GetChannelByMajorMinor(3, 0, true));
                Assert.Equal(1003UL, TVSUtil.GetChannelByMajorMinor(2, 0, true));
            }
        }

        [Fact]
        public void RenameChannelWritesTheTypedName()
        {
            using (TVServiceSeed.Shipped())
            {
                using var session = new Session();
                var model = session.Model;
                // Check 2 Two, Rename Channel (fourth button), "Two" becomes "Tw2".
                Press("Down", "Return", "Right", "Down", "Down", "Down", "Down", "Return", "BackSpace", "2", "Return");
                model.Invalidate();
                model.LoadChannels();
                Assert.Equal("Tw2", model.ChannelItems[1].ChannelName);
            }
        }

        [Fact]
        public void ChangeOrderMovesTheCheckedChannelInTheFavouriteList()
        {
            using (TVServiceSeed.Shipped())
            {
                using var session = new Session();
                var model = session.Model;
                // To the category list, down to Favourites 1, Right; check 3 Three News; Change Order (third button), up, Return.
                Press("Left", "Down", "Down", "Down", "Down", "Right", "Down", "Return", "Right", "Down", "Down", "Down", "Return", "Up", "Return");
                Assert.Equal(new List<ulong> { 1003, 1001 }, TVSUtil.GetServicesFromTVS(Category.CategoryFavorite(1), false));
                Assert.Equal(1003UL, model.ChannelItems[0].ServiceId);
            }
        }

        [Fact]
        public void AddChannelsPutsTheCheckedChannelsAtTheEndOfTheFavouriteList()
        {
            using (TVServiceSeed.Shipped())
            {
                using var session = new Session();
                // Favourites 1, Add Channels (first button); in the popup check 2 Two, Right to its Add button, OK.
                Press("Left", "Down", "Down", "Down", "Down", "Right", "Right", "Down", "Return", "Return", "Right", "Return");
                Assert.Equal(new List<ulong> { 1001, 1003, 1002 }, TVSUtil.GetServicesFromTVS(Category.CategoryFavorite(1), false));
                Assert.Equal(3, session.Model.ChannelItems.Count);
            }
        }

        [Fact]
        public void RemoveTakesTheCheckedChannelOutOfTheFavouriteList()
        {
            using (TVServiceSeed.Shipped())
            {
                using var session = new Session();
                var model = session.Model;
                // Favourites 1, check 1 One HD, Remove (second button), confirm.
                Press("Left", "Down", "Down", "Down", "Down", "Right", "Return", "Right", "Down", "Down", "Return", "Return");
                Assert.False(TVSUtil.IsServiceIdInFavorite(1001, 1));
                Assert.Equal(new List<ulong> { 1003 }, TVSUtil.GetServicesFromTVS(Category.CategoryFavorite(1), false));
                Assert.Single(model.ChannelItems);
            }
        }

        [Fact]
        public void RenameFavouritesStoresTheTypedName()
        {
            using (TVServiceSeed.Shipped())
            {
                using var session = new Session();
                // Favourites 1, Rename Favourites (fourth button), "Favourites 1" becomes "Favourites X".
                Press("Left", "Down", "Down", "Down", "Down", "Right", "Right", "Down", "Down", "Down", "Down", "Return", "BackSpace", "X", "Return");
                Assert.Equal("Favourites X", Tizen.TV.App.ChannelList.Common.TVS2025NameSpace.Utils.GetFavoriteName(1));
            }
        }
    }
}
