/*
 * Static helpers that turn device configuration values read from Config.system_info into simple
 * booleans or integers for the wizard's branching. Nearly every method wraps its read in
 * try/catch, logs the outcome through FSLogger, and falls back to false, or 0 for integers, when
 * the read throws, so callers cannot tell "unsupported" from "could not read". GetLocalSet and
 * IsLocalSetNone are the exceptions: they have no catch, so a failing read reaches the caller. The
 * only shared state is the cache used by IsShowDebug. FlagSupportIRBlasterForBuiltIn and
 * IsLocalSetNone build on GetTVModelType and GetLocalSet, so changing those two also changes the
 * results that depend on them.
 */
using System;
using System.IO;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.System.Config;

namespace Tizen.TV.Service.Wizard.Core.Utils
{
    /// <summary>
    /// Has no instance members; every method is static and reads configuration again on each call,
    /// except IsShowDebug, which caches its result.
    /// </summary>
    internal class WizardFeatureUtil
    {

        /// <summary>
        /// Returns true only when the integer product-type value equals exactly 4; any other value,
        /// or an exception from the read, gives false.
        /// </summary>
        public static bool IsLFDType()
        {
            try
            {
                // GetCustomInt is inside the try, so a missing or unreadable key goes to the catch
                // and the method returns false.
                int type = Config.system_info.GetCustomInt("com.quavilor/featureconf/product.product_type");

                FSLogger.Info($"type:{type}");

                if (type == 4)
                {
                    FSLogger.Info("LFD type");
                    return true;
                }

            }
            catch (Exception e)
            {
                FSLogger.Error(e);
            }

            return false;
        }


        /// <summary>
        /// Compares the string value with "SBOX" using CompareTo, which is case-sensitive, so
        /// "sbox" does not match. If the read returns null, CompareTo throws inside the try and the
        /// result is still false.
        /// </summary>
        public static bool IsSBOXType()
        {
            try
            {
                string type = Config.system_info.GetCustomString("com.quavilor/featureconf/lfd_sbb_type");

                FSLogger.Info("type:" + type);

                if (type.CompareTo("SBOX") == 0)
                {
                    FSLogger.Info("SBOX type");
                    return true;
                }

            }
            catch (Exception e)
            {
                FSLogger.Error(e);
            }

            return false;
        }

        /// <summary>
        /// Reads the same key as IsSBOXType but matches "KIOSK". The two cannot both be true for
        /// one stored value, and any other value makes both false.
        /// </summary>
        public static bool IsKIOSKType()
        {
            try
            {
                string type = Config.system_info.GetCustomString("com.quavilor/featureconf/lfd_sbb_type");

                FSLogger.Info("type:" + type);

                if (type.CompareTo("KIOSK") == 0)
                {
                    FSLogger.Info("KIOSK type");
                    return true;
                }

            }
            catch (Exception e)
            {
                FSLogger.Error(e);

            }

            return false;
        }


        /// <summary>
        /// The result needs both reads: true only when iwb_support is true and pensee_support is
        /// false. If either read throws, control leaves the try before the check, so the method
        /// returns false even if irCtrl was already set to true.
        /// </summary>
        public static bool IsIWBMode()
        {
            bool irCtrl = false;
            bool penSeeSupport = false;

            try
            {
                irCtrl = Config.system_info.GetCustomBoolean("com.quavilor/featureconf/iwb_support");
                penSeeSupport = Config.system_info.GetCustomBoolean("com.quavilor/featureconf/pensee_support");
                FSLogger.Error($"iwb_support= {irCtrl}, pensee_support = {penSeeSupport}");

                // Example: iwb_support=true and pensee_support=true gives false, and so does
                // iwb_support=false; only the pair (true, false) passes.
                if (irCtrl && (!penSeeSupport))
                {
                    return true;
                }
            }
            catch (Exception e)
            {
                FSLogger.Error(e);
            }

            return false;
        }

