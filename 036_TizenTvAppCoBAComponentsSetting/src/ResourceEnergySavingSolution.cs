/*
 * Produces the JSON for the energy-saving-solution toggle tile from an on/off state and a dim
 * flag. Data copies the dim flag into the extension, picks the subtitle and animation file for the
 * state, and serializes the result. An undefined state value yields an empty string instead of
 * JSON, so callers must check for that case.
 */
using System.Text.Json;
using System.Text.Json.Serialization;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.UIFW.UIConfig;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    /// <summary>
    /// Energy Saving Solution偺儕僜乕僗傪愝掕
    /// 僥僉僗僩傗夋憸偺僷僗側偳
    /// </summary>
    public sealed class ResourceEnergySavingSolution
    {
        /// <summary>
        /// Off and On are 0 and 1. The upper-case members are aliases with equal values, so a
        /// caller passing ON lands in the On branch of Data.
        /// </summary>
        public enum UIType
        {
            Off = 0,
            On,
            // The names the quick-settings component (007) uses.
            OFF = Off,
            ON = On,
        }

        /// <summary>
        /// 捛壛儕僜乕僗偺儕僋僄僗僩幚峴帪偑Data儊僜僢僪
        /// </summary>
        /// <remarks>
        /// 傾僀僐儞偼儕僜乕僗僼傽僀儖偺僷僗傪〽偱巜掕偟傑偡
        /// 乽/package/res/bin/84x84/xxx.webp乿偵偁傞婰弎偵姺偊傞偲乽〽/84x84/xxx.webp乿偵側傝傑偡
        /// </remarks>
        /// <param name="type">UI偺僗僥乕僞僗(偙偙偱傕傗傞)</param>
        /// <retval>僥僉僗僩侾(UTF8),僥僉僗僩俀(UTF8),空僷僗(原僷僗),俋侾(夋憸)</retval>
        public static string Data(UIType type, bool flagDim)
        {
            // JSON偑奿擃帪偵堦嶌惉偡傋偒Resource傪梡堄偡傞偺偱偼側偔丄
            // ResourceString傪偦偺偨傃偵搉抲偔
            var resource = new ResourcePreview
            {
                title = ResourceSettingHelper.Text("COM_SID_OOBE_CCNOV_ENERGY_SAVING_SOLUTION"),
                actionType = "toggle",
            };

            // The extension object is written without being created here, so ResourcePreview must
            // supply it. The dim value only reaches the output for valid states, because the
            // default branch returns early.
            resource.extension.dim = flagDim;
            switch(type)
            {
                case UIType.Off:
                {
                    resource.subtitle = ResourceSettingHelper.Text("COM_SID_SECURITY_OFF_NEUTRALID");
                    resource.focused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/177_energy_saving_solution_off.json");
                    resource.unfocused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/177_energy_saving_solution_off.json");
                    break;
                }
                case UIType.On:
                {
                    resource.subtitle = ResourceSettingHelper.Text("COM_SID_SECURITY_ON_NEUTRALID");
                    resource.focused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/176_energy_saving_solution_on.json");
                    resource.unfocused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/176_energy_saving_solution_on.json");
                    break;
                }
                default:
                {
                    FSLogger.DebugC("Wrong type !!! : %s1",
                        FSLogger.GetEnumName(type));

                    // Only a value cast from an integer other than 0 or 1, for example (UIType)2,
                    // gets here. It is logged by enum name, and the partly filled resource is
                    // dropped.
                    return "";
                }
            }
            return JsonSerializer.Serialize(resource);
        }
    }
}
