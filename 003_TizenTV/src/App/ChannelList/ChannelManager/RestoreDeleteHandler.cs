/*
 * Runs the channel manager's restore, add and delete operations for the checked rows of the
 * channel list, driven by events from EventManager. The constructor subscribes seven handlers and
 * Dispose removes the same seven. A button click reaches Execute, which asks TVSUtil for the
 * current AppAction and dispatches to restore, add or one of three delete variants. Remote add and
 * delete only flip the SVC_DATA_KIDS_RESTORE flag and write the services back, while a real delete
 * may first show confirmation or PIN popups whose confirm events lead back into OnChannelDelete.
 * Every changing path writes data first, then invalidates and reloads ChannelListViewModel, then
 * fixes focus.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.App.ChannelList.Common;
using Tizen.TV.Broadcast.TVService;
using Tizen.TV.Broadcast.TVService.Types;
using Tizen.TV.FLUX.Component;

namespace Tizen.TV.App.ChannelList.ChannelManager
{
    /// <summary>
    /// Handler for retore remote, add and delete operations.
    /// This class handles delete popup close appropriate event of popupmanager
    /// for channelmanager scenario (with subscriber-event mechanism).
    /// It also handles button events from remote control buttons
    /// that are directly attached to this channelmanager scenario - restore remove, delete and add.
    /// This channelmanager scenario basically operates on channelListView widget. - first row of widgets
    /// </summary>
    internal class RestoreDeleteHandler : AbstractHandler
    {
        /// <summary>
        /// Row index read in Execute and later compared with the deleted indices in
        /// OnChannelDelete, only for logging; it keeps the value from the most recent Execute call
        /// and is 0 before any call.
        /// </summary>
        private int focusedIndex;
        /// <summary>
        /// Constructor of RestoreDeleteHandler
        /// </summary>
        /// <param name="controller"> IButtonHandlerController instance for child class. </param>
        public RestoreDeleteHandler(IButtonHandlerController controller) : base(controller)
        {
            Logger.Debug(string.Empty);

            // PinLockIsValid and ConfirmDelete both end in the same deletion path;
            // ConfirmDeleteLocked first inserts a PIN popup. Each registration here is paired with
            // an UnregisterEvent for the same event and method in Dispose, so a new event added
            // here needs its matching removal there.
            EventManager.Instance.RegisterEvent(Event.PinLockIsValid, OnPinLockIsValid);
            EventManager.Instance.RegisterEvent(Event.RestoreDeleteButtonClicked, RestoreDeleteButtonClicked);

            EventManager.Instance.RegisterEvent(Event.ConfirmDelete, HandleConfirmDeleteEvent);
            EventManager.Instance.RegisterEvent(Event.ConfirmDeleteLocked, HandleConfirmDeleteLockedEvent);
            EventManager.Instance.RegisterEvent(Event.RestoreNetworkChannelsOkClicked, HandleOnRestoreNetworkChannelOKPressed);
            EventManager.Instance.RegisterEvent(Event.PopupRestoreDeleteCancelClicked, PopupRestoreDeleteCancelClicked);
            EventManager.Instance.RegisterEvent(Event.PopupNoChannelsConfirmClicked, PopupNoChannelsConfirmClicked);
        }

        /// <summary>
        ///  Releases unmanaged resources.
        /// </summary>
        public override void Dispose()
        {
            Logger.Debug(string.Empty);
            // Unsubscribes the same handler methods that the constructor registered, in reverse
            // order.
            EventManager.Instance.UnregisterEvent(Event.PopupNoChannelsConfirmClicked, PopupNoChannelsConfirmClicked);
            EventManager.Instance.UnregisterEvent(Event.PopupRestoreDeleteCancelClicked, PopupRestoreDeleteCancelClicked);
            EventManager.Instance.UnregisterEvent(Event.RestoreNetworkChannelsOkClicked, HandleOnRestoreNetworkChannelOKPressed);
            EventManager.Instance.UnregisterEvent(Event.ConfirmDeleteLocked, HandleConfirmDeleteLockedEvent);
            EventManager.Instance.UnregisterEvent(Event.ConfirmDelete, HandleConfirmDeleteEvent);
            EventManager.Instance.UnregisterEvent(Event.RestoreDeleteButtonClicked, RestoreDeleteButtonClicked);
            EventManager.Instance.UnregisterEvent(Event.PinLockIsValid, OnPinLockIsValid);
        }

        /// <summary>
        /// Event which called when pin confirmation popup gets closed with correct pin.
        /// </summary>
        /// <param name="eventData">Object instance associated with the event. (unused)</param>
        /// <param name="userData">Object instance which defined as data type by using RegisterEvent(). (unused)</param>
        private void OnPinLockIsValid(object eventData, object userData)
        {
            // A correct PIN is handled exactly like a plain delete confirmation: the popup is
            // hidden and the checked channels are deleted.
            HandleConfirmDeleteEvent(eventData, userData);
        }


        /// <summary>
        /// handler for Restore Remove button clicked
        /// </summary>
        /// <param name="eventData">Object instance associated with the event. (unused)</param>
        /// <param name="userData">Object instance which defined as data type by using RegisterEvent(). (unused)</param>
        private void RestoreDeleteButtonClicked(object eventData, object userData)
        {
            Logger.Debug(string.Empty);
            Execute();
        }

        /// <summary>
        /// Executes appropriate action depending on the [RestoreDelete-Remove] button.
        /// There are Restore, Delete operations
        /// </summary>
        private void Execute()
        {
            Logger.Debug(string.Empty);

            // The ActionButton feature, evaluated against the app's state arguments, decides which
            // of the three operations this one button performs; any other AppAction value matches
            // no case, so the click does nothing.
            AppAction actionType = TVSUtil.GetAction(AppActionFeature.ActionButton, ChannelManagerApp.AppStateArguments);
            // Captured before dispatch so that a later deletion can log whether the focused row
            // was one of the deleted rows.
            focusedIndex = ChannelListViewModel.GetSelectedItemIndex();
            Logger.Debug($"focused index: {focusedIndex}, action: {actionType}");

            switch (actionType)
            {
                case AppAction.RestoreRemote:
                    OnRestoreRemoteClicked();
                    break;
                case AppAction.UpdateAdd:
                    OnAddClicked();
                    break;
                case AppAction.UpdateDelete:
                    OnDeleteClicked();
                    break;
            }
        }

        /// <summary>
        /// Handler for ConfirmDelete event
        /// </summary>
        /// <param name="eventData">Object instance associated with the event. (unused)</param>
        /// <param name="userData">Object instance which defined as data type by using RegisterEvent(). (unused)</param>>
        private void HandleConfirmDeleteEvent(object eventData, object userData)
        {
            Logger.Debug(string.Empty);

            // The confirmation popup is hidden before deleting because OnChannelDelete may open a
            // popup of its own, such as the no-channel message, or switch the category.
            ChannelManagerApp.PopupManager.Hide(true);
            OnChannelDelete();
        }

        /// <summary>
        /// Handler for ConfirmDeleteLocked event
        /// </summary>
        /// <param name="eventData">Object instance associated with the event. (unused)</param>
        /// <param name="userData">Object instance which defined as data type by using RegisterEvent(). (unused)</param>>
        private void HandleConfirmDeleteLockedEvent(object eventData, object userData)
        {
            Logger.Debug(string.Empty);

            // The confirmation popup is replaced by a PIN popup, so the deletion waits for the PIN
            // step instead of running here.
            ChannelManagerApp.PopupManager.Hide(true);

            PinPopupViewModel popupViewModel = new PinPopupViewModel();

            ChannelManagerApp.PopupManager.CreateCustomPopup(popupViewModel, PinPopupKind.PINConfirmDelete);
            ChannelManagerApp.PopupManager.Show();
            // Focus is moved into the PIN entry only after Show, once the popup is on screen.
            popupViewModel.SetFocusToPinView();
        }
        /// <summary>
        /// Handles the OK button press when request for restoring some network channels
        /// is sent. Not implemented, only logs an error.
        /// </summary>
        /// <param name="eventData">NA</param>
        /// <param name="userData">NA</param>
        private void HandleOnRestoreNetworkChannelOKPressed(object eventData, object userData)
        {
            Logger.Error("TODO: to be implemented");
        }

        /// <summary>
        /// do something when [cancel] button clicked on a popup that contains [OK] and [Cancel] button
        /// </summary>
        /// <param name="eventData">Object instance associated with the event. (unused)</param>
        /// <param name="userData">Object instance which defined as data type by using RegisterEvent(). (unused)</param>
        private void PopupRestoreDeleteCancelClicked(object eventData, object userData)
        {
            // Cancel only closes the popup; the checked items and the channel list stay as they
            // were.
            ChannelManagerApp.PopupManager.Hide(true);
        }

        /// <summary>
        /// handler for Delete events
        /// </summary>
        private void OnDeleteClicked()
        {
            // A second lookup, this time with the DeleteButton feature, splits delete into three
            // variants: DeleteRemote clears a flag on the services, Delete removes them with a PIN
            // check for locked items, and CustomDelete first shows an explanatory popup whose
            // confirmation does the deletion.
            AppAction actionType = TVSUtil.GetAction(AppActionFeature.DeleteButton, ChannelManagerApp.AppStateArguments);
            Logger.Debug($"{TVSUtil.IsRemoteChannelMode()}");
            if (actionType == AppAction.DeleteRemote)
            {
                Logger.Debug(string.Empty);
                DeleteRemoteChannel();
            }
            else
            {
                if (actionType == AppAction.Delete)
                {
                    Logger.Debug(string.Empty);
                    OnConfirmDelete();
                }
                else if (actionType == AppAction.CustomDelete)
                {
                    Logger.Debug(string.Empty);
                    // In satellite Astra mode, a single non-virtual checked channel whose major
                    // number fails the Astra check blocks the whole deletion with the
                    // cannot-delete message.
                    if (IsInvalidAstraDelete())
                    {
                        Logger.Debug(string.Empty);
                        ChannelManagerApp.PopupManager.CreatePopup(PopupManager.PopupType.Basic,
                            RestoreDeletePopupData.GetDataForPopup(RestoreDeletePopupKind.MessageCanNotDelete));
                        ChannelManagerApp.PopupManager.Show();
                    }
                    else
                    {
                        // Checked count taken before any popup is built; it only matters for the
                        // plain-delete branch below.
                        int checkedItemCount = ChannelListViewModel.CheckedItems.Count;
                        bool isLocked = false; // locked item selected
                        // Is the TVS version supports channel lock and category ?
                        if (TVSUtil.IsSupport(Feature.VariantDVB, ChannelListViewModel.PreviewCategory))
                        {
                            Logger.Debug(string.Empty);
                            foreach (int selectedItem in ChannelListViewModel.CheckedItems)
                            {
                                if (ChannelListViewModel.ChannelItems[selectedItem].IsLocked)
                                {
                                    isLocked = true;
                                    break;
                                }
                            }
                        }

                        // Popup precedence is virtual channels first, split by lock, then locked,
                        // then plain. For example, on a DVB variant with a locked regular channel
                        // and an unlocked virtual channel checked, isLocked is true and a virtual
                        // channel exists, so the virtual-locked message is shown.
                        if (VirtualChannelsExistInSelectedItems())
                        {
                            Logger.Debug(string.Empty);
                            if (isLocked)
                            {
                                Logger.Debug("show delete lock virtual channel message box for dvb/isdb");
                                ChannelManagerApp.PopupManager.CreatePopup(PopupManager.PopupType.Basic,
                                RestoreDeletePopupData.GetDataForPopup(RestoreDeletePopupKind.MessageDeleteVirtualLockedChannelDVB));
                                ChannelManagerApp.PopupManager.Show();
                            }
                            else
                            {
                                Logger.Debug("show delete virtual channel message box for dvb/isdb");
                                ChannelManagerApp.PopupManager.CreatePopup(PopupManager.PopupType.Basic,
                                RestoreDeletePopupData.GetDataForPopup(RestoreDeletePopupKind.MessageDeleteVirtualChannelDVB));
                                ChannelManagerApp.PopupManager.Show();
                            }
                        }
                        else if (isLocked)
                        {
                            Logger.Debug("show delete channel locked message box");
                            ChannelManagerApp.PopupManager.CreatePopup(PopupManager.PopupType.Basic, RestoreDeletePopupData.GetDataForPopup(RestoreDeletePopupKind.MessageDeleteLockedChannel));
                            ChannelManagerApp.PopupManager.Show();
                        }
                        else
                        {
                            // With nothing checked, the Astra check and the virtual check both
                            // return false, so an empty selection reaches this test and only logs
                            // an error without showing any popup.
                            if (checkedItemCount >= 1) // At least one item should be selected
                            {
                                Logger.Debug("show delete channel message box");
                                ChannelManagerApp.PopupManager.CreatePopup(PopupManager.PopupType.Basic, RestoreDeletePopupData.GetDataForPopup(RestoreDeletePopupKind.MessageDeleteChannel));
                                ChannelManagerApp.PopupManager.Show();
                            }
                            else
                            {
                                Logger.Debug(string.Empty);
                                Logger.Error("no channels to be deleted");
                            }
                        }
                    }
                }
                else
                {
                    // Any DeleteButton action other than DeleteRemote, Delete and CustomDelete is
                    // only logged.
                    Logger.Error("unsupported action");
                }
            }
        }

        /// <summary>
        /// handler for Restore button click event
        /// </summary>
        private void OnRestoreRemoteClicked()
        {
            // With zero checked items this logs and then falls into the else branch below, because
            // 0 is not 1, so the cannot-delete popup is shown; two or more checked items show the
            // same popup.
            if (ChannelListViewModel.CheckedItems.Count == 0)
            {
                Logger.Error("no channels selected");
            }

            if (ChannelListViewModel.CheckedItems.Count == 1)
            {
                foreach (int index in ChannelListViewModel.CheckedItems)
                {
                    Logger.Debug("show WidgetId::MessageRestoreNetworkChannel widget");
                    Logger.Error("//TODO: to be implemented");
                }
                // On success the toast text is also spoken, followed by the TTS description of the
                // selected row when GetSelectedItemIndex returns a non-negative index.
                var str = ChannelManagerTextResources.TextResources.Resources.TV_SID_VG_RESTORED_SUCCESSFULLY;
                if (str != null)
                {
                    ToastUtil.BakeToast(str, 3000);
                    var speakText = str;
                    var currentIndex = ChannelListViewModel.GetSelectedItemIndex();
                    if (currentIndex >= 0)
                    {
                        speakText += TTSLogic.ChannelItemText(ChannelListViewModel.ChannelItems[currentIndex], true);
                    }
                    TTSManager.Instance.Speak(speakText);
                }
            }
            else
            {
                Logger.Error("//TODO: to be implemented");
                ChannelManagerApp.PopupManager.CreatePopup(PopupManager.PopupType.Basic, RestoreDeletePopupData.GetDataForPopup(RestoreDeletePopupKind.MessageCanNotDelete));
                ChannelManagerApp.PopupManager.Show();
            }
        }


        /// <summary>
        /// Writes the given services in one UpdateServiceList call on a service object from
        /// TVServiceAPI, which the using block disposes. If CreateService yields null, the
        /// null-conditional call gives null and ?? substitutes -2, which lands in the failure log.
        /// Only a positive result counts as success. The result is only logged and not returned, so
        /// callers continue with the reload either way.
        /// </summary>
        private void UpdateServices(List<ServiceData> servicesToUpdate)
        {
            using (var service = TVServiceAPI.Instance().CreateService())
            {
                int ret = service?.UpdateServiceList(servicesToUpdate) ?? -2;
                if (ret > 0)
                {
                    Logger.Info("update services successfully.");
                }
                else
                {
                    Logger.Error($"fail to update services ret={ret}");
                }
            }
        }
        /// <summary>
        /// handler for Add button click event
        /// </summary>
        private void OnAddClicked()
        {
            Logger.Debug(string.Empty);

            // In remote-channel mode the add is done by AddRemoteChannel, which skips channels
            // that are already remembered.
            if (TVSUtil.IsRemoteChannelMode())
            {
                AddRemoteChannel();
            }
            else
            {
                if (ChannelListViewModel.CheckedItems.Count == 0)
                {
                    Logger.Error("no channels selected");
                    return;
                }

                // Both lists are pre-sized to the checked count because each checked index adds
                // exactly one entry to each of them.
                List<ServiceData> servicesToUpdate = new List<ServiceData>(ChannelListViewModel.CheckedItems.Count);
                List<ulong> serviceIds = new List<ulong>(ChannelListViewModel.CheckedItems.Count);
                foreach (int index in ChannelListViewModel.CheckedItems)
                {
                    serviceIds.Add(ChannelListViewModel.ChannelItems[index].ServiceId);
                    servicesToUpdate.Add(ChannelListViewModel.ChannelItems[index].ServiceData);
                    // The restore flag is set to true on each checked item's service data before
                    // the list is written in UpdateServices.
                    ChannelListViewModel.ChannelItems[index].ServiceData.Set(ServiceDataTag.SVC_DATA_KIDS_RESTORE, true);
                }

                // After the empty check above, each checked index has added one entry, so this
                // list has as many entries as there are checked items.
                if (servicesToUpdate.Count == 0)
                {
                    Logger.Error("no channels to be added");
                    return;
                }

                // The order is: write services, notify listeners, invalidate only the changed
                // service ids, reload, refocus the current channel, refresh the selection, then
                // close the EWS dialog.
                UpdateServices(servicesToUpdate);
                EventManager.Instance.SendEvent(Event.UpdateServicesActionFinished, null);
                ChannelListViewModel.Invalidate(serviceIds);
                ChannelListViewModel.LoadChannels();
                ChannelListViewModel.SetFocusToCurrentChannel();
                ChannelListViewModel.UpdateSelected();
                EventManager.Instance.SendEvent(Event.ExitChannelEwsDialog, null);
            }
        }

        /// <summary>
        /// Sets the restore flag to true only on checked items that are not already IsRemembered;
        /// remembered items are skipped. Unlike the non-remote add, it invalidates the whole model
        /// and reloads with LoadChannels(true), and it still calls UpdateServices with an empty
        /// list when every checked item is already remembered.
        /// </summary>
        private void AddRemoteChannel()
        {
            Logger.Debug(string.Empty);

            if (ChannelListViewModel.CheckedItems.Count == 0)
            {
                Logger.Error("no channels selected");
                return;
            }

            List<ServiceData> servicesToUpdate = new List<ServiceData>();
            foreach (int checkedItemIndex in ChannelListViewModel.CheckedItems)
            {
                if (!ChannelListViewModel.ChannelItems[checkedItemIndex].IsRemembered)
                {
                    ChannelListViewModel.ChannelItems[checkedItemIndex].ServiceData.Set(
                        ServiceDataTag.SVC_DATA_KIDS_RESTORE, true);
                    ServiceData serviceData = ChannelListViewModel.ChannelItems[checkedItemIndex].ServiceData;
                    servicesToUpdate.Add(serviceData);
                }
            }
            UpdateServices(servicesToUpdate);
            EventManager.Instance.SendEvent(Event.UpdateServicesActionFinished, null);
            ChannelListViewModel.Invalidate();
            ChannelListViewModel.LoadChannels(true);
            EventManager.Instance.SendEvent(Event.ExitChannelEwsDialog, null);
        }

        /// <summary>
        /// The counterpart of AddRemoteChannel: only checked items that are IsRemembered get the
        /// restore flag set to false and written back, and the channels themselves are not passed
        /// to TVSUtil.DeleteChannels. UpdateServicesActionFinished is sent both before and after
        /// the write.
        /// </summary>
        private void DeleteRemoteChannel()
        {
            Logger.Debug(string.Empty);

            if (ChannelListViewModel.CheckedItems.Count == 0)
            {
                Logger.Error("no items are selected");
                return;
            }

            EventManager.Instance.SendEvent(Event.UpdateServicesActionFinished, null);

            List<ServiceData> changedServiceList = new List<ServiceData>();
            foreach (int selectedItemIndex in ChannelListViewModel.CheckedItems)
            {
                if (ChannelListViewModel.ChannelItems[selectedItemIndex].IsRemembered)
                {
                    Logger.Debug("channel " + ChannelListViewModel.ChannelItems[selectedItemIndex].ChannelNumber +
                        " to be deleted");
                    ChannelListViewModel.ChannelItems[selectedItemIndex].ServiceData.Set(ServiceDataTag.SVC_DATA_KIDS_RESTORE, false);
                    ServiceData serviceData = ChannelListViewModel.ChannelItems[selectedItemIndex].ServiceData;
                    changedServiceList.Add(serviceData);
                }
            }
            UpdateServices(changedServiceList);
            EventManager.Instance.SendEvent(Event.UpdateServicesActionFinished, null);

            ChannelListViewModel.Invalidate();
            ChannelListViewModel.LoadChannels(true);
            EventManager.Instance.SendEvent(Event.ExitChannelEwsDialog, null);
        }

        /// <summary>
        /// The handler of ConfirmDelete
        /// </summary>
        private void OnConfirmDelete()
        {
            // Runs the same lock scan as the custom delete, but a locked item here leads straight
            // to the PIN popup instead of an informational message; with no locked item the
            // deletion runs at once.
            Logger.Debug(string.Empty);

            bool lockedItemSelected = false; // locked item selected
            // Is the TVS version supports channel lock and category ?
            if (ChannelListViewModel.CheckedItems.Count == 0)
            {
                Logger.Error("no channels to be deleted");
            }
            else
            {
                if (TVSUtil.IsSupport(Feature.VariantDVB, ChannelListViewModel.PreviewCategory))
                {
                    foreach (int selectedItem in ChannelListViewModel.CheckedItems)
                    {
                        if (ChannelListViewModel.ChannelItems[selectedItem].IsLocked)
                        {
                            lockedItemSelected = true;
                            break;
                        }
                    }
                }
                if (lockedItemSelected)
                {
                    PinPopupViewModel popupViewModel = new PinPopupViewModel();

                    ChannelManagerApp.PopupManager.CreateCustomPopup(popupViewModel, PinPopupKind.PINConfirmDelete);
                    ChannelManagerApp.PopupManager.Show();
                    popupViewModel.SetFocusToPinView();
                }
                else
                {
                    Logger.Debug(string.Empty);
                    OnChannelDelete();
                }
            }
        }

        /// <summary>
        /// API that confirms if selected channel is valid astra channel
        /// </summary>
        /// <returns></returns>
        private bool IsInvalidAstraDelete()
        {
            // GetAntenna is called separately for the mode and for the service mode. The result is
            // true at the first checked channel that is not virtual and whose major fails
            // ChannelUtils.IsValidAstraChannel, and false outside satellite Astra mode. For
            // example, in satellite Astra mode with a virtual channel and a failing regular
            // channel checked, the virtual one is skipped and the regular one returns true.
            if (TVSUtil.GetAntenna().antennaMode == AntennaMode.Satellite)
            {
                if (TVSUtil.GetAntenna().serviceMode == ServiceMode.Astra)
                {
                    if (ChannelListViewModel.CheckedItems.Count == 0)
                    {
                        Logger.Error("no selected items");
                        return false;
                    }

                    foreach (int channelIndex in ChannelListViewModel.CheckedItems)
                    {
                        if (!ChannelListViewModel.ChannelItems[channelIndex].IsVirtualChannel &&
                             !ChannelUtils.IsValidAstraChannel((int)ChannelListViewModel.ChannelItems[channelIndex].Major))
                        {
                            return true;
                        }
                    }
                    return false;
                }
            }
            return false;
        }

        /// <summary>
        /// API that confirms if virtual channels are present between the selcted items.
        /// </summary>
        /// <returns>true if virtual channels present between the selected items, false if not.</returns>
        private bool VirtualChannelsExistInSelectedItems()
        {
            // The early return gives the same result the loop would give on an empty set;
            // otherwise the result is true as soon as any checked item is virtual.
            if (ChannelListViewModel.CheckedItems.Count == 0)
            {
                return false;
            }

            foreach (int channelIndex in ChannelListViewModel.CheckedItems)
            {
                if (ChannelListViewModel.ChannelItems[channelIndex].IsVirtualChannel)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Deletes every checked channel and then repairs the view. It gathers the items, service
        /// ids and lowest major, unchecks them, removes reminders and then the channels, reloads
        /// the list, and resets the current service and focus. If the current category becomes
        /// empty, it either ends the list or switches to the all-channels category.
        /// </summary>
        private void OnChannelDelete()
        {
            Logger.Debug(string.Empty);

            List<ChannelItemData> channelItemsSelected = new List<ChannelItemData>();
            List<ulong> serviceIdsToDelete = new List<ulong>();
            if (ChannelListViewModel.CheckedItems.Count == 0)
            {
                Logger.Error("no items are selected");
            }
            else
            {
                ChannelItemData neighboringItem = null;
                // Starts from the selected row and is then overwritten depending on whether the
                // checked rows start at the top of the list.
                int indexOfItemToSelectAfterDelete = ChannelListViewModel.GetSelectedItemIndex();
                Logger.Debug($"previousIndex={indexOfItemToSelectAfterDelete}");
                // CheckedItems.Min is used as an index, which needs a non-empty set; the
                // surrounding else branch guarantees that.
                ChannelItemData firstSelectedItem = ChannelListViewModel.ChannelItems[ChannelListViewModel.CheckedItems.Min];
                // Compares item references, so this branch means the lowest checked row is row 0.
                if (firstSelectedItem == ChannelListViewModel.ChannelItems[0])
                {
                    Logger.Debug("first element selected");
                    firstSelectedItem = ChannelListViewModel.ChannelItems[ChannelListViewModel.CheckedItems.Max]; // look up one down
                    // Moves the index past the last checked row only when the list holds fewer
                    // than Max + 1 items.
                    if (ChannelListViewModel.ChannelItems.Count < ChannelListViewModel.CheckedItems.Max + 1)
                    {
                        indexOfItemToSelectAfterDelete = ChannelListViewModel.CheckedItems.Max + 1;
                    }
                }
                else
                {
                    Logger.Debug("NOT first element selected");
                    // Here the lowest checked row is above 0, so Min - 1 is a valid row. For
                    // example, with rows {4, 5, 7} checked, row 3 is chosen.
                    neighboringItem = ChannelListViewModel.ChannelItems[ChannelListViewModel.CheckedItems.Min - 1]; // look up one above
                    indexOfItemToSelectAfterDelete = ChannelListViewModel.CheckedItems.Min - 1;
                }
                List<int> deletedIndices = new List<int>();
                // Math.Min folds in each checked item's Major, so the value passed to
                // DeleteChannels is the smaller of this starting value and the lowest major. For
                // example, majors 12, 7 and 30 give 7.
                int startMajor = 9999;
                foreach (int selectedItem in ChannelListViewModel.CheckedItems)
                {
                    ChannelItemData itemData = ChannelListViewModel.ChannelItems[selectedItem];
                    Logger.Debug("channel " + itemData.ChannelNumber + " to be deleted");
                    channelItemsSelected.Add(itemData);
                    startMajor = Math.Min((int)itemData.Major, startMajor);
                    serviceIdsToDelete.Add(itemData.ServiceId);
                    if (itemData.IsVirtualChannel)
                    {
                        LogKPI.Instance.LogKPIEvent(LogKPI.Event.DeleteVirtualChannel, itemData.ChannelName, itemData.ChannelNumber);
                    }
                    if (selectedItem == focusedIndex)
                    {
                        Logger.Debug("focused item was: " + itemData.ChannelName);
                    }
                    deletedIndices.Add(selectedItem);
                }

                // Unchecking happens in a separate loop after the first one, so CheckedItems is
                // not changed while the loop above is walking it.
                foreach (int deletedIndex in deletedIndices)
                {
                    ChannelListViewModel.CheckedItems.Remove(deletedIndex);
                }

                EventManager.Instance.SendEvent(Event.UpdateServicesActionFinished, null);

                // Reminders for these services in the preview category are removed before the
                // channels themselves are deleted.
                TVSUtil.DeleteReminderItemsForChannels(serviceIdsToDelete, ChannelListViewModel.PreviewCategory);
                // DeleteChannels returns false only for an empty id list; here each checked item
                // has added one id, so the list is not empty.
                bool deleted = DeleteChannels(serviceIdsToDelete, startMajor);

                ChannelListViewModel.Invalidate();
                // Invalidate must come before LoadChannels so that the reload reflects the
                // deletion; the returned count decides which of the branches below runs.
                int currentCount = ChannelListViewModel.LoadChannels();
                Logger.Debug($"channelsCount={currentCount}, channelsDeleted={deleted}");
                if (deleted)
                {
                    int currentIndex = ChannelListViewModel.GetSelectedItemIndex();
                    Logger.Debug($"currentIndex={currentIndex}");
                    // An index of -1 means no row is selected; if rows remain, row 0 is used so
                    // that a current service is still set. For example, a count of 5 with index -1
                    // gives row 0, while a count of 0 leaves -1 and no service is set.
                    if (currentIndex == -1)
                    {
                        Logger.Debug($"currentIndex is -1 (no focus?), checking channelsCount {currentCount}");
                        if (currentCount > 0)
                        {
                            Logger.Debug("Setting currentIndex to 0");
                            currentIndex = 0;
                        }
                    }
                    if (currentIndex >= 0)
                    {

                        ChannelItemData currentItem = ChannelListViewModel.ChannelItems[currentIndex];
                        Logger.Debug($"Force setting current service to {currentItem}");
                        // The remaining focused or first row is forced to be the current service,
                        // passing whether it is virtual.
                        TVSUtil.SetCurrentServiceId(currentItem.ServiceId, currentItem.IsVirtualChannel, true);
                    }
                }

                if (currentCount > 0)
                {
                    Logger.Debug("Still got the channels, focus to current");
                    // The deleted-successfully text plus the description of the newly focused row
                    // is spoken only when SetFocusToCurrentChannel returns an index inside the
                    // reloaded list.
                    int selectedIndex = ChannelListViewModel.SetFocusToCurrentChannel();
                    ChannelListViewModel.UpdateSelected();
                    if (selectedIndex >= 0 && selectedIndex < ChannelListViewModel.ChannelItems.Count)
                    {
                        var str = ChannelManagerTextResources.TextResources.Resources.TV_SID_DELETED_SUCCESSFULLY_KR_ED + " ";
                        ChannelItemData focusedItem = ChannelListViewModel.ChannelItems[selectedIndex];
                        str += TTSLogic.ChannelItemText(focusedItem, false);
                        TTSManager.Instance.Speak(str);
                    }
                }
                else
                {
                    // The current category is now empty. If no service remains in any category, a
                    // tunerless device closes the list and other devices show the no-channel
                    // popup; both then send AllChannelsDeleted and return.
                    if (TVSUtil.GetAllCategoryServiceCount() == 0)
                    {
                        Logger.Debug("No channels");
                        if (TVSUtil.IsTunerless())
                        {
                            EventManager.Instance.SendEvent(Event.CloseChannelList, ButtonType.Exit);
                        }
                        else
                        {
                            ChannelManagerApp.PopupManager.CreatePopup(PopupManager.PopupType.Basic, RestoreDeletePopupData.GetDataForPopup(RestoreDeletePopupKind.MessageNoChannel));
                            ChannelManagerApp.PopupManager.Show();
                        }
                        EventManager.Instance.SendEvent(Event.AllChannelsDeleted, null);
                        return;
                    }
                    else
                    {
                        // Other categories still have services, so the view switches to
                        // CategoryAll: it announces the request, reloads the categories, sets the
                        // preview category and announces the selection, then returns.
                        Logger.Debug("Set category to all");
                        EventManager.Instance.SendEvent(Event.CategoryChangeRequested, new CategoryEventArgs(Category.CategoryAll));
                        //some category or whole installation with one channel to delete
                        CategoryViewModel.LoadCategories();
                        ChannelListViewModel.SetPreviewCategory(Category.CategoryAll);
                        EventManager.Instance.SendEvent(Event.CategorySelected, Category.CategoryAll);
                        ChannelListViewModel.UpdateSelected();
                        return;
                    }
                }
                // Reached only when rows remain after the reload, because both empty-view branches
                // return before this point.
                EventManager.Instance.SendEvent(Event.ExitChannelEwsDialog, null);

                Logger.Debug($"focused index: {focusedIndex}");
            }
        }

        /// <summary>
        /// delete channels by serviceIds
        /// </summary>
        /// <param name="serviceIdsToDelete">list of service ids to be deleted</param>
        private bool DeleteChannels(List<ulong> serviceIdsToDelete, int startMajor)
        {
            // An empty list returns false without touching TVSUtil. Otherwise the result is true
            // once TVSUtil.DeleteChannels has been called, because no result from that call is
            // checked here; the ActionDelete feature then decides whether a success toast is also
            // shown.
            if (serviceIdsToDelete.Count == 0)
            {
                Logger.Error("no channels to be deleted");
                return false;
            }

            TVSUtil.DeleteChannels(serviceIdsToDelete, startMajor);

            Logger.Error("//TODO: check this");
            AppAction actionType = TVSUtil.GetAction(AppActionFeature.ActionDelete, ChannelManagerApp.AppStateArguments);
            Logger.Debug($"{actionType}");
            if (actionType == AppAction.DeleteToast)
            {
                string str = ChannelManagerTextResources.TextResources.Resources.TV_SID_DELETED_SUCCESSFULLY_KR_ED;
                if (str != null)
                {
                    ToastUtil.BakeToast(str, 3000);
                }
            }
            return true;
        }
        private void PopupNoChannelsConfirmClicked(object eventData, object userData)
        {
            // Hides the no-channel popup and then asks for the channel list to exit with the
            // LaunchChannelSearch variant.
            Logger.Debug("Exiting to channel search");
            ChannelManagerApp.PopupManager.Hide(true);
            EventManager.Instance.SendEvent(Event.ExitChannelList, ExitEventVariant.LaunchChannelSearch);
        }

        /// <summary>
        /// desactivated when setup wizard starts
        /// </summary>
        public override void OnControllerDeactivated()
        {
            Logger.Debug(string.Empty);
            // Hides any popup this handler opened, passing false where the event handlers above
            // pass true.
            ChannelManagerApp.PopupManager.Hide(false);
        }

        /// <summary>
        /// activated when setup wizard closed
        /// </summary>
        public override void OnControllerActivated()
        {
            //nothing to be done (called when setup wizard closed)
            Logger.Debug("EMPTY");
        }
    }
}
