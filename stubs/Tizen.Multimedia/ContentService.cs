// Stand-in for the TV's content service framework (Tizen.TV.Multimedia.ContentService: content agents, storages,
// thumbnails, batch copy/delete). It browses a real folder: the media root named by the setting TV_MEDIA_ROOT
// (default: the folder "media" beside the program), which is the one USB storage of this machine. Files are typed
// by extension (the extension lists a request sends, else the usual lists), folders are listed, file sizes and
// dates are the real ones, and a batch delete or copy deletes or copies the real files. Answers come on a worker
// thread, as the service's callbacks do. No media is decoded: a thumbnail of a picture is a copy of the picture.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text.Json.Nodes;
using System.Threading;
using System.Threading.Tasks;

namespace Tizen.TV.Multimedia.ContentService
{
    public enum ErrorCode
    {
        None = 0,
        NoSuchFile = -2,
        InvalidParameter = -22,
        InvalidOperation = -38,
        NotSupported = -95,
    }

    /// <summary>Events of list requests and batch processes (the share events carry the numbers the apps compare).</summary>
    public enum EventType
    {
        RequestListSuccess = 1,
        SEF_CSF_EVENT_REQUEST_LIST_SUCCESS = RequestListSuccess,
        RequestListFail = 2,
        SEF_CSF_EVENT_REQUEST_LIST_FAIL = RequestListFail,
        RequestListCancel = 3,
        SEF_CSF_EVENT_REQUEST_LIST_CANCEL = RequestListCancel,
        RequestPartialUpdate = 4,
        AuthTokenFail = 5,
        ShareFail = 14,
        ShareOneFileFinished = 18,
        ShareAllFileFinished = 19,
        ShareProgress = 20,
        ReFresh = 32,
        GetMetaDataSuccess = 34,
    }

    /// <summary>The service's media type numbers (MEDIA_TYPE of an item).</summary>
    public enum MediaType
    {
        Folder = 1, Image = 2, Video = 3, Music = 5, Record = 6, Group = 9, Uhd = 10, Scsa = 11,
        UpFolder = 13, Empty = 14, I360 = 15, V360 = 16, M3u = 17, Apk = 18, Doc = 19,
    }

    public enum ItemMediaType { ALL = 0, PHOTO = 1, VIDEO = 2, MUSIC = 3, PVR = 4, SCALABLE_VIDEO = 5 }

    public enum Orientation { None = 0 }

    public enum ExtendDevType { }

    public enum DevType { Net = 0 }

    public enum ProcessorType { Copy = 0, Delete = 1 }

    /// <summary>Closed while an edit is running; the value is kept as set.</summary>
    public enum Navigation { Open = 0, Close = 1 }

    public enum StopType { Cancel = 0, Suspend = 1 }

    public enum PageOrder { ASC = 0, FileName = 1, FLUX_PAGE_ORDER_ITEM_INDEX_INC = ASC }

    public enum StorageDeviceType { External = 0, Rpd = 1 }

    public enum StorageEvent { Attached = 1, Detached = 2 }

    public enum StorageClass { Usb = 0, Ptp = 1 }

    public enum AsfServiceConnectorState { Disconnected = 0, Connected = 1 }

    public enum ThumbnailResultType { Thumbnail = 0, Done = 1, Folder_Thumb = 2 }

    public enum ContentChangedEventType { }

    public class ContentChangedEventArgs : EventArgs { }

    public struct AgentHandle
    {
        internal IntPtr Value;
        public override string ToString() => Value.ToString();
    }

    public struct ShareHandle
    {
        internal IntPtr Value;
        public static explicit operator ShareHandle(IntPtr value) => new ShareHandle { Value = value };
        public override string ToString() => Value.ToString();
    }

    public struct FolderThumbHandle
    {
        internal IntPtr Value;
        public static explicit operator FolderThumbHandle(IntPtr value) => new FolderThumbHandle { Value = value };
        public override string ToString() => Value.ToString();
    }

    public struct StorageHandle
    {
        internal string MountPath;
    }

    public delegate bool ListCompleteCB(IntPtr pUserData, AgentHandle agent, EventType eventtype, int nHandle, string szData);
    public delegate bool ShareNetCompleteCB(IntPtr pUserData, ShareHandle share, EventType eventtype, IntPtr pShareStatus);
    public delegate void StoragesNotificationCB(IntPtr userData, StorageEvent eventtype, ref StorageHandle storages);
    public delegate bool FolderThumbCB(IntPtr pUserData, FolderThumbHandle handle, string szData);
    public delegate bool RequestThumbnailCB(ThumbnailResult result);
    public delegate void AsfServiceConnectedCB(AsfServiceConnectorState state, IntPtr userData);

