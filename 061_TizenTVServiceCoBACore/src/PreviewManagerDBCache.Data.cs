/*
 * Keeps an in-memory cache of preview rows (id, parent, comma-separated child ids, data) in front
 * of a database table, and batches the writes to that table. Inserts and deletes change the cache
 * at once and queue commands plus completion callbacks under entryLock. Save wakes the SaveLater
 * thread, which takes the queue, runs it against the database in one call and then runs the
 * callbacks. Each cached entry carries a version: nonzero while its latest insert is still queued,
 * and reset to 0 by the callback once that insert has run, so ClearMemory drops only entries that
 * match the table. Ids deleted but not yet flushed stay in removeList, so lookups treat them as
 * gone instead of reading the old row.
 */
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;
using Entry = Tizen.TV.Service.CoBA.Core.PreviewManagerDBCache.Entry;

namespace Tizen.TV.Service.CoBA.Core
{
    internal partial class PreviewManagerDBCache
    {
        /// <summary>
        /// Column names added to those of FieldNameBase; CreateTable, InsertDB and the row readers
        /// use them as dictionary keys.
        /// </summary>
        internal class FieldName : FieldNameBase
        {
            internal static readonly string Childs = "Childs";
            internal static readonly string Data = "Data";
        }

        /// <summary>
        /// One cached row. Version is 0 when the entry matches the table, and a number from
        /// GetVersion while an insert of it is queued.
        /// </summary>
        internal class Entry : DataBase
        {
            public string Data { get; set; } = null;
            public string Childs { get; set; } = null;
            public int Version { get; set; } = 0;

            public Entry(string id, string parent, string childs, string data)
            {
                Id = id;
                Parent = parent;
                Childs = childs;
                Data = data;
            }

            public Entry()
            {
            }

            ~Entry()
            {
            }

            /// <summary>
            /// Called by the callback that InsertDB queues, after the batch has run. It resets
            /// Version only if no later insert has stamped a new number: with stamps 7 then 8
            /// queued, CheckVersion(7) leaves 8, so ClearMemory keeps the entry until callback 8
            /// resets it.
            /// </summary>
            public void CheckVersion(int version)
            {
                if (version == Version)
                {
                    Version = 0;
                }
            }
        }

        /// <summary>
        /// Runs only when CheckTable reports the table missing; DropTable runs first so creation
        /// starts with no table of that name. Id is unique and is the key column, and an index
        /// named by ParentID is built on Parent.
        /// </summary>
        public void CreateTable()
        {
            if (!db.CheckTable(TableName))
            {
                db.DropTable(TableName);

                Dictionary<string, string> table = new Dictionary<string, string>();
                table.Add(FieldName.Id, "TEXT UNIQUE");
                table.Add(FieldName.Parent, "TEXT");
                table.Add(FieldName.Childs, "TEXT");
                table.Add(FieldName.Data, "TEXT");

                db.CreateDBTable(TableName, table, FieldName.Id);
                db.CreateIndex(TableName, ParentID, FieldName.Parent);
            }
        }

        /// <summary>
        /// The post-increment result is overwritten by the assignment, so the new value is old %
        /// MaxTile + 1: 0 gives 1, 4999 gives 5000, and 5000 wraps to 1. The result is never 0, so
        /// a freshly stamped entry never looks saved.
        /// </summary>
        private int GetVersion()
        {
            //5000 is just a magic number
            entryVersion = (entryVersion++) % MaxTile + 1;
            return entryVersion;
        }

        /// <summary>
        /// Stamps a version, puts the entry into the cache (force bypasses lowMemory, so the
        /// pending entry is cached even under memory pressure), and queues an Insert command
        /// carrying all four columns. Nothing reaches the table until a later Save.
        /// </summary>
        private void InsertDB(Entry entry)
        {
            lock (entryLock)
            {
                entry.Version = GetVersion();
                if (entries.ContainsKey(entry.Id))
                {
                    // Replaces the cached object, so the passed instance takes the place of any
                    // other instance with the same id.
                    entries[entry.Id] = entry;
                }
                else
                {
                    AddEntryToMemory(entry, true);
                }

                Dictionary<string, string> item = new Dictionary<string, string>();
                item.Add(FieldName.Id, entry.Id);
                item.Add(FieldName.Parent, entry.Parent);
                item.Add(FieldName.Childs, entry.Childs);
                item.Add(FieldName.Data, entry.Data);
                item.Add(ControlCoBADB.MultiParam.COMMAND, "Insert");

                // Captured for the callback, so CheckVersion compares against this insert's stamp
                // and not against the entry's value at callback time.
                int version = entry.Version;
                global::System.Action action = new global::System.Action(() =>
                {
                    lock (entryLock)
                    {
                        if (entries.ContainsKey(entry.Id))
                        {
                            entries[entry.Id].CheckVersion(version);
                        }
                    }
                });
                commands.Add(item);
                // A reinserted id stops counting as deleted in GetFromMemory.
                removeList.RemoveAll((item) => item == entry.Id);
                actions.Add(action);
            }
        }

