/*
 * Shows a vertical NListV of setting tiles whose scroll bar area is hidden and whose wheel and
 * touch scrolling come from two flags. The base class drives creation and styling through
 * CreateListView and the Set* hooks. SetFocus places focus by tile position, default indices or
 * current indices. GroupItemFocus events shift the current indices into the previous ones and
 * trigger the spoken guide. While the loading overlay is requested the list is hidden, and it is
 * shown again when the overlay is hidden.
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
    internal class ScrollViewNListVItemView : ScrollViewItemViewBase
    {
        protected NListV nlistV;
        /// <summary>
        /// Previous focus position, copied from the current one on each GroupItemFocus and reset to
        /// -1 when a group gains focus.
        /// </summary>
        protected int preFocusGroupIndex = -1;
        protected int preFocusItemIndex = -1;
        /// <summary>
        /// These flags are read only in CreateListView, so a change made after the list exists does
        /// not reach it here.
        /// </summary>
        protected bool WheelScrollEnabledFlag = true;
        protected bool TouchScrollEnabledFlag = true;

        public ScrollViewNListVItemView(SettingListViewModel vm) : base(vm)
        {
        }

        public override void OnShow(bool withAni)
        {
            base.OnShow(withAni);
            nlistV?.UpdateLayout();
        }

        public override bool SetFocus(bool defaultFocus, NSTile curr, bool selectFocusItem)
        {
            FSLogger.InfoC("View SetFocus Start!");

            // With an empty data list no focus is attempted and false is returned.
            if (viewModel.GetDataList().Count == 0)
            {
                return false;
            }

            if(curr != null)
            {
                Position position = viewModel.GetPosition(curr);
                if (position != null)
                {
                    // Here the list is registered as the focus view before its item is focused.
                    FocusManager.Instance.SetCurrentFocusView(nlistV);
                    nlistV.SetFocusTo(position.Group, position.Item);
                    return true;
                }
            }


            FSLogger.InfoC("defaultFocus " + defaultFocus);

            // Without a matching tile, focus falls back to the default indices, returning true, or
            // else to the current indices, returning false even though focus was still moved.
            if (defaultFocus == true)
            {
                FocusManager.Instance.SetCurrentFocusView(nlistV);
                FSLogger.InfoC("[%d1] [%d2]", defaultFocusGroupIndex, defaultFocusItemIndex);
                nlistV.SetFocusTo(defaultFocusGroupIndex, defaultFocusItemIndex);
                return true;
            }
            else
            {
                FocusManager.Instance.SetCurrentFocusView(nlistV);
                FSLogger.InfoC("[%d1] [%d2]", currentFocusGroupIndex, currentFocusItemIndex);
                nlistV.SetFocusTo(currentFocusGroupIndex, currentFocusItemIndex);
                return false;
            }
        }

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
            if (nlistV != null)
            {
                nlistV.ItemClickEvent -= OnItemClickEvent;
                nlistV.ListEvent -= OnListEvent;

                EraseUtil.DisposeAndEraseComponent(ref nlistV);
            }

            base.OnDestroy();
        }

        protected override void CreateListView(UnitSize unitSize = null)
        {
            nlistV = new NListV("P_NListV_01")
            {
                Name = "NListV",
                Focusable = true,
                UnitSize = unitSize,
                IsItemForFastScroll = true,
                GroupUnitGap = 2,

                WheelScrollEnabled = WheelScrollEnabledFlag,
                TouchScrollEnabled = TouchScrollEnabledFlag,
            };
            pageLayout.Add(nlistV);

            // The scroll bar area is hidden only if the list exposes that element.
            var elementScrollBarArea = nlistV.GetElement(CommonData.ScrollBarArea);
            if (elementScrollBarArea != null)
            {
                elementScrollBarArea.Hide();
            }

            nlistV.ItemClickEvent += OnItemClickEvent;
            nlistV.ListEvent += OnListEvent;
        }

        protected override void SetFocusScale(float FocusScale)
        {
            nlistV.ItemFocusScaleValue = FocusScale;
        }

        protected override void SetUnitPadding(ushort Left, ushort Right, ushort Top, ushort Bottom)
        {
            nlistV.UnitPadding = new Extents(Left, Right, Top, Bottom);
        }

        protected override void SetClippingUnitArea(ushort Left, ushort Right, ushort Top, ushort Bottom)
        {
            nlistV.ExpandingClippingArea = new ClippingArea
            {
                ExpandingType = "Fixed",
                ClippingUnitArea = new Extents(Left, Right, Top, Bottom),
            };
        }

        protected override void SetBridge(bool fixedFocus)
        {
            base.SetBridge(fixedFocus);
            nlistV.SetBridge(nListBridge);
        }

        /// <summary>
        /// Virtual so subclasses can replace click handling; only Click and Execute select the
        /// loaded item view.
        /// </summary>
        protected virtual void OnItemClickEvent(object sender, NList.ItemClickEventArgs e)
        {
            FSLogger.InfoC("OnItemClickEvent [" + viewModel.GetRoot().MenuID + "] [" + e.Type + "]");
            if (e.Type == "Click" || e.Type == "Execute")
            {
                var itemView = nlistV.GetLoadedItemView(e.GroupIndex, e.ItemIndex) as ComponentWrapper;
                if (itemView != null)
                {
                    itemView.Onselected(false);
                }
            }
        }

        protected virtual void OnListEvent(object sender, NList.ListEventArgs e)
        {
            FSLogger.Info(e.EventType.ToString());
            // GroupItemFocus carries the group in param[0] and the item in param[1], and the
            // previous position is saved before they overwrite the current one.
            if (e.EventType == NList.ListEventType.GroupItemFocus)
            {
                preFocusGroupIndex = currentFocusGroupIndex;
                preFocusItemIndex = currentFocusItemIndex;

                currentFocusGroupIndex = e.param[0];
                currentFocusItemIndex = e.param[1];

                FSLogger.Info("(" + preFocusGroupIndex + " " + preFocusItemIndex + ") => (" + currentFocusGroupIndex + " " + currentFocusItemIndex + ")");

                ReadFocusedItemVoiceGuide();
            }
            else if (e.EventType == NList.ListEventType.GroupFocus)
            {
                FirstTTS = true;
                preFocusGroupIndex = -1;
                preFocusItemIndex = -1;
            }
        }

        protected override bool IsListFocused()
        {
            if (nlistV == null || nlistV.HasFocus() == false)
            {
                return false;
            }
            return true;
        }

        protected override void ReadFocusedItemVoiceGuide()
        {
            // Speaks only with TTS on and the list focused.
            if (TTSWrapper.TTSOn && nlistV.HasFocus())
            {
                // The string is built in this order: the view guide, the index the bridge gives
                // for the current pair, the item guide, a next-depth hint looked up by the tile's
                // MenuID, and the enable status.
                string str = GetViewVoiceGuide();
                str += nListBridge.GetIndexOfAll(currentFocusGroupIndex, currentFocusItemIndex).ToString();
                str += " , ";
                NSTileViewModel tileViewModel = nListBridge.GetItemData(currentFocusGroupIndex, currentFocusItemIndex);
                str += TileHelper.GetItemVoiceGuide(tileViewModel);
                str += DataManager.GetInstance().GetNextDepthHintVoiceGuide(tileViewModel.MenuID);
                str += " , ";
                str += TileHelper.GetEnableStatusVoiceGuide(tileViewModel);

                FSLogger.Info("tts ReadVoiceGuide " + str);
                ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.ReadVoiceGuide, str);
            }
        }

        protected override void RequestShowLoading()
        {
            FSLogger.InfoC("RequestShowLoading! " + viewModel.GetRoot().MenuID);

            // A repeated request while loading is already shown is only logged, so the list is not
            // hidden twice.
            if (showLoadingFlag)
            {
                FSLogger.InfoC("Error, Loading is show!");
                return;
            }

            // The list is hidden before the base shows loading; the null-conditional lets this run
            // before the list exists.
            nlistV?.Hide();

            base.RequestShowLoading();
        }

        protected override void RequestHideLoading()
        {
            FSLogger.InfoC("RequestHideLoading! " + viewModel.GetRoot().MenuID);

            // Ignored when loading is not shown; otherwise the list is shown again before the base
            // hides loading, and unlike RequestShowLoading this dereferences nlistV without a null
            // check.
            if (!showLoadingFlag)
            {
                FSLogger.InfoC("Error, Loading is hide!");
                return;
            }

            nlistV.Show();

            base.RequestHideLoading();
        }
    }
}
