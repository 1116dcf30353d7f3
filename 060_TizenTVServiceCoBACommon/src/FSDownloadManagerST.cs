/*
 * Keeps an on-disk cache of images fetched from http URLs, grouped by category directory, with a
 * JSON list of entries and a small counter file that survive restarts. Callers ask GetPath for a
 * cached file or RequestDownloadImage to fetch one. Requests beyond DownloadableMax wait in two
 * buffers, and a request for a URL already in flight is attached to that download rather than
 * started again. When FSFileDownloader reports through ResultCallback, the entry is recorded, the
 * next buffered request starts, and listeners are told through an FSEventManager event. Disk
 * writes are coalesced: Save only marks the list dirty, a 5-second timer queues the write on
 * FSLazyThread, and entries with the smallest sequence stamp are evicted when a category outgrows
 * its budget.
 */
using System;
using System.IO;
using System.Timers;
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Globalization;
#pragma warning disable 1591

namespace Tizen.TV.Service.CoBA.Common
{
    /// <summary>
    /// Download server's image file for caching.
    /// </summary>
    /// <seealso cref="FSDownloadManager"/>
    /// <seealso cref="FSFileDownloader"/>
    internal class FSDownloadManagerST: FSLogger.IExceptionLog
    {

        /*********************************************************************
         *
         *  Public Methods
         *
         *********************************************************************/
        #region Methods

        internal void SubscribeHandler(IFSGlobalHandler handler)
        {
            listGlobalHandler.Add(handler);
        }

        internal void UnsubscribeHandler(IFSGlobalHandler handler)
        {
            listGlobalHandler.Remove(handler);
        }

        /// <summary>
        /// Runs from an FSEventManager event posted by RemoveImage, so handlers hear of a removal
        /// after the entry and file are already gone; null handlers are skipped.
        /// </summary>
        protected void NotifyRemove(string url) {
            foreach (IFSGlobalHandler h in listGlobalHandler) {
                if (h==null)
                    continue;
                h.OnRemove(url);
            }
        }

        /// <summary>
        /// Called from ResultCallback.CbResult before the starting request's own listener and
        /// before any listeners merged into the download.
        /// </summary>
        protected void NotifyDownloadComplete(FSDownloadManager.FSUrl url, FSDLResult success)
        {
            foreach (IFSGlobalHandler h in listGlobalHandler) {
                h.OnDownloadComponet(url, success);
            }
        }

        #endregion Methods


        /*********************************************************************
         *
         *  Private Methods
         *
         *********************************************************************/
        #region Private Methods

        private static string FILE_INDEX {
            // Recomputed on each access so an INDEX_PATH set by SetInitValue is picked up. The
            // file holds three lines: a format number, the last file index and the last sequence
            // stamp.
            get {
                return INDEX_PATH + "downloadmanagerindex.txt";
            }
        }

        private static string NEW_FILE_FILES {
            get {
                // JSON form of hashImageObject, written by SaveInStorage and read back by LoadList
                // and DebugInfo.
                return INDEX_PATH + "newdownloadmanagerlist.txt";
            }
        }

        private int AllocSequence()
        {
            // Gives each stored or accessed entry a strictly increasing stamp. RemoveOldImage
            // evicts the smallest stamps first, so a GetPath hit moves an entry to the back of the
            // eviction order. The counter reaches disk only when SaveIndex runs after an
            // AllocIndex call.
            lock (indexLock) {
                index_timeindex++;
                return index_timeindex;
            }
        }

        private void SaveIndex()
        {
            // flagIndexDirty keeps at most one CbSaveIndex event pending; calls made before that
            // event runs are absorbed, and the event writes whatever counters exist when it runs.
            if (flagIndexDirty==false) {
                // Schedule out
                flagIndexDirty = true;
                FSEventManager.Send(CbSaveIndex, new FSEventManager.Object(this),
                    FSEventManager.Priority.Low, "SaveIndex");
            }
        }

        private void CbSaveIndex(FSEventManager.Object o)
        {
            // The flag is cleared before the write job is queued, so an AllocIndex arriving during
            // the write schedules another save instead of being absorbed.
            flagIndexDirty = false;
            lock (objIndex) {
                // eventIndex counts queued write jobs; each job decrements it and only the job
                // that brings it to zero writes. With three jobs queued, the first two see 2 and 1
                // and return, and the third writes the latest counters once.
                eventIndex++;
            }
            FSLazyThread.RegisterJob(delegate(object oo) {
                int cur = 0;
                lock (objIndex) {
                    eventIndex--;
                    cur = eventIndex;
                }
                if (cur!=0)
                    return;

                FSLogger.DebugC("   index:%d1 / %d2",
                    index_index, index_timeindex);
                try {
                    using (var writer = new FSStreamWriter(FILE_INDEX)) {
                        // Format number; LoadIndex parses it as an integer before reading the two
                        // counters.
                        writer.WriteLine("1");
                        writer.WriteLine(index_index.ToString());
                        writer.WriteLine(index_timeindex.ToString());
                    }
                } catch (IOException e) {
                    // Failures are logged and swallowed; the next SaveIndex call tries the write
                    // again.
                    FSLogger.Error(e);
                } catch (Exception e) {
                    FSLogger.Exception(e);
                }
            }, "FSDownloadManagerST.CbSaveIndex");
        }

        // SYNCRONIZED NEED
        private int AllocIndex()
        {
            // Numbers new cache files: DownloadImage builds the name from the result, for example
            // 42 becomes 42.png, or 42.jpg when UseEnhance is set, and stores it in url.index.
            // Each allocation schedules an index save so the counter persists across restarts.
            int ret = 0;
            lock (indexLock) {
                index_index++;
                ret = index_index;
            }
            SaveIndex();
            return ret;
        }

        /// <summary>
        /// Restores index_index and index_timeindex from FILE_INDEX. A missing file leaves both at
        /// zero, unless a .1 or .2 file beside it exists, which wipes index and cache. Any
        /// exception, such as a non-numeric line, clears the cache files and saves the counters as
        /// they stand, which can be partly parsed values.
        /// </summary>
        protected void LoadIndex()
        {
            bool ret = false;
            FSLogger.DebugC("LoadIndex");
            try {
                if (FSFile.Exists(FILE_INDEX)) {
                    using (new CheckTime("LoadIndex"))
                    using (var reader = new FSStreamReader(FILE_INDEX)) {
                        int ver = int.Parse(reader.ReadLine(),
                            NumberStyles.Any, CultureInfo.InvariantCulture);
                        switch (ver) {
                        case 1:
                            break;
                        default:
                            break;
                        }
                        // AllocIndex and AllocSequence change these counters under the same lock.
                        lock (indexLock) {
                            index_index = int.Parse(reader.ReadLine(),
                                NumberStyles.Any, CultureInfo.InvariantCulture);
                            index_timeindex = int.Parse(reader.ReadLine(),
                                NumberStyles.Any, CultureInfo.InvariantCulture);
                        }
                        FSLogger.DebugC(".");
                    }
                    // Add 1,000 for runtime generation conflict
                    lock (indexLock) {
                        // Index saves run later on a lazy job, so the stored value can lag indexes
                        // already used for file names; the jump keeps new names above them. A
                        // stored 500 becomes 1500.
                        index_index += 1000;
                    }
                } else {
                    FileInfo f1 = new FileInfo(FILE_INDEX + ".1");
                    FileInfo f2 = new FileInfo(FILE_INDEX + ".2");
                    if (f1.Exists || f2.Exists) {
                        FSLogger.ErrorC("FILE_INDEX is broken. Remove All files");
                        ClearIndex();
                        ClearFiles();
                        return;
                    }
                }
                ret = false;

                lock (indexLock) {
                    // Once the loaded counter passes 2,000,000,000 both counters restart at zero
                    // and all cached files are removed, since restarting numbers would reuse names
                    // of existing files. Adding 1000 on every start moves a stored 1,999,999,500
                    // past this bound.
                    if (index_index>2000000000) {
                        index_index = 0;
                        index_timeindex = 0;
                        FSLogger.DebugC("index_index overflow");
                        ret = true;
                    }
                }
                if (ret==true) {
                    ClearFiles();
                }
            } catch (Exception e) {
                FSLogger.ErrorC("File is not found : %s1", e.Message);
                ClearFiles();
                SaveIndex();
            }
        }

        /// <summary>
        /// Reports FilesValidation, which LoadList checks to decide whether to discard the whole
        /// cache.
        /// </summary>
        public bool CheckFileValidation()
        {
            return FilesValidation;
        }

