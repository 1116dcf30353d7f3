extern alias btcomp;
using System.Linq;
using Xunit;
using PairedDeviceList = btcomp::PairedDeviceManager.PairedDeviceList;
using MajorType = btcomp::PairedDeviceManager.MajorType;
using BTUtil = btcomp::Tizen.Tv.App.CoBA.Components.Setting.BTUtil;

namespace Settings.Tests
{
    [Collection("CoBA components")]
    public class PairedDeviceTests
    {
        [Fact]
        public void PairedListClassifiesTheBondedDevices()
        {
            var devices = PairedDeviceList.Get();
            Assert.Equal(MajorType.HID, devices.Single(d => d.Name == "Smart Remote").DeviceType.MajorType);
            Assert.Equal(MajorType.AUDIO, devices.Single(d => d.Name == "Headphones").DeviceType.MajorType);
        }

        [Fact]
        public void TileListHasOneTilePerPairedDevice()
        {
            Assert.Equal(new[] { "AA:BB:CC:00:00:01", "AA:BB:CC:00:00:02", "AA:BB:CC:00:00:03" }, BTUtil.GetPairedBtAddress().OrderBy(a => a));
        }

        [Fact]
        public void ConnectingAnAudioDeviceConnectsIt()
        {
            var headphones = PairedDeviceList.Get().Single(d => d.Name == "Headphones");
            headphones.Connect();
            Assert.True(PairedDeviceList.Get().Single(d => d.Name == "Headphones").IsConnected);
            headphones.Disconnect();
            Assert.False(PairedDeviceList.Get().Single(d => d.Name == "Headphones").IsConnected);
        }
    }
}
