/*
 * Runs the search page's session and its on-screen keyboard (IME) by keeping three separate
 * states: the search session (Start, Pause or Stop), keyboard visibility, and whether focus sits
 * on the keyboard or on the search view. Entering, pausing, exiting and resetting search drive
 * these states. IME callbacks for visibility, keys, edge commands and text feed back into the same
 * transitions. Typed text and recent keywords both go through ExecuteSearch, which stores the
 * keyword in StateMachine.SearchStatus and sends a PrepareSearchResultPage view event. A
 * SearchView must be registered first, because several paths call it without a null check.
 */
using Tizen.TV.Service.CoBA.Common;

using Tizen.TV.FLUX;
using static Tizen.TV.App.Menu.DeepCopyUtil;

using Tizen.TV.Service.CoBA.Core;

using Tizen.TV.Logger;
using Tizen.TV.FLUX.Component;
using Component = Tizen.TV.FLUX.Component.Component;
using System.Text.Json;
namespace Tizen.TV.App.Menu
{
    // @FODeviceIndependent
    // This class controls overall UX scenario of search menu including search s-v and i-v and sharing search state with FLUX.
    internal class SearchController : Singleton<SearchController>
    {
        /// <summary>
        /// Edge commands the IME reports when the user moves past its border;
        /// InputPanelSpecificCommandReceived compares the left and right ones with
        /// CurrentState.CurrentUIDirection.
        /// </summary>
        private readonly string SpecificCommandLeft = "IME_KEY_Left";
        private readonly string SpecificCommandRight = "IME_KEY_Right";
        private readonly string SpecificCommandDown = "IME_KEY_Down";

        private SearchView searchView = null;
        /// <summary>
        /// Starts at Stop, so the first EnterSearchMode call passes its guard.
        /// </summary>
        private SearchState currentSearchState = SearchState.Stop;

        /// <summary>
        /// RequestShow and RequestHide mean this controller asked for the change and is waiting for
        /// InputPanelVisibilityChanged to confirm it; Show and Hide are settled states.
        /// </summary>
        private InputPanelState currentInputPanelState = InputPanelState.Hide;

        public bool SearchResultFocusable = false; // If item focus is avaliable on Search Result View
        public SearchResultType CurrentSearchViewType = SearchResultType.None;

        /// <summary>
        /// Changed only through CurrentSearchFocusState's setter, which also moves the real focus.
        /// </summary>
        private SearchFocusState currentSearchFocusState = SearchFocusState.None;

        public SearchState CurrentSearchState
        {
            get
            {
                FSLogger.InfoC($"Current SearchState [{currentSearchState.ToString()}]");
                return currentSearchState;
            }
            private set
            {
                FSLogger.InfoC($"Set Current SearchState From [%s1] To [%s2]", currentSearchState.ToString(), value.ToString());
                currentSearchState = value;
                // Leaving the session clears the shared keyword, so ExecuteSearch's duplicate
                // check won't swallow the first search of the next session.
                if (currentSearchState == SearchState.Stop)
                {
                    StateMachine.SearchStatus.ClearKeyword();
                }
            }
        }

        public InputPanelState CurrentInputPanelState
        {
            get => currentInputPanelState;
            private set
            {
                FSLogger.InfoC($"Set Current InputPanelState From [%s1] To [%s2]", currentInputPanelState.ToString(), value.ToString());
                currentInputPanelState = value;
            }
        }

        public SearchFocusState CurrentSearchFocusState
        {
            get => currentSearchFocusState;
            private set
            {
                FSLogger.InfoC($"Set Current SearchFocusState From [%s1] To [%s2]", currentSearchFocusState.ToString(), value.ToString());
                // The change is logged before this check, so a no-op assignment still logs but
                // does not re-apply focus.
                if (currentSearchFocusState == value) return;
                if (value == SearchFocusState.SearchView)
                {
                    // The state only becomes SearchView if the view accepts focus; otherwise the
                    // previous state is kept. This dereferences searchView, so a view must be
                    // registered.
                    if (searchView.SetFocus())
                    {
                        currentSearchFocusState = value;
                    }
                }
                else if (value == SearchFocusState.Inputpanel)
                {
                    // Focusing the input box is treated as always succeeding, so the state is set
                    // without a check.
                    SearchInputField.Instance.InputBoxSetFocus();
                    currentSearchFocusState = value;
                }
                else
                {
                    currentSearchFocusState = value;
                }
            }
        }

        public void RegisterSearchResultView(SearchView searchResultView)
        {
            searchView = searchResultView;
        }

        public void UnRegisterSearchResultView()
        {
            searchView = null;
        }

