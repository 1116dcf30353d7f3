/*
 * Holds the soundbar display flags for one source and recomputes them from the HDMI connection
 * config and HDMI-CEC queries. UpdateReceiverFlags is the entry point. It checks the port's
 * connection key and asks CEC what kind of receiver is attached. It derives the Anynet+ menu flag
 * from that raw answer, then lets SetSoundbarVisibleFlag rewrite the answer before choosing the
 * visibility and receiver-title flags. Slow native calls run under FSTimeoutCall, so a stalled
 * query ends up as result -1. Instances are plain mutable objects, and the copy constructor is how
 * the manager takes independent snapshots.
 */
using System;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Manager;
using Tizen.TV.System;
using Tizen.TV.System.Hdmicec;
using Tizen.TV.System.Mbr;

namespace Tizen.Tv.App.CoBA.Components.Home;

public partial class SourceSoundbarManager {
    public class SoundbarState {
        public SourceType sourceType = SourceType.NONE;
        /// <summary>
        /// These defaults are the same values UpdateReceiverFlags sets for an unplugged source, so
        /// a freshly built state looks like one whose port is not connected.
        /// </summary>
        public bool SoundbarVisible = true;
        public bool ReceiverTitleFlag = false;
        public bool ShowAnynetPlusMenu = false;

        /// <summary>
        /// Builds a state with the default flags; GetSoundbarState returns one of these when the
        /// source has no cached entry.
        /// </summary>
        internal SoundbarState(SourceType sourceType) {
            this.sourceType = sourceType;
        }

        /// <summary>
        /// Copies every field, so the manager gets a snapshot it can change or hand out without
        /// touching the cached object.
        /// </summary>
        internal SoundbarState(SoundbarState other) {
            sourceType = other.sourceType;
            SoundbarVisible = other.SoundbarVisible;
            ReceiverTitleFlag = other.ReceiverTitleFlag;
            ShowAnynetPlusMenu = other.ShowAnynetPlusMenu;
        }

        internal void UpdateReceiverFlags() {
            // An unplugged or non-HDMI source skips every CEC query and falls back to the
            // defaults: soundbar shown, no receiver title, no Anynet+ menu.
            if (!IsConnected()) {
                SoundbarVisible = true;
                ReceiverTitleFlag = false;
                ShowAnynetPlusMenu = false;
            } else {
                ReceiverConnectionState connectionState = GetCecIsOnlyReceiverConnected(sourceType);
                // The menu flag is set from the state exactly as CEC reported it. This happens
                // before SetSoundbarVisibleFlag can rewrite connectionState through ref, so the
                // menu flag reflects the unrewritten value even when the second-depth check
                // changes it.
                SetAnynetPlusMenuSupportedFlag(connectionState);
                /* Soundbar Visible */
                SetSoundbarVisibleFlag(sourceType, ref connectionState);
                // Logs the state after any rewrite, since the ref parameter updated
                // connectionState in place.
                FSLogger.ErrorC(">>> SourceType [%s1], [%s2]", s1: FSLogger.GetEnumName(sourceType), s2: FSLogger.GetEnumName(connectionState));
            }
        }