    public class GeneralParam
    {
        public string SourceName { get; set; }
        public string ModelName { get; set; }
        public string ScanPath { get; set; }
        public string ContentType { get; set; }
        public string SortCategory { get; set; }
        public string Preparedata { get; set; }
        public bool IsUHDMeta { get; set; }
        public string FolderId { get; set; }
        public int BusValue { get; set; }
        public int DeviceValue { get; set; }
        public bool IsPartial { get; set; }
        /// <summary>JSON: param_media_extension_image/video/music/pvr/uhd/scsa/doc/apk, each a list of extensions.</summary>
        public string Extension { get; set; }
        public bool IsFreshData { get; set; }
    }

    /// <summary>
    /// Which entries a page holds (bits of Mask): 2 folders, 4 files, 8 the groups instead of the items, 32 an
    /// up-folder entry first, 64 only the selected items, 128 items in group order. Column, row and padding are kept.
    /// </summary>
    public class PageParam
    {
        public int Mask { get; set; } = 6;
        public int Column { get; set; }
        public int Row { get; set; }
        public bool NeedPadding { get; set; }
        public int GroupIndex { get; set; } = -1;
        public PageOrder Order { get; set; }
    }

    public class ShareParam
    {
        public DevType SourceDevType { get; set; }
        public string DestDevPath { get; set; }
    }

    public class ShareUserDataParam
    {
        public ShareNetCompleteCB ShareCB { get; set; }
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct ShareStatusInfo
    {
        public ulong ulTotalFileCount;
        public ulong ulDoneFileCount;
        [MarshalAs(UnmanagedType.LPStr)]
        public string strCurrentFileName;
        public long llCurFileSize;
        public long llSuccessFileSize;
        public long llProgressedFileSize;
        public long llTotalFileSize;
    }

    public class ThumbnailResult
    {
        public List<string> Save_path { get; set; }
        public int UserData { get; set; }
        public ThumbnailResultType Thumb_error_code { get; set; }
    }

    /// <summary>The media root: the folder TV_MEDIA_ROOT names, else "media" beside the program.</summary>
    internal static class MediaRoot
    {
        internal const string StorageId = "usb-standin-1";

        internal static string Path
        {
            get
            {
                string root = Environment.GetEnvironmentVariable("TV_MEDIA_ROOT");
                if (string.IsNullOrEmpty(root))
                {
                    root = global::System.IO.Path.Combine(AppContext.BaseDirectory, "media");
                }
                return global::System.IO.Path.GetFullPath(root).TrimEnd('/');
            }
        }

        internal static bool Contains(string path) =>
            !string.IsNullOrEmpty(path) && (global::System.IO.Path.GetFullPath(path).TrimEnd('/') + "/").StartsWith(Path + "/", StringComparison.Ordinal);
    }

    /// <summary>Media type by extension: the lists a request sends, else these.</summary>
    internal class ExtensionMap
    {
        private static readonly (string key, MediaType type, string[] defaults)[] Lists =
        {
            ("param_media_extension_image", MediaType.Image, new[] { "jpg", "jpeg", "mpo", "bmp", "png", "heic" }),
            ("param_media_extension_video", MediaType.Video, new[] { "avi", "mpg", "mpeg", "mp4", "vob", "ts", "trp", "tp", "mkv", "wmv", "asf", "3gp", "flv", "m2ts", "mov", "mts", "webm", "rmvb", "rm" }),
            ("param_media_extension_uhd", MediaType.Uhd, new[] { "um4", "sum4" }),
            ("param_media_extension_scsa", MediaType.Scsa, new[] { "scsa", "uvu", "uva", "uvp", "smp", "svp", "dmp" }),
            ("param_media_extension_pvr", MediaType.Record, new[] { "srf" }),
            ("param_media_extension_music", MediaType.Music, new[] { "aac", "aif", "aiff", "midi", "ape", "flac", "m4a", "mid", "mp3", "mpa", "ogg", "wav", "wma" }),
            ("param_media_extension_doc", MediaType.Doc, new[] { "doc", "docx", "dot", "dotx", "wps", "wpt", "ppt", "pptx", "pot", "potx", "pps", "dps", "dpt", "xls", "xlt", "xlsx", "xltx", "et", "ett", "pdf" }),
            ("param_media_extension_apk", MediaType.Apk, new[] { "apk" }),
        };

        private readonly List<(MediaType type, HashSet<string> exts)> order = new List<(MediaType, HashSet<string>)>();

