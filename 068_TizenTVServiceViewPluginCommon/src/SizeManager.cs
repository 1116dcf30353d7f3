/*
 * Keeps a per-process cache of image width and height keyed by file path or url, and persists it
 * to a single file on a background task. Lookups that miss the cache measure the image once
 * through ImageInfo and store the result, including negative sentinel sizes for failures, so a bad
 * path is not probed again. Entries are tagged with a rotating group number so that, once the
 * cache is full, the oldest group of entries is evicted. Every change restarts a one-minute timer,
 * so the file is written only after a minute without new sizes, and again from the finalizer.
 */
using System;
using System.Collections.Generic;

using Tizen.TV.Service.CoBA.Common;

using System.Globalization;

#pragma warning disable CS1591
using Timer = Tizen.NUI.Timer;
using System.IO;
using System.Text.Json;
using Tizen.NUI;

namespace Tizen.TV.Service.ViewPlugin.Common
{
    public class SizeManager
    {
        /// <summary>
        /// Relative file name, appended to DB.PATH_DATA for both loading and saving.
        /// </summary>
        private readonly static string filename = ".imageSize";
        private readonly static int maxItemIndex = 100;
        private readonly static int maxGruopIndex = 16;
        /// <summary>
        /// Capacity of the cache: 100 entries per group across 16 groups, 1600 in total.
        /// </summary>
        private readonly static int totalCount = maxItemIndex * maxGruopIndex;

        private static SizeManager instance = null;

        private Timer saveTimer = null;

        /// <summary>
        /// Group that new entries are tagged with; it is also written as the two-digit prefix of
        /// the saved file.
        /// </summary>
        private int currentGroup = 0;
        /// <summary>
        /// Set once a save hits an IOException; from then on SetSize no longer starts the save
        /// timer.
        /// </summary>
        private bool ioError = false;
        Dictionary<string, Size> dictionary = new Dictionary<string, Size>();

        private SizeManager()
        {
            // Load data from file
            LoadData();

            // Sixty-second save timer; because SetSize stops and restarts it, it acts as a
            // debounce rather than a periodic save.
            if (saveTimer == null)
            {
                //
                // Create and initialize timer
                //

                saveTimer = new Timer(60000);
                saveTimer.Tick += SaveTimerTick;
            }
        }

        /// <summary>
        /// Stops the pending timer and flushes the cache one last time when the singleton is
        /// collected.
        /// </summary>
        ~SizeManager()
        {
            if (saveTimer != null)
            {
                saveTimer.Stop();
                saveTimer.Tick -= SaveTimerTick;
                saveTimer.Dispose();
            }
            // save data to file
            SaveData();
        }

        /// <summary>
        /// Serialized entry; property names match the constructor parameters so System.Text.Json
        /// can rebuild it through that constructor.
        /// </summary>
        private class Size
        {
            public int width { get; set; }
            public int height { get; set; }

            public int group { get; set; }
            public Size(int width, int height, int group)
            {
                this.group = group;
                this.width = width;
                this.height = height;
            }
        }