        public bool IsConnected() {
            int[] connected = new int[1];
            // 2 is the value read as not connected. Source types without a case below keep it, so
            // for them the method always returns false.
            connected[0] = 2;
            // Each HDMI variant, including the PC and STB ones, has its own connection key.
            switch (sourceType) {
                case SourceType.HDMI1:
                    FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.HDMI1_CONNECTED, out connected[0]);
                    break;
                case SourceType.HDMI2:
                    FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.HDMI2_CONNECTED, out connected[0]);
                    break;
                case SourceType.HDMI3:
                    FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.HDMI3_CONNECTED, out connected[0]);
                    break;
                case SourceType.HDMI4:
                    FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.HDMI4_CONNECTED, out connected[0]);
                    break;
                case SourceType.HDMI1_PC:
                    FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.HDMI1_PC_CONNECTED, out connected[0]);
                    break;
                case SourceType.HDMI2_PC:
                    FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.HDMI2_PC_CONNECTED, out connected[0]);
                    break;
                case SourceType.HDMI1_STB:
                    FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.HDMI1_STB_CONNECTED, out connected[0]);
                    break;
                case SourceType.HDMI2_STB:
                    FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.HDMI2_STB_CONNECTED, out connected[0]);
                    break;
                default:
                    break;
            }

            // Any value other than 2 counts as connected; for example, 0 and 1 both return true.
            return (connected[0] != 2);
        }

        private ReceiverConnectionState GetCecIsOnlyReceiverConnected(SourceType sourceType) {
            // -1 is the fallback when the port lookup throws or the CEC call does not finish in
            // time.
            int result = -1;
            try {
                int hdmiPort = SourceTypeConverter.GetHdmiPortIndex(sourceType);
                bool ret = FSTimeoutCall.Run(delegate (object o)
                {
                    result = HdmiCec.CecIsOnlyReceiverConnected(hdmiPort);
                });
                if (ret == false) {
                    FSLogger.ErrorC("Timeout - HdmiCec.CecIsOnlyReceiverConnected");
                    // A timed-out call is reported as -1, the same value as a failure.
                    result = -1;
                }
            }
            catch (Exception ex) {
                FSLogger.Exception(ex);
            }
            // Enum.ToObject converts any integer without checking that it names a member, so -1 or
            // an unknown CEC code passes through as an unnamed ReceiverConnectionState value.
            ReceiverConnectionState connectionState = (ReceiverConnectionState) Enum.ToObject(typeof(ReceiverConnectionState), result);
            FSLogger.ErrorC("GetCecIsOnlyReceiverConnected : SourceType [%s1], [%s2]", s1: FSLogger.GetEnumName(sourceType), s2: FSLogger.GetEnumName(connectionState));
            return connectionState;
        }

        private void SetAnynetPlusMenuSupportedFlag(ReceiverConnectionState connectionState) {
            // Only SOUNDBAR and TVONLY enable the menu; every other value, named or not, clears
            // it.
            if (connectionState == ReceiverConnectionState.SOUNDBAR || connectionState == ReceiverConnectionState.TVONLY) {
                ShowAnynetPlusMenu = true;
            } else {
                ShowAnynetPlusMenu = false;
            }
        }

        private void SetSoundbarVisibleFlag(SourceType sourceType, ref ReceiverConnectionState connectionState) { // sound_bar_visible
            try {
                // States ordered after TVONLY in the enum are resolved by the second-depth check
                // into either SOUNDBAR or NOTCONNECTED. The caller sees the rewrite through ref.
                if (connectionState > ReceiverConnectionState.TVONLY) {
                    // Check if receiver requests 2nd depth
                    int secondEnabled = HdmiCec.CecCheckIsSecondDepthAvailable();
                    // Only a return of exactly 1 counts as available; 0 or any other value
                    // rewrites the state to NOTCONNECTED.
                    if (secondEnabled == 1) {
                        FSLogger.InfoC(
                            "%s1 update connectionState %s2 -> Detected2nd, (CecCheckIsSecondDepthAvailable: %d1)",
                            secondEnabled,
                            s1: FSLogger.GetEnumName(sourceType),
                            s2: FSLogger.GetEnumName(connectionState));
                        connectionState = ReceiverConnectionState.SOUNDBAR;
                    } else {
                        FSLogger.InfoC(
                            "%s1 update connectionState %s2 -> Receiver, (CecCheckIsSecondDepthAvailable: %d1)",
                            secondEnabled,
                            s1: FSLogger.GetEnumName(sourceType),
                            s2: FSLogger.GetEnumName(connectionState));
                        connectionState = ReceiverConnectionState.NOTCONNECTED;
                    }
                }
                FSLogger.InfoC("SourceType [%s1], connectionState [%s2]",
                    s1: FSLogger.GetEnumName(sourceType),
                    s2: FSLogger.GetEnumName(connectionState));
                // Any value not named below, including unnamed codes, takes the TVONLY branch.
                switch (connectionState) {
                    case ReceiverConnectionState.NOTCONNECTED:
                        SoundbarVisible = false;
                        ReceiverTitleFlag = false;
                        break;
                    case ReceiverConnectionState.SOUNDBAR:
                        SoundbarVisible = true;
                        // For SOUND_BAR_SOURCE only
                        ReceiverTitleFlag = IsMbrSetted(sourceType) ? false : true;
                        break;
                    case ReceiverConnectionState.TVONLY:
                    default:
                        SoundbarVisible = true;
                        ReceiverTitleFlag = false;
                        break;
                }
            } catch (Exception ex) {
                // An exception here is only logged. Flags already assigned in this call keep their
                // new values, and the rest keep their previous ones.
                FSLogger.Exception(ex);
            }
        }

        private bool IsMbrSetted(SourceType sourceType) {
            // Without MBR support the answer is false and no native call is made.
            if (!SourceManager.GetInstance().IsMbrSupported()) {
                return false;
            }

            try {
                ActivityInfoUnit activityInfoUnit = null;
                bool ret = FSTimeoutCall.Run(delegate (object o)
                {
                    // The source is passed as the enum's integer value.
                    Mbr.GetActivityInfoBySource(Convert.ToInt32(sourceType), out activityInfoUnit);
                });
                // A timeout and a missing result both count as not set.
                if ((ret == false) || (activityInfoUnit == null)) {
                    FSLogger.ErrorC("Failed to get activityInfoUnit from GetActivityInfoBySource => source: %s1", s1: FSLogger.GetEnumName(sourceType));
                    return false;
                }

                // The seven listed activity modes count as set; any other mode returns false.
                switch (activityInfoUnit.activityMode) {
                    case MbrActivityMode.activityMode:
                    case MbrActivityMode.newActivityMode:
                    case MbrActivityMode.reducedActivityMode:
                    case MbrActivityMode.sizeChangedActivityMode:
                    case MbrActivityMode.distanceChangedActivityMode:
                    case MbrActivityMode.halfActivityMode:
                    case MbrActivityMode.fullActivityMode:
                        return true;
                    default:
                        return false;
                }
            } catch (NullReferenceException ex) {
                // Only NullReferenceException is handled here, and it yields false; other
                // exceptions reach the catch in SetSoundbarVisibleFlag.
                FSLogger.DebugC("Mbr return null: %s1", s1: ex.Message);
            }

            return false;
        }
    }
}
