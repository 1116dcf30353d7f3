/*
 * Keeps, for each package, the list of Comp*.dll files under its shared/res folder, and persists
 * that map to a text cache file so later lookups can skip the directory scan. The singleton
 * constructor loads the cache. Files answers from memory or a fresh scan and then, for a non-empty
 * package ID, queues a background CompareAndSave job that rescans and rewrites the file when
 * needed. Delete drops an entry and writes at once. Files, Delete, CompareAndSave and m_Save lock
 * diclock, and Files returns only copies of the stored lists.
 */
using Tizen.Applications;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading;
using Tizen.TV.Service.CoBA.Common;
namespace Tizen.TV.Service.CoBA.Core
{
    internal class ComponentFileManager : Singleton<ComponentFileManager>
    {
        /// <summary>
        /// Written as the first line of the cache file; m_Load discards the whole cache if that
        /// line differs, so change it whenever the file layout changes.
        /// </summary>
        private readonly string CACHE_VERSION = "VERSION_1";
        private static readonly string FILENAME_CACHE = "componentfile.cache";

        /// <summary>
        /// Maps each package ID to the full paths of its component files; this is the in-memory
        /// form of the cache file and is guarded by diclock.
        /// </summary>
        private Dictionary<string, List<string>> dic = new Dictionary<string, List<string>>();
        private List<string> listCache = new List<string>();

        private object diclock = new object();

        /// <summary>
        /// indexReq counts check jobs queued by RequestCheck that have not started yet; objectReq
        /// guards it.
        /// </summary>
        private object objectReq = new object();
        private int indexReq = 0;

        private ComponentFileManager()
        {
            FSLogger.DebugC("");
            m_Load();
        }
        ~ComponentFileManager()
        {
        }

        public void Finish()
        {
        }

        /// <summary>
        /// Returns the component file list for a package. If versionChanged is false and every file
        /// in the cached entry still exists, the cached list is returned without a scan. Otherwise
        /// the folder is rescanned, and the cache entry is replaced only when the set of paths
        /// differs.
        /// </summary>
        public List<string> Files(string packageId, string path, bool versionChanged)
        {
            bool checkChanged = false;
            try
            {
                FSLogger.DebugC("Check Files %s1 (version changed: %s2)", packageId, versionChanged ? "T" : "F");
                lock (diclock)
                {
                    if (!versionChanged && dic.ContainsKey(packageId))
                    {
                        FSLogger.DebugC("Found cache %s1", packageId);
                        bool allEx = true;
                        // One missing file is enough to fall through to a full rescan.
                        foreach (string file in dic[packageId])
                        {
                            if (!File.Exists(file))
                            {
                                allEx = false;
                                FSLogger.ErrorC("File not exist %s1", file);
                                break;
                            }
                        }

                        if (allEx)
                        {
                            // return copied value to avoid thread collision
                            return new List<string>(dic[packageId]);
                        }
                    }

                    // All files without link.
                    // This function is called when
                    //      Some native files changed 
                    // or
                    //      Components are changed
                    List<string> listfile = new List<string>();
                    string fileroot = "";
                    try
                    {
                        Package package = PackageManager.GetPackage(packageId);
                        fileroot = package.RootPath + "/shared/res/";
                    }
                    catch (Exception e)
                    {
                        FSLogger.Error(e);
                    }
                    // If the package lookup above failed, fileroot is empty and this call throws,
                    // so the outer catch returns an empty list.
                    string[] files = Directory.GetFiles(fileroot, "Comp*.dll");
                    foreach (string file in files)
                    {
                        // Skips any name ending in ni.dll, for example CompA.ni.dll; every other
                        // match of Comp*.dll is kept.
                        if (file.EndsWith("ni.dll"))
                        {
                            continue;
                        }
                        listfile.Add(file);
                    }

                    // If the count matches and every scanned path is already cached, the entry is
                    // kept, and order is not compared. Example: cached [A, B] and scanned [B, A]
                    // keep the entry, while scanned [A, C] replaces it.
                    if (dic.ContainsKey(packageId))
                    {
                        if (dic[packageId].Count == listfile.Count)
                        {
                            foreach (string file in listfile)
                            {
                                if (!dic[packageId].Contains(file))
                                {
                                    FSLogger.ErrorC("New file %s1", file);
                                    checkChanged = true;
                                    // Clearing the old list does not affect callers, because Files
                                    // hands out only copies.
                                    dic[packageId].Clear();
                                    dic[packageId] = listfile;
                                    break;
                                }
                            }
                        }
                        else
                        {
                            FSLogger.ErrorC("Count changed (%d1 vs %d2)", dic[packageId].Count, listfile.Count);
                            checkChanged = true;
                            dic[packageId].Clear();
                            dic[packageId] = listfile;
                        }
                    }
                    else
                    {
                        FSLogger.ErrorC("Newly added %s1", packageId);
                        checkChanged = true;
                        dic.Add(packageId, listfile);
                    }

                    // return copied value to avoid thread collision
                    return new List<string>(listfile);
                }
            }
            catch (Exception e)
            {
                FSLogger.Error(e);
                return new List<string>();
            }
            finally
            {
                // Runs on every exit, including the cache hit and the error path. checkChanged is
                // passed as forceSave because the entry was already replaced here.
                // CompareAndSave's own rescan would then find it equal and would otherwise never
                // write the new list to disk.
                RequestCheck(packageId, checkChanged);
            }
        }

