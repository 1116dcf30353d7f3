/*
 * Drives the row of action buttons on the channel manager screen. SetButtons supplies an ordered
 * list of button slots and wires key, execute and focus handlers plus app-wide event
 * subscriptions. UpdateButtonVisibilityForChannels places each action the category supports into
 * the next free slot, records the ButtonType-to-slot link in buttonsMap, hides the leftover slots
 * and always puts Exit in the last slot. A press resolves back to a ButtonType through that map
 * and becomes an EventManager event. currentPosition remembers the focused slot so
 * SetFocusOnButtons can restore it, and SetButtons must run before any layout or focus call
 * because those index into the list.
 */
using Tizen.TV.App.ChannelList.Common;
using Tizen.TV.FLUX.Component;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using System.Collections.Generic;
using Tizen.TV.App.ChannelList.ChannelManagerTextResources;


namespace Tizen.TV.App.ChannelList.ChannelManager
{
    /// <summary>
    /// Maps action types onto a fixed list of slots, and the last element of the list is reserved
    /// for Exit.
    /// </summary>
    public class ButtonManager
    {
        /// <summary>
        /// Ordered slots, where a slot's index is its position on screen. The layout code reads
        /// buttons[Count - 1] for Exit, so the list needs at least one element. It also needs more
        /// slots than the number of actions shown, or an action would land on the Exit slot or past
        /// the end.
        /// </summary>
        private List<ButtonBasicText> buttons;
        /// <summary>
        /// Cleared and refilled on every layout rebuild. Only actions placed in the current layout
        /// have entries, so lookups for any other ButtonType return null and never match a pressed
        /// button.
        /// </summary>
        private Dictionary<ButtonType, ButtonBasicText> buttonsMap = new Dictionary<ButtonType, ButtonBasicText>();

        /// <summary>
        /// Source of the selection and focus state and of the channel items used for spoken text.
        /// </summary>
        private ChannelListViewModel channelListViewModel;
        /// <summary>
        /// Category whose layout is currently built. It starts from CategoryCache.CurrentCategory
        /// and is replaced only when ChannelListReloaded delivers a different category.
        /// </summary>
        private Category previewCategory = null;
        /// <summary>
        /// When true, the layout disables ChangeOrder and then every slot, and afterwards
        /// re-enables only the Exit slot.
        /// </summary>
        private bool changeMode = false;
        /// <summary>
        /// Makes RegisterEvents and UnregisterEvents idempotent, so repeated calls neither
        /// double-subscribe (which would run each handler twice per event) nor try to remove
        /// handlers that are not attached.
        /// </summary>
        private bool areEventsRegistered = false;

        /// <summary>
        /// Index into buttons of the last focused slot. It is reset to 0 when the category changes
        /// and set to the Exit slot when no action buttons are shown.
        /// </summary>
        private int currentPosition = 0;

        /// <summary>
        /// Touches no buttons, so SetButtons has to follow before the layout can be built or focus
        /// set.
        /// </summary>
        public ButtonManager(ChannelListViewModel _channelListViewModel)
        {
            channelListViewModel = _channelListViewModel;
            Logger.Debug($"{ChannelManagerApp.AppStateArguments}");
            previewCategory = CategoryCache.CurrentCategory;
        }

        /// <summary>
        /// Drops any subscriptions still held, subject to the same areEventsRegistered check.
        /// </summary>
        ~ButtonManager()
        {
            UnregisterEvents();
        }

        /// <summary>
        /// The list is replaced before the unregister/register pair, so the flag is reset and the
        /// subscriptions are made against the new list. buttonList must be non-null, because Count
        /// is read right after.
        /// </summary>
        public void SetButtons(List<ButtonBasicText> buttonList)
        {
            buttons = buttonList;
            UnregisterEvents();
            RegisterEvents();
            Logger.Debug($"buttons.size={buttons.Count}");
        }

        /// <summary>
        /// Rebuilds the layout for the category held in previewCategory.
        /// </summary>
        public void UpdateButtonVisibility()
        {
            UpdateButtonVisibilityForChannels(previewCategory);
        }

