/*
 * Adds a projector focus accelerator to the settings layer. The accelerator holds one
 * LuxoFocusElement, and that element's only menu item opens the projector focus page. The
 * component watches the vconf key "memory/touch_interactive/touch_interactive_running". When that
 * key reads 1, the accelerator is marked disabled and its element is rendered with a dim flag.
 * When useCache is set, building the element and subscribing to the key both wait until the first
 * UpdateByOnShow. That method then clears useCache, so Run and OnExit manage the subscription from
 * then on.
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
    public sealed class CompSettingLuxoFocus : CompSettingAcceleratorBase
    {
        public static readonly string CLASS_ID = "s/setting.layer.luxo_focus";

        public CompSettingLuxoFocus(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {
            FSLogger.DebugC(nameof(CompSettingLuxoFocus));
            // A cached instance leaves Elements unset here; UpdateByOnShow builds the element
            // later.
            if (!useCache)
            {
                Elements = new Element[] {
                    new LuxoFocusElement(this)
                };
                CurrentElement = Elements[0];
            }

            // This reads the key once at construction, so the enable state is correct before any
            // change notification arrives.
            UpdateEnable();
        }
        ~CompSettingLuxoFocus()
        {
        }

        public override void Run(int syncCount = 0)
        {
            base.Run(syncCount);
            if (!useCache)
            {
                // Subscribing after base.Run is skipped while cached, because UpdateByOnShow
                // registers the handler on that path instead.
                RegisterUpdateHandler();
            }
        }

        public override void OnExit()
        {
            base.OnExit();
            if (!useCache)
            {
                // UpdateByOnShow clears useCache, so a cached instance that has been shown also
                // unregisters here.
                UnregisterUpdateHandler();
            }
        }

        public static Component Alloc(Component parent, string instanceId)
        {
            FSLogger.DebugC($"{nameof(CompSettingLuxoFocus)} Alloc");
            return new CompSettingLuxoFocus(parent, instanceId);
        }

        public override string VoiceSelectCommandSid()
        {
            return "PJT_SID_CAMAR_FOCUS";
        }

        public override void OnSelected(Element element)
        {
            FSLogger.DebugC($"{nameof(CompSettingLuxoFocus)} OnSelected");
            base.OnSelected(element);

            // When ShowDisableInfomation returns true for the current settingEnable, no KPI is
            // sent and no page opens.
            if (ProjectorCommon.ShowDisableInfomation(settingEnable))
            {
                return;
            }

            // The lock serialises selections on this instance. Exceptions from the KPI call or the
            // launch are only logged, so a failed launch does not escape OnSelected.
            lock (this)
            {
                try
                {
                    KPIManager.SendSelect(this);

                    ProjectorCommon.LaunchProjectorSetting("focus");
                }
                catch (global::System.Exception e)
                {
                    FSLogger.Error(e, "OnSelected");
                }
            }
        }

        public override string AcceleratorInfo()
        {
            return "LX_FO";
        }

        public override bool WantToMaintainLastFocus()
        {
            // Focus stays on this item only when the user is coming back from the projector
            // settings page.
            return ProjectorCommon.IsReturnFromProjectorSetting();
        }

        private void RegisterUpdateHandler()
        {
            // userData is passed as zero; OnTouchInteractiveChanged ignores both of its pointer
            // arguments.
            Vconf.NotifyKeyChanged("memory/touch_interactive/touch_interactive_running", OnTouchInteractiveChanged, global::System.IntPtr.Zero);
        }

        private void UnregisterUpdateHandler()
        {
            Vconf.IgnoreKeyChanged("memory/touch_interactive/touch_interactive_running", OnTouchInteractiveChanged);
        }

        private void OnTouchInteractiveChanged(global::System.IntPtr node, global::System.IntPtr userData)
        {
            FSLogger.DebugC(nameof(OnTouchInteractiveChanged));
            // The key is reread in UpdateEnable instead of decoding node.
            UpdateEnable();
        }

        public override void UpdateEnable()
        {
            Vconf.GetInt("memory/touch_interactive/touch_interactive_running", out int flag);
            FSLogger.DebugC("Touch interactive running: %s1", flag == 1 ? "T" : "F");

            // Example: flag 1 gives SetEnableStatus(false); flag 0 or any other value gives true.
            SetEnableStatus(!(flag == 1));
            UpdateItem();
        }

        public override void UpdateByOnShow()
        {
            if (useCache)
            {
                // Registration happens here because Run skipped it while useCache was true.
                RegisterUpdateHandler();

                Elements = new Element[] {
                    new LuxoFocusElement(this)
                };
                CurrentElement = Elements[0];
                UpdateElements();
                UpdateItem();
            }

            // Clearing the flag on every show hands later registration and unregistration to Run
            // and OnExit.
            useCache = false;
            base.UpdateByOnShow();
        }
    }

    internal sealed class LuxoFocusElement : SettingAcceleratorElementBase
    {
        /// <summary>
        /// flagDim is true while the accelerator is disabled, and Update passes it to
        /// ResourceLuxoFocus.Data.
        /// </summary>
        private bool flagDim;

        public LuxoFocusElement(Entity parent) : base(parent)
        {
            flagDim = false;
            // The Focus type makes the menu item's GetMenuID return "focus".
            Menu = new List<MenuItem>
            {
                new ProjectorSettingsMenuItem(this, true, ProjectorSettingsMenuItem.Type.Focus),
            };
        }

        public override void Update()
        {
            // UIJson is rebuilt from the current flagDim before base.Update runs.
            UIJson = ResourceLuxoFocus.Data(flagDim);
            base.Update();
        }

        public override void UpdateEnable(bool enable)
        {
            // The inverted value is stored only; it reaches the UI at the next Update.
            flagDim = !enable;
        }
    }
}
