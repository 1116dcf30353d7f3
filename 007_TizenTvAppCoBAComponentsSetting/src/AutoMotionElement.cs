/*
 * Builds the auto-motion accelerator entry. AutoMotionElement holds a UI type and a dim flag,
 * which Update turns into UI JSON, and it owns a single AutoMotionMenuItem. UpdateEnable passes
 * the enable state to the menu and stores its inverse as the dim flag, so the next Update draws
 * the element dimmed when it is disabled. Selecting the item opens the picture clarity settings
 * when it is enabled and otherwise shows the disabled notice.
 */
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    internal sealed class AutoMotionElement : SettingAcceleratorElementBase
    {
        private ResourceAutoMotion.UIType uiType;
        private bool flagDim;

        public AutoMotionElement(Component parent, ResourceAutoMotion.UIType type, bool enable) : base(parent)
        {
            flagDim = false;

            FSLogger.DebugC($"UIType: {FSLogger.GetEnumName(type)}, enable: {(enable ? "T" : "F")}");

            Menu = new List<MenuItem>() {
                new AutoMotionMenuItem(this, enable)
            };

            uiType = type;
            flagDim = !enable;
            // With a null parent, the null-conditional gives null, which concatenates as an empty
            // string, so the ID becomes "@" followed by the type name.
            ElementID = parent?.ID + "@" + type.ToString();
        }

        public override void Update()
        {
            UIJson = ResourceAutoMotion.Data(uiType, flagDim);
            FSLogger.DebugC($"UIJson: {UIJson}");

            base.Update();
        }

        public override void UpdateEnable(bool enable)
        {
            UpdateMenu(enable);
            // The flag is only stored here, so the dimmed look appears after the next Update call.
            flagDim = !enable;
        }
    }

    public sealed class AutoMotionMenuItem : CompSettingMenuBase
    {
        private Element parent;

        public AutoMotionMenuItem(Element parent, bool enable)
        {
            this.parent = parent;
            ID = "AutoMotionSetting";
            Enable = enable;
            SelectLoadingTime = 20;
        }

        public override void Update()
        {
            Title = ResourceAutoMotion.Text(ResourceAutoMotion.TextType.AutoMotionSetting);
        }

        public override string VoiceMenuCommandSid() { return "TV_SID_PICTURE_PICTURE_CLARITY_SETTINGS"; }

        public override void OnSelected()
        {
            base.OnSelected();
            KPIManager.SendMenuSelect(this, parent);
            if (Enable)
            {
                CompSettingCommon.LaunchSettingApp("picture-clarity-mode");
            }
            else
            {
                AutoMotionCommon.ShowDisableInfomation();
            }
        }
    }


    // End Of File
} // End Of Namespace
