/*
 * Media category tab on the home screen, class id "d/media.category". It registers its category
 * info, tracks power and disclaimer changes, and in side bar mode reacts to config and vconf
 * changes and shows a limited number of WOC adapter notifications. Run calls RegisterEvents and
 * then CheckWoCPopup. RegisterEvents creates the power manager that WantToFocus and the finalizer
 * use, so Run must come before them. Add-app and add-source requests are passed on to
 * CategoryManager.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Tizen.Applications.Notifications;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Util;
using Tizen.TV.Service.CoBA2.Core;
using Tizen.TV.System;
using Tizen.TV.System.Config;

namespace Tizen.Tv.App.CoBA.Components.Home
{
    public class CompMediaCategory : Component, FSPowerManager.IListener, IDisclaimerChangedListener, IConfigIntListener, IConfigStrListener
    {
        public static readonly string CLASS_ID = "d/media.category";
        /// <summary>
        /// Counts WantToFocus calls since the last power-off; only a call made while the count is 0
        /// can get the raised priority.
        /// </summary>
        private int focusCount = 0;
        /// <summary>
        /// Remaining WOC adapter notifications. The value is loaded from and saved to
        /// WOC_NOTI_COUNT_PATH and goes down by one for each notification shown.
        /// </summary>
        private int wocNotiCount = 0;
        private readonly string WOC_NOTI_COUNT_PATH = DB.PATH_DATA + ".wocNotiCountCache";
        private static readonly string WOC_POWERCHECK_VCONF = "db/woc/powercheck_woc_state";
        private static readonly string WOC_ADAPTER_VCONF = "memory/sysman/woc_adapter";
        private FSPowerManager powerManager = null;
        /// <summary>
        /// Last seen SSO_LOGIN value. It is -1 until read from config, and OnChange compares
        /// against it so it acts only on real changes.
        /// </summary>
        private int sso_Login = -1;

        /// <summary>
        /// Comma-separated type list built by RegisterCategoryInfo and reused as the key when the
        /// category name is updated; static, so shared by all instances.
        /// </summary>
        private static string addTypes = "";

        private static readonly string FMS_TV_MODEL_TYPE = "com.quavilor/featureconf/tv_model_type";
        /// <summary>
        /// Cached result of IsSupportWOC; null until first computed, and shared by all instances.
        /// </summary>
        private static bool? isSupportWOC = null;

        public CompMediaCategory(Component parent, string instanceId) 
                                : base(parent, CLASS_ID, instanceId)
        {
            LaunchAppOnSelect = false;
            
            // The control uses CompMediaCategoryCache, which supplies the child ids.
            m_control = new ComponentControl(this, new CompMediaCategoryCache());
            Elements = new Element[] { new CompMediaCategoryElement(this) };
            CurrentElement = Elements[0];

            AppListManager.SetLauncherManager(MediaLauncherManager.GetInstance());
        }

        public override void OnExit()
        {
            // Unregistration runs only in side bar mode for a non-virtual instance, the same
            // condition under which RegisterEvents registered.
            if(TVSystemInfo.IsSideBarMode && !IsVirtual)
            {
                FSConfigAdapter.GetInstance().UnregisterConfigIntChanged(FSConfigAdapter.IntKey.SSO_LOGIN, this);
                FSConfigAdapter.GetInstance().UnregisterConfigStrChanged(FSConfigAdapter.StrKey.LAUNCHER_SIDEBAR_LAYOUT, this);
                Vconf.IgnoreKeyChanged(WOC_ADAPTER_VCONF, WocAdapterVconfChangedCallback);
            }
        }

        public override void Run(int syncCount = 0)
        {
            base.Run(syncCount);
            RegisterEvents();
            CheckWoCPopup();
        }

        private void RegisterEvents()
        {
            powerManager = new FSPowerManager();
            powerManager.SetListener(this);
            Singleton<Disclaimer>.GetInstance().RegisterEventHandler(this);

            RegisterCategoryInfo();

            // These registrations run on a parallel task and match the unregistrations in OnExit.
            // sso_Login is seeded here from the current config value.
            if(TVSystemInfo.IsSideBarMode && !IsVirtual)
            {
                FSParallelThread.Task(o =>
                {
                    FSConfigAdapter.GetInstance().RegisterConfigIntChanged(FSConfigAdapter.IntKey.SSO_LOGIN, this);
                    FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.SSO_LOGIN, out sso_Login);
                    FSConfigAdapter.GetInstance().RegisterConfigStrChanged(FSConfigAdapter.StrKey.LAUNCHER_SIDEBAR_LAYOUT, this);
                    Vconf.NotifyKeyChanged(WOC_ADAPTER_VCONF, WocAdapterVconfChangedCallback);
                    return null;
                });
            }
        }

        /// <summary>
        /// Does nothing on models without WOC support or outside side bar mode. Otherwise it loads
        /// the saved count and then tries to show the notification on a parallel task.
        /// </summary>
        private void CheckWoCPopup()
        {
            if (!IsSupportWOC)
                return;

            if (TVSystemInfo.IsSideBarMode && !IsVirtual)
            {
                FSParallelThread.Task(o =>
                {
                    ReadCount();
                    ShowWOCAdapterNoti();
                    return null;
                });
            }
        }

        /// <summary>
        /// Registers the category info under addTypes. PC is appended unless the device is an Ark
        /// model or a smart monitor, so on other devices the list ends with ",OTT,PC".
        /// </summary>
        private void RegisterCategoryInfo()
        {
            LauncherVconfManager.CategoryInfo data = new LauncherVconfManager.CategoryInfo(
                "d/media.category",
                "com.quavilor.tv.home.media",
                ResourceTab.Text(ResourceTab.TextType.MEDIA),
                "db/eden/launcher/list");
            addTypes = "d/media.category,MEDIA,Invalid,None,CABLE_BOX,DISC_PLAYER,HOME_THEATER,OTT";

            if (!FSSystemProperty.IsArk && !FSSystemProperty.IsSmartMonitor)
            {
                addTypes += ",PC";
            }

            Singleton<LauncherVconfManager>.GetInstance().SetCategoryInfo(addTypes, data);
        }

        /// <summary>
        /// Handles SSO_LOGIN only. If the value differs from the last one seen, login is enforced
        /// and the user is not logged in, it acts on SIDEBAR_OVERLAY. When that is 1, it relaunches
        /// the configured launcher app with switch_page set to this component's ID. Otherwise it
        /// asks the extension BPI to reload this node's page. The new value is stored in every
        /// case.
        /// </summary>
        public void OnChange(FSConfigAdapter.IntKey key, int changedValue)
        {
            FSLogger.ErrorC("key: %s, changedValue : %d, sso_Login: %d",
                (long)changedValue,
                (long)sso_Login,
                FSLogger.GetEnumName(key));

            switch (key)
            {
                case FSConfigAdapter.IntKey.SSO_LOGIN:
                {
                    if (sso_Login != changedValue)
                    {
                        if (SsoUtil.CheckEnforceLogin() &&
                            !SsoUtil.IsLogin())
                        {
                            FSLogger.ErrorC("OnSSOChanged");

                            int isSidebarOverlay;
                            FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.SIDEBAR_OVERLAY, out isSidebarOverlay);
                            if (isSidebarOverlay == 1)
                            {
                                Dictionary<string, string> data = new Dictionary<string, string>() {
                                    { "switch_page", ID }
                                };

                                string pantanalAppId;
                                FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.LAUNCHER_APP_ID, out pantanalAppId);
                                AppLauncher.LaunchApp(pantanalAppId, data, false);
                            }
                            else
                            {
                                BPIFactory.GetExtInstance()?.RequestLoadPage(Node);
                            }
                        }
                    }
                    sso_Login = changedValue;
                    break;
                }
            }
        }

        /// <summary>
        /// A side bar layout change refreshes only the category name with the current MEDIA text,
        /// keyed by the same addTypes.
        /// </summary>
        public void OnChange(FSConfigAdapter.StrKey key, string changedValue)
        {
            switch (key)
            {
                case FSConfigAdapter.StrKey.LAUNCHER_SIDEBAR_LAYOUT:
                    Singleton<LauncherVconfManager>.GetInstance().UpdateCategoryInfo(addTypes, LauncherVconfManager.CategoryInfoField.Name, ResourceTab.Text(ResourceTab.TextType.MEDIA));
                    break;
            }
        }

        /// <summary>
        /// Detaches from the power manager created in RegisterEvents.
        /// </summary>
        ~CompMediaCategory()
        {
            powerManager.RemoveListener(this);
            powerManager = null;
        }

        public static Component Alloc(Component parent, string instanceId)
        {
            return new CompMediaCategory(parent, instanceId);
        }

        public override void OnSelected(Element element)
        {
            base.OnSelected(element);

            FSLogger.DebugC("%s Selected", ID);
        }

        /// <summary>
        /// Always returns true. While power is on, priority is 10. Otherwise it is 200 only when
        /// LAUNCHER_FOCUS is nonzero and this is the first request since power-off. Example: power
        /// not on, focus 1 and focusCount 0 give 200, and focusCount becomes 1, so the next call
        /// gives 10.
        /// </summary>
        public override bool WantToFocus(ref int priority)
        {
            priority = 10;
            if (powerManager.PowerState() == FSPowerManager.State.On)
            {
                FSLogger.InfoC("Power is on. priority : %d / focusCount : %d", (long)priority, (long)focusCount);
                ++focusCount;
                return true;
            }

            int focus;
            FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.LAUNCHER_FOCUS, out focus);
            if (focus != 0 && focusCount == 0)
            {
                priority = 200;
            }
            ++focusCount;
            FSLogger.InfoC("priority : %d / focusCount : %d", (long)priority, (long)focusCount);
            return true;
        }

        public override bool WantToAddApp(ref int priority, string storeId)
        {
            return CategoryManager.CheckAddAppPri(ref priority, storeId);
        }

        public override void AddApp(string storeId)
        {
            CategoryManager.AddAppToMedia(storeId);
        }

        public override bool WantToAddSource(ref int priority, string componentId)
        {
            return CategoryManager.CheckAddSourcePri(ref priority, componentId);
        }

        public override void AddSource(string componentId, AddToHomeManager.AddToHomeFrom from)
        {
            CategoryManager.AddSourceToMedia(componentId, from);
        }

        public override void AddSourceBG(string componentId, AddToHomeManager.AddToHomeFrom from)
        {
            CategoryManager.AddSourceBGToMedia(componentId, from);
        }

        private bool IsDuplicatedChild(string childID)
        {
            AppListManager appList = new AppListManager(null);
            return appList.CheckComponent(childID);
        }

        /// <summary>
        /// A power-off resets focusCount, so the next WantToFocus can again claim priority 200.
        /// </summary>
        public void OnPowerChange(FSPowerManager.State current, FSPowerManager.State previous)
        {
            switch(current)
            {
                case FSPowerManager.State.Off:
                    focusCount = 0;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// A disclaimer change reloads the children, because CompMediaCategoryCache picks the tab
        /// child by the disclaimer state.
        /// </summary>
        public void OnDisclaimerChanged(object arg)
        {
            FSLogger.DebugC("");
            base.ReloadChild();
        }

        private void WocAdapterVconfChangedCallback(IntPtr node, IntPtr userData)
        {
            ShowWOCAdapterNoti();
        }

        /// <summary>
        /// Loads the remaining count from the first line of the cache file; if the file is missing
        /// or cannot be parsed, the count falls back to 3.
        /// </summary>
        private void ReadCount()
        {
            try
            {
                using (FSStreamReader reader = new FSStreamReader(WOC_NOTI_COUNT_PATH))
                {
                    wocNotiCount = int.Parse(reader.ReadLine(), NumberStyles.Any, CultureInfo.InvariantCulture);
                }
            }
            catch(Exception e)
            {
                wocNotiCount = 3;
                FSLogger.DebugC("Exception :%s", e.Message);
            }
        }

        /// <summary>
        /// Writes the count as a single line; failures are only logged.
        /// </summary>
        private void SaveCount()
        {
            try
            {
                using (FSStreamWriter writer = new FSStreamWriter(WOC_NOTI_COUNT_PATH))
                {
                    writer.WriteLine(wocNotiCount.ToString());
                }
            }
            catch(Exception e)
            {
                FSLogger.DebugC("Exception :%s", e.Message);
            }
        }

        /// <summary>
        /// Posts the notice only when the signal type is "OFF", the powercheck flag is true, the
        /// adapter key is 0 and the count is nonzero. Each post lowers the count and saves it on a
        /// parallel task, so a starting count of 3 allows three notices across restarts.
        /// </summary>
        internal void ShowWOCAdapterNoti()
        {
            if (!IsSupportWOC)
                return;

            Vconf.GetBool(WOC_POWERCHECK_VCONF, out bool isPowercheckWoc);

            Vconf.GetInt(WOC_ADAPTER_VCONF, out int adapterValue);

            FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.CURRENT_SIGNAL_TYPE, out string currentSignalType);

            bool displayWoc = (currentSignalType == "OFF"
                            && isPowercheckWoc == true
                            && adapterValue == 0);
            if (!displayWoc || wocNotiCount == 0)
            {
                return;
            }

            FSLogger.DebugC("%d", (long)wocNotiCount);
            --wocNotiCount;

            FSParallelThread.Task(o =>
            {
                SaveCount();
                return null;
            });

            using (Notification noti = new Notification())
            {
                noti.Content = ResourceTab.Text(ResourceTab.TextType.WOC_ADAPTER);
                Notification.ActiveStyle style = new Notification.ActiveStyle();
                style.SetRemoveTime(30, 0);
                noti.AddStyle(style);

                NotificationManager.Post(noti);
            }
        }

        /// <summary>
        /// True only when the custom tv model type is 5. The answer is computed once and cached; an
        /// exception is logged and gives false without caching, so the next call tries again.
        /// </summary>
        internal static bool IsSupportWOC
        {
            get
            {
                try
                {
                    if (isSupportWOC == null)
                    {
                        int tvModelType = system_info.GetCustomInt(FMS_TV_MODEL_TYPE);
                        if (tvModelType == 5)
                        {
                            isSupportWOC = true;
                        }
                        else
                        {
                            isSupportWOC = false;
                        }
                    }
                    return (bool)isSupportWOC;
                }
                catch(Exception e)
                {
                    FSLogger.InfoC("Exception: %s", e.Message);
                }
                return false;
            }
        }
    }
}
