using System;
using System.Collections.Generic;
using Interop_LIB;
using Network.Settings.CSApi;
using Xunit;

namespace Network.Tests
{
    public class NetworkSettingsTests
    {
        [Fact]
        public void InitReportsToTheStatusCallbackAndWifiStateReadsBack()
        {
            List<network_callbacks_t> statuses = new List<network_callbacks_t>();
            CsNetLibSettings.InitializeNetworkLib(s => statuses.Add(s));
            CsNetLibSettings.SetWifiEnabled(0);
            Assert.Equal(0, CsNetLibSettings.GetWiFiEnabled());
            Assert.Equal(Common.API_FAIL, CsWifiNetSettings.ScanWifi());
            CsNetLibSettings.SetWifiEnabled(1);
            Assert.Equal(1, CsNetLibSettings.GetWiFiEnabled());
            Assert.True(CsNetLibSettings.IsWiFi6EFreq(5955));
            CsNetLibSettings.DeinitializeNetworkLib();
            Assert.Equal(network_callbacks_t.NETWORK_LIB_INITIALIZED, statuses[0]);
        }

        [Fact]
        public void ScanConnectSaveAndDeleteAProfile()
        {
            Assert.Equal(Common.API_SUCCESS, CsWifiNetSettings.InitNetworkWifi());
            Assert.Equal(Common.API_SUCCESS, CsWifiNetSettings.ScanWifi());
            List<WIFIData> aps = CsWifiNetSettings.GetWifiList(true);
            WIFIData home = aps.Find(a => a.m_BSSID == "00:11:22:33:44:01");
            Assert.Equal("HomeNet", home.m_APName);
            Assert.True(home.IsPasswdRequired());

            CsWifiNetSettings.SetNetworkParametersWifi(home.m_BSSID, "wrongpass");
            Assert.Equal(Common.API_FAIL, CsWifiNetSettings.ConnectWireless());
            Assert.Equal(MW_CAPI_ERROR.E_WRONG_PASSWORD, CsWifiNetSettings.GetLastErrorWifi());

            CsWifiNetSettings.SetNetworkParametersWifi(home.m_BSSID, "homepass123");
            Assert.Equal(Common.API_SUCCESS, CsWifiNetSettings.ConnectWireless());
            CsWifiNetSettings.GetConnectedAPDetailsWifi(out WIFIData connected);
            Assert.Equal("00:11:22:33:44:01", connected.m_BSSID);
            Assert.Equal(MW_CAPI_ERROR.E_SUCCESS, CsWifiNetSettings.Is5GhzSimilarAPExist());

            List<WIFIData> saved = CsWifiNetSettings.GetSavedWiFiProfileWifi();
            Assert.Equal("homepass123", Assert.Single(saved).m_PassphraseStr);
            CsWifiNetSettings.DeleteWifiProfilesWifi(saved);
            Assert.Empty(CsWifiNetSettings.GetSavedWiFiProfileWifi());
            Assert.False(CsWifiNetSettings.IsConnectedWifiApWifi());
        }

        [Fact]
        public void IpSettingsReadBackWhatWasSet()
        {
            INetworkConfig wired = CsNetLibSettings.GetNetworkConfigPtr(NetworkType.NETWORK_TYPE_WIRED);
            wired.GetNetworkConfigInfo(out NetworkConfigInfo info);
            info.NetworkIPConfigureMode = IpMode.IP_MODE_MANUAL;
            info.strIP = "192.0.2.50";
            wired.SetNetworkConfigInfo(in info);
            wired.GetNetworkConfigInfo(out NetworkConfigInfo back);
            Assert.Equal("192.0.2.50", back.strIP);
            Assert.Equal(IpMode.IP_MODE_MANUAL, wired.GetIPMode());

            INetworkConfig wifi6 = CsNetLibSettings.GetNetworkConfigPtr(NetworkType.NETWORK_TYPE_WIFIIPV6);
            wifi6.GetNetworkConfigInfo(out NetworkConfigInfo v6);
            Assert.Equal("fe80::11", v6.strIP1);
            Assert.Null(CsNetLibSettings.GetNetworkConfigPtr(NetworkType.NETWORK_TYPE_NONE));
            Assert.Throws<Exception>(() => CsNetLibSettings.GetNetworkConfigPtr(NetworkType.NETWORK_TYPE_CELLULAR).GetIPMode());
        }

        [Fact]
        public void WiredIPv6ConfigCarriesItsAddress()
        {
            INetworkConfig wired6 = CsNetLibSettings.GetNetworkConfigPtr(NetworkType.NETWORK_TYPE_WIREDIPV6);
            wired6.GetNetworkConfigInfo(out NetworkConfigInfo v6);
            Assert.Equal("2001:db8::10", v6.strIP);
            Assert.Equal("fe80::1", v6.strGateway);
        }

        [Fact]
        public void CellularStatusFollowsTheLink()
        {
            CsCellularNetSettings.ConnectCellular();
            CsCellularNetSettings.CheckNetworkStatusCellular();
            Assert.Equal(MW_CAPI_ERROR.E_SUCCESS, CsCellularNetSettings.GetLastErrorCellular());
            CsNetLibSettings.GetNetworkConfigPtr(NetworkType.NETWORK_TYPE_CELLULAR).GetNetworkConfigInfoCellular(out CellularNetworkConfigInfo cell);
            Assert.Equal("TestNet", cell.network_name);
            CsCellularNetSettings.DisconnectCellular();
            CsCellularNetSettings.CheckInternetStatusCellular();
            Assert.Equal(MW_CAPI_ERROR.E_NOT_CONNECTED, CsCellularNetSettings.GetLastErrorCellular());
            CsCellularNetSettings.GetSimLockInfoCellular(out SIMLockInfo sim);
            Assert.Equal(3, sim.m_retryCount);
        }
    }
}
