/*
 * Runs the settings launcher component and refreshes its accelerator children one at a time while
 * the settings layer is shown. When the layer child is created, OnChildEvent writes true to a Vdb
 * key that this object also listens to, so OnChangeValue calls RestartUpdateTimer. That timer's
 * OnTimer queues accelerator children into updateByShowList and starts an UpdateByShowTimer, whose
 * ticks call UpdateByTimer to update and drop the front item until the list is empty. Run must
 * come first, because SetEventHandlers registers the listeners; OnExit removes them along with the
 * maintenance-mode listener added in the constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.BPI.Library;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.System;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    /// <summary>
    /// Acts as its own timer handler, config listener, Vdb listener and BPI event listener, so
    /// every registration passes this.
    /// </summary>
    public class CompSetting : Component, OnBPIListener, ITimer, IUpdateByTimer, IConfigStrListener, IChangeValue
    {
        /// <summary>
        /// UpdateByTimer keeps updating only while the focused entity ID contains one of these two
        /// IDs.
        /// </summary>
        public static readonly string CLASS_ID = "s/setting";
        public static readonly string COMP_SETTING_HOTEL_CLASS_ID = "s/hotel.setting";

        /// <summary>
        /// Drives the per-item refresh. The constructor creates and starts a timer at
        /// UPDATE_INTERVAL (100), and each tick is forwarded to IUpdateByTimer.UpdateByTimer, whose
        /// return value goes back to the timer.
        /// </summary>
        private class UpdateByShowTimer : ITimer
        {
            public const int UPDATE_INTERVAL = 100;

            private IUpdateByTimer updateByTimer = null;
            private CSTimer timer = null;

            public UpdateByShowTimer(IUpdateByTimer updateByTimer)
            {
                this.updateByTimer = updateByTimer;

                FSLogger.InfoC("Starting channel update timer Inverval: %d1", UPDATE_INTERVAL);
                timer = BPIFactory.GetInstance().GetLibrary().GetTimer(UPDATE_INTERVAL);
                timer.SetHandler(this);
                timer.Start();
            }

            ~UpdateByShowTimer()
            {
                FSLogger.InfoC("Stop channel update timer");
            }

            /// <summary>
            /// Stops and drops the timer; a second call does nothing because timer is then null.
            /// </summary>
            public void Destroy()
            {
                FSLogger.DebugC("");
                timer?.Stop(true);
                timer = null;
            }

            public bool OnTimer()
            {
                return updateByTimer.UpdateByTimer();
            }
        }

        private CSTimer updateTimer = null;
        private static readonly uint TIMER_DELAY = 500;
        /// <summary>
        /// Any change to this key reloads the children, whatever the new value.
        /// </summary>
        private string maintenanceModeVconf = "db/menu/maintenance_mode";
        /// <summary>
        /// Set to 1 on INPUT_SELECTOR_VIEW and to 0 on INPUT_SELECTOR_BACK.
        /// </summary>
        private static readonly string MultiRoomOnDemand = "memory/acm/is_acmneeded";
        /// <summary>
        /// A value of 1 can start a refresh pass; UpdateByTimer writes it back to 0 once the list
        /// drains.
        /// </summary>
        private static readonly string QuickSettingForceUpdateRequest = "memory/quicksetting/forceupdate";
        private UpdateByShowTimer updateByShowTimer = null;
        /// <summary>
        /// Filled by OnTimer and consumed front-first by UpdateByTimer. It is cleared by
        /// RestartUpdateTimer, or by UpdateByTimer when focus leaves the settings entities.
        /// </summary>
        private List<CompSettingAcceleratorBase> updateByShowList = new List<CompSettingAcceleratorBase>();
        /// <summary>
        /// Vdb custom key holding whether the settings layer exists, written in OnChildEvent and
        /// read back in OnChangeValue.
        /// </summary>
        private static readonly string VDB_CompSettingOnShow = "CompSettingOnShow";

        public CompSetting(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {
            Elements = new[]
            {
                new SettingLauncherElement(this)
            };

            // The launcher is the only element, so it becomes current.
            CurrentElement = Elements[0];
            m_control = new ComponentControl(this, new CompSettingList(instanceId));

            // The maintenance-mode listener is registered here and removed in OnExit and in the
            // finalizer. A change reloads the children.
            Vconf.NotifyKeyChanged(maintenanceModeVconf, MaintenanceModeChangedCallback, new IntPtr(0));
        }

        ~CompSetting()
        {
            // The listener is also removed in OnExit, so the removal can happen twice.
            Vconf.IgnoreKeyChanged(maintenanceModeVconf, MaintenanceModeChangedCallback);
        }

        private void MaintenanceModeChangedCallback(IntPtr node, IntPtr userData)
        {
            // Copies the native key node to read its name and integer value, which are only
            // logged.
            VconfKeyNode keyNode = Marshal.PtrToStructure<VconfKeyNode>(node);
            string keyname = Marshal.PtrToStringAnsi(keyNode.keyname);
            int value = keyNode.intValue;

            FSLogger.InfoC("MaintenanceModeVconf Changed :: Key: %s1, Value: %d1", value, keyname);


            ReloadChild();
        }

        public override void OnExit()
        {
            // Undoes each registration made in SetEventHandlers, plus the maintenance-mode
            // listener added in the constructor.
            base.OnExit();
            BPIFactory.GetInstance().UnregisterEvent(this);
            Singleton<CompSettingEnableChecker>.GetInstance().SettingsServiceReadyDoneEvent -= OnSettingsServiceReadyDoneEvent;
            FSConfigAdapter.GetInstance().UnregisterConfigStrChanged(FSConfigAdapter.StrKey.COUNTRY_CODE, this);
            Vconf.IgnoreKeyChanged(QuickSettingForceUpdateRequest, OnForceUpdateVconfCallback);
            Vconf.IgnoreKeyChanged(maintenanceModeVconf, MaintenanceModeChangedCallback);
            Singleton<Vdb>.GetInstance().UnregisterListener(CompSettingMobileManager.VDB_MOBILEONSELECTED, this);
            Singleton<Vdb>.GetInstance().UnregisterListener(VDB_CompSettingOnShow, this);
            Singleton<CompSettingContextAwareManager>.GetInstance().FinalizeService();
            CompSettingCommon.Dispose();
        }

        public static Component Alloc(Component parent, string instanceId)
        {
            return new CompSetting(parent, instanceId);
        }

        public override void Run(int syncCount = 0)
        {
            // In the settings process the caller's syncCount is passed through; elsewhere 2 is
            // passed instead.
            if (DB.PACKAGE_NAME == CompSettingCommon.PROCESS_NAME)
            {
                base.Run(syncCount);
            }
            else
            {
                base.Run(2);
            }

            // Listeners are registered only after base.Run, so OnExit has matching registrations
            // to remove.
            SetEventHandlers();
        }

        public override void OnSelected(Element element)
        {
            base.OnSelected(element);
        }

        public override string ContentInfo()
        {
            return "org.tizen.menu";
        }

        public override string ContentType()
        {
            return "settings";
        }

        public override string VoiceName()
        {
            return ResourceSettingLauncher.VoiceName();
        }

        public void OnBPIEvent(BPIEvent e)
        {
            FSLogger.InfoC("[Event Received] %s1", FSLogger.GetEnumName(e));

            switch (e)
            {
                case BPIEvent.INPUT_SELECTOR_VIEW:
                    // Outside the settings process, ShowState follows the input selector; inside
                    // it, OnChildEvent sets ShowState instead.
                    if (DB.PACKAGE_NAME != CompSettingCommon.PROCESS_NAME)
                    {
                        CompSettingCommon.ShowState = true;
                    }

                    Vconf.SetInt(MultiRoomOnDemand, 1);
                    break;
                case BPIEvent.INPUT_SELECTOR_BACK:

                    FSLogger.DebugC("GUI Hide");
                    if (DB.PACKAGE_NAME != CompSettingCommon.PROCESS_NAME)
                    {
                        CompSettingCommon.ShowState = false;
                    }

                    Vconf.SetInt(MultiRoomOnDemand, 0);
                    break;
            }
        }

        private void SetEventHandlers()
        {
            Component focused = BPIFactory.GetInstance().FocusedEntity() as Component;
            BPIFactory.GetInstance().RegisterEvent(this);
            // Only when the enable checker is not yet ready does this ask it to wait and subscribe
            // for the ready event. OnExit's -= is harmless if the handler was never added.
            if (!Singleton<CompSettingEnableChecker>.GetInstance().IsReady())
            {
                Singleton<CompSettingEnableChecker>.GetInstance().WaitSettingServiceReady();
                Singleton<CompSettingEnableChecker>.GetInstance().SettingsServiceReadyDoneEvent +=
                    OnSettingsServiceReadyDoneEvent;
            }


            FSConfigAdapter.GetInstance()
                .RegisterConfigStrChanged(FSConfigAdapter.StrKey.COUNTRY_CODE, this); // registerCFGListeners
            Vconf.NotifyKeyChanged(QuickSettingForceUpdateRequest,
                OnForceUpdateVconfCallback, IntPtr.Zero); // registerForceUpdateVconfListener
            // Registering for VDB_CompSettingOnShow lets this object react to its own writes from
            // OnChildEvent.
            Singleton<Vdb>.GetInstance().RegisterListener(CompSettingMobileManager.VDB_MOBILEONSELECTED, this);
            Singleton<Vdb>.GetInstance().RegisterListener(VDB_CompSettingOnShow, this);
            Singleton<CompSettingContextAwareManager>.GetInstance().Init(); // registerContextAwarenessServiceHandle
        }

        public void OnChangeValue(Vdb.StringKey key, string value)
        {
        }

        public void OnChangeValue(Vdb.IntegerKey key, int value)
        {
        }

        public void OnChangeValue(string key, object value)
        {
            if (key == CompSettingMobileManager.VDB_MOBILEONSELECTED)
            {
                // SelectedBy is reset on every change to this key, whatever the value.
                Singleton<Vdb>.GetInstance().SetCustomKey("SelectedBy", "");
                string strVal = value as string;
                // string.Equals is ordinal here, so only the exact lowercase "true" restarts the
                // mobile select timer.
                if (strVal != null && string.Equals(strVal, "true"))
                {
                    CompSettingMobileManager.GetInstance().RestartMobileSelectTimer();
                }
            }
            else if (key == VDB_CompSettingOnShow)
            {
                // A false or non-bool value does nothing; hiding the layer does not stop timers
                // here.
                if (value is bool b && b)
                {
                    RestartUpdateTimer();
                }
            }
        }

        /// <summary>
        /// Reached from updateTimer after RestartUpdateTimer, and called directly by the
        /// force-update callback. It returns false in every path, including after an exception.
        /// </summary>
        public bool OnTimer()
        {
            FSLogger.DebugC("OnTimer");
            try
            {
                Component settingLayer = Child(CompSettingLayer.CLASS_ID);
                if (settingLayer == null)
                {
                    FSLogger.ErrorC("settingLayer is null");
                    return false;
                }

                if (settingLayer.ChildAll() == null)
                {
                    FSLogger.ErrorC("settingLayer child is null");
                    return false;
                }

                // Copies the children, so the loop does not depend on later changes to the layer's
                // own list.
                List<Component> settingComponents = new List<Component>(settingLayer.ChildAll().ToArray());
                foreach (Component cmp in settingComponents)
                {
                    FSLogger.DebugC("ID: %s1", cmp.ID);
                    // Children that are not accelerators get OnShow at once instead of being
                    // queued.
                    if (cmp is not CompSettingAcceleratorBase settingAccelerator)
                    {
                        FSLogger.ErrorC("settingAccelerator is null");
                        if (cmp is Entity entity)
                        {
                            entity.OnShow();
                        }
                        continue;
                    }
                    FSLogger.DebugC("Setting Accelerator ID: %s1", settingAccelerator.ID);
                    // Nothing clears the list here; RestartUpdateTimer clears it before its timer
                    // fires.
                    updateByShowList.Add(settingAccelerator);
                }

                // Any running per-show timer is replaced, so only one drains the list.
                if (updateByShowTimer != null)
                {
                    updateByShowTimer.Destroy();
                    updateByShowTimer = null;
                }

                updateByShowTimer = new UpdateByShowTimer(this);
            }
            catch (Exception e)
            {
                FSLogger.Error(e);
            }

            return false;
        }

        public bool UpdateByTimer()
        {
            // FocusedEntity may be null, so service may be null.
            string service = FocusedEntity()?.ID;
            FSLogger.DebugC("UpdateByTimer focused ID: %s1", service);

            // The check is true only for a non-null ID containing neither string. For example
            // "s/hotel.setting" does not contain "s/setting", so the second test is needed. A null
            // ID gives null == false, which is false, so the list is kept.
            if (service?.Contains(CLASS_ID) == false && service?.Contains(COMP_SETTING_HOTEL_CLASS_ID) == false)
            {
                FSLogger.ErrorC("Current Focused Entity is not setting related entity stop update");
                updateByShowList?.Clear();
            }

            if (updateByShowList == null || updateByShowList.Count < 1)
            {
                // The force-update key is read and reset only when a per-show timer was running,
                // meaning a pass has just finished.
                if (updateByShowTimer != null)
                {
                    Vconf.GetInt(QuickSettingForceUpdateRequest, out int forceUpdateValue);
                    if (forceUpdateValue == 1)
                    {
                        FSLogger.DebugC("All update finished. Set vconf to 0");
                        CompSettingCommon.ForceEnableUpdate = false;
                        Vconf.SetInt(QuickSettingForceUpdateRequest, 0);
                    }

                    updateByShowTimer.Destroy();
                    updateByShowTimer = null;
                }

                return false;
            }

            // With items left, one accelerator is updated per tick: three queued items take three
            // ticks, and the fourth tick finds the list empty and stops.
            FSLogger.DebugC("updateByShowList[0].ID = %s1", updateByShowList[0].ID);
            updateByShowList[0].UpdateByOnShow();
            updateByShowList.RemoveAt(0);
            return true;
        }

        private void OnSettingsServiceReadyDoneEvent()
        {
            FSLogger.DebugC("OnServiceReady");
            // Queues an enable pass and then a visible pass through FSEventManager; each pass
            // queues one further event per child.
            FSEventManager.Send(UpdateEnableStatus, new FSEventManager.Object(false));
            FSEventManager.Send(UpdateVisibleStatus, new FSEventManager.Object(false));
        }

        private void UpdateEnableStatus(FSEventManager.Object obj)
        {
            Component settingLayer = Child(CompSettingLayer.CLASS_ID);
            if (settingLayer == null)
            {
                FSLogger.ErrorC("settingLayer is null");
                return;
            }

            List<Component> settingComponents = settingLayer.ChildAll();
            if (settingComponents == null)
            {
                FSLogger.ErrorC("settingLayer child is null");
                return;
            }

            bool flag = (bool)obj.userdata;
            foreach (Component cmp in settingComponents)
            {
                CompSettingAcceleratorBase settingAcceleratorBase = cmp as CompSettingAcceleratorBase;
                // cmp is declared inside the loop, so each lambda gets its own variable; children
                // that are not accelerators become null and ?. skips them.
                FSEventManager.Send<FSEventManager.Object>(o =>
                {
                    FSLogger.DebugC("  --> %s1", settingAcceleratorBase?.ID);
                    settingAcceleratorBase?.UpdateEnable();
                }, null);
            }
        }

        private void UpdateVisibleStatus(FSEventManager.Object obj)
        {
            Component settingLayer = Child(CompSettingLayer.CLASS_ID);
            if (settingLayer == null)
            {
                FSLogger.ErrorC("settingLayer is null");
                return;
            }

            List<Component> settingComponents = settingLayer.ChildAll();
            if (settingComponents == null)
            {
                FSLogger.ErrorC("settingLayer child is null");
                return;
            }

            bool flag = (bool)obj.userdata;
            foreach (Component cmp in settingComponents)
            {
                CompSettingAcceleratorBase accelerator = cmp as CompSettingAcceleratorBase;
                FSEventManager.Send<FSEventManager.Object>(o =>
                {
                    FSLogger.DebugC("  --> %s1", accelerator?.ID);
                    // Same per-child queuing as UpdateEnableStatus, but calls SetVisible.
                    accelerator?.SetVisible();
                }, null);
            }
        }


        public override void OnChildEvent(ChildEvent type, Component comp)
        {
            FSLogger.ErrorC("%s1, %s2", FSLogger.GetEnumName(type), comp.ID);
            // Only the settings layer child is handled. CREATED writes true to
            // VDB_CompSettingOnShow, which leads to RestartUpdateTimer through OnChangeValue;
            // DELETED writes false.
            if (comp.ID.Equals(CompSettingLayer.CLASS_ID))
            {
                if (type == ChildEvent.CREATED)
                {
                    Singleton<Vdb>.GetInstance().SetCustomKey(VDB_CompSettingOnShow, true);
                    CompSettingCommon.ShowState = true;
                }
                else if (type == ChildEvent.DELETED)
                {
                    Singleton<Vdb>.GetInstance().SetCustomKey(VDB_CompSettingOnShow, false);
                    CompSettingCommon.ShowState = false;
                }
            }
        }

        public void OnChange(FSConfigAdapter.StrKey key, string changedValue)
        {
            switch (key)
            {
                case FSConfigAdapter.StrKey.COUNTRY_CODE:
                    // A country change drops the cached UI JSON.
                    CompSettingCommon.ClearUIJsonCache();
                    break;
            }
        }

        private void OnForceUpdateVconfCallback(IntPtr node, IntPtr userData)
        {
            FSLogger.DebugC("OnForceUpdateVconfCallback");
            VconfKeyNode keyNode = Marshal.PtrToStructure<VconfKeyNode>(node);
            string keyname = Marshal.PtrToStringAnsi(keyNode.keyname);
            int value = keyNode.intValue;

            FSLogger.InfoC("ForceUpdateVconf Changed, Key: %s1, Value: %d1, timerInProgress: %s2", value, keyname,
                updateByShowTimer != null ? "T" : "F");

            // Starts a pass only in the settings process and only when no per-show timer is
            // running. ForceEnableUpdate stays true until UpdateByTimer drains the list and resets
            // the key.
            if (value == 1 && DB.PACKAGE_NAME == CompSettingCommon.PROCESS_NAME && null == updateByShowTimer)
            {
                CompSettingCommon.ForceEnableUpdate = true;
                OnTimer();
            }
        }

        private void RestartUpdateTimer()
        {
            FSLogger.DebugC("RestartUpdateTimer");
            // The timer is created once, with delay TIMER_DELAY (500), and reused by later calls.
            if (updateTimer == null)
            {
                updateTimer = BPIFactory.GetInstance().GetLibrary().GetTimer(TIMER_DELAY);
                updateTimer.SetHandler(this);
            }

            // Stopping, clearing and then starting makes a repeated show begin from an empty list
            // with a fresh delay.
            updateTimer.Stop(true);
            updateByShowList.Clear();
            updateTimer.Start();
        }
    }
}
