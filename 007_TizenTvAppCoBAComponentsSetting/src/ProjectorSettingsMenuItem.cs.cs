/*
 * Adds the "ProjectorSettings" menu entry. Its Type value chooses which settings page opens
 * through CompSettingCommon.LaunchSettingApp, with no relocation. When no type is given, the entry
 * opens the keystone page.
 */
using Tizen.TV.Service.CoBA;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public sealed class ProjectorSettingsMenuItem : CompSettingMenuBase
    {
        /// <summary>
        /// Each value maps to a settings menu ID in GetMenuID.
        /// </summary>
        public enum Type
        {
            Focus,
            Keystone,
            ScaleMove,
        }

        Element parent;
        Type type;

        /// <summary>
        /// The default Type.Keystone makes the entry open "keystone" when no type is passed.
        /// </summary>
        public ProjectorSettingsMenuItem(Element parent, bool enable, Type type = Type.Keystone) : base()
        {
            this.parent = parent;
            ID = "ProjectorSettings";
            Enable = enable;
            SelectLoadingTime = 20;
            this.type = type;
        }

        public override void Update()
        {
            // The title is the same for every Type; only the launched page differs.
            Title = ResourceProjector.Text(ResourceProjector.TextType.MENU_PROJECTOR_SETTINGS);
        }

        public override string VoiceMenuCommandSid()
        {
            return "PJT_SID_CAAPR_PJT_SETTINGS";
        }

        public override void OnSelected()
        {
            base.OnSelected();
            KPIManager.SendMenuSelect(this, parent);
            // Unlike the other menu items, this one launches through CompSettingCommon with
            // RelocateType.None instead of ProjectorCommon.
            CompSettingCommon.LaunchSettingApp(GetMenuID(), CompSettingCommon.RelocateType.None);
        }

        private string GetMenuID()
        {
            // Keystone has no case of its own and falls through to this default. Example: Focus
            // gives "focus", ScaleMove gives "scale-move", Keystone gives "keystone".
            string menuId = "keystone";
            switch (type)
            {
                case Type.Focus:
                    menuId = "focus";
                    break;

                case Type.ScaleMove:
                    menuId = "scale-move";
                    break;
            }

            return menuId;
        }
    }
}
