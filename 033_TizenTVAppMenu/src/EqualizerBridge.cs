/*
 * Shows a row of vertical equalizer sliders and reports each slider's value change as a
 * sound-equalizer data event. The list framework calls OnCreateItemView to build a slider and
 * OnBindItemView to give it its value, its name and its value-changed handler.
 * SliderValueChangedEvent later reads the band index back out of that name. UpdateItem writes a
 * new value into the stored data and notifies the list, while OnUpdateItemView only reapplies the
 * stored value to a view that is already bound. OnDestroyItemView detaches both handlers before
 * the view is disposed.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.FLUX.Component.Extension;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin.Common;

namespace Tizen.TV.App.Menu
{
    internal class EqualizerBridge : NListBridge
    {
        public Func<int, int, bool> BindItemCallBack;
        public Func<int, int, NListBridge.ItemFlags> GetItemFlag;
        protected List<int> groupDatas;
        /// <summary>
        /// Slider values per group. The constructor makes the caller's list the single group 0
        /// without copying it, so values written by UpdateItem also appear in the caller's list.
        /// </summary>
        protected List<List<int>> mDatas;

        public EqualizerBridge(List<int> datas)
        {
            mDatas = new List<List<int>>()
            {
                datas
            };
        }

        public override string GetItemViewType(int groupIndex, int itemIndex)
        {
            return base.GetItemViewType(groupIndex, itemIndex);
        }

        /// <summary>
        /// Builds one vertical slider, whose value is set later by OnBindItemView or
        /// OnUpdateItemView. The range of -10 to 10 in steps of 1 gives 21 positions, and the
        /// 9-unit width matches GetExpectedWidth.
        /// </summary>
        public override Component OnCreateItemView(string sliderValue)
        {
            FSLogger.InfoC("OnCreateItemView:" + sliderValue + " start");

            BasicSliderV sliderV = new BasicSliderV("C_BasicSliderV_01")
            {
                UnitSize = new UnitSize(9, 51),
                MinValue = -10,
                MaxValue = 10,
                Step = 1,
                TitleTop = "+",
                TitleBottom = "-",
                MinusIndicatorVisibility = false,
                PlusIndicatorVisibility = false,
                Focusable = true,
                RootLayoutItemGap = 0
            };

            // Only the hover handler is attached here; the value-changed handler is attached on
            // bind because it depends on the name given there.
            sliderV.HoverEvent += SliderHoverGained;

            // The title elements may be missing or of another type, so each one is styled only
            // when both the lookup and the cast succeed.
            TextBox plusTextBox = sliderV.GetElement("TitlePlus") as TextBox;
            if (plusTextBox != null)
            {
                plusTextBox.UnitSize = new UnitSize(9, 8);
                plusTextBox.LayoutParam.ItemAlign = Aligns.Bottom;
                plusTextBox.SetProperty(FontUtil.FontType.EqualizerSliderTitleTextBox);
            }

            TextBox minusTextBox = sliderV.GetElement("TitleMinus") as TextBox;
            if (minusTextBox != null)
            {
                minusTextBox.UnitSize = new UnitSize(9, 8);
                minusTextBox.LayoutParam.ItemAlign = Aligns.Bottom;
                minusTextBox.SetProperty(FontUtil.FontType.EqualizerSliderTitleTextBox);
            }

            // Colours the filled part of the bar with a named colour chip from the theme.
            sliderV.ThemeColor["CurrentBarColorInternal"].ColorChip = "CC_Point3100";

            return sliderV;
        }

        /// <summary>
        /// Recovers the band index from the name set in OnBindItemView. For example, "Slider_3"
        /// split on "_" yields "3", so index 3 and the current value are sent as an equalizer
        /// event, and the tooltip then shows the new value. Parsing throws if the name has no
        /// numeric second part.
        /// </summary>
        private void SliderValueChangedEvent(object sender, BasicSliderV.ValueChangedArgs e)
        {
            if (sender is BasicSliderV sliderV)
            {
                int sliderIndex = int.Parse(sliderV.Name.Split("_", StringSplitOptions.None)[1], CultureInfo.InvariantCulture);
                Singleton<DataEventHandler>.GetInstance().SendDataEvent(DataEvent.SetSoundEqualizerValue, sliderIndex, sliderV.CurrentValue);
                sliderV.TooltipLabel = sliderV.CurrentValue.ToString();
            }
        }

        /// <summary>
        /// Reacts only when the first touch point goes down: it refreshes the tooltip with the
        /// current value and returns true to mark the event handled. Every other hover state
        /// returns false.
        /// </summary>
        private bool SliderHoverGained(object sender, Tizen.NUI.BaseComponents.View.HoverEventArgs e)
        {
            if (sender is BasicSliderV slider && e.Hover.GetState(0) == PointStateType.Down)
            {
                slider.TooltipLabel = slider.CurrentValue.ToString();

                return true;
            }

            return false;
        }

        /// <summary>
        /// Detaches the handlers added in OnCreateItemView and OnBindItemView before disposal, so
        /// the disposed slider no longer calls into this bridge.
        /// </summary>
        public override void OnDestroyItemView(Component itemView)
        {
            FSLogger.InfoC("OnDestroyItemView");
            if (itemView is BasicSliderV itemSlider)
            {
                itemSlider.ValueChangedEvent -= SliderValueChangedEvent;
                itemSlider.HoverEvent -= SliderHoverGained;
            }
            EraseUtil.DisposeAndEraseComponent<Component>(ref itemView);
        }

        /// <summary>
        /// Refreshes only the value of a view that is already bound; unlike OnBindItemView, it
        /// neither renames the slider nor adds a handler. Indexes out of range return false and
        /// leave the view untouched.
        /// </summary>
        public override bool OnUpdateItemView(Component itemView, int groupIndex, int itemIndex)
        {
            FSLogger.InfoC("OnUpdateItemView Start");

            if (IsItemIndexValid(groupIndex, itemIndex) == false)
            {
                return false;
            }

            if (itemView is BasicSliderV sliderV)
            {
                sliderV.CurrentValue = mDatas[groupIndex][itemIndex];
            }

            itemView.UpdateLayout();
            FSLogger.InfoC("OnUpdateItemView End");

            return true;
        }

        /// <summary>
        /// The name "Slider_{itemIndex}" is what SliderValueChangedEvent parses back, so the two
        /// formats must stay in step. Indexes that are not valid leave the view unchanged.
        /// </summary>
        public override void OnBindItemView(Component itemView, int groupIndex, int itemIndex)
        {
            FSLogger.InfoC($"OnBindItemView Start {groupIndex} {itemIndex}");

            if (IsItemIndexValid(groupIndex, itemIndex) == false)
            {
                return;
            }

            if (itemView is BasicSliderV sliderV)
            {
                sliderV.CurrentValue = mDatas[groupIndex][itemIndex];
                sliderV.Name = $"Slider_{itemIndex}";
                sliderV.ValueChangedEvent += SliderValueChangedEvent;
            }

            itemView.UpdateLayout();
            FSLogger.InfoC("OnBindItemView End");
        }

        /// <summary>
        /// An item is focusable exactly when both of its indexes fall inside the stored data.
        /// </summary>
        public override bool IsItemFocusable(int groupIndex, int itemIndex)
        {
            if (IsGroupIndexValid(groupIndex) == false || IsItemIndexValid(groupIndex, itemIndex) == false)
            { 
                return false;
            }

            return true;
        }

        public override int GetExpectedWidth(int groupIndex, int itemIndex)
        {
            return 9;
        }

        /// <summary>
        /// 9 by 59 units, while the slider itself is created at 9 by 51.
        /// </summary>
        public override UnitSize ExpectedItemUnitSize(int groupIndex, int itemIndex)
        {
            return new UnitSize(9, 59);
        }

        /// <summary>
        /// With the single group made by the constructor this returns 1, and null data gives 0.
        /// </summary>
        public override int GetGroupCount()
        {
            if (mDatas == null)
            {
                return 0;
            }

            return mDatas.Count;
        }

        public override int GetItemCount(int groupIndex)
        {
            if (IsGroupIndexValid(groupIndex) == false)
            {
                return 0;
            }

            return mDatas[groupIndex].Count;
        }

        /// <summary>
        /// Stores the value and notifies the base list of the change at this position, so the shown
        /// slider can be refreshed. Indexes out of range are ignored.
        /// </summary>
        public void UpdateItem(int groupIndex, int itemIndex, int data)
        {
            FSLogger.InfoC("UpdateItem Start! groupIndex: %d1, itemIndex: %d2,value:%d3", groupIndex, itemIndex, data);

            if (IsItemIndexValid(groupIndex, itemIndex) == false)
            {
                return;
            }

            mDatas[groupIndex][itemIndex] = data;
            NotifyDataChanged(groupIndex, itemIndex, 1);

            FSLogger.InfoC("UpdateItem End");
        }

        /// <summary>
        /// IsGroupIndexValid
        /// </summary>
        /// <param name="groupIndex">groupIndex</param>
        /// <returns>Validated groupIndex</returns>
        private bool IsGroupIndexValid(int groupIndex)
        {
            // Valid group indexes run from 0 to mDatas.Count - 1, so with the single group only 0
            // passes.
            if (groupIndex < 0)
            {
                return false;
            }

            if (groupIndex >= mDatas.Count)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// IsItemIndexValid
        /// </summary>
        /// <param name="groupIndex">groupIndex</param>
        /// <param name="itemIndex">itemIndex</param>
        /// <returns>Validated itemIndex</returns>
        private bool IsItemIndexValid(int groupIndex, int itemIndex)
        {
            // The group is checked first, so mDatas[groupIndex] is read only for a group in range.
            // Items 0 to Count - 1 pass; with 10 values, for example, index 10 fails.
            if (IsGroupIndexValid(groupIndex) == false)
            {
                return false;
            }

            if (itemIndex < 0)
            {
                return false;
            }

            if (itemIndex >= mDatas[groupIndex].Count)
            {
                return false;
            }

            return true;
        }
    }
}
