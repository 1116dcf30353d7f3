using System.Linq;
using VirtualRemoteControl.Core.Models;
using VirtualRemoteControl.Core.Shared;
using VirtualRemoteControl.Core.ViewModels;
using Xunit;

namespace Remote.Tests
{
    public class RemoteCoreTests
    {
        [Fact]
        public void ColorPadSpeaksSendsTheColourKeyAndHides()
        {
            var svc = new FakeServices();
            var vm = new ColorPadViewModel(svc);

            vm.OnMenuItemClicked(MenuItemId.ColorPadUp);
            // Any other item is ignored and the pad stays open.
            vm.OnMenuItemClicked(MenuItemId.Numeric_1);

            Assert.Equal(new[] { "Red button" }, svc.Spoken);
            Assert.Equal(new object[] { MenuItemId.Color_Red }, svc.Sent);
            Assert.Equal(HideReason.Color_Button, svc.LastHideReason);
            Assert.Equal(1, svc.HideRequests);
        }

        [Fact]
        public void NumberPadComposesAChannelNumberAndHidesOnDone()
        {
            var svc = new FakeServices();
            var vm = new NumericPadSoloViewModel(svc, svc);
            vm.BuildLayout(LayoutKind.kNumericPadSoloIP_LTR);

            vm.OnItemClicked(MenuItemId.Numeric_1);
            vm.OnItemClicked(MenuItemId.Numeric_2);
            vm.OnItemClicked(MenuItemId.Numeric_Done);

            // Each digit restarts the 60 s input timer; Done is sent with the key grab released.
            Assert.Equal(new object[] { MenuItemId.Numeric_1, MenuItemId.Numeric_2, (MenuItemId.Numeric_Done, true) }, svc.Sent);
            Assert.Equal(new uint[] { 60000, 60000 }, svc.TimerRestarts);
            Assert.Equal(HideReason.Done_Button, svc.LastHideReason);
            Assert.Equal(1, svc.HideRequests);
        }

        [Fact]
        public void NumberPadDeleteUnderSafetyLockSendsScreenLockAndSkipDoneSendsNoDone()
        {
            var svc = new FakeServices { SoftKeySafetyLock = true, SkipDone = true };
            var vm = new NumericPadSoloViewModel(svc, svc);
            vm.BuildLayout(LayoutKind.NumPadSolo_ZIP);

            vm.OnItemClicked(MenuItemId.Numeric_Delete);
            vm.OnItemClicked(MenuItemId.Numeric_Done);

            Assert.Equal(new object[] { "LFDScreenLock" }, svc.Sent);
            Assert.Equal(1, svc.HideRequests);
        }

        [Fact]
        public void NumberPadLayoutsAreBuiltPerKindAndRtlIsLtrPlusOne()
        {
            var svc = new FakeServices { SupportSecret = true };
            var factory = new NumericSoloModelFactory(svc, svc);

            var pin = factory.GetModel(LayoutKind.kNumericPadSoloPIN_LTR);
            // The number-pad page turns a layout to RTL by adding one.
            var pinRtl = factory.GetModel(LayoutKind.kNumericPadSoloPIN_LTR + 1);

            Assert.Equal(new[] { MenuItemId.Numeric_SecureInput }, pin.MenuItemGroups[0]);
            Assert.Equal(MenuItemId.Numeric_1, pin.MenuItemGroups[1].First());
            Assert.Equal(new[] { MenuItemId.Numeric_Delete }, pinRtl.MenuItemGroups[0]);
            Assert.Equal(MenuItemId.Numeric_0, pinRtl.MenuItemGroups[1].First());
            Assert.Equal(new[] { MenuItemId.Numeric_SecureInput }, pinRtl.MenuItemGroups[2]);
            Assert.Equal(MenuItemId.Numeric_6, pin.DefaultFocusedItem);
            Assert.Same(pin, factory.GetModel(LayoutKind.NumPadSolo_PIN));
        }

        [Fact]
        public void PlaybackPadTogglesPlayPauseAndSendsItsKeys()
        {
            var svc = new FakeServices();
            var vm = new PlaybackViewModel(svc);
            vm.SetLayout(LayoutKind.kPlaybackPadKRUS);
            Assert.True(vm.GuideVisible);

            Assert.Equal("Pause", vm.GetItemText(MenuItemId.Info));
            vm.OnCommand(MenuItemId.Info);
            Assert.Equal("Play", vm.GetItemText(MenuItemId.Playback_PlayPause));
            vm.OnCommand(MenuItemId.Playback_PlayPause);
            vm.OnCommand(MenuItemId.Left);
            // After rewinding, play/pause sends Play.
            vm.OnCommand(MenuItemId.Playback_PlayPause);
            vm.OnCommand(MenuItemId.Up);

            Assert.Equal(new object[] { ControlUIKeyId.Pause, ControlUIKeyId.Play, ControlUIKeyId.Rewind, ControlUIKeyId.Play, ControlUIKeyId.Next }, svc.Sent);
        }
    }
}
