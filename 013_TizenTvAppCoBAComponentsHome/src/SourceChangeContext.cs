/*
 * Chooses and runs a way to switch the TV's input source, based on the source type.
 * SourceChangeContext.ChangeSource maps each SourceType to one SourceChangeStrategy subclass and
 * calls its ChangeSource with the same arguments. Plain HDMI ports can go to a wizard instead of
 * the TV viewer when the port is connected, its device is not yet detected, and several device
 * settings allow auto detection. SourceChangeViaSourcelist switches through the source list
 * service under a five second limit. When that service is not ready, it launches a camera app or
 * shows a retry popup instead.
 */
using System;
using System.IO;
using System.Text.Json;
using Tizen.Applications;
using Tizen.TV.System;
using Tizen.TV.Service.CoBA.Core.Manager;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Components.Home
{
    /// <summary>
    /// Static entry point: callers use ChangeSource, and the other members are private helpers for
    /// the HDMI wizard decision.
    /// </summary>
    internal static class SourceChangeContext
    {
        /// <summary>
        /// Read as an int and compared against a one-bit port mask in IsAdaptiveEDID.
        /// </summary>
        private static readonly string HDMI_ADAPTIVE_EDID = "db/cec/hdmi-cable/replace_notification";

        /// <summary>
        /// resourceInfo and prefixTitle are not read here and pass unchanged to the chosen
        /// strategy. An unlisted source type throws before any strategy is created, so no switch is
        /// attempted.
        /// </summary>
        public static void ChangeSource(SourceInfo sourceInfo, Tuple<string, string> resourceInfo = null, string prefixTitle = null)
        {
            SourceChangeStrategy strategy = null;

            switch (sourceInfo.SourceType)
            {
                // PC, DVI, tuner and broadcast sources never take the wizard path and always go to
                // the TV viewer.
                case SourceType.HDMI1_PC:
                case SourceType.HDMI2_PC:
                case SourceType.HDMI1_DVI_PC:
                case SourceType.HDMI2_DVI_PC:
                case SourceType.HDMI3_DVI_PC:
                case SourceType.HDMI4_DVI_PC:
                case SourceType.HDMI5_DVI_PC:
                case SourceType.HDMI1_DVI:
                case SourceType.HDMI2_DVI:
                case SourceType.TV:
                case SourceType.TUNER_STB_1:
                case SourceType.TUNER_STB_2:
                case SourceType.TUNER_STB_3:
                case SourceType.TUNER_STB_4:
                case SourceType.ANALOG:
                case SourceType.DTV:
                case SourceType.ATV:
                    strategy = new SourceChangeViaTVViewer();
                    break;
                case SourceType.HDMI1:
                case SourceType.HDMI2:
                case SourceType.HDMI3:
                case SourceType.HDMI4:
                case SourceType.HDMI5:
                    // The wizard is chosen only when every nested check passes: the port is not
                    // the adaptive EDID port, MBR is supported, the cable is connected, the
                    // detection state is "unknown" or "not_detected", multiview is off and auto
                    // detection is allowed. Any failed check falls through to the TV viewer below.
                    if (!IsAdaptiveEDID(sourceInfo.SourceType))
                    {
                        if (SourceManager.GetInstance().IsMbrSupported() == true)
                        {
                            if(SourceManager.GetInstance().IsHdmiConnected(sourceInfo.SourceType) == true)
                            {
                                SourceManager.GetInstance().GetHdmiDetectionState(sourceInfo.SourceType, out string state);
                                if(state == "unknown" || state == "not_detected")
                                {
                                    if(CompSourceMultiviewCommon.IsMultiViewOn == false && IsAutoDetectSupport() == true)
                                    {
                                        // This break leaves the whole switch, so the TV viewer
                                        // assignment below is skipped for this case.
                                        strategy = new SourceChangeViaWizard();
                                        break;
                                    }
                                }
                            }
                        }
                    }
                    strategy = new SourceChangeViaTVViewer();
                    break;
                // AUTOMATIC_SWITCH is handled through an app control strategy rather than the
                // viewer or the source list.
                case SourceType.AUTOMATIC_SWITCH:
                    strategy = new SourceChangeViaAppControl();
                    break;
                // Home, cast, vendor app, media and USB camera sources go through the source list
                // service.
                case SourceType.HOME:
                case SourceType.GOOGLECAST:
                case SourceType.VENDOR_APP:
                case SourceType.MEDIA:
                case SourceType.USB_CAM:
                    strategy = new SourceChangeViaSourcelist();
                    break;
                default:
                    throw new Exception("Invalid Source Type");
            }
            // Exceptions thrown by the strategy propagate to the caller, so the DONE log line
            // appears only after a call that returned normally.
            strategy.ChangeSource(sourceInfo, resourceInfo, prefixTitle);
            strategy = null;

            FSLogger.InfoC("ChangeSource - DONE");
        }

        /// <summary>
        /// Returns true when this HDMI port's bit equals the value stored under the adaptive EDID
        /// key.
        /// </summary>
        private static bool IsAdaptiveEDID(SourceType sourceType)
        {
            bool ret = false;
            try
            {
                int sourceHdmiPort = Tizen.TV.Service.CoBA.Core.Manager.SourceTypeConverter.GetHdmiPortIndex(sourceType);
                // Subtraction binds tighter than the shift, so this is 1 << (port - 1): port 1
                // gives 1 and port 3 gives 4. Because the comparison below uses equality rather
                // than a bit test, a stored value with several bits set never matches.
                int hdmiPorts = 1 << sourceHdmiPort - 1;

                // A nonzero return means the key could not be read. The throw below lands in the
                // catch, which logs and returns false, so a read failure counts as not adaptive
                // and the later HDMI checks still run.
                if (Vconf.GetInt(HDMI_ADAPTIVE_EDID, out int value) == 0)
                {
                    ret = hdmiPorts == value;
                    FSLogger.InfoC($"Current|EDID:[{hdmiPorts}|{value}] => Adaptive EDID Port:[{(ret ? "T" : "F")}]");
                }
                else
                {
                    throw new Exception("Cannot get " + HDMI_ADAPTIVE_EDID);
                }
            }
            catch (Exception ex)
            {
                FSLogger.InfoC($"Exception: {ex.Message}");
                ret = false;
            }
            return ret;
        }

        /// <summary>
        /// Combines several product config values and a file check into one yes or no on whether
        /// the HDMI auto detection wizard may open.
        /// </summary>
        private static bool IsAutoDetectSupport()
        {
            bool retVal = true;

            //auto detection menu check
            FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.COM_TVQUAVILOR_TV_FTU_SUPPORT_AUTO_DETECTION, out string autodetectMenu);
            // The null-conditional keeps a null string from throwing. Only a value starting with
            // "OFF" turns the menu off; any other value, including null, leaves it on.
            if (autodetectMenu?.StartsWith("OFF") == true)
            {
                retVal = false;
            }
            FSLogger.ErrorC($"  HDMI Auto Detection Menu : {(retVal?"T":"F")}");

            // Smart Control and IR blaster        
            FSConfigAdapter.GetInstance().GetConfigBool(FSConfigAdapter.BoolKey.DOMAIN_SUPPORT_FEATURE_GLOBAL_REMOTE, out bool bSupportSmartControl);
            FSLogger.ErrorC($"  Quavilor Smart Control : {(bSupportSmartControl ? "T":"F")}");
            
            bool bIRBlaster = true;
            FSConfigAdapter.GetInstance().GetConfigBool(FSConfigAdapter.BoolKey.SUPPORTIRBLASTINGSETTING, out bIRBlaster);
            FSLogger.ErrorC($"  IR Blaster : {(bIRBlaster? "T":"F")}");

            bool bCoreSupport = false;
            FSConfigAdapter.GetInstance().GetConfigBool(FSConfigAdapter.BoolKey.SUPPORT_COMMERCIAL_CX_CORE, out bool bIrBlast);
            FSConfigAdapter.GetInstance().GetConfigBool(FSConfigAdapter.BoolKey.SUPPORT_COMMERCIAL_CX_CORE_ONE_REMOTE, out bool bController);
            bCoreSupport = bIrBlast || bController;
            FSLogger.ErrorC($"  Support Cx Core : [{(bCoreSupport ? "T":"F")}] <= [IrBlasting:{(bIrBlast?"T":"F")}|IrOneRemote:{(bController?"T":"F")}]");

            // connected to P-tablet                        
            bool bSupportHotPlugAutoDetect = false;
            FSConfigAdapter.GetInstance().GetConfigBool(FSConfigAdapter.BoolKey.SUPPORT_HOT_PLUG_AUTO_DETECT, out bSupportHotPlugAutoDetect);
            FSLogger.ErrorC($"  Support Hotplug Auto Detect : {(bSupportHotPlugAutoDetect ? "T" : "F")}");

            // AutoDetectionWizard            
            int autoDetectionWizardSupport = 0;
            FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.OSP_SUPPORT_AUTO_DETECTION_WIZARD, out autoDetectionWizardSupport);            
            FSLogger.InfoC($"  Auto Detection Wizard Support : {autoDetectionWizardSupport}");

            FileInfo fileInfo = new FileInfo("/tmp/FACTORY_PRODCUTION");
            // The presence of this file alone, whatever it contains, marks production mode and
            // blocks the wizard.
            bool productionMode = fileInfo.Exists;
            FSLogger.ErrorC($"  Production Mode : {(productionMode ? "T" : "F")}");
            
            int tvToMobile = 0;
            FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.PPC_TV_TO_MOBILE, out tvToMobile);
            FSLogger.ErrorC($"  TV to Mobile : {tvToMobile}");

            bool boolResult = false;
            // decide to support
            if (retVal)
            {
                // Example: menu on, hot plug detect true, wizard support 1, no production file and
                // tvToMobile 0 gives true. Wizard support 2 or tvToMobile 1 gives false.
                if (bSupportHotPlugAutoDetect && autoDetectionWizardSupport == 1 && productionMode == false && tvToMobile == 0)
                {
                    boolResult = true;
                }
            }

            // This veto runs last. Even when the checks above passed, the result is false unless
            // Smart Control and the IR blaster are both on, or either CX core flag is set. For
            // example, Smart Control true, IR blaster false and both core flags false gives false.
            if ((bSupportSmartControl && bIRBlaster) == false && bCoreSupport == false)
            {
                boolResult = false;
            }

            FSLogger.ErrorC($"Result : {(boolResult ? "T" : "F")}");
            return boolResult;
        }
    }

    /// <summary>
    /// Each subclass implements one way to perform the switch. SourceChangeContext creates a new
    /// instance per call and drops it after use.
    /// </summary>
    internal abstract class SourceChangeStrategy
    {
        public abstract void ChangeSource(SourceInfo sourceInfo, Tuple<string, string> resourceInfo, string prefixtitle);
    }

    /// <summary>
    /// Switches sources through the Tizen source list service. Used for HOME, GOOGLECAST,
    /// VENDOR_APP, MEDIA and USB_CAM.
    /// </summary>
    internal class SourceChangeViaSourcelist : SourceChangeStrategy
    {
        public override void ChangeSource(SourceInfo sourceInfo, Tuple<string, string> resourceInfo, string prefixtitle)
        {
            FSLogger.InfoC("ChangeSource - SourceChangeViaSourcelist");

            FSLogger.InfoC($"  Source Type:[{FSLogger.GetEnumName(sourceInfo.SourceType)}], UniqueKey:[{sourceInfo.UniqueKey}]");

            // When the service is not ready, the method returns without switching. USB_CAM still
            // gets the camera app, other types get a retry popup, and neither path checks
            // UniqueKey.
            if (SourceManager.GetInstance().IsSourceServiceReady() == false)
            {
                FSLogger.InfoC("SourceService is not ready");

                if (sourceInfo.SourceType == SourceType.USB_CAM)
                {
                    LaunchCameraLauncher();
                }
                else
                {
                    Globals.ShowUpdatingTryAgainMessageBySysPopup();
                }                

                return;
            }

            // A null or empty UniqueKey throws to the caller, including for USB_CAM, even though
            // the USB_CAM switch below passes only the type.
            if (sourceInfo.UniqueKey?.Length > 0)
            {
                try
                {
                    // The switch runs through FSTimeoutCall with a 5000 ms limit. A false result
                    // is rethrown as a timeout and, like any other exception here, is caught and
                    // only logged below, so the caller is not told that the switch failed.
                    bool result = FSTimeoutCall.Run<object>((o) =>
                    {
                        switch (sourceInfo.SourceType)
                        {
                            case SourceType.MEDIA:
                            case SourceType.VENDOR_APP:
                                {
                                    // MEDIA and VENDOR_APP first ask the multiview component to
                                    // focus the contents app before switching.
                                    CompSourceMultiviewCommon.RequestToSetFocusedVSID("com.quavilor.tv.mycontents");
                                    break;
                                }
                            default:
                                break;
                        }

                        if (sourceInfo.SourceType == SourceType.USB_CAM)
                        {
                            // The numeric value of the SourceType enum is passed as the source id.
                            Tizen.TV.Service.SourceList.SourceList.ChangeSource(Convert.ToInt32(sourceInfo.SourceType));
                        }
                        else
                        {
                            Tizen.TV.Service.SourceList.SourceList.ChangeSourceWithUniqueKey(Convert.ToInt32(sourceInfo.SourceType), sourceInfo.UniqueKey);
                        }
                    }, null, 5 * 1000);
                    if (result == false)
                    {
                        throw new InvalidOperationException("Timeout - SourceChangeViaSourcelist");
                    }
                }
                catch (Exception ex)
                {
                    FSLogger.ErrorC($"Cannot change to [{FSLogger.GetEnumName(sourceInfo.SourceType)}][{sourceInfo.UniqueKey}] : {ex.Message}");
                }
            }
            else
            {
                throw new Exception("Invalid Request");
            }
        }

        /// <summary>
        /// Sends a launch request for the camera launcher app with home return enabled and this
        /// provider named as the caller. Launch rejections, timeouts and other errors are only
        /// logged, never rethrown.
        /// </summary>
        private void LaunchCameraLauncher()
        {
            try
            {
                FSLogger.InfoC("Launch camera launcher");

                // Launch camera launcher app.
                AppControl appControl = new AppControl();
                appControl.ApplicationId = "com.quavilor.tv.camera-launcher";

                // Set extra data of the camera launcher app control message
                appControl.ExtraData.Add("__K_EX_ENABLE_HOME_RETURN", "true");
                appControl.ExtraData.Add("__caller", "usbcam-sourceprovider");
                appControl.ExtraData.Add("__start_type", "START_TYPE_SOURCE_CAM");

                AppControl.SendLaunchRequest(appControl);
            }
            catch (Tizen.Applications.Exceptions.LaunchRejectedException ex)
            {
                FSLogger.InfoC($"AppControl LaunchRejectedException!: {ex.Message}");
            }
            catch (TimeoutException ex)
            {
                FSLogger.InfoC($"AppControl TimeoutException: {ex.Message}");
            }
            catch (Exception ex)
            {
                FSLogger.Error(ex.Message);
            }
        }
    }
}
