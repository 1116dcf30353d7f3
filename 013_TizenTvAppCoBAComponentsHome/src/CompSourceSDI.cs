using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Manager;

namespace Tizen.Tv.App.CoBA.Components.Home
{
    /// <summary>
    /// SDI input tiles: an input of the TV, switched to through the TV viewer like a component input.
    /// </summary>
    public class CompSourceSDI : CompSourceComponent
    {
        public static new readonly string CLASS_ID = "s/source.layer.sdi";

        public CompSourceSDI(Component parent, string instanceId, SourceInfo sourceInfo) : base(parent, CLASS_ID, instanceId, sourceInfo)
        {
        }

        public static new Component Alloc(Component parent, string instanceId)
        {
            return CreateSourceInstance(typeof(CompSourceSDI), parent, instanceId);
        }
    }
}
