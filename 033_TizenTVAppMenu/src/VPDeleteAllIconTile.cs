/*
 * Shows an icon button tile that asks for confirmation and then clears either the recent menu
 * items or the recent search entries, depending on the tile's menu ID. It also places a tooltip
 * above the button. On focus, the search-recent variant places it left or right according to the
 * current UI direction. On an update-tooltip event that carries the list's width and x, the
 * tooltip is placed center, left or right so it stays within the list. CreateTooltip builds the
 * tooltip once and keeps it in a field, and every Show*Tooltip method reads that field, so
 * CreateTooltip must run before them. UpdateView relabels the tooltip and DestroyView disposes it.
 */
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin.Common;

namespace Tizen.TV.App.Menu
{
    internal class VPDeleteAllIconTile : VPIconTileBase
    {
        /// <summary>
        /// Stays null until CreateTooltip first runs, and is reused after that. While it is null,
        /// UpdateView skips relabeling.
        /// </summary>
        SettingTooltip tooltip = null;

        protected override void CreateView()
        {
            base.CreateView();
            this.iconButton.IconSize = new UnitSize(3, 3);
            this.iconButton.TimerTime = 60000;
        }

        protected override void UpdateView()
        {
            base.UpdateView();
            if (this.tooltip != null)
            {
                FSLogger.Info("update tooltip");
                this.tooltip.Label = TileViewModel.UIJson.Title;
                this.tooltip.UpdateLayout();
            }
        }

        protected override void DestroyView()
        {
            EraseUtil.DisposeAndEraseComponent<SettingTooltip>(ref this.tooltip);
            base.DestroyView();
        }

        /// <summary>
        /// Focus is one of two paths that can create the tooltip. The other is OnEvent with the
        /// update-tooltip command.
        /// </summary>
        public override void OnFocused(bool notifyEvent = true)
        {
            base.OnFocused(notifyEvent);
            this.ShowTooltipForSearchRecent();
        }

        public override void OnUnfocused(bool selected = false, bool notifyEvent = true)
        {
            base.OnUnfocused(selected, notifyEvent);
        }

        /// <summary>
        /// Does not call base.OnSelected. Selecting only opens the confirmation popup.
        /// </summary>
        public override void OnSelected()
        {
            this.ShowDeleteAllPopup();
        }

