/*
 * Boots the CoBA 2.0 runtime and exposes its application entry points. Initialize sets the version
 * flag, then brings up the event manager, logger, thread pools, database and component manager in
 * that order, logging a timestamp after each stage. It then queues background jobs that build the
 * preview and download managers and run m_LTMain, starts the components, and optionally sets the
 * resource path on a separate task. Next it loads the presentation BPI and registers two apps on
 * it, syncs the components and waits for the resource task before logging assembly versions.
 * Start, Finish and Preload are thin wrappers over the BPI factory and the CoBA 1 core.
 */
using System;
using global::System.Threading.Tasks;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Util;
using Tizen.TV.Service.CoBA2.BPI;

namespace Tizen.TV.Service.CoBA2.Core
{
	/// <summary>
	/// Settings read by CoBA.Initialize; audioFeedback defaults to true and numParallelThread to 4,
	/// the size passed to FSParallelThread.Initialize.
	/// </summary>
	public sealed class CoBAInitData
	{
		public string packageName;
		public string packageOwnerEmail;
		public string logTag;
		public string fileLogPath;
		public string presentationDllName;
		public string presentationPackageName;
		public string resourcePackageName;
		public BPIMain bpiMain;
		public string initialFocusID;
		public bool audioFeedback = true;
		public int numParallelThread = 4;

		public CoBAInitData()
		{
		}
	};

	/// <summary>
	/// pm and dm are assigned from parallel tasks inside a lazy job, so they can still be null for
	/// some time after Initialize returns.
	/// </summary>
	public sealed class CoBA
	{
		private static PreviewManager pm;
		private static FSDownloadManager dm;