        /// <summary>
        /// Subscribes three handlers on each slot and five app events, three of which share
        /// RefreshRestoreTVPlusButton because they only affect that one button's enabled state.
        /// </summary>
        private void RegisterEvents()
        {
            if (!areEventsRegistered)
            {
                Logger.Info("");
                foreach (ButtonBasicText button in buttons)
                {
                    button.KeyEvent += OnButtonKeyHandler;
                    button.Execute += OnButtonClicked;
                    button.FocusGained += OnFocusGained;
                }

                EventManager.Instance.RegisterEvent(Event.ChannelListReloaded, OnChannelListReloaded, null);

                EventManager.Instance.RegisterEvent(Event.SetFocusToButton, OnSetFocusToButton, null);

                EventManager.Instance.RegisterEvent(Event.SettingsSampleSelectedOnDigitalSettings, RefreshRestoreTVPlusButton, null);
                EventManager.Instance.RegisterEvent(Event.SettingsSampleSelectedOnAntenna, RefreshRestoreTVPlusButton, null);
                EventManager.Instance.RegisterEvent(Event.TvContentInfoUpdate, RefreshRestoreTVPlusButton, null);

                areEventsRegistered = true;
            }
        }

        /// <summary>
        /// Stores the focused slot's index for later focus restoration and clears the view model's
        /// focused select-all state, so only one area appears focused.
        /// </summary>
        private void OnFocusGained(object sender, global::System.EventArgs e)
        {
            Logger.Debug($"sender={sender} {((ButtonBasicText)sender).Name}");
            currentPosition = buttons.IndexOf((ButtonBasicText)sender);
            channelListViewModel.RemoveFocusedSelectAll();
            Logger.Info($"Focused: {currentPosition}");
        }

        /// <summary>
        /// Mirror of RegisterEvents, which removes the same five app events and the same three
        /// handlers per slot.
        /// </summary>
        private void UnregisterEvents()
        {
            if (areEventsRegistered)
            {
                Logger.Info("");

                EventManager.Instance.UnregisterEvent(Event.ChannelListReloaded, OnChannelListReloaded, null);
                EventManager.Instance.UnregisterEvent(Event.SetFocusToButton, OnSetFocusToButton, null);

                EventManager.Instance.UnregisterEvent(Event.SettingsSampleSelectedOnDigitalSettings, RefreshRestoreTVPlusButton, null);
                EventManager.Instance.UnregisterEvent(Event.SettingsSampleSelectedOnAntenna, RefreshRestoreTVPlusButton, null);
                EventManager.Instance.UnregisterEvent(Event.TvContentInfoUpdate, RefreshRestoreTVPlusButton, null);

                foreach (ButtonBasicText button in buttons)
                {
                    button.KeyEvent -= OnButtonKeyHandler;
                    button.Execute -= OnButtonClicked;
                    button.FocusGained -= OnFocusGained;
                }
                areEventsRegistered = false;
            }
        }

        /// <summary>
        /// eventData must be a Category, and anything else is only logged. Moving to a different
        /// category resets focus to the first slot. The layout is rebuilt even when the category is
        /// unchanged, so the enabled states follow the new list contents.
        /// </summary>
        private void OnChannelListReloaded(object eventData, object userData)
        {
            Logger.Debug("");
            if (eventData is Category category)
            {
                if (previewCategory != category)
                {
                    previewCategory = category;
                    currentPosition = 0;
                }

                UpdateButtonVisibilityForChannels(previewCategory);
            }
            else
            {
                Logger.Fatal("Incorrect eventData argument");
            }
        }

