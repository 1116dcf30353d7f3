using System;
using System.Runtime.InteropServices;
using Tizen.TV.System.Hdmicec;
using Xunit;
using CecInterop = Tizen.TV.System.Hdmicec.Interop.Hdmicec;

namespace Connectivity.Tests
{
    // The CEC stand-in's bus: a soundbar (receiver, logical address 5) on HDMI 1, a player (4) on HDMI 2.
    public class HdmiCecTests
    {
        [Fact]
        public void SignalsCanBeSubscribedOnlyWhileTheProxyIsOpen()
        {
            CecInterop.cec_signal_handler_cb handler = (msg, user) => { };
            HdmiCec.CecInitProxy();
            Assert.Equal(0, HdmiCec.CecSubscribeSignal(14, handler, IntPtr.Zero));
            HdmiCec.CecCloseProxy();
            Assert.Equal(-1, HdmiCec.CecSubscribeSignal(14, handler, IntPtr.Zero));
        }

        [Fact]
        public void ASubscribedSignalFiresWhenTheReceiverPowerChanges()
        {
            string received = null;
            CecInterop.cec_signal_handler_cb handler = (msg, user) => received = Marshal.PtrToStringAnsi(msg);
            HdmiCec.CecInitProxy();
            HdmiCec.CecSetReceiverOff();
            HdmiCec.CecSubscribeSignal(14, handler, IntPtr.Zero);
            HdmiCec.CecSetReceiverOn();
            Assert.Equal("14", received);
            Assert.Equal(0, HdmiCec.CecUnsubscribeSignal(14));
            HdmiCec.CecCloseProxy();
            GC.KeepAlive(handler);
        }

        [Fact]
        public void AKeySentToCecIsReleasedOnce()
        {
            Assert.Equal(0, HdmiCec.CecSendKeyToHDMICEC(24));
            Assert.Equal(0, HdmiCec.CecReleaseKeyToHDMICEC(24));
            Assert.Equal(-1, HdmiCec.CecReleaseKeyToHDMICEC(24));
        }

        [Fact]
        public void DevicesAreListedWithTheirNamesPortsAndAddresses()
        {
            Assert.Equal(0, HdmiCec.CecGetDeviceCount(0, out int withoutReceiver));
            HdmiCec.CecGetDeviceCount(1, out int all);
            Assert.Equal((1, 2), (withoutReceiver, all));
            Assert.Equal(0, HdmiCec.CecGetDeviceInfoByHDMIPort(2, out string name, out int address, out int vendor));
            Assert.Equal(("Blu-ray Player", 4), (name, address));
            HdmiCec.CecGetDeviceNameByLogicalAddress(5, out string receiverName);
            Assert.Equal("Soundbar", receiverName);
        }

        [Fact]
        public void TheStreamPathMakesThePortsDeviceTheActiveSource()
        {
            Assert.Equal(0, HdmiCec.CecSetDeviceStreamPathByHdmiPort(2));
            Assert.Equal(1, HdmiCec.CecIsActiveSource(1));
            HdmiCec.CecGetActiveDeviceName(out string name);
            Assert.Equal("Blu-ray Player", name);
            HdmiCec.CecSetActiveSource();
            Assert.Equal(0, HdmiCec.CecHasActiveSource());
        }

        [Fact]
        public void TheReceiverIsSwitchedAndCarriesTheVolumeKeysWhileOn()
        {
            IntPtr mute = Marshal.StringToHGlobalAnsi("XF86AudioMute");
            HdmiCec.CecSetReceiverOn();
            Assert.Equal(1, HdmiCec.CecGetReceiverPowerStatus());
            Assert.Equal(1, HdmiCec.CecCheckRemoconKey(mute));
            HdmiCec.CecToggleReceiver();
            Assert.Equal(0, HdmiCec.CecGetReceiverPowerStatus());
            Assert.Equal(0, HdmiCec.CecCheckRemoconKey(mute));
            Marshal.FreeHGlobal(mute);
            // The multi-view check without a view id is not supported: it always answers -1.
            Assert.Equal(-1, HdmiCec.CecCheckReceiverAvailabilityInMultiView());
        }

        [Fact]
        public void CecCanBeSwitchedOffOnlyWithZeroOrOne()
        {
            Assert.Throws<ArgumentException>(() => HdmiCec.CecSetEnable(2));
            Assert.Equal(0, HdmiCec.CecSetEnable(0));
            Assert.Equal(0, HdmiCec.CecIsEnable());
            Assert.Equal(-1, HdmiCec.CecGetDeviceCount(1, out _));
            HdmiCec.CecSetEnable(1);
            Assert.Equal(1, HdmiCec.CecIsEnable());
        }
    }
}
