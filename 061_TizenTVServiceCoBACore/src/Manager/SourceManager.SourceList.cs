/*
 * Turns the platform's source list into a dictionary of SourceInfo keyed by generated source ID,
 * then compares it with the previously published dictionary to build a change event.
 * GetLatestSourceInfoList skips unwanted entries, enriches each remaining entry by source type and
 * returns null when the list's hash string is unchanged, unless forced.
 * MakeSourceListChangedEventArgs splits the IDs into added, removed, modified and MBR-changed
 * lists. It then stores the new dictionary as previousSourceInfoList and the lists in the latest*
 * fields. Both methods read previousSourceInfoList only as a copy taken under sourceInfoLock, and
 * they also share sourceUpdateReady.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Tizen.TV.Service.CoBA.Common;
using SDKSourceList = Tizen.TV.Service.SourceList;

namespace Tizen.TV.Service.CoBA.Core.Manager
{
    public sealed partial class SourceManager : FSPowerManager.IListener
    { 
        // The fields this piece uses (sourceInfoLock ... previousStringToHash) are declared, with their initial values, in SourceManager.cs.

        private void GetLatestSourceInfoList(out Dictionary<string, SourceInfo> sourceInfoList, bool force = false)
        {
            // Keys are the IDs from GenerateSourceID, so two items that produce the same ID
            // collapse into one entry.
            Dictionary<string, SourceInfo> latestSourceInfoList = new Dictionary<string, SourceInfo>(); //< Latest generated list, to be returned
            List<SDKSourceList.SourceItem> targetSourceList = null;
            List<string> newlyFoundMbrSourceList = new List<string>();

            // A failed fetch returns null, which is the same result as "no change", so callers
            // cannot tell the two cases apart.
            if (!SourceListHelper.GetLatestSourceList(ref targetSourceList) || null == targetSourceList)
            {
                sourceInfoList = null;
                return;
            }

            Dictionary<SourceType, int> secondDepthHdmiList;
            // Computed once over the whole raw list and handed to every HDMI-type entry below.
            SourceListHelper.GetSecondDepthHdmi(targetSourceList, out secondDepthHdmiList);
            Dictionary<string, SourceInfo> tmpSourceInfoList = new Dictionary<string, SourceInfo>();
            lock (sourceInfoLock)
            {
                // Copying under the lock lets the helpers below compare against the previous list
                // without holding sourceInfoLock for the whole loop.
                tmpSourceInfoList = new Dictionary<string, SourceInfo>(previousSourceInfoList);
            }
            {
                // The hash string is built from the raw list before any filtering, and USB entries
                // append more text to it inside the loop.
                string stringToHash = SourceListHelper.BuildHashString(targetSourceList);
                int pcCount = 0;
                
                foreach (var tmpSource in targetSourceList)
                {
                    if (null == tmpSource)
                    {
                        continue;
                    }
                    else if ((false == FSSystemProperty.IsUnpluggedSourceDisplayed) &&
                        (false == allowedUnpluggedSourceTypes.Contains((SourceType)tmpSource.sourceType)) &&
                        (false == tmpSource.connectionState))
                    {
                        // An entry is skipped only when all three hold: unplugged sources are not
                        // displayed, its type is not in allowedUnpluggedSourceTypes, and it is
                        // disconnected. Skipped entries are still logged at error level.
                        FSLogger.ErrorC($"SKIP -- [CS:{(tmpSource.connectionState == true ? "T" : "F")}|DN:{tmpSource.detectedName}|EN:{tmpSource.editName}|IP:{tmpSource.iconPath}|LIP:{tmpSource.launcherFocusedIconPath}]");
                        FSLogger.ErrorC($"SKIP -- [LUIP:{tmpSource.launcherUnfocusedIconPath}|MAI:{tmpSource.mbrActivityIndex}|SM:{tmpSource.settingMethod}|PS:{tmpSource.powerState}|ST:{tmpSource.sourceType}|UK:{tmpSource.uniqueKey}]");
                        continue;
                    }

                    SourceInfo targetInfo = SourceListHelper.BuildSourceInfo(tmpSource);
                    // Types not listed in this switch keep only what BuildSourceInfo filled in.
                    switch (targetInfo.SourceType)
                    {
                        case Manager.SourceType.AV1:
                        case Manager.SourceType.AV2:
                        case Manager.SourceType.AV3:
                        case Manager.SourceType.COMP1:
                        case Manager.SourceType.COMP2:
                        case Manager.SourceType.COMP3:
                        case Manager.SourceType.DISPLAYPORT:
                        {
                            SourceListHelper.BuildSourceCondition(ref targetInfo);
                            targetInfo.SourceCategory = _SourceCategory(targetInfo);
                            targetInfo.MbrActivityMode = _MbrActivityMode(targetInfo);
                        }
                        break;
                        case Manager.SourceType.HDMI1:
                        case Manager.SourceType.HDMI2:
                        case Manager.SourceType.HDMI3:
                        case Manager.SourceType.HDMI4:
                        case Manager.SourceType.HDMI5:
                        case Manager.SourceType.HDMI6:
                        case Manager.SourceType.USB_C:
                        case Manager.SourceType.HDMI7:
                        case Manager.SourceType.HDMI8:
                        {
                            SourceListHelper.BuildSourceCondition(ref targetInfo);
                            // BuildMbrChangedCondition sees both the previous snapshot and the
                            // entries added so far in this pass, so its result can depend on the
                            // order of targetSourceList.
                            SourceListHelper.BuildMbrChangedCondition(ref targetInfo, ref newlyFoundMbrSourceList, tmpSourceInfoList, latestSourceInfoList, secondDepthHdmiList);
                            targetInfo.SourceCategory = _SourceCategory(targetInfo);
                            targetInfo.MbrActivityMode = _MbrActivityMode(targetInfo);
                        }
                        break;
                        case Manager.SourceType.USB:
                        {
                            // USB entries get no category or MBR mode here. Their extra hash text
                            // means a change in USB details alone also counts as a list change.
                            SourceListHelper.UpdateUSBInfo(ref targetInfo, tmpSource.uniqueKey);
                            stringToHash += SourceListHelper.BuildHashStringForUSB(targetInfo);
                        }
                        break;
                        case Manager.SourceType.DLNA:
                        {
                            // A DLNA icon path that points to a missing or zero-length file is
                            // cleared. Any exception from FileInfo, such as one from a malformed
                            // path, clears it as well.
                            if (false == string.IsNullOrEmpty(targetInfo.IconPath)) //"Icon Path" must override
                            {
                                try
                                {
                                    global::System.IO.FileInfo iconFileInfo = new global::System.IO.FileInfo(targetInfo.IconPath);
                                    if (false == iconFileInfo.Exists || ! (0 < iconFileInfo.Length))
                                    {
                                        throw new global::System.IO.FileNotFoundException($"Cannot find {targetInfo.IconPath}");
                                    }
                                }
                                catch (Exception e)
                                {
                                    targetInfo.IconPath = null; //< set to default icon path
                                    FSLogger.ErrorC($"Use Default Icon --> Exception: {e.Message}");
                                }
                            }
                        }
                        break;
                    }

                    string generatedSourceID = null;
                    // An entry whose ID is empty, or whose ID generation throws, is dropped from
                    // the result but still counts in the hash string.
                    try
                    {
                        generatedSourceID = GenerateSourceID(targetInfo);
                        if (string.IsNullOrEmpty(generatedSourceID))
                        {
                            FSLogger.ErrorC($"Cannot get SourceID");
                            continue;
                        }
                    }
                    catch (Exception e)
                    {
                        FSLogger.ErrorC($"Cannot get SourceID : {e.Message}");
                        continue;
                    }

                    // Both helpers look up the same ID in the previous snapshot, so user edits and
                    // name-replacement state carry over between refreshes.
                    SourceListHelper.UpdateEditedSourceInfo(ref targetInfo, generatedSourceID, tmpSourceInfoList);
                    SourceListHelper.UpdateSourceNameReplacedCondition(ref targetInfo, generatedSourceID, tmpSourceInfoList);

                    // While sourceUpdateReady is false, each entry's cached mounted item is
                    // removed as the entry is processed.
                    if (false == sourceUpdateReady)
                    {
                        SourceListHelper.RemoveCachedMountedItem(generatedSourceID, targetInfo);
                    }
                     
                    if (targetInfo.SourceCategory == Manager.SourceCategory.PC)
                    {
                        ++pcCount;
                        FSLogger.InfoC($"{generatedSourceID} is PC. [pcCount: {pcCount}]");
                    }
                    try
                    {
                        // If the ID is already present, Add throws ArgumentException. The catch
                        // keeps the first entry and discards this one.
                        latestSourceInfoList.Add(generatedSourceID, targetInfo);
                    }
                    catch (Exception e)
                    {
                        FSLogger.DebugC($"Exception: {e.Message}");
                    }
                }

                FSLogger.InfoC($"Total PC Count : {pcCount}");
                // With two or more PC entries, for example pcCount 2, every entry in the list gets
                // IsSourceNameReplaced, not just the PC ones.
                if (1 < pcCount)
                {
                    foreach (var item in latestSourceInfoList)
                    {
                        FSLogger.InfoC($"{item.Key} set SourceCondition.IsSourceNameReplaced [PC Count: {pcCount}]");
                        item.Value.Conditions |= SourceCondition.IsSourceNameReplaced;
                    }
                }

                // Only the hash string decides whether a change is reported. The stored hash is
                // updated here, but previousSourceInfoList is replaced only later, in
                // MakeSourceListChangedEventArgs.
                if (true == force || stringToHash != previousStringToHash)
                {
                    sourceInfoList = latestSourceInfoList;
                    previousStringToHash = stringToHash;
                }
                else
                {
                    FSLogger.ErrorC($"No Change!!!");
                    sourceInfoList = null; //< There is no change in source list, so latestSourceInfoList won't be filled.
                }
            }
        }

        /// <summary>
        /// Diffs the new dictionary against the stored one and then publishes the new one. It must
        /// run after GetLatestSourceInfoList has returned a non-null list.
        /// </summary>
        private void MakeSourceListChangedEventArgs(
            Dictionary<string, SourceInfo> latestSourceInfoList, out SourceListChangedEventArgs args)
        {
            // This local shadows the field of the same name, so later reads go to the copy taken
            // under the lock, while the final assignment uses this.
            Dictionary<string, SourceInfo> previousSourceInfoList = new Dictionary<string, SourceInfo>();
            lock(sourceInfoLock)
            {
                previousSourceInfoList = new Dictionary<string, SourceInfo>(this.previousSourceInfoList);
            }

            var latestSourceIDs = new List<string>(latestSourceInfoList.Keys);
            foreach (var item in latestSourceIDs)
            {
                FSLogger.DebugC($"Latest SourceID : {item}");
            }

            var previousSourceIDs = new List<string>(previousSourceInfoList.Keys);
            foreach (var item in previousSourceIDs)
            {
                FSLogger.DebugC($"Previous SourceID : {item}");
            }

            //< Step-1: RemovedList -- P-L
            var removedList = previousSourceIDs.Except(latestSourceIDs).ToList(); //< Should be removed from HomeTV
            // Set differences on the IDs: with previous {A,B} and latest {B,C}, removed is {A} and
            // added is {C}.
            FSLogger.DebugC($"RemovedList : {removedList.Count}");
            foreach (var item in removedList)
            {
                FSLogger.DebugC($"  Removed SourceID : {item}");
            }

            //< Step-1: AddedList -- L-P
            var addedList = latestSourceIDs.Except(previousSourceIDs).ToList(); //< Should be added to HomeTV
            FSLogger.DebugC($"AddedList : {addedList.Count}");
            foreach (var item in addedList)
            {
                FSLogger.DebugC($"  Added SourceID : {item}");
            }

            //< Step-2: ModifiedList -- L - Added = U : (L,P)
            var modifiedList = new List<string>();
            // Legacy IDs appear in both dictionaries, so indexing previousSourceInfoList[item]
            // below cannot miss.
            var legacyList = latestSourceIDs.Except(addedList).ToList();
            FSLogger.DebugC($"Legacy List : {legacyList.Count}");
            foreach (var item in legacyList)
            { //< Step-2': ModifiedList -- U : (L,P)
                // SourceInfo.Equals decides whether an entry that stayed in the list is reported
                // as modified.
                if (latestSourceInfoList[item].Equals(previousSourceInfoList[item]))
                {
                    FSLogger.DebugC($"  No Change - SourceID : {item}");
                }
                else
                {
                    FSLogger.DebugC($"  Modified - SourceID : {item}");
                    modifiedList.Add(item);
                }
            }

            var mbrChangedList = new Dictionary<string, string>();
            try
            {
                // Each MbrChanged entry names its old ID in ExtraPreSourceID, and mbrChangedList
                // maps old ID to new ID. If anything in this block throws, the exception is logged
                // and the lists keep the state they had reached.
                var mbrChangedSourceIDs = latestSourceInfoList.Where(kvp => SourceCondition.MbrChanged == (kvp.Value.Conditions & SourceCondition.MbrChanged)).Select(kvp => kvp.Key).ToList();
                if (0 < mbrChangedSourceIDs.Count)
                {
                    FSLogger.DebugC($"MbrChanged List exists --- Count:[{mbrChangedSourceIDs.Count}]");
                    List<string> extraPreSourceIDs = new List<string>();
                    foreach (var extraLatestID in mbrChangedSourceIDs)
                    {
                        string extraPreID = latestSourceInfoList[extraLatestID].ExtraPreSourceID;
                        extraPreSourceIDs.Add(extraPreID);
                        FSLogger.DebugC($"  Old:[{extraPreID}] --->>> New:[{extraLatestID}]");
                        mbrChangedList.Add(extraPreID, extraLatestID);
                    }

                    // In case the original source list and mounted item are same with previousSourceInfoList,
                    foreach (var extraLatestID in mbrChangedSourceIDs)
                    {
                        // A new ID that was already in the previous list and is not itself an old
                        // ID of another change is reported as removed rather than modified.
                        if (true == previousSourceInfoList.ContainsKey(extraLatestID) &&
                            false == mbrChangedList.ContainsKey(extraLatestID))
                        { // This case need to be removed
                            FSLogger.InfoC($"[{extraLatestID}] should be removed!");
                            removedList.Add(extraLatestID);
                            modifiedList.Remove(extraLatestID);
                        }
                    }

                    // Old IDs are reported through mbrChangedList, so they are taken out of
                    // removed, and the new IDs are taken out of added and moved to modified.
                    removedList = removedList.Except(extraPreSourceIDs).ToList();
                    foreach (var item in removedList)
                    {
                        FSLogger.DebugC($"  -- Removed SourceID : {item}");
                    }

                    addedList = addedList.Except(mbrChangedSourceIDs).ToList();
                    foreach (var item in addedList)
                    {
                        FSLogger.DebugC($"  ++ Added SourceID : {item}");
                    }

                    modifiedList.AddRange(mbrChangedSourceIDs);
                    foreach (var item in modifiedList)
                    {
                        FSLogger.DebugC($"  ** Modified SourceID : {item}");
                    }

                    // A new ID can already be in modifiedList from the legacy comparison, and
                    // Distinct drops that second copy.
                    modifiedList = modifiedList.Distinct().ToList(); // Remove duplicated record.
                    foreach (var item in modifiedList)
                    {
                        FSLogger.DebugC($"  **** Modified SourceID : {item}");
                    }
                }
            }
            catch (Exception e)
            {
                FSLogger.DebugC($"Exception: {e.Message}");
            }

            if (false == sourceUpdateReady)
            {
                // This helper can change both removedList and the latest dictionary, so the
                // dictionary published below may differ from the one passed in.
                SourceListHelper.CheckRemovedUSBList(ref removedList, ref latestSourceInfoList, previousSourceInfoList);
            }

            if (0 < notDetectedRemovedList.Count)
            {
                //< notDetectedRemovedList contains the removed USB items, those item may be removed already
                foreach (var item in notDetectedRemovedList)
                {
                    if (string.IsNullOrEmpty(item))
                        continue;
                    // A pending ID is added to removed only if it appears in no list: not added,
                    // removed or modified, not an old MBR ID and not a new MBR ID.
                    if (false == ((false == addedList.Contains(item)) &&
                        (false == removedList.Contains(item)) &&
                        (false == modifiedList.Contains(item)) &&
                        (false == mbrChangedList.ContainsKey(item))) ||
                        (true == mbrChangedList.ContainsValue(item)))
                        continue;
                    FSLogger.ErrorC($"Cannot find [{item}] from all lists ==> remove");
                    removedList.Add(item);
                }
                // The pending IDs are cleared after one pass, so each is considered only once.
                notDetectedRemovedList.Clear();
            }

            // The final adjustment of the MBR-changed, removed and modified lists happens here,
            // before anything is published.
            SourceListHelper.CoordinateList(ref mbrChangedList, ref removedList, ref modifiedList);
            
            lock(sourceInfoLock)
            {
                // Inside one lock, the new dictionary becomes previousSourceInfoList and the
                // latest* fields are set. The event args and these fields refer to the same list
                // objects.
                args = new SourceListChangedEventArgs
                {
                    sourceInfoList = (this.previousSourceInfoList = latestSourceInfoList),
                    addedList = latestAddedList = addedList,
                    removedList = latestRemovedList = removedList,
                    modifiedList = latestModifiedList = modifiedList,
                    mbrChangedList = latestMbrChangedList = mbrChangedList
                };
            }
        }
    }
}
