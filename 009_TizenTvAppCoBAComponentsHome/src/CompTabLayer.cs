/*
 * Builds the regular home tab layer. CompTabsCache lists one child, this layer's class ID.
 * CompTabLayer then fills its own children from a CompTabLayerCache that picks the tabs. The layer
 * subscribes to the Hybridcast app-data event when constructed and drops the subscription in
 * OnExit. On that event it recomputes the tab list and compares its keys with
 * TabListInfo.GetTabCache, reloading its children only when they differ; other event names are
 * ignored.
 */
using System.Collections.Generic;
using System.Linq;
using Tizen.TV.Broadcast.Hybridcast;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Manager;

using logger = Tizen.TV.Service.CoBA.Common.FSLogger;

//*[CompTabLayerCache]*/

namespace Tizen.Tv.App.CoBA.Components.Home
{
	public class CompTabLayer : Component, IHybridcastEventListener
	{
		public static readonly string CLASS_ID = "d/tab.layer";

		/// <summary>
		/// Shared by the ComponentControl and IsTabListChanged, and set to null in OnExit.
		/// </summary>
		CompTabLayerCache layerCahce = null;
		public CompTabLayer(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
		{

		   layerCahce = new CompTabLayerCache();

			m_control = new ComponentControl(this, layerCahce);

			Elements = new Element[]
			{
				new CompTabLayerElement(this)
			};

			CurrentElement = Elements[0];
			Singleton<HybridcastEventSubscriber>.GetInstance().Subscribe(HybridcastEvent.EVENT_APP_DATA_INFO, this);
		}

		~CompTabLayer()
		{
		}

		public override void OnExit()
		{
			// Unsubscribing first stops further app-data events from reaching this instance while
			// the base exit runs.
			Singleton<HybridcastEventSubscriber>.GetInstance().Unsubscribe(HybridcastEvent.EVENT_APP_DATA_INFO, this);
			base.OnExit();
			// After this, IsTabListChanged treats the current tab list as empty.
			layerCahce = null;
		}

		public static Component Alloc(Component parent, string instanceId)
		{
			return new CompTabLayer(parent, instanceId);
		}

		public void OnHybridcastEvent(HybridcastEventArgs args)
		{
			logger.Error($"Event Received [EVENT] {args.EventName}, param1: {args.param1}, param2: {args.param2}, param3: {args.param3}");
			switch (args.EventName)
			{
				case HybridcastEvent.EVENT_APP_DATA_INFO:
					if (IsTabListChanged() == true)
					{
						ReloadChild();
					}
					break;
				default:
					break;
			}
		}
		/// <summary>
		/// Compares keys in order: a different count, or any key differing at the same position,
		/// counts as a change. Example: current home, live, apps against cached home, apps gives 3
		/// versus 2 and returns true.
		/// </summary>
		private bool IsTabListChanged()
		{
			Dictionary<string, string> tabList = null;
			layerCahce?.GetTabList(out tabList);
			List<string> list = tabList?.Keys?.ToList() ?? new List<string>();
			List<string> listCache = TabListInfo.GetTabCache()?.Keys?.ToList() ?? new List<string>();

			if (list.Count != listCache.Count)
			{
				return true;
			}
			else if(list.SequenceEqual(listCache) != true)
			{
				return true;
			}

			return false;
		}
	};

	public class CompTabsCache : ComponentCache
	{
		public CompTabsCache() { }

		/// <summary>
		/// Always returns a single child, CompTabLayer's class ID, after logging it at debug level.
		/// </summary>
		public override bool GetItems(out string[] items)
		{
			List<string> children = new List<string>();

			// 탭 레이어 생성하
			children.Add(CompTabLayer.CLASS_ID);

			foreach (string child in children)
			{
				logger.DebugC($"{child}");
			}
			items = children.ToArray();
			return true;
		}

	};
};