        /* PenSee support should not show ir-mode */
        public static bool IsPenSeeType()
        {
            // Starts as false so that a failed read reports no pen support. That false also lets
            // IsIWBMode's own separate read decide the outcome.
            bool penSeeSupport = false;
            try
            {
                penSeeSupport = Config.system_info.GetCustomBoolean("com.quavilor/featureconf/pensee_support");
                FSLogger.Error($"com.quavilor/featureconf/pensee_support value is {penSeeSupport}");
            }
            catch (Exception e)
            {
                FSLogger.Error(e);
            }

            return penSeeSupport;
        }

        public static bool IsPortlandSupported()
        {
            bool isPortlandSupported = false;
            try
            {
                isPortlandSupported = Config.system_info.GetCustomBoolean("com.quavilor/featureconf/display_rotator_supported");
            }
            catch (Exception e)
            {
                FSLogger.Error(e);
            }

            // The log line comes after the catch, so it also runs on failure and then shows the
            // default false.
            FSLogger.Error($"com.quavilor/featureconf/display_rotator_supported value is {isPortlandSupported}");
            return isPortlandSupported;
        }

        /// <summary>
        /// Same pattern as the method above: the default is false, a read error is logged, and the
        /// final value is always logged before it is returned.
        /// </summary>
        public static bool IsRotationAccessorySupported()
        {
            bool isRotationAccessorySupported = false;
            try
            {
                isRotationAccessorySupported = Config.system_info.GetCustomBoolean("com.quavilor/featureconf/product.rotation_accessory_support");
            }
            catch (Exception e)
            {
                FSLogger.Error(e);
            }
            FSLogger.Error($"com.quavilor/featureconf/product.rotation_accessory_support value is {isRotationAccessorySupported}");
            return isRotationAccessorySupported;
        }

        /// <summary>
        /// Logs at Info level, where most sibling methods log their result at Error level; the
        /// returned value is not affected.
        /// </summary>
        public static bool IsB2BOptionSupported()
        {
            bool supported = false;
            try
            {
                supported = Config.system_info.GetCustomBoolean("com.quavilor/featureconf/product.b2b_option_support");
            }
            catch (Exception e)
            {
                FSLogger.Error(e);
            }

            FSLogger.Info($"supported = {supported}");

            return supported;
        }

        /// <summary>
        /// Returns the projector feature flag as read, or false if the read throws.
        /// </summary>
        public static bool IsProjectorSupported()
        {
            bool isProjectorSupported = false;
            try
            {
                isProjectorSupported = Config.system_info.GetCustomBoolean("com.quavilor/featureconf/projector_feature_support");
            }
            catch (Exception e)
            {
                FSLogger.Error(e);
            }

            FSLogger.Error($"com.quavilor/featureconf/projector_feature_support  value is {isProjectorSupported}");
            return isProjectorSupported;
        }

        /// <summary>
        /// Returns the switchable-lens flag directly; the method name is only what callers use to
        /// query this key.
        /// </summary>
        public static bool isBallie()
        {
            bool isBallie = false;
            try
            {
                isBallie = Config.system_info.GetCustomBoolean("com.quavilor/featureconf/product.switchable_lens_support");
            }
            catch (Exception e)
            {
                FSLogger.Error(e);
            }

            FSLogger.Error($"com.quavilor/featureconf/product.switchable_lens_support  value is {isBallie}");
            return isBallie;
        }

        /// <summary>
        /// Returns the smart-monitor feature flag, or false if the read fails.
        /// IsNonSmartMonitorType reads a different key and does not depend on this one.
        /// </summary>
        public static bool IsSmartMonitorSupported()
        {
            bool isSmartMonitorSupported = false;
            try
            {
                isSmartMonitorSupported = Config.system_info.GetCustomBoolean("com.quavilor/featureconf/product.smart_monitor_feature_support");
            }
            catch (Exception e)
            {
                FSLogger.Error(e);
            }

            FSLogger.Error($"com.quavilor/featureconf/product.smart_monitor_feature_support  value is {isSmartMonitorSupported}");
            return isSmartMonitorSupported;
        }