        /// <summary>
        /// Only updates the Disabled flag of the RestoreTVPlus slot, without rebuilding the layout.
        /// It reads the category from TVSUtil rather than previewCategory. It does nothing when
        /// that category is null or lacks the feature, and it logs an error when the current layout
        /// has no RestoreTVPlus slot, as in the My channels layout, which never adds one.
        /// </summary>
        private void RefreshRestoreTVPlusButton(object eventData, object userData)
        {
            Logger.Debug("");

            Category category = TVSUtil.GetCurrentCategory();
            Logger.Debug($"category={category}");
            if (category != null)
            {
                Logger.Debug("");
                if (TVSUtil.IsSupport(Feature.RestoreTVPlus, category))
                {
                    Logger.Debug("enable/disable RestoreTVPlus button");
                    ButtonState state = TVSUtil.GetButtonState(Feature.RestoreTVPlus, ChannelManagerApp.AppStateArguments);
                    if (!buttonsMap.TryGetValue(ButtonType.RestoreTVPlus, out ButtonBasicText buttonRestoreTVPlus))
                    {
                        Logger.Error("No RestoreTVPlus button");
                        return;
                    }

                    buttonRestoreTVPlus.Disabled = state.Disabled;
                }
                else
                {
                    Logger.Debug("Unsupported");
                }
            }
        }

