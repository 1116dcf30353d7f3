/*
 * Adapts a list of ImmersiveBannerItemData to the NList item-view callbacks, with one group when
 * data is present and one item per entry. Item views are built from a single preset, sized to the
 * window, then hidden and lowered on bind. On unbind they are stripped of their sub-views and
 * their button handler. No item is focusable, and button presses go to the ItemAreaButtonExecute
 * callback. UpdateData replaces one entry and ResetData swaps the whole list, each followed by a
 * change notification.
 */
using System.Collections.Generic;

namespace Tizen.TV.FLUX.Component.Extension.src.Pattern.ImmersiveBanner
{
    internal class ImmersiveBannerBridge : NListBridge
    {
        internal string ItemPresetName { get; set; } = "C_ImmersiveBannerItem_01";
        /// <summary>
        /// Receives the sender of any bound item's button Execute; while it is null, presses do
        /// nothing.
        /// </summary>
        internal global::System.Action<object> ItemAreaButtonExecute = null;
        protected List<ImmersiveBannerItemData> mDatas;

        /// <summary>
        /// Read once from the window's unit size when the bridge is created; BannerUnitWidth can
        /// overwrite it, and later binds and GetExpectedWidth use the new value.
        /// </summary>
        private int bannerUnitWidth = (int)TVWindow.GetWindowUnitSize(Tizen.NUI.Window.Instance).Width;

        public ImmersiveBannerBridge(List<ImmersiveBannerItemData> datas)
        {
            mDatas = datas;
        }

        public override Component OnCreateItemView(string viewType)
        {
            Component itemView = null;

            // viewType is ignored: every view comes from ItemPresetName and is created
            // unfocusable.
            itemView = new ImmersiveBannerItem(this.ItemPresetName)
            {
                Focusable = false
            };

            return itemView;
        }

        public override void OnBindItemView(Component itemView, int groupIndex, int itemIndex)
        {
            // The group index is not checked; with null data the item count is 0, so every index
            // fails and nothing is bound.
            if (!IsValidItemIndex(0, itemIndex))
            {
                return;
            }
            var itemData = mDatas[itemIndex];

            // A view of any other type is left untouched.
            if ((itemView is ImmersiveBannerItem bannerItem) == false)
            {
                return;
            }
            bannerItem.Name = "ImmersiveBannerItem" + itemIndex;
            bannerItem.ClippingMode = Tizen.NUI.ClippingModeType.ClipToBoundingBox;
            // For the height below, landscape takes the window unit height; in portrait,
            // bannerUnitWidth 96 with a 1080x1920 window gives (int)(96 * 1080 / 1920) = 54.
            bannerItem.UnitSizeWidth = bannerUnitWidth;
            // Adjust the height to match the window ratio.
            if (Tizen.NUI.Window.Instance.Size.Width > Tizen.NUI.Window.Instance.Size.Height)
            {
                // In Landscape, the height is adjusted on the basis of the Height.
                bannerItem.UnitSizeHeight = (int)TVWindow.GetWindowUnitSize(Tizen.NUI.Window.Instance).Height;
            }
            else
            {
                // In Portrait, the height is adjusted on the basis of the Width.
                bannerItem.UnitSizeHeight = (int)(bannerUnitWidth * ((float)Tizen.NUI.Window.Instance.Size.Width / Tizen.NUI.Window.Instance.Size.Height));
            }
            bannerItem.MainImageResource = itemData.MainResourceURL;
            bannerItem.SubImageUnitSize = itemData.SubImageUnitSize;
            bannerItem.SubImageResource = itemData.SubResourceURL;
            bannerItem.ButtonText = itemData.ButtonTextString;
            bannerItem.EnablePagination = itemData.EnablePagination;
            // TotalStep is the full list count and CurrentStep the zero-based index; item 2 of 5
            // gives 5 and 2.
            bannerItem.TotalStep = mDatas.Count;
            bannerItem.CurrentStep = itemIndex;
            bannerItem.ItemAreaPadding = new Padding(itemData.ItemAreaPaddingLeft, itemData.ItemAreaPaddingRight, itemData.ItemAreaPaddingTop, itemData.ItemAreaPaddingBottom);

            // Each bound view starts hidden and at the bottom of its siblings; nothing in this
            // bridge shows or raises it again.
            bannerItem.Hide();
            bannerItem.LowerToBottom();
            if (bannerItem.Button != null)
            {
                // A handler is attached on each bind, and OnUnBindItemView detaches it before
                // disposing the button.
                bannerItem.Button.Execute += OnButtonExecute;
            }
            bannerItem.UpdateLayout();
        }

