using Tizen.Network.Bluetooth;

namespace Tizen.TV.Network.Bluetooth
{
    /// <summary>
    /// State shared by the product Bluetooth classes: the log tag and the adapter state recorded when
    /// the audio implementation was created.
    /// </summary>
    internal static class Globals
    {
        internal const string LogTag = "Tizen.TV.Network.Bluetooth";
        internal static bool IsInitialize = false;
    }

    /// <summary>
    /// Adapter state as the product classes see it: every product call first asks whether the
    /// Bluetooth adapter is on.
    /// </summary>
    public static class BluetoothProductAdapter
    {
        /// <summary>
        /// Whether the Bluetooth adapter is on now (read from the platform adapter at each call).
        /// </summary>
        public static bool IsBluetoothEnabled
        {
            get
            {
                return BluetoothAdapter.IsBluetoothEnabled;
            }
        }
    }
}