		/// <summary>
		/// A time of 0 means timing starts now; a nonzero value is taken as an earlier start stamp,
		/// so the logged total includes work done before this call.
		/// </summary>
		public static void Initialize(CoBAInitData initData, long time = 0)
		{
			long allTime = (time == 0) ? FSLogger.CurrentTime() : time;
			FSLogger.CheckTimeC("1", 9999999, 9999999, 9999999, 9999999, 9999999, null, null, null, null, null, 9999999, 9999999, 9999999, 9999999, 9999999);

			CoBAVersionManager.CoBAVersion = CoBAVersionManager.Version.CoBA2_0;

			FSEventManager.Initialize();

			var timeEvent = FSLogger.CurrentTime();
			// The package name must be set before AllocInstance runs further down.
			BPIFactory.SetPackageName(initData.presentationPackageName);
			FSLogger.Initialize(initData.packageName, initData.logTag, initData.fileLogPath, initData.packageOwnerEmail);
			var timeLogger = FSLogger.CurrentTime();
			// The thread pools must exist before the RegisterJob and Task calls below use them.
			FSParallelThread.Initialize(initData.numParallelThread);
			FSLazyThread.Initialize();
			var timeThread = FSLogger.CurrentTime();
			DB.Initialize(initData.packageName);
			var timeDB = FSLogger.CurrentTime();
			Singleton<ComponentManager>.GetInstance().PreStart();
			var timeComponent = FSLogger.CurrentTime();

			allTime = FSLogger.CurrentTime() - allTime;
			FSLogger.CheckTimeC("Initialize Start : %d1", allTime, 9999999, 9999999, 9999999, 9999999, null, null, null, null, null, 9999999, 9999999, 9999999, 9999999, 9999999);
			FSLogger.CheckTimeC("Initialize Start : %d1, %d2, %d3, %d4, %d5", timeEvent, timeLogger, timeThread, timeDB, timeComponent, null, null, null, null, null, 9999999, 9999999, 9999999, 9999999, 9999999);

			FSDebug.Initialize();




			// Post-incremented for each step label. Start is Step 0; SetPath is Step 1 only when a
			// resource package is given, otherwise AllocInstance becomes Step 1.
			int seq = 0;
			// The lambda runs later on the lazy thread, and its two tasks construct the managers
			// concurrently.
			FSLazyThread.RegisterJob(o =>
			{
				FSParallelThread.Task(oo =>
				{
					FSLogger.DebugC("new PM", 9999999, 9999999, 9999999, 9999999, 9999999, null, null, null, null, null, 9999999, 9999999, 9999999, 9999999, 9999999);
					pm = new PreviewManager();
					return null;
				}, null);

				FSParallelThread.Task(ooo =>
				{
					FSLogger.DebugC("new DM", 9999999, 9999999, 9999999, 9999999, 9999999, null, null, null, null, null, 9999999, 9999999, 9999999, 9999999, 9999999);
					dm = new FSDownloadManager();
					return null;

				}, null);

				FSLogger.DebugC("IsEdenProfile : %s1 / ChipSet : %s2", 9999999, 9999999, 9999999, 9999999, 9999999, FSSystemProperty.IsEdenProfile ? "T" : "F", FSSystemProperty.Chipset);

			}, "CoBA.Initialize");


			int count = 1;
			// start
			using (new CheckTime(count, $"Initialize : Step {seq++} ComponentManager.GetInstance().Start()"))
				Singleton<ComponentManager>.GetInstance().Start();

			// Stays null when resourcePackageName is null or empty, and the task?.Wait call then
			// does nothing.
			Task task = null;
			// resource path
			if (!string.IsNullOrEmpty(initData.resourcePackageName))
				using (new CheckTime(count, $"Initialize : Step {seq++} SetPath"))
				{
					// SetPath runs on a thread-pool task, so it overlaps with BPI allocation and
					// registration.
					task = new Task(() =>
					{
						Singleton<ResourceManager>.GetInstance().SetPath(initData.resourcePackageName);
					});
					task.Start();
				}

			BPIBase bpi = null;
			using (new CheckTime(count, $"Initialize : Step {seq++} AllocInstance"))
			{
				// bpi
				bpi = BPIFactory.AllocInstance(initData.presentationDllName, initData.presentationPackageName);
				// A null instance throws a plain Exception, so none of the registration, sync or
				// version steps run.
				if (bpi == null)
				{
					throw new Exception("Check the bpi type !!!");
				}
			}

			using (new CheckTime(count, $"Initialize : Step {seq++} DelegateJob"))
			FSLazyThread.RegisterJob(m_LTMain, "CoBA.Initialize");

			// The caller's BPIMain is registered first, then the CoBAMain built from
			// initialFocusID and audioFeedback.
			using (new CheckTime(count, $"Initialize : Step {seq++} RegisterApp"))
				bpi.RegisterApp(initData.bpiMain);

			using (new CheckTime(count, $"Initialize : Step {seq++} RegisterApp CoBA"))
				bpi.RegisterApp(new CoBAMain(initData.initialFocusID, initData.audioFeedback));

			// Called only after both apps are registered.
			Singleton<ComponentManager>.GetInstance().Sync();

			FSLogger.CheckTimeC("Initialize END : %d1", FSLogger.CurrentTime() - allTime, 9999999, 9999999, 9999999, 9999999, null, null, null, null, null, 9999999, 9999999, 9999999, 9999999, 9999999);

			// Blocks until SetPath finishes; a failure inside it surfaces here as an
			// AggregateException.
			task?.Wait();

			PrintVersion();

			FSLogger.DebugC(".", 9999999, 9999999, 9999999, 9999999, 9999999);
		}

		/// <summary>
		/// Passes args unchanged to the BPIFactory2 singleton.
		/// </summary>
		public static void Start(string[] args)
		{
			FSLogger.DebugC("Start", 9999999, 9999999, 9999999, 9999999, 9999999);

			BPIFactory2.GetInstance().RunApplication(args);
		}

		public static void Finish()
		{
			Tizen.TV.Service.CoBA.Core.CoBA.Finish();
		}

		/// <summary>
		/// Touches only the event manager and the factory instance; the logger, DB and threads are
		/// not set up here.
		/// </summary>
		public static void Preload()
		{
			FSEventManager.Initialize();
			BPIFactory2.GetInstance();
		}

