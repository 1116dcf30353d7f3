/*
 * A home menu category component that saves which focused child was active when an exit key
 * arrives, and puts the TV source back to the one held before preview once the show-status key
 * becomes "partial". Run subscribes to BPI events and to that key, and OnExit removes both.
 * RestoreSource compares the current and before-preview sources, each read through a fresh
 * ISourceControl. When they match and the TV service is inactive, it checks the full-screen app
 * and may leave a full-screen key subscription for OnVconfCallBack to finish. preSource carries
 * the pending source between the two and returns to INVALID when the restore is done.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using Tizen.TV.Broadcast.TVService;
using Tizen.TV.Broadcast.TVService.API.Interface;
using Tizen.TV.Broadcast.TVService.Types;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.System;
using static Tizen.TV.Service.CoBA.Core.Component;

namespace Tizen.Tv.App.CoBA.Components.Home
{
    public class CompMenuCategory : Component, OnBPIListener
    {
        public static readonly string CLASS_ID = "d/menu.category";
        /// <summary>
        /// Vconf key whose change to "partial" triggers RestoreSource; it is watched from Run until
        /// OnExit.
        /// </summary>
        private readonly string VconfEdenShowStatus = "memory/eden/show_status";
        /// <summary>
        /// Vconf key naming the full-screen app; it is subscribed only while a restore waits on it.
        /// </summary>
        private readonly string VconfCurrentFullScreen = "memory/appfw/current_fullscreen_appid";
        /// <summary>
        /// ID of the focused child. It is cleared on unfocus and after every KEY_EXIT, and only
        /// OnBPIEvent reads it.
        /// </summary>
        private string focusedChild = "";
        /// <summary>
        /// Source waiting to be restored, with INVALID meaning nothing is pending. RestoreSource
        /// sets it and OnVconfCallBack consumes it.
        /// </summary>
        private Source preSource = Source.INVALID;

        /// <summary>
        /// The component has a single element, which also becomes the current element.
        /// </summary>
        public CompMenuCategory(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {
            LaunchAppOnSelect = false;
            ForceFullLoad = true;

            m_control = new ComponentControl(this, new CompMenuCategoryCache());
            Elements = new Element[] { new CompMenuCategoryElement(this) };
            CurrentElement = Elements[0];
        }

        ~CompMenuCategory()
        {
        }

        public override void OnExit()
        {
            Vconf.IgnoreKeyChanged(VconfEdenShowStatus, OnVconfCallBack);
            BPIFactory.GetInstance().UnregisterEvent(this);
            base.OnExit();
        }

        public override void Run(int syncCount = 0)
        {
            // Passes a fixed sync count of 1 to the base, whatever syncCount was given.
            base.Run(1);

            // These two registrations are paired with the removals in OnExit.
            BPIFactory.GetInstance().RegisterEvent(this);
            Vconf.NotifyKeyChanged(VconfEdenShowStatus, OnVconfCallBack, IntPtr.Zero);
        }

        public static Component Alloc(Component parent, string instanceId)
        {
            return new CompMenuCategory(parent, instanceId);
        }

        public override void OnChildEvent(ChildEvent type, Component comp)
        {
            base.OnChildEvent(type, comp);
            FSLogger.Debug($"{type}, {comp.ID}");

            switch (type)
            {
                case ChildEvent.SELECTED:
                    OnChildSelected(comp);
                    break;
                case ChildEvent.FOCUSED:
                    focusedChild = comp.ID;
                    break;
                case ChildEvent.UNFOCUSED:
                    focusedChild = "";
                    break;
                default:
                    break;
            }
        }

        public void OnBPIEvent(BPIEvent e)
        {
            FSLogger.Info($"{FSLogger.GetEnumName(e)}");
            switch (e)
            {
                // Maps the focused child to a saved history ID. For example, a focused "s/setting"
                // stores "eden_settings_auto", while any other child stores nothing. Focus is
                // cleared in both cases.
                case BPIEvent.KEY_EXIT:
                    string compId = "";
                    if (focusedChild == "s/source")
                    {
                        compId = "eden_connected_devices_auto";
                    }
                    else if (focusedChild == "s/setting")
                    {
                        compId = "eden_settings_auto";
                    }
                    focusedChild = "";
                    if (!string.IsNullOrEmpty(compId)) FSConfigAdapter.GetInstance().SetConfigStr(FSConfigAdapter.StrKey.FS_CFG_STR_CATEGORY_HISTORY, compId);
                    break;
                default:
                    break;
            }
        }

        private void OnChildSelected(Component comp)
        {
            KPIManager.SendSelect(comp);
        }

        private void OnVconfCallBack(IntPtr node, IntPtr userData)
        {
            try
            {
                // The native node is unmarshalled, and its key name and string value are read as
                // ANSI strings. Any failure here is logged by the catch below.
                var keyNode = (VconfKeyNode)Marshal.PtrToStructure(node, typeof(VconfKeyNode));
                var key = Marshal.PtrToStringAnsi(keyNode.keyname);
                var val = Marshal.PtrToStringAnsi(keyNode.strValue);
                FSLogger.Debug($"keyNode name: {key}, value: {val}");

                if (key == VconfEdenShowStatus && val == "partial")
                {
                    RestoreSource();
                }
                else if (key == VconfCurrentFullScreen)
                {
                    // This branch runs only while RestoreSource has left the full-screen
                    // subscription in place. The sync happens only if a source is still pending
                    // and the viewer app now holds full screen. In every case the key is then
                    // ignored and preSource is cleared, so the wait resolves once.
                    if (preSource != Source.INVALID && val.Equals("org.tizen.tv-viewer"))
                    {
                        SyncSource(preSource);
                    }
                    else
                    {
                        FSLogger.Info($"[No SyncSource] curFullApp: {val}");
                    }
                    Vconf.IgnoreKeyChanged(VconfCurrentFullScreen, OnVconfCallBack);
                    preSource = Source.INVALID;
                }

            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
        }

        public void RestoreSource()
        {
            var sourceCur = GetCurrentSource();
            preSource = GetBeforePreviewSource();

            FSLogger.Info($"BeforePreviewSource: {FSLogger.GetEnumName(preSource)}, CurrentSource: {FSLogger.GetEnumName(sourceCur)}");

            // There is no before-preview source to go back to, and preSource is already INVALID.
            if (preSource == Source.INVALID)
            {
                return;
            }
            else if (sourceCur == preSource)
            {
                // When the sources already match, a sync is attempted only if the TV service
                // reports inactive. IsTVSActive returns true on any failure, so errors skip the
                // sync.
                if (!IsTVSActive())
                {
                    // Subscribing before reading the key means a change just after the read still
                    // reaches OnVconfCallBack.
                    Vconf.NotifyKeyChanged(VconfCurrentFullScreen, OnVconfCallBack, IntPtr.Zero);
                    var curFullApp = Vconf.GetString(VconfCurrentFullScreen);
                    if (curFullApp.Equals("org.tizen.tv-viewer"))
                    {
                        SyncSource(preSource);
                    }
                    else if (curFullApp.Equals("com.quavilor.tv.csfs"))
                    {
                        // Returning here skips both the unsubscribe and the reset of preSource.
                        // The pending source then stays for OnVconfCallBack once another app takes
                        // full screen.
                        FSLogger.Info($"[No SyncSource] curFullApp is csfs -> waiting until change other app");
                        return;
                    }
                    else
                    {
                        FSLogger.Info($"[No SyncSource] curFullApp: {curFullApp}");
                    }
                    Vconf.IgnoreKeyChanged(VconfCurrentFullScreen, OnVconfCallBack);
                }
            }
            else
            {
                // The sources differ, so the source is set back directly without checking the
                // service or the full-screen app.
                SyncSource(preSource);
            }
            // Clears the pending source on every path that did not return early.
            preSource = Source.INVALID;
        }

        /// <summary>
        /// Returns the service's active flag only when IsActive returns 1. A return of 0 or -1, or
        /// an exception, yields true, which callers treat as active.
        /// </summary>
        private bool IsTVSActive()
        {
            try
            {
                // CheckTime wraps both the whole method and the IsActive call, presumably to log
                // their timings.
                using (new CheckTime(nameof(IsTVSActive)))
                using (ISourceControl source = TVServiceAPI.Instance().CreateSourceControl(Profile.P1_DEFAULT_PROFILE))
                using (new CheckTime($"{nameof(ISourceControl)}.{nameof(source.IsActive)}", $"{nameof(IsTVSActive)}"))
                {
                    var isActive = true;
                    int ret = source.IsActive(ref isActive);
                    FSLogger.Info($"{nameof(source.IsActive)}[{(isActive ? "T" : "F")}], ret[{ret}] (1:valid, 0:invalid, -1:api fail)");

                    if (ret == 1)
                    {
                        return isActive;
                    }
                }
            }
            catch (Exception e)
            {
                FSLogger.Error(e);
            }
            return true;
        }

        /// <summary>
        /// Returns the current source only when GetCurrentSourceInfo returns 1. Any other code or
        /// an exception gives INVALID.
        /// </summary>
        private Source GetCurrentSource()
        {
            try
            {
                using (ISourceControl source = TVServiceAPI.Instance().CreateSourceControl(Profile.P1_DEFAULT_PROFILE))
                {
                    Source sourceCur = Source.INVALID;
                    int ret = source.GetCurrentSourceInfo(ref sourceCur);
                    FSLogger.Info($"{nameof(source.GetCurrentSourceInfo)}[{FSLogger.GetEnumName(sourceCur)}], ret[{ret}]");
                    if (ret == 1)
                    {
                        return sourceCur;
                    }
                    else
                    {
                        FSLogger.Error($"{nameof(source.GetCurrentSourceInfo)} ret: {ret} (1:valid, 0:invalid, -1:api fail)");
                    }
                }
            }
            catch (Exception e)
            {
                FSLogger.Error(e);
            }
            return Source.INVALID;
        }

        /// <summary>
        /// Returns INVALID unless GetCurrentSourceInfoBeforePreview returns 1. RestoreSource treats
        /// INVALID as nothing to restore.
        /// </summary>
        private Source GetBeforePreviewSource()
        {
            try
            {
                using (ISourceControl source = TVServiceAPI.Instance().CreateSourceControl(Profile.P1_DEFAULT_PROFILE))
                {
                    Source sourceBefore = Source.INVALID;
                    int ret = source.GetCurrentSourceInfoBeforePreview(ref sourceBefore);
                    FSLogger.Info($"{nameof(source.GetCurrentSourceInfoBeforePreview)}[{FSLogger.GetEnumName(sourceBefore)}], ret[{ret}]");
                    if (ret == 1)
                    {
                        return sourceBefore;
                    }
                    else
                    {
                        FSLogger.Error($"{nameof(source.GetCurrentSourceInfo)} ret: {ret}");
                    }
                }
            }
            catch (Exception e)
            {
                FSLogger.Error(e);
            }
            return Source.INVALID;
        }

        /// <summary>
        /// Sets the given source, passing the same app ID that RestoreSource waits on. The result
        /// code is only logged, and exceptions are logged and swallowed.
        /// </summary>
        private void SyncSource(Source source)
        {
            try
            {
                using (ISourceControl _source = TVServiceAPI.Instance().CreateSourceControl(Profile.P1_DEFAULT_PROFILE))
                {
                    int ret = _source.SetSource(source, "com.quavilor.tv.csfs");
                    FSLogger.Info($"{nameof(_source.SetSource)}[{FSLogger.GetEnumName(source)}], ret[{ret}]");
                }
            }
            catch (Exception e)
            {
                FSLogger.Error(e);
            }
        }
    }
}
