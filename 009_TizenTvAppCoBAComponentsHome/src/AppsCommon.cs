/*
 * Helper singleton for the apps panel. It turns a change payload into a store id, decides whether
 * uninstalling is allowed, and gathers launcher entries. GetStoreIdByAppsReentChanged reads the
 * wizard mode from config, parses the JSON payload for "app_id" and looks the app up to return its
 * store id; every failure path gives an empty string. CheckUninstallState combines the disclaimer
 * default, the app sync state and two config flags. LauncherAppListByStoreId is static and builds
 * a fresh list on each call, and CheckLauncherDuplicate scans that list for an exact match.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Tizen;
using Tizen.TV;
using Tizen.TV.DownloadableApplications;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Util;

namespace Tizen.Tv.App.CoBA.Components.Home
{
    public class AppsCommon : Singleton<AppsCommon>
    {
        public AppsCommon()
        {
        }
        ~AppsCommon()
        {
        }

        /// <summary>
        /// Returns the store id of the app named by the "app_id" field of a JSON change payload. It
        /// returns an empty string when a setup wizard is running, the payload is empty, the id is
        /// missing, the found app info has no store id, or parsing throws.
        /// </summary>
        internal string GetStoreIdByAppsReentChanged(string changedValue)
        {
            FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.WizardMode, out string wizardMode);
            FSLogger.DebugC("wizardMode:%s1 / chagneValue:%s2", s1: wizardMode, s2: changedValue);

            // In either setup wizard mode no lookup is made, and the caller gets an empty string.
            if (wizardMode.Equals("SMARTHUB_SETUP") || wizardMode.Equals("PNP_SETUP")) return "";
            if (string.IsNullOrEmpty(changedValue)) return "";

            try
            {
                var obj = new JsonMap();
                obj.Parse(changedValue);
                string appId = obj.GetValueStr(obj.GetNode("app_id"));
                // The map is disposed once the id has been read, before the app lookup.
                obj.Dispose();
                if (!string.IsNullOrEmpty(appId))
                {
                    FSLogger.DebugC("obj[applicationId]:%s1", s1: appId);
                    DownloadableApp appInfo = FSWebApp.GetAppInfoByStoreIdOrAppId(appId);
                    // A null app info counts the same as an empty StoreId because of the
                    // null-conditional check.
                    if (string.IsNullOrEmpty(appInfo?.StoreId))
                    {
                        FSLogger.DebugC("wasAppInfo.storedId : null or empty");
                        return "";
                    }

                    FSLogger.DebugC("wasAppInfo.storedId : %s1", s1: appInfo.StoreId);
                    return appInfo.StoreId;
                }
            }
            catch (Exception e)
            {
                // Any exception is logged and swallowed, and the method falls through to the empty
                // result.
                FSLogger.Exception(e);
            }
            return "";
        }

        /// <summary>
        /// Returns false on the setup page, where the disclaimer is not agreed by default. Past
        /// that, uninstall is allowed when app sync reports true. When sync reports false, it is
        /// allowed only if StartFromOobe is nonzero and NotReleaseGrade is true. Example: sync
        /// false, StartFromOobe 1 and NotReleaseGrade false give false.
        /// </summary>
        internal bool CheckUninstallState()
        {
            if (Singleton<Disclaimer>.GetInstance().IsDisclaimerAgreeDefault() == false)
            {
                FSLogger.DebugC("This is setup page, return!");
                return false;
            }
            bool appsSyncState = AppSyncManager.CheckAppsSyncState();
            FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.StartFromOobe, out int startFromOobe);
            FSConfigAdapter.GetInstance().GetConfigBool(FSConfigAdapter.BoolKey.NotReleaseGrade, out bool isForCP);
            FSLogger.DebugC("appsSyncState:%s1 / isEmul:%d1 / isForCP:%s2", d1: startFromOobe, s1: appsSyncState ? "TRUE" : "FALSE", s2: isForCP ? "TRUE" : "FALSE");

            if (!appsSyncState)
            {
                if (startFromOobe == 0)
                {
                    FSLogger.DebugC("AppsSync ~ing, uninstall return!");
                    return false;
                }

                if (isForCP == false)
                {
                    FSLogger.DebugC("Emulator, uninstall return");
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Collects launcher components whose class id is "d/webapp" or "org.tizen.browser". It
        /// adds the instance id when there is one and the class id otherwise. The out list is never
        /// null, and it stays empty when the component list is null.
        /// </summary>
        public static void LauncherAppListByStoreId(out List<string> appsDataList)
        {
            appsDataList = new List<string>();
            AppListManager alm = new AppListManager(null);
            var apps = alm.Components();
            if (apps == null)
            {
                FSLogger.DebugC("LauncherAppList is null");
                return;
            }

            foreach (var itemId in apps)
            {
                Component.SeperateComponentID(itemId, out string classId, out string instanceId);
                FSLogger.DebugC("appsData:%s1 / classId:%s2 / instanceId:%s3", s1: itemId, s2: classId, s3: instanceId);
                if (classId == "d/webapp" || classId == "org.tizen.browser")
                {
                    if (string.IsNullOrEmpty(instanceId))
                    {
                        appsDataList.Add(classId);
                    }
                    else
                    {
                        appsDataList.Add(instanceId);
                    }
                }
            }
        }

        /// <summary>
        /// True only when the previous store mode config value is 1 and the disclaimer is not
        /// agreed by default; any other combination gives false.
        /// </summary>
        internal bool IsStoreMode()
        {
            FSLogger.DebugC("GetIsStoreMode");
            FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.StoreModePrev, out int val);
            bool disclaimerAgree = Singleton<Disclaimer>.GetInstance().IsDisclaimerAgreeDefault();
            FSLogger.DebugC("disclaimerAgree:%s1 StoreMode :%d1", d1: val, s1: disclaimerAgree ? "TRUE" : "FALSE");

            if (val == 1 && disclaimerAgree == false)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Compares the store id with every entry from LauncherAppListByStoreId. Those entries are
        /// instance ids or bare class ids, so a match means the id already appears among the
        /// launcher's web app or browser entries.
        /// </summary>
        private bool CheckLauncherDuplicate(string storeId)
        {
            List<string> appsDataList = null;
            LauncherAppListByStoreId(out appsDataList);

            foreach (string classId in appsDataList)
            {
                if (classId == storeId)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Looks up the first component registered under the id and reads its position index,
        /// position id and count into locals that start at -1, empty and 0, then logs them.
        /// Exceptions are logged and swallowed.
        /// </summary>
        internal void SendKPIAddToHome(string id)
        {
            try
            {
                FSLogger.DebugC("");
                Component comp = null;

                var comList = new List<Component>();
                AppListManager.GetInstance().GetComponents(id, ref comList);
                comp = comList.FirstOrDefault();

                if (comp != null)
                {
                    int positionIndex = -1;
                    string positionId = "";
                    int count = 0;
                    comp.PositionIndex(ref positionIndex, ref positionId, ref count);
                    FSLogger.DebugC("comp:%s1, positionIndex:%d1, positionId:%s2, count:%d2", d1: positionIndex, d2: count, s1: comp.ID, s2: positionId);
                }
            }
            catch (Exception e)
            {
                FSLogger.Error(e);
            }
        }
    }
}
