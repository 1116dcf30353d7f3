using Tizen.TV.System.UsbSwitch;
using Xunit;

namespace SystemLayer.Tests
{
    public class UsbSwitchTests
    {
        [Fact]
        public void UsbPathSwitchesOnASmartMonitor()
        {
            // The shipped feature file marks the product a smart monitor, so the switch reaches the device.
            Assert.Equal(0, UsbSwitchAPI.SetUsbSwitch(1));
            Assert.Equal(-1, UsbSwitchAPI.SetUsbSwitch(7));
        }

        [Fact]
        public void UsbCPreferenceIsStoredAndReadBack()
        {
            Assert.Equal(0, UsbSwitchAPI.SetUsbCPreferenceType(2));
            int type = 0;
            Assert.Equal(0, UsbSwitchAPI.GetUsbCPreferenceType(ref type));
            Assert.Equal(2, type);
        }
    }
}
