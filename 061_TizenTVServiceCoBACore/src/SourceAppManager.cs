/*
 * Connects the source manager to the add-to-home flow. GetInstance counts its callers and builds
 * the instance only on the first call. The constructor defers setup to a lazy job, which starts a
 * thread that creates the app list manager and AddToHomeHandler and registers for source list
 * changes. The finalizer unregisters once the count falls back to zero. Source list changes are
 * passed to the handler except on Android TV. OnAddToHome turns each requested source into a
 * component ID, then either adds it in the background or queues add info, and may switch page to
 * place it.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Linq;
using System.Threading;

using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.System.SysEvent;

namespace Tizen.TV.Service.CoBA.Core
{
	public sealed class SourceAppManager : IAddToHome
	{
		private static SourceAppManager Instance = null;
		private AddToHomeHandler addToHomeHandler = null;
		private AppListManager alm = null;
		private Manager.SourceManager.SourceListChangedEvent delegateSourceListChangedEvent = null;

		private static int referenceCount = 0;
		private static readonly object autolock = new object();

		public static SourceAppManager GetInstance()
		{
			lock (autolock)
			{
				// The count rises on every call, but a new instance is made only when it goes from
				// zero to one; later calls get the same object.
				referenceCount++;
				if (referenceCount == 1)
				{
					FSPrivilegeUtil.PrivilegeChecker();
					Instance = new SourceAppManager();
				}
				return Instance;
			}
		}

		private SourceAppManager()
		{
			// Setup runs off the caller's thread, so alm and addToHomeHandler stay null until
			// InitializingThread has run.
			FSLazyThread.RegisterJob((o) =>
			{
				global::System.Threading.Thread thread = new global::System.Threading.Thread(this.InitializingThread);
				thread.Start();
			},
			"SourceAppManager.ctor");
		}

		~SourceAppManager()
		{
			lock (autolock)
			{
				referenceCount--;
				if (referenceCount == 0)
				{
					Manager.SourceManager.GetInstance().UnregisterEventHandler(delegateSourceListChangedEvent);
					delegateSourceListChangedEvent = null;
					addToHomeHandler = null;
					Instance = null;
				}
			}
		}

		private void InitializingThread()
		{
			FSThread.SetName("SrcAppMgr.Init");
			using (CheckTime ct = new CheckTime("SourceAppManager - InitializingThread"))
			{
				alm = new AppListManager(null);
				addToHomeHandler = new AddToHomeHandler(this);
				Manager.SourceManager sMgr = Manager.SourceManager.GetInstance();
				delegateSourceListChangedEvent = new Manager.SourceManager.SourceListChangedEvent(OnSourceListChangedEvent);
				sMgr.RegisterEventHandler(delegateSourceListChangedEvent, true);
			}
		}

		private void OnSourceListChangedEvent(object sender, Manager.SourceListChangedEventArgs e)
		{
			FSLogger.Error("OnSourceListChangedEvent");
			if (!FSSystemProperty.IsAndroidTV)
			{
				// e may be null; the null-conditional then passes a null list to the handler
				// instead of throwing.
				addToHomeHandler.NotifySourceListChangedEvent(e?.sourceInfoList);
			}
		}

		void IAddToHome.OnAddToHome(FSEventManager.Object context)
		{
			FSLogger.Error("OnAddToHome called!!!");
			// context.param must be an object array: index 0 holds the source-to-mode map, index 1
			// the AddToHomeFrom value and index 2 the direct flag. A param of another shape makes
			// these casts throw.
			var srcList = ((object[])context.param)[0] as Dictionary<string, AddToHomeHandler.AddToHomeMode>;
			if (srcList != null)
			{
				foreach (var item in srcList)
				{
					Manager.SourceInfo info;
					Manager.SourceManager.GetInstance().GetSourceInfo(item.Key, out info);
					if (info == null)
					{
						FSLogger.Error("requested [%1] doesn't exist...", item.Key);
						continue;
					}
					// A null ID means the source type has no component mapping, so that source is
					// skipped.
					string compId = AddToHomeHandler.GenerateComponentID(info.SourceType, item.Key);
					if (compId == null)
					{
						FSLogger.Error("Invliad Source: [%1|%2]", FSLogger.GetEnumName(info.SourceType), item.Key);
						continue;
					}
					AddToHomeManager.AddToHomeFrom from = (AddToHomeManager.AddToHomeFrom)((object[])context.param)[1];
					bool direct = (bool)((object[])context.param)[2];

					// Direct requests and Manual-mode entries skip the config check and are added
					// in the background straight away.
					if (direct || item.Value == AddToHomeHandler.AddToHomeMode.Manual)
					{
						Singleton<AddToHomeManager>.GetInstance().AddSourceBackground(compId, from);
						continue;
					}

					int config;
					FSConfigAdapter.GetInstance().GetConfigInt("db/menu/system/auto_source_switching_plus", out config);
					// With auto source switching plus set to 1 the source is added in the
					// background; otherwise only add info is recorded for the page switch below.
					if (config == 1)
					{
						Singleton<AddToHomeManager>.GetInstance().AddSourceBackground(compId, from);
					}
					else
					{
						Singleton<AddToHomeManager>.GetInstance().MakeAddInfo(compId, AddToHomeManager.AddType.Source, from);
					}

					FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.SETTINGS_SHOW_FRAMEWORK, out int enabled);
					// This check runs once per source, and the page switch happens only when the
					// framework display setting is 1 and pending Source add info exists.
					if (enabled == 1 && Singleton<AddToHomeManager>.GetInstance().HasAddInfo(AddToHomeManager.AddType.Source))
					{
						Singleton<AddToHomeManager>.GetInstance().SwitchPageAndAddComponent(AddToHomeManager.AddType.Source);
					}
				}
			}

		}
		void IAddToHome.OnRemoveFromHome(FSEventManager.Object context)
		{
		}

	}
}
