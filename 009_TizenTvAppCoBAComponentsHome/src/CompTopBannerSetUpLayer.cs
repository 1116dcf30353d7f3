using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;

//*[CompTopBannerSetUpLayer]*/

namespace Tizen.Tv.App.CoBA.Components.Home
{
	/// <summary>
	/// Banner layer shown before the user agreed to the terms (TopBannerType.Setup): its only child is the setup tile.
	/// </summary>
	public class CompTopBannerSetUpLayer : Component
	{
		public static readonly string CLASS_ID = "d/topbanner.setup";

		public CompTopBannerSetUpLayer(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
		{
			m_control = new ComponentControl(this, new CompTopBannerSetUpLayerCache());
			Elements = new Element[]
			{
				// The layer itself has only an empty title, like the default layer.
				new CompTopBannerDefaultLayerElement(this)
			};
			CurrentElement = Elements[0];
		}

		public static Component Alloc(Component parent, string instanceId)
		{
			return new CompTopBannerSetUpLayer(parent, instanceId);
		}
	};

	public class CompTopBannerSetUpLayerCache : ComponentCache
	{
		public override bool GetItems(out string[] items)
		{
			items = new string[] { CompTopBannerSetUpTile.CLASS_ID };
			return true;
		}
	};
};
