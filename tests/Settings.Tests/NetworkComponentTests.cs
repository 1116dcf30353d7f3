extern alias netcomp;
using Tizen.Network.Connection;
using Tizen.TV.System;
using Xunit;
using NetworkCommon = netcomp::Tizen.Tv.App.CoBA.Components.Setting.NetworkCommon;
using NSNetworkUtil = netcomp::Tizen.Tv.App.CoBA.Components.Setting.NSNetworkUtil;

namespace Settings.Tests
{
    [Collection("CoBA components")]
    public class NetworkComponentTests
    {

        [Fact]
        public void WiredStatusFollowsTheOnlineCheck()
        {
            ConnectionManager.SetConnection(ConnectionType.Ethernet);
            Assert.Equal(NSNetworkUtil.EStatus.WireConnected, NSNetworkUtil.CurrentNetworkStatus(true));
            Assert.Equal(NSNetworkUtil.EStatus.WireConnectedNoAccess, NSNetworkUtil.CurrentNetworkStatus(false));
        }

        [Fact]
        public void NoNetworkIsDisconnected()
        {
            ConnectionManager.SetConnection(ConnectionType.Disconnected);
            Assert.Equal(NSNetworkUtil.EStatus.Disconnected, NSNetworkUtil.CurrentNetworkStatus(false));
        }

        [Fact]
        public void SecondDepthListsFollowTheNetworkTypeAndWifiSwitch()
        {
            Vconf.SetString("db/menu/network/network_type", "Wired");
            NetworkCommon.GetLayerDetails(out string[] wired);
            Vconf.SetString("db/menu/network/network_type", "Wireless");
            NetworkCommon.SetWiFiON(false);
            NetworkCommon.GetLayerDetails(out string[] wifiOff);
            NetworkCommon.SetWiFiON(true);
            NetworkCommon.GetLayerDetails(out string[] wifiOn);

            Assert.Equal(new[] { "s/setting.layer.networksettinglayer", "s/setting.layer.networktatuslayer" }, wired);
            Assert.Equal(new[] { "s/setting.layer.networksettinglayer", "s/setting.layer.wifilayer" }, wifiOff);
            Assert.Equal(new[] { "s/setting.layer.networksettinglayer", "s/setting.layer.wifilayer", "s/setting.layer.SavedAPLayer" }, wifiOn);
        }

        [Fact]
        public void WifiOffWithoutSmartRemoteResetsTheChip()
        {
            Vconf.SetBool("memory/bluetooth/bt_smart_rc_connected", false);
            Vconf.SetInt("memory/wifimonitor/reset_request", 0);
            NetworkCommon.SetWiFiON(false);
            Vconf.GetInt("memory/wifimonitor/reset_request", out int reset);
            Assert.False(NetworkCommon.IsWiFiON());
            Assert.Equal(2, reset);
        }
    }
}
