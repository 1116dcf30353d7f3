/*
 * Top banner layer for the ADLayer banner type. Its cache always lists CompTopBannerDefaultTile as
 * the single child, and its element gives only an empty title. CompTopBannerCache selects this
 * layer's class ID when the banner type is ADLayer.
 */
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;

//*[CompTopBannerADLayer]*/

namespace Tizen.Tv.App.CoBA.Components.Home
{
	public class CompTopBannerDefaultADLayer : Component
	{
		public static readonly string CLASS_ID = "d/topbanner.adlayer";

		public CompTopBannerDefaultADLayer(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
		{

			m_control = new ComponentControl(this, new CompTopBannerDefaultADLayerCache());
			Elements = new Element[]
			{
				new CompTopBannerDefaultADLayerElement(this)
			};

			CurrentElement = Elements[0];
		}

		public static Component Alloc(Component parent, string instanceId)
		{
			return new CompTopBannerDefaultADLayer(parent, instanceId);
		}
	};
};
