/*
 * Defines the Wi-Fi list entry that WiFiElement puts first in its menu while Wi-Fi is on. Update
 * sets a localized title and a JSON TitleImage with depth 1 and launch_next_depth true. Selecting
 * the entry runs the base handling, then asks the owning NetworkElement to UpdateElement. For
 * WiFiElement, that refreshes the parent CompSettingNetwork.
 */
using System.Text.Json;
using System.Text.Json.Nodes;
using Newtonsoft.Json.Linq;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Util;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public sealed class WifiListMenuItem : CommonMenuItem
    {
        private Element parent;

        public WifiListMenuItem(Element parent, bool enable)
        {
            this.parent = parent;
            ID = "WifiList";
            Enable = enable;
        }

        public override void Update()
        {
            Title = ResourceSettingHelper.Text("TV_SID_QUICK_CDNOV_WI_FI_LIST");
            JObject obj = new JObject();
            obj.Add("focused_icon", null);
            obj.Add("menu_state", "Disconnected");
            obj.Add("select_loading_time", 30);
            obj.Add("menu_depth", 1);
            obj.Add("launch_next_depth", true);
            TitleImage = obj.ToString();
        }

        public string VoiceMenuCommandSid()
        {
            return "COM_TV_SID_NETWORK_SETTINGS";
        }

        public override void OnSelected()
        {
            FSLogger.Error("[CobaNS]OnSelected");
            base.OnSelected();
            // The parent passed to the constructor must be a NetworkElement; WiFiElement passes
            // itself.
            NetworkElement  Wifi = (NetworkElement )this.parent;
            Wifi.UpdateElement();
        }
    }
}
