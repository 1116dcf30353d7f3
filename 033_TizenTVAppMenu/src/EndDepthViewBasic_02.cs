/*
 * Tracks which option tile in the list is currently checked and keeps focus, clicks and preview
 * restoring consistent with it. UpdateCheckedIndex scans the view model's data after views are
 * created and after each view model diff, storing the first tile whose OptionTileUIJson has
 * Selected set, or -1 for both indices when none is. Setting the item index asks the base view to
 * retry focus until SetFocus has once landed on the checked tile. GetFocusPosition falls back to
 * the checked tile before the default position, clicks on the checked tile are swallowed, and
 * OnHide sends the checked tile's value back when preview is on and focus ended elsewhere.
 */
using System.Collections.Generic;
using Tizen.TV.FLUX.Component;
using static Tizen.TV.FLUX.Component.Extension.NList;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin.Common;

namespace Tizen.TV.App.Menu
{
    internal class EndDepthViewBasic_02 : EndDepthViewBasic_Base
    {
        public EndDepthViewBasic_02(SettingListViewModel vm)
            : base(vm)
        {
        }

        private int CheckedGroupIndex
        {
            get => checkedGroupIndex;
            set
            {
                FSLogger.InfoC("CheckedGroupIndex: %d1 -> %d2", checkedGroupIndex, value);
                checkedGroupIndex = value;
            }
        }

        /// <summary>
        /// Always assigned after CheckedGroupIndex, so when the setter below runs TrySetFocus both
        /// indices already describe the same tile.
        /// </summary>
        private int CheckedItemIndex
        {
            get => checkedItemIndex;
            set
            {
                FSLogger.InfoC("CheckedItemIndex: %d1 -> %d2", checkedItemIndex, value);
                checkedItemIndex = value;

                // Keeps retrying focus on every update until SetFocus has reported landing on the
                // checked tile; after that the flag stays set and the setter no longer moves
                // focus.
                if (!setFocusSuccessFlag)
                {
                    TrySetFocus(true);
                }
            }
        }

        public override void CreateViews(object parent)
        {
            base.CreateViews(parent);

            // Runs after the base has built the views, so the focus retry triggered by the setter
            // has a list to work with.
            UpdateCheckedIndex();
        }

        public override void OnHide()
        {
            FSLogger.InfoC($"currentFocusGroupIndex: %d1, CheckedGroupIndex: %d2, currentFocusItemIndex: %d3, CheckedItemIndex: %d4",
                currentFocusGroupIndex, CheckedGroupIndex, currentFocusItemIndex, CheckedItemIndex);

            // With preview on, moving focus has likely pushed the focused option's value, so
            // leaving on a different tile re-sends the checked option's value.
            if (DataProvider.GetInstance().GetItemPreView(viewModel.GetRoot().MenuID))
            {
                if (currentFocusGroupIndex != CheckedGroupIndex || currentFocusItemIndex != CheckedItemIndex)
                {
                    FSLogger.InfoC($"Restore the previous value");
                    // Any null in the chain (no bridge, no item, or a non-option tile) yields a
                    // null value, which is still sent.
                    string value = (menuItemBridge?.GetItemData(CheckedGroupIndex, CheckedItemIndex)?.UIJson as OptionTileUIJson)?.Value;
                    DataEventHandler.GetInstance().SendDataEvent(DataEvent.SetOptionValue, new object[3] { viewModel.GetRoot().MenuID, value, false });
                }
            }

            base.OnHide();
        }

        public override void OnNotify(PageViewModelEventArgs args)
        {
            base.OnNotify(args);

            // A finished diff can change which option is selected, so the checked position and the
            // help text for the focused tile are refreshed.
            if (args.Type == PageEventArgs.PageEventType.ViewModelDiffFinished)
            {
                UpdateCheckedIndex();
                UpdateHelpArea();
            }
        }

        public override bool SetFocus(bool defaultFocus, NSTile curr, bool click = false)
        {
            base.SetFocus(defaultFocus, curr, click);

            menuItemList.GetFocusedItemIndex(out int focusGroupIndex, out int focusItemIndex);
            // Only a match with both indices marks focus as settled; the method returns true
            // either way.
            if (focusGroupIndex == CheckedGroupIndex && focusItemIndex == CheckedItemIndex)
            {
                setFocusSuccessFlag = true;
            }
            return true;
        }

        protected override Position GetFocusPosition(bool defaultFocus, NSTile curr, out bool findFocusTile)
        {
            Position ret = null;
            findFocusTile = false;

            if (curr != null)
            {
                ret = viewModel.GetPosition(curr);
            }
            // Example: curr is null, checked is (0, 2), so focus goes to (0, 2); if checked is
            // (-1, -1), the default indices are used instead.
            if (ret == null)
            {
                if (CheckedGroupIndex >= 0 && CheckedItemIndex >= 0)
                {
                    ret = new Position(CheckedGroupIndex, CheckedItemIndex);
                }
                else
                {
                    ret = new Position(defaultFocusGroupIndex, defaultFocusItemIndex);
                }
            }
            else
            {
                findFocusTile = true;
            }
            return ret;
        }

        protected override void OnItemClickEvent(object sender, ItemClickEventArgs e)
        {
            FSLogger.InfoC("OnItemClickEvent [%s1] [%s2]", s1: viewModel.GetRoot().MenuID, s2: e.Type);

            // Re-clicking the already checked option is ignored so the base click handling is not
            // repeated.
            if (CheckedGroupIndex == e.GroupIndex && CheckedItemIndex == e.ItemIndex)
            {
                FSLogger.InfoC($"same tile");
                return;
            }

            base.OnItemClickEvent(sender, e);
        }

        private void UpdateHelpArea()
        {
            NSTileViewModel tileViewModel = viewModel.GetTileViewModel(currentFocusGroupIndex, currentFocusItemIndex);
            UpdateHelpArea(tileViewModel?.RisData?.risImagePath, tileViewModel?.RisData?.risText);
        }

        private void UpdateCheckedIndex()
        {
            IReadOnlyList<IReadOnlyList<NSTileViewModel>> dataList = viewModel.GetDataList();

            if (dataList.Count > 0)
            {
                for (int groupIndex = 0; groupIndex < dataList.Count; groupIndex++)
                {
                    for (int itemIndex = 0; itemIndex < dataList[groupIndex].Count; itemIndex++)
                    {
                        // Scan is group-major and stops at the first selected tile, so with
                        // selections at (1, 0) and (2, 3) only (1, 0) is kept.
                        if ((dataList[groupIndex][itemIndex].UIJson as OptionTileUIJson)?.Selected == true)
                        {
                            CheckedGroupIndex = groupIndex;
                            CheckedItemIndex = itemIndex;
                            return;
                        }
                    }
                }
            }
            // Reached when the list is empty or no tile is selected; -1 is the "nothing checked"
            // marker GetFocusPosition tests for.
            CheckedGroupIndex = -1;
            CheckedItemIndex = -1;
        }

        private int checkedGroupIndex = -1;
        private int checkedItemIndex = -1;

        private bool setFocusSuccessFlag;
    }
}
