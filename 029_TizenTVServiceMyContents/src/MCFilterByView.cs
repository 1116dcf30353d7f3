/*
 * Drives the footer's filter drop-down: RenderView fills its list option with filter labels from
 * MCGlobal, selects the last used filter and hooks the list's focus, key, click and (on touch or
 * mouse devices) visibility events. Focus moves are spoken through MCTts, with a longer
 * announcement on the first valid focus. A click records previous and current filter in MCGlobal,
 * then either just routes back for the same filter or fires "FilterChange" and navigates to a
 * content view chosen by the label's text. Back key, list hiding, "HidePopup" and
 * "RotationChanged" all leave through MCRouter.Back, and DestroyView undoes the subscriptions.
 */
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.Flux.SAF;
using Tizen.NUI.BaseComponents;
using Tizen.NUI;
namespace Tizen.TV.Service.MyContents
{
    using Log = Tizen.TV.Service.MyContents.MCLogger;

    public class MCFilterByView : IBaseView
    {
        /// <summary>
        /// Label array cached by RenderView; every handler indexes into it, so they rely on
        /// RenderView having run first.
        /// </summary>
        string[] filterByText;
        int filterByLength = 0;
        /// <summary>
        /// Text last sent to MCTts; overwritten on each focus change and click.
        /// </summary>
        string voiceText = "";
        /// <summary>
        /// Set to false after the first valid focus change and never set back to true in this
        /// class, so only that first announcement carries the filter and count prefix.
        /// </summary>
        bool firstEnter = true;

        public MCFilterByView()
        {
            // These subscriptions live from construction until DestroyView removes them,
            // independent of whether the list is shown.
            Flux.SAF.EventMediator.On("HidePopup", new Flux.SAF._EventHandler(onHidePopup));
            Flux.SAF.EventMediator.On("RotationChanged", new Flux.SAF._EventHandler(RotateChanged));
        }
        public void RenderView(ViewInfo viewInfo = null)
        {

            Log.E("RenderView");
            if (viewInfo == null)
            {
                Log.E("viewInfo is null");
                return;
            }
            JsonObject source = (JsonObject)viewInfo.navigateViewInfo.Parameter;

            // Labels are read twice from MCGlobal; the length comes from the second call, not from
            // the cached array.
            filterByText = MCGlobal.GetInstance().getFilterByText();
            filterByLength = MCGlobal.GetInstance().getFilterByText().Length;
            Log.E("filterByLength = " + filterByLength);
            ButtonDropDown filterButton = MCGlobal.GetInstance().MainViewInstance.GetFootView()?.GetFilterButton();
            if (filterButton != null)
            {
                // Set to the label count, so with four labels the value is 4.
                filterButton.ListOptionMaxWrapItemNum = filterByLength;

                List<ListOption.ItemData> dataList = new List<ListOption.ItemData>();

                for (int i = 0; i < filterByLength; i++)
                {
                    ListOption.ItemData itemData = new ListOption.ItemData()
                    {
                        MainText = filterByText[i]
                    };
                    dataList.Add(itemData);
                }

                // ResetData replaces whatever items the list held with one item per label, in
                // label order, so item index equals label index.
                filterButton.GetListOption()?.ResetData(dataList);

                var filterList = filterButton.GetListOption();
                if (filterList != null)
                {
                    filterList.Name = "filterList";
                    // Selection and focus both start on FilterByLastIndex, so the list opens on
                    // the filter currently in use.
                    filterList.SelectItemIndex = MCGlobal.GetInstance().FilterByLastIndex;
                    filterList.ListEvent += onOptionListEvent;
                    filterList.KeyEvent += onKeyPressedEvent;
                    filterList.ItemClickEvent += onItemClickEvent;
                    // VisibilityChanged is attached only on touch or mouse devices; every detach
                    // below is safe to run regardless, and DestroyView repeats the same condition.
                    if (MCGlobal.GetInstance().IsTouchSupport() ||
                        MCGlobal.GetInstance().IsMousePointingSupport())
                    {
                        filterList.VisibilityChanged += OptList_VisibilityChanged;
                    }
                }
                filterButton.ListOptionFocusedItemIndex = MCGlobal.GetInstance().FilterByLastIndex;
            }
        }

        private void OptList_VisibilityChanged(object sender, View.VisibilityChangedEventArgs e)
        {
            Log.E($"filter list vis : {e.Visibility}");
            // Only the transition to hidden routes back; becoming visible is ignored.
            if (!e.Visibility)
            {
                Log.E("route back");
                MCRouter.GetInstance().Back();
            }
        }

        public void ShowView(ViewInfo viewInfo = null)
        {
            Log.E("ShowView");
            MCGlobal.GetInstance().MainViewInstance.GetFootView()?.GetFilterButton()?.ShowListOption();

        }

        public void HideView(ViewInfo viewInfo = null)
        {
            Log.E("HideView!");
            MCGlobal.GetInstance().MainViewInstance.GetFootView()?.GetFilterButton()?.HideListOption();
        }