        /// <summary>
        /// ClearMemory keeps entries whose inserts are still queued; those inserts land in the
        /// recreated table at the next flush.
        /// </summary>
        public void ClearDB()
        {
            db.DropTable(TableName);
            ClearMemory();
            CreateTable();
        }

        /// <summary>
        /// Removes one id from the cache and, unless fromParent is set, from its parent's child
        /// list; that list is rewritten through SetChilds, which queues inserts. With saveToDB set,
        /// a Delete command is queued and the id joins removeList, so reads return null before the
        /// flush.
        /// </summary>
        private void DeleteItem(string id, bool fromParent, bool saveToDB)
        {
            FSLogger.DebugC("DeleteItem id:%s1", id);
            lock (entryLock)
            {
                // to remove from parent item;
                string parent = "NONE";
                if (entries.ContainsKey(id))
                {
                    parent = entries[id].Parent;
                    entries[id] = null;
                    entries.Remove(id);
                }

                // "NONE" means the id was not cached, while a cached entry with no parent gives
                // null and skips this step. GetData returns null for ids in removeList and may
                // otherwise load the row from the table.
                if (parent == "NONE")
                {
                    parent = GetData(id)?.Parent;
                }

                FSLogger.DebugC("%s1", parent ?? "null");

                if (!fromParent && !string.IsNullOrEmpty(parent))
                {
                    var childList = GetChild(parent);
                    childList.RemoveAll((item) => item == id);
                    SetChilds(parent, childList, false);
                }

                // Without saveToDB no Delete is queued, so the table row stays.
                if (!saveToDB)
                {
                    return;
                }

                Dictionary<string, string> item = new Dictionary<string, string>();
                item.Add(FieldName.Id, id);
                item.Add(ControlCoBADB.MultiParam.COMMAND, "Delete");
                commands.Add(item);
                removeList.Add(id);
            }
        }

        /// <summary>
        /// Checks the cache first: an id in removeList counts as found with a null entry, so a
        /// deleted but unflushed id returns null without reading the table. On a miss, the first
        /// matching row is cached with Version 0 (unless lowMemory) and returned; the result is
        /// null when no row exists.
        /// </summary>
        public Entry GetData(string id)
        {
            var exist = GetFromMemory(id, out Entry entry);
            if (exist)
            {
                return entry;
            }

            var datas = db.GetData(TableName, id);

            if (datas == null || datas.Count == 0)
            {
                return null;
            }

            entry = new Entry(datas[0][FieldName.Id], datas[0][FieldName.Parent], datas[0][FieldName.Childs], datas[0][FieldName.Data]);

            // Logs only data that does not open a JSON object.
            if (entry.Data != null && !entry.Data.StartsWith("{"))
            {
                FSLogger.InfoC("%s1 => %s2", id, entry.Data);
            }

            AddEntryToMemory(entry);
            return entry;
        }

        /// <summary>
        /// Reads the table directly and bypasses the cache, so queued inserts and deletes are not
        /// reflected. Returns null, not an empty list, when the table has no rows.
        /// </summary>
        public List<Entry> GetAllData()
        {
            var datas = db.GetAllData(TableName);
            List<Entry> entryList = new List<Entry>();
            if (datas == null || datas.Count == 0)
            {
                return null;
            }

            foreach (var data in datas)
            {
                entryList.Add(new Entry(data[FieldName.Id], data[FieldName.Parent], data[FieldName.Childs], data[FieldName.Data]));
            }

            return entryList;
        }

        /// <summary>
        /// Resolves the entry like GetData and returns the Childs column split on commas, e.g.
        /// "a,b" gives [a, b]. An empty or null column, a missing row, or an id in removeList (null
        /// entry) gives an empty list.
        /// </summary>
        public List<string> GetChild(string id)
        {
            string childStr = "";
            List<string> childs = new List<string>();

            bool exist = GetFromMemory(id, out Entry entry);
            if (exist)
            {
                childStr = entry?.Childs;
            }
            else
            {
                var datas = db.GetData(TableName, id);
                if (datas == null || datas.Count == 0)
                {
                    return childs;
                }

                entry = new Entry(datas[0][FieldName.Id], datas[0][FieldName.Parent], datas[0][FieldName.Childs], datas[0][FieldName.Data]);
                AddEntryToMemory(entry);
                childStr = datas[0][FieldName.Childs];
            }

            FSLogger.DebugC("%s1", id);

            if (string.IsNullOrEmpty(childStr))
            {
                return childs;
            }

            var tmp = childStr.Split(',');
            foreach (var child in tmp)
            {
                childs.Add(child);
            }

            return childs;
        }

