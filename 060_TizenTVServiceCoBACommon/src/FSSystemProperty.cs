/*
 * Answers device and product questions for the rest of the program. It reads each value once from
 * the configuration adapter, a system_info feature key, a vconf key or a marker file, and keeps
 * the answer in a private static field. Most getters follow one pattern: the cache field starts as
 * null, the first read queries the source, logs the value and stores it, and later reads return
 * the stored value without querying again. Where a getter catches an exception it returns a fixed
 * fallback and usually leaves the cache unset, so the next read tries the source again. IsMLED
 * depends on TheWallVersion, and IsDebugMode and IsDevelopMode depend on IsSdkEmulator;
 * IsEdenProfile is the only value set from outside rather than read from the system.
 */
using System;
using System.Globalization;
using System.IO;

using Tizen.Applications;
using Tizen.TV.Service.ContentService;
using Tizen.TV.System;
using Tizen.TV.System.Config;

namespace Tizen.TV.Service.CoBA.Common
{
    /// <summary>
    /// This class is to get static value about configuration.
    /// </summary>
    public static class FSSystemProperty
    {
        /// <summary> Image Resolution.</summary>
        public enum ImageResolution
        {
            /// <summary>
            /// Image2K is 0 and Image4K is 1. Every alias below is assigned one of the first three
            /// members, so a value named in any of these ways compares equal to the member it
            /// points at.
            /// </summary>
            Image2K,
            Image4K,
            // The names the home resources (037) compare with.
            K2 = Image2K,
            K4 = Image4K,
            // 010: the names the recent tile compares with (the 720 set has no images of its own).
            Image720,
            /// <summary>
            /// Because aliases share numbers with the main members, comparing values works
            /// whichever name was used. Text produced from such a value is not tied to one
            /// particular name.
            /// </summary>
            Resolution1080 = Image2K,
            Resolution720 = Image720,
            // The names the home app (005) uses.
            EUHD = Image4K,
            _4K = Image4K,
        };
        /// <summary>The names callers compare Resolution with: HD is the 2K image set, UHD the 4K one.</summary>
        public static class Resolutions
        {
            /// <summary>
            /// These are constants of the enum type, so HD equals K2 and Resolution1080, and UHD
            /// equals K4, EUHD and _4K in any comparison.
            /// </summary>
            public const ImageResolution HD = ImageResolution.Image2K;
            public const ImageResolution UHD = ImageResolution.Image4K;
        }
        /// <summary> Check if Tizen Lite.</summary>
        public static bool IsTizenLite
        {
            get
            {
                // There is no try block, so an exception from the adapter reaches the caller and
                // leaves the cache null.
                if (isTizenLite == null)
                {
                    int platform = 0;

                    FSConfigAdapter.GetInstance().GetConfigInt(
                        FSConfigAdapter.IntKey.PlatformSmartType, out platform);
                    // The raw int is cast straight to the enum. Only the CPP member makes the
                    // result true; any other number, including one with no enum name, gives false.
                    SystemInfoPlatformTypeE result = (SystemInfoPlatformTypeE)platform;
                    FSLogger.DebugC("PlatformSmartType: (%d1) %s1", platform, s1: FSLogger.GetEnumName(result));
                    isTizenLite = (result == SystemInfoPlatformTypeE.CPP);
                }
                return (bool)isTizenLite;
            }
        }

        /// <summary>Check if animation is supported.</summary>
        public static bool IsAnimationSupport
        {
            get
            {
                if (isAnimationSupport == null)
                {
                    bool value = false;
                    FSConfigAdapter.GetInstance().GetConfigBool(
                        FSConfigAdapter.BoolKey.AnimationSupport, out value);
                    FSLogger.DebugC("AnimationSupport?: %s1", s1: value ? "T" : "F");
                    // The value is cached whatever the adapter wrote, so a false from the first
                    // read stays false for every later read.
                    isAnimationSupport = value;
                }
                return (bool)isAnimationSupport;
            }
        }
        /// <summary>Check if Premium thememode.</summary>
        public static bool IsPremiumAnimationSupport
        {
            get
            {
                if (isPremiumAnimationSupport == null)
                {
                    string themeType = null;
                    FSConfigAdapter.GetInstance().GetConfigStr(
                        FSConfigAdapter.StrKey.ThemeType, out themeType);
                    FSLogger.DebugC("themetype?: %s1", s1: themeType);
                    // The match is exact and case-sensitive: "premium" gives true, while
                    // "Premium", null or an empty string give false. The IsNullOrEmpty test runs
                    // first so that a null themeType never reaches Equals.
                    if (!String.IsNullOrEmpty(themeType) && themeType.Equals("premium"))
                    {
                        isPremiumAnimationSupport = true;
                    }
                    else
                    {
                        isPremiumAnimationSupport = false;
                    }
                }
                return (bool)isPremiumAnimationSupport;
            }
        }
        