        public void DestroyView(ViewInfo viewInfo = null)
        {
            Log.E("DestroyView!");

            // The list is looked up again through MCGlobal rather than stored, so if the footer or
            // button is gone nothing is unregistered.
            ListOption filterList = MCGlobal.GetInstance().MainViewInstance.GetFootView()?.GetFilterButton()?.GetListOption();
            if (filterList != null)
            {
                Log.E("unregister list event!");
                filterList.ListEvent -= onOptionListEvent;
                filterList.KeyEvent -= onKeyPressedEvent;
                filterList.ItemClickEvent -= onItemClickEvent;

                if (MCGlobal.GetInstance().IsTouchSupport() ||
                    MCGlobal.GetInstance().IsMousePointingSupport())
                {
                    filterList.VisibilityChanged -= OptList_VisibilityChanged;
                }
            }

            Flux.SAF.EventMediator.Remove("HidePopup", new Flux.SAF._EventHandler(onHidePopup));
            Flux.SAF.EventMediator.Remove("RotationChanged", new Flux.SAF._EventHandler(RotateChanged));


        }

        private void onOptionListEvent(object sender, ListBase.ListEventArgs e)
        {
            Log.E($"OnOptionListEvent e.EventType = [{e.EventType}]");
            switch (e.EventType)
            {
                case ListBase.ListEventType.ListFocused:
                    {
                        // param[3] is the newly focused item index and param[1] the previous one,
                        // as the log shows.
                        Log.E($"OnOptionListEvent focus changed from item [{e.param[1]}] to item [{e.param[3]}]");
                        // Indices outside 0..filterByLength-1 would overrun filterByText, so such
                        // events speak nothing.
                        if (e.param[3] < 0 || e.param[3] >= filterByLength)
                        {
                            Log.E("invalid index, return");
                            return;
                        }
                        voiceText = filterByText[e.param[3]];

                        if (firstEnter)
                        {
                            // First announcement example: with four labels and focus on index 2,
                            // voiceText becomes the filter resource, "4", the items resource and
                            // the third label, joined by commas.
                            voiceText = $"{TextResources.TextResources.Resources.UID_FILTER}," +
                                $"{filterByLength}," +
                                $"{TextResources.TextResources.Resources.COM_TV_SID_ITEMS}," +
                                $"{voiceText}";
                            firstEnter = false;
                        }
                        Log.E($"voiceText is [{voiceText}]");
                        MCTts.Play(voiceText);
                    }
                    break;
                default:
                    break;
            }
        }

        private bool onKeyPressedEvent(object source, View.KeyEventArgs e)
        {
            Log.E($"e.KeyPressedName = [{e.Key.KeyPressedName}]");
            // Only "XF86Back" is acted on; the method still returns true for every key.
            if (e.Key.KeyPressedName.Equals("XF86Back"))
            {
                ListOption filterList = MCGlobal.GetInstance().MainViewInstance.GetFootView()?.GetFilterButton()?.GetListOption();
                if (filterList != null)
                {
                    if (MCGlobal.GetInstance().IsTouchSupport() ||
                        MCGlobal.GetInstance().IsMousePointingSupport())
                    {
                        Log.E("remove filterlist event when response return key");
                        filterList.VisibilityChanged -= OptList_VisibilityChanged;
                    }
                    MCRouter.GetInstance().Back();
                }
            }
            return true;
        }

