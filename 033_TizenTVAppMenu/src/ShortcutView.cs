/*
 * Drives the accessibility shortcut popup: a two-button popup over a list of tiles that can be
 * toggled, opened into an option sublist, or used to launch this app's advanced menu. Selection
 * first reports the tile's menu ID, then takes one of those paths, refreshes the data and speaks
 * the result when TTS is on. subList and overSubListComponent are created together in
 * RequestShowSubList and torn down together in RequestHideSubList. RequestLaunchMenu and
 * launchMenuArgs are set in SelectItem and consumed only when the popup later reports itself
 * hidden. CreateViews subscribes to popup visibility and OnDestroy unsubscribes.
 */
using System.Collections.Generic;
using System.Linq;
using SDK = Tizen;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Component = Tizen.TV.FLUX.Component.Component;
using Tizen.TV.Service.ViewPlugin.Common;
using Tizen.TV.UIFW.UIConfig;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

using Tizen.System;

using Component_Popup = Tizen.TV.FLUX.Component.PopupBase;

namespace Tizen.TV.App.Menu
{
    internal class ShortcutView : ShortcutViewBase
    {
        /// <summary>
        /// At most one sublist exists at a time; RequestShowSubList disposes any previous instance
        /// before building a new one, and RequestHideSubList nulls it after disposal.
        /// </summary>
        private SubList subList;

        // Over subList component over popup
        private Tizen.TV.FLUX.Component.Component overSubListComponent;

        /// <summary>
        /// Set true once a sublist is shown and false when it is hidden.
        /// </summary>
        private bool showSubListFlag = false;
        /// <summary>
        /// Pending-launch marker set by SelectItem for Application tiles whose settings UI belongs
        /// to this package; the launch itself waits until the popup becomes invisible.
        /// </summary>
        private bool RequestLaunchMenu = false;
        private Dictionary<string, string> launchMenuArgs;

        protected override int customHeight
        {
            get
            {
                // Fixed custom height of 75 units, overriding the base view's value.
                return 75;
            }
        }

        public override void CreateViews(Tizen.TV.FLUX.Component.Layout parent)
        {
            base.CreateViews(parent);
            // The visibility handler performs any deferred menu launch, so it must be attached
            // after the base has created the popup.
            popup.VisibilityChanged += OnPopupVisibilityChanged;
        }

        public override void OnDestroy()
        {
            // Detached before base teardown, mirroring the subscription made in CreateViews.
            popup.VisibilityChanged -= OnPopupVisibilityChanged;
            base.OnDestroy();
        }

        private void OnPopupVisibilityChanged(object sender, View.VisibilityChangedEventArgs e)
        {
            // Only hide transitions matter: when a launch is pending it fires once, and both
            // fields are cleared so a later hide does not launch again.
            if (e.Visibility == false)
            {
                if (RequestLaunchMenu == true)
                {
                    DeepLinkUtil.LaunchApp(CommonData.PackageName, launchMenuArgs, null, true);
                    RequestLaunchMenu = false;
                    launchMenuArgs = null;
                }
            }
        }

        protected override void SetPopupAttributes()
        {
            popup.Name = "AccessibilityPopup";
            // Button 0 is Edit and button 1 is Close; their texts are filled in by OnUpdate and
            // their indices are checked in Popup_ButtonEvent.
            popup.ButtonCount = 2;
        }

        public override void OnUpdate()
        {
            popup.TitleText = TextResourceHelper.GetText(MessageType.AccessibilityTitle);
            popup.SetButtonText(0, TextResourceHelper.GetText(TextType.Edit));
            popup.SetButtonText(1, TextResourceHelper.GetText(TextType.Close));
        }

        public void CheckItemForToggle(NSTileViewModel model)
        {
            // A null model also passes this check, because null differs from the empty string, so
            // the send then receives a null ID.
            if (model?.MenuID != "")
            {
                TreeSortUtil.SendSelectedItemToCAF(model?.MenuID);
            }

            // Option-list tiles do not toggle; an enabled one opens the sublist of the
            // "acc_audio-description" tile, whatever model was passed in.
            if (model?.UIJson?.SelectStyle == TileSelectStyle.PopupOptionlist ||
                model?.UIJson?.SelectStyle == TileSelectStyle.PopupIconOptionlist)
            {
                if (model?.UIJson?.Enable == true)
                {
                    Position position = FindTilePosition("acc_audio-description");
                    RequestShowSubList(position.Group, position.Item, true);
                    return;
                }
            }

            // For an enabled tile, the reget flag is cleared for every ID except auto-sort and
            // accessibility-setting, and the full refresh runs for every ID except
            // accessibility-setting.
            if (model?.UIJson?.Enable == true)
            {
                if (model?.MenuID != "acc_auto-sort-by-frequency")
                {
                    if (model?.MenuID != "acc_accessibility-setting")
                    {
                        TreeSortUtil.SetNeedRegetAccListFlag(false);
                    }
                }

                if (model?.MenuID != "acc_accessibility-setting")
                {
                    UpdateAll(ShortcutUpdateType.Accessibility);
                }
            }
        }

