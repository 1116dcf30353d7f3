/*
 * Builds the settings launcher tile as JSON. It picks a 1k webp icon on 720p models and an svg
 * icon otherwise, and adds an extension that marks the tile as a composition item of the system
 * edit list.
 */
using System;
using System.Text.Json;
using System.Text.Json.Nodes;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    internal sealed class SettingLauncherElement : Element
    {
        /// <summary>
        /// Caches the Is720pModel answer; null means the height has not yet been read successfully.
        /// </summary>
        private static bool? is720pModel = null;
        
        public SettingLauncherElement(Entity parent) : base(parent) { }

        public override void Update()
        {
            // The model check used here is FSSystemProperty.Is720pModel, and both icon states
            // share the chosen file.
            string icon = FSSystemProperty.Is720pModel ? "LICENSE/1k/home_i_icon_system_settings.webp":"home_i_icon_system_settings.svg";
            JsonObject obj = new JsonObject()
            {
                { "type", "SystemTileView" },
                { "title", ResourceSettingHelper.Text("COM_TV_SID_SETTINGS_DAN_FS") },
                { "focused_icon", ResourceSettingHelper.GetResourcePath(icon) },
                { "unfocused_icon", ResourceSettingHelper.GetResourcePath(icon) },
                { "item_separator", false },
            };

            JsonObject extension = new JsonObject()
            {
                { "layer_type", "systemeditlist" },
                { "layer_style", "systemeditlist01" },
                { "composition_item", true },
            };

            obj.Add("extension", extension);

            UIJson = obj.ToString();
        }

        /// <summary>
        /// Reads the physical resolution height once and caches whether it equals 720; later calls
        /// reuse the cache. If the read throws, the exception is logged and false is returned
        /// without caching, so the next call reads again.
        /// </summary>
        internal static bool Is720pModel
        {
            get
            {
                try
                {
                    if (is720pModel == null)
                    {
                        int height = Tizen.TV.System.Config.system_info.GetCustomInt("com.quavilor/featureconf/graphics.physical_resolution_height");
                        FSLogger.DebugC("height:%d1", height);
                        is720pModel = (height == 720) ? true : false;
                    }
                    FSLogger.DebugC("is720pModel?: %s1", is720pModel == true ? "T" : "F");
                    return Convert.ToBoolean(is720pModel);
                }
                catch(Exception e)
                {
                    FSLogger.InfoC("Exception: %s1", e.Message);
                    // Default will be false (FHD) to handle graphics issue
                }

                return false;
            }
        }
    }
}