        internal ExtensionMap(string extensionJson, bool musicFirst)
        {
            JsonObject json = null;
            try
            {
                json = string.IsNullOrEmpty(extensionJson) ? null : JsonNode.Parse(extensionJson) as JsonObject;
            }
            catch (Exception)
            {
                json = null;
            }
            foreach (var (key, type, defaults) in Lists)
            {
                IEnumerable<string> exts = defaults;
                if (json != null)
                {
                    // A request that sends extension lists gets only the types it lists.
                    exts = (json[key] as JsonArray)?.Select(e => e?.ToString()) ?? Enumerable.Empty<string>();
                }
                var set = new HashSet<string>(exts.Where(e => !string.IsNullOrEmpty(e)).Select(e => e.TrimStart('.')), StringComparer.OrdinalIgnoreCase);
                if (musicFirst && type == MediaType.Music)
                {
                    order.Insert(0, (type, set));
                }
                else
                {
                    order.Add((type, set));
                }
            }
        }

        internal MediaType? TypeOf(string path)
        {
            string ext = global::System.IO.Path.GetExtension(path).TrimStart('.');
            foreach (var (type, exts) in order)
            {
                if (exts.Contains(ext))
                {
                    return type;
                }
            }
            return null;
        }
    }

    internal class Entry
    {
        internal MediaType Type;
        internal string Path;
        internal string Name;
        internal long Size;
        internal DateTime Modified;
        internal int GroupCount;

        internal string Id => Ids.Of(Path ?? Name);

        internal static readonly Dictionary<string, int> PlayedCounts = new Dictionary<string, int>();

        internal JsonObject ToJson()
        {
            var json = new JsonObject();
            json["MEDIA_TYPE"] = (int)Type;
            json["DISPLAY_NAME"] = Name;
            if (Type == MediaType.Group)
            {
                json["GROUP_ITEM_COUNT"] = GroupCount;
                return json;
            }
            string title = Type == MediaType.Folder || Type == MediaType.UpFolder ? Name : global::System.IO.Path.GetFileNameWithoutExtension(Name);
            long seconds = new DateTimeOffset(Modified).ToUnixTimeSeconds();
            int played;
            lock (PlayedCounts)
            {
                PlayedCounts.TryGetValue(Path ?? "", out played);
            }
            json["TITLE"] = title;
            json["FILE_PATH"] = Path ?? "";
            json["ID_CSF"] = Id;
            json["FORMAT"] = global::System.IO.Path.GetExtension(Name).TrimStart('.').ToUpperInvariant();
            json["MIME_TYPE"] = "";
            json["SIZE"] = Size;
            json["MODIFIED_TIME"] = seconds;
            json["MODIFIED_MONTH"] = Modified.ToString("yyyy.MM");
            json["DATE_TAKEN"] = seconds;
            json["PLAYED_COUNT"] = played;
            json["DURATION"] = 0;
            json["WIDTH"] = 0;
            json["HEIGHT"] = 0;
            json["STITCH_TYPE"] = 0;
            json["IS_DRM"] = false;
            json["THUMBNAIL_PATH"] = "";
            json["ALBUM"] = "";
            json["ARTIST"] = "";
            json["GENRE"] = "";
            if (Type == MediaType.Record)
            {
                json["PROGRAM_TITLE"] = title;
                json["START_TIME"] = seconds;
                json["IS_LOCAL_RECORD"] = true;
                json["HAS_AUDIO_ONLY"] = false;
                json["PLAY_COUNT"] = played;
                json["CHANNEL_NAME"] = "";
                json["CHANNEL_NUM"] = "";
                // No channel is known here (type unknown, -1); a recording's date is the day (yyyyMMdd).
                json["CHANNEL_TYPE"] = -1;
                json["INCOMPLETE_REASON"] = "None";
                json["MODIFIED_MONTH"] = Modified.ToString("yyyyMMdd");
            }
            return json;
        }
    }

    internal static class Ids
    {
        /// <summary>A stable id of a path (FNV-1a, 64 bits, as hex): the same file keeps its id between runs.</summary>
        internal static string Of(string text)
        {
            ulong hash = 14695981039346656037UL;
            foreach (char c in text ?? "")
            {
                hash ^= c;
                hash *= 1099511628211UL;
            }
            return hash.ToString("x16");
        }
    }

