/*
 * Child list of the zero-tab layer: always CompHomeZeroTab alone, returning true.
 */
using Tizen.TV.Service.CoBA.Core;

//*[CompZeroTabLayerCache]*/

namespace Tizen.Tv.App.CoBA.Components.Home
{
	public class CompZeroTabLayerCache : ComponentCache
	{
		public CompZeroTabLayerCache() { }

		public override bool GetItems(out string[] items)
		{
			items = new string[]{
				CompHomeZeroTab.CLASS_ID
			};
			return true;
		}
	};
};