        /// <summary>
        /// Loads the saved category-to-URL map into hashImageObject, replacing the current map.
        /// Every entry's sequence restarts at 0 and validCheck at false, so loaded entries are
        /// evicted before any entry touched in this run and each file is checked on its first
        /// GetPath. Any exception wipes index file, cache files, counters and the in-memory map
        /// together.
        /// </summary>
        protected void LoadList()
        {
            FSLogger.DebugC("LoadList");

            int maxIndex = -1;
            try {
                if (FSFile.Exists(NEW_FILE_FILES)) {
                    using (new CheckTime("LoadList - NewDownloadManagerList"))
                    using (var reader = new FSStreamReader(NEW_FILE_FILES)) {
                        string json = reader.ReadToEnd();
                        // The JSON is a two-level map: category directory, then source URL, to
                        // ImageObject. A null result leaves the existing map in place.
                        var deserializeObj = JsonMap.Deserialize<Dictionary<string, Dictionary<string, ImageObject>>>(json);
                        if (deserializeObj!=null) {
                            lock (tsLock) {
                                hashImageObject = deserializeObj;
                                foreach (var item in hashImageObject) {
                                    foreach (var entry in item.Value) {
                                        entry.Value.sequence = 0;
                                        entry.Value.validCheck = false;
                                        if (entry.Value.index>maxIndex) {
                                            maxIndex = entry.Value.index;
                                        }
                                    }
                                }
                            }
                        }
                    }
                    lock (indexLock) {
                        // LoadIndex runs first, so this can only raise the counter: if the list
                        // holds index 1600 while the index file gave 1500, index_index becomes
                        // 1601 and the next AllocIndex returns 1602.
                        if (index_index<maxIndex) {
                            index_index = maxIndex+1;//mss list has larger index number than mss index
                        }
                    }
                }
                else
                {
                    FileInfo f1 = new FileInfo(NEW_FILE_FILES + ".1");
                    FileInfo f2 = new FileInfo(NEW_FILE_FILES + ".2");
                    // An absent list with a .1 or .2 file beside it is treated as a broken write
                    // and the cache directories are wiped; the index file is kept.
                    if (f1.Exists || f2.Exists) {
                        FSLogger.ErrorC("NEW_FILE_FILES is broken. Remove All files.");
                        ClearFiles();
                        return;
                    } else {
                        FSLogger.DebugC("NEW_FILE_FILES does not exist");
                    }
                }
                // A false FilesValidation discards the index and list files, the directories, the
                // counters and the in-memory map.
                if (FilesValidation == false) {
                    ClearIndex();
                    ClearFiles();
                    lock (indexLock) {
                        index_index = 0;
                        index_timeindex = 0;
                    }
                    lock (tsLock) {
                        hashImageObject.Clear();
                    }
                }
            } catch (Exception e) {
                FSLogger.ErrorC("%s1", e.Message);
                ClearIndex();
                ClearFiles();
                lock (indexLock) {
                    index_index = 0;
                    index_timeindex = 0;
                }
                lock (tsLock) {
                    hashImageObject.Clear();
                }
            }
        }

        /// <summary>
        /// Creates INDEX_PATH, each category directory and IMAGE_SUB_PATH if absent. Each step has
        /// its own try, so one failure does not stop the others. ClearFiles calls it to restore the
        /// directories it has just deleted.
        /// </summary>
        internal static void CreateFolder()
        {
            FSLogger.ErrorC("CreateFolder");
            try {
                DirectoryInfo index = new DirectoryInfo(INDEX_PATH);
                if (index.Exists==false) {
                    index.Create();
                }
            } catch (Exception e) {
                FSLogger.Exception(e);
            }

            try
            {
                foreach (var category in initData.CategoryList)
                {
                    DirectoryInfo categoryDi = new DirectoryInfo(category.Key);
                    if (categoryDi.Exists == false)
                    {
                        categoryDi.Create();
                    }
                }
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }

            try {
                DirectoryInfo images = new DirectoryInfo(IMAGE_SUB_PATH);
                if (images.Exists==false) {
                    images.Create();
                }
            } catch (Exception e) {
                FSLogger.Exception(e);
            }
        }
        #endregion Private Methods

        /// <summary>
        /// Receives every download result and every removal, in addition to the per-request
        /// listeners.
        /// </summary>
        List<IFSGlobalHandler> listGlobalHandler = 
            new List<IFSGlobalHandler>();

        /*********************************************************************
         *
         *  Private Variables
         *
         *********************************************************************/
        #region Private Variables
        private FSFileDownloader fileDownloader = null;
        /// <summary>
        /// Holds FILE_INDEX and NEW_FILE_FILES; SetInitValue can replace it before Init runs.
        /// </summary>
        internal static string INDEX_PATH = DB.PATH_DATA + "/fsdm/";
        /// <summary>
        /// Default category directory: Init always gives it a budget entry, and GetDownloadedUrl
        /// falls back to it when no category is given.
        /// </summary>
        internal static string IMAGE_PATH = DB.PATH_SHARED_TRUSTED + "/data/image/fsdm/";

        /// <summary>
        /// Deleted and recreated by Init and ClearFiles, so its contents do not outlive a start of
        /// the manager.
        /// </summary>
        internal static string IMAGE_SUB_PATH = "/run/user/5001/" + DB.PACKAGE_NAME + "/data/image/fsdm/";
        /// <summary>
        /// Last number handed out for file names; guarded by indexLock and persisted by SaveIndex.
        /// </summary>
        int index_index = 0;
        /// <summary>
        /// Last sequence stamp handed out by AllocSequence; stored with the index.
        /// </summary>
        int index_timeindex = 0;
        /// <summary>
        /// Static and shared by all instances; SetInitValue sets it and Init fills in defaults when
        /// it is null.
        /// </summary>
        private static FSDownloadManager.FSInit initData = null;
        /// <summary>
        /// Per-category byte budget and running total, keyed by the same directory paths as
        /// hashImageObject and guarded by CategoryInfoLock.
        /// </summary>
        private static Dictionary<string, CategoryInfo> CategoryInfoList = new Dictionary<string, CategoryInfo>();

        //This variable is important for file Validation
        bool FilesValidation = true;

        // periodic timer to remove unnecessary images
        Timer timer = null;
        /// <summary>
        /// Fires every 5 seconds; OnTimedEvent writes the list only when Save or RemoveImage has
        /// marked it dirty.
        /// </summary>
        Timer saveTimer = null;

        /// <summary>
        /// One cached file. uri is its full path, size the byte length recorded at Save and
        /// compared with the file on disk to set validCheck, sequence the recency stamp, index the
        /// number used in a generated name, and key the source URL, filled in only while
        /// RemoveOldImage sorts entries.
        /// </summary>
        public class ImageObject {
            /// <summary>
            /// internal! You can't set size
            /// </summary>
            public long size { get; set; } = -1;
            /// <summary>
            /// internal! You can't set validCheck
            /// </summary>
            public bool validCheck { get; set; } = false;
            public ImageObject()
            {
            }
            /// <summary>
            /// orgSize is handed back as url.filesize when DownloadImage passes a cached file to
            /// the downloader.
            /// </summary>
            public ImageObject(string _uri, long _orgSize)
            {
                uri = _uri;
                orgSize = _orgSize;
            }

            public override string ToString()
            {
                return String.Format("ImageObject {0} SEQ:{1}", uri, sequence);
            }
            public string uri { get; set; }
            public long orgSize { get; set; }
            public int sequence { get; set; }
            public int width { get; set; }
            public int height { get; set; }
            public int index { get; set; }
            public string key { get; set; }
        }

        /// <summary>
        /// Budget for one category directory: MaxSize is compared with CurrentSize, the summed
        /// bytes of its files, which Save raises, RemoveImage lowers by the deleted file's length
        /// and CalculateTotalSumOfImages resets from disk.
        /// </summary>
        class CategoryInfo {
            public int MaxSize = 0;
            public long CurrentSize = 0;

            public CategoryInfo(int _MaxSize) {
                MaxSize = _MaxSize;
            }
        }

        /// <summary>
        /// Category directory, then source URL, to ImageObject; guarded by tsLock and persisted as
        /// JSON. GetCategory returns the first category holding a URL.
        /// </summary>
        Dictionary<string, Dictionary<string, ImageObject>> hashImageObject =
            new Dictionary<string, Dictionary<string, ImageObject>>();


        /// <summary>
        /// Source URLs with a download in flight. A null value means no other request is waiting; a
        /// list holds later requests for the same URL, whose listeners CbResult calls when the
        /// download ends. Guarded by downloadingLock.
        /// </summary>
        Dictionary<string, List<RequestInfo>> downloading = 
            new Dictionary<string, List<RequestInfo>>();

