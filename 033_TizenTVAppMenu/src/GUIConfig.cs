/*
 * Holds process-wide UI configuration for the menu app as static members. Most values are read
 * lazily from system feature keys or marker files and cached on first access. Null nullable
 * fields, the INVALID image type and an empty device SID each mean "not read yet", so each getter
 * queries the platform at most once after a successful read. Device SID resolution keeps a fixed
 * set of known identifiers and otherwise derives one from further feature keys, falling back to a
 * default. A few plain flags and constants are read or set directly.
 */
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.System;
using Tizen.TV.UIFW.UIConfig;
using System;
using System.IO;

namespace Tizen.TV.App.Menu
{
    internal partial class GUIConfig
    {
        /// <summary>
        /// INVALID is only the "not yet probed" sentinel used by GetImageType. INIT means probing
        /// ran but found no marker file.
        /// </summary>
        public enum E_IMAGE_TYPE
        {
            IMAGE_TYPE_INVALID = (-1),
            IMAGE_TYPE_INIT,
            IMAGE_TYPE_DEBUG,
            IMAGE_TYPE_PERF,
            IMAGE_TYPE_RELEASE,
        }
        public enum VerticalDirection
        {
            None = 0,
            Up,
            Down,
        }
        public static uint longPressedTime = 1000;
        public static readonly int OpacityAnimationIn = 500;
        public static readonly int OpacityAnimationOut = 83;
        private const int THE_WALL_VERSION_MICRO_LED = 2;

        /// <summary>
        /// Lazy cache where null means the size has not been queried yet. Assigning null through
        /// the setter makes the next get query the default window again.
        /// </summary>
        static FLUX.UnitSize window_size = null;
        static public FLUX.UnitSize WindowSize
        {
            get
            {
                if (window_size == null)
                {
                    window_size = FLUX.TVWindow.GetWindowUnitSize(global::Tizen.NUI.Window.Default);
                }
                return window_size;
            }
            set
            {
                window_size = value;
            }
        }

        /// <summary>
        /// Null until the feature key is first read. If that read throws, nothing is cached and the
        /// next get tries again.
        /// </summary>
        static bool? round_corner_support = null;
        static public bool ROUND_CORNER_SUPPORT
        {
            get
            {
                if (!round_corner_support.HasValue)
                {
                    round_corner_support = Config.system_info.GetCustomBoolean("com.quavilor/featureconf/uifw.round_corner_support");
                    FSLogger.InfoC("uifw.round_corner_support : [%s1]", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, round_corner_support.Value ? "T" : "F", null, null, null, null, 9.999999e+06, 9.999999e+06, 9.999999e+06, 9.999999e+06, 9.999999e+06, "ROUND_CORNER_SUPPORT", "/home/abuild/rpmbuild/BUILD/org.tizen.menu-0.0.1/AppMain/src/Common/GUIConfig.cs", 43);
                }
                return round_corner_support.Value;
            }
        }

        private static GUIConfig.E_IMAGE_TYPE m_nImageType = GUIConfig.E_IMAGE_TYPE.IMAGE_TYPE_INVALID;

        private static bool Debug_mode = false;

        /// <summary>
        /// Probes marker files only while the cached value is INVALID. The checks run in the order
        /// release, perf, debug, and each hit overwrites the previous one, so debug beats perf and
        /// perf beats release. For example, having both /etc/perf and /etc/debug gives DEBUG. With
        /// no file present the result is INIT, which is not INVALID, so it is cached as well. The
        /// log line runs on every call.
        /// </summary>
        static public E_IMAGE_TYPE GetImageType()
        {
            if (m_nImageType == E_IMAGE_TYPE.IMAGE_TYPE_INVALID)
            {
                m_nImageType = GUIConfig.E_IMAGE_TYPE.IMAGE_TYPE_INIT;
                if (File.Exists("/etc/release"))
                {
                    m_nImageType = GUIConfig.E_IMAGE_TYPE.IMAGE_TYPE_RELEASE;
                }
                if (File.Exists("/etc/perf"))
                {
                    m_nImageType = GUIConfig.E_IMAGE_TYPE.IMAGE_TYPE_PERF;
                }
                if (File.Exists("/etc/debug"))
                {
                    m_nImageType = GUIConfig.E_IMAGE_TYPE.IMAGE_TYPE_DEBUG;
                }
            }

            FSLogger.InfoC("m_nImageType = %d1", (int)m_nImageType, 9999999L, 9999999L, 9999999L, 9999999L, null, null, null, null, null, 9.999999e+06, 9.999999e+06, 9.999999e+06, 9.999999e+06, 9.999999e+06, "GetImageType", "/home/abuild/rpmbuild/BUILD/org.tizen.menu-0.0.1/AppMain/src/Common/GUIConfig.cs", 76);
            return m_nImageType;
        }

        static public bool DebugMode
        {
            get
            {
                return Debug_mode;
            }
            set
            {
                Debug_mode = value;
            }
        }

        /// <summary>
        /// A null or empty path returns without loading. Otherwise the JSON file is loaded into the
        /// shared ColorChipTable instance.
        /// </summary>
        static public void RegisterColorChipTable(string jsonFilePath)
        {
            if (string.IsNullOrEmpty(jsonFilePath))
            {
                return;
            }
            ColorChipTable.Instance.UpdateColorChipTable(jsonFilePath);
        }

