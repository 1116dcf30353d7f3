extern alias bt;
extern alias eden;
extern alias net;
using System;
using Newtonsoft.Json.Linq;
using Xunit;
using Net = net::Tizen.Tv.App.CoBA.Components.Setting;
using Bt = bt::Tizen.Tv.App.CoBA.Components.Setting;
using Eden = eden::Tizen.Tv.App.CoBA.Components.Setting;

namespace Settings.Tests
{
    [Collection("CoBA components")]
    public class ResourceTests
    {
        [Fact]
        public void NetworkTextComesFromTheStringDataUnderTheComponentsName()
        {
            Assert.Equal("No Network Connection", Net.ResourceNetwork.Text(Net.ResourceNetwork.TextType.SETUP_NO_NETWORK_TITLE));
        }

        [Fact]
        public void WifiOffTileIsADeeplinkWithTheTurnOnPrompt()
        {
            var tile = JObject.Parse(Net.ResourceNetwork.Data(Net.ResourceNetwork.UIType.WIRELESS_OFF, false, "HomeAP"));
            Assert.Equal("deeplink", (string)tile["actionType"]);
            Assert.Equal("Off", (string)tile["subtitle"]);
            Assert.EndsWith("140_wifi_Off.json", (string)tile["focused_icon"]);
            Assert.Equal("To browse available networks, turn on Wi-Fi.", (string)tile["extension"]["second_depth_description"]);
        }

        [Fact]
        public void UnknownNetworkStateGivesNoTile()
        {
            Assert.Equal("", Net.ResourceNetwork.Data((Net.ResourceNetwork.UIType)99, false, null));
        }

        [Fact]
        public void MissingTextKeyThrows()
        {
            Assert.Throws<Exception>(() => Net.ResourceSettingHelper.Text("NO_SUCH_SID"));
        }

        [Fact]
        public void BluetoothTileWaitsForTheMenuAndLinksDeep()
        {
            var tile = JObject.Parse(Bt.ResourceBTDeviceList.Data());
            Assert.Equal(20, (int)tile["select_loading_time"]);
            Assert.True((bool)tile["deeplink"]);
            Assert.Equal("BLUETOOTH DEVICES", (string)tile["subtitle"]);
            Assert.EndsWith("Eden QuickSetting/160_bt_connection.json", (string)tile["focused_icon"]);
        }

        [Fact]
        public void MaxDeviceWarningJoinsTwoTexts()
        {
            Assert.Equal("Unable to connect.The maximum number of Bluetooth devices (2) are already connected.",
                Bt.ResourceBTDeviceList.Text(Bt.ResourceBTDeviceList.TextType.MAX_DEVICE_WARNING));
        }

        [Fact]
        public void PipTileIsAToggleShowingItsState()
        {
            var tile = JObject.Parse(Eden.ResourcePip.Data(Eden.ResourcePip.UIType.On, true));
            Assert.Equal("PIP", (string)tile["title"]);
            Assert.Equal("toggle", (string)tile["actionType"]);
            Assert.Equal("On", (string)tile["subtitle"]);
            Assert.True((bool)tile["extension"]["dim"]);
            Assert.EndsWith("Eden QuickSetting/50_pip_On.json", (string)tile["focused_icon"]);
        }

        [Fact]
        public void AllSettingsTileWaitsForTheMenu()
        {
            var tile = JObject.Parse(Eden.ResourceMore.Data());
            Assert.Equal("All Settings", (string)tile["subtitle"]);
            Assert.Equal(20, (int)tile["select_loading_time"]);
            Assert.Equal("deeplink", (string)tile["actionType"]);
        }

        [Fact]
        public void GameModeSettingTileShowsTheBoostIconWhenBoosted()
        {
            var input = new Eden.ResourceGameMode.InputData { title = "Game Mode", uiType = Eden.ResourceGameMode.UIType.SETTING_MENU };
            var tile = JObject.Parse(Eden.ResourceGameMode.Data(input, false, true));
            Assert.Equal("On", (string)tile["subtitle"]);
            Assert.EndsWith("Eden QuickSetting/59_gamemode_game boost.json", (string)tile["focused_icon"]);
        }
    }
}
