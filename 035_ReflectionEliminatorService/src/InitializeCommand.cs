/*
 * Rebuilds the reflection eliminator assembly. A fresh copy of the original is made in the temp
 * folder, and direct-invoke entries are added for factory methods found in component and view
 * plugin assemblies of packages flagged by metadata. The copy is then saved, checked by loading
 * it, and compiled ahead of time. The flag file is written after compilation, or after a failed
 * check. Any exception is logged and ends the run without writing the flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Reflection;

using Tizen.Applications;
using ReflectionEliminatorManager;

namespace ReflectionEliminatorService
{
    class InitializeCommand : ICommand
    {
        /// <summary>
        /// Treats two entries with the same shared resource path as one, so an app listed under
        /// both view plugin keys is scanned once.
        /// </summary>
        public class ApplicationInfoPathComparer : IEqualityComparer<ApplicationInfo>
        {
            public bool Equals(ApplicationInfo x, ApplicationInfo y)
            {
                // Null never equals anything, not even another null; GetHashCode maps null to 0.
                if (x == null || y == null) return false;
                return x.SharedResourcePath == y.SharedResourcePath;
            }

            public int GetHashCode(ApplicationInfo appInfo)
            {
                if (appInfo == null) return 0;
                return appInfo.SharedResourcePath.GetHashCode();
            }
        }

        public InitializeCommand()
        {
        }

        public void Execute()
        {
            Tizen.Log.Info(ComData.LogTag, "Start Initializing!");

            try
            {
                // Removes any stale temp DLL and native image before copying the original, so
                // edits never build up across runs.
                Directory.CreateDirectory(ComData.ReflectionEliminatorTempPath);
                FileUtils.DeleteFile(ComData.ReflectionEliminatorTempDllPath);
                FileUtils.DeleteFile(ComData.ReflectionEliminatorTempNIPath);
                FileUtils.CopyFile(ComData.ReflectionEliminatorOriginalDllPath, ComData.ReflectionEliminatorTempDllPath);

                // The manager opens the temp copy, and SaveModule is later given this same path.
                var reflectionEliminatorManager = new ReflectionEliminatorManager.ReflectionEliminatorManager(ComData.ReflectionEliminatorTempDllPath);

                foreach (ApplicationInfo? appinfo in PackageUtils.GetAppInfoFromMetadataKey(ComData.MetadataKeyCoBAComponent))
                {
                    Tizen.Log.Info(ComData.LogTag, "[App Shared/Res Path] : " + appinfo.SharedResourcePath);
                    global::System.IO.DirectoryInfo directory = new global::System.IO.DirectoryInfo(appinfo.SharedResourcePath);

                    // The pattern also matches native images such as Comp*.ni.dll, which the check
                    // below skips, so only IL assemblies are inspected.
                    foreach (var fileInfo in directory.GetFiles("Comp*.dll"))
                    {
                        if (fileInfo.Name.EndsWith(".ni.dll"))
                        {
                            continue;
                        }

                        Tizen.Log.Info(ComData.LogTag, "[Comp File] : " + fileInfo.Name);
                        var entryPoint = EntryPointFinder.GetEntryPoint(fileInfo.FullName, ComData.CoBAComponentTypeName, ComData.CoBAComponentMethodName);
                        if (entryPoint != null)
                        {
                            reflectionEliminatorManager.AddDirectInvokeMethods(entryPoint);
                        }
                    }

                    Tizen.Log.Info(ComData.LogTag, "-------------------------------------------------------------------------------");
                }

                var listForViewPlugin = PackageUtils.GetAppInfoFromMetadataKey(ComData.MetadataKeyViewPlugin);
                var listForViewPluginPage = PackageUtils.GetAppInfoFromMetadataKey(ComData.MetadataKeyViewPluginPage);

                // Concatenates both lists, then keeps the first entry for each shared resource
                // path. An app found under both keys is therefore processed once.
                var resultList = listForViewPlugin.Concat(listForViewPluginPage).Distinct(new ApplicationInfoPathComparer());

                foreach (ApplicationInfo? appInfo in resultList)
                {
                    Tizen.Log.Info(ComData.LogTag, "[App Shared/Res Path] : " + appInfo.SharedResourcePath);
                    global::System.IO.DirectoryInfo directory = new global::System.IO.DirectoryInfo(appInfo.SharedResourcePath);

                    foreach (var fileInfo in directory.GetFiles("ViewPlugin*.dll"))
                    {
                        if (fileInfo.Name.Contains("ViewPluginHotelHome"))
                        {
                            continue;
                        }

                        if (fileInfo.Name.EndsWith(".ni.dll"))
                        {
                            continue;
                        }

                        Tizen.Log.Info(ComData.LogTag, "[ViewPlugin File] : " + fileInfo.Name);
                        var entryPoint = EntryPointFinder.GetEntryPoint(fileInfo.FullName, ComData.ViewPluginTypeName, ComData.ViewPluginMethodName);
                        if (entryPoint != null)
                        {
                            reflectionEliminatorManager.AddDirectInvokeMethods(entryPoint);
                        }
                    }

                    Tizen.Log.Info(ComData.LogTag, "-------------------------------------------------------------------------------");
                }

                Tizen.Log.Info(ComData.LogTag, "Save Reflection Eliminator Temp DLL");
                reflectionEliminatorManager.SaveModule(ComData.ReflectionEliminatorTempDllPath);

                // Loading the saved copy and listing every type's methods turns a malformed
                // rewrite into a false result before AOT compilation.
                if (!ValidateDLL(ComData.ReflectionEliminatorTempDllPath))
                {
                    Tizen.Log.Error(ComData.LogTag, "Fail to rewrite reflection eliminator dll");
                    FileUtils.DeleteFile(ComData.ReflectionEliminatorTempDllPath);
                    // The flag is written even when the check fails, so the flag alone does not
                    // show that a rewritten assembly exists.
                    CreateInitFlagFile("Complete");

                    return;
                }

                Tizen.Log.Info(ComData.LogTag, "AOT");
                AOTUtils.AOTDllByPath(ComData.ReflectionEliminatorTempDllPath);
                Tizen.Log.Info(ComData.LogTag, "AOT End");

                CreateInitFlagFile("Complete");
            }
            catch (Exception e)
            {
                // No flag is written on this path.
                Tizen.Log.Error(ComData.LogTag, "Exception : " + e.ToString());
            }
        }

        /// <summary>
        /// msg is written only when the flag file is absent, so an earlier flag's content is kept;
        /// the log line is written either way.
        /// </summary>
        private void CreateInitFlagFile(string msg)
        {
            Tizen.Log.Info(ComData.LogTag, "Finish Initializing!");
            if (!File.Exists(ComData.rewriteFlagFilePath))
            {
                File.WriteAllText(ComData.rewriteFlagFilePath, msg);
            }
        }

        /// <summary>
        /// Returns true once every type and its public methods have been listed; any exception from
        /// loading or listing types makes it false.
        /// </summary>
        private bool ValidateDLL(string dllPath)
        {
            try
            {
                Assembly assembly = Assembly.LoadFile(dllPath);
                Type[] types = assembly.GetTypes();
                foreach (Type type in types)
                {
                    Tizen.Log.Info(ComData.LogTag, "Type name : " + type.Name);
                    MethodInfo[] methodInfos = type.GetMethods();
                    foreach (MethodInfo methodInfo in methodInfos)
                    {
                        Tizen.Log.Info(ComData.LogTag, "method name : " + methodInfo.Name);
                    }
                }
                return true;
            }
            catch (Exception e)
            {
                Tizen.Log.Error(ComData.LogTag, e.ToString());
                return false;
            }
        }
    }
}
