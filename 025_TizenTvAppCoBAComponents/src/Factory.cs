/*
 * Registers the home category and bottom bar component classes with the version manager, each as a
 * class ID with its Alloc factory and version. After registering, GetComponents calls
 * LoadResources, which loads three shared assemblies from the package's shared resource folder
 * into the default load context. It then calls LoadResource to prepare the home category
 * resources, guarded by a flag so this happens once.
 */
using System;
using System.IO;
using System.Runtime.Loader;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.Settings;
using Tizen.TV.UIFW.UIConfig;

namespace Tizen.Tv.App.CoBA.Components
{
    public class Factory : IComponentFactory
    {
        /// <summary>
        /// Set only after all three assemblies load without throwing, so a failed attempt leaves it
        /// false and the next GetComponents call retries every load.
        /// </summary>
        private bool flagLoadResource = false;

        public static readonly String PACKAGE_ID = "com.quavilor.tv.coba.newhome";
        /// <summary>
        /// Caches the path looked up by BASE_PATH. It must stay declared above SHARED_LIB_PATH:
        /// static initializers run in text order, and a null initializer placed later would wipe
        /// the value cached while SHARED_LIB_PATH was built.
        /// </summary>
        private static String basePath = null;
        public static String BASE_PATH
        {
            get
            {
                if (basePath == null)
                {
                    basePath = PackageManagerAgent.GetInstance().Path(PACKAGE_ID);
                    FSLogger.DebugC("[%s1] Base Path : [%s2]", PACKAGE_ID, basePath);
                }
                return basePath;
            }
        }
        /// <summary>
        /// Built once during static initialization, after PACKAGE_ID is set; for an install path P
        /// it becomes P + "/shared/res/".
        /// </summary>
        public static readonly string SHARED_LIB_PATH = BASE_PATH + "/shared/res/";
        public static readonly string HOME_COMMON_DLL = "HomeCommon.dll";
        public static readonly string RESOURCE_LOGIC_DLL = "ResourceHome.dll";
        public static readonly string TEXT_RESOURCE_DLL = "TextResourceHome.dll";
        public static readonly string TEXT_RESOURCE_LOCAL_DLL = "TextResourceHome.resources.dll";

        public bool GetComponents(ref ComponentVersionManager cvm)
        {
            FSLogger.DebugC("DHCategory GetComponents");

            // Home package
            cvm.Add(Home.CompDHCategory.CLASS_ID, new ComponentAgent(Home.CompDHCategory.Alloc, (int)FSVersion.V10));
            cvm.Add(Home.CompDHCategoryLayer.CLASS_ID, new ComponentAgent(Home.CompDHCategoryLayer.Alloc, (int)FSVersion.V10));
            cvm.Add(Home.CompDHCategoryTile.CLASS_ID, new ComponentAgent(Home.CompDHCategoryTile.Alloc, (int)FSVersion.V10));
            // The dummy layer is the only class registered at version V1; the rest use V10.
            cvm.Add(Home.CompDHCategoryDummyLayer.CLASS_ID, new ComponentAgent(Home.CompDHCategoryDummyLayer.Alloc, (int)FSVersion.V1));

            // TerraBottom package
            FSLogger.DebugC("TerraBottom GetComponents");
            cvm.Add(TerraBottom.CompTerraBottom.CLASS_ID, new ComponentAgent(TerraBottom.CompTerraBottom.Alloc, (int)FSVersion.V10));
            cvm.Add(TerraBottom.CompTerraBottomLayer.CLASS_ID, new ComponentAgent(TerraBottom.CompTerraBottomLayer.Alloc, (int)FSVersion.V10));
            cvm.Add(TerraBottom.CompTerraBottomItem.CLASS_ID, new ComponentAgent(TerraBottom.CompTerraBottomItem.Alloc, (int)FSVersion.V10));

            // LoadResources catches its own exceptions, so this method returns true even when
            // assembly loading fails.
            LoadResources();
            return true;
        }

        private void LoadResources()
        {
            if (flagLoadResource)
            {
                FSLogger.DebugC("Already loaded");
                return;
            }

            try
            {
                FSLogger.DebugC("LoadResources");
                var path = SHARED_LIB_PATH;

                FSLogger.DebugC("Load dll path : %s1", path + HOME_COMMON_DLL);
                AssemblyLoadContext.Default.LoadFromAssemblyPath(path + HOME_COMMON_DLL);

                FSLogger.DebugC("Load dll path : %s1", path + RESOURCE_LOGIC_DLL);
                AssemblyLoadContext.Default.LoadFromAssemblyPath(path + RESOURCE_LOGIC_DLL);

                FSLogger.DebugC("Load dll path : %s1", path + TEXT_RESOURCE_DLL);
                AssemblyLoadContext.Default.LoadFromAssemblyPath(path + TEXT_RESOURCE_DLL);

                flagLoadResource = true;

                FSLogger.DebugC("resource load done");

                // Runs only on the pass that first loads all three assemblies. Its failure is
                // caught inside LoadResource, so the flag stays true and preparation is not
                // retried.
                LoadResource();
            }
            catch (Exception e)
            {
                FSLogger.ErrorC("Exception: %s1", e.Message);
            }
        }

        private void LoadResource()
        {
            try
            {
                Home.ResourceDHCategory.Prepare();
            }
            catch (Exception e)
            {
                FSLogger.ErrorC("Exception: %s1", e.Message);
            }
        }
    }
}
