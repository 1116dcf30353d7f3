/*
 * Supplies localized strings and the tile JSON for multi-view. Text maps a TextType to a string id
 * and fills a format placeholder for the kids-mode message. Data builds a deeplink tile whose
 * loading time and dim flag both follow flagDim. Unlike the game-mode Text, an undefined value
 * here returns an empty string without logging.
 */
using System.Text.Json;
using System.Text.Json.Serialization;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.UIFW.UIConfig;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    /// <summary>
    /// 儅儖僠價儏乕偺儕僜乕僗傪愝掕
    /// 僥僉僗僩傗夋憸偺僷僗側偳
    /// </summary>
    public sealed class ResourceMV
    {
        /// <summary>
        /// The primary members are 0 to 5, and the aliases below share those values. So Text(OK)
        /// returns the TV_SID_CONTINUE_YES text, and DisableMessage returns the multi-control
        /// message.
        /// </summary>
        public enum TextType
        {
            Information = 0,
            MinimapZoomMultiView,
            Continue,
            Cancel,
            MultiControlMultiView,
            KidsModeNotSupport,
            // The names the quick-settings component (007) uses.
            OK = Continue,
            PopUpContent = MinimapZoomMultiView,
            DisableKids = KidsModeNotSupport,
            DisableMessage = MultiControlMultiView,
        }

        /// <summary>
        /// 偦偺懠抧堟偱柍偄僥僉僗僩
        /// </summary>
        /// <param name="type"></param>
        /// <retval>橾偒姤傒偁傝偺僀儞僨僢僋僗</retval>
        public static string Text(TextType type)
        {
            switch (type)
            {
                case TextType.Information:
                {
                    return ResourceSettingHelper.Text("COM_SID_INFORMATION_FEMALEID");
                }
                case TextType.MinimapZoomMultiView:
                {
                    return ResourceSettingHelper.Text("TV_SID_GAMEBAR_CBJUL_MINIMAP_ZOOM_MODE_MULTI_VIEW");
                }
                case TextType.Continue:
                {
                    return ResourceSettingHelper.Text("TV_SID_CONTINUE_YES");
                }
                case TextType.Cancel:
                {
                    return ResourceSettingHelper.Text("COM_SID_CANCEL");
                }
                case TextType.KidsModeNotSupport:
                {
                    // The kids-mode name is looked up separately and inserted into the message's
                    // {0} slot. If the localized message holds a placeholder index above 0,
                    // string.Format throws FormatException.
                    var kidsModeText = ResourceSettingHelper.Text("TV_SID_CHI_KIDS_CDDEC_KIDS_MODE");
                    return string.Format(ResourceSettingHelper.Text("TV_SID_KIDSMODE_MIX_CDDEC_NOT_SUPPORT_MULTIVEW_FUNCTION"), kidsModeText);
                }
                case TextType.MultiControlMultiView:
                {
                    return ResourceSettingHelper.Text("COM_SID_MC_CDDEC_MULTI_VIEW_IS_NOT_AVAILABLE_WHILE_MULTI_CONTROL_IS_RUNNING");
                }
                default:
                {
                    // Only a cast value outside 0 to 5 reaches this branch. Nothing is logged, so
                    // the empty string is the only sign of the bad input.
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
        public static string Data(bool flagDim)
        {
            // With flagDim true, the tile is dimmed and select_loading_time is 0. With flagDim
            // false, the time is 20 and the tile is not dimmed. select_loading_mode is "invisible"
            // in both cases.
            var resource = new ResourcePreview
            {
                deeplink = true,
                actionType = "deeplink",
                select_loading_time = flagDim ? 0 : 20,
                select_loading_mode = "invisible",
                subtitle = ResourceSettingHelper.Text("TV_SID_MULTI_VIEW_NAME_KR_REMOTE"),
                focused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/161_multiview.json"),
                unfocused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/161_multiview.json"),
            };
            resource.extension.dim = flagDim;
            return JsonSerializer.Serialize(resource);
        }
    }

}
