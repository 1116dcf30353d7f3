/*
 * Decides which tabs the home tab layer shows. GetItems builds the list with GetTabList, stores it
 * through TabListInfo.SetTabList, and returns the class ID keys as the children. GetTabList always
 * puts the home tab first and the apps tab last. The live tab goes between them depending on the
 * country support state. When that state is neither supported nor unsupported, the cached tab list
 * and a factory config value decide instead.
 */
using TVPlusSupport = Tizen.Tv.App.CoBA.Components.Home.HomeCommon.TVPlusSupport;
using System.Collections.Generic;
using System.Linq;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;

using logger = Tizen.TV.Service.CoBA.Common.FSLogger;

//*[CompTabLayerCache]*/

namespace Tizen.Tv.App.CoBA.Components.Home
{
	public class CompTabLayerCache : ComponentCache
	{
		public CompTabLayerCache()
		{
		}

		public override bool GetItems(out string[] items)
		{
			Dictionary<string, string> childTabList;
			GetTabList(out childTabList);
			TabListInfo.SetTabList(childTabList);
			items = childTabList.Keys.ToArray();
			return true;
		}

		public void GetTabList(out Dictionary<string, string> children)
		{
			children = new Dictionary<string, string>();

			// a. My Channel
			children.Add(CompHomeTab.CLASS_ID, CompHomeTab.TAB_ID);

			TVPlusSupport tvplusSupport = HomeCommon.IsTVPlusSupportedCountry();
			if (tvplusSupport == TVPlusSupport.TVPlusSupportState)
			{
				// Support  for TVPLUS
				children.Add(CompLiveTab.CLASS_ID, CompLiveTab.TAB_ID);
			}
			else if (tvplusSupport == TVPlusSupport.TVPlusNotSupportState)
			{
				// no Support for TVPLUS
			}
			else
			{
				// Tvplus supported state has been not changed. We need to check broadcastapp status
				Dictionary<string, string> cachedTabList = TabListInfo.GetTabCache();

				FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.HomeVersionFactoryOption, out int factoryOption);
				// Example: with no cached list and factoryOption 0, only home and apps remain.
				// With factoryOption 1, or a cached list already holding the live tab, the live
				// tab is added.
				bool hasLiveTab = ((null != cachedTabList && cachedTabList.ContainsKey(CompLiveTab.CLASS_ID)) || factoryOption > 0);
				if (hasLiveTab)
				{
					children.Add(CompLiveTab.CLASS_ID, CompLiveTab.TAB_ID);
				}
			}

			//e. Apps
			children.Add("d/apps.tab", "Apps");
		}
	};
};
