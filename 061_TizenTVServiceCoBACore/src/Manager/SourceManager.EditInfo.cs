/*
 * Applies a user's source list edits, reads provider settings, reacts to power changes and builds
 * source IDs for SourceManager. _SetEditInfoToSourceList checks under sourceInfoLock that the
 * edited source is still cached. It then parses the edit result JSON and pushes the edit name and
 * device type to SourceList through calls capped at 5000 ms. Finally it stores the raw device type
 * back on the cached SourceInfo. The provider helpers parse JSON strings from FSConfigAdapter. The
 * power listener refreshes the source state on ON and, on any other state, clears the ready flags
 * and builds the cached mounted list from a snapshot taken under the same lock.
 */
using System;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Collections.Generic;
using System.Threading;
using Tizen.TV.Service.CoBA.Common;
using Tizen.Applications;
using Tizen.TV.Application.Fiber;

namespace Tizen.TV.Service.CoBA.Core.Manager
{
    public sealed partial class SourceManager : FSPowerManager.IListener
    {
        /// <summary>
        /// Set source additional information edited by user on SourceList
        /// </summary>
        private bool _SetEditInfoToSourceList(Dictionary<string, string> previousEditPayload, string resultJson)
        {
            // A null payload throws instead of returning false, so the caller has to catch it.
            if (previousEditPayload == null) // check previous edit information
            {
                throw new NullReferenceException("previousEditPayload is null");
            }
            // This lookup sits outside the try, so a payload without "sourceId" throws
            // KeyNotFoundException to the caller.
            string sourceID = previousEditPayload["sourceId"].ToString();
            // The lock covers only this existence check and is released before the SourceList
            // calls, so the entry is checked again before it is written at the end.
            lock (sourceInfoLock)
            {
                if (!previousSourceInfoList.ContainsKey(sourceID))
                {
                    FSLogger.ErrorC("SourceID:[%s1] does not exist!!!", sourceID);
                    return false;
                }
            }

            try
            {
                string sourceName = null;
                string deviceType = null;
                int index = 0;
                using (JsonMap json = new JsonMap())
                {
                    // Only three fields are read before JsonMap is disposed; a missing "index"
                    // becomes 0 through GetValueOrDefault.
                    json.Parse(resultJson);
                    sourceName = json.GetValueStr(json.GetNode("sourceName"));
                    deviceType = json.GetValueStr(json.GetNode("deviceType"));
                    index = json.GetValueInt(json.GetNode("index")).GetValueOrDefault();
                }
                // A non-numeric sourceNumber or mbrIndex throws FormatException, which the outer
                // catch turns into false before anything is set.
                int sourceType = Convert.ToInt32(previousEditPayload["sourceNumber"].ToString());
                int mbrActivityIndex = Convert.ToInt32(previousEditPayload["mbrIndex"].ToString());
                FSLogger.DebugC("EDIT INFO - SourceName[%s1] DeviceType[%s2] Index[%d1] SourceType[%d2] MbrActivityIndex[%d3]", index, sourceType, mbrActivityIndex, sourceName, deviceType);
                string previous_deviceType;
                previous_deviceType = deviceType;

                if (string.IsNullOrEmpty(deviceType))
                {
                    deviceType = Manager.SourceCategory.None.ToString();
                }
                if (string.IsNullOrEmpty(sourceName))
                {
                    sourceName = "";
                }
                // The parse ignores case, so "none" or "NONE" both give SourceCategory.None; a
                // name that is not in the enum throws ArgumentException and the method returns
                // false.
                SourceCategory sourceEnum = (SourceCategory)Enum.Parse(typeof(SourceCategory), deviceType, true);
                DeviceType deviceTypeID = ConvertSourceCategoryToDeviceType(sourceEnum);
                string edit_deviceType;
                // The Dictionary indexer throws on a missing key, and the catch supplies "none".
                // That value later decides whether the device type is written.
                try
                {
                    edit_deviceType = previousEditPayload["deviceType"];
                }
                catch (Exception e)
                {
                    FSLogger.DebugC("No previous deviceType!!! : %s1", e.Message);
                    edit_deviceType = "none";
                }
                string edit_sourceTypeName;
                try
                {
                    edit_sourceTypeName = previousEditPayload["sourceTypeName"];
                }
                catch (Exception e)
                {
                    FSLogger.DebugC("No previous sourceTypeName!!! : %s1", e.Message);
                    edit_sourceTypeName = "";
                }

                GetSourceInfo(sourceID, out var info);
                // The edit name is cleared in two cases. One is when the JSON had no deviceType
                // and the name equals the stored sourceTypeName, for example "HDMI 1" against
                // "HDMI 1". The other is when index is -1 and the source has no detected name. In
                // both cases SetSourceEditName receives an empty string.
                if ((previous_deviceType == null && sourceName == edit_sourceTypeName) || (index == -1 && string.IsNullOrEmpty(info.DetectedName)))
                {
                    FSLogger.InfoC("Original Source was selected:[%s1] => Do NOT Set EditName", sourceName);
                    sourceName = "";
                }

                {
                    string previousSourceName;
                    try
                    {
                        previousSourceName = previousEditPayload["sourceName"];
                    }
                    catch (Exception e)
                    {
                        FSLogger.DebugC("No previous sourceName!!! : %s1", e.Message);
                        previousSourceName = "NONE";
                    }

                    // A false result only means the call did not finish within 5000 ms; it is
                    // logged and the device type step still runs.
                    bool didSet = FSTimeoutCall.Run<object>(o =>
                    {
                        FSLogger.DebugC("Set Source Edit Name - prev:[%s1]   new:[%s2]", previousSourceName, sourceName);
                        SourceList.SourceList.SetSourceEditName(sourceType, sourceName, mbrActivityIndex);
                    }, null, 5000);
                    if (didSet == false)
                    {
                        FSLogger.ErrorC("Timeout - SourceList.SetSourceEditName");
                    }
                }
                FSLogger.DebugC("Set Source Device Type - prev:[%s1]   new:[%s2]", edit_deviceType, deviceType);

                // The device type is written only if the payload already had a non-"none" type or
                // the JSON index is above 0. A first edit with no stored type and index 0 skips
                // it, while index 2 writes it.
                if (!edit_deviceType.Equals("none") || index > 0)
                {
                    bool didSet = FSTimeoutCall.Run<object>(o =>
                    {
                        FSLogger.DebugC("SetSourceDeviceType");
                        SourceList.SourceList.SetSourceDeviceType(sourceType, (int)deviceTypeID, mbrActivityIndex);
                    }, null, 5000);
                    if (didSet == false)
                    {
                        FSLogger.ErrorC("Timeout - SourceList.SetSourceDeviceType");
                    }
                }

                lock (sourceInfoLock)
                {
                    // The entry may have been removed while the lock was released during the
                    // SourceList calls, so it is checked again here and false is returned if it is
                    // gone.
                    if (previousSourceInfoList.ContainsKey(sourceID))
                    {
                        // Stores the unparsed value, so a missing deviceType is saved as null
                        // rather than as "None".
                        previousSourceInfoList[sourceID].EditDeviceType = previous_deviceType;
                    }
                    else
                    {
                        FSLogger.ErrorC("SourceID:[%s1] does not exist!!!", sourceID);
                        return false;
                    }
                }
                return true;
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
                return false;
            }
        }