        static bool? projectorSettingVisible = null;

        /// <summary>
        /// The setting is visible when the engine-type key is above zero: 0 or -1 hides it and 1
        /// shows it. If an exception is thrown, the error is logged and false is returned without
        /// caching, so the key is read again on the next get.
        /// </summary>
        static public bool ProjectorSettingVisible
        {
            get
            {
                try
                {
                    if (!projectorSettingVisible.HasValue)
                    {
                        var engineType = Config.system_info.GetCustomInt("com.quavilor/featureconf/projector.engine_type");
                        projectorSettingVisible = engineType > 0;

                        FSLogger.Debug($"engine Type {engineType} ProjectorSettingVisible {projectorSettingVisible}", "ProjectorSettingVisible", "/home/abuild/rpmbuild/BUILD/org.tizen.menu-0.0.1/AppMain/src/Common/GUIConfig.cs", 120);
                    }
                    return projectorSettingVisible.Value;
                }
                catch (Exception e)
                {
                    FSLogger.Error(e, "ProjectorSettingVisible", "/home/abuild/rpmbuild/BUILD/org.tizen.menu-0.0.1/AppMain/src/Common/GUIConfig.cs", 127);
                }
                return false;
            }
        }

        /// <summary>
        /// The icon is chosen from the high-contrast flag on every call, so a flag change applies
        /// the next time this is called.
        /// </summary>
        static public string GetCheckImageResource()
        {
            if (!CommonFlag.HighContrastFlag)
            {
                return DB.PATH_ROOT + "shared/res/check.svg";
            }
            else
            {
                return DB.PATH_ROOT + "shared/res/check_highcontrast.svg";
            }
        }

        static private bool supportAnimation = !FSSystemProperty.IsTizenLite;
        static public bool SupportAnimation
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Captured once during type initialization, so later changes to the system property are
        /// not seen here.
        /// </summary>
        static private bool isTizenLite = FSSystemProperty.IsTizenLite;
        static public bool IsTizenLite
        {
            get
            {
                return isTizenLite;
            }
        }

        /// <summary>
        /// An empty string marks "not resolved". Every path through InitDeviceID that finishes
        /// assigns a non-empty value, so resolution runs only once.
        /// </summary>
        static string deviceSID = string.Empty;
        private static readonly string defaultDeviceSID = "REP.DEVICE.SCREEN";
        static private void InitDeviceID()
        {
            if (!string.IsNullOrEmpty(deviceSID))
            {
                return;
            }
            FSLogger.Info("SystemConfig:Init", "InitDeviceID", "/home/abuild/rpmbuild/BUILD/org.tizen.menu-0.0.1/AppMain/src/Common/GUIConfig.cs", 175);
            try
            {
                deviceSID = Config.system_info.GetCustomString("com.quavilor/featureconf/product.device_sid");
                FSLogger.Info("product.device_sid:"+ deviceSID, "InitDeviceID", "/home/abuild/rpmbuild/BUILD/org.tizen.menu-0.0.1/AppMain/src/Common/GUIConfig.cs", 179);
                // Only the nine listed identifiers are kept as read. Anything else, including null
                // or empty, is replaced in this order: a wall version equal to
                // THE_WALL_VERSION_MICRO_LED gives micro LED, else projector support gives
                // projector, else the default. Exceptions from any of these reads are caught below
                // and also yield the default.
                if (deviceSID != "REP.DEVICE.SMART.MONITOR" &&
                    deviceSID != "REP.DEVICE.MONITOR" &&
                    deviceSID != "REP.DEVICE.ODYSSEY.ARK" &&
                    deviceSID != "REP.DEVICE.PROJECTOR" &&
                    deviceSID != "REP.DEVICE.TV" &&
                    deviceSID != "REP.DEVICE.SIGNAGE" &&
                    deviceSID != "REP.DEVICE.MICRO.LED" &&
                    deviceSID != "REP.DEVICE.FLIP" &&
                    deviceSID != "REP.DEVICE.QUAVILOR.KIOSK")
                {
                    if (Config.system_info.GetCustomInt("com.quavilor/featureconf/the_wall_version") == THE_WALL_VERSION_MICRO_LED)
                    {
                        deviceSID = "REP.DEVICE.MICRO.LED";
                    }
                    else if (Config.system_info.GetCustomBoolean("com.quavilor/featureconf/projector_feature_support"))
                    {
                        deviceSID = "REP.DEVICE.PROJECTOR";
                    }
                    else
                    {
                        deviceSID = defaultDeviceSID;
                    }
                }
            }
            catch (Exception e)
            {
                FSLogger.Error(e.ToString(), "InitDeviceID", "/home/abuild/rpmbuild/BUILD/org.tizen.menu-0.0.1/AppMain/src/Common/GUIConfig.cs", 201);
                deviceSID = defaultDeviceSID;
            }
        }
        /// <summary>
        /// Resolves the identifier on the first get and returns the cached value on later gets.
        /// </summary>
        static public string DeviceSID
        {
            get
            {
                InitDeviceID();
                return deviceSID;
            }
        }
    }
}
