using System.Collections.Generic;
using System.IO;
using System.Threading;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin.Common;
using Tizen.TV.Service.ViewPlugin.Page;
using Tizen.TV.System.Manager;
using Xunit;

namespace ViewPlugin.Tests
{
    /// <summary>The page framework (069): the tile tree built from entities, the list view model, view events.</summary>
    [Collection("Page model")]
    public class PageTests
    {
        private class PageEntity : Entity
        {
            public PageEntity(string id, string uiJson)
            {
                ClassID = id;
                CurrentElement = new Element(this, uiJson);
            }
        }

        private class Recorder : IViewModelObserver, IViewListener
        {
            public List<PageViewModelEventArgs> Events = new List<PageViewModelEventArgs>();
            public bool Consume;
            public int Calls;

            public void OnNotify(PageViewModelEventArgs args) => Events.Add(args);

            public bool OnViewEvent(ViewEvent e, ViewEventArgs param)
            {
                Calls++;
                return Consume;
            }
        }

        private static (NewPageModel, Entity) Root()
        {
            var model = NewPageModel.GetInstance();
            var root = new PageEntity("s/firstscreen", "{\"type\":\"Root\"}");
            model.AddItem(null, root);
            return (model, root);
        }

        [Fact]
        public void AddItem_MirrorsEntitiesAsTilesFromTheirUiJson()
        {
            var (model, root) = Root();
            var apps = new PageEntity("t.apps", "{\"type\":\"Row\",\"title\":\"Apps\",\"priority\":1}");
            var live = new PageEntity("t.live", "{\"type\":\"HomeVideoPreview\",\"title\":\"Live\",\"priority\":5,\"focusable\":false}");
            model.AddItem(root, apps);
            model.AddItem(root, live);

            Tile liveTile = model.GetTile("t.live");
            Assert.Equal(new[] { "t.apps", "t.live" }, new List<Tile>(model.GetChildren(model.GetTile(root))).ConvertAll(t => t.ID));
            Assert.Equal("Live", liveTile.CurrentElement.Title);
            Assert.True(liveTile.CurrentElement.Playable);
            Assert.False(liveTile.CurrentElement.TileFocusable);
            Assert.Same(liveTile, model.FindFocusPriorityChild());
        }

        [Fact]
        public void FindFocusPriorityChild_RootWithDefaultFocusAndNoChildrenYetGivesNull()
        {
            var model = NewPageModel.GetInstance();
            var root = new PageEntity("s/firstscreen", "{\"type\":\"Root\",\"extension\":{\"default_focus\":\"t.apps\"}}");
            model.AddItem(null, root);

            Assert.Null(model.FindFocusPriorityChild(null, true));
        }

        [Fact]
        public void ListViewModel_ReportsAnItemAddedToAShownGroup()
        {
            var (model, root) = Root();
            var group = new PageEntity("g.tv", "{\"type\":\"Row\"}");
            model.AddItem(root, group);
            model.AddItem(group, new PageEntity("g.tv.1", "{\"type\":\"Tile\",\"title\":\"One\"}"));
            var vm = new ListViewModel(model);
            var views = new Recorder();
            vm.AddObserver(views);
            model.AddObserver(vm);
            model.EnableUiUpdate();
            vm.SetRoot(model.GetTile(root));

            model.AddItem(group, new PageEntity("g.tv.2", "{\"type\":\"Tile\",\"title\":\"Two\"}"));
            model.RemoveObserver(vm);

            var insert = views.Events.Find(e => e.Type == PageEventArgs.PageEventType.ViewModelInsertItem);
            Assert.Equal("g.tv.2", insert.Tile.Tile.ID);
            Assert.Equal(1, insert.ItemIndex);
            Assert.Equal(new ListViewModel.Position(0, 1).ToString(), vm.FindChildPosition(model.GetTile("g.tv.2", "g.tv")).ToString());
        }

        [Fact]
        public void SendViewEvent_StopsAtTheFirstListenerThatConsumesIt()
        {
            var first = new Recorder { Consume = true };
            var second = new Recorder();
            ViewEventHandler.GetInstance().RegisterEvent(first);
            ViewEventHandler.GetInstance().RegisterEvent(second);

            bool consumed = ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.FocusChanged, new FocusState(FocusType.SideBar));
            ViewEventHandler.GetInstance().UnregisterEvent(first);
            ViewEventHandler.GetInstance().UnregisterEvent(second);

            Assert.True(consumed);
            Assert.Equal(1, first.Calls);
            Assert.Equal(0, second.Calls);
        }

        [Fact]
        public void AudioFeedback_IsSilentWhileTheSetIsInStandby()
        {
            // The sound plays only while the power manager, following the device's power, says ON.
            AudioFeedback feedback = Singleton<AudioFeedback>.GetInstance();
            for (int i = 0; i < 100 && !feedback.Play(AudioFeedback.Pattern.Select); i++) Thread.Sleep(50);
            Deviced.DevicePowerSetState(PowerState.Standby, 1);
            bool standby = feedback.Play(AudioFeedback.Pattern.Select);
            Deviced.DevicePowerSetState(PowerState.Normal, 1);

            Assert.False(standby);
            Assert.True(feedback.Play(AudioFeedback.Pattern.Select));
        }
    }

    /// <summary>The shared view-plugin services (068).</summary>
    public class CommonTests
    {
        [Fact]
        public void GetImageSize_ReadsTheSizeFromThePngHeader()
        {
            string path = Path.Combine(Path.GetTempPath(), "vplug_size_" + System.Guid.NewGuid().ToString("N") + ".png");
            byte[] header = { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A, 0, 0, 0, 13, 0x49, 0x48, 0x44, 0x52, 0, 0, 1, 0x40, 0, 0, 0, 0xB4, 8, 6, 0, 0, 0 };
            File.WriteAllBytes(path, header);
            DB.Initialize("com.quavilor.tv.csfs");

            bool found = SizeManager.GetInstance().GetImageSize(path, out int width, out int height);
            File.Delete(path);

            Assert.True(found);
            Assert.Equal(320, width);
            Assert.Equal(180, height);
        }
    }
}
