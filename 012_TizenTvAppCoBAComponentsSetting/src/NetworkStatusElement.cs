/*
 * Produces the network status menu entry as JSON in UIJson on each Update, with a localized title
 * and is_disabled set while a connecting access point is reported. Unlike the settings entry, it
 * carries no stay_second_depth flag.
 */
using Tizen.TV.Service.CoBA.BPI;
using Newtonsoft.Json.Linq;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    internal sealed class NetworkStatusElement : Element
    {
        public NetworkStatusElement(Entity parent, string json = null) : base(parent, json) { }

        public override void Update()
        {
            string titleStr = ResourceNetwork.Text(ResourceNetwork.TextType.NetworkSetting);
            string connectingAP = NetworkCommon.GetConnectingAP();
            FSLogger.Info("Tittle" + titleStr + ", connectingAP = " + connectingAP);

            // An empty string gives false; a non-empty name or null gives true.
            bool isDisabled = (connectingAP == "") ? false : true;

            JObject json = new JObject
            {
                { "title",  titleStr},
                { "type", "SecondDepthOption" },
                { "extension", new JObject
                    {
                        {"is_selected", false },
                        {"is_disabled", isDisabled },
                    }
                }
            };
            UIJson = json.ToString();
        }
    }
}
