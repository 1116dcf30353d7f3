/*
 * Builds the JSON description of the network settings menu entry each time Update runs and stores
 * it in UIJson. The entry shows a localized title and is marked disabled while a connecting access
 * point name is reported.
 */
using Newtonsoft.Json.Linq;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.Network.WiFi;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    internal sealed class NetworkSettingsElement : Element
    {
        public NetworkSettingsElement(Entity parent, string json = null) : base(parent, json) { }

        public override void Update()
        {
            string connectingAP = NetworkCommon.GetConnectingAP();
            // Only an exact empty string leaves the entry enabled; any non-empty name, and also
            // null, sets is_disabled to true.
            bool isDisabled = (connectingAP == "") ? false : true;
            FSLogger.Info("connectingAP = " + connectingAP);
            // Language Support Start
            string titleStr = ResourceSettingHelper.Text("COM_TV_SID_NETWORK_SETTINGS");
            // Language Support End

            JObject json = new JObject
            {
                { "title",  titleStr},
                { "type", "SecondDepthOption" },
                { "extension", new JObject
                    {
                        {"is_selected", false },
                        {"is_disabled", isDisabled },
                        {"stay_second_depth", true },
                    }
                }
            };
            // JObject.ToString writes indented JSON text.
            UIJson = json.ToString();
        }

    }
}