        /// <summary> Check host has emulator or not.</summary>
        public static bool IsSdkEmulator
        {
            get
            {
                if (isSdkEmulator == null)
                {
                    int sdkemul = 0;
                    // Only the value 1 under this vconf key counts as an emulator; 0 or any other
                    // number gives false.
                    Tizen.TV.System.Vconf.GetInt("db/sdk/emulator", out sdkemul);
                    isSdkEmulator = (sdkemul == 1);
                }
                return (bool)isSdkEmulator;
            }
        }
        /// <summary> Check if TV is in debug mode.</summary>
        public static bool IsDebugMode
        {
            get
            {
                // isDebugMode is an int with three states rather than a bool?: -1 means not yet
                // checked, 0 means false and 1 means true.
                if (isDebugMode == -1)
                {
                    // On the emulator the marker file is not examined, and false is cached at
                    // once.
                    if (IsSdkEmulator)
                    {
                        isDebugMode = 0;
                        return false;
                    }
                    else
                    {
                        try
                        {
                            // Debug mode depends only on whether the marker file exists; its
                            // contents are not read. FileInfo.Exists reports a missing file as
                            // false rather than throwing.
                            FileInfo f = new FileInfo("/etc/debug");
                            if (f.Exists)
                            {
                                isDebugMode = 1;
                            }
                            else
                            {
                                isDebugMode = 0;
                            }
                            return isDebugMode == 1;
                        }
                        catch (Exception)
                        {
                            // A failure here returns false but leaves isDebugMode at -1, so the
                            // next read probes the file again.
                            return false;
                        }
                    }
                }
                else
                {
                    return isDebugMode == 1;
                }
            }
        }
        /// <summary> Check if TV is in develop mode.</summary>
        public static bool IsDevelopMode
        {
            get
            {
                if (isDevelopMode == -1)
                {
                    if (IsSdkEmulator)
                    {
                        isDevelopMode = 0;
                        return false;
                    }
                    else
                    {
                        try
                        {
                            FileInfo release = new FileInfo("/etc/release");
                            FileInfo demo = new FileInfo("/etc/demo");
                            // Develop mode is on only when neither /etc/release nor /etc/demo
                            // exists. For example, with only /etc/demo present the field becomes 0
                            // (false); with both absent it becomes 1 (true).
                            if (release.Exists || demo.Exists)
                            {
                                isDevelopMode = 0;
                            }
                            else
                            {
                                isDevelopMode = 1;
                            }
                            FSLogger.DebugC("isDevelopMode = %d1", isDevelopMode);
                            return isDevelopMode == 1;
                        }
                        catch (Exception e)
                        {
                            FSLogger.InfoC("Exception: %s1", s1: e.Message);
                            // Unlike IsDebugMode, a failure here caches 1, so develop mode stays
                            // on for later reads without probing the files again.
                            isDevelopMode = 1;
                            return true;
                        }
                    }
                }
                else
                {
                    return isDevelopMode == 1;
                }
            }
        }

        /// <summary> Check if it is thewall product. </summary>
        public static bool IsTheWall
        {
            get
            {
                try {
                    // The whole lookup sits inside the try. If it throws, false is returned and
                    // isTheWall stays null, so the next read queries the adapter again.
                    if (isTheWall == null)
                    {
                        bool value = false;
                        FSConfigAdapter.GetInstance().GetConfigBool(
                        FSConfigAdapter.BoolKey.TheWallSupport, out value);
                        FSLogger.DebugC("TheWall?: %s1", s1: value ? "T" : "F");
                        isTheWall = value;
                    }
                    return (bool)isTheWall;
                }
                catch (Exception e)
                {
                    FSLogger.InfoC("Exception: %s1", s1: e.Message);
                }
                return false;
            }
        }

