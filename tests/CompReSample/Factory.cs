using System.Diagnostics;

namespace Tizen.Tv.App.CoBA.Components
{
    /// <summary>What the factory hands back: its components and the method that called the factory (a CoBA
    /// component manager with no components, as the home app reads it).</summary>
    public class SampleVersionManager : Tizen.TV.Service.CoBA.Core.ComponentVersionManager
    {
        public string Components { get; set; }
        public string CalledBy { get; set; }
    }

    public class Factory
    {
        public bool GetComponents(ref SampleVersionManager manager)
        {
            manager.Components = "CompSample";
            manager.CalledBy = new StackFrame(1).GetMethod()?.Name;
            return true;
        }
    }
}
