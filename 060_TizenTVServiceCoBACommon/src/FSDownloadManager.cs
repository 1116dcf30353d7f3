/*
 * Public facade over one shared FSDownloadManagerST image-download engine. Each instance counts as
 * a reference: the first one created builds the engine, later ones call Start on it, and the
 * finalizer releases the reference. When the count reaches zero, the finalizer calls Finish and
 * drops the engine. Configuration goes through the static Initialize overloads, which store values
 * on the engine type and re-initialize a live engine; the instance methods only forward to the
 * engine.
 */
using System.Collections.Generic;
using Tizen.Applications;

namespace Tizen.TV.Service.CoBA.Common
{
    public sealed partial class FSDownloadManager
	{
        private static FSDownloadManagerST singleton = null;
        private static uint referenceCount = 0;
        private static readonly object singletonLock = new object();
		public static readonly int UNLIMITED = 0;
        /// <summary>
        /// Default for FSUrl.maxFileSize when a request does not give its own size.
        /// </summary>
        private static readonly int USEINITSIZE = -1;

		public delegate void FSProgressCallback(long totalSize, long currentSize);
		
		public enum Priority
		{
			Low,
			High,
		}

        /// <summary>
        /// Describes one download request. Package name, key and source URL come from the
        /// constructors; the other fields start at defaults such as Low priority, index -1 and the
        /// engine's image category path.
        /// </summary>
        public class FSUrl
        {
            public string packageName;
            public string key;
            public string srcUrl;

            public string filename = "";
            public string fullfilename = "";
            public long filesize = 0;

            public int width;
            public int height;

            public FSProgressCallback callback = null;

            public int maxFileSize = USEINITSIZE;
            public string category = FSDownloadManagerST.IMAGE_PATH;

            public Priority priority = Priority.Low;

            public bool newUrl = false;

            public int index = -1;

            public FSUrl(string packageName, string key, string url)
            {
                this.packageName = packageName;
                this.key = key;
                this.srcUrl = url;
            }

            public FSUrl(string packageName, string key, string url, FSProgressCallback callback)
            {
                this.packageName = packageName;
                this.key = key;
                this.srcUrl = url;
                if (callback != null)
                {
                    this.callback = callback;
                }
            }

            public FSUrl(string packageName, string key, string url, int maxFileSize, FSProgressCallback callback = null)
            {
                this.packageName = packageName;
                this.key = key;
                this.srcUrl = url;
                this.maxFileSize = maxFileSize;
                if (callback != null)
                {
                    this.callback = callback;
                }
            }
        }

        /// <summary>
        /// Settings for Initialize(FSInit). Defaults are DownloadableMax 16, MaxSize 10 * 1024 *
        /// 1024 = 10,485,760 bytes, MaxFileSize 360 * 1024 = 368,640 bytes, and UpdateCheck on.
        /// </summary>
        public class FSInit
        {
            public string IndexPath = null;
            public string ImagePath = null;
            public int DownloadableMax = 16;
            public int MaxSize = 10 * 1024 * 1024;
            public int MaxFileSize = 360 * 1024;
            public bool UpdateCheck = true;
            public bool CheckValidation = false;
            public bool UseEnhance = false;

            public Dictionary<string, int> CategoryList = null;
            public int PreserveSize = 0;
        }
        
        public FSDownloadManager()
        {
            // The lock keeps the count and the singleton consistent when instances are created or
            // finalized concurrently.
            lock (singletonLock)
            {
                if (referenceCount == 0)
                {
                    FSPrivilegeUtil.PrivilegeChecker();
                    singleton = new FSDownloadManagerST();
                }
                else
                {
                    // Later instances reuse the existing engine and only call Start on it; this
                    // path makes no privilege check.
                    singleton.Start();
                }
                referenceCount++;
            }
        }

        /// <summary>
        /// The count falls only when the garbage collector finalizes an instance. So the engine
        /// lives while any manager object is reachable, and the release runs on the finalizer
        /// thread.
        /// </summary>
        ~FSDownloadManager()
        {
            lock (singletonLock)
            {
                referenceCount--;
                if (referenceCount == 0)
                {
                    // Calls the static Finish below, which finishes the engine type before the
                    // reference is dropped.
                    Finish();
                    singleton = null;
                }
            }
        }

