using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.ViewPlugin
{
    /// <summary>
    /// Entry of the tile view-plugin host for the home app: Initialize loads every installed tile plug-in
    /// (ViewPluginManager.Init, waiting until the packages are read), Finish drops the package event handlers.
    /// </summary>
    public static class ViewPlugin
    {
        /// <param name="packageName">the host app's package (the tile host loads every package alike)</param>
        /// <param name="blockList">packages never loaded</param>
        public static void Initialize(string packageName, List<string> blockList)
        {
            FSLogger.InfoC("ViewPlugin Initialize : %s1", packageName);
            Singleton<ViewPluginManager>.GetInstance().Init(blockList, true);
        }

        public static void Finish()
        {
            Singleton<ViewPluginManager>.GetInstance().Finish();
        }
    }
}
