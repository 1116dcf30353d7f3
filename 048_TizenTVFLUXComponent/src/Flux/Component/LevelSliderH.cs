using System;
using Tizen.NUI;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>A slider of DotCount dots: Left/Right move the current dot, Return selects it.</summary>
    public class LevelSliderH : Component
    {
        private int currentDotIndex;
        private int selectedDotIndex;

        public LevelSliderH(string presetName) : base(presetName, "LevelSliderH")
        {
            Focusable = true;
            AddElement("TextLeft", new TextBox("C_TextBoxSingleLine_01"));
            var slider = AddElement("Slider", new Component());
            slider.Add(new ImageBox { ResourceUrl = "i_img_levelslider_bg.svg" });
            AddElement("TextRight", new TextBox("C_TextBoxSingleLine_01"));
            KeyEvent += OnLevelKey;
        }

        public event EventHandler<ValueChangedArgs> ValueChangedEvent;

        public event EventHandler<SelectedDotChangedArgs> SelectedDotChangedEvent;

        public int DotCount { get; set; } = 3;

        public bool GradientBarEnabled { get; set; } = true;

        public string TextLeft
        {
            get => (GetElement("TextLeft") as TextBox).Text;
            set => (GetElement("TextLeft") as TextBox).Text = value;
        }

        public string TextRight
        {
            get => (GetElement("TextRight") as TextBox).Text;
            set => (GetElement("TextRight") as TextBox).Text = value;
        }

        public int CurrentDotIndex
        {
            get => currentDotIndex;
            set => currentDotIndex = value;
        }

        public int SelectedDotIndex
        {
            get => selectedDotIndex;
            set
            {
                if (value != selectedDotIndex)
                {
                    int previous = selectedDotIndex;
                    selectedDotIndex = value;
                    SelectedDotChangedEvent?.Invoke(this, new SelectedDotChangedArgs { PreviousSelectedDotIndex = previous, NewSelectedDotIndex = value });
                }
            }
        }

        private bool OnLevelKey(object sender, KeyEventArgs e)
        {
            if (e.Key.State != Key.StateType.Down || Disabled)
            {
                return false;
            }
            switch (e.Key.KeyPressedName)
            {
                case "Left":
                case "Right":
                    int next = currentDotIndex + (e.Key.KeyPressedName == "Right" ? 1 : -1);
                    if (next < 0 || next >= DotCount)
                    {
                        return false;
                    }
                    int current = currentDotIndex;
                    currentDotIndex = next;
                    ValueChangedEvent?.Invoke(this, new ValueChangedArgs { CurrentDotIndex = current, NextDotIndex = next });
                    return true;
                case "Return":
                    SelectedDotIndex = currentDotIndex;
                    return true;
            }
            return false;
        }

        public class ValueChangedArgs : EventArgs
        {
            public int CurrentDotIndex { get; set; }
            public int NextDotIndex { get; set; }
        }

        public class SelectedDotChangedArgs : EventArgs
        {
            public int PreviousSelectedDotIndex { get; set; }
            public int NewSelectedDotIndex { get; set; }
        }
    }
}
