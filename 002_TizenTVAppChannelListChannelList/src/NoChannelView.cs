/*
 * Shows the channel list's empty state when there are no channels. The message and the two buttons
 * get localized text, the category and favorite panels are hidden, and focus goes to the scan
 * button. The constructor subscribes three handlers to the shared event manager. Dispose removes
 * the same three, so it has to run before the view is dropped or the handlers keep firing. Both
 * button handlers end by sending the back-button event.
 */
using System.Diagnostics;
using Tizen.NUI;

using Tizen.TV.App.ChannelList.ChannelListTextResources;
using Tizen.TV.App.ChannelList.Common;

namespace Tizen.TV.App.ChannelList.ChannelList
{
    /// <summary>
    /// The channel list layout when there is no channel.
    /// </summary>
    public class NoChannelView
    {
        private NoChannelLayout noChannelLayout = null;

        /// <summary>
        /// NoChannelView Constructor
        /// </summary>
        public NoChannelView()
        {
            Logger.Debug("");

            // Each registration here has a matching UnregisterEvent call in Dispose with the same
            // event, handler and null user data.
            EventManager.Instance.RegisterEvent(Event.AppOrientationChanged, AppOrientationChanged, null);
            EventManager.Instance.RegisterEvent(Event.ClickedButtonScanNow, ScanButtonClicked, null);
            EventManager.Instance.RegisterEvent(Event.ClickedButtonCancel, CancelButtonClicked, null);
        }

        /// <summary>
        /// Destructor
        /// </summary>
        internal void Dispose()
        {
            Logger.Debug("");

            EventManager.Instance.UnregisterEvent(Event.AppOrientationChanged, AppOrientationChanged, null);
            EventManager.Instance.UnregisterEvent(Event.ClickedButtonScanNow, ScanButtonClicked, null);
            EventManager.Instance.UnregisterEvent(Event.ClickedButtonCancel, CancelButtonClicked, null);
        }

        private void AppOrientationChanged(object eventData, object userData)
        {
            Logger.Debug("");
            // Re-runs Show so the layout fetched from the main layout gets its text, panel
            // visibility and focus applied again after rotation.
            Show();
        }

        /// <summary>
        /// Show NoChannelView
        /// </summary>
        internal void Show()
        {
            Logger.Debug("");
            if (noChannelLayout != null)
            {
                Logger.Debug("Clear old noChannelLayout");
                // Only the reference is cleared; the previous layout object is not disposed or
                // hidden here.
                noChannelLayout = null;
            }

            // Debug.Assert checks only in debug builds; in a release build a null main layout
            // throws at the next line instead.
            Debug.Assert(ChannelListApp.LayoutManager.MainLayout != null, "ChannelListApp.LayoutManager.MainLayout is null");
            noChannelLayout = ChannelListApp.LayoutManager.MainLayout.GetNoChannelLayout();
            noChannelLayout.TextBox.Text = TextResources.Resources.TV_SID_CH_TRY_PERFORMING_CHANNEL_SCAN_CHANGING_LEFT;
            noChannelLayout.ScanButton.Text = TextResources.Resources.TV_SID_SCAN_NOW;
            noChannelLayout.CancelButton.Text = TextResources.Resources.UID_CANCEL;
            ChannelListApp.LayoutManager.SetCategoryVisibility(false);
            ChannelListApp.LayoutManager.SetFavoriteVisibility(false);
            FocusManager.Instance.SetCurrentFocusView(noChannelLayout.ScanButton);
            Logger.Debug("");
        }

        private void CancelButtonClicked(object eventData, object userData)
        {
            Logger.Debug("Minimalize");
            // The back-button event is reused to leave this view, so Cancel behaves like pressing
            // Back.
            EventManager.Instance.SendEvent(Event.BackButtonClicked, null);
        }

        private void ScanButtonClicked(object eventData, object userData)
        {
            Logger.Debug("launching search");
            // The channel-search app is launched first, then the back-button event closes this
            // view.
            AppLauncher.LaunchApp("org.tizen.channel-search", null, "");
            EventManager.Instance.SendEvent(Event.BackButtonClicked, null);
        }
    }
}
