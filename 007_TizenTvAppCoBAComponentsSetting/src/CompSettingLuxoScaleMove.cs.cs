/*
 * Adds a projector scale and move accelerator with one LuxoScaleMoveElement. Selecting the
 * accelerator, or the element's single menu item, opens the "scale-move" projector page. Unlike
 * the focus and keystone accelerators, this one has no enable state and watches no vconf key. The
 * element is built in the constructor, or on the first UpdateByOnShow when useCache is set.
 */
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.Settings;
using Tizen.TV.System;
using System.Collections.Generic;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public sealed class CompSettingLuxoScaleMove : CompSettingAcceleratorBase
    {
        public static readonly string CLASS_ID = "s/setting.layer.luxo_scalemove";

        public CompSettingLuxoScaleMove(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {
            FSLogger.DebugC(nameof(CompSettingLuxoScaleMove));
            // Cached instances defer element creation to UpdateByOnShow.
            if (!useCache)
            {
                Elements = new Element[] {
                    new LuxoScaleMoveElement(this)
                };
                CurrentElement = Elements[0];
            }
        }
        ~CompSettingLuxoScaleMove()
        {
        }

        public static Component Alloc(Component parent, string instanceId)
        {
            FSLogger.DebugC($"{nameof(CompSettingLuxoScaleMove)} Alloc");
            return new CompSettingLuxoScaleMove(parent, instanceId);
        }

        public override string VoiceSelectCommandSid()
        {
            return "PJT_SID_CBMAY_SCAME_MOVE_SCREEN";
        }

        public override void OnSelected(Element element)
        {
            FSLogger.DebugC($"{nameof(CompSettingLuxoScaleMove)} OnSelected");
            base.OnSelected(element);

            // No disabled-state check happens here. The lock serialises selections, and any
            // exception from KPI or launch is logged rather than rethrown.
            lock (this)
            {
                try
                {
                    KPIManager.SendSelect(this);
                    ProjectorCommon.LaunchProjectorSetting("scale-move");
                }
                catch (global::System.Exception e)
                {
                    FSLogger.Error(e, "OnSelected");
                }
            }
        }

        public override string AcceleratorInfo()
        {
            return "LX_SM";
        }

        public override bool WantToMaintainLastFocus()
        {
            // Focus is retained only when returning from the projector settings page.
            return ProjectorCommon.IsReturnFromProjectorSetting();
        }

        public override void UpdateByOnShow()
        {
            // On a cached instance's first show, the element is created and the UI is refreshed.
            if (useCache)
            {
                Elements = new Element[] {
                    new LuxoScaleMoveElement(this)
                };
                CurrentElement = Elements[0];
                UpdateElements();
                UpdateItem();
            }

            // Clearing the flag stops later shows from rebuilding the element.
            useCache = false;
            base.UpdateByOnShow();
        }
    }

    internal sealed class LuxoScaleMoveElement : SettingAcceleratorElementBase
    {
        public LuxoScaleMoveElement(Entity parent) : base(parent)
        {
            // ScaleMove maps to menu ID "scale-move" in ProjectorSettingsMenuItem.GetMenuID.
            Menu = new List<MenuItem>
            {
                new ProjectorSettingsMenuItem(this, true, ProjectorSettingsMenuItem.Type.ScaleMove),
            };
        }

        public override void Update()
        {
            // The resource data takes no dim flag, because this element has no enable state.
            UIJson = ResourceLuxoScaleMove.Data();
            base.Update();
        }
    }
}