        protected override void Popup_ButtonEvent(object sender, Component_Popup.ButtonEventArgs e)
        {
            // The base handler runs first. Click events only add TTS feedback, reading the button
            // label followed by the localized word for button.
            base.Popup_ButtonEvent(sender, e);
            if (e.EventType == Component_Popup.EventTypes.Click)
            {
                if (CommonFlag.TTSSupportFlag == true)
                {
                    if (e.ButtonIndex == 0)
                    {
                        string ttsString = TextResourceHelper.GetText(TextType.Edit) + "," +
                                           TextResourceHelper.GetText(TextType.Button);
                        TTSPlay(ttsString);
                    }
                    else if (e.ButtonIndex == 1)
                    {
                        string ttsString = TextResourceHelper.GetText(TextType.Close) + "," +
                                           TextResourceHelper.GetText(TextType.Button);
                        TTSPlay(ttsString);
                    }
                }
            }
            else if (e.EventType == Component_Popup.EventTypes.Unfocusable)
            {
                // On an Unfocusable event, button 0 switches the popup and button 1 hides the
                // whole window.
                if (e.ButtonIndex == 0)
                {
                    SwitchPopup(true);
                }
                else if (e.ButtonIndex == 1)
                {
                    CurrentState.SetWindowVisible(false, true);
                }
            }
        }

        protected override void OnListEvent(object sender, FLUX.Component.Extension.NList.ListEventArgs e)
        {
            base.OnListEvent(sender, e);

            switch (e.EventType)
            {
                case Tizen.TV.FLUX.Component.Extension.NList.ListEventType.Blur:
                    {
                        // Losing list focus closes an open sublist through its OnHide callback,
                        // which also restores list focus.
                        if (subList != null)
                        {
                            subList.OnHide?.Invoke();
                        }
                        break;
                    }
                case Tizen.TV.FLUX.Component.Extension.NList.ListEventType.Focus:
                    {
                        if (CommonFlag.TTSSupportFlag == true)
                        {
                            // param[0] and param[1] are the group and item indices of the newly
                            // focused tile.
                            NSTileViewModel tile = shortcutBridge.GetItemData(e.param[0], e.param[1]);
                            string ttsString = "";
                            // The spoken text is "name, value", with ", " and the disabled text
                            // appended when the tile is not enabled; nothing is spoken when the
                            // tile lookup returns null.
                            if (tile != null)
                            {
                                ttsString += tile.Tile.UIData.strDisplayName;
                                ttsString += ", ";
                                ttsString += tile.Tile.UIData.strItemDisplayValue;
                                if (tile.Tile.UIData.bEnable == false)
                                {
                                    ttsString += ", ";
                                    ttsString += TextResourceHelper.GetText(TextType.Disabled);
                                }
                                TTSPlay(ttsString);
                            }
                        }
                        break;
                    }
            }
            FSLogger.InfoC("accessibility_ListEvent End!");
        }

