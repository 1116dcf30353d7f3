/*
 * Static helpers that turn raw items from the SourceList service into SourceInfo records and work
 * out flags and bookkeeping between an old and a new snapshot of sources. A shared list of mounted
 * USB source IDs is rebuilt from a SourceInfo dictionary, trimmed one item at a time and queried,
 * always under a lock on the list itself. GetLatestSourceList fetches the raw list;
 * BuildSourceInfo, UpdateUSBInfo, BuildSourceCondition and the Update* methods then fill each
 * SourceInfo. BuildMbrChangedCondition, CheckRemovedUSBList and CoordinateList reconcile the
 * previous and new dictionaries, and the hash builders reduce items to strings that can be
 * compared.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.CoBA.Core.Manager
{
    internal static class SourceListHelper
    {
        /// <summary>
        /// Holds the dictionary keys of sources that are USB and marked mounted. Every method that
        /// touches it locks on this same object, so reassigning the field would let callers lock
        /// different lists.
        /// </summary>
        private static List<string> cachedMountedList = new List<string>();
        /// <summary>
        /// Marker searched for in a mount path by GetUSBNodeInfo; the single character right after
        /// it becomes the node letter.
        /// </summary>
        private static readonly string USB_PREFIX = "USBDrive";

        /// <summary>
        /// Thrown only for the not-ready case in GetLatestSourceList, so its catch can log just the
        /// message instead of the whole exception.
        /// </summary>
        internal class SourceListHelperException : Exception
        {
            public SourceListHelperException(string message) : base(message) { }
        }

        /// <summary>
        /// Replaces the cache contents with the keys of USB entries whose mounted flag is true.
        /// Other source types, including USBCAM, are never cached.
        /// </summary>
        public static void BuildCachedMountedList(Dictionary<string, SourceInfo> sourceInfoList)
        {
            lock (cachedMountedList)
            {
                try
                {
                    // Clearing happens before the null check, so a null dictionary leaves the
                    // cache empty rather than stale.
                    cachedMountedList.Clear();

                    if (sourceInfoList == null)
                    {
                        FSLogger.ErrorC("sourceInfoList is null");
                        return;
                    }

                    foreach (KeyValuePair<string, SourceInfo> item in sourceInfoList)
                    {
                        if ((item.Value.SourceType == SourceType.USB) && (item.Value.mounted == true))
                        {
                            cachedMountedList.Add(item.Key);
                            FSLogger.InfoC("Cached USB List: %s1", item.Key);
                        }
                    }
                }
                catch (Exception e)
                {
                    FSLogger.ErrorC("Exception: %s1", e.Message);
                    // Any exception, such as a null SourceInfo value, discards the partly filled
                    // list, so the cache is empty rather than half built.
                    cachedMountedList.Clear();
                }
            }
        }

        public static void ClearCachedMountedList()
        {
            FSLogger.InfoC("");
            lock (cachedMountedList)
            {
                cachedMountedList.Clear();
            }
        }

        /// <summary>
        /// Removes the ID only while the given info still says USB and mounted. If mounted is
        /// already false, the ID stays cached. A null sourceInfo throws inside the lock, and the
        /// lock is released as the exception leaves.
        /// </summary>
        public static void RemoveCachedMountedItem(string sourceID, SourceInfo sourceInfo)
        {
            lock (cachedMountedList)
            {
                if ((sourceInfo.SourceType == SourceType.USB) && (sourceInfo.mounted == true))
                {
                    cachedMountedList.Remove(sourceID);
                    FSLogger.InfoC("Remove Cached USB: %s1", sourceID);
                }
            }
        }

        /// <summary>
        /// Plain membership test on the cached IDs; it takes the lock so it does not race a
        /// concurrent rebuild.
        /// </summary>
        public static bool HasCachedMountedItem(string sourceID)
        {
            lock (cachedMountedList)
            {
                return cachedMountedList.Contains(sourceID);
            }
        }
        
        // NOTE: DO NOT USED in UIPC, because UIPC has manually made cached sourceList
        public static bool GetLatestSourceList(ref List<SourceList.SourceItem> latestSourceList)
        {
            // Captured by the lambda below and written through GetSourceList's out parameter; it
            // is read only after FSTimeoutCall.Run returns.
            List<SourceList.SourceItem> sourceList = null;

            try
            {
                // The not-ready case throws the local exception type, so the catch sets the ref
                // result to null and the method returns false without calling the service.
                if (!SourceManager.GetInstance().IsSourceServiceReady())
                {
                    throw new SourceListHelperException("Source Service is not ready yet!!! ===> ABNORMAL OPERATION!!!");
                }

                // The service call is wrapped in FSTimeoutCall.Run under the label
                // "SourceList.GetSourceList"; whatever the lambda has written by the time Run
                // returns is used.
                FSTimeoutCall.Run<object>(
                        func: (obj) =>
                        {
                            SourceList.SourceList.GetSourceList(out sourceList);
                        },
                        null,
                        10 * 1000,
                        true,
                        funcNameGlobal: "SourceList.GetSourceList"
                        );

                // The caller's reference is overwritten even when the service produced null, so a
                // previous list held there is lost.
                latestSourceList = sourceList;

                if (sourceList == null)
                {
                    FSLogger.ErrorC("SourceList.GetSourceList returns NULL");
                }
                else
                {
                    FSLogger.ErrorC("SourceList: [%d1]", sourceList.Count);
                }
            }
            catch (Exception e)
            {
                // Any failure, from the readiness check or from the call, leaves the caller
                // holding null.
                latestSourceList = null;
                if (e is SourceListHelperException)
                {
                    FSLogger.ErrorC(e.Message);
                }
                else
                {
                    FSLogger.Error(e);
                }
            }
            // An empty but non-null list still counts as success.
            return latestSourceList != null;
        }

        // if 2nd depth exist
        public static void GetSecondDepthHdmi(List<SourceList.SourceItem> sourceList, out Dictionary<SourceType, int> secondDepthHdmi)
        {
            // Counts, for each HDMI port, how many items report that port as their source type; a
            // count above 1 is logged as a second-depth device. For example, two items with HDMI2
            // give secondDepthHdmi[HDMI2] = 2. All eight ports are seeded with 0 so the increment
            // never misses a key and callers can look up any HDMI type.
            secondDepthHdmi = new Dictionary<SourceType, int>()
            {
                { SourceType.HDMI1, 0 },
                { SourceType.HDMI2, 0 },
                { SourceType.HDMI3, 0 },
                { SourceType.HDMI4, 0 },
                { SourceType.HDMI5, 0 },
                { SourceType.HDMI6, 0 },
                { SourceType.HDMI7, 0 },
                { SourceType.HDMI8, 0 },
            };

            // A null sourceList throws here; every item, HDMI or not, is logged first.
            foreach (var item in sourceList)
            {
                string printLog = GetSourceItemPrintLog(item);
                FSLogger.ErrorC("SLI  [%s1]", printLog);

                // Non-HDMI types fall to default and leave the counts unchanged.
                switch ((SourceType)item.sourceType)
                {
                    case SourceType.HDMI1:
                    case SourceType.HDMI2:
                    case SourceType.HDMI3:
                    case SourceType.HDMI4:
                    case SourceType.HDMI5:
                    case SourceType.HDMI6:
                    case SourceType.HDMI7:
                    case SourceType.HDMI8:
                        secondDepthHdmi[(SourceType)item.sourceType]++;
                        break;
                    default:
                        break;
                }
            }

            foreach (KeyValuePair<SourceType, int> item in secondDepthHdmi)
            {
                if (item.Value > 1)
                {
                    FSLogger.ErrorC("%s1 is 2nd depth device", item.Key.GetEnumName());
                }
            }
        }

        /// <summary>
        /// Concatenates one hash code per item in list order, so the same items in a different
        /// order give a different string, and an empty list gives "". string.GetHashCode is not
        /// guaranteed stable across processes, so the result is only comparable within one run.
        /// </summary>
        public static string BuildHashString(List<SourceList.SourceItem> sourceList)
        {
            string hashString = "";
            foreach (SourceList.SourceItem item in sourceList)
            {
                string printLog = GetSourceItemPrintLog(item);
                // There is no separator and hash codes can be negative, so the pieces cannot be
                // split back apart; the string only serves for equality.
                hashString += printLog.GetHashCode().ToString();
            }
            return hashString;
        }

        private static string GetSourceItemPrintLog(SourceList.SourceItem item)
        {
            // Only the fields in this string feed the hash; editState, for example, is not part of
            // it, so a change in it alone leaves the hash unchanged.
            return $"CS:{item.connectionState}|DN:{item.detectedName}|EN:{item.editName}|IP:{item.iconPath}|LIP:{item.launcherFocusedIconPath}|LUIP:{item.launcherUnfocusedIconPath}|MAI:{item.mbrActivityIndex}|SM:{item.settingMethod}|PS:{item.powerState}|ST:{item.sourceType}|UK:{item.uniqueKey}";
        }

        private static string GetUSBInfoPrintLog(SourceInfo sourceInfo)
        {
            // calledApp and deviceType are not included, so they do not influence
            // BuildHashStringForUSB.
            return $"DN:{sourceInfo.UsbDeviceName}|Ven:{sourceInfo.UsbVendorName}|UK:{sourceInfo.UniqueKey}|Vol:{sourceInfo.UsbVolumeName}|DP:{sourceInfo.UsbDevicePath}";
        }

        /// <summary>
        /// Hashes the USB print log of a single source; the same per-process stability limit as
        /// BuildHashString applies.
        /// </summary>
        public static string BuildHashStringForUSB(SourceInfo sourceInfo)
        {
            string printLog = GetUSBInfoPrintLog(sourceInfo);
            return printLog.GetHashCode().ToString();
        }

        public static SourceInfo BuildSourceInfo(SourceList.SourceItem item)
        {
            // Empty strings become null so later checks treat "" and a missing value alike.
            // Numeric fields are cast straight to enums with no range check. USB fields and
            // mounted are not set here; UpdateUSBInfo fills them.
            SourceInfo sourceInfo = new SourceInfo
            {
                SourceType = (SourceType)item.sourceType,
                EditName = item.editName?.Length > 0 ? item.editName : null,
                DetectedName = item.detectedName?.Length > 0 ? item.detectedName : null,
                IconPath = item.iconPath?.Length > 0 ? item.iconPath : null,
                LauncherFocusedIconPath = item.launcherFocusedIconPath?.Length > 0 ? item.launcherFocusedIconPath : null,
                LauncherUnfocusedIconPath = item.launcherUnfocusedIconPath?.Length > 0 ? item.launcherUnfocusedIconPath : null,
                UniqueKey = item.uniqueKey?.Length > 0 ? item.uniqueKey : null,
                ConnectionState = item.connectionState,
                PowerState = (SourcePowerState)item.powerState,
                MbrActivityIndex = (SourceMbrActivityIndex)item.mbrActivityIndex,
                SettingMethod = (SourceSettingMethod)item.settingMethod,
                DeviceTypeEditState = item.editState
            };

            return sourceInfo;
        }
        // NOTE: DO NOT USED in UIPC, because UIPC has manually made cached sourceList
        public static void UpdateUSBInfo(ref SourceInfo sourceInfo, string usbUniqueKey)
        {
            // Captured by the lambda and filled through GetUsbData's out parameter. The call runs
            // through FSTimeoutCall.Run with timeoutMs 5 * 1000 = 5000.
            SourceList.USBData usbData = null;
            try
            {
                // NOTE: GetUsbData() API limits caller's uid mandatory as 5000 or 0, so need to run as EXCEPTIONAL CASE
                FSTimeoutCall.Run<object>(
                    func: (obj) =>
                    {
                        SourceList.SourceList.GetUsbData(usbUniqueKey, out usbData);
                    },
                    timeoutMs: 5 * 1000,
                    funcNameGlobal: "UpdateUSBInfo"
                    );

                if (usbData == null)
                {
                    // A null result is routed into the catch, so sourceInfo keeps all its previous
                    // USB values.
                    throw new InvalidOperationException("GetUsbData returns NULL");
                }

                sourceInfo.UsbCalledApp = usbData.calledApp?.Length > 0 ? usbData.calledApp : null;
                sourceInfo.UsbDeviceType = usbData.deviceType?.Length > 0 ? usbData.deviceType : null;
                sourceInfo.UsbDeviceName = usbData.deviceName?.Length > 0 ? usbData.deviceName : null;
                sourceInfo.UsbVendorName = usbData.vendorName?.Length > 0 ? usbData.vendorName : null;
                sourceInfo.UsbVolumeName = usbData.volumeName?.Length > 0 ? usbData.volumeName : null;
                sourceInfo.UsbDevicePath = usbData.devicePath?.Length > 0 ? usbData.devicePath : null;
                // mounted is derived from the device path just stored, which may be null when the
                // service returned an empty path.
                sourceInfo.mounted = USBInfo.IsValidMountPath(sourceInfo.UsbDevicePath);

                string printLog = GetUSBInfoPrintLog(sourceInfo);
                FSLogger.ErrorC("SLI    [%s1]", printLog);
            }
            catch (Exception e)
            {
                // Failures are logged and swallowed; callers cannot tell from the return whether
                // the update happened.
                FSLogger.ErrorC("Error: SourceList.GetUsbData [%s1]", e.Message);
            }
        }

        /// <summary>
        /// Only ORs flags into Conditions and never clears one, so flags already present stay set.
        /// </summary>
        public static void BuildSourceCondition(ref SourceInfo sourceInfo)
        {
            if (sourceInfo.DetectedName == Globals.ULTRA_HD_BD_WITH_FUNCTIONS)
            {
                sourceInfo.Conditions |= SourceCondition.UltraHD;
            }

            if (sourceInfo.MbrActivityIndex != SourceMbrActivityIndex.Invalid)
            {
                sourceInfo.Conditions |= SourceCondition.Mbr;
            }

            // Example: EditName "Game" with DetectedName "Console" sets Edited; an empty or null
            // EditName, or one equal to the detected name, does not.
            if (sourceInfo.EditName?.Length > 0 && sourceInfo.EditName != sourceInfo.DetectedName)
            {
                sourceInfo.Conditions |= SourceCondition.Edited;
            }

            // BrandLogo needs a detected name and both launcher icon paths non-empty.
            if (sourceInfo.DetectedName != null && !string.IsNullOrEmpty(sourceInfo.LauncherFocusedIconPath) && !string.IsNullOrEmpty(sourceInfo.LauncherUnfocusedIconPath))
            {
                sourceInfo.Conditions |= SourceCondition.BrandLogo;
            }

            // Preset to UNKNOWN so that, if the query leaves the value unchanged, the HDBT test
            // fails. The runtime data type is queried, not the edited one.
            int deviceType = (int)SourceList.DeviceType.UNKNOWN;
            SourceList.SourceList.GetSourceDeviceType(Convert.ToInt32(sourceInfo.SourceType), out deviceType, (int)SourceList.DataType.DATA_RUNTIME);
            if (deviceType == Convert.ToInt32(SourceList.DeviceType.HDBT))
            {
                sourceInfo.Conditions |= SourceCondition.HDBT;
            }
        }

        public static void BuildMbrChangedCondition(
            ref SourceInfo sourceInfo
            , ref List<string> mbrChangedSourceIDs
            , Dictionary<string, SourceInfo> prevSourceInfoList
            , Dictionary<string, SourceInfo> newSourceInfoList
            , Dictionary<SourceType, int> secondDepthHdmi
        )
        {
            // Only previous entries whose key contains "HDMI" as a substring are considered, in
            // the dictionary's enumeration order.
            foreach (KeyValuePair<string, SourceInfo> item in prevSourceInfoList.Where(kvp => kvp.Key.Contains("HDMI")))
            {
                // An old ID already claimed by an earlier source is skipped, so one old ID is
                // matched to at most one new source.
                if (mbrChangedSourceIDs.Contains(item.Key))
                {
                    FSLogger.InfoC("[%s1] exists in mbrChangedSourceIDs", item.Key);
                }
                else if (newSourceInfoList.ContainsKey(item.Key))
                {
                    FSLogger.InfoC("[%s1] exists in newSourceInfoList", item.Key);
                }
                else
                {
                    // A port shared by more than one device, when this source has no MBR index,
                    // stops the whole search with break, not just this candidate.
                    if (secondDepthHdmi.ContainsKey(sourceInfo.SourceType) && secondDepthHdmi[sourceInfo.SourceType] > 1 && sourceInfo.MbrActivityIndex == SourceMbrActivityIndex.Invalid)
                    {
                        FSLogger.InfoC("Second Depth Device : [%s1|%s2] ==> SKIP", sourceInfo.SourceType.GetEnumName(), sourceInfo.MbrActivityIndex.GetEnumName());
                        break;
                    }
                    else if (Globals.IsMbrChanged(item.Value, sourceInfo))
                    {
                        // Records which old ID this source replaces, and the claim is added to
                        // mbrChangedSourceIDs below so later sources skip that ID.
                        sourceInfo.ExtraPreSourceID = item.Key;
                        sourceInfo.Conditions |= SourceCondition.MbrChanged;
                        FSLogger.InfoC("FOUND - [%s1|%s2|%s3|%s4] ==>> [-|%s5|-|-]", sourceInfo.SourceType.GetEnumName(), item.Value?.MbrActivityIndex.GetEnumName(), sourceInfo.EditName, sourceInfo.DetectedName, sourceInfo.MbrActivityIndex.GetEnumName());
                        mbrChangedSourceIDs.Add(item.Key);
                        break;
                    }
                    else if (Globals.IsSameMbr(item.Value, sourceInfo))
                    {
                        // A same-MBR match also ends the search, but without setting MbrChanged.
                        FSLogger.InfoC("[%s1] is same", item.Key);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Relies on Edited already being in Conditions, so BuildSourceCondition must run first.
        /// </summary>
        public static void UpdateEditedSourceInfo(ref SourceInfo sourceInfo, string sourceID, Dictionary<string, SourceInfo> cachedSourceInfoList)
        {
            bool isCachedSourceInfoListContainsSourceID = cachedSourceInfoList.ContainsKey(sourceID);

            if ((sourceInfo.Conditions & SourceCondition.Edited) == SourceCondition.Edited && isCachedSourceInfoListContainsSourceID == true)
            {
                // Keeps the original icon from the cached entry across edits instead of taking the
                // current IconPath.
                sourceInfo.OrgIconPath = cachedSourceInfoList[sourceID].OrgIconPath;
                // The cached map is keyed by edit name; an icon already stored for this name is
                // reused, otherwise the current IconPath is stored. EditName is non-empty here
                // because Edited requires it. Add throws if the new map already holds this name,
                // so it is expected to start empty.
                if (cachedSourceInfoList[sourceID].EditIconPath.ContainsKey(sourceInfo.EditName))
                {
                    sourceInfo.EditIconPath.Add(sourceInfo.EditName, cachedSourceInfoList[sourceID].EditIconPath[sourceInfo.EditName]);
                }
                else
                {
                    sourceInfo.EditIconPath.Add(sourceInfo.EditName, sourceInfo.IconPath);
                }
            }
            else
            {
                // Not edited, or not cached, means the current icon is the original and any
                // edit-icon entries are dropped.
                sourceInfo.OrgIconPath = sourceInfo.IconPath;
                sourceInfo.EditIconPath.Clear();
            }

            // EditDeviceType is only touched for a cached source; a new source keeps whatever
            // value it already had.
            if (isCachedSourceInfoListContainsSourceID == true)
            {
                if (sourceInfo.DeviceTypeEditState == (int)SourceList.DataType.DATA_EDIT)
                {
                    // NOTE: Copy SourceCategory value to EditDeviceType for following query of SourceFilter - GetHuesSOId()
                    sourceInfo.EditDeviceType = sourceInfo.SourceCategory.ToString();
                }
                else
                {
                    sourceInfo.EditDeviceType = null;
                }
            }

            foreach (var item in sourceInfo.EditIconPath)
            {
                FSLogger.DebugC("EDT NEW----- [%s1|%s2]", item.Key, item.Value);
            }

            if (isCachedSourceInfoListContainsSourceID == true)
            {
                foreach (var item in cachedSourceInfoList[sourceID].EditIconPath)
                {
                    FSLogger.DebugC("EDT OLD----- [%s1|%s2]", item.Key, item.Value);
                }
            }
        }

        public static void UpdateSourceNameReplacedCondition(ref SourceInfo sourceInfo, string sourceID, Dictionary<string, SourceInfo> cachedSourceInfoList)
        {
            // Copies the IsSourceNameReplaced flag from the cached entry; it never clears the flag
            // on the new info.
            if (cachedSourceInfoList.ContainsKey(sourceID))
            {
                if ((cachedSourceInfoList[sourceID].Conditions & SourceCondition.IsSourceNameReplaced) == SourceCondition.IsSourceNameReplaced)
                {
                    sourceInfo.Conditions |= SourceCondition.IsSourceNameReplaced;
                }
            }
        }

        // (1) Find Same Mountpath between removed USB and latest USB nodes
        // (2) Put removed USB into latestSourceInfoList because there is no same mountpath for removedUSB in latestSourceInfoList
        public static void CheckRemovedUSBList(ref List<string> removedList, ref Dictionary<string, SourceInfo> latestSourceInfoList, Dictionary<string, SourceInfo> prevSourceInfoList)
        {
            // Every ID in removedList must be a key in prevSourceInfoList, or the lookups below
            // throw KeyNotFoundException.
            var tempRemovedListForDelete = new List<string>();

            foreach (string item in removedList)
            {
                if (prevSourceInfoList[item].SourceType == SourceType.USB)
                {
                    string mountPath = prevSourceInfoList[item].UsbDevicePath;
                    string nodeName = GetUSBNodeInfo(mountPath);

                    // Looks for a current USB entry on the same device path; a match means the old
                    // node really went away and was replaced.
                    var kvpSameMountPath = latestSourceInfoList.Where(item => item.Value.SourceType == SourceType.USB && item.Value.UsbDevicePath == mountPath).FirstOrDefault();
                    // FirstOrDefault on no match yields the default pair with a null key, which
                    // this comparison detects.
                    if (!kvpSameMountPath.Equals(default(KeyValuePair<string, SourceInfo>)))
                    {
                        FSLogger.ErrorC("Remove USB Node: [%s1|%s2] Same Mountpath USB (%s3)", mountPath, item, kvpSameMountPath.Key);
                    }
                    else
                    {
                        // No entry shares the path, so the old entry is put back into the latest
                        // list and taken off removedList. Add throws if that ID is already present
                        // in latest.
                        FSLogger.ErrorC("Keep USB Node: [%s1|%s2|%s3]", nodeName, mountPath, item);
                        latestSourceInfoList.Add(item, prevSourceInfoList[item]);
                        tempRemovedListForDelete.Add(item);
                    }
                }
                else if (prevSourceInfoList[item].SourceType == SourceType.USBCAM)
                {
                    // Any current USBCAM entry, whatever its path, is dropped in favour of the old
                    // one, so the old ID survives.
                    var kvpSameMountPath = latestSourceInfoList.Where(item => item.Value.SourceType == SourceType.USBCAM).FirstOrDefault();
                    if (!kvpSameMountPath.Equals(default(KeyValuePair<string, SourceInfo>)))
                    {
                        FSLogger.ErrorC("Keep USBCam: [%s1 (Remove:%s2)]", item, kvpSameMountPath.Key);
                        latestSourceInfoList.Remove(kvpSameMountPath.Key);
                    }
                    latestSourceInfoList.Add(item, prevSourceInfoList[item]);
                    tempRemovedListForDelete.Add(item);
                }
                else
                {
                    FSLogger.DebugC("NOT USB or USBCAM : %s1", item);
                }
            }

            // Removal is deferred because changing removedList while the foreach above enumerates
            // it would throw.
            foreach (string item in tempRemovedListForDelete)
            {
                removedList.Remove(item);
            }
        }

        public static void CoordinateList(ref Dictionary<string, string> mbrChangedList, ref List<string> removedList, ref List<string> modifiedList)
        {
            // Pairs from mbrChangedList whose value ID is in both removedList and modifiedList.
            // Example: {"A":"B"} with removed ["B"] and modified ["B"] ends as mbrChangedList {}
            // and removed ["A"]. They are collected first because removing from the dictionary
            // during its own enumeration would throw.
            var changedList = new Dictionary<string, string>();

            foreach (var kvp in mbrChangedList)
            {
                if (removedList.Any(item => item == kvp.Value) && modifiedList.Any(item => item == kvp.Value))
                {
                    changedList.Add(kvp.Key, kvp.Value);
                    FSLogger.DebugC("Found - coordinated source [%s1|%s2]", kvp.Key, kvp.Value);
                }
            }

            foreach (var kvp in changedList)
            {
                mbrChangedList.Remove(kvp.Key);
                // IndexOf finds only the first occurrence of the value, and the key takes its
                // place at the same position.
                removedList[removedList.IndexOf(kvp.Value)] = kvp.Key;
            }
        }

        private static string GetUSBNodeInfo(string mountPath)
        {
            try
            {
                // Example: a path ending in "USBDriveA1" yields the character 'A', giving
                // "/dev/sda" after lowercasing. A null path, or a prefix at the very end of the
                // path, throws and the method returns null.
                int startIdx = mountPath.LastIndexOf(USB_PREFIX);
                var nodeInfo = ("/dev/sd" + mountPath[startIdx + USB_PREFIX.Length]).ToLowerInvariant();
                FSLogger.InfoC("%s1 Node Info: [%s2]", mountPath, nodeInfo);
                return nodeInfo;
            }
            catch (Exception e)
            {
                FSLogger.ErrorC("Exception: %s1", e.Message);
            }
            return null;
        }

    }
}
