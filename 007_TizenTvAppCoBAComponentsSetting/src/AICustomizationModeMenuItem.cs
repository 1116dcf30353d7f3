/*
 * Builds one entry of the AI customization submenu for one of four actions: Sport, Movie, General
 * or Reset. The constructor keeps the owning element and the action kind. Update sets the title
 * text for that kind. OnSelected reports the selection against the owning element, then opens the
 * matching settings scene through PictureModeCommon.LaunchCustomPicture.
 */
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.BPI;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public sealed class AICustomizationModeMenuItem : CompSettingMenuBase
    {
        /// <summary>
        /// The four actions each entry can stand for; Reset is sent on as the Init entry type, not
        /// under its own name.
        /// </summary>
        public enum Type
        {
            Sport,
            Movie,
            General,
            Reset
        }

        /// <summary>
        /// Owning element, used only as the parent in the selection report sent by OnSelected.
        /// </summary>
        private Element parent;
        private Type type;


        public AICustomizationModeMenuItem(Element parent, Type type)
        {
            this.parent = parent;
            // Every entry gets this same ID whatever its type, so the ID alone cannot tell the
            // four entries apart.
            ID = "PictureModeSetting";
            SelectLoadingTime = 20;
            this.type = type;
        }

        public override void Update()
        {
            // The title is set here and not in the constructor, so it is filled only once the base
            // class or the owning element calls Update.
            SetTitle(type);
        }

        private void SetTitle(Type type)
        {
            switch(type)
            {
                case Type.Sport:
                    this.Title = ResourcePictureMode.Text(ResourcePictureMode.TextType.SetSport);
                    break;
                case Type.Movie:
                    this.Title = ResourcePictureMode.Text(ResourcePictureMode.TextType.SetMovie);
                    break;
                case Type.General:
                    this.Title = ResourcePictureMode.Text(ResourcePictureMode.TextType.SetGeneral);
                    break;
                case Type.Reset:
                    this.Title = ResourcePictureMode.Text(ResourcePictureMode.TextType.SetReset);
                    break;
            }
        }

        public override void OnSelected()
        {
            // The base handling runs first, then the report, then the launch, so the report goes
            // out even if the launch does nothing.
            base.OnSelected();
            KPIManager.SendMenuSelect(this, parent);
            SetCustomPicture(type);
        }

        private void SetCustomPicture(AICustomizationModeMenuItem.Type type)
        {
            switch (type)
            {
                case AICustomizationModeMenuItem.Type.Sport:
                    PictureModeCommon.LaunchCustomPicture(PictureModeCommon.CustomPictureEntryType.Sport);
                    break;
                case AICustomizationModeMenuItem.Type.Movie:
                    PictureModeCommon.LaunchCustomPicture(PictureModeCommon.CustomPictureEntryType.Movie);
                    break;
                case AICustomizationModeMenuItem.Type.General:
                    PictureModeCommon.LaunchCustomPicture(PictureModeCommon.CustomPictureEntryType.General);
                    break;
                // Reset has no scene of its own here; it opens the Init scene, the same one
                // SetCustomPicture uses when setup is not done.
                case AICustomizationModeMenuItem.Type.Reset:
                    PictureModeCommon.LaunchCustomPicture(PictureModeCommon.CustomPictureEntryType.Init);
                    break;
            }
        }
    }
}