        /// <summary>
        /// Fills slots from index 0 in a fixed order, only for the features TVSUtil reports for the
        /// category. For example, with six slots and a category supporting ChangeNumber, Lock and
        /// Search, ChangeNumber gets slot 0, Lock slot 1 and Search slot 2; slots 3 and 4 are
        /// hidden and Exit takes slot 5. The category must be non-null, because its name is logged
        /// first.
        /// </summary>
        private void UpdateButtonVisibilityForChannels(Category category)
        {
            Logger.Debug(category.categoryName);

            int visibleButtonIndex = 0;
            // Clearing first ensures that actions from the previous category no longer resolve to
            // a slot that may now hold something else.
            buttonsMap.Clear();

            // Localized labels per action. RestoreDelete/Delete and
            // LockUnlock/Unlock/LockUnlockTime are alternative labels for a single slot, chosen by
            // the ButtonMode that TVSUtil returns.
            Dictionary<ButtonType, string> buttonsTextMap = new Dictionary<ButtonType, string>()
            {
                { ButtonType.ChangeNumber,      TextResources.Resources.COM_CHANGE_NUMBER_ABBR_13},
                { ButtonType.ChannelSearch,     TextResources.Resources.SID_SEARCH},
                { ButtonType.Exit,              TextResources.Resources.TV_SID_CH_SAVE_AND_EXIT},
                { ButtonType.RestoreTVPlus,     TextResources.Resources.TV_SID_RESOTRE_QUAVILOR_TV_PLUS},
                { ButtonType.Copy,              TextResources.Resources.TV_SID_COPY_CHANNEL},
                { ButtonType.Rename,            TextResources.Resources.TV_RENAME_CHANNEL},
                { ButtonType.RestoreDelete,     TextResources.Resources.COM_SID_RESTORE_KR_CHANNEL},
                { ButtonType.LockUnlock,        TextResources.Resources.SID_LOCK},
                { ButtonType.AddFavorite,       TextResources.Resources.TV_SID_CH_ADD_CHANNELS},
                { ButtonType.RemoveFavorite,    TextResources.Resources.UID_REMOVE},
                { ButtonType.ChangeOrder,       TextResources.Resources.TV_SID_CHANGE_ORDER_ABBR_12 },
                { ButtonType.RenameFavoriteList,TextResources.Resources.COM_TV_RENAME_FAVORITES},
                { ButtonType.Delete,            TextResources.Resources.SID_DELETE},
                { ButtonType.Unlock,            TextResources.Resources.SID_UNLOCK},
                { ButtonType.LockUnlockTime,    TextResources.Resources.TV_SID_LOCK_UNLOCK}
            };


            // My channels
            if (category.id == Category.ID.MyChannels)
            {
                // Add to Favorites
                Logger.Debug($"show AddFavorite, button {visibleButtonIndex}");
                // Registers a custom spoken text for whichever button occupies the first slot,
                // keyed by that button's Name.
                TTSManager.Instance.AddTTSCallback(buttons[visibleButtonIndex].Name, OnFocusedAddFavorite);
                buttonsMap[ButtonType.AddFavorite] = buttons[visibleButtonIndex];
                buttons[visibleButtonIndex].Text = buttonsTextMap[ButtonType.AddFavorite];
                buttons[visibleButtonIndex].Disabled = false;
                buttons[visibleButtonIndex].Show();
                ++visibleButtonIndex;

                // Remove all from Favorites
                Logger.Debug($"show RemoveFavorite, button {visibleButtonIndex}");
                buttonsMap[ButtonType.RemoveFavorite] = buttons[visibleButtonIndex];
                buttons[visibleButtonIndex].Text = buttonsTextMap[ButtonType.RemoveFavorite];
                // Removal needs at least one selected channel.
                buttons[visibleButtonIndex].Disabled = ChannelManagerApp.AppStateArguments.SelectedChannelsCount == 0;
                buttons[visibleButtonIndex].Show();
                ++visibleButtonIndex;

                // Change Order
                Logger.Debug($"show ChangeOrder, button {visibleButtonIndex}");
                buttonsMap[ButtonType.ChangeOrder] = buttons[visibleButtonIndex];
                buttons[visibleButtonIndex].Text = buttonsTextMap[ButtonType.ChangeOrder];
                // Reordering is blocked in changeMode, with nothing selected, or with every item
                // selected.
                buttons[visibleButtonIndex].Disabled = changeMode || ChannelManagerApp.AppStateArguments.SelectedChannelsCount == 0 || ChannelManagerApp.AppStateArguments.AllItemsAreSelected;
                buttons[visibleButtonIndex].Show();
                ++visibleButtonIndex;
				
				// Rename Favorite List
                if(TVSUtil.IsSupport(Feature.RenameFavoriteList, category))
				{
					// Optional fourth action for My channels, shown only when the category
					// supports it.
					Logger.Debug($"show RenameFavoriteList, button {visibleButtonIndex}");
					buttonsMap[ButtonType.RenameFavoriteList] = buttons[visibleButtonIndex];
					buttons[visibleButtonIndex].Text = buttonsTextMap[ButtonType.RenameFavoriteList];
					buttons[visibleButtonIndex].Disabled = false;
					buttons[visibleButtonIndex].Show();
					++visibleButtonIndex;
				}
            }
            // Other Favorites
            else
            {
                // Change Number
                if (TVSUtil.IsSupport(Feature.ChangeNumber, category))
                {
                    // Takes the enabled state from TVSUtil's ButtonState for the current app state
                    // arguments.
                    Logger.Debug($"show ChangeNumber, button {visibleButtonIndex}");
                    buttonsMap[ButtonType.ChangeNumber] = buttons[visibleButtonIndex];
                    buttons[visibleButtonIndex].Text = buttonsTextMap[ButtonType.ChangeNumber];
                    ButtonState changeNumberState = TVSUtil.GetButtonState(Feature.ChangeNumber, ChannelManagerApp.AppStateArguments);
                    Logger.Debug($"Disabled: {changeNumberState.Disabled}");
                    buttons[visibleButtonIndex].Disabled = changeNumberState.Disabled;
                    buttons[visibleButtonIndex].Show();
                    ++visibleButtonIndex;
                }

                // Delete/Restore
                if (TVSUtil.IsSupport(Feature.DeleteRestore, category))
                {
                    Logger.Debug($"show Delete, button {visibleButtonIndex}");
                    buttonsMap[ButtonType.RestoreDelete] = buttons[visibleButtonIndex];
                    ButtonState restoreDeleteState = TVSUtil.GetButtonState(Feature.DeleteRestore, ChannelManagerApp.AppStateArguments);
                    Logger.Debug($"GetButtonState: {restoreDeleteState.Disabled}, {restoreDeleteState.ButtonMode}");
                    buttons[visibleButtonIndex].Disabled = restoreDeleteState.Disabled;
                    // A RESTORE mode gives the restore label, and any other mode falls back to the
                    // delete label.
                    buttons[visibleButtonIndex].Text = (restoreDeleteState.ButtonMode == ButtonMode.RESTORE) ? buttonsTextMap[ButtonType.RestoreDelete] : buttonsTextMap[ButtonType.Delete];
                    buttons[visibleButtonIndex].Disabled = restoreDeleteState.Disabled;
                    buttons[visibleButtonIndex].Show();
                    ++visibleButtonIndex;
                }

                // Lock/Unlock
                if (TVSUtil.IsSupport(Feature.Lock, category))
                {
                    Logger.Debug($"show Lock, button {visibleButtonIndex}");
                    buttonsMap[ButtonType.LockUnlock] = buttons[visibleButtonIndex];
                    ButtonState lockUnlockState = TVSUtil.GetButtonState(Feature.Lock, ChannelManagerApp.AppStateArguments);
                    // An unexpected mode only logs, and the slot keeps whatever text it held from
                    // the previous layout.
                    switch (lockUnlockState.ButtonMode)
                    {
                        case ButtonMode.LOCKUNLOCK:
                            buttons[visibleButtonIndex].Text = buttonsTextMap[ButtonType.LockUnlock];
                            break;
                        case ButtonMode.UNLOCK:
                            buttons[visibleButtonIndex].Text = buttonsTextMap[ButtonType.Unlock];
                            break;
                        case ButtonMode.LOCKUNLOCKTIME:
                            buttons[visibleButtonIndex].Text = buttonsTextMap[ButtonType.LockUnlockTime];
                            break;
                        default:
                            Logger.Error("Wrong button mode");
                            break;
                    }

                    // Unlike the other actions, Lock ignores lockUnlockState.Disabled. It is
                    // enabled only when at least one channel is selected and
                    // AllSelectedChannelsAreRemembered is true.
                    buttons[visibleButtonIndex].Disabled = (ChannelManagerApp.AppStateArguments.SelectedChannelsCount == 0) || (!ChannelManagerApp.AppStateArguments.AllSelectedChannelsAreRemembered);
                    buttons[visibleButtonIndex].Show();
                    ++visibleButtonIndex;
                }

                // Copy
                if (TVSUtil.IsSupport(Feature.Copy, category))
                {
                    Logger.Debug($"show CopyChannel, button {visibleButtonIndex}");
                    buttonsMap[ButtonType.Copy] = buttons[visibleButtonIndex];
                    buttons[visibleButtonIndex].Text = buttonsTextMap[ButtonType.Copy];
                    ButtonState copyState = TVSUtil.GetButtonState(Feature.Copy, ChannelManagerApp.AppStateArguments);
                    buttons[visibleButtonIndex].Disabled = copyState.Disabled;
                    buttons[visibleButtonIndex].Show();
                    ++visibleButtonIndex;
                }
                // Rename
                else if (TVSUtil.IsSupport(Feature.Rename, category))
                {
                    // Reached only when Copy is unsupported, so Copy and Rename never both appear
                    // and at most one slot goes to them.
                    Logger.Debug($"show RenameChannel, button {visibleButtonIndex}");
                    buttonsMap[ButtonType.Rename] = buttons[visibleButtonIndex];
                    ButtonState renameState = TVSUtil.GetButtonState(Feature.Rename, ChannelManagerApp.AppStateArguments);
                    buttons[visibleButtonIndex].Text = buttonsTextMap[ButtonType.Rename];
                    buttons[visibleButtonIndex].Disabled = renameState.Disabled;
                    buttons[visibleButtonIndex].Show();
                    ++visibleButtonIndex;
                }

                // Search
                if (TVSUtil.IsSupport(Feature.Search, category))
                {
                    Logger.Debug($"show Search, button {visibleButtonIndex}");
                    buttonsMap[ButtonType.ChannelSearch] = buttons[visibleButtonIndex];
                    buttons[visibleButtonIndex].Text = buttonsTextMap[ButtonType.ChannelSearch];
                    buttons[visibleButtonIndex].Disabled = false;
                    buttons[visibleButtonIndex].Show();
                    ++visibleButtonIndex;
                }

                // Restore TV Plus
                if (TVSUtil.IsSupport(Feature.RestoreTVPlus, category))
                {
                    // Its initial enabled state comes from here, and later changes arrive through
                    // RefreshRestoreTVPlusButton.
                    Logger.Debug($"show RestoreTVPlus, button {visibleButtonIndex}");
                    ButtonState buttonState = TVSUtil.GetButtonState(Feature.RestoreTVPlus, ChannelManagerApp.AppStateArguments);
                    buttonsMap[ButtonType.RestoreTVPlus] = buttons[visibleButtonIndex];
                    buttons[visibleButtonIndex].Text = buttonsTextMap[ButtonType.RestoreTVPlus];
                    buttons[visibleButtonIndex].Disabled = buttonState.Disabled;
                    buttons[visibleButtonIndex].Show();
                    ++visibleButtonIndex;
                }
            }

            // Disable all buttons if we are in changeMode
            if (changeMode)
            {
                // Covers every slot, including the ones about to be hidden. The Exit slot is
                // re-enabled below.
                foreach (ButtonBasicText button in buttons)
                {
                    button.Disabled = true;
                }
            }

            // Unset unused buttons
            Logger.Debug($"visibleButtonIndex={visibleButtonIndex}");
            // With no action shown, focus falls to Exit. For example, with six slots
            // currentPosition becomes 5.
            if (visibleButtonIndex == 0)
            {
                Logger.Debug("No visible buttons. Focus will go to Exit button");
                currentPosition = buttons.Count - 1;
            }

            // Hides the slots from the first unused one up to, but not including, the last. For
            // example, with six slots and three actions shown, slots 3 and 4 are hidden.
            while (visibleButtonIndex < buttons.Count - 1)
            {
                Logger.Debug($"unset button {visibleButtonIndex}");
                buttons[visibleButtonIndex++].Hide();
            }

            // show Exit button always
            Logger.Debug($"show Exit, button {buttons.Count - 1}");
            // Exit is assigned after the hiding loop, so the last slot is always shown, enabled
            // and labeled as Exit, whatever it held before.
            buttonsMap[ButtonType.Exit] = buttons[buttons.Count - 1];
            buttons[buttons.Count - 1].Text = buttonsTextMap[ButtonType.Exit];
            buttons[buttons.Count - 1].Disabled = false;
            buttons[buttons.Count - 1].Show();
        }

