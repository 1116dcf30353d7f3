using System;
using System.Linq;
using Tizen.TV.System.Information;

namespace Tizen.TV.Service.MyContents
{
    /// <summary>
    /// Every public const here is copied into the calling assembly when that assembly is built, so
    /// changing a value only reaches callers once they are rebuilt. The static readonly fields
    /// further down are read at run time instead.
    /// </summary>
    public static partial class MCCommonDefine
    {
        /// <summary>
        /// This is a compile-time constant, so any other assembly that reads it keeps the old
        /// version text until it is rebuilt.
        /// </summary>
        public const string AppVersion = "5.24.11291";

        public const string OfficeViewerID = "3202408036463";

        public const string RequestType_Browser = "requestDataForBrowser";
        public const string RequestType_Musicplayer = "requestDataForMusicplayer";
        #region App Id 정의
        /// <summary>
        /// App ids are matched exactly by the launch and app-control calls that use them, so a
        /// single changed character makes the target app unreachable.
        /// </summary>
        public const string APP_ID_MYCONTENTS = "com.quavilor.tv.mycontents";
        public const string APP_ID_PHOTO_PLAYER = "org.tizen.mycontent-photo-player-tv";
        public const string APP_ID_VIDEO_PLAYER = "org.tizen.mycontent-video-player-tv";
        public const string APP_ID_PVR_PLAYER = "org.tizen.pvrplayer";
        public const string APP_ID_ADB_VIEWER = "com.quavilor.tv.adbviewer";
        public const string APP_ID_MUSIC_TV = "com.quavilor.tv.tunestationcs-dev2";
        public const string APP_ID_VOICEAPP = "org.tizen.voice-app";
        public const string APP_ID_VOICECLIENT = "org.tizen.voice-client";
        public const string APP_ID_BROWSER = "org.tizen.browser";
        public const string APP_ID_USB_LAUNCHER_TV = "org.tizen.usb-launcher-tv";
        public const string APP_ID_AVCONTROL_APP = "org.tizen.avcontrol-app";
        public const string APP_ID_REMOTEPC = "org.tizen.remotepc";
        public const string APP_ID_SEARCHALL = "org.tizen.search-all";
        public const string APP_ID_DMR_SERVICE_APP = "dmr_service_app";
        public const string APP_ID_LITE_WEB_APP_SERVICE = "org.tizen.litewebappservice";
        public const string NAME_AVCONTROL_APP = "org.tizen.AVControl";
        public const string APP_ID_SEARCH = "com.quavilor.tv.searchall";
        public const string APP_ID_WPS = "cn.wps.moffice_i18n_TV";
        public const string APP_ID_ART = "org.tizen.art-app";
        public const string App_ID_ArtGallery = "com.quavilor.artgallery";
        public const string App_ID_CNArtGallery = "com.quavilor.tv.CNArtApp";
        #endregion

        #region view 类型定义
        /// <summary>
        /// These view names are lookup keys, so two views must never share a value, or one would
        /// hide the other.
        /// </summary>
        public const string VIEW_BROWSER = "BrowserView";
        public const string VIEW_ALL = "MCAllContentView";
        public const string VIEW_PHOTO = "MCPhotoContentView";
        public const string VIEW_MUSIC = "MCMusicContentView";
        public const string VIEW_VIDEO = "MCVideoContentView";
        public const string VIEW_RECORD = "MCRecordContentView";
        public const string VIEW_WPS = "MCWpsContentView";
        public const string VIEW_FILTER = "MCFilterByView";
        public const string VIEW_OPTION_VIEW = "MCOptionView";
        public const string VIEW_SORT = "MCSortView";
        public const string VIEW_EDIT = "MCEditModeView";

        public const string VIEW_POPUP_MESSAGEBOX = "MessageBoxPopup";
        public const string VIEW_POPUP_DELETE_PROGRESS = "MCDeleteProgressBarView";
        public const string VIEW_POPUP_SEND_PROGRESS = "MCSendProgressBarView";
        public const string VIEW_POPUP_SEND_PROGRESS_ArtMode = "MCSendProgressBarArtModeView";
        public const string VIEW_POPUP_SEND_TO_USB = "MCSendToUsbPopupView";
        public const string VIEW_POPUP_SELECT_CONTENTTYPE = "MCSelectContentTypePopupView";
        public const string VIEW_POPUP_INFO = "MCInfoPopupView";
        public const string VIEW_LONGPRESS = "MCLongPressView";
        public const string VIEW_POPUP_MUSICPLAYER_ERROR = "MPErrorPopupView";
        public const string VIEW_MUSICPLAYER = "MPMusicPlayerView";
        public const string VIEW_MUSICPLAYER_DMR = "MPDmrView";
        public const string VIEW_ARK_WHEEL = "MPArkWheelView";
        public const string VIEW_INSTALL_APK = "MCInstallApkView";
        public const string VIEW_INSTALL_PROCESS = "MCInstallProcessView";
        #endregion

        #region 
        public const string POPUP_TYPE_01 = "P_PopupToast_01";
        public const string POPUP_TYPE_02 = "P_PopupToast_02";
        public const string POPUP_TYPE_03 = "P_PopupToast_03";
        #endregion
        #region device 类型定义
        public const string DEVICE_TYPE_USB_STRING = "USB";
        public const string DEVICE_TYPE_USB_PVR_STRING = "USB_PVR";
        public const string DEVICE_TYPE_DLNA_STRING = "DLNA";
        public const string DEVICE_TYPE_PTP_STRING = "PTP";
        public const string DEVICE_TYPE_SMARTVIEW_STRING = "SMARTVIEW";
        public const string DEVICE_TYPE_PC_SMARTVIEW_STRING = "PC_SMARTVIEW";
        public const string DEVICE_TYPE_HRS_STRING = "StorageSharing";
        #endregion

        public const string NAME_ADB_FOLDER = "Auto Data Backup";
        #region Filter类型名称
        /// <summary>
        /// "Photo", "Video" and "Music" also appear below as ITEM_TYPE values, so a string
        /// comparison cannot tell a filter name from an item type name.
        /// </summary>
        public const string FILTER_TYPE_ALL = "All";
        public const string FILTER_TYPE_VIDEO = "Video";
        public const string FILTER_TYPE_PHOTO = "Photo";
        public const string FILTER_TYPE_MUSIC = "Music";
        public const string FILTER_TYPE_RECORDED = "Recorded";
        #endregion

