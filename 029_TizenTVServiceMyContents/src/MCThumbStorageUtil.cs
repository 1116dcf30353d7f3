/*
 * Manages the thumbnail cache folders on disk and routes cache calls to one of two MCDiskCache
 * instances: one for the browser, rooted at THUMB_BASE_PATH, and one for the music player, rooted
 * at its musicplayer subfolder. Most public methods take a requestType string and act only on the
 * exact values "requestDataForMusicplayer" or "requestDataForBrowser"; any other value does
 * nothing and returns "" or false. The folder-creation methods read a reset flag through Vconf.
 * When the flag is nonzero they wipe the whole thumbnail tree and clear the flag before recreating
 * folders. ImageWrite saves a native image buffer to a file inside a folder that already exists.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using Tizen.TV.System;

namespace Tizen.TV.Service.MyContents
{
    public static class MCThumbStorageUtil
    {
        /// <summary>
        /// Read with Vconf.GetInt and initialized from the same key that the reset code writes with
        /// Vconf.SetInt, so reads and writes refer to one flag.
        /// </summary>
        public static string SMART_HUB_RESET = MCCommonDefine.DB_MYCONTENT_RESET;
        public const string THUMB_BASE_PATH = "/opt/usr/home/owner/share/mycontents_temp/app/";
        public const string MUSIC_THUMB_BASE_PATH = "/opt/usr/home/owner/share/mycontents_temp/app/musicplayer/";
        /// <summary>
        /// Lies under THUMB_BASE_PATH, so RemoveThumbnailDir deletes this folder too.
        /// </summary>
        public const string FOLDER_THUMB_BASE_PATH = "/opt/usr/home/owner/share/mycontents_temp/app/folderthumb";

        /// <summary>
        /// Browser cache. The folder-creation methods recreate it when it is null, and most callers
        /// check it for null before use.
        /// </summary>
        public static MCDiskCache<string> diskCache = new MCDiskCache<string>(THUMB_BASE_PATH, percent);

        // For music player
        private static MCDiskCache<string> musicDiskCache = new MCDiskCache<string>(THUMB_BASE_PATH + "musicplayer/", percent);
        /// <summary>
        /// Declared const, so its value is usable by the field initializers above even though it is
        /// declared after them.
        /// </summary>
        private const ulong percent = 50;

        /// <summary>
        /// Clears both caches first, then deletes the base folder recursively; the music and folder
        /// thumbnail folders sit beneath it and are removed with it. Does nothing if the base
        /// folder is absent, and a failed delete is only logged.
        /// </summary>
        public static void RemoveThumbnailDir()
        {
            MCLogger.E("");
            if (Directory.Exists(THUMB_BASE_PATH))
            {
                if (diskCache != null)
                {
                    diskCache.Clear();
                }
                if (musicDiskCache != null)
                {
                    musicDiskCache.Clear();
                }
                MCLogger.E("RemoveThumbnailDir");
                try
                {
                    Directory.Delete(THUMB_BASE_PATH, true);
                }
                catch (Exception e)
                {
                    MCLogger.E("RemoveThumbnailDir exception e:" + e.Message);
                }
            }
        }

        public static void RemoveFolderThumbnailDir()
        {
            if (Directory.Exists(FOLDER_THUMB_BASE_PATH))
            {
                MCLogger.E("delete FOLDER_THUMB_BASE_PATH");
                try
                {
                    Directory.Delete(FOLDER_THUMB_BASE_PATH, true);
                }
                catch (Exception e)
                {
                    MCLogger.E("exception e:" + e.Message);
                }
            }
        }

        /// <summary>
        /// requestType must be non-null because Equals is called on it. For the music player the
        /// handler is added with +=, while for the browser it is assigned with =, so a later
        /// browser registration replaces the earlier one. An unknown request type registers
        /// nothing.
        /// </summary>
        public static void AddFileRemoveEventCallback(CacheRemoveCallback cb, string requestType)
        {
            if (requestType.Equals("requestDataForMusicplayer"))
            {
                musicDiskCache.FileRemoveEvent += cb.Invoke;
            }
            else if (requestType.Equals("requestDataForBrowser"))
            {
                if (diskCache == null)
                {
                    MCLogger.E("AddFileRemoveEventCallback diskCache is null");
                    return;
                }
                diskCache.FileRemoveEvent = cb.Invoke;
            }
            else
            {
                return;
            }
        }

        // For browser app
        public static void CreateThumbnailBaseDir()
        {
            // When the folder is first created, the reset flag is cleared and the browser cache is
            // recreated if it is null. If the folder already exists, a nonzero reset flag wipes
            // the whole tree through RemoveThumbnailDir, clears the flag and recreates only the
            // base folder; the existing cache objects are kept after being cleared.
            if (!Directory.Exists(THUMB_BASE_PATH))
            {
                try
                {
                    Directory.CreateDirectory(THUMB_BASE_PATH);
                }
                catch (Exception e)
                {
                    MCLogger.E("CreateThumbnailBaseDir exception e: [" + e.Message + "]");
                }

                // Runs even if CreateDirectory failed, because that exception is caught above.
                Vconf.SetInt(MCCommonDefine.DB_MYCONTENT_RESET, 0);
                if (diskCache == null)
                    diskCache = new MCDiskCache<string>(THUMB_BASE_PATH, percent);
            }
            else
            {
                int value = 0;
                Vconf.GetInt(SMART_HUB_RESET, out value);
                MCLogger.E($"db/mycontents/reset value: [{value}]");
                if (value != 0)
                {
                    MCLogger.E("factory / smarthub reset remove all thumbnail cache files");
                    RemoveThumbnailDir();
                    Vconf.SetInt(MCCommonDefine.DB_MYCONTENT_RESET, 0);
                    MCLogger.E("Create thumbnail cache folder again");
                    // Sits outside any try block, so an exception here propagates to the caller.
                    Directory.CreateDirectory(THUMB_BASE_PATH);
                }
            }
        }

        /// <summary>
        /// Creates the base folder on demand, but does not check the reset flag as
        /// CreateThumbnailBaseDir does.
        /// </summary>
        public static string GetThumbnailBasePath()
        {
            MCLogger.E("");
            if (!Directory.Exists(THUMB_BASE_PATH))
            {
                MCLogger.E(" create thumbnail path");
                Directory.CreateDirectory(THUMB_BASE_PATH);
            }
            return THUMB_BASE_PATH;
        }

        /// <summary>
        /// Returns the same folder that musicDiskCache was built on.
        /// </summary>
        public static string GetMusicPlayerThumbnailBasePath()
        {
            MCLogger.E(" Get musicplayer ThumbnailBasePath");
            if (!Directory.Exists(MUSIC_THUMB_BASE_PATH))
            {
                MCLogger.E(" create musicplayer thumbnail path");
                Directory.CreateDirectory(MUSIC_THUMB_BASE_PATH);
            }
            MCLogger.E("  MUSIC_THUMB_BASE_PATH = /opt/usr/home/owner/share/mycontents_temp/app/musicplayer/");
            return MUSIC_THUMB_BASE_PATH;
        }

        public static string GetFolderThumbnailBasePath()
        {
            MCLogger.E("");
            if (!Directory.Exists(FOLDER_THUMB_BASE_PATH))
            {
                MCLogger.E(" create FOLDER_THUMB_BASE_PATH");
                Directory.CreateDirectory(FOLDER_THUMB_BASE_PATH);
            }
            return FOLDER_THUMB_BASE_PATH;
        }

        /// <summary>
        /// Only builds the path; unlike the other getters, it does not create the folder.
        /// </summary>
        public static string GetThumbnailNoneCachePath()
        {
            return THUMB_BASE_PATH + "nonecache/";
        }

        /// <summary>
        /// storageId is appended straight to THUMB_BASE_PATH, so it names a folder relative to the
        /// base. If that folder is missing, a nonzero reset flag first wipes the whole tree. The
        /// folder and any missing parents are then created, and the flag is set to 0. If the folder
        /// already exists, reset handling matches CreateThumbnailBaseDir. Every exception in the
        /// method is caught and logged.
        /// </summary>
        public static void CreateThumbCacheFolder(string storageId)
        {
            MCLogger.E(" CreateThumbCacheFolder  storageId: [" + storageId + "]");
            try
            {
                if (!Directory.Exists(THUMB_BASE_PATH + storageId))
                {
                    int resetValue = 0;
                    Vconf.GetInt(SMART_HUB_RESET, out resetValue);
                    if (resetValue != 0)
                        RemoveThumbnailDir();
                    Directory.CreateDirectory(THUMB_BASE_PATH + storageId);

                    // Cleared unconditionally here, even when the flag was already 0.
                    Vconf.SetInt(MCCommonDefine.DB_MYCONTENT_RESET, 0);
                    if (diskCache == null)
                        diskCache = new MCDiskCache<string>(THUMB_BASE_PATH, percent);
                }
                else
                {
                    int value = 0;
                    Vconf.GetInt(SMART_HUB_RESET, out value);
                    MCLogger.E($"db/mycontents/reset value: [{value}]");
                    if (value != 0)
                    {
                        MCLogger.E("factory / smarthub reset remove all thumbnail cache files");
                        RemoveThumbnailDir();
                        Vconf.SetInt(MCCommonDefine.DB_MYCONTENT_RESET, 0);
                        MCLogger.E("Create thumbnail cache folder again");
                        Directory.CreateDirectory(THUMB_BASE_PATH);
                    }
                }
            }
            catch (Exception e)
            {
                MCLogger.E("CreateThumbCacheFolder exception error: [" + e.Message + "]");
            }
        }

        /// <summary>
        /// Follows the same flow as CreateThumbCacheFolder, with foldId as the folder name.
        /// </summary>
        public static void CreateThumbNoneCacheFolder(string foldId)
        {
            MCLogger.E(" CreateThumbNoneCacheFolder  foldId: [" + foldId + "]");
            try
            {
                if (!Directory.Exists(THUMB_BASE_PATH + foldId))
                {
                    MCLogger.E(" CreateThumbNoneCacheFolder  foldId is not existe ");
                    int resetValue = 0;
                    Vconf.GetInt(SMART_HUB_RESET, out resetValue);
                    if (resetValue != 0)
                        RemoveThumbnailDir();
                    Directory.CreateDirectory(THUMB_BASE_PATH + foldId);
                    Vconf.SetInt(MCCommonDefine.DB_MYCONTENT_RESET, 0);
                    if (diskCache == null)
                        diskCache = new MCDiskCache<string>(THUMB_BASE_PATH, percent);
                }
                else
                {
                    int value = 0;
                    Vconf.GetInt(SMART_HUB_RESET, out value);
                    MCLogger.E($"db/mycontents/reset value: [{value}]");
                    if (value != 0)
                    {
                        MCLogger.E("factory / smarthub reset remove all thumbnail cache files");
                        RemoveThumbnailDir();
                        Vconf.SetInt(MCCommonDefine.DB_MYCONTENT_RESET, 0);
                        MCLogger.E("Create thumbnail cache folder again");
                        Directory.CreateDirectory(THUMB_BASE_PATH);
                    }
                }
            }
            catch (Exception e)
            {
                MCLogger.E("CreateThumbNoneCacheFolder exception: [" + e.Message + "]");
            }
        }

        /// <summary>
        /// Targets only the Photo folder under nonecache. diskCache.ClearPtpCache runs before the
        /// files are deleted, and nothing happens when that folder is absent.
        /// </summary>
        public static void RemoveThumbNoneCacheFolder()
        {
            MCLogger.E("...... remove PTP nonecache path");
            if (Directory.Exists(THUMB_BASE_PATH + "nonecache/Photo/"))
            {
                if (diskCache != null)
                {
                    diskCache.ClearPtpCache();
                }
                MCLogger.E("Remove nonecache dir");
                try
                {
                    Directory.Delete(THUMB_BASE_PATH + "nonecache/Photo/", true);
                }
                catch (Exception e)
                {
                    MCLogger.E("Remove nonecache dir exception error: [" + e.Message + "]");
                }
            }
        }

        /// <summary>
        /// Return values differ by route. The music branch yields null when its cache is null, the
        /// browser branch yields "" when its cache is null, and an unknown requestType yields "".
        /// </summary>
        public static string GetTumbnailFile(string mediaId, string requestType)
        {
            MCLogger.E("GetTumbnailFile mediaId: [" + mediaId + "]");

            if (requestType.Equals("requestDataForMusicplayer"))
            {
                return musicDiskCache?.Get(mediaId);
            }
            else if (requestType.Equals("requestDataForBrowser"))
            {
                if (diskCache == null)
                {
                    MCLogger.E("GetTumbnailFile diskCache is null");
                    return "";
                }
                return diskCache.Get(mediaId);
            }
            else
            {
                return "";
            }
        }

        public static bool ThumbnailFileExist(string mediaId, string requestType)
        {
            MCLogger.E($"ThumbnailFileExist mediaId: [{mediaId}], requestType = [{requestType}]");
            bool ret = false;
            if (requestType.Equals("requestDataForMusicplayer"))
            {
                // Unlike the browser branch, this branch does not check musicDiskCache for null.
                ret = musicDiskCache.IsExist(mediaId);
                MCLogger.E("music ThumbnailFileExist ret? : " + ret.ToString());
                return ret;
            }
            else if (requestType.Equals("requestDataForBrowser"))
            {
                if (diskCache == null)
                {
                    MCLogger.E(" browser diskCache is null");
                    return false;
                }
                ret = diskCache.IsExist(mediaId);
                MCLogger.E("browser thumbnail exist or not : " + ret.ToString());
                return ret;
            }
            else
            {

                return false;
            }
        }

        /// <summary>
        /// Returns the cache's own result for a known requestType. Returns false for any other
        /// requestType, or when the browser cache is null.
        /// </summary>
        public static bool Add(string mediaId, string thumbnailFile, string requestType)
        {
            MCLogger.E($"Add mediaId: [{mediaId}] thumbnailFile: [{thumbnailFile}] requestType : [{requestType}]");
            if (requestType.Equals("requestDataForMusicplayer"))
            {
                return musicDiskCache.Add(mediaId, thumbnailFile);
            }
            else if (requestType.Equals("requestDataForBrowser"))
            {
                if (diskCache == null)
                {
                    MCLogger.E("ThumbFolderUtil Add diskCache is null");
                    return false;
                }
                return diskCache.Add(mediaId, thumbnailFile);
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// If musicDiskCache is null, a music request falls through to the browser check, which
        /// does not match, so false is returned.
        /// </summary>
        public static bool Remove(string mediaId, string thumbnailFile, string requestType)
        {
            MCLogger.E($"remove key: {mediaId}, thumbnailFile: {thumbnailFile}, requestType : {requestType}");
            if (requestType.Equals("requestDataForMusicplayer"))
            {
                if (musicDiskCache != null)
                {
                    return musicDiskCache.Remove(mediaId);
                }
            }

            if (requestType.Equals("requestDataForBrowser"))
            {
                if (diskCache == null)
                {
                    MCLogger.E("null browser diskCache");
                    return false;
                }
                return diskCache.Remove(mediaId);
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Returns 0 when diskCache is null, the same value as a report of no space.
        /// </summary>
        public static ulong GetMyContentsAvailableSpace()
        {
            if (diskCache == null)
            {
                MCLogger.E("GetMyContentsAvailableSpace diskCache is null");
                return 0;
            }

            return diskCache.GetMyContentsAvailableSpace();
        }

        /// <summary>
        /// Trims both caches, passing the browser cache a larger argument than the music cache. A
        /// null cache is skipped.
        /// </summary>
        public static void ClearOldCache()
        {
            if (diskCache != null)
            {
                diskCache.RemoveOldItems(18432);
            }
            if (musicDiskCache != null)
            {
                musicDiskCache.RemoveOldItems(2048);
            }
        }

        /// <summary>
        /// Asks only diskCache, so the music cache is not consulted. Returns false when diskCache
        /// is null.
        /// </summary>
        public static bool IsAvailableMemory(ulong fileSize)
        {
            MCLogger.E($"fileSize = [{fileSize}]");

            bool ret = false;
            if (diskCache == null)
            {
                MCLogger.E(" diskCache is null");
                return false;
            }
            ret = diskCache.IsAvailableMemory(fileSize);
            MCLogger.E($"...... ret = [{ret}] MB]");
            return ret;
        }

        /// <summary>
        /// ret starts as true but is overwritten by the cache's answer. A null diskCache gives
        /// false.
        /// </summary>
        public static bool IsSystemAvailable()
        {
            bool ret = true;
            MCLogger.E("");

            if (diskCache == null)
            {
                MCLogger.E(" diskCache is null");
                return false;
            }

            ret = diskCache.IsSystemAvailable();
            MCLogger.E($"... ret = [{ret}]");

            return ret;
        }

        /// <summary>
        /// Copies size bytes from the native buffer into a managed array and writes them to
        /// filename; FileMode.Create overwrites any existing file. The parent folder must already
        /// exist, since it is not created here. Returns false for a path without '/', a missing
        /// folder, a size of zero or less, or any exception, including a null filename.
        /// </summary>
        public static bool ImageWrite(IntPtr buffer, int size, string filename)
        {
            MCLogger.E($"... filename: [{filename}], size: {size}");

            string filepath = filename;
            try
            {
                // Example: "/a/b/c.jpg" gives pos 4 and strFileDir "/a/b". A file directly under
                // the root, such as "/c.jpg", gives pos 0 and an empty folder string, which
                // Directory.Exists rejects, so the write is refused.
                int pos = filepath.LastIndexOf('/');
                MCLogger.E($"... pos = [{pos}]");
                if (pos == -1)
                {
                    MCLogger.E("invalid pos, return");
                    return false;
                }

                string strFileDir = filepath.Substring(0, pos);
                MCLogger.E($"... strFileDir: {strFileDir}");
                if (!Directory.Exists(strFileDir))
                {
                    MCLogger.E("strFileDir not exist, return");
                    return false;
                }

                MCLogger.E($"size: {size}");

                if (size <= 0)
                {
                    MCLogger.E("...invliad size, return");
                    return false;
                }

                byte[] byteBuffer = new byte[size];
                // buffer must point to at least size readable bytes, because Marshal.Copy reads
                // exactly that many.
                Marshal.Copy(buffer, byteBuffer, 0, byteBuffer.Length);

                using (FileStream fs = new FileStream(filepath, FileMode.Create))
                {
                    fs.Write(byteBuffer, 0, size);
                    fs.Flush();
                    fs.Dispose();
                }
            }
            catch (Exception e)
            {
                MCLogger.E("... write image error: [" + e.Message);
                return false;
            }
            return true;
        }
    }
}
