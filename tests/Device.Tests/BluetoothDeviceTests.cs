using System;
using System.Linq;
using System.Runtime.InteropServices;
using Tizen.TV.Network.BluetoothDevice;
using Tizen.TV.System;
using Xunit;

namespace Device.Tests
{
    // 054 over the Bluetooth settings stand-in (stubs/native/libbt-settings-api.c) and vconf.
    public class BluetoothDeviceTests
    {
        [Fact]
        public void ConnectedSpeakerSetByVsIdIsListedWithItsInfo()
        {
            var audio = new BluetoothAudio();
            SpeakerInfo soundbar = audio.GetLastConnectedSpeakerInfo().First(s => s.Info.Address == "AA:BB:CC:00:00:01").Info;

            audio.SetConnectedBtSpeakerInfo("vs-main", soundbar);

            BluetoothSpeaker connected = audio.GetConnectedSpeakerInfo().Single(s => s.VsId == "vs-main");
            Assert.Equal("Soundbar", connected.Info.Name);
            Assert.Throws<ArgumentNullException>(() => audio.SetConnectedBtSpeakerInfo(null, soundbar));
        }

        [Fact]
        public void LastSpeakersConnectAndDisconnectTogether()
        {
            var audio = new BluetoothAudio();
            audio.ConnectLastBluetoothSpeakers(false);
            Assert.All(audio.GetLastConnectedSpeakerInfo(), s => Assert.True(s.Connected));

            audio.DisconnectLastBluetoothSpeakers();
            Assert.All(audio.GetLastConnectedSpeakerInfo(), s => Assert.False(s.Connected));
        }

        [Fact]
        public void SpeakerVolumeSetIsReadBack()
        {
            var audio = new BluetoothAudio();
            SpeakerInfo speaker = audio.GetLastConnectedSpeakerInfo().First().Info;
            audio.SetConnectedBtSpeakerInfo("vs-volume", speaker);
            var volume = new BluetoothAudioVolume(audio.GetConnectedSpeakerInfo().Single(s => s.VsId == "vs-volume"));

            volume.SetVolume(30);

            Assert.Equal(30, volume.GetVolume());
            Assert.True(volume.IsVolumeControllable());
        }

        [Fact]
        public void TwoListenersOfOneSpeakerHearVolumeChangesUntilEachLeaves()
        {
            var audio = new BluetoothAudio();
            SpeakerInfo speaker = audio.GetLastConnectedSpeakerInfo().First().Info;
            audio.SetConnectedBtSpeakerInfo("vs-listeners", speaker);
            BluetoothSpeaker connected = audio.GetConnectedSpeakerInfo().Single(s => s.VsId == "vs-listeners");
            var first = new BluetoothAudioVolume(connected);
            var second = new BluetoothAudioVolume(connected);
            int firstHeard = -1, secondHeard = -1;
            EventHandler<VolumeChangedEvnetArgs> onFirst = (s, e) => firstHeard = e.Volume;
            EventHandler<VolumeChangedEvnetArgs> onSecond = (s, e) => secondHeard = e.Volume;

            first.VolumeChangedEventHandler += onFirst;
            second.VolumeChangedEventHandler += onSecond;
            first.SetVolume(40);
            first.VolumeChangedEventHandler -= onFirst;
            second.SetVolume(20);
            second.VolumeChangedEventHandler -= onSecond;

            Assert.Equal(40, firstHeard);
            Assert.Equal(20, secondHeard);
        }

        [Fact]
        public void PairingBlockedDeviceIsRemovedFromItsList()
        {
            var devices = new BluetoothSettingsInternalDevice();
            Assert.Contains(devices.GetDevices(), d => d.Name == "Keyboard");
            Assert.Contains(devices.GetPairingBlockedDevices(), d => d.Address == "AA:BB:CC:00:00:03");

            devices.RemovePairingBlockedDevice("AA:BB:CC:00:00:03");

            Assert.DoesNotContain(devices.GetPairingBlockedDevices(), d => d.Address == "AA:BB:CC:00:00:03");
        }

        [Fact]
        public void InfoSyncDeviceIsRemovedFromItsList()
        {
            var infoSync = new InfoSyncDevice();
            Assert.Contains(infoSync.GetDevices(), d => d.Name == "Smart remote");

            infoSync.RemoveDevice("AA:BB:CC:00:00:04");

            Assert.DoesNotContain(infoSync.GetDevices(), d => d.Address == "AA:BB:CC:00:00:04");
        }

        [Fact]
        public void ConnectionHistoryIsTheVconfFlagOfTheDevice()
        {
            Vconf.SetString("db/bluetooth_smartrc/smartrc_conn_history", "true");
            Vconf.SetString("db/bluetooth_smartrc/keyboard_conn_history", "false");
            var history = new ConnectionHistory();

            Assert.True(history.Get(ConnectionHistory.DeviceId.SMART_RC));
            Assert.False(history.Get(ConnectionHistory.DeviceId.QUAVILOR_KEYBOARD));
        }

        [Fact]
        public void ManufacturerDataWrittenIsReadAndParsed()
        {
            byte[] raw = { 0x75, 0x00, 0x07, 0x02, 0xAB, 0xCD };
            IntPtr p = Marshal.AllocHGlobal(raw.Length);
            Marshal.Copy(raw, 0, p, raw.Length);
            var data = new ManufacturerData(ManufacturerDataLinkType.BLE, p, raw.Length);
            Marshal.FreeHGlobal(p);
            var manufacturer = new QuavilorManufacturerData();

            manufacturer.WriteManufacturerData("AA:BB:CC:00:00:09", data);

            Assert.Equal(raw, manufacturer.ReadManufacturerData("AA:BB:CC:00:00:09").Data);
            Assert.Equal(new byte[] { 0x02 }, manufacturer.ParseManufacturerData(data, SpecificManufacuterDataType.QuavilorIconIndex));
        }

        [Fact]
        public void ManufacturerRecordIsCutFromTheAdvertisementWithoutTheRecordsAfterIt()
        {
            byte[] adv = { 0x02, 0x01, 0x06, 0x05, 0xFF, 0x75, 0x00, 0xAA, 0xBB, 0x03, 0x03, 0x0F, 0x18 };
            IntPtr p = Marshal.AllocHGlobal(adv.Length);
            Marshal.Copy(adv, 0, p, adv.Length);

            ManufacturerData data = new QuavilorManufacturerData().GetManufacturerDataFromAdverData(p, adv.Length);
            Marshal.FreeHGlobal(p);

            Assert.Equal(new byte[] { 0x75, 0x00, 0xAA, 0xBB }, data.Data);
        }

        [Fact]
        public void SoundbarMarkedDontUseIsListedUntilRemoved()
        {
            var soundbar = new QuavilorSoundbar();
            soundbar.SetUseDontUseStatus("AA:BB:CC:00:00:01", "Soundbar", true);
            Assert.Contains(soundbar.GetDontUseDevices(), d => d.Address == "AA:BB:CC:00:00:01");

            soundbar.RemoveFromDontUseDevicesList("AA:BB:CC:00:00:01");

            Assert.DoesNotContain(soundbar.GetDontUseDevices(), d => d.Address == "AA:BB:CC:00:00:01");
        }
    }
}
