/*
 * Produces the JSON for the energy-saving tile: a deeplink entry with a localized subtitle and one
 * animation file used for both focus states.
 */
using System.Text.Json;
using System.Text.Json.Serialization;
using Tizen.TV.UIFW.UIConfig;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    /// <summary>
    /// 伄喛蕗偺儕僜乕僗傪愝掕
    /// 僥僉僗僩傗夋憸偺僷僗側偳
    /// </summary>
    public sealed class ResourceEnergySaving
    {
        /// <summary>
        /// 捛壛儕僜乕僗偺儕僋僄僗僩幚峴帪偑Data儊僜僢僪
        /// </summary>
        /// <remarks>
        /// 傾僀僐儞偼儕僜乕僗僼傽僀儖偺僷僗傪〽偱巜掕偟傑偡
        /// 乽/package/res/bin/84x84/xxx.webp乿偵偁傞婰弎偵姺偊傞偲乽〽/84x84/xxx.webp乿偵側傝傑偡
        /// </remarks>
        /// <retval>僥僉僗僩侾(UTF8),僥僉僗僩俀(UTF8),空僷僗(原僷僗),俋侾(夋憸)</retval>
        public static string Data()
        {
            // No title is set, only the subtitle. select_loading_time is fixed at 20 here, unlike
            // the multi-view and all-settings tiles, which vary it.
            var resource = new ResourcePreview
            {
                deeplink = true,
                actionType = "deeplink",
                select_loading_time = 20,
                subtitle = ResourceSettingHelper.Text("TV_SID_SETTINGS_CANOV_POWER_ENERGY_SAVING"),
                focused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/148_power_energy_saving.json"),
                unfocused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/148_power_energy_saving.json"),
            };
            // Every call builds and serializes a fresh object, and nothing is kept between calls.
            return JsonSerializer.Serialize(resource);
        }
    }
}