    /// <summary>One content list: a request fills it, the page style chooses the view of it, the cursor reads from that view.</summary>
    public class ContentAgent
    {
        private static int nextHandle = 1;
        private readonly AgentHandle handle = new AgentHandle { Value = new IntPtr(Interlocked.Increment(ref nextHandle)) };
        private readonly object sync = new object();
        private readonly HashSet<string> selected = new HashSet<string>();
        private readonly List<IntPtr> statusBlocks = new List<IntPtr>();
        private List<Entry> entries = new List<Entry>();
        private List<Entry> groups = new List<Entry>();
        private List<Entry> view = new List<Entry>();
        private PageParam page = new PageParam();
        private string scanPath;
        private int generation;
        private int cursor;
        private volatile bool stopBatch;

        public Navigation Navigation { get; set; } = Navigation.Open;

        public int ItemCount
        {
            get { lock (sync) { return view.Count; } }
        }

        public MediaType Mediatype => Current()?.Type ?? MediaType.Empty;

        public ulong Size => (ulong)Math.Max(0, Current()?.Size ?? 0);

        public int PlayedCount
        {
            get
            {
                string path = Current()?.Path ?? "";
                lock (Entry.PlayedCounts)
                {
                    return Entry.PlayedCounts.TryGetValue(path, out int count) ? count : 0;
                }
            }
            set
            {
                Entry entry = Current();
                if (entry?.Path != null)
                {
                    lock (Entry.PlayedCounts)
                    {
                        Entry.PlayedCounts[entry.Path] = value;
                    }
                }
            }
        }

        public static ErrorCode GetStorageID(string mountPath, ref string storageId)
        {
            if (string.IsNullOrEmpty(mountPath) || !MediaRoot.Contains(mountPath))
            {
                return ErrorCode.InvalidParameter;
            }
            storageId = MediaRoot.StorageId;
            return ErrorCode.None;
        }

        /// <summary>Lists the scan path on a worker thread and answers the callback with success, or fail when the folder is missing.</summary>
        public ErrorCode RequestList(GeneralParam param, ListCompleteCB callback, IntPtr userData)
        {
            if (param == null || callback == null)
            {
                return ErrorCode.InvalidParameter;
            }
            int requestGeneration;
            lock (sync)
            {
                requestGeneration = ++generation;
            }
            Task.Run(() =>
            {
                List<Entry> list = null;
                try
                {
                    list = Scan(param);
                }
                catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
                {
                    list = null;
                }
                lock (sync)
                {
                    if (requestGeneration != generation)
                    {
                        return; // disconnected or replaced meanwhile
                    }
                    scanPath = param.ScanPath;
                    entries = list ?? new List<Entry>();
                    groups = Group(entries, param.SortCategory);
                    selected.Clear();
                    BuildView();
                }
                callback(userData, handle, list != null ? EventType.RequestListSuccess : EventType.RequestListFail, 0, "");
            });
            return ErrorCode.None;
        }

        public ErrorCode Disconnect()
        {
            lock (sync)
            {
                generation++;
                entries = new List<Entry>();
                groups = new List<Entry>();
                selected.Clear();
                BuildView();
            }
            return ErrorCode.None;
        }

        public ErrorCode SetPageStyle(PageParam param)
        {
            if (param == null)
            {
                return ErrorCode.InvalidParameter;
            }
            lock (sync)
            {
                page = param;
                BuildView();
            }
            return ErrorCode.None;
        }

        public ErrorCode GetItemCountByType(MediaType type, ref int count)
        {
            lock (sync)
            {
                count = view.Count(e => e.Type == type);
            }
            return ErrorCode.None;
        }

        public ErrorCode GetItem(int index, bool needRefresh, ref string itemJson)
        {
            lock (sync)
            {
                if (index < 0 || index >= view.Count)
                {
                    return ErrorCode.InvalidParameter;
                }
                if (needRefresh)
                {
                    Refresh(view[index]);
                }
                itemJson = view[index].ToJson().ToJsonString();
            }
            return ErrorCode.None;
        }

        public ErrorCode MoveToIndex(int index)
        {
            lock (sync)
            {
                if (index < 0 || index >= view.Count)
                {
                    return ErrorCode.InvalidParameter;
                }
                cursor = index;
            }
            return ErrorCode.None;
        }

        public ErrorCode GetItemValue(string key, ref string value)
        {
            JsonNode node = Current()?.ToJson()[key ?? ""];
            if (node == null)
            {
                return ErrorCode.InvalidParameter;
            }
            value = node.ToString();
            return ErrorCode.None;
        }

        public ErrorCode GetItemValue(string key, ref int value)
        {
            string text = null;
            ErrorCode result = GetItemValue(key, ref text);
            if (result != ErrorCode.None)
            {
                return result;
            }
            if (!long.TryParse(text, out long number))
            {
                return ErrorCode.InvalidParameter;
            }
            value = (int)number;
            return ErrorCode.None;
        }

