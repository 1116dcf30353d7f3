/*
 * Abstract base for setting menu items; it adds a voice command id that defaults to empty and an
 * enable setter that logs.
 */
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.BPI.Library;
using Tizen.TV.System;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public abstract class CompSettingMenuBase : CommonMenuItem
    {
        protected CompSettingMenuBase() : base() { }

        public virtual string VoiceMenuCommandSid()
        {
            return "";
        }

        public virtual void SetMenuEnable(bool enable)
        {
            // Logs the previous Enable value, because it runs before the assignment.
            FSLogger.DebugC("ID:%s1, Enable: %s2", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, base.ID, base.Enable ? "T" : "F");
            base.Enable = enable;
        }
    }
}