        /// <summary> Get settle resolution type of TV. </summary>
        public static ImageResolution Resolution
        {
            get
            {
                try
                {
                    if (resolution == null)
                    {
                        int width = system_info.GetCustomInt("com.quavilor/featureconf/graphics.max_resolution_width");
                        int height = system_info.GetCustomInt("com.quavilor/featureconf/graphics.max_resolution_height");
                        FSLogger.DebugC("width:%d1, height:%d2", width, height);
                        // Only these two exact pairs select the 4K set; the second pair is the
                        // first with width and height swapped. For example, 1920x1080, 2560x1440
                        // or any 720-high panel all give Image2K, so this getter never returns
                        // Image720. Is720pModel is the separate check for that height.
                        if ((width == 3840 && height == 2160) ||    // noQ
                        (width == 2160 && height == 3840))          // Smart Monitor
                        {
                            resolution = ImageResolution.Image4K;
                        }
                        else
                        {
                            resolution = ImageResolution.Image2K;
                        }
                    }
                    return (ImageResolution)resolution;
                }
                catch (Exception e)
                {
                    FSLogger.InfoC("Exception: %s1", s1: e.Message);
                }
                // After an exception the 2K set is returned, but nothing is cached, so the next
                // read queries the sizes again.
                return ImageResolution.Image2K;
            }
        }

        /// <summary> Check if the TV is in perf mode. </summary>
        public static bool IsPerfMode
        {
            get
            {
                try
                {
                    if (isPerfMode == null)
                    {
                        // Only the presence of /etc/perf counts. The result is cached, so a file
                        // created after the first read is not seen by this process.
                        isPerfMode = File.Exists("/etc/perf");
                    }
                    return (bool)isPerfMode;
                }
                catch (Exception ex)
                {
                    FSLogger.DebugC("MESSAGE : %s1", s1: ex.Message);
                }
                return false;
            }
        }

        /// <summary> Get version information in float. </summary>
        public static float TizenVersion
        {
            get
            {
                try
                {
                    if (tizenVersion == null)
                    {
                        string versionString = null;
                        FSConfigAdapter.GetInstance().GetConfigStr(
                            FSConfigAdapter.StrKey.TizenVersion, out versionString);
                        FSLogger.DebugC("versionString: %s1", s1: versionString);
                        // CurrentCulture is cloned because the shared culture object may be
                        // read-only. Changing only the copy leaves formatting elsewhere in the
                        // process untouched.
                        CultureInfo cInfo = (CultureInfo)CultureInfo.CurrentCulture.Clone();
                        cInfo.NumberFormat.CurrencyDecimalSeparator = ".";
                        // In a culture whose decimal separator is '.', a string such as "6.5"
                        // parses to 6.5f and is cached. A null or unparsable string makes
                        // float.Parse throw; the catch then returns 4.0f and tizenVersion stays
                        // null, so later reads retry the parse.
                        tizenVersion = float.Parse(versionString, NumberStyles.Any, cInfo);
                        FSLogger.DebugC("tizenVersion: %f1", f1: (float)tizenVersion);
                    }
                    return (float)tizenVersion;
                }
                catch (Exception ex)
                {
                    FSLogger.Exception(ex);
                }
                return 4.0f;
            }
        }

        /// <summary> Get information of chipset. </summary>
        public static string Chipset
        {
            get
            {
                try
                {
                    // The cache test is on null or empty rather than on null alone, so an empty
                    // string from the adapter is fetched again on every read. The adapter writes
                    // straight into the cache field through the out argument.
                    if (string.IsNullOrEmpty(chipset))
                    {
                        FSConfigAdapter.GetInstance().GetConfigStr(
                            FSConfigAdapter.StrKey.ChipSet, out chipset);
                        FSLogger.DebugC("Chipset:%s1", s1: chipset);
                    }
                    return chipset;
                }
                catch (Exception ex)
                {
                    FSLogger.Error(ex);
                }
                return "";
            }
        }

