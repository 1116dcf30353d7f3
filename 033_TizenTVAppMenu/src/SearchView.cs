/*
 * Runs a search page built on MenuNListViewBase: a search input field above a result list, plus a
 * hint text box that replaces the list when the result type is HintText. The view registers itself
 * with the SearchController singleton when created and unregisters on destroy. The controller's
 * CurrentSearchViewType, focus state, input panel state and SearchResultFocusable flag are the
 * state shared by HandleSearchType, the key handlers and the focus methods. Each bridge data reset
 * re-runs HandleSearchType first, so list styling and hint visibility match the result type, and
 * remembered focus indices decide when spoken guides include a group header.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Binding;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Component = Tizen.TV.FLUX.Component.Component;
using NComponent = Tizen.TV.FLUX.Component;
using Tizen.TV.FLUX.Component.Extension;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.ViewPlugin.Common;

namespace Tizen.TV.App.Menu
{
    class SearchView : MenuNListViewBase
    {
        private NComponent.Layout searchArea;
        private ComponentWrapper searchInuptField;
        private NComponent.Layout hintTextArea;
        private SettingTextBox hintTextBox;
        /// <summary>
        /// Holds only the input field or the result list, as recorded by SearchViewFocusChanged,
        /// and is cleared in OnDestroy; while null, the overriding SetFocus moves no focus.
        /// </summary>
        private Component currentFocusComponent;
        /// <summary>
        /// Last focused group, and item below it; -1 means none. They are copied from the current
        /// indices after the base class handles a FocusChanged list event, and reset to -1 on list
        /// data reset or a search type change. ReadFocusedItemVoiceGuide speaks the group header
        /// whenever the stored group differs from currentFocusGroupIndex, so -1 forces the header.
        /// </summary>
        private int preFocusGroupIndex = -1;
        private int preFocusItemIndex = -1;

        public SearchView(SettingListViewModel vm) : base(vm)
        {

        }

        public override void OnPageShowAnimationFinished()
        {
            // For hint text and recent lists the input panel is shown and the base show handling
            // is replaced by SkipShowRISAnimation; any other type, such as SearchResult, goes
            // through the base class.
            if (Singleton<SearchController>.GetInstance().CurrentSearchViewType == SearchResultType.HintText
                || Singleton<SearchController>.GetInstance().CurrentSearchViewType == SearchResultType.Recent)
            {
                Singleton<SearchController>.GetInstance().ShowInputPanel(true);
                SkipShowRISAnimation();
            }
            else
            {
                base.OnPageShowAnimationFinished();
            }
        }

        public override void CreateViews(object parent)
        {
            // Order matters: the input field must exist before it becomes TopFocusableView, and
            // the list must exist before its UpFocusableView can point back at the field.
            base.CreateViews(parent);
            CreateSearchArea();
            CreateHintTextArea();
            TopFocusableView = searchInuptField;
            CreateMenuItemList();
            menuItemList.UpFocusableView = searchInuptField;
            menuItemList.Name = "SearchResultList";
            contentArea.UpdateLayout();
            Singleton<SearchController>.GetInstance().RegisterSearchResultView(this);
            // FocusManager.Instance is shared, so this handler is removed again in OnDestroy.
            FocusManager.Instance.FocusChanged += this.SearchViewFocusChanged;

            //handle searching view after vm and view created
            if (viewModel is SearchResultViewModel)
            {
                HandleSearchType((viewModel as SearchResultViewModel).searchResultType);
            }
        }

        public override void OnDestroy()
        {
            FSLogger.Info("OnDestroy");

            //first exit search mode
            Singleton<SearchController>.GetInstance().ExitSearchMode();
            FocusManager.Instance.FocusChanged -= this.SearchViewFocusChanged;
            currentFocusComponent = null;

            Singleton<SearchController>.GetInstance().UnRegisterSearchResultView();

            // The input field is unbound from its tile view model before it is disposed.
            searchInuptField.UnBindData();
            EraseUtil.DisposeAndEraseComponent(ref searchInuptField);
            EraseUtil.DisposeAndEraseLayout(ref searchArea);
            EraseUtil.DisposeAndEraseComponent(ref hintTextBox);
            EraseUtil.DisposeAndEraseLayout(ref hintTextArea);
            base.OnDestroy();
        }

        protected override void ProcessEmptyInitialData()
        {
            //No need for searching
        }

        /// <summary>
        /// Ignores all three arguments and returns true even when no component has been recorded
        /// and focus is left where it is.
        /// </summary>
        public override bool SetFocus(bool defaultFocus, NSTile curr, bool click)
        {
            CommonLogger.Start();
            if (this.currentFocusComponent != null)
            {
                FSLogger.InfoC("Current Component : %s1", this.currentFocusComponent.Name);
                FocusManager.Instance.SetCurrentFocusView(this.currentFocusComponent);
            }
            return true;
        }

        public override void OnShow(bool withAni)
        {
            base.OnShow(withAni);
            searchInuptField.OnShow();
        }

        public override void OnHide()
        {
            base.OnHide();
            searchInuptField.OnHide();
            // Hiding only pauses search mode in the controller; exiting it is done in OnDestroy.
            Singleton<SearchController>.GetInstance().PauseSearchMode();
        }

        public override void OnNotify(PageViewModelEventArgs args)
        {
            // While the page is hidden, a full notify is not processed; only a finished diff is
            // applied, through the bridge reset, so the data stays current without a layout pass.
            // An empty result is the page's no-result state: the page stays and shows its hint text.
            bool noResult = args.Type == PageEventArgs.PageEventType.ViewModelDiffFinished && (viewModel as SearchResultViewModel).searchResultType == SearchResultType.HintText;
            // Example: page shown, a ViewModelDiffFinished arrives while the view model's type is
            // HintText. noResult is true, so the base is skipped, loading is hidden and the bridge
            // reset re-applies HandleSearchType, which hides the list and shows the hint. With the
            // page hidden, any event other than ViewModelDiffFinished is dropped.
            if (isPageShowFlag && !noResult)
            {
                base.OnNotify(args);
            }
            else
            {
                //if not page show, will not update layout
                if (args.Type == PageEventArgs.PageEventType.ViewModelDiffFinished)
                {
                    // The loading indicator is hidden only for a shown page; a hidden page just
                    // gets the bridge reset.
                    if (isPageShowFlag)
                    {
                        RequestHideLoading();
                    }
                    NotifyBridgeDataReset();
                }
            }
        }

        protected override void NotifyBridgeDataReset()
        {
            //item with image may affect the list layout,so we recalculate what layout need to be recover
            if (viewModel != null)
            {
                HandleSearchType((viewModel as SearchResultViewModel).searchResultType);
            }
            base.NotifyBridgeDataReset();
        }

        private void CreateSearchArea()
        {
            searchArea = new NComponent.Layout(LayoutTypes.LinearVertical);
            searchArea.UnitCornerRadius = 4;
            // The area spans the standard panel width with a height of 10 units and goes into
            // listArea, so it sits above the list.
            searchArea.UnitSize = new UnitSize(CommonUIData.StandardPanelWidth, 10);
            searchArea.LayoutParam.Align = Aligns.LEFT;
            listArea.Add(searchArea);

            searchInuptField = new ComponentWrapper();
            searchInuptField.Name = "SearchInuptField";
            searchInuptField.KeyEvent += (object source, Tizen.NUI.BaseComponents.View.KeyEventArgs e) =>
            {
                // Swallows Down presses while the controller reports results not focusable (during
                // loading and for hint text), so focus cannot move into a list that is loading or
                // hidden; every other key returns false and passes on.
                if (e.Key.State == Key.StateType.Down && e.Key.KeyPressedName == "Down" && !Singleton<SearchController>.GetInstance().SearchResultFocusable)
                {
                    return true;
                }
                return false;
            };
            searchArea.Add(searchInuptField);
            // If UIJson is not a SearchPageUIJson, the ?. yields a null UIJson for the field.
            searchInuptField.BindData(new NSTileViewModel
            {
                MenuID = "searchpagesearch",
                UIJson = (UIJson as SearchPageUIJson)?.SearchInputFieldUIJson,
            });
        }

        private void CreateHintTextArea()
        {
            hintTextArea = new NComponent.Layout(LayoutTypes.LinearVertical);
            hintTextArea.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
            hintTextArea.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
            hintTextArea.LayoutParam.Padding.Top = 30;
            hintTextArea.LayoutParam.Padding.Left = 5;
            // The area fills the content area with 30 top and 5 left padding; the box starts empty
            // and gets its text from ShowNoSearchResultHintText.
            contentArea.Add(hintTextArea);
            hintTextArea.UpdateLayout();

            hintTextBox = new SettingTextBox("C_TextBoxMultiLine_01");
            hintTextBox.Text = "";
            hintTextBox.UnitSize = new UnitSize(55, 25);
            hintTextBox.HorizontalAlign = HorizontalAlignment.Center;
            hintTextBox.VerticalAlign = VerticalAlignment.Center;
            FontUtil.SetProperty(hintTextBox, FontUtil.FontType.DescriptionTextBox1, "SearchHintTextBox", true);
            hintTextArea.Add(hintTextBox);
        }

        protected override void OnListEvent(object sender, NComponent.Extension.NList.ListEventArgs e)
        {
            // The base runs first so currentFocusGroupIndex and currentFocusItemIndex are already
            // updated when they are copied below.
            base.OnListEvent(sender, e);
            if (e.EventType == NComponent.Extension.NList.ListEventType.FocusChanged)
            {
                preFocusGroupIndex = currentFocusGroupIndex;
                preFocusItemIndex = currentFocusItemIndex;
            }
            else if (e.EventType == NComponent.Extension.NList.ListEventType.RlistdataReset)
            {
                // After new list data no previous position applies, so the next spoken guide
                // includes the group header again.
                FirstTTS = true;
                preFocusGroupIndex = -1;
                preFocusItemIndex = -1;
            }
        }

        protected override bool OnPageLayoutKeyEvent(object source, Tizen.NUI.BaseComponents.View.KeyEventArgs e)
        {
            // Only key-down is handled; every key-up returns false.
            if (e.Key.State == Key.StateType.Down)
            {
                // While focus is in the input panel, every key-down is consumed here so the page
                // layout does not act on it.
                if (Singleton<SearchController>.GetInstance().CurrentSearchFocusState == SearchFocusState.Inputpanel)
                {
                    return true;
                }
                if ((CurrentState.CurrentUIDirection == UIDirection.LTR && e.Key.KeyPressedName == "Right")
                    || (CurrentState.CurrentUIDirection == UIDirection.RTL && e.Key.KeyPressedName == "Left")
                    )
                {
                    // Right in LTR or Left in RTL moves focus to the input panel only from the
                    // SearchView focus state; otherwise the key falls through and returns false.
                    if (Singleton<SearchController>.GetInstance().CurrentSearchFocusState == SearchFocusState.SearchView)
                    {
                        Singleton<SearchController>.GetInstance().FocusInputPanel();
                        return true;
                    }
                }
                else if (e.Key.KeyPressedName == "XF86Back")
                {
                    // Back clears the results in the controller before switching to the parent
                    // page, and the key is consumed.
                    Singleton<SearchController>.GetInstance().ClearSearchResult();
                    Singleton<ViewEventHandler>.GetInstance().SendViewEvent(ViewEvent.SwitchToParentPage, null);
                    return true;
                }
            }
            return false;
        }

        protected override void OnItemClickEvent(object sender, NComponent.Extension.NList.ItemClickEventArgs e)
        {
            FSLogger.InfoC("OnItemClickEvent [%s1] [%s2]", viewModel.GetRoot().MenuID, e.Type);
            if (e.Type == "Click" || e.Type == "Execute")
            {
                // Only items already loaded in the list and of type ComponentWrapper are selected;
                // a null result does nothing.
                ComponentWrapper obj = menuItemList.GetLoadedItemView(e.GroupIndex, e.ItemIndex) as ComponentWrapper;
                if (obj != null)
                {
                    // The input panel is hidden before selection only when showing search results;
                    // for other types it is left as it is.
                    if (Singleton<SearchController>.GetInstance().CurrentSearchViewType == SearchResultType.SearchResult)
                    {
                        Singleton<SearchController>.GetInstance().HideInputPanel(true);
                    }
                    obj.Onselected(false);
                }
            }
        }

        /// <summary>
        /// For record the focused Component Object
        /// </summary>
        /// <param name="sender">event view</param>
        /// <param name="e">focus Previous and Current event parameters</param>
        private void SearchViewFocusChanged(object sender, FocusManager.FocusChangedEventArgs e)
        {
            FSLogger.Info($"Previous: [{e.Previous?.ID}]{e.Previous?.Name} {e.Previous?.GetType()} Current: [{e.Current?.ID}]{e.Current?.Name} {e.Current?.GetType()}");
            // Focus moving to any other view keeps the last recorded component, so SetFocus can
            // bring focus back to it.
            if (e.Current == searchInuptField || e.Current == menuItemList)
            {
                currentFocusComponent = e.Current as Component;
            }
        }

        protected override void PreviousIconOnSelected(ComponentWrapper sender)
        {
            Singleton<SearchController>.GetInstance().ClearSearchResult();
            base.PreviousIconOnSelected(sender);
        }

        public bool SetFocus()
        {
            CommonLogger.Start();
            // Returns false and moves no focus when the view must not take focus; otherwise focus
            // goes to the list if it can take it, else to the input field, and true is returned.
            if (!SearchResultViewFocusable())
            {
                FSLogger.InfoC("Not support");
                return false;
            }
            if (CheckResultListFocusable())
            {
                FocusManager.Instance.SetCurrentFocusView(menuItemList);
            }
            else
            {
                FocusManager.Instance.SetCurrentFocusView(searchInuptField);
            }
            return true;
        }

        private bool SearchResultViewFocusable()
        {
            // With the input panel Shown or RequestShow, the view is focusable only when the list
            // is; in any other panel state it always is. Example: panel Shown and type HintText
            // gives false.
            if (Singleton<SearchController>.GetInstance().CurrentInputPanelState == InputPanelState.Shown
                || Singleton<SearchController>.GetInstance().CurrentInputPanelState == InputPanelState.RequestShow)
            {
                if (CheckResultListFocusable())
                {
                    return true;
                }
                return false;
            }
            return true;
        }

        private bool CheckResultListFocusable()
        {
            // The list cannot take focus while the controller's type is HintText or while loading
            // is shown.
            if (Singleton<SearchController>.GetInstance().CurrentSearchViewType == SearchResultType.HintText)
            {
                return false;
            }

            if (IsLoading)
            {
                return false;
            }
            return true;
        }

        public void ShowIME()
        {
            // While the IME is shown the list becomes the top focusable view and the field loses
            // its down link; HideIME restores the two-way field/list chain.
            TopFocusableView = menuItemList;
            searchInuptField.DownFocusableView = null;
        }

        public void HideIME()
        {
            TopFocusableView = searchInuptField;
            menuItemList.UpFocusableView = searchInuptField;
            searchInuptField.DownFocusableView = menuItemList;
        }

        public void ShowSearchLoading()
        {
            // Blocks the Down key into results until HandleSearchType sets the flag back to true
            // for Recent or SearchResult.
            Singleton<SearchController>.GetInstance().SearchResultFocusable = false;
            HideNoSearchResultHintText();
            RequestShowLoading();
            // Scrolls to the top only when the list has children.
            if ((this.menuItemList != null) && (this.menuItemList.ChildCount > 0))
            {
                this.menuItemList.ScrollTo(0, 0);
            }
        }

        private void ShowNoSearchResultHintText()
        {
            hintTextBox.Text = StateMachine.SearchStatus.EmptySearchResultString;
            hintTextBox.Show();
            hintTextBox.Update();
            // The hint text is spoken through TTSWrapper only while the enter-keyword guide flag
            // is set.
            if (StateMachine.SearchStatus.EnterKeywordGuideShowing)
            {
                TTSWrapper.Instance.Play(hintTextBox.Text);
            }
        }

        private void HideNoSearchResultHintText()
        {
            hintTextBox.Hide();
        }

        private void UpdateHintText()
        {
            // Sets the same string as ShowNoSearchResultHintText, through FluxExternal;
            // HandleSearchType calls this first and then shows the box.
            FluxExternal.UpdateText(hintTextBox, StateMachine.SearchStatus.EmptySearchResultString);
        }

        public override string GetViewFirstVoiceGuideHeadStr()
        {
            // Joins the two translated labels, then ", ", the keyword and a trailing ", "; for the
            // keyword "news" the result ends in ", news, ".
            string headTTS = Singleton<DataProvider>.GetInstance().GetTranslationStr("TV_SID_MIX_SEARCH_RESULT");
            headTTS += Singleton<DataProvider>.GetInstance().GetTranslationStr("COM_TV_SEARCH_KEYWORD");
            headTTS += ", ";
            headTTS += StateMachine.SearchStatus.SearchResultKeyword;
            headTTS += ", ";
            FSLogger.Info("first tts: " + headTTS);
            return headTTS;
        }

        protected override void ReadFocusedItemVoiceGuide()
        {
            try
            {
                // Speaks only when TTS is on and the result list holds focus; any exception is
                // logged and nothing is spoken.
                if (TTSWrapper.TTSOn && menuItemList.HasFocus())
                {
                    string stringTTS = string.Empty;
                    FSLogger.Info($"CurrentSearchViewType {Singleton<SearchController>.GetInstance().CurrentSearchViewType.ToString()} preFocusGroup {preFocusGroupIndex} currentFocusGroup {currentFocusGroupIndex}");
                    if (Singleton<SearchController>.GetInstance().CurrentSearchViewType == SearchResultType.Recent)
                    {
                        // Example for recent lists: a group of 5 items entered from another group
                        // at index 4 gives the group title, a count of 4 (the last item is left
                        // out of the count) and then only that last item's display name, with no
                        // position or enable status.
                        int groupItemCount = viewModel.GetDataList()[currentFocusGroupIndex].Count;
                        if (preFocusGroupIndex != currentFocusGroupIndex)
                        {
                            stringTTS = viewModel.GetGroupList()[currentFocusGroupIndex]?.Tile?.title;
                            stringTTS += ", ";
                            stringTTS += CommonUtil.GetTotalNumberStr(groupItemCount - 1);
                            stringTTS += ", ";
                        }
                        if (currentFocusItemIndex == (groupItemCount - 1))
                        {
                            NSTileViewModel lastItem = menuItemBridge.GetItemData(currentFocusGroupIndex, currentFocusItemIndex);
                            stringTTS += lastItem.Tile?.UIData?.strDisplayName;
                        }
                        else
                        {
                            stringTTS += GetItemVoiceGuide(currentFocusGroupIndex, currentFocusItemIndex);
                        }
                    }
                    else
                    {
                        // For other types the guide starts from GetViewVoiceGuide; on a group
                        // change the title, the category label and the full item count are added
                        // before the item text.
                        stringTTS = GetViewVoiceGuide();
                        if (preFocusGroupIndex != currentFocusGroupIndex)
                        {
                            stringTTS += viewModel.GetGroupList()[currentFocusGroupIndex]?.Tile?.title;
                            stringTTS += ", ";
                            stringTTS += CommonUtil.GetTranslation("COM_SID_CATEGORY");
                            stringTTS += ", ";
                            stringTTS += CommonUtil.GetTotalNumberStr(viewModel.GetDataList()[currentFocusGroupIndex].Count);
                        }
                        stringTTS += GetItemVoiceGuide(currentFocusGroupIndex, currentFocusItemIndex);
                    }
                    FSLogger.Debug($"tts ReadVoiceGuide");
                    Singleton<ViewEventHandler>.GetInstance().SendViewEvent(ViewEvent.ReadVoiceGuide, stringTTS);
                }
            }
            catch (Exception e)
            {
                FSLogger.Error(e.ToString());
            }
        }

        private string GetItemVoiceGuide(int groupIndex, int itemIndex)
        {
            string stringTTS = string.Empty;
            // Reads currentFocusGroupIndex and currentFocusItemIndex rather than its parameters;
            // both callers pass those same values. Item index 2 gives "3, name, " plus the enable
            // status, and missing item data gives an empty string.
            NSTileViewModel tileItem = menuItemBridge.GetItemData(currentFocusGroupIndex, currentFocusItemIndex);
            if (tileItem != null)
            {
                stringTTS += (currentFocusItemIndex + 1).ToString();
                stringTTS += ", ";
                stringTTS += tileItem.Tile?.UIData?.strDisplayName;
                stringTTS += ", ";
                stringTTS += TileHelper.GetEnableStatusVoiceGuide(tileItem);
            }
            return stringTTS;
        }

        public void HandleSearchType(SearchResultType searchListType)
        {
            // Recent and SearchResult show the list only when the previous type hid it (NONE or
            // HintText). Recent uses a row gap of 2, no dividers and padding 3,0,3,3; SearchResult
            // uses no gap, dividers and zero padding. Both re-enable focus into the results.
            if (searchListType == SearchResultType.Recent)
            {
                if (Singleton<SearchController>.GetInstance().CurrentSearchViewType == SearchResultType.NONE
                    || Singleton<SearchController>.GetInstance().CurrentSearchViewType == SearchResultType.HintText)
                {
                    menuItemList.Show();
                }

                HideNoSearchResultHintText();
                menuItemList.RowUnitGap = 2;
                menuItemList.ItemDividerEnabled = false;
                menuItemList.GroupBackgroundUnitPadding = new Extents(3, 0, 3, 3);
                Singleton<SearchController>.GetInstance().SearchResultFocusable = true;
            }
            else if (searchListType == SearchResultType.SearchResult)
            {
                if (Singleton<SearchController>.GetInstance().CurrentSearchViewType == SearchResultType.NONE
                    || Singleton<SearchController>.GetInstance().CurrentSearchViewType == SearchResultType.HintText)
                {
                    menuItemList.Show();
                }
                HideNoSearchResultHintText();
                menuItemList.RowUnitGap = 0;
                menuItemList.ItemDividerEnabled = true;
                menuItemList.GroupBackgroundUnitPadding = new Extents(0, 0, 0, 0);
                Singleton<SearchController>.GetInstance().SearchResultFocusable = true;
            }
            else if (searchListType == SearchResultType.HintText)
            {
                // HintText hides the list when the previous type showed it, shows the hint and
                // blocks focus into results; any type not handled above only updates the
                // controller's type.
                if (Singleton<SearchController>.GetInstance().CurrentSearchViewType == SearchResultType.NONE
                    || Singleton<SearchController>.GetInstance().CurrentSearchViewType == SearchResultType.Recent
                    || Singleton<SearchController>.GetInstance().CurrentSearchViewType == SearchResultType.SearchResult)
                {
                    menuItemList.Hide();
                }
                UpdateHintText();
                ShowNoSearchResultHintText();
                Singleton<SearchController>.GetInstance().SearchResultFocusable = false;
            }

            // A type change clears the remembered focus position so the next spoken guide includes
            // the group header.
            if (Singleton<SearchController>.GetInstance().CurrentSearchViewType != searchListType)
            {
                preFocusGroupIndex = -1;
                preFocusItemIndex = -1;
            }
            // Stored last, because every branch above compares against the previous type.
            Singleton<SearchController>.GetInstance().CurrentSearchViewType = searchListType;
        }

        /// <summary>
        /// Pushes each item's view model data into the bridge for every group and item count the
        /// bridge reports, so GetDataList must hold at least that many groups and items; it returns
        /// early when the list is null.
        /// </summary>
        public void UpdateAllItem()
        {
            FSLogger.InfoC("UpdateAllItem +");
            if (menuItemList == null)
            {
                FSLogger.ErrorC("Error, List is null.");
                return;
            }
            for (int i = 0; i < menuItemBridge.GetGroupCount(); i++)
            {
                for (int j = 0; j < menuItemBridge.GetItemCount(i); j++)
                {
                    menuItemBridge.UpdateItem(i, j, viewModel.GetDataList()[i][j], true);
                }
            }
            FSLogger.InfoC("UpdateAllItem -");
        }
    }
}