        #region 内容类型名称
        /// <summary>
        /// These share strings with the FILTER_TYPE values above. Changing one group does not
        /// change the other, so keep them in step if code compares them against each other.
        /// </summary>
        public const string ITEM_TYPE_PHOTO = "Photo";
        public const string ITEM_TYPE_360PHOTO = "360photo";
        public const string ITEM_TYPE_VIDEO = "Video";
        public const string ITEM_TYPE_360VIDEO = "360video";
        public const string ITEM_TYPE_MUSIC = "Music";
        public const string ITEM_TYPE_UHD = "UHD";
        public const string ITEM_TYPE_RECORDERTV = "Recorder TV";
        public const string ITEM_TYPE_OFFICE = "Office";
        public const string ITEM_TYPE_UPFOLDER = "UpFolder";
        public const string ITEM_TYPE_FOLDER = "Folder";
        public const string ITEM_TYPE_WPS = "Wps";
        #endregion
        #region 内容来源
        public const string SOURCE_TYPE_USB = "SOURCE_MSC";
        public const string SOURCE_TYPE_DLNA = "SOURCE_DLNA";
        public const string SOURCE_TYPE_PTP = "SOURCE_PTP";
        public const string SOURCE_TYPE_HRS = "SOURCE_HRS";
        #endregion
        #region 媒体类型
        public const string CONTENT_TYPE_FOLDER = "CONTENT-FOLDER";
        public const string CONTENT_TYPE_IMAGE = "CONTENT-IMAGE";
        public const string CONTENT_TYPE_MUSIC = "CONTENT-MUSIC";
        public const string CONTENT_TYPE_VIDEO = "CONTENT-VIDEO";
        public const string CONTENT_TYPE_PVR = "CONTENT-PVR";
        public const string CONTENT_TYPE_DOC = "CONTENT-DOC";
        #endregion
        #region 电视模式
        public const string TV_MODE_ATV = "ATV";
        #endregion
        #region 参数定义
        public const string PARAM_BROWSER = "browser";
        public const string PARAM_APPNAME = "app_name";
        public const string PARAM_SOURCETYPE = "source_type";
        public const string PARAM_DEVICENAME = "device_name";
        public const string PARAM_ACTIVE = "active";
        public const string VALUE_MYCONTENTBROWSER = "My Content Browser";
        #endregion

        #region control name
        public const string NAME_POPUPROOT = "popupRoot";
        public const string NAME_ROOTLAYOUT = "rootLayout";
        public const string NAME_CONTENTBGLAYOUT = "contentBgLayout";
        public const string NAME_GRIDPARENTLAYOUT = "gridParentLayout";
        public const string NAME_FOLDERPATHLAYOUT = "folderPathLayout";
        public const string NAME_FOOTLAYOUT = "footLayout";
        public const string NAME_INFOANDBUTTONLAYOUT = "InfoAndButtonLayout";
        public const string NAME_HEADERVIEW = "headerView";
        public const string NAME_COMPONENTAREA = "componentArea";
        public const string NAME_LOADINGPOS = "loadingPos";
        public const string NAME_OPTIONLIST = "OptionList";
        public const string NAME_SORTLIST = "SortList";
        public const string NAME_RECORDINGICON = "recordingIcon";

        public const string NAME_DMRTEXTBG = "dmrTextBg";
        public const string NAME_DMRTHUMBAREALAYOUT = "dmrThumbAreaLayout";
        public const string NAME_DMRTHUMBBG = "dmrThumbBg";
        public const string NAME_DMRMUSICPLAYERTITLETEXT = "dmrMusicplayerTitleText";
        public const string NAME_DMRMUSICPLAYERARTISTTEXT = "dmrMusicplayerArtistText";

        public const string NAME_BOTTOMLAYOUT = "bottomLayout";
        public const string NAME_DMRBGLAYOUT = "DmrBgLayout";
        public const string NAME_DMRPLAYVIEWBG = "dmrPlayViewBg";
        public const string NAME_BOTTOMAREA = "bottomArea";
        public const string NAME_DMRPROGRESSAREA = "dmrProgressArea";
        public const string NAME_LEFTBUTTONAREA = "leftButtonArea";
        public const string NAME_RIGHTBUTTONAREA = "rightButtonArea";
        public const string NAME_PREBTN = "preButton";
        public const string NAME_PAUSEBTN = "pauseButton";
        public const string NAME_NEXTBTN = "nextButton";
        public const string NAME_REPEATBTN = "repeatButton";
        public const string NAME_SHUFFLEBTN = "shuffleButton";
        public const string NAME_PICTBTN = "pictureButton";

        public const string NAME_MUSICLISTVIEW = "musicPlayerListView";
        public const string NAME_SLIDE = "musicplayerSlide";
        public const string NAME_LISTITEM = "ListItem";

        public const string NAME_UNSUPPORTMUSIC = "unSupportedImage";

        public const string NAME_LEFTBG = "musicplayerLeftBg";
        public const string NAME_RIGHTBG = "musicplayerRightBg";

        public const string NAME_PROGRESSBARANDBTNBG = "progressBarAndBtnBg";

        public const string NAME_THUMBNAILAREALAYOUT = "thumbnailAreaLayout";
        public const string NAME_THUMBNAILLAYOUT = "thumbnailLayout";

        public const string NAME_DELETEPROGRESSBARLAYOUT = "deleteProgressBarLayout";
        public const string NAME_FIRSTPROGRESSBAR = "firstProgressBar";
        public const string NAME_SECONDPROGRESSBAR = "secondProgressBar";
        public const string NAME_DIMROOT = "dimRoot";
        public const string NAME_INFOPOPUPLAYOUT = "InfoPopupLayout";
        public const string NAME_ITEMLAYOUT = "itemLayout";
        public const string NAME_LONGPRESSOPTIONLIST = "LongPressOptionList";
        public const string NAME_LISTBGBOX = "listBgBox";
        public const string NAME_CONTENTTYPELISTVIEW = "ContentTypeListView";
        public const string NAME_SENDPROGRESSBARLAYOUT = "SendProgressBarLayout";
        public const string NAME_DEVICELISTVIEW = "deviceListView";
        public const string NAME_SENDTOUSBPOPUPLAYOUT = "sendToUsbPopupLayout";
        public const string NAME_SENDTOUSBDEVIDELAYOUT = "sendToUsbDeviderLayout";

        public const string NAME_SENDDESCRIPTIONTEXT = "SendDescriptionText";
        public const string NAME_TITLEVIEW = "titleView";

        public const string NAME_WHEEL_DEVICE = "detent_key_device";
        public const string NAME_ARK_WHEEL_BG = "ark_wheel_bg";

