/*
 * Drives the home-screen service through its lifecycle callbacks: creation builds the app list
 * manager, the BPI factory and the image manager, then starts every BPI. Later callbacks (show,
 * hide, resume, locale change, app control) forward into those objects and into shared singletons
 * such as Vdb and KPILogger. Most of the state lives in two fields, the app list manager and the
 * image manager, which OnCreate fills and OnTerminate tears down. So OnCreate must run before any
 * callback that dereferences them. Incoming app-control requests are decoded key by key into
 * flags, acted on, and then recorded in Vdb for other components to read.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Tizen.TV.Service.CoBA.Common;

using BPIFactory = Tizen.TV.Service.CoBA.BPI.BPIFactory;
using BPIMain = Tizen.TV.Service.CoBA.BPI.BPIMain;
using AppControlEventArgs = Tizen.TV.Service.CoBA.BPI.AppControlEventArgs;
using Exception = System.Exception;
using FSConfigAdapter = Tizen.TV.Service.CoBA.Common.FSConfigAdapter;
using FSEventManager = Tizen.TV.Service.CoBA.Common.FSEventManager;
using FSLogger = Tizen.TV.Service.CoBA.Common.FSLogger;
using FSParallelThread = Tizen.TV.Service.CoBA.Common.FSParallelThread;
using FSSystemProperty = Tizen.TV.Service.CoBA.Common.FSSystemProperty;
using CheckTime = Tizen.TV.Service.CoBA.Common.CheckTime;
using JsonMap = Tizen.TV.Service.CoBA.Common.JsonMap;
using ComponentControlManager = Tizen.TV.Service.CoBA.Core.ComponentControlManager;
using MenuLanguageUtil = Tizen.TV.Service.CoBA.Common.MenuLanguageUtil;
using Message = Tizen.TV.Service.CoBA.Core.Util.Message;
using ContextAwareManager = Tizen.TV.ContextAware.ContextAwareManager;

using FSEvent = Tizen.TV.Service.CoBA.Common.FSEventManager.Object;
using FSEventPriority = Tizen.TV.Service.CoBA.Common.FSEventManager.Priority;

namespace Tizen.TV.Service.CoBA.Core
{
    /// <summary>
    /// Lifecycle receiver for the BPI layer. The constructor only stores its three settings; all
    /// real setup waits for OnCreate, and teardown happens in OnTerminate.
    /// </summary>
    class CoBAMain : BPIMain
    {
        /// <summary>
        /// Guards OnCreate so its setup runs once. It is set true at the end of OnCreate and inside
        /// StartBPI, and cleared only by StopBPI.
        /// </summary>
        private bool flagStart = false;
        /// <summary>
        /// App list manager built in OnCreate and released in OnTerminate. Callbacks that may run
        /// before creation or after termination reach it through the null-conditional operator.
        /// </summary>
        private AppListManager alm = null;
        /// <summary>
        /// Focus ID taken by the constructor and handed to the app list manager in OnCreate. It is
        /// read only at that point.
        /// </summary>
        private string initialFocusID;
        private static readonly uint TIMER_UPDATE = 30000;
        BPIImageManager imageManagerBPI = null;

        /// <summary>
        /// Gates every AudioFeedback call in this class: start in StartBPI, stop in StopBPI, and
        /// the open sound in OnShow.
        /// </summary>
        private bool audioFeedback;

        /* BPIMain: */

        public string Title
        {
            get { return "CoreMain"; }
        }

        /// <summary>
        /// Depth value passed unchanged to AppListManager.LoadApp during OnCreate.
        /// </summary>
        private int loadDepth;

        /// <summary>
        /// Counts CheckPerformance runs and OnResume calls together. OnResume uses it to tell a
        /// first resume, where the value is still zero, from later ones.
        /// </summary>
        private int cntOnResume = 0;
        /// <summary>
        /// Event handler queued from OnCreate. It bumps the shared counter and sets the Vdb Idle
        /// key to 1. Because it also adds to cntOnResume, the first OnResume sees a non-zero count
        /// if this handler has already run.
        /// </summary>
        private void CheckPerformance(FSEvent obj)
        {
            cntOnResume++;
            FSLogger.CheckTimeC("CheckPerformance", 9999999, 9999999, 9999999, 9999999, 9999999, null, null, null, null, null, 9999999.000000, 9999999.000000, 9999999.000000, 9999999.000000, 9999999.000000, "CheckPerformance", "/home/abuild/rpmbuild/BUILD/csapi-tv-service-coba-1.7.1/Tizen.TV.Service.CoBA.Core/Tizen.TV.Service.CoBA.Core/CoBA/CoBAMain.cs", 29);
            Singleton<Vdb>.GetInstance().Set(Vdb.IntegerKey.Idle, 1);
        }

        /// <summary>
        /// Sets up the service in a fixed order: the resource path goes to the factory, then the
        /// factory creates its BPIs, then the image manager is created, then apps load and the
        /// factory's extension instance refreshes, and finally every BPI starts.
        /// </summary>
        public void OnCreate()
        {
            FSLogger.DebugC("OnCreate", 9999999, 9999999, 9999999, 9999999, 9999999, null, null, null, null, null, 9999999.000000, 9999999.000000, 9999999.000000, 9999999.000000, 9999999.000000, "OnCreate", "/home/abuild/rpmbuild/BUILD/csapi-tv-service-coba-1.7.1/Tizen.TV.Service.CoBA.Core/Tizen.TV.Service.CoBA.Core/CoBA/CoBAMain.cs", 35);
            using (new CheckTime("OnCreate", "OnCreate", "/home/abuild/rpmbuild/BUILD/csapi-tv-service-coba-1.7.1/Tizen.TV.Service.CoBA.Core/Tizen.TV.Service.CoBA.Core/CoBA/CoBAMain.cs", 37))
            {
                FSLogger.DebugC("A", 9999999, 9999999, 9999999, 9999999, 9999999, null, null, null, null, null, 9999999.000000, 9999999.000000, 9999999.000000, 9999999.000000, 9999999.000000, "OnCreate", "/home/abuild/rpmbuild/BUILD/csapi-tv-service-coba-1.7.1/Tizen.TV.Service.CoBA.Core/Tizen.TV.Service.CoBA.Core/CoBA/CoBAMain.cs", 39);
                // A second OnCreate call after a completed first one logs and returns without
                // rebuilding anything.
                if (flagStart == true)
                {
                    FSLogger.DebugC("A", 9999999, 9999999, 9999999, 9999999, 9999999, null, null, null, null, null, 9999999.000000, 9999999.000000, 9999999.000000, 9999999.000000, 9999999.000000, "OnCreate", "/home/abuild/rpmbuild/BUILD/csapi-tv-service-coba-1.7.1/Tizen.TV.Service.CoBA.Core/Tizen.TV.Service.CoBA.Core/CoBA/CoBAMain.cs", 42);
                    return;
                }
                try
                {
                    // The resource root is read once here. It is both logged and passed to the
                    // factory, which must have it before Create is called.
                    string resourceRootDir = Common.Singleton<ResourceManager>.GetInstance().Path();
                    FSLogger.CheckTimeC("------------------ OnCreate Start --------------------- BEGIN : resource package: %s1", 9999999, 9999999, 9999999, 9999999, 9999999, resourceRootDir, null, null, null, null, 9999999.000000, 9999999.000000, 9999999.000000, 9999999.000000, 9999999.000000, "OnCreate", "/home/abuild/rpmbuild/BUILD/csapi-tv-service-coba-1.7.1/Tizen.TV.Service.CoBA.Core/Tizen.TV.Service.CoBA.Core/CoBA/CoBAMain.cs", 49);

                    // CheckPerformance is queued with immediate priority. It runs through the
                    // event manager, not inline at this point.
                    FSEventManager.Send(CheckPerformance, new FSEvent(0), FSEventPriority.Immediately, "OnCreate", "/home/abuild/rpmbuild/BUILD/csapi-tv-service-coba-1.7.1/Tizen.TV.Service.CoBA.Core/Tizen.TV.Service.CoBA.Core/CoBA/CoBAMain.cs", 50);

                    // The manager is given the stored focus ID right after construction. This
                    // happens before LoadApp, so the ID is already set when loading starts.
                    alm = new AppListManager(null);
                    alm.SetInitialFocusID(initialFocusID);

                    /* Set up Resource in factory first */
                    BPIFactory.GetInstance().SetResourceRootDir(resourceRootDir);
                    BPIFactory.GetInstance().Create();

                    // Context-aware service start-up runs on a parallel task so OnCreate does not
                    // wait for it. The lambda returns null and only logs whether initialisation
                    // succeeded. It does nothing on devices without context-aware support.
                    FSParallelThread.Task((o) =>
                    {
                        if (FSSystemProperty.IsContextAwareSupport) {
                            using (new CheckTime("ContextAwareManager.InitService", "OnCreate", "/home/abuild/rpmbuild/BUILD/csapi-tv-service-coba-1.7.1/Tizen.TV.Service.CoBA.Core/Tizen.TV.Service.CoBA.Core/CoBA/CoBAMain.cs", 63))
                            {
                                bool initService = ContextAwareManager.InitService();
                                FSLogger.DebugC("ContextAwareManager.InitService %s1", 9999999, 9999999, 9999999, 9999999, 9999999, initService ? "T" : "F", null, null, null, null, 9999999.000000, 9999999.000000, 9999999.000000, 9999999.000000, 9999999.000000, "OnCreate", "/home/abuild/rpmbuild/BUILD/csapi-tv-service-coba-1.7.1/Tizen.TV.Service.CoBA.Core/Tizen.TV.Service.CoBA.Core/CoBA/CoBAMain.cs", 66);
                            }

                        }
                        return null;
                    }, null, false, 5000);

                    // Create manager.
                    imageManagerBPI = new BPIImageManager();
                    // The image manager must exist before OnTerminate, which calls Destroy on it
                    // without a null check.
                    imageManagerBPI.Create();

                    using (new CheckTime("OnCreate:LoadApp", "OnCreate", "/home/abuild/rpmbuild/BUILD/csapi-tv-service-coba-1.7.1/Tizen.TV.Service.CoBA.Core/Tizen.TV.Service.CoBA.Core/CoBA/CoBAMain.cs", 75))
                    {
                        // Apps are loaded only after the factory has created its BPIs.
                        // GetExtInstance may return null, in which case the UpdateAll step is
                        // skipped.
                        alm.LoadApp(loadDepth);

                        BPIFactory.GetExtInstance()?.UpdateAll();
                    }
                }
                catch (Exception e)
                {
                    // Any failure in the setup block above is logged and swallowed. StartBPI below
                    // still runs, so the BPIs start even if, for example, LoadApp threw.
                    FSLogger.Exception(e, "OnCreate", "/home/abuild/rpmbuild/BUILD/csapi-tv-service-coba-1.7.1/Tizen.TV.Service.CoBA.Core/Tizen.TV.Service.CoBA.Core/CoBA/CoBAMain.cs", 83);
                }

                // Load BPI. This is root of startup on CoBA.
                try
                {
                    FSLogger.DebugC("OnCreate End", 9999999, 9999999, 9999999, 9999999, 9999999, null, null, null, null, null, 9999999.000000, 9999999.000000, 9999999.000000, 9999999.000000, 9999999.000000, "OnCreate", "/home/abuild/rpmbuild/BUILD/csapi-tv-service-coba-1.7.1/Tizen.TV.Service.CoBA.Core/Tizen.TV.Service.CoBA.Core/CoBA/CoBAMain.cs", 88);
                    // StartBPI sits in its own try block, so an exception from the factory's Start
                    // is logged without escaping OnCreate.
                    StartBPI();
                    FSLogger.DebugC("OnCreate Done", 9999999, 9999999, 9999999, 9999999, 9999999, null, null, null, null, null, 9999999.000000, 9999999.000000, 9999999.000000, 9999999.000000, 9999999.000000, "OnCreate", "/home/abuild/rpmbuild/BUILD/csapi-tv-service-coba-1.7.1/Tizen.TV.Service.CoBA.Core/Tizen.TV.Service.CoBA.Core/CoBA/CoBAMain.cs", 90);
                }
                catch (Exception e)
                {
                    FSLogger.Exception(e, "OnCreate", "/home/abuild/rpmbuild/BUILD/csapi-tv-service-coba-1.7.1/Tizen.TV.Service.CoBA.Core/Tizen.TV.Service.CoBA.Core/CoBA/CoBAMain.cs", 94);
                }

                // Reached even when both blocks above caught exceptions. A failed start is
                // therefore never retried by a later OnCreate.
                flagStart = true; // this flags guarantee start only once
            }
        }


        /// <summary>
        /// Handles an app-control request in two passes. The loop turns recognised keys into local
        /// flags or immediate actions; the code after it acts on those flags. Unless an early
        /// return fires, it then stores the serialized control map and the caller ID in Vdb. The
        /// caller ID is stored even when the control map is null.
        /// </summary>
        public void OnAppControlReceived(AppControlEventArgs e)
        {
            FSLogger.DebugC("OnAppControlReceive: %s1,%s2", 9999999, 9999999, 9999999, 9999999, 9999999, e.CallerAppId, e.ToString(), null, null, null, 9999999.000000, 9999999.000000, 9999999.000000, 9999999.000000, 9999999.000000, "OnAppControlReceived", "/home/abuild/rpmbuild/BUILD/csapi-tv-service-coba-1.7.1/Tizen.TV.Service.CoBA.Core/Tizen.TV.Service.CoBA.Core/CoBA/CoBAMain.cs", 102);
            bool iconUpdated = false;
            bool networkCheck = false;
            bool newBadge = false;
            // storeId and newBadge are only ever set to these initial values inside this method.
            string storeId = "";
            string perfmonPath = "";
            int perfmonTemp = 0;
            bool flag_showFromNonBigHome = false;

            // Initialized only when called by the default assistant app
            if (e.receivedApp.CallerApplicationId == GetCurrentDefaultAssistantAppID())
            {
                Singleton<Tizen.TV.Service.CoBA.Core.Manager.BixbyManager>.GetInstance().Initialize();
            }

            if (e.control != null)
            {
                // Case no_sign_popup(login popup for leanback), smarthub_key(huk), source_key(Source list), androidmenu_key, multiview_key
                foreach (KeyValuePair<string, string> it in e.control)
                {
                    FSLogger.DebugC("OnShow   %s1 = %s2", 9999999, 9999999, 9999999, 9999999, 9999999, it.Key, it.Value, null, null, null, 9999999.000000, 9999999.000000, 9999999.000000, 9999999.000000, 9999999.000000, "OnAppControlReceived", "/home/abuild/rpmbuild/BUILD/csapi-tv-service-coba-1.7.1/Tizen.TV.Service.CoBA.Core/Tizen.TV.Service.CoBA.Core/CoBA/CoBAMain.cs", 121);

                    // The entry_point value is recorded as the KPI in-reference. Four key entry
                    // points also mark the show as coming from outside the home screen;
                    // no_sign_popup and the two booting values do not. Both booting variants are
                    // recorded under the same "booting" reference. Unrecognised values record
                    // nothing.
                    if (it.Key == "entry_point")
                    {
                        switch (it.Value)
                        {
                            case "no_sign_popup":
                                Singleton<KPILogger>.GetInstance().SetInReference("no_sign_popup");
                                break;
                            case "smarthub_key":
                                Singleton<KPILogger>.GetInstance().SetInReference("smarthub_key");
                                flag_showFromNonBigHome = true;
                                break;
                            case "source_key":
                                Singleton<KPILogger>.GetInstance().SetInReference("source_key");
                                flag_showFromNonBigHome = true;
                                break;
                            case "androidmenu_key":
                                Singleton<KPILogger>.GetInstance().SetInReference("androidmenu_key");
                                flag_showFromNonBigHome = true;
                                break;
                            case "multiview_key":
                                Singleton<KPILogger>.GetInstance().SetInReference("multiview_key");
                                flag_showFromNonBigHome = true;
                                break;
                            case "cold_booting":
                            case "booting":
                                Singleton<KPILogger>.GetInstance().SetInReference("booting");
                                break;
                        }
                    }
                    else if ((it.Key == "icon_updated") && (it.Value == "1"))
                    {
                        iconUpdated = true;
                    }
                    else if ((it.Key == "tnc_show") && (it.Value == "1"))
                    {
                        networkCheck = true;
                    }
                    else if (it.Key == "PERFMON_PATH")
                    {
                        perfmonPath = it.Value;
                    }
                    else if (it.Key == "PERFMON_LINE_NUM")
                    {
                        // With NumberStyles.Any and the invariant culture, "1,200" parses as 1200.
                        // A value that cannot be parsed throws, and nothing in this method catches
                        // it.
                        perfmonTemp = Int32.Parse(it.Value, NumberStyles.Any, CultureInfo.InvariantCulture);
                    }
                    else if (it.Key == "disable_comp")
                    {
                        // The loop ends right after a component disable or enable. Any keys the
                        // dictionary yields after this one are not examined, although the flags
                        // already gathered are still acted on below.
                        ControlComponent(e.CallerAppId, it.Value, false);
                        break;
                    }
                    else if (it.Key == "enable_comp")
                    {
                        ControlComponent(e.CallerAppId, it.Value, true);
                        break;
                    }
                    else if (it.Key == "__COBA_REQUEST_FOCUS_GROUPTAG__")
                    {
                        // The focus request is queued rather than run inline, and the loop
                        // continues to the remaining keys. If the manager is null when the event
                        // runs, the call is skipped.
                        FSEventManager.Send((FSEvent o) =>
                        {
                            alm?.SetFocusOnShow();
                        }, null, FSEventPriority.Immediately, "OnAppControlReceived", "/home/abuild/rpmbuild/BUILD/csapi-tv-service-coba-1.7.1/Tizen.TV.Service.CoBA.Core/Tizen.TV.Service.CoBA.Core/CoBA/CoBAMain.cs", 186);
                    }
                }


                // Focus is reset only when all three conditions hold: the request came from one of
                // the four entry keys, the IsFingTV config reads 1, and HybridCastMode reads
                // "full". Any other mode leaves focus alone.
                if (flag_showFromNonBigHome == true)
                {
                    int setValue;
                    FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.IsFingTV, out setValue);
                    if (setValue == 1)
                    {
                        string valueStr;
                        FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.HybridCastMode, out valueStr);
                        if (valueStr == "full")
                        {
                            FSEventManager.Send((FSEvent o) =>
                            {
                                alm?.SetFocusOnShow();
                            }, null, FSEventPriority.Immediately, "OnAppControlReceived", "/home/abuild/rpmbuild/BUILD/csapi-tv-service-coba-1.7.1/Tizen.TV.Service.CoBA.Core/Tizen.TV.Service.CoBA.Core/CoBA/CoBAMain.cs", 201);
                        }
                    }
                }

                if (newBadge == true)
                {
                    Singleton<WebAppCommon>.GetInstance().AddToHomeByStoreId(storeId);
                }

                if (iconUpdated == true)
                {
                    // Web-app icon refresh is pushed through the event manager with immediate
                    // priority and a null payload, and handled by OnWASIconUpdated.
                    FSEventManager.Send(OnWASIconUpdated, new FSEvent(null), FSEventPriority.Immediately, "OnAppControlReceived", "/home/abuild/rpmbuild/BUILD/csapi-tv-service-coba-1.7.1/Tizen.TV.Service.CoBA.Core/Tizen.TV.Service.CoBA.Core/CoBA/CoBAMain.cs", 217);
                }

                if (networkCheck == true)
                {
                    // When tnc_show=1, the network-disabled message is tried first, then the
                    // disclaimer warning. If either Message.Show returns true, the method returns
                    // at once, so Vdb keeps its previous control data and caller ID.
                    if (Message.Show(Message.Type.NetworkDisable, e.CallerAppId, true) == true)
                    {
                        FSLogger.DebugC("NetworkDisable return", 9999999, 9999999, 9999999, 9999999, 9999999, null, null, null, null, null, 9999999.000000, 9999999.000000, 9999999.000000, 9999999.000000, 9999999.000000, "OnAppControlReceived", "/home/abuild/rpmbuild/BUILD/csapi-tv-service-coba-1.7.1/Tizen.TV.Service.CoBA.Core/Tizen.TV.Service.CoBA.Core/CoBA/CoBAMain.cs", 224);
                        return;
                    }

                    if (Message.Show(Message.Type.DisclaimerWarning, e.CallerAppId, true) == true)
                    {
                        FSLogger.DebugC("DisclaimerWarning return", 9999999, 9999999, 9999999, 9999999, 9999999, null, null, null, null, null, 9999999.000000, 9999999.000000, 9999999.000000, 9999999.000000, 9999999.000000, "OnAppControlReceived", "/home/abuild/rpmbuild/BUILD/csapi-tv-service-coba-1.7.1/Tizen.TV.Service.CoBA.Core/Tizen.TV.Service.CoBA.Core/CoBA/CoBAMain.cs", 230);
                        return;
                    }
                }

                // A perfmon request needs both a non-empty path and a line count above zero. For
                // example, PERFMON_PATH=/tmp/x with PERFMON_LINE_NUM=50 saves the latest 50-line
                // log and returns without updating Vdb. A path with a count of 0 falls through to
                // normal handling.
                if (!string.IsNullOrEmpty(perfmonPath) && perfmonTemp > 0)
                {
                    FSLogger.DebugC("Save Perfmon Log : %s1, Line :%d1", perfmonTemp, 9999999, 9999999, 9999999, 9999999, perfmonPath, null, null, null, null, 9999999.000000, 9999999.000000, 9999999.000000, 9999999.000000, 9999999.000000, "OnAppControlReceived", "/home/abuild/rpmbuild/BUILD/csapi-tv-service-coba-1.7.1/Tizen.TV.Service.CoBA.Core/Tizen.TV.Service.CoBA.Core/CoBA/CoBAMain.cs", 237);
                    FSLogger.SaveLatestLog(perfmonPath, perfmonTemp);
                    return;
                }

                // The whole incoming map, including keys already acted on above, is serialized and
                // published through Vdb for other components to read.
                string strControl = JsonMap.Serialize(e.control, null);
                Singleton<Vdb>.GetInstance().Set(Vdb.StringKey.AppControlData, strControl);
                FSLogger.DebugC("OnAppControlReceive    ========= END", 9999999, 9999999, 9999999, 9999999, 9999999, null, null, null, null, null, 9999999.000000, 9999999.000000, 9999999.000000, 9999999.000000, 9999999.000000, "OnAppControlReceived", "/home/abuild/rpmbuild/BUILD/csapi-tv-service-coba-1.7.1/Tizen.TV.Service.CoBA.Core/Tizen.TV.Service.CoBA.Core/CoBA/CoBAMain.cs", 244);
            }

            Singleton<Vdb>.GetInstance().Set(Vdb.StringKey.CallerAppId, e.CallerAppId);
        }

        /// <summary>
        /// Reads the configured default assistant ID. If the configured value is the voice-app ID,
        /// null or empty, the voice-client ID is returned instead. If reading the config throws,
        /// the exception is logged and the same voice-client fallback is returned, so the result is
        /// never null.
        /// </summary>
        private static string GetCurrentDefaultAssistantAppID()
        {
            string pkgVoiceClient = "org.tizen.voice-client";
            try
            {
                string vconfAppId;
                FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.DefaultAssistant, out vconfAppId);
                FSLogger.DebugC("vconfAppID: %s1", 9999999, 9999999, 9999999, 9999999, 9999999, vconfAppId, null, null, null, null, 9999999.000000, 9999999.000000, 9999999.000000, 9999999.000000, 9999999.000000, "GetCurrentDefaultAssistantAppID", "/home/abuild/rpmbuild/BUILD/csapi-tv-service-coba-1.7.1/Tizen.TV.Service.CoBA.Core/Tizen.TV.Service.CoBA.Core/CoBA/CoBAMain.cs", 258);
                if ((vconfAppId == "org.tizen.voice-app") || 
                    string.IsNullOrEmpty(vconfAppId))
                {
                    vconfAppId = "org.tizen.voice-client";
                }
                // The assignment comes after the substitution, so a failure inside the try block
                // leaves the initial fallback value in place.
                pkgVoiceClient = vconfAppId;
            }
            catch (Exception e)
            {
                FSLogger.Exception(e, "GetCurrentDefaultAssistantAppID", "/home/abuild/rpmbuild/BUILD/csapi-tv-service-coba-1.7.1/Tizen.TV.Service.CoBA.Core/Tizen.TV.Service.CoBA.Core/CoBA/CoBAMain.cs", 269);
            }
            return pkgVoiceClient;
        }

        /// <summary>
        /// Event target queued by OnAppControlReceived. It ignores its argument and times the
        /// web-app icon refresh.
        /// </summary>
        public void OnWASIconUpdated(FSEvent obj)
        {
            using (new CheckTime("OnWASIconUpdated -> FSWebApp", "OnWASIconUpdated", "/home/abuild/rpmbuild/BUILD/csapi-tv-service-coba-1.7.1/Tizen.TV.Service.CoBA.Core/Tizen.TV.Service.CoBA.Core/CoBA/CoBAMain.cs", 277))
            {
                Singleton<WebAppCommon>.GetInstance().OnWASIconUpdated();
            }
        }

        /// <summary>
        /// Start all BPIs in BPIFactory.
        /// </summary>
        private void StartBPI()
        {
            FSLogger.DebugC("StartBPI", 9999999, 9999999, 9999999, 9999999, 9999999, null, null, null, null, null, 9999999.000000, 9999999.000000, 9999999.000000, 9999999.000000, 9999999.000000, "StartBPI", "/home/abuild/rpmbuild/BUILD/csapi-tv-service-coba-1.7.1/Tizen.TV.Service.CoBA.Core/Tizen.TV.Service.CoBA.Core/CoBA/CoBAMain.cs", 285);
            // Marking the start before calling the factory means an exception thrown from Start
            // still leaves the started flag set.
            flagStart = true;

            // Audio feedback is started after the BPIs, and StopBPI stops it before them, so audio
            // is active only while the BPIs are running.
            BPIFactory.GetInstance().Start();

            if (audioFeedback == true)
            {
                Singleton<AudioFeedback>.GetInstance().Start();
            }
        }
        private void StopBPI()
        {
            FSLogger.DebugC("StopBPI", 9999999, 9999999, 9999999, 9999999, 9999999, null, null, null, null, null, 9999999.000000, 9999999.000000, 9999999.000000, 9999999.000000, 9999999.000000, "StopBPI", "/home/abuild/rpmbuild/BUILD/csapi-tv-service-coba-1.7.1/Tizen.TV.Service.CoBA.Core/Tizen.TV.Service.CoBA.Core/CoBA/CoBAMain.cs", 296);
            flagStart = false;

            if (audioFeedback == true)
            {
                Singleton<AudioFeedback>.GetInstance().Stop();
            }

            BPIFactory.GetInstance().Stop();
        }

        /// <summary>
        /// Checks the component ID first and then the caller ID; if either is null or empty, it
        /// logs and does nothing. Otherwise it asks ComponentControlManager to enable or disable
        /// that component on the caller's behalf.
        /// </summary>
        private void ControlComponent(string callerId, string compId, bool enable)
        {
            using (new CheckTime("ControlComponent " + compId + ", " + callerId + ", enable :" + enable, "ControlComponent", "/home/abuild/rpmbuild/BUILD/csapi-tv-service-coba-1.7.1/Tizen.TV.Service.CoBA.Core/Tizen.TV.Service.CoBA.Core/CoBA/CoBAMain.cs", 307))
            {
                if (string.IsNullOrEmpty(compId))
                {
                    FSLogger.DebugC("CompID is empty", 9999999, 9999999, 9999999, 9999999, 9999999, null, null, null, null, null, 9999999.000000, 9999999.000000, 9999999.000000, 9999999.000000, 9999999.000000, "ControlComponent", "/home/abuild/rpmbuild/BUILD/csapi-tv-service-coba-1.7.1/Tizen.TV.Service.CoBA.Core/Tizen.TV.Service.CoBA.Core/CoBA/CoBAMain.cs", 311);
                    return;
                }

                if (string.IsNullOrEmpty(callerId))
                {
                    FSLogger.DebugC("callerId is empty", 9999999, 9999999, 9999999, 9999999, 9999999, null, null, null, null, null, 9999999.000000, 9999999.000000, 9999999.000000, 9999999.000000, 9999999.000000, "ControlComponent", "/home/abuild/rpmbuild/BUILD/csapi-tv-service-coba-1.7.1/Tizen.TV.Service.CoBA.Core/Tizen.TV.Service.CoBA.Core/CoBA/CoBAMain.cs", 317);
                    return;
                }

                if (enable == true)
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
            FSLogger.DebugC("OnHide", 9999999, 9999999, 9999999, 9999999, 9999999, null, null, null, null, null, 9999999.000000, 9999999.000000, 9999999.000000, 9999999.000000, 9999999.000000, "OnHide", "/home/abuild/rpmbuild/BUILD/csapi-tv-service-coba-1.7.1/Tizen.TV.Service.CoBA.Core/Tizen.TV.Service.CoBA.Core/CoBA/CoBAMain.cs", 334);

            // Vdb's show-scoped values are cleared when the home screen hides. This pairs with
            // OnShow, which resets the focus-move counter.
            Singleton<Vdb>.GetInstance().ResetOnHide();
        }

        public void OnLocaleChanged(string changedLocale)
        {
            FSLogger.DebugC("OnLocaleChanged", 9999999, 9999999, 9999999, 9999999, 9999999, null, null, null, null, null, 9999999.000000, 9999999.000000, 9999999.000000, 9999999.000000, 9999999.000000, "OnLocaleChanged", "/home/abuild/rpmbuild/BUILD/csapi-tv-service-coba-1.7.1/Tizen.TV.Service.CoBA.Core/Tizen.TV.Service.CoBA.Core/CoBA/CoBAMain.cs", 340);
            // The menu language is updated before the app list refresh, so the refreshed items
            // pick up the new language. The locale string passed in is not used here.
            Singleton<MenuLanguageUtil>.GetInstance().UpdateMenuLanguage();
            alm?.UpdateAll();
        }

        public void OnLowMemory()
        {
            FSLogger.DebugC("OnLowMemory", 9999999, 9999999, 9999999, 9999999, 9999999, null, null, null, null, null, 9999999.000000, 9999999.000000, 9999999.000000, 9999999.000000, 9999999.000000, "OnLowMemory", "/home/abuild/rpmbuild/BUILD/csapi-tv-service-coba-1.7.1/Tizen.TV.Service.CoBA.Core/Tizen.TV.Service.CoBA.Core/CoBA/CoBAMain.cs", 347);
        }

        public void OnPause()
        {
            FSLogger.DebugC("OnPause", 9999999, 9999999, 9999999, 9999999, 9999999, null, null, null, null, null, 9999999.000000, 9999999.000000, 9999999.000000, 9999999.000000, 9999999.000000, "OnPause", "/home/abuild/rpmbuild/BUILD/csapi-tv-service-coba-1.7.1/Tizen.TV.Service.CoBA.Core/Tizen.TV.Service.CoBA.Core/CoBA/CoBAMain.cs", 352);
        }

        public CoBAMain(string initialFocusID, bool audioFeedback, int loadDepth)
        {
            FSLogger.DebugC("initialFocusID=%s1, audioFeedback=%s2", 9999999, 9999999, 9999999, 9999999, 9999999, initialFocusID, audioFeedback ? "T" : "F", null, null, null, 9999999.000000, 9999999.000000, 9999999.000000, 9999999.000000, 9999999.000000, ".ctor", "/home/abuild/rpmbuild/BUILD/csapi-tv-service-coba-1.7.1/Tizen.TV.Service.CoBA.Core/Tizen.TV.Service.CoBA.Core/CoBA/CoBAMain.cs", 362);
            this.initialFocusID = initialFocusID;
            this.audioFeedback = audioFeedback;
            this.loadDepth = loadDepth;
        }

        public void OnResume()
        {
            FSLogger.DebugC("OnResume : %d1", cntOnResume, 9999999, 9999999, 9999999, 9999999, null, null, null, null, null, 9999999.000000, 9999999.000000, 9999999.000000, 9999999.000000, 9999999.000000, "OnResume", "/home/abuild/rpmbuild/BUILD/csapi-tv-service-coba-1.7.1/Tizen.TV.Service.CoBA.Core/Tizen.TV.Service.CoBA.Core/CoBA/CoBAMain.cs", 370);
            // Unlike the other uses of alm, this one dereferences it directly, so it relies on
            // OnCreate having created the manager.
            FSLogger.CheckTimeC("alm:%s1", 9999999, 9999999, 9999999, 9999999, 9999999, alm.ToString(), null, null, null, null, 9999999.000000, 9999999.000000, 9999999.000000, 9999999.000000, 9999999.000000, "OnResume", "/home/abuild/rpmbuild/BUILD/csapi-tv-service-coba-1.7.1/Tizen.TV.Service.CoBA.Core/Tizen.TV.Service.CoBA.Core/CoBA/CoBAMain.cs", 371);

            Singleton<KPILogger>.GetInstance().SetInReference("resume");

            // Focus is reset on show only when the shared counter is already non-zero. The very
            // first resume keeps whatever focus the manager set up, unless CheckPerformance has
            // already run and raised the count.
            if (cntOnResume != 0)
            {
                alm?.SetFocusOnShow();
            }

            try
            {
                // A checked add means that at int.MaxValue the increment throws instead of
                // wrapping negative. The exception is logged and the counter stays at
                // int.MaxValue, which keeps it non-zero, so later resumes still reset focus.
                cntOnResume = checked(cntOnResume + 1);
            }
            catch (OverflowException e)
            {
                FSLogger.ErrorC("MESSAGE:%s1", 9999999, 9999999, 9999999, 9999999, 9999999, e.Message, null, null, null, null, 9999999.000000, 9999999.000000, 9999999.000000, 9999999.000000, 9999999.000000, "OnResume", "/home/abuild/rpmbuild/BUILD/csapi-tv-service-coba-1.7.1/Tizen.TV.Service.CoBA.Core/Tizen.TV.Service.CoBA.Core/CoBA/CoBAMain.cs", 386);
            }
        }

        public void OnShow()
        {
            FSLogger.DebugC("OnShow", 9999999, 9999999, 9999999, 9999999, 9999999, null, null, null, null, null, 9999999.000000, 9999999.000000, 9999999.000000, 9999999.000000, 9999999.000000, "OnShow", "/home/abuild/rpmbuild/BUILD/csapi-tv-service-coba-1.7.1/Tizen.TV.Service.CoBA.Core/Tizen.TV.Service.CoBA.Core/CoBA/CoBAMain.cs", 392);

            if (audioFeedback == true)
            {
                // The home-open sound plays only when audio feedback was enabled at construction.
                Singleton<AudioFeedback>.GetInstance().Play(AudioFeedback.Pattern.Home_Open);
            }

            // The Vdb focus-move counter starts again at 0 on each show.
            Singleton<Vdb>.GetInstance().Set(Vdb.IntegerKey.FocusMove, 0);
        }

        /// <summary>
        /// Tears down in order: the context-aware service if the device supports it, then the image
        /// manager, then the app list manager, and finally the KPILogger singleton.
        /// </summary>
        public void OnTerminate()
        {
            FSLogger.DebugC("OnTerminate", 9999999, 9999999, 9999999, 9999999, 9999999, null, null, null, null, null, 9999999.000000, 9999999.000000, 9999999.000000, 9999999.000000, 9999999.000000, "OnTerminate", "/home/abuild/rpmbuild/BUILD/csapi-tv-service-coba-1.7.1/Tizen.TV.Service.CoBA.Core/Tizen.TV.Service.CoBA.Core/CoBA/CoBAMain.cs", 403);

            if (FSSystemProperty.IsContextAwareSupport) {
                ContextAwareManager.FiniService();
            }

            // Destroy manager.
            imageManagerBPI.Destroy();
            // The fields are nulled after teardown so that null-checked callbacks such as
            // OnLocaleChanged and the queued focus events skip the released objects.
            imageManagerBPI = null;
            alm.Finish();
            alm = null;

            // Terminate KPILogger.
            KPILogger.ReleaseInstance();
        }
    }
}
