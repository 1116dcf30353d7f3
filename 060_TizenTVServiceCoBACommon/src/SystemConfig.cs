/*
 * Translates the module's own bool, int and string config key enums into platform SystemInfoKeye
 * keys, then reads the values through system_info. The constructor fills one lookup table per
 * value type. Each Get method then follows the same path: it sets a default output, checks its
 * table, and returns false without querying the platform when the key is unmapped. Otherwise it
 * reads the platform value, logs it and returns true. Nothing changes the tables after
 * construction, so the set of readable keys is fixed per instance.
 */
using System.Collections.Generic;
using Tizen.TV.System.Config;

namespace Tizen.TV.Service.CoBA.Common
{
    internal sealed class SystemConfig
    {
        /// <summary>
        /// Each table stays null until the constructor fills it. The getters index them without a
        /// null check, so they depend on that construction having completed.
        /// </summary>
        private Dictionary<FSConfigAdapter.BoolKey, SystemInfoKeye> systemBoolKey = null;
        private Dictionary<FSConfigAdapter.IntKey, SystemInfoKeye> systemIntKey = null;
        private Dictionary<FSConfigAdapter.StrKey, SystemInfoKeye> systemStrKey = null;
        public SystemConfig()
        {
            InitializeBoolKey();
            InitializeIntKey();
            InitializeStrKey();
        }

        /// <summary>
        /// Retrieves the system bool info of the specific key.
        /// </summary>
        /// <param name="key">enum BoolKey</param>
        /// <param name="value">value out</param>
        /// <returns><c>true</c>, if config bool was gotten, <c>false</c> otherwise.</returns>
        public bool GetConfigBool(FSConfigAdapter.BoolKey key, out bool value)
        {
            // The default is assigned before the lookup so the out parameter is defined on the
            // false path. An unmapped key yields false and a false value, not a platform default.
            value = false;
            // Enum members that InitializeBoolKey does not add are reported as not found here
            // rather than passed to the platform.
            if (this.systemBoolKey.ContainsKey(key) is false)
            {
                FSLogger.DebugC("Can't find the systemBoolKey: %s1", FSLogger.GetEnumName(key));
                return false;
            }

            // A true return only says that the key was mapped and read. The value returned by
            // system_info is passed through without checks.
            value = system_info.GetBoolean(this.systemBoolKey[key]);
            FSLogger.DebugC("GetConfigBool key: %s1 / value: %s2",
                FSLogger.GetEnumName(this.systemBoolKey[key]), value == true ? "T" : "F");
            return true;
        }

        /// <summary>
        /// Retrieves the system int info of the specific key.
        /// </summary>
        /// <param name="key">enum IntKey</param>
        /// <param name="value">value out</param>
        /// <returns> <c> true </c> if get config int is successful;
        /// <c> false </c> otherwise. </returns>
        public bool GetConfigInt(FSConfigAdapter.IntKey key, out int value)
        {
            // An unmapped int key yields 0 together with false, so callers must test the return
            // value before treating 0 as a real reading.
            value = 0;
            if (this.systemIntKey.ContainsKey(key) is false)
            {
                FSLogger.DebugC("Can't find the systemIntKey: %s1", FSLogger.GetEnumName(key));
                return false;
            }

            // The platform integer is returned as is, with no range check here, even for counts
            // such as tuners or HDMI ports.
            value = system_info.GetInt(this.systemIntKey[key]);
            FSLogger.DebugC("GetConfigInt key: %s1 / value: %d1", value, FSLogger.GetEnumName(this.systemIntKey[key]));
            return true;
        }

        /// <summary>
        /// Retrieves the system string info of the specific key.
        /// </summary>
        /// <param name="key">enum StrKey</param>
        /// <param name="value">value out</param>
        /// <returns> <c> true </c> if get config string is successful;
        /// <c> false </c> otherwise. </returns>
        public bool GetConfigStr(FSConfigAdapter.StrKey key, out string value)
        {
            // An unmapped string key yields an empty string and false, which lets callers tell
            // "not mapped" apart from a value that merely happens to be empty.
            value = "";
            if (this.systemStrKey.ContainsKey(key) is false)
            {
                FSLogger.DebugC("Can't find the systemStrKey: %s1", FSLogger.GetEnumName(key));
                return false;
            }

            // The string from system_info.GetString goes straight into the out parameter, with no
            // trimming or validation in this class.
            value = system_info.GetString(this.systemStrKey[key]);
            FSLogger.DebugC("GetConfigStr key: %s1 / value: %s2", FSLogger.GetEnumName(this.systemStrKey[key]), value);
            return true;
        }

