/*
 * Represents a wireless display input as a home source tile, with one element that adds nothing to
 * the base element's behaviour.
 */
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Manager;
using Tizen.TV.Service.CoBA.Common;
using Core = Tizen.TV.Service.CoBA.Core;

namespace Tizen.Tv.App.CoBA.Components.Home
{
    public class CompSourceWIDI : CompSourceBase
    {
        public static readonly string CLASS_ID = "s/source.layer.widi";

        public CompSourceWIDI(Core.Component parent, string instanceId, SourceInfo sourceInfo) : base(parent, CLASS_ID, instanceId, sourceInfo)
        {
            Elements = new Element[]{ new CompSourceWIDIElement(this) };
            CurrentElement = Elements[0];
        }

        public static new Core.Component Alloc(Core.Component parent, string instanceId) {
            // Creates the instance through the shared source factory, the same way the other
            // source tiles do, rather than calling the constructor directly.
            return CreateSourceInstance(typeof(CompSourceWIDI), parent, instanceId);
        }
    }

    class CompSourceWIDIElement : CompSourceElementBase
    {
        public CompSourceWIDIElement(Entity entity) : base(entity, true)
        {
        }
    }
}
