/*
 * Shows a single toast inside the widget layout that WidgetBase creates. Show lets the base build
 * that layout and the timer before the toast is added, and Hide disposes the toast before the base
 * disposes the layout.
 */
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin.Common;

namespace Tizen.TV.App.Menu
{
    internal class SettingToastPopupBase : WidgetBase
    {
        protected SettingPopupToast popup = null;

        public override void Show()
        {
            base.Show();
            CreatePopup();
        }

        public override void Hide()
        {
            FSLogger.Info("Hide");
            EraseUtil.DisposeAndEraseComponent(ref popup);
            base.Hide();
        }

        /// <summary>
        /// Does nothing before the toast exists; otherwise it also sets ttsText, so ReadVoiceGuide
        /// speaks the same message.
        /// </summary>
        protected virtual void UpdateText(string message)
        {
            if (popup != null)
            {
                popup.MessageText = message;
                ttsText = message;
            }
        }

        private void CreatePopup()
        {
            if (popup == null)
            {
                // Width is capped at attributes.Width minus 2, so 65 gives 63 and 89 gives 87, and
                // height is capped at 54; full-screen popups turn on auto transparency.
                popup = new SettingPopupToast("P_PopupToast_03")
                {
                    MinimumUnitSize = new FLUX.UnitSize(10, 10),
                    MaximumUnitSize = new FLUX.UnitSize(attributes.Width - 2, 54),
                    AutoTransparencyEnabled = attributes.fullScreenPopup
                };

                Layout containerLayout = popup.GetElement("RootLayout") as Layout;
                if (containerLayout != null)
                {
                    containerLayout.MinimumUnitSize = new FLUX.UnitSize(10, 10);
                    containerLayout.MaximumUnitSize = new FLUX.UnitSize(attributes.Width - 2, 54);
                }

                widgetLayout.Add(popup);
            }
            popup.UpdateLayout();
            widgetLayout.UpdateLayout();
        }
    }
}