        /// <summary>
        /// Downloads started and not yet reported back, guarded by listBufferLock;
        /// RequestDownloadImage buffers new requests once it reaches DownloadableMax.
        /// </summary>
        protected int activityCount = 0;

        /// <summary>
        /// tsLock guards hashImageObject. indexLock is taken inside tsLock by SaveSequence, Save
        /// and GetPath through AllocSequence, so code holding indexLock must not wait for tsLock.
        /// </summary>
        protected readonly object tsLock = new object();
        protected readonly object downloadingLock = new object();
        protected readonly object flagDirtyLock = new object();
        protected readonly object listBufferLock = new object();
        protected readonly object indexLock = new object();
        protected readonly object CategoryInfoLock = new object();

        /// <summary>
        /// Completion handler created per request and passed to FSFileDownloader. OnFSResult
        /// records the result in the cache, frees a slot and starts the next buffered request on
        /// the calling thread, then posts CbResult so listeners run from FSEventManager.
        /// </summary>
        protected class ResultCallback : FSFileDownloader.FSResult {
            FSDownloadManagerST parent = null;
            FSListener listener = null;
            public ResultCallback(FSDownloadManagerST p, FSListener l) {
                parent = p;
                listener = l;
            }


            /// <summary>
            /// Order: global handlers, then the listener of the request that started the download,
            /// then listeners of requests merged into it by CheckDownloading. The downloading entry
            /// is removed under the lock, but the merged listeners are called after it is released,
            /// so a slow listener does not hold downloadingLock.
            /// </summary>
            public static void CbResult(FSEventManager.Object context) {
                ResultCallback pThis = (ResultCallback)context.userdata;
                FSDLResult ret = (FSDLResult)context.param[0];
                FSDownloadManager.FSUrl url = (FSDownloadManager.FSUrl)context.param[1];
                using (new CheckTime(string.Format("CbResult : {0}, {1}, ret:{2}", url.srcUrl, url.fullfilename, ret))) {
                    try
                    {
                        pThis.parent.NotifyDownloadComplete(url, ret);
                        if (pThis.listener!=null) {
                            pThis.listener.Invoke(ret, url);
                        }
                        List<DownloadingNoti> NotiList = new List<DownloadingNoti>();
                        lock (pThis.parent.downloadingLock) {
                            // If CheckDownloading never registered the URL, nothing was merged and
                            // the method ends after the first two notifications.
                            if (!pThis.parent.downloading.ContainsKey(url.srcUrl)) {
                                return;
                            }
                            if (pThis.parent.downloading[url.srcUrl]!=null) {
                                foreach (RequestInfo i in pThis.parent.downloading[url.srcUrl]) {
                                    if (i!=null && i.listener!=null)
                                        NotiList.Add(new DownloadingNoti(i.listener, ret, i.fsUrl));
                                }
                                pThis.parent.downloading[url.srcUrl] = null;
                            }
                            pThis.parent.downloading.Remove(url.srcUrl);
                        }
                        foreach (DownloadingNoti notiObj in NotiList) {
                            notiObj.listener.Invoke(notiObj.result, notiObj.url);
                        }
                    }
                    catch (Exception e)
                    {
                        FSLogger.Exception(e);
                    }
                }
            }

            /// <summary>
            /// Snapshot of one pending listener call, so the calls can be made outside
            /// downloadingLock.
            /// </summary>
            private class DownloadingNoti {
                public FSListener listener;
                public FSDLResult result;
                public FSDownloadManager.FSUrl url;
                public DownloadingNoti(FSListener listener, FSDLResult result, FSDownloadManager.FSUrl url) {
                    this.listener = listener;
                    this.result = result;
                    this.url = url;
                }
            }

            /// <summary>
            /// Frees the slot of the download that just finished and, if any request waits, starts
            /// exactly one in its place, high-priority requests first. Both buffers are filled with
            /// Insert(0), so the most recent request in each is served first.
            /// </summary>
            private void RequestDownloadFromBuffer() {
                using (new CheckTime("RequestDownloadFromBuffer"))
                {
                    try
                    {
                        FSDownloadManagerST.DownloadBuffer buffer;
                        lock (parent.listBufferLock)
                        {
                            parent.activityCount--;
                        }

                        //check High Priority List
                        while (true)
                        {
                            lock (parent.listBufferLock)
                            {
                                if (parent.listBufferHigh.Count <= 0)
                                    break;

                                FSLogger.DebugC("COUNT:%d1", parent.listBufferHigh.Count);
                                buffer = parent.listBufferHigh[0];
                                parent.listBufferHigh.RemoveAt(0);
                            }
                            // A buffered request whose URL is already in flight is attached to
                            // that download by CheckDownloading and takes no slot, so the loop
                            // keeps looking for one that really starts.
                            if (parent.CheckDownloading(buffer.url, buffer.listener) == false)
                            {
                                parent.DownloadImage(buffer.url, buffer.listener, buffer.autofilename, buffer.height, buffer.pixelPerUnit);
                                return;
                            }
                        }

                        while (true)
                        {
                            lock (parent.listBufferLock)
                            {
                                if (parent.listBuffer.Count <= 0)
                                    break;

                                FSLogger.DebugC("COUNT:%d1", parent.listBuffer.Count);
                                buffer = parent.listBuffer[0];
                                parent.listBuffer.RemoveAt(0);
                            }
                            if (parent.CheckDownloading(buffer.url, buffer.listener) == false)
                            {
                                parent.DownloadImage(buffer.url, buffer.listener, buffer.autofilename, buffer.height, buffer.pixelPerUnit);
                                return;
                            }
                        }
                    } catch (Exception e)
                    {
                        FSLogger.Exception(e);
                    }
                }
            }

            /// <summary>
            /// Success stores the file as a new entry; Equal only refreshes the stamp of the
            /// existing entry; Fail and Cancel leave the cache as it is. Any other value throws.
            /// </summary>
            public override void OnFSResult(FSDLResult ret, FSDownloadManager.FSUrl url)
            {
                switch (ret) {
                case FSDLResult.Success:
                    // SaveSequence only touches an entry left from earlier; Save then replaces
                    // that entry and stamps it again.
                    parent.SaveSequence(url);
                    parent.Save(url);
                    break;
                case FSDLResult.Fail:
                case FSDLResult.Cancel:
                    break;
                case FSDLResult.Equal:
                    parent.SaveSequence(url);
                    break;
                default:
                    throw new Exception(string.Format("don't know {0} type", ret));
                }
                FSLogger.DebugC("ResultCallback::OnResult ret:%s1 srcurl:%s2 desturl:%s3 orgSize:%d1 ",
                    FSLogger.GetEnumName(ret), url.srcUrl, url.fullfilename, url.filesize);
                // Started before listeners are notified, so the next download can begin without
                // waiting for the event queue.
                RequestDownloadFromBuffer();
                FSEventManager.Send(CbResult,
                    new FSEventManager.Object(this, ret, url), 
                    FSEventManager.Priority.Low, "OnFSResult");
            }
        }

        /// <summary>
        /// Everything needed to replay a RequestDownloadImage call later from listBuffer or
        /// listBufferHigh.
        /// </summary>
        internal class DownloadBuffer {
            public FSDownloadManager.FSUrl url;
            public FSListener listener;
            public string autofilename;
            public int height;
            public int pixelPerUnit;

            public DownloadBuffer(FSDownloadManager.FSUrl url, FSListener listener, string autofilename, int height = 0, int pixelPerUnit = 0) {
                this.url = url;
                this.listener = listener;
                this.autofilename = autofilename;
                this.height = height;
                this.pixelPerUnit = pixelPerUnit;
            }
        }

        /// <summary>
        /// A request merged into an in-flight download; CbResult uses its fsUrl and listener.
        /// </summary>
        private class RequestInfo {
            public FSDownloadManager.FSUrl fsUrl = null;
            public FSListener listener = null;

            public RequestInfo(FSDownloadManager.FSUrl fsUrl, FSListener listener) {
                this.fsUrl = fsUrl;
                this.listener = listener;
            }
        }

        /// <summary>
        /// Indicate index file is saving or not.
        /// </summary>
        bool flagIndexDirty = false;
        /// <summary>
        /// objIndex guards eventIndex, the count of queued index-write jobs that CbSaveIndex uses
        /// to run only the last one.
        /// </summary>
        object objIndex = new Object();
        int eventIndex = 0;

        /// <summary>
        /// Indicate image file is saving or not.
        /// </summary>
        bool flagDirty = false;
        /// <summary>
        /// Same scheme for CbSaveList: objList guards eventList so only the last queued list-write
        /// job writes.
        /// </summary>
        object objList = new Object();
        int eventList = 0;

