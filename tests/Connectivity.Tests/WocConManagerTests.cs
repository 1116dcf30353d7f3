using System.Collections.Generic;
using Tizen.TV.Connectivity.WocConManager;
using Xunit;

namespace Connectivity.Tests
{
    // The WOC stand-in has one box in range (WOC0001); each test leaves it unpaired.
    public class WocConManagerTests
    {
        private readonly WocConnMgr manager = WocConnMgr.GetInstance();

        private Woc Discover()
        {
            manager.StartScan(10);
            manager.StopScan();
            return manager.DiscoveredWocs[0];
        }

        [Fact]
        public void AScanDiscoversTheBoxInRange()
        {
            manager.StartScan(10);
            Assert.Equal(ConnectionState.Scanning, manager.WocConnectionState);
            Assert.Equal("WOC0001", manager.DiscoveredWocs[0].Id);
            manager.StopScan();
            Assert.Equal(ConnectionState.Unpaired, manager.WocConnectionState);
        }

        [Fact]
        public void ConnectingPairsTheBoxDisconnectingKeepsItPairedRemovingUnpairsIt()
        {
            Woc woc = Discover();
            manager.ConnectWoc(woc);
            Assert.Equal(1, manager.ConnectedWocs[0].IsConnected);
            manager.DisconnectWoc(woc);
            Assert.Equal((0, 1), (manager.ConnectedWocs.Count, manager.PairedWocs.Count));
            Assert.Equal(ConnectionState.Disconnected, manager.WocConnectionState);
            manager.RemoveWoc(woc);
            Assert.Empty(manager.PairedWocs);
        }

        [Fact]
        public void TheStatusIsThatOfTheConnectedBox()
        {
            Woc woc = Discover();
            manager.ConnectWoc(woc);
            var status = new WocStatus();
            manager.GetWocStatus(woc, ref status);
            manager.RemoveWoc(woc);
            Assert.Equal("WOC-FW-1.0.0", status.FirmwareVersion);
            Assert.Equal(-42, status.DisplayRxRssi);
        }

        [Fact]
        public void HandlersHearConnectionsAndStateChanges()
        {
            var connections = new List<(string, bool)>();
            var states = new List<ConnectionState>();
            WocConnMgr.OnConnectionChanged onConnection = (ref Woc woc, bool connected) => connections.Add((woc.Id, connected));
            WocConnMgr.OnConnectionStateChanged onState = state => states.Add(state);
            Woc box = Discover();
            manager.RegisterWocConnectedNotification(onConnection);
            manager.RegisterConnectionStateChangedNotification(onState);
            manager.ConnectWoc(box);
            manager.RemoveWoc(box);
            manager.UnregisterWocConnectedNotification(onConnection);
            manager.UnregisterConnectionStateChangedNotification(onState);
            Assert.Equal(new[] { ("WOC0001", true), ("WOC0001", false) }, connections);
            Assert.Equal(new[] { ConnectionState.Connected, ConnectionState.Disconnected, ConnectionState.Unpaired }, states);
        }
    }
}
