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
    }
}