        /// <summary>
        /// The image buffer for limitting
        /// </summary>
        public List<DownloadBuffer> listBuffer = new List<DownloadBuffer>();
        /// <summary>
        /// The image buffer for high priority
        /// </summary>
        public List<DownloadBuffer> listBufferHigh = new List<DownloadBuffer>();

        /// <summary>
        /// Static, so FsdmMemoryFull is set at most once per process, on the first eviction of a
        /// stamped entry from IMAGE_PATH under IsEdenProfile.
        /// </summary>
        private static bool deleteStarted = false;

        #endregion Private Variables

        /*********************************************************************
         *
         *  Constructor & Destructor & Init
         *
         *********************************************************************/
        #region Constructor

        public FSDownloadManagerST()
        {

            // Init runs first, so the cache is loaded before either timer can fire. timer fires
            // once, after 5 minutes, to sweep unreferenced files, because OnTimer stops it;
            // saveTimer fires every 5 seconds to flush a dirty list.
            using (new CheckTime("FSDownloadManagerST:Constructor"))
            {
                Init();
                if (timer != null)
                {
                    timer.Stop();
                    timer = null;
                }
                timer = new Timer(5 * 60 * 1000);
                timer.Elapsed += OnTimer;
                timer.Start();

                if (saveTimer != null)
                {
                    saveTimer.Stop();
                    saveTimer = null;
                }
                saveTimer = new Timer(5 * 1000);
                saveTimer.Elapsed += OnTimedEvent;
                saveTimer.Start();                

                FSLogger.RegisterException(this);
            }
        }

        ~FSDownloadManagerST()
        {
            FSLogger.UnregisterException(this);
            FSLogger.DebugC("Destructor");
            lock (tsLock)
            {
                hashImageObject = null;
            }
            lock (downloadingLock)
            {
                downloading = null;
            }
            if (timer != null)
            {
                timer.Stop();
                timer = null;
            }
            if (saveTimer != null)
            {
                saveTimer.Stop();
                saveTimer = null;
            }
        }

        /// <summary>
        /// Init reads what this sets, so it must be called before the manager is constructed for
        /// its paths, limits and categories to apply. An empty IndexPath or ImagePath keeps the
        /// default. The CategoryList copy is stored on the passed object itself, as initData and
        /// data are the same instance, so later changes to the caller's original dictionary do not
        /// reach the manager.
        /// </summary>
        public static void SetInitValue(FSDownloadManager.FSInit data)
        {
            FSLogger.DebugC("");
            initData = null;
            initData = data;
            if (string.IsNullOrEmpty(data.IndexPath) == false) {
                INDEX_PATH = data.IndexPath;
            }
            if (string.IsNullOrEmpty(data.ImagePath) == false) {
                IMAGE_PATH = data.ImagePath;
            }
            if(data.CategoryList != null)
            {
                initData.CategoryList = new Dictionary<string, int>(data.CategoryList);
            }
        }

        /// <summary>
        /// Init and load list from prvious running
        /// </summary>
        /// <seealso cref="NEW_FILE_FILES"/>
        /// <seealso cref="INDEX_PATH"/>
        public void Init()
        {
            try {
                FSLogger.ErrorC("Init");
                if (initData==null) {
                    initData = new FSDownloadManager.FSInit();
                }

                // Without a category list, all images go under IMAGE_PATH with MaxSize as its
                // budget.
                if (initData.CategoryList==null) {
                    initData.CategoryList = new Dictionary<string, int> 
                        { 
                            {
                                IMAGE_PATH, initData.MaxSize
                            }
                        };
                }

                // The budget table is rebuilt from scratch, and IMAGE_PATH is added when the list
                // did not name it, so it always has an entry with MaxSize as its budget.
                lock (CategoryInfoLock)
                {
                    CategoryInfoList.Clear();
                    foreach (var item in initData.CategoryList)
                    {
                        CategoryInfoList.Add(item.Key, new CategoryInfo(item.Value));
                    }
                    if(CategoryInfoList.ContainsKey(IMAGE_PATH) == false)
                    {
                        CategoryInfoList.Add(IMAGE_PATH, new CategoryInfo(initData.MaxSize));
                    }
                }
                FSLogger.DebugC("Init : INDEX_PATH:%s1, IMAGE_PATH:%s2", INDEX_PATH, IMAGE_PATH);
                FSLogger.DebugC("Init : DownloadableMax:%d1, MaxSize:%d2, MAX_FILE_SIZE:%d3", initData.DownloadableMax, initData.MaxSize, initData.MaxFileSize);
                FSLogger.DebugC("Init : UpdateCheck:%s1, CheckValidation:%s2, UseEnhance:%s3", initData.UpdateCheck ? "T":"F", initData.CheckValidation ? "T" : "F", initData.UseEnhance ? "T" : "F");
                // The downloader is kept across repeated Init calls and only reconfigured.
                if (fileDownloader==null) {
                    fileDownloader = new FSFileDownloader(initData.MaxFileSize);
                } else {
                    fileDownloader.MaxFileSize = initData.MaxFileSize;
                }
                fileDownloader.updateCheck = initData.UpdateCheck;
                fileDownloader.checkValidation = initData.CheckValidation;
                fileDownloader.useEnhance = initData.UseEnhance;

                try {
                    // The whole IMAGE_SUB_PATH tree is deleted before CreateFolder makes it again;
                    // a missing directory only logs.
                    Directory.Delete(IMAGE_SUB_PATH, true);
                } catch (Exception e) {
                    FSLogger.DebugC("Can't file path: %s1", e.Message);
                }
                CreateFolder();
                Start();
                // LoadIndex must come before LoadList: LoadList raises index_index above the
                // largest index in the saved list, and a later LoadIndex would overwrite that.
                LoadIndex();
                LoadList();

                // With an unlimited total size, the disk scan that sets CurrentSize and validates
                // entries is skipped.
                if (initData.MaxSize==FSDownloadManager.UNLIMITED) {
                    return;
                }
                
                // The scan runs on FSParallelThread so construction does not wait for a stat of
                // every cached file.
                FSParallelThread.Task(delegate(object o){
                    using (new CheckTime("FSDownloadManager::CalculateTotalSumOfImages")) {
                        CalculateTotalSumOfImages();
                    }
                    return null;
                }, null, false, 5000);
                
            } catch (Exception e) {
                FSLogger.Exception(e);
            }
        }

        public static void Finish()
        {
        }

        internal void Start()
        {
        }

        // SHOULD BE SYNCRONIZED
        protected void SaveSequence(FSDownloadManager.FSUrl url)
        {            
            //add to list
            lock (tsLock) {
                // Only refreshes the stamp of an entry that already exists; a URL not in the map
                // is ignored.
                if (hashImageObject.ContainsKey(url.category)) {
                    if (hashImageObject[url.category].ContainsKey(url.srcUrl)) {
                        hashImageObject[url.category][url.srcUrl].sequence = AllocSequence();
                    }
                }
            }
        }

        /// <summary>
        /// Records a successful download: any old entry for the URL is dropped, and a fresh
        /// ImageObject is stored with size, new stamp, dimensions and index, with validCheck set
        /// without touching the disk. The category total grows by filesize, and the list is only
        /// marked dirty; OnTimedEvent writes it within about five seconds.
        /// </summary>
        protected void Save(FSDownloadManager.FSUrl url)
        {
            FSLogger.DebugC(url.category);
            FSLogger.DebugC("" + url.filesize);
            using (new CheckTime("Save"))
            {
                //add to list
                lock (tsLock)
                {
                    if (hashImageObject.ContainsKey(url.category) && hashImageObject[url.category].ContainsKey(url.srcUrl))
                    {
                        FSLogger.DebugC("Remove url: %s1", url.srcUrl);
                        hashImageObject[url.category].Remove(url.srcUrl);
                    }

                    if (hashImageObject.ContainsKey(url.category))
                    {
                        hashImageObject[url.category].Add(url.srcUrl, new ImageObject(url.fullfilename, url.filesize));
                    }
                    else
                    {
                        hashImageObject.Add(url.category, new Dictionary<string, ImageObject>() { { url.srcUrl, new ImageObject(url.fullfilename, url.filesize) } });
                    }
                    
                    hashImageObject[url.category][url.srcUrl].size = url.filesize;
                    hashImageObject[url.category][url.srcUrl].sequence = AllocSequence();
                    hashImageObject[url.category][url.srcUrl].width = url.width;
                    hashImageObject[url.category][url.srcUrl].height = url.height;
                    hashImageObject[url.category][url.srcUrl].index = url.index;
                    hashImageObject[url.category][url.srcUrl].validCheck = true;
                }

                lock (CategoryInfoLock)
                {
                    // Throws KeyNotFoundException if url.category has no entry in
                    // CategoryInfoList.
                    CategoryInfoList[url.category].CurrentSize += url.filesize;
                }
            }

            // OnTimedEvent reads the flag under the same lock, and CbSaveList's job clears it
            // after copying the map.
            lock (flagDirtyLock)
            {
                if (flagDirty == false)
                {
                    // Schedule out
                    flagDirty = true;
                }
            }
        }

