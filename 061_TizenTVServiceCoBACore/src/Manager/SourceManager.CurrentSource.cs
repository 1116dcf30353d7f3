using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.CoBA.Core.Manager
{
    public sealed partial class SourceManager
    {
        /// <summary>Asks every current-source monitor to check again (they listen on this custom key).</summary>
        private void DispatchCurrentSourceChangedEvent()
        {
            Singleton<Vdb>.GetInstance().SetCustomKey("refresh_CurrentSourceMonitor", "refresh");
        }
    }
}
