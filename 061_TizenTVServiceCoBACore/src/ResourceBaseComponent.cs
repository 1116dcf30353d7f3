/*
 * Turns small enums for home-screen menu entries, buttons, popup messages and app kinds into
 * localized strings and one icon path, fetching each string by resource key through
 * ResourceHelper.Text at call time. The methods are independent static switches and hold no state.
 * A value with no case falls to a default branch that returns a diagnostic string such as "Wrong
 * Type:" plus the enum name instead of throwing. The two-argument MessageBoxContent builds a
 * removal prompt with the tile title inserted, then adds a guide line; for source and TV Plus
 * tiles that line names the menu where the item can be added back.
 */
using System;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.UIFW.UIConfig;

namespace Tizen.TV.Service.CoBA.Core
{
    internal class ResourceBaseComponent
    {
        public enum TextType
        {
            MenuMove,
            MenuRemove,
            BtnOk,
            BtnRemove,
            BtnCancel,
            BtnDisable,
        }

        /// <summary>
        /// Six values each map to one resource key; only a value outside the declared set, such as
        /// (TextType)6, reaches the default, which logs at debug level and returns "Wrong Type:"
        /// with the name produced by FSLogger.GetEnumName.
        /// </summary>
        public static string Text(TextType type)
        {
            switch (type)
            {
                case TextType.BtnOk:
                    return ResourceHelper.Text("COM_SID_OK");
                case TextType.BtnRemove:
                    return ResourceHelper.Text("UID_REMOVE");
                case TextType.BtnCancel:
                    return ResourceHelper.Text("UID_CANCEL");
                case TextType.MenuMove:
                    return ResourceHelper.Text("COM_SID_MOVE_FS_DEU");
                case TextType.MenuRemove:
                    return ResourceHelper.Text("IDWS_MOIP_SKYPE_REMOVE_KR_LIST");
                case TextType.BtnDisable:
                    return ResourceHelper.Text("COM_SID_DISABLE");
                default:
                    FSLogger.DebugC("Wrong type !!! : %s1", FSLogger.GetEnumName(type));
                    return "Wrong Type:" + FSLogger.GetEnumName(type);
            }
        }
        public enum MessageType
        {
            TooManyItems,
            RemoveTile,
            DisableTile,
            RestoringTvPlus,
        }

        /// <summary>
        /// Only TooManyItems and RemoveTile have a title; DisableTile and RestoringTvPlus take the
        /// default branch, which logs an error and returns a text naming this file and the enum
        /// value.
        /// </summary>
        public static string MessageBoxTitle(MessageType type)
        {
            switch (type)
            {
                case MessageType.TooManyItems:
                    return ResourceHelper.Text("COM_SID_TOO_MANY_ITEMS");
                case MessageType.RemoveTile:
                    return ResourceHelper.Text("UID_REMOVE");
                default:
                    FSLogger.ErrorC("Wrong Type %s1", FSLogger.GetEnumName(type));
                    return "ResourceBaseComponents.cs:type:" + type.ToString();
            }
        }

        public enum AppType
        {
            FSWebApp,
            Source,
            /// <summary>
            /// TvPlus1 and TvPlus2 below share this underlying value, so every switch in this class
            /// treats them exactly as TvPlus.
            /// </summary>
            TvPlus,
            // TV Plus without and with a login (LauncherMenuRemove); the remove texts are the same.
            TvPlus1 = TvPlus,
            TvPlus2 = TvPlus,
        }

        /// <summary>
        /// Source and TvPlus, and so its aliases, get the removal popup icon: the .webp file on
        /// Tizen Lite devices and the .svg file otherwise; FSWebApp matches no case and yields an
        /// empty string, not null.
        /// </summary>
        public static string ImagePath(AppType appType)
        {
            var imagePath = "";
            switch (appType)
            {
                case AppType.Source:
                case AppType.TvPlus:
                    imagePath = FSSystemProperty.IsTizenLite ? ResourceUtility.GetResourcePath("com.quavilor.tv.csfs", "home_i_icon_remove_popup_source.webp") : ResourceUtility.GetResourcePath("com.quavilor.tv.csfs", "home_i_icon_remove_popup_source.svg");
                    break;
            }

            return imagePath;
        }