        /// <summary>
        /// Called from OnTimedEvent while flagDirtyLock is held, so it only queues the job, which
        /// takes the locks itself on FSLazyThread.
        /// </summary>
        private void CbSaveList()
        {
            lock (objList) {
                // flagDirty stays true until the job runs, so each 5-second tick may queue another
                // job; the eventList count lets only the last queued one write.
                eventList++;
            }
            FSLazyThread.RegisterJob(delegate(object oo) {
                int cur = 0;
                lock (objList) {
                    eventList--;
                    cur = eventList;
                }
                if (cur!=0)
                    return;

                Dictionary<string, Dictionary<string, ImageObject>> clone =
                    new Dictionary<string, Dictionary<string, ImageObject>>();

                using (new CheckTime("SaveFile"))
                {
                    //Clone hashImageObject by call by value
                    lock (tsLock)
                    {
                        // Only the dictionaries are copied; ImageObject instances are shared with
                        // hashImageObject, so the write serializes the live objects but does not
                        // hold tsLock while the file is written.
                        foreach (var item in hashImageObject)
                        {
                            Dictionary<string, ImageObject> temp =
                                new Dictionary<string, ImageObject>(item.Value);
                            clone.Add(item.Key, temp);
                        }
                    }
                    lock (flagDirtyLock)
                    {
                        // Cleared after the copy, so a Save arriving later marks the list dirty
                        // again and is written on a following tick.
                        flagDirty = false;
                    }
                    SaveInStorage(clone);
                }
                // After each write, categories over their MaxSize are trimmed, unless the total
                // size is UNLIMITED.
                if (initData.MaxSize==FSDownloadManager.UNLIMITED) {
                    return;
                }
                using (new CheckTime("RemoveOldImage"))
                {
                    RemoveOldImage();
                }
                
            }, "FSDownloadManagerST.CbSaveList");
        }

