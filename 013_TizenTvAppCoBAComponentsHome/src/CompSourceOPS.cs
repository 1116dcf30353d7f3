using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Manager;

namespace Tizen.Tv.App.CoBA.Components.Home
{
    /// <summary>
    /// OPS (slot-in PC) tiles: an input of the TV, switched to through the TV viewer like a component input.
    /// </summary>
    public class CompSourceOPS : CompSourceComponent
    {
        public static new readonly string CLASS_ID = "s/source.layer.ops";

        public CompSourceOPS(Component parent, string instanceId, SourceInfo sourceInfo) : base(parent, CLASS_ID, instanceId, sourceInfo)
        {
        }

        public static new Component Alloc(Component parent, string instanceId)
        {
            return CreateSourceInstance(typeof(CompSourceOPS), parent, instanceId);
        }
    }
}
