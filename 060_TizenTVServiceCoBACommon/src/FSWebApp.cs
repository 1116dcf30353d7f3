using System;
using System.IO;
using System.Reflection;
using Tizen.TV.DownloadableApplications;

namespace Tizen.TV.Service.CoBA.Common
{
    /// <summary>
    /// This class provides utility functions for webapp.
    /// </summary>
    public sealed class FSWebApp
    {
        /// <summary>
        /// This function check whether the app is USB app.
        /// </summary>
        /// <param name="storedId">Id to check whether the app is USB app.</param>
        /// <returns>Boolean value indicating if USB app.</returns>
        /// <since_tizen> 4 </since_tizen>
        static public bool IsUSBApp(string storedId)
        {
            FSPrivilegeUtil.PrivilegeChecker();

            using (new CheckTime("IsUSBApp[" + storedId + "]", MethodBase.GetCurrentMethod().Name))
            {
                try
                {
                    // Lookup failures reported as DownLoadableAppException are expected and logged
                    // at debug level only; any other exception is logged in full, and both end
                    // with false.
                    DownloadableApp appInfo = appDB.GetDownloadableApp(storedId);
                    FSLogger.DebugC("storedId:%s1, IsUSBApp: %s2", storedId, appInfo.IsUSBApp ? "T" : "F");
                    return appInfo.IsUSBApp;
                }
                catch (DownLoadableAppException e)
                {
                    FSLogger.DebugC("MESSAGE:%s1", e.Message);
                    return false;
                }
                catch (Exception e)
                {
                    FSLogger.Exception(e);
                }
            }

            return false;
        }

        /// <summary>
        /// This function check whether the app is locked or not.
        /// </summary>
        /// <param name="storedId">Id to check whether the app is locked.</param>
        /// <returns>Boolean value indicating if app is locked.</returns>
        /// <since_tizen> 4 </since_tizen>
        static public bool IsLocked(string storedId)
        {
            FSPrivilegeUtil.PrivilegeChecker();

            bool parentalLock;
            FSConfigAdapter.GetInstance().GetConfigBool(FSConfigAdapter.BoolKey.ParentalLock, out parentalLock);
            FSLogger.DebugC("parentalLock : %s1", parentalLock ? "T" : "F");
            // With parental lock off, no app counts as locked and the app database is never
            // queried.
            if( parentalLock == false) { return false; }

            using (new CheckTime("IsLocked[" + storedId + "]", MethodBase.GetCurrentMethod().Name))
            {
                try
                {
                    DownloadableApp appInfo = appDB.GetDownloadableApp(storedId);
                    FSLogger.DebugC("storedId:%s1, IsLocked: %s2", storedId, appInfo.IsLocked ? "T" : "F");
                    return appInfo.IsLocked;
                }
                catch (DownLoadableAppException)
                {
                    FSLogger.DebugC("%s1 occur exception", storedId);
                    return false;
                }
                catch (Exception e)
                {
                    FSLogger.Exception(e);
                }
            }

            return false;
        }