        // This function use to init search process when entering search page
        public void EnterSearchMode()
        {
            // A repeated enter is ignored, so the page switch and search-expression setup run once
            // per session.
            if (CurrentSearchState == SearchState.Start)
            {
                FSLogger.InfoC($"Check CurrentSearchState");
                return;
            }

            CommonLogger.Start();

            CurrentSearchState = SearchState.Start;

            Singleton<ViewEventHandler>.GetInstance().SendViewEvent(ViewEvent.SwitchPage, "searchpage");

            // Prepare search expression
            DeepCopyUtil.InitSearchExpression();

            // Only on the first render after launch is the first-render flag cleared and the
            // completion event sent.
            if (StateMachine.UIStatus.FirstRenderForFirstPageLaunch == true)
            {
                FSLogger.Info("[MENU PERF] menu start load and update for first search");
                StateMachine.UIStatus.FirstRender = false;
                Singleton<ViewEventHandler>.GetInstance().SendViewEvent(ViewEvent.CompleteLogicForFirstPageFirstRender, null);
            }

            CommonLogger.End();
        }

        // This function use to handle i-v disappear when exiting search options
        public void PauseSearchMode()
        {
            // Pause is only reachable from Start.
            if (CurrentSearchState == SearchState.Pause || CurrentSearchState == SearchState.Stop)
            {
                FSLogger.InfoC($"Check CurrentSearchState");
                return;
            }

            CommonLogger.Start();

            CurrentSearchState = SearchState.Pause;

            HideInputPanel(true);

            CommonLogger.End();
        }

        // This function use to reset search engine
        public void ExitSearchMode()
        {
            if (CurrentSearchState == SearchState.Stop)
            {
                FSLogger.InfoC($"Check CurrentSearchState");
                return;
            }

            CommonLogger.Start();

            // From Pause the keyboard was already hidden by PauseSearchMode, so only an active
            // session needs hiding here.
            if (CurrentSearchState == SearchState.Start)
            {
                HideInputPanel(true);
            }
            CurrentSearchState = SearchState.Stop;

            // HideInputPanel has just set focus to SearchView; this drops the state to None
            // without moving focus anywhere.
            CurrentSearchFocusState = SearchFocusState.None;

            SearchInputField.Instance.ClearSearchText();

            Singleton<ViewEventHandler>.GetInstance().SendViewEvent(ViewEvent.ClearSearchResult, null);

            CommonLogger.End();
        }

        public void ResetSearchMode()
        {
            if (CurrentSearchState == SearchState.Pause || CurrentSearchState == SearchState.Stop)
            {
                FSLogger.InfoC($"Check CurrentSearchState");
                return;
            }

            CommonLogger.Start();

            // Calls searchView directly and throws if no view is registered.
            searchView.HandleSearchType(SearchResultType.HintText);
            ClearSearchResult();

            // If the keyboard is up or being requested, only refocus it. Otherwise ShowInputPanel
            // both opens and focuses it.
            if (CurrentInputPanelState == InputPanelState.Show || CurrentInputPanelState == InputPanelState.RequestShow)
            {
                CurrentSearchFocusState = SearchFocusState.Inputpanel;
            }
            else
            {
                ShowInputPanel(true);
            }

            CommonLogger.End();
        }

        public void OnLanguageChanged()
        {
            if (CurrentSearchState == SearchState.Stop)
            {
                FSLogger.InfoC($"Check CurrentSearchState");
                return;
            }

            CommonLogger.Start();

            ClearSearchResult();

            CommonLogger.End();
        }

        public void ClearSearchResult()
        {
            SearchInputField.Instance.ClearSearchText();

            Singleton<ViewEventHandler>.GetInstance().SendViewEvent(ViewEvent.ClearSearchResult, null);
        }

        /// <summary>
        /// When the IME's reported visibility matches a pending request, the request is confirmed.
        /// An unrequested change goes through the full Show/HideInputPanel with bySelf false, so
        /// auto-hide, focus and the view follow. Example: HideInputPanel(true) leaves RequestHide,
        /// and a false callback turns it into Hide; from Show, a false callback calls
        /// HideInputPanel(false), which sets Hide directly.
        /// </summary>
        public void InputPanelVisibilityChanged(object sender, bool visibility)
        {
            FSLogger.InfoC($"visibility: %s1, CurrentInputPanelState: %s2", visibility.ToString(), CurrentInputPanelState.ToString());
            if (visibility)
            {
                if (CurrentInputPanelState == InputPanelState.RequestShow)
                {
                    CurrentInputPanelState = InputPanelState.Show;
                }
                else
                {
                    ShowInputPanel(false);
                }
            }
            else
            {
                if (CurrentInputPanelState == InputPanelState.RequestHide)
                {
                    CurrentInputPanelState = InputPanelState.Hide;
                }
                else
                {
                    HideInputPanel(false);
                }
            }
        }

        public void OnInputPanelKey(object sender, string keyName)
        {
            FSLogger.Info("keyName: " + keyName);
            // Cancel, Select and XF86Back close the keyboard; Down deliberately leaves it open;
            // other keys are ignored.
            if (keyName == "Cancel" || keyName == "Select")
            {
                HideInputPanel(true);
            }
            else if (keyName == "Return")
            {
                // Show IME manually when specficic keyword language is used.
                ShowInputPanel(true);
            }
            else if (keyName == "Down")
            {
                // Don't hide
            }
            else if (keyName == "XF86Back")
            {
                HideInputPanel(true);
            }
        }