		public static void Initialize(FSInit data)
		{
            FSPrivilegeUtil.PrivilegeChecker();
			lock (singletonLock)
			{
				// Values are stored on the engine type even when no instance exists yet; a live
				// engine is re-initialized with them at once.
				FSDownloadManagerST.SetInitValue(data);
                singleton?.Init();
            }
		}

		public static void Initialize(string indexPath, string downloadPath, int downloadableMax = 16, int maxSize = 10 * 1024 * 1024, int maxFileSize = 360 * 1024)
		{
			// This overload keeps update checking on; pass updateCheck explicitly to turn it off.
			Initialize(indexPath,downloadPath,true,downloadableMax,maxSize,maxFileSize);
		}
		
		public static void Initialize(string indexPath, string downloadPath, bool updateCheck, int downloadableMax = 16, int maxSize = 10 * 1024 * 1024, int maxFileSize = 360 * 1024)
		{
			FSInit data = new FSInit();
			data.IndexPath = indexPath;
			data.ImagePath = downloadPath;
			data.DownloadableMax = downloadableMax;
			data.MaxSize = maxSize;
			data.MaxFileSize = maxFileSize;
			data.UpdateCheck = updateCheck;

			Initialize(data);
		}
		
        /// <summary>
        /// Finishes the engine type regardless of the reference count. The finalizer also calls it
        /// when the last instance is released.
        /// </summary>
        public static void Finish()
        {
            FSPrivilegeUtil.PrivilegeChecker();
            FSDownloadManagerST.Finish();
        }

        public string GetPath(string url, bool requestNotify)
        {
            // Instance methods dereference the shared engine directly and rely on this instance's
            // constructor having created it.
            return singleton.GetPath(url, requestNotify);
        }

        public string GetPath(string url, out int width, out int height)
        {
            return singleton.GetPath(url, out width, out height);
        }

        public bool RequestDownloadImage(FSUrl url, IFSDownloadManagerListener listener, string autofilename = null)
        {
            var fSListenerDownloadManager = new FSListener(listener);
            // The interface listener is wrapped in an FSListener. The plain downloads pass 0 for
            // height and pixelPerUnit, while the resized variants pass the caller's values to the
            // same engine call.
            return singleton.RequestDownloadImage(url, fSListenerDownloadManager, autofilename, 0, 0);
        }

        public bool RequestDownloadImage(FSUrl url, FSListener listener, string autofilename = null)
        {
            return singleton.RequestDownloadImage(url, listener, autofilename, 0, 0);
        }

        public bool RequestDownloadResizedImage(FSUrl url, IFSDownloadManagerListener listener, int height, int pixelPerUnit, string autofilename = null)
        {
            var fSListenerDownloadManager = new FSListener(listener);
            return singleton.RequestDownloadImage(url, fSListenerDownloadManager, autofilename, height, pixelPerUnit);
        }

        public bool RequestDownloadResizedImage(FSUrl url, FSListener listener, int height, int pixelPerUnit, string autofilename = null)
        {
            return singleton.RequestDownloadImage(url, listener, autofilename, height, pixelPerUnit);
        }

        public bool Cancel(string srcUrl)
        {
            return singleton.Cancel(srcUrl);
        }

        public void Clear()
        {
            singleton.Clear();
        }

        public void SubscribeHandler(IFSGlobalHandler handler)
        {
            singleton.SubscribeHandler(handler);
        }

        public void UnsubscribeHandler(IFSGlobalHandler handler)
        {
            singleton.UnsubscribeHandler(handler);
        }

        public bool RemoveImage(string srcUrl, string category = null)
        {
            return singleton.RemoveImage(srcUrl, category);
        }

        public List<string> GetDownloadedUrl(string category = null)
        {
            return singleton.GetDownloadedUrl(category);
        }
    }
}
