/*
 * Adds a projector keystone accelerator that keeps the same enable rules as the focus accelerator.
 * The vconf touch interactive key disables the accelerator and dims its single LuxoKeystoneElement
 * while the key equals 1. Selection opens the "keystone" page on light-home systems and the
 * "screen-adjustment" page otherwise. With useCache set, creating the element and subscribing to
 * the key are postponed to UpdateByOnShow. That method clears the flag, so OnExit later
 * unsubscribes.
 */
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.Settings;
using Tizen.TV.Accessory.Usbsound;
using Tizen.TV.System;
using System.Collections.Generic;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public sealed class CompSettingLuxoKeystone : CompSettingAcceleratorBase
    {
        public static readonly string CLASS_ID = "s/setting.layer.luxo_keystone";

        public CompSettingLuxoKeystone(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {
            FSLogger.DebugC(nameof(CompSettingLuxoKeystone));
            // Only uncached instances get their element now; cached ones receive it on first show.
            if (!useCache)
            {
                Elements = new Element[] {
                    new LuxoKeystoneElement(this)
                };
                CurrentElement = Elements[0];
            }

            // The key is read immediately, so the initial enabled state does not depend on a later
            // change event.
            UpdateEnable();
        }
        ~CompSettingLuxoKeystone()
        {
        }

        public override void Run(int syncCount = 0)
        {
            base.Run(syncCount);
            if (!useCache)
            {
                // This is skipped while cached, because UpdateByOnShow performs the registration
                // on that path.
                RegisterUpdateHandler();
            }
        }

        public override void OnExit()
        {
            base.OnExit();
            if (!useCache)
            {
                // This pairs with the registration made in Run or UpdateByOnShow, since both leave
                // useCache false by the time the component exits.
                UnregisterUpdateHandler();
            }
        }

        public static Component Alloc(Component parent, string instanceId)
        {
            FSLogger.DebugC($"{nameof(CompSettingLuxoKeystone)} Alloc");
            return new CompSettingLuxoKeystone(parent, instanceId);
        }

        public override string VoiceSelectCommandSid()
        {
            return "TV_SID_KEYSTONE";
        }

        public override void OnSelected(Element element)
        {
            FSLogger.DebugC($"{nameof(CompSettingLuxoKeystone)} OnSelected");
            base.OnSelected(element);

            // A true result from ShowDisableInfomation for settingEnable ends the selection before
            // KPI reporting and launching.
            if (ProjectorCommon.ShowDisableInfomation(settingEnable))
            {
                return;
            }

            // Selections are serialised on this instance. Any exception from KPI or launch is
            // logged and swallowed.
            lock (this)
            {
                try
                {
                    KPIManager.SendSelect(this);

                    // The page name depends on FSSystemProperty.IsLightHome: light-home opens
                    // "keystone", any other system opens "screen-adjustment".
                    if (FSSystemProperty.IsLightHome)
                    {
                        ProjectorCommon.LaunchProjectorSetting("keystone");
                    }
                    else
                    {
                        ProjectorCommon.LaunchProjectorSetting("screen-adjustment");
                    }
                }
                catch (global::System.Exception e)
                {
                    FSLogger.Error(e, "OnSelected");
                }
            }
        }

        public override string AcceleratorInfo()
        {
            return "LX_KS";
        }

        public override bool WantToMaintainLastFocus()
        {
            // Focus is kept only when control returns from the projector settings page.
            return ProjectorCommon.IsReturnFromProjectorSetting();
        }

        private void RegisterUpdateHandler()
        {
            // The callback receives zero user data and does not use it.
            Vconf.NotifyKeyChanged("memory/touch_interactive/touch_interactive_running", OnTouchInteractiveChanged, global::System.IntPtr.Zero);
        }

        private void UnregisterUpdateHandler()
        {
            Vconf.IgnoreKeyChanged("memory/touch_interactive/touch_interactive_running", OnTouchInteractiveChanged);
        }

        private void OnTouchInteractiveChanged(global::System.IntPtr node, global::System.IntPtr userData)
        {
            FSLogger.DebugC(nameof(OnTouchInteractiveChanged));
            // The current key value is fetched again rather than taken from the notification
            // pointers.
            UpdateEnable();
        }

        public override void UpdateEnable()
        {
            Vconf.GetInt("memory/touch_interactive/touch_interactive_running", out int flag);
            FSLogger.DebugC("Touch interactive running: %s1", flag == 1 ? "T" : "F");

            // Example: flag 1 disables the accelerator; 0 enables it.
            SetEnableStatus(!(flag == 1));
            UpdateItem();
        }

        public override void UpdateByOnShow()
        {
            if (useCache)
            {
                // Run did not register while cached, so the subscription starts on this first
                // show.
                RegisterUpdateHandler();

                Elements = new Element[] {
                    new LuxoKeystoneElement(this)
                };
                CurrentElement = Elements[0];
                UpdateElements();
                UpdateItem();
            }

            // After this, Run and OnExit handle the subscription.
            useCache = false;
            base.UpdateByOnShow();
        }
    }

    internal sealed class LuxoKeystoneElement : SettingAcceleratorElementBase
    {
        /// <summary>
        /// flagDim is true when disabled, and it is forwarded to ResourceLuxoKeystone.Data.
        /// </summary>
        private bool flagDim;

        public LuxoKeystoneElement(Entity parent) : base(parent)
        {
            flagDim = false;
            // The Keystone type maps to menu ID "keystone" in ProjectorSettingsMenuItem.GetMenuID.
            Menu = new List<MenuItem>
            {
                new ProjectorSettingsMenuItem(this, true, ProjectorSettingsMenuItem.Type.Keystone),
            };
        }

        public override void Update()
        {
            // UIJson is regenerated from flagDim on every Update.
            UIJson = ResourceLuxoKeystone.Data(flagDim);
            base.Update();
        }

        public override void UpdateEnable(bool enable)
        {
            // This inverts the flag for the next Update without redrawing now.
            flagDim = !enable;
        }
    }
}
