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
    public class SlideAndBannerTests
    {
        static SlideAndBannerTests()
        {
            ComponentEntry.Initialize(System.IO.Path.Combine(System.AppContext.BaseDirectory, "res"));
            ComponentExtensionEntry.Initialize();
        }

        private class ImageBridge : NListBridge
        {
            public override Component OnCreateItemView(string viewType) => new ImageBox();
            public override void OnBindItemView(Component itemView, int groupIndex, int itemIndex) => ((ImageBox)itemView).ResourceUrl = "slide" + itemIndex + ".png";
            public override void OnDestroyItemView(Component itemView) => itemView.Dispose();
            public override int GetGroupCount() => 1;
            public override int GetItemCount(int groupIndex) => 3;
            public override int GetExpectedWidth(int groupIndex, int itemIndex) => 49;
            public override Tizen.TV.FLUX.UnitSize ExpectedItemUnitSize(int groupIndex, int itemIndex) => new Tizen.TV.FLUX.UnitSize(49, 28);
        }

        [Fact]
        public void FocusedImageTileSlideMovesToTheNextSlideEachInterval()
        {
            ImageTileSlide slide = null;
            FluxExtensionTests.OnLoop(() =>
            {
                slide = new ImageTileSlide("C_ImageTileSlideH_01") { UnitSizeWidth = 49, UnitSizeHeight = 28, AutoScrollTimerInterval = 100 };
                Window.Instance.GetDefaultLayer().Add(slide);
                slide.SetBridge(new ImageBridge());
                slide.UpdateLayout();
                FocusManager.Instance.SetCurrentFocusView(slide);
            });

            // The slide's rendering keeps the loop busy: run it for a quarter second (ticks at 100 and 200 ms).
            var runner = SynchronizationContext.Current;
            TizenSynchronizationContext.Initialize();
            HostLoop.RunFor(250);
            SynchronizationContext.SetSynchronizationContext(runner);

            slide.GetFocusedItemIndex(out int group, out int item);
            Assert.Equal((0, 2), (group, item));
            FocusManager.Instance.ClearFocus();
            slide.Unparent();
        }

        [Fact]
        public void BannerItemsKeepTheBannerSizeWhenLaidOutAgain()
        {
            ImmersiveBanner banner = null;
            FluxExtensionTests.OnLoop(() =>
            {
                banner = new ImmersiveBanner { UnitSizeWidth = 480, UnitSizeHeight = 270 };
                Window.Instance.GetDefaultLayer().Add(banner);
                banner.InitialItems(new List<ImmersiveBannerItemData> { new ImmersiveBannerItemData { MainResourceURL = "a.png" } });
                banner.UpdateLayout();
            });

            FluxExtensionTests.OnLoop(() => banner.UpdateLayout());

            Component item = banner.GetLoadedItemViews().Single();
            Assert.Equal((1920f, 1080f), (item.SizeWidth, item.SizeHeight));
            FocusManager.Instance.ClearFocus();
            banner.Unparent();
        }

        [Fact]
        public void BannerResetWithTheSameUpdatedListKeepsItsItems()
        {
            ImmersiveBanner banner = null;
            var datas = new List<ImmersiveBannerItemData> { new ImmersiveBannerItemData { MainResourceURL = "a.png" } };
            FluxExtensionTests.OnLoop(() =>
            {
                banner = new ImmersiveBanner { UnitSizeWidth = 480, UnitSizeHeight = 270 };
                Window.Instance.GetDefaultLayer().Add(banner);
                banner.InitialItems(datas);
                banner.UpdateLayout();
            });

            datas.Add(new ImmersiveBannerItemData { MainResourceURL = "b.png" });
            FluxExtensionTests.OnLoop(() =>
            {
                banner.ResetItemData(datas);
                banner.UpdateLayout();
            });

            Assert.Equal(2, datas.Count);
            Assert.Equal(2, banner.GetLoadedItemViews().Count);
            FocusManager.Instance.ClearFocus();
            banner.Unparent();
        }
    }
}
