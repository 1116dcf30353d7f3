/*
 * Shows a confirmation popup when the remove-favorites button event arrives. On OK, it removes the
 * checked channels from the favorites list being previewed, reloads the list, picks a new focus
 * and reports the result by toast and speech. The IsPopupVisible flag is set when the popup opens
 * and cleared on OK or cancel, so cancel and controller deactivation hide the popup only while
 * this handler has it open. The three event subscriptions made in the constructor are removed in
 * Dispose with the same handler references.
 */
using System.Collections.Generic;
using Tizen.TV.App.ChannelList.Common;

namespace Tizen.TV.App.ChannelList.ChannelManager
{
    /// <summary>
    /// Handles the <c>"Remove favorites"</c> button.
    /// </summary>
    internal class RemoveFavoriteHandler : AbstractHandler
    {
        /// <summary>
        /// Indicates that popup is visible.
        /// </summary>
        private bool IsPopupVisible = false;

        /// <summary>
        /// The constructor.
        /// </summary>
        /// <param name="controller">The controller</param>
        public RemoveFavoriteHandler(IButtonHandlerController controller)
            : base(controller)
        {
            Logger.Debug("");
            // The button event opens the popup; the OK and CANCEL popup events drive removal or
            // dismissal.
            EventManager.Instance.RegisterEvent(Event.BUTTON_REMOVE_FAVORITE_LIST_REGISTERED, RemoveFavoritesButtonClicked, null);
            EventManager.Instance.RegisterEvent(Event.POPUP_REMOVE_FAVORITE_LIST_OK, OnRemove, null);
            EventManager.Instance.RegisterEvent(Event.POPUP_REMOVE_FAVORITE_LIST_CANCEL, OnCancel, null);
        }

        /// <summary>
        /// Dispose
        /// </summary>
        public override void Dispose()
        {
            Logger.Debug("");
            // Each unregistration passes the same event, handler and user data as its
            // registration, so the subscription can be matched and removed.
            EventManager.Instance.UnregisterEvent(Event.POPUP_REMOVE_FAVORITE_LIST_CANCEL, OnCancel, null);
            EventManager.Instance.UnregisterEvent(Event.POPUP_REMOVE_FAVORITE_LIST_OK, OnRemove, null);
            EventManager.Instance.UnregisterEvent(Event.BUTTON_REMOVE_FAVORITE_LIST_REGISTERED, RemoveFavoritesButtonClicked, null);
        }

        /// <summary>
        /// Remove favorites button click handler.
        /// </summary>
        /// <param name="eventData"></param>
        /// <param name="userData"></param>
        private void RemoveFavoritesButtonClicked(object eventData, object userData)
        {
            ChannelManagerApp.PopupManager.CreatePopup(
                PopupManager.PopupType.ONE_BUTTON,
                FavoritesPopupsData.GetDataForPopup(FavoritesPopupKind.MessageDoYouWantToRemove, null));
            ChannelManagerApp.PopupManager.Show();
            // Recorded so that OnCancel and OnControllerDeactivated know there is a popup of this
            // handler's to hide.
            IsPopupVisible = true;
        }


        /// <summary>
        /// Handler for popup CANCEL button.
        /// </summary>
        /// <param name="eventData">event data</param>
        /// <param name="userData">user data</param>
        private void OnCancel(object eventData, object userData)
        {
            Logger.Debug("");
            // Without this guard, deactivating the controller would hide the popup even when this
            // handler never showed one.
            if (IsPopupVisible)
            {
                Logger.Debug($"IsPopupVisible={IsPopupVisible} need to hide");
                ChannelManagerApp.PopupManager.Hide(true);
                IsPopupVisible = false;
            }
        }

