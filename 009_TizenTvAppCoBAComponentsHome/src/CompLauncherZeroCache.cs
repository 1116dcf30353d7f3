/*
 * Lists the zero launcher's two children in order: the layer named by
 * CompLauncherZeroLayer.CLASS_ID, then the login layer. The list has no platform check and no edit
 * layer.
 */
using System.Collections.Generic;
using System.Linq;

using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.Tv.App.CoBA.Components.Home
{
	public class CompLauncherZeroCache : ComponentCache
	{
		public override bool GetItems(out string[] items)
		{
			List<string> lst = new List<string>();
			lst.Add(CompLauncherZeroLayer.CLASS_ID);
			lst.Add("d/launcher.login.layer");
			items = lst.ToArray();
			return true;
		}
	}
}