        public ErrorCode GetPageIndex(string contentId, ref int pageIndex)
        {
            lock (sync)
            {
                int index = view.FindIndex(e => e.Id == contentId);
                if (index < 0)
                {
                    return ErrorCode.InvalidParameter;
                }
                pageIndex = index;
            }
            return ErrorCode.None;
        }

        /// <summary>The play data of the list: a JSON array of the paths of its files, in list order.</summary>
        public ErrorCode PreparePlayData(ref string prepareData)
        {
            lock (sync)
            {
                var array = new JsonArray();
                foreach (Entry e in entries.Where(e => e.Type != MediaType.Folder))
                {
                    array.Add(e.Path);
                }
                prepareData = array.ToJsonString();
            }
            return ErrorCode.None;
        }

        public ErrorCode GetSelectState(int index, ref bool isSelected)
        {
            lock (sync)
            {
                if (index < 0 || index >= view.Count)
                {
                    return ErrorCode.InvalidParameter;
                }
                isSelected = view[index].Path != null && selected.Contains(view[index].Path);
            }
            return ErrorCode.None;
        }

        public ErrorCode GetSelectionCount(ref int count)
        {
            lock (sync)
            {
                count = selected.Count;
            }
            return ErrorCode.None;
        }

        /// <summary>Selects or deselects an item of the view; the up-folder and group entries cannot be selected.</summary>
        public ErrorCode ToggleSelect(int index)
        {
            lock (sync)
            {
                if (index < 0 || index >= view.Count)
                {
                    return ErrorCode.InvalidParameter;
                }
                Entry entry = view[index];
                if (entry.Path == null || entry.Type == MediaType.UpFolder || entry.Type == MediaType.Group)
                {
                    return ErrorCode.InvalidOperation;
                }
                cursor = index;
                if (!selected.Remove(entry.Path))
                {
                    selected.Add(entry.Path);
                }
                if ((page.Mask & 64) != 0)
                {
                    BuildView();
                }
            }
            return ErrorCode.None;
        }

        public ErrorCode DeSelectAll()
        {
            lock (sync)
            {
                selected.Clear();
                BuildView();
            }
            return ErrorCode.None;
        }

        /// <summary>
        /// Deletes the selected items, or copies them into ShareParam.DestDevPath, on a worker thread. The callback
        /// gets one-file-finished after each item and all-files-finished at the end (share fail on an error), with a
        /// ShareStatusInfo; the status blocks stay valid until the next batch of this agent.
        /// </summary>
        public ErrorCode BatchProcess(ProcessorType type, ShareParam param, ShareUserDataParam userData, ref ShareHandle shareHandle)
        {
            if (param == null || userData?.ShareCB == null)
            {
                return ErrorCode.InvalidParameter;
            }
            if (type == ProcessorType.Copy && (string.IsNullOrEmpty(param.DestDevPath) || !Directory.Exists(param.DestDevPath)))
            {
                return ErrorCode.InvalidParameter;
            }
            List<Entry> items;
            lock (sync)
            {
                items = entries.Where(e => e.Path != null && selected.Contains(e.Path)).ToList();
                foreach (IntPtr block in statusBlocks)
                {
                    Marshal.DestroyStructure<ShareStatusInfo>(block);
                    Marshal.FreeHGlobal(block);
                }
                statusBlocks.Clear();
            }
            ShareHandle batch = (ShareHandle)new IntPtr(Interlocked.Increment(ref nextHandle));
            shareHandle = batch;
            stopBatch = false;
            ShareNetCompleteCB callback = userData.ShareCB;
            long total = items.Sum(e => e.Size);
            Task.Run(() =>
            {
                var status = new ShareStatusInfo { ulTotalFileCount = (ulong)items.Count, llTotalFileSize = total };
                foreach (Entry item in items)
                {
                    if (stopBatch)
                    {
                        return;
                    }
                    status.strCurrentFileName = item.Name;
                    status.llCurFileSize = item.Size;
                    try
                    {
                        if (type == ProcessorType.Delete)
                        {
                            Delete(item);
                        }
                        else
                        {
                            Copy(item.Path, Path.Combine(param.DestDevPath, item.Name));
                        }
                    }
                    catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
                    {
                        callback(IntPtr.Zero, batch, EventType.ShareFail, Status(status));
                        return;
                    }
                    status.ulDoneFileCount++;
                    status.llSuccessFileSize += item.Size;
                    status.llProgressedFileSize = status.llSuccessFileSize;
                    callback(IntPtr.Zero, batch, EventType.ShareOneFileFinished, Status(status));
                }
                if (!stopBatch)
                {
                    callback(IntPtr.Zero, batch, EventType.ShareAllFileFinished, Status(status));
                }
            });
            return ErrorCode.None;
        }

