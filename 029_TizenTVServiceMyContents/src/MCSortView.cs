/*
 * Drives the sort-by drop-down list of the footer's sort button. RenderView fills the list from
 * the global sort labels, dims the channel entry unless the last filter is the
 * recorded-while-watching-TV one, restores the last sort index and attaches list, key and click
 * handlers, plus a visibility handler on touch or pointer devices. ShowView and HideView only open
 * and close that list, and DestroyView detaches the handlers and the HidePopup and RotationChanged
 * subscriptions made in the constructor. A click closes the list and then does one of three
 * things: nothing more for the same index, a change-filter popup for the channel entry, or a
 * "SortChange" event with the new index, usually followed by speech. Paths that close the list
 * themselves first remove the visibility handler, which would otherwise route back a second time.
 */
using System;
using System.Text.Json.Nodes;
using Tizen.TV.Service.Flux.SAF;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using TextResources;
using Tizen.TV.FLUX.Component;
using System.Collections.Generic;
using static Tizen.TV.Service.MyContents.MCCommonDefine;

namespace Tizen.TV.Service.MyContents
{
    public class MCSortView : IBaseView
    {
        /// <summary>
        /// Labels from MCGlobal, indexed by list position; the click and focus handlers index into
        /// it directly, so they rely on RenderView having run with a non-null viewInfo.
        /// </summary>
        private string[] sortText;
        private int sortTextLength;
        /// <summary>
        /// True only for the channel slot when it was disabled; the focus handler uses it to add
        /// the disabled label to the spoken text.
        /// </summary>
        private bool[] dimIndex;
        private string voiceText = "";
        /// <summary>
        /// Makes the first focus event of this instance speak the list header and item count
        /// instead of the item; it is never set back to true.
        /// </summary>
        private bool firstEnter = true;
        public MCSortView()
        {
            MCLogger.E("[SortView!]");
            // Both subscriptions are removed again in DestroyView.
            EventMediator.On("HidePopup", onHidePopup);
            EventMediator.On("RotationChanged", RotateChanged);
        }

        public void RenderView(ViewInfo viewInfo = null)
        {
            MCLogger.E("[RenderView Sort  by view!]");
            if (viewInfo != null)
            {
                JsonObject param = (JsonObject)viewInfo.navigateViewInfo.Parameter;
                sortText = MCGlobal.GetInstance().getSortText();
                // The label count sizes the list, the wrap limit, dimIndex and the focus range
                // check below.
                sortTextLength = sortText.Length;
                MCLogger.E("sortTextLength = " + sortTextLength);
                ButtonDropDown sortButton = MCGlobal.GetInstance().MainViewInstance.GetFootView()?.GetSortButton();
                if (sortButton != null)
                {
                    sortButton.ListOptionMaxWrapItemNum = sortTextLength;

                    List<ListOption.ItemData> listOptionItems = new List<ListOption.ItemData>();
                    for (int i = 0; i < sortTextLength; i++)
                    {
                        ListOption.ItemData data = new ListOption.ItemData
                        {
                            MainText = sortText[i]
                        };
                        listOptionItems.Add(data);
                    }
                    (sortButton.GetListOption())?.ResetData(listOptionItems);

                    // Recreated on every render, so dimming from an earlier render does not carry
                    // over.
                    dimIndex = new bool[sortTextLength];
                    MCLogger.E("dimIndex = " + dimIndex);

                    //Sort by Channel is deactivated in source feed & path. There is no dimmed/disabled implementation in Fluxil. 
                    //So forcefully dim the channel property by using Normal Item property in featured content & path only

                    if (sortTextLength > 2)
                    {
                        // Only runs with more than two labels, where the CHANNELS index is
                        // expected to exist; the entry is disabled and marked dim for any filter
                        // except the recorded one, and explicitly enabled for that one.
                        if (MCGlobal.GetInstance().FilterByLastIndex != (int)ContentViewProtcol.FocusFilterType.FILTER_FAV_CH_RECORDED_WHILE_WATCH_TV)
                        {
                            sortButton.GetListOption()?.DisableItem((int)MCCommonDefine.SortByType.CHANNELS, true);
                            dimIndex[(int)SortByType.CHANNELS] = true;
                            MCLogger.E("make channel disable");
                        }
                        else
                        {
                            MCLogger.E("filter by is not record, make sortBy channel enable");
                            sortButton.GetListOption()?.DisableItem((int)MCCommonDefine.SortByType.CHANNELS, false);
                        }
                    }

                    ListOption listOption = sortButton.GetListOption();
                    if (listOption != null)
                    {
                        // Selection and focus both come from the last chosen sort index kept in
                        // MCGlobal.
                        listOption.SelectItemIndex = MCGlobal.GetInstance().SortByLastIndex;
                        listOption.ListEvent += onOptionListEvent;
                        listOption.KeyEvent += onKeyPressedEvent;
                        listOption.ItemClickEvent += onItemClickEvent;
                        // The visibility handler is attached only on touch or pointer devices;
                        // every removal below checks the same condition or removes it
                        // unconditionally, which is harmless for a handler never added.
                        if (MCGlobal.GetInstance().IsTouchSupport() || MCGlobal.GetInstance().IsMousePointingSupport())
                        {
                            listOption.VisibilityChanged += OptList_VisibilityChanged;
                        }
                    }
                    sortButton.ListOptionFocusedItemIndex = MCGlobal.GetInstance().SortByLastIndex;
                }
            }
            else
            {
                MCLogger.E("viewInfo is null");
            }
        }

