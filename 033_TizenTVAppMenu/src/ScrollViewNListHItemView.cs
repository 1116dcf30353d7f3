/*
 * Shows a horizontal NList of setting tiles inside the scroll view and keeps its focus, spoken
 * guide and tooltip in step with the list. The base class calls CreateListView and the Set* hooks
 * to build and style the list. The list then reports clicks and focus moves through
 * OnItemClickEvent and OnListEvent. OnListEvent records the focused group and item. From those
 * indices it plays navigation sound, builds the text-to-speech string and, when the last item of
 * group 0 is focused, sends that item a tooltip update. OnDestroy unhooks both handlers before
 * disposing the list.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.FLUX.Component.Extension;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin.Common;

namespace Tizen.TV.App.Menu
{
    internal class ScrollViewNListHItemView : ScrollViewItemViewBase
    {
        /// <summary>
        /// Set by CreateListView and disposed in OnDestroy; SetFocus, the Set* hooks,
        /// ReadFocusedItemVoiceGuide and the event handlers dereference it without a null check, so
        /// they must only run while the list exists.
        /// </summary>
        protected NList nListH;

        public ScrollViewNListHItemView(SettingListViewModel vm) : base(vm)
        {
        }

        public override void OnShow(bool withAni)
        {
            base.OnShow(withAni);
            // Null-conditional, so showing the view before CreateListView has run only skips the
            // layout refresh.
            nListH?.UpdateLayout();
        }

        /// <summary>
        /// Ignores defaultFocus and click: focus moves only when curr maps to a group and item in
        /// the view model; otherwise nothing is focused and false is returned.
        /// </summary>
        public override bool SetFocus(bool defaultFocus, NSTile curr, bool click)
        {
            FSLogger.InfoC("View SetFocus Start!");

            if (curr != null)
            {
                Position position = viewModel.GetPosition(curr);
                if (position != null)
                {
                    FSLogger.InfoC("[" + position.Group + "] [" + position.Item + "]");
                    nListH.SetFocusTo(position.Group, position.Item);
                    // The list is told its target item first and only then registered as the
                    // current focus view.
                    FocusManager.Instance.SetCurrentFocusView(nListH);
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Uses the same position lookup as SetFocus, so a tile is reported as in view exactly when
        /// SetFocus could focus it.
        /// </summary>
        public override bool IsFocusTileInView(NSTile focusTile)
        {
            if (focusTile != null && viewModel.GetPosition(focusTile) != null)
            {
                return true;
            }
            return false;
        }

        public override void OnDestroy()
        {
            if (nListH != null)
            {
                // Handlers are detached before disposal so no click or list event reaches this
                // view through a disposed list.
                nListH.ItemClickEvent -= OnItemClickEvent;
                nListH.ListEvent -= OnListEvent;

                // Passed by ref so the helper can clear the field as well as dispose the
                // component.
                EraseUtil.DisposeAndEraseComponent(ref nListH);
            }

            base.OnDestroy();
        }

        /// <summary>
        /// A null unitSize is passed straight to the list; subscription happens after the list is
        /// added to pageLayout.
        /// </summary>
        protected override void CreateListView(UnitSize unitSize = null)
        {
            nListH = new NList("P_NListH_01", null)
            {
                Name = "NList",
                Focusable = true,
                UnitSize = unitSize,
                IsItemForFastScroll = true,
                ColumnUnitGap = 1,
                TitleUnitGap = 0,
            };
            pageLayout.Add(nListH);

            nListH.ItemClickEvent += OnItemClickEvent;
            nListH.ListEvent += OnListEvent;
        }

        protected override void SetFocusScale(float FocusScale)
        {
            nListH.ItemFocusScaleValue = FocusScale;
        }

        protected override void SetUnitPadding(ushort Left, ushort Right, ushort Top, ushort Bottom)
        {
            nListH.UnitPadding = new Extents(Left, Right, Top, Bottom);
        }

        protected override void SetClippingUnitArea(ushort Left, ushort Right, ushort Top, ushort Bottom)
        {
            // The clipping area uses the fixed expanding type, with the four unit extents taken in
            // left, right, top, bottom order.
            nListH.ExpandingClippingArea = new ClippingArea
            {
                ExpandingType = "Fixed",
                ClippingUnitArea = new Extents(Left, Right, Top, Bottom),
            };
        }

        protected override void SetBridge(bool fixedFocus)
        {
            // The base call runs first and nListBridge is handed to the list only after it.
            base.SetBridge(fixedFocus);
            nListH.SetBridge(nListBridge);
        }

        private void OnItemClickEvent(object sender, NList.ItemClickEventArgs e)
        {
            FSLogger.InfoC("OnItemClickEvent [" + viewModel.GetRoot().MenuID + "] [" + e.Type + "]");
            // Other click types are only logged; an item that is not currently loaded yields null
            // from the cast and is skipped.
            if (e.Type == "Click" || e.Type == "Execute")
            {
                var itemView = nListH.GetLoadedItemView(e.GroupIndex, e.ItemIndex) as ComponentWrapper;
                if (itemView != null)
                {
                    itemView.Onselected(false);
                }
            }
        }

        /// <summary>
        /// Example: with 10 items in the view model the head reads the translated title, then a
        /// comma, then the total-number string for 8; without a view model only the title and comma
        /// remain.
        /// </summary>
        public override string GetViewFirstVoiceGuideHeadStr()
        {
            string str = CommonUtil.GetTranslation("COM_TV_SID_FRAMETV20_RECENTS");
            str += ", ";

            if (viewModel != null)
            {
                str += CommonUtil.GetTotalNumberStr(viewModel.GetAllItemsCount() - 2);
            }

            FSLogger.Info("first tts: " + str);
            return str;
        }

        public override string GetViewFirstVoiceGuideTailStr()
        {
            FSLogger.Info(currentFocusGroupIndex + " " + currentFocusItemIndex);
            // At group 0, item 0 only the first-page key guide is returned; anywhere else it is
            // preceded by a press-button guide built from the left and search strings.
            if (currentFocusGroupIndex == 0 && currentFocusItemIndex == 0)
            {
                return CommonUtil.GetFirstPageKeyGuideStr();
            }
            else
            {
                string ttsLeft = CommonUtil.GetTranslation(BaseTranslationStr.COM_SID_LEFT);
                string ttsSearch = CommonUtil.GetTranslation(BaseTranslationStr.COM_SID_SEARCH);
                string buttonStr = CommonUtil.GetPressButtonGuideStr(ttsLeft, ttsSearch) + ", "; 

                return buttonStr + CommonUtil.GetFirstPageKeyGuideStr();
            }
        }

        protected override bool IsListFocused()
        {
            if (nListH == null || nListH.HasFocus() == false)
            {
                return false;
            }
            return true;
        }

        protected override void ReadFocusedItemVoiceGuide()
        {
            // Nothing is sent unless TTS is on and the list itself holds focus.
            if (TTSWrapper.TTSOn && nListH.HasFocus())
            {
                string str = "";
                // Item (0,0) is read as a search button and sets FirstTTS; other items are read
                // from the bridge data as the view guide, tile title and enable status, with a
                // null tile giving an empty title.
                if (currentFocusGroupIndex == 0 && currentFocusItemIndex == 0)
                {
                    str = DataProvider.GetInstance().GetTranslationStr(BaseTranslationStr.COM_SID_SEARCH);
                    str += ", ";
                    str += DataProvider.GetInstance().GetTranslationStr(BaseTranslationStr.TV_SID_BUTTON);
                    FirstTTS = true;
                }
                else
                {
                    NSTileViewModel tileViewModel = nListBridge.GetItemData(currentFocusGroupIndex, currentFocusItemIndex);
                    str += GetViewVoiceGuide();
                    str += ", ";
                    str += tileViewModel.Tile?.title;
                    str += ", ";
                    str += TileHelper.GetEnableStatusVoiceGuide(tileViewModel);
                }
                // A trailing comma separator is appended in both branches before the string is
                // sent.
                str += ", ";
                FSLogger.Debug("tts ReadVoiceGuide");
                ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.ReadVoiceGuide, str);
            }
        }

        /// <summary>
        /// Last item announced while the list had focus; -1 means none, so the next focus is never
        /// treated as a repeat.
        /// </summary>
        private int voiceGuideGroupIndex = -1;
        private int voiceGuideItemIndex = -1;
        /// <summary>
        /// ItemFocus events carry the group index in param[2] and the item index in param[3].
        /// </summary>
        private void OnListEvent(object sender, NList.ListEventArgs e)
        {
            FSLogger.Info("EventType " + e.EventType.ToString() + " " + nListH.HasFocus());

            if (e.EventType == NList.ListEventType.ItemFocus)
            {
                // With no current focus view the event is dropped and the focus indices keep their
                // old values.
                if (FocusManager.Instance.GetCurrentFocusView() == null)
                {
                    FSLogger.Error("Failed to set focus!");
                    return;
                }

                if (nListH.HasFocus() == false)
                {
                    voiceGuideGroupIndex = -1;
                    voiceGuideItemIndex = -1;
                }
                else
                {
                    AudioFeedbackUtil.PlaySoundForNavigation();
                    // Landing again on the item last announced sets ReadFocusedItemAgain; any
                    // other item clears it.
                    if (voiceGuideGroupIndex == e.param[2] && voiceGuideItemIndex == e.param[3])
                    {
                        FSLogger.Info("ReadFocusedItemAgain");
                        TTSWrapper.ReadFocusedItemAgain = true;
                    }
                    else
                    {
                        TTSWrapper.ReadFocusedItemAgain = false;
                    }
                    voiceGuideGroupIndex = e.param[2];
                    voiceGuideItemIndex = e.param[3];
                }

                // The current indices are updated whether or not the list has focus, so the
                // tooltip check and voice guide below see the new position.
                currentFocusGroupIndex = e.param[2];
                currentFocusItemIndex = e.param[3];

                FSLogger.InfoC("%d1 %d2", currentFocusGroupIndex, currentFocusItemIndex);

                ShowToolTipForDeleteAll();
                ReadFocusedItemVoiceGuide();
            }
            else if(e.EventType == NList.ListEventType.GroupFocus)
            {
                // Entering a group resets the repeat tracking and marks the next reading as the
                // first one.
                FirstTTS = true;
                voiceGuideGroupIndex = -1;
                voiceGuideItemIndex = -1;
            }
        }

        private void ShowToolTipForDeleteAll()
        {
            if (nListH.HasFocus() == true && viewModel != null)
            {
                // Example: with 5 items the tooltip is updated only when group 0, item 4 is
                // focused.
                if (currentFocusGroupIndex == 0 && currentFocusItemIndex == viewModel.GetAllItemsCount() - 1)
                {
                    UpdateToolTip();
                }
            }
        }

        protected override void OnListMouseEvent(ListMouseEventArgs args)
        {
            FSLogger.Info("OnListMouseEvent " + args.eventType.ToString());
            // Only StopFocus is handled; every other mouse event is just logged.
            switch (args.eventType)
            {
                case ListMouseEventType.StopFocus:
                    {
                        UpdateToolTip();
                        break;
                    }
            }
        }

        private void UpdateToolTip()
        {
            FSLogger.Info("list " + parentLayout.Size2D.Width + " " + parentLayout.ScreenPosition.X + " " + parentLayout.UnitSizeWidth);
            // Targets the last item of group 0; if that item view is not loaded the update is
            // skipped.
            var itemView = nListH.GetLoadedItemView(0, viewModel.GetAllItemsCount() - 1) as ComponentWrapper;
            if (itemView != null)
            {
                // The command is sent with the parent layout width and its screen X position
                // truncated to an int.
                itemView.SendEvent(new TileEventArgs(new object[] { CommonData.CMDUpdateTooltip, parentLayout.Size2D.Width, (int)parentLayout.ScreenPosition.X }));
            }
        }
    }
}