        /// <summary>
        /// Builds the spoken text for the first slot. Right after an add action it announces the
        /// added count (only when above zero), followed by the focused channel's text if one is
        /// focused. It then resets the last-click event and the count, so the announcement plays
        /// once. Otherwise it prefixes a "no channels" notice when the list is empty before the
        /// default button text.
        /// </summary>
        private string OnFocusedAddFavorite(Component ButtonBasicText, object data)
        {
            string text;
            if (TTSLogic.Instance.lastButtonClickedEvent == Event.AddToXFinity)
            {
                text = channelListViewModel.AddedChannelsCount > 0 ?
                    string.Format(TextResources.Resources.TV_SID_BROADCAST_MIX_CH_BEEN_ADDED, channelListViewModel.AddedChannelsCount)
                    : string.Empty;
                
                int index = channelListViewModel.GetChannelListFocusedItemIndex();
                if (index != -1)
                {
                    text += TTSLogic.ChannelItemText(channelListViewModel.ChannelItems[index], true);
                }
                TTSLogic.Instance.lastButtonClickedEvent = Event.NoEvent;
                channelListViewModel.AddedChannelsCount = 0;
            }
            else
            {
                text = string.Empty;
                if (channelListViewModel.ChannelItems.Count == 0)
                {
                    text += TextResources.Resources.TV_SID_NO_CHANNELS + ", ";
                }
                text+= TTSManager.DefaultButtonBasicTextText(ButtonBasicText, data);
            }

            return text;
        }

