/*
 * Runs the homescreen lifecycle. OnCreate builds the app list, power, image and command managers,
 * registers for colour-temperature changes on a background task, and then starts the BPI factory.
 * OnAppControlReceived reads the control entries one by one into flags and values, then acts on
 * them and records the control data and caller in Vdb. OnHide saves the colour temperature into
 * prevContrast, and OnShow rebuilds every list if the value has changed since then. A locale
 * change refreshes the first screen's component tree and queues one language update per grandchild
 * component. OnTerminate releases what OnCreate created.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Manager;
using Tizen.TV.Service.CoBA.Core.Util;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA2.BPI;
using static Tizen.TV.Service.CoBA.Common.FSConfigAdapter;


namespace Tizen.TV.Service.CoBA2.Core
{
    class CoBAMain : BPIMain, IConfigIntListener
    {
        private static readonly uint TIMER_UPDATE = 30000;
        /// <summary>
        /// Blocks a second OnCreate. StartBPI sets it to true, StopBPI clears it, and OnCreate sets
        /// it again at the end even if StartBPI threw.
        /// </summary>
        private bool flagStart = false;
        AppListManager alm = null;
        string initialFocusID;
        bool audioFeedback;

        FSPowerManager powerManager = null;
        private BPIImageManager imageManagerBPI = null;

        public string Title { get { return "CoreMain"; } }
        /// <summary>
        /// The value -1 means no colour-temperature snapshot exists yet. OnHide stores the current
        /// value here, OnChange may seed it, and OnShow compares against it.
        /// </summary>
        private int prevContrast = -1;
        /// <summary>
        /// Set when OnAppControlReceived has already auto-added a source, so that the OnResume that
        /// follows does not add it again. OnResume clears it.
        /// </summary>
        private bool addSource = false;

        /// <summary>
        /// Counts CheckPerformance runs. It is never reset.
        /// </summary>
        private int ckperf = 0;
        private void CheckPerformance(FSEventManager.Object obj)
        {
            // OnCreate posts the first run. Runs 1 and 2 each post another run through the event
            // queue, and run 3 writes 1 to CPM_END_STATUE, so the flag is set after three trips
            // through the queue.
            FSLogger.CheckTimeC("CheckPerformance - %d1", ++ckperf);
            if (ckperf == 3)
            {
                Singleton<Vdb>.GetInstance().Set(Vdb.IntegerKey.CPM_END_STATUE, 1);
            }
            else
            {
                FSEventManager.Send(CheckPerformance, new FSEventManager.Object(0));
            }
        }

        /* start point of homescreen. it's BPI */
        public void OnCreate()
        {
            FSLogger.DebugC("OnCreate");

            using (new CheckTime("OnCreate", "OnCreate"))
            {
                FSLogger.DebugC("A");
                // Re-entry guard: the whole creation sequence runs only while flagStart is false.
                if (flagStart)
                {
                    FSLogger.DebugC("A");
                    return;
                }

                try
                {
                    String root_resources = Singleton<ResourceManager>.GetInstance().Path();
                    FSLogger.CheckTimeC("------------------ OnCreate Start --------------------- BEGIN : resource package: %s1", root_resources);
                    FSEventManager.Send(CheckPerformance, new FSEventManager.Object(0));
                    // The focus ID given to the constructor is passed on before any list building
                    // starts.
                    alm = new AppListManager(null);
                    alm.SetInitialFocusID(initialFocusID);

                    powerManager = new FSPowerManager();

                    /* init BPIFactory */
                    BPIFactory2.GetInstance().SetResourceRootDir(root_resources);
                    // The resource root has to be set before Create, so the factory builds from
                    // the resource package path read above.
                    BPIFactory2.GetInstance().Create();

                    Singleton<CommandManager>.GetInstance();

                    FSParallelThread.Task((o) =>
                    {
                        // Reduce 500ms by executing 
                        // config int registration asynchronously because of
                        // expensive LocaleConfig.SetDefaultCountryCodeStr jobs
                        FSConfigAdapter.GetInstance().RegisterConfigIntChanged(IntKey.COLOR_TEMPERATURE, this);
                        return null;
                    }, null, false, 5000);

                    // If anything in this block throws, the steps after it are skipped and the
                    // exception is only logged. BPI is still started in the next block.
                    imageManagerBPI = new BPIImageManager();
                    imageManagerBPI.Create();
                }
                catch (Exception e)
                {
                    FSLogger.Exception(e);
                }

                try
                {
                    FSLogger.DebugC("OnCreate End");

                    // Runs in its own try block, so a failure during manager setup does not stop
                    // BPI from starting.
                    StartBPI();

                    FSLogger.DebugC("OnCreate Done");
                }
                catch (Exception e)
                {
                    FSLogger.Exception(e);
                }
                flagStart = true;
            }
        }

        public void OnChange(IntKey key, int changedValue)
        {
            // Only COLOR_TEMPERATURE is handled, and only while no snapshot exists (prevContrast
            // is -1).
            switch (key)
            {
                case IntKey.COLOR_TEMPERATURE:
                    //changedValue 0 : full 1 : warm
                    if (prevContrast == -1)
                    {
                        // Seeds prevContrast with the opposite of the new value so that the next
                        // OnShow sees a difference. For example, a change to 0 stores 1, then
                        // OnShow reads 0, finds 1 ≠ 0, and calls UpdateAll. Values other than 0
                        // and 1 leave the snapshot at -1.
                        if (changedValue == 0)
                        {
                            prevContrast = 1;
                        }
                        else if (changedValue == 1)
                        {
                            prevContrast = 0;
                        }
                    }
                    break;
            }
        }

        public void OnAppControlReceived(AppControlEventArgs e)
        {
            FSLogger.DebugC("OnAppControlReceive: " + e);
            FSLogger.DebugC("OnAppControlReceive: %s1", e?.CallerAppId);
            bool update_app = false;
            bool setControl = false;
            bool tnc_show = false;
            string appId = "";
            string PERFMON_PATH = "";
            int PERFMON_LINE_NUM = 0;

            // When the caller is the configured default voice assistant, the Bixby manager is
            // initialised before any control entries are handled.
            if (e.receivedApp.CallerApplicationId == GetCurrentDefaultAssistantAppID())
            {
                Singleton<BixbyManager>.GetInstance().Initialize();
            }

            if (e.control != null)
            {
                // Each entry is matched by the first branch in this else-if chain that fits. The
                // matching results are gathered and acted on only after the loop ends.
                foreach (var i in e.control)
                {
                    FSLogger.DebugC("OnShow   %s1 = %s2", i.Key, i.Value);

                    // Only these four entry points set a KPI reference. "cold_booting" and
                    // "booting" share one value, and any other entry point is ignored.
                    if (i.Key == "entry_point")
                    {
                        switch (i.Value)
                        {
                            case "smarthub_key":
                                Singleton<KPILogger>.GetInstance().SetInReference("smarthub_key");
                                break;
                            case "exit_key":
                                Singleton<KPILogger>.GetInstance().SetInReference("exit_key");
                                break;
                            case "source_key":
                                Singleton<KPILogger>.GetInstance().SetInReference("source_key");
                                break;
                            case "cold_booting":
                            case "booting":
                                Singleton<KPILogger>.GetInstance().SetInReference("booting");
                                break;
                        }
                    }
                    else if (i.Key == "icon_updated" && i.Value == "1")
                    {
                        update_app = true;
                    }
                    else if (i.Key.Contains("appId"))
                    {
                        appId = i.Value;
                        setControl = true;
                    }
                    else if (i.Key == "tnc_show" && i.Value == "1")
                    {
                        tnc_show = true;
                    }
                    else if (i.Key == "PERFMON_PATH")
                    {
                        PERFMON_PATH = i.Value;
                    }
                    else if (i.Key == "PERFMON_LINE_NUM")
                    {
                        // Parsed with the invariant culture. The perfmon log is saved only when
                        // this value is greater than 0 and a path is also given.
                        PERFMON_LINE_NUM = int.Parse(i.Value, NumberStyles.Any, CultureInfo.InvariantCulture.NumberFormat);
                    }
                    else if (i.Key == "disable_comp")
                    {
                        ControlComponent(e.CallerAppId, i.Value, false);
                        // Leaves the whole loop, so entries after an enable_comp or disable_comp
                        // key are not processed.
                        break;
                    }
                    else if (i.Key == "enable_comp")
                    {
                        ControlComponent(e.CallerAppId, i.Value, true);
                        break;
                    }
                    else if (i.Key == "__COBA_REQUEST_FOCUS_GROUPTAG__")
                    {
                        FSEventManager.Send(
                            (FSEventManager.Object o) =>
                            {
                                // Defer to handle comp's 'onShow'
                                alm?.SetFocusOnShow();
                            },
                            null,
                            FSEventManager.Priority.Event, "OnAppControlReceived");
                    }
                }

                if (FSSystemProperty.IsEdenProfile)
                {
                    //add app by appid
                    if (setControl)
                    {
                        // Adds the app to the home screen by its store ID only if it is not
                        // already there.
                        if (Singleton<AddToHomeManager>.GetInstance().CheckAddApp(appId) == false)
                        {
                            Singleton<WebAppCommon>.GetInstance().AddToHomeByStoreId(appId);
                        }
                    }
                    //app auto add
                    if (Singleton<AddToHomeManager>.GetInstance().HasAddInfo(AddToHomeManager.AddType.SOURCE))
                    {
                        Singleton<AddToHomeManager>.GetInstance().SwitchPageAndAddComponent(AddToHomeManager.AddType.SOURCE);
                        // Marks the control data, which is serialized into Vdb further down, and
                        // sets addSource so the following OnResume skips a second add.
                        e.control.Add("addSource", "true");
                        addSource = true;
                    }
                }

                if (update_app)
                {
                    FSEventManager.Send(OnWASIconUpdated, new FSEventManager.Object(null), FSEventManager.Priority.Event, "OnAppControlReceived");
                }

                if (tnc_show)
                {
                    // Shows the network-disabled message first and the disclaimer warning only if
                    // that one was not shown. Either early return skips storing the control data
                    // and the caller ID.
                    if (Message.Show(Message.Type.NETWORK_DISABLE, e.CallerAppId, resetCountdown: true))
                    {
                        FSLogger.DebugC("NetworkDisable return");
                        return;
                    }
                    if (Message.Show(Message.Type.DISCLAIMER_WARNING, e.CallerAppId, resetCountdown: true))
                    {
                        FSLogger.DebugC("DisclaimerWarning return");
                        return;
                    }
                }

                // A perfmon request only saves the log and returns, so the control data and the
                // caller ID are not written to Vdb.
                if (string.IsNullOrEmpty(PERFMON_PATH) == false && PERFMON_LINE_NUM > 0)
                {
                    FSLogger.DebugC("Save Perfmon Log : %s1, Line :%d1", PERFMON_PATH, PERFMON_LINE_NUM);
                    FSLogger.SaveLatestLog(PERFMON_PATH, PERFMON_LINE_NUM);
                    return;
                }
                else
                {
                    String s = JsonMap.Serialize(e.control);
                    Singleton<Vdb>.GetInstance().Set(Vdb.StringKey.PREVENT_FOCUS_EVENT_CONTROL_APP_ID_CONTROL, s);
                }

                FSLogger.DebugC("OnAppControlReceive    ========= END");
            }

            // Also reached when the control data is null, so the caller ID is recorded even then.
            Singleton<Vdb>.GetInstance().Set(Vdb.StringKey.PREVENT_FOCUS_EVENT_CONTROL_APP_ID_CALLEE, e.CallerAppId);
        }
        /// <summary>
        /// Returns the configured assistant app ID. It falls back to the voice-client ID when the
        /// setting is empty, equals the voice-app ID, or the read throws.
        /// </summary>
        private static String GetCurrentDefaultAssistantAppID()
        {
            string appId = "org.tizen.voice-client";
            try
            {
                FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.VOICE_DEFAULT_ASSISTANT_APP, out string vconfAppID);
                FSLogger.DebugC("vconfAppID: %s1", vconfAppID);
                if (vconfAppID == "org.tizen.voice-app" || string.IsNullOrEmpty(vconfAppID))
                {
                    vconfAppID = "org.tizen.voice-client";
                }
                appId = vconfAppID;
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
            return appId;
        }
        public void OnWASIconUpdated(FSEventManager.Object obj)
        {
            using (new CheckTime("OnWASIconUpdated -> FSWebApp", "OnWASIconUpdated"))
            {
                Singleton<WebAppCommon>.GetInstance().OnWASIconUpdated();
            }
        }
        /// <summary>
        /// Starts the factory before audio feedback. StopBPI reverses the order, stopping audio
        /// feedback first and then the factory.
        /// </summary>
        private void StartBPI()
        {
            FSLogger.DebugC("StartBPI");
            flagStart = true;
            BPIFactory2.GetInstance().Start();
            if (audioFeedback)
            {
                Singleton<AudioFeedback>.GetInstance().Start();
            }
        }

        private void StopBPI()
        {
            FSLogger.DebugC("StopBPI");
            flagStart = false;
            if (audioFeedback)
            {
                Singleton<AudioFeedback>.GetInstance().Stop();
            }
            BPIFactory2.GetInstance().Stop();
        }

        /// <summary>
        /// Does nothing if either ID is empty. Otherwise it asks the component control manager to
        /// enable or disable the component on behalf of the caller.
        /// </summary>
        private void ControlComponent(string callerId, string compId, bool enable)
        {
            using (new CheckTime($"ControlComponent {compId}, {callerId}, enable :{enable}", "ControlComponent"))
            {
                if (string.IsNullOrEmpty(compId))
                {
                    FSLogger.DebugC("CompID is empty");
                    return;
                }

                if (string.IsNullOrEmpty(callerId))
                {
                    FSLogger.DebugC("callerId is empty");
                    return;
                }

                if (enable)
                {
                    Singleton<ComponentControlManager>.GetInstance().MakeComponentEnable(compId, callerId);
                }
                else
                {
                    Singleton<ComponentControlManager>.GetInstance().MakeComponentDisable(compId, callerId);
                }
            }
        }

        public void OnHide()
        {
            FSLogger.DebugC("OnHide");

            // Takes the colour-temperature snapshot that OnShow will compare against.
            FSConfigAdapter.GetInstance().GetConfigInt(IntKey.COLOR_TEMPERATURE, out prevContrast);

            Singleton<Vdb>.GetInstance().ResetOnHide();
        }

        public void OnLocaleChanged(string changedLocale)
        {
            FSLogger.DebugC("OnLocaleChanged");
            Singleton<MenuLanguageUtil>.GetInstance().UpdateMenuLanguage();
            UpdateLanguageAll(Singleton<MenuLanguageUtil>.GetInstance().MenuLanguage());
        }

        /// <summary>
        /// The first screen is the first component returned for "s/firstscreen". It and its direct
        /// children are refreshed at once on the caller's thread. Their children (grandchildren of
        /// the first screen) are collected and refreshed later, one queued event each.
        /// </summary>
        void UpdateLanguageAll(string lang)
        {
            using (new CheckTime("UpdateLanguageAll : " + lang, "UpdateLanguageAll"))
            {
                List<Component> firstList = new List<Component>();
                AppListManager.GetInstance().GetComponents("s/firstscreen", ref firstList);
                Component firstComp = firstList[0];
                firstComp.UpdateElements();
                firstComp.UpdateItem();
                List<Component> childList;
                childList = firstComp.ChildAll();
                List<Component> compList = new List<Component>();
                foreach (Component c in childList)
                {
                    c.UpdateElements();
                    c.UpdateItem();

                    List<Component> childListD = c.ChildAll();
                    if (childListD != null)
                    {
                        // On Android TV the media category's children are left out, so they keep
                        // their current text.
                        if (FSSystemProperty.IsAndroidTV && c.ID == "d/media.category")
                        {
                            // 230513 [Label][H-AOT]foreign language text appears intermittently in AOT when changing language in LinearTV menu
                            //  (AOT came over something from 2022... skip job for AOT)
                            FSLogger.ErrorC("Ignore language change for AoT media");
                        }
                        else if (c.ID == "d/menu.category")
                        {
                            // Make 'setting' first in list to focus rebuild prior to TNC update and LPM component's updateAll
                            // This prevents other app's control events while updating TNC & LPM
                            int count = 0;
                            // Inserts the menu children at positions 0, 1, 2, and so on, which
                            // keeps their own order ahead of everything collected so far. For
                            // example, with [x, y] already collected and menu children [a, b], the
                            // list becomes [a, b, x, y]. Children added later go after them.
                            foreach (Component d in childListD)
                            {
                                compList.Insert(count, d);
                                count++;
                            }

                        }
                        else
                        {
                            foreach (Component d in childListD)
                            {
                                compList.Add(d);
                            }
                        }
                    }
                }

                foreach (Component c in compList)
                {
                    // Each event carries its component and the language it was queued for, which
                    // CbLanguageUpdate reads back.
                    FSEventManager.Send(CbLanguageUpdate, new FSEventManager.Object(c, lang), FSEventManager.Priority.Event, "UpdateLanguageAll");
                }
            }
        }

        static void CbLanguageUpdate(FSEventManager.Object obj)
        {
            using (new CheckTime("CbLanguageUpdate", "CbLanguageUpdate"))
            {
                Component c = obj.userdata as Component;
                // The language is the first element of the event's param array.
                string lang = (string)(((object[])(obj.param))[0]);
                // Drops stale events: if the menu language changed again after this event was
                // queued, the component is not updated with the old language.
                if (lang != Singleton<MenuLanguageUtil>.GetInstance().MenuLanguage())
                {
                    return;
                }

                if (c != null)
                {
                    FSLogger.DebugC("ID:%s1", c.ID);
                    c.UpdateAll();
                }
            }
        }

        public void OnLowMemory()
        {
            FSLogger.DebugC("OnLowMemory");
        }

        public void OnPause()
        {
            FSLogger.DebugC("OnPause");
        }

        public CoBAMain(string initialFocusID, bool audioFeedback)
        {
            FSLogger.DebugC("initialFocusID=%s1, audioFeedback=%s2", initialFocusID, (audioFeedback ? "T" : "F"));
            // Both values are only stored here. initialFocusID is used when OnCreate builds the
            // app list manager, and audioFeedback controls starting, stopping and playing audio
            // feedback.
            this.initialFocusID = initialFocusID;
            this.audioFeedback = audioFeedback;
        }

        public void OnResume()
        {
            //app auto add
            if (Singleton<AddToHomeManager>.GetInstance().HasAddInfo(AddToHomeManager.AddType.SOURCE) && !addSource)
            {
                Singleton<AddToHomeManager>.GetInstance().SwitchPageAndAddComponent(AddToHomeManager.AddType.SOURCE);
            }
            // Cleared on every resume, so the skip applies to one resume only.
            addSource = false;
            FSLogger.DebugC("OnResume");
            FSLogger.CheckTimeC("alm:%s1", alm?.ToString());
            // because of home -> exit -> home
            Singleton<KPILogger>.GetInstance().SetInReference("resume");
        }

        public void OnShow()
        {
            FSLogger.DebugC("OnShow");

            int color_contrast;
            FSConfigAdapter.GetInstance().GetConfigInt(IntKey.COLOR_TEMPERATURE, out color_contrast);

            // Skips the comparison while no snapshot has been taken. A full list update happens
            // only when the value differs from the one saved at hide time or seeded by OnChange.
            if (prevContrast != -1)
            {
                if (prevContrast != color_contrast)
                {
                    alm?.UpdateAll();
                }
            }
            // The button sound plays only on the Eden profile and only when audio feedback was
            // enabled in the constructor.
            if (audioFeedback && FSSystemProperty.IsEdenProfile)
            {
                Singleton<AudioFeedback>.GetInstance().Play(AudioFeedback.Pattern.BUTTON_PATTERN_2);
            }
            Singleton<Vdb>.GetInstance().Set(Vdb.IntegerKey.MMPID_PROXY_USER_CASE, 0);
        }

        public void OnTerminate()
        {
            FSLogger.DebugC("OnTerminate");
            // Removes the listener that OnCreate registered, so OnChange is no longer called
            // during or after teardown.
            FSConfigAdapter.GetInstance().UnregisterConfigIntChanged(IntKey.COLOR_TEMPERATURE, this);

            powerManager?.SetPowerState(FSPowerManager.State.TERMINATE);
            imageManagerBPI.Destroy();
            imageManagerBPI = null;
            // After alm is set to null, the deferred focus handler and OnResume's logging do
            // nothing with it, because they access it through null-conditional calls.
            alm.Finish();
            alm = null;

            Singleton<CommandManager>.GetInstance().Finish();
        }
    }
}
