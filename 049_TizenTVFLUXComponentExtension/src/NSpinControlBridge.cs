/*
 * Supplies a vertical spin list with its rows: it holds the item data as a list of groups, creates
 * one single-line text box per row, and fills each box with the text, selection, disabled state,
 * alignment and size of the item bound to it. The owning control sets itemAlign, itemSize and
 * pointSize on this object, and OnCreateItemView and OnBindItemView read them on every call. Each
 * data access goes through IsValidItemIndex, so out-of-range requests and requests after Clear
 * return nothing instead of throwing. UpdateData, ClearData and ResetData report their changes
 * through the base class's notify methods.
 */
using System.Collections.Generic;
using Tizen.NUI;

namespace Tizen.TV.FLUX.Component.Extension
{
    /// <summary>
    /// NSpinControl을 위한 Bridge 구현체 클래스입니다.
    /// 적어도 1개의 Group이 항상 존재합니다.
    /// </summary>
    internal class NSpinControlBridge : NListBridge
    {
        /// <summary>
        /// Groups of items. The constructor wraps the caller's list as group 0 without copying it,
        /// so ClearData and Clear also empty the list the caller passed in.
        /// </summary>
        protected List<List<NSpinControlItemData>> mDatas;
        internal NSpinControlV.ItemHorizontalAlignType itemAlign;
        /// <summary>
        /// Unit width and height given to every bound row and reported by the expected-size
        /// methods. The owning control replaces it with the preset's item size.
        /// </summary>
        internal UnitSize itemSize = new UnitSize(31, 7);
        internal int pointSize = Constant.T28;

        public NSpinControlBridge(List<NSpinControlItemData> datas)
        {
            mDatas = new List<List<NSpinControlItemData>> { datas };
        }

        public void Clear()
        {
            // Clears without notifying and then drops the groups. After this, GetGroupCount
            // returns 0, every index check fails and GetData returns null.
            ClearData(false);
            mDatas = null;
        }

        public override Component OnCreateItemView(string viewType)
        {
            // Rows are built non-focusable, with focus and select motions off. Their height is
            // fixed in pixels here, and the real unit size is set in OnBindItemView.
            TextBox newItem = new TextBox("C_TextBoxSingleLine_01")
            {
                VerticalAlign = VerticalAlignment.Center,
                PointSize = pointSize,
                ThemeTextColorChip = "CC_Basic170",
                TextWeight = "QuavilorOneUI_500",
                DefaultFocusMotionEnabled = false,
                DefaultSelectMotionEnabled = false,
                MultiLine = false,
                Focusable = false
            };

            Component newObject = newItem;

            newObject.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            newObject.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FixedInPixel;

            return newObject;
        }

        public override void OnBindItemView(Component itemView, int groupIndex, int itemIndex)
        {
            // Data가 invalid할 경우 기존 설정값 그대로 유지
            if (!IsValidItemIndex(groupIndex, itemIndex))
            {
                // Returning here also skips the resize and the SizeChanged call below.
                return;
            }

            NSpinControlItemData itemData = mDatas[groupIndex][itemIndex];

            if (itemView is TextBox)
            {
                TextBox item = itemView as TextBox;
                // The name is built from the text, so text "10" gives "Item10".
                item.Name = "Item" + itemData.TextString;

                item.Text = itemData.TextString;

                item.Selected = itemData.Selected;
                item.Disabled = itemData.Disabled;

                item.PointingBehavior = PointingBehaviorMode.Pass;
                item.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;

                // Only Center resets UnitPadding to zero. Left and Right keep whatever padding the
                // view already had.
                if (itemAlign == NSpinControlV.ItemHorizontalAlignType.Center)
                {
                    item.ParentOrigin = ParentOrigin.Center;
                    item.PivotPoint = PivotPoint.Center;
                    item.HorizontalAlign = HorizontalAlignment.Center;
                    item.UnitPadding = new Extents(0, 0, 0, 0);
                }
                else if (itemAlign == NSpinControlV.ItemHorizontalAlignType.Left)
                {
                    item.ParentOrigin = ParentOrigin.CenterLeft;
                    item.PivotPoint = PivotPoint.CenterLeft;
                    item.HorizontalAlign = HorizontalAlignment.Begin;
                }
                else if (itemAlign == NSpinControlV.ItemHorizontalAlignType.Right)
                {
                    item.ParentOrigin = ParentOrigin.CenterRight;
                    item.PivotPoint = PivotPoint.CenterRight;
                    item.HorizontalAlign = HorizontalAlignment.End;
                }
            }

            // Size is applied to every view, whether it is a text box or not. SizeChanged is
            // raised after the layout update, so listeners see the new size.
            itemView.UnitSizeWidth = itemSize.Width;
            itemView.UnitSizeHeight = itemSize.Height;

            itemView.UpdateLayout();
            SizeChanged?.Invoke(itemView);
        }

