using System.Text.Json.Nodes;
using System.Threading;
using StandardSealServer;
using Tizen.TV.Service.StandardSeal;
using Xunit;

namespace Remote.Tests
{
    // The Standard Seal client against the stand-in PISA server on 127.0.0.1:9166.
    public class StandardSealTests
    {
        private static string Field(string response, string name) => (string)JsonNode.Parse(response)["data"][name];

        private static SealServer StartServer()
        {
            var server = new SealServer();
            server.Handle("tv", "getModel", request => "TV-55");
            server.Handle("tv", "isOn", request => "false");
            server.Start();
            return server;
        }

        [Fact]
        public void InitConnectsAndTellsTheInitCallbackTheLayerVersion()
        {
            using var server = StartServer();
            string initData = null;
            var inited = new ManualResetEventSlim();
            StandardSealAPI.Instance().SetCallback("SetSealInitCallback", data => { initData = data; inited.Set(); return ""; });

            StandardSealAPI.Instance().SyncInit("com.example.app", 500);

            Assert.True(inited.Wait(5000));
            Assert.Equal("{\"sealayer_version\":\"1.0.0\"}", initData);
            StandardSealAPI.Instance().Destroy();
        }

        [Fact]
        public void SyncRequestGetsTheServerAnswerJudged()
        {
            using var server = StartServer();
            var api = StandardSealAPI.Instance();

            Assert.Equal("TV-55", Field(api.SendSyncRequest("{\"module\":\"tv\",\"func\":\"getModel\"}"), "result"));
            // "false" and an "invalid ..." answer are failures; a request without a function is not sent.
            Assert.Equal("error: fail to handle the operation", Field(api.SendSyncRequest("{\"module\":\"tv\",\"func\":\"isOn\"}"), "result"));
            Assert.Equal("error: invalid module", Field(api.SendSyncRequest("{\"module\":\"radio\",\"func\":\"tune\"}"), "result"));
            Assert.Equal("error: input function name is null", Field(api.SendSyncRequest("{\"module\":\"tv\"}"), "result"));
            api.Destroy();
        }

        [Fact]
        public void AsyncRequestDeliversTheAnswerToItsCallback()
        {
            using var server = StartServer();
            string response = null;
            var answered = new ManualResetEventSlim();

            StandardSealAPI.Instance().SendAsyncRequest("{\"module\":\"tv\",\"func\":\"getModel\"}", r => { response = r; answered.Set(); return ""; });

            Assert.True(answered.Wait(5000));
            Assert.Equal("success", Field(response, "status"));
            StandardSealAPI.Instance().Destroy();
        }

        [Fact]
        public void AfterDestroyWithTheServerGoneARequestReportsIpcDown()
        {
            using (var server = StartServer())
            {
                StandardSealAPI.Instance().SyncInit("com.example.app", 200);
                StandardSealAPI.Instance().Destroy();
            }

            Assert.Equal("error: IPC is down", Field(StandardSealAPI.Instance().SendSyncRequest("{\"module\":\"tv\",\"func\":\"getModel\"}"), "result"));
        }
    }
}
