/*
 * Keys are identified by position: MenuLanguage is 0 and each later entry is one higher. This
 * makes MAX, the last entry at 35, equal to the number of keys before it. Inserting a key anywhere
 * except just before MAX renumbers every key after it.
 */
namespace Tizen.TV.App.Menu
{
    public enum VconfKey
    {
        MenuLanguage,
        PowerState,
        ChangeMenuItem,
        HDMISoundbar,
        WIFISoundbar,
        ShowSymphoney,
        OpticalName,
        OpticalIcon,
        EarJack,
        HighContrast,
        SleepTimer,
        AirplayStatus,
        MenuRefresh,
        FocusZoom,
        VideoPlayerStatus,
        PhotoPlayerStatus,
        TTSOn,
        EditSLZ,
        AutoClockType,
        SoundsensorFlag,
        VoicePassthru,
        VoicePassthruStatus,
        PassthruMicStatus,
        PassthruConnect,
        HdmiAudioFormat,
        AcmAudioFormat,
        ReceiverEarc,
        VoiceAppStatus,
        SSODisplayName,
        SSOLoginStatus,
        SSOProfileSyncCount,
        MenuGuide,
        ActiveAvatar,
        RecentDataList,

        /// <summary>
        /// The blank line above does not affect numbering, so this key is 34.
        /// </summary>
        UGTimeOutNotification,
        MAX
    }
}
