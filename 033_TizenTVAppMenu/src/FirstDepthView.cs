/*
 * Drives the root menu page as a scroll list whose group 0 rows depend on two UI JSON flags. With
 * recent enabled, the "search" row is hidden, the "recentpage" row is shown and default focus is
 * item 2. With recent disabled it is the reverse, and default focus is item 1. A "suggestionpage"
 * row is hidden unless suggestions are enabled. Focus requests map a menu tile to a list position
 * through GetFocusPosition, store the tile in focusTile, and pass it to the row when the list
 * reports ItemFocused. That event also keeps currentFocusGroupIndex and currentFocusItemIndex,
 * which the default-focus check, key forwarding and voice guide read.
 */
using System.Linq;
using Tizen.Applications;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Component = Tizen.TV.FLUX.Component.Component;
using Tizen.TV.FLUX.Component.Extension;
using static Tizen.TV.FLUX.Component.Extension.NList;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.ViewPlugin.Common;
using Tizen.TV.Service.Settings;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.App.Menu
{
    internal class FirstDepthView : MenuScrollViewBase
    {
        /// <summary>
        /// Tile waiting for the next row that reports ItemFocused. SetFocus sets it and the focus
        /// event clears it after passing it on, so it applies to one focus change only.
        /// </summary>
        private NSTile focusTile = null;
        /// <summary>
        /// Cached copies of the UI JSON flags, compared with fresh values in OnUpdate to detect a
        /// change.
        /// </summary>
        private bool recentEnable = false;
        private bool suggestionEnable = false;

        public FirstDepthView(SettingListViewModel vm) : base(vm)
        {
            // Lets shared state ask whether this page rests on its default focus row; see
            // IsFirstViewDefaultFocusState.
            CurrentState.IsFirstViewDefaultFocusState = IsFirstViewDefaultFocusState;
        }

        public override void OnShow(bool withAni)
        {
            base.OnShow(withAni);
            // Only with recent off does the loaded view at (0,1) get OnShow; the null-conditional
            // call covers a row that is not loaded.
            if (!recentEnable)
            {
                ScrollItemWrapper menuItemView = scrollView.GetLoadedItemView(0, 1) as ScrollItemWrapper;
                menuItemView?.OnShow();
                defaultFocusItemIndex = 1;
            }
            else
            {
                defaultFocusItemIndex = 2;
            }
        }

        public override void OnHide()
        {
            base.OnHide();
            // Mirrors OnShow: the (0,1) view is hidden only when recent is off.
            if (!recentEnable)
            {
                ScrollItemWrapper menuItemView = scrollView.GetLoadedItemView(0, 1) as ScrollItemWrapper;
                menuItemView?.OnHide();
            }
            scrollView.KillFocus();
        }

        public override bool SetFocus(bool defaultFocus, NSTile curr, bool selectFocusItem)
        {
            FSLogger.Info("SetFocus");
            bool findFocusTile;
            Position position = GetFocusPosition(defaultFocus, curr, out findFocusTile);
            if (findFocusTile)
            {
                // For a "searchpage" target, the focused row receives a new tile with MenuID
                // "searchIcon" instead of the caller's tile.
                focusTile = curr.MenuID == "searchpage" ? new NSTile
                {
                    MenuID = "searchIcon"
                } : curr;
            }
            else
            {
                // Fallback position found: the row is focused with no tile.
                focusTile = null;
            }
            // focusTile is read back in OnScrollViewListEvent when the list reports ItemFocused
            // for this position.
            scrollView.SetFocusTo(position.Group, position.Item);
            return true;
        }

        public override void SetPosition(bool defaultFocus, NSTile curr)
        {
            base.SetPosition(defaultFocus, curr);
            // Scrolls to the position SetFocus would choose, without moving focus or setting
            // focusTile.
            Position position = GetFocusPosition(defaultFocus, curr, out bool findFocusTile);
            scrollView.ScrollTo(position.Group, position.Item);
        }

        /// <summary>
        /// Maps curr to a list position; findFocusTile is true only when curr matched a row.
        /// Otherwise it falls back to the stored focus, or to the default when defaultFocus is set
        /// or the stored indices are -1. Example: unmatched curr, defaultFocus false, last focus
        /// (0,3) gives (0,3); after ItemsChangingEnded sets -1 it gives (0, defaultFocusItemIndex).
        /// </summary>
        protected Position GetFocusPosition(bool defaultFocus, NSTile curr, out bool findFocusTile)
        {
            Position position = null;
            findFocusTile = false;
            if (curr != null)
            {
                if (curr.MenuID == "searchpage")
                {
                    // A search page maps to the "recentpage" tile when recent is on and to the
                    // "search" tile otherwise, the same one of the two rows that GetItemFlag
                    // leaves visible.
                    position = ((viewModel.GetUIJson() as FirstDepthPageUIJson)?.RecentEnable ?? false) ? viewModel.GetPosition(viewModel.GetDataList()[0].ToList().Find(x => x.MenuID == "recentpage").Tile) : viewModel.GetPosition(viewModel.GetDataList()[0].ToList().Find(x => x.MenuID == "search").Tile);
                }
                // Each loaded row is asked whether it can host curr. A match replaces any earlier
                // result, so the last match wins and rows that are not loaded are never found
                // here.
                foreach (ComponentBase loadedItemView in scrollView.GetLoadedItemViews())
                {
                    ScrollItemWrapper scrollItemWrapper = loadedItemView as ScrollItemWrapper;
                    if (scrollItemWrapper != null && scrollItemWrapper.IsCanBeFocusedPage(curr))
                    {
                        scrollView.GetChildIndex(loadedItemView, out var groupIndex, out var itemIndex);
                        position = new Position(groupIndex, itemIndex);
                    }
                }
            }
            if (position == null)
            {
                position = ((!defaultFocus && currentFocusGroupIndex != -1 && currentFocusItemIndex != -1) ? new Position(currentFocusGroupIndex, currentFocusItemIndex) : new Position(defaultFocusGroupIndex, defaultFocusItemIndex));
            }
            else
            {
                findFocusTile = true;
            }
            $"defaultFocus: {defaultFocus}, focusTile: {curr?.MenuID} => ({position.Group}, {position.Item})".InfoC();
            return position;
        }

        public override void InitViewFocus(bool firstTTS)
        {
            base.InitViewFocus(firstTTS);
            InitScrollViewPosition();
        }

        public override void CreateViews(object parent)
        {
            "FirstDepthView CreateViews Start".InfoC();
            base.CreateViews(parent);
            // If UIJson is not a FirstDepthPageUIJson, each flag keeps its previous value. They
            // are read before the scroll view is built, so OnShow and OnUpdate compare against
            // them.
            recentEnable = ((UIJson as FirstDepthPageUIJson)?.RecentEnable ?? recentEnable);
            suggestionEnable = ((UIJson as FirstDepthPageUIJson)?.SuggestionEnable ?? suggestionEnable); //* suggestion
            FSLogger.Info("menu create firstpage scroll view");
            CreateScrollView();
            pageLayout.UpdateLayout();
            "FirstDepthView CreateViews End".InfoC();
        }

        public override void OnUpdate()
        {
            base.OnUpdate();
            FirstDepthPageUIJson firstDepthUIJson = UIJson as FirstDepthPageUIJson;
            if (firstDepthUIJson != null)
            {
                bool newRecentEnable = firstDepthUIJson.RecentEnable;
                bool newSuggestionEnable = firstDepthUIJson.SuggestionEnable; //* suggestion
                if (newRecentEnable != recentEnable || newSuggestionEnable != suggestionEnable) //* suggestion
                {
                    // Re-requests flags for every item in group 0 so GetItemFlag re-evaluates
                    // which rows are hidden.
                    scrollViewBridge.NotifyItemFlagsChanged(0, 0, scrollViewBridge.GetItemCount(0));
                    if (newRecentEnable != recentEnable)
                    {
                        FSLogger.Info($"recentEnable update {newRecentEnable}");
                        recentEnable = newRecentEnable;
                        // Recent turned off: item 1 becomes the default and focus is always moved
                        // there.
                        if (!recentEnable)
                        {
                            ScrollItemWrapper menuItemView = scrollView.GetLoadedItemView(0, 1) as ScrollItemWrapper;
                            menuItemView?.OnShow();
                            defaultFocusItemIndex = 1;
                            TrySetFocus(true, null);
                        }
                        else
                        {
                            defaultFocusItemIndex = 2;
                            // Recent turned on: focus moves to the new default only if it sat on
                            // (0,1), the old default row.
                            if (currentFocusGroupIndex == 0 && currentFocusItemIndex == 1)
                            {
                                TrySetFocus(true, null);
                            }
                        }
                    }

                    //* suggestion
                    if (newSuggestionEnable != suggestionEnable) 
                    {
                        FSLogger.Info($"suggestionEnable update {newSuggestionEnable}");
                        suggestionEnable = newSuggestionEnable;
                    }

                }
            }
        }

        protected override bool OnPageLayoutKeyEvent(object source, global::Tizen.NUI.BaseComponents.View.KeyEventArgs e)
        {
            $"OnPageLayoutKeyEvent {e.Key.State.GetEnumName()}, {e.Key.KeyPressedName}".InfoC();
            // Back is not consumed (false) because this is the root page.
            if (e.Key.State == global::Tizen.NUI.Key.StateType.Down && e.Key.KeyPressedName == "XF86Back")
            {
                "Already focus at RootMenu Page, not handle return key!".InfoC();
                return false;
            }
            // Return is forwarded to the focused row's view; the method returns false in every
            // case.
            if (e.Key.State == global::Tizen.NUI.Key.StateType.Down && e.Key.KeyPressedName == "Return")
            {
                (scrollView.GetLoadedItemView(currentFocusGroupIndex, currentFocusItemIndex) as ScrollItemWrapper)?.OnKey(e.Key);
            }
            return false;
        }

		/// <summary>
		/// Flags each row by MenuID. Hide applies to "search" when recent is on, to "recentpage"
		/// when it is off, and to "suggestionpage" when suggestions are off. Otherwise the three
		/// page rows get EndEdge and other rows no flags. As a side effect,
		/// CurrentState.SuggestionVisible is refreshed whenever the suggestion row's flags are
		/// requested.
		/// </summary>
		protected override NListBridge.ItemFlags GetItemFlag(int groupIndex, int itemIndex)
		{
			bool isHide = false;
			string item = viewModel.GetTileViewModel(groupIndex, itemIndex).MenuID;
			if ((UIJson as FirstDepthPageUIJson)?.RecentEnable ?? false)
			{
				if (item == "search")
				{
					isHide = true;
				}
			}
			else if (item == "recentpage")
			{
				isHide = true;
			}
            /* suggestion */
            if (item == "suggestionpage") 
            {
                if ((UIJson as FirstDepthPageUIJson)?.SuggestionEnable ?? false)
                {
                    CurrentState.SuggestionVisible = true;
                }
                else
                {
                    isHide = true;
                    CurrentState.SuggestionVisible = false;
                }
            }
			if (isHide)
			{
				return NListBridge.ItemFlags.Hide;
			}
			if (item == "mainmenuitempage" || item == "recentpage" || item == "suggestionpage") //* suggestion
			{
				return NListBridge.ItemFlags.EndEdge;
			}
			return (NListBridge.ItemFlags)0;
		}

		protected override ScrollTypes GetScrollTypes(int groupIndex, int itemIndex)
		{
			if (viewModel.GetTileViewModel(groupIndex, itemIndex).MenuID == "mainmenuitempage")
			{
				// Only the main menu item page scrolls as a grid; every other row uses focus
				// scrolling.
				return ScrollTypes.GridScroll;
			}
			return ScrollTypes.FocusScroll;
		}

		protected override bool GetIsItemUnbindable(int groupIndex, int itemIndex)
		{
			string menuID = viewModel.GetTileViewModel(groupIndex, itemIndex).MenuID;
			// These four rows are kept bound; every other row may be unbound by the list.
			if (menuID == "account" || menuID == "search" || menuID == "recentpage" || menuID == "mainmenuitempage")
			{
				return false;
			}
			return true;
		}

		//TTS	
		public override string GetViewFirstVoiceGuideTailStr()
		{
			"GetViewFirstVoiceGuideTailStr".Debug();
			// Looks up the focused row's view; none loaded gives an empty tail.
			ScrollItemWrapper focusItem = scrollView.GetLoadedItemView(currentFocusGroupIndex, currentFocusItemIndex) as ScrollItemWrapper;
			if (focusItem == null)
			{
				return "";
			}
			//For Tile
			SettingViewPluginTileBase vpTile = focusItem?.ViewPlugin as SettingViewPluginTileBase;
			if (vpTile != null)
			{
				(vpTile.TileViewModel.MenuID ?? "").Info();
				// Among tile rows only "search" gives a tail, the first-page key guide; "account"
				// and every other tile give an empty string.
				if (vpTile.TileViewModel.MenuID == "search")
				{
					return CommonUtil.GetFirstPageKeyGuideStr();
				}
				else if (vpTile.TileViewModel.MenuID == "account")
				{
					return "";
				}
				return "";
			}

			//For Page
			SettingViewPluginPageBase vpPage = focusItem.ViewPlugin as SettingViewPluginPageBase;
			if (vpPage != null)
			{
				(vpPage.RootTile.MenuID ?? "").Info();
				// Page rows defer to their own main view's first voice guide tail.
				return vpPage.MainView.GetViewFirstVoiceGuideTailStr();
			}
			return "";
		}

		
		/// <summary>
		/// Stores focus as (0,2) with recent on or (0,1) with it off, then scrolls there. The flag
		/// comes from the view model's UIJson, not the cached recentEnable.
		/// </summary>
		private void InitScrollViewPosition()
		{
			if ((viewModel.GetUIJson() as FirstDepthPageUIJson)?.RecentEnable ?? false)
			{
				currentFocusGroupIndex = 0;
				currentFocusItemIndex = 2;
			}
			else
			{
				currentFocusGroupIndex = 0;
				currentFocusItemIndex = 1;
			}
			scrollView.ScrollTo(currentFocusGroupIndex, currentFocusItemIndex);
		}

		/// <summary>
		/// With recent on, the default row is (0,2) and the answer comes from the recent view's own
		/// check, counting an unset delegate as false. With recent off it is (0,1). Any other
		/// position returns false.
		/// </summary>
		private bool IsFirstViewDefaultFocusState()
		{
			if ((viewModel.GetUIJson() as FirstDepthPageUIJson)?.RecentEnable ?? false)
			{
				if (currentFocusGroupIndex == 0 && currentFocusItemIndex == 2)
				{
					return CurrentState.IsRecentViewDefaultFocusState?.Invoke() == true;
				}
			}
			else if (currentFocusGroupIndex == 0 && currentFocusItemIndex == 1)
			{
				return true;
			}
			return false;
		}

		protected override void OnScrollViewListEvent(object sender, ListEventArgs e)
		{
			FSLogger.Info($"{e.EventType} {e.param[0]} {e.param[1]} {e.param[2]} {e.param[3]}");
			if (e.EventType == ListEventType.ItemFocused)
			{
				if (e.data != null && e.data.Length != 0)
				{
					ScrollItemWrapper itemView = e.data[0] as ScrollItemWrapper;
					if (itemView != null)
					{
						// Passes the pending tile once, then records the focused indices that the
						// other methods read.
						itemView.OnFocused(focusTile, true);
						focusTile = null;
						currentFocusGroupIndex = e.param[0];
						currentFocusItemIndex = e.param[1];
					}
				}
			}
			else if (e.EventType == ListEventType.ItemUnfocused)
			{
				if (e.data != null && e.data.Length != 0)
				{
					ScrollItemWrapper itemView2 = e.data[0] as ScrollItemWrapper;
					if (itemView2 != null)
					{
						itemView2.OnUnfocused();
					}
				}
			}
			else if (e.EventType == ListEventType.ItemsChangingEnded)
			{
				// After the list's items change, the stored focus is set to -1 so GetFocusPosition
				// falls back to the default position.
				currentFocusGroupIndex = -1;
				currentFocusItemIndex = -1;
			}
		}
	}
}
