/*
 * Reads the device-id manufacturer data of the device at the given address into the caller's array
 * and logs each byte in hex.
 */
using System;
using Tizen;
using Tizen.TV.Network.BluetoothDevice;

namespace PairedDeviceManager
{
    static class BtManufacturerData
    {
        public static void ReadDeviceIdFromManufactureData(string address, ref byte[] specificData)
        {
            try
            {
                Log.Info(BtMain.LOG_TAG, "Read ManufacturerData Device :  " + address + " ");

                QuavilorManufacturerData data = null;
                data = new QuavilorManufacturerData();
                specificData = data.ReadSpecificManufacturerData(address, SpecificManufacuterDataType.DeviceId);

                for (int i = 0; i < specificData.Length; i++)
                {
                    Log.Info(BtMain.LOG_TAG, string.Format("0x{0:X2}", specificData[i]));
                }
            }
            catch (Exception e)
            {
                // Any failure, including a null result whose Length throws, is only logged, so the
                // caller must check the array itself.
                Log.Info(BtMain.LOG_TAG, "Read ManufactureData  Exception : " + e.ToString());
            }
        }
    }
}
