/*
 * Answers HDMI questions for the source manager: each port's detection state and setter, read from
 * config as a comma-separated pair; whether only a receiver is connected on a port, asked through
 * HDMI-CEC under a time limit; whether a source counts as a cable box or a live-TV cable box; and
 * whether an HDMI source type falls within the configured port count. _GetHdmiDetectionState
 * reduces the pair to its first field, and _IsHdmiDetected turns a detection state into a yes/no.
 * The cable-box checks read the shared readyForUse stage and recompute category and MBR activity
 * mode through _SourceCategory and _MbrActivityMode.
 */
using System;
using System.Diagnostics;

using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.CoBA.Core.Manager
{
    public sealed partial class SourceManager : FSPowerManager.IListener
    {
        /// <summary>
        /// Gets the detection state and setter for one HDMI port. Only HDMI1 to HDMI8 have a config
        /// key, so any other source type returns false and leaves value null.
        /// </summary>
        internal bool GetHdmiDetectionStateAndSetter(SourceType sourceType, out Tuple<String, String> value)
        {
            value = null;

            FSConfigAdapter.StrKey key;
            switch (sourceType)
            {
                case Manager.SourceType.HDMI1: key = FSConfigAdapter.StrKey.DETECTION_STATE_AND_SETTER_HDMI1; break;
                case Manager.SourceType.HDMI2: key = FSConfigAdapter.StrKey.DETECTION_STATE_AND_SETTER_HDMI2; break;
                case Manager.SourceType.HDMI3: key = FSConfigAdapter.StrKey.DETECTION_STATE_AND_SETTER_HDMI3; break;
                case Manager.SourceType.HDMI4: key = FSConfigAdapter.StrKey.DETECTION_STATE_AND_SETTER_HDMI4; break;
                case Manager.SourceType.HDMI5: key = FSConfigAdapter.StrKey.DETECTION_STATE_AND_SETTER_HDMI5; break;
                case Manager.SourceType.HDMI6: key = FSConfigAdapter.StrKey.DETECTION_STATE_AND_SETTER_HDMI6; break;
                case Manager.SourceType.HDMI7: key = FSConfigAdapter.StrKey.DETECTION_STATE_AND_SETTER_HDMI7; break;
                case Manager.SourceType.HDMI8: key = FSConfigAdapter.StrKey.DETECTION_STATE_AND_SETTER_HDMI8; break;
                default: return false;
            }

            // A failed config read and an empty string are both failures, and the key name is
            // logged.
            if (!FSConfigAdapter.GetInstance().GetConfigStr(key, out string csv) || string.IsNullOrEmpty(csv))
            {
                FSLogger.ErrorC("GetConfigStr error - key: %s1", FSLogger.GetEnumName(key));
                return false;
            }

            try
            {
                // The first comma-separated field is the detection state and the second is the
                // setter, so "detected,abc" gives ("detected", "abc") and any further fields are
                // ignored. A value with no comma throws IndexOutOfRangeException at the second
                // index before value is assigned, so the catch below returns false with value
                // still null.
                String[] list = csv.Split(',');
                String detectionState = list?[0];
                String setter = list?[1];

                value = new Tuple<String, String>(detectionState, setter);
                FSLogger.DebugC("%s1 Detection State : %s2, %s3", FSLogger.GetEnumName(sourceType), detectionState, setter);

                return ((detectionState != null) &&
                        (setter != null) &&
                        (value != null));
            }
            catch(Exception ex)
            {
                FSLogger.Exception(ex);
            }

            return false;
        }

        /// <summary>
        /// Returns only the detection-state half of the pair. It is false whenever the pair lookup
        /// fails or the state is null.
        /// </summary>
        private bool _GetHdmiDetectionState(SourceType sourceType, out String detectionState)
        {
            detectionState = null;

            try
            {
                if (this.GetHdmiDetectionStateAndSetter(sourceType, out Tuple<String, String> value))
                {
                    detectionState = value?.Item1;

                    FSLogger.DebugC("%s1 Detection State : %s2", FSLogger.GetEnumName(sourceType), detectionState);
                    return (detectionState != null);
                }
            }
            catch (Exception ex)
            {
                FSLogger.Exception(ex);
            }

            return false;
        }

        private bool _IsHdmiDetected(SourceType sourceType)
        {
            if (!this.GetHdmiDetectionState(sourceType, out String detectionState))
            {
                return false;
            }

            // Needs an exact, case-sensitive match with "detected". Any other text, or a failed
            // lookup, counts as not detected.
            return (detectionState == "detected");
        }

        private bool _GetReceiverConnectionState(SourceType sourceType, out ReceiverConnectionState connectionState)
        {
            try
            {
                // The CEC call takes a port index rather than the source type. result starts at -1
                // so that a call that never finishes still has a defined value.
                int hdmiPort = SourceTypeConverter.GetHdmiPortIndex(sourceType);
                int result = -1;

                // The call runs under FSTimeoutCall with a limit of 5.0e3, that is 5000, matching
                // the 5-second note. The lambda writes into the captured result.
                bool ret = FSTimeoutCall.Run(/* timeout 5.0sec */
                    (obj) =>
                    {
                        result = Tizen.TV.System.Hdmicec.HdmiCec.CecIsOnlyReceiverConnected(hdmiPort);
                    }
                    , (Object)null, (int)5.0e3);

                // On timeout the raw result is forced back to -1 before conversion, so a late
                // write from the call is not used.
                if (!ret)
                {
                    FSLogger.ErrorC("Timeout - HdmiCec.CecIsOnlyReceiverConnected");
                    result = -1;
                }

                // Enum.ToObject accepts integers that are not defined members of
                // ReceiverConnectionState, so the raw CEC value passes through unchanged.
                connectionState = (ReceiverConnectionState)Enum.ToObject(typeof(ReceiverConnectionState), result);
                FSLogger.ErrorC("Receiver Connection State : SourceType [%s1], [%s2]", FSLogger.GetEnumName(sourceType), FSLogger.GetEnumName(connectionState));

                // Any positive state is narrowed to one of two members. If second depth is
                // reported as exactly 1 the state becomes Detected2nd, and any other return gives
                // Receiver. Zero and negative states are kept as converted.
                if (connectionState > 0)
                {
                    int hasSecondDepth = Tizen.TV.System.Hdmicec.HdmiCec.CecCheckIsSecondDepthAvailable();
                    FSLogger.ErrorC("CecCheckIsSecondDepthAvailable : %d1", hasSecondDepth);
                    if (hasSecondDepth == 1)
                    {
                        connectionState = ReceiverConnectionState.Detected2nd;
                    }
                    else
                    {
                        connectionState = ReceiverConnectionState.Receiver;
                    }
                }

                // Returns true even after a timeout. It is false only when an exception is thrown,
                // and then the state is Unknown.
                return true;
            }
            catch(Exception ex)
            {
                connectionState = ReceiverConnectionState.Unknown;
                FSLogger.Exception(ex);
            }

            return false;
        }

        /// <summary>
        /// This is based on SourceCategory only.
        /// </summary>
        /// <param name="sourceInfo"></param>
        /// <returns></returns>
        private bool _IsCableBox(SourceInfo sourceInfo)
        {
            if (sourceInfo == null)
            {
                FSLogger.ErrorC("SourceInfo is NULL");
                return false;
            }

            // Until the stage reaches COMPILING_SOURCE, the answer comes from the values already
            // cached on sourceInfo. A source counts as a cable box if it is CABLE_BOX, or if it is
            // HOME_THEATER with MbrActivityIndex >= 0 and STBHTS mode.
            if (this.readyForUse < ReadyForUse.COMPILING_SOURCE)
            {
                FSLogger.ErrorC("%s1 ===> use previous data [%s2|%s3|%s4]", FSLogger.GetEnumName(this.readyForUse), FSLogger.GetEnumName(sourceInfo.SourceCategory),
                                                                             FSLogger.GetEnumName(sourceInfo.MbrActivityIndex), FSLogger.GetEnumName(sourceInfo.MbrActivityMode));
                return ((sourceInfo.SourceCategory == Manager.SourceCategory.CABLE_BOX) || ((sourceInfo.SourceCategory == Manager.SourceCategory.HOME_THEATER) &&
                                                                                    (sourceInfo.MbrActivityIndex >= 0) &&
                                                                                    (sourceInfo.MbrActivityMode == SourceMbrActivityMode.STBHTS)));
            }

            try
            {
                // From COMPILING_SOURCE on, category and activity mode are recomputed rather than
                // cached, but the same rule decides. Exceptions are logged and give false.
                SourceCategory sourceCategory = _SourceCategory(sourceInfo);
                if (sourceCategory == Manager.SourceCategory.CABLE_BOX)
                {
                    return true;
                }
                else
                {
                    FSLogger.ErrorC("Invalid Source: [%s1] [ORG:%s2]", FSLogger.GetEnumName(sourceCategory), FSLogger.GetEnumName(sourceInfo.SourceCategory));

                    if (sourceCategory == Manager.SourceCategory.HOME_THEATER && (sourceInfo.MbrActivityIndex >= 0))
                    {
                        SourceMbrActivityMode mbrActivityMode = _MbrActivityMode(sourceInfo);
                        if (mbrActivityMode == SourceMbrActivityMode.STBHTS)
                        {
                            FSLogger.ErrorC("  But, MBR Activity Mode is [%s1]", FSLogger.GetEnumName(mbrActivityMode));
                            return true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                FSLogger.Error(ex);
            }

            return false;
        }

        /// <summary>
        /// Unlike _IsCableBox, this has no shortcut for the readyForUse stage. The category is
        /// always recomputed, and failing to get it returns false.
        /// </summary>
        private bool _IsLiveTVCableBox(SourceInfo sourceInfo)
        {
            if (sourceInfo == null)
            {
                FSLogger.ErrorC("SourceInfo is NULL");
                return false;
            }

            try
            {
                SourceCategory sourceCategory = _SourceCategory(sourceInfo);
                if (sourceCategory != Manager.SourceCategory.CABLE_BOX)
                {
                    FSLogger.ErrorC("Invalid Source: [%s1] [ORG:%s2]", FSLogger.GetEnumName(sourceCategory), FSLogger.GetEnumName(sourceInfo.SourceCategory));

                    // A HOME_THEATER source with MbrActivityIndex >= 0 in STBHTS mode returns true
                    // at once. It skips the MBR and provider checks that a CABLE_BOX source must
                    // pass below.
                    if (sourceCategory == Manager.SourceCategory.HOME_THEATER && (sourceInfo.MbrActivityIndex >= 0))
                    {
                        SourceMbrActivityMode mbrActivityMode = _MbrActivityMode(sourceInfo);
                        if (mbrActivityMode == SourceMbrActivityMode.STBHTS)
                        {
                            FSLogger.ErrorC("  But, MBR Activity Mode is [%s1]", FSLogger.GetEnumName(mbrActivityMode));
                            return true;
                        }
                    }

                    return false;
                }
            }
            catch (Exception ex)
            {
                FSLogger.ErrorC("Cannot get SourceCategory: %s1", ex.Message);
                return false;
            }

            // A CABLE_BOX source counts as live TV only if MBR is available for its source type,
            // or if it is the provider's source type. Otherwise the result is false.
            if (MbrManager.GetInstance().IsAvailable(sourceInfo.SourceType))
            {
                FSLogger.ErrorC("MBR Available [%s1][SC:%s2]", FSLogger.GetEnumName(sourceInfo.SourceType), FSLogger.GetEnumName(sourceInfo.SourceCategory));
                return true;
            }

            SourceType providerSourceType;
            _GetProviderSourceType(out providerSourceType);

            if (sourceInfo.SourceType == providerSourceType)
            {
                FSLogger.ErrorC("MSO Provider Available [%s1][SC:%s2]", FSLogger.GetEnumName(sourceInfo.SourceType), FSLogger.GetEnumName(sourceInfo.SourceCategory));
                return true;
            }

            FSLogger.ErrorC("Non-MBR or Non-MSO [%s1][SC:%s2]", FSLogger.GetEnumName(sourceInfo.SourceType), FSLogger.GetEnumName(sourceInfo.SourceCategory));
            return false;
        }

        private bool _IsValidHdmiSource(SourceType sourceType)
        {
            // Get number of HDMI ports
            FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.NUMBER_OF_HDMI_PORTS, out int numOfHdmiPort);
            // A configured count of zero rejects every source type.
            if (numOfHdmiPort == 0)
            {
                FSLogger.DebugC("The number of Hdmi is 0");
                return false;
            }

            bool ret = false;
            switch (sourceType)
            {
                case Manager.SourceType.HDMI1:
                case Manager.SourceType.HDMI2:
                case Manager.SourceType.HDMI3:
                case Manager.SourceType.HDMI4:
                case Manager.SourceType.HDMI5:
                case Manager.SourceType.HDMI6:
                case Manager.SourceType.HDMI7:
                case Manager.SourceType.HDMI8:
                    // The port index must lie in 1..numOfHdmiPorts inclusive. With 4 ports
                    // configured, an index of 5 is rejected even though HDMI5 is a valid enum
                    // value. Source types that are not HDMI fall to the default case and give
                    // false.
                    int port = SourceTypeConverter.GetHdmiPortIndex(sourceType);
                    if ((1 <= port) && (port <= numOfHdmiPort))
                    {
                        ret = true;
                    }
                    break;
                default:
                    FSLogger.DebugC("%s1 is not hdmi source!", FSLogger.GetEnumName(sourceType));
                    break;
            }

            return ret;
        }
    }
}