        /// <summary>
        /// A hidden list means this view is done, so the router goes back; handlers that call Back
        /// themselves remove this handler first so Back is not called twice.
        /// </summary>
        private void OptList_VisibilityChanged(object sender, View.VisibilityChangedEventArgs e)
        {
            MCLogger.E($"sort list : {e.Visibility}");
            if (e.Visibility == false)
            {
                MCLogger.E("route back");
                MCRouter.GetInstance().Back();
            }
        }

        /// <summary>
        /// Does nothing when the footer or sort button is missing.
        /// </summary>
        public void ShowView(ViewInfo viewInfo = null)
        {
            MCLogger.E("[ShowView!]");
            ButtonDropDown sortButton = MCGlobal.GetInstance().MainViewInstance.GetFootView()?.GetSortButton();
            sortButton?.ShowListOption();
        }

        public void HideView(ViewInfo viewInfo = null)
        {
            MCLogger.E("HideView!");
            ButtonDropDown sortButton = MCGlobal.GetInstance().MainViewInstance.GetFootView()?.GetSortButton();
            sortButton?.HideListOption();
        }

        public void DestroyView(ViewInfo viewInfo = null)
        {
            MCLogger.E("DestroyView!");
            // Removes the same handlers RenderView attached, so a later render does not add
            // duplicates.
            ListOption listOption = MCGlobal.GetInstance().MainViewInstance.GetFootView()?.GetSortButton()?.GetListOption();
            if (listOption != null)
            {
                listOption.ListEvent -= onOptionListEvent;
                listOption.KeyEvent -= onKeyPressedEvent;
                listOption.ItemClickEvent -= onItemClickEvent;
                if (MCGlobal.GetInstance().IsTouchSupport() || MCGlobal.GetInstance().IsMousePointingSupport())
                {
                    listOption.VisibilityChanged -= OptList_VisibilityChanged;
                }
            }
            EventMediator.Remove("HidePopup", onHidePopup);
            EventMediator.Remove("RotationChanged", RotateChanged);
        }

        /// <summary>
        /// Only the back key is acted on, yet true is returned for every key.
        /// </summary>
        bool onKeyPressedEvent(object source, View.KeyEventArgs e)
        {
            MCLogger.E("[SortView.cs@OonKeyPressedEvent] e.KeyPressedName = " + e.Key.KeyPressedName);

            if (e.Key.KeyPressedName.Equals("XF86Back"))
            {
                ListOption listOption = MCGlobal.GetInstance().MainViewInstance.GetFootView()?.GetSortButton()?.GetListOption();
                if (listOption != null)
                {
                    // Detaches the visibility handler before Back, so the list hiding during Back
                    // does not trigger OptList_VisibilityChanged and a second Back.
                    if (MCGlobal.GetInstance().IsTouchSupport() || MCGlobal.GetInstance().IsMousePointingSupport())
                    {
                        MCLogger.E("remove sortlist event when response return key");
                        listOption.VisibilityChanged -= OptList_VisibilityChanged;
                    }
                    MCRouter.GetInstance().Back();
                }
            }
            return true;
        }

