/*
 * Supplies translated strings for the first screen and holds a fixed table of second- and
 * third-level setting IDs for each top-level category. GetDefaultString serves strings from a map
 * parsed once from a vconf value, but only while the UI is on its first render and not preloaded.
 * In every other case, or when the SID is missing from the map, it falls back to DataProvider's
 * translation lookup. The static map is filled only by InitDefaultString.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;
using static Tizen.TV.App.Menu.CommonData;
using Tizen.TV.System;
using Tizen.TV.Service.Settings;

namespace Tizen.TV.App.Menu
{
    internal class DefaultData
    {
        //Init default data to store the translation info when getting default translation
        private static Dictionary<string, string> defaultSTRMap = new Dictionary<string, string>();

        //Map<category, List<List<depthString>>> category: setting level-1, depthString: sid of setting level-2 and level-3
        public static readonly Dictionary<string, List<List<string>>> NextDepthHintMap = new Dictionary<string, List<List<string>>>()
        {
            { "projector-setting", new List<List<string>>(){
                new List<string>(){"focus-mode","focus","keystone-mode","keystone","scale-move"},
                new List<string>(){"auto-flip-screen-vertical","projection-mode","eye-protection-mode","high-altitude-mode",
                                    "rollscreen-connection"},
                new List<string>(){"visual-guide"}
            }},
            { "picture", new List<List<string>>(){
                new List<string>(){"picturemode"},
                new List<string>(){"intelligent-calibration"},
                new List<string>(){"expert-settings"}
            }},
            { "sound", new List<List<string>>(){
                new List<string>(){
                    "soundoutput",
                    "external-sound-mode",
                    "sound-mode"
                },
                new List<string>(){"Q-symphoney-setup"},
                new List<string>(){"sound-expert-settings"}
            }},
            { "smartfeature", new List<List<string>>(){
                new List<string>(){"aitech"},
                new List<string>(){
                    "general-voice",
                    "general-voice-onboarding",
                    "gesture-menu-gsl"
                },
                new List<string>(){"game-mode","game-mode-auto","game-mode-setting","Ambient-Info","smart-feature"}
            }},
            { "connection", new List<List<string>>(){
                new List<string>(){"network"},
                new List<string>(){"add-bluetooth-keyboard", "AutomaticBluetoothAudioConnection"},    /* Bluetooth_WBT Menu */
                new List<string>(){"add-woc-devices"}, /* Bluetooth_WBT Menu */
                new List<string>(){"multi-control"},
                new List<string>(){"DeviceConnectManager"},
                new List<string>(){"airplay-settings"}            
            }},
            { "system", new List<List<string>>(){
                new List<string>(){"accessibility"},
                new List<string>(){"privacy"},
                new List<string>(){"power-energy-saving"},
                new List<string>(){"broadcasting-smartmonitor","broadcasting","security"},
                new List<string>(){"external-device-manager"},
                new List<string>(){"media-switching-settings"}
            }},
            { "support", new List<List<string>>(){
                new List<string>(){"tdm"},
                new List<string>(){"maintenance-mode","remote-management"},
                new List<string>(){"softwareupdate"},
                new List<string>(){"tips-and-guides"},
                new List<string>(){"contact-quavilor"}
            }}
        };

        /// <summary>
        /// Get the default sid of translation (it's only used to render the first UI)
        /// </summary>
        public static string GetDefaultString(string SID)
        {
            // Only this first-render, non-preloaded window uses the vconf map; a missing SID is
            // logged and then falls through to the regular lookup below.
            if (StateMachine.UIStatus.FirstRender && !StateMachine.UIStatus.Preloaded)
            {
                InitDefaultString();
                if (defaultSTRMap.ContainsKey(SID))
                {
                    return defaultSTRMap[SID];
                }
                FSLogger.Error("No default translation for " + SID + " !");
            }
            // Normal path, also used after the first render: the full translation from
            // DataProvider.
            return Singleton<DataProvider>.GetInstance().GetTranslationStr(SID);
        }

        /// <summary>
        /// Init Default SID translation string.
        /// <para>read from VCONF, the vconf data structure is SID###Translation@@@SID2###Translation2</para>
        /// </summary>

        private static void InitDefaultString()
        {
            // The map is filled once. If the vconf value was empty or every entry was malformed,
            // the map stays empty and vconf is read again on the next call.
            if (defaultSTRMap.Count > 0)
            {
                return;
            }
            try
            {
                string default_SID_STR = Vconf.GetString("db/menu/coldboot/preoperation");
                if (string.IsNullOrEmpty(default_SID_STR))
                {
                    FSLogger.InfoC("preoperation is NULL.");
                    return;
                }
                FSLogger.InfoC($"vconf data is {default_SID_STR}");
                // Example: "A###x@@@B###y" splits into "A###x" and "B###y", which add A to x and B
                // to y. Empty segments from a leading, trailing or doubled separator are skipped.
                string[] sidList = default_SID_STR.Split("@@@", StringSplitOptions.None);
                foreach (string full in sidList)
                {
                    if (!string.IsNullOrEmpty(full))
                    {
                        string[] singleSID_TR = full.Split("###", StringSplitOptions.None);
                        // A pair with no ###, an empty SID or an empty translation is dropped;
                        // anything after a second ### is ignored.
                        if (singleSID_TR.Length > 1 && !string.IsNullOrEmpty(singleSID_TR[0]) && !string.IsNullOrEmpty(singleSID_TR[1]))
                        {
                            FSLogger.Info("default SID: " + singleSID_TR[0] + " " + singleSID_TR[1]);
                            // Add throws on a repeated SID. The catch below logs it, keeping the
                            // pairs already added and discarding the rest of the list.
                            defaultSTRMap.Add(singleSID_TR[0], singleSID_TR[1]);
                        }
                    }
                }
            }
            catch (global::System.Exception e)
            {
                FSLogger.Error(e.ToString());
            }
        }
    }
}
