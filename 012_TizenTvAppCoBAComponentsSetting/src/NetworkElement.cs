using System.Collections.Generic;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.System;
using System.Text.Json.Nodes;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    internal class NetworkElement : Element
    {
        public ResourceNetwork.UIType uiType { get; }
        public bool flagDim { get; }
        protected List<string> SavedWifiName = new List<string>();

        /// <summary>
        /// IsWifi is accepted but never read; the element's appearance depends only on type and
        /// enable.
        /// </summary>
        /// <summary>
        /// The network tile as CompSettingNetwork makes it: enabled (selecting it while disconnected
        /// opens the no-network box).
        /// </summary>
        public NetworkElement(Component parent, ResourceNetwork.UIType type) : this(parent, type, true)
        {
        }

        public NetworkElement(Component parent, ResourceNetwork.UIType type, bool enable, bool IsWifi = false) : base(parent)
        {
            uiType = type;
            // Stored inverted, so passing enable as false makes the element dimmed.
            flagDim = !enable;
            FSLogger.Error("[CobaNS]EUIType: " + uiType.ToString());
        }

        public virtual void UpdateElement() { }

        public override void Update()
        {
            // sValue, message and sValString are computed but not used in the JSON built below.
            int sValue;
            Vconf.GetInt("db/wifi/enabled", out sValue);
            string message = (sValue == 1) ? "Wifi Enabled" : "Wifi Disabled";
            string sValString = (sValue == 0) ? "Turn on wifi to see AP you can connect." : null;
            // The final false argument is fixed, so only the type, dim state and connected network
            // name vary between updates.
            UIJson = ResourceNetwork.Data(uiType, flagDim, NSNetworkUtil.GetConnectedAPName(), false);
            FSLogger.Info("[CobaNS]nsdbg json " + UIJson.ToString());
        }
    }
}