        public const string NAME_INSTALL_BG = "InstallBgLayout";
        #endregion

        #region color (update Theme)
        public const string COLOR_BLACK_THEMEOVERLAY = "CC_Basic290";
        public const string COLOR_WHITE_THEMEOVERLAY = "CC_Basic1100";
        #endregion

        #region ART error message
        public const string ART_NOT_SUPPORT_FORMAT = "NOT_SUPPORTED_ART_FORMAT";
        public const string ART_NOT_SUPPORT_RESOLUTION = "NOT_SUPPORTED_ART_RESOLUTION";
        public const string ART_NOT_SUPPORT_SMALL_RESOLUTION = "NOT_SUPPORTED_ART_SMALL_RESOLUTION";
        #endregion

        #region system settings key
        /// <summary>
        /// Enum members can be const, so these aliases are also fixed when callers are built.
        /// </summary>
        public const SystemSettingsKey SYSTEM_FIRST_SCREEN_TYPE = SystemSettingsKey.FirstScreenType;
        public const SystemSettingsKey SYSTEM_HIGHCONTRAST = SystemSettingsKey.HighContrast;
        public const SystemSettingsKey SYSTEM_LANGUAGE = SystemSettingsKey.Language;
        public const SystemSettingsKey SYSTEM_CURRENT_SOURCE = SystemSettingsKey.CurrentSource;
        public const SystemSettingsKey SYSTEM_CONTENT_PLAYING_INFO = SystemSettingsKey.ContentPlayingInfo;
        public const SystemSettingsKey SYSTEM_MYCONTENTS_PRELOADING = SystemSettingsKey.MyContentsPreloading;
        public const SystemSettingsKey SYSTEM_MYCONTENTS_STATUS = SystemSettingsKey.MyContentsStatus;
        public const SystemSettingsKey SYSTEM_LAST_SERVICE = SystemSettingsKey.LastService;
        #endregion

        /// <summary>
        /// None is 0, so a default-initialized field reads as None. The members after it are 1, 2
        /// and 3 in order.
        /// </summary>
        public enum ADBFolderType
        {
            None = 0,
            NoPassword,
            Password,
            Default
        }

        /// <summary>
        /// Ids run from 100 to 118. CSF_EX_MAX_ID (119) is one past the last real id and serves as
        /// a bound, not as a source. These numbers do not match DeviceType, so never cast between
        /// the two enums.
        /// </summary>
        public enum CSFSourceType
        {
            CSF_EX_NONE_ID = 0,
            CSF_EX_PVRUSB_ID = 100,
            CSF_EX_HDD_ID = 101,
            CSF_EX_USB_ID = 102,
            CSF_EX_PTP_ID = 103,
            CSF_EX_DLNA_ID = 104,
            CSF_EX_SCONNECT_ID = 105,
            CSF_EX_ODD_ID = 106,
            CSF_EX_ODD_CDDA_ID = 107,
            CSF_EX_ODD_VCD_ID = 108,
            CSF_EX_ODD_DVD_VIDEO_ID = 109,
            CSF_EX_ODD_BDROM_ID = 110,
            CSF_EX_ODD_BDRE_ID = 111,
            CSF_EX_ODD_DATA_ID = 112,
            CSF_EX_IPOD_ID = 113,
            CSF_EX_PICASA_ID = 114,
            CSF_EX_FACEBOOK_ID = 115,
            CSF_EX_FAMILYSTORY_ID = 116,
            CSF_EX_CLOUDSTORAGE_ID = 117,
            CSF_EX_NDRIVE_ID = 118,

            CSF_EX_MAX_ID = 119,
            // Name callers of another revision use.
            CSF_FAST_ACCESS_VIdEO_ID = 120,
        }

        /// <summary>
        /// The values are explicit and not contiguous (14, then 18 to 20), so they cannot be walked
        /// as a range, and a new member must be given its number explicitly.
        /// </summary>
        public enum CSFEventType// CSFShareSourceEventType
        {
            CSF_EVENT_SHARE_FAIL = 14,//CSF_SHARE_SOURCE_EVENT_REMOTE_FAIL
            CSF_EVENT_SHARE_ONE_FILE_FINISHED = 18,
            CSF_EVENT_SHARE_ALL_FILE_FINISHED = 19,
            CSF_EVENT_SHARE_FILE_UPDATE = 20,//CSF_SHARE_SOURCE_EVENT_REMOTE_UPDATE
        }

        // DeviceType
        public enum DeviceType
        {
            /// <summary>
            /// Numbering here is independent of CSFSourceType, which uses 100 and up, and of the
            /// DEVICE_TYPE_*_STRING names. Convert between them by name, not by value.
            /// </summary>
            DEVICE_TYPE_NONE = 0,
            DEVICE_TYPE_USB = 1,
            DEVICE_TYPE_USB_PVR = 2,
            DEVICE_TYPE_DLNA = 3,
            DEVICE_TYPE_MOBILE_SMARTVIEW = 4,
            DEVICE_TYPE_PC_SMARTVIEW = 5,
            DEVICE_TYPE_PTP = 6,
        };

        /// <summary>
        /// The values are fixed at 0 and 1, so a stored or passed int keeps its meaning even if the
        /// members are reordered.
        /// </summary>
        /// <summary>Indexes of the sort option list (Title, Date, Channel).</summary>
        public enum SortByType
        {
            TITLE = 0,
            DATE = 1,
            CHANNELS = 2,
        }

        public enum DelType
        {
            DelFromLongPress = 0,		//动作是长按删除
            DelFromOption = 1		    //调动作是底部删除
        };

        /// <summary>
        /// The order follows the numbers 0 to 5. DOCUMENT=5 has no matching VIEW_ or FILTER_TYPE_
        /// string above.
        /// </summary>
        public enum ContentViewType
        {
            ALL = 0,
            VIDEO = 1,
            PHOTO = 2,
            MUSIC = 3,
            RECORD = 4,
            DOCUMENT=5,
            // Names callers of another revision use.
            MOVIE = VIDEO,
            IMAGE = PHOTO,
            FAVORITES = 6,
            DOWNLOADED = 7,
        }

        //###### footview 的动作类型 ######
        //###### footview 类型顺序需和界面前后一致 ######
        public enum FolderType
        {
            /// <summary>
            /// Only values from 0 up describe real folder contents. The two negative values mark an
            /// unhandled case and a failed thumbnail request.
            /// </summary>
            Default = -2,			    //不处理
            RequestThumbnailFail = -1,	//thumbnail获取失败
            FolderExistThumbnail = 0,  //文件夹中存在一层image或者video文件
            FolderInFolder = 1,		    //文件夹中只有文件夹
            FolderNoContent = 2,		//文件夹中什么都没有
        };

