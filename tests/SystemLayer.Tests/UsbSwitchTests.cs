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
    }
}