        /// <summary> Get year information of TV. </summary>
        public static string TizenYear
        {
            get
            {
                try
                {
                    if (string.IsNullOrEmpty(tizenYear))
                    {
                        int tvYear = 0;
                        FSConfigAdapter.GetInstance().GetConfigInt(
                            FSConfigAdapter.IntKey.TizenYear, out tvYear);
                        FSLogger.DebugC("TvYear:%d1", tvYear);
                        // The int is stored as text. A year of 0 from the adapter becomes "0",
                        // which is not empty and therefore stays cached. The "18" below is
                        // returned only when an exception is thrown, and it is not cached.
                        tizenYear = tvYear.ToString();
                    }
                    return tizenYear;
                }
                catch (Exception ex)
                {
                    FSLogger.Error(ex);
                }
                return "18";
            }
        }

        /// <summary> Get supporting tuner number of TV. </summary>
        public static int NumberOfTuner
        {
            get
            {
                try
                {
                    if (numberOfTuner == null)
                    {
                        int number_of_tuner = 0;
                        FSConfigAdapter.GetInstance().GetConfigInt(
                            FSConfigAdapter.IntKey.NumberOfTuner, out number_of_tuner);

                        // The count is cached whatever the adapter returned. A stored 0 looks the
                        // same to callers as the 0 returned after an exception, which is not
                        // cached.
                        numberOfTuner = number_of_tuner;
                        FSLogger.DebugC("numberOfTuner: %d1", number_of_tuner);
                    }
                    return (int)numberOfTuner;
                }
                catch (Exception ex)
                {
                    FSLogger.Exception(ex);
                }
                return 0;
            }
        }

        /// <summary> Check if it is projector product. </summary>
        public static bool IsProjector
        {
            get
            {
                try
                {
                    if (isProjector == null)
                    {
                        // The flag goes straight into the nullable cache. If the lookup throws,
                        // false is returned and isProjector stays null.
                        isProjector = system_info.GetCustomBoolean(
                            "com.quavilor/featureconf/projector_feature_support");
                        FSLogger.DebugC("Projector?: %s1", s1: (bool)isProjector ? "T" : "F");
                    }
                    return (bool)isProjector;
                }
                catch (Exception ex)
                {
                    FSLogger.InfoC("Exception: %s1", s1: ex.Message);
                }
                return false;
            }
        }

        /// <summary> Check if it is portland product. </summary>
        public static bool IsPortland
        {
            get
            {
                try
                {
                    // The && short-circuits, so the accessory key is read only when rotation is
                    // supported. For example, rotation true with accessory false gives true;
                    // rotation true with accessory true gives false; rotation false gives false
                    // without reading the second key.
                    if (isPortland == null)
                    {
                        // In order to keep backward compatability,
                        // PortLand (Rotation & Detatch) means (Rotation=True && Detached=False)
                        isPortland = system_info.GetCustomBoolean("com.quavilor/featureconf/display_rotator_supported")
                            && !system_info.GetCustomBoolean("com.quavilor/featureconf/product.rotation_accessory_support");
                        FSLogger.DebugC("Portland?: %s1", s1: (bool)isPortland ? "T" : "F");
                    }
                    return (bool)isPortland;
                }
                catch (Exception ex)
                {
                    FSLogger.InfoC("Exception: %s1", s1: ex.Message);
                }
                return false;
            }
        }

        /// <summary> Check if it is classic Smart Monitor product. </summary>
        public static bool IsSmartMonitor
        {
            get
            {
                try
                {
                    if (isSmartMonitor == null)
                    {
                        // This follows the same pattern: the first successful lookup is cached,
                        // and a failure returns false without caching.
                        isSmartMonitor = system_info.GetCustomBoolean(
                            "com.quavilor/featureconf/product.smart_monitor_feature_support");
                        FSLogger.DebugC("SmartMonitor?: %s1", s1: (bool)isSmartMonitor ? "T" : "F");
                    }
                    return (bool)isSmartMonitor;
                }
                catch (Exception ex)
                {
                    FSLogger.InfoC("Exception: %s1", s1: ex.Message);
                }
                return false;
            }
        }

        /// <summary> Check if it is Micro MLED. </summary>
        public static bool IsMLED
        {
            get
            {
                try
                {
                    if (isMLED == null)
                    {
                        // TheWallVersion catches its own failures and returns 0 instead of
                        // throwing. In that case false is cached here and is never recomputed,
                        // even if a later TheWallVersion read succeeds.
                        isMLED = TheWallVersion == 2; // MicroMLED has version 2
                        FSLogger.DebugC("Micro MLED?: %s1", s1: (bool)isMLED ? "T" : "F");
                    }
                    return (bool)isMLED;
                }
                catch (Exception ex)
                {
                    FSLogger.InfoC("Exception: %s1", s1: ex.Message);
                }
                return false;
            }
        }