        private void onItemClickEvent(object sender, ListBase.ItemClickEventArgs e)
        {
            int index = e.ItemIndex;
            string filterBy = filterByText[index];
            Log.I($"list item click index: {index}" + $"filterBy text: {filterBy}");

            if (MCGlobal.GetInstance().IsTouchSupport() ||
                MCGlobal.GetInstance().IsMousePointingSupport())
            {
                ListOption filterList = MCGlobal.GetInstance().MainViewInstance.GetFootView()?.GetFilterButton()?.GetListOption();
                if (filterList != null)
                {
                    Log.I("remove visbility event");
                    filterList.VisibilityChanged -= OptList_VisibilityChanged;
                }
            }

            // The previous filter is taken from FilterByLastIndex, which this method itself does
            // not change.
            MCGlobal.GetInstance().PrevoiusFilter = filterByText[MCGlobal.GetInstance().FilterByLastIndex];
            MCGlobal.GetInstance().CurrentFilter = filterByText[index];
            Log.I("MCGlobal.GetInstance().PrevoiusFilter:" + MCGlobal.GetInstance().PrevoiusFilter);
            Log.I("MCGlobal.GetInstance().CurrentFilter:" + MCGlobal.GetInstance().CurrentFilter);

            // Example: if FilterByLastIndex is 1 and item 1 is clicked, the popup is closed and
            // the choice spoken, but no "FilterChange" is triggered and no view is navigated to.
            if (MCGlobal.GetInstance().FilterByLastIndex == index)
            {
                Log.E("filter by Same index");

                MCRouter.GetInstance().Back();
                // "{0}" in the guide template is replaced by "label, filter-by resource, label";
                // if the template resource is null, voiceText is null.
                voiceText = TextResources.TextResources.Resources.COM_SID_POPUP_WIDGET_SELECT_GUIDE?.Replace("{0}", $"{filterBy}, {TextResources.TextResources.Resources.COM_SID_FILTER_BY}, {filterBy}");

                Log.E($"voiceText: {voiceText} & not request data, return");
                MCTts.Play(voiceText);
            }
            else
            {
                // Listeners get the new index before the router changes views.
                EventMediator.Trigger("FilterChange", index);

                if (index >= 0)
                {
                    ViewInfo viewInfo = new ViewInfo();
                    // These flags make the Navigate call below replace the history entry and
                    // destroy the view it leaves.
                    viewInfo.navigateViewInfo.IsReplaceHistory = true;
                    viewInfo.navigateViewInfo.IsDestroyView = true;
                    // Back runs before Navigate so the filter popup route is left first and the
                    // content view is opened from the main route.
                    MCRouter.GetInstance().Back();
                    string viewType = getViewType(index);
                    Log.E($"sortByLastIndex != channel, viewType = {viewType}");


                    // A sort index of 2 is kept only for "MCRecordContentView"; for any other
                    // target it is reset to 0 and the sort button text rebuilt as the sort-by
                    // resource, " : ", and the first sort label.
                    if (MCGlobal.GetInstance().SortByLastIndex == 2 && viewType != "MCRecordContentView")
                    {
                        MCGlobal.GetInstance().SortByLastIndex = 0;
                        string[] sortText = MCGlobal.GetInstance().getSortText();
                        if (MCGlobal.GetInstance().MainViewInstance.GetFootView()?.GetSortButton() != null)
                        {
                            Log.E("sortButton is not null");
                            MCGlobal.GetInstance().MainViewInstance.GetFootView().GetSortButton().Text = TextResources.TextResources.Resources.TV_SID_SORT_BY + " : " + sortText[0];
                        }
                    }
                    MCRouter.GetInstance().Navigate(viewType, viewInfo);
                }
             
                // The spoken text is built the same way as in the same-index branch.
                voiceText = TextResources.TextResources.Resources.COM_SID_POPUP_WIDGET_SELECT_GUIDE?.Replace("{0}", $"{filterBy}, {TextResources.TextResources.Resources.COM_SID_FILTER_BY}, {filterBy}");
                Log.E($"voiceText: {voiceText}");
                MCTts.Play(voiceText);
            }
        }

        /// <summary>
        /// Maps a label to a view name by comparing its text with localized resource strings, so
        /// the mapping follows the current language's labels; an index below 0 or a label that
        /// matches none of them gives "MCAllContentView".
        /// </summary>
        string getViewType(int index)
        {
            Log.I($"getViewType index: [{index}], filterByLength = [{filterByLength}] filterByText[index] = [{filterByText[index]}]");
            if (index < 0 || index > filterByLength)
                return "MCAllContentView";
            else if (filterByText[index] == TextResources.TextResources.Resources.COM_SID_VIDEOS)
                return "MCVideoContentView";
            else if (filterByText[index] == TextResources.TextResources.Resources.COM_SID_PHOTOS)
                return "MCPhotoContentView";
            else if (filterByText[index] == TextResources.TextResources.Resources.COM_TV_SID_MUSIC)
                return "MCMusicContentView";
            else if (filterByText[index] == TextResources.TextResources.Resources.COM_RECORDED_KR_CONTENT)
                return "MCRecordContentView";
            else if (filterByText[index] == TextResources.TextResources.Resources.TV_SID_CHI_HOME_CCJUL_DOCUMENT)
                return "MCWpsContentView";
            else return "MCAllContentView";
        }

        public void ResumeView(ViewInfo viewInfo = null)
        {

        }

        public void PauseView(ViewInfo viewInfo = null)
        {
        }
        void onHidePopup(object o)
        {
            Log.E(" clear the SAF DeactiveFocusedView, not set focus through SAF");
            // Clearing DeactiveFocusedView keeps SAF from restoring focus to a view when this
            // popup goes away.
            SAFFocusMgr.GetInstance().DeactiveFocusedView = null;
            // Detached before Back for the same reason as in the key handler: a later hide must
            // not route back again.
            detachVisibilityHandler();
            MCRouter.GetInstance().Back();
        }

        public void RotateChanged(object o)
        {
            Log.E("Rotate destroy list!");
            // On rotation the list is simply closed through the router rather than laid out again.
            detachVisibilityHandler();
            MCRouter.GetInstance().Back();
        }

        /// <summary>
        /// Shared by the popup and rotation handlers; detaching a handler that was never attached
        /// has no effect, so it runs without the touch or mouse check.
        /// </summary>
        private void detachVisibilityHandler()
        {
            ListOption filterList = MCGlobal.GetInstance().MainViewInstance.GetFootView()?.GetFilterButton()?.GetListOption();
            if (filterList != null)
            {
                filterList.VisibilityChanged -= OptList_VisibilityChanged;
            }
        }

    }
}
