using System.Collections.Generic;
using Tizen.TV.System.Config;

namespace Tizen.TV.Service.CoBA.Common
{
    internal sealed class FMSConfig
    {
        /// <summary>
        /// All four tables are filled once in the constructor and never changed afterwards, so the
        /// lookups below assume they are non-null.
        /// </summary>
        private Dictionary<FSConfigAdapter.BoolKey, string>? fmsBoolKey = null;
        private Dictionary<FSConfigAdapter.IntKey, string>? fmsIntKey = null;
        private Dictionary<FSConfigAdapter.StrKey, string>? fmsStrKey = null;
        /// <summary>
        /// Maps an IntKey to the BoolKey whose entry answers it, letting a number setting be served
        /// from a true/false entry.
        /// </summary>
        private Dictionary<FSConfigAdapter.IntKey, FSConfigAdapter.BoolKey>? convertIntToBoolKey = null;

        /// <summary>
        /// Initialization
        /// </summary>
        public FMSConfig()
        {
            InitializeBoolKey();
            InitializeIntKey();
            InitializeStrKey();
            // This runs after InitializeBoolKey because its entries name BoolKey values that must
            // already be mapped there for GetConfigInt to resolve them.
            InitializeConvertIntToBoolKey();
        }

        /// <summary>
        /// Check whether the key is in fmsBoolKey or not
        /// </summary>
        /// <param name="key">The FSConfigAdapter.BoolKey to check whether it is in fmsBoolKey or not</param>
        /// <returns>true if it is in fmsBoolKey. false otherwise</returns>
        public bool IsFMSKey(FSConfigAdapter.BoolKey key)
        {
            return fmsBoolKey.ContainsKey(key);
        }

        /// <summary>
        /// Check whether the key is in fmsIntKey or convertIntToBoolKey or not
        /// </summary>
        /// <param name="key">The FSConfigAdapter.IntKey to check whether it is in fmsIntKey or convertIntToBoolKey or not</param>
        /// <returns>true if it is in fmsIntKey or convertIntToBoolKey. false otherwise</returns>
        public bool IsFMSKey(FSConfigAdapter.IntKey key)
        {
            // An IntKey counts as known if either the int table or the int-to-bool table holds it,
            // matching the two paths GetConfigInt can take.
            return fmsIntKey.ContainsKey(key) || convertIntToBoolKey.ContainsKey(key);
        }

        /// <summary>
        /// Check whether the key is in fmsStrKey or not
        /// </summary>
        /// <param name="key">The FSConfigAdapter.StrKey to check whether it is in fmsStrKey or not</param>
        /// <returns>true if it is in fmsStrKey. false otherwise</returns>
        public bool IsFMSKey(FSConfigAdapter.StrKey key)
        {
            return fmsStrKey.ContainsKey(key);
        }

        /// <summary>
        /// Get the bool value of key from FMS
        /// </summary>
        /// <param name="key">The FSConfigAdapter.BoolKey to get from FMS</param>
        /// <param name="value">The value of FSConfigAdapter.BoolKey</param>
        /// <returns>true if the value has been gotten from FMS. false otherwise.</returns>
        public bool GetConfigBool(FSConfigAdapter.BoolKey key, out bool value)
        {
            // value is set to false before the check so the out parameter is defined even when the
            // key is unknown and false is returned.
            value = false;
            if (!fmsBoolKey.ContainsKey(key))
            {
                FSLogger.DebugC("Can't find the fmsBoolKey: %s1", s1: FSLogger.GetEnumName(key));
                return false;
            }
            value = system_info.GetCustomBoolean(fmsBoolKey[key]);
            FSLogger.DebugC("GetConfigBool key: %s1 / value: %s2", s1: fmsBoolKey[key], s2: value ? "T" : "F");
            return true;
        }

