using System;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>The seek bar of a player: a value between a minimum and a maximum moved by Left/Right or a drag.</summary>
    public partial class PlaybackSlider : Component
    {
        private readonly TextLabel currentTime = new TextLabel { Name = "CurrentTime" };
        private readonly TextLabel totalTime = new TextLabel { Name = "TotalTime" };

        public PlaybackSlider(string presetName) : base(presetName, null)
        {
            Focusable = true;
            Add(currentTime);
            Add(totalTime);
        }

        public class ValueChangedArgs : EventArgs
        {
            public int CurrentValue { get; set; }
            public PanGestureState.DragAndDropMode DragAndDropMode { get; set; }
        }

        public event EventHandler<ValueChangedArgs> ValueChangedEvent;

        public int MinValue { get; set; }
        public int MaxValue { get; set; } = 100;
        public int CurrentValue { get; set; }
        /// <summary>How far Left/Right move the value (0: the keys do not move it).</summary>
        public int Step { get; set; }
        /// <summary>The play/pause icon on the handle.</summary>
        public string StateIconURL { get; set; }

        public string CurrentTime
        {
            get => currentTime.Text;
            set => currentTime.Text = value;
        }

        public string TotalTime
        {
            get => totalTime.Text;
            set => totalTime.Text = value;
        }

        /// <summary>Left/Right move the value by Step and raise ValueChangedEvent as a drop.</summary>
        public override bool OnKey(Key key)
        {
            if (key.State == Key.StateType.Down && Step > 0 && (key.KeyPressedName == "Left" || key.KeyPressedName == "Right"))
            {
                int value = CurrentValue + (key.KeyPressedName == "Right" ? Step : -Step);
                CurrentValue = Math.Max(MinValue, Math.Min(MaxValue, value));
                ValueChangedEvent?.Invoke(this, new ValueChangedArgs { CurrentValue = CurrentValue, DragAndDropMode = PanGestureState.DragAndDropMode.DROPPED });
                return true;
            }
            return base.OnKey(key);
        }
    }
}
