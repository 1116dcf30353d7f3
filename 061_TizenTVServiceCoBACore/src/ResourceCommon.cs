/*
 * Maps one broad TextType enum, covering picture modes, common buttons, terms prompts, list
 * removal, channel separators, network status and account setup, to display strings. A single
 * static switch does the work: every case except FilmMaker and DrmWarning looks up one fixed key
 * through ResourceHelper.Text, so the language follows the menu language at call time and a failed
 * lookup comes back as null. FilmMaker returns a literal and DrmWarning a formatted message. The
 * class keeps no state.
 */
using System;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.CoBA.Core
{
    internal class ResourceCommon
    {
        /// <summary>
        /// Members take implicit values from 0 (Dynamic) to 53 (SignIn) in declaration order, and
        /// Text has a case for each of the 54; a new member needs its own case or it falls to the
        /// default.
        /// </summary>
        public enum TextType 
        {
            Dynamic,
            Standard,
            Natural,
            Movie,
            Game,
            HdrPlus,
            FilmMaker,
            Intelligent,
            RetailBright,
            RetailDark,
            Unknown,
            Error,
            TroubleShoot,
            Cancel,
            Information,
            DrmWarning,
            Ok,
            TermAndPolish,
            AgreeTerms,
            NoLongerAvailableMix,
            ConfirmDelete,
            Yes,
            No,
            UpdateingTryAgain,
            /// <summary>
            /// These four members are named after the exact keys they look up, unlike the
            /// descriptive names around them.
            /// </summary>
            COM_SID_UPDATE,
            COM_SID_TERMS_AND_CONDITIONS_UPDATED_OK_FESURES_SERVICE,
            TV_SID_EDEN_1_TERM_BEEN_UPDATED,
            TV_SID_EDEN_MIX_TERMS_UPDATED,
            ClearAll,
            Remove,
            PopupRemove,
            RemoveMessage,
            RemoveAllTitle,
            RemoveAllMessage,
            ChannelSeparatorDash,
            ChannelSeparatorDot,
            NetworkError,
            UnableConnectNW,
            Connect,
            NoWifiConnection,
            ConectWifi,
            NoNetworkConnection,
            NoNetworkSettings,
            WIFIConnecting,
            Connected,
            Eco,
            CanUseSmartFeatures,
            ContentSmartHub,
            ContentSmartHub_CN,
            AppAvailMsg,
            GetServicesFeatures,
            ByAgreeingCanDoThings,
            StartSetup,
            SignIn,
        };

        /// <summary>
        /// Every declared member has a case, so the default is reached only through an out-of-range
        /// cast: (TextType)54 has no name, ToString yields "54", and the result is "Wrong Type:54".
        /// </summary>
        public static string Text(TextType type)
        {
            switch (type)
            {
                case TextType.FilmMaker:
                    // Hard Code because there is no localization
                    return "FILMMAKER MODE";

                // Intelligent, RetailBright and RetailDark resolve to picture setting keys and sit
                // with the other picture modes that follow.
                case TextType.Intelligent:
                    return ResourceHelper.Text("TV_SID_SETTINGS_ADAPTIVE_PIC");

                case TextType.RetailBright:
                    return ResourceHelper.Text("TV_SID_SETTINGS_RETAILE_BRIGHT");

                case TextType.RetailDark:
                    return ResourceHelper.Text("TV_SID_SETTINGS_RETAILE_DARK");

                case TextType.Dynamic:
                    return ResourceHelper.Text("COM_SID_DYNAMIC");

                case TextType.Standard:
                    return ResourceHelper.Text("COM_SID_STANDARD_KR_PICTURE_MALEID");

                case TextType.Natural:
                    return ResourceHelper.Text("COM_SID_NATURAL");

                case TextType.Movie:
                    return ResourceHelper.Text("COM_SID_MOVIE");

                case TextType.Game:
                    return ResourceHelper.Text("COM_SID_GAME");

                case TextType.HdrPlus:
                    return ResourceHelper.Text("TV_SID_HDR_PLUS");

                // Unknown uses the same key that ResourceBaseComponent uses as the fallback title
                // for source and TV Plus tiles.
                case TextType.Unknown:
                    return ResourceHelper.Text("SID_UNKNOWN");

                case TextType.Error:
                    return ResourceHelper.Text("COM_SID_ERROR");

                case TextType.TroubleShoot:
                    return ResourceHelper.Text("TV_SID_TROUBLESHOOT");

                // Cancel and Ok share keys with ResourceBaseComponent's BtnCancel and BtnOk, so
                // both classes return the same text for them.
                case TextType.Cancel:
                    return ResourceHelper.Text("UID_CANCEL");

                case TextType.Information:
                    return ResourceHelper.Text("TV_SID_EDEN_INFORMATION_SINGULAR");

                // The looked-up text is used as a format string that receives a fixed English name
                // as its first argument, so only the surrounding words are localized.
                case TextType.DrmWarning:
                    // Hard Code because there is no localization
                    return string.Format(ResourceHelper.Text("TV_SID_EDEN_MIX_UPDATING_WAIT_UNTIL"), "Smart Hub");

                case TextType.Ok:
                    return ResourceHelper.Text("COM_SID_OK");

                case TextType.TermAndPolish:
                    // TermAndPolish, AgreeTerms and NoLongerAvailableMix are the terms texts; the
                    // three key-named members below cover updated terms.
                    return ResourceHelper.Text("COM_TV_TERMS_AND_CONDITIONS");

                case TextType.AgreeTerms:
                    return ResourceHelper.Text("TV_SID_AGREE_TERMS_CONDITIONS_FEATURE_NOW");

                case TextType.NoLongerAvailableMix:
                    return ResourceHelper.Text("TV_SID_MIX_TERMINATED_NO_LONGER_AVAIL");

                case TextType.ConfirmDelete:
                    return ResourceHelper.Text("COM_TV_SID_DO_YOU_WANT_TO_DELETE_THE_SELECTED_ITEMS");

                case TextType.Yes:
                    return ResourceHelper.Text("COM_TV_SID_YES");

                case TextType.No:
                    return ResourceHelper.Text("COM_TV_SID_NO");

                case TextType.UpdateingTryAgain:
                    return ResourceHelper.Text("COM_TV_SID_SMART_HUB_UPDATED_TRY_AGAIN_LATER_KR_SMARTHUB");

                case TextType.COM_SID_UPDATE:
                    return ResourceHelper.Text("COM_SID_UPDATE");

                case TextType.COM_SID_TERMS_AND_CONDITIONS_UPDATED_OK_FESURES_SERVICE:
                    return ResourceHelper.Text("COM_SID_TERMS_AND_CONDITIONS_UPDATED_OK_FESURES_SERVICE");

                case TextType.TV_SID_EDEN_1_TERM_BEEN_UPDATED:
                    return ResourceHelper.Text("TV_SID_EDEN_1_TERM_BEEN_UPDATED");

                case TextType.TV_SID_EDEN_MIX_TERMS_UPDATED:
                    return ResourceHelper.Text("TV_SID_EDEN_MIX_TERMS_UPDATED");

                case TextType.ClearAll:
                    return ResourceHelper.Text("COM_IDWS_MOIP_CLEAR_ALL");

                // Remove and PopupRemove use the same keys as ResourceBaseComponent's MenuRemove
                // and BtnRemove, so a menu entry and a popup button read alike in either class.
                case TextType.Remove:
                    return ResourceHelper.Text("IDWS_MOIP_SKYPE_REMOVE_KR_LIST");

                case TextType.PopupRemove:
                    return ResourceHelper.Text("UID_REMOVE");

                case TextType.RemoveMessage:
                    return ResourceHelper.Text("TV_SID_MIX_REMOVE_FROM_THIS_LIST_KR_16");

                case TextType.RemoveAllTitle:
                    return ResourceHelper.Text("COM_IDS_3D_DELETE_ALL_FILE_V2");

                case TextType.RemoveAllMessage:
                    return ResourceHelper.Text("COM_TV_SID_DO_YOU_WANT_TO_REMOVE_ALL_ITEMS_FROM_THIS_LIST");

                // The two channel separator cases differ only in key; each returns whatever text
                // the resource holds, with no number formatting here.
                case TextType.ChannelSeparatorDash:
                    return ResourceHelper.Text("TV_SID_DASH_TTS");

                case TextType.ChannelSeparatorDot:
                    return ResourceHelper.Text("TV_SID_DOT_TTS");

                // The network cases from here to Connected each return a single text; choosing
                // which one fits a connection state is left to the caller.
                case TextType.NetworkError:
                    return ResourceHelper.Text("TV_SID_FRAMETV_NETWORK_ERROR");

                case TextType.UnableConnectNW:
                    return ResourceHelper.Text("TV_SID_CBJAN_UNABLE_CONNECT_NW_TROUBLESHOOT_CONNECTION");

                case TextType.Connect:
                    return ResourceHelper.Text("COM_TV_SID_CONNECT");

                case TextType.NoWifiConnection:
                    return ResourceHelper.Text("TV_SID_CBJAN_NO_WIFI_CONNECTION");

                case TextType.ConectWifi:
                    return ResourceHelper.Text("COM_SID_TV_CONNECT_WIFI_CONNECTION_CONNECT_WIFI_NETWORK_KR_PRINCIPLE");

                case TextType.NoNetworkConnection:
                    return ResourceHelper.Text("TV_SID_PRINCIPLE_CBJAN_NO_NETWORK_CONNECTION");

                case TextType.NoNetworkSettings:
                    return ResourceHelper.Text("TV_SID_NW_NO_NETWORK_CONNECTION_SETTINGS");

                case TextType.WIFIConnecting:
                    return ResourceHelper.Text("TV_SID_CBJAN_CONNECTING_WIFI_NW");

                case TextType.Connected:
                    return ResourceHelper.Text("TV_SID_CONNECTED_POINT");

                case TextType.Eco:
                    return ResourceHelper.Text("COM_SID_PIC_CCDEC_ECO");

                case TextType.CanUseSmartFeatures:
                    return ResourceHelper.Text("TV_SID_ACCOUNT_CDMAR_USE_SMART_FEATURES_CHOOSING_SETTINGS");

                // ContentSmartHub and its _CN variant are separate keys; Text does not choose
                // between them by region, so the caller picks the member.
                case TextType.ContentSmartHub:
                    return ResourceHelper.Text("COM_SID_OOBE_CDMAR_GUIDE_MSG_SMART_HUB_SETUP_PAGE");

                case TextType.AppAvailMsg:
                    return ResourceHelper.Text("TV_SID_ACCOUNT_CDAPR_APP_AVAIL_CHANGE_DEPENDING_ON_COUNTRY_REGION_MSG");

                case TextType.GetServicesFeatures:
                    // GetServicesFeatures, ByAgreeingCanDoThings, StartSetup and SignIn, with
                    // CanUseSmartFeatures and AppAvailMsg, are account setup texts, each a single
                    // lookup.
                    return ResourceHelper.Text("COM_SID_OOBE_CDMAR_GET_VARIETY_SERVICE_QUAVILOR_ACCOUNT");

                case TextType.ByAgreeingCanDoThings:
                    return ResourceHelper.Text("TV_SID_HOME_CBOCT_AGREEING_TNC_DO_THINGS_LIKE");

                case TextType.StartSetup:
                    return ResourceHelper.Text("COM_SID_OOBE_CDMAR_START_SETUP");

                case TextType.SignIn:
                    return ResourceHelper.Text("COM_SID_HOME_CEJAN_SIGN_IN");

                case TextType.ContentSmartHub_CN:
                    return ResourceHelper.Text("TV_SID_CHI_HOME_CDJUN_GUIDE_MSG_HOME_ACCOUNT");

                // Unlike ResourceBaseComponent.Text, this default does not log.
                default:
                    return "Wrong Type:" + type.ToString();
            }
        }
    }
}
