/*
 * Builds the system settings tile as JSON: a SysSingleLayer with a localized title, the same svg
 * icon for the focused and unfocused states, and keep_view set.
 */
using System.Text.Json;
using System.Text.Json.Nodes;
using Tizen.TV.Service.CoBA.BPI;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public class CompSystemSettingElement : Element
    {
        public CompSystemSettingElement(Entity parent, string json = null) : base(parent, json)
        {
        }

        public override void Update()
        {
            JsonObject obj = new JsonObject()
            {
                { "type", "SysSingleLayer" },
                { "title", ResourceSettingHelper.Text("COM_TV_SID_SETTINGS_DAN_FS") },
                { "focused_icon", ResourceSettingHelper.GetResourcePath("home_i_icon_system_settings.svg") },
                { "unfocused_icon", ResourceSettingHelper.GetResourcePath("home_i_icon_system_settings.svg") },
                { "keep_view", true },
            };

            // The JSON is rebuilt from scratch on every Update, so the title reflects the resource
            // lookup at that moment.
            UIJson = obj.ToString();
        }
    }
}
