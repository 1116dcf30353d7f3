/*
 * Provides the energy-saving quick-settings accelerator, whose single element takes its UI JSON
 * from ResourceEnergySaving. The inherited useCache flag decides when that element is built: in
 * the constructor when the flag is false, or otherwise on the first UpdateByOnShow, which then
 * clears the flag. Selecting it sends a KPI select and launches the settings app at
 * "power-energy-saving".
 */
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public sealed class CompSettingEnergySaving : CompSettingAcceleratorBase
    {
        public static readonly string CLASS_ID = "s/setting.layer.energy_saving";

        public CompSettingEnergySaving(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {
            FSLogger.DebugC("CompSettingEnergySaving");

            // When useCache is set, the element is not built here, and UpdateByOnShow builds it
            // instead.
            if (!useCache)
            {
                Elements = new Element[] { new EnergySavingElement(this) };
                CurrentElement = Elements[0];
            }
        }

        ~CompSettingEnergySaving()
        {
        }

        public static Component Alloc(Component parent, string instanceId)
        {
            FSLogger.DebugC("CompSettingEnergySaving Alloc");
            return new CompSettingEnergySaving(parent, instanceId);
        }

        public override string VoiceSelectCommandSid()
        {
            return "TV_SID_SETTINGS_CANOV_POWER_ENERGY_SAVING";
        }

        public override void OnSelected(Element element)
        {
            FSLogger.DebugC("CompSettingEnergySaving OnSelected");
            base.OnSelected(element);

            KPIManager.SendSelect(this);
            CompSettingCommon.LaunchSettingApp("power-energy-saving");
        }

        public override string AcceleratorInfo()
        {
            return "ES";
        }

        /// <summary>
        /// Returns true only when the caller app id stored in Vdb is exactly "org.tizen.menu". Any
        /// other id, including null, gives false.
        /// </summary>
        public override bool WantToMaintainLastFocus()
        {
            string appId = Singleton<Vdb>.GetInstance().Data(Vdb.StringKey.CallerAppId);

            FSLogger.DebugC("CallerAppId: %s1", appId);

            if (appId == "org.tizen.menu")
                return true;

            return false;
        }

        public override void UpdateByOnShow()
        {
            // Builds the element and refreshes the elements and item only on the first show after
            // cached construction. useCache is then cleared, so later shows go straight to the
            // base update.
            if (useCache)
            {
                Elements = new Element[] { new EnergySavingElement(this) };
                CurrentElement = Elements[0];

                UpdateElements();
                UpdateItem();
            }
            useCache = false;

            base.UpdateByOnShow();
        }
    }

    internal sealed class EnergySavingElement : SettingAcceleratorElementBase
    {
        public EnergySavingElement(Entity parent) : base(parent)
        {
        }

        public override void Update()
        {
            UIJson = ResourceEnergySaving.Data();
            base.Update();
        }
    }
}
