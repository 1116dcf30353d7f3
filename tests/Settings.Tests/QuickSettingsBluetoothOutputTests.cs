extern alias qs;
using System.Linq;
using Tizen.TV.Multimedia;
using Tizen.TV.Service.CoBA.Core;
using Xunit;
using CompSettingAcceleratorBase = qs::Tizen.Tv.App.CoBA.Components.Setting.CompSettingAcceleratorBase;
using CompSettingSoundOutputLayerCache = qs::Tizen.Tv.App.CoBA.Components.Setting.CompSettingSoundOutputLayerCache;
using SoundOutputUpdater = qs::Tizen.Tv.App.CoBA.Components.Setting.SoundOutputUpdater;

namespace Settings.Tests
{
    public partial class QuickSettingsTests
    {
        [Fact]
        public void BluetoothSoundOutputTileConnectsTheLastSpeakersAndTheSoundGoesToThem()
        {
            Host.OnLoop();
            // Past the window in which a select after another test's output switch is dropped.
            SoundOutputUpdater.lastSelectTime = System.DateTime.UtcNow.AddSeconds(-10);
            new Tizen.TV.Network.BluetoothDevice.BluetoothAudio().DisconnectLastBluetoothSpeakers();
            Audio.SoundManagerSetSpeakerSelection(SoundTvOutputRoute.InternalSpeaker);
            Component output = Tile("s/setting.layer.soundoutput");
            ((CompSettingAcceleratorBase)output).UpdateByOnShow();

            new CompSettingSoundOutputLayerCache().GetItems(out string[] items);
            Component bluetooth = Tile("s/setting.layer.soundoutputtile", items.Single(id => id.EndsWith("@1")).Split('@')[1]);
            bluetooth.OnSelected(bluetooth.CurrentElement);

            SoundTvOutputRoute route = SoundTvOutputRoute.None;
            Audio.SoundManagerGetSpeakerSelection(ref route);
            Assert.Equal(SoundTvOutputRoute.BluetoothAudio, route);
            Assert.Equal("Soundbar + Speaker", (string)Shown(output)["subtitle"]);
        }

        [Fact]
        public void SoundOutputSwitchEndsWhenTheSpeakerHasChanged()
        {
            Host.OnLoop();
            SoundOutputUpdater.lastSelectTime = System.DateTime.UtcNow.AddSeconds(-10);
            Audio.SoundManagerSetSpeakerSelection(SoundTvOutputRoute.InternalSpeaker);
            ((CompSettingAcceleratorBase)Tile("s/setting.layer.soundoutput")).UpdateByOnShow();
            new CompSettingSoundOutputLayerCache().GetItems(out string[] items);
            Component external = Tile("s/setting.layer.soundoutputtile", items.Single(id => id.EndsWith("@2")).Split('@')[1]);
            var stopCount = typeof(SoundOutputUpdater).Assembly.GetType("Tizen.Tv.App.CoBA.Components.Setting.SoundOutputElementCommon")
                .GetMethod("GetStopCount", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);
            int before = (int)stopCount.Invoke(null, null);

            external.OnSelected(external.CurrentElement);

            Assert.Equal(before + 1, (int)stopCount.Invoke(null, null));
        }
    }
}
