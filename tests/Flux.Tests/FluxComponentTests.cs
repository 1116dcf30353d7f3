using System;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.UIFW.UIConfig;
using Xunit;

namespace Flux.Tests
{
    [Collection("FLUX")]
    public class FluxComponentTests
    {
        static FluxComponentTests()
        {
            ComponentEntry.Initialize(System.IO.Path.Combine(AppContext.BaseDirectory, "res"));
        }

        private static void Press(string keyName)
        {
            Window.Instance.FeedKey(new Key(keyName, keyName, 0, 0, 0, Key.StateType.Down) { LogicalKey = keyName });
            Window.Instance.FeedKey(new Key(keyName, keyName, 0, 0, 0, Key.StateType.Up) { LogicalKey = keyName });
        }

        [Fact]
        public void StartUpRegistersPresetsAndLoadsColourTable()
        {
            Assert.True(PresetManager.IsRegistered("C_PIN1Line_01"));
            Assert.IsType<CPin1Line>(PresetManager.GetPreset("C_PIN1Line_01"));
            Assert.True(ColorChipTable.Instance.ExistColorChip("CC_Point3100"));
            Assert.True(ResourceUtility.IsFlux);
        }

        [Fact]
        public void BoxLayoutCentresChildInPaddedArea()
        {
            var box = new Layout(LayoutTypes.Box) { UnitSizeWidth = 30, UnitSizeHeight = 20 };
            box.LayoutParam.Padding = new Padding(2, 2, 0, 0);
            var child = new ComponentBase { UnitSizeWidth = 10, UnitSizeHeight = 4 };
            child.LayoutParam.ItemAlign = Aligns.Center;
            box.Add(child);

            box.UpdateLayout();

            // (30 - 2 - 2 - 10) / 2 + 2 = 10 units across, (20 - 4) / 2 = 8 units down; 4 pixels a unit.
            Assert.Equal(40, child.PositionX);
            Assert.Equal(32, child.PositionY);
        }

        [Fact]
        public void WrappingFlexRowsTakeBothPaddings()
        {
            var flex = new Layout(LayoutTypes.FlexH) { UnitSizeWidth = 30, UnitSizeHeight = 10 };
            flex.LayoutParam.Rearrange = RearrangeRules.On;
            flex.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Wrap;
            flex.LayoutParam.Padding = new Padding(0, 0, 2, 6);
            flex.Add(new ComponentBase { UnitSizeWidth = 20, UnitSizeHeight = 4 });
            flex.Add(new ComponentBase { UnitSizeWidth = 20, UnitSizeHeight = 4 });

            flex.UpdateLayout();

            // Two rows of 4 units between a top padding of 2 and a bottom padding of 6.
            Assert.Equal(16, flex.UnitSizeHeight);
        }

        [Fact]
        public void PinDigitsFillBoxesAndCompletionIsRaised()
        {
            var pin = new Pin1Line(4);
            Window.Instance.GetDefaultLayer().Add(pin);
            int lastIndex = -1;
            pin.PinInputEvent += (s, index) => lastIndex = index;
            FocusManager.Instance.SetCurrentFocusView(pin);

            Press("1");
            Press("2");
            Assert.Equal(new[] { 1, 2, -1, -1 }, pin.GetInputtedPins());
            Assert.True(pin.GetElement("PinBox2Image").Visibility);

            Press("3");
            Press("4");
            Assert.Equal(new[] { 1, 2, 3, 4 }, pin.GetInputtedPins());
            Assert.Equal(4, lastIndex);

            Press("BackSpace");
            Assert.Equal(-1, pin.GetInputtedPins()[3]);
            Assert.False(pin.GetElement("PinBox4Image").Visibility);
            pin.Dispose();
        }

        [Fact]
        public void PaginationMarksCurrentStep()
        {
            var pagination = new Pagination();
            pagination.TotalStep = 3;
            pagination.CurrentStep = 1;
            pagination.CurrentStep = 2;

            var steps = ((PaginationPresetBase)pagination.preset).Steps;
            Assert.Equal(3, steps.Count);
            Assert.False(steps[1].Selected);
            Assert.True(steps[2].Selected);
        }
    
        [Fact]
        public void LevelSliderStopsAtLastDotAndSelectsCurrent()
        {
            var slider = new LevelSlider { DotCount = 3 };
            int selected = -1;
            slider.SelectedDotChangedEvent += (s, e) => selected = e.NewSelectedDotIndex;

            Assert.True(slider.IncreaseCurrentDot());
            Assert.True(slider.IncreaseCurrentDot());
            Assert.False(slider.IncreaseCurrentDot());
            slider.SelectCurrentDot();

            Assert.Equal(2, selected);
            slider.Dispose();
        }

        [Fact]
        public void LevelSliderWithFewerDotsKeepsHandleOnLastDot()
        {
            var slider = new LevelSlider { DotCount = 5, UnitSizeWidth = 100, UnitSizeHeight = 10 };
            for (int i = 0; i < 4; i++)
            {
                slider.IncreaseCurrentDot();
            }

            slider.DotCount = 3;
            slider.UpdateLayout();

            Assert.Equal(2, slider.CurrentDotIndex);
            slider.Dispose();
        }

        [Fact]
        public void RuleVersionTextIsReadWithAPointInACommaLocale()
        {
            var culture = System.Globalization.CultureInfo.CurrentCulture;
            System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
            try
            {
                ComponentEntry.ResponsiveRuleMinimumVersion = "1.5";

                Assert.Equal("1.5", ComponentEntry.ResponsiveRuleMinimumVersion);
            }
            finally
            {
                ComponentEntry.ResponsiveRuleMinimumVersion = "1.0";
                System.Globalization.CultureInfo.CurrentCulture = culture;
            }
        }
    }
}