        public override void OnEvent(TileEventArgs args)
        {
            // Params must hold at least three entries: a command string, the list width and the
            // list x. Shorter arrays, a non-string first entry, or non-int second or third entries
            // are silently ignored.
            if (args.Params != null &&  args.Params.Length > 2)
            {
                string type = args.Params[0] as string;
                if (type != null)
                {
                    int listW, listX;
                    if (args.Params[1] is int && args.Params[2] is int)
                    {
                        listW = (int)args.Params[1];
                        listX = (int)args.Params[2];
                        if (type == CommonData.CMDUpdateTooltip)
                        {
                            this.ShowToolTipForRecent(listW, listX);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Picks the alignment that keeps the tooltip inside the horizontal span [listX, listX +
        /// listW]. The tile center and the half-width use integer division, so a tileW of 61 adds
        /// 30.
        /// </summary>
        private void ShowToolTipForRecent(int listW, int listX)
        {
            // Has to run first because the tooltip's width is read below and the field is null
            // until it is created.
            this.CreateTooltip();
            int tileX = (int)this.iconButton.ScreenPosition.X;
            int tileW = this.iconButton.Size2D.Width;
            int tooltipW = this.tooltip.Size2D.Width;
            FSLogger.Info($"tooltip listW {listW} listX {listX} tileW {tileW} tileX {tileX} tooltipW {tooltipW}");
            int tileCenter = tileX + tileW / 2;
            int ttEdgeW = tooltipW / 2;
            // Example: with tileX 100, tileW 60 and tooltipW 200, the center is 130 and the
            // tooltip spans 30..230. With listX 0 and listW 1000 it fits, so it is centered. With
            // listX 50, the left edge (30) falls outside and the right edge does not, so it is
            // left-aligned. If both edges overflow, the right branch is taken because it is tested
            // first.
            if (tileCenter - ttEdgeW >= listX && tileCenter + ttEdgeW <= listX + listW)
            {
                this.ShowCenterTooltip();
            }
            else if(tileCenter + ttEdgeW > listX + listW)
            {
                this.ShowRightTooltip();
            }
            else
            {
                this.ShowLeftTooltip();
            }

        }

        private void ShowTooltipForSearchRecent()
        {
            // Any other menu ID gets no tooltip on focus. Here alignment follows the UI direction,
            // not the list bounds.
            if(TileViewModel.MenuID == "searchRecentDeleteAll")
            {
                this.CreateTooltip();
                if (CurrentState.CurrentUIDirection == UIDirection.Right)
                {
                    this.ShowRightTooltip();
                }
                else 
                {
                    this.ShowLeftTooltip();
                }
            }
        }

        private void CreateTooltip()
        {
            // Because of this guard, later calls reuse the existing tooltip and do not replay the
            // appear animation.
            if (this.tooltip == null)
            {
                FSLogger.Info("CreateTooltip begin");
                this.tooltip = new SettingTooltip("C_TooltipSingleLine_01", TileViewModel.UIJson.Title)
                {
                    PositionUsesPivotPoint = true,
                    UnitPosition = new UnitPosition(0, -1)
                };
                FontUtil.SetProperty(this.tooltip, FontUtil.FontType.BottomButtonTextTile, TileViewModel.MenuID);
                // Pins the Focused state's Scale to 1 so that focusing the tooltip applies no
                // scaling.
                this.tooltip.UpdateStateProperty(StateUtility.Focused, "Scale", new Vector3(1.00f, 1.00f, 1.00f));
                // Attaches with a top arrow. The Show*Tooltip methods then override the arrow,
                // pivot and origin for the chosen alignment.
                this.iconButton.AttachTooltip(this.tooltip, Tooltip.ArrowImagePosition.Top);
                this.tooltip.ShowWithAppearAnimation();
                FSLogger.Info("CreateTooltip end");
            }
        }

        private void ShowLeftTooltip()
        {
            FSLogger.InfoC("left");
            // Puts the tooltip's bottom-left corner on the parent's top-left, so the tooltip
            // extends rightward from the left edge.
            this.tooltip.ArrowPosition = Tooltip.ArrowImagePosition.TopLeft;
            this.tooltip.PivotPoint = PivotPoint.BottomLeft;
            this.tooltip.ParentOrigin = ParentOrigin.TopLeft;
            this.tooltip.UpdateLayout();
        }

        private void ShowRightTooltip()
        {
            FSLogger.InfoC("right");
            // The mirror of the left case: the bottom-right corner goes on the parent's top-right,
            // so the tooltip extends leftward.
            this.tooltip.ArrowPosition = Tooltip.ArrowImagePosition.TopRight;
            this.tooltip.PivotPoint = PivotPoint.BottomRight;
            this.tooltip.ParentOrigin = ParentOrigin.TopRight;
            this.tooltip.UpdateLayout();
        }

        private void ShowCenterTooltip()
        {
            FSLogger.InfoC("center");
            this.tooltip.ArrowPosition = Tooltip.ArrowImagePosition.Top;
            this.tooltip.PivotPoint = PivotPoint.BottomCenter;
            this.tooltip.ParentOrigin = ParentOrigin.TopCenter;
            this.tooltip.UpdateLayout();
        }

        private void ShowDeleteAllPopup()
        {
            string popupText = CommonUtil.GetTranslation("COM_TV_SID_DO_YOU_WANT_TO_DELETE_ALL_ITEMS");

            // Sends the close-popup event before deleting. A menu ID other than the two handled
            // ones just closes the popup.
            ButtonSelectHandler yesHandler = new ButtonSelectHandler(() =>
            {
                Singleton<ViewEventHandler>.GetInstance().SendViewEvent(ViewEvent.ClosePopup);
                if (TileViewModel.MenuID == "recentDeleteAll")
                {
                    this.DeleteAllRecents();
                }
                else if (TileViewModel.MenuID == "searchRecentDeleteAll")
                {
                    this.DeleteAllSearchRecents();
                }
            });
            // The No button gets no handler here.
            List<Button> buttons = new List<Button>() { Buttons.YesButton(yesHandler), Buttons.NoButton() };
            PopupAttributes smallPopupAttributes = PopupGUIUtil.GetMenuCommonSmallBottomPopupAttributes(popupText, buttons, 0, 60000);
            Singleton<ViewEventHandler>.GetInstance().SendViewEvent(ViewEvent.ShowPopup, new ViewEventArgs(smallPopupAttributes, false));
        }

        private void DeleteAllSearchRecents()
        {
            // Clears the stored search recents and then resets the search controller's mode.
            Singleton<SearchRecentManager>.GetInstance().ResetRecentData();
            Singleton<SearchController>.GetInstance().ResetSearchMode();
        }

        private void DeleteAllRecents()
        {
            Singleton<RecentDataManager>.GetInstance().ResetRecentDataList();
            // After clearing, asks the view to update the stacked page UIJson for the root menu
            // ID.
            Singleton<ViewEventHandler>.GetInstance().SendViewEvent(ViewEvent.UpdatePageUIJsonInStack, CommonData.RootMenuID);   
        }
    }
}