        public enum PhotoPlayerPreload
        {
            NotNeedPreloading,
            NeedPreloading,
        }

        public enum VideoPlayerPreload
        {
            NotNeedPreloading,
            NeedPreloading,
        }

        /// <summary>
        /// eItemNone is -1, so the counting starts at eItemVideo = 0 and runs up to eItemTypeMax =
        /// 15. Inserting a member in the middle shifts every later value, which breaks any int that
        /// was stored or sent before the change.
        /// </summary>
        public enum ContentItemType
        {
            eItemNone = -1,
            eItemVideo,
            eItemPhoto,
            eItemMusic,
            eItemPvr,
            eItemUHDVideo,
            eItemSCSA,
            eItem360Video,
            eItem360Photo,
            eItemApk,
            eItemWps,
            eItemFolder,
            eItemGroup,
            eItemUpFolder,
            eItemPlaylist,//从外部播放时，需要重新请求数据,所以必须要
            eItemEmpty,
            eItemTypeMax,
            // Names callers of another revision use.
            eItemVideoUHD = eItemUHDVideo,
            eItemVideoHLS = eItemVideo,
            eItemRecord = eItemPvr,
            eItemMax = eItemTypeMax,
        }

        /// <summary>
        /// The real reasons are 0 to 3. ReasonMax is pinned at 100 rather than 4, so the range
        /// between them is unused, and new reasons fit below 100 without moving the bound.
        /// </summary>
        public enum IncompleteReasonEnum
        {
            None,
            InsufficientMemory,
            WeakNoSignal,
            LackOfAvailableScrambleResource,
            ReasonMax = 100
        }

        /// <summary>
        /// The numbering is HD=0, SD=1, UHD=2, so these values do not rise with resolution. Do not
        /// compare them numerically to rank quality.
        /// </summary>
        public enum VideoHDValue
        {
            NONE = -1,
            HD,
            SD,
            UHD
        }

        /// <summary>
        /// EDIT_TYPE_NONE is -1, so the first real operation, EDIT_TYPE_PLAYSELECTED, is 0.
        /// </summary>
        public enum EditType
        {
            EDIT_TYPE_NONE = -1,
            EDIT_TYPE_PLAYSELECTED,
            EDIT_TYPE_COPY,
            EDIT_TYPE_DELETE,
            EDIT_TYPE_COPY_TO_TV,
        }

        /// <summary>
        /// eMsgBoxTypeNone is 0, which is also the default of an unset field. Each later type
        /// counts up from 1, so new types belong at the end to keep earlier values stable.
        /// </summary>
        public enum MsgBoxType
        {
            eMsgBoxTypeNone,
            eMsgBoxTypeExitMycontent,
            eMsgBoxTypeSortbyWithChannel,
            eMsgBoxTypeFilterbyNotRecord,
            eMsgBoxTypeDelSelectedItems,
            eMsgBoxTypePlayUhdItem,
            eMsgBoxTypeNoContent,
            eMsgBoxTypeUSBCountLess,
            eMsgBoxTypeMycontentVersion,
            eMsgBoxTypeRemotePC,
            eMsgBoxTypeFilterbyRecord,
            eMsgBoxTypeFilterbyNotPhoto,
            eMsgBoxTypeCannotCopyToArt,
            eMsgBoxTypeSendArtGalleryExceedCnt,
            eMsgBoxTypeStorageIsNotEnough,
            eMsgBoxTypeInstallApkItem,
            eMsgBoxTypeOobeSettingNotificatin,
            eMsgBoxTypeWpsInstallNotification,
            eMsgBoxTypeNetworkException,
            eMsgBoxTypeAppExistInDangbei,
            eMsgBoxTypeInstallConfirm,
            eMsgBoxTypeInstall,
            // Names callers of another revision use.
            MsgBoxTypeContentList = eMsgBoxTypeMycontentVersion,
            POPUP_MSG_NETWORK_DISCONNECT = eMsgBoxTypeNetworkException,
            POPUP_MSG_APK_DOWN_TO_TV = eMsgBoxTypeAppExistInDangbei,
            POPUP_MSG_ART_GALLERY_NUM_OVERFLOW = eMsgBoxTypeSendArtGalleryExceedCnt,
            POPUP_MSG_SEND_TO_TV_LIMITATION_CHECK = eMsgBoxTypeCannotCopyToArt,
        }

        /// <summary>
        /// eDimTypeNone is -1, the real dim types are 0 to 3, and eDimTypeMax (4) equals the number
        /// of real types.
        /// </summary>
        public enum DimType
        {
            eDimTypeNone = -1,
            eDimLoading,
            eDimFootpress,
            eDimPopup,
            eDimLongPressPopup,
            eDimTypeMax
        }

        /// <summary>
        /// Unplay is -1, so Play is 0 and Toggle is 7.
        /// </summary>
        public enum ContentPanelAction{
            Unplay = -1,
            Play,
            Pause,
            Stop,
            Next,
            Previous,
            FastForward,
            Rewind,
            Toggle
        }

        /// <summary>
        /// Unplay is -1, so Off is 0, On is 1 and OneMedia is 2.
        /// </summary>
        public enum ContentPanelRepeatType{
            Unplay = -1,
            Off,
            On,
            OneMedia
        }

        /// <summary>
        /// None is 0, so a default value reads as "no state" rather than Playing.
        /// </summary>
        public enum ContentPlayState
        {
            None,
            Playing,
            Paused,
            Stopped,
            FastForwarding,
            Rewinding,
            MovingToNext,
            MovingToPrevious
        }
        
        /// <summary>
        /// LAUNCH_TYPE_NONE is 0, so an unset launch type is never taken for a real one.
        /// </summary>
        public enum LaunchType{
            LAUNCH_TYPE_NONE,
            LAUNCH_TYPE_MYCONTENT,
            LAUNCH_TYPE_MUSICPLAYER,
            LAUNCH_TYPE_DMR,
            LAUNCH_TYPE_AVCONTROL,
            LAUNCH_TYPE_ART,
            LAUNCH_TYPE_SEARCH
        }

        public enum HrsServiceType{
            HRS_SERVICE_TYPE_CAMERA,
            HRS_SERVICE_TYPE_STORAGE
        }

