/*
 * Keeps a persistent map from instance ID to a removed-by-user flag. The private constructor loads
 * the JSON file under DB.PATH_DATA once, when the singleton is created. CheckRemovedByUser only
 * reads the map, while UpdateCache inserts or overwrites an entry and then rewrites the whole file
 * at once.
 */
using System;
using System.Collections.Generic;

using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.CoBA.Core {
	internal class RemovedByUserCache : Singleton<RemovedByUserCache> {
		private const string LIST_OF_REMOVED_BY_USER = ".listofremovedbyuser";
		private Dictionary<string, bool> removedList;

		private RemovedByUserCache() {
			LoadRemovedListFile();
		}

		internal bool CheckRemovedByUser(string instanceID) {
			// An unknown ID and a missing map both report false, so an ID counts as removed only
			// after true has been stored for it.
			if(removedList == null) {
				FSLogger.Info("removedList is null");
				return false;
			}
			if(!removedList.ContainsKey(instanceID)) {
				FSLogger.Info("%1 is not contained ", instanceID);
				return false;
			}
			FSLogger.Info("%1 --> %2", instanceID, removedList[instanceID] ? "T" : "F");
			return removedList[instanceID];
		}

		internal bool UpdateCache(string instanceID, bool changedValue) {
			FSLogger.Debug("instanceID %1, changedValue %2", instanceID, changedValue ? "T" : "F");
			if(removedList.ContainsKey(instanceID)) {
				removedList[instanceID] = changedValue;
			} else {
				removedList.Add(instanceID, changedValue);
			}
			SaveRemovedListFile();
			return true;
		}

		private void LoadRemovedListFile() {
			try {
				Dictionary<string, bool> RemovedListFile = null;

				// A missing, unreadable or malformed file lands in the catch, and a file that
				// deserializes to null takes the else branch. Either way the map starts empty and
				// non-null, which UpdateCache depends on.
				using(FSStreamReader sr = new FSStreamReader(DB.PATH_DATA + LIST_OF_REMOVED_BY_USER)) {
					string jsonstring = sr.ReadToEnd();
					RemovedListFile = JsonMap.Deserialize<Dictionary<string, bool>>(jsonstring);
				}

				if(RemovedListFile != null) {
					FSLogger.Debug("Load from file");
					removedList = RemovedListFile;
				} else {
					FSLogger.Error("Initialize removedList");
					removedList = new Dictionary<string, bool>();
				}
			} catch(Exception e) {
				FSLogger.Error("Can't read %1 file: %2", LIST_OF_REMOVED_BY_USER, e.Message);
				removedList = new Dictionary<string, bool>();
			}
		}

		private void SaveRemovedListFile() {
			try {
				// Write failures are only logged. The in-memory entry stays updated and
				// UpdateCache still returns true, so memory and file can differ until the next
				// successful save.
				using(FSStreamWriter sr = new FSStreamWriter(DB.PATH_DATA + LIST_OF_REMOVED_BY_USER)) {
					sr.WriteLine(JsonMap.Serialize(removedList));
				}
			} catch(Exception e) {
				FSLogger.Error("Can't write %1 file: %2", LIST_OF_REMOVED_BY_USER, e.Message);
			}
		}
	}
}
