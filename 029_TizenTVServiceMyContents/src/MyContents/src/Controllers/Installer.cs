/*
 * Drives installing and then opening content through an external app: InstallAndLaunchApp stores
 * the caller's AppControl and hands the content item to RequestInstallAndLaunch, which checks the
 * app database for the target app. If the app is present, the item is opened at once. Otherwise a
 * confirmation popup is shown, and OnInstallConfrimed later starts the install through AppManager.
 * Install progress comes back through InstallNotify and is relayed to the delegates added with
 * RegisterEventHandler. The stored AppControl and item are shared state read by the later steps,
 * so InstallAndLaunchApp must run before them.
 */
using System;
using Tizen.Applications;
using Tizen.TV.DownloadableApplications;
using System.Text.Json.Nodes;
using Tizen.TV.Service.MyContents;
using static Tizen.TV.Service.MyContents.MCCommonDefine;

namespace MyContents.src.Controllers
{
    public class Installer
    {
        public Installer()
        {
            _appManagerHandler = new AppManager();
        }

        /// <summary>
        /// Signature used to relay AppManager install events to listeners, with the error code
        /// already converted to int.
        /// </summary>
        public delegate void NotifyEvent(AppManager.CallBackEventType type, int progress, int errorcode);
        public NotifyEvent? notifyEvent;

        public void RegisterEventHandler(NotifyEvent eventHandler)
        {
            notifyEvent += eventHandler;
        }

        public void UnregisterEventHandler(NotifyEvent eventHandler)
        {
            notifyEvent -= eventHandler;
        }

        /// <summary>
        /// Entry point that stores the AppControl whose ApplicationId identifies the app to look
        /// up, install or cancel; it returns early without touching stored state when the control
        /// or its id is null.
        /// </summary>
        public void InstallAndLaunchApp(AppControl appControl, MCContentModel item)
        {
            MCLogger.E("InstallAndLaunchApp");
            if (appControl is null)
            {
                MCLogger.E("No input appControl");
                return;
            }

            string appId = appControl.ApplicationId;
            if (appId is null)
            {
                MCLogger.E("No input appId");
                return;
            }

            MCLogger.E("Launch appId is " + appId);


            _appControlHandler = appControl;
            MCLogger.E("ApplicationId " + _appControlHandler?.ApplicationId);
            RequestInstallAndLaunch(item);
        }

        /// <summary>
        /// Needs an AppControl already stored by InstallAndLaunchApp; if none is stored, reading
        /// its ApplicationId throws, and the catch below logs the exception and returns.
        /// </summary>
        public void RequestInstallAndLaunch(MCContentModel item)
        {
            MCLogger.E("RequestInstallAndLaunch");
            try
            {
                if (item == null)
                {
                    MCLogger.E("null item, return");
                    return;
                }

                // Kept so that OpenOfficeFiles can open the same item once installation has
                // finished.
                this.item = item;
                
                MCLogger.E($"item [{item}]");
                MCLogger.E($"item [{this.item}]");
                DownloadableApp appInfo = GetAppInfo(_appControlHandler.ApplicationId);
                // GetAppInfo also returns null when the database lookup throws, so a lookup
                // failure leads to the install confirmation as well.
                if (appInfo is null)
                {
                    MCLogger.E("Pop Installation confirmation");
                    PopInstallConfirm();
                }
                else
                {
                    MCLogger.E("Installed, directly launch");
                    MCUtility.GetInstance().OpenOfficeFiles(item);
                }
            }
            catch (Exception e)
            {
                MCLogger.E("exception: " + e.Message);
            }
        }

        /// <summary>
        /// Reopens the item from the last RequestInstallAndLaunch call and does nothing if no item
        /// was stored.
        /// </summary>
        public void OpenOfficeFiles()
        {
            MCLogger.E($"OpenOfficeFiles()");
            
            MCLogger.E($"item [{item}]");

            if (item is not null)
            {
                MCLogger.E($"item [{item}]");
                MCUtility.GetInstance().OpenOfficeFiles(item);
            }
        }

        private void PopInstallConfirm()
        {
            JsonObject popupParams = new();
            popupParams["msgBoxType"] = 20;
            PopupController.ShowPopup(PopupType.MessageBox, null, popupParams);
        }

        /// <summary>
        /// NeedPopSso always returns false, so this always goes on to ProcessAppInstallation.
        /// </summary>
        public void OnInstallConfrimed()
        {
            MCLogger.E("OnInstallConfrimed");
            if (NeedPopSso())
            {
                MCLogger.E("No sso log in, pop sso login");
            }
            else
            {
                MCLogger.E("Sso log in, install and launch");
                ProcessAppInstallation();
            }
        }

