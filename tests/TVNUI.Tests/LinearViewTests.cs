using System.Collections.Generic;
using Tizen.Applications;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.NUI;
using Xunit;

namespace TVNUI.Tests
{
    [Collection("nui")]
    public class LinearViewTests
    {
        // Two groups: 3 items and 20 items, each 300 wide; only what fits in 1000 px is loaded.
        private class Rows : LinearBridge
        {
            public override int GetGroupCount() => 2;
            public override int GetItemCount(int groupIndex) => groupIndex == 0 ? 3 : 20;
            public override View GetItemView(int groupIndex, int itemIndex) => new TextLabel($"{groupIndex}-{itemIndex}");
            public override void UpdateItem(int groupIndex, int itemIndex, View view) => ((TextLabel)view).Text = $"{groupIndex}-{itemIndex}";
            public override Size GetNormalSize(int groupIndex, int itemIndex) => new Size(300, 200);
        }

        private static void Press(View focus, string key)
        {
            FocusManager.Instance.SetCurrentFocusView(focus);
            Window.Instance.FeedKey(new Key(key, key, 0, 0, 0, Key.StateType.Down));
            HostLoop.RunPending();
        }

        private static List<string> Shown(View view)
        {
            var texts = new List<string>();
            foreach (View child in view.Children)
            {
                if (child is TextLabel label && child.Visibility)
                {
                    texts.Add(label.Text);
                }
                texts.AddRange(Shown(child));
            }
            return texts;
        }

        [Fact]
        public void ItemsListedAndRightKeysMoveFocusAcrossGroupAndScroll()
        {
            var list = new LinearView(new LinearView.Attributes { ItemSpace = 20, GroupSpace = 40 }) { Size = new Size(1000, 200) };
            Window.Instance.Add(list);
            list.SetBridge(new Rows());
            var clicked = new List<(int, int)>();
            list.ListEvent += (s, e) => { if (e.EventType == LinearView.ListEventType.ItemClicked) clicked.Add((e.GroupIndex, e.ItemIndex)); };

            Assert.Equal(new[] { "0-0", "0-1", "0-2", "1-0" }, Shown(list));
            for (int i = 0; i < 4; i++)
            {
                Press(list, "Right");
            }
            Press(list, "Return");

            Assert.Equal((1, 1), (list.FocusedGroupIndex, list.FocusedItemIndex));
            Assert.Equal(new List<(int, int)> { (1, 1) }, clicked);
            Assert.Contains("1-1", Shown(list));
            Assert.DoesNotContain("0-0", Shown(list));
            list.Unparent();
        }
    }
}
