using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Tizen.TV.System.Avoc;
using Tizen.TV.System.Boost;
using Tizen.TV.System.Information;
using Tizen.TV.System.Manager;
using Tizen.TV.System.Mbr;
using Xunit;
using MbrApi = Tizen.TV.System.Mbr.Mbr;

namespace SystemLayer.Tests
{
    // 071's picture/sound settings, USB devices, multi-brand remote and boost, on the C stand-ins.
    public class SystemWrapperTests
    {
        private enum ColorTone { Warm1 = 3 }

        [Fact]
        public void PictureSettingSetIsReadBackAndModeChangeIsSignalled()
        {
            Assert.Equal(LibavocEnum.AvocErrore.AVOC_ERROR_NONE, Avocd.AvocSetColorToneMode(ColorTone.Warm1, LibavocEnum.AvocSaveTypee.User));
            Assert.Equal(0, Avocd.AvocSetSharpness(12, LibavocEnum.AvocSaveTypee.AvocSavePictureMode));
            Assert.Equal(0, Avocd.AvocGetSharpness(out byte sharpness, LibavocEnum.AvocSaveTypee.AvocSavePictureMode));
            Assert.Equal(12, sharpness);

            var seen = new List<int>();
            EventHandler<AvocPictureModeChangedEventArgs> handler = (s, e) => seen.Add(e.Option);
            Avocd.PictureModeChanged += handler;
            Avocd.AvocSetPictureMode(LibavocEnum.AvocPictureModee.AVOC_AI_PICTURE_MODE_AIBRIGHT, LibavocEnum.AvocSaveTypee.User);
            // The signal comes after the call, through the test thread's synchronization context.
            System.Threading.SpinWait.SpinUntil(() => seen.Count > 0, 5000);
            Avocd.PictureModeChanged -= handler;
            Avocd.AvocSetPictureMode(LibavocEnum.AvocPictureModee.AVOC_PICTURE_MODEE_STANDARD, LibavocEnum.AvocSaveTypee.User);

            Assert.Equal(new[] { (int)LibavocEnum.AvocPictureModee.AVOC_AI_PICTURE_MODE_AIBRIGHT }, seen);
        }

        [Fact]
        public void SoundEqualizerBandsKeepTheirOwnValues()
        {
            var band2 = (LibavocEnum.AvocAudioEqualizer7Bande)2;
            var band3 = (LibavocEnum.AvocAudioEqualizer7Bande)3;
            Avocd.AvocSet7BandEqualizer(band2, 4, LibavocEnum.AvocSaveTypee.User);
            Avocd.AvocSet7BandEqualizer(band3, 9, LibavocEnum.AvocSaveTypee.User);

            Avocd.AvocGet7BandEqualizer(band2, out uint value, LibavocEnum.AvocSaveTypee.User);

            Assert.Equal(4u, value);
            Assert.NotEqual(0, Avocd.AvocSet7BandEqualizer((LibavocEnum.AvocAudioEqualizer7Bande)7, 1, LibavocEnum.AvocSaveTypee.User));
        }

        [Fact]
        public void PictureModeGroupCheckFillsEachModesVisibility()
        {
            var modes = new Dictionary<int, int> { { 0, -1 }, { 4, -1 } };

            Assert.Equal(LibavocEnum.AvocErrore.AVOC_ERROR_NONE, Avocd.AvocCheckPictureModeByGroup(ref modes));

            Assert.Equal(1, modes[0]);
            Assert.Equal(1, modes[4]);
        }

        [Fact]
        public void UsbStorageListHoldsTheConnectedStick()
        {
            List<UsbDeviceData> sticks = UsbDevice.GetDeviceList(UsbClassE.Storage);

            UsbDeviceData stick = Assert.Single(sticks);
            Assert.Equal(UsbClassE.MassStorage, stick.GetUsbClass());
            Assert.Equal("/opt/media/USBDriveA1", stick.GetMountPath());
            Assert.Empty(UsbDevice.GetDeviceList(UsbClassE.Ptp));
        }

        [DllImport("/usr/lib/libcapi-system-usbdevice.so")]
        private static extern int usb_mass_storage_unmount(IntPtr device);
        [DllImport("/usr/lib/libcapi-system-usbdevice.so")]
        private static extern int usb_mass_storage_mount(IntPtr device);
        [DllImport("/usr/lib/libcapi-system-usbdevice.so")]
        private static extern int usb_device_get_device_list(int cls, out IntPtr list);
        [DllImport("/usr/lib/libcapi-system-usbdevice.so")]
        private static extern int usb_device_list_get_first(IntPtr list, out IntPtr device);

        [Fact]
        public void UsbConnectionEventCarriesActionAndDevice()
        {
            // The test plays the device: it unmounts and remounts the stick through the library.
            usb_device_get_device_list(0, out IntPtr list);
            usb_device_list_get_first(list, out IntPtr device);
            var actions = new List<string>();
            EventHandler<UsbDeviceActionEventArgs> handler = (s, e) => actions.Add(e.Action + " " + e.UsbDevice.GetSerial());
            UsbDevice.UsbConnected += handler;

            usb_mass_storage_unmount(device);
            usb_mass_storage_mount(device);
            UsbDevice.UsbConnected -= handler;

            Assert.Equal(new[] { "unmounted 0123456789AB", "mounted 0123456789AB" }, actions);
        }

        [Fact]
        public void MbrFindsActivitiesBySourceAndCurrentIndex()
        {
            MbrApi.GetActivityInfoBySourceForStb(57, out ActivityInfoUnit stb);
            Assert.Equal("Cable box", stb.activityName);
            Assert.Equal(MbrDeviceType.STB, stb.firstDeviceType);
            Assert.True(stb.supportedKeyMapForFirst[9]);
            Assert.False(stb.supportedKeyMapForFirst[10]);

            MbrApi.GetActivityInfoBySource(58, out ActivityInfoUnit none);
            Assert.Null(none);

            MbrApi.SetActivityIndex((MbrActivityIndex)0);
            Assert.Equal((MbrActivityIndex)0, MbrApi.GetActivityIndex());
            MbrApi.GetCurrentActivityInfo(out ActivityInfoUnit current);
            Assert.Equal(57, current.videoSource);
        }

        [Fact]
        public void BoostIsGrantedForARunningProcessOnly()
        {
            var boost = new Boost();
            var request = new BoostCsfsInfo { csfsEvent = BoostCsfsEvent.LAUNCH_BY_APPID, boostingTimeMs = 5000 };
            request.parent.frameworkType = BoostTypeFramework.CSFS;

            Assert.Equal(0, boost.BoostRequestByAppId("org.example.app", Environment.ProcessId, out request));
            Assert.Equal(5000u, request.boostingTimeMs);
            Assert.NotEqual(0, boost.BoostRequestByPid(0, out request));
        }
    }
}
