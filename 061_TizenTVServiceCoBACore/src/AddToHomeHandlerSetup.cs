/*
 * Follows the setup wizard and HDMI auto-detection results for AddToHomeHandler. The MBR setup
 * "done" notice starts an initial setup pass in NotifySourceListChangedEvent. Wizard-mode changes
 * from vconf reach OnSetupEvent, which keeps inSetupProcess, afterOOBE and lastMbrSetupMode up to
 * date. When a device setup mode ends, OnSetupEvent flushes the HDMI ports whose detection failed
 * as home requests. The failed list grows by comparing each port's detection state with the value
 * stored for it in previousDetectionStateList.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core.Manager;
using Tizen.TV.System;


namespace Tizen.TV.Service.CoBA.Core
{
    internal partial class AddToHomeHandler : IConfigStrListener
    {
        /// <summary>
        /// Only MBR_SETUP_MODE with the value "done" acts. It runs the initial setup pass first and
        /// clears afterOOBE afterwards.
        /// </summary>
        public void OnChange(FSConfigAdapter.StrKey key, string changedValue)
        {
            FSLogger.DebugC("key: %s1, value: %s2", FSLogger.GetEnumName(key), changedValue);

            switch (key)
            {
                case FSConfigAdapter.StrKey.MBR_SETUP_MODE:
                    if (changedValue == "done")
                    {
                        NotifySourceListChangedEvent(null, SetupMode.Initial);
                        afterOOBE = false;
                    }

                    break;
            }
        }

        /// <summary>
        /// PNP and initial setup set inSetupProcess. The three device setup modes are only
        /// recorded. Any other value falls back to WIZARD_STATUS_WIZARD_RUN, where 1 means the
        /// wizard is running, and leaves lastMbrSetupMode as it was.
        /// </summary>
        private bool CheckInSetupProcessMode()
        {
            string mbrSetupMode;

            FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.WIZARD_MODE, out mbrSetupMode);
            switch (mbrSetupMode)
            {
                case "PNP_SETUP":
                case "INITIAL_SETUP":
                    inSetupProcess = true;
                    lastMbrSetupMode = mbrSetupMode;
                    break;
                case "HOTPLUG_SETUP":
                case "UNIVERSAL_REMOTE_SETUP":
                case "PROVIDER_RECOMMEND_SETUP":
                    lastMbrSetupMode = mbrSetupMode;
                    break;
                default:
                    int wizardStatus;
                    FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.WIZARD_STATUS_WIZARD_RUN, out wizardStatus);
                    inSetupProcess = wizardStatus == 1;
                    break;
            }

            return inSetupProcess;
        }

        private void OnWizardModeVconfCallBack(IntPtr node, IntPtr userData)
        {
            // Copies the native vconf node into a managed struct and reads its string value as an
            // ANSI string.
            VconfKeyNode keyNode = Marshal.PtrToStructure<VconfKeyNode>(node);

            OnSetupEvent(new FSEventManager.Object(this, Marshal.PtrToStringAnsi(keyNode.strValue)));
        }

        private bool IsInSetupProcess()
        {
            FSLogger.DebugC("%s1", inSetupProcess ? "T" : "F");
            return inSetupProcess;
        }

        private void OnSetupEvent(FSEventManager.Object context)
        {
            FSLogger.DebugC("OnSetupEvent for MAIN Thread");

            // The new mode is the first element of the object array carried by the event.
            string mbrSetupMode = (string)((object[])context.param)[0];
            FSLogger.InfoC("OnSetupEvent: [%s1]", mbrSetupMode);

            bool needtoCheckAddSourceList = false;
            // Uses the previous mode, because lastMbrSetupMode is only overwritten at the end.
            if (DeviceSetupMode(lastMbrSetupMode))
                needtoCheckAddSourceList = true;

            // Reset on every event, so afterOOBE ends up true only for an OFF that directly
            // follows PNP_SETUP.
            afterOOBE = false;
            // Device setup modes fall through without a case and leave inSetupProcess unchanged.
            switch (mbrSetupMode)
            {
                case "PNP_SETUP":
                case "INITIAL_SETUP":
                    inSetupProcess = true;
                    break;
                case "OFF":
                    if (lastMbrSetupMode == "PNP_SETUP")
                    {
                        afterOOBE = true;
                    }
                    inSetupProcess = false;
                    if (needtoCheckAddSourceList)
                        NotifyDeviceSetupDone();
                    break;
            }

            lastMbrSetupMode = mbrSetupMode;
        }

        private bool DeviceSetupMode(string setupMode)
        {
            return setupMode == "HOTPLUG_SETUP" ||
                   setupMode == "UNIVERSAL_REMOTE_SETUP" ||
                   setupMode == "PROVIDER_RECOMMEND_SETUP";
        }

        /// <summary>
        /// Refreshes the failed list from the current sources, then requests all entries at once as
        /// direct Movable adds. For example, a failed SourceType HDMI2 is keyed "HDMI2" through
        /// ToString. The list is cleared before the request is sent.
        /// </summary>
        private void NotifyDeviceSetupDone()
        {
            Dictionary<string, SourceInfo> currentSourceList;
            SourceManager.GetInstance().GetCurrentSourceInfoList(out currentSourceList);
            UpdateDetectionFailedList(currentSourceList);

            if (detectionFailedSourceList.Count > 0)
            {
                Dictionary<string, AddToHomeMode> candidates =
                    detectionFailedSourceList.ToDictionary(item => item.ToString(),
                        item => AddToHomeMode.Movable);

                foreach (KeyValuePair<string, AddToHomeMode> item in candidates)
                    FSLogger.DebugC("Request Add: %s1", item.Key);
                detectionFailedSourceList.Clear();

                RequestAddToHome(candidates, AddToHomeManager.AddToHomeFrom.Hotplug, true);
            }
        }

        private void UpdateDetectionStateList()
        {
            // Copies the keys first, because the loop assigns into the same dictionary. A port
            // whose state can't be read keeps its old value.
            List<SourceType> detectableList = new List<SourceType>(previousDetectionStateList.Keys);

            foreach (SourceType type in detectableList)
            {
                Tuple<string, string> detection_state_and_setter;
                if (SourceManager.GetInstance()
                    .GetHdmiDetectionStateAndSetter(type, out detection_state_and_setter))
                {
                    FSLogger.ErrorC("Update %s1 (%s2,%s3)", FSLogger.GetEnumName(type), detection_state_and_setter.Item1,
                        detection_state_and_setter.Item2);

                    previousDetectionStateList[type] = detection_state_and_setter;
                }
            }
        }

        /// <summary>
        /// Merges newly failed types into detectionFailedSourceList without duplicates.
        /// </summary>
        private void UpdateDetectionFailedList(Dictionary<string, SourceInfo> currentSourceList)
        {
            List<SourceType> failedClass = new List<SourceType>();
            GetDetectionFailedSourceList(currentSourceList, ref failedClass);
            foreach (SourceType item in failedClass)
            {
                if (detectionFailedSourceList.Contains(item))
                    continue;

                FSLogger.DebugC("Add %s1", FSLogger.GetEnumName(item));
                detectionFailedSourceList.Add(item);
            }
        }

        /// <summary>
        /// Handles valid HDMI sources that have a stored state. A port fails when it was
        /// "not_detected" and now reads ("no_need", "mbr") or ("unknown", "autodetection").
        /// </summary>
        private void GetDetectionFailedSourceList(Dictionary<string, SourceInfo> curSourceList,
                                                  ref List<SourceType> failedList)
        {
            if (curSourceList == null)
            {
                FSLogger.ErrorC("postSourceList is null!!!");
                return;
            }

            foreach (KeyValuePair<string, SourceInfo> item in curSourceList)
            {
                if (!IsAutoDetectionSupportSource(item.Value.SourceType))
                {
                    FSLogger.DebugC("no auto detectable. %s1", FSLogger.GetEnumName(item.Value.SourceType));
                    continue;
                }

                if (!previousDetectionStateList.ContainsKey(item.Value.SourceType))
                {
                    FSLogger.DebugC("no ContainsKey. %s1", FSLogger.GetEnumName(item.Value.SourceType));
                    continue;
                }

                Tuple<string, string> stateAndSetterPre;
                if (!previousDetectionStateList.TryGetValue(item.Value.SourceType, out stateAndSetterPre) ||
                    stateAndSetterPre == null)
                {
                    FSLogger.InfoC("fail get value. %s1", FSLogger.GetEnumName(item.Value.SourceType));
                    continue;
                }

                Tuple<string, string> stateAndSetterCur;
                SourceManager.GetInstance().GetHdmiDetectionStateAndSetter(item.Value.SourceType,
                    out stateAndSetterCur);

                FSLogger.DebugC("[%s1] %s2,%s3 -> %s4,%s5",
                    FSLogger.GetEnumName(item.Value.SourceType),
                    stateAndSetterPre.Item1, stateAndSetterPre.Item2,
                    stateAndSetterCur.Item1, stateAndSetterCur.Item2);

                if (stateAndSetterPre.Item1 == "not_detected" &&
                    ((stateAndSetterCur.Item1 == "no_need" && stateAndSetterCur.Item2 == "mbr") ||
                     (stateAndSetterCur.Item1 == "unknown" && stateAndSetterCur.Item2 == "autodetection")))
                {
                    FSLogger.InfoC("Add %s1 to failedList", FSLogger.GetEnumName(item.Value.SourceType));
                    failedList.Add(item.Value.SourceType);
                }

                // Stored on every pass, so each transition is reported once.
                previousDetectionStateList[item.Value.SourceType] = stateAndSetterCur;
            }
        }

        /// <summary>
        /// Acts only on IDs that contain "HDMI". Anything from "/" onward is cut off, so "HDMI1/x"
        /// becomes "HDMI1", and the rest is parsed case-insensitively as a SourceType. Enum.Parse
        /// throws for a name that is not a member.
        /// </summary>
        private void RemoveFromDetectionFailedList(string sourceID)
        {
            if (sourceID == null || !sourceID.Contains("HDMI"))
                return;

            if (sourceID.Contains("/"))
                sourceID = sourceID.Substring(0, sourceID.IndexOf("/"));

            SourceType sourceType = (SourceType)Enum.Parse(typeof(SourceType), sourceID, ignoreCase: true);

            //If source is detectable, remove from detection failed list
            FSLogger.InfoC("%s1 -> %s2. Check to remove from detection failed list", sourceID, FSLogger.GetEnumName(sourceType));
            if (IsAutoDetectionSupportSource(sourceType))
                RemoveFromDetectionFailedList(sourceType);
        }

        private void RemoveFromDetectionFailedList(SourceType sourceType)
        {
            if (detectionFailedSourceList.Contains(sourceType))
            {
                FSLogger.ErrorC("Remove from detectionFailedSourceList. %s1", FSLogger.GetEnumName(sourceType));
                detectionFailedSourceList.Remove(sourceType);
            }
        }

        /// <summary>
        /// Returns false when auto detection during OOBE is unsupported and the wizard is in
        /// PNP_SETUP or has just left it. Otherwise it returns true.
        /// </summary>
        private bool NeedToAddDetectedSources()
        {
            if (FSSystemProperty.IsAutoDetectionOOBESupport == false &&
                (lastMbrSetupMode == "PNP_SETUP" || afterOOBE))
            {
                FSLogger.InfoC(
                    "Auto Detection is not supported during OOBE. Do not add source tiles to launcher.");
                return false;
            }

            return true;
        }
    }
}
