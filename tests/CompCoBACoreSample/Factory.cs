using Tizen.TV.Service.CoBA.Core;

namespace Tizen.Tv.App.CoBA.Components
{
    /// <summary>The sample class id in its first version.</summary>
    public class CompSampleV1 : Component
    {
        public const string CLASS_ID = "t/sample";

        private CompSampleV1(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {
        }

        public static Component Alloc(Component parent, string instanceId) => new CompSampleV1(parent, instanceId);
    }

    /// <summary>The same class id in its second version.</summary>
    public class CompSampleV2 : Component
    {
        private CompSampleV2(Component parent, string instanceId) : base(parent, CompSampleV1.CLASS_ID, instanceId)
        {
        }

        public static Component Alloc(Component parent, string instanceId) => new CompSampleV2(parent, instanceId);
    }

    public class Factory
    {
        public bool GetComponents(ref ComponentVersionManager manager)
        {
            manager.Add(CompSampleV1.CLASS_ID, new ComponentAgent(CompSampleV1.Alloc, 1));
            manager.Add(CompSampleV1.CLASS_ID, new ComponentAgent(CompSampleV2.Alloc, 2));
            return true;
        }
    }
}
