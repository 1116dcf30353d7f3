using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Tizen.Applications;
using Tizen.NUI;
using Tizen.TV.FLUX.Component;
using Tizen.TV.FLUX.Component.Extension;
using Xunit;

namespace FluxExtension.Tests
{
    public class FluxExtensionTests
    {
        static FluxExtensionTests()
        {
            ComponentEntry.Initialize(System.IO.Path.Combine(AppContext.BaseDirectory, "res"));
            ComponentExtensionEntry.Initialize();
        }

        // Runs UI work as the program's main loop does: with the loop's context current (so the lists' EventManager
        // posts to the loop, not to the test runner's threads), then runs what it posted.
        internal static void OnLoop(Action work)
        {
            var runner = SynchronizationContext.Current;
            TizenSynchronizationContext.Initialize();
            try
            {
                work();
                HostLoop.RunPending();
            }
            finally
            {
                SynchronizationContext.SetSynchronizationContext(runner);
            }
        }

        private static void Press(string keyName) => OnLoop(() =>
        {
            Window.Instance.FeedKey(new Key(keyName, keyName, 0, 0, 0, Key.StateType.Down) { LogicalKey = keyName });
            Window.Instance.FeedKey(new Key(keyName, keyName, 0, 0, 0, Key.StateType.Up) { LogicalKey = keyName });
        });

        private class TextBridge : NListBridge
        {
            public override Component OnCreateItemView(string viewType) => new ButtonBasicText("C_ButtonBasicText_01") { UnitSizeWidth = 40, UnitSizeHeight = 10 };
            public override void OnBindItemView(Component itemView, int groupIndex, int itemIndex) => ((ButtonBasicText)itemView).Text = "Item" + itemIndex;
            public override void OnDestroyItemView(Component itemView) => itemView.Dispose();
            public override int GetGroupCount() => 1;
            public override int GetItemCount(int groupIndex) => 5;
            public override int GetExpectedWidth(int groupIndex, int itemIndex) => 40;
        }

        // Twelve 40x10 items in one group, for the grids and the vertical list.
        private class GridBridge : TextBridge
        {
            public override int GetItemCount(int groupIndex) => 12;
            public override Tizen.TV.FLUX.UnitSize ExpectedItemUnitSize(int groupIndex, int itemIndex) => new Tizen.TV.FLUX.UnitSize(40, 10);
        }

        // Makes a list on the loop (its EventManager takes the loop's context), puts it on the window with the bridge,
        // lays it out, focuses it, presses the keys and gives the list and the items clicked.
        private static List<int> ClicksAfterKeys(Func<ScrollableBase> make, out ScrollableBase list, params string[] keys)
        {
            var clicked = new List<int>();
            ScrollableBase made = null;
            OnLoop(() =>
            {
                made = make();
                Window.Instance.GetDefaultLayer().Add(made);
                made.SetBridge(new GridBridge());
                made.UpdateLayout();
                made.ItemClickEvent += (s, e) => { if (e.Type == "Click") clicked.Add(e.ItemIndex); };
                FocusManager.Instance.SetCurrentFocusView(made);
            });
            foreach (string key in keys)
            {
                Press(key);
            }
            list = made;
            return clicked;
        }

        private static string[] BoundTexts(ScrollableBase list) => list.GetLoadedItemViews<ButtonBasicText>().Select(b => b.Text).ToArray();

        private static void Remove(Tizen.NUI.BaseComponents.View view)
        {
            FocusManager.Instance.ClearFocus();
            view.Unparent();
        }

        [Fact]
        public void VerticalGridBindsRowsOfFourAndDownMovesARow()
        {
            // 200 units less the padding and the scroll bar column hold four 40-unit columns: Right, Down reach item 5.
            var clicked = ClicksAfterKeys(() => new NGridV("P_NGridV_01") { UnitSizeWidth = 200, UnitSizeHeight = 40 }, out var grid, "Right", "Down", "Return");

            Assert.Equal(new[] { 5 }, clicked);
            Assert.Contains("Item11", BoundTexts(grid));
            Remove(grid);
        }

        // So many items that the first frame spends its 10 ms inserting them and leaves the list's size to the frames
        // that follow while the list renders (as the menu's root list on a loaded machine).
        private class SlowBridge : GridBridge
        {
            public override int GetItemCount(int groupIndex) => 200000;
        }

