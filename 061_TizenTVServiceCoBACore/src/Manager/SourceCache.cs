/*
 * Keeps a dictionary of SourceInfo keyed by string in memory and mirrors it to a JSON file, and
 * separately maps a SourceType to a resource id string. The constructor loads the file once. After
 * that, reads come from memory, and each assignment to SourceInfoList swaps the dictionary and
 * writes it back on a new thread. A lock keeps writes from overlapping. Security or access errors
 * while loading, and any error while saving, delete the file so the next load starts empty.
 * SourceIDConverter shares no state with the cache.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.CoBA.Core.Manager
{
    internal class SourceCache
    {
        /// <summary>
        /// Both Load and Save use only this path: DB.PATH_DATA with ".sourceCache" appended.
        /// </summary>
        private static readonly string SOURCE_DB_PATH = DB.PATH_DATA + ".sourceCache";

        /// <summary>
        /// This lock object is to guarantee atomicity in file access to the cache
        /// </summary>
        private object cacheSaveLock = new object();

        /// <summary>
        /// SourceInfo List in Cache
        /// </summary>
        private Dictionary<string, SourceInfo> sourceInfoList = new Dictionary<string, SourceInfo>();

        /// <summary>
        /// Loading runs on the calling thread, so the constructor waits on file I/O and the getter
        /// sees the loaded entries, or an empty dictionary, as soon as it returns.
        /// </summary>
        public SourceCache()
        {
            Load();
        }

        /// <summary>
        /// The getter returns the live dictionary, not a copy; changing its contents does not touch
        /// the file, only assigning the property does.
        /// </summary>
        public Dictionary<string, SourceInfo> SourceInfoList
        {
            get
            {
                FSLogger.DebugC($"{nameof(SourceInfoList)}");
                return sourceInfoList;
            }
            set
            {
                sourceInfoList = value;

                // Save gets the same dictionary object just stored and runs on its own thread, so
                // the setter returns before the write; changing that dictionary before the thread
                // serializes it changes what is written.
                Thread thread = new Thread(() => Save(value));
                thread.Start();
            }
        }

        /// <summary>
        /// Read Cache File then deserialize data
        /// </summary>
        private void Load()
        {
            FSLogger.DebugC("Load Begin");

            // Every failure path below leaves an empty list, because the field is replaced only
            // after a deserialize that returns non-null.
            sourceInfoList.Clear();

            try
            {
                string data = null;

                FileInfo fileInfo = new FileInfo(SOURCE_DB_PATH);
                // FileMode.Open throws FileNotFoundException when no cache file exists yet, which
                // is handled below as an ordinary empty start.
                using (FileStream fstream = fileInfo.Open(FileMode.Open))
                {
                    using (StreamReader streamReader = new StreamReader(fstream))
                    {
                        data = streamReader.ReadToEnd();
                    }
                }

                // A null or empty read skips deserialization, leaving the list empty.
                if (data?.Length > 0)
                {
                    FSLogger.DebugC($"Cache Data : {data}");

                    var cache = JsonMap.Deserialize<Dictionary<string, SourceInfo>>(data);
                    if (cache != null)
                    {
                        sourceInfoList = cache;
                    }
                }
            }
            catch (global::System.Security.SecurityException se)
            {
                FSLogger.Exception(se);

                // After a security or access failure the file is removed; if removal also fails,
                // TryToDelete only logs.
                TryToDelete(SOURCE_DB_PATH);
            }
            catch (UnauthorizedAccessException ae)
            {
                FSLogger.Exception(ae);

                TryToDelete(SOURCE_DB_PATH);
            }
            catch (FileNotFoundException fe)
            {
                // A missing file is only logged at debug level and leaves the list empty.
                FSLogger.DebugC($"MESSAGE:{fe.Message}");
                // no need to take care of this case.
            }
            catch (Exception e)
            {
                // Any other error is logged and, unlike the access cases, the file is kept in
                // place.
                FSLogger.Error(e);
            }

            FSLogger.DebugC("Load End");
        }

        /// <summary>
        /// Serialize SourceInfo then write to cache file
        /// </summary>
        /// <param name="cacheData">SourceInfo List</param>
        private void Save(Dictionary<string, SourceInfo> cacheData)
        {
            // Names the thread started by the setter, the only place Save is called from.
            FSThread.SetName("SourceCache");

            // The id tags both the enter log line and the timing message, so lines from
            // overlapping saves can be matched.
            long id = FSLogger.CurrentUTCLong();

            using (new CheckTime(message: $"SourceCache Save - [{id}]"))
            {
                // Threads from several setter calls take this lock one at a time, so two writers
                // never have the file open together.
                lock (cacheSaveLock)
                {
                    FSLogger.DebugC($"Enter SourceCache Save - [{id}]");


                    try
                    {
                        // serialize
                        FileInfo fileInfo = new FileInfo(SOURCE_DB_PATH);
                        // FileMode.Create truncates an existing file, so the JSON written replaces
                        // the whole previous cache.
                        using (FileStream fstream = fileInfo.Open(FileMode.Create))
                        {
                            using (var stream = new StreamWriter(fstream))
                            {
                                string retVal = JsonMap.Serialize(cacheData);
                                stream.Write(retVal);
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        FSLogger.Error(e);
                        // After a failed write the file may hold partial text; deleting it sends
                        // the next Load down the missing-file path.
                        TryToDelete(SOURCE_DB_PATH);
                    }
                }
            }
        }

        /// <summary>
        /// try delete file and ignore exception if it fails.
        /// </summary>
        /// <param name="filepath">the path to be deleted</param>
        private void TryToDelete(string filepath)
        {
            // Exceptions are only logged, so callers inside catch blocks get no second exception
            // from cleanup.
            try
            {
                FSLogger.DebugC($"Try to Delete : [{filepath}]");
                FileInfo fileInfo = new FileInfo(filepath);
                fileInfo.Delete();
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
        }
    }
    /// <summary>
    /// Builds a resource id as "s/source.layer." plus a lowercase family name for the given
    /// SourceType.
    /// </summary>
    public static class SourceIDConverter
    {
        public static string SourceClassID(SourceType sourceType)
        {
            FSPrivilegeUtil.PrivilegeChecker();

            string resId = "s/source.layer.";

            // Numbered types of one family share a suffix, e.g. HDMI3 and HDMI7 both give
            // "s/source.layer.hdmi", and COMP2 gives "s/source.layer.comp".
            switch (sourceType)
            {
                case SourceType.TV:
                    resId += "tv";
                    break;
                case SourceType.AV1:
                case SourceType.AV2:
                case SourceType.AV3:
                    resId += "av";
                    break;
                case SourceType.COMP1:
                case SourceType.COMP2:
                case SourceType.COMP3:
                    resId += "comp";
                    break;
                case SourceType.HDMI1:
                case SourceType.HDMI2:
                case SourceType.HDMI3:
                case SourceType.HDMI4:
                case SourceType.HDMI5:
                case SourceType.HDMI6:
                case SourceType.HDMI7:
                case SourceType.HDMI8:
                    resId += "hdmi";
                    break;
                case SourceType.USB:
                    resId += "usb";
                    break;
                case SourceType.PTP:
                    resId += "ptp";
                    break;
                case SourceType.DLNA:
                    resId += "dlna";
                    break;
                case SourceType.RVU:
                    resId += "rvu";
                    break;
                case SourceType.WIDI:
                    resId += "widi";
                    break;
                case SourceType.USBCAM:
                    resId += "usbcam";
                    break;
                case SourceType.DISPLAYPORT:
                    resId += "displayport";
                    break;
                case SourceType.USB_C:
                    resId += "usb_c";
                    break;
                case SourceType.SDI1:
                case SourceType.SDI2:
                case SourceType.SDI3:
                case SourceType.SDI4:
                    resId += "sdi";
                    break;
                case SourceType.DVI1:
                case SourceType.DVI2:
                case SourceType.DVI3:
                    resId += "dvi";
                    break;
                case SourceType.OPS:
                    resId += "ops";
                    break;
                case SourceType.HDBT:
                    resId += "hdbt";
                    break;
                case SourceType.STORAGE:
                    // Storage replaces the whole id instead of appending, giving "s/storage.tile".
                    resId = "s/storage.tile";
                    break;
                default:
                    // Any type without a case, including Undefined, throws rather than returning
                    // the bare prefix.
                    throw new Exception("Invalid Source Type");
            }
            return resId;
        }
    }
}