        /// <summary>
        /// Queues the optional callback and wakes SaveLater. needToSave releases the semaphore at
        /// most once per pending batch, which keeps its count under the maximum of 10 set in the
        /// constructor; a Release past that maximum would throw SemaphoreFullException.
        /// </summary>
        public void Save(global::System.Action action = null)
        {
            lock (entryLock)
            {
                if (action != null)
                {
                    actions.Add(action);
                }
                if (!needToSave)
                {
                    needToSave = true;
                    sem.Release();
                }
            }
        }

        /// <summary>
        /// Body of the background save thread. Each wake takes the queued commands and callbacks
        /// under the lock and resets needToSave, so later Save calls start a new batch. The
        /// database call and the callbacks run outside the lock, then a 100 ms sleep spaces out the
        /// flushes.
        /// </summary>
        private void SaveLater()
        {
            FSThread.SetName("PMSave");
            while (!escape)
            {
                sem.WaitOne();
                List<Dictionary<string, string>> tmpCommands = null;
                List<global::System.Action> tmpActions = null;

                lock (entryLock)
                {
                    tmpCommands = new List<Dictionary<string, string>>(commands);
                    commands.Clear();
                    tmpActions = new List<global::System.Action>(actions);
                    actions.Clear();
                    needToSave = false;
                }

                db.ExecuteMulti(TableName, tmpCommands);
                FSLogger.DebugC("%d1", tmpActions.Count);
                // Callbacks run only after ExecuteMulti returns; the ones from InsertDB then reset
                // versions to 0.
                foreach (var action in tmpActions)
                {
                    action.Invoke();
                }
                global::System.Threading.Thread.Sleep(100);
            }
        }

        /// <summary>
        /// Removes only entries with Version 0, that is, rows loaded from the table or already
        /// flushed; entries with queued inserts stay cached. The keys are copied first because the
        /// dictionary changes inside the loop.
        /// </summary>
        public void ClearMemory()
        {
            lock (entryLock)
            {
                int clearedEntry = 0;
                List<string> clearIds = new List<string>(entries.Keys);
                foreach (var id in clearIds)
                {
                    if (entries[id].Version == 0)
                    {
                        entries[id] = null;
                        entries.Remove(id);
                        clearedEntry++;
                    }
                }
                FSLogger.DebugC("remove: %d1", clearedEntry);
            }
        }

        /// <summary>
        /// Calls RemoveItem with saveToDB false: the id and its descendants leave the cache and no
        /// Delete is queued, but the parent's child list is still rewritten through SetChilds.
        /// </summary>
        public void RemoveFromMemroy(string id)
        {
            FSLogger.DebugC(id);
            RemoveItem(id, false, false);
        }

        /// <summary>
        /// For LOW_MEMORY, the CRITICAL and FOREGROUND_KILL levels set lowMemory and evict the
        /// saved entries; any other level clears the flag, so reads are cached again.
        /// </summary>
        public void OnChange(FSConfigAdapter.IntKey key, int changedValue)
        {
            FSLogger.InfoC("Config Changed : key[%s1] value[%d1]", FSLogger.GetEnumName(key), changedValue);
            switch (key)
            {
                case FSConfigAdapter.IntKey.LOW_MEMORY:
                    if (changedValue == (int)MemoryLevel.CRITICAL || changedValue == (int)MemoryLevel.FOREGROUND_KILL)
                    {
                        //prevent all of the memory usages.
                        lowMemory = true;
                        ClearMemory();
                    }
                    else
                    {
                        lowMemory = false;
                    }
                    break;
            }
        }

        /// <summary>
        /// Never replaces an existing entry. While lowMemory is set, only forced adds (from
        /// InsertDB) are cached and reads from the table are not.
        /// </summary>
        private void AddEntryToMemory(Entry entry, bool force = false)
        {
            if (lowMemory && !force)
                return;
            FSLogger.DebugC("%s1", entry.Id);
            lock (entryLock)
            {
                if (!entries.ContainsKey(entry.Id))
                {
                    entries.Add(entry.Id, entry);
                }
            }
        }

        /// <summary>
        /// Returns true with a cached entry or, for ids in removeList, with entry null, so callers
        /// stop at the cache for deleted ids. False means the table must be read.
        /// </summary>
        private bool GetFromMemory(string id, out Entry entry)
        {
            entry = null;
            lock (entryLock)
            {
                if (entries.ContainsKey(id))
                {
                    FSLogger.DebugC("Return : %s1", id);
                    entry = entries[id];
                    return true;
                }

                if (removeList.Contains(id))
                {
                    FSLogger.DebugC("Remove : %s1", id);
                    return true;
                }
            }
            return false;
        }
    }
}
