/*
 * Finds a plugin assembly that an installed app names in its metadata, loads it by reflection and
 * runs its Load method. The constructor reads the metadata, then loads the assembly, creates a
 * "ServicePlugin" instance and caches that instance's public methods by name in a dictionary that
 * Load later looks up. The static GetPluginFileTime works out a plugin path on its own and reports
 * that file's creation time without loading anything.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

using Tizen.Applications;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.CoBA.Core
{
    internal class ServicePluginHelper
    {
        private string storeId;
        public DateTime PluginFileTime { get; private set; }

        /// <summary>
        /// Returns true and sets filetime only when the app, its metadata value, its package record
        /// and the file all exist. Every other outcome, including exceptions, returns false with
        /// filetime left at 0.
        /// </summary>
        public static bool GetPluginFileTime(string storeId, out long filetime)
        {
            filetime = 0;
            try
            {
                var app = WebAppCommon.GetInstance().GetInstalledApplicationByStoreId(storeId);

                string metadataValue = "" ;
                if ( app != null) {
                    // The key is checked before indexing, so a missing key gives an empty value
                    // instead of an exception.
                    if (app.Metadata.ContainsKey(SERVICE_PLUGIN_METADATA_KEY)) {
                        metadataValue = app.Metadata[SERVICE_PLUGIN_METADATA_KEY];
                    }
                }
                FSLogger.DebugC("metadataValue : %s1", metadataValue);

                if (string.IsNullOrEmpty(metadataValue)) {
                    FSLogger.ErrorC("%s1 do not have service plugin metadata", storeId);
                    return false;
                }

                var pkgInfo = PackageManager.GetPackage(app.PackageId);
                if (pkgInfo == null) {
                    FSLogger.ErrorC("PackageManager do not have data for %s1", app.PackageId);
                    return false;
                }

                // The path is the package root, then "/shared/res/", then the metadata value, for
                // example root + "/shared/res/" + "Plugin.dll".
                var pluginFile = pkgInfo.RootPath + DLL_NAME_PREFIX + metadataValue;
                FSLogger.DebugC("Plugin File for %s1 is %s2", storeId, pluginFile);

                var fileInfo = new global::System.IO.FileInfo(pluginFile);
                if (!fileInfo.Exists) {
                    FSLogger.ErrorC("%s1 not exist", pluginFile);
                    return false;
                }
                // ToFileTime turns the local creation time into a Windows file time, which counts
                // 100-nanosecond ticks since 1601 UTC.
                filetime = global::System.IO.File.GetCreationTime(pluginFile).ToFileTime();
                return true;
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
            return false;
        }
        private readonly string CLASSNAME = "ServicePlugin";
        public bool HasServicePlugin { get; private set; } = false;
        private string metadataValue = null;
        private string servicePluginPkgRootPath = null;
        private static readonly string SERVICE_PLUGIN_METADATA_KEY = "http://developer.quavilor.com/tizen/metadata/support-service-plugin";
        private readonly string METHOD_LOAD = "Load";
        private static readonly string DLL_NAME_PREFIX = "/shared/res/";
        private string DLL_NAME = DLL_NAME_PREFIX + "FSServicePlugin.dll";
        private Dictionary<string, MethodInfo> methods = null;
        private Object realObject = null;

        public ServicePluginHelper(string id)
        {
            // CheckComponentMetadata must run first, because it fills metadataValue, DLL_NAME and
            // the root path that LoadComponent needs. The result of LoadComponent then replaces
            // the HasServicePlugin value that the metadata check set.
            using (new CheckTime("ServicePluginHelper:"+id))
            {
                this.storeId = id;
                CheckComponentMetadata(this.storeId);
                HasServicePlugin = LoadComponent();
            }
        }

        ~ServicePluginHelper()
        {
            FSLogger.DebugC("");
        }

        private void CheckComponentMetadata(string storeId)
        {
            try
            {
                var app = WebAppCommon.GetInstance().GetInstalledApplicationByStoreId(storeId);

                // A null app gives a null value. An exception from the indexer goes to the catch
                // below, which leaves HasServicePlugin false.
                metadataValue = app?.Metadata[SERVICE_PLUGIN_METADATA_KEY];
                FSLogger.DebugC("metadataValue : %s1", metadataValue);

                if (!string.IsNullOrEmpty(metadataValue))
                {
                    DLL_NAME = DLL_NAME_PREFIX + metadataValue;
                    HasServicePlugin = true;
                    FSLogger.DebugC("[%s1] includes [%s2]", storeId, metadataValue);
                    servicePluginPkgRootPath = PackageManagerAgent.GetInstance().Path(app.PackageId);
                    FSLogger.DebugC("ROOT path: %s1", servicePluginPkgRootPath);
                }
            }
            catch (Exception e)
            {
                FSLogger.DebugC("no data this service %s1: %s2", storeId, e.Message);
            }
        }

        private bool LoadComponent()
        {
            // Loading goes ahead only if the metadata check found a value and a package root path.
            if (!HasServicePlugin || string.IsNullOrEmpty(metadataValue) || string.IsNullOrEmpty(servicePluginPkgRootPath))
            {
                return false;
            }

            try
            {
                var path = servicePluginPkgRootPath + DLL_NAME;
                methods = new Dictionary<string, MethodInfo>();
                realObject = AssemblyLoader.CreateByName(path, CLASSNAME);

                foreach (MethodInfo element in realObject.GetType().GetMethods())
                {
                    // Add throws on a repeated method name. The catch then clears methods and
                    // realObject, and loading counts as failed.
                    methods.Add(element.Name, element);
                }
                PluginFileTime = global::System.IO.File.GetCreationTime(path);
                FSLogger.ErrorC("%s1 loaded", path);
                return true;
            }
            catch (Exception e)
            {
                FSLogger.ErrorC("Exception  %s1: %s2", storeId, e.Message);
                methods = null;
                realObject = null;
            }
            return false;
        }

        public void Load()
        {
            try
            {
                // The exception is raised on purpose so that a failed load reaches the same log
                // line as a failed invoke.
                if (methods == null)
                {
                    throw new NullReferenceException($"  {storeId} no method info");
                }
                FSLogger.ErrorC("%s1 : %s2", METHOD_LOAD, storeId);
                // The indexer throws if the plugin has no public Load method. Passing null
                // arguments suits only a parameterless Load.
                methods[METHOD_LOAD].Invoke(realObject, null);
            }
            catch (Exception e)
            {
                FSLogger.ErrorC("MESSAGE  %s1:%s2", storeId, e.Message);
            }
        }
    }

}
