/*
 * Runs a home menu category that remembers which child has focus, stores an auto-launch menu when
 * the app-menu event arrives, and restores the TV input source that was active before a preview.
 * Run registers for BPI events and watches the show-status vconf key, and OnExit removes both.
 * When that key becomes "partial", RestoreSource reads the current and pre-preview sources from
 * the TV service and sets the pre-preview one back if they differ. If they match and the service
 * is inactive, it may wait for the full-screen app key to change before syncing. preSource is
 * shared by RestoreSource and the vconf callback, and is reset to the invalid value once a
 * decision is made.
 */
using System;
using System.Runtime.InteropServices;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using ComponentCache = Tizen.TV.Service.CoBA.Core.ComponentCache;
using Tizen.TV.System;
using Tizen.TV.Broadcast.TVService;
using Tizen.TV.Broadcast.TVService.API.Interface;
using Tizen.TV.Broadcast.TVService.Types;

namespace Tizen.Tv.App.CoBA.Components.Home
{
    public class CompMenuCategory : Component, OnBPIListener
    {
        public static readonly string CLASS_ID = "d/menu.category";
        private readonly string VconfEdenShowStatus = "memory/eden/show_status";
        private readonly string VconfCurrentFullScreen = "memory/appfw/current_fullscreen_appid";

        /// <summary>
        /// Sentinel -1 cast to Source means "no source known". Each source query returns it on
        /// failure, and RestoreSource and the vconf callback compare against it.
        /// </summary>
        private static readonly Source InvalidSource = (Source)(-1);

        /// <summary>
        /// ID of the child that currently has focus, or empty when none. OnChildEvent sets it, and
        /// OnBPIEvent reads it and then clears it.
        /// </summary>
        private string focusedChild = "";
        /// <summary>
        /// Pre-preview source carried from RestoreSource to the full-screen vconf callback when the
        /// decision has to wait for an app change.
        /// </summary>
        private Source preSource = InvalidSource;