        /// <summary>
        /// TooManyItems has no toast text and returns "Wrong Type:TooManyItems" without logging.
        /// </summary>
        public static string ToastPopupMessage(MessageType messageType)
        {
            switch (messageType)
            {
                case MessageType.RemoveTile:
                    return ResourceHelper.Text("COM_REMOVED_SUCCESSFULLY_KR_REMOVE");
                case MessageType.DisableTile:
                    return ResourceHelper.Text("COM_TV_SID_DELETED_SUCCESSFULLY");
                case MessageType.RestoringTvPlus:
                    return ResourceHelper.Text("TV_SID_HOME_CCAUG_RESTORING_CH_TRY_AGAIN");
                default:
                    return "Wrong Type:" + messageType.ToString();
            }
        }

        /// <summary>
        /// Only TooManyItems has body text here; every other message type yields "Wrong Type:" plus
        /// its name.
        /// </summary>
        public static string MessageBoxContent(MessageType messageType)
        {
            string msg = null;

            switch (messageType)
            {
                case MessageType.TooManyItems:
                    msg = ResourceHelper.Text("TV_SID_EDEN_NOT_ADD_ITEM_HOME_SCREEN_REMOCE_ITEM_AGAIN");
                    break;
                default:
                    msg = "Wrong Type:" + messageType.ToString();
                    break;
            }

            return msg;
        }

        /// <summary>
        /// Only RemoveTile is handled; the title is passed as the first format argument, and the
        /// result is the main message, a newline, then the guide line.
        /// </summary>
        public static string MessageBoxContent(AppType appType, MessageType messageType, string title)
        {
            string msg = null;
            string guide = null;

            switch (messageType)
            {
                case MessageType.RemoveTile:
                    switch (appType)
                    {
                        case AppType.FSWebApp:
                            // Here a null title is passed through unchanged, which string.Format
                            // renders as empty text, and the guide is a fixed hint rather than the
                            // source-menu path.
                            msg = string.Format(ResourceHelper.Text("TV_SID_EDEN_MIX_REMOVE_FROM_HOME_SCREEN"), title);
                            guide = ResourceHelper.Text("TV_SID_EDEN_ADD_IT_AGAIN_LATER_APPS");
                            break;
                        case AppType.Source:
                            msg = string.Format(ResourceHelper.Text("TV_SID_EDEN_MIX_REMOVE_FROM_HOME_SCREEN"), title ?? ResourceHelper.Text("SID_UNKNOWN"));
                            guide = GetAddGuideForSourceLayer();
                            break;
                        case AppType.TvPlus:
                            // TV Plus tiles use a different main message than sources but the same
                            // guide.
                            msg = string.Format(ResourceHelper.Text("TV_SID_EDEN_MIX_SELECT_DISABLE_DELETE_ALL_CHANNELS"), title ?? ResourceHelper.Text("SID_UNKNOWN"));
                            guide = GetAddGuideForSourceLayer();
                            break;
                        default:
                            msg = $"[{messageType.ToString()}] Wrong App Type: [{appType.ToString()}]";
                            break;
                    }
                    break;
                default:
                    msg = "Wrong Message Type: [" + messageType.ToString() + "]";
                    break;
            }

            // On the error branches guide stays null, so the result is the diagnostic text
            // followed by a bare newline.
            return msg + "\n" + guide;
        }

        private static string GetAddGuideForSourceLayer()
        {
            var sourceLayerTitle = GetSourceLayerTitle();
            return string.Format(ResourceHelper.Text("TV_SID_HOME_MIX_CBAUG_ADD_IT_GOING_MENU"), sourceLayerTitle);
        }
        private static string GetSourceLayerTitle()
        {
            // Signage devices get one resource text; other devices join three texts with single
            // spaces into a path of the form home, arrow, connected devices.
            return (FSSystemProperty.IsSignage) ? ResourceHelper.Text("TV_SID_EDEN_SOURCES_KR_SHORCUT") :
                ResourceHelper.Text("COM_HOME") + " " + ResourceHelper.Text("SID_ARROW_TEXT") + " " + ResourceHelper.Text("TV_SID_HOME_CBSEP_CONNECTED_DEVICES");
        }
    }
}
