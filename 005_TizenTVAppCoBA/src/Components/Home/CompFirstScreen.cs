/*
 * Builds the home sidebar's first-screen component and its single element. The element writes a
 * "Smart Hub" config JSON whose extension names the child to focus by default. It falls back to
 * the media category ID when that child is missing, or when login is enforced but no user is
 * signed in. Run registers the component for BPI, disclaimer, category, component-observer and
 * home-zero config events. Category, disclaimer and home-zero changes all restart one 500 ms
 * timer, whose tick reloads children, elements and the item. OnExit stops that timer and
 * unregisters the same listeners.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Threading.Tasks;
using Com.Quavilor.TV.CSFS;
using Com.Quavilor.TV.CSFS.Common;
using Tizen.TV.Service.CoBA;
using Tizen.TV.Service.CoBA.Core.Util;
using Tizen.TV.Service.CoBA.BPI.Library;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.System;
using Com.Quavilor.TV.CSFS.HomeSidebar;
using Newtonsoft.Json.Linq;

namespace Tizen.Tv.App.CoBA.Components.Home
{
    /// <summary>
    /// SIDEBARFIRSTSCREEN element for home sidebar
    /// </summary>
    public class SidebarFirstScreenElement : Element
    {
        private const string MEDIA_CATEGORY_ID = "d/media.zero.category";
        /// <summary>
        /// Preferred focus target, initialised to the media category ID, which is also the fallback
        /// value.
        /// </summary>
        private string defaultFocusID = MEDIA_CATEGORY_ID;

        public SidebarFirstScreenElement(Entity parent, string json = null) : base(parent, json)
        {
        }

        /// <summary>
        /// Rebuilds UIJson from nothing on each call, so the output follows the current children
        /// and login state.
        /// </summary>
        public override void Update()
        {
            JObject ncType = new JObject();
            ncType.Add("title", "Smart Hub");
            ncType.Add("type", "Config");
            ncType.Add("hide_priority", "window");

            List<Component> list;
            // If the parent is not a SidebarFirstscreen, list and component are both null and the
            // fallback below is used.
            list = (Parent as SidebarFirstscreen)?.ChildAll();
            var component = list?.Where(comp => comp.ID == defaultFocusID).FirstOrDefault();

            // For example, if no child has the ID held in defaultFocusID, default_focus becomes
            // "d/media.zero.category".
            string default_focus = component == null ? MEDIA_CATEGORY_ID : defaultFocusID;
            // Enforced login with no signed-in user overrides any child that was found.
            if (SsoUtil.CheckEnforceLogin() && !SsoUtil.IsLogin())
            {
                FSLogger.InfoC("[SSO Logout] Set to Media Category");
                default_focus = MEDIA_CATEGORY_ID;
            }
            else
            {
                // Logs only when the fallback replaced the preferred ID.
                if (default_focus != defaultFocusID)
                {
                    FSLogger.InfoC("%s1 is not exist. Set Default focus to %s2", defaultFocusID, default_focus);
                }
            }

            // The result looks like {"title":"Smart
            // Hub","type":"Config","hide_priority":"window","extension":{"default_focus":"d/media.zero.category"}}.
            JObject extension = new JObject();
            extension.Add("default_focus", default_focus);
            ncType.Add("extension", extension);

            FSLogger.InfoC("default_focus: %s1", default_focus);
            UIJson = ncType.ToString();
            FSLogger.DebugC(UIJson);
        }
    }

    /// <summary>
    /// FIRSTSCREEN component for home sidebar
    /// </summary>
    public class SidebarFirstscreen : Component, ITimer, CategoryListManager.ICategoryChanged, IDisclaimerChangedListener, OnBPIListener,
                                                                    IComponentListener, IAdditionalConfigIntListener
    {
        public static readonly string CLASS_ID = "s/firstscreen";

        private CSTimer reloadTimer = null;
        /// <summary>
        /// Limits observer notifications for this component to the Run notify type.
        /// </summary>
        private readonly uint componentObserveMask = Mask.NotifyType.Run;
        private static readonly string QUICKSETTING_LOAD = "memory/home/quick_setting_load_done";
        private const string VCONF_MAINTENANCE_MODE = "db/menu/maintenance_mode";
        private static readonly uint TIMER_DELAY = 500;
        private SidebarCompFirstScreenCache compSidebarCache = null;

        public SidebarFirstscreen(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {
            // A maintenance mode of 1 marks quick settings as loaded at once. Otherwise
            // OnCompNotify sets the flag when the s/setting.layer.edit child is added.
            Vconf.GetInt(VCONF_MAINTENANCE_MODE, out int maintenanceMode);
            if (maintenanceMode == 1)
            {
                Vconf.SetBool(QUICKSETTING_LOAD, true);
                FSLogger.ErrorC("quick_setting_load_done is set as TRUE");
            }

            // The cache is handed to the component control, and the element array holds exactly
            // one element, which is made current so Update can fill UIJson.
            compSidebarCache = new SidebarCompFirstScreenCache(this);

            m_control = new ComponentControl(this, compSidebarCache);
            Elements = new Element[] { new SidebarFirstScreenElement(this) };
            CurrentElement = Elements[0];

            // Maps the media category ID to the launcher vconf key list.
            List<string> launcherVconfList = new List<string>() { "db/eden/launcher/list" };
            Singleton<LauncherVconfManager>.GetInstance().SetLauncherVconf("d/media.zero.category", launcherVconfList);
        }

        public override void Run(int syncCount = 0)
        {
            // While the dbReady file is absent, base.Run gets syncCount 1 and runs between
            // TransactionBegin and TransactionEnd. Both calls are skipped if no ext instance
            // exists.
            if(!File.Exists(HomeSidebarReady.dbReady))
            {
                BPIFactory.GetExtInstance()?.TransactionBegin();
                base.Run(syncCount: 1);               
                BPIFactory.GetExtInstance()?.TransactionEnd();
            }
            else
            {
                base.Run(syncCount);
            }

            // Listeners are registered only after base.Run returns, in either branch.
            RegisterEvent();

            // Gets the DemoChecker singleton on a parallel task, timed under the "AddUsbCB" label.
            // Any exception is logged and not rethrown.
            FSParallelThread.Task(o =>
            {
                try
                {
                    using (new CheckTime("AddUsbCB"))
                    {
                        Singleton<DemoChecker>.GetInstance();
                    }
                }
                catch(Exception ex)
                {
                    FSLogger.Exception(ex);
                }
                return null;
            }, null, false, 5000);

        }

        public override void OnExit()
        {
            base.OnExit();

            // Stopping and dropping the timer keeps a pending tick from reaching OnTimer after
            // exit.
            reloadTimer?.Stop(true);
            reloadTimer = null;
            compSidebarCache = null;
            m_control = null;
            UnregisterEvent();
        }

        public override void OnChildEvent(ChildEvent type, Component comp)
        {
        }

        public static Component Alloc(Component parent, string instanceId)
        {
            return new SidebarFirstscreen(parent, instanceId);
        }

        /// <summary>
        /// Each tick runs the reload, the element update and the item update in that order, then
        /// returns false.
        /// </summary>
        public bool OnTimer()
        {
            ReloadChild();
            UpdateElements();
            UpdateItem();

            return false;
        }

        public void OnCategoryChanged()
        {
            StartReloadChildTimer();
        }

        /// <summary>
        /// Reloads only when the disclaimer is not in its default-agree state.
        /// </summary>
        public void OnDisclaimerChanged(object arg)
        {
            FSLogger.DebugC("");

            if (!Singleton<Disclaimer>.GetInstance().IsDisclaimerAgreeDefault())
            {
                StartReloadChildTimer();
            }
        }

        public void OnBPIEvent(BPIEvent e)
        {
            FSLogger.InfoC("%s1", FSLogger.GetEnumName(e));

            // Only CSInitCompleted is handled. A pending add-tile request then switches the page
            // and adds the component.
            switch (e)
            {
                case BPIEvent.CSInitCompleted:
                    if (Singleton<AddToHomeManager>.GetInstance().HasAddInfo(AddToHomeManager.AddType.ADD_TILE))
                    {
                        FSLogger.InfoC("Request to change category to add tile");
                        Singleton<AddToHomeManager>.GetInstance().SwitchPageAndAddComponent(AddToHomeManager.AddType.ADD_TILE);
                    }
                    break;
            }
        }

        public void OnChange(string key, int changedValue)
        {
            // Changes to other int config keys are ignored.
            if (key == HomeZero.VCONF_HOME_ZERO)
            {
                StartReloadChildTimer();
            }
        }

        private void RegisterEvent()
        {
            BPIFactory.GetInstance().RegisterEvent(this);
            Singleton<Disclaimer>.GetInstance().RegisterEventHandler(this);
            Singleton<CategoryListManager>.GetInstance().RegisterCategoryChangedListener(this);
            Singleton<ComponentObserver>.GetInstance().SubscribeListener(this, componentObserveMask);
            FSConfigAdapter.GetInstance().RegisterConfigIntChanged(HomeZero.VCONF_HOME_ZERO, this);
        }

        /// <summary>
        /// Undoes each registration made in RegisterEvent.
        /// </summary>
        private void UnregisterEvent()
        {
            FSConfigAdapter.GetInstance().UnregisterConfigIntChanged(HomeZero.VCONF_HOME_ZERO, this);
            Singleton<CategoryListManager>.GetInstance().UnregisterCategoryListChangedListener(this);
            Singleton<Disclaimer>.GetInstance().UnregisterEventHandler(this);
            BPIFactory.GetInstance().UnregisterEvent(this);
            Singleton<ComponentObserver>.GetInstance().UnsubscribeListener(this, componentObserveMask);
        }

        /// <summary>
        /// Each trigger that arrives within the delay stops and restarts the timer, so a burst of
        /// changes leads to one OnTimer. For example, a category change at 0 ms and a config change
        /// at 300 ms lead to a single reload near 800 ms.
        /// </summary>
        private void StartReloadChildTimer()
        {
            try
            {
                // Triggers that arrive after the component is no longer valid are dropped.
                if (!Valid)
                {
                    FSLogger.ErrorC("%s1 exit", ID);
                    return;
                }

                if (reloadTimer == null)
                {
                    // The timer is created lazily on the first trigger and reused after that.
                    reloadTimer = BPIFactory.GetInstance().GetLibrary().GetTimer(TIMER_DELAY);
                    reloadTimer.SetHandler(this);
                }
                else
                {
                    reloadTimer.Stop(true);
                }
                reloadTimer.Start();
            }
            catch (Exception ex)
            {
                FSLogger.Error(ex);
            }
        }

        /// <summary>
        /// Called before an event when a component were added by driver
        /// </summary>
        public bool OnCompPreCondition(CompEventType eventType, object obj)
        {
            // Accepts every event without checking it.
            return true;
        }
        /// <summary>
        /// Called after an event when a component were added by driver
        /// </summary>
        public void OnCompPostCondition(CompEventType eventType, object obj)
        {
        }
        /// <summary>
        /// Receive an notify from component
        /// </summary>
        public void OnCompNotify(CompNotifyType notifyType, object obj)
        {
            FSLogger.InfoC($"OnCompNotify notifyType: {notifyType}");
            if (obj == null)
                return;

            // A non-Component obj gives a null classID, which matches no case.
            string classID = (obj as Component)?.ClassID;
            switch (notifyType)
            {
                case CompNotifyType.Added:
                    switch (classID)
                    {
                        // Only the addition of the settings layer edit child marks quick settings
                        // as loaded.
                        case "s/setting.layer.edit":
                            Vconf.SetBool(QUICKSETTING_LOAD, true);
                            FSLogger.ErrorC("quick_setting_load_done is set as TRUE");
                            break;
                    }
                    break;
            }
        }
    }


}
