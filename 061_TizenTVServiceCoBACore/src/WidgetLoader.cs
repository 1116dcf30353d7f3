/*
 * Loads plugin widget assemblies from installed applications whose metadata marks them as widget
 * providers. Creating the singleton starts two jobs. A thread queries installed applications
 * filtered on that metadata and loads each one. A parallel task waits for the session bus, then
 * subscribes to install and update progress so that packages added later load on completion.
 * LoadWidget builds a DLL path under the package's shared resource directory, creates the named
 * type, calls its public Load methods and records the package ID so the event path skips it later.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.System.SysEvent;
using Tizen.Applications;

namespace Tizen.TV.Service.CoBA.Core
{
	public class WidgetLoader : Singleton<WidgetLoader>
	{
		private static readonly string FS_WIDGET_METADATA_KEY = "http://developer.quavilor.com/tizen/metadata/support-fs-widget";
		private static readonly string FS_WIDGET_NAME_METADATA_KEY = "http://developer.quavilor.com/tizen/metadata/support-fs-widget-name";
		private List<object> listObj = new List<object>();
		private EventHandler<PackageManagerEventArgs> packageEventHandler = null;
		private List<string> loadedId = new List<string>();

		private WidgetLoader()
		{
			using (CheckTime checkTime = new CheckTime("WidgetLoader Start"))
			{
				Thread widgetLoadThread = new Thread((unused) => LoadWidgets());
				widgetLoadThread.Start();

				FSLogger.Debug();
				FSParallelThread.Task((object o) =>
				{
					FSLogger.Info("wait SESSION_BUS");
					// Up to five attempts are made. A result of 1 subscribes and ends the loop;
					// anything else is logged and retried, and after five failures no package
					// events are handled.
					for (int i = 0; i < 5; i++)
					{
						int result = SysEvent.WaitDbusReady(SysEvent.BusType.SESSION_BUS);
						if (result == 1)
						{
							try
							{
								packageEventHandler = new EventHandler<PackageManagerEventArgs>(this.OnPackageProgressChanged);
								PackageManager.InstallProgressChanged += packageEventHandler;
								PackageManager.UpdateProgressChanged += packageEventHandler;
							}
							catch (Exception e)
							{
								FSLogger.Exception(e);
							}
							break;
						}
						else
						{
							FSLogger.Error("SESSION_BUS isn't Ready!!!! -> retry:%1", i);
						}
					}
					return null;
				},
				(object)null, false, 5000);
			}
		}

		private void LoadWidgets()
		{
			FSThread.SetName("FSWgtLoad");
			using (CheckTime checkTime = new CheckTime("Loading Widgets"))
			{
				try
				{
					ApplicationInfoMetadataFilter filter = new ApplicationInfoMetadataFilter();
					filter.Filter.Add(FS_WIDGET_METADATA_KEY, "true");
					// Task.Run with .Result blocks this dedicated thread until the async query
					// finishes; a failure surfaces as an exception caught below.
					var pkgList = Task.Run(() => ApplicationManager.GetInstalledApplicationsAsync(filter)).Result;
					if (pkgList != null)
					{
						foreach (var item in pkgList)
						{
							// The filter only matched the flag key, so the widget name key is
							// checked separately and packages without it are skipped.
							if (item.Metadata.TryGetValue(FS_WIDGET_NAME_METADATA_KEY, out string value))
							{
								LoadWidget(item.PackageId, value);
							}
							else
							{
								FSLogger.Error("[%1] No METADATA KEY: %2", item.PackageId, FS_WIDGET_NAME_METADATA_KEY);
							}
						}
					}
				}
				catch (Exception e)
				{
					FSLogger.Error(e);
				}
			}
		}

		private void OnPackageProgressChanged(object sender, PackageManagerEventArgs e)
		{
			try
			{
				// Only Tpk events in the Completed state are acted on; started and in-progress
				// events return without doing anything.
				if (e.PackageType != Applications.PackageType.Tpk)
				{
					return;
				}

				if (e.State == Applications.PackageEventState.Completed)
				{
					FSLogger.Debug("%1 installed", e.PackageId);
					using (var appInfo = ApplicationManager.GetInstalledApplication(e.PackageId))
					{
						if (appInfo == null)
						{
							FSLogger.Error("appInfo is null pkgID: [%1]", e.PackageId);
							return;
						}

						// Events are not pre-filtered the way the startup query is, so the flag
						// key must be present with the exact value "true".
						if (!(appInfo.Metadata.TryGetValue(FS_WIDGET_METADATA_KEY, out string ret) && ret == "true"))
						{
							FSLogger.Debug("[%1] No METADATA KEY: %2", appInfo.PackageId, FS_WIDGET_METADATA_KEY);
							return;
						}

						if (appInfo.Metadata.TryGetValue(FS_WIDGET_NAME_METADATA_KEY, out string value))
						{
							// Skips packages already loaded, such as an update to a widget package
							// that was loaded at startup.
							if (!loadedId.Contains(appInfo.PackageId))
							{
								LoadWidget(appInfo.PackageId, value);
							}
						}
						else
						{
							FSLogger.Error("[%1] No METADATA KEY: %2", appInfo.PackageId, FS_WIDGET_NAME_METADATA_KEY);
						}
					}
				}
			}
			catch (Exception ex)
			{
				FSLogger.Error(ex);
			}
		}

		private void LoadWidget(string packageID, string widgetName)
		{

			try
			{
				// A null denylist counts as not denied, through ?? false.
				if (Singleton<ComponentManager>.GetInstance().GetBlackList()?.Contains(packageID) ?? false)
				{
					FSLogger.Error("[%1] is in denylist", packageID);
					return;
				}

				bool isNonSharedResDir = false;
				String pkgPath = PackageManagerAgent.GetInstance().Path(packageID, ref isNonSharedResDir);
				// An empty path, or isNonSharedResDir left false, aborts by throwing into the
				// catch below, so the package ID is not recorded.
				if (String.IsNullOrEmpty(pkgPath) || !isNonSharedResDir)
				{
					throw new Exception("[" + packageID + "] package is null or package.Privileges is null!!!");
				}

				// Example: package path "/apps/pkgA" with widget name "Clock" gives
				// "/apps/pkgA/shared/res/Clock.dll".
				string path = pkgPath + "/shared/res/" + widgetName + ".dll";

				Object obj = AssemblyLoader.CreateByName(path, widgetName);
				// Every public method named Load is invoked with no arguments, and the object is
				// added to listObj once per such method, which keeps a reference to it.
				foreach (MethodInfo method in obj.GetType().GetMethods())
				{
					if (method.Name == "Load")
					{
						method.Invoke(obj, null);
						listObj.Add(obj);
					}
				}
				// The ID is recorded even when the type has no Load method, so the event path will
				// not retry it.
				loadedId.Add(packageID);
			}
			catch (Exception e)
			{
				FSLogger.Error(e);
			}
		}
	}
}
