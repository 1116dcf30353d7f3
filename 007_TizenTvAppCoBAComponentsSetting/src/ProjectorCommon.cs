/*
 * Collects static helpers for projector models. The projector engine type is read from system
 * config once and cached, and the model flags are derived from it. The remaining helpers check
 * whether the projector-settings app was the caller, launch that app with a menu item, and warn
 * when a feature is disabled.
 */
using System;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using System.Collections.Generic;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public sealed class ProjectorCommon
    {
        /// <summary>
        /// Stays null until the first successful config read.
        /// </summary>
        private static int? projectorType;
        public static bool FlagPremierM
        {
            get {
                return ProjectorType == 1;
            }
        }

        public static bool Flag24YProjector
        {
            get
            {
                // True for engine types 1 and 3; for example, type 2 gives false.
                return ProjectorType == 1 || ProjectorType == 3;
            }
        }

        public static int ProjectorType
        {
            get
            {
                try
                {
                    // The value is cached after the first successful read. If GetCustomInt throws,
                    // the field stays null, so the next access tries again.
                    if (projectorType == null)
                    {
                        projectorType = Tizen.TV.System.Config.system_info.GetCustomInt("com.quavilor/featureconf/projector.engine_type");
                        FSLogger.Debug("projectorType : %d", projectorType);
                    }

                    return (int)projectorType;
                }
                catch (Exception e)
                {
                    FSLogger.Exception(e);
                }

                // On failure this returns -1, so every flag above reads false.
                return -1;
            }
        }

        public static bool IsPremiere5OrFreestyle()
        {
            return FSSystemProperty.IsLightHome || FlagPremierM;
        }

        public static bool IsReturnFromProjectorSetting()
        {
            string callerAppId = Singleton<Vdb>.GetInstance().Data(Vdb.StringKey.CallerAppId);
            FSLogger.Debug("CallerAppId: %s", callerAppId);
            if (callerAppId == "com.quavilor.tv.projectorsetting")
            {
                return true;
            }
            return false;
        }

        public static void LaunchProjectorSetting(string menuItem)
        {
            FSLogger.Info("menuItem: %s", menuItem);
            string launchAppId = "com.quavilor.tv.projectorsetting";
            var launchArgs = new Dictionary<string, string>();

            // The "launchby" value depends on whether the current package name equals
            // CompSettingCommon.PROCESS_NAME.
            if (DB.PACKAGE_NAME == CompSettingCommon.PROCESS_NAME)
            {
                launchArgs.Add("launchby", "quicksetting");
            }
            else
            {
                launchArgs.Add("launchby", "virtual_remote");
            }

            launchArgs.Add("MENUITEM", menuItem);
            CompSettingCommon.LaunchAppWithReturn(launchAppId, launchArgs);
        }

        /// <summary>
        /// Returns true only after showing the not-available toast for a disabled feature. When the
        /// feature is enabled, it returns false and shows nothing.
        /// </summary>
        public static bool ShowDisableInfomation(bool enable)
        {
            if (enable)
            {
                return false;
            }

            CompSettingCommon.ShowToastPopup(ResourceProjector.Text(ResourceProjector.TextType.MSG_NOT_AVAILABLE));
            return true;
        }
    }
}