        /// <summary>
        /// Returns the mbr_support flag, or false if it cannot be read; the result is logged either
        /// way.
        /// </summary>
        public static bool IsMBRSupported()
        {
            bool isMBRSupported = false;
            try
            {
                isMBRSupported = Config.system_info.GetCustomBoolean("com.quavilor/featureconf/mbr_support");
            }
            catch (Exception e)
            {
                FSLogger.Error(e);
            }
            FSLogger.Error($"MBR Support is :{isMBRSupported}");
            return isMBRSupported;
        }

        /// <summary>
        /// Returns the raw integer tv_model_type, or 0 when the read throws.
        /// FlagSupportIRBlasterForBuiltIn treats 0 as its only enabling case, so a read failure
        /// here looks the same as a stored 0.
        /// </summary>
        public static int GetTVModelType()
        {
            int type = 0;
            try
            {
                type = Config.system_info.GetCustomInt("com.quavilor/featureconf/tv_model_type");
            }
            catch (Exception e)
            {
                FSLogger.Error(e);
            }

            FSLogger.Info($"TV Model Type is [{type}]");
            return type;
        }

        /// <summary>
        /// Returns the auto-detection support flag, or false on a failed read.
        /// </summary>
        public static bool IsSupportAutoDetection()
        {
            bool isAutoDetect = false;
            try
            {
                isAutoDetect = Config.system_info.GetCustomBoolean("com.quavilor/featureconf/autodetection.mvpd_support");
            }
            catch (Exception e)
            {
                FSLogger.Error(e);
            }

            FSLogger.Info($"Auto Detect Support = {isAutoDetect}");
            return isAutoDetect;
        }

