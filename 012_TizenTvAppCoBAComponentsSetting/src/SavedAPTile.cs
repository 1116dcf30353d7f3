/*
 * Represents one saved Wi-Fi profile as a selectable tile and draws its state. CompSettingSavedAP
 * takes the profile name as its instance ID, looks up that profile's frequency in the saved lists,
 * and owns a single SavedAPElement. Selecting the tile starts a connection through
 * SavedAPConenction only when this AP is not already connected and no AP is mid-connection, then
 * calls UpdateAll. SavedAPElement.Update rebuilds its JSON from the live connected and connecting
 * AP names on every call, choosing the signal icon, the disabled flag and the loading or selected
 * extension.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.Network.WiFi;

namespace Tizen.Tv.App.CoBA.Components.Setting
{

    public class CompSettingSavedAP : Component
    {
        public static readonly string CLASS_ID = "s/setting.layer.SavedAP";
        private string deviceName;
        private string APName = "";
        private string name = "";
        /// <summary>
        /// Stays -1 when the name is absent from the saved profile list, and that -1 is then handed
        /// to the element and to StartConnection.
        /// </summary>
        private int Frequency = -1;
        private bool FoundResult = false;
        private bool m_bIsConnectingState = false;
        private bool flagOnline = true;
        private bool key_blocked = false;
        static IEnumerable<WiFiAP> staticAPlist = null;
        /// <summary>
        /// Parses to 6000; the invariant culture keeps the result the same whatever the device
        /// locale.
        /// </summary>
        public static uint ToastTimeOut = uint.Parse("6000", NumberStyles.Any, CultureInfo.InvariantCulture);

        public CompSettingSavedAP(Component parent, string instanceId)
            : base(parent, CLASS_ID, instanceId)
        {
            FSLogger.Info("[CobaNS] Create SavedAP Tile" + instanceId);
            APName = instanceId;
            List<string> SavedAPProfile;
            List<int> SavedAPFrequency;

            SavedAPProfile = NSNetworkUtil.GetSavedWifiProfileName();
            SavedAPFrequency = NSNetworkUtil.GetSavedWifiProfileFrequency();

            // Name and frequency lists are matched by position, so they must be in the same order.
            // If the name is missing, index is -1 and Frequency keeps its default.
            int index = SavedAPProfile.FindIndex(item => item == APName);
            if (index >= 0)
            {
                // ElementAt throws if the frequency list has fewer entries than this index needs.
                Frequency = SavedAPFrequency.ElementAt(index);
            }

            Elements = new Element[] {
                 new SavedAPElement(this, instanceId, Frequency)
             };
            CurrentElement = Elements[0];

            deviceName = instanceId;
        }

        public static Component Alloc(Component parent, string instanceId)
        {
            FSLogger.Info("[CobaNS] Alloc" + instanceId);
            return new CompSettingSavedAP(parent, instanceId);
        }

        public override void OnSelected(Element element)
        {
            FSLogger.Info("[CobaNS] SavedAP OnSelected, instance " + InstanceID + " element"+ element.UIJson);
            base.OnSelected(element);

            FSLogger.Info("$[cobaNS] Element clicked = " + element.ElementID + element.ToString() + "AP Name = " + APName);
            string connectedAP = NSNetworkUtil.GetConnectedAPName();

            // Checked in order: already connected to this AP, so nothing starts; another attempt
            // in progress, so the selection is only logged; otherwise a connection starts.
            if (APName == connectedAP)
            {
                FSLogger.Error("[CobaNS]OnSelected Item:: " + APName + ", connectedAP " + connectedAP);
            }
            else
            {
                string connectingAP = NetworkCommon.GetConnectingAP();

                // An empty string means nothing is connecting; any other value, even this AP's own
                // name, blocks a new attempt.
                if (connectingAP != "")
                {
                    FSLogger.Error("[CobaNS]OnSelected Item:: " + APName + ", connectingAP " + connectingAP);
                }
                else
                {
                    SavedAPConenction.Instance.StartConnection(APName, Frequency);
                    // Each SavedAPElement.Update that follows reads the new connecting AP, so
                    // every tile gets is_disabled and the matching one gets is_loading.
                    UpdateAll();
                }

            }
        }

    }
    internal sealed class SavedAPElement : Element
    {
        public bool isLoading = false;
        string title;
        int frequency = 0;


        public SavedAPElement(Entity parent, string title, int frequency, string json = null) : base(parent, json)
        {
            FSLogger.Info("[CobaNS] Parent ID: %s1", parent.ID);
        }

        public override void Update()
        {
            // The displayed name is split out of the parent component's ID each time Update runs.
            Component.SeperateComponentID(Parent.ID, out string type, out string name);

            title = name;

            string connectedAP = NSNetworkUtil.GetConnectedAPName();
            string connectingAP = NetworkCommon.GetConnectingAP();
            // Every tile, the connecting one included, is disabled whenever any AP is connecting;
            // with connectingAP "Home", all tiles get is_disabled true.
            var isDisable = (connectingAP == "") ? false : true;

            // Only the connected AP's tile swaps this level-0 icon for a strength icon.
            string wifiSignal = "/usr/apps/com.quavilor.tv.theme-resource/shared/res/ug-SystemSetupNetworkUG-efl/res/systemsetup/icon_wifi/oobe_icon_n_wifi_0.svg";

            if (title == connectedAP)
            {
                wifiSignal = GetSignalStrengthImage();
            }


            // Focused and unfocused states share one icon.
            var json = new Newtonsoft.Json.Linq.JObject
            {
                { "title", name ?? "" },
                { "type", "SecondDepthIcon" },
                { "focused_icon", wifiSignal  },
                { "unfocused_icon", wifiSignal },
                { "is_disabled",  isDisable },

            };

            FSLogger.Error("tittle =" + title + "connectedAP" + connectedAP + "connectingAP" + connectingAP);
            // The connecting check comes first, so a name that is both connecting and connected
            // shows as loading, not selected.
            if (title == connectingAP)
            {
                FSLogger.Error("[NSDBG] Set loading true");
                // Connecting tile: loading, not selected.
                var extension = new Newtonsoft.Json.Linq.JObject()
                        {
                            { "is_selected",  false },
                            { "is_loading", true },
                            { "stay_second_depth", true },
                            { "is_disabled", isDisable},
                        };
                title = json.ToString();
                json.Add("extension", extension);
            }
            else if (title == connectedAP)
            {
                FSLogger.Error("[NSDBG] Set loading false");
                // Connected tile: selected, not loading.
                var extension = new Newtonsoft.Json.Linq.JObject()
                    {
                        { "is_selected",  true },
                        { "is_loading", false },
                        { "stay_second_depth", true },
                        { "is_disabled", isDisable},

                    };
                title = json.ToString();
                json.Add("extension", extension);
            }
            else
            {
                FSLogger.Error("[NSDBG] Set loading/selected false");

                // Any other saved AP is neither selected nor loading; all three branches keep
                // stay_second_depth true and repeat is_disabled inside the extension.
                var extension = new Newtonsoft.Json.Linq.JObject()
                        {
                            { "is_selected",  false },
                            { "is_loading", false },
                            { "stay_second_depth", true },
                            { "is_disabled", isDisable},
                        };

                json.Add("extension", extension);
            }

            UIJson = json.ToString();
            FSLogger.Error("[NSDBG] json sent is" + UIJson);
        }

        /// <summary>
        /// Maps very weak to the wifi_0 icon, weak to wifi_1, strong to wifi_3 and very strong to
        /// wifi_4; any other status keeps wifi_0.
        /// </summary>
        private string GetSignalStrengthImage()
        {
            string imgPath;
            imgPath = "/usr/apps/com.quavilor.tv.theme-resource/shared/res/ug-SystemSetupNetworkUG-efl/res/systemsetup/icon_wifi/oobe_icon_n_wifi_0.svg";
            // Online state from the CompSettingNetwork singleton is passed to WiFiStatus, whose
            // result picks the icon.
            bool isOnline = CompSettingNetwork.GetInstance().IsOnline();
            NSNetworkUtil.EStatus currentStatus = NSNetworkUtil.WiFiStatus(isOnline);

            if (currentStatus == NSNetworkUtil.EStatus.WifiVeryWeakConnected)
            {
                imgPath = "/usr/apps/com.quavilor.tv.theme-resource/shared/res/ug-SystemSetupNetworkUG-efl/res/systemsetup/icon_wifi/oobe_icon_n_wifi_0.svg";

            }
            else if (currentStatus == NSNetworkUtil.EStatus.WifiWeakConnected)
            {
                imgPath = "/usr/apps/com.quavilor.tv.theme-resource/shared/res/ug-SystemSetupNetworkUG-efl/res/systemsetup/icon_wifi/oobe_icon_n_wifi_1.svg";


            }
            else if (currentStatus == NSNetworkUtil.EStatus.WifiStrongConnected)
            {
                imgPath = "/usr/apps/com.quavilor.tv.theme-resource/shared/res/ug-SystemSetupNetworkUG-efl/res/systemsetup/icon_wifi/oobe_icon_n_wifi_3.svg";

            }
            else if (currentStatus == NSNetworkUtil.EStatus.WifiVeryStrongConnected)
            {
                imgPath = "/usr/apps/com.quavilor.tv.theme-resource/shared/res/ug-SystemSetupNetworkUG-efl/res/systemsetup/icon_wifi/oobe_icon_n_wifi_4.svg";

            }
            return imgPath;
        }
    }
}
