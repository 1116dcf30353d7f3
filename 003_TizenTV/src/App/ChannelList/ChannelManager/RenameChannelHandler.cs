/*
 * Renames a single checked channel through an input field limited to maxInputLength characters and
 * prefilled with the current name. Accepting updates the channel's name, asks the list UI to
 * update and records the new name for speech. Accept, cancel, application focus loss, controller
 * deactivation and Dispose all end in Hide, which tears the field down and returns focus to the
 * current channel.
 */
using System;
using Tizen.TV.App.ChannelList.Common;

namespace Tizen.TV.App.ChannelList.ChannelManager
{
    /// <summary>
    /// Handles the <c>"Rename channel"</c> button.
    /// </summary>
    internal class RenameChannelHandler : AbstractHandler
    {
        /// <summary>
        /// Passed to InputFieldLayout as the length limit and also shown in the prompt label.
        /// </summary>
        private const int maxInputLength = 5;
        /// <summary>
        /// Non-null only while the input field is open; Hide uses this to tell whether there is
        /// anything to close.
        /// </summary>
        private InputFieldLayout imeLayout = null;

        /// <summary>
        /// The constructor.
        /// </summary>
        /// <param name="controller">The controller</param>
        public RenameChannelHandler(IButtonHandlerController controller)
            : base(controller)
        {
            Logger.Debug("");
            EventManager.Instance.RegisterEvent(Event.BUTTON_RENAME_CHANNEL_REGISTERED, OnRenameButtonClicked, null);
            EventManager.Instance.RegisterEvent(Event.CHANNEL_LIST_APP_FOCUS_LOST, OnApplicationFocusLost, null);
        }

        /// <summary>
        /// Dispose
        /// </summary>
        public override void Dispose()
        {
            Logger.Debug("");
            EventManager.Instance.UnregisterEvent(Event.BUTTON_RENAME_CHANNEL_REGISTERED, OnRenameButtonClicked, null);
            EventManager.Instance.UnregisterEvent(Event.CHANNEL_LIST_APP_FOCUS_LOST, OnApplicationFocusLost, null);
            Hide();
        }

        /// <summary>
        /// Rename channel button click handler.
        /// </summary>
        /// <param name="eventData"></param>
        /// <param name="userData"></param>
        private void OnRenameButtonClicked(object eventData, object userData)
        {
            Logger.Debug($"channelListViewModel.CheckedItems.Count == {ChannelListViewModel.CheckedItems.Count}");
            // Renaming applies to exactly one channel; zero or several checked items only log an
            // error.
            if (ChannelListViewModel.CheckedItems.Count != 1)
            {
                Logger.Error("Only 1 item can be selected to rename channel");
                return;
            }
            // With exactly one checked item, Min is that item's index.
            ChannelItemData channelItemData = ChannelListViewModel.ChannelItems[ChannelListViewModel.CheckedItems.Min];
            // A new layout is made on each click; its Accepted and Canceled subscriptions are
            // removed again in Hide.
            imeLayout = new InputFieldLayout(maxInputLength);
            imeLayout.Accepted += AcceptedEvent;
            imeLayout.Canceled += CanceledEvent;
            imeLayout.SetInputText(channelItemData.ChannelName);
            imeLayout.SetLabelText( string.Format(ChannelManagerTextResources.TextResources.Resources.TV_SID_MIX_ENTER_NEW_NAME_CH_MAX_MSG, channelItemData.ChannelNumber, maxInputLength) );
            imeLayout.ShowLayout();
        }


        /// <summary>
        /// Hide event handler
        /// </summary>
        private void Hide()
        {
            Logger.Debug("");
            // Calling Hide again after the field is closed only logs, so the several paths leading
            // here can overlap.
            if (imeLayout != null)
            {
                imeLayout.HideInputFieldLayout();
                // Handlers are detached before disposal so the disposed layout no longer calls
                // back into this handler.
                imeLayout.Accepted -= AcceptedEvent;
                imeLayout.Canceled -= CanceledEvent;
                imeLayout.CallDispose();
                imeLayout = null;

                // Focus is returned only when a field was actually closed.
                ChannelListViewModel.SetFocusToCurrentChannel();
            }
            else
            {
                Logger.Debug("imeLayout is null");
            }
        }

        /// <summary>
        /// Handler for inputField accepted event.
        /// </summary>
        /// <param name="message">Message was inputed.</param>
        private void AcceptedEvent(string message)
        {
            Logger.Debug("message=" + message);

            // Takes the channel from the current selection at accept time, which relies on the
            // checked item being unchanged since the field opened.
            ChannelItemData channelItemData = ChannelListViewModel.ChannelItems[ChannelListViewModel.CheckedItems.Min];

            // The service receives the name as typed, while the displayed ChannelName is trimmed.
            channelItemData.UpdateServiceName(message);
            channelItemData.ChannelName = message.Trim();
            EventManager.Instance.SendEvent(Event.CHANNEL_LIST_UI_UPDATE, null);
            // The untrimmed text is stored for speech.
            TTSLogic.RenamedChannel = message;
            Hide();
        }

        /// <summary>
        /// Handler for inputField canceled event.
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">Event data</param>
        private void CanceledEvent(object sender, EventArgs e)
        {
            Logger.Debug("");
            Hide();
        }

        /// <summary>
        /// deactivated handler
        /// </summary>
        public override void OnControllerDeactivated()
        {
            Logger.Debug("");
            Hide();
        }

        /// <summary>
        /// activated handler
        /// </summary>
        public override void OnControllerActivated()
        {
            Logger.Debug("EMPTY");
        }

        /// <summary>
        /// Application focus lost event handler
        /// </summary>
        private void OnApplicationFocusLost(object eventData, object userData)
        {
            Logger.Debug("");
            Hide();
        }
    }

}