        /// <summary>
        /// The named values 1, 2 and 4 are distinct bits. AMBIENT_TYPE_ALL is 0x7FFFFFFF
        /// (int.MaxValue), which has every bit set except the sign bit, so it covers all of them
        /// and any later type up to bit 30.
        /// </summary>
        public enum AmbientType
        {
            AMBIENT_TYPE_UNDEFINED  = 0,
            AMBIENT_TYPE_SCREEN     = 1,
            AMBIENT_TYPE_LPM_DEFAULT= 2,
            AMBIENT_TYPE_FRAME_TV   = 4,
            AMBIENT_TYPE_ALL        = 0x7FFFFFFF,
        };

        /// <summary>
        /// NONE is -1, so the real popups run from MessageBox = 0 to InstallProcess = 12, and MAX
        /// is 13, the count of real popups.
        /// </summary>
        public enum PopupType
        {
            NONE = -1,
            MessageBox,
            ToastPopup,
            SelectContentTypePopup,
            SendProgressPopup,
            SendProgressArtModePopup,
            DeleteProgressPopup,
            SendToUSBDevicePopup,
            InfoPopup,
            DmrInforPopup,
            LongPressOptionPopup,
            MusicplayerErrorPopup,
            InstallApkPopup,
            InstallProcess,
            MAX,
            // Names callers of another revision use (MessageBox_* are message box kinds, MsgBoxType values).
            None = NONE,
            MaxPopupType = MAX,
            MessageBox_DeleteEdit = MsgBoxType.eMsgBoxTypeDelSelectedItems,
            MessageBox_NoSystemSize = MsgBoxType.eMsgBoxTypeStorageIsNotEnough,
            MessageBox_ArtNotSelectMore = MsgBoxType.eMsgBoxTypeSendArtGalleryExceedCnt,
        }

        /// <summary>
        /// The numbers skip 5 and 6 and start at 1, not 0. CHANNEL_TYPE_MAX follows the last
        /// explicit value, so it is 10, and it is a bound rather than a count.
        /// </summary>
        public enum ChannelType{
            CHANNEL_TYPE_UNKNOWN =   -1,
            CHANNEL_TYPE_ATV     =   1,
            CHANNEL_TYPE_DTV     =   2,
            CHANNEL_TYPE_CATV    =   3,
            CHANNEL_TYPE_CDTV    =   4,
            CHANNEL_TYPE_SDTV    =   7,
            CHANNEL_TYPE_MEDIA   =   8,
            CHANNEL_TYPE_VIRTUAL =   9,
            CHANNEL_TYPE_MAX,
        }

        /// <summary>
        /// None is 0, so a default value means nothing has paused playback.
        /// </summary>
        public enum PauseType{
            None,
            Player,
            Dmr,
            Others
        }
      

        #region SealConstant
        /// <summary>
        /// These strings are keys in data passed between components, so both sides must use the
        /// same text. The trailing notes name the type that each value holds.
        /// </summary>
        public static class SealParam
        {
            public const string AGENT = "param_agent";
            public const string RETURN_ECODE = "return_ecode";
            public const string RETURN_DATA = "return_data";
            //
            public const string MEDIA_EXTENSION_IMAGE = "param_media_extension_image";
            public const string MEDIA_EXTENSION_MUSIC = "param_media_extension_music";
            public const string MEDIA_EXTENSION_VIDEO = "param_media_extension_video";
            public const string MEDIA_EXTENSION_UHD = "param_media_extension_uhd";
            public const string MEDIA_EXTENSION_SCSA = "param_media_extension_scsa";
            public const string MEDIA_EXTENSION_PVR = "param_media_extension_pvr";
            public const string MEDIA_EXTENSION = "param_media_extension";
            //
            public const string SOURCE_NAME = "param_source_name";
            public const string MODEL_NAME = "param_model_name";
            public const string SCAN_PATH = "param_scan_path";
            public const string CONTENT_TYPE = "param_content_type";

            public const string SORT_CATEGORY = "param_sort_category";

            public const string PREPARE_DATA = "param_prepare_data";
            public const string IS_UHD = "param_is_uhd";
            public const string IS_PARTIAL = "param_is_partial";

            public const string FOLDER_ID = "param_folder_id";
            public const string BUS_VALUE = "param_bus_value";
            public const string DEVICE_VALUE = "param_device_value";
            public const string ENTER_TYPE = "param_enter_type";
            public const string GET_ITEM_COUNT_FOR_EACH_TYPE = "get_item_count_for_each_type";
            public const string COUNT = "param_count";
            public const string INDEX = "param_index";
            public const string ITEM_LIST = "param_item_list";
            /// <summary>
            /// The value stored under this key is an int array of item types, not a single int.
            /// </summary>
            public const string SELECTED_ITEM_TYPE_ARR = "param_selected_item_type_arr"; // int[]
            public const string NAVIGATION = "param_navigation";

            public const string SHARE_TYPE = "param_share_type";
            public const string SOURCE_DEVICE_TYPE = "param_source_device_type";
            public const string USER_DATA_ADDR = "param_user_data_addr";
            public const string DEST_DEVICE_TYPE = "param_dest_device_path";
            public const string SHARE_HANDLE = "param_share_handle";
            public const string STOP_TYPE = "param_stop_type";
            public const string URI = "param_uri";

            public const string PAGE_STYLE = "param_page_style"; //int
            public const string PAGE_ORDER = "param_page_order"; //int
            public const string GROUP_INDEX = "param_group_index"; //int
            public const string ROW = "param_row"; //int
            public const string COLUMN = "param_column"; //int
            public const string NEED_PADDING = "param_need_padding"; //bool
            public const string SELECTED = "param_selected"; //bool
            public const string IS_DIRECTLY = "param_is_directly"; // bool
        }
        #endregion

        #region control name
        /// <summary>
        /// These are control names used to find the edit-mode buttons, so renaming one here must
        /// match the control that carries it.
        /// </summary>
        public static class EditModeBtnName
        {
            public const string cancelBtnName = "EditModeView_Cancel";
            public const string selectAllBtnName = "EditModeView_SelectAll";
            public const string operationBtnName = "EditModeView_Operation";
        }
        #endregion

        #region text font
        /// <summary>
        /// Some entries join a family name and a pixel size with a space, for example
        /// "QuavilorOneUI_400 30px". Others, like UI_400, give the family only.
        /// </summary>
        public static class TextFont
        {
            public const string UI_400 = "QuavilorOneUI_400";
            public const string UI_400_24PX = "QuavilorOneUI_400 24px";
            public const string UI_400_30PX = "QuavilorOneUI_400 30px";
            public const string UI_600_30PX = "QuavilorOneUI_600 30px";
            public const string UI_400_46PX = "QuavilorOneUI_400 46px";
            public const string UI_400_50PX = "QuavilorOneUI_400 50px";
            public const string UI_500 = "QuavilorOneUI_500";
        }
        #endregion

