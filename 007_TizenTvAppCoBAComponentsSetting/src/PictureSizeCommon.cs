/*
 * Picks the enable key for the picture size menu from the app in the foreground, and tells the
 * user when that menu is disabled. GetEnableKey checks the video player, the My Contents video
 * player, the photo player and the My Contents photo player in that order. If none is in the
 * foreground it falls back to the general menu key, and ShowDisableInfomation looks that key up in
 * CompSettingEnableChecker.
 */
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    /* CompSettingPictureSizeMenu Common */
    public sealed class PictureSizeCommon
    {
        private static readonly string PHOTO_PLAYER = "org.tizen.photo-player-tv";
        private static readonly string MYCONTENTS_PHOTO_PLAYER = "org.tizen.mycontent-photo-player-tv";

        /// <summary>
        /// Returns true only when the menu is disabled and the message was shown; a failed lookup
        /// or an enabled menu returns false.
        /// </summary>
        public static bool ShowDisableInfomation()
        {
            string enableKey = GetEnableKey();
            bool flag = false;

            if (false == Singleton<CompSettingEnableChecker>.GetInstance().FlagMenuEnable(enableKey, out flag))
            {
                FSLogger.ErrorC("CompSettingEnableChecker.FlagMenuEnable return false");
                return false;
            }


            if (flag == true)
            {
                return false;
            }

            CompSettingCommon.ShowDisableMessage();
            return true;
        }

        public static bool IsMMPlayerForeground()
        {
            // The non-short-circuit | runs both checks, so both are logged even when the first is
            // already true.
            return (IsVPFG() | IsMyContentsVPFG());
        }

        public static bool IsVPFG()
        {
            bool flag = CommonApp.IsForeground("org.tizen.video-player-tv");

            FSLogger.DebugC("isVPFG: %s1", flag ? "T" : "F");
            return flag;
        }

        public static bool IsMyContentsVPFG()
        {
            bool flag = CommonApp.IsForeground("org.tizen.mycontent-video-player-tv");

            FSLogger.DebugC("isMyContentsVPFG: %s1", flag ? "T" : "F");
            return flag;
        }

        public static bool IsPPFG()
        {
            bool flag = CommonApp.IsForeground(PHOTO_PLAYER);

            FSLogger.DebugC("IsPPFG: %s1", flag ? "T" : "F");
            return flag;
        }

        public static bool IsMyContentsPPFG()
        {
            bool flag = CommonApp.IsForeground(MYCONTENTS_PHOTO_PLAYER);

            FSLogger.DebugC("isMyContentsPPFG: %s1", flag ? "T" : "F");
            return flag;
        }

        public static string GetEnableKey()
        {
            // The first match wins: if a video player and a photo player both report foreground,
            // the video player key is used.
            if (IsVPFG() == true)
            {
                return CompSettingEnableChecker.PICTURE_SIZE_VIDEO;
            }
            else if (IsMyContentsVPFG() == true)
            {
                return CompSettingEnableChecker.PICTURE_SIZE_MYCONTENTS_VIDEO;
            }
            else if (IsPPFG() == true)
            {
                return CompSettingEnableChecker.PICTURE_SIZE_PHOTO;
            }
            else if (IsMyContentsPPFG() == true)
            {
                return CompSettingEnableChecker.PICTURE_SIZE_MYCONTENTS_PHOTO;
            }
            return CompSettingEnableChecker.PICTURE_SIZE_MENU_ID;
        }
    }
}
