using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Core;

//*[CompTopBannerDefaultLayer]*/

namespace Tizen.Tv.App.CoBA.Components.Home
{
	/// <summary>
	/// Banner layer of business TVs and the SDK emulator (TopBannerType.Default): the default tile, or the business
	/// tile on a business TV (CompTopBannerDefaultLayerCache).
	/// </summary>
	public class CompTopBannerDefaultLayer : Component
	{
		public static readonly string CLASS_ID = "d/topbanner.default";

		public CompTopBannerDefaultLayer(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
		{
			m_control = new ComponentControl(this, new CompTopBannerDefaultLayerCache());
			Elements = new Element[]
			{
				new CompTopBannerDefaultLayerElement(this)
			};
			CurrentElement = Elements[0];
		}

		public static Component Alloc(Component parent, string instanceId)
		{
			return new CompTopBannerDefaultLayer(parent, instanceId);
		}
	};
};
