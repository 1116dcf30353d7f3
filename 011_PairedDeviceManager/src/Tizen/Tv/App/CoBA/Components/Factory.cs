/*
 * Registers the Bluetooth device list components with the component version manager, then loads
 * two shared resource assemblies into the default load context. Each registration pairs a
 * component's CLASS_ID with its Alloc method and the value 2 in a ComponentAgent. GetComponents
 * returns true in every case, even when resource loading fails.
 */
using System;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Common;
using System.Runtime.Loader;
using Tizen.Tv.App.CoBA.Components.Setting;

namespace Tizen.Tv.App.CoBA.Components
{
    public sealed class Factory : IComponentFactory
    {
        /// <summary>
        /// Set only after both assemblies have loaded, so a failed attempt is retried on the next
        /// LoadResources call.
        /// </summary>
        private bool flagLoadResource = false;
        public bool GetComponents(ref ComponentVersionManager cvm)
        {
            Log.Info(Globals.LOG_TAG, "Init App..... v[23.12.11]");

            // A rejected registration here is logged, and the remaining components are still
            // added.
            if (!cvm.Add(CompSettingBTDeviceList.CLASS_ID, new ComponentAgent(CompSettingBTDeviceList.Alloc, 2)))
            {
                Log.Info(Globals.LOG_TAG,"GetComponents Add Error");
            }
            cvm.Add(CompSettingBluetoothDeviceListLayer.CLASS_ID, new ComponentAgent(CompSettingBluetoothDeviceListLayer.Alloc, 2));
            cvm.Add(CompSettingBTDeviceListTile.CLASS_ID, new ComponentAgent(CompSettingBTDeviceListTile.Alloc, 2));
            cvm.Add(PairedDeviceListLayer.CLASS_ID, new ComponentAgent(PairedDeviceListLayer.Alloc, 2));
            cvm.Add(PairedDeviceListTile.CLASS_ID, new ComponentAgent(PairedDeviceListTile.Alloc, 2));
            
            Log.Info(Globals.LOG_TAG, "Components added");
            // Runs after all components are registered, so registration does not depend on the
            // resources loading.
            LoadResources();
            return true;
        }
        void LoadResources()
        {
            if(flagLoadResource == true)
            {
                Log.Info(Globals.LOG_TAG,"Already loaded");
            }
            else
            {
                try
                {
                    Log.Info(Globals.LOG_TAG, "Load resources");
                    string dllPathImg = Globals.SHARED_LIB_PATH;
                    FSLogger.Debug("[CobaBTSpeaker]Load dll path : " + dllPathImg);
                    // Each path is the shared library directory joined to a file name with plain
                    // concatenation, so any separator has to be part of SHARED_LIB_PATH.
                    AssemblyLoadContext.Default.LoadFromAssemblyPath(dllPathImg + Globals.RESOURCE_LOGIC_DLL);
                    Log.Info(Globals.LOG_TAG, "[CobaBTDevice]Load dll path : " + dllPathImg);
                    AssemblyLoadContext.Default.LoadFromAssemblyPath(dllPathImg + Globals.TEXT_RESOURCE_DLL);
                    flagLoadResource = true;
                }
                catch (Exception e)
                {
                    // A failure in either load is logged and swallowed; "Loaded" is still logged
                    // afterwards.
                    Log.Info(Globals.LOG_TAG, "[CobaBTDevice]Exception: " + e.Message);
                }
                Log.Info(Globals.LOG_TAG, "Loaded");
            }
           
        }
    }
}
