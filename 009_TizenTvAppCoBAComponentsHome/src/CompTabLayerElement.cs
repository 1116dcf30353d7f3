/*
 * Supplies the UI JSON for a tab layer: an element of type Layer with empty title and focused
 * icon, used by both CompTabLayer and CompZeroTabLayer.
 */
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;

//*[CompTabLayerCache]*/

namespace Tizen.Tv.App.CoBA.Components.Home
{
	public class CompTabLayerElement : Element
	{
		public CompTabLayerElement(Entity parent, string json = null) : base(parent, json)
		{
		}

		public override void Update()
		{
			JsonMapPair ui = new JsonMapPair();

			ui.Add("title", "");
			ui.Add("focused_icon", "");
			ui.Add("type", "Layer");

			UIJson = ui.ToJsonString();
			ui.Dispose();
		}
	}
};