        private void LoadData()
        {
            FSLogger.DebugC("LoadData");

            //
            // Read from File
            //

            var fileinfo = new FileInfo(DB.PATH_DATA + filename);
            try
            {
                using (FileStream fs = fileinfo.Open(FileMode.Open))
                {
                    using (StreamReader sr = new(fs))
                    {
                        string jsonData = sr.ReadLine();

                        // The file holds one line: a two-digit group number followed by the JSON
                        // dictionary, for example "03{...}" restores group 3.
                        string groupStrings = jsonData.Substring(0, 2);

                        currentGroup = int.Parse(groupStrings, NumberStyles.Any, CultureInfo.InvariantCulture);

                        string sizesJson = jsonData.Substring(2);

                        Dictionary<string, Size>? size
                            = JsonSerializer.Deserialize<Dictionary<string, Size>>(sizesJson);
                        if (size != null)
                        {
                            dictionary = size;
                        }

                        FSLogger.DebugC("CurrentGroup : %d1w, dictionary.count : %d2", currentGroup, dictionary.Count);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure, such as a missing file, short line or bad JSON, resets the group to
                // 0; the dictionary keeps whatever it held, normally empty.
                currentGroup = 0;
                FSLogger.DebugC("File not found : %s1", s1: ex.Message);
            }

        }

        private void SaveData()
        {
            // Snapshot copied on the calling thread so the background write does not iterate the
            // live dictionary while SetSize changes it.
            Dictionary<string, Size> saveData = new Dictionary<string, Size>(dictionary);

            FSParallelThread.Task(
                delegate (object o)
            {
                var fileinfo = new FileInfo(DB.PATH_DATA + filename);

                // The old file is deleted first so OpenOrCreate writes into an empty file and no
                // trailing bytes from a longer earlier save remain.
                fileinfo.Delete();

                try
                {
                    using (FileStream fs = fileinfo.Open(FileMode.OpenOrCreate))
                    {
                        using (StreamWriter sw = new(fs))
                        {

                            // D2 keeps the prefix exactly two characters for groups 0 to 15,
                            // matching the Substring(0, 2) in LoadData; the group is read when the
                            // task runs, not at snapshot time.
                            string cg = currentGroup.ToString("D2") + JsonSerializer.Serialize(saveData);
                            FSLogger.DebugC("currentGroup.ToString() : %d1, dictionary.count %d2", currentGroup, saveData.Count);
                            sw.WriteLine(cg);
                        }
                    }
                }
                catch (global::System.IO.IOException e)
                {
                    ioError = true;
                    FSLogger.Error(e);
                }
                catch (Exception e)
                {
                    FSLogger.Exception(e);
                }

                return null;
            }, null, false, 5000);
        }

        /// <summary>
        /// A cached sentinel such as -1 or -2 is returned as a normal result here; -1 also signals
        /// a url that is not cached.
        /// </summary>
        private bool GetSize(string url, out int width, out int height)
        {
            if (!dictionary.ContainsKey(url))
            {
                width = -1; height = -1;
                return false;
            }
            var size = dictionary[url];

            width = size.width;
            height = size.height;


            return true;
        }

        private void SetSize(string url, int width, int height)
        {
            // Reset Timer!
            if (saveTimer != null)
            {
                if (saveTimer.IsRunning())
                {
                    saveTimer.Stop();
                }
            }

            // Only new urls can grow the cache, so only they trigger group rotation and eviction;
            // existing entries keep their original group.
            if (!dictionary.ContainsKey(url))
            {
                int count = dictionary.Count;
                // Advances the group each time another 100 entries are filled, for example adding
                // the 101st url moves from group 0 to group 1.
                if (count % maxItemIndex == 0 && count != 0)
                {
                    currentGroup = (currentGroup + 1) % maxGruopIndex;

                    // When the cache holds 1600 entries, the group rotation has wrapped, so up to
                    // 100 entries of the group just re-entered, the oldest ones, are removed to
                    // make room.
                    if (count == totalCount)
                    {
                        int currentCount = 0;

                        List<string> removeList = new List<string>();

                        foreach (var data in dictionary)
                        {
                            if (data.Value.group == currentGroup)
                            {
                                removeList.Add(data.Key);
                                ++currentCount;
                                if (currentCount == maxItemIndex)
                                {
                                    break;
                                }
                            }
                        }

                        if (removeList.Count > 0)
                        {
                            foreach (var rmData in removeList)
                            {
                                dictionary.Remove(rmData);
                            }
                        }

                        FSLogger.DebugC("Remove (Gruop(%d1), Item(%d2))", currentGroup, currentCount);
                    }
                }

                // If eviction found nothing to remove and the cache is still at 1600 entries,
                // everything is dropped and grouping restarts at 0.
                if (dictionary.Count >= totalCount)
                {
                    FSLogger.DebugC("Dictionary OverFlow !!!");

                    dictionary.Clear();
                    currentGroup = 0;
                }

                var newSize = new Size(width, height, currentGroup);
                dictionary[url] = newSize;

                FSLogger.DebugC("Add (group : %d1)%s1", currentGroup, s1: url);
            }
            else
            {
                dictionary[url].width = width;
                dictionary[url].height = height;

                FSLogger.DebugC("Update (group : %d1)%s1", currentGroup, s1: url);
            }

            // Start Timer!
            if (saveTimer != null && !ioError)
            {
                saveTimer.Start();
            }
        }

        private bool AnalyzeImageSize(string url)
        {
            int width = 0;
            int height = 0;

            try
            {
                // Sizes are stored as -2 when ImageInfo cannot read the image and -1 when the file
                // or directory is missing; other exceptions store nothing, so the next lookup
                // tries again.
                if (ImageInfo.GetImageSize(url, out width, out height))
                {
                    SetSize(url, width, height);
                    return true;
                }
                SetSize(url, -2, -2);
                FSLogger.ErrorC("Failed to analyze image size for %s1", s1: url);
            }
            catch (DirectoryNotFoundException e)
            {
                SetSize(url, -1, -1);
                FSLogger.ErrorC("Failed to analyze image size for %s1", s1: url);
                FSLogger.Error(e);
            }
            catch (FileNotFoundException e)
            {
                SetSize(url, -1, -1);
                FSLogger.ErrorC("Failed to analyze image size for %s1", s1: url);
                FSLogger.Error(e);
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }

            return false;
        }

        /// <summary>
        /// Get the image size.
        /// </summary>
        /// <param name="url">The file path or url of the image.</param>
        /// <param name="width">The image width.</param>
        /// <param name="height">The image height.</param>
        /// <returns>The value true if successful; false otherwise.</returns>
        public bool GetImageSize(string url, out int width, out int height)
        {
            // Misses are measured and stored before the second lookup, so a failed measurement
            // that stored a sentinel still returns true with negative sizes.
            if (!dictionary.ContainsKey(url))
            {
                AnalyzeImageSize(url);
            }

            if (dictionary.ContainsKey(url))
            {
                width = dictionary[url].width;
                height = dictionary[url].height;

                FSLogger.DebugC("%s1: %d1X%d2", width, height, s1: url);

                return true;
            }

            // Reached only when measurement threw an unexpected exception and nothing was cached.
            width = height = 0;
            return false;
        }

        public void SetImageSize(string url, int width, int height)
        {
            SetSize(url, width, height);
        }

        /// <summary>
        /// Returning false stops the NUI timer, so each save runs once until SetSize starts the
        /// timer again.
        /// </summary>
        private bool SaveTimerTick(object source, Timer.TickEventArgs e)
        {
            FSLogger.DebugC("saveData");
            SaveData();

            return false;
        }

        /// <summary>
        /// Lazy singleton; creating it loads the file synchronously, and the null check has no
        /// locking.
        /// </summary>
        public static SizeManager GetInstance()
        {
            if (instance == null)
            {
                instance = new SizeManager();
            }

            return instance;
        }
    }
}
