namespace Tizen.TV.System.Avoc
{
    /// <summary>
    /// The picture and sound control (AV output control) types, in the names the settings and menu
    /// parts use; where callers use several names for one value, each is an alias member.
    /// </summary>
    public class LibavocEnum
    {
        public enum AvocErrore
        {
            AVOC_ERROR_NONE = 0,
            AVOC_OK = AVOC_ERROR_NONE,
            OK = AVOC_ERROR_NONE,
            Success = AVOC_ERROR_NONE,
            AVOC_ERR_NONE = AVOC_ERROR_NONE,
            AvocExitSuccess = AVOC_ERROR_NONE,
            /// <summary>Also the answer of a sound-mode check for an available mode (the quick settings list a mode whose check is AVOC_ERROR).</summary>
            AVOC_ERROR = 1,
            _ = AVOC_ERROR,
            AvocExitNoSupport = -2,
            /// <summary>A check that answers "available".</summary>
            Enable = 1,
        }

        /// <summary>The game-mode calls' result values (they return int).</summary>
        public static class AvocReturn
        {
            public const int AVOC_RET_OK = 0;
        }

        public enum AvocSaveTypee
        {
            AVOC_SAVE_TYPE_USER = 0,
            AvocSavePictureMode = AVOC_SAVE_TYPE_USER,
            User = AVOC_SAVE_TYPE_USER,
            E_AVOC_USER_SET = AVOC_SAVE_TYPE_USER,
            AVOC_SAVE_TYPEE_SAVE = AVOC_SAVE_TYPE_USER,
            _AVOC_SAVE = AVOC_SAVE_TYPE_USER,
            AvocSaved = AVOC_SAVE_TYPE_USER,
            AVOC_SAVE_TO_LOCAL = AVOC_SAVE_TYPE_USER,
            AUDIO_SAVE_TYPE_NORMAL = AVOC_SAVE_TYPE_USER,
            PICTURE_AV = AVOC_SAVE_TYPE_USER,
            SAVE_INSTANT = 1,
            AVOC_SET_USECASE = 2,
            AVOC_SAVE_TYPE_DB_VALUE = 3,
            AvocDefault = 4,
        }

        public enum AvocSettingOnOffe
        {
            AVOC_OFF = 0,
            _AVOC_SETTING_OFF = AVOC_OFF,
            AVOC_ON = 1,
            ON = AVOC_ON,
            _AVOC_SETTING_ON = AVOC_ON,
        }

        /// <summary>The picture modes in the library's numbering (group * 65536 + mode: Standard 65537, Movie 65538 ...; the
        /// quick settings' and the menu's picture mode numbers).</summary>
        public enum AvocPictureModee
        {
            AVOC_PICTURE_MODEE_STANDARD = 65537,
            MODE_IN_THE_BOX = 1,
            AVOC_AI_PICTURE_MODE_AIAUTO1 = 2,
            AVOC_AI_PICTURE_MODE_AIAUTO2 = 3,
            AVOC_AI_PICTURE_MODE_AIBRIGHT = 4,
            AVOC_AI_PICTURE_MODE_AIOPTIMIZED = 5,
        }

        public enum AvocGameModee
        {
            AVOC_GAME_MODE_OFF = 0,
            GAME_MODE_OFF = AVOC_GAME_MODE_OFF,
            E_AVOC_GAME_MODE_OFF = AVOC_GAME_MODE_OFF,
            AVOC_GAME_MODE_ON = 1,
            AVOC_GAME_MODE_ON_GENERAL = AVOC_GAME_MODE_ON,
            AVOC_GAME_MODE_AUTO = 2,
            GAME_MODE_STREAMING = 3,
        }

        /// <summary>The sound modes in the library's numbering (Standard 1, Music 2, Movie 3 ...; the quick settings' numbers).</summary>
        public enum AvocAudioSoundModee
        {
            AVOC_SOUNDMODE_STANDARD = 1,
            AVOC_SOUNDMODE_CUSTOM = 1,
        }

        public enum AvocEnergySavinge
        {
            AVOC_ENERGY_SAVING_OFF = 0,
        }

        public enum AvocHDRTypee
        {
            _AVOC_HDR_TYPE_NONE = 0,
            _AVOC_HDR_TYPE_HDR10 = 1,
            _AVOC_HDR_TYPE_HLG = 2,
            _AVOC_HDR_TYPE_HDR10PLUS = 3,
            _AVOC_HDR_TYPE_DOLBYVISION_STD = 4,
            _AVOC_HDR_TYPE_DOLBYVISION_LOWLATENCY = 5,
        }

        public enum AvocEyeSaverModeTypee { }
        public enum AvocInputSourcee { }
        public enum AvocColorToneModee { }
        public enum AvocAudioFormate { }
        public enum AvocIntelligentCustomGenree { }
        public enum AvocDynamicContrastTypee { }
        public enum AvocDedicatedMixTypee { }
        public enum AvocColorTemperatureExpertMonitore { }
        public enum AvocColorSpaceTypee { }
        public enum AvocAutoVolumeTypee { }
        public enum AvocAutoMotionPluse { }
        public enum AvocAudioEqualizerBande { }
        public enum AvocAudioEqualizer7Bande { }

        public struct AvocKeystoneScreenPtss { }
        public struct AvocKeystoneScreenDoublePtss { }
        public struct AvocKeystoneEBGains { }
        public struct AvocKeystoneEBBiass { }
        public struct AvocKeystoneEBGammas { }
        public struct AvocKeystoneCoordInfos { }
        public struct AvocIntelligentCustomInfos { }
        public struct AvocColorSensorInfos { }
    }

    /// <summary>
    /// The same types in the native library's own names, as the interop declares them.
    /// </summary>
    public class LibavocOriginEnum
    {
        public enum avoc_error_e
        {
            AVOC_EXIT_SUCCESS = 0,
            AVOC_EXIT_FAILURE = -1,
        }

        public enum avoc_save_type_e { }
        public enum avoc_setting_on_off_e { }
        public enum avoc_audio_sound_mode_e { }
        public enum avoc_game_mode_e { }
    }
}