        public ErrorCode StopBatchProcessWithType(ShareHandle shareHandle, StopType stopType)
        {
            stopBatch = true;
            return ErrorCode.None;
        }

        private IntPtr Status(ShareStatusInfo status)
        {
            IntPtr block = Marshal.AllocHGlobal(Marshal.SizeOf<ShareStatusInfo>());
            Marshal.StructureToPtr(status, block, false);
            lock (sync)
            {
                statusBlocks.Add(block);
            }
            return block;
        }

        private void Delete(Entry item)
        {
            if (item.Type == MediaType.Folder)
            {
                Directory.Delete(item.Path, true);
            }
            else
            {
                File.Delete(item.Path);
            }
            lock (sync)
            {
                selected.Remove(item.Path);
                entries.Remove(item);
                BuildView();
            }
        }

        private static void Copy(string source, string destination)
        {
            if (Directory.Exists(source))
            {
                Directory.CreateDirectory(destination);
                foreach (string child in Directory.EnumerateFileSystemEntries(source))
                {
                    Copy(child, Path.Combine(destination, Path.GetFileName(child)));
                }
            }
            else
            {
                File.Copy(source, destination, true);
            }
        }

        private Entry Current()
        {
            lock (sync)
            {
                return cursor >= 0 && cursor < view.Count ? view[cursor] : null;
            }
        }

        private static void Refresh(Entry entry)
        {
            if (entry.Path != null && File.Exists(entry.Path))
            {
                var info = new FileInfo(entry.Path);
                entry.Size = info.Length;
                entry.Modified = info.LastWriteTime;
            }
        }

        private void BuildView()
        {
            int mask = page?.Mask ?? 6;
            var result = new List<Entry>();
            if ((mask & 8) != 0)
            {
                view = new List<Entry>(groups);
                cursor = 0;
                return;
            }
            if ((mask & 32) != 0 && scanPath != null)
            {
                string parent = Path.GetDirectoryName(scanPath.TrimEnd('/'));
                result.Add(new Entry { Type = MediaType.UpFolder, Name = "..", Path = parent, Modified = DateTime.UnixEpoch });
            }
            foreach (Entry e in entries)
            {
                bool isFolder = e.Type == MediaType.Folder;
                if (isFolder && (mask & 2) == 0 || !isFolder && (mask & 4) == 0)
                {
                    continue;
                }
                if ((mask & 64) != 0 && !selected.Contains(e.Path))
                {
                    continue;
                }
                result.Add(e);
            }
            view = result;
            cursor = 0;
        }

        /// <summary>
        /// Folder categories list the scan path's own folders and files (typed views show only folders holding such
        /// files); other categories list the matching files of the whole tree. Title order: folders, then files,
        /// by name; date order: newest first.
        /// </summary>
        private static List<Entry> Scan(GeneralParam param)
        {
            string root = param.ScanPath;
            if (string.IsNullOrEmpty(root) || !Directory.Exists(root))
            {
                return null;
            }
            string content = param.ContentType ?? "CONTENT-FOLDER";
            string category = param.SortCategory ?? "CATEGORY-FOLDER-TITLE";
            var map = new ExtensionMap(param.Extension, content == "CONTENT-MUSIC");
            Func<MediaType, bool> wanted = TypeFilter(content);
            bool folderView = category.Contains("FOLDER");
            var list = new List<Entry>();
            if (folderView)
            {
                foreach (string dir in Directory.EnumerateDirectories(root))
                {
                    if (Path.GetFileName(dir).StartsWith(".") ||
                        content != "CONTENT-FOLDER" && !Directory.EnumerateFiles(dir, "*", SearchOption.AllDirectories).Any(f => map.TypeOf(f) is MediaType t && wanted(t)))
                    {
                        continue;
                    }
                    list.Add(new Entry { Type = MediaType.Folder, Path = dir, Name = Path.GetFileName(dir), Modified = Directory.GetLastWriteTime(dir) });
                }
            }
            IEnumerable<string> files = Directory.EnumerateFiles(root, "*", folderView ? SearchOption.TopDirectoryOnly : SearchOption.AllDirectories);
            foreach (string file in files)
            {
                if (Path.GetFileName(file).StartsWith(".") || !(map.TypeOf(file) is MediaType type) || !wanted(type))
                {
                    continue;
                }
                var info = new FileInfo(file);
                list.Add(new Entry { Type = type, Path = file, Name = info.Name, Size = info.Length, Modified = info.LastWriteTime });
            }
            if (category.Contains("DATE"))
            {
                return list.OrderByDescending(e => e.Modified).ThenBy(e => e.Name, StringComparer.OrdinalIgnoreCase).ToList();
            }
            return list.OrderBy(e => e.Type == MediaType.Folder ? 0 : 1).ThenBy(e => e.Name, StringComparer.OrdinalIgnoreCase).ToList();
        }

