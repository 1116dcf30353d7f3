/*
 * Builds the JSON for a Wi-Fi switch row from the current access point and the vconf enabled flag,
 * storing it as compact text in UIJson each time Update runs.
 */
using Tizen.TV.Service.CoBA.BPI;
using Newtonsoft.Json.Linq;
using Tizen.Network.Bluetooth;
using Tizen.Network.WiFi;
using Tizen.TV.Service.Settings;
using Tizen.TV.System;


namespace Tizen.Tv.App.CoBA.Components.Setting
{
    internal sealed class WifiElement : Element
    {
        public WifiElement(Entity parent, string json = null)
            : base(parent, json)
        {
        }

        public override void Update()
        {
            var state = NetworkCommon.GetConnectingAP();
            // An empty string counts as not connected; any other result, null included, marks the
            // switch disabled.
            bool wifiIsConnected = (state == "") ? false : true;
            int wifiEnabled;
            Vconf.GetInt("db/wifi/enabled", out wifiEnabled);


            JObject wifi = new JObject()
            {
                {"title", "Wi-fi"},
                {"type", "SecondDepthSwitch"}
            };

            JObject wifiExtension = new JObject()
            {

                {"is_selected", wifiEnabled == 1},
                {"stay_second_depth", true},
                {"is_disabled", wifiIsConnected}
            };

            wifi.Add("extension", wifiExtension);
            UIJson = wifi.ToString(Newtonsoft.Json.Formatting.None);
        }
    }
}
