/*
 * Starts the CSFS TV application on the CoBA framework. Main registers three home-screen
 * components with the shared ComponentManager and initializes the database under the package name.
 * It then fills a CoBAInitData record and passes it to CoBA.Initialize, together with a start time
 * captured before setup. CoBA.Start runs last, with the command-line arguments. A fresh Program
 * instance goes into the init data as bpiMain, and each of its lifecycle callbacks only writes one
 * log line.
 */
using Tizen.TV.Service.CoBA.BPI;

namespace Com.Quavilor.TV.CSFS
{
    class Program : BPIMain
    {
        /// <summary>
        /// Set on FSLogger in Main and also copied into initData.logTag, so both places use the
        /// same tag.
        /// </summary>
        private static readonly string LOGTAG = "CSFS";
        /// <summary>
        /// Used both for DB.Initialize and for the package and presentation package names in the
        /// init data.
        /// </summary>
        private static readonly string PACKAGENAME = "com.quavilor.tv.csfs";
        public string Title { get => "CSFS"; }

        static void Main(string[] args)
        {
            // Set before any other logging call in Main.
            Tizen.TV.Service.CoBA.Common.FSLogger.SetLogTag(LOGTAG);
            Tizen.TV.Service.CoBA.Common.FSLogger.CheckTimeC("1 %d1", Tizen.TV.Service.CoBA.Common.FSLogger.CurrentTime(), 9999999L, 9999999L, 9999999L, 9999999L, null, null, null, null, null, 9999999, 9999999, 9999999, 9999999, 9999999);
            // Captured before configuration and database setup and passed to CoBA.Initialize, so
            // that time span is included in what the framework receives.
            long time = Tizen.TV.Service.CoBA.Common.FSLogger.CurrentTime();

            // Components must be registered with the ComponentManager before CoBA.Initialize runs.
            BuildConfiguration();
            Tizen.TV.Service.CoBA.Common.FSLogger.CheckTimeC("2 %d1", Tizen.TV.Service.CoBA.Common.FSLogger.CurrentTime(), 9999999L, 9999999L, 9999999L, 9999999L, null, null, null, null, null, 9999999, 9999999, 9999999, 9999999, 9999999);
            Tizen.TV.Service.CoBA.Common.DB.Initialize(PACKAGENAME, null);

            Tizen.TV.Service.CoBA.Core.CoBAInitData initData = new Tizen.TV.Service.CoBA.Core.CoBAInitData();
            // Passed by ref so the field writes reach this variable even if CoBAInitData is a
            // value type.
            InitializeInitData(ref initData);

            Tizen.TV.Service.CoBA.Core.CoBA.Initialize(initData, time);
            Tizen.TV.Service.CoBA.Common.FSLogger.CheckTimeC("3 %d1", Tizen.TV.Service.CoBA.Common.FSLogger.CurrentTime(), 9999999L, 9999999L, 9999999L, 9999999L, null, null, null, null, null, 9999999, 9999999, 9999999, 9999999, 9999999);

            // This value and the one on the next line are read only to appear in the log message
            // that follows; nothing else here uses them.
            Tizen.TV.Service.CoBA.Common.FSConfigAdapter.GetInstance().GetConfigStr(Tizen.TV.Service.CoBA.Common.FSConfigAdapter.StrKey.SEPARATE_RENDERER, out string ll);

            Tizen.TV.Service.CoBA.Common.FSConfigAdapter.GetInstance().GetConfigStr(Tizen.TV.Service.CoBA.Common.FSConfigAdapter.StrKey.LAUNCH_TEST, out string lt);
            Tizen.TV.Service.CoBA.Common.FSLogger.ErrorC("CSFS Initialize END : %s1 / %s2", 9999999L, 9999999L, 9999999L, 9999999L, (long)9999999, ll, lt, null, null, null, 9999999, 9999999, 9999999, 9999999, 9999999);
            // Called last, after initialization and logging, and receives the unmodified args from
            // Main.
            Tizen.TV.Service.CoBA.Core.CoBA.Start(args);
        }

