/*
 * Accelerator element holding one sound mode menu item. Its UI data is rebuilt from its UI type, a
 * dim flag and the shared AI status.
 */
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.BPI;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    internal sealed class SoundModeElement : SettingAcceleratorElementBase
    {
        private ResourceSoundMode.UIType uiType;
        private bool flagDim;
        public SoundModeElement(Component parent, ResourceSoundMode.UIType type, bool enable)
           : base(parent)
        {
            flagDim = false;
            FSLogger.DebugC(string.Format("enable: {0}", enable ? "T" : "F"));
            Menu = new List<MenuItem>();
            // The item gets the AIStatus value as it is at construction time.
            Menu.Add(new SoundModeMenuItem(this, SoundModeCommon.AIStatus));
            uiType = type;
            flagDim = !enable;
            // A null parent gives an ID that starts with "@".
            ElementID = parent?.ID + "@" + type;
        }

        public override void Update()
        {
            var aiStatus = SoundModeCommon.AIStatus;
            // AIStatus is read again here, so a refresh after construction shows on the next
            // Update.
            UIJson = ResourceSoundMode.Data(uiType, flagDim, aiStatus);
            base.Update();
        }
        public override void UpdateEnable(bool enable)
        {
            FSLogger.DebugC(string.Format("enable: {0}, flagDim: {1}", enable ? "T" : "F", flagDim ? "T" : "F"));
            // Only stores the flag; the UI follows it on the next Update.
            flagDim = !enable;
        }
    }
}
