/*
 * Child list of the ADLayer banner layer: always the default banner tile alone, returning true on
 * every call.
 */
using Tizen.TV.Service.CoBA.Core;

/*[CompTopBannerADLayer]*/

namespace Tizen.Tv.App.CoBA.Components.Home
{
	public class CompTopBannerDefaultADLayerCache : ComponentCache
	{
		public CompTopBannerDefaultADLayerCache() { }

		public override bool GetItems(out string[] items)
		{
			items = new string[]
			{
				CompTopBannerDefaultTile.CLASS_ID
			};
			return true;
		}
	};
};
