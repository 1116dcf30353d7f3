using Tizen.TV.Service.CoBA.BPI;

namespace Tizen.TV.Service.CoBA.Core
{
    /// <summary>What an app hands to CoBA.Initialize: its package, logging, presentation and start focus.</summary>
    public sealed class CoBAInitData
    {
        public string packageName;
        public string packageOwnerEmail;
        public string logTag;
        public string fileLogPath;
        public string presentationDllName;
        public string presentationPackageName;
        public string resourcePackageName;
        public BPIMain bpiMain;
        public string initialFocusID;
        public bool audioFeedback = true;
        /// <summary>Passed to FSParallelThread.Initialize.</summary>
        public int numParallelThread = 4;
        /// <summary>How deep the component tree is loaded at start (-1: all).</summary>
        public int loadDepth = -1;
    }
}