        [Fact]
        public void ListWhoseFirstFrameRunsOutOfTimeStillBindsItsItems()
        {
            NListV list = null;
            OnLoop(() =>
            {
                list = new NListV { UnitSizeWidth = 60, UnitSizeHeight = 40 };
                Window.Instance.GetDefaultLayer().Add(list);
                list.SetBridge(new SlowBridge());
                list.UpdateLayout();
            });
            OnLoop(() => HostLoop.RunFor(300));

            Assert.Contains("Item0", BoundTexts(list));
            Remove(list);
        }

        [Fact]
        public void HorizontalGridFillsColumnsAndRightMovesAColumn()
        {
            // 40 units hold three rows: items run down a column first, so Right, Down reach item 4.
            var clicked = ClicksAfterKeys(() => new NGridH("P_NGridH_01") { UnitSizeWidth = 200, UnitSizeHeight = 40 }, out var grid, "Right", "Down", "Return");

            Assert.Equal(new[] { 4 }, clicked);
            Assert.Contains("Item0", BoundTexts(grid));
            Remove(grid);
        }

        [Fact]
        public void VerticalListBindsItemsAndDownMovesFocus()
        {
            var clicked = ClicksAfterKeys(() => new NListV { UnitSizeWidth = 60, UnitSizeHeight = 40 }, out var list, "Down", "Down", "Return");

            Assert.Equal(new[] { 2 }, clicked);
            Assert.Contains("Item2", BoundTexts(list));
            Remove(list);
        }

        // Ten items whose texts are kept in a list, so items can be removed.
        private class ListBridge : TextBridge
        {
            public readonly List<string> Texts = Enumerable.Range(0, 10).Select(i => "Item" + i).ToList();
            public override void OnBindItemView(Component itemView, int groupIndex, int itemIndex) => ((ButtonBasicText)itemView).Text = Texts[itemIndex];
            public override int GetItemCount(int groupIndex) => Texts.Count;
        }

        [Fact]
        public void RemovingARangeOverTheFocusedItemFocusesTheItemNowAtItsStart()
        {
            NListV list = null;
            var bridge = new ListBridge();
            var clicked = new List<string>();
            OnLoop(() =>
            {
                list = new NListV { UnitSizeWidth = 60, UnitSizeHeight = 40 };
                Window.Instance.GetDefaultLayer().Add(list);
                list.SetBridge(bridge);
                list.UpdateLayout();
                list.ItemClickEvent += (s, e) => { if (e.Type == "Click") clicked.Add(bridge.Texts[e.ItemIndex]); };
                FocusManager.Instance.SetCurrentFocusView(list);
            });
            Press("Down");
            Press("Down");
            Press("Down");

            // Items 2, 3 (focused) and 4 go: Item5 now sits where the range started.
            OnLoop(() =>
            {
                bridge.Texts.RemoveRange(2, 3);
                bridge.NotifyDataRemoved(0, 2, 3, false);
            });
            Press("Return");

            Assert.Equal(new[] { "Item5" }, clicked);
            Remove(list);
        }

        // Groups of texts that can grow, for group inserts.
        private class GroupsBridge : TextBridge
        {
            public readonly List<List<string>> Groups = new List<List<string>> { new List<string> { "G0-0", "G0-1" } };
            public override void OnBindItemView(Component itemView, int groupIndex, int itemIndex) => ((ButtonBasicText)itemView).Text = Groups[groupIndex][itemIndex];
            public override int GetGroupCount() => Groups.Count;
            public override int GetItemCount(int groupIndex) => Groups[groupIndex].Count;
        }

        [Fact]
        public void GroupsAddedAtTheEndAreBoundFromTheFirstAddedGroup()
        {
            NListV list = null;
            var bridge = new GroupsBridge();
            OnLoop(() =>
            {
                list = new NListV { UnitSizeWidth = 60, UnitSizeHeight = 40 };
                Window.Instance.GetDefaultLayer().Add(list);
                list.SetBridge(bridge);
                list.UpdateLayout();
            });

            OnLoop(() =>
            {
                bridge.Groups.Add(new List<string> { "G1-0" });
                bridge.Groups.Add(new List<string> { "G2-0" });
                bridge.NotifyGroupAdded(2);
            });
            OnLoop(() => HostLoop.RunFor(300));

            Assert.Equal(new[] { "G0-0", "G0-1", "G1-0", "G2-0" }, BoundTexts(list).OrderBy(t => t).ToArray());
            Remove(list);
        }

