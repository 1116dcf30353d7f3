/*
 * Maps the owning CompTopBanner's TopBannerType to exactly one child layer class ID. Setup,
 * Default and ADLayer each get their own layer, and Immersive or any other value falls to the
 * immersive layer.
 */
using Tizen.TV.Service.CoBA.Core;

//*[TopBanner]*/

namespace Tizen.Tv.App.CoBA.Components.Home
{
	public class CompTopBannerCache : ComponentCache
	{
		private CompTopBanner topbanner;

		public CompTopBannerCache(Component component) : base(component)
		{
			// GetItems relies on the component passed in being a CompTopBanner, since this cast is
			// not checked.
			topbanner = component as CompTopBanner;
		}

		public override bool GetItems(out string[] items)
		{
			switch (topbanner.TopBannerType)
			{
				case TopBannerType.Setup:
					items = new string[] { CompTopBannerSetUpLayer.CLASS_ID };
					break;
				case TopBannerType.Default:
					items = new string[] { CompTopBannerDefaultLayer.CLASS_ID };
					break;
				case TopBannerType.ADLayer:
					items = new string[] { CompTopBannerDefaultADLayer.CLASS_ID };
					break;
				case TopBannerType.Immersive:
				default:
					items = new string[] { CompTopBannerImmersiveLayer.CLASS_ID };
					break;
			}
			return true;
		}
	};
};
