/*
 * Static accessors for wizard settings kept in vconf keys and in system feature info: device
 * identifiers, language and country, page index and name, wizard mode, ending status, and
 * power-suspend and out-of-box flags. Identifier getters such as GetModelID read vconf on each
 * call and log the result. GetFirmCode keeps its first non-null read in a static field. Setters
 * write through Vconf and log the return code instead of throwing. A -99 sentinel stops the
 * power-suspend and page-index setters from storing an unset value, and the last accepted value is
 * remembered in a static field.
 */
using Tizen.System;
using Tizen.TV.Service.Wizard.Text;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.System;
using System;

namespace Tizen.TV.Service.Wizard.Core.Utils
{
    class WizardConfigUtil
    {
        // common
        public enum ResolutionTypes
        {
            /// <summary>
            /// Numbered 0, 1 and 2; GetResolution turns any stored value above 2 into Default.
            /// </summary>
            Default = 0,
            RES_21_9,
            RES_32_9,
        }
        // ending status
        public enum EndingStatus
        {
            /// <summary>
            /// Stored as its integer 0 to 2 under the oobe_ending_status key by
            /// SetOOBEEndingStatus.
            /// </summary>
            HaltError = 0,
            HaltIntended,
            Complete,
        }

        /////////////////////////////////
        // wizard
        private static readonly string keyOobeEndingStatus = "db/wizard/oobe_ending_status";
        private static readonly string keyPowerSuspend = "memory/boot/power_suspend";
        private static readonly string keyOobStatus = "db/btapp/oob_status";
        private static readonly string keyWizardEndingTime = "db/multiscreen/OOBE_time";
        private static readonly string keyWizardPageIndex = "db/wizard/page_step";
        private static readonly string keyWizardPageName = "db/wizard/wizard_currentpage_name";
        private static readonly string keyWizardModeKey = "memory/wizard/wizard_mode";
        ////
        private const int notSet = -99;
        /// <summary>
        /// Start at the -99 sentinel; the matching setters reject that value and otherwise copy the
        /// value they wrote into these fields.
        /// </summary>
        private static int checkSetPowerSuspend = notSet;
        private static int checkSetPNPLastPageIndex = notSet;
        private static bool checkSetAutoDetectionStatus = false;

        /// <summary>
        /// Kept only in memory through GetDefaultEcoSensor and SetDefaultEcoSensor, never written
        /// to vconf.
        /// </summary>
        private static int defaultEcoSensor = 0;
        private static string firmCode = null;

        private const int desktopId = 0;

        public static void SetPNPDimming()
        {
        }

        public static int GetEcoSensor()
        {
            int autoBrightness = 0;

            return autoBrightness;
        }

        public static void SetEcoSensor(int val, bool dimset)
        {
        }
        public static int GetDefaultEcoSensor()
        {
            return defaultEcoSensor;
        }
        public static void SetDefaultEcoSensor(int val)
        {
            defaultEcoSensor = val;
        }
        public static bool IsReversed()
        {
            bool isReversed = false;

            return isReversed;
        }

        public static string GetFirmCode()
        {
            // Only a non-null read is cached, so a null result is read again on the next call.
            if (firmCode == null)
            {
                firmCode = Vconf.GetString("db/comss/infolinkversion");
            }
            FSLogger.Info("firmCode:" + firmCode);
            return firmCode;
        }
      
        public static string GetModelID()
        {
            string modelId = Vconf.GetString("db/comss/modelid");
            FSLogger.Error("Get vconf modelId:" + modelId);
            return modelId;
        }

        public static string GetCurrentLanguage()
        {
            string language = Vconf.GetString("db/menu_widget/language");
            FSLogger.Error("Get vconf current language:" + language);
            return language;
        }

        public static string GetDUID()
        {
            string duid = Vconf.GetString("db/comss/duid"); ;
            FSLogger.Error("vconf duid :" + duid);
            return duid;
        }

        public static string GetCountryCode()
        {
            string countryCode = Vconf.GetString("db/comss/countrycode");
            FSLogger.Error("Get vconf country code:" + countryCode);
            return countryCode;
        }

        public static void InitResolution()
        {
            FSLogger.Info("");
        }
        
        public static void SetPowerSuspend(int suspend)
        {
            int ret = 0;
            // The sentinel is refused before any vconf write, so neither the key nor
            // checkSetPowerSuspend changes.
            if (suspend == notSet)
            {
                FSLogger.Error("invalid value");
                return;
            }
            ret = Vconf.SetInt(keyPowerSuspend, suspend);
            FSLogger.Error($"power_suspend={suspend} set, ret={ret}");

            // Recorded whatever ret says, so it reflects the last requested value, not a confirmed
            // write.
            checkSetPowerSuspend = suspend;
        }

        /** Feature - 
        [Product_featureinfo]
        * 466 :instant on 
        */
        public static void SetInstantOn()
        {
            bool retVal = false;
            retVal = Config.system_info.GetBoolean(Config.SystemInfoKeye.instantOnSupport);
            FSLogger.Error("instant on support value [retVal]");
        }

