/*
 * Manages a home-screen tile for one downloadable web app, keyed by its store id. SetID builds a
 * single WebAppElement from preview data. It also registers the component under that id with
 * WebAppCommon, AppSyncManager and PreviewManager, and queues the menu-option lookup. Run then
 * checks the app's icons at once, or waits for /run/was_ready through a FileSystemWatcher. Icon
 * work runs as FSParallelThread tasks, while visibility updates, UpdateAll and tile removal are
 * posted through FSEventManager.Send; OnExit undoes the registrations made in SetID.
 */
using System;
using System.IO;
using System.Threading;
using Tizen.Applications;
using Tizen.TV.Application;
using Tizen.TV.DownloadableApplications;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.BPI.Library;
using ITimer = Tizen.TV.Service.CoBA.BPI.Library.ITimer;
using static Tizen.TV.Service.CoBA.BPI.MessageBox.Button;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Util;

namespace Tizen.Tv.App.CoBA.Components.Home
{
	/// <summary>
	/// Listener callbacks arrive from the registrations in SetID; USB and content-status callbacks
	/// compare the incoming id with this tile's id before acting.
	/// </summary>
	public class CompWebApp : Component, IChangedWebAppListener, ITimer, IContentStatusListener, IAppSync
	{
		public static readonly string CLASS_ID = "d/webapp";
		private static string MENU_KEY = "http://developer.quavilor.com/tizen/metadata/menu";
		private static string WAS_DB_READY = "/run/was_ready";
		/// <summary>
		/// Delay passed to GetTimer before the check that the icon of a /SmartTV/ app still exists.
		/// </summary>
		private static readonly uint TIMER_DELAY = 60000;
		private FileSystemWatcher watcher = null;
		/// <summary>
		/// Copy of the instance id taken in SetID; OnChangedUSBApp and CheckAppInUSB use it.
		/// </summary>
		private string storeID = null;
		private CSTimer usbAppCheckTimer = null;
		/// <summary>
		/// Starts true and is cleared in SetID when the stored focused icon already lies under
		/// webappservice, so CheckWasIcon then only tests that the app is still in the DB instead
		/// of fetching icons again.
		/// </summary>
		private bool needIconChange = true;
		public CompWebApp(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
		{
			FSLogger.Debug("CompWebApp " + this.ID);
		}
		~CompWebApp()
		{
			FSLogger.Debug($"Destructor CompLauncherApp:{this.ID}");
		}

		public override void SetID(string instanceID)
		{
			// Read before base.SetID replaces InstanceID, because the old id is needed to
			// unregister the old listeners.
			string prevInstanceID = InstanceID;
			base.SetID(instanceID);
			storeID = instanceID;
			FSLogger.Debug($"ID:{ID}");
			// Missing preview data becomes "", so the element and the JSON parse below always get
			// a string.
			var data = PreviewManager.GetInstance().Data(instanceID) ?? "";
			FSLogger.Debug($"data:{data}");
			Elements = new Element[] {new WebAppElement(this, data, instanceID)};
			CurrentElement = Elements[0];

			// A component without a parent stops here with its element built, and registers no
			// listeners, menu or timer.
			if(IsNotFoundEntityHandlerComponent()) {
				FSLogger.Debug($"{ID} => NotFoundEntityHandlerComponent");
				return;
			}
			if (!String.IsNullOrEmpty(prevInstanceID) && prevInstanceID != instanceID)
			{
				// Old registrations are removed on the event thread, and only when a different,
				// non-empty id was set before.
				FSEventManager.Send(
					(FSEventManager.Object obj) =>
					{
						PreviewManager.GetInstance().UnregisterContentStatusListener(this, prevInstanceID);
						Singleton<WebAppCommon>.GetInstance().UnregisterListenerByStoreId(prevInstanceID, this);
						Singleton<AppSyncManager>.GetInstance().UnregisterAppSyncListener(prevInstanceID, this);
					}
				);
			}
			Singleton<WebAppCommon>.GetInstance().RegisterListenerByStoreId(instanceID, this);
			Singleton<AppSyncManager>.GetInstance().RegisterAppSyncListener(instanceID, this);

			PreviewManager.GetInstance().RegisterContentStatusListener(this, instanceID);
			string path = "";
			using (var json = new JsonMap())
			{
				// Example: data whose focused_icon lies under webappservice gives a non-empty
				// path, so needIconChange becomes false; empty or unparsable data leaves path
				// empty and hides the tile.
				if (!String.IsNullOrEmpty(data) && json.Parse(data))
				{
					path = json.GetValueStr(json.GetNode("focused_icon"));
				}
				if (String.IsNullOrEmpty(path))
				{
					Visible = false;
					FSLogger.Error($"{instanceID}, visible false");
				}
				else
				{
					if (IsWasIconPath(path))
					{
						needIconChange = false;
					}
				}
			}


			FSEventManager.Send((FSEventManager.Object oo)=>{
				DoAttachMenu(instanceID);
				});
			// A focused icon path containing /SmartTV/ starts the timer; if timer creation throws,
			// this is only logged and no check is scheduled.
			if (path?.Contains("/SmartTV/") ?? false)
			{
				try
				{
					FSLogger.Debug($"{storeID} installed in USB. Need to check icon path is exist.");
					usbAppCheckTimer = BPIFactory.GetInstance().GetLibrary().GetTimer(TIMER_DELAY);
					this.usbAppCheckTimer.SetHandler(this);
					usbAppCheckTimer.Start();
				}
				catch (Exception e)
				{
					FSLogger.Error($"Can't create timer {e.Message}");
				}
			}
		}
		public static Component Alloc(Component parent, string instanceId)
		{
			return new CompWebApp(parent, instanceId);
		}

		/// <summary>
		/// SetID runs again with the current id, rebuilding the element and the registrations
		/// before the icon check.
		/// </summary>
		public override void Run(int syncCount = 0)
		{
			SetID(InstanceID);

			// If the marker file is absent, the icon check waits until the watcher sees it
			// created.
			if (!File.Exists(WAS_DB_READY))
			{
				SetWatcher();
			}
			else
			{
				CheckWasIcon(needIconChange);
			}

			base.Run(syncCount);
		}

		private void SetWatcher()
		{
			watcher = new FileSystemWatcher();
			watcher.Path = "/run";
			watcher.Filter = "was_ready";
			watcher.Created += new FileSystemEventHandler(OnWasDBCreated);
			watcher.EnableRaisingEvents = true;
		}
		/// <summary>
		/// Raising stops after the first created event; the watcher object stays alive until OnExit
		/// disposes it.
		/// </summary>
		private void OnWasDBCreated(object source, FileSystemEventArgs e)
		{
			CheckWasIcon(needIconChange);
			watcher.EnableRaisingEvents = false;
		}

		public override void OnExit()
		{
			FSLogger.Debug($"OnExit:{InstanceID}");
			base.OnExit();
			watcher?.Dispose();
			watcher = null;
			// Parentless components registered nothing in SetID, so there is nothing to
			// unregister; packageName is only logged.
			if(!IsNotFoundEntityHandlerComponent()) {
				string packageName = "";
				Singleton<WebAppCommon>.GetInstance().GetPackageName2(InstanceID, ref packageName);
				FSLogger.Debug($"packageName: {packageName}");
				Singleton<WebAppCommon>.GetInstance().UnregisterListenerByStoreId(InstanceID, this);
				Singleton<AppSyncManager>.GetInstance().UnregisterAppSyncListener(InstanceID, this);
				PreviewManager.GetInstance().UnregisterContentStatusListener(this, InstanceID);
			}
		}

		public override void OnSelected(Element element)
		{
			using (CheckTime CT = new CheckTime("id:" + ID + ", stored_id:" + InstanceID))
			{
				base.OnSelected(element);
				CT.Check();

				// When the uninstall message is shown, the launch is skipped and
				// OnUnInstallHandler is passed as the callback.
				if (Message.ShowNeedToUninstallMessage(InstanceID, OnUnInstallHandler))
				{
					return;
				}

				AppLauncher.LaunchDownloadApps(InstanceID);

				CT.Check();
			}
		}

		public override void OnFocused(Element element)
		{
			base.OnFocused(element);
		}

		public override bool WantToFocus(ref int priority)
		{
			FSLogger.Debug($"storeId:{storeID}");
			return base.WantToFocus(ref priority);
		}

		public override string ContentInfo()
		{
			return ((WebAppElement)CurrentElement).WebAppTitle();
		}

		public override string ContentType()
		{
			return "app";
		}

		public override string VoiceName()
		{
			return ((WebAppElement)CurrentElement).WebAppTitle();
		}
		/// <summary>
		/// The file check runs on a new thread, not on the thread that calls the timer handler.
		/// </summary>
		public bool OnTimer()
		{
			Thread thread = new Thread(() => CheckAppInUSB());
			thread.Start();
			return false;
		}
		public void OnChangedUSBApp(string storedId, bool isExist)
		{
			FSLogger.Error($"OnChangedUSBApp: {storedId}/{(isExist?"T":"F")}");
			// Events for other apps are ignored; isExist true refreshes the icons and false
			// removes the tile.
			if (storedId != storeID)
			{
				return;
			}
			if (isExist)
			{
				FSLogger.Error($"{storedId}/{(isExist?"T":"F")} --> Update launcher icon");
				FSEventManager.Send((FSEventManager.Object obj) =>
				{
					DownloadableApp app = FSWebApp.GetAppInfoByStoreIdOrAppId(storeID);
					string unfocused_path = FSWebApp.GetWasIcon(app, FSWebApp.WasIconType.UNFOCUSED);
					FSLogger.Error($"unfocused_path : {unfocused_path}");
					string focused_path = FSWebApp.GetWasIcon(app, FSWebApp.WasIconType.FOCUSED);
					FSLogger.Error($"focused_path : {focused_path}");
					var preview = new PreviewManager();
					string existedPath = "";
					bool changed = false;
					// A failed Get or a different path both cause a Set; the element JSON is
					// rebuilt only if something changed, but UpdateItem always runs.
					if (!preview.Get(storeID, "focused_icon", ref existedPath) || existedPath != focused_path)
					{
						FSLogger.Debug($"Update focused icon");
						preview.Set(storeID, "focused_icon", focused_path);
						changed = true;
					}

					existedPath = "";
					if (!preview.Get(storeID, "unfocused_icon", ref existedPath) || existedPath != unfocused_path)
					{
						FSLogger.Debug($"Update unfocused icon");
						preview.Set(storeID, "unfocused_icon", unfocused_path);
						changed = true;
					}
					if (changed)
					{
						var data = preview.Data(InstanceID);
						FSLogger.Debug($"data:{data}");
						CurrentElement.UIJson = data;
						UpdateElements();
					}
					
					UpdateItem();
				}, new FSEventManager.Object(null));
			}
			else
			{
				FSLogger.Error($"{storedId}/{(isExist?"T":"F")} --> Remove component");
				FSEventManager.Send((FSEventManager.Object obj) =>
				{
					AppListManager manager = new AppListManager(null);
					manager.RemoveComponent(this.ID);
				}, new FSEventManager.Object(null));
			}
		}

		/// <summary>
		/// Runs for any store id, since storedId is not compared.
		/// </summary>
		public void OnChangedLockApp(string storedId, bool islocked)
		{
			UpdateAll();
		}
		public void OnChangedSetupPreview(string storeId)
		{
		}

		public void OnWASIconUpdated()
		{
		}

		#region IAppSync
		public void OnProgress(bool dim, int percent, string progress_img) { }

		/// <summary>
		/// The icon refresh runs on a worker thread so this callback returns at once.
		/// </summary>
		public void OnInstallcomplete()
		{
			FSLogger.Debug($"Install Complete:{InstanceID}");

			FSParallelThread.Task(o =>
			{
				UpdateIcon();
				return null;
			});
		}
		#endregion

		/// <summary>
		/// A null Parent is what marks a component as the not-found entity handler.
		/// </summary>
		internal bool IsNotFoundEntityHandlerComponent()
		{
			return (this.Parent == null);

		}

		private void CheckWasIcon(bool needIconChange)
		{
			// No icon work is done until the app sync state reports true.
			if (AppSyncManager.CheckAppsSyncState() != true)
			{
				return;
			}

			FSParallelThread.Task(o=>{
				FSLogger.Error($"Store ID:{InstanceID}, needIconChange: {(needIconChange?"T":"F")}");
				if (needIconChange)
				{
					UpdateIcon();
				}
				else
				{
					try
					{
						// The lookup acts as a presence check: only whether it throws is used.
						using (new CheckDeadlock("Check WAS DB"))
						{
							var appDB = new AppDB();
							DownloadableApp app = appDB.GetDownloadableApp(InstanceID);
						}
					}
					catch (DownLoadableAppException e)
					{
						// An inner message of "-2" means the DB is not ready, so the tile is left
						// as is; any other DownLoadableAppException treats the app as missing.
						if (e.InnerException?.Message == "-2")
						{
							FSLogger.Error($"WAS DB is not ready");
							return null;
						}

						FSLogger.Error($"{InstanceID} is not exist in WAS DB. Should check icon path");
						UpdateNonExistApp();
					}
					catch (Exception e)
					{
						FSLogger.Error(e.Message);
					}
				}
				return null;
			});
		}


		/// <summary>
		/// Hides the tile only when one of its stored icons points under webappservice.
		/// </summary>
		private void UpdateNonExistApp()
		{
			PreviewManager preview = new PreviewManager();
			string focusPath = "";
			string unfocusPath = "";
			preview.Get(InstanceID, "focused_icon", ref focusPath);
			preview.Get(InstanceID, "unfocused_icon", ref unfocusPath);
			if (IsWasIconPath(focusPath) || IsWasIconPath(unfocusPath))
			{
				FSLogger.Error($"[ERROR] focused_icon {focusPath}");
				FSLogger.Error($"[ERROR] unfocused_icon {unfocusPath}");
				FSEventManager.Send((FSEventManager.Object obj) => {
					FSLogger.Error($"[ERROR] Visible False {this.InstanceID}");
					Visible = false;
					UpdateItem();
				}, new FSEventManager.Object(null));
			}
		}

		private void UpdateIcon()
		{
			FSLogger.Error($"UpdateIcon:{InstanceID}");
			string title, iconPathFocus, iconPathUnfocus, contentUri;

			// On success the title and both icon paths are written to preview data, Visible is set
			// on this worker thread, and UpdateAll is posted to the event thread.
			if (FSWebApp.AddToHome(InstanceID, out title, out iconPathFocus, out iconPathUnfocus, out contentUri) == true)
			{
				PreviewManager preview = new PreviewManager();
				preview.Set(InstanceID, "focused_icon", iconPathFocus);
				preview.Set(InstanceID, "unfocused_icon", iconPathUnfocus);
				preview.Set(InstanceID, "title", title, true);
				Visible = true;

				FSEventManager.Send((FSEventManager.Object obj) =>
				{
					FSLogger.Error($"id:{InstanceID} title:{title}, focus:{iconPathFocus}, unfocus:{iconPathUnfocus}");
					UpdateAll();
				}, new FSEventManager.Object(null));
			}
			else
			{
				FSLogger.Error($"Fail to get WAS info {InstanceID}");
			}
		}

		/// <summary>
		/// Uninstalls first, then detaches from the parent, then drops the tile from the app list.
		/// </summary>
		private void OnUnInstallHandler()
		{
			FSLogger.Debug($"Uninstall and Remove tile: {InstanceID}");
			FSWebApp.Uninstall(InstanceID);
			Parent.RemoveChild(this);
			AppListManager.GetInstance().RemoveComponent(ID);
		}

		private void CheckMenu()
		{
			using (CheckTime CT = new CheckTime("CheckMenu/" + InstanceID))
			{
				ApplicationInfo ai = null;
				try
				{
					ai = Singleton<WebAppCommon>.GetInstance().GetInstalledApplicationByStoreId(InstanceID);
				}
				catch (global::System.InvalidOperationException e)
				{
					FSLogger.Error($"InstanceID:{InstanceID}, ERROR:{e.Message}");
				}
				CT.Check();
				// Example: "move" gives MOVE, "remove" gives ALL, and any other value, "none"
				// included, gives NONE with fixed_position true; no app or no key gives DEFAULT
				// with fixed_position false.
				if (ai != null && ai.Metadata.ContainsKey(MENU_KEY))
				{
					var menu = ai.Metadata[MENU_KEY];
					FSLogger.Debug($"value:{menu}");
					switch (menu)
					{
						case "move":
							// only move
							MenuOption = Component.SubMenu.MOVE;
							break;
						case "remove":
							// only remove
							MenuOption = Component.SubMenu.ALL;
							break;
						case "none":
						default:
							MenuOption = Component.SubMenu.NONE;
							PreviewManager.GetInstance().Set(InstanceID, "fixed_position", "true");
							break;
					}
				}
				else
				{
					// all available
					MenuOption = Component.SubMenu.DEFAULT;
					PreviewManager.GetInstance().Set(InstanceID, "fixed_position", "false", true);
				}
				FSLogger.Debug($"==============> {FSLogger.GetEnumName(MenuOption)}");
			}
		}

		/// <summary>
		/// Preview updates for other tiles are ignored; a match makes the tile visible and posts
		/// UpdateAll.
		/// </summary>
		void IContentStatusListener.OnUpdate(string id) {
			FSLogger.Debug($"OnUpdate {id} vs {InstanceID} ");
			if(id != InstanceID) {
				return;
			}
			using (CheckTime CT = new CheckTime("OnUpdate : " + id + ", InstanceID:" + this.InstanceID))
			{
				CT.Check();
				Visible = true;
				FSEventManager.Send((FSEventManager.Object obj) =>
				{
					UpdateAll();
				}, new FSEventManager.Object(null));
			}
		}

		private void DoAttachMenu(string instanceID)
		{
			FSLogger.Debug($"DoAttachMenu : {instanceID}");

			// CheckMenu runs on a worker thread, and its exceptions are logged so they do not
			// leave the task.
			FSParallelThread.Task((o) =>
			{
				try
				{
					CheckMenu();
				}
				catch (Exception e)
				{
					FSLogger.Exception(e);
				}

				return null;
			});
		}

		private void CbUpdateAll(FSEventManager.Object obj)
		{
			UpdateAll();
		}

		private void CheckAppInUSB()
		{
			PreviewManager preview = new PreviewManager();
			string path = "";
			bool exist = false;
			// A missing preview entry leaves exist false, so the tile is removed just as when the
			// file is gone; example: a deleted /SmartTV/ icon file gives Exists false and posts
			// RemoveComponent.
			if (PreviewManager.GetInstance().Get(storeID, "focused_icon", ref path))
			{
				FileInfo iconFileInfo = new FileInfo(path);
				exist = iconFileInfo.Exists;
			}
			FSLogger.Info($"{(this!=null?storeID:null)}: {path} --> exist[{(exist?"T":"F")}]");
			if(!exist)
			{
				FSLogger.Error($"Remove Component {(this!=null?storeID:null)} icon path is not exist");
				FSEventManager.Send((FSEventManager.Object obj) =>
				{
					AppListManager manager = new AppListManager(null);
					manager.RemoveComponent(this.ID);
				}, new FSEventManager.Object(null));
			}
		}
		/// <summary>
		/// Plain substring test; a null path gives false.
		/// </summary>
		private bool IsWasIconPath(string path)
		{
			return path?.Contains("webappservice") ?? false;
		}
	}
}
