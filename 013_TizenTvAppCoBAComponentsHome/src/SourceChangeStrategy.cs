/*
 * Launches a source change in one of four ways, each a subclass of SourceChangeStrategy overriding
 * ChangeSource with the same source info, a name/icon resource pair and an optional title. The
 * TV-viewer path builds launch extras, sets the MBR activity index and, on the Eden profile, may
 * switch the source through TV service source control before launching the viewer. The wizard path
 * starts the setup wizard and then hands off to the TV-service path. The TV-service path only
 * calls SetSource, and the app-control path opens a content app for USB sources. The paths share
 * state through FSConfigAdapter keys and CompSourceCommon.IsSidebarMode.
 */
using System;
using System.Collections.Generic;

using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core.Manager;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Broadcast.TVService.API.Interface;
using Tizen.TV.Broadcast.TVService;
using Tizen.TV.Broadcast.TVService.Types;

namespace Tizen.Tv.App.CoBA.Components.Home
{
    class SourceChangeViaTVViewer : SourceChangeStrategy
    {
        /// <summary>
        /// Throws only for a null resourceInfo, before any try block, so that exception reaches the
        /// caller. Every later failure is logged and swallowed.
        /// </summary>
        public override void ChangeSource(SourceInfo sourceInfo, Tuple<string, string> resourceInfo, string prefixtitle)
        {
            FSLogger.InfoC("ChangeSource - SourceChangeViaTVViewer");
            if (resourceInfo == null)
            {
                throw new Exception("resourceInfo is null!!!");
            }
               
            // For a TV source, reads the current channel. Only an analog channel writes
            // LastTVType. Null service data maps to Unknown, so nothing is written.
            if (sourceInfo.SourceType == SourceType.TV)
            {
                try
                {
                    using (var serviceData = Singleton<TVServiceManager>.GetInstance().GetCurrentServiceData(Profile.TDTVMedia))
                    {
                        var currentChannelType = serviceData?.GetChannelType() ?? ChannelType.Unknown;
                        FSLogger.InfoC("Channel Type : %s1", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, FSLogger.GetEnumName(currentChannelType));

                        if (currentChannelType == ChannelType.ATV)
                        {
                            FSConfigAdapter.GetInstance().SetConfigStr(FSConfigAdapter.StrKey.LastTVType, "eden_source_button");
                        }
                    }
                }
                catch (Exception e)
                {
                    // A failed channel lookup does not stop the change; the launch below still
                    // runs.
                    FSLogger.ErrorC("Can't determine current source is TVPlus / RF. %s1", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, e.Message);
                }
            }

            try
            {
                // sourceName takes the first non-null of prefixtitle, EditName, DetectedName and
                // Item1. For example, with no prefix or edit name and DetectedName "HDMI 1", it
                // sends "HDMI 1". sourceIcon falls back to Item2 the same way.
                var dicExtra = new Dictionary<string, string>
                {
                    { "change_source",      Convert.ToInt32(sourceInfo.SourceType).ToString() },
                    { "sourceType",         Convert.ToInt32(sourceInfo.SourceType).ToString() },
                    { "sourceName",         prefixtitle ?? sourceInfo.EditName ?? sourceInfo.DetectedName ?? resourceInfo?.Item1 },
                    { "sourceIcon",         sourceInfo.IconPath ?? resourceInfo.Item2 },
                    { "mbrIndex",           Convert.ToInt32(sourceInfo.MbrActivityIndex).ToString() },
                    { "__K_RELOCATE_BELOW", DB.PACKAGE_NAME }
                };

                // Any remote type other than Bt, Ir or Touch leaves input_type as "unknown".
                var inputType = "unknown";
                var remote = BPIFactory.GetInstance().RemoteType();
                switch (remote)
                {
                    case RemoteType.Bt:
                        inputType = RemoteType.Bt.ToString();
                        break;
                    case RemoteType.Ir:
                        inputType = RemoteType.Ir.ToString();
                        break;
                    case RemoteType.Touch:
                        inputType = RemoteType.Touch.ToString();
                        break;
                }

                dicExtra.Add("input_type", inputType);

                // Runs SetActivityIndex with a 5000 ms limit. A false result is only logged, and
                // the launch continues.
                var functionCallResult = FSTimeoutCall.Run<object>(delegate
                {
                    Tizen.TV.System.Mbr.Mbr.SetActivityIndex(sourceInfo.MbrActivityIndex);
                }, null, 5000);
                if (!functionCallResult)
                {
                    FSLogger.ErrorC("Timeout - Mbr.SetActivityIndex");
                }

                if (FSSystemProperty.IsEdenProfile)
                {
                    var isSwitchApp = false;

                    // Outside sidebar mode the source is always set here. Since && binds tighter
                    // than ||, the banner is disabled when the category is neither Builtin nor
                    // ExternalInput, or when it is ExternalInput_Wake_Up.
                    if (!CompSourceCommon.IsSidebarMode)
                    {
                        isSwitchApp = true;

                        if (sourceInfo.SourceCategory != SourceCategory.Builtin
                            && sourceInfo.SourceCategory != SourceCategory.ExternalInput
                            || sourceInfo.SourceCategory == SourceCategory.ExternalInput_Wake_Up)
                        {
                            dicExtra.Add("sourceswitch_banner", "disable");
                        }
                    }
                    else if (!IsTVSActive())
                    {
                        // In sidebar mode with the TV service inactive, the source is set unless
                        // the stored fullscreen app is already the viewer. If the service reports
                        // active, no switch happens.
                        string fullscreenId = "";
                        FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.FullScreenAppId, out fullscreenId);
                        FSLogger.InfoC("fullscreenId[%s1]", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, fullscreenId);
                        if (!fullscreenId.Equals("org.tizen.tv-viewer"))
                        {
                            isSwitchApp = true;
                        }
                    }

                    if (isSwitchApp)
                    {
                        using (var checktime = new CheckTime($"SetSource {sourceInfo.SourceType}"))
                        using (var sourceControl = TVServiceAPI.Instance().CreateSourceControl(Profile.TDTVMedia, 0))
                        {
                            // Passes the stored last Eden app id to SetSource. The result is
                            // logged and not checked.
                            FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.LastEdenAppId, out string appId);
                            var result = sourceControl.SetSource(sourceInfo.SourceType, appId);
                            FSLogger.InfoC("SetSource[%s1], ret[%d1], appId[%s2]", result, 9999999L, 9999999L, 9999999L, 9999999L, FSLogger.GetEnumName(sourceInfo.SourceType), appId);
                        }
                    }
                }

