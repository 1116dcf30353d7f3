/*
 * A home-screen row component tied to one web-app store ID. SetID registers it with the preview
 * manager (keyed by package name) and with the WebAppCommon and AppSyncManager listeners, then
 * builds the row's single element. OnExit removes those registrations. Update callbacks either
 * reload the control and redraw, or refresh the preview; several of them post their work through
 * FSEventManager.Send. A static flag shared by every row marks a pending reload, which the
 * FINISH_BOOTUP event carries out.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.BPI.Library;

namespace Tizen.Tv.App.CoBA.Components.Home
{
	class CompWebAppRow : Component, IContentStatusListener, IAppSync, IChangedWebAppListener, OnBPIListener, ITimer
	{
		public static readonly string CLASS_ID = "d/webapp.row";
		private PreviewManager pm = new PreviewManager();
		private string storeId = null;
		private bool flagSetup = false;
		private bool showState = false;
		private CSTimer usbAppCheckTimer = null;
		/// <summary>
		/// Holds the package name resolved from the store ID; SetID replaces the whole cache each
		/// time the ID is set.
		/// </summary>
		public class ComponentCacheWebApp : ComponentCache
		{
			public string packageName = "";

			public ComponentCacheWebApp() { }
			public ComponentCacheWebApp(CompWebAppRow comp, string instanceId) : base(comp)
			{
				InstanceID = instanceId;
			}

			public string InstanceID { get; set; }

			private class ItemPosition
			{
				internal int Position;
				internal string Item;
				internal string SectionData;
				public ItemPosition(int pos, string item, string sectionData)
				{
					this.Position = pos;
					this.Item = item;
					this.SectionData = sectionData;
				}
			}
			/// <summary>
			/// Parses the section JSON and takes extra.additional_section_id. It uses the first
			/// component AppListManager has for that id, or else creates one under m_component's
			/// parent, and appends that component's cache entries to itemList. Exceptions are only
			/// logged, so itemList keeps whatever was appended before the failure.
			/// </summary>
			private void AddAdditionalSectionList(string section, ref List<string> itemList)
			{
				try
				{
					SectionData mysectionData = JsonMap.Deserialize<SectionData>(section);
					string id = mysectionData.extra.additional_section_id;

					Component component = null;
					List<Component> components = new List<Component>();
					AppListManager.GetInstance().GetComponents(id, ref components);
					component = components.FirstOrDefault();

					if (component == null)
					{
						component = Singleton<ComponentManager>.GetInstance().Instance(id, m_component.Parent);
					}

					FSLogger.DebugC("---Target---- [%s1]", component?.ID);

					if (component?.CacheList() != null)
					{
						foreach (string item in component.CacheList())
						{
							itemList.Add(item);
							FSLogger.DebugC("  Additional Section : [%s1] ==>> [%s2]", id, item);
						}
					}
				}
				catch (Exception e)
				{
					FSLogger.Error(e);
				}
			}
			private class SectionData
			{
				public class Extra
				{
					public string additional_section_id { get; set; } = null;
				}

				/// <summary>
				/// If the JSON has no extra key, this default keeps extra non-null, so the id
				/// simply reads as null.
				/// </summary>
				public Extra extra { get; set; } = new SectionData.Extra();
			}
		}

		private ComponentCacheWebApp cache = null;

		public CompWebAppRow(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
		{
			using (new CheckTime("CompWebApp:" + ID))
			{
				SetID(instanceId);
				// Needed so OnBPIEvent receives FINISH_BOOTUP; OnExit unregisters it.
				BPIFactory.GetInstance().RegisterEvent(this);
			}
		}

		public override void OnExit()
		{
			FSLogger.DebugC("OnExit:%s1", InstanceID);
			base.OnExit();
			pm.UnregisterContentStatusListener(this, cache.packageName);
			Singleton<AppSyncManager>.GetInstance().UnregisterAppSyncListener(InstanceID, this);
			Singleton<WebAppCommon>.GetInstance().UnregisterListenerByStoreId(InstanceID, this);
			// The flag is static, so clearing it here also cancels a pending reload for every
			// other row.
			delayedUpdate = false;
			BPIFactory.GetInstance().UnregisterEvent(this);
		}

		~CompWebAppRow()
		{
			FSLogger.DebugC("Destructor CompWebApp:%s1", ID);
		}

		public override void SetID(string instanceID)
		{
			// On a real ID change, the old ID's listeners are removed on a posted event. oldId is
			// captured in a local because base.SetID below changes InstanceID before the lambda
			// runs.
			if (!string.IsNullOrEmpty(InstanceID) && InstanceID != instanceID)
			{
				string oldId = InstanceID;
				FSEventManager.Send(o =>
				{
					Singleton<WebAppCommon>.GetInstance().UnregisterListenerByStoreId(oldId, this);
					Singleton<AppSyncManager>.GetInstance().UnregisterAppSyncListener(oldId, this);
				});
			}

			base.SetID(instanceID);
			// packageName starts empty and is filled through ref by GetPackageName2; the preview
			// listener is registered only when that call returns true.
			cache = new ComponentCacheWebApp(this, instanceID);
			m_control = new ComponentControl(this, cache);

			if (Singleton<WebAppCommon>.GetInstance().GetPackageName2(instanceID, ref cache.packageName) == true)
			{
				pm.RegisterContentStatusListener(this, cache.packageName);
			}

			Singleton<WebAppCommon>.GetInstance().RegisterListenerByStoreId(instanceID, this);
			Singleton<AppSyncManager>.GetInstance().RegisterAppSyncListener(instanceID, this);

			FSLogger.DebugC("ID:%s1", ID);

			// Kept so OnInstallcomplete can re-resolve the package name later.
			storeId = InstanceID;

			// There is always exactly one element, which ContentInfo and VoiceName cast to
			// WebAppRowElement.
			Elements = new Element[]{new WebAppRowElement(this, storeId)};

			CurrentElement = Elements[0];
		}

		public void OnUpdate(string id)
		{
			FSLogger.DebugC("OnUpdate %s1 vs %s2 / %s3", id, InstanceID, cache?.packageName);

			// Matches either key: a notification carrying the package name reaches the row whose
			// cache holds that name, even though it differs from the store ID.
			if (id != InstanceID && id != cache?.packageName)
			{
				return;
			}

			using (CheckTime checkTime = new CheckTime("OnUpdate : " + id + ", InstanceID:" + InstanceID))
			{
				checkTime.Check();
				FSEventManager.Send(obj=> {
					m_control.Load();
					UpdateAll();
				});
			}
		}

		public static Component Alloc(Component parent, string instanceId)
		{
			return new CompWebAppRow(parent, instanceId);
		}
		public override string ContentInfo()
		{
			return ((WebAppRowElement)CurrentElement).WebAppTitle();
		}
		public override string ContentType()
		{
			return "content";
		}

		public override void Run(int syncCount = 0)
		{
			base.Run(syncCount);
			FSEventManager.Send(OnUpdatePreview);
		}

		public void OnUpdatePreview(FSEventManager.Object obj)
		{
			FSLogger.DebugC("CompWebApp::OnUpdatePreview : %s1", InstanceID);
			// Skipped while the package name is unresolved, for example before the app is
			// installed.
			if (!string.IsNullOrEmpty(cache.packageName))
			{
				pm.Update(cache.packageName);
			}
		}
		public override string VoiceName()
		{
			return ((WebAppRowElement)CurrentElement).WebAppTitle();
		}

		public void OnProgress(bool dim, int percent, string progress_img)
		{

		}

		public void OnInstallcomplete()
		{
			FSLogger.DebugC("Install Complete:%s1", storeId);
			// Unregistering has to happen first, because the ref call below overwrites
			// cache.packageName; if it returns false, no listener is registered again.
			pm.UnregisterContentStatusListener(this, cache.packageName);
			if (Singleton<WebAppCommon>.GetInstance().GetPackageName2(storeId, ref cache.packageName) == true)
			{
				FSLogger.DebugC(".");
				pm.RegisterContentStatusListener(this, cache.packageName);
				FSEventManager.Send(OnUpdatePreview);
			}
			FSLogger.DebugC(".");
		}

		public void OnChangedUSBApp(string storedId, bool isExist)
		{
			
		}

		public void OnChangedLockApp(string storedId, bool islocked)
		{
		}

		public void OnChangedSetupPreview(string storeId)
		{
			FSLogger.DebugC("InstanceID:%s1 / storeId:%s2", InstanceID, storeId);
			// Every row receives this callback, so each one ignores store IDs other than its own.
			if (InstanceID != storeId)
			{
				return;
			}

			FSLogger.DebugC("OnChangedSetupPreview : %s1", storeId);
			UpdateAll();
		}

		public void OnWASIconUpdated()
		{

		}

		static bool delayedUpdate = false;

		public void OnBPIEvent(BPIEvent e)
		{
			BPIEvent flags = e;
			switch (flags)
			{
				case BPIEvent.FINISH_BOOTUP:
				{
					// Only FINISH_BOOTUP is handled. A set flag is cleared first so the posted
					// reload runs once.
					if(delayedUpdate)
					{
						delayedUpdate = false;
						FSLogger.DebugC("[%s1] Delayed update", ID);
						FSEventManager.Send(obj =>
						{
							m_control.Load();
							UpdateAll();
						});
					}
					break;
				}
			}
		}

		/// <summary>
		/// Returns true if a reload is already pending. Otherwise it sets the flag and returns true
		/// when home is shown and some child has children of its own.
		/// </summary>
		private bool NeedToDelayUpdate()
		{
			if (delayedUpdate == true)
			{
				FSLogger.InfoC("[%s1] will update child tiles on hide. Already set flag.", ID);
				return true;
			}
			else if(IsShowStatus() && HasChildren())
			{
				FSLogger.InfoC("[%s1] has visible children and home is show status. Delay reload child", ID);
				delayedUpdate = true;
				return true;
			}
			return false;
		}

		private bool IsShowStatus()
		{
			// val is compared against HomeState.SHOW; any other value counts as hidden.
			FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.SHOW_STATUS, out int val);

			if (val == (int)FSConfigAdapter.HomeState.SHOW)
			{
				FSLogger.DebugC("show status");
				return true;
			}
			else
			{
				FSLogger.DebugC("hide status");
				return false;
			}
		}

		/// <summary>
		/// Looks two levels down: true only if some direct child itself has children. Null or empty
		/// lists count as none.
		/// </summary>
		private bool HasChildren()
		{
			List<Component> comps = ChildAll();
			if (comps == null || comps.Count == 0)
			{
				return false;
			}
			foreach (Component comp in comps)
			{
				List<Component> childs = comp.ChildAll();

				if (childs != null && childs.Count > 0)
				{
					return true;
				}
			}
			return false;
		}

		public bool OnTimer()
		{
			FSLogger.DebugC("");
			UpdateAll();
			return false;
		}
	}
}