        private void InitializeBoolKey()
        {
            // The null guard makes a repeated call leave the existing table untouched. Only the
            // constructor calls this, so the table is built once per instance.
            if (systemBoolKey != null)
                return;

            // Dictionary.Add throws ArgumentException on a duplicate key, so listing the same enum
            // member twice below would make construction fail.
            systemBoolKey = new Dictionary<FSConfigAdapter.BoolKey, SystemInfoKeye>();
            systemBoolKey.Add(FSConfigAdapter.BoolKey.HotelDataReset,  SystemInfoKeye.SYSTEM_INFO_KEY_HOTEL_DATA_RESET);
            systemBoolKey.Add(FSConfigAdapter.BoolKey.HotelMenuDisplay,  SystemInfoKeye.SYSTEM_INFO_KEY_HOTEL_MENU_DISPLAY);
            systemBoolKey.Add(FSConfigAdapter.BoolKey.AppsDownloadable,  SystemInfoKeye.SYSTEM_INFO_KEY_CONFIG_APPS_DOWNLOADABLE);
            systemBoolKey.Add(FSConfigAdapter.BoolKey.UsbEnable, SystemInfoKeye.SYSTEM_INFO_KEY_USB_ENABLE);
            systemBoolKey.Add(FSConfigAdapter.BoolKey.HotelAmbientEditable, SystemInfoKeye.SYSTEM_INFO_KEY_HOTEL_AMBIENT_EDITABLE);
            systemBoolKey.Add(FSConfigAdapter.BoolKey.HotelGenreTVOnOff,  SystemInfoKeye.SYSTEM_INFO_KEY_HOTEL_GENRE_TV_ONOFF);
            systemBoolKey.Add(FSConfigAdapter.BoolKey.HotelSecurityModeHdmiEnable, SystemInfoKeye.SYSTEM_INFO_KEY_HOTEL_SECURITY_MODE_HDMI_ENABLE);
            systemBoolKey.Add(FSConfigAdapter.BoolKey.HotelPictureMenuLock, SystemInfoKeye.SYSTEM_INFO_KEY_HOTEL_PICTURE_MENU_LOCK);
        }

        private void InitializeIntKey()
        {
            if (systemIntKey != null)
                return;

            // Thirteen int keys are mapped here. An IntKey member missing from this list can only
            // ever read back as false with 0.
            systemIntKey = new Dictionary<FSConfigAdapter.IntKey, SystemInfoKeye>();
            systemIntKey.Add(FSConfigAdapter.IntKey.InfoLinkServerType, SystemInfoKeye.SYSTEM_INFO_KEY_INFOLINK_SERVER);
            systemIntKey.Add(FSConfigAdapter.IntKey.RegionKind, SystemInfoKeye.SYSTEM_INFO_KEY_CONFIG_REGION_KIND);
            systemIntKey.Add(FSConfigAdapter.IntKey.NumberOfTuner, SystemInfoKeye.SYSTEM_INFO_KEY_CONFIG_NUMBER_OF_TUNERS);
            systemIntKey.Add(FSConfigAdapter.IntKey.NumberOfDtv, SystemInfoKeye.SYSTEM_INFO_KEY_CONFIG_NUMBER_OF_DTV);
            systemIntKey.Add(FSConfigAdapter.IntKey.NumberOfAtv, SystemInfoKeye.SYSTEM_INFO_KEY_CONFIG_NUMBER_OF_ATV);
            systemIntKey.Add(FSConfigAdapter.IntKey.ErrorPopupOnOff, SystemInfoKeye.SYSTEM_INFO_KEY_CONFIG_ERROR_POPUP_ON_OFF);
            systemIntKey.Add(FSConfigAdapter.IntKey.RegionKindEnum, SystemInfoKeye.SYSTEM_INFO_KEY_CONFIG_REGION_KIND_ENUM);
            systemIntKey.Add(FSConfigAdapter.IntKey.NumberOfDisplay, SystemInfoKeye.SYSTEM_INFO_KEY_CONFIG_NUMBER_OF_DISPLAY);
            systemIntKey.Add(FSConfigAdapter.IntKey.PlatformSmartType, SystemInfoKeye.SYSTEM_INFO_KEY_CONFIG_PLATFORM_SMART_TYPE);
            systemIntKey.Add(FSConfigAdapter.IntKey.GameMode, SystemInfoKeye.SYSTEM_INFO_KEY_CONFIG_GAME_CONTROLLER_MODE);
            systemIntKey.Add(FSConfigAdapter.IntKey.DtvType, SystemInfoKeye.SYSTEM_INFO_KEY_CONFIG_DTV_TYPE);
            systemIntKey.Add(FSConfigAdapter.IntKey.NumberOfHdmi, SystemInfoKeye.SYSTEM_INFO_KEY_NUMBER_OF_HDMI);
            systemIntKey.Add(FSConfigAdapter.IntKey.HotelMode, SystemInfoKeye.SYSTEM_INFO_KEY_HOTEL_MODE);
        }

        private void InitializeStrKey()
        {
            if (systemStrKey != null)
                return;

            // Only these five string keys are readable. Any other StrKey value takes the false
            // path in GetConfigStr.
            systemStrKey = new Dictionary<FSConfigAdapter.StrKey, SystemInfoKeye>();
            systemStrKey.Add(FSConfigAdapter.StrKey.LocalSet, SystemInfoKeye.SYSTEM_INFO_KEY_CONFIG_LOCAL_SET);
            systemStrKey.Add(FSConfigAdapter.StrKey.SwVersion, SystemInfoKeye.SYSTEM_INFO_KEY_CONFIG_SW_VERSION);
            systemStrKey.Add(FSConfigAdapter.StrKey.SwVersionModel, SystemInfoKeye.SYSTEM_INFO_KEY_CONFIG_SW_VERSION_MODEL_NAME);
            systemStrKey.Add(FSConfigAdapter.StrKey.BuildString, SystemInfoKeye.SYSTEM_INFO_KEY_BUILD_STRING);
            systemStrKey.Add(FSConfigAdapter.StrKey.TizenVersion, SystemInfoKeye.SYSTEM_INFO_KEY_TV_PRODUCT_VERSION);
        }
    }
}
