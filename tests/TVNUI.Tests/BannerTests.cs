using System.Collections.Generic;
using Tizen.Applications;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.NUI;
using Xunit;

namespace TVNUI.Tests
{
    [Collection("nui")]
    public class BannerTests
    {
        private class Row : BannerBridge
        {
            public override int GetCount() => 3;
            public override View GetItemView(int index) => new View { Name = "banner " + index };
            public override Size GetNormalSize(int index) => new Size(300, 200);
        }

        // Three banners of different widths, keeping the views it gives out.
        private class WideRow : BannerBridge
        {
            private readonly int[] widths = { 100, 300, 200 };
            public readonly View[] Views = new View[3];
            public override int GetCount() => 3;
            public override View GetItemView(int index) => Views[index] = new View { Name = "banner " + index };
            public override Size GetNormalSize(int index) => new Size(widths[index], 200);
        }

        private static void Press(View focus, string key)
        {
            FocusManager.Instance.SetCurrentFocusView(focus);
            Window.Instance.FeedKey(new Key(key, key, 0, 0, 0, Key.StateType.Down));
            HostLoop.RunPending();
        }

        [Fact]
        public void ListEndThenReturnSelectsLastBanner()
        {
            var banner = new BannerView(new BannerView.Attributes()) { Size = new Size(1920, 300), Focusable = true };
            Window.Instance.Add(banner);
            banner.SetBridge(new Row());
            var events = new List<(BannerView.BannerEventType, int)>();
            banner.BannerEvent += (s, e) => events.Add((e.EventType, e.param[0]));

            Press(banner, "XF86ListEnd");
            Press(banner, "Return");

            Assert.Equal(2, banner.FocusItemIndex);
            Assert.Contains((BannerView.BannerEventType.ItemSelected, 2), events);
            banner.Unparent();
        }

        [Fact]
        public void BannersOfDifferentWidthsKeepTheSameGapOnBothSidesOfTheFocus()
        {
            var banner = new BannerView(new BannerView.Attributes()) { Size = new Size(1920, 300), Focusable = true };
            Window.Instance.Add(banner);
            var row = new WideRow();
            banner.SetBridge(row);

            Press(banner, "XF86ListEnd");

            // Focus on banner 2: banner 1 is on its left, banner 0 wraps round to its right.
            View left = row.Views[1], focused = row.Views[2], right = row.Views[0];
            Assert.Equal(right.PositionX - (focused.PositionX + focused.SizeWidth), focused.PositionX - (left.PositionX + left.SizeWidth));
            banner.Unparent();
        }
    }
}