        /// <summary> Check if it is Eden profile/mode. </summary>
        public static bool IsEdenProfile
        {
            // The value is not read from the system. It is whatever was last assigned through the
            // setter, false until then, and every read logs it.
            get {
                FSLogger.DebugC("IsEdenProfile : %s1", s1: edenMode ? "T" : "F");
                return edenMode;
            }
            set {
                edenMode = value;
            }
        }

        /// <summary> Check The Wall's version.</summary>
        public static int TheWallVersion
        {
            get
            {
                try {
                    // The version is cached as read. For example, a value of 2 makes IsMLED true,
                    // and any other value makes it false.
                    if (theWallVersion == null)
                    {
                        int theWallversion = 0;
                        FSConfigAdapter.GetInstance().GetConfigInt(
                          FSConfigAdapter.IntKey.TheWallVersion, out theWallversion);
                        theWallVersion = theWallversion;
                        FSLogger.DebugC("theWallVersion: %d1", (int)theWallVersion);
                    }
                    return (int)theWallVersion;
                }
                catch (Exception e)
                {
                    FSLogger.InfoC("Exception: %s1", s1: e.Message);
                }
                return 0;
            }
        }

        /// <summary>Check if it is LightHome product.</summary>
        public static bool IsLightHome
        {
            get
            {
                try
                {
                    if (isLightHome == null)
                    {
                        // The first successful lookup is cached. An exception returns false and
                        // leaves isLightHome null, so the next read queries the key again.
                        isLightHome = system_info.GetCustomBoolean("com.quavilor/featureconf/luxo.lighthome_support");
                        FSLogger.ErrorC("IsLightHome?: %s1", s1: (bool)isLightHome ? "T" : "F");
                    }
                    return (bool)isLightHome;
                }
                catch (Exception e)
                {
                    FSLogger.InfoC("Exception: %s1", s1: e.Message);
                }

                return false;
            }
        }

        /// <summary> Check if it is TVPLUS product. </summary>
        public static bool IsTVPLUSSupport
        {
            get
            {
                try
                {
                    if (isTVPLUSSupport == null)
                    {
                        // This uses the same lazy pattern, with false returned and nothing cached
                        // when the lookup throws.
                        isTVPLUSSupport = system_info.GetCustomBoolean("com.quavilor/featureconf/product.tvplus_support");
                        FSLogger.InfoC("IsTVPLUSSupport?: %s1", s1: (bool)isTVPLUSSupport ? "T" : "F");
                    }
                    return (bool)isTVPLUSSupport;
                }
                catch (Exception e)
                {
                    FSLogger.ErrorC("Exception: %s1", s1: e.Message);
                }

                return false;
            }
        }

        /// <summary>Check if it is TVtoLuxo product.</summary>
        public static bool IsTVtoLuxo
        {
            get
            {
                try
                {
                    if (isTVtoLuxo == null)
                    {
                        // This uses the same lazy pattern, with false returned and nothing cached
                        // when the lookup throws.
                        isTVtoLuxo = system_info.GetCustomBoolean("com.quavilor/featureconf/mirroring.tv_to_luxo_support");
                        FSLogger.ErrorC("IsTVtoLuxo?: %s1", s1: (bool)isTVtoLuxo ? "T" : "F");
                    }
                    return (bool)isTVtoLuxo;
                }
                catch (Exception e)
                {
                    FSLogger.InfoC("Exception: %s1", s1: e.Message);
                }

                return false;
            }
        }

        /// <summary>Check if Context Aware Support TV .</summary>
        public static bool IsContextAwareSupport
        {
            get
            {
                try
                {
                    if (isContextAwareSupport == null)
                    {
                        // This uses the same lazy pattern, with false returned and nothing cached
                        // when the lookup throws.
                        isContextAwareSupport = system_info.GetCustomBoolean("com.quavilor/featureconf/contextaware.service_enable");
                        FSLogger.InfoC("IsContextAwareSupport?: %s1", s1: (bool)isContextAwareSupport ? "T" : "F");
                    }
                    return (bool)isContextAwareSupport;
                }
                catch (Exception e)
                {
                    FSLogger.ErrorC("Exception: %s1", s1: e.Message);
                }

                return false;
            }
        }

