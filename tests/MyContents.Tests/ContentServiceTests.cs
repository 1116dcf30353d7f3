using System.Collections.Generic;
using Tizen.Applications;
using Tizen.Applications.Messages;
using Tizen.TV.Service.ContentService;
using Xunit;

namespace MyContents.Tests
{
    /// <summary>062: a package's preview metadata in the content database, and the database's change events.</summary>
    public class ContentServiceTests
    {
        [Fact]
        public void PreviewMetadataWrittenForAPackageIsReadBackForItOnly()
        {
            Assert.True(ContentDBAPI.SetPreviewMetadata("{\"sections\":[1]}", "com.example.tiles"));
            Assert.Equal("{\"sections\":[1]}", ContentDBAPI.GetPreviewMetadata("com.example.tiles"));
            Assert.Equal("", ContentDBAPI.GetPreviewMetadata("com.example.other"));
        }

        [Fact]
        public void ListeningSubscribesToTheTilesProviderAndItsMessagesBecomeEvents()
        {
            // The tiles provider's port (its application stands in here) answers a subscription with a change message.
            var requests = new List<string>();
            using var provider = new MessagePort("preview-event-receiver", false, "com.quavilor.tv.content-tiles-provider");
            provider.MessageReceived += (s, e) =>
            {
                e.Message.TryGetItem("request_type", out string request);
                requests.Add(request);
                if (request == "SubscribePreviewEvent")
                {
                    var change = new Bundle();
                    change.AddItem("app_pkg_name", "com.example.tiles");
                    change.AddItem("section_id", "delete");
                    provider.Send(change, e.Remote.AppId, e.Remote.PortName);
                }
            };
            provider.Listen();
            var events = new List<ContentDBEventArgs>();
            using var dbEvent = new ContentDBEvent();
            dbEvent.EventReceived += (s, e) => events.Add(e);

            dbEvent.Listen();
            dbEvent.StopListening();

            Assert.Equal(new[] { "SubscribePreviewEvent", "UnsubscribePreviewEvent" }, requests);
            ContentDBEventArgs received = Assert.Single(events);
            Assert.Equal("com.example.tiles", received.PackageName);
            Assert.Equal(ContentDBOperationType.DeleteAll, received.Operation);
        }
    }
}
