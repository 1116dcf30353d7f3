/*
 * Holds the CoBA entry points for startup, running, shutdown and preloading. Initialize brings up
 * subsystems in dependency order: events, logging, database, thread pools, components, HTTP and
 * the presentation instance. Around these steps it records timing checkpoints. It registers the
 * deferred m_LTMain job and two apps on the presentation instance, then syncs components. Start
 * hooks component-launch and menu callbacks into the presentation layer and runs it. Finish tears
 * the subsystems down again, and Preload performs only the earliest two setup steps.
 */
using System;
using System.Threading.Tasks;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Common.HttpRequest;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Manager;
using Tizen.TV.Service.CoBA.Core.Util;

namespace Tizen.TV.Service.CoBA.Core
{
    public sealed partial class CoBA
    {
        /// <summary>
        /// Set by m_LTMain on the lazy thread and null until that job runs, hence the
        /// null-conditional call in Finish.
        /// </summary>
        static private PreviewManager pm = null;

        /// <summary>
        /// Set by a parallel job in m_LTMain.
        /// </summary>
        private static FSDownloadManager dm = null;

        /// <summary>
        /// A time of 0 means timing starts now. Otherwise the caller's start stamp is used, and it
        /// becomes the elapsed duration once the pre-start phase ends.
        /// </summary>
        public static void Initialize(CoBAInitData initData, long time = 0)
        {
            time = time == 0 ? FSLogger.CurrentTime() : time;
            FSLogger.CheckTimeC("1");
            FSEventManager.Initialize();
            var t1 = FSLogger.CurrentTime();
            // The package name is set before logger and database setup.
            BPIFactory.SetPackageName(initData.presentationPackageName);
            FSLogger.Initialize(initData.packageName, initData.logTag, initData.fileLogPath, initData.packageOwnerEmail);

            var t2 = FSLogger.CurrentTime();

            // This must come before FSHttpRequest.Initialize, which takes DB.PATH_DATA.
            DB.Initialize(initData.packageName);

            var t3 = FSLogger.CurrentTime();

            // The lazy and parallel pools must exist before m_LTMain is registered, because
            // m_LTMain itself queues parallel jobs.
            FSParallelThread.Initialize(initData.numParallelThread);
            FSLazyThread.Initialize();

            var t4 = FSLogger.CurrentTime();

            // PreStart runs here, Start runs later in a timed block and Sync runs at the end, so
            // component setup is split around the other subsystems.
            Singleton<ComponentManager>.GetInstance().PreStart();

            var t5 = FSLogger.CurrentTime();

            var ch = new CheckCallstack();
            time = FSLogger.CurrentTime() - time;

            FSLogger.CheckTimeC("Initialize Start : t: %d1 t1: %d2, t2: %d3", time, t1, t2);
            FSLogger.CheckTimeC("Initialize Start : t3: %d1, t4: %d2, t5: %d3", t3, t4, t5);

            FSDebug.Initialize();

            int step = 0;

            // step is read into each label and then incremented, so the labels count up from 0 in
            // order.
            int s = 1;
            using (new CheckTime(s++, $"Initialize : Step {step++} ComponentManager.GetInstance().Start()"))
            {
                Singleton<ComponentManager>.GetInstance().Start();
            }

            FSHttpRequest.Initialize(DB.PATH_DATA);

            Task task = null;
            // The resource path is set on a separate task that overlaps the steps below and is
            // awaited just before Initialize returns. With no resource package, task stays null
            // and the wait is skipped.
            if (!string.IsNullOrEmpty(initData.resourcePackageName))
            {
                using (new CheckTime(1, $"Initialize : Step {step++} SetPath"))
                {
                    task = new Task(() => Singleton<ResourceManager>.GetInstance().SetPath(initData.resourcePackageName));
                    task.Start();
                }
            }

            BPIBase _cur = null;
            using (new CheckTime(1, $"Initialize : Step {step++} AllocInstance"))
            {
                _cur = BPIFactory.AllocInstance(initData.presentationDllName, initData.presentationPackageName);

                // A presentation DLL or package that cannot be resolved stops initialization here.
                if (_cur == null)
                {
                    throw new Exception("Check the bpi type !!!");
                }
            }

            using (new CheckTime(1, $"Initialize : Step {step++} DelegateJob"))
            {
                FSLazyThread.RegisterJob(m_LTMain, "CoBA.Initialize");
            }

            using (new CheckTime(1, $"Initialize : Step {step++} RegisterApp"))
            {
                // The caller's main app is registered before the CoBA app built from the focus,
                // audio-feedback and load-depth settings.
                _cur.RegisterApp(initData.bpiMain);
            }
            using (new CheckTime(1, $"Initialize : Step {step++} RegisterApp CoBA"))
            {
                _cur.RegisterApp(new CoBAMain(initData.initialFocusID, initData.audioFeedback, initData.loadDepth));
            }

            Singleton<ComponentManager>.GetInstance().Sync();
            FSLogger.CheckTimeC("Initialize END : %d1", FSLogger.CurrentTime() - time);
            task?.Wait();
            PrintVersion();
            FSLogger.DebugC(".");
        }

