/*
 * Registers each home component class with the component version manager. Then, once per factory
 * instance, it loads the home resource assemblies from the package's shared folder and prepares
 * resources. GetComponents pairs each class id with a ComponentAgent built from that class's Alloc
 * method and an integer, adds the pairs in a fixed order, and then calls LoadResources.
 * LoadResources loads three assemblies into the default load context; only after all three succeed
 * does it mark itself done and call LoadResource, which runs ResourceHelper.Prepare. Every failure
 * on the loading path is logged and swallowed, so GetComponents returns true even if loading
 * failed.
 */
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using System;
using static Tizen.TV.Service.CoBA.Core.ComponentVersionManager;
using static Tizen.TV.Service.CoBA.Common.FSConfigAdapter;
using static Tizen.TV.Service.CoBA.Common.FSConfigAdapter.IntKey;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.System;
using Newtonsoft.Json;
using System.Runtime.Loader;
using Tizen.Tv.App.CoBA.Components.Home;


namespace Tizen.Tv.App.CoBA.Components
{
    public sealed class Factory : IComponentFactory
    {
        /// <summary>
        /// A per-instance guard, so a second Factory instance would load the assemblies again. It
        /// is set only after all three loads succeed.
        /// </summary>
        private bool flagLoadResource = false;

        /// <summary>
        /// cvm is only used to call Add; the reference itself is never replaced.
        /// </summary>
        public bool GetComponents(ref ComponentVersionManager cvm)
        {
            // The second ComponentAgent argument varies by component, from 1 to 6 in this method,
            // and is passed through unchanged.
            cvm.Add(Home.CompTabs.CLASS_ID, new ComponentAgent(Home.CompTabs.Alloc, 1));
            cvm.Add(Home.CompNativeTabs.CLASS_ID, new ComponentAgent(Home.CompNativeTabs.Alloc, 1));
            cvm.Add(Home.CompTabLayer.CLASS_ID, new ComponentAgent(Home.CompTabLayer.Alloc, 1));
            cvm.Add(Home.CompLiveTab.CLASS_ID, new ComponentAgent(Home.CompLiveTab.Alloc, 1));
            cvm.Add(Home.CompHomeTab.CLASS_ID, new ComponentAgent(Home.CompHomeTab.Alloc, 1));
            cvm.Add(Home.CompNativeTabLayer.CLASS_ID, new ComponentAgent(Home.CompNativeTabLayer.Alloc, 1));
            cvm.Add(Home.CompZeroTabs.CLASS_ID, new ComponentAgent(Home.CompZeroTabs.Alloc, 1));
            cvm.Add(Home.CompZeroTabLayer.CLASS_ID, new ComponentAgent(Home.CompZeroTabLayer.Alloc, 1));
            cvm.Add(Home.CompHomeZeroTab.CLASS_ID, new ComponentAgent(Home.CompHomeZeroTab.Alloc, 1));
            cvm.Add(Home.CompMediaCategory.CLASS_ID, new ComponentAgent(Home.CompMediaCategory.Alloc, 2));
            cvm.Add(Home.CompMenuCategory.CLASS_ID, new ComponentAgent(Home.CompMenuCategory.Alloc, 5));
            cvm.Add(Home.CompTopMenu.CLASS_ID, new ComponentAgent(Home.CompTopMenu.Alloc, 5));
            cvm.Add(Home.CompTopMenuLayer.CLASS_ID, new ComponentAgent(Home.CompTopMenuLayer.Alloc, 5));
            cvm.Add(Home.CompPartialUILauncher.CLASS_ID, new ComponentAgent(Home.CompPartialUILauncher.Alloc, 6));
            cvm.Add(Home.CompExit.CLASS_ID, new ComponentAgent(Home.CompExit.Alloc, 1));
            cvm.Add(Home.CompTizenLogo.CLASS_ID, new ComponentAgent(Home.CompTizenLogo.Alloc, 1));
            cvm.Add(Home.CompMediaZeroCategory.CLASS_ID, new ComponentAgent(Home.CompMediaZeroCategory.Alloc, 2));
            cvm.Add(Home.CompLauncher.CLASS_ID, new ComponentAgent(Home.CompLauncher.Alloc, 4));
            cvm.Add(Home.CompAdLayer.CLASS_ID, new ComponentAgent(Home.CompAdLayer.Alloc, 4));
            cvm.Add(Home.CompLauncherLayer.CLASS_ID, new ComponentAgent(Home.CompLauncherLayer.Alloc, 4));
            cvm.Add(Home.CompEditLayer.CLASS_ID, new ComponentAgent(Home.CompEditLayer.Alloc, 4));
            cvm.Add(Home.CompEdit.CLASS_ID, new ComponentAgent(Home.CompEdit.Alloc, 4));
            cvm.Add(Home.CompLoginLayer.CLASS_ID, new ComponentAgent(Home.CompLoginLayer.Alloc, 4));
            cvm.Add(Home.CompLogin.CLASS_ID, new ComponentAgent(Home.CompLogin.Alloc, 4));
            cvm.Add(Home.CompWebApp.CLASS_ID, new ComponentAgent(Home.CompWebApp.Alloc, 4));
            cvm.Add(Home.CompWebAppRow.CLASS_ID, new ComponentAgent(Home.CompWebAppRow.Alloc, 4));
            cvm.Add(Home.CompWebAppLayer.CLASS_ID, new ComponentAgent(Home.CompWebAppLayer.Alloc, 4));
            cvm.Add(Home.CompWebAppTile.CLASS_ID, new ComponentAgent(Home.CompWebAppTile.Alloc, 4));

            cvm.Add(Home.CompLauncherZero.CLASS_ID, new ComponentAgent(Home.CompLauncherZero.Alloc , 1));
            cvm.Add(Home.CompLauncherZeroLayer.CLASS_ID, new ComponentAgent(Home.CompLauncherZeroLayer.Alloc, 1));

            cvm.Add(Home.CompTopBanner.CLASS_ID, new ComponentAgent(Home.CompTopBanner.Alloc, 4));
            cvm.Add(Home.CompTopBannerSetUpLayer.CLASS_ID, new ComponentAgent(Home.CompTopBannerSetUpLayer.Alloc, 4));
            cvm.Add(Home.CompTopBannerSetUpTile.CLASS_ID, new ComponentAgent(Home.CompTopBannerSetUpTile.Alloc, 4));
            cvm.Add(Home.CompTopBannerDefaultLayer.CLASS_ID, new ComponentAgent(Home.CompTopBannerDefaultLayer.Alloc, 4));
            cvm.Add(Home.CompTopBannerDefaultTile.CLASS_ID, new ComponentAgent(Home.CompTopBannerDefaultTile.Alloc, 4));
            cvm.Add(Home.CompTopBannerBizTile.CLASS_ID, new ComponentAgent(Home.CompTopBannerBizTile.Alloc, 4));
            cvm.Add(Home.CompTopBannerDefaultADLayer.CLASS_ID, new ComponentAgent(Home.CompTopBannerDefaultADLayer.Alloc, 4));
            cvm.Add(Home.CompTopBannerImmersiveLayer.CLASS_ID, new ComponentAgent(Home.CompTopBannerImmersiveLayer.Alloc, 4));
            cvm.Add(Home.CompTopBannerImmersiveTile.CLASS_ID, new ComponentAgent(Home.CompTopBannerImmersiveTile.Alloc, 4));

            // Only the Search and Apps registrations check Add's result. A false result is logged
            // and registration continues, while a failed Add elsewhere goes unnoticed.
            if (!cvm.Add(Home.CompSearch.CLASS_ID, new ComponentAgent(Home.CompSearch.Alloc, 3)))
                FSLogger.ErrorC("Add Search.CompSearch failed");

            if (!cvm.Add(Home.CompApps.CLASS_ID, new ComponentAgent(Home.CompApps.Alloc, 4)))
                FSLogger.ErrorC("Add Apps.CompApps failed");

            cvm.Add(Home.CompOptionRow.CLASS_ID, new ComponentAgent(Home.CompOptionRow.Alloc, 1));
            cvm.Add(Home.CompOptionLayer.CLASS_ID, new ComponentAgent(Home.CompOptionLayer.Alloc, 1));

            cvm.Add(Home.CompAutoplaySound.CLASS_ID, new ComponentAgent(Home.CompAutoplaySound.Alloc, 1));
            cvm.Add(Home.CompParentalLock.CLASS_ID, new ComponentAgent(Home.CompParentalLock.Alloc, 1));

            // Resources load after all registrations. The method still returns true if loading
            // failed, because LoadResources catches its own exceptions.
            LoadResources();
            return true;
        }

