using Tizen.Applications;

namespace Tizen.TV.Service.ViewPlugin
{
    public sealed partial class ViewPluginManager
    {
        /// <summary>Unsubscribes the package handlers added in Init (as the finalizer does).</summary>
        internal void Finish()
        {
            PackageManager.InstallProgressChanged -= packageEventHandler;
            PackageManager.UpdateProgressChanged -= packageEventHandler;

            packageEventHandler = null;
        }
    }
}
