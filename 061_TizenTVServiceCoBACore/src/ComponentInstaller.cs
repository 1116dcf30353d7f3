using System;
using Tizen.Applications;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.CoBA.Core
{
    internal class ComponentInstaller
    {
        /// <summary>
        /// Caches one lookup result together with its package id, so a later query for a different id
        /// queries the package manager again; an install or uninstall clears the cache.
        /// </summary>
        internal static bool existsCache = false;
        private static string existsCacheId = null;
        internal static bool existsPackage = false;

        /// <summary>
        /// Exist Component By Package Id
        /// </summary>
        /// <param name="packageId">
        /// Package ID
        /// </param>
        /// <returns>
        /// true - success, false - failure
        /// </returns>
        public static bool ExistComponentByPackageId(string packageId)
        {
            FSLogger.DebugC("ExistComponentByPackageId");
            try
            {
                FSLogger.DebugC("existsCache:%s", existsCache?"T":"F");
                if (existsCache && existsCacheId == packageId)
                {
                    return existsPackage;
                }
                // GetPackage throws when the package is unknown; that exception is what marks the
                // package as absent.
                Package package = PackageManager.GetPackage(packageId);
                existsPackage = true;
            }
            catch (Exception e)
            {
                FSLogger.DebugC(e.Message);
                existsPackage = false;
            }
            existsCacheId = packageId;
            existsCache = true;
            return existsPackage;
        }

        /// <summary>
        /// Install component using File path
        /// </summary>
        /// <param name="path">
        /// File Path
        /// </param>
        /// <returns>
        /// is it true(success) or not(failure) ?
        /// </returns>
        public static bool InstallTpkComponent(string packageId, string path)
        {
            try
            {
                FSLogger.DebugC("InstallTpkComponent");
                // With a null or empty package id, the existence check is skipped and the install
                // is attempted anyway.
                if (!string.IsNullOrEmpty(packageId))
                {
                    bool exist = ExistComponentByPackageId(packageId);
                    FSLogger.DebugC("exist:%s", exist?"T":"F");
                    if (exist)
                    {
                        return false;
                    }
                }

                bool state = PackageManager.Install(path, PackageType.Tpk, InstallationMode.Normal);
                FSLogger.DebugC("path:%s state:%s", path, state?"T":"F");
                if (!state)
                {
                    return false;
                }
            }
            catch (Exception e)
            {
                FSLogger.ErrorC(e.Message);
                return false;
            }
            // Reached only after a successful install; the cache is cleared so the next check
            // queries the package manager again.
            existsCache = false;
            return true;
        }
        /// <summary>
        /// uninstall application
        /// </summary>
        /// <param name="packageId">
        /// packageId
        /// </param>
        public static void UninstallTpkComponent(string packageId)
        {
            try
            {
                FSLogger.DebugC("UninstallTpkComponent");
                bool exist = ExistComponentByPackageId(packageId);
                FSLogger.DebugC("exist:%s", exist?"T":"F");
                if (!exist)
                {
                    return;
                }

                // A true result only means the request was accepted; completion is reported later
                // through the callback.
                bool state = PackageManager.Uninstall(packageId, UninstallEventCallback);
                FSLogger.DebugC("packageId:%s state:%s", packageId, state?"T":"F");
                if (!state)
                {
                    return;
                }

            }
            catch (Exception e)
            {
                FSLogger.ErrorC(e.Message);
            }
            // Also reached after an exception, so the cache is cleared whenever no early return
            // happens.
            existsCache = false;
        }

        private static void UninstallEventCallback(string type, string packageId, PackageEventType eventType, PackageEventState eventState, int progress)
        {
            if (eventState == PackageEventState.Completed)
            {
                FSLogger.DebugC("%s Delete Completed!!!!!!!!!!!!!!!!!!!!!", packageId);
                existsCache = false;
            }
        }
    }
}
