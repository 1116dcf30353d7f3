/*
 * Lists installed applications whose metadata contains the given key, whatever its value.
 */
using System.Collections.Generic;
using Tizen.Applications;

namespace ReflectionEliminatorService
{
    public class PackageUtils
    {
        public static IEnumerable<ApplicationInfo> GetAppInfoFromMetadataKey(string metadataKey)
        {
            var filter = new ApplicationInfoMetadataFilter();
            filter.Filter.Add(metadataKey, null);

            // Blocks the calling thread until the asynchronous query completes.
            return ApplicationManager.GetInstalledApplicationsAsync(filter).Result;
        }
    }
}
