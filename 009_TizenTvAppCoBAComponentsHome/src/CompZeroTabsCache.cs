/*
 * Child list of CompZeroTabs: a single entry, CompZeroTabLayer's class ID, logged at debug level
 * before being returned as an array.
 */
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.Settings;

//*[CompZeroTabs]*/

namespace Tizen.Tv.App.CoBA.Components.Home
{
	public class CompZeroTabsCache : ComponentCache
	{
		public CompZeroTabsCache()
		{
		}

		public override bool GetItems(out string[] items)
		{
			List<string> children = new List<string>();
			children.Add(CompZeroTabLayer.CLASS_ID);

			foreach (string child in children)
			{
				FSLogger.DebugC($"{child}");
			}

			items = children.ToArray();
			return true;
		}
	};
};
