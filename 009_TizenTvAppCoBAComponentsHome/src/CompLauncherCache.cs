/*
 * Builds the launcher's child list in display order: the launcher layer, then the edit layer
 * unless running on Android TV, then the login layer.
 */
using System.Collections.Generic;
using System.Linq;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.Tv.App.CoBA.Components.Home
{
	public class CompLauncherCache : ComponentCache
	{
		public override bool GetItems(out string[] items)
		{
			List<string> lst = new List<string>();
			lst.Add("d/launcher.layer");

			// On Android TV the list has two entries; otherwise it has three.
			if (FSSystemProperty.IsAndroidTV == false)
				lst.Add("d/launcher.edit.layer");

			lst.Add("d/launcher.login.layer");


			items = lst.ToArray();
			return true;
		}
	}
}
