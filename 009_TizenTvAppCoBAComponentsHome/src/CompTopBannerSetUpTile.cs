using System.Collections.Generic;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Util;

//*[CompTopBannerSetUpTile]*/

namespace Tizen.Tv.App.CoBA.Components.Home
{
	/// <summary>
	/// Setup banner tile: selecting it starts the Smart Hub setup (the terms the banner waits for).
	/// </summary>
	public class CompTopBannerSetUpTile : Component
	{
		public static readonly string CLASS_ID = "d/topbanner.setup.tile";

		public CompTopBannerSetUpTile(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
		{
			Elements = new Element[]
			{
				new CompTopBannerSetUpTileElement(this)
			};
			CurrentElement = Elements[0];
		}

		public static Component Alloc(Component parent, string instanceId)
		{
			return new CompTopBannerSetUpTile(parent, instanceId);
		}

		public override void OnSelected(Element element)
		{
			base.OnSelected(element);
			Singleton<Disclaimer>.GetInstance().Launch(Disclaimer.LaunchType.SmartHubSetup);
		}
	};

	public class CompTopBannerSetUpTileElement : Element
	{
		public CompTopBannerSetUpTileElement(Entity parent) : base(parent, null)
		{
		}

		public override void Update()
		{
			Dictionary<string, object> ui = new Dictionary<string, object>();
			ui.Add("type", "TopBannerImageView");
			ui.Add("focused_bg_icon", ResourceTopBanner.Image(ResourceTopBanner.ImageType.SetupStep8));

			Dictionary<string, object> ext = new Dictionary<string, object>();
			ext.Add("wide_bg_icon", ResourceTopBanner.Image(ResourceTopBanner.ImageType.SetupStep8));
			ext.Add("btn_text", ResourceTopBanner.Text(ResourceTopBanner.TextType.StartSetup));
			ui.Add("extension", ext);

			UIJson = JsonMap.Serialize(ui);
		}
	};
};
