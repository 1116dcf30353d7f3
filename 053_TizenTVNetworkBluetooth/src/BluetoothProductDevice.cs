using Tizen.Network.Bluetooth;

namespace Tizen.TV.Network.Bluetooth
{
    /// <summary>
    /// Product details of a bonded remote device: USB-style vendor/product ids and the service mask.
    /// </summary>
    public static class BluetoothProductDevice
    {
        /// <summary>
        /// Reads the vendor and product id of a bonded device; throws when Bluetooth is off or the
        /// device is unknown.
        /// </summary>
        public static void BtDeviceGetRemoteVidPid(string remote_address, ref ushort vid, ref ushort pid)
        {
            if (!BluetoothProductAdapter.IsBluetoothEnabled)
            {
                BluetoothErrorFactory.ThrowBluetoothException((int)BluetoothError.NotEnabled);
            }
            int ret = Interop.Bluetooth.BtDeviceGetRemoteVidPid(remote_address, ref vid, ref pid);
            if (ret != (int)BluetoothError.None)
            {
                Log.Error(BluetoothErrorFactory.LogTag, "Failed to BtDeviceGetRemoteVidPid, Error - " + (BluetoothError)ret);
                BluetoothErrorFactory.ThrowBluetoothException(ret);
            }
        }

        /// <summary>
        /// Reads the service class mask of a bonded device; throws when Bluetooth is off or the
        /// device is unknown.
        /// </summary>
        public static void BtDeviceGetServiceMask(string remote_address, ref uint service_mask)
        {
            if (!BluetoothProductAdapter.IsBluetoothEnabled)
            {
                BluetoothErrorFactory.ThrowBluetoothException((int)BluetoothError.NotEnabled);
            }
            int ret = Interop.Bluetooth.BtDeviceGetServiceMask(remote_address, ref service_mask);
            if (ret != (int)BluetoothError.None)
            {
                Log.Error(BluetoothErrorFactory.LogTag, "Failed to BtDeviceGetServiceMask, Error - " + (BluetoothError)ret);
                BluetoothErrorFactory.ThrowBluetoothException(ret);
            }
        }
    }
}
