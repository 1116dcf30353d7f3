/*
 * Cache adapter for the live TV row: GetItems copies the components from the wrapped OnNow cache
 * into a new array and always reports success.
 */
using System.Linq;
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.Tv.App.CoBA.Components.Home
{
    public class CompCacheLiveTVRow : ComponentCache
    {
        private OnNow cache;

        public CompCacheLiveTVRow(OnNow cache)
        {
            this.cache = cache;
        }

        public override bool GetItems(out string[] items)
        {
            items = cache.GetComponents().ToArray();
            return true;
        }
    }
}
