/*
 * Registers the home live TV components with a ComponentVersionManager, then loads three shared
 * assemblies and prepares ResourceLiveTV texts. GetComponents does the registration first and then
 * calls LoadResources, so every key is registered even if loading fails. LoadResources runs once
 * per Factory instance: its flag is set only after all three assemblies load, and only then is
 * LoadResource called to run ResourceLiveTV.Prepare. Every exception in loading and preparing is
 * logged, not thrown, and GetComponents always returns true.
 */
using System;

using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.Tv.App.CoBA.Components
{
    public class Factory : IComponentFactory
    {
        /// <summary>
        /// Per-instance guard, not static; it becomes true only after all three assemblies have
        /// loaded.
        /// </summary>
        private bool flagLoadResource = false;
        /// <summary>
        /// Each Add pairs a key with a ComponentAgent built from the component's Alloc method and
        /// the integer passed beside it.
        /// </summary>
        public bool GetComponents(ref ComponentVersionManager cvm)
        {
            FSLogger.Debug("LiveTV Ver2");

            cvm.Add("s/livetv", new ComponentAgent(Tizen.Tv.App.CoBA.Components.Home.CompLiveTV.Alloc, 3));
            cvm.Add("s/livetv.row", new ComponentAgent(Tizen.Tv.App.CoBA.Components.Home.CompLiveTVRow.Alloc, 2));
            cvm.Add("s/livetv.pig_layer", new ComponentAgent(Tizen.Tv.App.CoBA.Components.Home.CompPIGLayer.Alloc, 2));
            cvm.Add("s/livetv.setup_layer", new ComponentAgent(Tizen.Tv.App.CoBA.Components.Home.CompOnNowSetupLayer.Alloc, 2));
            cvm.Add("s/livetv.recent_pig", new ComponentAgent(Tizen.Tv.App.CoBA.Components.Home.CompPIGRecent.Alloc, 2));
            cvm.Add("s/livetv.recommended_pig", new ComponentAgent(Tizen.Tv.App.CoBA.Components.Home.CompPIGRecommended.Alloc, 2));
            cvm.Add("s/livetv.default_pig", new ComponentAgent(Tizen.Tv.App.CoBA.Components.Home.CompPIGDefault.Alloc, 2));
            cvm.Add("s/livetv.dummy_pig", new ComponentAgent(Tizen.Tv.App.CoBA.Components.Home.CompPIGDummy.Alloc, 2));
            cvm.Add("s/livetv.setup_layer.preview", new ComponentAgent(Tizen.Tv.App.CoBA.Components.Home.CompOnNowSetupPreview.Alloc, 2));

            // The recent row key starts with "d/" while the live TV keys start with "s/".
            cvm.Add("d/recent.row", new ComponentAgent(Tizen.Tv.App.CoBA.Components.Home.CompRecentRow.Alloc, 1));

            // These three components are keyed by their own CLASS_ID constants rather than by
            // literal strings.
            cvm.Add(Tizen.Tv.App.CoBA.Components.Home.CompTVPlusBannerLayer.CLASS_ID, new ComponentAgent(Tizen.Tv.App.CoBA.Components.Home.CompTVPlusBannerLayer.Alloc, 1));
            cvm.Add(Tizen.Tv.App.CoBA.Components.Home.CompTVPlusBanner.CLASS_ID, new ComponentAgent(Tizen.Tv.App.CoBA.Components.Home.CompTVPlusBanner.Alloc, 1));

            cvm.Add(Tizen.Tv.App.CoBA.Components.Home.CompLiveLayer.CLASS_ID, new ComponentAgent(Tizen.Tv.App.CoBA.Components.Home.CompLiveLayer.Alloc, 1));

            // Returns true below even when loading fails, because LoadResources catches and logs
            // its exceptions.
            LoadResources();
            return true;
        }

        void LoadResources()
        {
            if (flagLoadResource)
            {
                FSLogger.Debug("Already loaded");
                return;
            }

            try
            {
                FSLogger.Debug("LoadResources");
                // Each path is the prefix and file name joined by plain concatenation; no
                // separator is inserted.
                String pre = Tizen.Tv.App.CoBA.Components.Home.Globals.SHARED_LIB_PATH;
                FSLogger.Debug("Load dll path : %s1", pre + Tizen.Tv.App.CoBA.Components.Home.Globals.HOME_COMMON_DLL);
                // AssemblyLoadContext.LoadFromAssemblyPath needs an absolute path and loads into
                // the default context.
                global::System.Runtime.Loader.AssemblyLoadContext.Default.LoadFromAssemblyPath(pre + Tizen.Tv.App.CoBA.Components.Home.Globals.HOME_COMMON_DLL);
                FSLogger.Debug("Load dll path : %s1", pre + Tizen.Tv.App.CoBA.Components.Home.Globals.RESOURCE_LOGIC_DLL);
                global::System.Runtime.Loader.AssemblyLoadContext.Default.LoadFromAssemblyPath(pre + Tizen.Tv.App.CoBA.Components.Home.Globals.RESOURCE_LOGIC_DLL);

                FSLogger.Debug("Load dll path : %s1", pre + Tizen.Tv.App.CoBA.Components.Home.Globals.TEXT_RESOURCE_DLL);
                global::System.Runtime.Loader.AssemblyLoadContext.Default.LoadFromAssemblyPath(pre + Tizen.Tv.App.CoBA.Components.Home.Globals.TEXT_RESOURCE_DLL);

                // If any load above throws, this is skipped, so the next GetComponents call tries
                // all three assemblies again, including ones that already loaded.
                flagLoadResource = true;
                FSLogger.Debug("resource load done");
                // Runs only after a successful load. Because the flag is already set, a failed
                // Prepare is not retried on later calls.
                LoadResource();
            }
            catch (Exception e)
            {
                FSLogger.Error("Exception: %s1", e.Message);
            }
        }

        void LoadResource()
        {
            try
            {
                // Has its own try block, so a Prepare failure is logged here and does not reach
                // the handler in LoadResources.
                Tizen.Tv.App.CoBA.Components.Home.ResourceLiveTV.Prepare();
            }
            catch (Exception e)
            {
                FSLogger.Error("Exception: %s1", e.Message);
            }
        }
    }
}