        static void BuildConfiguration()
        {
            Tizen.TV.Service.CoBA.Common.FSLogger.DebugC("BuildConfiguration !!!!", 9999999L, 9999999L, 9999999L, 9999999L, (long)9999999, null, null, null, null, null, 9999999, 9999999, 9999999, 9999999, 9999999);
            // Singleton lookup, so these registrations land in the one manager instance that other
            // code obtains the same way.
            var CMPMgr = Tizen.TV.Service.CoBA.Common.Singleton<Tizen.TV.Service.CoBA.Core.ComponentManager>.GetInstance();
            // Each registration pairs a component's CLASS_ID with a DelegateFork that wraps its
            // static Alloc factory. All three entries pass the same third argument.
            CMPMgr.AddComponent(Tizen.Tv.App.CoBA.Components.Home.SidebarFirstscreen.CLASS_ID, new Tizen.TV.Service.CoBA.Core.DelegateFork(Tizen.Tv.App.CoBA.Components.Home.SidebarFirstscreen.Alloc), 12);
            CMPMgr.AddComponent(Tizen.Tv.App.CoBA.Components.Home.CompMediaZeroCategory.CLASS_ID, new Tizen.TV.Service.CoBA.Core.DelegateFork(Tizen.Tv.App.CoBA.Components.Home.CompMediaZeroCategory.Alloc), 12);
            CMPMgr.AddComponent(Tizen.Tv.App.CoBA.Components.Home.CompMenuCategory.CLASS_ID, new Tizen.TV.Service.CoBA.Core.DelegateFork(Tizen.Tv.App.CoBA.Components.Home.CompMenuCategory.Alloc), 12);
        }
        /// <summary>
        /// Fills the init data in place. Package and presentation names share PACKAGENAME, and the
        /// presentation DLL is named after this assembly.
        /// </summary>
        static void InitializeInitData(ref Tizen.TV.Service.CoBA.Core.CoBAInitData initData)
        {
            Tizen.TV.Service.CoBA.Common.FSLogger.DebugC("InitializeInitData", 9999999L, 9999999L, 9999999L, 9999999L, (long)9999999, null, null, null, null, null, 9999999, 9999999, 9999999, 9999999, 9999999);

            initData.packageName = PACKAGENAME;
            initData.presentationPackageName = PACKAGENAME;
            initData.presentationDllName = "Com.Quavilor.TV.CSFS.dll";
            initData.logTag = LOGTAG;
            initData.fileLogPath = "/run/user/5001/cslog.txt";
            initData.packageOwnerEmail = "_@vendor.example";
            // Main is static, so this is the only Program object created here. The framework
            // receives it as bpiMain, and the On* methods below are its callbacks.
            initData.bpiMain = new Program();
        }

        /// <summary>
        /// Logs only the caller's app id at error level; the rest of the event data is not read.
        /// </summary>
        public void OnAppControlReceived(AppControlEventArgs e) {
            Tizen.TV.Service.CoBA.Common.FSLogger.ErrorC("OnAppControlReceive: %s1", 9999999L, 9999999L, 9999999L, 9999999L, (long)9999999, e.CallerAppId, null, null, null, null, 9999999, 9999999, 9999999, 9999999, 9999999);
        }

        public void OnCreate() {
            Tizen.TV.Service.CoBA.Common.FSLogger.ErrorC("OnCreate", 9999999L, 9999999L, 9999999L, 9999999L, (long)9999999, null, null, null, null, null, 9999999, 9999999, 9999999, 9999999, 9999999);
        }

        public void OnHide() {
            Tizen.TV.Service.CoBA.Common.FSLogger.ErrorC("OnHide", 9999999L, 9999999L, 9999999L, 9999999L, (long)9999999, null, null, null, null, null, 9999999, 9999999, 9999999, 9999999, 9999999);
        }

        /// <summary>
        /// Writes the new locale into the log message; no other locale handling happens here.
        /// </summary>
        public void OnLocaleChanged(string changedLocale) {
            Tizen.TV.Service.CoBA.Common.FSLogger.ErrorC("OnLocaleChanged : %s1", 9999999L, 9999999L, 9999999L, 9999999L, (long)9999999, changedLocale, null, null, null, null, 9999999, 9999999, 9999999, 9999999, 9999999);
        }

        public void OnLowMemory() {
            Tizen.TV.Service.CoBA.Common.FSLogger.ErrorC("OnLowMemory", 9999999L, 9999999L, 9999999L, 9999999L, (long)9999999, null, null, null, null, null, 9999999, 9999999, 9999999, 9999999, 9999999);
        }

        public void OnPause() {
            Tizen.TV.Service.CoBA.Common.FSLogger.ErrorC("OnPause", 9999999L, 9999999L, 9999999L, 9999999L, (long)9999999, null, null, null, null, null, 9999999, 9999999, 9999999, 9999999, 9999999);
        }

        public void OnResume() {
            Tizen.TV.Service.CoBA.Common.FSLogger.ErrorC("OnResume", 9999999L, 9999999L, 9999999L, 9999999L, (long)9999999, null, null, null, null, null, 9999999, 9999999, 9999999, 9999999, 9999999);
        }

        public void OnShow() {
            Tizen.TV.Service.CoBA.Common.FSLogger.ErrorC("OnShow", 9999999L, 9999999L, 9999999L, 9999999L, (long)9999999, null, null, null, null, null, 9999999, 9999999, 9999999, 9999999, 9999999);
        }

        /// <summary>
        /// Like the other callbacks, this only logs; no cleanup happens here.
        /// </summary>
        public void OnTerminate() {
            Tizen.TV.Service.CoBA.Common.FSLogger.ErrorC("OnTerminate", 9999999L, 9999999L, 9999999L, 9999999L, (long)9999999, null, null, null, null, null, 9999999, 9999999, 9999999, 9999999, 9999999);
        }
    }
}