        void onItemClickEvent(object sender, ListBase.ItemClickEventArgs e)
        {
            int index = e.ItemIndex;
            // The clicked index is used directly as a label index.
            string text = sortText[index];
            MCLogger.E("Sort view click index: " + index + "focus text: " + text);

            if (MCGlobal.GetInstance().IsTouchSupport() || MCGlobal.GetInstance().IsMousePointingSupport())
            {
                ListOption listOption = MCGlobal.GetInstance().MainViewInstance.GetFootView()?.GetSortButton()?.GetListOption();
                if (listOption != null)
                {
                    MCLogger.I("remove sort visbility event");
                    listOption.VisibilityChanged -= OptList_VisibilityChanged;
                }
            }

            // The KPI value is "date" only when the label equals the date resource; every other
            // choice, the channel one included, is logged as "Title".
            string sortBy;
            if ((!string.IsNullOrEmpty(text)) && text.Equals(TextResources.TextResources.Resources.COM_SID_DATE))
                sortBy = "date";
            else
                sortBy = "Title";
            JsonObject jsonObject = new JsonObject();
            jsonObject["ss"] = sortBy;
            jsonObject["depth"] = MCGlobal.GetInstance().GetPathStackDepth().ToString();
            jsonObject["dv"] = MCGlobal.GetInstance().getDeviceTypeString(MCLaunchParamters.GetInstance().DeviceType);
            MCKpiLogger.AddEventLog(MCKpiConstants.SELECT_SORT, jsonObject);

            // Picking the current index only closes the list. Speech follows when the filter is
            // the recorded one or the current sort is not channel; with any other filter and
            // channel as the current sort it stays silent.
            if (MCGlobal.GetInstance().SortByLastIndex == index)
            {
                MCLogger.E(" Sort View, same index");
                MCRouter.GetInstance().Back();
                if (MCGlobal.GetInstance().FilterByLastIndex == (int)ContentViewProtcol.FocusFilterType.FILTER_FAV_CH_RECORDED_WHILE_WATCH_TV ||
                    (MCGlobal.GetInstance().FilterByLastIndex != (int)ContentViewProtcol.FocusFilterType.FILTER_FAV_CH_RECORDED_WHILE_WATCH_TV
                        && MCGlobal.GetInstance().SortByLastIndex != (int)ContentViewProtcol.FocusSortType.SORT_CHANNEL))
                {
                    voiceText = TextResources.TextResources.Resources.COM_SID_POPUP_WIDGET_SELECT_GUIDE?.Replace("{0}", text + ", " + TextResources.TextResources.Resources.TV_SID_SORT_BY + ", " + text);
                    MCLogger.E("[SortView.cs@OnOptionListKeyPressed] voiceText: " + voiceText + " & not request data, return");
                    MCTts.Play(voiceText, false);
                }
                return;
            }

            // With any filter but the recorded one, channel sorting is not applied: the channel
            // index opens a popup asking to change the filter, and the other indices send
            // SortChange only if a content view exists.
            if (MCGlobal.GetInstance().FilterByLastIndex != (int)ContentViewProtcol.FocusFilterType.FILTER_FAV_CH_RECORDED_WHILE_WATCH_TV)
            {
                MCLogger.E("filterByLastIndex: " + MCGlobal.GetInstance().FilterByLastIndex + "focusIndex:" + index);
                MCRouter.GetInstance().Back();
                if (index == (int)ContentViewProtcol.FocusSortType.SORT_CHANNEL)
                {
                    MCLogger.E("focusIndex == channel, show popup info");
                    JsonObject param = new JsonObject();
                    param["msgBoxType"] = (int)(MCCommonDefine.SortPopupType.CHANGE_FILTER_TO_CH);
                    PopupController.ShowPopup(MCCommonDefine.PopupType.MessageBox, null, param);
                }
                else
                {
                    MCLogger.E("focusIndex != channel && filterByLastIndex = " + MCGlobal.GetInstance().FilterByLastIndex);
                    if (MCGlobal.GetInstance().MainViewInstance.GetContentView() != null)
                    {
                        EventMediator.Trigger("SortChange", index);
                    }
                    else
                        MCLogger.E("onOptionListKeyPressed focus != 4 getContentView is null error");
                }
            }
            else
            {
                MCLogger.E("filterByLastIndex = " + MCGlobal.GetInstance().FilterByLastIndex + "focusIndex = " + index);
                // With the recorded filter every index, the channel one included, is sent as
                // SortChange.
                MCRouter.GetInstance().Back();
                {
                    EventMediator.Trigger("SortChange", index);
                }
                MCLogger.E("trigger sort change end");
            }
            // The channel choice that opened the popup is not announced.
            if ((MCGlobal.GetInstance().FilterByLastIndex != (int)ContentViewProtcol.FocusFilterType.FILTER_FAV_CH_RECORDED_WHILE_WATCH_TV) && (index == (int)ContentViewProtcol.FocusSortType.SORT_CHANNEL))
            {
                MCLogger.E("not play voiceText");
                return;
            }
            // The guide template's "{0}" is replaced with "label, sort-by label, label"; if the
            // template is null, voiceText becomes null.
            voiceText = TextResources.TextResources.Resources.COM_SID_POPUP_WIDGET_SELECT_GUIDE?.Replace("{0}", text + ", " + TextResources.TextResources.Resources.TV_SID_SORT_BY + ", " + text);
            MCLogger.E("voiceText: " + voiceText + " & not request data, return");
            MCTts.Play(voiceText, false);

        }