        /// <summary>Check if it is Android TV product.</summary>
        public static bool IsAndroidTV
        {
            get
            {
                try
                {
                    if (isAndroid == null)
                    {
                        // The result is cached in isAndroid, which is named differently from the
                        // property. A failure returns false and leaves that field null.
                        isAndroid = system_info.GetCustomBoolean("com.quavilor/featureconf/android_on_tizen.support");
                        FSLogger.ErrorC("isAndroid?: %s1", s1: (bool)isAndroid ? "T" : "F");
                    }
                    return (bool)isAndroid;
                }
                catch (Exception e)
                {
                    FSLogger.InfoC("Exception: %s1", s1: e.Message);
                }
                return false;
            }
        }

        /// <summary>Check if it is Auto Detection OOBE support.</summary>
        public static bool IsAutoDetectionOOBESupport
        {
            get
            {
                try
                {
                    if (isAutoDetectionOOBESupport == null)
                    {
                        // If this lookup throws, the getter returns true rather than false, and
                        // the cache stays null so the next read tries again.
                        bool autoDetection = system_info.GetCustomBoolean("com.quavilor/featureconf/autodetection.mvpd_support");
                        FSLogger.DebugC("[autodetection.mvpd_support|%s1]", s1: autoDetection ? "T" : "F");
                        isAutoDetectionOOBESupport = autoDetection;
                    }
                }
                catch (Exception e)
                {
                    FSLogger.ErrorC("Exception:[IsAutoDetectionOOBESupport] - %s1", s1: e.Message);
                    return true;
                }
                // The return sits after the try. It is reached only when the field has been
                // filled, on this read or an earlier one.
                return (bool)isAutoDetectionOOBESupport;
            }
        }

        /// <summary>Check if it is unpluged source display support.</summary>
        public static bool IsUnpluggedSourceDisplayed
        {
            get
            {
                try
                {
                    if (isUnpluggedSourceDisplayed == null)
                    {
                        // As with IsAutoDetectionOOBESupport, a failed lookup returns true and
                        // leaves the cache null.
                        bool isDisplayed = system_info.GetCustomBoolean("com.quavilor/featureconf/sourceservice.display_unplugged_source");
                        FSLogger.DebugC("[sourceservice.display_unplugged_source|%s1]", s1: isDisplayed ? "T" : "F");
                        isUnpluggedSourceDisplayed = isDisplayed;
                    }
                }
                catch (Exception e)
                {
                    FSLogger.ErrorC("Exception:[IsUnpluggedSourceDisplayed] - %s1", s1: e.Message);
                    return true;
                }
                return (bool)isUnpluggedSourceDisplayed;
            }
        }

        /// <summary> Check if it is Signage TV .</summary>
        public static bool IsSignage
        {
            get
            {
                try
                {
                    if (isSignage == null)
                    {
                        // Signage needs both conditions: a product type of exactly 4 and no iwb
                        // support. For example, type 4 with iwb true gives false, and any other
                        // type gives false whatever iwb is. A failed lookup returns true and
                        // caches nothing.
                        int productType = system_info.GetCustomInt("com.quavilor/featureconf/product.product_type");
                        bool isIWB = system_info.GetCustomBoolean("com.quavilor/featureconf/iwb_support");
                        FSLogger.DebugC("[product.product_type|%d1][iwb_support|%s1]", productType, s1: isIWB ? "T" : "F");
                        isSignage = (productType == 4 && !isIWB);
                    }
                }
                catch (Exception e)
                {
                    FSLogger.ErrorC("Exception:[IsSignage] - %s1", s1: e.Message);
                    return true;
                }
                return (bool)isSignage;
            }
        }

        /// <summary> Check if it is eden for B2B TV. </summary>
        public static bool IsEdenForB2BTV
        {
            get
            {
                try
                {
                    if (isEdenForB2BTV == null)
                    {
                        // The first successful lookup is cached. An exception returns false and
                        // leaves the field null.
                        isEdenForB2BTV = system_info.GetCustomBoolean("com.quavilor/featureconf/ep.eden_for_b2btv.support");
                        FSLogger.ErrorC("isEdenForB2BTV?: %s1", s1: (bool)isEdenForB2BTV ? "T" : "F");
                    }
                    return (bool)isEdenForB2BTV;
                }
                catch (Exception e)
                {
                    FSLogger.ErrorC("Exception:[isEdenForB2BTV] - %s1", s1: e.Message);
                }

                return false;
            }
        }