        /// <summary>
        /// Removes a package's entry and rewrites the cache file at once under diclock. m_Save
        /// takes diclock again, which works because a C# lock is re-entrant on the same thread. An
        /// unknown ID leaves the file untouched.
        /// </summary>
        public void Delete(string packageId)
        {
            try
            {
                lock (diclock)
                {
                    if (dic.ContainsKey(packageId))
                    {
                        dic.Remove(packageId);
                        // Must save the entry becuase uninstall-app can remove for ever
                        m_Save();
                    }
                }
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
        }

        /// <summary>
        /// Reads the cache file: a version line, then for each package its ID, a count line and
        /// that many path lines, for example VERSION_1, pkgA, 2, /x/CompA.dll, /x/CompB.dll.
        /// Entries go into a local dictionary that is swapped in only at the end. A missing file,
        /// an unparsable count or a duplicate package ID is only logged and leaves dic as it was.
        /// </summary>
        private void m_Load()
        {
            try
            {
                Dictionary<string, List<string>> dicFile = new Dictionary<string, List<string>>();
                using (CheckTime ct = new CheckTime("m_Load"))
                {
                    using (FSStreamReader r = new FSStreamReader(DB.PATH_DATA + FILENAME_CACHE))
                    {
                        string wver = r.ReadLine();
                        if (wver != CACHE_VERSION)
                        {
                            FSLogger.ErrorC("Cache version not match: %s1 vs %s2", wver, CACHE_VERSION);
                            lock (dic)
                            {
                                dic.Clear();
                            }
                            return;
                        }

                        while (!r.EndOfStream())
                        {
                            List<string> listfile = new List<string>();
                            string key = r.ReadLine();
                            // Parsed with the invariant culture so the device locale does not
                            // affect reading the number.
                            int count = Int32.Parse(r.ReadLine(), NumberStyles.Any, CultureInfo.InvariantCulture);
                            while (count-- != 0)
                            {
                                listfile.Add(r.ReadLine());
                            }
                            dicFile.Add(key, listfile);
                        }
                    }
                }
                lock (diclock)
                {
                    dic = new Dictionary<string, List<string>>(dicFile);
                }
            }
            catch (Exception e)
            {
                FSLogger.ErrorC("Can't read the ComponentFileManager cache, %s1%s2 : %s3", DB.PATH_DATA, FILENAME_CACHE, e.Message);
            }
        }

        /// <summary>
        /// Rewrites the whole cache file from dic in the format m_Load reads, holding diclock while
        /// iterating so no entry changes mid-write; write errors are logged, not thrown.
        /// </summary>
        private void m_Save()
        {
            using (CheckTime ct = new CheckTime("ComponentFileManager Save"))
            {
                try
                {
                    using (FSStreamWriter w = new FSStreamWriter(DB.PATH_DATA + FILENAME_CACHE))
                    {
                        w.WriteLine(CACHE_VERSION);
                        lock (diclock)
                        {
                            foreach (KeyValuePair<string, List<string>> pair in dic)
                            {
                                w.WriteLine(pair.Key);

                                List<string> listfile = pair.Value;
                                w.WriteLine(listfile.Count.ToString());
                                foreach (string file in listfile)
                                {
                                    w.WriteLine(file);
                                }
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    FSLogger.ErrorC("Can't write the ComponentFileManager cache, %s1%s2 : %s3", DB.PATH_DATA, FILENAME_CACHE, e.Message);
                }
            }
        }

        /// <summary>
        /// Queues a CompareAndSave job on FSLazyThread for a non-empty package ID. Each job
        /// decrements indexReq when it starts and, if more requests are still queued, sleeps 30 ms
        /// after its work. Example: three quick calls set indexReq to 3; the first two jobs see 2
        /// and 1 and pause, and the last sees 0 and does not.
        /// </summary>
        private void RequestCheck(string packageId, bool forceSave)
        {
            if (String.IsNullOrEmpty(packageId))
            {
                return;
            }
            lock (objectReq)
            {
                indexReq++;
            }
            FSLazyThread.RegisterJob(delegate (object o)
            {
                int loc_index = 0;
                lock (objectReq)
                {
                    indexReq--;
                    loc_index = indexReq;
                }
                CompareAndSave(packageId, forceSave);
                if (loc_index != 0)
                {
                    Thread.Sleep(30);
                }
            }, "ComponentFileManager.RequestCheck", null);
        }

        /// <summary>
        /// Rescans the package folder and reconciles dic with the result. A new package is added,
        /// and a changed list replaces the entry. With forceSave, the file is written even when
        /// nothing differs. Every branch except the unchanged one rewrites the cache file. A failed
        /// lookup or scan yields an empty list, which then counts as the current state.
        /// </summary>
        private void CompareAndSave(string packageId, bool forceSave)
        {
            List<string> listFile = new List<string>();
            string fileroot = "";
            try
            {
                // get exist component list
                Package package = PackageManager.GetPackage(packageId);
                fileroot = package.RootPath + "/shared/res/";
                FSLogger.DebugC(" packageId %s1, path: %s2", packageId, fileroot);
            }
            catch (Exception e)
            {
                FSLogger.Error(e);
            }
            try
            {
                string[] files = Directory.GetFiles(fileroot, "Comp*.dll");
                foreach (string file in files)
                {
                    if (file.EndsWith("ni.dll"))
                    {
                        continue;
                    }
                    listFile.Add(file);
                }
            }
            catch (Exception e)
            {
                FSLogger.DebugC(e.Message);
            }
            lock (diclock)
            {
                if (!dic.ContainsKey(packageId))
                {
                    FSLogger.DebugC(" Init %s1 : %s2", packageId, fileroot);
                    dic.Add(packageId, listFile);
                    m_Save();
                }
                else
                {
                    // compare
                    if (!Equal(listFile, dic[packageId]))
                    {
                        FSLogger.DebugC(" Change %s1", packageId);
                        dic[packageId] = listFile;
                        m_Save();
                    }
                    else if (forceSave)
                    {
                        FSLogger.DebugC(" Updated before %s1", packageId);
                        // call save
                        m_Save();
                    }
                    else
                    {
                        FSLogger.DebugC(" Nochange %s1", packageId);
                    }

                }
            }
        }

        /// <summary>
        /// Compares two lists as unordered collections by sorting both and checking them position
        /// by position. The arguments are sorted in place, so the cached entry passed from
        /// CompareAndSave ends up sorted. Example: [B, A] and [A, B] sort to the same order and
        /// compare equal.
        /// </summary>
        private bool Equal(List<string> listA, List<string> listB)
        {
            if (listA.Count != listB.Count)
            {
                return false;
            }
            listA.Sort();
            listB.Sort();
            for (int i = 0; i < listA.Count; i++)
            {
                if (listA[i] != listB[i])
                {
                    return false;
                }
            }
            return true;
        }
    }
}