        #region define event
        /// <summary>
        /// Senders and receivers match these event names as exact strings, so the text (spelling
        /// included) is the contract. Renaming a value on one side breaks delivery.
        /// </summary>
        public const string EVENT_RESUME_FROM_PLAYER = "ResumeFromPlayer";
        public const string EVENT_NOTIFY_DEVICE_CHANGE = "OnDeviceChange";
        public const string EVENT_POWER_CHANGE = "OnPowerChange";
        public const string EVENT_PROCESS_TERMINATED = "OnProcessTerminated";

        public const string EVENT_SET_EDEN_SOURCE = "SetEdenSource";
        public const string EVENT_TYPE_UPDATE_PROGRESS_BAR_INFO = "UpdateProgressBarInfo";
        public const string EVENT_DELETE_UPDATE = "DeleteUpdate";

        public const string EVENT_ENTER_MULTI_SELECTTION = "EnterMultiSelection";
        public const string EVENT_EXIT_MULTI_SELECTTION = "ExitMultiSelection";
        public const string EVENT_SELECT_ALL = "SelectAll";
        public const string EVENT_PLAY_SELECTED = "PlaySelected";
        public const string EVENT_SET_FOCUS = "SetFocus";
        public const string EVENT_FILTER_CHANGE = "FilterChange";
        public const string EVENT_SORT_CHANGE = "SortChange";

        public const string EVENT_CLEAR_INFOR = "ClearInfor";

        public const string EVENT_FOOTVIEW_RETURN = "FootviewReturn";
        public const string EVENT_HIDE_POPUP = "HidePopup";
        public const string EVENT_SHOW_POPUP = "ShowPopup";
        public const string EVENT_SET_FOOTVIEW_MODEL = "SetFootviewModel";

        public const string EVENT_EDIT_UPDATE_GUIDE_MSG = "EditUpdateGuideMsg";
        public const string EVENT_EDIT_UPDATE_ARTMODE_GUIDE_MSG = "EditUpdateArtModePhotoGuideMsg";
        public const string EVENT_EDIT_TO_DESELECT_STATUS = "EditUpdateToDeselectAllStatus";

        public const string EVENT_GET_ITEM = "GetItem";
        public const string EVENT_GRID_LIST_VIEW_ITEM_PRESS = "GridListViewItemPress";//保存当前focus
        public const string EVENT_CLEAR_GUILD_INFOR = "ClearGuideInfor";
        public const string EVENT_GRID_LIST_VIEW_PLAYKEY = "GridListViewPlaykey";
        public const string EVENT_GRID_LIST_VIEW_RETURN_KEY = "GridListViewReturnKey";

        /// <summary>
        /// The receiver listens for this exact string, so it has to stay identical on both sides.
        /// </summary>
        public const string EVENT_REQUEST_FOLDER_THUMBNAIL = "RequstFolderThumbnail";
        public const string EVENT_REQUEST_THUMBNAIL = "RequstThumbnail";

        public const string EVENT_EDIT_SET_BUTTON_DISABLE = "EditSetButtonDisable";
        public const string EVENT_EDIT_SET_BUTTON_EANBLE = "EditSetButtonEnable";

        public const string EVENT_REFRESH = "Refresh";

        public const string EVENT_SEND_TO_USB = "SendToUSB";

        public const string EVENT_HIDE_MAIN = "HideMain";
        public const string EVENT_SHOW_MAIN = "ShowMain";

        public const string EVENT_EXIT_EDIT = "ExitEdit";
        public const string EVENT_EXIT_MUSICPLAYER = "ExitMusicplayer";

        public const string EVENT_DMR_PLAYER_HIDE = "DmrPlayerHide";
        public const string EVENT_DMR_PLAY_NEW_SONG = "DmrPlayNewSong";

        public const string EVENT_TYPE_ADD_FOLDER_PATH = "EventTypeAddFolderPath";

        public const string EVENT_DMR_SETFOCUS = "DmrSetfocus";
        public const string EVENT_DMR_PLAYER_FILEDONE = "DmrPlayerFiledone";

        public const string EVENT_MUSICPLAYER_RESUME = "MusicplayerResume";

        public const string EVENT_BIXBY_CHANGE_USB = "BixbyChangeUsb";
        public const string EVENT_BIXBY_UPDATE_PLAYMODE = "BixbyUpdatePlaymode";

        public const string EVENT_WRITE_MYCONTENTS_MUSICPLAYER_STATUS = "WriteMusicPlayerstatus";
        public const string EVENT_EXIT_MYCONTENTS_PROCESS = "ExitMycontentsProcess";

        public const string EVENT_MUSICPLAYER_PREPARECB = "prepareCB";
        public const string EVENT_MUSICPLAYER_STREAMCOMPLETECB = "streamcompleteCB";
        public const string EVENT_MUSICPLAYER_SEEKCOMPLETECB = "seekcompleteCB";
        public const string EVENT_MUSICPLAYER_ERRORCB = "errorCB";
        public const string EVENT_MUSICPLAYER_RESOURCECONFLICT = "resourceconflict";
        public const string EVENT_KEY_FROM_LIST = "keyLeftFromMusiclist";
        public const string EVENT_SAVE_ITEM_INDEX = "SaveIndexForRequestThumbnail";
        public const string EVENT_UPDATE_EACH_THUMB = "UpdateEachThumbnailInFirstLaunch";

        public const string EVENT_PLAY_VOICE_AFTER_LONG_PRESS = "PlayViceAfterSomeTime";

        public const string EVENT_GET_HRS_META_DATA = "GetHrsMetaData";
        public const string EVENT_UPDATE_HRS_THUMB = "UpdateHrsThumbnail";

        public const string EVENT_CONTENT_PANEL_REPEAT = "contentPanelRepeatCB";
        public const string EVENT_CONTENT_PANEL_SHUFFLE = "contentPanelShuffleCB";
        public const string EVENT_CONTENT_PANEL_ACTION = "contentPanelAction";
        public const string EVENT_AVCONTROL_CMD = "avcontrolCommand";
        /// <summary>
        /// This and AVCONTROL_CMD_STOP are command values carried by EVENT_AVCONTROL_CMD, not event
        /// names.
        /// </summary>
        public const string AVCONTROL_CMD_PICTURE_OFF = "picture_off";
        public const string AVCONTROL_CMD_STOP = "stop";
        public const string EVENT_DMR_PAUSE = "DmrPause";
        public const string EVENT_DMR_RESUME = "DmrResume";
        public const string EVENT_DMR_SEEK = "DmrSeek";
        public const string EVENT_MUSICPLAYER_THUMBNAIL_DONE = "MusicPlayerThumbnailDone";
        public const string EVENT_MUSICPLAYER_DATA_READY = "MusicPlayerDataReady";
        public const string EVENT_SHOW_TOAST = "ShowToast";

