/*
 * A settings accelerator component with one SupportElement. The element is built in the
 * constructor, or, when the base's useCache flag is set, on the first show in UpdateByOnShow,
 * which then clears the flag. Selecting the component runs the base handling, sends a KPI select
 * event and launches the settings app with "support". The element reloads its UI JSON from
 * ResourceSupport on each Update.
 */
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public sealed class CompSettingSupport : CompSettingAcceleratorBase
    {
        public static readonly string CLASS_ID = "s/setting.layer.support";

        public CompSettingSupport(Tizen.TV.Service.CoBA.Core.Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {
            FSLogger.DebugC("CompSettingSupport");

            // With useCache set, building the element is deferred to UpdateByOnShow.
            if (useCache == false)
            {
                this.Elements = new Tizen.TV.Service.CoBA.BPI.Element[] { new SupportElement(this) };
                this.CurrentElement = this.Elements[0];
            }
        }

        ~CompSettingSupport()
        {
        }

        static public Tizen.TV.Service.CoBA.Core.Component Alloc(Tizen.TV.Service.CoBA.Core.Component parent, string instanceId)
        {
            FSLogger.DebugC("CompSettingSupport Alloc");
            return new CompSettingSupport(parent, instanceId);
        }
        public override string VoiceSelectCommandSid()
        {
            return "COM_SID_SUPPORT_ABBR_15";
        }
        public override void OnSelected(Tizen.TV.Service.CoBA.BPI.Element element)
        {
            FSLogger.DebugC("CompSettingSupport OnSelected");
            base.OnSelected(element);
            KPIManager.SendSelect(this);
            CompSettingCommon.LaunchSettingApp("support", CompSettingCommon.RelocateType.None, true, false);
        }

        public override string AcceleratorInfo()
        {
            return "SUP";
        }

        /// <summary>
        /// Returns true only when the caller app id stored in Vdb is exactly "org.tizen.menu"; any
        /// other value, null included, gives false.
        /// </summary>
        public override bool WantToMaintainLastFocus()
        {
            var callerAppId = Singleton<Vdb>.GetInstance().Data(Vdb.StringKey.SETTING_CALLER_APP_ID);
            FSLogger.DebugC("CallerAppId: %s1", s1: callerAppId);
            if (callerAppId == "org.tizen.menu")
            {
                return true;
            }
            return false;
        }

        public override void UpdateByOnShow()
        {
            // The element is built and updated before base.UpdateByOnShow, so the base sees it.
            // Clearing useCache afterwards stops later shows from building it again.
            if (useCache)
            {
                this.Elements = new Tizen.TV.Service.CoBA.BPI.Element[] { new SupportElement(this) };
                this.CurrentElement = this.Elements[0];
                UpdateElements();
                UpdateItem();
            }
            useCache = false;
            base.UpdateByOnShow();
        }
    }

    internal sealed class SupportElement : SettingAcceleratorElementBase
    {
        public SupportElement(Tizen.TV.Service.CoBA.BPI.Entity parent) : base(parent)
        {
        }

        public override void Update()
        {
            this.UIJson = ResourceSupport.Data();
            base.Update();
        }
    }
}
