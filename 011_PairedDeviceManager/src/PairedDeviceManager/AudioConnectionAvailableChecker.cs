/*
 * Limits A2DP audio connections: before an audio connect, the checker counts bonded devices that
 * are connected with the A2DP profile active, and it throws MaxDeviceReachedException once that
 * count reaches the cap.
 */
using Tizen;
using Tizen.Network.Bluetooth;

namespace PairedDeviceManager
{
    class AudioConnectionAvailableChecker
    {
        const int NUM_OF_MAX_CONNECTED_DEVICE = 2;

        internal void CheckConnectionAvaialble()
        {
            // With a cap of 2, two connected audio devices give 2 <= 2, so the third connect is
            // refused.
            if (NUM_OF_MAX_CONNECTED_DEVICE <= GetNumberOfConnectedDevices())
            {
                Log.Warn(BtMain.LOG_TAG, "Reached to Max device number of Audio ");
                throw new MaxDeviceReachedException("Max device reached");
            }
        }

        private int GetNumberOfConnectedDevices()
        {
            int count = 0;
            var deviceList = BluetoothAdapter.GetBondedDevices();
            // A null bonded list counts as zero connected devices.
            if (deviceList == null) return 0;

            foreach (var d in deviceList)
            {
                Log.Warn(BtMain.LOG_TAG, $"Name {d.Name}, Address {d.Address} [{d.IsProfileConnected(BluetoothProfileType.AdvancedAudioDistribution)}] ");

                if (!d.IsConnected) continue;
                if (!d.IsProfileConnected(BluetoothProfileType.AdvancedAudioDistribution)) continue;

                count = count + 1;
                if (NUM_OF_MAX_CONNECTED_DEVICE <= count) break;
            }
            return count;
        }
    }
}
