/*
 * Menu item that sends a KPI event on selection and then either opens the picture size settings
 * or, when disabled, explains why.
 */
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.BPI;

using ResPictureSize = Tizen.Tv.App.CoBA.Components.Setting.ResourcePictureSize;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    /* CompSettingPictureSizeMenu BPI-MenuItem */
    public sealed class PictureSizeMenuItem : CompSettingMenuBase
    {
        private Element parent;

        public PictureSizeMenuItem(Element parent, bool enable)
        {
            this.parent = parent;
            ID = "PictureSizeSetting";
            Enable = enable;
            SelectLoadingTime = 20;
        }

        public override void Update()
        {
            Title = ResPictureSize.Text(ResPictureSize.TextType.Main);
        }
        public override string VoiceMenuCommandSid()
        {
            return "TV_SID_GO_TO_PICTURE_SETUP";
        }

        public override void OnSelected()
        {
            base.OnSelected();

            #region START OF KPI
            KPIManager.SendMenuSelect(this, parent);
            #endregion END OF KPI

            // ShowDisableInfomation rechecks the key for the foreground app, so it shows nothing
            // if that key reports enabled or the lookup fails.
            if (Enable == false)
            {
                PictureSizeCommon.ShowDisableInfomation();
            }
            else
            {
                // Opens the settings at picturesize-mode with no relocation.
                CompSettingCommon.LaunchSettingApp("picturesize-mode",
                CompSettingCommon.RelocateType.None, false, false);
            }
        }
    }
}