        /// <summary>
        /// This function check whether need to uninstall the app or not.
        /// </summary>
        /// <param name="storedId">Id to check whether the app needs to be uninstalled.</param>
        /// <returns>Boolean value indicating if app need to uninstall.</returns>
        /// <since_tizen> 4 </since_tizen>
        static public bool IsNeedToUninstall(string storedId)
        {
            FSPrivilegeUtil.PrivilegeChecker();
            try
            {
                DownloadableApp appInfo = appDB.GetDownloadableApp(storedId);
                FSLogger.DebugC("storedId:%s1, IsNeedUninstall: %s2", storedId, appInfo.IsNeedUninstall ? "T" : "F");
                // A lookup failure reads as "no need to uninstall", so an unknown id is never
                // removed by callers acting on this result.
                return appInfo.IsNeedUninstall;
            }
            catch (DownLoadableAppException e)
            {
                FSLogger.DebugC("MESSAGE:%s1", e.Message);
                return false;
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
            return false;
        }

        /// <summary>
        /// This function gets the title of webapp.
        /// </summary>
        /// <param name="storedId">Id to get the title of webapp.</param>
        /// <returns>String for Title</returns>
        /// <since_tizen> 4 </since_tizen>
        static public string Title(string storedId)
        {
            FSPrivilegeUtil.PrivilegeChecker();
            try
            {
                DownloadableApp appInfo = appDB.GetDownloadableApp(storedId);
                FSLogger.DebugC("storedId:%s1, Title:%s2", storedId, appInfo.Title);
                return appInfo.Title;
            }
            catch (DownLoadableAppException e)
            {
                FSLogger.DebugC("MESSAGE:%s1", e.Message);
                return "";
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }

            return "";
        }

        /// <summary>
        /// This function uninstall webapp.
        /// </summary>
        /// <param name="storedId">Id to be uninstall.</param>
        /// <since_tizen> 4 </since_tizen>
        static public void Uninstall(string storedId)
        {
            FSPrivilegeUtil.PrivilegeChecker();
            try
            {
                FSLogger.DebugC("storedId: %s1", storedId);

                // The uninstall is only requested here; installNotify is empty, so completion and
                // error codes are ignored and this method cannot report whether removal succeeded.
                AppManager manager = new AppManager();
                InstallControl installCtrl = new InstallControl(storedId);
                manager.Uninstall(installCtrl, installNotify);
            }
            catch (DownLoadableAppException e)
            {
                FSLogger.DebugC("MESSAGE:%s1", e.Message);
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
        }

        /// <summary>
        /// This function check whether the app exist.
        /// </summary>
        /// <param name="storedId">Id to check whether the app exist.</param>
        /// <returns>Boolean value indicating if app exist.</returns>
        /// <since_tizen> 4 </since_tizen>
        static public bool CheckExistApp(string storedId)
        {
            FSPrivilegeUtil.PrivilegeChecker();
            try
            {
                // An app counts as present only when the database maps the id to a non-empty app
                // id; null, empty and any exception all give false.
                string appId = appDB.GetAppId(storedId);
                FSLogger.DebugC("storedId: %s1/appId: %s2", storedId, appId);
                if (String.IsNullOrEmpty(appId))
                {
                    return false;
                }

                return true;
            }
            catch (DownLoadableAppException e)
            {
                FSLogger.DebugC("Exception:%s1", e.Message);
                return false;

            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
                return false;
            }
        }

        /// <summary>
        /// This event handler called when installation or uninstallation is finished.
        /// </summary>
        /// <param name="storeId">Store id of the app.</param>
        /// <param name="type">When installation or uninstallation is finished.</param>
        /// <param name="progress">Progress percentage.</param>
        /// <param name="errorcode">Error code.</param>
        /// <param name="userData">Pointer to the user data.</param>
        /// <since_tizen> 4 </since_tizen>
        static private void installNotify(string storeId, AppManager.CallBackEventType type, int progress,
                                          AppManager.ErrorCodeEnum errorcode, IntPtr userData)
        {
        }

        /// <summary>
        /// This function get the information of webapp.
        /// </summary>
        /// <param name="storeId">Id to get the information of webapp.</param>
        /// <returns>downloadableApp instance.</returns>
        /// <since_tizen> 4 </since_tizen>
        static public DownloadableApp GetAppInfoByStoreIdOrAppId(string storeId)
        {
            FSPrivilegeUtil.PrivilegeChecker();
            try
            {
                // The lookup runs under CheckDeadlock, which wraps only the database call and not
                // the logging in the catch blocks.
                using (new CheckDeadlock("Get WAS DB", MethodBase.GetCurrentMethod().Name))
                {
                    DownloadableApp appInfo = appDB.GetDownloadableApp(storeId);
                    // Callers such as AddToHome treat null as "not installed", so both failure
                    // paths must keep returning null rather than throwing.
                    FSLogger.DebugC("AppId:%s1, storedId:%s2", appInfo.AppId, storeId);
                    return appInfo;
                }
            }
            catch (DownLoadableAppException e)
            {
                FSLogger.DebugC("Exception:%s1", e.Message);
                return null;
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }

            return null;
        }

        /// <summary>
        /// This enum defines WAS icon type.
        /// </summary>
        public enum WasIconType
        {
            WasLauncherNormalSize,
            WasLauncherFocusedSize,
            WasAcceleratorNormalSize,
            Normal = WasLauncherNormalSize,
            Focused = WasLauncherFocusedSize,
            // 009: the names the web app row uses.
            UNFOCUSED = WasLauncherNormalSize,
            FOCUSED = WasLauncherFocusedSize,
        }

        /// <summary>
        /// This function gets the WAS icon file.
        /// </summary>
        /// <param name="wasAppInfo">The downloadable app.</param>
        /// <param name="type">The WAS icon type.</param>
        /// <returns>String of the WAS icon path.</returns>
        /// <since_tizen> 4 </since_tizen>
        static public string GetWasIcon(DownloadableApp wasAppInfo, WasIconType type)
        {
            FSPrivilegeUtil.PrivilegeChecker();
            string wasIconFile = "";

            // Empty string means "no icon"; callers get "" rather than null for a missing app or a
            // missing icon directory.
            if (wasAppInfo == null)
            {
                return "";
            }

            FSLogger.DebugC("GetWasIcon 2");
            // FirstscreenIconDir is joined to file names without a separator, so it is expected to
            // end with a path separator already.
            if (String.IsNullOrEmpty(wasAppInfo.FirstscreenIconDir))
            {
                return "";
            }

            FSLogger.DebugC("GetWasIcon:%s1", FSLogger.GetEnumName(type));
            switch (type)
            {
                case WasIconType.WasLauncherNormalSize:
                    // Any resolution other than Image2K takes the 4K size, so a new resolution
                    // value falls back to the larger icons.
                    switch (FSSystemProperty.Resolution)
                    {
                        case FSSystemProperty.ImageResolution.Image2K:
                            wasIconFile = wasAppInfo.FirstscreenIconDir + "104x104.png";
                            break;
                        case FSSystemProperty.ImageResolution.Image4K:
                        default:
                            wasIconFile = wasAppInfo.FirstscreenIconDir + "304x304.png";
                            break;
                    }
                    break;
                case WasIconType.WasLauncherFocusedSize:
                    switch (FSSystemProperty.Resolution)
                    {
                        case FSSystemProperty.ImageResolution.Image2K:
                            wasIconFile = wasAppInfo.FirstscreenIconDir + "152x152.png";
                            break;
                        case FSSystemProperty.ImageResolution.Image4K:
                        default:
                            wasIconFile = wasAppInfo.FirstscreenIconDir + "448x448.png";
                            break;
                    }
                    break;
                case WasIconType.WasAcceleratorNormalSize:
                    switch (FSSystemProperty.Resolution)
                    {
                        case FSSystemProperty.ImageResolution.Image2K:
                            wasIconFile = wasAppInfo.FirstscreenIconDir + "224x224.png";
                            break;
                        case FSSystemProperty.ImageResolution.Image4K:
                        default:
                            wasIconFile = wasAppInfo.FirstscreenIconDir + "448x448.png";
                            break;
                    }
                    break;
                default:
                    // This branch is reached only for a value outside the declared enum members;
                    // it returns the app's own icon path, which may still be replaced below if the
                    // file is missing.
                    wasIconFile = (wasAppInfo == null || wasAppInfo.FirstscreenIconPath == null) ? "" : wasAppInfo.FirstscreenIconPath;
                    break;
            }

            // When the sized file is absent, icon.png in the same directory is returned without
            // checking that it exists either.
            if (!File.Exists(wasIconFile))
            {
                FSLogger.DebugC("%s1 does not exist", wasIconFile);
                wasIconFile = wasAppInfo.FirstscreenIconDir + "icon.png";
            }

            FSLogger.DebugC("GetWasIcon : Path:%s1", wasIconFile);

            return wasIconFile;
        }

        /// <summary>
        /// This class holds the icons of a webapp.
        /// </summary>
        public class Icons
        {
            /// <summary>
            /// This class defines structure for notification icon
            /// </summary>
            public class Icon
            {
                /// <summary>
                /// A string containing the icon file path.
                /// </summary>
                public string icon;
                /// <summary>
                /// An instance of FSResult class.
                /// </summary>
                public FSFileDownloader.FSResult listener;

                /// <summary>
                /// Constructor of Icon class.
                /// </summary>
                /// <param name="listener"> An instance of FSResult.</param>
                /// <since_tizen> 4 </since_tizen>
                public Icon(FSFileDownloader.FSResult listener = null)
                {
                    FSPrivilegeUtil.PrivilegeChecker();
                    this.listener = listener;
                }
            }

            /// <summary>
            /// Icon instance for normal icon.
            /// </summary>
            public Icon normal;

            /// <summary>
            /// Icon instance for focused icon.
            /// </summary>
            public Icon focused;

            /// <summary>
            /// Icon instance for accelerator icon.
            /// </summary>
            public Icon accelerator;

            /// <summary>
            /// A string for the url of the normal icon.
            /// </summary>
            public string normalUrl;

            /// <summary>
            /// A string for the url of the focused icon.
            /// </summary>
            public string focusedUrl;

            /// <summary>
            /// A string for the url of the accelerator icon.
            /// </summary>
            public string acceleratorUrl;

            /// <summary>
            /// Constructor of Icons class.
            /// </summary>
            /// <param name="normal"> An instance of Icon for normal icon.</param>
            /// <param name="focused"> An instance of Icon for focused icon.</param>
            /// <param name="accelerator"> An instance of Icon for accelerator icon.</param>
            /// <since_tizen> 4 </since_tizen>
            public Icons(Icon normal, Icon focused, Icon accelerator)
            {
                FSPrivilegeUtil.PrivilegeChecker();
                this.normal = normal;
                this.focused = focused;
                this.accelerator = accelerator;
            }
        }

        /// <summary>
        /// This function request the icon of the webapp.
        /// </summary>
        /// <param name="storeId">Id of webapp.</param>
        /// <param name="origPath">A string for the original path.</param>
        /// <param name="icons">An instance of icons class.</param>
        /// <returns>Boolean value indicating if request successfully.</returns>
        /// <since_tizen> 4 </since_tizen>
        static public bool RequestIcon(string storeId, string origPath, ref Icons icons)
        {
            FSPrivilegeUtil.PrivilegeChecker();
            // origPath is a URL template; each copy gets its own {w} and {h} filled in below, and
            // a template without these markers is downloaded unchanged three times.
            icons.normalUrl = origPath;
            icons.focusedUrl = origPath;
            icons.acceleratorUrl = origPath;

            // These 2K sizes must match the file names GetWasIcon looks for, e.g. normal 104,
            // focused 152, accelerator 224; for 4K they become 304, 448 and 448.
            int normalWidth = 104;
            int normalHeight = 104;
            int focusedWidth = 152;
            int focusedHeight = 152;
            int acceleratorWith = 224;
            int acceleratorHeight = 224;

            if (FSSystemProperty.Resolution == FSSystemProperty.ImageResolution.Image4K)
            {
                normalWidth = 304;
                normalHeight = 304;
                focusedWidth = 448;
                focusedHeight = 448;
                acceleratorWith = 448;
                acceleratorHeight = 448;
            }

            icons.normalUrl = icons.normalUrl.Replace("{w}", normalWidth.ToString());
            icons.normalUrl = icons.normalUrl.Replace("{h}", normalHeight.ToString());
            icons.focusedUrl = icons.focusedUrl.Replace("{w}", focusedWidth.ToString());
            icons.focusedUrl = icons.focusedUrl.Replace("{h}", focusedHeight.ToString());
            icons.acceleratorUrl = icons.acceleratorUrl.Replace("{w}", acceleratorWith.ToString());
            icons.acceleratorUrl = icons.acceleratorUrl.Replace("{h}", acceleratorHeight.ToString());

            // Local names use an upper-case X, e.g. 104X104.png, while GetWasIcon reads
            // FirstscreenIconDir names with a lower-case x, so the two sets of files are named
            // differently.
            icons.normal.icon = $"{DB.PATH_SHARED_TRUSTED}data/webapp/{storeId}/{normalWidth}X{normalHeight}.png";
            icons.focused.icon = $"{DB.PATH_SHARED_TRUSTED}data/webapp/{storeId}/{focusedWidth}X{focusedHeight}.png";
            icons.accelerator.icon = $"{DB.PATH_SHARED_TRUSTED}data/webapp/{storeId}/{acceleratorWith}X{acceleratorHeight}.png";

            // The per-app directory must exist before the background downloads write into it.
            DirectoryInfo info = new DirectoryInfo($"{DB.PATH_SHARED_TRUSTED}data/webapp/{storeId}/");
            if (!info.Exists)
            {
                info.Create();
            }

            FSFileDownloader downloader = new FSFileDownloader();
            FSDownloadManager.FSUrl urlItem = null;

            // Each download gets a fresh FSUrl so the three requests do not share a target file
            // name.
            urlItem = new FSDownloadManager.FSUrl("", "", icons.normalUrl);
            urlItem.fullfilename = icons.normal.icon;
            downloader.DownloadInBackground(urlItem, icons.normal.listener);

            urlItem = new FSDownloadManager.FSUrl("", "", icons.focusedUrl);
            urlItem.fullfilename = icons.focused.icon;
            downloader.DownloadInBackground(urlItem, icons.focused.listener);

            urlItem = new FSDownloadManager.FSUrl("", "", icons.acceleratorUrl);
            urlItem.fullfilename = icons.accelerator.icon;
            downloader.DownloadInBackground(urlItem, icons.accelerator.listener);

            // The result is true once the downloads are queued; success or failure of each
            // download reaches only that icon's listener, which may be null.
            return true;
        }

        /// <summary>
        /// This function get the information of webapp for adding to home.
        /// </summary>
        /// <param name="storeId">Id of webapp.</param>
        /// <param name="title">A string for the title.</param>
        /// <param name="iconPathFocus">A string for the focused icon path.</param>
        /// <param name="iconPathUnFocus">A string for the unfocused icon path.</param>
        /// <param name="type">A string for the type.</param>
        /// <returns>Boolean value indicating if get successfully.</returns>
        /// <since_tizen> 4 </since_tizen>
        static public bool AddToHome(string storeId, out string title, out string iconPathFocus, out string iconPathUnFocus, out string type)
        {
            FSPrivilegeUtil.PrivilegeChecker();
            try
            {
                DownloadableApp downloadableApp = GetAppInfoByStoreIdOrAppId(storeId);
                FSLogger.DebugC("AddToHome 1");
                // Every out parameter must be assigned on every return path, hence the empty
                // strings here and in the catch block.
                if (downloadableApp == null)
                {
                    title = "";
                    iconPathFocus = "";
                    iconPathUnFocus = "";
                    type = "";
                    FSLogger.DebugC("downloadableApp is null! return");
                    return false;
                }

                FSLogger.DebugC("iconPathUnFocus -> WasLauncherNormalSize");
                // The unfocused icon is the launcher normal size and the focused icon the launcher
                // focused size; the accelerator size is not used for the home shortcut.
                iconPathUnFocus = GetWasIcon(downloadableApp, WasIconType.WasLauncherNormalSize);
                FSLogger.DebugC("iconPathFocus -> WasLauncherFocusedSize");
                iconPathFocus = GetWasIcon(downloadableApp, WasIconType.WasLauncherFocusedSize);
                title = downloadableApp.Title;
                type = downloadableApp.Type;
            }
            catch (Exception e)
            {
                title = "";
                iconPathFocus = "";
                iconPathUnFocus = "";
                type = "";
                FSLogger.DebugC("MESSAGE:%s1", e.Message);
                return false;
            }

            FSLogger.DebugC("AddToHome %s1,%s2,%s3,%s4", iconPathFocus, iconPathUnFocus, title, type);
            return true;
        }

        /// <summary>
        /// One shared AppDB instance serves every static method of this class.
        /// </summary>
        static AppDB appDB = new AppDB();
    }
}
