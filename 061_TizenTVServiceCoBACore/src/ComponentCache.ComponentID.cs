namespace Tizen.TV.Service.CoBA.Core
{
    public partial class ComponentCache
    {
        /// <summary>The ID of a sub-component: "class@instance" (the class ID alone without an instance).</summary>
        protected static string ComponentID(string classId, string instanceId)
        {
            return Component.ComponentID(classId, instanceId);
        }
    }
}
