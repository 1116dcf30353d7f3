// Stand-in for the TV's Wi-Fi switch (Tizen.TV.Network.TVConnection.WifiAPIs) used by CoBA Core's network error
// popup (061): the switch is kept in memory, on at start; a state set is the state later read.
namespace Tizen.TV.Network.TVConnection
{
    public static class WifiAPIs
    {
        private static int wifiState = 1;

        /// <summary>1 when Wi-Fi is on, 0 when off.</summary>
        public static int GetWifiState(ref int state)
        {
            state = wifiState;
            return 0;
        }

        public static int SetWifiState(bool on)
        {
            wifiState = on ? 1 : 0;
            return 0;
        }
    }
}