        /// <summary>
        /// Get the int value of key from FMS
        /// </summary>
        /// <param name="key">The FSConfigAdapter.IntKey to get from FMS</param>
        /// <param name="value">The value of FSConfigAdapter.IntKey</param>
        /// <returns>true if the value has been gotten from FMS. false otherwise.</returns>
        public bool GetConfigInt(FSConfigAdapter.IntKey key, out int value)
        {
            // value is 0 whenever the method returns false, on both the unknown-key path and the
            // failed bool lookup.
            value = 0;

            // The converted table is checked before fmsIntKey, so an IntKey present in both would
            // always be answered from the bool entry and its fmsIntKey entry would never be read.
            if (convertIntToBoolKey.ContainsKey(key))
            {
                FSLogger.DebugC("Find the convertIntToBoolKey: %s1", s1: FSLogger.GetEnumName(key));
                bool temp;
                if (GetConfigBool(convertIntToBoolKey[key], out temp))
                {
                    // A bool entry is reported as 1 for true and 0 for false, so callers of the
                    // int API only ever see those two values for these keys.
                    value = temp ? 1 : 0;
                    // The second lookup through fmsBoolKey relies on every target of
                    // convertIntToBoolKey also being a key of fmsBoolKey; GetConfigBool has
                    // already returned true, so the entry exists here, but a target added to one
                    // table and not the other would make this call return false instead.
                    FSLogger.DebugC("GetConfigInt key: %s1(%s2) / value: %d1", d1: value, s1: FSLogger.GetEnumName(key), s2: fmsBoolKey[convertIntToBoolKey[key]]);
                    return true;
                }
                // When the bool lookup fails, value stays 0 and the method returns false without
                // falling back to fmsIntKey.
                return false;
            }

            if (!fmsIntKey.ContainsKey(key))
            {
                FSLogger.DebugC("Can't find the fmsIntKey: %s1", s1: FSLogger.GetEnumName(key));
                return false;
            }
            value = system_info.GetCustomInt(fmsIntKey[key]);
            FSLogger.DebugC("GetConfigInt key: %s1 / value: %d1", d1: value, s1: fmsIntKey[key]);
            return true;
        }

        /// <summary>
        /// Get the string value of key from FMS
        /// </summary>
        /// <param name="key">The FSConfigAdapter.StrKey to get from FMS</param>
        /// <param name="value">The value of FSConfigAdapter.StrKey</param>
        /// <returns>true if the value has been gotten from FMS. false otherwise.</returns>
        public bool GetConfigStr(FSConfigAdapter.StrKey key, out string value)
        {
            // value starts as an empty string rather than null when the key is unknown.
            value = "";
            if (!fmsStrKey.ContainsKey(key))
            {
                FSLogger.DebugC("Can't find the fmsStrKey: %s1", s1: FSLogger.GetEnumName(key));
                return false;
            }
            value = system_info.GetCustomString(fmsStrKey[key]);
            FSLogger.DebugC("GetConfigStr key: %s1 / value: %s2", s1: fmsStrKey[key], s2: value);
            return true;
        }

        /// <summary>
        /// This method will initialize the FMS bool key.  It will be called in constructor.
        /// </summary>
        private void InitializeBoolKey()
        {
            // Returns early if the table already exists, so a second call never adds entries
            // again; Dictionary.Add would throw on a duplicate key.
            if (fmsBoolKey != null)
            {
                return;
            }
            fmsBoolKey = new Dictionary<FSConfigAdapter.BoolKey, string>();
            // Each BoolKey may appear only once, since Add throws ArgumentException on a duplicate
            // key and that would abort the constructor.
            fmsBoolKey.Add(FSConfigAdapter.BoolKey.VoiceRecognitionSupported, "com.quavilor/featureconf/voice.voice_recognition_support");
            fmsBoolKey.Add(FSConfigAdapter.BoolKey.PvrSupported, "com.quavilor/featureconf/pvr.pvr_support");
            fmsBoolKey.Add(FSConfigAdapter.BoolKey.AutoMotionPlusSupport, "com.quavilor/featureconf/product.motion_plus_supported");
            fmsBoolKey.Add(FSConfigAdapter.BoolKey.ColorSpaceSupport, "com.quavilor/featureconf/color_space_supported");
            fmsBoolKey.Add(FSConfigAdapter.BoolKey.MultiTaskingSupport, "com.quavilor/featureconf/multitasking_support");
            fmsBoolKey.Add(FSConfigAdapter.BoolKey.MbrSupport, "com.quavilor/featureconf/mbr_support");
            fmsBoolKey.Add(FSConfigAdapter.BoolKey.OneConnectMiniSupport, "com.quavilor/featureconf/one_connect_mini_supported");
            fmsBoolKey.Add(FSConfigAdapter.BoolKey.BtProfileBtSmartRc, "com.quavilor/featureconf/bt_profile_bt_smart_control");
            fmsBoolKey.Add(FSConfigAdapter.BoolKey.HotPlugAutoDetectSupport, "com.quavilor/featureconf/hot_plug_auto_detect_support");
            fmsBoolKey.Add(FSConfigAdapter.BoolKey.SpdifSupport, "com.quavilor/featureconf/spdif_support");
            fmsBoolKey.Add(FSConfigAdapter.BoolKey.CxCoreIrBlasting, "com.quavilor/featureconf/cx_core_ir_blasting");
            fmsBoolKey.Add(FSConfigAdapter.BoolKey.FrameTv, "com.quavilor/featureconf/frame_tv");
            fmsBoolKey.Add(FSConfigAdapter.BoolKey.HdrSupport, "com.quavilor/featureconf/hdr_support");
            fmsBoolKey.Add(FSConfigAdapter.BoolKey.AmbientScreenSupport, "com.quavilor/featureconf/ambient_screen_support");
            fmsBoolKey.Add(FSConfigAdapter.BoolKey.TheWallSupport, "com.quavilor/featureconf/the_wall_support");
            fmsBoolKey.Add(FSConfigAdapter.BoolKey.CxCoreIrOneRemote, "com.quavilor/featureconf/cx_core_ir_one_remote");
            fmsBoolKey.Add(FSConfigAdapter.BoolKey.AnimationSupport, "com.quavilor/featureconf/uifw.support_animation");
            fmsBoolKey.Add(FSConfigAdapter.BoolKey.ConnectionGuideIconSupport, "com.quavilor/featureconf/connectionguide.first_screen_icon_support");
            fmsBoolKey.Add(FSConfigAdapter.BoolKey.TVPlusStandaloneTypeSupport, "com.quavilor/featureconf/tvplus.standalone_type_support");
            fmsBoolKey.Add(FSConfigAdapter.BoolKey.B2bOptionSupport, "com.quavilor/featureconf/product.b2b_option_support");
        }