        public static void SetOobStatus(int status)
        {
            int ret = 0;
            ret = Vconf.SetInt(keyOobStatus, status);
            FSLogger.Info($"oob_status={status} set, ret={ret}");
        }

        public static void SetAutoDetectionStatus()
        {
            int ret = 0;
            // Writes a fixed 1001 to the device-detector scan progress key; the return code is
            // only logged.
            int status = 1001;
            ret = Vconf.SetInt("memory/device-detector-service/scan_progress", status);
            FSLogger.Info($"Auto_detection_status={status} set, ret={ret}");
        }
        
        public static void SetCurrentDateVconf()
        {
        }

        public static void SetPNPLastPageIndex(int index)
        {
            int ret = 0;
            if (index == notSet)
            {
                FSLogger.Error("invalid value");
                return;
            }
            ret = Vconf.SetInt(keyWizardPageIndex, index);
            FSLogger.Info($"wizard_page={index} set, ret={ret}");

            checkSetPNPLastPageIndex = index;
        }

        public static int GetPNPLastPageIndex()
        {
            int val = 0;
            int ret = 0;

            ret = Vconf.GetInt(keyWizardPageIndex, out val);
            FSLogger.Info($"wizard_page={val} set, ret={ret}");
            // On a failed read the method returns 0, the first page index, instead of the out
            // value.
            if (ret != 0)
            {
                FSLogger.Error($"(ret={ret}) get wizard page index failed");
                return 0;// current index is 0
            }
            return val;
        }

        public static void SetCurrentPageNameVconf(string name)
        {
            int ret = 0;
            // Writes only when isBallie returns true; otherwise the stored name is left as it was
            // for GetCurrentPageNameVconf.
            if (WizardFeatureUtil.isBallie())
            {
                ret = Vconf.SetString(keyWizardPageName, name);
                FSLogger.Info($"set wizard_mode={name}, ret={ret}");
            }
        }

        public static string GetCurrentPageNameVconf()
        {
            // A null read is logged and still returned to the caller.
            string name = Vconf.GetString(keyWizardPageName);
            if (name == null)
            {
                FSLogger.Error("get db/wizard/wizard_page fail");
            }
            return name;
        }

        public static void SetOOBEEndingStatus(EndingStatus status)
        {
            int ret = 0;

            // The enum is stored as its number, so Complete is written as 2.
            ret = Vconf.SetInt(keyOobeEndingStatus, (int)status);
            FSLogger.Info($"ending status ={status} set, ret={ret}");
        }

        public static string GetPNPSource()
        {
            string pnp_path = Vconf.GetString("db/wizard/pnp_source");
            if (pnp_path == null)
            {
                FSLogger.Error("get pnp source fail");
            }
            return pnp_path;
        }

        public static void SetWizardTypeVconf(string mode, string curtype = "")
        {
            int ret;

            // Switching to "OFF" is allowed only when the stored mode equals curtype; stored "X"
            // with curtype "Y" returns with no write. A failed read falls through and writes, and
            // modes other than "OFF" are always written.
            if (mode == "OFF")
            {
                string prev_save_mode = Vconf.GetString(keyWizardModeKey);
                if (prev_save_mode == null)
                {
                    FSLogger.Error("get wizard_mode fail");
                }
                else if (curtype != prev_save_mode)
                {
                    FSLogger.Error($"different WizardMode: current[{curtype}], vconf[{prev_save_mode}]");
                    return;
                }
            }

            ret = 0;
            ret = Vconf.SetString(keyWizardModeKey, mode);
            FSLogger.Error($"wizard_mode={mode} set, ret={ret}");
        }

        public static string GetDeviceName()
        {
            // The returned name is always the TV text resource; the sid is only checked and
            // logged, and any exception from reading it is logged and swallowed.
            string name = TextResource.Resources.REP_DEVICE_TV;
            try
            {
                string sid = Config.system_info.GetCustomString("com.quavilor/featureconf/product.device_sid");
                if (sid == "NOT_READY" || sid == "" || sid == null)
                {
                    FSLogger.Error("invalid sid");
                }
            }
            catch (Exception e)
            {
                FSLogger.Error(e);
            }
            return name;
        }

        public static ResolutionTypes GetResolution()
        {
            int ret = 0;
            try
            {
                // If the read throws, ret stays 0 and the result is Default.
                ret = Config.system_info.GetCustomInt("com.quavilor/featureconf/appfw.aul_extension.pillarbox_resolution");
                FSLogger.Error("com.quavilor/featureconf/appfw.aul_extension.pillarbox_resolution is failed");
            }
            catch (Exception e)
            {
                FSLogger.Error(e);
            }
            FSLogger.Info($"resolution = {ret}");
            // Example: 1 gives RES_21_9, 2 gives RES_32_9, and 5 is replaced with Default.
            if (ret > (int)ResolutionTypes.RES_32_9)
            {
                ret = (int)ResolutionTypes.Default;
            }

            return ((ResolutionTypes)ret);
        }
    }
}