        /// <summary> Check if it supports b2b option. </summary>
        public static bool IsB2BSupport
        {
            get
            {
                try
                {
                    if (isB2BSupport == null)
                    {
                        // The first successful lookup is cached. An exception returns false and
                        // leaves the field null.
                        isB2BSupport = system_info.GetCustomBoolean("com.quavilor/featureconf/product.b2b_option_support");
                        FSLogger.ErrorC("isB2bSupport: %s1", s1: (bool)isB2BSupport ? "T" : "F");
                    }
                    return (bool)isB2BSupport;
                }
                catch (Exception e)
                {
                    FSLogger.ErrorC("Exception:[isB2bSupport] - %s1", s1: e.Message);
                }

                return false;
            }
        }

        /// <summary> Check if it is Downloadable services support .</summary>
        public static bool IsAppDownloadable
        {
            get
            {
                try
                {
                    if (isAppDownloadable == null)
                    {
                        // This reads a named SystemInfoKeye key rather than a custom feature path,
                        // and it is cached like the others.
                        isAppDownloadable = system_info.GetBoolean(SystemInfoKeye.DirectoryAppDownloadSupport);
                        FSLogger.ErrorC("isAppDownloadable: %s1", s1: (bool)isAppDownloadable ? "T" : "F");
                    }
                    return (bool)isAppDownloadable;
                }
                catch (Exception e)
                {
                    FSLogger.ErrorC("Exception:[isAppDownloadable] - %s1", s1: e.Message);
                }

                return false;
            }
        }

        /// <summary> Check if Visual Controller Supported Or Not.</summary>
        public static bool IsVisualControllerSupport
        {
            get
            {
                // Here the null test sits outside the try, so only the lookup itself is guarded. A
                // failure returns true and leaves the cache null.
                if (isVisualControllerSupport == null)
                {
                    try
                    {
                        bool isDisplayed = system_info.GetCustomBoolean("com.quavilor/featureconf/multiview.visual_controller_support");
                        FSLogger.DebugC("[multiview.visual_controller_support|%s1]", s1: isDisplayed ? "T" : "F");
                        isVisualControllerSupport = isDisplayed;
                    }
                    catch (Exception e)
                    {
                        FSLogger.ErrorC("Exception:[IsVisualControllerSupport] - %s1", s1: e.Message);
                        return true;
                    }
                }
                return (bool)isVisualControllerSupport;
            }
        }

        /// <summary>Check if it is BizTV product.</summary>
        public static bool IsBizTV
        {
            get
            {
                try
                {
                    if (isBizTV == null)
                    {
                        // A failure here returns false, unlike the true fallback of IsSignage and
                        // the source-display getters.
                        bool isDisplayed = system_info.GetCustomBoolean("com.quavilor/featureconf/biz_tv");
                        FSLogger.ErrorC("isBizTV ?: %s1", s1: (bool)isDisplayed ? "T" : "F");
                        isBizTV = isDisplayed;
                    }
                }
                catch (Exception e)
                {
                    FSLogger.ErrorC("Exception:[IsBizTV] - %s1", s1: e.Message);
                    return false;
                }
                return (bool)isBizTV;
            }
        }
        /// <summary>Check if it is Ark product.</summary>
        public static bool IsArk
        {
            get
            {
                // An empty line is logged on every read, whether the value is cached or not.
                FSLogger.ErrorC("");
                // There is no try block, so an exception from the lookup reaches the caller and
                // isArk stays null.
                if (isArk == null)
                {
                    isArk = system_info.GetCustomBoolean("com.quavilor/featureconf/product.is_game_screen_monitor");
                    FSLogger.ErrorC("isArk : %s1", s1: (bool)isArk ? "T" : "F");
                }
                return (bool)isArk;
            }
        }
        
