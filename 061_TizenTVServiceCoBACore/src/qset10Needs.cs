using System.Runtime.CompilerServices;

// The settings tests create 007/011/012 components by class id through the component manager, as the home app does.
[assembly: InternalsVisibleTo("Settings.Tests")]

namespace Tizen.TV.Service.CoBA.Core
{
    public partial class ComponentControl
    {
        /// <summary>A component's control with no list of sub-components.</summary>
        public ComponentControl(Component component) : this(component, new ComponentCache())
        {
        }
    }

    public partial class ComponentCache
    {
        /// <summary>The ID of a sub-component: "class@instance" (the class ID alone without an instance).</summary>
        protected static string ComponentID(string classId, string instanceId)
        {
            return Component.ComponentID(classId, instanceId);
        }
    }
}
