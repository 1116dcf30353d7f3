/*
 * Adds a picture off accelerator whose selection requests a power-off state from Deviced through
 * DevicePowerSetState. Its single PictureOffElement has no menu items and renders from
 * ResourcePictureOff. As in the other accelerators, a cached instance builds its element on the
 * first UpdateByOnShow instead of in the constructor.
 */
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.System.Manager;
using Tizen.TV.Service.Settings;
using Tizen.TV.System;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public sealed class CompSettingPictureOff : CompSettingAcceleratorBase
    {
        public static readonly string CLASS_ID = "s/setting.layer.luxo_pictureoff";

        public CompSettingPictureOff(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {
            FSLogger.DebugC(nameof(CompSettingPictureOff));
            // Element creation waits for UpdateByOnShow when useCache is set.
            if (!useCache)
            {
                Elements = new Element[] {
                    new PictureOffElement(this)
                };
                CurrentElement = Elements[0];
            }
        }
        ~CompSettingPictureOff()
        {
        }

        public static Component Alloc(Component parent, string instanceId)
        {
            FSLogger.DebugC($"{nameof(CompSettingPictureOff)} Alloc");
            return new CompSettingPictureOff(parent, instanceId);
        }

        public override string VoiceSelectCommandSid()
        {
            return "COM_SID_PICTURE_OFF";
        }

        public override void OnSelected(Element element)
        {
            FSLogger.DebugC($"{nameof(CompSettingPictureOff)} OnSelected");
            base.OnSelected(element);

            // The KPI is sent before the power request. This path has no lock and no try/catch, so
            // exceptions from either call propagate to the caller.
            KPIManager.SendSelect(this);
            Deviced.DevicePowerSetState(PowerState.PowerOff, 1);
        }

        public override string AcceleratorInfo()
        {
            return "LX_PO";
        }

        public override void UpdateByOnShow()
        {
            // Only a cached instance rebuilds its element and refreshes here, and only once,
            // because the flag is cleared below.
            if (useCache)
            {
                Elements = new Element[] {
                    new PictureOffElement(this)
                };
                CurrentElement = Elements[0];
                UpdateElements();
                UpdateItem();
            }

            useCache = false;
            base.UpdateByOnShow();
        }
    }

    internal sealed class PictureOffElement : SettingAcceleratorElementBase
    {
        /// <summary>
        /// No Menu is assigned, so this element offers no submenu.
        /// </summary>
        public PictureOffElement(Entity parent) : base(parent)
        {
        }

        public override void Update()
        {
            // UIJson is refreshed from ResourcePictureOff on each Update, before base.Update.
            UIJson = ResourcePictureOff.Data();
            base.Update();
        }
    }
}