        public override void OnUnBindItemView(string itemViewType, Component itemView)
        {
            if ((itemView as ImmersiveBannerItem) is ImmersiveBannerItem bannerItem)
            {
                // Resets the bound fields to empty defaults: null resources and padding,
                // pagination enabled, and steps at 0.
                bannerItem.MainImageResource = null;
                bannerItem.SubImageUnitSize = null;
                bannerItem.SubImageResource = null;
                bannerItem.ButtonText = null;
                bannerItem.EnablePagination = true;
                bannerItem.TotalStep = 0;
                bannerItem.CurrentStep = 0;
                bannerItem.ItemAreaPadding = null;
                // Disposes the sub-views inside ItemArea and then ItemArea itself, nulling each
                // reference so the view keeps none of them.
                if (bannerItem.ItemArea != null)
                {
                    if (bannerItem.SubImage != null)
                    {
                        bannerItem.SubImage.Dispose();
                        bannerItem.SubImage = null;
                    }
                    if (bannerItem.Button != null)
                    {
                        // Detaching before Dispose leaves the disposed button with no handler
                        // pointing at this bridge.
                        bannerItem.Button.Execute -= this.OnButtonExecute;
                        bannerItem.Button.Dispose();
                        bannerItem.Button = null;
                    }
                    if (bannerItem.Pagination != null)
                    {
                        bannerItem.Pagination.Dispose();
                        bannerItem.Pagination = null;
                    }
                    // Unparent takes ItemArea out of the view tree before it is disposed.
                    bannerItem.ItemArea.Unparent();
                    bannerItem.ItemArea.Dispose();
                    bannerItem.ItemArea = null;
                }
            }
        }

        public override void OnDestroyItemView(Component tile)
        {
            if (tile != null)
            {
                tile.Dispose();
            }
        }

        /// <summary>
        /// Every item reports the same width, whatever the indices.
        /// </summary>
        public override int GetExpectedWidth(int groupIndex, int itemIndex)
        {
            return bannerUnitWidth;
        }

        public override int GetGroupCount()
        {
            // Null data means no groups; any list, even an empty one, gives exactly one group.
            return (mDatas == null) ? 0 : 1;
        }

        public override int GetItemCount(int groupIndex)
        {
            // groupIndex is ignored, because the single group holds every entry.
            return (mDatas == null) ? 0 : mDatas.Count;
        }

        protected bool IsValidItemIndex(int groupIndex, int itemIndex)
        {
            // Only the item index is range-checked; groupIndex serves just to get the count.
            if (itemIndex >= 0 && itemIndex < this.GetItemCount(groupIndex))
            {
                return true;
            }
            return false;
        }

        public override NListBridge.ItemFlags GetItemFlagsAt(int groupIndex, int itemIndex)
        {
            // Every item gets SuppressRaiseViewOnFocus, whatever the indices.
            return NListBridge.ItemFlags.SuppressRaiseViewOnFocus;
        }

        public override bool IsItemFocusable(int groupIndex, int itemIndex)
        {
            // No banner item can take focus.
            return false;
        }

        internal void UpdateData(int groupIndex, int itemIndex, ImmersiveBannerItemData newData)
        {
            // An index outside the current list is ignored and no notification is sent.
            if (!IsValidItemIndex(groupIndex, itemIndex))
            {
                return;
            }
            mDatas[itemIndex] = newData;

            // Reports one changed item starting at itemIndex.
            NotifyDataChanged(groupIndex, itemIndex, 1);
        }

        internal void ResetData(List<ImmersiveBannerItemData> datas)
        {
            // Clears the old list in place before swapping, so a caller still holding that list
            // sees it empty. The same list passed again is kept as it is.
            if (datas != mDatas)
            {
                // Passing false avoids a second reset notification, since the one below covers
                // both steps.
                this.ClearData(false);
            }

            mDatas = datas;

            // Sent once, after the swap, so the notification refers to the new list.
            this.NotifyDataReset();
        }

        internal int BannerUnitWidth { get => bannerUnitWidth; set => bannerUnitWidth = value; }

        private void OnButtonExecute(object sender, Component.ExecuteEventArgs e)
        {
            // Forwards only the sender; the event arguments are dropped.
            ItemAreaButtonExecute?.Invoke(sender);
        }

        private void ClearData(bool notify)
        {
            if (mDatas == null)
            {
                return;
            }

            // Clears the list object itself, so any other holder of it also sees it empty.
            mDatas.Clear();
            mDatas = null;

            if (notify)
            {
                this.NotifyDataReset();
            }
        }

    }
}