        private void LoadResources()
        {
            // Load only once.
            if (flagLoadResource)
            {
                // Repeat calls on the same instance end here once a run has loaded all three
                // assemblies.
                FSLogger.DebugC("Already loaded");
                return;
            }

            try
            {
                FSLogger.DebugC("LoadResources");

                // Reading Globals here may run its static initializer, which queries the package
                // manager. An exception from that initializer is caught below, the same way as a
                // load failure.
                string path = Globals.SHARED_LIB_PATH;

                FSLogger.DebugC("Load dll path : %s1", path + Globals.HOME_COMMON_DLL);
                // Each path is the shared folder plus a file name, for example BASE_PATH +
                // "/shared/res/" + "HomeCommon.dll". The three loads run in this fixed order, and
                // a throw stops the ones after it.
                AssemblyLoadContext.Default.LoadFromAssemblyPath(path + Globals.HOME_COMMON_DLL);

                FSLogger.DebugC("Load dll path : %s1", path + Globals.RESOURCE_LOGIC_DLL);
                AssemblyLoadContext.Default.LoadFromAssemblyPath(path + Globals.RESOURCE_LOGIC_DLL);

                FSLogger.DebugC("Load dll path : %s1",path + Globals.TEXT_RESOURCE_DLL);
                AssemblyLoadContext.Default.LoadFromAssemblyPath(path + Globals.TEXT_RESOURCE_DLL);

                // Set before Prepare runs, so a failing Prepare is not retried on a later call. A
                // failed load, by contrast, leaves the flag false, and the next call retries all
                // three loads.
                flagLoadResource = true;

                FSLogger.DebugC("resource load done");

                // Runs only after all three assemblies have loaded without throwing.
                LoadResource();
            }
            catch (Exception e)
            {
                FSLogger.Error(e);
            }
        }

        private void LoadResource()
        {
            // This separate try keeps a Prepare exception from reaching the outer catch in
            // LoadResources; it is logged the same way.
            try
            {
                Home.ResourceHelper.Prepare();
            }
            catch (Exception e)
            {
                FSLogger.Error(e);
            }
        }
    }
}