        /// <summary>
        /// This method will initialize the convertIntToBoolKey (it is mixed int key). It will be called in constructor.
        /// </summary>
        private void InitializeConvertIntToBoolKey()
        {
            if (convertIntToBoolKey != null)
            {
                return;
            }
            // Every BoolKey used as a value here must also be added in InitializeBoolKey, or
            // GetConfigInt returns false for that IntKey.
            convertIntToBoolKey = new Dictionary<FSConfigAdapter.IntKey, FSConfigAdapter.BoolKey>();
            convertIntToBoolKey.Add(FSConfigAdapter.IntKey.VoiceRecognitionSupported, FSConfigAdapter.BoolKey.VoiceRecognitionSupported);
            convertIntToBoolKey.Add(FSConfigAdapter.IntKey.PvrSupported, FSConfigAdapter.BoolKey.PvrSupported);
        }

        /// <summary>
        /// This method will initialize the FMS int key.  It will be called in constructor.
        /// </summary>
        private void InitializeIntKey()
        {
            if (fmsIntKey != null)
            {
                return;
            }
            fmsIntKey = new Dictionary<FSConfigAdapter.IntKey, string>();
            // An IntKey added here and also in convertIntToBoolKey would be shadowed by the bool
            // conversion in GetConfigInt.
            fmsIntKey.Add(FSConfigAdapter.IntKey.PanelResolutionHeight, "com.quavilor/featureconf/panel_resolution_height");
            fmsIntKey.Add(FSConfigAdapter.IntKey.TizenYear, "com.quavilor/featureconf/product.tv_year");
            fmsIntKey.Add(FSConfigAdapter.IntKey.DdrMemorySize, "com.quavilor/featureconf/ddr_memory_size");
            fmsIntKey.Add(FSConfigAdapter.IntKey.NumberOfPreloading, "com.quavilor/featureconf/num_of_preloading");
            fmsIntKey.Add(FSConfigAdapter.IntKey.EdenQuickSetting, "com.quavilor/featureconf/eden_quick_setting");
            fmsIntKey.Add(FSConfigAdapter.IntKey.MrtHpLine, "com.quavilor/featureconf/product.mrt_hp_line");
            fmsIntKey.Add(FSConfigAdapter.IntKey.TvModelType, "com.quavilor/featureconf/tv_model_type");
            fmsIntKey.Add(FSConfigAdapter.IntKey.PerfMode, "com.quavilor/featureconf/bootservice.perf_mode");
            fmsIntKey.Add(FSConfigAdapter.IntKey.TheWallVersion, "com.quavilor/featureconf/the_wall_version");
        }

        /// <summary>
        /// This method will initialize the FMS str key.  It will be called in constructor.
        /// </summary>
        private void InitializeStrKey()
        {
            if (fmsStrKey != null)
            {
                return;
            }
            fmsStrKey = new Dictionary<FSConfigAdapter.StrKey, string>();
            fmsStrKey.Add(FSConfigAdapter.StrKey.Manufacturer, "com.quavilor/featureconf/product.manufacturer");
            fmsStrKey.Add(FSConfigAdapter.StrKey.ThemeType, "com.quavilor/featureconf/uifw.theme_type");
            fmsStrKey.Add(FSConfigAdapter.StrKey.ChipSet, "com.quavilor/featureconf/product.chipset");
        }

    }
}
