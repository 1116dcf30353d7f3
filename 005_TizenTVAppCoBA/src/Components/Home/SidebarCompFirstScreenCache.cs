/*
 * Supplies a fixed first-screen item list to the component cache. In Home Zero mode it returns two
 * category entries and true. Otherwise it returns an empty array and false, so the caller gets no
 * entries from this cache.
 */
using System.Collections.Generic;

using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.Tv.App.CoBA.Components.Home
{
	// Override CoBA.Core.ComponentCache.
	public class SidebarCompFirstScreenCache : ComponentCache
	{
		public SidebarCompFirstScreenCache(Component component) : base(component)
		{
		}

		public override bool GetItems(out string[] items)
		{
			List<string> urlList = new List<string>();

			if (HomeZero.IsHomeZeroMode())
			{
				FSLogger.ErrorC("Home Zero Mode");
				urlList.Add("d/media.zero.category");
				urlList.Add("d/menu.category");
				items = urlList.ToArray();
				return true;
			}

			// The out parameter is filled even when returning false, so callers receive an empty
			// array rather than null.
			items = urlList.ToArray();
			return false; // Not Home Zero Mode
		}
	}
}
