namespace Tizen.TV.Service.ViewPlugin.Common
{
    using global::System;
    using global::System.Collections.Generic;
    using Tizen.NUI;
    using Tizen.NUI.BaseComponents;
    using FSLogger = Tizen.TV.Service.CoBA.Common.FSLogger;

    /// <summary>
    /// Wrapper of download manager of CoBA.
    /// </summary>
    public class ImageDownloadManager : CoBA.Common.IFSGlobalHandler
    {
        /// <summary>
        /// The manager is created lazily by the first GetPath-style call and released by Destroy. A
        /// later call creates a fresh one.
        /// </summary>
        private CoBA.Common.FSDownloadManager dm = null;

        // Image Download Manager notify with URL strings, use list to insert and remove string
        private List<string> reqDownloadNotify = new List<string>();
        private event Action<string> notifyDownloadDone = null;

        /// <summary>
        /// These two constants are not read by any of the methods in this class.
        /// </summary>
        private static readonly int CHECK_REFCOUNT_THREAD_SLEEP = 1000;
        private static readonly int MAX_WAITING_TIME = 10000;

        /// <summary>
        /// Creates FSDownloadManager instance
        /// </summary>
        /// <param name="notifyDownloadDone">If the download task is done successfully notify is called</param>
        public void Create(Action<string> notifyDownloadDone)
        {
            this.notifyDownloadDone = notifyDownloadDone;
        }

        /// <summary>
        /// Destroy Image Download Manager
        /// </summary>
        public void Destroy()
        {
            dm?.UnsubscribeHandler(this);
            dm = null;
        }

        #region Interact with FSDM
        // FSDM == FileStorageDownloadManager
        // Create FileStorageDownloadManager instance
        private void CreateFSDownloadManager()
        {
            // FileStorageDownloadManager is Wrapper Class referred from FSDownloadManager of CoBA.
            dm = new CoBA.Common.FSDownloadManager();
            dm.SubscribeHandler(this);
        }

        /// <summary>
        /// Get path of a url to use for UI, also request to download the image.
        /// </summary>
        /// <param name="srcUrl">Web url(http://xxx/xxx/xxx.png) </param>
        /// <param name="requestNotify">Request download</param>
        /// <returns>UI json</returns>
        public string GetPath(string srcUrl, bool requestNotify)
        {
            // Check instance of FileStorageDownloadManager
            if (dm == null)
            {
                CreateFSDownloadManager();
            }

            // GetPath: Return downloaded image path, 미다운로드 시 "" 리턴
            // current usage : Tile images of Sections except for Hero Section and Featured Section.(Hero Section and Featured Section return ImageView with resizedPath)
            // Tile Bitmap = GetBitmap from File
            string imgName = dm.GetPath(srcUrl, out int width, out int height);
            FSLogger.DebugC("requestNotify:{0}, Url({1} <- {2})", requestNotify ? "T" : "F", imgName, srcUrl);
            // An empty path means the image is not in the cache yet. The download is requested
            // only when the caller asks for a notification, so calls without requestNotify just
            // return the empty string.
            if (string.IsNullOrEmpty(imgName))
            {
                // request download
                if (requestNotify)
                {
                    FSLogger.DebugC("Request Again");
                    // Repeated calls for the same missing URL add duplicate entries to the list.
                    // The completion handler removes only one entry per callback.
                    dm.RequestDownloadImage(new CoBA.Common.FSDownloadManager.FSUrl(CoBA.Common.DB.PACKAGE_NAME, string.Empty, srcUrl), (CoBA.Common.FSListener)null);

                    // Insert url for being notified when a task is completed
                    reqDownloadNotify.Add(srcUrl);
                }
            }
            else
            {
                // A cached image records its dimensions here so layout can use them without
                // opening the file.
                SizeManager.GetInstance().SetImageSize(imgName, width, height);
            }

            return imgName;
        }

        /// <summary>
        /// Get resized image path of a url to use for UI, also request to download the image. For Featured Section, Hero Section
        /// </summary>
        /// <param name="srcUrl">Web url(http://xxx/xxx/xxx.png) </param>
        /// <param name="requestNotify">Request downloads</param>
        /// <param name="requestHeight">RequstHeight convert to PixelToUnit (Featured : 788 * pixelToUnit, Hero : 660 * pixelToUnit)</param>
        /// <param name="pixelToUnit">pixelToUnit(Featured : 3, Hero : 8)</param>
        /// <returns>UI json</returns>
        public string GetResizedPath(string srcUrl, bool requestNotify, int requestHeight = 0, int pixelToUnit = 8)
        {
            // Check instance of FileStorageDownloadManager
            if (dm == null)
            {
                CreateFSDownloadManager();
            }

            // The png file has been resized before creating the bitmap
            // current usage : Main background of post-apl, Featured Section, Hero Section
            // Bitmap = GetBitmapResized from File (width : 1920, height : 788(Featured), 660(Hero), pixelToUnit : 3(Featured), 8(Hero))
            string imgName = dm.GetPath(srcUrl, out int width, out int height);
            FSLogger.DebugC("requestNotify:{0}, Url({1} <- {2})", requestNotify ? "T" : "F", imgName, srcUrl);
            if (string.IsNullOrEmpty(imgName))
            {
                // request download
                if (requestNotify)
                {
                    FSLogger.DebugC("Request Again");
                    // The resized download uses requestHeight and pixelToUnit. A height of 0 is
                    // passed through unchanged.
                    dm.RequestDownloadResizedImage(new CoBA.Common.FSDownloadManager.FSUrl(CoBA.Common.DB.PACKAGE_NAME, string.Empty, srcUrl), (CoBA.Common.FSListener)null, requestHeight, pixelToUnit);

                    // Insert url for being notified when a task is completed
                    reqDownloadNotify.Add(srcUrl);
                }
            }
            else
            {
                SizeManager.GetInstance().SetImageSize(imgName, width, height);
            }

            return imgName;
        }

