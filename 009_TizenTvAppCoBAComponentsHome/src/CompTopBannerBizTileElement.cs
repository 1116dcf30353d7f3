/*
 * Builds the UI JSON for the business banner tile, a TopBannerImageView. Its focused background
 * and wide background both use the SetupStep8 image from ResourceTopBanner. The button text comes
 * from the ImmersiveOSD text resource, and these values are looked up again on each Update.
 */
using System.Collections.Generic;
using Tizen.TV.DownloadableApplications;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Util;

//*[CompTopBannerBizTile]*/

namespace Tizen.Tv.App.CoBA.Components.Home
{
	public class CompTopBannerBizTileElement : Element
	{
		public CompTopBannerBizTileElement(Entity parent) : base(parent, null)
		{

		}

		public override void Update()
		{
			Dictionary<string, object> ui = new Dictionary<string, object>();
			ui.Add("type", "TopBannerImageView");
			ui.Add("focused_bg_icon", ResourceTopBanner.Image(ResourceTopBanner.ImageType.SetupStep8));

			Dictionary<string, object> ext  = new Dictionary<string, object>();
			ext.Add("wide_bg_icon", ResourceTopBanner.Image(ResourceTopBanner.ImageType.SetupStep8));
			ext.Add("btn_text", ResourceTopBanner.Text(ResourceTopBanner.TextType.ImmersiveOSD));
			ui.Add("extension", ext);

			UIJson = JsonMap.Serialize(ui);
		}
	};
};