        public static void Start(string[] args)
        {
            // The data string is "componentId" or "componentId,userData". For example,
            // "Home,abc,def" gives compID "Home" and userData "abc"; the third part is dropped.
            static void NotFoundEntityHandler(string data)
            {
                using (var ct = new CheckTime("NotFoundEntityHandler : " + data))
                {
                    string compID = "";
                    string userData = "";
                    if (data.Contains(','))
                    {
                        string[] parts = data.Split(',');
                        compID = parts[0];
                        userData = parts[1];
                    }
                    else
                    {
                        compID = data;
                    }

                    // If no component can be created for the ID, the error is logged and nothing
                    // runs.
                    var comp = Singleton<ComponentManager>.GetInstance().Instance(compID, null);
                    if (comp == null)
                    {
                        FSLogger.ErrorC("Component Alloc Fail : {%s1}", compID);
                        return;
                    }

                    // The component is run as virtual with load depth 0, so it runs at the top
                    // level.
                    comp.IsVirtual = true;
                    comp.SetUserData(userData);
                    comp.LoadDepth = 0;
                    comp.Run(0);
                    ct.Check();

                    if (comp.CurrentElement != null)
                    {
                        // When the precondition check returns true, the handler returns before
                        // OnSelected and also before OnExit.
                        if (Singleton<ComponentObserver>.GetInstance().CheckPreCondition(CompEventType.Selected, comp.CurrentElement))
                        {
                            return;
                        }
                        comp.OnSelected(comp.CurrentElement);
                        Singleton<ComponentObserver>.GetInstance().SetPostCondition(CompEventType.Selected, comp.CurrentElement);
                        ct.Check();
                    }
                    // This is reached with no selection when the component has no current element.
                    comp.OnExit();
                }
            }

            // Same flow as NotFoundEntityHandler, but the selection goes to a menu entry. index
            // must be within the current element's Menu, or the indexing throws.
            static void MenuSelectedHandler(string compID, int index)
            {
                using (var ct = new CheckTime($"MenuSelectedHandler : {compID}, {index}"))
                {
                    var comp = Singleton<ComponentManager>.GetInstance().Instance(compID, null);
                    if (comp == null)
                    {
                        FSLogger.ErrorC("Component Alloc Fail : {%s1}", compID);
                        return;
                    }

                    comp.IsVirtual = true;
                    comp.Run(0);
                    ct.Check();

                    if (comp.CurrentElement != null)
                    {
                        if (Singleton<ComponentObserver>.GetInstance().CheckPreCondition(CompEventType.Selected, comp.CurrentElement))
                        {
                            return;
                        }
                        comp.CurrentElement.Menu[index].OnSelected();
                        Singleton<ComponentObserver>.GetInstance().SetPostCondition(CompEventType.Selected, comp.CurrentElement);
                        ct.Check();
                    }
                    comp.OnExit();
                }
            }

            FSLogger.DebugC("Register NotFoundEntityHandler");
            // With no extension instance, neither handler is registered and RunApplication still
            // proceeds.
            BPIFactory.GetExtInstance()?.SetNotFoundEntityHandler(NotFoundEntityHandler);
            BPIFactory.GetExtInstance()?.SetMenuSelectedHandler(MenuSelectedHandler);
            FSLogger.DebugC("Start");
            BPIFactory.GetInstance().RunApplication(args);
        }

        /// <summary>
        /// Shuts down in roughly the reverse of the setup order. Component, thread and debug
        /// services finish after the network and manager services.
        /// </summary>
        public static void Finish()
        {
            FSDownloadManager.Finish();
            FSLogger.DebugC("Finish");
            Singleton<AudioFeedback>.GetInstance().Finish();

            // Each guard calls Finish only when the manager reports it was used or created.
            if (Manager.TVServiceManager.IsUsed)
            {
                Singleton<Manager.TVServiceManager>.GetInstance().Finish();
            }
            if (Manager.SourceManager.IsCreated)
            {
                Manager.SourceManager.GetInstance().Finish();
            }
            HttpRequest.Finish();
            // Null when m_LTMain never ran.
            pm?.Finish();

            PackageManagerAgent.GetInstance().Finish();

            Singleton<ComponentFileManager>.GetInstance().Finish();
            Singleton<ComponentManager>.GetInstance().Finish();
            Singleton<ComponentThreadPool>.GetInstance().Finish();
            FSDebug.Finish();
            FSParallelThread.Finish();
            FSPrivilegeUtil.Finish();

            FSLogger.DebugC("Finish");
        }

        /// <summary>
        /// Does only the event-manager setup and presentation-instance creation that Initialize
        /// starts with.
        /// </summary>
        public static void Preload()
        {
            FSEventManager.Initialize();
            BPIFactory.GetInstance();
        }
    }
}