		/// <summary>
		/// Runs on the lazy thread and queues three parallel tasks, returning without waiting for
		/// any of them.
		/// </summary>
		private static void m_LTMain(object obj)
		{
			FSParallelThread.Task(o =>
			{
				FSLogger.DebugC("talletia", 9999999, 9999999, 9999999, 9999999, 9999999, null, null, null, null, null, 9999999, 9999999, 9999999, 9999999, 9999999);
				// The singletons are kept only in locals.
				WebAppCommon common = Singleton<WebAppCommon>.GetInstance();
				Disclaimer disclaimer = Singleton<Disclaimer>.GetInstance();
				FSLogger.DebugC("talletia", 9999999, 9999999, 9999999, 9999999, 9999999, null, null, null, null, null, 9999999, 9999999, 9999999, 9999999, 9999999);
				return null;
			}, null);


			FSParallelThread.Task(o =>
			{
				try
				{
					// The deserialization of this literal is attempted, and any exception is
					// swallowed by the empty catch.
					var parsed = JsonMap.Deserialize<Obj>("{123}");
				}
				catch (Exception e)
				{
				}

				// The pair is disposed when the lambda returns.
				using var test = new JsonMapPair();
				test.Add("mode", "ENTERTAINMENT");
				var str = test.ToJsonString();
				FSLogger.DebugC("talletia - %s1", 9999999, 9999999, 9999999, 9999999, 9999999, str);
				str.ToUpperInvariant();
				FSLogger.DebugC("talletia", 9999999, 9999999, 9999999, 9999999, 9999999);
				string.Compare("asdf", "F", true);
				FSLogger.DebugC("talletia", 9999999, 9999999, 9999999, 9999999, 9999999);
				return null;
			}, null);


			FSParallelThread.Task(o =>
			{
				UpdateVconfCache();

				var st = new global::System.Diagnostics.StackTrace();
				return null;
			}, null);

			FSLogger.DebugC("talletia", 9999999, 9999999, 9999999, 9999999, 9999999);
			FSLogger.DebugC("talletia", 9999999, 9999999, 9999999, 9999999, 9999999);
			FSLogger.DebugC("talletia", 9999999, 9999999, 9999999, 9999999, 9999999);
		}

		/// <summary>
		/// Reads one int and three string settings; each string read overwrites str, and nothing is
		/// returned.
		/// </summary>
		private static void UpdateVconfCache()
		{
			FSLogger.DebugC("Update Vconf Start", 9999999, 9999999, 9999999, 9999999, 9999999);
			int i;

			FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.FSCFG_OSDMENU_ALLFUNCTIONPRESSED, out i);

			string str;
			FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.FSCFG_DISCLAIMER_DISCLAIMER_BYPASS_START, out str);
			FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.FSCFG_PREVIEW_USER_VIEW_ACCEPTED_VERSION, out str);
			FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.FSCFG_PREVIEW_USER_VIEW_ENABLED, out str);
			FSLogger.DebugC("Update Vconf End", 9999999, 9999999, 9999999, 9999999, 9999999);
		}
		/// <summary>
		/// Runs as a detached Task.Run, so Initialize does not wait for it. For each loaded
		/// assembly whose name starts with the CoBA prefix it appends ", name:ProductVersion" to
		/// the header, then logs the line at error level. Any exception is caught and only its
		/// message is logged.
		/// </summary>
		private static void PrintVersion()
		{
			Task.Run(() =>
			{
				try
				{
					string msg = "==== CoBA Version Info";
					var domain = AppDomain.CurrentDomain;
					var assemblys = domain.GetAssemblies();
					string location = null;
					foreach (var assembly in assemblys)
					{
						if (assembly.GetName().Name.StartsWith("Tizen.TV.Service.CoBA"))
						{
							location = assembly.Location;
							var assemblyInfo = global::System.Diagnostics.FileVersionInfo.GetVersionInfo(location);
							msg += ", " + assembly.GetName().Name + ":" + assemblyInfo.ProductVersion;
						}
					}
					FSLogger.ErrorC(msg, 9999999, 9999999, 9999999, 9999999, 9999999);
				}
				catch (Exception e)
				{
					FSLogger.ErrorC("Message : %s1", 9999999, 9999999, 9999999, 9999999, 9999999, e.Message);
				}
			});
		}

		/// <summary>
		/// Target type for the JsonMap.Deserialize call in m_LTMain; its only property is private.
		/// </summary>
		private class Obj
		{
			private int a { get; set; }
		}
	}
}
