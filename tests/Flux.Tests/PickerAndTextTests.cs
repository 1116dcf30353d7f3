using System;
using System.Collections.Generic;
using Tizen.Applications;
using Tizen.NUI;
using Tizen.TV.FLUX.Component;
using Xunit;

namespace Flux.Tests
{
    [Collection("FLUX")]
    public class PickerAndTextTests
    {
        static PickerAndTextTests()
        {
            ComponentEntry.Initialize(System.IO.Path.Combine(AppContext.BaseDirectory, "res"));
        }

        private static void Press(string keyName)
        {
            Window.Instance.FeedKey(new Key(keyName, keyName, 0, 0, 0, Key.StateType.Down) { LogicalKey = keyName });
            Window.Instance.FeedKey(new Key(keyName, keyName, 0, 0, 0, Key.StateType.Up) { LogicalKey = keyName });
            HostLoop.RunPending();
        }

        [Fact]
        public void PickerRightMovesToNextSpinnerAndUpStepsIt()
        {
            var picker = new PickerBase("P_BasicPicker_01") { Focusable = true };
            picker.CreatePicker(3, ":");
            Window.Instance.GetDefaultLayer().Add(picker);
            var events = new List<(EventTypes, int)>();
            picker.SpinControlEvent += (s, e) => events.Add((e.EventType, e.SpinControlIndex));
            FocusManager.Instance.SetCurrentFocusView(picker);

            Press("Right");
            Press("Up");
            Press("Up");

            Assert.Equal((EventTypes.ValueChanged, 1), events[events.Count - 1]);
            Assert.Contains((EventTypes.FocusChanged, 1), events);
            Assert.Equal(2, picker.pickerPreset.SpinArray[1].CurrentValue);
            Assert.Equal(0, picker.pickerPreset.SpinArray[0].CurrentValue);
            picker.Unparent();
        }

        [Fact]
        public void ScrollableTextTallerThanItsViewScrollsByLinesAndStopsAtTheEnd()
        {
            // 25 units = 100 pixels shown; five lines of 30 points (40 pixels) are 200 pixels tall.
            var text = new ScrollableText { UnitSizeWidth = 100, UnitSizeHeight = 25 };
            Window.Instance.GetDefaultLayer().Add(text);
            text.GetTextBox().PointSize = 30;
            int naturalHeight = 0;
            text.TextNaturalHeightChanged += (s, h) => naturalHeight = h;
            text.Text = "1\n2\n3\n4\n5";
            FocusManager.Instance.SetCurrentFocusView(text);

            Press("Down");
            Press("Down");
            Press("Down");
            Assert.Equal(-100, text.GetTextBox().PositionY);
            Press("Down");
            Assert.Equal(-100, text.GetTextBox().PositionY);
            Press("Up");

            Assert.Equal(200, naturalHeight);
            Assert.Equal(-60, text.GetTextBox().PositionY);
            text.Unparent();
        }
    }
}
