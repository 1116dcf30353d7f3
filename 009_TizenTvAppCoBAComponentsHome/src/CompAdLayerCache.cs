/*
 * Supplies the ad layer's child list: the single entry "s/ads", and the call always reports
 * success.
 */
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.Tv.App.CoBA.Components.Home
{
	public class CompAdLayerCache : ComponentCache
	{
		public override bool GetItems(out string[] items)
		{
			items = new string[1] { "s/ads" };
			return true;
		}
	}
}
