using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Tizen.Applications;
using Tizen.TV.Application.Utility;
using static Interop;

namespace Tizen.TV.DownloadableApplications
{
    /// <summary>
    /// State of the web-app service's app database.
    /// </summary>
    public enum WASDBSyncState
    {
        /// <summary>The database is being (re)built; lookups answer "not ready".</summary>
        NotReady = 0,
        /// <summary>The database is synced and can be read.</summary>
        Done = 1
    }

    /// <summary>
    /// Which apps GetAppList returns.
    /// </summary>
    public enum APPFeature
    {
        ALL = 0,
        AUTO = 1
    }

    /// <summary>
    /// The view the app list is asked for.
    /// </summary>
    public enum APPViewMode
    {
        COMPONENT = 0,
        CONTENT = 1
    }

    /// <summary>
    /// Reads the web-app service's database of installed downloadable apps.
    /// </summary>
    public class AppDB
    {
        private const string Tag = "DownloadableApplications";

        /// <summary>
        /// Set once in the constructor, like AppManager: every query throws DownLoadableAppException
        /// when the caller lacks the platform privilege.
        /// </summary>
        private bool AllowUse = false;

        /// <summary>Factory reset type, as the service reports it (no caller names a value).</summary>
        public enum FactoryResetType
        {
        }

        /// <summary>App sync start status, as the service reports it (no caller names a value).</summary>
        public enum AppsyncStartStatus
        {
        }

        /// <summary>Smart hub reset status, as the service reports it (no caller names a value).</summary>
        public enum SmarthubResetStatus
        {
        }

        public delegate void FactoryResetTypeChangeHandler(FactoryResetType type, IntPtr userData);
        public delegate void AppsyncStartChangeHandler(AppsyncStartStatus status, IntPtr userData);
        public delegate void SmarthubResetChangeHandler(SmarthubResetStatus status, IntPtr userData);
        public delegate void InstalledAppIdChangeHandler(string appId, IntPtr userData);

        public AppDB()
        {
            AllowUse = PrivilegeUtil.IsAllowedStatic("http://developer.quavilor.com/privilege/was.platform");
        }

        private void CheckAllowed()
        {
            if (!AllowUse)
            {
                throw new DownLoadableAppException("Only allowed for platform level privileged app");
            }
        }

        /// <summary>
        /// The installed app with this store id, app id or package name.
        /// </summary>
        /// <exception cref="DownLoadableAppException">No such app installed; the inner exception's
        /// message is the native result ("-2": the database is not ready).</exception>
        public DownloadableApp GetDownloadableApp(string id)
        {
            CheckAllowed();
            WASDBAPI.was_app_info_s info;
            int ret = WASDBAPI.WASDBGetAppInfo(id, out info);
            if (ret != 0)
            {
                Log.Error(Tag, string.Format("id = {0} get app info fail, res = {1}", id, ret));
                throw new DownLoadableAppException(id + " is not in the webappservice app database, res = " + ret, new Exception(ret.ToString()));
            }
            return new DownloadableApp(info);
        }

        /// <summary>
        /// The installed apps for a feature and view.
        /// </summary>
        public List<DownloadableApp> GetAppList(APPFeature feature, APPViewMode viewMode)
        {
            CheckAllowed();
            IntPtr apps;
            int count;
            int ret = WASDBAPI.WASDBGetAppList((int)feature, (int)viewMode, out apps, out count);
            if (ret != 0)
            {
                Log.Error(Tag, string.Format("get app list fail, feature {0}, view {1}, res {2}", feature, viewMode, ret));
                throw new DownLoadableAppException("Get app list from webappservice app database fail, res = " + ret, new Exception(ret.ToString()));
            }
            List<DownloadableApp> list = new List<DownloadableApp>();
            int structSize = Marshal.SizeOf<WASDBAPI.was_app_info_s>();
            for (int i = 0; i < count && apps != IntPtr.Zero; i++)
            {
                IntPtr item = new IntPtr(apps.ToInt64() + (long)i * structSize);
                list.Add(new DownloadableApp(Marshal.PtrToStructure<WASDBAPI.was_app_info_s>(item)));
                // Frees the element's strings; the array itself is freed below.
                Marshal.DestroyStructure<WASDBAPI.was_app_info_s>(item);
            }
            if (apps != IntPtr.Zero)
            {
                Interop.Libc.Free(apps);
            }
            return list;
        }

        public void GetDBSyncStatus(out WASDBSyncState status)
        {
            CheckAllowed();
            WASDBAPI.was_db_sync_state_e state;
            int ret = WASDBAPI.WASDBGetSyncState(out state);
            if (ret != 0)
            {
                Log.Error(Tag, string.Format("get db sync status fail, res {0}", ret));
                throw new DownLoadableAppException("Get db sync status from webappservice module fail, res = " + ret);
            }
            status = (WASDBSyncState)state;
        }

        /// <summary>
        /// The app id of an installed app's store id.
        /// </summary>
        public string GetAppId(string storeId)
        {
            CheckAllowed();
            IntPtr appId;
            int ret = WASDBAPI.WASDBGetAppId(storeId, out appId);
            if (ret != 0)
            {
                Log.Error(Tag, string.Format("storeId = {0} get app id fail, res = {1}", storeId, ret));
                throw new DownLoadableAppException(storeId + " is not in the webappservice app database, res = " + ret, new Exception(ret.ToString()));
            }
            string id = Marshal.PtrToStringUTF8(appId);
            if (appId != IntPtr.Zero)
            {
                Interop.Libc.Free(appId);
            }
            return id;
        }

        /// <summary>
        /// The installed apps as JSON ({"appList":[...]}), filtered by the request's extra data
        /// (app_featured: a bit mask of the featured flags).
        /// </summary>
        public string GetAppListJson(AppControl appControl)
        {
            CheckAllowed();
            IntPtr json;
            int ret = WASDBAPI.WASDBGetAppListJson(appControl.SafeAppControlHandle, out json);
            if (ret != 0)
            {
                Log.Error(Tag, string.Format("get app list json fail, res = {0}", ret));
                throw new DownLoadableAppException("Get app list json from webappservice module fail, res = " + ret);
            }
            string result = Marshal.PtrToStringUTF8(json);
            if (json != IntPtr.Zero)
            {
                Interop.Libc.Free(json);
            }
            return result;
        }

        /// <summary>
        /// True while the app is being downloaded or installed.
        /// </summary>
        public bool CheckAppIsInstalling(string storeId)
        {
            CheckAllowed();
            int installing;
            int ret = WASDBAPI.WASDBCheckAppIsInstalling(storeId, out installing);
            if (ret != 0)
            {
                Log.Error(Tag, string.Format("storeId = {0} check installing fail, res = {1}", storeId, ret));
                throw new DownLoadableAppException("Check installing of " + storeId + " in webappservice module fail, res = " + ret);
            }
            return installing != 0;
        }
    }
}
