/*
 * Registers the row, genre layer and genre tile component classes, each under version 1 with its
 * Alloc delegate, then loads the EPG resource assembly from the resource base path.
 */
using System;
using System.Runtime.Loader;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Common;
using Tizen.Tv.App.CoBA.Components.EPG;
using Tizen.TV.Logger;

namespace Tizen.Tv.App.CoBA.Components
{
    public class Factory : IComponentFactory
    {
        public bool GetComponents(ref ComponentVersionManager cvm)
        {
            cvm.Add(CompGenreRow.CLASS_ID, new ComponentAgent(new DelegateFork(CompGenreRow.Alloc), 1));
            cvm.Add(CompGenreLayer.CLASS_ID, new ComponentAgent(new DelegateFork(CompGenreLayer.Alloc), 1));
            cvm.Add(CompGenreTile.CLASS_ID, new ComponentAgent(new DelegateFork(CompGenreTile.Alloc), 1));
            LoadResources();
            return true;
        }

        /// <summary>
        /// Set only after a successful load, so a failed load is tried again on the next
        /// GetComponents call, while a successful one is not repeated.
        /// </summary>
        private bool flagLoadResource = false;

        void LoadResources()
        {
            if (!flagLoadResource)
            {
                try
                {
                    string basePath = ResourceEPG.BASE_PATH;
                    AssemblyLoadContext.Default.LoadFromAssemblyPath(basePath + ResourceEPG.RESOURCE_LOGIC_DLL);
                    flagLoadResource = true;
                }
                catch (Exception ex)
                {
                    FSLogger.Error(Const.LOG_TAG + "Exception: " + ex.Message);
                }
            }
        }
    }
}