                // Reached on every path that throws no exception, whether or not SetSource ran.
                CompSourceCommon.LaunchApp("org.tizen.tv-viewer", dicExtra, false);
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
        }

        /// <summary>
        /// Returns the reported state only when IsActive returns 1. A return of 0 or -1, or an
        /// exception, yields true, which makes ChangeSource skip the sidebar switch.
        /// </summary>
        private bool IsTVSActive()
        {
            try
            {
                using (var checktime = new CheckTime("IsTVSActive"))
                {
                    using (var sourceControl = TVServiceAPI.Instance().CreateSourceControl(Profile.TDTVMedia, 0))
                    {
                        using (var innerChecktime = new CheckTime("ISourceControl.IsActive"))
                        {
                            // Starts as true, so the value only matters when IsActive fills it and
                            // returns 1.
                            var isActive = true;
                            var ret = sourceControl.IsActive(ref isActive);
                            FSLogger.InfoC("IsActive[%s1], ret[%d1] (1:valid, 0:invalid, -1:api fail)", ret, 9999999L, 9999999L, 9999999L, 9999999L, isActive ? "T" : "F");

                            if (ret == 1)
                            {
                                return isActive;
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                FSLogger.Error(e);
            }

            return true;
        }
    }

    class SourceChangeViaWizard : SourceChangeStrategy
    {
        public override void ChangeSource(SourceInfo sourceInfo, Tuple<string, string> resourceInfo, string prefixtitle)
        {
            // Like the viewer path, throws for a null resourceInfo before entering any try block.
            FSLogger.InfoC("ChangeSource - SourceChangeViaWizard");

            if (resourceInfo == null)
            {
                throw new Exception("resourceInfo is null!!!");
            }

            try
            {
                // If the source service is not ready, shows a try-again popup and returns. That
                // return also skips the TV-service hand-off below.
                if (!SourceManager.GetInstance().IsSourceServiceReady())
                {
                    FSLogger.ErrorC("source service is not ready or %s1 is invalid mount path", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, sourceInfo.UsbDevicePath);
                    Globals.ShowUpdatingTryAgainMessageBySysPopup();
                    return;
                }

                var dicExtra = new Dictionary<string, string>
                {
                    { "type",      "HOTPLUG_SETUP" }
                };
                // A launch exception is only logged, and the method still goes on to the source
                // change.
                CompSourceCommon.LaunchApp("org.tizen.wizard", dicExtra, false);
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }

            try
            {
                // Sequence:
                // 1.start setup wizard app ->
                // 2.And then, Change TVMediaSource to usb source
                SourceChangeStrategy strategyToCallMwSvc = new SourceChangeViaTVService();
                strategyToCallMwSvc.ChangeSource(sourceInfo, resourceInfo, prefixtitle);
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
        }
    }

    class SourceChangeViaTVService : SourceChangeStrategy
    {
        /// <summary>
        /// Also throws on a null resourceInfo, even though the rest of the method never reads it.
        /// </summary>
        public override void ChangeSource(SourceInfo sourceInfo, Tuple<string, string> resourceInfo, string prefixtitle)
        {
            FSLogger.InfoC("ChangeSource - SourceChangeViaTVService");

            if (resourceInfo == null)
            {
                throw new Exception("resourceInfo is null!!!");
            }

            try
            {
                // Creates source control and calls SetSource with the fixed app id "NoAppId", all
                // inside a 5000 ms limit. Any result other than 1 is logged.
                var functionCallResult = FSTimeoutCall.Run<object>(delegate
                {
                    using (var api = TVServiceAPI.Instance().CreateSourceControl(Profile.TDTVMedia, 0))
                    {
                        var result = api.SetSource(sourceInfo.SourceType, "NoAppId");
                        if (result != 1)
                        {
                            FSLogger.ErrorC("Cannot get SetSource!!! result : %d1", result);
                        }

                    }
                }, null, 5000);
                // A timeout is logged without retry, so the caller gets no signal that the source
                // may be unchanged.
                if (!functionCallResult)
                {
                    FSLogger.ErrorC("Timeout - TVServiceAPI.CreateSourceControl, ISourceControl.SetSource");
                }
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
        }
    }

    class SourceChangeViaAppControl : SourceChangeStrategy
    {
        /// <summary>
        /// Has no null check and never reads resourceInfo or prefixtitle, so a null pair is
        /// accepted here.
        /// </summary>
        public override void ChangeSource(SourceInfo sourceInfo, Tuple<string, string> resourceInfo, string prefixtitle)
        {
            FSLogger.InfoC("ChangeSource - SourceChangeViaAppControl");

            try
            {
                var packageName = string.Empty;
                var dicExtra = new Dictionary<string, string>();
                // Only USB is handled. Every other source type logs and returns without launching
                // anything.
                switch (sourceInfo.SourceType)
                {
                    case SourceType.USB:

                        // An invalid mount path shows the same try-again popup and launches
                        // nothing.
                        if (!USBInfo.IsValidMountPath(sourceInfo.UsbDevicePath))
                        {
                            FSLogger.ErrorC("%s1 is invalid mount path", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, sourceInfo.UsbDevicePath);
                            Globals.ShowUpdatingTryAgainMessageBySysPopup();
                            return;
                        }

                        packageName = "com.quavilor.tv.mycontents";
                        // With no USB device name, builds a display title from resource text using
                        // source type USB. The data's title is the same empty or null name.
                        if (string.IsNullOrEmpty(sourceInfo.UsbDeviceName))
                        {
                            var dummyData = new ResourceSource.SourceCommonData();
                            dummyData.source = sourceInfo.SourceType.ToString();
                            dummyData.title = sourceInfo.UsbDeviceName;
                            dicExtra.Add("device_name", ResourceHelper.Text(ResourceSource.SourceRawTitle(dummyData, ResourceSource.ComponentType.SideMenu)));
                        }
                        else
                        {
                            dicExtra.Add("device_name", sourceInfo.UsbDeviceName);
                        }

                        // device_path falls back to UniqueKey when UsbDevicePath is null.
                        dicExtra.Add("device_path", sourceInfo.UsbDevicePath ?? sourceInfo.UniqueKey);
                        dicExtra.Add("device_type", SourceType.USB.ToString());
                        dicExtra.Add("called_app", DB.PACKAGE_NAME);
                        // These keys ask the launched app for the default splash screen, placement
                        // below this package and a return to home.
                        dicExtra.Add("__K_SPLASH_SCREEN", "LA_UI_DEFAULT");
                        dicExtra.Add("__K_RELOCATE_BELOW", DB.PACKAGE_NAME);
                        dicExtra.Add("__K_EX_ENABLE_HOME_RETURN", "true");
                        break;
                    default:
                        FSLogger.InfoC("Invalid Source Type");
                        return;
                }

                // packageName is set only in the USB case. Every other type has already returned,
                // so it is never empty here.
                CompSourceCommon.LaunchApp(packageName, dicExtra, false);
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
        }
    }
}
