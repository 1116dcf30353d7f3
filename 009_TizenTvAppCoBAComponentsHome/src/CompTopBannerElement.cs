/*
 * Serializes the top banner container's UI: an empty title, a fixed position, and an extension
 * whose layer type and style follow the parent CompTopBanner's TopBannerType.
 */
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;

//*[TopBanner]*/

namespace Tizen.Tv.App.CoBA.Components.Home
{
	public class CompTopBannerElement : Element
	{
		public CompTopBannerElement(Entity parent, string json = null) : base(parent, json)
		{
		}

		public override void Update()
		{
			string layerType = "topbanner";
			string layerStyle = "topbanner01";

			// Setup and Default use topbanner02, and Immersive changes both values. ADLayer, or a
			// parent that is not a CompTopBanner, keeps the topbanner and topbanner01 defaults.
			switch ((Parent as CompTopBanner)?.TopBannerType)
			{
				case TopBannerType.Setup:
				case TopBannerType.Default:
					layerStyle = "topbanner02";
					break;
				case TopBannerType.Immersive:
					layerType = "topimmersivebanner";
					layerStyle = "topbanner03";
					break;
			}

			Dictionary<string, object> ui = new Dictionary<string, object>();
			ui.Add("title", "");
			ui.Add("fixed_position", true);

			Dictionary<string, object> ext = new Dictionary<string, object>();
			ext.Add("layer_type", layerType);
			ext.Add("layer_style", layerStyle);
			ui.Add("extension", ext);

			UIJson = JsonMap.Serialize(ui, null);
		}
	};
};
