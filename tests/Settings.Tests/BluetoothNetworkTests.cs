extern alias btcomp;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json.Linq;
using Tizen.Applications;
using Tizen.Network.Bluetooth;
using Tizen.Network.Connection;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.System;
using Xunit;

namespace Settings.Tests
{
    /// <summary>The presentation of these tests: quiet, and it keeps the message boxes the components show.</summary>
    public class BoxKeepingBpi : QuietBpi
    {
        public static readonly List<MessageBox> Boxes = new List<MessageBox>();

        protected override object Invoke(MethodInfo method, object[] args)
        {
            if (method.Name == "ShowMessageBox") Boxes.Add((MessageBox)args[0]);
            return base.Invoke(method, args);
        }
    }

    /// <summary>
    /// The Bluetooth-devices (011) and network (012) quick settings as the home app runs them: the component
    /// manager loads their packages and creates each component and its sub-components by class id.
    /// </summary>
    [Collection("CoBA components")]
    public class BluetoothNetworkTests
    {
        static BluetoothNetworkTests()
        {
            Host.Start();
            BPIFactory.SetInstance(DispatchProxy.Create<BPIBase, BoxKeepingBpi>());
            Host.Load("com.quavilor.tv.coba.setting.btdevicelist");
            Host.Load("com.quavilor.tv.coba.setting.networksettings");
            // What the home's start-up (ComponentManager.Start) leaves for creating sub-components by id:
            // the class-id cache and the finished first load.
            ComponentManager manager = Singleton<ComponentManager>.GetInstance();
            typeof(ComponentManager).GetField("compCache", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(manager, new ComponentManagerCache());
            typeof(ComponentManager).GetField("complete", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(manager, true);
        }

        private static string[] ChildIds(Component component) => component.ChildAll().Select(c => c.ID).ToArray();

        private static JObject Json(Component component) => JObject.Parse(component.CurrentElement.UIJson);

        /// <summary>The paired-device tiles of a shown Bluetooth-devices component, by device name.</summary>
        private static Dictionary<string, Component> PairedTiles(Component bt)
        {
            Host.Shown(bt);
            Component layer = bt.ChildAll().Single(c => c.ClassID == "s/setting.layer.PairedDeviceListLayer");
            HostLoop.RunPending();
            return layer.ChildAll().ToDictionary(t => (string)Json(t)["title"]);
        }

        [Fact]
        public void BluetoothTileOpensTheAllDevicesAndPairedDeviceLayers()
        {
            Component bt = Host.Create("s/setting.layer.bt_devices");

            JObject tile = Host.Shown(bt);

            Assert.True(bt.Visible);
            Assert.Equal("SettingPreview", (string)tile["type"]);
            Assert.Equal(new[] { "s/setting.layer.bluetoothdevicelistlayer", "s/setting.layer.PairedDeviceListLayer" }, ChildIds(bt));
        }

        [Fact]
        public void PairedDeviceLayerShowsEachPairedDeviceWithItsState()
        {
            Dictionary<string, Component> tiles = PairedTiles(Host.Create("s/setting.layer.bt_devices"));

            Assert.Equal(new[] { "Headphones", "Smart Remote", "Soundbar" }, tiles.Keys.OrderBy(k => k));
            Assert.Equal("s/setting.layer.PairedDeviceListTile@AA:BB:CC:00:00:03", tiles["Headphones"].ID);
            Assert.Equal("Connected", (string)Json(tiles["Smart Remote"])["menu_state"]);
            Assert.Equal("Disconnected", (string)Json(tiles["Headphones"])["menu_state"]);
        }

        [Fact]
        public void SelectingTheHeadphonesTileConnectsThemAndSelectingItAgainDisconnects()
        {
            Component bt = Host.Create("s/setting.layer.bt_devices");
            Component headphones = PairedTiles(bt)["Headphones"];

            headphones.OnSelected(headphones.CurrentElement);
            Assert.True(BluetoothAdapter.GetBondedDevice("AA:BB:CC:00:00:03").IsConnected);
            headphones = PairedTiles(bt)["Headphones"];
            Assert.Equal("Connected", (string)Json(headphones)["menu_state"]);

            headphones.OnSelected(headphones.CurrentElement);
            Assert.False(BluetoothAdapter.GetBondedDevice("AA:BB:CC:00:00:03").IsConnected);
        }
    
        /// <summary>The network component, shown, with its pages and their tiles created.</summary>
        private static Component Network()
        {
            Component network = Host.Create("s/setting.layer.network");
            Host.Shown(network);
            HostLoop.RunPending();
            return network;
        }

        private static MessageBox LastBox()
        {
            HostLoop.RunPending();
            return BoxKeepingBpi.Boxes.Last();
        }

        [Fact]
        public void NetworkTileShowsTheWiredConnectionAndOpensItsPages()
        {
            ConnectionManager.SetConnection(ConnectionType.Ethernet);

            Component network = Network();

            Assert.Equal("LAN", (string)Json(network)["title"]);
            Assert.Equal("Connected", (string)Json(network)["subtitle"]);
            Assert.Equal(new[] { "s/setting.layer.networksettinglayer", "s/setting.layer.networktatuslayer" }, ChildIds(network));
        }

        [Fact]
        public void WifiSwitchTurnsWifiOffAfterTheConfirmBoxAndOnAgain()
        {
            ConnectionManager.SetConnection(ConnectionType.WiFi);
            Component network = Network();
            Component wifi = network.ChildAll().Single(c => c.ClassID == "s/setting.layer.wifilayer").ChildAll().Single();
            Assert.Equal("Home", (string)Json(network)["subtitle"]);
            Assert.True((bool)Json(wifi)["extension"]["is_selected"]);

            wifi.OnSelected(wifi.CurrentElement);
            LastBox().ListButtons()[0].Handler()();

            Vconf.GetInt("db/wifi/enabled", out int enabled);
            Assert.Equal(0, enabled);
            Assert.Equal(ConnectionType.Disconnected, ConnectionManager.CurrentConnection.Type);
            Assert.Equal("Off", (string)Json(network)["subtitle"]);

            wifi.OnSelected(wifi.CurrentElement);

            Assert.Equal(ConnectionType.WiFi, ConnectionManager.CurrentConnection.Type);
            Assert.Equal("Home", (string)Host.Shown(network)["subtitle"]);
        }

        [Fact]
        public void SavedNetworkTileOfAProfileNoLongerSavedIsStillShown()
        {
            // The saved-network layer listed "Office"; the profile is gone by the time its tile is created.
            Component tile = Host.Create("s/setting.layer.SavedAP", "Office");

            Assert.Equal("Office", (string)Host.Shown(tile)["title"]);
        }

        [Fact]
        public void SelectingTheNetworkTileOfflineShowsTheNoNetworkBoxWhoseConnectOpensNetworkSettings()
        {
            ConnectionManager.SetConnection(ConnectionType.Disconnected);
            Component network = Network();

            network.OnSelected(network.CurrentElement);
            MessageBox box = LastBox();
            Assert.Equal("No network connection. Check the network settings.", box.Contents());
            box.ListButtons()[0].Handler()();

            AppControl launch = AppControl.SentRequests.Last();
            Assert.Equal("org.tizen.menu", launch.ApplicationId);
            Assert.Equal("networksettings", launch.ExtraData.Get<string>("type"));
        }
    }
}
