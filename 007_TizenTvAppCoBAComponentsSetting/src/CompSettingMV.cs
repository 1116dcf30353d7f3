/*
 * Provides a quick-settings accelerator that launches multi-view, and dims itself while
 * multi-control is running or kids mode is on. The component builds one MVElement and is visible
 * only if a system feature flag is set. It watches two Vconf keys, and each change runs
 * UpdateAllElements, which recomputes flagEnable through MultiViewCommon and passes it to the
 * element as a dim flag. On selection, MultiViewCommon may show a toast and stop. Otherwise, an
 * active game-bar minimap zoom brings up a confirm box whose close callback launches the app;
 * without it, the app is launched directly.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Util;
using Tizen.TV.Service.GameBar;
using Tizen.TV.System;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public sealed class CompSettingMV: CompSettingAcceleratorBase
    {
        public static readonly string CLASS_ID = "s/setting.layer.multiview";
        /// <summary>
        /// Same Vconf key that MultiViewCommon.IsMultiControlRunning reads, so a change
        /// notification and the later read see one source.
        /// </summary>
        private static readonly string MultiControlState = "memory/mcf/multicontrol_state";
        private static readonly string VCONF_KIDSMODE = "db/cnmedia/kids_mode";
        /// <summary>
        /// Static caches filled lazily by IsMLEDModel and shared by all instances; null means not
        /// read yet.
        /// </summary>
        private static bool? supportMLEDMultiview = null;
        private static int? startPort = null;
        private static int? numOfPort = null;

        /// <summary>
        /// Null until RegisterUpdateHandler adds MinimapZoomCloseCallback; it is what
        /// OnContinueSelected hands to the game bar.
        /// </summary>
        private GameBarAPI.MinimapZoomClosedCallBack closeCB = null;
        /// <summary>
        /// Starts true, so an element built before UpdateEnable first runs is not dimmed.
        /// </summary>
        private bool flagEnable = true;

        #region Life Cycle
        /// <summary>
        /// Visibility is fixed at construction from IsMultiviewSupport, which gives false when the
        /// feature key cannot be read.
        /// </summary>
        public CompSettingMV(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {
            if (!useCache)
            {
                Elements = new Element[] { new MVElement(this, flagEnable) };
                CurrentElement = Elements[0];
            }
            Visible = IsMultiviewSupport();
        }
        ~CompSettingMV()
        {}

        /// <summary>
        /// Cached instances skip registration here and register in their first UpdateByOnShow
        /// instead, so each instance registers once.
        /// </summary>
        public override void Run(int syncCount = 0)
        {
            base.Run(syncCount);
            if (!useCache)
            {
                RegisterUpdateHandler();
            }
        }

        /// <summary>
        /// Unregisters only when useCache is already cleared, which happens in UpdateByOnShow,
        /// matching the two places where registration happens.
        /// </summary>
        public override void OnExit()
        {
            base.OnExit();
            if (!useCache)
            {
                UnregisterUpdateHandler();
            }
        }

        public static Component Alloc(Component parent, string instanceId)
        {
            FSLogger.Debug();
            return new CompSettingMV(parent, instanceId);
        }
        #endregion

        #region BPI
        public override string VoiceSelectCommandSid()
        {
            return "Multiview";
        }

        /// <summary>
        /// The disable check comes first: when it shows a toast nothing else runs; the minimap-zoom
        /// check only decides between asking to close zoom and launching directly.
        /// </summary>
        public override void OnSelected(Element element)
        {
            FSLogger.Debug();
            base.OnSelected(element);

            if(MultiViewCommon.ShowDisableMessage(flagEnable))
            {}
            else if (IsMinimapZoomMode())
            {
                FSLogger.Error("Minimap Zoom Mode");
                ShowMsgBox();
            }
            else
            {
                LaunchMV();
            }
        }

        public override bool WantToMaintainLastFocus()
        {
            string caller = Singleton<Vdb>.GetInstance().Data(Vdb.StringKey.CustomAppId);
            FSLogger.Debug($"CallerAppId: {caller}");

            if (caller == "org.tizen.menu")
                return true;
            else return false;
        }

        /// <summary>
        /// The cached path registers handlers and rebuilds the element with the current flagEnable,
        /// and UpdateAllElements then refreshes the enable state on every show.
        /// </summary>
        public override void UpdateByOnShow()
        {
            if (useCache)
            {
                RegisterUpdateHandler();
                Elements = new Element[] { new MVElement(this, flagEnable) };
                CurrentElement = Elements[0];
            }
            useCache = false;
            UpdateAllElements();
            base.UpdateByOnShow();
        }
        #endregion

        #region Update Handler 
        /// <summary>
        /// In standby, or while quick settings is not showing, the enable state is left unchanged;
        /// the next UpdateByOnShow refreshes it.
        /// </summary>
        private void UpdateAllElements()
        {
            FSLogger.Debug();
            if (IsStandByMode())
            {
                FSLogger.Debug("Skip update stand by powerstate");
            }
            else
            {
                if (!CompSettingCommon.QuickSettingShowState())
                    return;
                UpdateEnable();
            }
        }

        /// <summary>
        /// Example: multi-control supported and running gives false; not supported leaves only kids
        /// mode deciding; kids mode "1" gives false in every case.
        /// </summary>
        public override void UpdateEnable()
        {
            flagEnable = (!MultiViewCommon.IsSupportMultiControl || !MultiViewCommon.IsMultiControlRunning()) && !MultiViewCommon.IsKidsMode();
            SetEnableStatus(flagEnable);
        }

        /// <summary>
        /// Must be paired with UnregisterUpdateHandler; after it runs, closeCB holds the close
        /// callback and both Vconf keys call UpdateAllElements on change.
        /// </summary>
        private void RegisterUpdateHandler()
        {
            closeCB += MinimapZoomCloseCallback;
            Vconf.NotifyKeyChanged(MultiControlState, OnMultiControlStateChanged, IntPtr.Zero);
            Vconf.NotifyKeyChanged(VCONF_KIDSMODE, OnKidsModeChanged, IntPtr.Zero);
        }

        private void UnregisterUpdateHandler()
        {
            closeCB -= MinimapZoomCloseCallback;
            Vconf.IgnoreKeyChanged(MultiControlState, OnMultiControlStateChanged);
            Vconf.IgnoreKeyChanged(VCONF_KIDSMODE, OnKidsModeChanged);
        }

        private void OnKidsModeChanged(IntPtr node, IntPtr userData)
        {
            UpdateAllElements();
        }

        private void OnMultiControlStateChanged(IntPtr node, IntPtr userData)
        {
            UpdateAllElements();
        }

        public override string AcceleratorInfo()
        {
            return "MS";
        }

        public override string ContentType()
        {
            return "settings";
        }

        public override string AcceleratorSectionInfo()
        {
            return "Quick Settings";
        }
        #endregion
        
        #region 
        /// <summary>
        /// Any exception from the system info read is logged and yields false, so the component is
        /// hidden.
        /// </summary>
        private static bool IsMultiviewSupport()
        {
            bool flagSupport = false;

            try
            {
                var confKey = "com.quavilor/featureconf/multiview.support";
                flagSupport = Config.system_info.GetCustomBoolean(confKey);
                return flagSupport;
            }
            catch(Exception e)
            {
                FSLogger.Error(e.Message);
            }
            return flagSupport;
        }

        /// <summary>
        /// OK continues into OnContinueSelected to close the minimap zoom; Cancel has no handler,
        /// so the box just closes.
        /// </summary>
        private void ShowMsgBox()
        {
            List<MessageBox.Button> buttons = new List<MessageBox.Button>()
            {
                new MessageBox.Button(ResourceMV.Text(ResourceMV.TextType.OK), OnContinueSelected),
                new MessageBox.Button(ResourceMV.Text(ResourceMV.TextType.Cancel), null)
            };

            var message = ResourceMV.Text(ResourceMV.TextType.PopUpContent);
            CompSettingCommon.ShowMessageBox(message, buttons, null);
        }

        /// <summary>
        /// CompSettingCommon adds the shared return parameters to the same dictionary by ref before
        /// the launch; the metric is sent after the launch call.
        /// </summary>
        private void LaunchMV()
        {
            var param = new Dictionary<string, string>();
            param.Add("entry_point", "multiview_key");

            CompSettingCommon.AddLaunchReturnParam(ref param);

            AppLauncher.LaunchApp("com.quavilor.tv.csfs", param, false);
            KPIManager.SendSelect(this);
        }

        /// <summary>
        /// A non-zero return code is logged and treated as not zoomed, so selection goes on to
        /// LaunchMV.
        /// </summary>
        private bool IsMinimapZoomMode()
        {
            bool status;
            var ret = GameBarAPI.Instance().GetMinimapZoomStatus(out status);
            if (ret == 0)
            {
                return status;
            }
            else
            {
                FSLogger.Error("Fail to get minimap zoom status");
                return false;
            }
        }

        /// <summary>
        /// Only ret 1 goes on to launch; on the models IsMLEDModel accepts, BPI is paused before
        /// launching. Any other value is logged as an exception and nothing launches.
        /// </summary>
        private void MinimapZoomCloseCallback(int ret)
        {
            if (ret == 1)
            {
                if (IsMLEDModel())
                {
                    BPIFactory.GetInstance().Pause();
                }
                LaunchMV();
            }
            else
            {
                FSLogger.Exception(new Exception("Fail to close minimap zoom"));
            }
        }

        /// <summary>
        /// True only when the feature flag is set and both the start port and port count are
        /// non-zero. On an exception the caches become false and zero, so later calls return false
        /// without reading again.
        /// </summary>
        private bool IsMLEDModel()
        {
            try
            {
                if (supportMLEDMultiview == null)
                {
                    supportMLEDMultiview = Config.system_info.GetCustomBoolean("com.quavilor/featureconf/4hdmi_multiview.support");
                }

                if ((bool)supportMLEDMultiview)
                {
                    if (startPort == null)
                    {
                        startPort = Config.system_info.GetCustomInt("com.quavilor/featureconf/pbp_hdmi.start_port");
                    }

                    if (numOfPort == null)
                    {
                        numOfPort = Config.system_info.GetCustomInt("com.quavilor/featureconf/pbp_hdmi.num_of_port");
                    }

                    if (startPort != 0 && numOfPort != 0)
                    {
                        return true;
                    }
                }
            }
            catch (Exception)
            {
                FSLogger.Error("Fail to get MLED FMS value");
                supportMLEDMultiview = false;
                startPort = numOfPort = 0;
            }
            return false;
        }

        /// <summary>
        /// The result arrives later through closeCB; an exception here is logged and swallowed, so
        /// no launch follows.
        /// </summary>
        private void OnContinueSelected()
        {
            try
            {
                GameBarAPI.Instance().RequestCloseMinimapZoom(closeCB);
            }
            catch (Exception e)
            {
                FSLogger.Error(e.Message);
            }
        }
        #endregion
    }


    /// <summary>
    /// Holds flagDim as the inverse of the enable state and hands it to ResourceMV.Data on each
    /// Update.
    /// </summary>
    internal sealed class MVElement: SettingAcceleratorElementBase
    {
        private bool flagDim = false;
        #region Life Cycle
        public MVElement(Entity parent, bool enable) : base(parent)
        {
            flagDim = !enable;
        }
        #endregion

        #region BPI Interface
        public override void Update()
        {
            UIJson = ResourceMV.Data(flagDim);
            base.Update();
        }

        /// <summary>
        /// Only stores the flag; the UI data changes on the next Update.
        /// </summary>
        public override void UpdateEnable(bool enable)
        {
            flagDim = !enable;
        }
        #endregion
    }

    /// <summary>
    /// Static helpers shared by the multi-view accelerator for feature, multi-control and kids-mode
    /// checks and the disable toast.
    /// </summary>
    public sealed class MultiViewCommon
    {
        /// <summary>
        /// Null until the feature flag is read successfully.
        /// </summary>
        private static bool? isSupportMultiControl = null;
        public MultiViewCommon() {}

        /// <summary>
        /// An exception leaves the cache null and returns false, so the next access reads the flag
        /// again.
        /// </summary>
        public static bool IsSupportMultiControl
        {
            get
            {
                try
                {
                    if (isSupportMultiControl == null)
                    {
                        isSupportMultiControl = Config.system_info.GetCustomBoolean("com.quavilor/featureconf/multi_control.support");
                    }
                    FSLogger.Debug($"isSupportMultiControl: {((bool)isSupportMultiControl ? "T": "F")}");
                    return (bool)isSupportMultiControl;
                }
                catch (Exception e)
                {
                    FSLogger.Error(e);
                }

                return false;
            }
        }

        /// <summary>
        /// A failed Vconf read counts as not running.
        /// </summary>
        public static bool IsMultiControlRunning()
        {
            int status = 0;
            if (Vconf.GetInt("memory/mcf/multicontrol_state", out status) != 0)
            {
                return false;
            }

            FSLogger.Debug($"multicontrol state: {status}");
            // multi_control_active = 1 (activated), multi_control_fullscreen = 2 (activated fs mode)
            if (status == 1 || status == 2)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Only the exact string "1" counts as kids mode; null or any other value gives false.
        /// </summary>
        public static bool IsKidsMode()
        {
            string kidsModeState = Vconf.GetString("db/cnmedia/kids_mode");
            FSLogger.Debug($"Kids mode state: {(kidsModeState == "1" ? "T" : "F")}");

            return kidsModeState == "1";
        }

        /// <summary>
        /// Example: flagEnable true and multi-control idle gives false with no toast. If
        /// multi-control started after the last update, or flagEnable is false, a toast is shown
        /// and true is returned; the kids-mode text wins whenever kids mode is on.
        /// </summary>
        public static bool ShowDisableMessage(bool flagEnable)
        {
            if(flagEnable && !IsMultiControlRunning())
            {
                return false;
            }
            else if (IsKidsMode())
            {
                CompSettingCommon.ShowToastPopup(ResourceMV.Text(ResourceMV.TextType.DisableKids));
                return true;
            }
            else
            {
                CompSettingCommon.ShowToastPopup(ResourceMV.Text(ResourceMV.TextType.DisableMessage));
                return true;
            }
        }
    }
}
