/*
 * Serializes the UI description of a tab container, shared by CompTabs and CompZeroTabs. It
 * describes a fixed-position MultiTabLayer with priority 15 and a null title and focused icon. An
 * extension names the tablist layer type, its style, and the background and dim color chips.
 */
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;

//*[CompTabs]*/

namespace Tizen.Tv.App.CoBA.Components.Home
{
	public class CompTabsElement : Element
	{
		public CompTabsElement(Entity parent, string json = null) : base(parent, json)
		{
		}

		public override void Update()
		{
			Dictionary<string, object> ui = new Dictionary<string, object>();

			ui.Add("title", null);
			ui.Add("focused_icon", null);
			ui.Add("type", "MultiTabLayer");

			ui.Add("fixed_position", true);
			ui.Add("priority", 15);

			Dictionary<string, object> ext = new Dictionary<string, object>();
			ext.Add("layer_type", "tablist");
			ext.Add("layer_style", "tablist01");
			ext.Add("bg_colorchip", "CC_Home_BG_Main_Home");
			ext.Add("bg_dim_colorchip", "CC_Home_BG_Dim_Home");
			ui.Add("extension", ext);

			UIJson = JsonMap.Serialize(ui, null);
		}
	};
};
