/*
 * Declares the edit layer's only child through CompEdit.CLASS_ID, so the ID always matches the
 * button class.
 */
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.Tv.App.CoBA.Components.Home
{
	public class CompEditLayerCache : ComponentCache
	{
		public override bool GetItems(out string[] items)
		{
			items = new string[1] { CompEdit.CLASS_ID };
			return true;
		}
	}
}