        // Be CAUTION to CALL, which is not synchronized
        private void SaveInStorage(Dictionary<string, Dictionary<string, ImageObject>> dic)
        {
            // Writes the whole map as indented JSON, replacing the previous list; errors are
            // logged and the in-memory map is left as it was.
            FSLogger.DebugC("SaveInStorage");
            try
            {
                using (FSStreamWriter writer = new FSStreamWriter(NEW_FILE_FILES))
                {
                    var json = JsonSerializer.Serialize(dic, new JsonSerializerOptions() { WriteIndented = true });

                    writer.WriteLine(json);
                }
            }
            catch (IOException e)
            {
                FSLogger.Error(e);
            }
            catch (UnauthorizedAccessException e)
            {
                FSLogger.Error(e);
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
        }

        /// <summary>
        /// Reconciles the map with the disk and recomputes each category's CurrentSize from the
        /// lengths of the files found.
        /// </summary>
        private void CalculateTotalSumOfImages()
        {
            Dictionary<string, Dictionary<string, ImageObject>> clone =
                    new Dictionary<string, Dictionary<string, ImageObject>>();

            //Clone hashImageObject by call by value
            lock (tsLock)
            {
                foreach (var item in hashImageObject)
                {
                    Dictionary<string, ImageObject> temp =
                        new Dictionary<string, ImageObject>(item.Value);
                    clone.Add(item.Key, temp);
                }
            }
            try
            {
                // remove unnecessary id which doesn't have actual path
                foreach (var item in clone)
                {
                    // Several source URLs can point at the same file path, so this path-to-URL map
                    // lets one check mark or drop all of them together.
                    var uriToId = new Dictionary<string, List<string>>();
                    foreach (var entry in item.Value)
                    {
                        if (!uriToId.ContainsKey(entry.Value.uri))
                        {
                            uriToId[entry.Value.uri] = new List<string>();
                        }

                        uriToId[entry.Value.uri].Add(entry.Key);
                    }

                    long sum = 0;
                    foreach (var key in item.Value)
                    {
                        if (string.IsNullOrEmpty(key.Value.uri))
                            continue;
                        try
                        {
                            FileInfo fi = new FileInfo(key.Value.uri);
                            if (fi.Exists)
                            {
                                sum += fi.Length;

                                // A length matching the recorded size marks every URL sharing the
                                // file valid, sparing GetPath a stat; on a mismatch validCheck
                                // stays false, so GetPath checks again and drops the entry.
                                if (key.Value.size == fi.Length)
                                {
                                    lock (tsLock)
                                    {
                                        foreach (string id in uriToId[key.Value.uri])
                                            hashImageObject[item.Key][id].validCheck = true;
                                    }
                                }
                            }
                            else
                            {
                                // A missing file removes every URL using that path from the live
                                // map; later entries in the copy that share the path then remove
                                // nothing.
                                lock (tsLock)
                                {
                                    foreach (string id in uriToId[key.Value.uri])
                                    {
                                        hashImageObject[item.Key].Remove(id);
                                        FSLogger.ErrorC("%s1 is deleted", id);
                                    }
                                }
                            }
                        }
                        catch (Exception e)
                        {
                            FSLogger.ErrorC("%s1, %s2", key.Value.uri, e.Message);
                        }                        
                    }

                    lock(CategoryInfoLock)
                    {
                        if (CategoryInfoList.ContainsKey(item.Key))
                        {
                            // The total comes from the files found, not the recorded sizes, and is
                            // written only for categories with a budget entry.
                            CategoryInfoList[item.Key].CurrentSize = sum;
                        }
                    }
                }

                lock (CategoryInfoLock)
                {
                    foreach (var item in CategoryInfoList)
                    {
                        FSLogger.ErrorC("%s1, %d1, %d2", item.Value.MaxSize, item.Value.CurrentSize, item.Key);
                    }
                }
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
        }

        private static void ClearIndex()
        {
            // Removes only the counter file; the in-memory counters keep their values.
            FSLogger.ErrorC("ClearIndex");

            try {
                FSFile.Remove(FILE_INDEX);
            } catch (Exception e) {
                FSLogger.Exception(e);
            }
        }
         

        private static void ClearFiles()
        {
            // Removes the saved list and every category directory, then IMAGE_SUB_PATH, and
            // recreates the empty directories through CreateFolder. A failure on one category
            // stops the remaining categories, but IMAGE_SUB_PATH is still cleared.
            FSLogger.ErrorC("ClearFiles");
            try
            {
                FSFile.Remove(NEW_FILE_FILES);

                foreach (var item in initData.CategoryList)
                {
                    if (Directory.Exists(item.Key))
                    {
                        Directory.Delete(item.Key, true);
                    }
                }
            }
            catch (Exception e)
            {
                FSLogger.DebugC("Can't delete file. path: %s1", e.Message);
            }
            try
            {
                Directory.Delete(IMAGE_SUB_PATH, true);
            }
            catch (Exception e)
            {
                FSLogger.DebugC("Can't delete file. path: %s1", e.Message);
            }
            CreateFolder();
        }

        private string GetCategory(string srcUrl)
        {
            // Linear search over categories; returns the first one holding srcUrl, or null, which
            // GetPath and RemoveImage treat as not cached.
            FSLogger.DebugC("%s1", srcUrl);
            lock (tsLock)
            {
                foreach (var category in hashImageObject)
                {
                    if (category.Value.ContainsKey(srcUrl))
                    {
                        return category.Key;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Get the file path from download manager.
        /// If file is not existed in storage then download and notify by callback function listener
        /// If file is finised in download then listener is not called
        /// </summary>
        /// <param name="url"></param>
        /// <param name="requestNotify"></param>
        /// <returns>path of download image</returns>
        public string GetPath(string url, bool requestNotify)
        {
            // Same lookup as the three-argument form, with the dimensions discarded.
            int width, height;

            return GetPath(url, out width, out height);
        }

        /// <summary>
        /// Get the file path from download manager.
        /// If file is not existed in storage then download and notify by callback function listener
        /// If file is finised in download then listener is not called
        /// </summary>
        /// <param name="url"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <returns>path of download image</returns>
        public string GetPath(string url, out int width, out int height)
        {
            // Both dimensions stay -1 on every path that returns an empty string.
            height = width = -1;

            // Only strings starting with http are looked up, which also admits https; anything
            // else returns empty without touching the map.
            if (string.IsNullOrEmpty(url) || !url.StartsWith("http"))
            {
                //for local file, no more support
                FSLogger.DebugC("This is not HTTP URL : %s1", url);
                return string.Empty;
            }

            // Long URLs are logged by their last 100 characters.
            FSLogger.DebugC("%s1", url.Length > 100 ? url.Substring(url.Length - 100, 100) : url);
            string category = GetCategory(url);

            if (category == null)
            {
                FSLogger.DebugC("GetPath Fail");
                return string.Empty;
            }

            try
            {
                bool valid = false;
                string uri = "";
                // The lock is dropped between reading validCheck and checking the file, so the
                // disk access does not block other users of tsLock.
                lock (tsLock)
                {
                    valid = hashImageObject[category][url].validCheck;
                    uri = hashImageObject[category][url].uri;
                }

                if (valid == false) {
                    FSLogger.DebugC("GetFileInfo:: %s1", url);
                    FileInfo fi = new FileInfo(uri);
                    lock (tsLock)
                    {
                        // The outcome is kept in validCheck, so only the first lookup after
                        // loading pays for the stat. Example: 20480 bytes recorded and a
                        // 20480-byte file make valid true, and later hits skip the stat.
                        valid = hashImageObject[category][url].validCheck = fi.Exists && fi.Length == hashImageObject[category][url].size;
                    }
                }

                if (valid)
                {
                    lock (tsLock)
                    {
                        // A hit renews the stamp, making the entry the last candidate for
                        // eviction.
                        hashImageObject[category][url].sequence = AllocSequence();
                        width = hashImageObject[category][url].width;
                        height = hashImageObject[category][url].height;
                        return hashImageObject[category][url].uri;
                    }
                }
                else
                {
                    lock (tsLock) {
                        FSLogger.DebugC("GetPath Fail: %s1 not exists", 
                            hashImageObject[category][url].uri);
                        // A missing or resized file drops the entry, so the next
                        // RequestDownloadImage for the URL downloads it again.
                        hashImageObject[category].Remove(url);                        
                    }
                    return string.Empty;
                }
            }
            catch
            {
                // Any exception also drops the entry and returns empty.
                lock (tsLock)
                {
                    FSLogger.ErrorC("GetPath Exception: %s1", hashImageObject[category][url].uri);
                    hashImageObject[category].Remove(url);
                }
                return string.Empty;
            }
        }

        public List<string> GetDownloadedUrl(string category = null)
        {
            try
            {
                // Lists source URLs recorded under one category, defaulting to IMAGE_PATH. Returns
                // null for an unknown category or on error, and an empty list for a known but
                // empty one; entries are listed whether or not their files were validated.
                if (category == null)
                {
                    category = IMAGE_PATH;
                }

                FSLogger.DebugC("category : %s1", category);

                Dictionary<string, ImageObject> clone = null;
                // Create a new instance of hashImageObject to avoid call by reference
                lock (tsLock)
                {
                    if(!hashImageObject.ContainsKey(category))
                    {
                        FSLogger.DebugC("category is not in cache");
                        return null;
                    }
                    clone = new Dictionary<string, ImageObject>(hashImageObject[category]);
                }

                return new List<string>(clone.Keys);
            } catch(Exception e)
            {
                FSLogger.Error(e);
                return null;
            }
        }

        /// <summary>
        /// Request download the image
        /// </summary>
        /// <param name="url"></param>
        /// <param name="listener">will be called when download is done</param>
        /// <param name="autofilename"></param>
        /// <returns></returns>
        public bool RequestDownloadImage(FSDownloadManager.FSUrl url, FSListener listener, string autofilename = null, int height = 0, int pixelPerUnit = 0)
        {
            lock (listBufferLock)
            {
                // Always returns true; the outcome arrives through listener. At or above
                // DownloadableMax active downloads the request is buffered, high priority in
                // listBufferHigh and others in listBuffer, each at the front, and starts when a
                // running download finishes. Example: with DownloadableMax 3 and 3 active, a
                // fourth call is buffered.
                if (activityCount >= initData.DownloadableMax)
                {
                    FSLogger.DebugC("%s1 Add buffer", url.srcUrl);
                    if (url.priority == FSDownloadManager.Priority.High)
                    { //if priority is high, go straight and insert to the first of list
                        listBufferHigh.Insert(0, new DownloadBuffer(url, listener, autofilename, height, pixelPerUnit));
                    }
                    else
                    {
                        listBuffer.Insert(0, new DownloadBuffer(url, listener, autofilename, height, pixelPerUnit));
                    }
                    return true;
                }
            }
            // Below the limit, a URL already in flight only gets the listener attached; otherwise
            // DownloadImage starts it.
            if (CheckDownloading(url, listener) == false)
            {
                DownloadImage(url, listener, autofilename, height, pixelPerUnit);
            }

            return true;
        }


        private bool DownloadImage(FSDownloadManager.FSUrl url, FSListener listener, string autofilename, int height, int pixelPerUnit)
        {
            // Prepares url and hands it to FSFileDownloader with a ResultCallback. A cached file
            // with the requested height, or any height when height is 0, is passed on with its
            // path and orgSize; otherwise a new name is chosen and, when PreserveSize is set and
            // space is short, old images in the category are evicted first.
            FSLogger.DebugC("DownloadImage url : %s1, packageName:%s2", url.srcUrl, url.packageName);
            bool alreadyDownloaded = false;

            // Use image checking to prevent stored.
            int _, __;
            // The cached entry's height comes back in __ and is compared with the requested
            // height.
            string path = GetPath(url.srcUrl, out _, out __);
            if (string.IsNullOrEmpty(path) == false)
            {
                FSLogger.DebugC("Rechecking image");
                try
                {
                    if (new FileInfo(path).Exists)
                    {
                        // A cached image of another height is deleted so it is fetched again; its
                        // map entry stays until the new result replaces it through Save.
                        if (height != 0 && __ != height)
                        {
                            FSLogger.ErrorC("%s1 is removed", path);
                            File.Delete(path);
                            alreadyDownloaded = false;
                        }
                        else
                            alreadyDownloaded = true;
                    }
                }
                catch (Exception)
                {
                    FSLogger.DebugC("file '%s1' is not exist.", path);
                }
            }

            if (!alreadyDownloaded)
            {
                url.newUrl = true;
                //get size first for free space and if there is data should be removed print out
                long needSize = 0;
                // needSize is the number of bytes to free so that PreserveSize stays free after
                // this file; zero or less means there is room and no eviction happens.
                if (initData.PreserveSize != 0 && (needSize = GetNeedSize(url)) > 0) {
                    // If all cached images together hold fewer bytes than needSize, the request
                    // fails.
                    if (!IsMemoryAvailable(needSize)) {
                        // The result path gives back a slot, so the failed request takes one first.
                        lock (listBufferLock)
                        {
                            activityCount++;
                        }
                        // ret is supposed to be Fail cause exception
                        new ResultCallback(this, listener).OnFSResult(FSDLResult.Fail, url);
                        return false;
                    }
                    // Evicts the oldest entries of url.category until needSize bytes are freed.
                    RemoveOldImage(url, needSize);
                }
                if (autofilename == null)
                {
                    int index = AllocIndex();
                    if (initData.UseEnhance) {
                        url.filename = index.ToString() + ".jpg";
                    } else {
                        url.filename = index.ToString() + ".png";
                    }
                    url.index = index;
                }
                else
                {
                    // A caller-supplied name is used as both file name and full path, and no index
                    // is allocated, so url.index keeps whatever it held.
                    url.filename = autofilename;
                    url.fullfilename = autofilename;
                }

            }
            else
            {
                // For a cached image the downloader receives the existing path and the original
                // size.
                url.fullfilename = path;
                string category = GetCategory(url.srcUrl);
                lock (tsLock)
                {
                    url.filesize = hashImageObject[category][url.srcUrl].orgSize;
                }
            }
            lock (listBufferLock)
            {
                // The slot is counted only after all the early-return checks; a request that fails
                // the free-space check takes its slot there, and its result gives it back at once.
                activityCount++;
            }
            FSLogger.DebugC("RequestDownloadImage src : %s1 / %s2", url.srcUrl, path);
            fileDownloader.DownloadInBackground(url, new ResultCallback(this, listener), height, pixelPerUnit);
            return true;
        }

        private long GetNeedSize(FSDownloadManager.FSUrl url)
        {
            // Example: PreserveSize 100 MB, 80 MB free on the drive holding url.category, and
            // url.maxFileSize 0 so MaxFileSize 5 MB applies: 100 - 80 + 5 gives 25 MB to free.
            DriveInfo df = new DriveInfo(url.category);
            //do not implement updateCheck inside yet(meaning image already exist but should be update)
            //(initData.PreserveSize- freespace) + ((huge image size < maxfilesize)? huge image size : maxfilesize)
            long needSize = initData.PreserveSize - df.AvailableFreeSpace + (url.maxFileSize > 0 ? url.maxFileSize : initData.MaxFileSize);
            FSLogger.DebugC("FreeSpace%d1, Preserve%d2, MaxFileSize %d3", df.AvailableFreeSpace, initData.PreserveSize, url.maxFileSize);
            return needSize;
        }

        private bool IsMemoryAvailable(long needSize)
        {
            // Compares needSize with the bytes held by the cache across all categories, not with
            // free disk space; with 30 MB cached and 25 MB needed it returns true.
            long total_size = 0;

            lock (CategoryInfoLock)
            {
                foreach (var item in CategoryInfoList)
                {
                    total_size += item.Value.CurrentSize;
                }
            }
            FSLogger.DebugC("NeedSize:%d1, TotalSize:%d2", needSize, total_size);
            return (total_size >= needSize) ? true : false;
        }

        public bool RemoveImage(string srcUrl, string category)
        {
            // Removes the map entry and deletes its file, looking up a null category with
            // GetCategory. The return value is true only when a file was deleted, while the
            // removal notice and dirty flag follow whether the entry existed: an entry whose file
            // is already gone is dropped, notified and saved, yet returns false.
            FSLogger.DebugC("RemoveImage   srcUrl: %s1", srcUrl);
            if(category == null)
            {
                category = GetCategory(srcUrl);
                if(category == null)
                {
                    return false;
                }
            }

            bool b = false;
            bool deleted = false;

            using (new CheckTime("RemoveImage"))
            {
                lock (tsLock)
                {
                    b = (hashImageObject.ContainsKey(category) && hashImageObject[category].ContainsKey(srcUrl));
                }

                if (b)
                {
                    ImageObject imgobj;
                    lock (tsLock)
                    {
                        imgobj = hashImageObject[category][srcUrl];
                        hashImageObject[category][srcUrl] = null;
                        hashImageObject[category].Remove(srcUrl);
                    }
                    FSLogger.DebugC("File remove :%s1", imgobj.uri);
                    try
                    {
                        FileInfo f = new FileInfo(imgobj.uri);
                        if (f.Exists)
                        {
                            lock (CategoryInfoLock)
                            {
                                // The total drops by the file's length on disk, read before
                                // deletion.
                                CategoryInfoList[category].CurrentSize -= f.Length;
                            }
                            f.Delete();
                            deleted = true;
                        }
                    }
                    catch (Exception e)
                    {
                        FSLogger.ErrorC("MESSAGE:%s1", e.Message);
                        // A failed stat or delete suppresses the removal notice and the list save,
                        // though the entry is already out of the map.
                        b = false;
                    }
                }
                else
                {
                    FSLogger.DebugC("File not found:%s1", srcUrl);
                }
            }

            if (b) {
                // Handlers are notified from the event queue, after this method returns.
                FSEventManager.Send(delegate(FSEventManager.Object o) {
                    NotifyRemove(srcUrl);
                }, null, FSEventManager.Priority.Low, "RemoveImage");
                                
                lock (flagDirtyLock)
                {
                    if (flagDirty == false)
                    {
                        // Schedule out
                        flagDirty = true;
                    }
                }
            }
            return deleted;
        }

        public bool Cancel(string srcUrl)
        {
            // Only requests still waiting in listBuffer or listBufferHigh are removed; a download
            // already handed to FSFileDownloader, and listeners merged into it, are not affected.
            // Each removed request's listener gets Cancel after the lock is released. Always
            // returns true.
            List<DownloadBuffer> listBufferTemp = new List<DownloadBuffer>();

            //remove from processing list
            lock (listBufferLock)
            {
                foreach (DownloadBuffer item in listBuffer)
                {
                    if (item.url.srcUrl == srcUrl)
                        listBufferTemp.Add(item);
                }
                listBuffer.RemoveAll(item => item.url.srcUrl == srcUrl);

                foreach (DownloadBuffer item in listBufferHigh)
                {
                    if (item.url.srcUrl == srcUrl)
                        listBufferTemp.Add(item);
                }
                listBufferHigh.RemoveAll(item => item.url.srcUrl == srcUrl);
            }

            //call listener cancel as result
            foreach (DownloadBuffer item in listBufferTemp)
            {
                FSLogger.DebugC("Cancel %s1", item.url.srcUrl);
                item.listener.Invoke(FSDLResult.Cancel, item.url);
            }
            return true;
        }

        public void Clear()
        {
            // Deletes the counter file, the saved list and all cache directories, then recreates
            // the directories.
            FSLogger.ErrorC("");
            ClearIndex();
            ClearFiles();
        }

        public string DebugInfo(ref StreamWriter writer)
        {
            // Writes a text dump: file names and sizes with a total for IMAGE_PATH, INDEX_PATH and
            // two fixed share directories, then a walk of the share tree, then the saved JSON
            // list.
            writer.WriteLine("# DownloadManager");
            writer.WriteLine("--" + IMAGE_PATH);
            long all = 0L;
            string[] rootFiles = Directory.GetFiles(IMAGE_PATH, "*");
            foreach (String fileFullPath in rootFiles) {
                FileInfo fi = new FileInfo(fileFullPath);
                writer.WriteLine(string.Format("{0}:{1}", fi.Name, fi.Length));
                all += fi.Length;
            }
            writer.WriteLine(string.Format("SIZE:{0}", all));
            writer.WriteLine("--" + INDEX_PATH);
            all = 0L;
            rootFiles = Directory.GetFiles(INDEX_PATH, "*");
            foreach (String fileFullPath in rootFiles) {
                FileInfo fi = new FileInfo(fileFullPath);
                writer.WriteLine(string.Format("{0}:{1}", fi.Name, fi.Length));
                all += fi.Length;
            }
            writer.WriteLine(string.Format("SIZE:{0}", all));
            writer.WriteLine("--/home/owner/share-----");
            rootFiles = Directory.GetFiles("/home/owner/share/", "*");
            all = 0L;
            foreach (String fileFullPath in rootFiles) {
                FileInfo fi = new FileInfo(fileFullPath);
                writer.WriteLine(string.Format("{0}:{1}", fi.Name, fi.Length));
                all += fi.Length;
            }
            writer.WriteLine(string.Format("SIZE:{0}", all));

            writer.WriteLine("--/opt/usr/home/owner/share/voltapps/firstscreen_data/edenRecommendedAssist-----");
            rootFiles = Directory.GetFiles("/opt/usr/home/owner/share/voltapps/firstscreen_data/edenRecommendedAssist/", "*");
            all = 0L;
            foreach (String fileFullPath in rootFiles) {
                FileInfo fi = new FileInfo(fileFullPath);
                writer.WriteLine(string.Format("{0}:{1}", fi.Name, fi.Length));
                all += fi.Length;
            }
            writer.WriteLine(string.Format("SIZE:{0}", all));

            try {
                writer.WriteLine("--DIR_RECUR------");
                var dirStack = new List<string>();
                string[] folders = Directory.GetDirectories("/home/owner/share/");
                foreach (String fileFullPath in folders) {
                    dirStack.Add(fileFullPath);
                }
                all = 0;
                // dirStack is used as a queue: the head is taken and its subdirectories appended,
                // so directories are visited level by level.
                while (dirStack.Count>0) {
                    string current = dirStack[0];
                    writer.WriteLine(current+"\n");
                    rootFiles = Directory.GetFiles(current, "*");
                    foreach (String fileFullPath in rootFiles) {
                        FileInfo fi = new FileInfo(fileFullPath);
                        writer.WriteLine(string.Format("{0}:{1}", fileFullPath, fi.Length));
                        all += fi.Length;
                    }
                    dirStack.RemoveAt(0);
                    folders = Directory.GetDirectories(current);
                    if (folders.Length>0) {
                        foreach (String fileFullPath in folders) {
                            dirStack.Add(fileFullPath);
                        }
                    }
                }
                writer.WriteLine(string.Format("SIZE:{0}", all));
                writer.WriteLine("-----------------");
            } catch (Exception e) {
                FSLogger.DebugC("ERROR :%s1", e.Message);
            }

            try {
                using (FSStreamReader reader = new FSStreamReader(NEW_FILE_FILES)) {
                    writer.WriteLine(reader.ReadToEnd());
                }
            } catch (Exception e) {
                FSLogger.DebugC("ERROR :%s1", e.Message);
            }
            writer.WriteLine("-----------------");
            return null;
        }

        private void RemoveOldImage(FSDownloadManager.FSUrl url = null, long needSize = 0)
        {
            // Evicts entries with the smallest stamps. Without url, called after each list write,
            // every category at or above its MaxSize is trimmed until it drops below it. With url,
            // called before a download, only url.category is trimmed, until needSize bytes are
            // freed, even when it is under MaxSize. Categories with an UNLIMITED MaxSize are
            // skipped.
            Dictionary<string, Dictionary<string, ImageObject>> clone =
                    new Dictionary<string, Dictionary<string, ImageObject>>();

            //Clone first
            lock (tsLock)
            {
                if (url == null)
                {
                    foreach (var category in hashImageObject)
                    {
                        Dictionary<string, ImageObject> clonecategory = 
                            new Dictionary<string, ImageObject>(category.Value);
                        clone.Add(category.Key, clonecategory);
                    }
                }
                else if (hashImageObject.ContainsKey(url.category))
                {
                    // A category with no entries in the index has nothing to evict, so the
                    // download goes ahead without eviction.
                    clone.Add(url.category, new Dictionary<string, ImageObject>(hashImageObject[url.category]));
                }
            }

            // Partial or total caching,
            long free_memory = 0;
            foreach (var item in clone) {
                long fullSize = 0;
                int maxSize = 0;

                lock (CategoryInfoLock)
                {
                    fullSize = CategoryInfoList[item.Key].CurrentSize;
                    maxSize = CategoryInfoList[item.Key].MaxSize;
                }

                FSLogger.DebugC("%s1, %d1 / %d2",
                    item.Key, fullSize, maxSize);
                
                if (maxSize == FSDownloadManager.UNLIMITED)
                    continue;

                if (fullSize < maxSize && url == null)
                    continue;

                var sortedclone = new List<ImageObject>();

                foreach (var element in item.Value) {                    
                    // Entries are shared with hashImageObject, so key is written on the live
                    // objects and is saved with the list.
                    element.Value.key = element.Key;
                    sortedclone.Add(element.Value);                    
                }

                // Ascending stamps, oldest first. Example: MaxSize 100 MB, total 120 MB, stamps 3
                // (10 MB), 7 (15 MB) and 12 (5 MB): stamp 3 goes, leaving 110, then stamp 7,
                // leaving 95, under 100, so eviction stops.
                sortedclone.Sort(delegate(ImageObject a, ImageObject b){
                    if (a.sequence < b.sequence) {
                        return -1;
                    } else if (a.sequence > b.sequence) {
                        return 1;
                    } else
                        return 0;
                });

                try {
                    foreach (var element in sortedclone) {
                        FSLogger.DebugC("Current Status - %s1, %d1 / %s2 / %s3/ %d2/ current size :%d3 ",
                            item.Key, 
                            element.sequence,
                            element.size, fullSize, element.key, element.uri);
                        // Only a file actually deleted counts towards the freed bytes, and the
                        // recorded size, not the disk length, is subtracted here.
                        if (RemoveImage(element.key, item.Key))
                        {
                            fullSize -= element.size;
                            free_memory += element.size;
                            // Stamp 0 marks an entry only loaded from the previous run, so the
                            // flag is raised only when an image stored or used in this run has to
                            // go.
                            if (deleteStarted == false && element.sequence > 0 && FSSystemProperty.IsEdenProfile && item.Key == IMAGE_PATH)
                            {
                                deleteStarted = true;
                                FSConfigAdapter.GetInstance().SetConfigInt(FSConfigAdapter.IntKey.FsdmMemoryFull, 1);
                            }
                        }
                        if (url != null)
                        {
                            FSLogger.DebugC("%d1 / %d2", free_memory, needSize);
                            // Enough room for the pending download; clone holds only url.category
                            // in this mode.
                            if (free_memory >= needSize)
                            {
                                return;
                            }
                        }
                        else if (fullSize < maxSize)
                        {
                            // This return ends the whole method, so categories after this one in
                            // clone wait for the next list write.
                            return;
                        }
                    }
                } catch (Exception e) {
                    FSLogger.Error(e);
                }
            }
        }

        #endregion Private Methods


        /*********************************************************************
         *
         *  Event Methods
         *
         *********************************************************************/
        #region Event Methods

        //do saving file every 5 sec if needed
        private void OnTimedEvent(Object sender, ElapsedEventArgs e)
        {
            lock (flagDirtyLock)
            {
                // Checks flagDirty under its lock and queues a write only when something changed
                // since the last copy.
                if (flagDirty)
                {
                    CbSaveList();
                }
            }
        }

        private void OnTimer(Object sender, ElapsedEventArgs e)
        {
            // The sweep runs on FSParallelThread so the timer thread is not held by directory
            // listings.
            FSParallelThread.Task(delegate (object o) {
                try {
                    using (new CheckTime("FSDownloadManager::RemoveUnnecessaryImage"))
                    {
                        RemoveUnnecessaryImage();
                    }
                } catch (Exception ex) {
                    FSLogger.Exception(ex);
                }
                return null; }, null, false, 5000);
            
            // Stopping the timer makes this sweep run once, five minutes after construction.
            timer.Stop();
        }

        #endregion Event Methods

        /// <summary>
        /// Deletes files in category directories that no map entry points to, such as a file whose
        /// entry GetPath dropped for a size mismatch.
        /// </summary>
        private void RemoveUnnecessaryImage() {
            Dictionary<string, Dictionary<string, ImageObject>> clone =
                    new Dictionary<string, Dictionary<string, ImageObject>>();

            //Clone first
            lock (tsLock)
            {
                foreach (var category in hashImageObject)
                {
                    Dictionary<string, ImageObject> clonecategory = 
                        new Dictionary<string, ImageObject>(category.Value);
                    clone.Add(category.Key, clonecategory);
                }
            }
            // Filled across all categories as the loop goes, so a path named by an entry in this
            // category or an earlier one is kept.
            Dictionary<string, string> uriToId = new Dictionary<string, string>();
            foreach (var category in clone) {
                foreach (var element in category.Value) {
                    if (uriToId.ContainsKey(element.Value.uri)==false) {
                        uriToId.Add(element.Value.uri, element.Key);
                    }
                }
                try
                {
                    // Matching is by exact path string: a file is kept only if some entry's uri
                    // equals the path as Directory.GetFiles returns it.
                    string[] files = Directory.GetFiles(category.Key, "*");
                    foreach (var path in files)
                    {
                        bool isNowDownloading = false;
                        string id;
                        lock (downloadingLock)
                        {
                            isNowDownloading = uriToId.TryGetValue(path, out id) && downloading.ContainsKey(id);
                        }
                        if (uriToId.ContainsKey(path) == false && isNowDownloading == false)
                        {
                            FileInfo fi = new FileInfo(path);
                            if (fi.Exists)
                            {
                                fi.Delete();
                                FSLogger.ErrorC("Delete Image : %s1", path);
                            }
                        }
                    }
                } catch (Exception e) {
                    FSLogger.Error(e);
                }
            }
        }

        /// <summary>
        /// This function just write down life of item.
        /// If do nothing and move on, it will be deleted
        /// </summary>
        /// <param name="url"></param>
        /// <param name="listener"></param>
        /// <returns></returns>
        private bool CheckDownloading(FSDownloadManager.FSUrl url, FSListener listener)
        {

            // Returns true when the request was merged into a download already in flight, so the
            // caller must not start it; false means the caller starts it. When url.maxFileSize
            // exceeds MaxFileSize and CheckFailcase returns true, the URL is started without being
            // recorded in downloading.
            if (url.maxFileSize > initData.MaxFileSize && fileDownloader.CheckFailcase(url))
            {
                FSLogger.DebugC("RequestDownloadImage, size: %d1 > %d2,  url: %s1", url.maxFileSize, initData.MaxFileSize, url.srcUrl);
                return false;
            }
            lock (downloadingLock) {
                if (downloading.ContainsKey(url.srcUrl)) {
                    FSLogger.DebugC("STEP1");
                    // A null value means the first request is running alone; the list is created
                    // for the second one. Example: three requests for one URL give a null entry,
                    // then a list of one, then a list of two, and CbResult calls those two
                    // listeners after the first request's own.
                    if (downloading[url.srcUrl]==null) {
                        downloading[url.srcUrl] = new List<RequestInfo>();
                        downloading[url.srcUrl].Add(new RequestInfo(url, listener));
                    } else {
                        downloading[url.srcUrl].Add(new RequestInfo(url, listener));
                    }

                    FSLogger.DebugC("RequestDownloadImage same image:%s1", url.srcUrl);
                    return true;
                }
                // The first request records the URL with no list; its own listener travels in its
                // ResultCallback instead.
                downloading.Add(url.srcUrl, null);
            }
            FSLogger.DebugC("CheckDownloading return false :%s1", url.srcUrl);
            return false;
        }
    }
}
#pragma warning restore 1591
