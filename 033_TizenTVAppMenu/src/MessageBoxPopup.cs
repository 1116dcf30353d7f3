/*
 * Shows a toast with the attributes' contents and restarts auto-hide with their timeout.
 */
namespace Tizen.TV.App.Menu
{
    internal class MessageBoxPopup : SettingToastPopupBase
    {
        public override void Show()
        {
            base.Show();
            UpdateText(attributes.Contents);
            ResetTimeout(attributes.autoHideTime);
        }
    }
}
