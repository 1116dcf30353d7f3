/*
 * Collects image URLs for one package name and key. SetJson parses a JSON string with ImageParser
 * and, for each URL found, requests a download through its FSDownloadManager tagged with the
 * package name and key, then records it. AddImage only records a URL without downloading, and the
 * finalizer clears the list.
 */
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;
using static Tizen.TV.Service.CoBA.Core.ResourceManager;

namespace Tizen.TV.Service.CoBA.Core
{
    public sealed class ImageManager
    {
        string packageName;
        string key;
        FSDownloadManager dm = new FSDownloadManager();
        List<string> lists = new List<string>();

        public ImageManager(string packageName, string key)
        {
            FSPrivilegeUtil.PrivilegeChecker();
            FSLogger.DebugC("  PackageName:%s1, key:%s2", packageName, key);

            this.packageName = packageName;
            this.key = key;
        }

        /// <summary>
        /// Records the URL without requesting a download, unlike SetJson.
        /// </summary>
        public void AddImage(string url)
        {
            lists.Add(url);
        }

        public void SetJson(string str)
        {
            string[] items;
            FSLogger.DebugC("JSON: %s1" , str);

            // When parsing fails nothing is downloaded or recorded.
            if (!ImageParser.GetImage(str, out items))
            {
                FSLogger.DebugC("SetJson failed...");
                return;
            }

            foreach (string item in items)
            {
                FSLogger.DebugC("    ITEM: %s1", item);
                dm.RequestDownloadImage(new FSDownloadManager.FSUrl(packageName, key, item));
                lists.Add(item);
            }
        }

        ~ImageManager()
        {
            FSLogger.DebugC("CompImageManager Destructor");

            lists.Clear();
            lists = null;
        }
    } // ImageManager
} // Tizen.TV.Service.CoBA.Core
