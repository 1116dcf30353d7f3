using System.Collections.Generic;
using Tizen.TV.ContextAware;
using Xunit;

namespace Apps.Tests
{
    public class ContextAwareTests
    {
        [Fact]
        public void RemovingAPreferredChannelShrinksTheListAndRaisesChannelChanged()
        {
            var events = new List<ChannelChangedEventArgs>();
            Assert.True(ContextAwareManager.InitService());
            ContextAwareManager.ChannelChanged += (s, e) => events.Add(e);
            ContextAwareManager.SetSourceAndModel(ContextAwareSrcType.SRC_TV, ContextAwareModelType.POST_VERSION);
            int count = 0;
            ContextAwareManager.GetChannelList(out string before, ref count);
            Assert.Equal(4, count);
            Assert.Contains("\"ServiceID\":\"1002\"", before);

            ContextAwareManager.RemoveChannelFromListWithServiceID(5, 1, "1002", ContextAwareSrcExtType.SRC_EXT_AIR);
            ContextAwareManager.GetChannelList(out string after, ref count);
            Assert.Equal(3, count);
            Assert.DoesNotContain("\"ServiceID\":\"1002\"", after);
            Assert.Equal(ContextAwareEventType.ListChanged, Assert.Single(events).EventType);
            // A channel no longer in the list cannot be removed again.
            Assert.Throws<System.InvalidOperationException>(() =>
                ContextAwareManager.RemoveChannelFromListWithServiceID(5, 1, "1002", ContextAwareSrcExtType.SRC_EXT_AIR));
        }

        [Fact]
        public void RecommendedListIsReadBackAfterTheItemListIsWritten()
        {
            IContextAwareAPI api = ContextAwareAPI.GetInstance();
            api.IntializeService();
            // Empty input is not sent to the service.
            Assert.Null(api.ReadRecommendedList(""));
            Assert.True(api.WriteItemList("{\"group\":\"Menu\",\"items\":[\"Picture\",\"Sound\"]}"));
            Assert.Equal("{\"group\":\"Menu\",\"items\":[\"Picture\",\"Sound\"]}", api.ReadRecommendedList("{\"group\":\"Menu\"}"));
        }
    }
}