        /// <summary>
        /// Check whether there is any provider setting or not
        /// </summary>
        /// <returns>true if the provider setting is enabled; false otherwise.</returns>
        private bool _HasProviderSetting()
        {
            // ON_TV_SUPPORT holds either "No", an empty string or a JSON object; only the JSON
            // form can turn provider setting on.
            FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.ON_TV_SUPPORT, out var ontv_setting);
            FSLogger.InfoC("ontv support setting : %s1", ontv_setting);

            if (ontv_setting == "No" || ontv_setting == "")
            {
                return false;
            }

            try
            {
                FSLogger.InfoC("ontv support ");
                string providerSetting = null;
                using (JsonMap json = new JsonMap())
                {
                    json.Parse(ontv_setting);
                    providerSetting = json.GetValueStr(json.GetNode("strProSetting"));
                }
                // The comparison is exact and case-sensitive, so "yes" or a missing strProSetting
                // both give false.
                if (providerSetting != "Yes")
                {
                    return false;
                }
                FSLogger.InfoC("ontv support ");
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
                return false;
            }

            FSLogger.InfoC("ontv support setting end");
            return true;
        }

        /// <summary>
        /// get provider source type for first upper layer boot booster
        /// </summary>
        private bool _GetProviderSourceType(out SourceType sourceType)
        {
            // The MSO config is a JSON object whose config.str_additional_info_with_json_format
            // field is itself a JSON string, so it is parsed twice below.
            FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.MSO, out var ontv_setting);
            if (ontv_setting == null || ontv_setting.Length == 0)
            {
                FSLogger.ErrorC("mso config is unset!!!");
                sourceType = Manager.SourceType.Undefined;
                return false;
            }