        protected override bool SelectItem(int groupIndex, int itemIndex)
        {
            // Steps: report the ID, open a sublist for enabled option-list tiles (returning its
            // result), record a deferred launch for this app's own settings UI, then hide the
            // popup or deselect the item, and finally toggle, refresh and speak.
            NSTileViewModel model = shortcutBridge.GetItemData(groupIndex, itemIndex);

            if (model?.MenuID != "")
            {
                TreeSortUtil.SendSelectedItemToCAF(model?.MenuID);
            }

            if (model?.UIJson?.SelectStyle == TileSelectStyle.PopupOptionlist ||
                model?.UIJson?.SelectStyle == TileSelectStyle.PopupIconOptionlist)
            {
                if (model?.UIJson?.Enable == true)
                {
                    return RequestShowSubList(groupIndex, itemIndex, true);
                }
            }

            if (model?.UIJson?.SelectStyle == TileSelectStyle.Application)
            {
                string uiName = "";
                // uiName starts empty, so when the provider supplies no name the package
                // comparison fails and no launch is queued.
                Singleton<DataProvider>.GetInstance().GetItemSettingsUIName(model.MenuID, ref uiName);
                if (uiName == CommonData.PackageName) // this is AdvanceAccessibiliy menu case
                {
                    RequestLaunchMenu = true;
                    launchMenuArgs = Singleton<DataProvider>.GetInstance().GetItemSettingsUIArgsList(model.MenuID);
                }
            }

            // Hiding the popup is what triggers OnPopupVisibilityChanged and the actual launch;
            // otherwise the tile's view is only told it is no longer selected.
            if (RequestLaunchMenu == true)
            {
                popup.Hide();
            }
            else
            {
                (shortcutList.GetLoadedItemView(groupIndex, itemIndex) as ComponentWrapper)?.Onselected(false);
            }

            if (model?.UIJson?.Enable == true)
            {
                if (model?.MenuID != "acc_auto-sort-by-frequency")
                {
                    if (model?.MenuID != "acc_accessibility-setting")
                    {
                        TreeSortUtil.SetNeedRegetAccListFlag(false);
                    }
                }

                if (model?.MenuID != "acc_accessibility-setting")
                {
                    UpdateAll(ShortcutUpdateType.Accessibility);
                    if (CommonFlag.TTSSupportFlag == true)
                    {
                        // The tile is looked up again after UpdateAll so TTS reads the refreshed
                        // value rather than the pre-toggle one; only acc_picture-off prefixes its
                        // display name.
                        NSTileViewModel updatedModel =
                            GetDataList().Find(x => (x.MenuID == model.MenuID));
                        string ttsString = "";
                        if (model.MenuID == "acc_picture-off")
                        {
                            ttsString += updatedModel?.Tile?.UIData?.strDisplayName;
                            ttsString += ", ";
                        }

                        ttsString += updatedModel?.Tile?.UIData?.strItemDisplayValue;
                        TTSPlay(ttsString);
                    }
                }
            }

            // Every path that reaches this point reports success, including disabled tiles where
            // nothing changed.
            return true;
        }

        private bool RequestShowSubList(int groupIndex, int itemIndex, bool withAni)
        {
            FSLogger.InfoC("ShowMenu. groupIndex: %d1, itemIndex: %d2", groupIndex, itemIndex);
            // Any sublist still open is disposed first, so repeated requests never stack
            // instances.
            if (subList != null)
            {
                subList.Dispose();
                subList = null;
            }

            ComponentWrapper itemView = null;
            itemView = shortcutList.GetLoadedItemView(groupIndex, itemIndex) as ComponentWrapper;

            // A tile whose view is not loaded cannot anchor the sublist, so false is returned and
            // nothing is shown.
            if (itemView == null)
            {
                FSLogger.ErrorC("itemView is null");
                return false;
            }

            var subListDatas = Singleton<DataManager>.GetInstance().GetSubListItemDatas(
                shortcutBridge.GetItemData(groupIndex, itemIndex).MenuID);
            // Missing or empty sublist data returns true without showing anything.
            if (subListDatas == null || subListDatas?.Count == 0)
            {
                FSLogger.ErrorC("subListDatas is null or no item");
                return true;
            }

            var subListSpaceHeight = 0;

            // The spacing grows with the entry count (1→17, 2→27, 3→37), and four or more entries
            // all use 39.
            switch (subListDatas.Count)
            {
                case 1:
                    subListSpaceHeight = 17;
                    break;
                case 2:
                    subListSpaceHeight = 27;
                    break;
                case 3:
                    subListSpaceHeight = 37;
                    break;
                default:
                    subListSpaceHeight = 39;
                    break;
            }

            int maxHeight = 104;

            // This is the ceiling of the tile's screen Y divided by 8. For example, Y=500 gives
            // 62+1=63; with three entries 63+37=100 stays below 104, so the sublist opens
            // downward. Y=600 gives 75+37=112, so it opens upward.
            int overSubListItemCount = (int)(itemView?.ScreenPosition.Y / 8) +
                                       ((itemView?.ScreenPosition.Y % 8) > 0 ? 1 : 0);
            var direction = GUIConfig.VerticalDirection.Down;
            if (overSubListItemCount + subListSpaceHeight < maxHeight)
            {
                direction = GUIConfig.VerticalDirection.Down;
            }
            else
            {
                direction = GUIConfig.VerticalDirection.Up;
            }

            // A 50×85-unit overlay is added to the popup under the sublist; its touch handler
            // closes the sublist on a short tap, and it is pinned to the left or right edge to
            // follow the UI direction.
            overSubListComponent = new Tizen.TV.FLUX.Component.Component()
            {
                UnitSizeWidth = 50,
                UnitSizeHeight = 85
            };

            overSubListComponent.TouchEvent += OnSubListComponentTouchEvent;
            if (CurrentState.CurrentUIDirection == UIDirection.LeftToRight)
            {
                overSubListComponent.ParentOrigin = ParentOrigin.CenterLeft;
                overSubListComponent.PivotPoint = Tizen.NUI.ParentOrigin.CenterLeft;
            }
            else
            {
                overSubListComponent.ParentOrigin = ParentOrigin.CenterRight;
                overSubListComponent.PivotPoint = Tizen.NUI.ParentOrigin.CenterRight;
            }

            overSubListComponent.InputEnabler["Hover"] = true;
            overSubListComponent.InputEnabler["Touch"] = true;
            overSubListComponent.InputEnabler["Tap"] = true;
            overSubListComponent.PositionUsesPivotPoint = true;
            popup.Add(overSubListComponent);

            int focusGroupIndex, focusItemIndex;
            // The focused indices are captured before the sublist takes focus; both closures use
            // them, to restore list focus and to read the parent tile ID when a value is chosen.
            shortcutList.GetFocusedItemIndex(out focusGroupIndex, out focusItemIndex);
            subList = new SubList(subListDatas, itemView, direction, subListSpaceHeight, 9,
                shortcutBridge.GetItemData(groupIndex, itemIndex))
            {
                OnHide = () =>
                {
                    FocusManager.Instance.SetCurrentFocusView(shortcutList);
                    shortcutList.SetFocusTo(focusGroupIndex, focusItemIndex);

                    RequestHideSubList();
                },
                OnKeyProcessed = OnSubListKeyEvent,
                OnItemClicked = (clickIndex, preview, reset) =>
                {
                    // A chosen entry sends SetSubListValue with the entry's ID, value, preview
                    // flag and the parent tile's ID; a reset request also refreshes every
                    // accessibility tile.
                    FSLogger.InfoC("SetItemValue %s1 => %s2", subListDatas[clickIndex].menuID,
                        subListDatas[clickIndex].value);
                    string itemID = shortcutBridge.GetItemData(focusGroupIndex, focusItemIndex).MenuID;
                    Singleton<DataEventHandler>.GetInstance().SendDataEvent(DataEvent.SetSubListValue,
                        subListDatas[clickIndex].menuID, subListDatas[clickIndex].value, preview, itemID);

                    if (reset == true)
                    {
                        UpdateAll(ShortcutUpdateType.Accessibility);
                    }
                }
            };

            (subList as SubList).ShowSubList(withAni);
            showSubListFlag = true;

            // The entry matching the tile's current value is selected. When no entry matches, -1
            // goes to TrySetSelect and focus falls back to the first entry.
            int selectIndex = subListDatas.ToList().FindIndex(x =>
                x.value == shortcutBridge.GetItemData(groupIndex, itemIndex).UIJson.Value);
            (subList as SubList).TrySetSelect(selectIndex);

            if (selectIndex < 0)
            {
                selectIndex = 0;
            }

            (subList as SubList).TrySetFocus(selectIndex);
            FSLogger.InfoC("RequestShowSubList End!");
            return true;
        }

