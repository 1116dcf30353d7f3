/*
 * Top-level system settings component: one CompSystemSettingElement gives its look and
 * CompSystemSettingCache gives its single child, "s/setting". The lifecycle overrides only log
 * around the base calls.
 */
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public class CompSystemSetting : Component
    {
        public static readonly string CLASS_ID = "s/systemsettings";

        public CompSystemSetting(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {
            m_control = new ComponentControl(this, new CompSystemSettingCache());
            Elements = new Element[] { new CompSystemSettingElement(this) };
            CurrentElement = Elements[0];
        }

        /// <summary>
        /// Factory matching the constructor's parameters.
        /// </summary>
        public static Component Alloc(Component parent, string instanceId)
        {
            return new CompSystemSetting(parent, instanceId);
        }

        public override void OnShow()
        {
            FSLogger.DebugC();
            base.OnShow();
        }

        public override void OnPrepare()
        {
            FSLogger.DebugC();
            base.OnPrepare();

        }

        /// <summary>
        /// The base class handles the selection first; this override adds only a log entry.
        /// </summary>
        public override void OnSelected(Element element)
        {
            base.OnSelected(element);

            FSLogger.DebugC("%s1 Selected", ID);
           
        }
    }
}
