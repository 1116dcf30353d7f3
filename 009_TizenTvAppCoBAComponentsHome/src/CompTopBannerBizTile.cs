/*
 * A banner tile with no child cache that displays CompTopBannerBizTileElement. When selected, it
 * runs the base selection handling and then calls AppLauncher.LaunchDownloadApps with the fixed
 * store ID in bizStoreID. CompTopBannerDefaultLayerCache chooses this tile on BizTV devices.
 */
using Tizen.Applications;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Util;
using External = Tizen.TV.Service.Settings;

//*[CompTopBannerBizTile]*/

namespace Tizen.Tv.App.CoBA.Components.Home
{
	public class CompTopBannerBizTile : Component
	{
		public static readonly string CLASS_ID = "d/topbanner.biz";
		private static readonly string bizStoreID = "3201911019591";

		public CompTopBannerBizTile(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
		{
			Elements = new Element[]
			{
				new CompTopBannerBizTileElement(this)
			};

			CurrentElement = Elements[0];
		}

		public override void OnSelected(Element element)
		{
			base.OnSelected(element);
			AppLauncher.LaunchDownloadApps(bizStoreID);
		}
		public static Component Alloc(Component parent, string instanceId)
		{
			return new CompTopBannerBizTile(parent, instanceId);
		}
	};
};
