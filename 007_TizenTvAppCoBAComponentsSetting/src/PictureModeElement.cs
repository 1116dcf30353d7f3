/*
 * Builds one picture-mode option in the settings accelerator. Update builds its UI data from its
 * UI type, the cached HDR type, its dim flag and the calibration flag for its mode. It then
 * rebuilds the submenu and calls the base update. Only the two AI customization UI types get a
 * submenu, made of four AICustomizationModeMenuItem entries.
 */
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.BPI;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    internal sealed class PictureModeElement : SettingAcceleratorElementBase
    {
        private ResourcePictureMode.UIType uiType;
        private bool flagDim = false;
        private PictureModeCommon.PictureMode pictureMode;

        public PictureModeElement(Component parent, ResourcePictureMode.UIType type, bool enable, PictureModeCommon.PictureMode pictureMode) : base(parent)
        {
            uiType = type;
            flagDim = !enable;
            this.pictureMode = pictureMode;
            // The mode's enum name is appended, so for a parent ID of "PictureMode" and Movie this
            // gives "PictureMode@Movie".
            this.ElementID = parent.ID + "@" + pictureMode;
        }

        public override void Update()
        {
            // Reads the static cache, so it shows the current HDR type only if
            // PictureModeCommon.UpdateHdrType ran beforehand.
            ResourcePictureMode.HdrType curHdr = PictureModeCommon.HdrType;
            this.UIJson = ResourcePictureMode.Data(uiType, curHdr, flagDim, PictureModeCommon.FlagCallibrate(pictureMode));
            GenerateMenu();
            base.Update();
        }

        private void GenerateMenu()
        {
            // A new list on every Update, so items built by an earlier update are dropped and
            // replaced.
            Menu = new List<MenuItem>();

            switch (uiType)
            {
                case ResourcePictureMode.UIType.AiCustomizationOff:
                case ResourcePictureMode.UIType.AiCustomizationOn:
                    Menu.Add(new AICustomizationModeMenuItem(this, AICustomizationModeMenuItem.Type.Sport));
                    Menu.Add(new AICustomizationModeMenuItem(this, AICustomizationModeMenuItem.Type.Movie));
                    Menu.Add(new AICustomizationModeMenuItem(this, AICustomizationModeMenuItem.Type.General));
                    Menu.Add(new AICustomizationModeMenuItem(this, AICustomizationModeMenuItem.Type.Reset));
                    break;
                default:
                    // Other UI types end with a null Menu, not an empty list, which UpdateEnable
                    // checks for.
                    this.Menu = null;
                    break;
            }
        }

        public override void UpdateEnable(bool enable)
        {
            if (Menu != null)
            {
                foreach (MenuItem menu in Menu)
                {
                    menu.Update();
                }
            }

            // The new dim flag is stored after the items refresh and takes effect on the next
            // Update, not in this call.
            flagDim = !enable;
        }
    }
}