        public void InputPanelSpecificCommandReceived(object sender, string keyName)
        {
            FSLogger.InfoC($"KeyName: %s1", keyName);
            // Focus leaves the keyboard only when the edge command points the same way as the
            // current UI direction; a mismatched command does nothing.
            if (CurrentState.CurrentUIDirection == UIDirection.Left && keyName == SpecificCommandLeft)
            {
                CurrentSearchFocusState = SearchFocusState.SearchView;
            }
            else if (CurrentState.CurrentUIDirection == UIDirection.Right && keyName == SpecificCommandRight)
            {
                CurrentSearchFocusState = SearchFocusState.SearchView;
            }
        }

        public void OnInputPanelTextChanged(object sender, string text)
        {
            FSLogger.InfoC($"text: %s1", text);

            // Null text is dropped; an empty string still reaches ExecuteSearch.
            if (text == null) return;

            ExecuteSearch(text);
        }

        public void ShowInputPanel(bool bySelf)
        {
            // A pending show counts as showing, so repeated calls don't issue a second request.
            if (CurrentInputPanelState == InputPanelState.Show || CurrentInputPanelState == InputPanelState.RequestShow)
            {
                FSLogger.InfoC("IME is showing");
                return;
            }

            CommonLogger.Start();
            
            // A self-initiated show waits in RequestShow for the IME callback. When called from
            // that callback the keyboard is already visible, so the state goes straight to Show.
            if (bySelf)
            {
                CurrentInputPanelState = InputPanelState.RequestShow;
            }
            else
            {
                CurrentInputPanelState = InputPanelState.Show;
            }
            // Auto-hide is turned off while the keyboard is up; HideInputPanel turns it back on.
            CurrentState.SetAutoHideEnable.Invoke(false);
            SearchInputField.Instance.ShowIME();
            CurrentSearchFocusState = SearchFocusState.Inputpanel;
            searchView.ShowIME();

            CommonLogger.End();
        }

        public void HideInputPanel(bool bySelf)
        {
            // A pending hide counts as hidden, so a second request is skipped.
            if (CurrentInputPanelState == InputPanelState.Hide || CurrentInputPanelState == InputPanelState.RequestHide)
            {
                FSLogger.InfoC("IME is hidden");
                return;
            }

            CommonLogger.Start();

            if (bySelf)
            {
                CurrentInputPanelState = InputPanelState.RequestHide;
            }
            else
            {
                CurrentInputPanelState = InputPanelState.Hide;
            }
            CurrentState.SetAutoHideEnable.Invoke(true);
            SearchInputField.Instance.HideIME();
            searchView.HideIME();
            // After hiding, focus moves to the search view; if the view refuses focus, the focus
            // state stays unchanged.
            CurrentSearchFocusState = SearchFocusState.SearchView;

            CommonLogger.End();
        }

        public void FocusInputPanel()
        {
            CurrentSearchFocusState = SearchFocusState.Inputpanel;
        }

        // Update all items in the search view for closed captioning enable status.
        public void UpdateAllItem()
        {
            // Reads the field directly rather than the property, so no log line is written for
            // this check.
            if (currentSearchState == SearchState.Stop)
            {
                FSLogger.InfoC("Search state is Stop, return.");
                return;
            }
            // Does nothing when no view is registered.
            searchView?.UpdateAllItem();
        }

        public void StartSearchForRecentKeyword(string keyword)
        {
            FSLogger.Info("SearchForRecent [" + keyword + "]");
            // Also puts the keyword into the visible input field before searching.
            SearchInputField.Instance.SetSearchText(keyword);
            ExecuteSearch(keyword);
        }

        private void ExecuteSearch(string keyWord)
        {
            // An identical keyword skips the search; for example, a second text-changed event with
            // the same "ab" sends nothing new.
            if (StateMachine.SearchStatus.Keyword == keyWord) {
                return;
            }
            // Stored in shared state before the loading view and event, so the stored value
            // matches the request just sent; the CurrentSearchState setter clears it on Stop.
            StateMachine.SearchStatus.Keyword = keyWord;

            searchView?.ShowSearchLoading();

            Singleton<ViewEventHandler>.GetInstance().SendViewEvent(ViewEvent.PrepareSearchResultPage, keyWord);
        }

        public void ResizeScreenView()
        {
            // Re-shows the IME only when it is shown or requested, and leaves every state
            // unchanged.
            if (CurrentInputPanelState == InputPanelState.Hide || CurrentInputPanelState == InputPanelState.RequestHide)
            {
                FSLogger.InfoC("IME is hide");
                return;
            }

            SearchInputField.Instance.ShowIME();
        }

    }


}