        /// <summary>
        /// Handler for popup OK button.
        /// </summary>
        /// <param name="eventData">event data</param>
        /// <param name="userData">user data</param>
        private void OnRemove(object eventData, object userData)
        {
            Logger.Debug("");
            // Cleared before the early returns below, so the flag is false whichever way OnRemove
            // ends.
            IsPopupVisible = false;
            // Removing needs at least one checked item; with none, nothing is changed or reported.
            if (ChannelListViewModel.CheckedItems.Count == 0)
            {
                Logger.Error("no items are selected");
                return;
            }
            LogKPI.Instance.LogKPIEvent(LogKPI.Event.REMOVE_TO_A_FAVORITES_LIST,
                "del", ChannelListViewModel.CheckedItems.Count.ToString(), "del");

            Category c = ChannelManagerApp.PreviewCategory;
            // Only a previewed favorites category can be removed from; its subID is passed to
            // UpdateFavorites below, cast to ushort.
            if (c.id != Category.ID.ALL_FAVORITES)
            {
                Logger.Error("It is not favorite category - fail to remove selected favorites");
                return;
            }

            // The focused channel's position is captured before deletion so focus can be restored
            // nearby; a service id of 0 means no channel, which gives index -1.
            ulong prevCurrentServiceId = TTSLogic.lastFocusedChannelServiceId;
            Logger.Debug($"lastFocusedChannelServiceId={prevCurrentServiceId}");
            int indexOfLastFocusedChannelItem = prevCurrentServiceId != 0 ? ChannelListViewModel.GetIndexByServiceId(prevCurrentServiceId) : -1;
            Logger.Debug($"indexOfLastFocusedChannelItem={indexOfLastFocusedChannelItem}");

            List<ulong> serviceIdsToDelete = new List<ulong>();

            // CheckedItems holds indices into ChannelItems; the service ids are collected so the
            // whole removal goes out in one UpdateFavorites call.
            foreach (int itemIndex in ChannelListViewModel.CheckedItems)
            {
                ChannelItemData channelItemData = ChannelListViewModel.ChannelItems[itemIndex];
                Logger.Debug("channel " + channelItemData.ChannelNumber + " to be removed");
                serviceIdsToDelete.Add(channelItemData.ServiceId);
                if (channelItemData.IsVirtualChannel)
                {
                    LogKPI.Instance.LogKPIEvent(LogKPI.Event.ACTIVE_CHANNELS,
                        channelItemData.ChannelName,
                        channelItemData.ChannelNumber,
                        "");
                }
            }

            // The list is only refreshed when this call returns true; on false the current items
            // stay as they were.
            bool ret = TVSUtil.UpdateFavorites(false, serviceIdsToDelete, (ushort)c.subID);

            if (ret)
            {
                Logger.Debug($"count: {ChannelListViewModel.ChannelItems.Count}");
                // Re-applies the favorites category so ChannelItems is rebuilt without the removed
                // channels, then tells listeners and reloads the view.
                ChannelListViewModel.SetPreviewCategory(c, true);
                Logger.Debug($"count: {ChannelListViewModel.ChannelItems.Count}");
                EventManager.Instance.SendEvent(Event.UPDATE_PREVIEW_CATEGORY, new CategoryEventArgs(c));
                ChannelListViewModel.Invalidate();
                ChannelListViewModel.LoadChannels(true);
                ChannelListViewModel.SetFocusToCurrentChannel();
            }

            // An empty list, whether after removal or because the update failed, resets the cached
            // current category to the all-channels category.
            if (ChannelListViewModel.ChannelItems.Count == 0)
            {
                CategoryCache.CurrentCategory = Category.CategoryAll;
            }

            // The popup is hidden on both success and failure.
            ChannelManagerApp.PopupManager.Hide(true);

            // Toast and speech happen only on success; on failure nothing is announced.
            if (ret == true)
            {
                string textToSpeak = string.Empty;
            string message = ChannelManagerTextResources.TextResources.Resources.COM_REMOVED_SUCCESSFULLY;
            if (message != null)
            {
                FLUX.Component.ToastUtil.BakeToast(message, 3000);
                textToSpeak += message;
            }

        // When the list is now empty, the spoken text adds the no-channels prompt and the
        // empty-list text box, and TTS is resumed with the AddFavorite button type.
        if (ChannelListViewModel.ChannelItems.Count == 0)
        {
            EventManager.Instance.SendEvent(Event.RESUME_TTS_FOR_CHANNEL_MANAGER, ButtonType.AddFavorite);
            textToSpeak = textToSpeak + ". " + ChannelManagerTextResources.TextResources.Resources.TV_SID_NO_CHANNELS +
                          ", " + ChannelManagerTextResources.TextResources.Resources.TV_SID_CH_ADD_CHANNELS +
                          ", " + ChannelManagerTextResources.TextResources.Resources.TV_SID_BUTTON;
            textToSpeak = textToSpeak + ". " + ChannelManagerApp.LayoutManager.MainLayout.NoChannelTextBox.Text;
        }
        else
        {
            // Focus prefers the same channel at its new position, then the old index, then the
            // last item. Example: focus was on index 4 and that channel was removed, leaving 3
            // items; the lookup fails the range check, 4 is not below 3, so newIndex is 2. With 6
            // items left, newIndex would be 4, the channel that moved up into that slot.
            int indexOfLastFocusedChannelItemAfterDelete = prevCurrentServiceId != 0 ? ChannelListViewModel.GetIndexByServiceId(prevCurrentServiceId) : -1;
            Logger.Debug($"indexOfLastFocusedChannelItemAfterDelete={indexOfLastFocusedChannelItemAfterDelete}");
            int newIndex;

                if (indexOfLastFocusedChannelItemAfterDelete >= 0 &&
                    indexOfLastFocusedChannelItemAfterDelete < ChannelListViewModel.ChannelItems.Count)
                {
                    newIndex = indexOfLastFocusedChannelItemAfterDelete;
                }
                else
                {
                    if (indexOfLastFocusedChannelItem >= 0 &&
                        indexOfLastFocusedChannelItem < ChannelListViewModel.ChannelItems.Count)
                    {
                        newIndex = indexOfLastFocusedChannelItem;
                    }
                    else
                    {
                        // cursor is on channel at the end of list
                        newIndex = ChannelListViewModel.ChannelItems.Count - 1;
                    }
                }
                Logger.Debug($"newIndex={newIndex}");

                // The new channel's text is appended to the speech only when focusing returns a
                // channel.
                ChannelItemData newFocusedChannel = ChannelListViewModel.SetFocusOnChannelListItemByIndex(newIndex);
                if (newFocusedChannel != null)
            {
                textToSpeak = textToSpeak + ". " + TTSLogic.ChannelItemText(newFocusedChannel, true);
            }
        }

        TTSManager.Instance.Speak(textToSpeak);
}
        }

        /// <summary>
        /// deactivated handler
        /// </summary>
        public override void OnControllerDeactivated()
        {
            Logger.Debug("");
            // Losing the controller is treated as a cancel, so an open confirmation popup does not
            // stay on screen.
            OnCancel(null, null);
        }

        /// <summary>
        /// activated handler
        /// </summary>
        public override void OnControllerActivated()
        {
            Logger.Debug("EMPTY");
        }
    }

}
