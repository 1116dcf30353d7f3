/*
 * Runs a channel-manager session in which checked channels get new numbers or a new order. A
 * ButtonNumberOrder event snapshots the checked indices and the shown list. It then replaces the
 * view model's items with a working list built for the mode: a group item for digital or
 * favourites, or a numbered list with its gaps filled for swap and analog. Move and drag events
 * rearrange that list and exchange Major values in place, speaking each new position through TTS.
 * MoveConfirmed turns the result into a ChannelChangeList written through TVServiceAPI, or into a
 * favourites move, then reloads and refocuses. Cancel or controller deactivation restores the
 * snapshot. ChangeMode and moveMode, set at start, choose the branch in every later handler.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Tizen.TV.App.ChannelList.ChannelManagerTextResources;
using Tizen.TV.App.ChannelList.Common;
using Tizen.TV.Broadcast.TVService;
using Tizen.TV.Broadcast.TVService.Types;

namespace Tizen.TV.App.ChannelList.ChannelManager
{
    /// <summary>
    /// One instance carries a whole session in its fields. The start handler fills them, the move
    /// handlers read and edit them, and confirm or cancel ends the session. A second start replaces
    /// the snapshots of any session still in progress.
    /// </summary>
    internal class ChangeNumberAndOrderHandler : AbstractHandler
    {

        /// <summary>
        /// Saved state - here we store ChannelItems we modify during ChangeNumber/Order as set of temporary Channels to display for ChangeNumber/Order.
        ///               It contains Channels with new Majors (changed by Up/Down/Left/Right), we need to change Major for exact Service.
        /// Final state - final state of ChannelItems with changed Majors and updated positions.
        /// 
        /// </summary>
        public ChannelObservableCollection<ChannelItemData> Items
        {
            // Returns the live view-model collection, so every Move, Swap and Major change made
            // through Items edits what the list displays. During a session it holds the working
            // list built by a PrepareList method, not the channels shown before the start.
            get => ChannelListViewModel.ChannelItems;
        }

        /// <summary>
        /// Replaced, not edited, at each start. RestoreCheckedItems hands it back on cancel, and
        /// confirm clears it.
        /// </summary>
        private SortedSet<int> checkedItems = new SortedSet<int>();          // Saved state - CheckedIndices before starts change mode
        /// <summary>
        /// Holds the original item objects found at the checked indices. Digital mode groups
        /// channels by their Major and favourites by their ServiceId. Confirm does nothing when
        /// this list is empty.
        /// </summary>
        private List<ChannelItemData> channelsToMove = new List<ChannelItemData>(); // Saved state - Services to Move

        /// <summary>
        /// A new List over the same item references, so it can restore order and membership but not
        /// values later set on those objects.
        /// </summary>
        private List<ChannelItemData> channelsBeforeMove = new List<ChannelItemData>(); // Saved state - channel list before make any modifications

        /// <summary>
        /// Filled by the UpdateChannelListAfter methods and written by UpdateServices.
        /// OnMoveConfirmed invalidates only the service ids it holds and then clears it.
        /// </summary>
        private ChannelChangeList channelChangeList = new ChannelChangeList();          // Saved state - services with Major changed
        /// <summary>
        /// Rebuilt by each PrepareList method. The swap confirm path reads entries from it by
        /// position, so it must still reflect the layout built at start.
        /// </summary>
        private List<ChannelItemData> channelItemsForChangeNumberMode;                  // Saved state - preresult for System.Changeset to Update of ChannelItems
                                                                                        //                      The DB is also modified

        private ChangeMode ChangeMode = ChangeMode.ChangeNumber;    // Saved state - ChangeNumber or ChangeOrder
        /// <summary>
        /// Invalid until a ChangeNumber start calls GetChangeChannelMode. It is not reassigned when
        /// a session starts in ChangeOrder.
        /// </summary>
        private MoveMode moveMode = MoveMode.Invalid;               // Saved state - internal state of ChangeNumber change mode - Digital, Analog or Swap

        /// <summary>
        /// Reset to null at each start and then set to the first checked service. Confirm falls
        /// back to the first moved service if it is still null, then casts it for
        /// SetFocusToServiceId.
        /// </summary>
        private ulong? focusOnServiceId = null;                    // Saved state - service to set Focus after exit from Change mode

        /// <summary>
        /// Starts as the smallest checked index. The PrepareList methods overwrite it with the
        /// position of the selected item or group in the working list, and the swap and TTS logic
        /// compare positions against it.
        /// </summary>
        private int firstSelectedIndex = 0;                         // Saved state - index of first selected Service

        /// <summary>
        /// True only between Activate and Deactivate. Dispose and OnControllerDeactivated read it
        /// to decide whether the working list must be rolled back.
        /// </summary>
        private bool isHandlerActive = false;                       // Saved state - if Change mode is in progress or not

        /// <summary>
        /// Registers five handlers with the global EventManager. Dispose unregisters the same five,
        /// so an instance keeps receiving these events until it is disposed.
        /// </summary>
        public ChangeNumberAndOrderHandler(IButtonHandlerController controller) : base(controller)
        {
            Logger.Debug("");
            EventManager.Instance.RegisterEvent(Event.ButtonNumberOrder, OnChangeNumberOrderClicked);
            EventManager.Instance.RegisterEvent(Event.ChangeNumberCancel, OnChangeNumberCancel);
            EventManager.Instance.RegisterEvent(Event.MoveConfirmed, OnMoveConfirmed);
            EventManager.Instance.RegisterEvent(Event.ChangeOrderDragMode, OnChangeOrderDragMode);
            EventManager.Instance.RegisterEvent(Event.ChangeOrderClicked, OnChangeOrderClicked);
        }

        public override void Dispose()
        {
            Logger.Debug("");

            // It's due to exit from Channel List when Change Number/Order is in progress
            EventManager.Instance.UnregisterEvent(Event.ChangeOrderClicked, OnChangeOrderClicked);
            EventManager.Instance.UnregisterEvent(Event.ChangeOrderDragMode, OnChangeOrderDragMode);
            EventManager.Instance.UnregisterEvent(Event.MoveConfirmed, OnMoveConfirmed);
            EventManager.Instance.UnregisterEvent(Event.ChangeNumberCancel, OnChangeNumberCancel);
            EventManager.Instance.UnregisterEvent(Event.ButtonNumberOrder, OnChangeNumberOrderClicked);

            // When disposed during a session, edit mode is turned off and the cancel path restores
            // the snapshot, so the view model is not left showing the working list.
            if(isHandlerActive)
            {
                ChannelListViewModel.DisableEditMode();
                OnChangeNumberCancel(null, null);
            }
        }

        /// <summary>
        /// The parameter is the item at firstSelectedIndex in the working list, forwarded unchanged
        /// as the HintChange payload.
        /// </summary>
        private void Activate(object param)
        {
            Logger.Debug($"{param}");
            isHandlerActive = true;
            EventManager.Instance.SendEvent(Event.HintChange, param);
        }
        /// <summary>
        /// Clears the active flag before sending HintCancel. The view model's edit mode is switched
        /// off separately by callers that need it.
        /// </summary>
        private void Deactivate()
        {
            Logger.Debug("");
            isHandlerActive = false;
            EventManager.Instance.SendEvent(Event.HintCancel);
        }
        /// <summary>
        /// Hit Cancel switcher
        /// </summary>
        private void OnChangeNumberCancel(object eventData, object userData)
        {
            // Rollback passes both snapshots to RearangeChannelList. The cancel path itself writes
            // nothing to the TV service, so Majors changed on working items are never saved.
            Logger.Debug("BEGIN");
            Logger.Debug("restore checked...");
            RestoreCheckedItems();

            Logger.Debug("Deactivating...");
            Deactivate();
            Logger.Debug("END");
        }

        /// <summary>
        /// Apply Change Number/Order modification
        /// </summary>
        private void OnMoveConfirmed(object eventData, object userData)
        {
            Logger.Debug("");
            // The confirmed target position arrives as a boxed int. Any other payload leaves the
            // method without deactivating, so the session and the working list stay as they are.
            int index = 0;
            // A confirm with no collected channels is rejected, for example after a start that
            // returned before channelsToMove was filled.
            if (channelsToMove.Count == 0)
            {
                Logger.Error("No services to move");
                return;
            }

            if(eventData is int)
            {
                index = (int)eventData;

                Logger.Debug($"index = {index}");
                Logger.Debug($"firstSelectedIndex: {firstSelectedIndex}");

                // Digital and Astra renumber the whole final order. Analog saves the flagged items
                // whose Major moved. Swap saves the two rows exchanged. An Invalid mode only logs
                // and still reloads below.
                if (ChangeMode == ChangeMode.ChangeNumber)
                {
                    switch (moveMode)
                    {
                        case MoveMode.Swap:
                            UpdateChannelListAfterSwap(index);
                            break;
                        case MoveMode.Analog:
                            UpdateChannelListAfterAnalogChange();
                            break;
                        case MoveMode.Digital:
                        case MoveMode.Astra:
                            UpdateChannelListAfterChange(index);
                            break;
                        default:
                            Logger.Error($"Unsupported mode: {moveMode}");
                            break;
                    }
                }
                else if (ChangeMode == ChangeMode.ChangeOrder)
                {
                    // Only the Favorites category persists a ChangeOrder result. The moved service
                    // ids, the target index and the category subID go to TVSUtil.MoveFavorites. In
                    // other categories nothing is written before the reload.
                    Category currentCategory = CategoryCache.CurrentCategory;
                    if (currentCategory.id == Category.ID.Favorites)
                    {
                        List<ulong> movedFavoriteServiceIdList = new List<ulong>();
                        foreach (ChannelItemData channelItem in channelsToMove)
                        {
                            movedFavoriteServiceIdList.Add(channelItem.ServiceId);
                        }
                        TVSUtil.MoveFavorites(movedFavoriteServiceIdList, (ushort) index, (ushort) currentCategory.subID);
                        Logger.Debug($"focus on: focusOnServiceId={focusOnServiceId} {channelsToMove[0]}");
                    }
                }

                // Needed because the cast below requires a value. A start normally sets
                // focusOnServiceId, but the first moved service is used whenever it is still null.
                if (!focusOnServiceId.HasValue)
                {
                    focusOnServiceId = channelsToMove[0].ServiceId; // because SortLists will set default focus on first service
                    Logger.Error($"Nothing change, Set default focus on major focusOnServiceId={focusOnServiceId} - {channelsToMove[0]}");
                }

                // Cleared so that a confirmed session leaves no checked indices to restore.
                checkedItems.Clear();
                // When services were written, only those ids are invalidated. A confirm that wrote
                // nothing, such as a favourites move or an unchanged swap, invalidates the whole
                // model.
                if (channelChangeList.Count > 0)
                {
                    List<ulong> invalidatedServiceIds = new List<ulong>();
                    foreach (ServiceData svcData in channelChangeList.ChangedServiceData)
                    {
                        invalidatedServiceIds.Add(svcData.GetServiceId());
                    }
                    ChannelListViewModel.Invalidate(invalidatedServiceIds);
                    channelChangeList.Clear();
                }
                else
                {
                    ChannelListViewModel.Invalidate();
                }
                // Focus is set after the reload so it targets the item in the reloaded list rather
                // than the working list.
                ChannelListViewModel.LoadChannels(true);

                Logger.Debug($"Focus to: focusOnServiceId={focusOnServiceId}");

                {
                    // Set focus to focusOnServiceId
                    // every time when exit Change mode the focus would be set to focusOnServiceId
                    ChannelItemData focusOnService = ChannelListViewModel.SetFocusToServiceId((ulong)focusOnServiceId, out var previousNumber, out var nextNumber);
                    // A null result means the service was not found after the reload. Focus is
                    // then left to the view model and no commit text is spoken.
                    if (focusOnService != null)
                    {
                        SayTTSChangeOrderCommitText(focusOnService, previousNumber, nextNumber);
                    }
                }

                // Reached only on the int path, so the hint is cancelled only after a real commit.
                Deactivate();
            }
        }

        /// <summary>
        /// Update Services Major Numbers after Change Number/Order
        /// We need unchanged list to know that changed and restore state
        /// </summary>
        private void UpdateServices(ChannelChangeList channelChangeList)
        {
            // Writes every collected ServiceData entry in one UpdateServiceList call. A positive
            // return counts as success and triggers the minor-number reorder; zero, a negative
            // result or a null service only logs. The list is not cleared here; OnMoveConfirmed
            // clears it after invalidation.
            Logger.Debug($"ServicesToUpdate COUNT: {channelChangeList.Count} ");
            if(channelChangeList.Count == 0)
            {
                Logger.Debug("Update not needed, channelChangeList is empty");
                return;
            }

            // The using block disposes the service object on every path, including the early
            // return when creation yields null.
            using (var service = TVServiceAPI.Instance().CreateService())
            {
                if (service == null)
                {
                    Logger.Error("Create Service failed");
                    return;
                }
                ///
                /// Save Changes
                ///
                if (service.UpdateServiceList(channelChangeList.ChangedServiceData) > 0)
                {
                    Logger.Info("Update services successfully.");
                    ///
                    /// Call ReorderDigitalService to update Minor Numbers after Major(for Digital Services) updating
                    /// Minor numbers not changed by Change Number/Order but they must correspond to Major
                    ///
                    TVSUtil.ReorderDigitalServiceIfNeeded(1);
                }
                else
                {
                    Logger.Error("Fail to update services");
                }
            }
        }

        /// <summary>
        /// Button Change Number/Order clicked, or Index changed
        /// </summary>
        private void OnChangeNumberOrderClicked(object eventData, object userData)
        {
            // set default focus on first service
            Logger.Debug("focusOnServiceId=null");
            // Resetting first means that a start which returns early, for example with no checked
            // items, leaves no focus target from an earlier session.
            focusOnServiceId = null;

            ///
            /// Can it be Change Order or Change Number
            ///
            if (eventData is ChangeMode)
            {
                // A ChangeMode payload switches the mode. Any other payload, such as an index
                // change, keeps the mode from the previous start.
                ChangeMode changeMode = (ChangeMode)eventData;
                this.ChangeMode = changeMode;
            }

            // Drag and drop is off only for Swap. Digital, Astra, Analog and even Invalid leave it
            // on, and ChangeOrder always enables it.
            if (this.ChangeMode == ChangeMode.ChangeNumber)
            {
                ///
                ///  Search channels specification
                ///
                moveMode = GetChangeChannelMode();
                Logger.Debug("drag and drop mode is " + (moveMode != MoveMode.Swap ? "enabled" : "disabled"));
                ChannelListViewModel.SetDragAndDropMode(moveMode != MoveMode.Swap);
            }
            else
            {
                Logger.Debug("drag and drop mode is always enabled in Favorites");
                ChannelListViewModel.SetDragAndDropMode(true);
            }

            Logger.Debug($"Change number button clicked. ChangeMode[{ChangeMode}] moveMode[{moveMode}]");

            ///
            /// Check the list of selected services
            ///
            if (ChannelListViewModel.CheckedItems.Count == 0)
            {
                Logger.Debug("No channels selected");
                return;
            }

            ///
            /// Save state before starts Change Number/Order mode
            ///     - unchecked all services - we need that for exit with Cancel
            ///     - save checked items       -- checkedItems
            ///     - save selected channels   -- channelsToMove
            ///     - save full channel list and the groupItems -- channelsBeforeMove
            /// Save states before starts Change Number/Order mode
            checkedItems = new SortedSet<int>(ChannelListViewModel.CheckedItems);

            // CheckedItems is non-empty here, so FirstOrDefault yields a real checked index. The
            // service there becomes the default focus target for confirm.
            focusOnServiceId = ChannelListViewModel.ChannelItems[ChannelListViewModel.CheckedItems.FirstOrDefault()].ServiceId;
            Logger.Debug($"focusOnServiceId={focusOnServiceId}");

            // Taken before any PrepareList call clears the view model, so it holds the list
            // exactly as shown when the session starts.
            channelsBeforeMove = new List<ChannelItemData>(ChannelListViewModel.ChannelItems);
            channelsToMove.Clear();
            // Items are read from the shown list, so channelsToMove keeps the shown objects and
            // not the working copies built later.
            foreach (int index in ChannelListViewModel.CheckedItems)
            {
                Logger.Debug("Add channel to move: " + ChannelListViewModel.ChannelItems[index].ChannelName);
                channelsToMove.Add(ChannelListViewModel.ChannelItems[index]);
            }

            if (channelsToMove.Count == 0)
            {
                Logger.Debug("No channels selected");
                return;
            }

            // Provisional value only. The PrepareList step below replaces it with the selected
            // position inside the rebuilt list.
            firstSelectedIndex = ChannelListViewModel.CheckedItems.Min;
            Logger.Debug($"First selected index: {firstSelectedIndex}");

            ///
            /// Change List for Change Number/Order mode
            ///
            if (this.ChangeMode == ChangeMode.ChangeOrder)
            {
                // ChangeOrder regroups the current Items without touching any Major, whatever
                // moveMode holds.
                PrepareListForInsertDigitalFav();
            }
            else
            {
                switch (moveMode)
                {
                    case MoveMode.Swap:
                        // Swap exchanges exactly two positions. With more than one checked service
                        // the start ends here, after the snapshots were taken but before any list
                        // change or activation.
                        if (channelsToMove.Count > 1)
                        {
                            Logger.Error("For SWAP only one service can be move");
                            return;
                        }

                        PrepareListForSwapOrInsertAnalog(channelsToMove[0].ServiceId);
                        break;
                    case MoveMode.Analog:
                        // Analog uses the same layout with its gaps filled as Swap, but keeps only
                        // analog channels and flags the selected one for reordering.
                        PrepareListForSwapOrInsertAnalog(channelsToMove[0].ServiceId);
                        break;
                    case MoveMode.Digital:
                    case MoveMode.Astra:
                        PrepareListForInsertDigital();
                        break;
                    default:
                        Logger.Error($"Unsupported mode: {moveMode}");
                        return;
                }
            }

            ///
            /// Enable List for Change mode
            /// Activate dll Controller for 
            /// 	Digital   - items switcher
            /// 	Swap      - items switcher
            /// 	Analogue  - number switcher with continuous list update
            ///
            Activate( ChannelListViewModel.ChannelItems[firstSelectedIndex] );
            // The working list may have a different length from the list shown before the start,
            // so the last index is taken from the rebuilt collection.
            var last_index = ChannelListViewModel.ChannelItems.Count - 1;
            this.ChannelListViewModel.EnableMoveChannel(firstSelectedIndex, last_index);
            // At start, from and to are both the selected position. The neighbours of that row are
            // spoken, with the channel count in front when several channels move.
            this.SayTTSChangeOrderText(firstSelectedIndex, firstSelectedIndex, true);
        }


        /// <summary>
        /// Restores the view-model list and the checked indices saved at start, using the
        /// references in channelsBeforeMove.
        /// </summary>
        private void RestoreCheckedItems()
        {
            Logger.Debug("");
            this.ChannelListViewModel.RearangeChannelList(checkedItems, channelsBeforeMove);
        }

        /// <summary>
        /// LCN Channel Change Mode
        /// </summary>
        private MoveMode GetChangeChannelMode()
        {
            // In ChangeNumber the Move app action decides the mode, and any unknown action gives
            // Invalid, which later handlers log as unsupported. Any other ChangeMode yields
            // Favorites.
            Logger.Debug($"ChangeMode: {ChangeMode}");

            if (ChangeMode == ChangeMode.ChangeNumber)
            {
                AppAction action = TVSUtil.GetAction(AppActionFeature.Move, ChannelManagerApp.AppStateArguments);

                switch (action)
                {
                    case AppAction.Astra:
                        Logger.Debug("ChangeChannelMode.Astra");
                        return MoveMode.Astra;

                    case AppAction.Swap:
                        Logger.Debug("ChangeChannelMode.Swap");
                        return MoveMode.Swap;

                    case AppAction.MoveDigital:
                        Logger.Debug("ChangeChannelMode.Digital");
                        return MoveMode.Digital;

                    case AppAction.MoveAnalog:
                        Logger.Debug("ChangeChannelMode.Analog");
                        return MoveMode.Analog;

                    default:
                        Logger.Debug("ChangeChannelMode.Unknown");
                        return MoveMode.Invalid;
                }
            }

            //NOTE: drag in favorites available now only
            Logger.Debug("ChangeChannelMode.Favorites");
            return MoveMode.Favorites;
        }



        /// <summary>
        /// ******************************************************************************************
        /// SWAP AND MOVE ANALOG
        /// ******************************************************************************************
        /// Save serviceId 
        /// Prepare channel list for choosed mode
        /// </summary>
        private void PrepareListForSwapOrInsertAnalog(ulong serviceId)
        {
            // Builds the swap or analog working list from every service in the all-channels
            // category. Placeholder rows fill each gap between Majors, so a list position always
            // corresponds to a channel number that can be taken.
            Logger.Debug("");

            // If moveMode == Analog switch on controller for analog numbers
            bool isAnalog = moveMode == MoveMode.Analog;

            // Copy full list of channels in currect context from cache for wich we take Major and Service Id
            // then combine it into new list of ChannelItems
            List<ulong> services = CategoryCache.GetServices(Category.CategoryAll);
            // The working list consists of new ChannelItemData objects, separate from the items
            // kept in channelsBeforeMove, so Majors set during the session land on these objects.
            channelItemsForChangeNumberMode = ChannelCache.GetChannelItemData(services).Select(channel => new ChannelItemData(new ServiceData(channel.ServiceData))).ToList();
            Logger.Debug($"load {channelItemsForChangeNumberMode.Count} elements.");

            // Filter channel list
            if (isAnalog)
            {
                Logger.Debug("filtering for ANALOG");
                int removed_nubmer = channelItemsForChangeNumberMode.RemoveAll(x => x.IsDigital || x.IsVirtualChannel);
                Logger.Debug($"removed count={removed_nubmer} elements.");
            }
            else
            {
                Logger.Debug("filtering for SWAP");
                int removed_nubmer = channelItemsForChangeNumberMode.RemoveAll(x => x.IsAnalogChannel);
                Logger.Debug($"removed count={removed_nubmer} elements.");
            }

            // Prepare model for viewing with cntrol buttons:
            //
            // Before:  channelItemsForChangeNumberMode:
            //          Major Number    Channel Name
            //          0               Channel-0
            //          1               Channel-1
            //          
            //          10              Channel-10
            //          11              Channel-11
            // After:   channelItems
            //          1               Channel-1
            //          CONTROL(0)
            //          
            //          CONTROL(9) 
            //          10              Channel-10 
            //          11              Channel-11
            List<ChannelItemData> processedChannels = new List<ChannelItemData>();

            // for Swap & Move Analog min number is 1 -> because first item is Analog switcher (with number = 0)
            int nPreMajor = isAnalog ? TVSUtil.GetMinChannelNumber()-1 : 0;
            Logger.Debug($"nPreMajor={nPreMajor}");
            // Worked example for Swap, where nPreMajor starts at 0: Majors 1, 2, 5 give item 1,
            // item 2, placeholders 3 and 4, then item 5, because 5 minus 2 exceeds 1. A repeated
            // Major adds no placeholder because the difference is 0.
            foreach (ChannelItemData channel in channelItemsForChangeNumberMode)
            {
                Logger.Debug($"append Major={channel.Major}");

                ushort nMajor = channel.Major;
                if (nMajor - nPreMajor > 1)
                {
                    Logger.Debug("Insert empty");
                    // fill gap with empty entries
                    InsertEmptyChannels(nPreMajor + 1, nMajor - 1, processedChannels);
                }
                processedChannels.Add(channel);
                nPreMajor = nMajor;

                // if selected service, flag it for reordering
                if(processedChannels.Last().ServiceId == serviceId)
                {
                    // Only the selected service is flagged. firstSelectedIndex becomes its row in
                    // the rebuilt list, or stays at the smallest checked index if filtering
                    // removed that service.
                    processedChannels.Last().ActiveItemForReorder = true;
                    firstSelectedIndex = processedChannels.Count - 1;
                    Logger.Debug($"update firstSelectedIndex={firstSelectedIndex}");
                }
            }

            // fill final gap with empty entries
            int nMaxMajor = TVSUtil.GetMaxChannelNumber(isAnalog);
            Logger.Debug($"nMaxMajor={nMaxMajor}");
            // Placeholders continue up to the mode's maximum number, so every number up to it has
            // a row a channel can move to. Nothing is added when the last Major already reaches
            // it.
            if(nPreMajor < nMaxMajor)
            {
                InsertEmptyChannels(nPreMajor+1, nMaxMajor, processedChannels);
            }
            channelItemsForChangeNumberMode = processedChannels;

            Logger.Debug("Fill channel list");

            ///
            /// Clear and fill ChannelListViewModel ChannelItems
            ///
            this.ChannelListViewModel.ChannelItems.Clear();
            // Don't uses Insert for performence reason
            this.ChannelListViewModel.ChannelItems.AddRange(channelItemsForChangeNumberMode, false);
        }


        /// <summary>
        /// Builds the digital or Astra working list from TVSUtil.GetServicesFromTVS with analog
        /// channels removed. Astra also drops channels whose Major fails IsValidAstraChannel. Every
        /// channel sharing a Major with a selected one is folded into one ChannelGroupItem, placed
        /// where the first such channel appeared.
        /// </summary>
        private void PrepareListForInsertDigital()
        {
            // Copy full list of channels in currect context from cache for wich we take Major and Service Id
            // then combine it into new list of ChannelItems
            List<ulong> services = TVSUtil.GetServicesFromTVS(Category.CategoryAll, true);
            channelItemsForChangeNumberMode = ChannelCache.GetChannelItemData(services).Select(channel => new ChannelItemData(new ServiceData(channel.ServiceData))).ToList();
            Logger.Debug($"load {channelItemsForChangeNumberMode.Count} elements.");

            if (moveMode == MoveMode.Astra)
            {
                Logger.Debug("Removing unchangable channels for astra");
                int removed_number = channelItemsForChangeNumberMode.RemoveAll(x => !ChannelUtils.IsValidAstraChannel(x.Major) || x.IsAnalogChannel);
                Logger.Debug($"removed count={removed_number} elements.");
            }
            else
            {
                Logger.Debug("Removing analog channels");
                int removed_number = channelItemsForChangeNumberMode.RemoveAll(x => x.IsAnalogChannel);
                Logger.Debug($"removed count={removed_number} elements.");
            }


            // Merge list by GroupItem
            List<ChannelItemData> mergedItems = new List<ChannelItemData>();
            List<ChannelItemData> processedChannels = new List<ChannelItemData>();
            ChannelGroupItem groupItem = new ChannelGroupItem();

            // recalculate Major according to column and row from Minor
            // for Digital service Minor is equivalent to Major in terms of human eye perception
            // in internal terms Minor value to Major value mapping is many-to-one
            ushort number = 1;
            // Example: Majors 1, 2, 2, 3 with a selected Major 2 give [1, group, 3], and
            // firstSelectedIndex becomes 1. Because number runs over all four channels, they
            // become 1, 2, 3, 4, so the grouped pair gets 2 and 3.
            foreach (ChannelItemData channel in channelItemsForChangeNumberMode)
            {
                // channel is part of the group?
                if (channelsToMove.Any(x => x.Major == channel.Major))
                {
                    if (mergedItems.Count == 0)
                    {
                        processedChannels.Add(groupItem);
                        Logger.Debug("add empty GroupItem");
                        firstSelectedIndex = processedChannels.Count - 1;
                        Logger.Debug($"firstSelectedIndex={firstSelectedIndex}");
                    }
                    UpdateDigitalChannelNumber(channel, number++);
                    Logger.Debug($"add merged Items {channel} ");
                    mergedItems.Add(channel);
                }
                else
                {
                    UpdateDigitalChannelNumber(channel, number++);
                    Logger.Debug($"add processed Channels {channel} ");
                    processedChannels.Add(channel);
                }
            }
            // The group item is already in processedChannels while it collects members, and
            // SetGroupItems fills it after the loop. With no match no group is added and the list
            // keeps its order.
            if (mergedItems.Count > 0)
            {
                groupItem.SetGroupItems(mergedItems);
            }
            Logger.Debug($"processedChannels={processedChannels.Count}");
            channelItemsForChangeNumberMode = processedChannels;
            Logger.Debug($"channelItemsForChangeNumberMode={channelItemsForChangeNumberMode.Count}");




            Logger.Debug("Fill channel list");

            ///
            /// Clear and fill ChannelListViewModel ChannelItems
            ///
            this.ChannelListViewModel.ChannelItems.Clear();
            // Don't uses Insert for performence reason
            this.ChannelListViewModel.ChannelItems.AddRange(channelItemsForChangeNumberMode, false);
            Logger.Debug("END");
        }

        /// <summary>
        /// Groups by ServiceId over the current Items and leaves every Major untouched. The checked
        /// services become one group item at the position of the first; all other items keep their
        /// order.
        /// </summary>
        private void PrepareListForInsertDigitalFav()
        {
            Logger.Debug("");

            // we use current channel list - viewModel.Items
            // Merge all channels provided to sinle GroupItem
            // recalculate Major according to column and row

            // Merge list by GroupItem
            List<ChannelItemData> mergedItems = new List<ChannelItemData>();
            List<ChannelItemData> processedChannels = new List<ChannelItemData>();
            ChannelGroupItem groupItem = new ChannelGroupItem();

            // recalculate Major according to column and row
            foreach (ChannelItemData channel in  Items)
            {
                // channel is part of the group?
                if (channelsToMove.Any(x => x.ServiceId == channel.ServiceId))
                {
                    if (mergedItems.Count == 0)
                    {
                        processedChannels.Add(groupItem);
                        Logger.Debug("add empty GroupItem");
                        firstSelectedIndex = processedChannels.Count - 1;
                        Logger.Debug($"firstSelectedIndex={firstSelectedIndex}");
                    }
                    Logger.Debug($"add merged Items {channel} ");
                    mergedItems.Add(channel);
                }
                else
                {
                    Logger.Debug($"add processed Channels {channel} ");
                    processedChannels.Add(channel);
                }
            }
            if (mergedItems.Count > 0)
            {
                groupItem.SetGroupItems(mergedItems);
            }
            Logger.Debug($"processedChannels={processedChannels.Count}");
            channelItemsForChangeNumberMode = processedChannels;
            Logger.Debug($"channelItemsForChangeNumberMode={channelItemsForChangeNumberMode.Count}");


            Logger.Debug("Fill channel list");

            ///
            /// Clear and fill ChannelListViewModel ChannelItems
            ///
            this.ChannelListViewModel.ChannelItems.Clear();
            // Don't uses Insert for performence reason
            this.ChannelListViewModel.ChannelItems.AddRange(channelItemsForChangeNumberMode, false);
        }

        /// <summary>
        /// Insert dummy number
        /// </summary>
        private void InsertEmptyChannels(int nFromMajor, int nToMajor, List<ChannelItemData> vChannels)
        {
            // Appends one ChannelPlaceHolderItem per number from nFromMajor to nToMajor inclusive,
            // and an empty or reversed range adds nothing. Example: 3 and 4 append placeholders
            // numbered 3 and 4.
            Logger.Debug($"InsertEmptyChannels FromMajor={nFromMajor} nToMajor={nToMajor}");
            if (nFromMajor <= nToMajor)
            {
                for (int i = nFromMajor; i <= nToMajor; ++i)
                {
                    ChannelPlaceHolderItem placeHolderChannel = new ChannelPlaceHolderItem(i); // temporary solution
                                                                                               // The Space between services will be remove
                    vChannels.Add(placeHolderChannel);
                }
            }
        }


        /// <summary>
        /// Fill channelChangeList by data from ChannelItems with Changed Majors
        /// Result - 
        ///           channelChangeList - services for update by DB
        /// </summary>
        private void UpdateChannelListAfterChange(int index)
        {
            // Renumbers the final Items order from 1, expanding each group in place, and queues
            // every item, changed or not, for the service update. Example: [A, group(B, C), D]
            // gives A 1, B 2, C 3, D 4. In Astra mode, items with an invalid Major keep it but are
            // still queued.
            Logger.Debug("");

            ushort nLastCachedMajor = 1;
            foreach (ChannelItemData ChannelItem in Items)
            {
                // MajorChannel value can be from DB or TempMajor if it's a fake channel
                if (ChannelItem is ChannelGroupItem group)
                {
                    List<ChannelItemData> groupItems = group.GetGroupItems();
                    Logger.Error($"Found ChannelGroupItem size {groupItems.Count}");
                    // An empty group stops the method before UpdateServices runs. Items queued
                    // before the group stay in channelChangeList.
                    if (groupItems.Count == 0)
                    {
                        Logger.Error("groupItems is empty!");
                        return;
                    }

                    foreach (var item in groupItems)
                    {
                        UpdateDigitalChannelNumber(item, nLastCachedMajor++);
                        Logger.Debug($"Add group item {item} to update");
                        channelChangeList.Append(item, ChannelChangeList.UpdateMajor.Yes);
                    }
                }
                else
                {
                    UpdateDigitalChannelNumber(ChannelItem, nLastCachedMajor++);
                    Logger.Debug($"Add item {ChannelItem} to update");
                    channelChangeList.Append(ChannelItem, ChannelChangeList.UpdateMajor.Yes);
                }
            }

            UpdateServices(channelChangeList);
        }


        /// <summary>
        /// Fill channelChangeList by data from ChannelItems with Swaped Majors
        /// Result - 
        ///           channelChangeList - services for update by DB
        /// </summary>
        private void UpdateChannelListAfterSwap(int index)
        {
            // Confirming on the selected row means nothing changed and nothing is written.
            // Otherwise the entries at the selected and confirmed rows are read by position from
            // the list built at start.
            Logger.Debug("");
            if (firstSelectedIndex == index)
            {
                Logger.Debug("No swap needed. Click on selected item");
                return;
            }

            // get previous state
            ChannelItemData fromItem = channelItemsForChangeNumberMode.ElementAt(firstSelectedIndex);
            ChannelItemData toItem = channelItemsForChangeNumberMode.ElementAt(index);

            Logger.Debug($"Swap {fromItem.Major}-{fromItem.ChannelName} with {toItem.Major}-{toItem.ChannelName}");

            // update channel with new Major
            if (fromItem.IsRealChannel)
            {
                Logger.Debug($"Add to swap {fromItem.Major}-{fromItem.ChannelName} to update");
                channelChangeList.Append(fromItem, ChannelChangeList.UpdateMajor.Yes);
                Logger.Debug($"focus on: {focusOnServiceId} {toItem}");
            }
            if (toItem.IsRealChannel)
            {
                Logger.Debug($"Add to swap {toItem.Major}-{toItem.ChannelName} to update");
                channelChangeList.Append(toItem, ChannelChangeList.UpdateMajor.Yes);
            }

            UpdateServices(channelChangeList);
        }


        /// <summary>
        /// Fill channelChangeList by data from ChannelItems with Analog Majors
        /// Result - 
        ///           channelChangeList - services for update by DB
        /// </summary>
        private void UpdateChannelListAfterAnalogChange()
        {
            // Only items flagged ActiveItemForReorder are checked: the selected one and the real
            // channels that Move passed over. Of those, only items whose Major differs from
            // OriginMajor are queued, so moving back to the start row saves nothing.
            Logger.Debug("");

            foreach (ChannelItemData channel in Items)
            {
                if (!channel.ActiveItemForReorder)
                {
                    continue;
                }
                Logger.Debug($"Active Item For Reorder {channel} ");

                // update channel with new Major
                if (channel.OriginMajor != channel.Major)
                {
                    Logger.Debug($"Add {channel.Major}-{channel} to update");
                    channelChangeList.Append(channel, ChannelChangeList.UpdateMajor.Yes);
                }
            }

            UpdateServices(channelChangeList);
        }


        /// <summary>
        /// To move channel from one position to another in circular list
        /// </summary>
        private void OnChangeOrderClicked(object eventData, object userData)
        {
            // Expects a Tuple<int, int> holding the from and to rows inside Items. Any other
            // payload, or an index outside Items, is logged and ignored.
            Logger.Debug("");

            var move = eventData as Tuple<int, int>;
            if(move == null)
            {
                Logger.Error("unexpected eventData format");
                return;
            }

            int fromIndex = move.Item1;
            int toIndex = move.Item2;

            if ( fromIndex < 0 || toIndex < 0 ||
                    fromIndex >= Items.Count || toIndex >= Items.Count )
            {
                Logger.Error($"Incorrect index {fromIndex},{toIndex}");
                return;
            }

            // Speech is produced before the list changes, so neighbours are read from the order
            // before the move.
            SayTTSChangeOrderText(fromIndex, toIndex, false);

            if (ChangeMode == ChangeMode.ChangeOrder)
            {
                Logger.Debug($"change order favorite, from = {fromIndex} to: {toIndex}");
                // Favourites move the item only; numbers are not touched because MoveFavorites
                // persists the order on confirm.
                Items.Move(fromIndex, toIndex);
                return;
            }

            Logger.Debug($"change order from = {fromIndex} to: {toIndex}");

            // Digital, Astra and Analog shift the item and renumber the rows in between (see
            // Move). Swap exchanges two rows while the numbers stay with their positions.
            switch (moveMode)
            {
                case MoveMode.Digital:
                case MoveMode.Astra:
                case MoveMode.Analog:
                    // rearange chlDatas ie. move from -> to
                    Move(fromIndex, toIndex);
                    break;
                case MoveMode.Swap:
                    SwapData(fromIndex, toIndex);
                    break;
                default:
                    Logger.Error($"Unsupported mode: {moveMode}");
                    return;
            }
        }


        /// <summary>
        /// To move channel from one position to another in circular list
        /// </summary>
        private void OnChangeOrderDragMode(object eventData, object userData)
        {
            Logger.Debug("");

            // Uses the same payload and range checks as a click. In favourites mode the drag only
            // speaks and changes nothing.
            var move = eventData as Tuple<int, int>;
            if (move == null)
            {
                Logger.Error("unexpected eventData format");
                return;
            }

            int fromIndex = move.Item1;
            int toIndex = move.Item2;

            if (fromIndex < 0 || toIndex < 0 ||
                    fromIndex >= Items.Count || toIndex >= Items.Count)
            {
                Logger.Error($"Incorrect index {fromIndex},{toIndex}");
                return;
            }

            SayTTSChangeOrderText(fromIndex, toIndex, false);

            if (ChangeMode == ChangeMode.ChangeOrder)
            {
                Logger.Debug($"change order favorite, from = {fromIndex} to: {toIndex} - doing nothing");
                return;
            }

            Logger.Debug($"change order from = {fromIndex} to: {toIndex}");

            switch (moveMode)
            {
                case MoveMode.Swap:
                    SwapData(fromIndex, toIndex);
                    break;
                case MoveMode.Analog:
                    // rearange chlDatas ie. move from -> to
                    Move(fromIndex, toIndex);
                    break;
                case MoveMode.Digital:
                case MoveMode.Astra:
                    // For Digital and Astra a drag first exchanges the Majors at both ends and
                    // then runs Move, which exchanges Majors again along the way. A click runs
                    // Move alone.
                    SwapMajor(fromIndex, toIndex);
                    Move(fromIndex, toIndex);
                    break;
                default:
                    Logger.Error($"Unsupported mode: {moveMode}");
                    return;
            }
        }

        /// <summary>
        /// ******************************************************************************************
        /// MOVE DIGITAL AND ANALOG
        /// ******************************************************************************************
        /// FromIndex and ToIndex
        /// </summary>
        private void Move(int fromIndex, int toIndex)
        {
            // Shifts the item at fromIndex to toIndex while numbers stay tied to positions. Each
            // step exchanges the moving item's Major with the next row's. Example: rows 2 to 4
            // with Majors 5, 6, 7, moved from 2 to 4, end as 5, 6, 7 in row order with the moved
            // item holding 7.
            Logger.Debug($"Move from {fromIndex} to {toIndex}");

            // In Astra mode a target whose Major is not a valid Astra number rejects the whole
            // move, and nothing changes.
            if (moveMode == MoveMode.Astra && !ChannelUtils.IsValidAstraChannel(Items[toIndex].Major))
            {
                Logger.Debug($"channel number {Items[toIndex].Major} out of range");
                return;
            }

            // swap to point
            int step = (fromIndex < toIndex) ? 1 : -1;
            for (int i = fromIndex; i != toIndex; i += step)
            {

                int next_idx = i + step;
                // Real channels passed over are flagged so that the analog confirm considers them.
                // Placeholders are never flagged.
                if (Items[next_idx].IsRealChannel)
                {
                    Logger.Debug($"item with Major : {Items[next_idx].Major} is Valid channel");
                    Items[next_idx].ActiveItemForReorder = true;
                }

                Logger.Debug($"Swap {i} item with [{next_idx}]");
                SwapMajor( fromIndex, next_idx);
            }

            Items.Move(fromIndex, toIndex);
        }



        /// <summary>
        /// ******************************************************************************************
        /// SWAP
        /// ******************************************************************************************
        /// FromIndex and ToIndex
        /// </summary>
        private void SwapData(int fromIndex, int toIndex)
        {
            // Exchanges two rows while the numbers stay with their positions, and moves the
            // selected item along with the exchange. A zero distance does nothing.
            int nStep = Math.Abs(fromIndex - toIndex);
            Logger.Debug($"step {nStep} ");
            if (nStep == 0)
                return;

            const int dir = 1;

            int nSignFrIdx = (fromIndex < toIndex) ? dir : -dir;
            // Adjacent rows: when fromIndex is the selected row, its item and number trade places
            // with the neighbour.
            if (nStep == 1)
            {
                int nMVNextIdx = fromIndex + nSignFrIdx;
                Logger.Debug($"swap from {fromIndex} to {nMVNextIdx}, {nSignFrIdx}");
                int nDistanceFromSelectIdx = Math.Abs(fromIndex - firstSelectedIndex);
                Logger.Debug($"Distance {nDistanceFromSelectIdx}");

                if (nDistanceFromSelectIdx == 0)
                {
                    SwapMajor(fromIndex, nMVNextIdx);
                    Items.Move(fromIndex, nMVNextIdx);
                }
                else
                {
                    // Otherwise the selected item is first brought to the target row by Items.Swap
                    // with a Major exchange. Then the item at fromIndex moves there with its Major
                    // exchanged as well.
                    SwapMajor(firstSelectedIndex, nMVNextIdx);
                    Items.Swap(firstSelectedIndex, nMVNextIdx);

                    SwapMajor(fromIndex, nMVNextIdx);
                    Items.Move(fromIndex, nMVNextIdx);
                }

            }
            else
            {
                // move -> up/down (base on *fromIndex*)
                Logger.Debug($"move from {fromIndex} to {toIndex}, {nSignFrIdx}");
                // Example: rows 2 to 5 holding A, B, C, D, with from 2 and to 5. Move gives B, C,
                // D, A; D is taken from row 4 and inserted at row 2, giving D, B, C, A. So only
                // the two end rows trade places, and SwapMajor then gives each its row's old
                // number back.
                Items.Move(fromIndex, toIndex);

                // update ui/model order
                int nTrgIdx = toIndex - nSignFrIdx;
                ChannelItemData ItemData = Items[nTrgIdx];

                Items.RemoveAt(nTrgIdx);

                Items.Insert(fromIndex, ItemData);

                SwapMajor(fromIndex, toIndex);

                Logger.Debug($"Remove {ItemData} from index:{nTrgIdx}, and insert to index:{fromIndex}");

                // When neither end is the selected row, the selected item is also exchanged into
                // fromIndex, both item and number, so the selection follows the swap.
                if(fromIndex != firstSelectedIndex && toIndex != firstSelectedIndex)
                {
                    Logger.Debug($"Swap items {firstSelectedIndex} with {fromIndex}");
                    SwapMajor(firstSelectedIndex, fromIndex); // move to fromIndex
                    Items.Swap( firstSelectedIndex, fromIndex );             // select index move to target
                }
            }
        }


        /// <summary>
        /// Swap only Major in Operator[] list by Indexes
        /// </summary>
        private void SwapMajor(int from, int to)
        {
            // Exchanges the Major values of the items at two positions without moving the items.
            // Both values are read before either is written. Example: Major 5 at from and 9 at to
            // become 9 and 5.
            ChannelItemData FromItem = Items[to];
            ChannelItemData ToItem   = Items[from];

            ushort fromMajor = Items[from].Major;
            ushort toMajor = Items[to].Major;

            FromItem.Major = fromMajor;
            ToItem.Major = toMajor;
        }

        /// <summary>
        /// Assign number to item
        /// </summary>
        private bool UpdateDigitalChannelNumber(ChannelItemData ChannelItem, ushort nMajor)
        {
            // Returns true only when the Major was changed. In Astra mode an item whose current
            // Major fails IsValidAstraChannel keeps its number; in other modes any differing
            // number is written.
            Logger.Debug("");

            int nTmpMajor = ChannelItem.Major;
            if (nMajor != nTmpMajor &&
                (moveMode != MoveMode.Astra || ChannelUtils.IsValidAstraChannel(nTmpMajor)))
            {
                Logger.Debug($"update major {ChannelItem.Major} to {nMajor}");
                ChannelItem.Major = nMajor;
                return true;
            }
            return false;
        }


        /// <summary>
        /// Same rollback as Dispose, but the event registrations stay, so a new session can start
        /// after reactivation.
        /// </summary>
        public override void OnControllerDeactivated()
        {
            Logger.Debug("");
            if(isHandlerActive)
            {
                ChannelListViewModel.DisableEditMode();
                OnChangeNumberCancel(null, null);
            }
        }

        /// <summary>
        /// Nothing is resumed here; a session rolled back on deactivation has to be started again.
        /// </summary>
        public override void OnControllerActivated()
        {
            Logger.Debug("EMPTY");
        }




        /// <summary>
        /// Picks the spoken position. An empty previous number gives the first-channel text and an
        /// empty next number the last-channel text; otherwise both numbers fill the between text.
        /// The previous check comes first, so a row with neither neighbour is spoken as first.
        /// </summary>
        private static string TTSBetweenText(string previousNumber, string nextNumber)
        {
            if (previousNumber == string.Empty)
            {
                return TextResources.Resources.TV_SID_CH_FIRST;
            }
            else if (nextNumber == string.Empty)
            {
                return TextResources.Resources.COM_IDS_CALENDAR_LAST;
            }
            else
            {
                return string.Format(TextResources.Resources.TV_SID_VG_MIX_BETWEEN_A_AND_B, previousNumber, nextNumber);
            }
        }

        /// <summary>
        /// Spoken after confirm with the neighbour numbers returned by SetFocusToServiceId, and
        /// skipped when TTS is off. Modes other than Swap say where the channel now sits plus its
        /// description. Swap says number and name, the check state, then number and name again.
        /// </summary>
        private void SayTTSChangeOrderCommitText(ChannelItemData channelItemData, string previousNumber, string nextNumber)
        {
            if (!TTSManager.Instance.IsTTSOn) return;

            if (!(moveMode == MoveMode.Swap))
            {
                TTSManager.Instance.Speak(
                    string.Format(TextResources.Resources.TV_SID_MIX_CHANGED_TO, TTSBetweenText(previousNumber, nextNumber)) +
                    ", " +
                    TTSLogic.ChannelItemText(channelItemData, false)
                );
            }
            else
            {
                TTSManager.Instance.Speak(
                    TextResources.Resources.TV_SID_MIX_CHANGED_TO +
                    TTSLogic.ChannelItemNumberAndName(channelItemData) +
                    ", " +
                    TTSLogic.ChannelItemCheckoxCheckedUncheckedText(channelItemData.IsChecked) +
                    ", " +
                    TTSLogic.ChannelItemNumberAndName(channelItemData)
                );
            }
        }

        private void SayTTSChangeOrderText(int fromIndex, int toIndex, bool sayCount)
        {
            // The whole body is wrapped so that any exception in the speech logic is only logged
            // and never interrupts a move or a start.
            try
            {
                if (!TTSManager.Instance.IsTTSOn) return;

                Logger.Debug($"firstSelectedIndex={firstSelectedIndex} fromIndex={fromIndex} toIndex={toIndex}");

                if (!(moveMode == MoveMode.Swap))
                {
                    int nPreIndex;
                    int nNextIndex;
                    if (ChangeMode == ChangeMode.ChangeNumber)
                    {
                        // In ChangeNumber the moved item already sits at toIndex when speech is
                        // read, so its neighbours are the rows directly before and after it.
                        nPreIndex = toIndex - 1;
                        nNextIndex = toIndex + 1;
                    }
                    else
                    {
                        // In ChangeOrder speech comes before the move. Example with
                        // firstSelectedIndex 2: moving to 5 reads rows 5 and 6, because the row
                        // now at 5 will slide in front of the item. Moving to 1 reads rows 0 and
                        // 1, because row 1 will slide behind it.
                        nPreIndex = (toIndex > firstSelectedIndex) ? toIndex : toIndex - 1;
                        nNextIndex = (toIndex < firstSelectedIndex) ? toIndex : toIndex + 1;
                    }

                    // The count prefix is added only at start, when sayCount is true, and only for
                    // more than one channel.
                    string channelsCount = (sayCount && channelsToMove.Count > 1) ? string.Format(TextResources.Resources.COM_TV_SID_MIX_CHANNELS, channelsToMove.Count)+", " : string.Empty;
                    // Out-of-range neighbour rows yield an empty number, which TTSBetweenText
                    // turns into the first or last text.
                    string previousNumber = (nPreIndex >= 0 && nPreIndex < ChannelListViewModel.ChannelItems.Count) ? this.ChannelListViewModel.ChannelItems.ElementAt(nPreIndex).ChannelNumber : string.Empty;
                    string nextNumber = (nNextIndex >= 0 && nNextIndex < ChannelListViewModel.ChannelItems.Count) ? this.ChannelListViewModel.ChannelItems.ElementAt(nNextIndex).ChannelNumber : string.Empty;

                    TTSManager.Instance.Speak(
                        channelsCount +
                        TTSBetweenText(previousNumber, nextNumber)
                    );
                }
                else
                {
                    TTSManager.Instance.Speak(
                        TTSLogic.ChannelItemNumberAndName(ChannelListViewModel.ChannelItems.ElementAt(toIndex))
                    );
                }
            }
            catch (Exception e)
            {
                Logger.Error(e.Message);
            }
        }


    }
}
