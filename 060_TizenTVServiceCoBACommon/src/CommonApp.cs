/*
 * Answers whether an application is in the foreground, running or installed by querying the Tizen
 * application manager. Foreground checks share static state: a cached recent-application list, the
 * last app found in the foreground, and a timestamp. IsForeground stamps the time only after
 * _IsForeground returns, so a call that reloads the list also clears the cached foreground app and
 * queries the app's running context afresh. Later calls within the 100 ms window reuse the list
 * and, when an app is cached, answer by comparing ids alone.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Tizen.Applications;

namespace Tizen.TV.Service.CoBA.Common
{
    public sealed class CommonApp
    {
        /// <summary>
        /// Holds the last app id seen in the foreground. While it is empty there is no cached
        /// answer, so checks fall through to the list lookup and the running-context query.
        /// </summary>
        private static string foregroundApp = "";
        private static long checkTime = 0;

        /// <summary>
        /// Both the reload and the lookup in _IsForeground take autolock before touching this list.
        /// </summary>
        private static IEnumerable<RecentApplicationInfo> recentApplicationsInfo = null;
        private static object autolock = new object();

        /// <summary>
        /// The check time is refreshed only when the recent-app list is reloaded, so the cached
        /// recent-app list and foreground answer are reused for at most 100 ms.
        /// </summary>
        public static bool IsForeground(string appId)
        {
            FSPrivilegeUtil.PrivilegeChecker();
            // This is measured before the call, because _IsForeground reads checkTime to decide
            // whether to reload the list and whether to clear the cached foreground app.
            bool refreshed = FSLogger.CurrentTime() - checkTime > 100 * 1000;
            bool result = _IsForeground(appId);
            if (refreshed)
            {
                checkTime = FSLogger.CurrentTime();
            }
            return result;
        }
        private static bool _IsForeground(string appId)
        {
            //GetRecentApplication() is called if 100ms has passed since the last check time.
            if (FSLogger.CurrentTime() - checkTime > 100 * 1000)
            {
                // This local checkTime is the timing object; inside the using block it hides the
                // static timestamp.
                using (var checkTime = new CheckTime("GetRecentApplication"))
                {
                    lock(autolock)
                    {
                        try
                        {
                            recentApplicationsInfo = ApplicationManager.GetRecentApplications();
                            if (recentApplicationsInfo == null)
                            {
                                FSLogger.DebugC("GetRecentApplications is null");
                                // A null list returns false early and stays cached. Until the next
                                // reload, any call that reaches the list lookup also returns
                                // false.
                                return false;
                            }
                            foreach (RecentApplicationInfo recentAppInfo in recentApplicationsInfo)
                            {
                                FSLogger.DebugC("   Check Foreground : %s1", recentAppInfo.ApplicationId);
                            }
                        }
                        catch (Exception e)
                        {
                            // If GetRecentApplications throws, the previous list is kept and the
                            // check goes on with it.
                            FSLogger.Error(e);
                        }
                    }
                }
            }

            //If 100ms has not passed since last check time and foreground app exist,
            //compare comparison with current foreground app and the received app id.
            if (FSLogger.CurrentTime() - checkTime < 100 * 1000)
            {
                if (!string.IsNullOrEmpty(foregroundApp))
                {
                    bool ret = foregroundApp == appId;
                    FSLogger.DebugC(" IsForeground App:%s1, currentApp:%s2, ret:%s3", foregroundApp, appId, ret ? "T" : "F");
                    return ret;
                }
			}
            else
            {
                //If 100ms has passed since last check time then initialize foreground app.
                foregroundApp = "";
            }

            //Check if the received app is executed.
            lock(autolock)
            {
                // Apps missing from the recent list are reported as not foreground, and their
                // running context is never queried.
                RecentApplicationInfo appInfo = recentApplicationsInfo?.FirstOrDefault(data => (data.ApplicationId.Equals(appId)));
                if (appInfo == null)
                {
                    FSLogger.DebugC(" App /%s1/ is not found in RecentApp", appId);
                    return false;
                }
            }

			try
			{
                using (var checkTime = new CheckTime("IsForeground", true))
                {
                    // Any exception here, such as for an app that isn't running, is logged and the
                    // method returns false.
                    using (ApplicationRunningContext context = new ApplicationRunningContext(appId))
                    {
                        FSLogger.DebugC("##IsForeground : %s1 %s2", appId, FSLogger.GetEnumName(context.State));
                        if (context.State == ApplicationRunningContext.AppState.Foreground)
                        {
                            // Caching the id lets calls in the next 100 ms answer by string
                            // comparison. For example, with "A" cached, IsForeground("B") returns
                            // false without any query.
                            foregroundApp = appId;
                            return true;
                        }
                    }
                }
			}
			catch (Exception e)
			{
                FSLogger.DebugC("##IsForeground : %s1 is not running : %s2", appId, e.Message);
			}
            return false;
        }


        /// <summary>
        /// Returns true only when the application manager reports the app as running. An
        /// ArgumentException is logged at debug level and any other error as an exception; both
        /// give false.
        /// </summary>
        public static bool IsRunning(string appId)
        {
            FSPrivilegeUtil.PrivilegeChecker();
            try
            {
                using (var checkTime = new CheckDeadlock(name: "IsRunning"))
                {
                    FSLogger.DebugC("appId: %s1", appId);
                    if (ApplicationManager.IsRunning(appId))
                    {
                        FSLogger.DebugC("[%s1] is already running!", appId);
                        return true;
                    }
                }
            }
            catch (ArgumentException e)
            {
                FSLogger.DebugC("ArgumentException: %s1", e.Message);
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
            return false;
        }

        /// <summary>
        /// Any non-null installed-application info counts as installed and is disposed at once. A
        /// lookup error is logged and reported as not installed.
        /// </summary>
        public static bool IsInstalled(string appId)
        {
            FSPrivilegeUtil.PrivilegeChecker();
            bool isInstalled = false;
            try
            {
                using (var checkTime = new CheckDeadlock(name: "IsInstalled"))
                {
                    ApplicationInfo appInfo = ApplicationManager.GetInstalledApplication(appId);
                    if (appInfo != null)
                    {
                        isInstalled = true;
                        appInfo.Dispose();
                    }
                }
            }
            catch (Exception e)
            {
                FSLogger.Error(e);
            }
            FSLogger.InfoC("  [%s1] - Installed:%s2", appId, isInstalled ? "T" : "F");
            return isInstalled;
        }
    }
}
