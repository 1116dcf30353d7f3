using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Tizen.Network.Bluetooth;
using Tizen.TV.Network.Bluetooth;
using Xunit;

namespace Network.Tests
{
    /// <summary>One class: the tests share the stand-in's adapter and devices, so they run in turn.</summary>
    public class BluetoothProductTests
    {
        private const string Remote = "AA:BB:CC:00:00:01";
        private const string Soundbar = "AA:BB:CC:00:00:02";

        [DllImport("libcapi-network-bluetooth.so.0")]
        private static extern int bt_adapter_disable();
        [DllImport("libcapi-network-bluetooth.so.0")]
        private static extern int bt_adapter_enable();

        [Fact]
        public void EveryCallThrowsNotEnabledWhileTheAdapterIsOff()
        {
            bt_adapter_disable();
            try
            {
                Assert.False(BluetoothProductAdapter.IsBluetoothEnabled);
                var e = Assert.Throws<InvalidOperationException>(() => BluetoothProductAudio.BtAudioInitialize());
                Assert.Equal("NotEnabled", e.Message);
            }
            finally
            {
                bt_adapter_enable();
            }
            Assert.True(BluetoothProductAdapter.IsBluetoothEnabled);
        }

        [Fact]
        public void AudioSourceStreamsOnlyAfterItsProfileIsSetUp()
        {
            BluetoothProductAudio.BtAudioInitialize();
            BluetoothProductAudio.BtAudioSelectRole(BTAudioRoleType.Source);
            Assert.Throws<InvalidOperationException>(() => BluetoothProductAudio.BtAudioStartStreaming());
            BluetoothProductAudio.BtAudioSrcProfileInit("tv-audio", "tv");
            BluetoothProductAudio.BtAudioStartStreaming();
            BluetoothProductAudio.BtAudioStopStreaming();
            Assert.Throws<InvalidOperationException>(() => BluetoothProductAudio.BtAudioStopStreaming());
        }

        [Fact]
        public void ConnectedAudioInfoNamesTheConnectedSpeaker()
        {
            BluetoothAudio audio = BluetoothAdapter.GetBondedDevice(Soundbar).GetProfile<BluetoothAudio>();
            audio.Connect(BluetoothAudioProfileType.AdvancedAudioDistribution);
            try
            {
                BTAudioConnectInfoStruct info = new BTAudioConnectInfoStruct();
                BluetoothProductAudio.BtAudioGetConnectedInfo(bt_audio_type_e.BT_AUDIO_TYPE_A2DP, ref info);
                Assert.Equal(Soundbar, info.remote_address);
                Assert.Equal("Soundbar", info.remote_name);
                BluetoothProductAudio.BtAudioFreeConnectedInfo(info);
            }
            finally
            {
                audio.Disconnect(BluetoothAudioProfileType.AdvancedAudioDistribution);
            }
        }

        [Fact]
        public void SmartRemoteFirmwareUpdateReportsProgressAndRaisesTheVersion()
        {
            BluetoothProductHid.BtHidRcGetSmartRcAddress(out string address);
            Assert.Equal(Remote, address);
            int before = 0, after = 0, progress = -1;
            BluetoothProductHid.BtHidGetSmartRcFwVersion(address, ref before);
            EventHandler<BtHidSmartRcFwUpdateStatusEventArgs> handler = (s, e) => progress = e.progress;
            BluetoothProductHid._BtHidSmartRcFwUpdateStatusRequest += handler;
            BluetoothProductHid.BtHidUpdateSmartRcFw(address, "/tmp/remote.fw");
            BluetoothProductHid._BtHidSmartRcFwUpdateStatusRequest -= handler;
            BluetoothProductHid.BtHidGetSmartRcFwVersion(address, ref after);
            Assert.Equal(100, progress);
            Assert.Equal(before + 1, after);
            // Commands go only to a connected remote.
            Assert.Throws<ArgumentException>(() => BluetoothProductHid.BtHidSendRcCommand(Soundbar, new byte[] { 1 }, 1));
        }

        [Fact]
        public void VoiceMustBeStartedBeforeItIsStopped()
        {
            Assert.Throws<InvalidOperationException>(() => BluetoothProductHid.BtHidRcStopSendingVoice(Remote));
            BluetoothProductHid.BtHidRcStartSendingVoice(Remote);
            BluetoothProductHid.BtHidRcExtendSendingVoice(Remote);
            BluetoothProductHid.BtHidRcStopSendingVoice(Remote);
        }

        [Fact]
        public void HeadlessDatabaseKeepsDevicesWithTheirPermission()
        {
            IntPtr db = IntPtr.Zero;
            BluetoothProductHeadless.BtHeadlessOpenDB(ref db);
            BluetoothProductHeadless.BtAddHeadlessDeviceWithPermissionInDB(db, "AA:BB:CC:00:10:01", "fridge", false);
            BluetoothProductHeadless.BtUpdateHeadlessDevicePermissionInDB(db, "AA:BB:CC:00:10:01", "fridge", true);
            IntPtr list = IntPtr.Zero;
            BluetoothProductHeadless.BtGetAllHeadlessDeviceInDB(db, ref list);
            bt_adapter_headless_dev_info_s entry = Marshal.PtrToStructure<bt_adapter_headless_dev_info_s>(Marshal.ReadIntPtr(list));
            Assert.Equal("fridge", entry.dev_type);
            Assert.True(entry.permission);
            Assert.Equal(IntPtr.Zero, Marshal.ReadIntPtr(list, IntPtr.Size));
            BluetoothProductHeadless.BtHeadlessCloseDB(ref db);
            Assert.Equal(IntPtr.Zero, db);
        }

        [Fact]
        public void BondedDeviceDetailsComeFromTheProductLibrary()
        {
            ushort vid = 0, pid = 0;
            BluetoothProductDevice.BtDeviceGetRemoteVidPid(Remote, ref vid, ref pid);
            Assert.Equal((ushort)0x0001, pid);
            Assert.Throws<ArgumentException>(() => BluetoothProductDevice.BtDeviceGetRemoteVidPid("00:00:00:00:00:00", ref vid, ref pid));
        }
    }
}