            FSLogger.InfoC("mso config : %s1", ontv_setting);

            try
            {
                sourceType = Manager.SourceType.Undefined;
                var ontv_jsonNode = JsonNode.Parse(ontv_setting);
                // If "config" is absent, the second indexer runs on null and throws; the catch
                // returns false with Undefined.
                var certData = (string)ontv_jsonNode["config"]["str_additional_info_with_json_format"];
                if (string.IsNullOrWhiteSpace(certData))
                {
                    FSLogger.ErrorC("Invalid additionalInfoObj. Provider Source is Undefined.");
                    return false;
                }

                var additionalInfoObj = JsonNode.Parse(certData);
                var strLineUpID = (string)additionalInfoObj["strLineUpID"];
                // A line-up ID must be present for the config to count, although its value is not
                // used further.
                if (string.IsNullOrEmpty(strLineUpID))
                {
                    FSLogger.ErrorC("Invalid strLineUpID. Provider Source is Undefined.");
                    return false;
                }

                var strTvSource = (string)additionalInfoObj["strTvSource"];
                FSLogger.InfoC("Provider Source:[%s1]", strTvSource);
                // "AV" and "COMP" map to the first slot of their kind. An unknown or missing
                // strTvSource gives Undefined but still returns true, so true means the config was
                // well formed, not that a source was found.
                switch (strTvSource)
                {
                    case "TV": sourceType = Manager.SourceType.TV; break;
                    case "HDMI1": sourceType = Manager.SourceType.HDMI1; break;
                    case "HDMI2": sourceType = Manager.SourceType.HDMI2; break;
                    case "HDMI3": sourceType = Manager.SourceType.HDMI3; break;
                    case "HDMI4": sourceType = Manager.SourceType.HDMI4; break;
                    case "HDMI5": sourceType = Manager.SourceType.HDMI5; break;
                    case "HDMI6": sourceType = Manager.SourceType.HDMI6; break;
                    case "HDMI7": sourceType = Manager.SourceType.HDMI7; break;
                    case "HDMI8": sourceType = Manager.SourceType.HDMI8; break;
                    case "AV": sourceType = Manager.SourceType.AV1; break;
                    case "COMP": sourceType = Manager.SourceType.COMP1; break;
                    default: sourceType = Manager.SourceType.Undefined; break;
                }

                return true;
            }
            catch (Exception e)
            {
                FSLogger.Error(e);
                sourceType = Manager.SourceType.Undefined;
                return false;
            }
        }

        /// <summary>
        /// Power On/Off 감지용 Callback 함수
        /// </summary>
        /// <param name="current">현재 Power State enum</param>
        /// <param name="previous">이전 Power State enum</param>
        void FSPowerManager.IListener.OnPowerChange(FSPowerManager.State current, FSPowerManager.State previous)
        {
            // Any state other than ON goes to the else branch.
            if (current == FSPowerManager.State.ON) // P2I
            {
                FSLogger.InfoC("Power State changed to ON");
                _TryToUpdateSourceList(false);
                _TryToUpdateCurrentSource();
                // Each ON transition starts a new thread that runs FlagSettingThread with the 5 s
                // and 100 s delays, after the source list and current source updates have been
                // requested.
                new Thread(() => FlagSettingThread(Delay.Delay5Sec, Delay.Delay100Sec)).Start();
            }
            else // I2P
            {
                // 1) Ready 값 false로 초기화
                myContentsPreloadReady = false;
                sourceUpdateReady = false;

                // 2) 소스리스트 캐시 정보 가져오기
                Dictionary<string, SourceInfo> info = new Dictionary<string, SourceInfo>();
                lock (sourceInfoLock)
                {
                    // The cache is copied under the lock so that BuildCachedMountedList can work
                    // on the copy without holding sourceInfoLock.
                    info = new Dictionary<string, SourceInfo>(previousSourceInfoList);
                }
                SourceListHelper.BuildCachedMountedList(info);
            }
        }

        /// <summary>
        /// Check whether the power state is ON
        /// </summary>
        private bool IsPowerOn()
        {
            // Until initialization reaches Done, the method reports power as on so that callers do
            // not skip work. A missing powerManager is also treated as on.
            if (this.readyForUse != ReadyForUse.Done)
            {
                FSLogger.ErrorC("SourceManager State: [%s1] ==> Skip IsPowerOn()", FSLogger.GetEnumName(this.readyForUse));
                return true;
            }
            return this.powerManager == null || this.powerManager.PowerState() == FSPowerManager.State.ON;
        }

        private string _GenerateSourceID(SourceInfo sourceInfo)
        {
            if (sourceInfo == null)
            {
                throw new NullReferenceException("sourceInfo is null");
            }
            try
            {
                // Only the kinds listed below get a suffix; the tuner and every other type keep
                // the bare type name, for example "TV".
                string sourceID = sourceInfo.SourceType.ToString(); ;
                switch (sourceInfo.SourceType)
                {
                    // usb : "USB/UniqueKey", 
                    case Manager.SourceType.USB:
                    case Manager.SourceType.PTP:
                    case Manager.SourceType.DLNA:
                    case Manager.SourceType.RVU:
                    case Manager.SourceType.WIDI:
                    case Manager.SourceType.STORAGE:
                        // Media and network sources are told apart by UniqueKey; a USB source with
                        // key "abc" gets the ID "USB/abc".
                        sourceID += "/" + sourceInfo.UniqueKey;
                        break;
                    // hdmi or av/comp post fix with device slot : "HDMI2/3", "COMP3/1"
                    case Manager.SourceType.AV1:
                    case Manager.SourceType.AV2:
                    case Manager.SourceType.AV3:
                    case Manager.SourceType.COMP1:
                    case Manager.SourceType.COMP2:
                    case Manager.SourceType.COMP3:
                    case Manager.SourceType.HDMI1:
                    case Manager.SourceType.HDMI2:
                    case Manager.SourceType.HDMI3:
                    case Manager.SourceType.HDMI4:
                    case Manager.SourceType.HDMI5:
                    case Manager.SourceType.HDMI6:
                    case Manager.SourceType.HDMI7:
                    case Manager.SourceType.HDMI8:
                        // A negative MbrActivityIndex leaves the bare name, so HDMI2 with index 3
                        // becomes "HDMI2/3" and HDMI2 with index -1 stays "HDMI2".
                        if (sourceInfo.MbrActivityIndex >= 0)
                        {
                            sourceID += "/" + Convert.ToInt32(sourceInfo.MbrActivityIndex).ToString();
                        }
                        break;
                    // tuner 는 단일 ID 유지
                    default:
                        break;
                }
                FSLogger.DebugC("SourceID : %s1", sourceID);
                return sourceID;
            }
            catch (Exception e)
            {
                FSLogger.ErrorC("Error : %s1", e.Message);
                // Returns null instead of throwing, so callers must handle a null ID.
                return null;
            }
        }

        /// <summary>
        /// Call source update and current source update event
        /// </summary>
        private void _TryToUpdateCurrentSource()
        {
            var date = FSLogger.CurrentTime();
            FSLogger.DebugC("_TryToUpdateCurrentSource. %s1", date.ToString());
            void CurrentSourceChange(FSEventManager.Object o)
            {
                DispatchCurrentSourceChangedEvent();
            }
            // The dispatch is handed to FSEventManager at HIGH priority as the CurrentSourceChange
            // callback, with an Object wrapping null as its argument.
            FSEventManager.Send<FSEventManager.Object>(CurrentSourceChange, new FSEventManager.Object(null), FSEventManager.Priority.HIGH);
        }
    }
}