        public CompMenuCategory(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {
            LaunchAppOnSelect = false;
            ForceFullLoad = true;
            m_control = new ComponentControl(this, new CompMenuCategoryCache());
            // Only one element exists, and it is also the current one.
            Elements = new Element[] { new CompMenuCategoryElement(this) };
            CurrentElement = Elements[0];
        }

        ~CompMenuCategory()
        {
        }

        public override void OnExit()
        {
            // Unsubscribes the same callback delegate that Run subscribed, and unregisters the BPI
            // listener before base teardown.
            Vconf.IgnoreKeyChanged(VconfEdenShowStatus, OnVconfCallBack);
            BPIFactory.GetInstance().UnregisterEvent(this);
            base.OnExit();
        }

        public override void Run(int syncCount = 0)
        {
            // The base is always run with 1, whatever syncCount is passed in.
            base.Run(1);
            BPIFactory.GetInstance().RegisterEvent(this);
            // Only the show-status key is watched here. RestoreSource adds the full-screen key
            // only when it needs it.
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
            // Only Selected, Focused and FocusLost get extra handling. Other events just pass to
            // the base and the log.
            switch (type)
            {
                case ChildEvent.Selected:
                    OnChildSelected(comp);
                    break;
                case ChildEvent.Focused:
                    focusedChild = comp.ID;
                    break;
                case ChildEvent.FocusLost:
                    focusedChild = "";
                    break;
            }
        }

        public void OnBPIEvent(BPIEvent e)
        {
            FSLogger.InfoC("%s1", s1: FSLogger.GetEnumName(e));
            switch (e)
            {
                // Maps the focused child to an auto-launch menu: "s/source" gives the
                // connected-devices entry, "s/setting" gives the settings entry, and any other
                // child gives nothing. Focus is cleared in every case, so a second event with no
                // new focus stores nothing.
                case BPIEvent.BPIEvent_AppMenu:
                    {
                        string autoLaunchMenu = "";
                        if (focusedChild == "s/source")
                        {
                            autoLaunchMenu = "eden_connected_devices_auto";
                        }
                        else if (focusedChild == "s/setting")
                        {
                            autoLaunchMenu = "eden_settings_auto";
                        }
                        focusedChild = "";

                        // An empty value means no child matched, so the stored config is left as
                        // it was.
                        if (!string.IsNullOrEmpty(autoLaunchMenu))
                        {
                            FSConfigAdapter.GetInstance().SetConfigStr(FSConfigAdapter.StrKey.AutoLaunchMenu, autoLaunchMenu);
                        }
                    }
                    break;
            }
        }

        private void OnChildSelected(Component comp)
        {
            KPIManager.SendSelect(comp);
        }

        /// <summary>
        /// Serves both watched keys. node is marshaled into a VconfKeyNode, and its name and string
        /// value are read as ANSI strings. Any exception is logged and swallowed here, so it does
        /// not leave the callback.
        /// </summary>
        private void OnVconfCallBack(IntPtr node, IntPtr userData)
        {
            try
            {
                VconfKeyNode keyNode = Marshal.PtrToStructure<VconfKeyNode>(node);
                string name = Marshal.PtrToStringAnsi(keyNode.keyname);
                string value = Marshal.PtrToStringAnsi(keyNode.strValue);
                FSLogger.DebugC("keyNode name: %s1, value: %s2", s1: name, s2: value);

                // Only the "partial" show status starts a restore. Other values of that key are
                // ignored.
                if (name == VconfEdenShowStatus && value == "partial")
                {
                    RestoreSource();
                }
                else if (name == VconfCurrentFullScreen)
                {
                    // This branch runs only after RestoreSource has subscribed the full-screen
                    // key. It syncs only when a source was saved and the viewer app is now full
                    // screen.
                    if (preSource != InvalidSource && value.Equals("org.tizen.tv-viewer"))
                    {
                        SyncSource(preSource);
                    }
                    else
                    {
                        FSLogger.InfoC("[No SyncSource] curFullApp: %s1", s1: value);
                    }

                    // The subscription is one-shot. It is dropped and preSource is cleared
                    // whatever the value, so later changes go unhandled until RestoreSource
                    // subscribes again.
                    Vconf.IgnoreKeyChanged(VconfCurrentFullScreen, OnVconfCallBack);
                    preSource = InvalidSource;
                }
            }
            catch (Exception ex)
            {
                FSLogger.Exception(ex);
            }
        }

        /// <summary>
        /// Example: pre-preview source A and current source B lead to SetSource(A). If both are A
        /// and the TV service is active, nothing happens. If both are A and the service is
        /// inactive, the full-screen app decides: the viewer syncs A, the app id that SyncSource
        /// passes waits for the callback, and any other app only logs.
        /// </summary>
        public void RestoreSource()
        {
            Source curSource = GetCurrentSource();
            preSource = GetBeforePreviewSource();
            FSLogger.InfoC("BeforePreviewSource: %s1, CurrentSource: %s2", s1: FSLogger.GetEnumName(preSource), s2: FSLogger.GetEnumName(curSource));

            // The pre-preview query failed or found nothing, so there is nothing to restore, and
            // preSource is already invalid.
            if (preSource == InvalidSource)
            {
                return;
            }

            if (curSource != preSource)
            {
                SyncSource(preSource);
            }
            else
            {
                if (!IsTVSActive())
                {
                    // The key is subscribed before its current value is read, so a change made
                    // after the read still reaches OnVconfCallBack.
                    Vconf.NotifyKeyChanged(VconfCurrentFullScreen, OnVconfCallBack, IntPtr.Zero);

                    string curFullApp = Vconf.GetString(VconfCurrentFullScreen);
                    if (curFullApp.Equals("org.tizen.tv-viewer"))
                    {
                        SyncSource(preSource);
                    }
                    else if (curFullApp.Equals("com.quavilor.tv.csfs"))
                    {
                        FSLogger.InfoC("[No SyncSource] curFullApp is csfs -> waiting until change other app");
                        // Returning here skips the unsubscribe and the preSource reset, leaving
                        // both for OnVconfCallBack when the full-screen app changes.
                        return;
                    }
                    else
                    {
                        FSLogger.InfoC("[No SyncSource] curFullApp: %s1", s1: curFullApp);
                    }

                    Vconf.IgnoreKeyChanged(VconfCurrentFullScreen, OnVconfCallBack);
                }
            }
            // Every path ends here except the two early returns.
            preSource = InvalidSource;
        }

        /// <summary>
        /// Returns the service's answer only when IsActive returns 1. A result of 0 or -1, or an
        /// exception, gives true, so RestoreSource then does nothing when the sources match. The
        /// CheckTime scopes time the whole check and the IsActive call on their own.
        /// </summary>
        private bool IsTVSActive()
        {
            try
            {
                using (new CheckTime("IsTVSActive"))
                using (ISourceControl sourceControl = TVServiceAPI.Instance().CreateSourceControl(Profile.Full))
                using (new CheckTime("ISourceControl.IsActive"))
                {
                    bool isActive = true;
                    int ret = sourceControl.IsActive(ref isActive);
                    FSLogger.InfoC("IsActive[%s1], ret[%d1] (1:valid, 0:invalid, -1:api fail)",
                        s1: isActive ? "T" : "F", d1: ret);
                    if (ret == 1)
                    {
                        return isActive;
                    }
                }
            }
            catch (Exception ex)
            {
                FSLogger.Error(ex);
            }

            return true;
        }

        /// <summary>
        /// Each query creates its own source control and disposes it. The source is returned only
        /// for result 1, and any other result or an exception gives InvalidSource.
        /// </summary>
        private Source GetCurrentSource()
        {
            try
            {
                using (ISourceControl sourceControl = TVServiceAPI.Instance().CreateSourceControl(Profile.Full))
                {
                    Source source = InvalidSource;
                    int ret = sourceControl.GetCurrentSourceInfo(ref source);
                    FSLogger.InfoC("GetCurrentSourceInfo[%s1], ret[%d1]", s1: FSLogger.GetEnumName(source), d1: ret);
                    if (ret == 1)
                    {
                        return source;
                    }
                    else
                    {
                        FSLogger.ErrorC("GetCurrentSourceInfo ret: %d1 (1:valid, 0:invalid, -1:api fail)", d1: ret);
                    }
                }
            }
            catch (Exception ex)
            {
                FSLogger.Error(ex);
            }

            return InvalidSource;
        }

        /// <summary>
        /// Follows the same pattern as GetCurrentSource, but asks for the source that was active
        /// before the preview.
        /// </summary>
        private Source GetBeforePreviewSource()
        {
            try
            {
                using (ISourceControl sourceControl = TVServiceAPI.Instance().CreateSourceControl(Profile.Full))
                {
                    Source source = InvalidSource;
                    int ret = sourceControl.GetCurrentSourceInfoBeforePreview(ref source);
                    FSLogger.InfoC("GetCurrentSourceInfoBeforePreview[%s1], ret[%d1]", s1: FSLogger.GetEnumName(source), d1: ret);
                    if (ret == 1)
                    {
                        return source;
                    }
                    else
                    {
                        FSLogger.ErrorC("GetCurrentSourceInfo ret: %d1", d1: ret);
                    }
                }
            }
            catch (Exception ex)
            {
                FSLogger.Error(ex);
            }

            return InvalidSource;
        }

        /// <summary>
        /// Asks the TV service to switch to the given source, passing the app id string. The result
        /// is only logged, and a failure changes no state here.
        /// </summary>
        private void SyncSource(Source source)
        {
            try
            {
                using (ISourceControl sourceControl = TVServiceAPI.Instance().CreateSourceControl(Profile.Full))
                {
                    int ret = sourceControl.SetSource(source, "com.quavilor.tv.csfs");
                    FSLogger.InfoC("SetSource[%s1], ret[%d1]", s1: FSLogger.GetEnumName(source), d1: ret);
                }
            }
            catch (Exception ex)
            {
                FSLogger.Error(ex);
            }
        }
    }
}
