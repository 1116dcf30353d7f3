using System;
using System.Collections.Generic;
using System.Text.Json;
using Tizen.TV.Service.CoBA.Common;
using static Tizen.Tv.App.CoBA.Components.Setting.ResourceSettingHelper;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    /// <summary>
    /// Node resources for the Setting module (the revision the quick-settings component 007 uses).
    /// </summary>
    public sealed class ResourcePictureMode
    {
        /// <summary>
        /// Node Text Type.
        /// </summary>
        public enum TextType
        {
            ButtonNameNo,
            ButtonNameYes,
            CANCEL,
            DC_GAMEOPTIMIZER,
            ENERGY_REGULATION_MESSAGEBOX_MSG,
            ER_MESSAGE,
            EnergyRegulationMsg,
            GOOGLE_STADIA,
            IDS_COM_BODY_UNPLUBLISHED_ERROR,
            MODE_GAME,
            MSG_PM_DISABLE_DC,
            Message_SSH,
            NO,
            OK,
            One_Connect_Speaker,
            Picture_Option,
            SOURCE_PC,
            SetGeneral,
            SetMovie,
            SetReset,
            SetSport,
            YES,
        }

        /// <summary>
        /// Node UI Type.
        /// </summary>
        public enum UIType
        {
            AI,
            AIHDR,
            AiCustomizationOff,
            AiCustomizationOn,
            CalDay,
            CalHDRDay,
            CalHDRNight,
            CalNight,
            Comfort,
            ComfortHDR,
            Default,
            Eco,
            Entertain,
            FilmMakerHDR,
            Filmmaker,
            Game,
            GameAditionOff,
            GameFreeSyncOff,
            GameFreeSyncPreOff,
            GameFreeSyncPro,
            GameHDR10PlusType,
            GameHDRType,
            GamePcFreeSyncOff,
            GamePcFreeSyncPreOff,
            Optimized,
            Optimized24YType,
            OptimizedHDR,
            PcStandard,
            RetailGradeBright,
            RetailGradeDark,
            SeeColors,
            Standard,
            TVAccess,
            TVAccessOff,
            TVAccessOn,
        }

        /// <summary>
        /// HDR state of the picture shown beside the mode.
        /// </summary>
        public enum HdrType
        {
            DolbyLowLatency,
            DolbyStd,
            Hdr10,
            Hlg,
            Off,
        }

        private static readonly Dictionary<TextType, string> TEXT_SIDS = new Dictionary<TextType, string>
        {
            { TextType.ButtonNameNo, "QS_PICTUREMODE_BUTTONNAMENO" },
            { TextType.ButtonNameYes, "QS_PICTUREMODE_BUTTONNAMEYES" },
            { TextType.CANCEL, "QS_PICTUREMODE_CANCEL" },
            { TextType.DC_GAMEOPTIMIZER, "QS_PICTUREMODE_DC_GAMEOPTIMIZER" },
            { TextType.ENERGY_REGULATION_MESSAGEBOX_MSG, "QS_PICTUREMODE_ENERGY_REGULATION_MESSAGEBOX_MSG" },
            { TextType.ER_MESSAGE, "QS_PICTUREMODE_ER_MESSAGE" },
            { TextType.EnergyRegulationMsg, "QS_PICTUREMODE_ENERGYREGULATIONMSG" },
            { TextType.GOOGLE_STADIA, "QS_PICTUREMODE_GOOGLE_STADIA" },
            { TextType.IDS_COM_BODY_UNPLUBLISHED_ERROR, "QS_PICTUREMODE_IDS_COM_BODY_UNPLUBLISHED_ERROR" },
            { TextType.MODE_GAME, "QS_PICTUREMODE_MODE_GAME" },
            { TextType.MSG_PM_DISABLE_DC, "QS_PICTUREMODE_MSG_PM_DISABLE_DC" },
            { TextType.Message_SSH, "QS_PICTUREMODE_MESSAGE_SSH" },
            { TextType.NO, "QS_PICTUREMODE_NO" },
            { TextType.OK, "QS_PICTUREMODE_OK" },
            { TextType.One_Connect_Speaker, "QS_PICTUREMODE_ONE_CONNECT_SPEAKER" },
            { TextType.Picture_Option, "QS_PICTUREMODE_PICTURE_OPTION" },
            { TextType.SOURCE_PC, "QS_PICTUREMODE_SOURCE_PC" },
            { TextType.SetGeneral, "QS_PICTUREMODE_SETGENERAL" },
            { TextType.SetMovie, "QS_PICTUREMODE_SETMOVIE" },
            { TextType.SetReset, "QS_PICTUREMODE_SETRESET" },
            { TextType.SetSport, "QS_PICTUREMODE_SETSPORT" },
            { TextType.YES, "QS_PICTUREMODE_YES" },
        };

        /// <summary>
        /// Get Text of Setting.
        /// </summary>
        public static string Text(TextType type)
        {
            if (TEXT_SIDS.TryGetValue(type, out string id))
            {
                return ResourceSettingHelper.Text(id);
            }
            FSLogger.DebugC("Wrong type !!! : %s1", s1: FSLogger.GetEnumName(type));
            return "";
        }

        private static readonly Dictionary<UIType, string> UI_SIDS = new Dictionary<UIType, string>
        {
            { UIType.AI, "QS_PICTUREMODEUI_AI" },
            { UIType.AIHDR, "QS_PICTUREMODEUI_AIHDR" },
            { UIType.AiCustomizationOff, "QS_PICTUREMODEUI_AICUSTOMIZATIONOFF" },
            { UIType.AiCustomizationOn, "QS_PICTUREMODEUI_AICUSTOMIZATIONON" },
            { UIType.CalDay, "QS_PICTUREMODEUI_CALDAY" },
            { UIType.CalHDRDay, "QS_PICTUREMODEUI_CALHDRDAY" },
            { UIType.CalHDRNight, "QS_PICTUREMODEUI_CALHDRNIGHT" },
            { UIType.CalNight, "QS_PICTUREMODEUI_CALNIGHT" },
            { UIType.Comfort, "QS_PICTUREMODEUI_COMFORT" },
            { UIType.ComfortHDR, "QS_PICTUREMODEUI_COMFORTHDR" },
            { UIType.Default, "QS_PICTUREMODEUI_DEFAULT" },
            { UIType.Eco, "QS_PICTUREMODEUI_ECO" },
            { UIType.Entertain, "QS_PICTUREMODEUI_ENTERTAIN" },
            { UIType.FilmMakerHDR, "QS_PICTUREMODEUI_FILMMAKERHDR" },
            { UIType.Filmmaker, "QS_PICTUREMODEUI_FILMMAKER" },
            { UIType.Game, "QS_PICTUREMODEUI_GAME" },
            { UIType.GameAditionOff, "QS_PICTUREMODEUI_GAMEADITIONOFF" },
            { UIType.GameFreeSyncOff, "QS_PICTUREMODEUI_GAMEFREESYNCOFF" },
            { UIType.GameFreeSyncPreOff, "QS_PICTUREMODEUI_GAMEFREESYNCPREOFF" },
            { UIType.GameFreeSyncPro, "QS_PICTUREMODEUI_GAMEFREESYNCPRO" },
            { UIType.GameHDR10PlusType, "QS_PICTUREMODEUI_GAMEHDR10PLUSTYPE" },
            { UIType.GameHDRType, "QS_PICTUREMODEUI_GAMEHDRTYPE" },
            { UIType.GamePcFreeSyncOff, "QS_PICTUREMODEUI_GAMEPCFREESYNCOFF" },
            { UIType.GamePcFreeSyncPreOff, "QS_PICTUREMODEUI_GAMEPCFREESYNCPREOFF" },
            { UIType.Optimized, "QS_PICTUREMODEUI_OPTIMIZED" },
            { UIType.Optimized24YType, "QS_PICTUREMODEUI_OPTIMIZED24YTYPE" },
            { UIType.OptimizedHDR, "QS_PICTUREMODEUI_OPTIMIZEDHDR" },
            { UIType.PcStandard, "QS_PICTUREMODEUI_PCSTANDARD" },
            { UIType.RetailGradeBright, "QS_PICTUREMODEUI_RETAILGRADEBRIGHT" },
            { UIType.RetailGradeDark, "QS_PICTUREMODEUI_RETAILGRADEDARK" },
            { UIType.SeeColors, "QS_PICTUREMODEUI_SEECOLORS" },
            { UIType.Standard, "QS_PICTUREMODEUI_STANDARD" },
            { UIType.TVAccess, "QS_PICTUREMODEUI_TVACCESS" },
            { UIType.TVAccessOff, "QS_PICTUREMODEUI_TVACCESSOFF" },
            { UIType.TVAccessOn, "QS_PICTUREMODEUI_TVACCESSON" },
        };

        /// <summary>
        /// The state name of a UI type, or an empty string for an undefined one.
        /// </summary>
        private static string StateText(UIType type)
        {
            if (UI_SIDS.TryGetValue(type, out string id))
            {
                return ResourceSettingHelper.Text(id);
            }
            FSLogger.DebugC("Wrong type !!! : %s1", s1: FSLogger.GetEnumName(type));
            return "";
        }

        /// <summary>
        /// The preview node of a state: title, state subtitle, the state's animation and the dim flag.
        /// </summary>
        private static ResourcePreview Node(UIType type, bool flagDim)
        {
            var node = new ResourcePreview();
            node.title = ResourceSettingHelper.Text("QS_PICTUREMODE_TITLE");
            node.subtitle = StateText(type);
            node.actionType = "toggle";
            node.focused_icon = GetResourcePath("Eden QuickSetting/picturemode_" + type.ToString() + ".json");
            node.unfocused_icon = node.focused_icon;
            node.extension.dim = flagDim;
            return node;
        }

        /// <summary>
        /// Create data of Setting: the picture-mode tile; an HDR picture adds its HDR name to the mode,
        /// a calibrated mode is marked as such.
        /// </summary>
        public static string Data(UIType type, HdrType hdr, bool flagDim, bool calibrated)
        {
            if (UI_SIDS.ContainsKey(type) == false)
            {
                FSLogger.DebugC("Wrong type !!! : %s1", s1: FSLogger.GetEnumName(type));
                return "";
            }
            var node = Node(type, flagDim);
            if (hdr != HdrType.Off)
            {
                node.subtitle += " (" + ResourceSettingHelper.Text(HDR_SIDS[hdr]) + ")";
            }
            if (calibrated)
            {
                node.subtitle += " *";
            }
            return JsonSerializer.Serialize(node);
        }

        private static readonly Dictionary<HdrType, string> HDR_SIDS = new Dictionary<HdrType, string>
        {
            { HdrType.DolbyLowLatency, "QS_PICTUREMODEHDR_DOLBYLOWLATENCY" },
            { HdrType.DolbyStd, "QS_PICTUREMODEHDR_DOLBYSTD" },
            { HdrType.Hdr10, "QS_PICTUREMODEHDR_HDR10" },
            { HdrType.Hlg, "QS_PICTUREMODEHDR_HLG" },
        };
    }
}
