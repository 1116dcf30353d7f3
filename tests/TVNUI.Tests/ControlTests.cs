using System;
using System.Linq;
using System.Reflection;
using System.Threading;
using Tizen.Applications;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.NUI;
using Xunit;
using Button = Tizen.TV.NUI.Button;

namespace TVNUI.Tests
{
    // The controls share the window, the focus manager and the host loop: run one at a time.
    [Collection("nui")]
    public class ControlTests
    {
        private static void Press(View focus, string key)
        {
            FocusManager.Instance.SetCurrentFocusView(focus);
            Window.Instance.FeedKey(new Key(key, key, 0, 0, 0, Key.StateType.Down));
            Window.Instance.FeedKey(new Key(key, key, 0, 0, 0, Key.StateType.Up));
            HostLoop.RunPending();
        }

        [Fact]
        public void ButtonReturnClicks()
        {
            var button = new Button("C_ButtonBasic_WhiteText") { Text = "Install", Focusable = true };
            Window.Instance.Add(button);
            int clicks = 0;
            button.ClickedEvent += (s, e) => clicks++;

            Press(button, "Return");

            Assert.Equal(1, clicks);
            button.Unparent();
        }

        [Fact]
        public void ButtonTooltipShowsTextWithBraces()
        {
            var button = new Button("C_ButtonBasic_WhiteText") { Text = "Rename", Focusable = true };
            Window.Instance.Add(button);

            button.TooltipsText = "Rename {file}";

            Assert.Equal("Rename {file}", button.TooltipsText);
            button.Unparent();
        }

        [Fact]
        public void RadioButtonGroupKeepsOneChecked()
        {
            var group = new RadioButtonGroup();
            var first = new RadioButton("C_RadioButton_White");
            var second = new RadioButton("C_RadioButton_White");
            group.Add(first);
            group.Add(second);

            first.CheckState = true;
            second.CheckState = true;

            Assert.False(first.CheckState);
            Assert.True(second.CheckState);
            Assert.Equal(1, second.Index);
        }

        [Fact]
        public void SwitchTurnsOnAndTells()
        {
            var sw = new Switch();
            sw.Update(new Switch.Attributes { CurrentState = Switch.OnOffStates.Off, OnImageArray = new[] { "on_00.png", "on_19.png" }, OffImageArray = new[] { "off_19.png" } });
            int events = 0;
            sw.StateChangeEvent += (s, e) => events++;

            sw.CurrentState = Switch.OnOffStates.On;
            sw.CurrentState = Switch.OnOffStates.On;

            Assert.Equal(Switch.OnOffStates.OnState, sw.CurrentState);
            Assert.Equal(1, events);
        }

        internal static System.Collections.Generic.IEnumerable<View> Descendants(View view)
        {
            for (uint i = 0; i < view.ChildCount; i++)
            {
                View child = view.GetChildAt(i);
                yield return child;
                foreach (View inner in Descendants(child))
                {
                    yield return inner;
                }
            }
        }

        [Fact]
        public void SliderShowsValueOnlyInRange()
        {
            var slider = new Slider((Slider.Attributes)null) { Size2D = new Size2D(400, 40), MinValue = 0, MaxValue = 10 };
            Tooltip tooltip = Descendants(slider).OfType<Tooltip>().First();

            slider.CurrentValue = 7;
            Assert.Equal("7", tooltip.Text);
            slider.CurrentValue = 15;

            Assert.Equal(15, slider.CurrentValue);
            Assert.Equal("7", tooltip.Text);
        }

        [Fact]
        public void PinFieldDigitsComplete()
        {
            var pin = new PinField("C_PINFIELD1Line_White") { Focusable = true };
            Window.Instance.Add(pin);
            int[] completed = null;
            pin.PinInputCompletedEvent += (s, e) => completed = pin.GetInputtedPins();

            foreach (string digit in new[] { "1", "2", "3", "4" })
            {
                Press(pin, digit);
            }

            Assert.Equal(new[] { 1, 2, 3, 4 }, completed);
            pin.Unparent();
        }

        [Fact]
        public void PinPopupTellsWhetherTheDigitsMatchTheSavedPin()
        {
            Tizen.TV.System.Information.SystemSettings.SetValueString(Tizen.TV.System.Information.SystemSettingsKey.TvInputPin1, "1234");
            var popup = new PinPopup("C_PIN1Line_White") { Focusable = true };
            Window.Instance.Add(popup);
            bool? correct = null;
            popup.PinInputCompletedEvent += (s, e) => correct = e.AreInputtedPinsCorrect;

            foreach (string digit in new[] { "1", "2", "3", "4" })
            {
                Press(popup, digit);
            }

            Assert.True(correct);
            popup.Unparent();
        }

        [Fact]
        public void ToastPopupHidesAfterItsTime()
        {
            var toast = new ToastPopup("C_PopupToast_White") { Text = "Installed" };
            Window.Instance.Add(toast);

            toast.Show(50, true);
            HostLoop.RunPending();
            Assert.True(toast.Visibility);
            Thread.Sleep(120);
            HostLoop.RunPending();

            Assert.Null(toast.GetParent());
        }

        [Fact]
        public void DateTimeInfoFormatsCustomTime()
        {
            var info = new DateTimeInfo((DateTimeInfo.Attributes)null)
            {
                Type = DateTimeInfo.FormatType.MonthDayHourMinAMPM,
                Style = DateTimeInfo.DataStyle.Customed,
            };
            var when = new DateTime(2026, 3, 5, 14, 7, 0);

            info.DateTime = when;

            TextLabel label = Enumerable.Range(0, (int)info.ChildCount).Select(i => info.GetChildAt((uint)i)).OfType<TextLabel>().First();
            Assert.Equal(when.ToString("M") + ", " + when.ToString("h:mm tt"), label.Text);
        }

        [Fact]
        public void RemoteRestoresFocusSavedBeforePointerUseWithNoFocus()
        {
            var view = new View { Focusable = true };
            Window.Instance.Add(view);
            FocusManager.Instance.ClearFocus();
            MethodInfo deviceChanged = typeof(InputDeviceManager).GetMethod("OnLastInputDeviceCallback", BindingFlags.NonPublic | BindingFlags.Instance);
            Type devClass = deviceChanged.GetParameters()[0].ParameterType;

            InputDeviceManager.Instance.SaveCurrentFocusView(view);
            deviceChanged.Invoke(InputDeviceManager.Instance, new[] { Enum.ToObject(devClass, 1) }); // mouse
            deviceChanged.Invoke(InputDeviceManager.Instance, new[] { Enum.ToObject(devClass, 0) }); // remote

            Assert.Same(view, FocusManager.Instance.GetCurrentFocusView());
            view.Unparent();
        }
    }
}
