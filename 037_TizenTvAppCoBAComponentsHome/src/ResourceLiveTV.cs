using System;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Components.Home
{
    /// <summary>
    /// Texts and images of the live TV tiles. A text is looked up by its TextType name as string id (an id the
    /// text table lacks gives null, as ResourceHelper.Text does).
    /// </summary>
    public static class ResourceLiveTV
    {
        public enum TextType
        {
            AIR,
            AudioOnly,
            CABLE,
            CABLE_SUBTITLE,
            CANAL_DIGITAAL,
            CHINA_SATELLITE,
            CYFRA_PLUS,
            DIGITAL,
            DIGITURK,
            D_SMART,
            FOXSAT_HD,
            FRANSAT,
            FREESAT,
            FREETOUR,
            GALAXY_SATELLITE,
            GLOBAL_SATELLITE,
            GO_TO_TV,
            HAIYAN,
            HD_PLUS,
            HYPSAT_TV,
            KA_SAT,
            M7,
            NC_PLUS,
            NoSignal,
            ORANGE_TV,
            POLSAT,
            RAYCOM_GEN,
            SATELLITE,
            SKYBOX,
            SKYLINK,
            SKYNETWORK,
            SKY_DE,
            SKY_IRELAND,
            SKY_UK,
            SMART_HD,
            STRIPE_TV,
            SUNNIWA,
            StrNoTvPlusChannel,
            StrTvPlusIsNotInstalled,
            TELECENTER,
            TELEKOM,
            TELESAT,
            TIANTONG_SATELLITE,
            TIVUSAT,
            TURKSAT,
            TV_TUR,
            TV_TUR_FTA,
            TV_VLAANDEREN,
            UNPLUGGED,
            WENWEI,
            XPLORE,
            txt_channel_change_not_available,
            txt_notification,
            txt_ok,
            txt_rec,
            txt_smart_remote,
            txt_uses_mbr_remote_msg,
        }

        /// <summary>The package folder the live TV images are read from (ends with '/').</summary>
        public static string RESOURCE_BASE_PATH => ResourceHelper.BASE_PATH;

        /// <summary>Forces the package path lookup (Globals) and logs it.</summary>
        public static void Prepare()
        {
            FSLogger.DebugC("ResourceLiveTV : %s1", RESOURCE_BASE_PATH);
        }

        public static string Text(TextType type)
        {
            return ResourceHelper.Text(type.ToString());
        }

        /// <summary>Name and icon of the TV (broadcast) source, passed to the TV viewer on a source change.</summary>
        public static Tuple<string, string> GetLiveTVSourceResource()
        {
            return new Tuple<string, string>("TV", ResourceHelper.GetResourcePathLiveTV("home_i_icon_livetv", "HOME/"));
        }

        /// <summary>Name and icon of the free-channel (TV Plus) source.</summary>
        public static Tuple<string, string> GetTVPlusSourceResource()
        {
            return new Tuple<string, string>(CommonResourceService.SERVICETAG_TVPLUS, CommonResourceService.TVPLUS_SOURCE_ICON);
        }

        /// <summary>The UI JSON of a live TV launcher tile.</summary>
        public static string GenerateLauncherIcon(UIDataLauncher launcherData)
        {
            return JsonMap.Serialize(launcherData, ResourcePIGCh.FieldOptions);
        }
    }
}