        public void ProcessAppInstallation()
        {
            MCLogger.E("ProcessAppInstallation");
            try
            {
                // Listeners get a DONE event with progress 0 and error code 0 before the install
                // request is even sent.
                notifyEvent?.Invoke(AppManager.CallBackEventType.DONE, 0, 0);
                MCLogger.E("ApplicationId " + _appControlHandler?.ApplicationId);
                AppControl extraInfo = new AppControl();
                MCLogger.E("ApplicationId " + _appControlHandler?.ApplicationId);
                // The null-conditional skips both extra-data entries if ExtraData is null.
                extraInfo.ExtraData?.Add("skip_install_noti", "true");
                MCLogger.E("ApplicationId " + _appControlHandler?.ApplicationId);
                extraInfo.ExtraData?.Add("id", _appControlHandler?.ApplicationId);

                // The zero IntPtr is passed as user data, and it is echoed back to InstallNotify.
                _appManagerHandler?.InstallApp(extraInfo, InstallNotify, new IntPtr());
            }
            catch (Exception e)
            {
                MCLogger.E("exception: " + e.Message);
            }
        }

        /// <summary>
        /// Shared instance created when the type is initialized; the constructor is still public,
        /// so other instances with their own separate state can also be made.
        /// </summary>
        public static Installer Instance { get; } = new Installer();
        public static AppLaunch appLaunch = new AppLaunch();
        private void InstallNotify(string storeId, AppManager.CallBackEventType type, int progress, AppManager.ErrorCodeEnum errorcode, IntPtr userData)
        {
            MCLogger.E("appId :" + storeId + ",type:" + type + ",progress:" + progress + ",errorCode:" + (int)errorcode + ",userData:" + userData);
            try
            {
                // The eight listed event types are forwarded unchanged, with the enum error code
                // cast to int; PAUSE and any type not listed reach no listener.
                switch (type)
                {
                    case AppManager.CallBackEventType.INSTALL_ERROR:
                        notifyEvent?.Invoke(type, progress, (int)errorcode);
                        break;

                    case AppManager.CallBackEventType.PROGRESS:
                        notifyEvent?.Invoke(type, progress, (int)errorcode);
                        break;
                    case AppManager.CallBackEventType.START:
                        notifyEvent?.Invoke(type, progress, (int)errorcode);
                        break;

                    case AppManager.CallBackEventType.CANCEL:
                        notifyEvent?.Invoke(type, progress, (int)errorcode);
                        break;

                    case AppManager.CallBackEventType.FINISHED:
                        notifyEvent?.Invoke(type, progress, (int)errorcode);
                        break;
                    case AppManager.CallBackEventType.BLOCKED:
                        notifyEvent?.Invoke(type, progress, (int)errorcode);
                        break;
                    case AppManager.CallBackEventType.ASKUSER:
                        notifyEvent?.Invoke(type, progress, (int)errorcode);
                        break;
                    case AppManager.CallBackEventType.SIZEINFO:
                        notifyEvent?.Invoke(type, progress, (int)errorcode);
                        break;
                    case AppManager.CallBackEventType.PAUSE:
                        break;
                }
            }
            catch (Exception e)
            {
                MCLogger.E("exception: " + e.Message);
            }
        }

        public void CancelDownload()
        {
            try
            {
                MCLogger.E("CancelDownload");
                // Targets the app id from the stored AppControl, which is null if
                // InstallAndLaunchApp has not stored one; the download is cancelled first and
                // install monitoring is stopped afterwards.
                InstallControl installControl = new InstallControl(_appControlHandler?.ApplicationId);
                _appManagerHandler?.CancelDownload(installControl, InstallNotify);
                _appManagerHandler?.CancelMonitorInstall(installControl);
            }
            catch (Exception e)
            {
                MCLogger.E("exception: " + e.Message);
            }
        }

        /// <summary>
        /// Returns null both when the app is not found and when the database lookup throws, so
        /// callers cannot tell the two apart.
        /// </summary>
        private DownloadableApp GetAppInfo(string appId)
        {
            try
            {
                AppDB dB = new AppDB();
                return dB.GetDownloadableApp(appId);
            }
            catch (Exception e)
            {
                MCLogger.E("exception: " + e.Message);
            }

            return null;
        }

        private Boolean NeedPopSso()
        {
            return false;
        }

        private AppControl? _appControlHandler = null;
        private AppManager? _appManagerHandler = null;
        private MCContentModel? item = null;
    }
}
