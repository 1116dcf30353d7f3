/*
 * A class marked obsolete that forwards to FSDownloadManager in the Common namespace. Its static
 * Initialize passes the index path, download path and size limits straight through. Each
 * construction assigns a new FSDownloadManager to a static field, so all DownloadManager instances
 * share whichever one was created last. Url describes one download request, and ProgressCallback
 * reports byte counts while it runs.
 */
using System;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using FSDM = Tizen.TV.Service.CoBA.Common.FSDownloadManager;
using FSDMST = Tizen.TV.Service.CoBA.Common.FSDownloadManagerST;

namespace Tizen.TV.Service.CoBA.Core
{
    [Obsolete("DownloadManager is deprecated, please use FSDownloadManager(Tizen.TV.Service.CoBA.Common) instead.")]
    public sealed class DownloadManager
    {
        /// <summary>
        /// Static, so creating a second DownloadManager replaces the instance the first one set.
        /// </summary>
        private static FSDM dm = null;
        private static Object autolock = new Object();

        public DownloadManager()
        {
            dm = new FSDM();
        }

        ~DownloadManager()
        {
        }

        /// <summary>
        /// Default limits come from shifts: maxSize 30 &lt;&lt; 20 is 31,457,280 bytes and
        /// maxFileSize 360 &lt;&lt; 10 is 368,640 bytes.
        /// </summary>
        public static void Initialize(string indexPath, string downloadPath, int downloadableMax = 50, int maxSize = (30 << 20), int maxFileSize = (360 << 10))
        {
            FSDM.Initialize(indexPath, downloadPath, downloadableMax, maxSize, maxFileSize);
        }

        public class Url
        {
            public string packageName;
            public string key; // To manage the assets, it MUST be unique
            public string srcUrl;
            public string magicKey = "";
            // optional setters
            public string filepath = FSDMST.IMAGE_PATH;
            public string filename = null;
            public string fullfilename = "";
            public long filesize = 0;
            public bool checksize = true;
            public ProgressCallback callback = null;
            public int maxSize = 0;

            /// <summary>
            /// A null filename or filepath keeps the field default: for example, new Url(pkg, key,
            /// url) keeps filepath at IMAGE_PATH and filename at null.
            /// </summary>
            public Url(string packageName, string key, string url, string filename = null, string filepath = null)
            {
                this.packageName = packageName;
                this.key = key;
                this.srcUrl = url;
                if (filepath != null)
                {
                    this.filepath = filepath;
                }
                if (filename != null)
                {
                    this.filename = filename;
                }
            }

            /// <summary>
            /// Same as the first constructor, plus callback; passing a null callback leaves the
            /// field null.
            /// </summary>
            public Url(string packageName, string key, string url, ProgressCallback callback, string filename = null, string filepath = null)
            {
                this.packageName = packageName;
                this.key = key;
                this.srcUrl = url;
                if (filepath != null)
                {
                    this.filepath = filepath;
                }
                if (filename != null)
                {
                    this.filename = filename;
                }
                if (callback != null)
                {
                    this.callback = callback;
                }
            }
        }

        /// <summary>
        /// The delegate to track download progress
        /// </summary>
        /// <param name="totalSize">total bytes to be downloaded</param>
        /// <param name="currentSize">downloaded bytes</param>
        public delegate void ProgressCallback(long totalSize, long currentSize);
    }
}