        [Fact]
        public void ResetKeepingViewsDropsTheLastItemOfEachShrunkGroup()
        {
            NListV list = null;
            var bridge = new GroupsBridge();
            bridge.Groups.Add(new List<string> { "G1-0", "G1-1" });
            OnLoop(() =>
            {
                list = new NListV { UnitSizeWidth = 60, UnitSizeHeight = 40 };
                Window.Instance.GetDefaultLayer().Add(list);
                list.SetBridge(bridge);
                list.UpdateLayout();
            });

            // Both groups lose their last item; the reset keeps the bound views (recycle on).
            OnLoop(() =>
            {
                bridge.Groups.ForEach(g => g.RemoveAt(1));
                bridge.NotifyDataReset(true);
            });
            OnLoop(() => HostLoop.RunFor(300));

            Assert.Equal(new[] { "G0-0", "G1-0" }, BoundTexts(list).OrderBy(t => t).ToArray());
            Remove(list);
        }

        [Fact]
        public void BannerRightShowsNextItemAndReturnGivesItsButton()
        {
            ImmersiveBanner banner = null;
            var keyEvents = new List<ImmersiveBanner.ImmersiveBannerEventArgs>();
            OnLoop(() =>
            {
                banner = new ImmersiveBanner { UnitSizeWidth = 480, UnitSizeHeight = 270 };
                banner.ImmersiveBannerEvent += (s, e) => { if (e.EventType == ImmersiveBanner.ImmersiveBannerEventType.ItemButtonKeyEvent) keyEvents.Add(e); };
                Window.Instance.GetDefaultLayer().Add(banner);
                banner.InitialItems(new List<ImmersiveBannerItemData>
                {
                    new ImmersiveBannerItemData { MainResourceURL = "a.png", ButtonTextString = "Watch A" },
                    new ImmersiveBannerItemData { MainResourceURL = "b.png", ButtonTextString = "Watch B" },
                });
                banner.UpdateLayout();
                FocusManager.Instance.SetCurrentFocusView(banner);
            });

            // Both items are bound and the first is shown; Right shows the second.
            Press("Right");
            Press("Return");

            Assert.Single(keyEvents);
            Assert.Equal(1, keyEvents[0].param[0]);
            Assert.NotNull(keyEvents[0].data[0]);
            Remove(banner);
        }

        [Fact]
        public void SpinControlBindsVisibleItemsAndDownSpinsToNext()
        {
            NSpinControlV spin = null;
            OnLoop(() =>
            {
                spin = new NSpinControlV { UnitSizeWidth = 39 };
                Window.Instance.GetDefaultLayer().Add(spin);
                spin.SetBridgeData(new[] { "A", "B", "C" }.Select(t => new NSpinControlItemData { TextString = t }).ToList());
                spin.UpdateLayout();
                FocusManager.Instance.SetCurrentFocusView(spin);
            });

            Press("Down");

            Assert.Equal(1, spin.CurrentItemIndex);
            Assert.Equal(new[] { "A", "B", "C" }, spin.GetLoadedItemViews<TextBox>().Select(t => t.Text).OrderBy(t => t).ToArray());
            Remove(spin);
        }

        [Fact]
        public void ListKeysMoveFocusAndReturnClicks()
        {
            NList list = null;
            var clicked = new List<int>();
            OnLoop(() =>
            {
                list = new NList("P_NListH_01", new TextBridge()) { UnitSizeWidth = 200, UnitSizeHeight = 20 };
                Window.Instance.GetDefaultLayer().Add(list);
                list.ItemClickEvent += (s, e) => { if (e.Type == "Click") clicked.Add(e.ItemIndex); };
                FocusManager.Instance.SetCurrentFocusView(list);
            });

            Press("Right");
            Press("Right");
            Press("Return");

            Assert.Equal(new[] { 2 }, clicked);
            list.Dispose();
        }
    }
}
