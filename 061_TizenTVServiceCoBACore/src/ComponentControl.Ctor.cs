namespace Tizen.TV.Service.CoBA.Core
{
    public partial class ComponentControl
    {
        /// <summary>A component's control with no list of sub-components.</summary>
        public ComponentControl(Component component) : this(component, new ComponentCache())
        {
        }
    }
}
