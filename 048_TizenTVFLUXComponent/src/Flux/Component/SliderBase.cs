using System;
using Tizen.NUI;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>A slider between MinValue and MaxValue moved by Step: the arrow keys of its direction step it.</summary>
    public class SliderBase : Component
    {
        private int currentValue;
        private readonly string increaseKey;
        private readonly string decreaseKey;

        protected SliderBase(string presetName, string type, string increaseKey, string decreaseKey) : base(presetName, type)
        {
            this.increaseKey = increaseKey;
            this.decreaseKey = decreaseKey;
            Focusable = true;
            AddElement("TitleMinus", new TextBox("C_TextBoxSingleLine_01"));
            AddElement("Slider", new Component());
            AddElement("TitlePlus", new TextBox("C_TextBoxSingleLine_01"));
            Tooltip = AddElement("Tooltip", new Tooltip("C_TooltipSingleLine_01") { MinimumUnitSize = new UnitSize(0, 0), MaximumUnitSize = new UnitSize(0, 0) });
        }

        public event EventHandler<ValueChangedArgs> ValueChangedEvent;

        public int MinValue { get; set; }

        public int MaxValue { get; set; } = 100;

        public int Step { get; set; } = 1;

        public int CurrentValue
        {
            get => currentValue;
            set
            {
                if (value != currentValue)
                {
                    int previous = currentValue;
                    currentValue = value;
                    ValueChangedEvent?.Invoke(this, new ValueChangedArgs { PreviousValue = previous, CurrentValue = value });
                }
            }
        }

        public int RootLayoutItemGap { get; set; }

        public bool MinusIndicatorVisibility { get; set; } = true;

        public bool PlusIndicatorVisibility { get; set; } = true;

        public SliderPresetBase.TooltipPositionTypes TooltipPositionType { get; set; }

        public Tooltip Tooltip { get; }

        public string TooltipText { get; set; }

        public string TooltipLabel
        {
            get => Tooltip.Text;
            set => Tooltip.Text = value;
        }

        /// <summary>Steps the value for the slider's arrow keys, kept within MinValue..MaxValue.</summary>
        internal bool StepByKey(Key key)
        {
            if (key.State != Key.StateType.Down || Disabled)
            {
                return false;
            }
            int direction = key.KeyPressedName == increaseKey ? 1 : key.KeyPressedName == decreaseKey ? -1 : 0;
            if (direction == 0)
            {
                return false;
            }
            CurrentValue = Math.Max(MinValue, Math.Min(MaxValue, currentValue + direction * Step));
            return true;
        }

        public class ValueChangedArgs : EventArgs
        {
            public int PreviousValue { get; set; }
            public int CurrentValue { get; set; }
        }
    }
}
