/*
 * Keeps a per-id record of width, height and shape in memory and saves it to a single file under
 * the data path. The record is loaded once, when the shared instance is built. SetShape adds or
 * updates entries and restarts a 60-second timer, so the file is written one minute after the last
 * change and again when the instance is finalized. Each entry carries a group number that advances
 * every 200 new ids and wraps after 32 groups. This lets an older group be dropped when the store
 * reaches its 6400-entry limit.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Tizen.TV.Service.CoBA.Common;
using Tizen.NUI;
using System.Text.Json;
using System.Globalization;

namespace Tizen.TV.Service.ViewPlugin.Common
{
    public class ShapeManager
    {
        /// <summary>
        /// Stored value for one id; the JSON serializer reads and writes these properties, so their
        /// names are the keys in the saved file.
        /// </summary>
        private class Info
        {
            public int group { get; set; }
            public int width { get; set; }
            public int height { get; set; }
            public Shape shape { get; set; } = Shape.None;
            public Info()
            {
            }
            public Info(int g, int w, int h, Shape shape = Shape.None)
            {
                this.group = g;
                this.shape = shape;
                this.width = w;
                this.height = h;
            }
            public void Update(int w, int h, Shape shape = Shape.None)
            {
                width = w;
                height = h;
                this.shape = shape;
            }
        };

        private static readonly string filename = ".shapeInfo";
        private static readonly int maxItemIndex = 200;
        private static readonly int maxGruopIndex = 32;
        /// <summary>
        /// At most 6400 entries: 200 per group times 32 groups.
        /// </summary>
        private static readonly int totalCount = maxItemIndex * maxGruopIndex;

        private Timer saveTimer = null;
        /// <summary>
        /// Group given to new ids; it stays in 0..31 and is saved as the file's first two
        /// characters.
        /// </summary>
        private int currentGroup = 0;
        private Dictionary<string, Info> dicInfo = new Dictionary<string, Info>();
        /// <summary>
        /// Expects one line: two digits giving currentGroup, directly followed by the JSON
        /// dictionary. A missing or unreadable file or a bad prefix lands in the catch and resets
        /// currentGroup to 0. dicInfo is replaced only when deserialization yields a non-null
        /// dictionary.
        /// </summary>
        private void LoadData()
        {
            FSLogger.DebugC("LoadData");
            FileInfo file = new FileInfo(Tizen.TV.Service.CoBA.Common.DB.PATH_DATA + ShapeManager.filename);
            try
            {
                using (FileStream stream = file.Open(FileMode.Open))
                using (StreamReader streamReader = new StreamReader(stream))
                {
                    var firstLine = streamReader.ReadLine();
                    var lenString = firstLine.Substring(0, 2);

                    currentGroup = Int32.Parse(lenString, NumberStyles.Any, CultureInfo.InvariantCulture);

                    var jsonString = firstLine.Substring(2);

                    var dictionary = JsonSerializer.Deserialize<Dictionary<string, Info>>(jsonString);
                    if (dictionary != null)
                    {
                        dicInfo = dictionary;
                    }
                    FSLogger.DebugC("CurrentGroup : %d1w, dictionary.count : %d2", currentGroup, dicInfo.Count);
                }
            }
            catch (Exception e)
            {
                currentGroup = 0;
                FSLogger.DebugC("File not found : %s1",e.Message);
            }
        }

        /// <summary>
        /// Deletes and recreates the file, writing currentGroup as two digits (7 becomes 07)
        /// followed directly by the serialized dictionary on one line.
        /// </summary>
        private void SaveData()
        {
            FileInfo file = new FileInfo(Tizen.TV.Service.CoBA.Common.DB.PATH_DATA + ShapeManager.filename);
            file.Delete();

            using (FileStream stream = file.Open(FileMode.OpenOrCreate))
            using (StreamWriter streamWriter = new StreamWriter(stream))
            {
                var groupString = currentGroup.ToString("D2");
                var jsonString = groupString + JsonSerializer.Serialize<Dictionary<string, Info>>(dicInfo);
                FSLogger.DebugC("currentGroup.ToString() : %d1, dictionary.count %d2", currentGroup, dicInfo.Count);
                streamWriter.WriteLine(jsonString);
            }

        }

        /// <summary>
        /// For an unknown id, returns false with zero size and Shape.None.
        /// </summary>
        public bool GetShape(string id, out  int width , out int height, out Shape shape)
        {
            shape = Shape.None;
            width = height = 0;

            if (dicInfo.ContainsKey(id) == false)
            {
                return false;
            }

            Info info = dicInfo[id];
            shape = info.shape;
            width = info.width;
            height = info.height;

            return true;
        }
        public void SetShape(string id, int width , int height , Shape shape = Shape.None)
        {
            // Stopping here and starting again at the end makes the timer count a fresh minute
            // from the latest change.
            if (this.saveTimer != null)
            {
                if (this.saveTimer.IsRunning())
                {
                    this.saveTimer.Stop();
                }
            }
            if (dicInfo.ContainsKey(id) == false)
            {
                int _count = dicInfo.Count;

                // Whenever the count before an insert is a non-zero multiple of 200, the next
                // group is opened; for example, 400 entries move new ids from group 1 to group 2.
                if (_count % maxItemIndex == 0 && _count != 0)
                {
                    currentGroup = (currentGroup + 1) % maxGruopIndex;

                    // At the full 6400 entries, the group just opened is reused after wrapping
                    // (group 31 wraps to 0), so up to 200 of its ids are removed to make room.
                    if (_count == totalCount)
                    {
                        int i = 0;
                        var RemoveList = new List<string>();

                        foreach (KeyValuePair<string, Info> pair in dicInfo)
                        {
                            if (pair.Value.group == currentGroup)
                            {
                                RemoveList.Add(pair.Key);
                                i++;

                                if (i == maxItemIndex)
                                {
                                    break;
                                }
                            }
                        }
                        if (RemoveList.Count > 0)
                        {
                            foreach (var s in RemoveList)
                            {
                                dicInfo.Remove(s);
                            }
                        }
                        FSLogger.DebugC("Remove (Gruop(%d1), Item(%d2))", currentGroup, i);
                    }
                }


                // If that removal freed nothing, the whole store is cleared and grouping restarts
                // at 0.
                if (dicInfo.Count >= totalCount)
                {
                    FSLogger.DebugC("Dictionary OverFlow !!!");
                    dicInfo.Clear();
                    currentGroup = 0;
                }
                Info info = new Info(currentGroup, width, height, shape);
                dicInfo[id] = info;

                FSLogger.DebugC("Add (group : %d1) id=%s1, shape=%s2, w=%d2, h=%d3", currentGroup, id, FSLogger.GetEnumName(shape), width, height);
            }
            else
            {
                // Existing ids keep their original group; only size and shape change.
                dicInfo[id].Update(width, height, shape);
                FSLogger.DebugC("Update (group : %d1) id=%s1, shape=%s2, w=%d2, h=%d3", currentGroup, id, FSLogger.GetEnumName(shape), width, height);
            }

            if (this.saveTimer != null)
            {
                this.saveTimer.Start();
            }
        }

        /// <summary>
        /// Returning false makes the timer fire only once for each Start.
        /// </summary>
        private bool SaveTimerTick(object source, Timer.TickEventArgs e)
        {
            FSLogger.DebugC("saveData");
            SaveData();
            return false;
        }

        public static ShapeManager GetInstance()
        {
            if (instance == null)
            {
                instance = new ShapeManager();
            }
            return instance;
        }

        private ShapeManager()
        {
            LoadData();

            if (null == saveTimer)
            {
                // 60000 ms; the timer is not started here, only by SetShape.
                saveTimer = new Timer(60000);
                saveTimer.Tick += SaveTimerTick;
            }
        }

        /// <summary>
        /// Stops and releases the timer, then writes the data one last time.
        /// </summary>
        ~ShapeManager()
        {
            if (null != saveTimer)
            {
                saveTimer.Stop();
                saveTimer.Tick -= SaveTimerTick;
                saveTimer.Dispose();
            }
            SaveData();
        }

        public enum Shape : int
        {
            None,
            Rect,
            RoundRect,
            Function
        }

        static private ShapeManager instance = null;
    }
}