        public const string EVENT_MUSICPLAYER_GET_ITEM = "MusicPlayerGetItem";
        public const string EVENT_UPDATE_PLAYING_ITEM = "UpdatePlayingItem";
        public const string EVENT_UPDATE_THUMBNAIL = "UpdateThumbnail";
        public const string EVENT_MUSICPLAYER_REQUEST_THUMBNAIL = "MusicPlayerRequestThumbnail";

        public const string EVENT_TYPE_PLAY_NEXT_MUSIC = "EventTypePlayNextMusic";

        public const string EVENT_URL_CHANGE = "UrlChange";
        public const string EVENT_UPDATE_CURTIME = "UpdateCurtime";
        public const string EVENT_DURATION_DONE = "DurationDone";

        public const string EVENT_UPDATE_LIST_ICON = "UpdateListIcon";
        public const string EVENT_UPDATE_EQUALIZER = "UpdateEqualizer";

        public const string EVENT_THUMBNAIL_DONE = "ThumbnailDone";
        public const string EVENT_ENTER_PTP_FOLDER = "EnterPtpFolder";
        public const string EVENT_CONTENT_DATA_READY = "ContentDataReady";
        public const string EVENT_SEND_EVENT = "SendEvent";

        public const string EVENT_DEVICE_CHANGE = "DeviceChange";

        public const string EVENT_SET_LAST_FOCUS = "SetLastFocus";
        public const string EVENT_DELETE_SELECTED = "DeleteSelected";
        public const string EVENT_LONG_PRESS_DELETE = "LongPressDelete";

        public const string EVENT_ROOT_NO_CONTENT = "RootNoContent";
        public const string EVENT_FILTER_NO_CONTENT = "FilterNoContent";

        public const string EVENT_EDIT_UPDATE_SELECTED_NUM = "EditUpdateSelectedNum";
        public const string EVENT_EDIT_DATA_READY = "EditDataReady";

        public const string EVENT_ENTER_UHD = "EnterUhd";
        public const string EVENT_EXIT_UHD = "ExitUhd";

        public const string EVENT_TYPE_DEL_FOLDER_PATH = "EventTypeDelFolderPath";

        //热键
        public const string EVENT_ROOT_EXIST_CONTENT = "RootExistContent";
        public const string EVENT_HIDE_PARTIAL_LOADING = "HidePartialLoading";
        public const string EVENT_SHOW_PARTIAL_LOADING = "ShowPartialLoading";

        public const string EVENT_ADD_NEW_RECORDING = "AddNewRecording";
        public const string EVENT_ROTATION_CHANGED = "RotationChanged";

        public const string EVENT_TYPE_HIGHCONTRAST_CHANGE = "EventTypeHighcontrastChange";

        public const string EVENT_MUSICPLAYER_LEFTBG_RAISE_TOP = "leftBgRaiseToTop";
        public const string EVENT_MUSICPLAYER_STOP_UI = "stopMusicUiOperation";
        #endregion

        #region key
        /// <summary>
        /// These storage keys are static readonly rather than const, so callers read the current
        /// value at run time instead of a copy fixed when they were built.
        /// </summary>
        public static readonly string DB_PLAYER_SHAREINFO = "db/player/shareinfo";//for video/photo
        public static readonly string DB_USER_PROFILE = "db/autodatabackup/userprofile";
        public static readonly string DB_MYCONTENT_RESET = "db/mycontents/reset";

        public static readonly string DB_PROGRAM_RATING_LOCK_DVB = "db/menu/broadcasting/program-rating-lock-dvb";

        //下次进入时是否需要预加载（为了解决快捷键时而黑屏的问题
        public static readonly string DB_VIDEOPLAY_NEED_PRELOADING = "memory/video-player/player_need_preloading";//retain
        public static readonly string DB_PHOTOPLAY_NEED_PRELOADING = "memory/photo-player/player_need_preloading";//retain

        public static readonly string DB_MEMORY_FOLDER_CHANGED = "memory/myconents/folder_changed";//retain

        public static readonly string DB_MEMORY_REMOVED_DLNA_DEVICE = "memory/usb-launcher-service/removed_dlna_device";
        // DLNA Devices가 가진 icon의 경로 리스트
        public static readonly string DB_MEMORY_REMOVED_DLNA_DEVICE_ICON_PATH = "memory/usb-launcher-service/removed_dlna_device_icon_path";

        //sub browser
        public static readonly string DB_MEMORY_LAST_INFO = "memory/mycontents/last_info";//retain

        // PANEL MORE & LESS
        public static readonly string DB_MEMORY_PANEL_HIDE = "memory/volt/panel_hide";//retain


        // ADB Status
        public static readonly string DB_MEMORY_ADB_STATUS = "memory/autodatabackup/adb_status";

        // accessibility
        public static readonly string DB_SETTING_ACCESSIBILITY_TTS = "db/setting/accessibility/tts";

        // Rating
        // program_rating
        public static readonly string DB_PVR_RATING_Y = "db/menu/broadcasting/program_rating_lock/tv_rating/tv_y";
        public static readonly string DB_PVR_RATING_Y7 = "db/menu/broadcasting/program_rating_lock/tv_rating/tv_y7";
        public static readonly string DB_PVR_RATING_G = "db/menu/broadcasting/program_rating_lock/tv_rating/tv_g";
        public static readonly string DB_PVR_RATING_PG = "db/menu/broadcasting/program_rating_lock/tv_rating/tv_pg";
        public static readonly string DB_PVR_RATING_14 = "db/menu/broadcasting/program_rating_lock/tv_rating/tv_14";
        public static readonly string DB_PVR_RATING_MA = "db/menu/broadcasting/program_rating_lock/tv_rating/tv_ma";
        // ca_program_rating
        public static readonly string DB_PVR_CANADIAN_ENGLISh_RATING = "db/menu/broadcasting/program_rating_lock/canadian_english_rating";
        public static readonly string DB_PVR_CANADIAN_FRENCH_RATING = "db/menu/broadcasting/program_rating_lock/canadian_french_rating";
        public static readonly string DB_PVR_MOVIE_RATING = "db/menu/broadcasting/program_rating_lock/movie_rating";
        public static readonly string DB_PVR_RATING_LOCK = "db/menu/broadcasting/program-rating-lock";