        public override void OnUnBindItemView(string itemViewType, Component itemView)
        {
        }

        public override void OnDestroyItemView(Component tile)
        {
            // A null view is ignored; any other view is disposed when the list destroys it.
            if (tile != null)
            {
                tile.Dispose();
            }
        }

        public override void OnDestroyGroupTitle(Component titleView)
        {
            if (titleView != null)
            {
                titleView.Dispose();
            }
        }

        public override int GetGroupCount()
        {
            // After Clear the groups are null, so this reports zero groups.
            return (mDatas != null) ? mDatas.Count : 0;
        }

        public override int GetItemCount(int groupIndex)
        {
            if (!IsValidGroupIndex(groupIndex))
            {
                return 0;
            }

            return mDatas[groupIndex].Count;
        }

        protected bool IsValidGroupIndex(int groupIndex)
        {
            if ((groupIndex >= 0) && (groupIndex < GetGroupCount()))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// GetItemCount returns 0 for an invalid group, so this one check also rejects bad group
        /// indices. For example, group 1 of a single-group list fails for any item index.
        /// </summary>
        protected bool IsValidItemIndex(int groupIndex, int itemIndex)
        {
            if ((itemIndex >= 0) && (itemIndex < GetItemCount(groupIndex)))
            {
                return true;
            }

            return false;
        }

        internal NSpinControlItemData GetData(int groupIndex, int itemIndex)
        {
            if (!IsValidItemIndex(groupIndex, itemIndex))
            {
                return null;
            }

            return mDatas[groupIndex][itemIndex];
        }

        internal void UpdateData(int groupIndex, int itemIndex, NSpinControlItemData newData)
        {
            if (!IsValidItemIndex(groupIndex, itemIndex))
            {
                return;
            }

            // Replaces the stored object itself, then reports a change of one item at that
            // position.
            mDatas[groupIndex][itemIndex] = newData;

            NotifyDataChanged(groupIndex, itemIndex, 1);
        }

        internal void ResetData()
        {
            // Keeps the data but asks for a full rebind. The control calls this when alignment
            // changes.
            NotifyDataReset();
        }

        internal void ClearData()
        {
            ClearData(true);
        }

        private void ClearData(bool notify)
        {
            if (mDatas == null)
            {
                return;
            }

            for (int i = 0; i < mDatas.Count; i++)
            {
                mDatas[i].Clear();
            }
            mDatas.Clear();

            if (notify)
            {
                NotifyDataReset();
            }
        }

        /// <summary>
        /// A title row of 6 units is reserved only when there is more than one group. With the
        /// single group built by the constructor it is 0.
        /// </summary>
        public override int ExpectedTitleUnitHeight(int groupIndex)
        {
            return (GetGroupCount() > 1) ? 6 : 0;
        }

        public override int GetExpectedWidth(int groupIndex, int itemIndex)
        {
            return itemSize.Width;
        }

        public override UnitSize ExpectedItemUnitSize(int groupIndex, int itemIndex)
        {
            // Returns a new UnitSize on each call, so callers cannot change itemSize through the
            // result.
            return new UnitSize(itemSize.Width, itemSize.Height);
        }
    }
}