        private void onOptionListEvent(object o, ListBase.ListEventArgs e)
        {
            MCLogger.E("OnOptionListEvent e.EventType = " + e.EventType);
            // isEnable actually holds the dimmed flag of the focused item.
            bool isEnable = false;

            switch (e.EventType)
            {
                case ListBase.ListEventType.ItemFocused:
                    // param[1] is the item losing focus and param[3] the item gaining it, as the
                    // log text shows.
                    MCLogger.E("OnOptionListEvent focus changed from item " + e.param[1] + " to item " + e.param[3]);

                    // The range check guards both sortText and dimIndex against an out-of-range
                    // focus index.
                    if ((e.param[3] >= 0) && (e.param[3] < sortTextLength))
                    {
                        isEnable = dimIndex[e.param[3]];
                        if (isEnable)
                        {
                            voiceText = sortText[e.param[3]] + "," + TextResources.TextResources.Resources.TV_SID_DISABLED;
                        }
                        else
                        {
                            voiceText = sortText[e.param[3]];
                        }
                        // On the first focus the header text replaces the item text, so a dimmed
                        // first item is not announced as disabled.
                        if (firstEnter)
                        {
                            voiceText = TextResources.TextResources.Resources.COM_SID_SORT + "," + sortTextLength + "," + TextResources.TextResources.Resources.COM_TV_SID_ITEMS + "," + sortText[e.param[3]];
                            firstEnter = false;
                        }
                        MCLogger.E("voiceText" + voiceText);
                        MCTts.Play(voiceText, false);
                    }
                    break;
                default:
                    break;
            }
        }

        public void ResumeView(ViewInfo viewInfo = null)
        {

        }

        public void PauseView(ViewInfo viewInfo = null)
        {

        }

        /// <summary>
        /// Clears SAF's deactivated focused view so focus is not set back through SAF, then closes
        /// the list without the visibility handler calling Back again.
        /// </summary>
        private void onHidePopup(object o)
        {
            MCLogger.E(" clear the SAF DeactiveFocusedView, not set focus through SAF");
            SAFFocusMgr.GetInstance().DeactiveFocusedView = (Tizen.TV.FLUX.FluxView)null;
            detachVisibilityHandler();
            MCRouter.GetInstance().Back();
        }

        //dynamic to add separate function to handle rotation. This is required of sort-by popup was opened and after that screen orientation is changed.
        //sort-by popup need to be closed in such condition. but EventMediator event triggers are not done properly in these situation.
        public void RotateChanged(object o)
        {
            // The visibility handler is removed before Back for the same reason as in onHidePopup.
            MCLogger.E("Rotate destroy list!");
            detachVisibilityHandler();
            MCRouter.GetInstance().Back();
        }

        /// <summary>
        /// Shared by onHidePopup and RotateChanged; removal runs regardless of touch or pointer
        /// support.
        /// </summary>
        private void detachVisibilityHandler()
        {
            ListOption listOption = MCGlobal.GetInstance().MainViewInstance.GetFootView()?.GetSortButton()?.GetListOption();
            if (listOption != null)
            {
                listOption.VisibilityChanged -= OptList_VisibilityChanged;
            }
        }
    }
}