        private static Func<MediaType, bool> TypeFilter(string contentType)
        {
            switch (contentType)
            {
                case "CONTENT-IMAGE": return t => t == MediaType.Image;
                case "CONTENT-VIDEO": return t => t == MediaType.Video || t == MediaType.Uhd || t == MediaType.Scsa;
                case "CONTENT-MUSIC": return t => t == MediaType.Music;
                case "CONTENT-PVR": return t => t == MediaType.Record;
                case "CONTENT-DOC": return t => t == MediaType.Doc;
                default: return t => true;
            }
        }

        /// <summary>The date groups: one per month of the (date-ordered) list, named "yyyy.MM", with its item count.</summary>
        private static List<Entry> Group(List<Entry> list, string category)
        {
            var result = new List<Entry>();
            if (category == null || !category.Contains("DATE"))
            {
                return result;
            }
            foreach (Entry e in list)
            {
                string month = e.Modified.ToString("yyyy.MM");
                if (result.Count == 0 || result[result.Count - 1].Name != month)
                {
                    result.Add(new Entry { Type = MediaType.Group, Name = month });
                }
                result[result.Count - 1].GroupCount++;
            }
            return result;
        }
    }

    /// <summary>The storages of a kind: External is the media root (one USB storage when the folder exists); Rpd (cameras) is empty.</summary>
    public class StorageList : IDisposable
    {
        private readonly List<string> mounts = new List<string>();

        public StorageList(StorageDeviceType type)
        {
            if (type == StorageDeviceType.External && Directory.Exists(MediaRoot.Path))
            {
                mounts.Add(MediaRoot.Path);
            }
        }

        public int GetListCount() => mounts.Count;

        internal string this[int index] => mounts[index];

        public void Dispose()
        {
        }
    }

    /// <summary>One storage: the media root's name, its drive's sizes, a fixed id, serial and vendor.</summary>
    public class StorageItem : IDisposable
    {
        public StorageItem(StorageList list, int index)
        {
            MountPath = list[index];
            Index = index;
        }

        public StorageItem(StorageHandle handle)
        {
            MountPath = handle.MountPath ?? MediaRoot.Path;
        }

        public string Id => MediaRoot.StorageId;
        public string Name => Path.GetFileName(MountPath);
        public string MountPath { get; }
        public int Index { get; }
        public string SerialNumber => "STANDIN0001";
        public string Vendor => "Stand-in";
        public int Address => 1;
        public int Bus => 1;
        public StorageClass Class => StorageClass.Usb;
        public ulong AvailableSize => (ulong)Math.Max(0, Drive()?.AvailableFreeSpace ?? 0);
        public ulong TotalSize => (ulong)Math.Max(0, Drive()?.TotalSize ?? 0);

        private DriveInfo Drive()
        {
            try
            {
                return DriveInfo.GetDrives()
                    .Where(d => (MountPath.TrimEnd('/') + "/").StartsWith(d.RootDirectory.FullName.TrimEnd('/') + "/", StringComparison.Ordinal))
                    .OrderByDescending(d => d.RootDirectory.FullName.Length).FirstOrDefault();
            }
            catch (IOException)
            {
                return null;
            }
        }

        public void Dispose()
        {
        }
    }

    /// <summary>Storage events: the callbacks are kept; the media root does not come and go, so no event is raised. DLNA connects at once with no servers.</summary>
    public static class StorageMgr
    {
        private static StoragesNotificationCB usbCallback;
        private static StoragesNotificationCB dlnaCallback;

        public static ErrorCode InitDlnaService(AsfServiceConnectedCB callback, IntPtr userData)
        {
            if (callback == null)
            {
                return ErrorCode.InvalidParameter;
            }
            Task.Run(() => callback(AsfServiceConnectorState.Connected, userData));
            return ErrorCode.None;
        }

        public static ErrorCode CloseDlnaService(AsfServiceConnectedCB callback, IntPtr userData) => ErrorCode.None;

        public static ErrorCode SetDlnaCallback(StoragesNotificationCB callback, IntPtr userData)
        {
            dlnaCallback = callback;
            return ErrorCode.None;
        }

