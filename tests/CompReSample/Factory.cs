using System.Diagnostics;

namespace Tizen.Tv.App.CoBA.Components
{
    /// <summary>What the factory hands back: its components and the method that called the factory.</summary>
    public class SampleVersionManager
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