        /// <summary>
        /// Once set to true, IsShowDebug skips all reads and returns the cached showDebug for the
        /// rest of the process. Nothing in this class resets it.
        /// </summary>
        private static bool duplicateCallFlag = false;
        /// <summary>
        /// The cached answer of IsShowDebug; it is only meaningful after duplicateCallFlag has been
        /// set.
        /// </summary>
        private static bool showDebug = false;
        /// <summary>
        /// Set as a side effect of IsShowDebug; only that method reads it, and only on the branch
        /// where the cert value is not 1, 2 or 3.
        /// </summary>
        private static bool supportCES = false;
        /// <summary>
        /// Decides in order: cert operation 1, 2 or 3 hides debug; otherwise CES demo support hides
        /// it; otherwise the file /etc/release existing hides it; only when all three checks fail
        /// does it return true. Example: cert=0, CES=false, no /etc/release gives true, and that
        /// value is then cached.
        /// </summary>
        public static bool IsShowDebug()
        {
            // Serves the cached answer so that later calls do not repeat the reads or the file
            // check.
            if (duplicateCallFlag == true)
            {
                return showDebug;
            }

            try
            {
                // GetInt uses a Config.SystemInfoKeye key rather than a custom feature string,
                // unlike most methods in this class.
                int BlockEngModeitem = Config.system_info.GetInt(Config.SystemInfoKeye.SYSTEM_CERT_OPERATION);
                FSLogger.Error($"value [{BlockEngModeitem}]");
                //switch to checking cert options 
                if (BlockEngModeitem == 1 ||
                    BlockEngModeitem == 2 ||
                    BlockEngModeitem == 3)
                {
                    FSLogger.Error("cert option have been set hide, should not show not for sale");
                    duplicateCallFlag = true;
                    showDebug = false;
                }
                else
                {
                    // Read only when the cert value is not 1, 2 or 3, so supportCES keeps its
                    // previous value on the other branch.
                    supportCES = Config.system_info.GetBoolean(Config.SystemInfoKeye.SYSTEM_SUPPORT_CES_DEMO);
                    FSLogger.Error($"value[{supportCES}]");

                    if (supportCES)
                    {
                        duplicateCallFlag = true;
                        showDebug = false;
                    }
                    else
                    {
                        // A file-existence check on the device filesystem; its presence alone
                        // decides the outcome, and the file's contents are not read.
                        if (File.Exists("/etc/release"))
                        {
                            duplicateCallFlag = true;
                            showDebug = false;
                        }
                        else
                        {
                            duplicateCallFlag = true;
                            showDebug = true;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Returns false without setting duplicateCallFlag, so the next call tries all the
                // reads again instead of reusing a cached answer.
                FSLogger.Error(e);
                return false;
            }

            return showDebug;
        }

        /// <summary>
        /// Returns the Bluetooth smart-control profile flag, or false if the read throws.
        /// </summary>
        public static bool FlagSupportSmartControl()
        {
            bool supported = false;
            try
            {
                supported = Config.system_info.GetCustomBoolean("com.quavilor/featureconf/bt_profile_bt_smart_control");
            }
            catch (Exception e)
            {
                FSLogger.Error(e);
            }

            FSLogger.Info($"status : {supported}");

            return supported;
        }

        /// <summary>
        /// Applies only when GetTVModelType returns 0; any other model type gives false without
        /// reading the IR keys.
        /// </summary>
        public static bool FlagSupportIRBlasterForBuiltIn()
        {
            if (GetTVModelType() == 0)
            {
                bool nResult = false;
                bool bCxCoreIrBlasting = false;
                try
                {
                    nResult = Config.system_info.GetCustomBoolean("com.quavilor/featureconf/cx_core_ir_one_remote");
                    FSLogger.Info($"com.quavilor/featureconf/cx_core_ir_one_remote, nResult = {nResult}");

                    // The second key is read only when the first is false, because either key
                    // being true is enough to make the result true.
                    if (!nResult)
                    {
                        bCxCoreIrBlasting = Config.system_info.GetCustomBoolean("com.quavilor/featureconf/cx_core_ir_blasting");
                        FSLogger.Info($"option = com.quavilor/featureconf/cx_core_ir_blasting, bCxCoreIrBlasting = {bCxCoreIrBlasting}");
                    }
                }
                catch (Exception e)
                {
                    FSLogger.Error(e);
                }

                // Equivalent to nResult || bCxCoreIrBlasting. Example: one_remote=false and
                // ir_blasting=true gives true. If the first read throws, both stay false and the
                // result is false.
                return (!nResult && !bCxCoreIrBlasting) ? false : true;
            }

            return false;
        }

        /// <summary>
        /// Returns the serif_tv flag, or false when the read fails.
        /// </summary>
        public static bool IsSupportSerifTV()
        {
            bool bSerifTV = false;
            try
            {
                bSerifTV = Config.system_info.GetCustomBoolean("com.quavilor/featureconf/serif_tv");
            }
            catch (Exception e)
            {
                FSLogger.Error(e);
            }
            FSLogger.Error($"IsSerifTV[{bSerifTV}]");
            return bSerifTV;
        }

        /// <summary>
        /// Returns the outdoor product-image support flag, or false when it cannot be read.
        /// </summary>
        public static bool IsSupportOutdoorTV()
        {
            bool bOutdoorTV = false;
            try
            {
                bOutdoorTV = Config.system_info.GetCustomBoolean("com.quavilor/featureconf/outdoor_tv_product_image_support");
            }
            catch (Exception e)
            {
                FSLogger.Error(e);
            }

            FSLogger.Error($"return ={bOutdoorTV}");
            return bOutdoorTV;
        }

        /// <summary>
        /// Returns the the_wall_support flag, or false on a failed read.
        /// </summary>
        public static bool IsWallSupported()
        {
            bool bTheWall = false;

            try
            {
                bTheWall = Config.system_info.GetCustomBoolean("com.quavilor/featureconf/the_wall_support");
            }
            catch (Exception e)
            {
                FSLogger.Error(e);
            }

            FSLogger.Error($"return ={bTheWall}");
            return bTheWall;
        }

        /// <summary>
        /// Returns the frame_tv flag. IsArtModeOnly and IsFramePortraitMode read separate keys, so
        /// the three results are independent of each other.
        /// </summary>
        public static bool IsFrameTV()
        {
            bool bSupport = false;
            try
            {
                bSupport = Config.system_info.GetCustomBoolean("com.quavilor/featureconf/frame_tv");
            }
            catch (Exception e)
            {
                FSLogger.Error(e);
            }
            FSLogger.Error($"bSupport : {bSupport}");
            return bSupport;
        }

        public static bool IsArtModeOnly()
        {
            bool bSupport = false;
            try
            {
                bSupport = Config.system_info.GetCustomBoolean("com.quavilor/featureconf/artapp.artmode_only_support");
            }
            catch (Exception e)
            {
                FSLogger.Error(e);
            }
            FSLogger.Error($"bSupport : {bSupport}");
            return bSupport;
        }

        /// <summary>
        /// The log label differs from the key name, but the value logged is the one read from
        /// frame_portrait_mode_support.
        /// </summary>
        public static bool IsFramePortraitMode()
        {
            bool feature = false;
            try
            {
                feature = Config.system_info.GetCustomBoolean("com.quavilor/featureconf/frame_portrait_mode_support");
            }
            catch (Exception e)
            {
                FSLogger.Error(e);
            }
            FSLogger.Info($"frame32={feature}");
            return feature;
        }

        /// <summary>
        /// A true result means the optimization is disabled, because the key itself is the
        /// "disable" flag.
        /// </summary>
        public static bool IsEcoBrightnessOptimizationDisable()
        {
            bool isSupport = false;
            try
            {
                isSupport = Config.system_info.GetCustomBoolean("com.quavilor/featureconf/product.eco_brightness_optimization_disable");
            }
            catch (Exception e)
            {
                FSLogger.Error(e);
            }

            FSLogger.Error($"eco_brightness_optimization_disable :{isSupport}");

            return isSupport;
        }

        /// <summary>
        /// Reads the pixel-shift menu item key, so the result reflects that setting's availability
        /// under this name.
        /// </summary>
        public static bool IsQDType()
        {
            bool isQDSupport = false;
            try
            {
                isQDSupport = Config.system_info.GetCustomBoolean("com.quavilor/featureconf/setting.menuitem.pixel_shift_support");
            }
            catch (Exception e)
            {
                FSLogger.Error(e);
            }

            FSLogger.Error($"menuitem.pixel_shift_support :{isQDSupport}");

            return isQDSupport;
        }

        /// <summary>
        /// Returns true only for the exact integer 333. A failed read leaves 0, which gives false.
        /// </summary>
        public static bool CheckDVB()
        {
            int dtvType = 0;
            try
            {
                dtvType = Config.system_info.GetInt(Config.SystemInfoKeye.DISPLAY_INVALID);
            }
            catch (Exception e)
            {
                FSLogger.Error(e);
            }
            FSLogger.Info($"dtvType:{dtvType}");
            return dtvType == 333 ? true : false;
        }

        public static bool IsNonSmartMonitorType()
        {
            bool isSupport = false;
            try
            {
                isSupport = Config.system_info.GetCustomBoolean("com.quavilor/featureconf/product.non_smart_feature_support");
            }
            catch (Exception e)
            {
                FSLogger.Error(e);
            }
            FSLogger.Error($"com.quavilor/featureconf/product.non_smart_feature_support :{isSupport}");
            return isSupport;
        }

        public static bool isTunerlessSupported()
        {
            bool isSupport = false;
            try
            {
                isSupport = Config.system_info.GetCustomBoolean("com.quavilor/featureconf/broadcast.removable_rf_tuner_support");
            }
            catch (Exception e)
            {
                FSLogger.Error(e);
            }
            FSLogger.Error($"com.quavilor/featureconf/broadcast.removable_rf_tuner_support :{isSupport}");
            return isSupport;
        }

        /// <summary>
        /// There is no try/catch here, so an exception from GetString propagates to the caller, and
        /// to IsLocalSetNone.
        /// </summary>
        public static string GetLocalSet()
        {
            string localSet = Config.system_info.GetString(Config.SystemInfoKeye.SYSTEM_LOCALSET);
            FSLogger.Error("localSet : " + localSet);
            return localSet;
        }

        /// <summary>
        /// True only when the string equals "LOCALSET_ERR" exactly; a null or any other value gives
        /// false. Exceptions from GetLocalSet are not caught here either.
        /// </summary>
        public static bool IsLocalSetNone()
        {
            string localSet = GetLocalSet();
            bool localsetNone = false;

            if (localSet == "LOCALSET_ERR")
            {
                localsetNone = true;
            }

            FSLogger.Info($"localsetNone : {localsetNone}");
            return localsetNone;
        }
    }
}
