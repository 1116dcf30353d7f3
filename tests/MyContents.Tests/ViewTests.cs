using System.Collections.Generic;
using Tizen.TV.Service.Flux.SAF;
using Tizen.TV.Service.MyContents;
using Xunit;

namespace MyContents.Tests
{
    /// <summary>029: views of My Contents driven as their callers drive them (the router, the music player's Home key).</summary>
    public class ViewTests
    {
        [Fact]
        public void SavingThePlaybackStateAfterTheListWasReplacedByAShorterOneDoesNotFail()
        {
            var listView = new MPMusicListView(null);
            listView.Collection = new List<object> { new MCContentBaseModel(0, 0), new MCContentBaseModel(1, 1), new MCContentBaseModel(2, 2), new MCContentBaseModel(3, 3) };
            listView.SetPlayingIndex(3);
            listView.SetPlayingIndex(0);
            // The list is replaced by a one-song list (as ResetInitialStatu does); the last playing index 3 is past its end.
            listView.Collection = new List<object> { new MCContentBaseModel(0, 0) };
            listView.GetCurrenPlayingIndex();
            Assert.Equal(0, listView.GetPlayingIndex());
        }

        [Fact]
        public void ALongPressPopupWhoseItemHasNoDataIsLeftAndDestroyedAsTheRouterDoes()
        {
            // The item's data is not loaded, so RenderView returns early; the router then shows, hides and destroys it.
            var viewInfo = new ViewInfo();
            viewInfo.navigateViewInfo.Parameter = new MCContentBaseModel(0, 0);
            var popup = new MCLongPressView();
            popup.RenderView(viewInfo);
            popup.ShowView(viewInfo);
            popup.HideView(viewInfo);
            popup.DestroyView(viewInfo);
        }
    }
}
