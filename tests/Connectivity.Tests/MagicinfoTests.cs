using System;
using System.Collections.Generic;
using Tizen.TV.Service.Magicinfo.EpCommonApi;
using Tizen.TV.Service.Magicinfo.EpEventManagerInterface;
using Tizen.TV.Service.Magicinfo.EpSystemApi;
using Tizen.TV.Service.Magicinfo.MiAgentInterface;
using Xunit;

namespace Connectivity.Tests
{
    public class MagicinfoTests
    {
        [Fact]
        public void SignageSettingsSetAreReadUntilAReset()
        {
            bool mute = false;
            uint time = 0;
            Assert.Equal(0, EPSYSTEMAPI.SetMute(true, 0));
            Assert.Equal(0, EPSYSTEMAPI.SetOnOffTimer(1, 2, 1, 730, 0, 0, 0));
            EPSYSTEMAPI.GetMute(ref mute);
            EPSYSTEMAPI.GetOnTimerTime(2, ref time);
            Assert.Equal((true, 730u), (mute, time));
            Assert.Equal(0, EPSYSTEMAPI.ResetAll(0));
            EPSYSTEMAPI.GetMute(ref mute);
            Assert.False(mute);
        }

        [Fact]
        public void TheMacAddressIsGivenOnlyOnSuccess()
        {
            string address = "unset";
            Assert.Equal(0, EPSYSTEMAPI.GetMacAddr(ref address, 1));
            Assert.Equal("02:00:00:00:00:02", address);
            address = "unset";
            Assert.NotEqual(0, EPSYSTEMAPI.GetMacAddr(ref address, 9));
            Assert.Equal("unset", address);
        }

        [Fact]
        public void TheUsbStickIsListedAndItsUnmountIsAnnounced()
        {
            var storage = new EPStorageAPI();
            var usbs = new List<UsbInfo>();
            string id = null, idPath = null;
            Assert.True(storage.GetUSBList(ref usbs));
            Assert.Equal(("usb-0001", "/opt/media/USBDriveA1", 1), (usbs[0].usbId, usbs[0].mountPath, usbs[0].partitionIndex));
            storage.GetUSBIDByPath("/opt/media/USBDriveA1/show.xml", ref id);
            storage.ReplacePathToUSBId("/opt/media/USBDriveA1/show.xml", ref idPath);
            Assert.Equal(("usb-0001", "/usbid/usb-0001/show.xml"), (id, idPath));

            var events = new List<(man_ep_storage_event_e, string)>();
            StorageCallBackDelegate onEvent = (data, user) =>
            {
                var usb = new UsbInfo();
                CallBackEventData.GetEventUSB(data, ref usb);
                events.Add((CallBackEventData.GetEventType(data), usb.usbId));
            };
            IntPtr handle = storage.SubscribeEvent(onEvent, IntPtr.Zero);
            storage.UnmountUSBByID("usb-0001");
            storage.UnsubscribeEvent(ref handle);
            GC.KeepAlive(onEvent);
            Assert.Equal(new[] { (man_ep_storage_event_e.EP_STORAGE_USB_DISCONNECTED, "usb-0001") }, events);
            Assert.Equal(0u, storage.GetUSBCount());
        }
    }
}
