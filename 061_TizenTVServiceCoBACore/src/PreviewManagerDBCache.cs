/*
 * Exposes the preview cache as a tree of ids, each holding a JSON data string and a
 * comma-separated child list, on top of the cache and write queue of the companion partial class.
 * Setters change the cached entry and queue an insert through InsertDB; they reach the database
 * only after Save wakes the save thread. Reads go through GetData, while the key searches,
 * GetAllData and Keys query the table directly. Removal walks the children first, then deletes the
 * node and unlinks it from its parent. The constructor creates the table at once but schedules the
 * save thread and the low-memory listener on the event manager at low priority.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using System.Threading;
using Tizen.TV.Service.CoBA.Common;
using static Tizen.TV.Service.CoBA.Common.FSConfigAdapter;

namespace Tizen.TV.Service.CoBA.Core
{
    internal partial class PreviewManagerDBCache : FSLogger.IExceptionLog, IConfigIntListener
    {
        /// <summary>
        /// Table name; ParentID names the index on the Parent column.
        /// </summary>
        public static readonly string TableName = "preview";
        public static readonly string ParentID = "parentid";
        /// <summary>
        /// Shared placeholder returned by Item for blank or unknown ids; its Data is null.
        /// </summary>
        protected Entry dummy = new Entry();
        private Thread saveTask = null;
        private bool escape = false;
        private Semaphore sem = null;
        private ControlCoBADB db = null;
        private object entryLock = new object();
        /// <summary>
        /// Cache keyed by id, guarded by entryLock together with commands, removeList, actions and
        /// needToSave.
        /// </summary>
        private Dictionary<string, Entry> entries = null;
        private List<Dictionary<string, string>> commands = null;
        /// <summary>
        /// Ids deleted with saveToDB; an id leaves this list only when it is inserted again.
        /// </summary>
        private List<string> removeList = null;
        private bool lowMemory = false;

        /// <summary>
        /// Upper bound of the version numbers from GetVersion.
        /// </summary>
        private static readonly int MaxTile = 5000;
        private int entryVersion = 0;

        private bool needToSave = false;
        private List<global::System.Action> actions = new List<global::System.Action>();

        public PreviewManagerDBCache()
        {
            using (new CheckTime("PreviewManagerCache:Constructor", global::System.Reflection.MethodBase.GetCurrentMethod().Name))
            {
                try
                {
                    entries = new Dictionary<string, Entry>();
                    commands = new List<Dictionary<string, string>>();
                    removeList = new List<string>();
                    // The count starts at 0, so SaveLater blocks until the first Save.
                    sem = new Semaphore(0, 10);
                    // Thread start and listener registration run later on the event manager; a
                    // Save made before the thread starts leaves the semaphore released for it.
                    FSEventManager.Send<FSEventManager.Object>((o) =>
                    {
                        FSLogger.DebugC("");
                        saveTask = new Thread(new ParameterizedThreadStart(unused => SaveLater()));
                        saveTask.Start();
                        FSLogger.DebugC("");
                        FSConfigAdapter.GetInstance().RegisterConfigIntChanged(IntKey.LOW_MEMORY, this);
                    }, priority: FSEventManager.Priority.LOW);
                    if (db == null)
                    {
                        db = Singleton<ControlCoBADB>.GetInstance();
                    }
                    // Needs db, so it runs after the singleton is fetched. An exception anywhere
                    // in this block is logged and not rethrown.
                    CreateTable();
                }
                catch (global::System.Exception e)
                {
                    FSLogger.Exception(e);
                }
            }
        }

        ~PreviewManagerDBCache()
        {
            FSLogger.UnregisterException(this);
            FSConfigAdapter.GetInstance().UnregisterConfigIntChanged(IntKey.LOW_MEMORY, this);
        }

        /// <summary>
        /// Queues an insert of a fresh entry with null children, which replaces the cached entry
        /// for id and also the child list stored for it. Nothing is written until Save.
        /// </summary>
        public void AddEntry(string parent, string id, string json)
        {
            FSLogger.DebugC("parent:%s1, id:%s2, json:%s3", parent, id, json);
            Entry entry = new Entry(id, parent, null, json);
            InsertDB(entry);
        }

        /// <summary>
        /// Never returns null: blank and unknown ids yield the shared dummy.
        /// </summary>
        protected Entry Item(string id)
        {
            if (string.IsNullOrWhiteSpace(id))
            {
                FSLogger.DebugC("id is null");
                return dummy;
            }
            Entry data = GetData(id);
            if (data == null)
            {
                FSLogger.DebugC("Can't find the key entry class ");
                return dummy;
            }
            return data;
        }

        /// <summary>
        /// Replaces the whole data string and keeps the parent and children; a new entry has
        /// neither. Monitor locks are reentrant, so InsertDB can take entryLock again, and Save
        /// runs after the lock is released.
        /// </summary>
        public void Set(string id, string values, bool save)
        {
            lock (entryLock)
            {
                var entry = GetData(id);
                if (entry == null)
                {
                    entry = new Entry(id, null, null, values);
                    FSLogger.DebugC("Set New:%s1", id);
                }
                else
                {
                    entry.Data = values;
                }

                InsertDB(entry);
            }
            if (save)
            {
                Save();
            }
        }

        /// <summary>
        /// Merges one key into the JSON object in Data, e.g. Data {"a":"1"} with key b and value 2
        /// gives {"a":"1","b":"2"}, with the value stored as a JSON string. Empty Data, or Data
        /// that parses to null (the literal null), is replaced by the serialized one-key
        /// dictionary.
        /// </summary>
        public void Set(string id, string key, string value, bool save)
        {
            FSLogger.DebugC("API Set  ID:%s1, KEY:%s2, VALUE:%s3", id, key, value);
            lock (entryLock)
            {
                var entry = GetData(id);
                if (entry == null)
                {
                    entry = new Entry(id, null, null, null);
                    FSLogger.DebugC("Set New:%s1", id);
                }
                FSLogger.DebugC("old entry.json : %s1%s2", entry.Data == null ? " NULL" : " NOT NULL = ", entry.Data);

                if (!string.IsNullOrEmpty(entry.Data))
                {
                    var jsonString = entry.Data;

                    var jsonObject = JsonNode.Parse(jsonString);

                    if (jsonObject == null)
                    {
                        FSLogger.DebugC("Json node is null");
                        var tempData = new Dictionary<string, string>();
                        tempData.Add(key, value);

                        entry.Data = JsonMap.Serialize(tempData);
                    }
                    else
                    {
                        if (jsonObject[key] == null || jsonObject[key].ToJsonString() != value)
                        {
                            jsonObject[key] = value;
                            entry.Data = jsonObject.ToJsonString();
                        }
                    }

                    FSLogger.DebugC("%s1 %s2", entry.Data, value);
                }
                else
                {
                    var tempData = new Dictionary<string, string>();
                    tempData.Add(key, value);

                    entry.Data = JsonMap.Serialize(tempData);
                }

                FSLogger.DebugC("new entry.json : %s1%s2", entry.Data == null ? " NULL" : " NOT NULL = ", entry.Data);
                InsertDB(entry);
            }
            if (save)
            {
                Save();
            }
        }

        /// <summary>
        /// Makes childList the full child list of id. Each distinct child, loaded or created, gets
        /// Parent set to id and an insert queued; then the parent's Childs becomes the comma-joined
        /// list in first-seen order, e.g. [a, b, a] gives "a,b". An empty list stores "". The
        /// method always returns true.
        /// </summary>
        public bool SetChilds(string id, List<string> childList, bool save)
        {
            lock (entryLock)
            {
                using (new CheckTime("SetChilds " + id))
                {
                    string strChilds = "";
                    var distinctList = childList.Distinct();
                    // Duplicates are reported only in debug mode; the exception is handed to
                    // FSLogger, not thrown, and Distinct has already dropped them.
                    if (FSSystemProperty.IsDebugMode && childList.Count != distinctList.Count())
                    {
                        FSLogger.ErrorC("%s1", id);
                        foreach (string child in childList)
                        {
                            FSLogger.ErrorC("%s1", child);
                        }
                        FSLogger.Exception(new global::System.Exception("Duplicated child"));
                    }

                    foreach (string child in distinctList)
                    {
                        var entryC = GetData(child);
                        if (entryC == null)
                        {
                            entryC = new Entry(child, id, null, null);
                            FSLogger.InfoC("New Child %s1 of %s2", child, id);
                        }
                        else
                        {
                            entryC.Parent = id;
                        }

                        if (string.IsNullOrEmpty(strChilds))
                        {
                            strChilds = child;
                        }
                        else
                        {
                            strChilds = strChilds + "," + child;
                        }

                        InsertDB(entryC);
                    }

                    // Ids containing ONNOW are logged at error level, others at debug level.
                    if (id.Contains("ONNOW"))
                    {
                        FSLogger.ErrorC("%s1, %s2", id, strChilds);
                    }
                    else
                    {
                        FSLogger.DebugC("%s1, %s2", id, strChilds);
                    }

                    // The parent is loaded after its children, so a parent created here has
                    // neither Parent nor data.
                    var entry = GetData(id);
                    if (entry == null)
                    {
                        entry = new Entry(id, null, strChilds, null);
                    }
                    else
                    {
                        entry.Childs = strChilds;
                    }

                    InsertDB(entry);
                }
                if (save)
                {
                    Save();
                }
            }
            return true;
        }

        /// <summary>
        /// Returns true and sets value only when the entry exists, its data is non-empty, and
        /// JsonMap yields a non-empty string for key; otherwise value is left unchanged.
        /// </summary>
        public bool Get(string id, string key, ref string value)
        {
            FSLogger.DebugC("id:%s1, key:%s2", id, key);
            var entry = GetData(id);
            if (entry == null)
            {
                return false;
            }
            if (string.IsNullOrEmpty(entry.Data))
            {
                return false;
            }
            else
            {
                var chkTag = new string[] { key };

                using (var json = new JsonMap())
                {
                    json.Parse(entry.Data);
                    foreach (string tag in chkTag)
                    {
                        string retValue = json.GetValueStr(json.GetNode(tag));
                        if (retValue != null && retValue != "")
                        {
                            value = retValue;
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Queries the table directly, so queued but unsaved changes are not seen; a null result
        /// gives an empty list.
        /// </summary>
        public List<string> GetIDsMatchWithKey(string key, string value)
        {
            FSLogger.DebugC("%s1, %s2", key, value);
            var datas = db.GetAllData(TableName, key, value);
            List<string> ids = new List<string>();
            if (datas == null)
            {
                return ids;
            }

            foreach (var data in datas)
            {
                ids.Add(data[FieldName.Id]);
            }

            return ids;
        }

        /// <summary>
        /// Same as GetIDsMatchWithKey, with GetAllDataContainsKey for the lookup.
        /// </summary>
        public List<string> GetIDsContainsKey(string key, string value)
        {
            FSLogger.DebugC("%s1, %s2", key, value);
            var datas = db.GetAllDataContainsKey(TableName, key, value);
            List<string> ids = new List<string>();
            if (datas == null)
            {
                return ids;
            }

            foreach (var data in datas)
            {
                ids.Add(data[FieldName.Id]);
            }

            return ids;
        }

        /// <summary>
        /// Null for blank or unknown ids, through the dummy.
        /// </summary>
        public string Data(string id)
        {
            var entry = Item(id);
            return entry.Data;
        }

        public List<string> Childs(string id)
        {
            using (new CheckTime(""))
            {
                return GetChild(id);
            }
        }

        /// <summary>
        /// An id in removeList counts as absent; a hit may also cache the row.
        /// </summary>
        public bool Check(string id)
        {
            return GetData(id) == null ? false : true;
        }

        /// <summary>
        /// Depth-first: each child is removed with fromParent true, so it does not rewrite the
        /// child list of a node that is itself being deleted. DeleteItem then removes id and, for
        /// the top call only, unlinks it from its own parent. Example: for A with children B and C,
        /// B and C are removed first, then A, and A is dropped from its parent's list.
        /// </summary>
        private void RemoveItem(string id, bool fromParent, bool saveToDB = true)
        {
            FSLogger.DebugC("API RemoveItem id:%s1, %s2", id, fromParent ? "T" : "F");
            lock (entryLock)
            {
                // GetChild always returns a list, never null.
                List<string> childList = Childs(id);
                if (childList != null)
                {
                    foreach (var child in childList)
                    {
                        RemoveItem(child, true, saveToDB);
                    }
                }

                DeleteItem(id, fromParent, saveToDB);
            }
        }

        /// <summary>
        /// Removal always queues Delete commands. The callback is queued only when saveNow is true;
        /// otherwise it is dropped and the commands wait for a later Save.
        /// </summary>
        public void Remove(string id, bool saveNow, global::System.Action action = null)
        {
            FSLogger.InfoC("API Remove ID: %s1, save: %s2", id, saveNow ? "T" : "F");
            RemoveItem(id, false, true);
            if (saveNow)
            {
                Save(action);
            }
        }

        /// <summary>
        /// True when the entry has no parent or does not exist, so the id is treated as a root.
        /// </summary>
        public bool Parent(string key)
        {
            string parentKey = GetData(key)?.Parent;
            return (string.IsNullOrWhiteSpace(parentKey));
        }

        /// <summary>
        /// Root ids taken from the table rows: the row list comes from the database, while each
        /// parent check goes through the cache. Returns null when the table is empty.
        /// </summary>
        public List<string> Keys()
        {
            List<string> keys = new List<string>();
            List<Entry> datas = GetAllData();

            if (datas == null)
            {
                FSLogger.ErrorC("previewdb empty");
                return null;
            }

            foreach (var data in datas)
            {
                if (Parent(data.Id))
                {
                    keys.Add(data.Id);
                }
            }

            return keys;
        }

        /// <summary>
        /// Builds a text dump of every table row (id, parent, data), followed by the size of each
        /// file under the previewdb data folder.
        /// </summary>
        public string DebugInfo(ref global::System.IO.StreamWriter writer)
        {
            List<Entry> datas = null;

            string ret = "# PreviewManagerCache BEGIN \n";

            datas = GetAllData();
            if (datas != null)
            {
                foreach (var data in datas)
                {
                    ret += $" {data.Id} : {data.Parent} : {data.Data} \n";
                }
            }

            var files = global::System.IO.Directory.GetFiles(DB.PATH_DATA + "previewdb", "*");
            foreach (var file in files)
            {
                var fileInfo = new global::System.IO.FileInfo(file);
                ret += $"{file}:{fileInfo.Length}\n";
            }

            ret += "-----------------\n";
            ret += "# PreviewManagerCache END\n";

            return ret;
        }
    }
}
