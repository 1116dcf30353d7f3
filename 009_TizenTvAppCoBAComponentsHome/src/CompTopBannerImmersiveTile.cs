using System.Collections.Generic;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;

//*[CompTopBannerImmersiveTile]*/

namespace Tizen.Tv.App.CoBA.Components.Home
{
	/// <summary>
	/// Immersive banner tile: the wide banner image with its on-screen button text.
	/// </summary>
	public class CompTopBannerImmersiveTile : Component
	{
		public static readonly string CLASS_ID = "d/topbanner.immersive.tile";

		public CompTopBannerImmersiveTile(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
		{
			Elements = new Element[]
			{
				new CompTopBannerImmersiveTileElement(this)
			};
			CurrentElement = Elements[0];
		}

		public static Component Alloc(Component parent, string instanceId)
		{
			return new CompTopBannerImmersiveTile(parent, instanceId);
		}
	};

	public class CompTopBannerImmersiveTileElement : Element
	{
		public CompTopBannerImmersiveTileElement(Entity parent) : base(parent, null)
		{
		}

		public override void Update()
		{
			Dictionary<string, object> ui = new Dictionary<string, object>();
			ui.Add("type", "TopBannerImageView");
			ui.Add("focused_bg_icon", ResourceTopBanner.Image(ResourceTopBanner.ImageType.Immersive));

			Dictionary<string, object> ext = new Dictionary<string, object>();
			ext.Add("wide_bg_icon", ResourceTopBanner.Image(ResourceTopBanner.ImageType.Immersive));
			ext.Add("btn_text", ResourceTopBanner.Text(ResourceTopBanner.TextType.ImmersiveOSD));
			ui.Add("extension", ext);

			UIJson = JsonMap.Serialize(ui);
		}
	};
};
