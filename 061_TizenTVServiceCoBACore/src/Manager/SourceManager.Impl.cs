/*
 * Provides SourceManager's private helpers for reading the current source-list snapshot and for
 * asking SourceList, Mbr and configuration about single sources. Each list getter first calls
 * WaitForReady(ReadyForUse.Phase1), then reads the previous source list and the latest added,
 * removed, modified and Mbr-changed collections while holding sourceInfoLock. The per-source
 * helpers call SourceList and Mbr through FSTimeoutCall.Run and turn timeouts, null results and
 * exceptions into fallback values such as Invalid, None, false or null instead of throwing. While
 * readyForUse is below Phase1, category and activity mode come from the values already stored in
 * the SourceInfo.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using Tizen.TV.System;
using Tizen.TV.System.Mbr;
using Tizen.TV.Application;

using Tizen.TV.Service.SourceList;
using Tizen.TV.Broadcast.TVService;

using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.CoBA.Core.Manager
{
    public sealed partial class SourceManager : FSPowerManager.IListener
    {
        /// <summary>
        /// Builds one event-args object from the snapshot fields. Unlike the getters below, which
        /// return new collections, this one assigns the fields as they are, so the caller gets the
        /// manager's own instances.
        /// </summary>
        private void _GetLatestSourceListChangedData(out SourceListChangedEventArgs sourceListData)
        {
            // The work runs inside a CheckTime scope labelled with the method name, and the scope
            // is disposed when the block exits.
            using (CheckTime checkTime = new CheckTime("SourceManager.GetLatestSourceListChangedData"))
            {
                WaitForReady(ReadyForUse.Phase1);
                // Taking the lock around all five reads keeps them from mixing data from different
                // updates, provided writers hold the same lock.
                lock (sourceInfoLock)
                {
                    sourceListData = new SourceListChangedEventArgs
                    {
                        sourceInfoList = this.previousSourceInfoList,
                        addedList = this.latestAddedList,
                        removedList = this.latestRemovedList,
                        modifiedList = this.latestModifiedList,
                        mbrChangedList = this.latestMbrChangedList
                    };
                }
            }
        }

        private void _GetCurrentList(out List<string> currentList)
        {
            using (CheckTime checkTime = new CheckTime("SourceManager.GetCurrentList"))
            {
                WaitForReady(ReadyForUse.Phase1);
                lock (sourceInfoLock)
                {
                    // Only the keys are returned, as a new list, so callers can change it without
                    // touching previousSourceInfoList.
                    currentList = this.previousSourceInfoList.Keys.ToList<string>();
                }
            }
        }

        private void _GetCurrenstSourceInfoList(out Dictionary<string, SourceInfo> currentSourceInfoList)
        {
            WaitForReady(ReadyForUse.Phase1);
            lock (sourceInfoLock)
            {
                // Returns a new dictionary holding the same entries, so adding or removing keys
                // does not affect the stored snapshot.
                currentSourceInfoList = new Dictionary<string, SourceInfo>(this.previousSourceInfoList);
            }
        }

        private void _GetAddedList(out List<string> addedList)
        {
            WaitForReady(ReadyForUse.Phase1);
            lock (sourceInfoLock)
            {
                // ToList returns a separate list, so a later update of latestAddedList does not
                // change what the caller holds.
                addedList = this.latestAddedList.ToList<string>();
            }
        }

        private void _GetRemovedList(out List<string> removedList)
        {
            WaitForReady(ReadyForUse.Phase1);
            lock (sourceInfoLock)
            {
                removedList = this.latestRemovedList.ToList<string>();
            }
        }

        private void _GetModifiedList(out List<string> modifiedList)
        {
            WaitForReady(ReadyForUse.Phase1);
            lock (sourceInfoLock)
            {
                modifiedList = this.latestModifiedList.ToList<string>();
            }
        }

        private void _GetMbrChangedList(out Dictionary<string, string> mbrChangedList)
        {
            WaitForReady(ReadyForUse.Phase1);
            lock (sourceInfoLock)
            {
                // Copies the map of Mbr changes into a new dictionary under the lock, keeping the
                // same key/value pairs.
                mbrChangedList = new Dictionary<string, string>(this.latestMbrChangedList);
            }
        }

        /// <summary>
        /// Reports whether the ready marker path passed to ServiceReadyChecker.WaitServiceReady is
        /// in place. The sourceServiceReady flag is only set to true on success; this method never
        /// clears it.
        /// </summary>
        private bool _IsSourceServiceReady()
        {
            if (ServiceReadyChecker.WaitServiceReady("/run/user/5001/source_service_ready"))
            {
                FSLogger.DebugC("Ready to use SourceList");
                sourceServiceReady = true;
                return true;
            }
            else
            {
                FSLogger.DebugC("SourceList is not ready yet!!!");
                return false;
            }
        }

        /// <summary>
        /// Works like _IsSourceServiceReady but checks the Mbr ready path and sets mbrReady on
        /// success.
        /// </summary>
        private bool _IsMbrReady()
        {
            if (ServiceReadyChecker.WaitServiceReady("/run/user/5001/mbr_service_ready"))
            {
                FSLogger.DebugC("Ready to use Mbr");
                mbrReady = true;
                return true;
            }
            else
            {
                FSLogger.DebugC("Mbr is not ready yet!!!");
                return false;
            }
        }

        /// <summary>
        /// Maps a source to a category through its SourceList device type. It returns Invalid when
        /// the device-type call throws, and None for device types that have no category.
        /// </summary>
        private SourceCategory _SourceCategory(SourceInfo sourceInfo)
        {
            if (sourceInfo == null)
            {
                throw new NullReferenceException("sourceInfo is null");
            }

            SourceCategory sourceCategory = Manager.SourceCategory.Invalid;

            // Before Phase1 the category already stored in sourceInfo is returned unchanged, and
            // SourceList is not queried.
            if (readyForUse < ReadyForUse.Phase1)
            {
                FSLogger.ErrorC("%s1 ===> use previous data [%s2]", FSLogger.GetEnumName(readyForUse), FSLogger.GetEnumName(sourceInfo.SourceCategory));
                return sourceInfo.SourceCategory;
            }

            int deviceType = 0;

            try
            {
                // The enum values are converted to int for the SourceList call, and the out value
                // is captured by the lambda.
                bool ret = FSTimeoutCall.Run((o) => { SourceList.SourceList.GetSourceDeviceType(Convert.ToInt32(sourceInfo.SourceType), out deviceType, Convert.ToInt32(sourceInfo.MbrActivityIndex)); }, null);
                if (ret == false)
                {
                    FSLogger.ErrorC("Timeout - SourceList.GetSourceDeviceType");
                    // On timeout deviceType is reset to 0 rather than keeping whatever the call
                    // may have written.
                    deviceType = 0;
                }
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
                return Manager.SourceCategory.Invalid;
            }

            FSLogger.InfoC("%s1 - SourceDeviceType : %d1", FSLogger.GetEnumName(sourceInfo.SourceType), deviceType);
            // Enum.Parse accepts the numeric string, so this log line works even for a value that
            // has no named member.
            FSLogger.InfoC("%s1 - SourceDeviceType : %s2", FSLogger.GetEnumName(sourceInfo.SourceType), FSLogger.GetEnumName((DeviceType)Enum.Parse(typeof(DeviceType), deviceType.ToString())));

            sourceCategory = Manager.SourceCategory.None;
            try
            {
                switch ((DeviceType)deviceType)
                {
                    // All four set-top box kinds share CABLE_BOX. For example, DeviceType.PVRSTB
                    // yields CABLE_BOX.
                    case DeviceType.CableSTB: 
                    case DeviceType.SatiSTB: 
                    case DeviceType.PVRSTB:
                    case DeviceType.STB:
                        sourceCategory = Manager.SourceCategory.CABLE_BOX; 
                        break;

                    case DeviceType.Game:
                        sourceCategory = Manager.SourceCategory.GAME_CONSOLE;
                        break;

                    case DeviceType.PC:
                    case DeviceType.DVIPC:
                        sourceCategory = Manager.SourceCategory.PC;
                        break;

                    case DeviceType.VCR:
                    case DeviceType.DVD:
                    case DeviceType.BluRay:
                    case DeviceType.HDDVD:
                    case DeviceType.BDDVR:
                        sourceCategory = Manager.SourceCategory.DISC_PLAYER;
                        break;

                    case DeviceType.HTS:
                        sourceCategory = Manager.SourceCategory.HOME_THEATER;
                        break;

                    case DeviceType.OTT:
                        sourceCategory = Manager.SourceCategory.OTT;
                        break;

                    // These listed device types, and any value not matched above, give None, which
                    // means a known but uncategorised device. Invalid is kept for failures.
                    case DeviceType.AVRCV: 
                    case DeviceType.Cam: 
                    case DeviceType.DVI: 
                    case DeviceType.DVIDevices: 
                    case DeviceType.TV: 
                    case DeviceType.IPTV: 
                    default:
                        sourceCategory = Manager.SourceCategory.None;
                        break;
                }
            }
            catch (Exception e)
            {
                FSLogger.Error(e);
                sourceCategory = Manager.SourceCategory.Invalid;
            }

            return sourceCategory;
        }

        /// <summary>
        /// Reads the MBR_SUPPORT flag from configuration on each call; the value is not cached.
        /// </summary>
        private bool _IsMbrSupported()
        {
            bool isMbrSupported;
            FSConfigAdapter.GetInstance().GetConfigBool(FSConfigAdapter.BoolKey.MBR_SUPPORT, out isMbrSupported);
            FSLogger.DebugC("MBR Support : %s1", isMbrSupported ? "T" : "F");

            return isMbrSupported;
        }

        /// <summary>
        /// Finds the Mbr activity mode for a source by matching its MbrActivityIndex against the
        /// activity list Mbr returns. It falls back to None on an invalid index, a timeout, a null
        /// list, no match or an exception.
        /// </summary>
        private SourceMbrActivityMode _MbrActivityMode(SourceInfo sourceInfo)
        {
            if (sourceInfo == null)
            {
                throw new NullReferenceException("sourceInfo is null");
            }

            // Before Phase1 the stored MbrActivityMode is returned without calling Mbr.
            if (readyForUse < ReadyForUse.Phase1)
            {
                FSLogger.ErrorC("[%s1] %s2 ===> use previous data [%s3]", FSLogger.GetEnumName(sourceInfo.SourceType), FSLogger.GetEnumName(readyForUse), FSLogger.GetEnumName(sourceInfo.MbrActivityMode));
                return sourceInfo.MbrActivityMode;
            }

            if (sourceInfo.MbrActivityIndex == SourceMbrActivityIndex.Invalid)
            {
                FSLogger.ErrorC("[%s1] Invalid Activity Index", FSLogger.GetEnumName(sourceInfo.SourceType));
                return SourceMbrActivityMode.None;
            }

            try
            {
                ActivityInfo activityInfoList = null;

                bool ret = FSTimeoutCall.Run((o) => { Mbr.GetActivityInfo(out activityInfoList); }, null);
                if (ret == false)
                {
                    FSLogger.ErrorC("[%s1] Timeout - Mbr.GetActivityInfo", FSLogger.GetEnumName(sourceInfo.SourceType));
                    return SourceMbrActivityMode.None;
                }

                if (activityInfoList == null)
                {
                    FSLogger.ErrorC("[%s1] activityInfoList is null", FSLogger.GetEnumName(sourceInfo.SourceType));
                    return SourceMbrActivityMode.None;
                }

                // Only the first activityNumber entries are scanned. Both indexes are compared as
                // ints because they come from different enum types.
                for (int i = 0; i < activityInfoList.activityNumber; i++)
                {
                    if (Convert.ToInt32(activityInfoList.activityInfoUnit[i].activityIndex) == Convert.ToInt32(sourceInfo.MbrActivityIndex))
                    {
                        // The Mbr mode is cast straight to SourceMbrActivityMode through its int
                        // value, so the two enums must share numbering.
                        SourceMbrActivityMode ret1 = (SourceMbrActivityMode)Convert.ToInt32(activityInfoList.activityInfoUnit[i].activityMode);

                        FSLogger.InfoC("[%s1] MbrActivityMode : %s2 %d1", FSLogger.GetEnumName(sourceInfo.SourceType), FSLogger.GetEnumName(ret1), Convert.ToInt32(ret1));

                        return ret1;
                    }
                }
            }
            catch (NullReferenceException e)
            {
                FSLogger.ErrorC("[%s1] GetActivityInfo does not exist: %s2", FSLogger.GetEnumName(sourceInfo.SourceType), e.Message);
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }

            return SourceMbrActivityMode.None;
        }

        /// <summary>
        /// Returns null when Mbr gives no activity unit. Otherwise it returns a two-slot list: slot
        /// 0 holds the first brand and slot 1 the second, and each stays null unless its device
        /// type is SOURCE or STB.
        /// </summary>
        private void _GetBrandNameForSTB(SourceType sourceType, out List<string> brandName)
        {
            ActivityInfoUnit outActivityInfoUnit = null;
            try
            {
                // The source type is passed to Mbr as an int, and any failure below leaves
                // outActivityInfoUnit null.
                bool ret = FSTimeoutCall.Run((o) => { Mbr.GetActivityInfoBySourceForStb(Convert.ToInt32(sourceType), out outActivityInfoUnit); }, null);
                if (ret == false)
                {
                    FSLogger.ErrorC("Timeout - Mbr.GetActivityInfoBySourceForStb");
                    outActivityInfoUnit = null;
                }
            }
            catch (NullReferenceException e)
            {
                FSLogger.DebugC("Mbr return null: %s1", e.Message);
                outActivityInfoUnit = null;
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
                outActivityInfoUnit = null;
            }

            if (outActivityInfoUnit == null)
            {
                FSLogger.InfoC("%s1 : No Brand Name", FSLogger.GetEnumName(sourceType));
                brandName = null;
                return;
            }

            // The list is always sized two so callers can index either slot; an unused slot holds
            // null rather than being omitted.
            brandName = new List<string> { null, null };

            if (outActivityInfoUnit != null && (outActivityInfoUnit.firstDeviceType == MbrDeviceType.SOURCE || outActivityInfoUnit.firstDeviceType == MbrDeviceType.STB))
            {
                brandName[0] = outActivityInfoUnit.firstBrand.ToString();

                FSLogger.InfoC("1st Brand: %s1", brandName[0]);
            }

            if (outActivityInfoUnit != null && (outActivityInfoUnit.secondDeviceType == MbrDeviceType.SOURCE || outActivityInfoUnit.secondDeviceType == MbrDeviceType.STB))
            {
                brandName[1] = outActivityInfoUnit.secondBrand.ToString();

                FSLogger.InfoC("2nd Brand: %s1", brandName[1]);
            }
        }
        /// <summary>
        /// Reads the connection value for HDMI1 to HDMI8 from the matching config key. Only a
        /// stored value of 1 counts as connected, and any other source type returns false without
        /// reading configuration.
        /// </summary>
        private bool _IsHdmiConnected(SourceType sourceType)
        {
            int retHdmiConnected;
            switch (sourceType)
            {
                case Manager.SourceType.HDMI1: FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.HDMI_1_CONNECTION, out retHdmiConnected);
                    break;
                case Manager.SourceType.HDMI2: FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.HDMI_2_CONNECTION, out retHdmiConnected);
                    break;
                case Manager.SourceType.HDMI3: FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.HDMI_3_CONNECTION, out retHdmiConnected);
                    break;
                case Manager.SourceType.HDMI4: FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.HDMI_4_CONNECTION, out retHdmiConnected);
                    break;
                case Manager.SourceType.HDMI5: FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.HDMI_5_CONNECTION, out retHdmiConnected);
                    break;
                case Manager.SourceType.HDMI6: FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.HDMI_6_CONNECTION, out retHdmiConnected);
                    break;
                case Manager.SourceType.HDMI7: FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.HDMI_7_CONNECTION, out retHdmiConnected);
                    break;
                case Manager.SourceType.HDMI8: FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.HDMI_8_CONNECTION, out retHdmiConnected);
                    break;
                default:
                    return false;
            }
            return retHdmiConnected == 1;
        }
    };
}
