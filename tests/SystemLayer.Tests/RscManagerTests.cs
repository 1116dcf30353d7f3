using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Tizen.TV.System.RscMgr;
using Xunit;

namespace SystemLayer.Tests
{
    // 071's hardware resource manager on the C stand-in libtv-resource-manager (resources from rm.ini).
    public class RscManagerTests
    {
        // The test plays the consumer (a player taking a scaler) through the stand-in.
        [DllImport("/usr/lib/libtv-resource-manager.so.1")]
        private static extern int rm_standin_allocate(int device_id, string app_id, int zone_id);
        [DllImport("/usr/lib/libtv-resource-manager.so.1")]
        private static extern int rm_standin_release(int device_id);

        [Fact]
        public void ResourceStateIsTheDevicesState()
        {
            Assert.Equal(0, RscManager.GetResourceState(RmDevice.RmDeviceSubScaler1, out RmResourceState sub));
            Assert.Equal(RmResourceState.RmResourceStateReleased, sub);
            RscManager.GetResourceState((RmDevice)75, out RmResourceState sub3);
            Assert.Equal(RmResourceState.RmResourceStateNotAvailable, sub3);
            Assert.NotEqual(0, RscManager.GetResourceState((RmDevice)999, out _));
        }

        [Fact]
        public void ResourceListOfACategoryCarriesEachResourcesCapabilities()
        {
            Assert.Equal(0, RscManager.GetResourceList(RmRscCategory.RmVideoSub, out IntPtr list));
            var ids = new List<int>();
            for (IntPtr r = RscManager.ResourceListGetFirst(list); r != IntPtr.Zero; r = RscManager.ResourceListGetNext(list))
                ids.Add(RscManager.ResourceGetId(r));
            IntPtr first = RscManager.ResourceListGetFirst(list);
            Assert.Equal((RmResolution)3, RscManager.ResourceGetMaxResolution(first));
            Assert.True(RscManager.ResourceSupportOverlay(first));
            Assert.Equal((RmSamplingFormat)1, RscManager.ResourceMaxSamplingFormat(first));
            RscManager.FreeResourceList(list);

            Assert.Equal(new[] { 18, 74, 75 }, ids);
        }

        [Fact]
        public void StateSubscribersHearAllocationAndReleaseUntilUnsubscribed()
        {
            var told = new List<string>();
            RscManager.StateChangeCb cb = (state, data) => told.Add(RscManager.ResourceStateGetCategory(state) + "/"
                + RscManager.ResourceStateGetDeviceId(state) + "/" + (RmResourceState)RscManager.ResourceStateGetState(state));
            Assert.Equal(0, RscManager.SubscribeResourceStateChange(RmRscCategory.RmVideoMain, cb, IntPtr.Zero));
            Assert.Equal(-1, RscManager.SubscribeResourceStateChange(RmRscCategory.RmVideoMain, cb, IntPtr.Zero));

            rm_standin_allocate(11, "org.tv.player", 0);
            rm_standin_release(11);
            RscManager.UnsubscribeResourceStateChange(RmRscCategory.RmVideoMain, cb);
            rm_standin_allocate(11, "org.tv.player", 0);
            rm_standin_release(11);

            Assert.Equal(new[] { "2/11/RmResourceStateAcquiredByHighPriority", "2/11/RmResourceStateReleased" }, told);
        }

        [Fact]
        public void ConflictTellsTheHolderAndTheRequestersZone()
        {
            string seen = null;
            EventHandler<RscManConflictEventArgs> h = (s, e) => seen = RscManager.ConflictGetDeviceId(e.rm_conflict_resource_h) + " "
                + RscManager.ConflictGetAppId(e.rm_conflict_resource_h) + " " + RscManager.ConflictGetConsumerId(e.rm_conflict_resource_h) + " "
                + RscManager.ConflictGetMultiviewZoneIdConsumer(e.rm_conflict_resource_h) + ">" + RscManager.ConflictGetMultiviewZoneIdRequester(e.rm_conflict_resource_h);
            RscManager.ConflictCb += h;

            int holder = rm_standin_allocate(74, "org.tv.first", 1);
            Assert.Null(seen);
            rm_standin_allocate(74, "org.tv.second", 2);
            rm_standin_release(74);
            RscManager.ConflictCb -= h;

            Assert.Equal("74 org.tv.first " + holder + " 1>2", seen);
        }
    }
}