        public static ErrorCode UnsetDlnaCallback()
        {
            dlnaCallback = null;
            return ErrorCode.None;
        }

        public static ErrorCode SetUsbCallBack(StoragesNotificationCB callback, IntPtr userData)
        {
            usbCallback = callback;
            return ErrorCode.None;
        }
    }

    /// <summary>Thumbnails: a picture's thumbnail is a copy of the picture at the save path; other media have none.</summary>
    public static class ThumbnailAdapter
    {
        private static readonly string[] Pictures = { ".jpg", ".jpeg", ".png", ".bmp" };
        private static int generation;

        public static ErrorCode Init() => ErrorCode.None;

        public static ErrorCode ThumbnailFlashCacheInit() => ErrorCode.None;

        public static ErrorCode RequestCancelAll()
        {
            Interlocked.Increment(ref generation);
            return ErrorCode.None;
        }

        public static ErrorCode RequestAsyncCheckJpeg(string originPath, ItemMediaType mediaType, Orientation orientation, ExtendDevType devType,
            int width, int height, byte videoFrameCount, bool useCache, bool isHighQuality, List<string> savePaths,
            RequestThumbnailCB callback, int userData, string mountType)
        {
            if (string.IsNullOrEmpty(originPath) || savePaths == null || savePaths.Count == 0 || callback == null)
            {
                return ErrorCode.InvalidParameter;
            }
            if (!File.Exists(originPath))
            {
                return ErrorCode.NoSuchFile;
            }
            if (!Pictures.Contains(Path.GetExtension(originPath).ToLowerInvariant()))
            {
                return ErrorCode.NotSupported;
            }
            int requestGeneration = generation;
            string savePath = savePaths[0];
            Task.Run(() =>
            {
                ThumbnailResultType code = ThumbnailResultType.Done;
                try
                {
                    string dir = Path.GetDirectoryName(savePath);
                    if (!string.IsNullOrEmpty(dir))
                    {
                        Directory.CreateDirectory(dir);
                    }
                    File.Copy(originPath, savePath, true);
                }
                catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
                {
                    code = ThumbnailResultType.Folder_Thumb; // the apps' failure code
                }
                if (requestGeneration == generation)
                {
                    callback(new ThumbnailResult { Save_path = new List<string> { savePath }, UserData = userData, Thumb_error_code = code });
                }
            });
            return ErrorCode.None;
        }
    }

    /// <summary>
    /// Folder thumbnails: the answer (JSON) says whether the folder holds pictures or videos (type 0, with up to
    /// the requested number of them and their media types), only folders (1) or nothing (2).
    /// </summary>
    public static class FolderThumbnail
    {
        private static int nextHandle;

        public static ErrorCode RequestFolderThumbnailPathV2(string folderPath, string contentType, string reserved, int requestNum,
            FolderThumbCB callback, IntPtr userData, ref FolderThumbHandle handle)
        {
            if (string.IsNullOrEmpty(folderPath) || callback == null)
            {
                return ErrorCode.InvalidParameter;
            }
            if (!Directory.Exists(folderPath))
            {
                return ErrorCode.NoSuchFile;
            }
            FolderThumbHandle request = (FolderThumbHandle)new IntPtr(Interlocked.Increment(ref nextHandle));
            handle = request;
            Task.Run(() =>
            {
                var map = new ExtensionMap(null, false);
                var json = new JsonObject();
                var items = new JsonArray();
                var types = new JsonArray();
                try
                {
                    foreach (string file in Directory.EnumerateFiles(folderPath).OrderBy(f => f, StringComparer.OrdinalIgnoreCase))
                    {
                        MediaType? type = map.TypeOf(file);
                        if ((type == MediaType.Image || type == MediaType.Video) && items.Count < Math.Max(1, requestNum))
                        {
                            items.Add(file);
                            types.Add((int)type.Value);
                        }
                    }
                    json["csf_folder_thumbnail_error_code"] = 0;
                    json["csf_folder_thumbnail_type"] = items.Count > 0 ? 0 : Directory.EnumerateDirectories(folderPath).Any() ? 1 : 2;
                }
                catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
                {
                    json["csf_folder_thumbnail_error_code"] = -1;
                    json["csf_folder_thumbnail_type"] = 2;
                }
                json["csf_folder_thumbnail_items"] = items;
                json["csf_folder_thumbnail_itemstype"] = types;
                callback(userData, request, json.ToJsonString());
            });
            return ErrorCode.None;
        }

        public static ErrorCode CancelRequestFolderThumbnailPathV2(string folderPath, string contentType, string reserved, int requestNum, FolderThumbHandle handle) => ErrorCode.None;
    }
}
