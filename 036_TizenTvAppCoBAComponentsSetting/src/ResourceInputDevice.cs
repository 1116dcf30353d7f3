/*
 * Produces the JSON for the input-device-manager tile: a deeplink flag, a localized subtitle and
 * one animation file for both focus states.
 */
using System.Text.Json;
using System.Text.Json.Serialization;
using Tizen.TV.UIFW.UIConfig;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    /// <summary>
    /// Input Device Manager偺儕僜乕僗傪愝掕
    /// 僥僉僗僩傗夋憸偺僷僗側偳
    /// </summary>
    public sealed class ResourceInputDevice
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
            // Unlike the other deeplink tiles in these files, this one assigns no actionType or
            // select_loading_time, so whatever ResourcePreview holds by default is serialized.
            var resource = new ResourcePreview
            {
                deeplink = true,
                subtitle = ResourceSettingHelper.Text("COM_TV_SID_MENU_INPUT_DEVICE_MANAGER"),
                focused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/159_input_device_manager.json"),
                unfocused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/159_input_device_manager.json"),
            };
            return JsonSerializer.Serialize(resource);
        }
    }
}