        private void RequestHideSubList()
        {
            FSLogger.InfoC("RequestHideSubList Start!");
            // Does nothing when no sublist exists. The touch handler is removed before the overlay
            // is disposed, and the overlay field is assumed set whenever subList is.
            if (subList != null)
            {
                showSubListFlag = false;
                subList.HideSubList(false);
                subList.Dispose();
                overSubListComponent.TouchEvent -= OnSubListComponentTouchEvent;
                EraseUtil.DisposeAndEraseComponent(ref overSubListComponent);
                subList = null;
            }

            FSLogger.InfoC("RequestHideSubList End!");
        }

        private void OnSubListKeyEvent(string key)
        {
            // Back and Return both close the sublist through OnHide, so list focus is restored
            // before teardown.
            if (key == "XF86Back" ||
                key == "Return")
            {
                (subList as SubList).OnHide();
                return;
            }
        }

        private bool OnSubListComponentTouchEvent(object source, View.TouchEventArgs e)
        {
            // Only the primary button counts. Its press time is stored on Down, and on Up a press
            // shorter than the long-press threshold closes the sublist and refocuses the list.
            if (e.Touch.GetMouseButton(0) == MouseButton.Primary)
            {
                if (e.Touch.GetState(0) == Tizen.NUI.PointStateType.Down)
                {
                    PrimaryTouchDownTime = e.Touch.GetTime();
                }
                else if (e.Touch.GetState(0) == Tizen.NUI.PointStateType.Up)
                {
                    if (e.Touch.GetTime() - PrimaryTouchDownTime < GUIConfig.longPressedTime)
                    {
                        int focusGroupIndex, focusItemIndex;
                        shortcutList.GetFocusedItemIndex(out focusGroupIndex, out focusItemIndex);
                        FocusManager.Instance.SetCurrentFocusView(shortcutList);
                        shortcutList.SetFocusTo(focusGroupIndex, focusItemIndex);
                        RequestHideSubList();
                        return true;
                    }
                }
            }

            // Every touch on the overlay is reported as handled, long presses included.
            return true;
        }
    }
}
