using System.Collections.Generic;
using Tizen.Applications;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.ViewPlugin.Page
{
    /// <summary>
    /// Entry of the page view-plugin host for the home app: Initialize loads every installed page plug-in
    /// (ViewPluginPageManager.Init, own package first, waiting until the packages are read), Finish drops the
    /// package event handlers.
    /// </summary>
    public static class ViewPluginPage
    {
        /// <param name="packageName">the host app's package, whose pages register first</param>
        /// <param name="blockList">packages never loaded</param>
        public static void Initialize(string packageName, List<string> blockList)
        {
            FSLogger.InfoC("ViewPluginPage Initialize : %s1", packageName);
            ViewPluginPageManager.GetInstance().Init(packageName, blockList, true);
        }

        public static void Finish()
        {
            ViewPluginPageManager.GetInstance().Finish();
        }
    }

    public sealed partial class ViewPluginPageManager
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
