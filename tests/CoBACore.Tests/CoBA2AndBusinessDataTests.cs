using Tizen.Applications;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.BusinessData;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA2.Core;
using Xunit;

namespace CoBACore.Tests
{
    public class Node : Entity
    {
    }

    /// <summary>In the class of the core tests: the stored tree lives under the folders those tests set up.</summary>
    public partial class CoreTests
    {
        [Fact]
        public void CategoryManager_AsksTheMediaHomeToAddTheApp()
        {
            CategoryManager.AddAppToMedia("3201505002");

            AppControl sent = AppControl.SentRequests[AppControl.SentRequests.Count - 1];
            Assert.Equal("com.quavilor.tv.home.media", sent.ApplicationId);
            Assert.Equal("app", sent.ExtraData.Get<string>("addToHomeType"));
            Assert.Equal("3201505002", sent.ExtraData.Get<string>("addToHomeId"));
        }

        [Fact]
        public void BusinessData_StoresTheEntityTreeAsRows()
        {
            var store = new SQLiteBusinessDB();
            var root = new Node { ClassID = "s/firstscreen" };
            var tile = new Node { ClassID = "d/webapp", InstanceID = "111299001912", Visible = false };
            int rootUID, tileUID;
            using (var handler = new ControlDBHandler())
            {
                rootUID = store.CreateEntity(handler, 0, root);
                tileUID = store.CreateEntity(handler, rootUID, tile);
                handler.UpdateTransactionStatus(ControlDBHandler.Result.OK);
            }

            using (var handler = new ControlDBHandler())
            {
                TableEntity stored = store.GetEntity(handler, tileUID);
                Assert.Equal("d/webapp@111299001912", stored.componentID);
                Assert.True(store.CompareEntity(tile, stored));
                Assert.False(store.CompareEntity(root, stored));
                Assert.Equal(tileUID, Assert.Single(store.GetSiblingEntityListOfParent(handler, rootUID)).UID);
            }
        }
    }
}
