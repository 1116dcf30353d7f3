using System.Collections.Generic;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;

//*[CompTopBannerDefaultTile]*/

namespace Tizen.Tv.App.CoBA.Components.Home
{
	/// <summary>
	/// Default banner tile: a still image, nothing to launch.
	/// </summary>
	public class CompTopBannerDefaultTile : Component
	{
		public static readonly string CLASS_ID = "d/topbanner.default.tile";

		public CompTopBannerDefaultTile(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
		{
			Elements = new Element[]
			{
				new CompTopBannerDefaultTileElement(this)
			};
			CurrentElement = Elements[0];
		}

		public static Component Alloc(Component parent, string instanceId)
		{
			return new CompTopBannerDefaultTile(parent, instanceId);
		}
	};

	public class CompTopBannerDefaultTileElement : Element
	{
		public CompTopBannerDefaultTileElement(Entity parent) : base(parent, null)
		{
		}

		public override void Update()
		{
			Dictionary<string, object> ui = new Dictionary<string, object>();
			ui.Add("type", "TopBannerImageView");
			ui.Add("focused_bg_icon", ResourceTopBanner.Image(ResourceTopBanner.ImageType.Default));

			Dictionary<string, object> ext = new Dictionary<string, object>();
			ext.Add("wide_bg_icon", ResourceTopBanner.Image(ResourceTopBanner.ImageType.Default));
			ui.Add("extension", ext);

			UIJson = JsonMap.Serialize(ui);
		}
	};
};
