/*
 * Adds a screen fit accelerator. Selecting the accelerator opens the "visual-guide" projector
 * page. The single PremireScreenfitElement offers three menu items: projector settings, with menu
 * ID "keystone", screen adjustment and focus. Each item sends its own menu KPI and launches its
 * own page. A cached instance builds the element on the first UpdateByOnShow.
 */
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.Settings;
using Tizen.TV.System;
using System.Collections.Generic;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public sealed class CompSettingPremireScreenfit : CompSettingAcceleratorBase
    {
        public static readonly string CLASS_ID = "s/setting.layer.premire_screenfit";

        public CompSettingPremireScreenfit(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {
            FSLogger.DebugC(nameof(CompSettingPremireScreenfit));
            // Cached instances get their element in UpdateByOnShow instead.
            if (!useCache)
            {
                Elements = new Element[] {
                    new PremireScreenfitElement(this)
                };
                CurrentElement = Elements[0];
            }
        }
        ~CompSettingPremireScreenfit()
        {
        }

        public static Component Alloc(Component parent, string instanceId)
        {
            FSLogger.DebugC($"{nameof(CompSettingPremireScreenfit)} Alloc");
            return new CompSettingPremireScreenfit(parent, instanceId);
        }

        public override string VoiceSelectCommandSid()
        {
            return "COM_SID_SCREEN_FIT";
        }

        public override void OnSelected(Element element)
        {
            FSLogger.DebugC($"{nameof(CompSettingPremireScreenfit)} OnSelected");
            base.OnSelected(element);

            // The lock serialises selections. Exceptions from the KPI call or the launch are
            // logged and not rethrown.
            lock (this)
            {
                try
                {
                    KPIManager.SendSelect(this);
                    ProjectorCommon.LaunchProjectorSetting("visual-guide");
                }
                catch (global::System.Exception e)
                {
                    FSLogger.Error(e, "OnSelected");
                }
            }
        }

        public override string AcceleratorInfo()
        {
            return "PR";
        }

        public override bool WantToMaintainLastFocus()
        {
            // Focus stays on this item only after returning from the projector settings page.
            return ProjectorCommon.IsReturnFromProjectorSetting();
        }

        public override void UpdateByOnShow()
        {
            // The element is created and the item refreshed only for a cached instance, on its
            // first show.
            if (useCache)
            {
                Elements = new Element[] {
                    new PremireScreenfitElement(this)
                };
                CurrentElement = Elements[0];
                UpdateElements();
                UpdateItem();
            }

            useCache = false;
            base.UpdateByOnShow();
        }
    }

    internal sealed class PremireScreenfitElement : SettingAcceleratorElementBase
    {
        public PremireScreenfitElement(Entity parent) : base(parent)
        {
            // All three items are enabled. The first uses the Keystone type, which opens
            // "keystone" through CompSettingCommon.LaunchSettingApp; the other two launch
            // "screen-adjustment" and "focus" through ProjectorCommon.
            Menu = new List<MenuItem>
            {
                new ProjectorSettingsMenuItem(this, true, ProjectorSettingsMenuItem.Type.Keystone),
                new ScreenAdjustmentMenuItem(this, true),
                new FocusMenuItem(this, true),
            };
        }

        public override void Update()
        {
            // UIJson is rebuilt on every Update, before base.Update runs.
            UIJson = PremireScreenfit.Data();
            base.Update();
        }
    }
}
