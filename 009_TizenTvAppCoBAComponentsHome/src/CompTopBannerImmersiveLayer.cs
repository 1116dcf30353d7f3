using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Core;

//*[CompTopBannerImmersiveLayer]*/

namespace Tizen.Tv.App.CoBA.Components.Home
{
	/// <summary>
	/// Banner layer of an agreed consumer TV (TopBannerType.Immersive): its only child is the immersive tile.
	/// </summary>
	public class CompTopBannerImmersiveLayer : Component
	{
		public static readonly string CLASS_ID = "d/topbanner.immersive";

		public CompTopBannerImmersiveLayer(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
		{
			m_control = new ComponentControl(this, new CompTopBannerImmersiveLayerCache());
			Elements = new Element[]
			{
				new CompTopBannerDefaultLayerElement(this)
			};
			CurrentElement = Elements[0];
		}

		public static Component Alloc(Component parent, string instanceId)
		{
			return new CompTopBannerImmersiveLayer(parent, instanceId);
		}
	};

	public class CompTopBannerImmersiveLayerCache : ComponentCache
	{
		public override bool GetItems(out string[] items)
		{
			items = new string[] { CompTopBannerImmersiveTile.CLASS_ID };
			return true;
		}
	};
};