        /// <summary>
        /// Acts only on key-down. Return goes through the same path as a click. The horizontal key
        /// facing away from the buttons (Left in LTR, Right in RTL) sends DebugHide and is
        /// consumed. Returning false for other keys lets normal focus navigation proceed.
        /// </summary>
        private bool OnButtonKeyHandler(object source, View.KeyEventArgs e)
        {
            // enter key is handled here
            if (e.Key.State == Key.StateType.Down)
            {
                if (e.Key.KeyPressedName == "Return")
                {
                    return OnButtonPressed(source as ButtonBasicText);
                }
                else if (!Config.IsRTL() && e.Key.KeyPressedName == "Left")
                {
                    EventManager.Instance.SendEvent(Event.DebugHide);
                    return true;
                }
                else if (Config.IsRTL() && e.Key.KeyPressedName == "Right")
                {
                    EventManager.Instance.SendEvent(Event.DebugHide);
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Clicks share OnButtonPressed with the Return key, so both paths apply the same disabled
        /// check and dispatch.
        /// </summary>
        private void OnButtonClicked(object sender, Component.ExecuteEventArgs e)
        {
            OnButtonPressed(sender as ButtonBasicText);
        }

        /// <summary>
        /// Every button currently maps to the same KPI event.
        /// </summary>
        private LogKPI.Event GetKPIEventForButton(ButtonBasicText button)
        {
            return LogKPI.Event.SystemConfig;
        }

        /// <summary>
        /// A null or disabled button returns false without side effects. The KPI is logged first,
        /// which needs CategoryCache.CurrentCategory to be non-null. Exit is matched before
        /// NotifyChannelListUpdateByApp, so leaving sends no update notice. The other slots are
        /// matched by reference against buttonsMap, so a slot not mapped in the current layout logs
        /// a warning and returns false.
        /// </summary>
        private bool OnButtonPressed(ButtonBasicText button)
        {
            if (button?.Disabled == false)
            {
                LogKPI.Instance.LogKPIEvent(GetKPIEventForButton(button), button.Text, channelListViewModel.CheckedItems.Count.ToString(), Utils.GetTextFromSIDOrEnterSID(CategoryCache.CurrentCategory.categoryName));

                if (button == GetButtonForKey(ButtonType.Exit))
                {
                    return ExitButtonClicked();
                }

                Utils.NotifyChannelListUpdateByApp();

                if (button == GetButtonForKey(ButtonType.RestoreDelete))
                {
                    return RestoreDeleteButtonClicked();
                }
                else if (button == GetButtonForKey(ButtonType.ChannelSearch))
                {
                    return SearchButtonClicked();
                }
                else if (button == GetButtonForKey(ButtonType.Copy))
                {
                    return CopyButtonClicked();
                }
                else if (button == GetButtonForKey(ButtonType.Rename))
                {
                    return RenameButtonClicked();
                }
                else if (button == GetButtonForKey(ButtonType.LockUnlock))
                {
                    return LockButtonClicked();
                }
                else if (button == GetButtonForKey(ButtonType.RestoreTVPlus))
                {
                    return RestoreTVPlusClicked();
                }
                else if (button == GetButtonForKey(ButtonType.AddFavorite))
                {
                    return AddFavoriteClicked();
                }
                else if (button == GetButtonForKey(ButtonType.RemoveFavorite))
                {
                    return RemoveFavoriteClocked();
                }
                else if (button == GetButtonForKey(ButtonType.RenameFavoriteList))
                {
                    return RenameFavoriteListButtonClicked();
                }
                else if (button == GetButtonForKey(ButtonType.ChangeNumber))
                {
                    return ChangeNuberButtonClicked();
                }
                else if (button == GetButtonForKey(ButtonType.ChangeOrder))
                {
                    return ChangeOrderButtonClicked();
                }
                else
                {
                    Logger.Warning($"Unhandled button {button}");
                }
            }

            return false;
        }

        /// <summary>
        /// Send message to start change number mode
        /// </summary>
        /// <returns>true</returns>
        private bool ChangeNuberButtonClicked()
        {
            Logger.Debug("Change number button clicked");
            EventManager.Instance.SendEvent(Event.ChangeChannelNumberClicked, ChangeMode.ChangeNumber);
            return true;
        }

        /// <summary>
        /// Send message to start change order mode
        /// </summary>
        /// <returns>true</returns>
        private bool ChangeOrderButtonClicked()
        {
            Logger.Debug("Change number button clicked");
            // Change Number and Change Order send the same event and differ only by the ChangeMode
            // argument.
            EventManager.Instance.SendEvent(Event.ChangeChannelNumberClicked, ChangeMode.ChangeOrder);
            return true;
        }

        /// <summary>
        /// Send message to remove channels from Favorites
        /// </summary>
        /// <returns>true</returns>
        private bool RemoveFavoriteClocked()
        {
            Logger.Debug("Remove favorite button clicked");
            EventManager.Instance.SendEvent(Event.RemoveFavorite);
            return true;
        }

        /// <summary>
        /// Send message to add channels to Favorites
        /// </summary>
        /// <returns>true</returns>
        private bool AddFavoriteClicked()
        {
            // Also sets up the condition that OnFocusedAddFavorite checks through TTSLogic's last
            // clicked event, which is presumably recorded by the event's receiver.
            EventManager.Instance.SendEvent(Event.AddToXFinity);
            return true;
        }

        /// <summary>
        /// Send message to restore TV Plus
        /// </summary>
        /// <returns>true</returns>
        private bool RestoreTVPlusClicked()
        {
            EventManager.Instance.SendEvent(Event.RequestRestoreTVPlus);
            return true;
        }

        /// <summary>
        /// Returns null for an action absent from the current layout. Because OnButtonPressed only
        /// passes non-null buttons, a null result never matches.
        /// </summary>
        private ButtonBasicText GetButtonForKey(ButtonType type)
        {
            buttonsMap.TryGetValue(type, out ButtonBasicText buttonBasicText);
            return buttonBasicText;
        }

        /// <summary>
        /// Send message to do delete channels
        /// </summary>
        /// <returns>true</returns>
        private bool RestoreDeleteButtonClicked()
        {
            Logger.Debug("Delete button clicked");
            EventManager.Instance.SendEvent(Event.DeleteOrRestoreClicked);
            return true;
        }

        /// <summary>
        /// Send message to start search
        /// </summary>
        /// <returns>true</returns>
        private bool SearchButtonClicked()
        {
            Logger.Debug("Search button clicked");
            EventManager.Instance.SendEvent(Event.SearchClicked);
            return true;
        }

        /// <summary>
        /// Send message to start copy mode
        /// </summary>
        /// <returns>true</returns>
        private bool CopyButtonClicked()
        {
            Logger.Debug("Copy button clicked");
            EventManager.Instance.SendEvent(Event.CopyChannelClicked);
            return true;
        }

        /// <summary>
        /// Send message to start rename mode
        /// </summary>
        /// <returns>true</returns>
        private bool RenameButtonClicked()
        {
            Logger.Debug("Copy button clicked");
            EventManager.Instance.SendEvent(Event.RenameChannelClicked);
            return true;
        }

        /// <summary>
        /// Send message to start lock mode
        /// </summary>
        /// <returns>true</returns>
        private bool LockButtonClicked()
        {
            EventManager.Instance.SendEvent(Event.LockClicked);
            return true;
        }

        private bool RenameFavoriteListButtonClicked()
        {
            Logger.Debug("Copy button clicked");
            EventManager.Instance.SendEvent(Event.RenameFavoriteListClicked);
            return true;
        }

        /// <summary>
        /// eventData must be a boxed ButtonType, since the unboxing cast throws for any other type.
        /// Focus moves only when that action exists in the current layout, and otherwise an error
        /// is logged.
        /// </summary>
        private void OnSetFocusToButton(object eventData, object userData)
        {
            Logger.Debug("");
            if (eventData == null)
            {
                Logger.Error("eventData is null");
                return;
            }
            ButtonType button = (ButtonType)eventData;
            Logger.Debug($"button = {button}");

            if (!buttonsMap.ContainsKey(button))
            {
                Logger.Error("no button in buttonMap");
                return;
            }

            FocusManager.Instance.SetCurrentFocusView(buttonsMap[button]);
        }

        private bool ExitButtonClicked()
        {
            Logger.Debug("");
            EventManager.Instance.SendEvent(Event.ExitClicked);
            return true;
        }

        /// <summary>
        /// Temporarily detaches both the slot handlers and the app events. Because of the flag,
        /// repeated calls are harmless.
        /// </summary>
        internal void MuteEvents()
        {
            UnregisterEvents();
        }

        /// <summary>
        /// Re-attaches everything MuteEvents removed, against the current list.
        /// </summary>
        internal void UnmuteEvents()
        {
            RegisterEvents();
        }

        /// <summary>
        /// Restores focus to the remembered slot. It requires SetButtons to have run and
        /// currentPosition to be within the list.
        /// </summary>
        public void SetFocusOnButtons()
        {
            Logger.Debug($"currentPosition = {currentPosition}");
            FocusManager.Instance.SetCurrentFocusView(buttons[currentPosition]);
        }

    }
}