        /// <summary>
        /// Get path of a url to use for UI, also request to download the image.
        /// </summary>
        /// <param name="srcUrl">Web url(http://xxx/xxx/xxx.png) </param>
        /// <param name="requestNotify">Request download</param>
        /// <param name="isLarge">Large item</param>
        /// <returns>UI json</returns>
        public string NewGetPath(string srcUrl, bool requestNotify, bool isLarge)
        {
            // Check instance of FileStorageDownloadManager
            if (dm == null)
            {
                CreateFSDownloadManager();
            }

            // GetPath: Return downloaded image path, 미다운로드 시 "" 리턴
            // current usage : Tile images of Sections except for Hero Section and Featured Section.(Hero Section and Featured Section return ImageView with resizedPath)
            // Tile Bitmap = GetBitmap from File
            string imgName = dm.GetPath(srcUrl, out int width, out int height);
            FSLogger.DebugC("requestNotify:{0}, isLarge:{1}, Url({2} <- {3})", requestNotify ? "T" : "F", isLarge ? "T" : "F", imgName, srcUrl);
            if (string.IsNullOrEmpty(imgName))
            {
                // request download
                if (requestNotify)
                {
                    FSLogger.DebugC("Request Again");
                    // Large items pass an extra 1 << 20 argument, which is 1048576, to FSUrl.
                    // Other items use the default constructor.
                    CoBA.Common.FSDownloadManager.FSUrl url = isLarge ? new CoBA.Common.FSDownloadManager.FSUrl(CoBA.Common.DB.PACKAGE_NAME, string.Empty, srcUrl, 1 << 20, null) : new CoBA.Common.FSDownloadManager.FSUrl(CoBA.Common.DB.PACKAGE_NAME, string.Empty, srcUrl);
                    dm.RequestDownloadImage(url, (CoBA.Common.FSListener)null);

                    // Insert url for being notified when a task is completed
                    reqDownloadNotify.Add(srcUrl);
                }
            }
            else
            {
                SizeManager.GetInstance().SetImageSize(imgName, width, height);
            }

            return imgName;
        }

        #endregion Interact with FSDM

        #region Download and Remove Callback of FSDM

        // called when a download task is done. (Task : RequestDownload) (called by FSDownloadManager of CoBA)
        // called when downloading image or animation is completed,Check FSListener from CoBA.
        // Called even if there is no completion notification shortly after remove().
        /// <summary>
        /// Called when the download is complete and make the result.
        /// </summary>
        /// <param name="url">The url argument of Download request</param>
        /// <param name="result">FSDLResult.Camplete or FSDLResult.Failed</param>
        public void OnDownloadComponet(CoBA.Common.FSDownloadManager.FSUrl url, CoBA.Common.FSDLResult result)
        {
            // parameter : FSDownloadManager.FSUrl url == {domain ({packageName}/{classID}/{instanceID}), prefix(""), srcUtl (web url)}
            if (result != CoBA.Common.FSDLResult.Complete)
            {
                // Failed downloads keep their URL in reqDownloadNotify, so a later successful
                // completion for the same URL can still notify.
                return;
            }

            // key: url.srcUrl(value == url == {domain ({packageName}/{classID}/{instanceID}), prefix(""), srcUtl (web url)}
            if (reqDownloadNotify.Contains(url.srcUrl))
            {
                // Only URLs requested through this wrapper trigger the callback. The size is
                // stored before notifying so handlers can already read it.
                reqDownloadNotify.Remove(url.srcUrl);
                SizeManager.GetInstance().SetImageSize(url.fullfilename, url.width, url.height);
                notifyDownloadDone?.Invoke(url.srcUrl);
            }
        }

        // The call may be delayed due to FSLogic's FSAppManager.HandleRemoveCapp
        // Image Download Manager can receive the Task of removing the url(RequsetDownload for the url).
        /// <summary>
        /// Called when you want to remove the request, it can be executed after send Image Download Manager the remove call to CoBA FSDownloadManager.
        /// </summary>
        /// <param name="url">The removed url</param>
        public void OnRemove(string url)
        {
            // key: url.srcUrl(value == url == {domain ({packageName}/{classID}/{instanceID}), prefix(""), srcUtl (web url)}
            if (reqDownloadNotify.Contains(url))
            {
                // This drops a pending notification so the completion handler will not report that
                // URL.
                reqDownloadNotify.Remove(url);
            }
        }
        #endregion Download and Remove Callback

        /// <summary>
        /// This private class is not constructed anywhere in this file.
        /// </summary>
        private class GetPathCallInfo
        {
            public string srcUrl;
            public long timeStamp;
            public int refCount;
            public int callTimes;
            public int callbackTimes;
            public bool flag;

            public GetPathCallInfo(string srcUrl, long timeStamp)
            {
                this.srcUrl = srcUrl;
                this.timeStamp = timeStamp;
                refCount = 1;
                callTimes = 1;
                callbackTimes = 0;
                flag = false;
            }
        }
    }
}
