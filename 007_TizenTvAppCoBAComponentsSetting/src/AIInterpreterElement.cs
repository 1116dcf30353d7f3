/*
 * Represents the single AI interpreter menu element, whose dim flag is always the inverse of the
 * enable value it is given. Update builds the element's UI JSON from that flag and then runs the
 * base update.
 */
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    /// <remarks>
    /// AIInterpreterElement- AIInterpreterElement / old ResourceSetting
    /// </remarks>
    internal sealed class AIInterpreterElement : SettingAcceleratorElementBase
    {
        private bool flagDim = false;

        public AIInterpreterElement(Component parent, bool enable) : base(parent)
        {
            flagDim = !enable;
        }

        public override void Update()
        {
            // The JSON must be set before base.Update, which uses it.
            UIJson = ResourceAIInterpreter.Data(flagDim);
            base.Update();
        }

        public override void UpdateEnable(bool enable)
        {
            FSLogger.DebugC("enable: %s1, flagDim: %s2", enable ? "T":"F", flagDim ? "T":"F");
            // Only the flag changes here, so a new enable state shows after the next Update call.
            flagDim = !enable;
        }
    }
}
