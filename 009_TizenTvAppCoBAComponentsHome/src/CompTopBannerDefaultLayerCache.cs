/*
 * Child list of the default banner layer: one tile, the business tile on BizTV devices and the
 * default tile on all others. The device check runs again on every call.
 */
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;

//*[CompTopBannerDefaultLayer]*/

namespace Tizen.Tv.App.CoBA.Components.Home
{
	public class CompTopBannerDefaultLayerCache : ComponentCache
	{
		public CompTopBannerDefaultLayerCache() { }

		public override bool GetItems(out string[] items)
		{
			if (FSSystemProperty.IsBizTV == false) {
				items = new string[]
				{
					CompTopBannerDefaultTile.CLASS_ID
				};
			} else {
				items = new string[]
				{
					CompTopBannerBizTile.CLASS_ID
				};
			}
			return true;
		}
	};
};
