namespace Tizen.TV.Service.MyContents
{
    /// <summary>
    /// Names of MCCommonDefine that callers written against another revision use: the message box kinds
    /// under their older names (values of MsgBoxType, which the message box reads), and a few constants.
    /// </summary>
    public static partial class MCCommonDefine
    {
        public enum msgBoxType
        {
            THERE_IS_NO_CONTENT = MsgBoxType.eMsgBoxTypeNoContent,
            THERE_IS_NO_CONTENT_PHOTO = MsgBoxType.eMsgBoxTypeFilterbyNotPhoto,
            FILTERED_BY_RECORD = MsgBoxType.eMsgBoxTypeFilterbyRecord,
            THIS_EXTERNAL_STORAGE_DOES_NOT_RECORD = MsgBoxType.eMsgBoxTypeFilterbyNotRecord,
            NO_EXTERNAL_STORAGE_AVAILABLE = MsgBoxType.eMsgBoxTypeUSBCountLess,
            INSUFFICIENT_MEMORY = MsgBoxType.eMsgBoxTypeStorageIsNotEnough,
        }

        public enum PopupMsgBoxType
        {
            MSG_BOX_OVER_ART_APP_MAX_NUM = MsgBoxType.eMsgBoxTypeSendArtGalleryExceedCnt,
            MSG_BOX_EXCEED_ART_APP_MAX_SIZE_2 = MsgBoxType.eMsgBoxTypeStorageIsNotEnough,
        }

        public enum SortPopupType
        {
            CHANGE_FILTER_TO_CH = MsgBoxType.eMsgBoxTypeSortbyWithChannel,
        }

        /// <summary>The message box reads delType 0 as a long-press delete, else a delete from the options.</summary>
        public enum DeleteType
        {
            DELETE_TYPE_SINGLE = DelType.DelFromLongPress,
            DELETE_TYPE_MULTIPLE = DelType.DelFromOption,
        }

        /// <summary>Values of the feature key product.product_type (4 is LFD, as the other parts read it).</summary>
        public enum ProductType
        {
            PRODUCT_TYPE_LFD = 4,
        }

        /// <summary>The system setting the music player publishes what it plays to.</summary>
        public const Tizen.TV.System.Information.SystemSettingsKey PLAYING_CONTENT_INFORMATION = Tizen.TV.System.Information.SystemSettingsKey.ContentPlayingInfo;

        /// <summary>The documents app of the China models (the WPS app id).</summary>
        public const string PACKAGE_NAME_WPS_CN = APP_ID_WPS;
    }
}
