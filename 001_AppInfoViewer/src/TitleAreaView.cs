/*
 * Builds the row of column headers above the app list and turns header presses into list sorts.
 * The constructor lays out fourteen TitleItem headers side by side, chains them for left and right
 * focus moves and marks the first as selected. The focused header is recorded through
 * SetCurrentFocusedItem, and pressing Return sorts the parent PanelView's list by that header,
 * flipping direction on each press. Sorting needs the view to be a child of a PanelView, and
 * regaining focus hands it to the remembered header or to the panel's open info popup.
 */
using System;
using Tizen;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace AppInfoViewer
{
    internal class TitleAreaView : View
    {
        /// <summary>
        /// Number of headers actually built; itemTitle holds one more label because the last slot
        /// shows either Description or ApkVersion depending on the product.
        /// </summary>
        private static readonly int NUM_TITLE_ITEM = 14;
        private static readonly string[] itemTitle = {
            "Package ID",
            "Title",
            "RunTitle",
            "Version",
            "InfoLink",
            "C# FWK",
            "State",
            "Area",
            "Type",
            "AOT",
            "AppDRM",
            "AppSize",
            "DataSize",
            "Description",
            "ApkVersion"
        };
        /// <summary>
        /// Column pitch in pixels per header, one entry per built header. Each header is 10 pixels
        /// narrower than its pitch to leave a gap, and positions accumulate from x=20: header 0
        /// sits at 20 with width 270, header 1 at 300 with width 130, and the last at 1610 with
        /// width 170.
        /// </summary>
        private static readonly int[] xOffset = { 280, 140, 140, 130, 190, 90, 90, 80, 90, 90, 90, 90, 90, 180 };
        /// <summary>
        /// Header the list is currently sorted by, drawn in blue with a direction arrow.
        /// </summary>
        private TitleItem currentSelectedItem;
        /// <summary>
        /// Header that held the selection before the last sort; it is reset to plain black text
        /// when the selection moves.
        /// </summary>
        private TitleItem previousSelectedItem;
        /// <summary>
        /// Header that has key focus. Return sorts by this one, and focus returns to it when the
        /// view regains focus.
        /// </summary>
        private TitleItem currentFocusedItem;

        public TitleItem CurrentSelectedItem
        {
            get
            {
                return currentFocusedItem;
            }
        }

        public TitleAreaView()
        {
            Name = "TitleArea View";
            BackgroundColor = Tizen.NUI.Color.Transparent;
            Position2D = new Position2D(0, 0);
            Size2D = new Size2D(ComData.TITLEAREA_W, ComData.TITLEAREA_H);

            // The view itself takes focus and forwards it to a header in ViewFocusGained; key
            // presses reach ViewKeyEvent.
            Focusable = true;
            FocusGained += ViewFocusGained;
            KeyEvent += ViewKeyEvent;

            CreateTitleItem();
        }

        /// <summary>
        /// Each header pairs a label with the ascending and descending comparers for one column of
        /// DotNetApp data.
        /// </summary>
        private void CreateTitleItem()
        {
            TitleItem[] items = new TitleItem[NUM_TITLE_ITEM];

            items[0] = new TitleItem(itemTitle[0], new AppComparerAppIDAscending(), new AppComparerAppIDDescending());
            items[1] = new TitleItem(itemTitle[1], new AppComparerTitleAscending(), new AppComparerTitleDescending());
            items[2] = new TitleItem(itemTitle[2], new AppComparerRunTitleAscending(), new AppComparerRunTitleDescending());
            items[3] = new TitleItem(itemTitle[3], new AppComparerAppVersionAscending(), new AppComparerAppVersionDescending());
            items[4] = new TitleItem(itemTitle[4], new AppComparerInfoLinkVersionAscending(), new AppComparerInfoLinkVersionDescending());
            items[5] = new TitleItem(itemTitle[5], new AppComparerApiVersionAscending(), new AppComparerApiVersionDescending());
            items[6] = new TitleItem(itemTitle[6], new AppComparerInstallStateAscending(), new AppComparerInstallStateDescending());
            items[7] = new TitleItem(itemTitle[7], new AppComparerInstallAreaAscending(), new AppComparerInstallAreaDescending());
            items[8] = new TitleItem(itemTitle[8], new AppComparerAppTypeAscending(), new AppComparerAppTypeDescending());
            items[9] = new TitleItem(itemTitle[9], new AppComparerAOTTypeAscending(), new AppComparerAOTTypeDescending());
            items[10] = new TitleItem(itemTitle[10], new AppComparerAppDRMAscending(), new AppComparerAppDRMDescending());
            items[11] = new TitleItem(itemTitle[11], new AppComparerAppSizeAscending(), new AppComparerAppSizeDescending());
            items[12] = new TitleItem(itemTitle[12], new AppComparerDataSizeAscending(), new AppComparerDataSizeDescending());
            // On AOT products the last slot shows the ApkVersion label (index 14) and its
            // comparers instead of Description.
            if (ComUtils.IsAOTProduct() == false)
            {
                items[13] = new TitleItem(itemTitle[13], new AppComparerInfoAscending(), new AppComparerInfoDescending());
            }
            else
            {
                items[13] = new TitleItem(itemTitle[14], new AppComparerApkVersionAscending(), new AppComparerApkVersionDescending());
            }

            int xpos = 20;
            int ypos = 5;
            for (int i = 0; i < NUM_TITLE_ITEM; i++)
            {
                items[i].SizeWidth = xOffset[i] - 10;
                items[i].Position2D = new Position2D(xpos, ypos);
                this.Add(items[i]);

                // Left and right focus links form a chain whose ends point back at themselves, so
                // focus stops at the first and last header instead of wrapping. The index 0 branch
                // needs at least two items.
                if (i == 0)
                {
                    items[i].LeftFocusableView = items[i];
                    items[i].RightFocusableView = items[i + 1];
                }
                else if (i == (NUM_TITLE_ITEM - 1))
                {
                    items[i].LeftFocusableView = items[i - 1];
                    items[i].RightFocusableView = items[i];
                }
                else
                {
                    items[i].LeftFocusableView = items[i - 1];
                    items[i].RightFocusableView = items[i + 1];
                }
                xpos += xOffset[i];
            }

            // Header 0 starts as selected, previous and focused, drawn blue without an arrow, so
            // the first Return with no focus change sorts by Package ID.
            currentSelectedItem = items[0];
            previousSelectedItem = items[0];
            currentFocusedItem = items[0];
            items[0].Text = (items[0]).Title;
            items[0].TextColor = new Color(0.04f, 0.27f, 0.48f, 0.9f);
        }

        /// <summary>
        /// Does nothing unless the parent is a PanelView. Moves the selection to the focused
        /// header, clears the old header's arrow and color, then flips the new header's direction
        /// and sorts with the matching comparer. Pressing Return again on the same header flips
        /// direction each time: previous and current are then the same item, so the blue color and
        /// arrow are reapplied after the reset.
        /// </summary>
        private void SortAppList()
        {
            var currentPanel = this.GetParent() as PanelView;
            if (currentPanel == null)
            {
                return;
            }

            previousSelectedItem = currentSelectedItem;
            currentSelectedItem = currentFocusedItem;

            previousSelectedItem.Text = previousSelectedItem.Title;
            previousSelectedItem.TextColor = new Color(0.0f, 0.0f, 0.0f, 0.9f);
            currentSelectedItem.TextColor = new Color(0.04f, 0.27f, 0.48f, 0.9f);

            // Direction is stored on each header and never cleared, so coming back to an earlier
            // column continues from its last direction, flipped.
            currentSelectedItem.IsSortedAscending = !currentSelectedItem.IsSortedAscending;
            if (currentSelectedItem.IsSortedAscending)
            {
                currentSelectedItem.Text = currentSelectedItem.Title + " ↑";
                currentPanel.ListArea.SortList(currentSelectedItem.ComparerAscending);
            }
            else
            {
                currentSelectedItem.Text = currentSelectedItem.Title + " ↓";
                currentPanel.ListArea.SortList(currentSelectedItem.ComparerDescending);
            }
        }

        private void ViewFocusGained(object sender, EventArgs e)
        {
            Log.Info("AppInfoViewer", "TitleArea FocusGained");
            // Focus goes to the remembered header first. If the panel's info area has its popup
            // open, focus is moved on to the popup control, so the popup keeps key input.
            FocusManager.Instance.SetCurrentFocusView(currentFocusedItem);

            PanelView app_panel = (PanelView)this.GetParent();
            if ((app_panel != null) && (app_panel.InfoArea != null) && (app_panel.InfoArea.bPopup == true))
            {
                Log.Info("AppInfoViewer", "set popup focus");
                FocusManager.Instance.SetCurrentFocusView(app_panel.InfoArea.popupCtr);
            }
        }

        /// <summary>
        /// Only key-down events are handled. Down moves focus to the view below and consumes the
        /// key; Return sorts but returns false, as do all other keys, so they are left unconsumed.
        /// </summary>
        private bool ViewKeyEvent(object source, KeyEventArgs e)
        {
            Log.Info("AppInfoViewer", e.Key.State + " " + e.Key.KeyPressedName);

            if (e.Key.State == Key.StateType.Down)
            {
                switch (e.Key.KeyPressedName)
                {
                    case "Down":
                        FocusManager.Instance.SetCurrentFocusView(DownFocusableView);
                        return true;
                    case "Return":
                        SortAppList();
                        break;
                    default:
                        break;
                }
            }
            return false;
        }

        /// <summary>
        /// Records which header is focused; SortAppList and ViewFocusGained both read this value.
        /// </summary>
        public void SetCurrentFocusedItem(TitleItem item)
        {
            currentFocusedItem = item;
        }
    }
}
