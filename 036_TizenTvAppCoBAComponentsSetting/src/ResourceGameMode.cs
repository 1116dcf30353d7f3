/*
 * Supplies localized strings and the toggle-tile JSON for game mode. Text maps a TextType to a
 * string id and returns the looked-up text. Data takes a caller-built InputData carrying the title
 * and state, chooses the subtitle and icon from the state, and serializes the tile; when boostOn
 * is set, the boost icon replaces the plain On icon. Both methods log and return an empty string
 * for a value outside their enum, so an empty result signals bad input.
 */
using System.Text.Json;
using System.Text.Json.Serialization;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.UIFW.UIConfig;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    /// <summary>
    /// 僎乕儉儌乕僪偺儕僜乕僗傪愝掕
    /// 僥僉僗僩傗夋憸偺僷僗側偳
    /// </summary>
    public sealed class ResourceGameMode
    {
        /// <summary>
        /// Carries an already-localized title and the state for Data. The title is passed through
        /// unchanged, so Text(TextType.GameMode) is one way to fill it.
        /// </summary>
        public sealed class InputData
        {
            public string title { get; set; }
            public UIType uiType { get; set; }
        }

        /// <summary>
        /// The primary members run from 0 to 13 in declaration order, and each has its own case in
        /// Text, so the default there is hit only by cast values.
        /// </summary>
        public enum TextType
        {
            GameMode = 0,
            NotAvailable,
            NotAvailableExternalSource,
            FunctionIsNotReady,
            GotoGameModeSetting,
            GotoInputDeviceManager,
            Ok,
            Skip,
            Information,
            On,
            Auto,
            EnergyRegulation,
            GameModePerformance,
            EnergyRegulationCancel,
            // The names the quick-settings component (007) uses.
            GAME_MODE = GameMode,
            /// <summary>
            /// Each alias has the value of the member it names, so Text returns the same string for
            /// it. For example, OK_BUTTON and EnergyRegulationYes both equal Ok, and both give the
            /// COM_SID_OK text.
            /// </summary>
            TextOn = On,
            TextAuto = Auto,
            OK_BUTTON = Ok,
            EnergyRegulationYes = Ok,
            EnergyRegulationContent = EnergyRegulation,
            /// <summary>
            /// The switch acts on values, not names. So GAME_MODE_SETTING_DISABLE_STRING resolves
            /// to the FunctionIsNotReady text, and CLOUD_GAME_SOURCE_NOT_SUPPORTED resolves to the
            /// NotAvailable text.
            /// </summary>
            GAME_MODE_SETTING_DISABLE_STRING = FunctionIsNotReady,
            SOURCE_NOT_SUPPORTED = NotAvailableExternalSource,
            CLOUD_GAME_SOURCE_NOT_SUPPORTED = NotAvailable,
        }

        /// <summary>
        /// Off, On and Auto are 0, 1 and 2. SETTING_MENU shares value 1, so Data treats it exactly
        /// like On, including the choice of boost icon.
        /// </summary>
        public enum UIType
        {
            Off = 0,
            On,
            Auto,
            // The names the quick-settings component (007) uses.
            SETTING_MENU = On,
        }

        public static string Text(TextType type)
        {
            switch(type)
            {
                case TextType.GameMode:
                {
                    return ResourceSettingHelper.Text("COM_SID_GAME_MODE_KR_MONITOR_ABBR_10");
                }
                case TextType.NotAvailable:
                {
                    return ResourceSettingHelper.Text("TV_SID_QUICKSETTINGS_GAME_MODE_NOT_AVAILABLE");
                }
                case TextType.NotAvailableExternalSource:
                {
                    return ResourceSettingHelper.Text("TV_SID_QUICK_SETTINGS_GAME_MODE_AVAIL_CURRRENT_SOUCE_EXTERNAL");
                }
                case TextType.FunctionIsNotReady:
                {
                    return ResourceSettingHelper.Text("COM_TV_SID_THIS_FUNCTION_ISNT_AVAILABLE");
                }
                case TextType.GotoGameModeSetting:
                {
                    return ResourceSettingHelper.Text("TV_SID_QUICKSETTINGS_GO_TO_GAMEMODE_SETTINGS");
                }
                case TextType.GotoInputDeviceManager:
                {
                    return ResourceSettingHelper.Text("TV_SID_QUICKSETTINGS_GO_INPUT_DEVICE_MANAGER");
                }
                case TextType.Ok:
                {
                    return ResourceSettingHelper.Text("COM_SID_OK");
                }
                case TextType.Skip:
                {
                    return ResourceSettingHelper.Text("COM_SID_SKIP");
                }
                case TextType.Information:
                {
                    return ResourceSettingHelper.Text("COM_SID_INFORMATION_FEMALEID");
                }
                case TextType.On:
                {
                    return ResourceSettingHelper.Text("COM_SID_SECURITY_ON");
                }
                case TextType.Auto:
                {
                    return ResourceSettingHelper.Text("COM_SID_AUTO_MALEID");
                }
                case TextType.EnergyRegulation:
                {
                    return ResourceSettingHelper.Text("TV_SID_QUICKSETTINGS_MIX_CAJUL_CHANGE_THIS_MAY_INCREASE_PWR_OK");
                }
                // EnergyRegulationCancel (13) is listed before GameModePerformance (12). Case
                // order does not matter, because each value has exactly one case.
                case TextType.EnergyRegulationCancel:
                {
                    return ResourceSettingHelper.Text("COM_SID_CANCEL");
                }
                case TextType.GameModePerformance:
                {
                    return ResourceSettingHelper.Text("TV_SID_CONNECTION_CBAUG_DURING_GAME_MODE_PERFORMANCE");
                }
                default:
                {
                    // Only a cast value outside 0 to 13, for example (TextType)20, gets here. It
                    // is logged by enum name and yields an empty string.
                    FSLogger.DebugC("Wrong type !!! : %s1",
                        FSLogger.GetEnumName(type));
                    return "";
                }
            }
        }

        /// <summary>
        /// 捛壛儕僜乕僗偺儕僋僄僗僩幚峴帪偑Data儊僜僢僪
        /// </summary>
        /// <remarks>
        /// 傾僀僐儞偼儕僜乕僗僼傽僀儖偺僷僗傪〽偱巜掕偟傑偡
        /// 乽/package/res/bin/84x84/xxx.webp乿偵偁傞婰弎偵姺偊傞偲乽〽/84x84/xxx.webp乿偵側傝傑偡
        /// </remarks>
        /// <retval>僥僉僗僩侾(UTF8),僥僉僗僩俀(UTF8),空僷僗(原僷僗),俋侾(夋憸)</retval>
        public static string Data(InputData inputData, bool flagDim, bool boostOn = false)
        {
            // JSON偑奿擃帪偵堦嶌惉偡傋偒Resource傪梡堄偡傞偺偱偼側偔丄ResourceString傪偦偺偨傃偵搉抲偔
            var resource = new ResourcePreview
            {
                title = inputData.title,
                actionType = "toggle",
            };

            // The dim flag goes into the extension object, which the code writes into without
            // creating, so ResourcePreview must supply it.
            resource.extension.dim = flagDim;

            // A null inputData would already have thrown NullReferenceException when its title was
            // read above. Here only uiType decides the subtitle and icon.
            switch (inputData.uiType)
            {
                case UIType.Off:
                {
                    resource.subtitle = ResourceSettingHelper.Text("COM_SID_SECURITY_OFF");
                    resource.focused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/57_gamemode_Off.json");
                    resource.unfocused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/57_gamemode_Off.json");
                    break;
                }
                case UIType.On:
                {
                    resource.subtitle = ResourceSettingHelper.Text("COM_SID_SECURITY_ON");
                    // boostOn is read only in the On branch. With Off or Auto it is ignored; with
                    // On it swaps both icons to the boost animation while keeping the On subtitle.
                    if (boostOn)
                    {
                        resource.focused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/59_gamemode_game boost.json");
                        resource.unfocused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/59_gamemode_game boost.json");
                    }
                    else
                    {
                        resource.focused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/56_gamemode_On.json");
                        resource.unfocused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/56_gamemode_On.json");
                    }
                    break;
                }
                case UIType.Auto:
                {
                    resource.subtitle = ResourceSettingHelper.Text("COM_SID_AUTO_MALEID");
                    resource.focused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/58_gamemode_Auto.json");
                    resource.unfocused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/58_gamemode_Auto.json");
                    break;
                }
                default:
                {
                    FSLogger.DebugC("Wrong type !!! : %s1",
                        FSLogger.GetEnumName(inputData.uiType));
                    // A cast value outside 0 to 2 is logged, and an empty string is returned in
                    // place of the partly filled resource.
                    return "";
                }
            }
            return JsonSerializer.Serialize(resource);
        }
    }

}
