/*
 * Supplies the child list for a recent PIG layer. GetItems yields a single recent_pig component ID
 * tagged with the PIG type, or null when RecentVisibility says Recent should be hidden.
 */
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.Tv.App.CoBA.Components.Home
{
    public class CompCacheRecentPIGLayer : ComponentCache
    {
        private readonly PIGType type = PIGType.None;
        public CompCacheRecentPIGLayer(Component component, PIGType type) : base(component)
        {
            this.type = type;
        }

        /// <summary>
        /// Returns true in both cases. When Recent is hidden, callers get null rather than an empty
        /// array.
        /// </summary>
        public override bool GetItems(out string[] items)
        {
            if (RecentVisibility.ShouldNotShowRecent())
            {
                FSLogger.DebugC("Do not add Recent PIG");
                items = null;
            }
            else
            {
                items = new string[]
                {
                    Component.ComponentID("s/livetv.recent_pig", $"{type}")
                };
            }
            return true;
        }
    }
}