        /// <summary> Check if it is China TV. </summary>
        public static bool IsChinaTV
        {
            get
            {
                try
                {
                    if (isChinaTV == null)
                    {
                        // The model code must equal "CHI_DTV" exactly, using ordinal and
                        // case-sensitive ==. Any other code, including null, gives false.
                        string modelName = system_info.GetString(SystemInfoKeye.ModelCode);
                        if (modelName == "CHI_DTV")
                        {
                            isChinaTV = true;
                        }
                        else
                        {
                            isChinaTV = false;
                        }
                        FSLogger.DebugC("isChinaTV?: %s1", s1: (bool)isChinaTV ? "T" : "F");
                    }

                    return (bool)isChinaTV;
                }
                catch (Exception e)
                {
                    FSLogger.InfoC("Exception: %s1", s1: e.Message);
                }
                return false;
            }
        }

        // topmenu wrapper mode check
        internal static bool IsSidebarMode
        {
            get
            {
                if (sidebarMode == null)
                {
                    // The path is joined by plain concatenation with no separator added before
                    // "shared/res/", so it relies on PATH_ROOT ending in one. Only whether the
                    // file exists is checked, not its contents.
                    string path = DB.PATH_ROOT + "shared/res/" + "SidebarMode";
                    sidebarMode = File.Exists(path);
                    FSLogger.ErrorC("SidebarMode : %s1", s1: (bool)sidebarMode ? "T" : "F");
                }
                return (bool)sidebarMode;
            }
        }
 
        /// <summary> Check if it is 720p Model. </summary>
        public static bool Is720pModel
        {
            get
            {
                try
                {
                    if (is720pModel == null)
                    {
                        // This reads the physical height key, not the max_resolution keys that
                        // Resolution uses. For example, a height of 720 gives true, and 1080 or
                        // 2160 give false.
                        int height = system_info.GetCustomInt("com.quavilor/featureconf/graphics.physical_resolution_height");
                        FSLogger.DebugC("height:%d1", height);
                        if (height == 720) // 720p
                        {
                            is720pModel = true;
                        }
                        else
                        {
                            is720pModel = false;
                        }
                    }
                    // This log sits outside the cache check, so it runs on every read, not only
                    // the first.
                    FSLogger.DebugC("is720pModel?: %s1", s1: (bool)is720pModel ? "T" : "F");
                    return (bool)is720pModel;
                }
                catch (Exception e)
                {
                    FSLogger.InfoC("Exception: %s1", s1: e.Message);
                }
                return false;
            }
        }

        /// <summary>
        /// These are the caches for the getters above; null means not yet read. No getter clears a
        /// field once it is filled, so most values are fixed after the first successful read.
        /// </summary>
        private static bool? isTizenLite = null;
        private static bool? isAnimationSupport = null;
        private static bool? isPremiumAnimationSupport = null;
        private static bool? isSdkEmulator = null;
        /// <summary>
        /// Uses -1 as the not-yet-checked sentinel instead of null; 0 and 1 are the cached answers,
        /// and IsDevelopMode uses the same scheme.
        /// </summary>
        private static int isDebugMode = -1;
        private static int isDevelopMode = -1;
        private static bool? isTheWall = null;
        private static ImageResolution? resolution = null;
        private static bool? isPerfMode = null;
        private static float? tizenVersion = null;
        /// <summary>
        /// The string caches count both null and empty as unset, so an empty value is fetched again
        /// on each read.
        /// </summary>
        private static string chipset = null;
        private static string tizenYear = null;
        private static int? numberOfTuner = null;
        private static bool? isProjector = null;
        private static bool? isPortland = null;
        private static bool? isSmartMonitor = null;
        private static bool? isMLED = null;
        /// <summary>
        /// This is a plain bool with no unset state. It stays false until the IsEdenProfile setter
        /// changes it.
        /// </summary>
        private static bool edenMode = false;
        private static int? theWallVersion = null;
        private static bool? isLightHome = null;
        private static bool? isTVPLUSSupport = null;
        private static bool? isTVtoLuxo = null;
        private static bool? isContextAwareSupport = null;
        private static bool? isAndroid = null;
        private static bool? isAutoDetectionOOBESupport = null;
        private static bool? isUnpluggedSourceDisplayed = null;
        private static bool? isSignage = null;
        private static bool? isEdenForB2BTV = null;
        private static bool? isB2BSupport = null;
        private static bool? isAppDownloadable = null;
        private static bool? isVisualControllerSupport = null;
        private static bool? isBizTV = null;
        private static bool? isArk = null;
        private static bool? isChinaTV = null;
        private static bool? sidebarMode = null;
        private static bool? is720pModel = null;
    }
}
