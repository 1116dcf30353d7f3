/*
 * Registers every Home source component class ID with the component version manager, each as a
 * ComponentAgent that wraps the class's Alloc method and carries the value 3 or 2. After the
 * registrations, it loads three shared assemblies from one base path into the default load
 * context, then logs the resource base path. A per-instance flag makes that loading happen once
 * per Factory. The flag is set only after all three loads succeed, so after a failure a later
 * GetComponents call tries all three again.
 */
using System;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Components
{
    public class Factory : IComponentFactory
    {
        /// <summary>
        /// Per instance, not static: a second Factory object would load the assemblies again.
        /// </summary>
        private bool flagLoadResource = false;
        /// <summary>
        /// Only Add is called on cvm. The method returns true once every registration has been
        /// made, and load errors do not change that result.
        /// </summary>
        public bool GetComponents(ref ComponentVersionManager cvm)
        {
            FSLogger.DebugC("Ver.2");
            //프로젝트 추가시 이곳에 등록
            cvm.Add(Home.CompSource.CLASS_ID, new ComponentAgent(new DelegateFork(Home.CompSource.Alloc), 3));
            cvm.Add(Home.CompSourceConnectLayer.CLASS_ID, new ComponentAgent(new DelegateFork(Home.CompSourceConnectLayer.Alloc), 3));
            cvm.Add(Home.CompSourceDefaultLayer.CLASS_ID, new ComponentAgent(new DelegateFork(Home.CompSourceDefaultLayer.Alloc), 3));
            cvm.Add(Home.CompSourceLuxoLayer.CLASS_ID, new ComponentAgent(new DelegateFork(Home.CompSourceLuxoLayer.Alloc), 3));
            cvm.Add(Home.CompSourceLayer.CLASS_ID, new ComponentAgent(new DelegateFork(Home.CompSourceLayer.Alloc), 3));
            cvm.Add(Home.CompSourceTV.CLASS_ID, new ComponentAgent(new DelegateFork(Home.CompSourceTV.Alloc), 3));
            cvm.Add(Home.CompSourceHdmi.CLASS_ID, new ComponentAgent(new DelegateFork(Home.CompSourceHdmi.Alloc), 3));
            cvm.Add(Home.CompSourceAV.CLASS_ID, new ComponentAgent(new DelegateFork(Home.CompSourceAV.Alloc), 3));
            cvm.Add(Home.CompSourceComponent.CLASS_ID, new ComponentAgent(new DelegateFork(Home.CompSourceComponent.Alloc), 3));
            cvm.Add(Home.CompSourceDisplayPort.CLASS_ID, new ComponentAgent(new DelegateFork(Home.CompSourceDisplayPort.Alloc), 2));
            cvm.Add(Home.CompSourceUsbCam.CLASS_ID, new ComponentAgent(new DelegateFork(Home.CompSourceUsbCam.Alloc), 2));
            cvm.Add(Home.CompSourceUsb.CLASS_ID, new ComponentAgent(new DelegateFork(Home.CompSourceUsb.Alloc), 3));
            cvm.Add(Home.CompSourceUsbC.CLASS_ID, new ComponentAgent(new DelegateFork(Home.CompSourceUsbC.Alloc), 2));
            cvm.Add(Home.CompSourceSDI.CLASS_ID, new ComponentAgent(new DelegateFork(Home.CompSourceSDI.Alloc), 2));
            cvm.Add(Home.CompSourceDVI.CLASS_ID, new ComponentAgent(new DelegateFork(Home.CompSourceDVI.Alloc), 2));
            cvm.Add(Home.CompSourceOPS.CLASS_ID, new ComponentAgent(new DelegateFork(Home.CompSourceOPS.Alloc), 2));
            cvm.Add(Home.CompSourcePtp.CLASS_ID, new ComponentAgent(new DelegateFork(Home.CompSourcePtp.Alloc), 3));
            cvm.Add(Home.CompSourceDlna.CLASS_ID, new ComponentAgent(new DelegateFork(Home.CompSourceDlna.Alloc), 3));
            cvm.Add(Home.CompSourceWIDI.CLASS_ID, new ComponentAgent(new DelegateFork(Home.CompSourceWIDI.Alloc), 3));
            cvm.Add(Home.CompSourceConnectionGuide.CLASS_ID, new ComponentAgent(new DelegateFork(Home.CompSourceConnectionGuide.Alloc), 3));
            cvm.Add(Home.CompSourceUniversalRemote.CLASS_ID, new ComponentAgent(new DelegateFork(Home.CompSourceUniversalRemote.Alloc), 3));
            // Loading comes after registration, so a failed assembly load never leaves a class ID
            // unregistered.
            LoadResources();
            return true;
        }

        private void LoadResources()
        {
            // Guards against repeat loads when GetComponents is called again on the same instance.
            if (flagLoadResource) 
            {
                FSLogger.DebugC("Already loaded");
                return;
            }
            try
            {
                FSLogger.DebugC("LoadResources");
                // The DLL paths are built by plain string concatenation, so this base path must
                // already end with a directory separator.
                string SharedLibPath = Home.Globals.SHARED_LIB_PATH;

                FSLogger.DebugC("Load dll path : %s1", s1: SharedLibPath + Home.Globals.HOME_COMMON_DLL);
                // LoadFromAssemblyPath takes an absolute path. If one load throws, the loads after
                // it are skipped and control goes straight to the catch.
                global::System.Runtime.Loader.AssemblyLoadContext.Default.LoadFromAssemblyPath(SharedLibPath + Home.Globals.HOME_COMMON_DLL);
                
                FSLogger.DebugC("Load dll path : %s1", s1: SharedLibPath + Home.Globals.RESOURCE_LOGIC_DLL);
                global::System.Runtime.Loader.AssemblyLoadContext.Default.LoadFromAssemblyPath(SharedLibPath + Home.Globals.RESOURCE_LOGIC_DLL);

                FSLogger.DebugC("Load dll path : %s1", s1: SharedLibPath + Home.Globals.TEXT_RESOURCE_DLL);
                global::System.Runtime.Loader.AssemblyLoadContext.Default.LoadFromAssemblyPath(SharedLibPath + Home.Globals.TEXT_RESOURCE_DLL);

                // Set only after all three loads have returned, so a partial failure leaves the
                // flag false.
                flagLoadResource = true;

                FSLogger.DebugC("resource load done");
                // Runs only on a fully successful load; its own errors are caught inside it and
                // cannot clear the flag.
                LoadResource();

            }
            catch (Exception e)
            {
                // The exception is logged and swallowed, so GetComponents still reports success.
                FSLogger.Error(e);
            }
        }

        private void LoadResource()
        {
            try
            {
                // Calling BasePath here is the only use of ResourceSource in this method, and any
                // exception it throws is logged rather than passed up.
                FSLogger.InfoC("ResourceSource BasePath:%s1", s1: Home.ResourceSource.BasePath());
            }
            catch (Exception e)
            {
                FSLogger.Error(e);
            }
        }
    }
}