        // smart hub setting
        public static readonly string DB_DISCLAIMER_AGREE = "db/menu/smart_hub/homedatacontrol/defaultdisclaimeragree";

        // support doc type
        public static readonly string DB_SUPPORT_DOC_TYPE = "db/cnmedia/wps_format";

        /// <summary>
        /// The path embeds the same id as APP_ID_ART, so if either changes, the other has to change
        /// with it.
        /// </summary>
        public static readonly string ART_APP_PATH = "/home/owner/apps_rw/org.tizen.art-app/shared/trusted/data/my_photo";
        public static readonly string ART_FMS_KEY = "com.quavilor/featureconf/homeui.artgallery_support";

        /// <summary>
        /// The path embeds the same id as App_ID_CNArtGallery, so keep the two in step.
        /// </summary>
        public static readonly string CNART_GALLERY_PATH = "/home/owner/apps_rw/com.quavilor.tv.CNArtApp/shared/trusted/data/my_photo";

        public static readonly string FMS_KEY_AOT_SUPORT = "com.quavilor/featureconf/android_on_tizen.support";

        public static readonly string DB_AUTHENTICATION = "db/cncontentbrowser/mango_register";
        public static readonly string DB_APK_INSTALL = "db/cnmedia/app_support";
        public static readonly string DB_WHITE_LIST_INFOR = "db/cnmedia/mycontent";
        #endregion

        #region dmr command
        /// <summary>
        /// These are action names exchanged with the DMR client, matched as exact strings.
        /// </summary>
        public static readonly string DMR_CLIENT_ACTION_PLAY = "Play";
        public static readonly string DMR_CLIENT_ACTION_PAUSE = "Pause";
        public static readonly string DMR_CLIENT_ACTION_STOP = "Stop";
        public static readonly string DMR_CLIENT_ACTION_NEXT = "Next";
        public static readonly string DMR_CLIENT_ACTION_SEEK = "Seek";
        public static readonly string DMR_CLIENT_ACTION_PREVIOUS = "Previous";
        #endregion

        #region DMR_STOP_REASON
        /// <summary>
        /// These strings are listed in the same order as the members of DmrPlayerStoppedReason
        /// below, and each string matches the name after "STOPPED_REASON_". When adding a reason,
        /// add it to both in the same position.
        /// </summary>
        public static readonly string DMR_STOP_REASON_END_OF_PLAY = "END_OF_PLAYING";
        public static readonly string DMR_STOP_REASON_USER_INTERRUPT = "USER_INTERRUPT";
        public static readonly string DMR_STOP_REASON_ERROR = "ERROR";
        public static readonly string DMR_STOP_REASON_EXTERNAL_REQUEST = "EXTERNAL_REQUEST";
        public static readonly string DMR_STOP_REASON_UNKNOWN = "UNKNOWN";
        /// <summary>
        /// The values are 0 to 4 in declaration order, so reordering them changes the meaning of
        /// any int that was already stored.
        /// </summary>
        public enum DmrPlayerStoppedReason
        {
            STOPPED_REASON_END_OF_PLAYING,
            STOPPED_REASON_USER_INTERRUPT,
            STOPPED_REASON_ERROR,
            STOPPED_REASON_EXTERNAL_REQUEST,
            STOPPED_REASON_UNKNOWN
        };
        #endregion

        #region Define Music Player Interval Time
        /// <summary>
        /// The value is in milliseconds, so 3000 ms is the three seconds named in the note.
        /// </summary>
        public const int TIME_LIMIT_PLAY_PREVIOUS_SONG = 3000;//在三秒前的时间会播放上一首音乐
        #endregion

        #region Define MP error String
        //player error string
        public const string MP_PLAYER_ERROR_NOT_SUPPORT = "UNSUPPORTED_FORMAT";
        public const string MP_PLAYER_ERROR_NETWORK_DISCONNECTED = "NETWORK_DISCONNECTED";
        public const string MP_PLAYER_ERROR_NOT_STABLE = "NOT_STABLE";
        public const string MP_PLAYER_ERROR_PLAY_FAILED = "PLAY_FAILED";
        public const string MP_PLAYER_ERROR_NOT_FOUND_ERR = "NOT_FOUND_ERR";
        public const string MP_PLAYER_ERROR_UNSUPPORTED_CONTAINER = "UNSUPPORTED_CONTAINER";
        public const string MP_PLAYER_ERROR_UNKNOWN_ERROR = "UNKNOWN_ERROR";

        ///* Tizen ErrorType */
        public const string MP_PLAYER_ERROR_SEEK_FAILED = "SeekFailed";
        public const string MP_PLAYER_ERROR_INVALID_STATE = "InvalidState";
        public const string MP_PLAYER_ERROR_NOT_SUPPORTED = "NotSupportedFile";
        public const string MP_PLAYER_ERROR_INVALID_URI = "InvalidUri";
        public const string MP_PLAYER_ERROR_CONNECTION_FAILED = "ConnectionFailed";
        public const string MP_PLAYER_ERROR_DMR_NOT_PERMITTED = "DrmNotPermitted";
        public const string MP_PLAYER_ERROR_SERVICE_DISCONNECTED = "ServiceDisconnected";
        public const string MP_PLAYER_ERROR_AUDIO_NOT_SUPPORTED = "AudioCodecNotSupported";
        public const string MP_PLAYER_ERROR_VIDEO_NOT_SUPPORTED = "VideoCodecNotSupported";
        public const string MP_PLAYER_ERROR_SUBTITLE_NOT_SUPPORTED = "SubtitleNotSupported";
        public const string MP_PLAYER_ERROR_BUFFER_SPACE = "BufferSpace";
        public const string MP_PLAYER_ERROR_INTERNAL_ERROR = "InternalError";
        public const string MP_PLAYER_ERROR_NO_SPACE_ON_DEVICE = "NoSpaceOnDevice";
        public const string MP_PLAYER_ERROR_NO_SUCH_FILE = "NoSuchFile";
        #endregion

        #region defind play next music from event_app_control
        /// <summary>
        /// These keys name the fields read when the next track is requested through app control, so
        /// the sender has to use the same text.
        /// </summary>
        public const string ITEM_TYPE = "itemType";
        public const string ITEM_INDEX = "itemIndex";
        public const string ITEM_NEED_REFRESH = "needRefresh";

        public const string SS_HRS = "HRS";
        public const string SS_FILTER_ITEM = "Internal Storage";
        #endregion
    }
}
