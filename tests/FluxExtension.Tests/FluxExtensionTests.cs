using System;
using System.Collections.Generic;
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

        [Fact]
        public void InitializeRegistersTheExtensionPresets()
        {
            Assert.True(PresetManager.IsRegistered("P_NListH_01"));
            Assert.True(PresetManager.IsRegistered("P_ImmersiveBanner_01"));
            Assert.True(PresetManager.IsRegistered("C_NSpinControlV_01"));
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
