/*
 * UI JSON for the default banner layer holds only an empty title; the JsonMapPair is disposed
 * after serializing.
 */
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;

//*[CompTopBannerDefaultLayer]*/

namespace Tizen.Tv.App.CoBA.Components.Home
{
	public class CompTopBannerDefaultLayerElement : Element
	{
		public CompTopBannerDefaultLayerElement(Entity parent) : base(parent, null)
		{

		}

		public override void Update()
		{
			JsonMapPair ui = new JsonMapPair();

			ui.Add("title", "");

			UIJson = ui.ToJsonString();
			ui.Dispose();
		}
	};
};
