using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Tizen.TV.Network.BluetoothDevice
{
    /// <summary>
    /// This class provides device list registered to BluetoothSettings
    /// </summary>
    /// <since_tizen>4 preview</since_tizen>
    public class BluetoothSettingsInternalDevice
    {
        private const string LogTag = "Tizen.TV.Network.BluetoothDevice";

        /// <summary>
        /// The same list instance is reused and returned by every call, so a list returned earlier
        /// is cleared and refilled by the next call.
        /// </summary>
        private List<BluetoothInternalDevice> blockedDevice = null;

        /// <summary>
        /// The constructor of BluetoothSettingsInternalDevice.
        /// </summary>
        /// <exception cref="MethodAccessException">Permission is denied.</exception>
        /// <since_tizen>4 preview</since_tizen>
        public BluetoothSettingsInternalDevice()
        {
            if (!BluetoothDevicePrivilege.IsAllowed("http://tizen.org/privilege/internal/default/platform"))
            {
                throw new MethodAccessException("http://tizen.org/privilege/internal/default/platform");
            }
        }

        /// <summary>
        /// Get BluetoothInternalDevice list registered to BluetoothSettings
        /// </summary>
        /// <returns>List of BluetoothInternalDevice</returns>
        /// <exception cref="InvalidOperationException">when internal error</exception>
        /// <seealso cref="BluetoothInternalDevice"/>
        /// <since_tizen>4 preview</since_tizen>
        public List<BluetoothInternalDevice> GetDevices()
        {
            IntPtr deviceList;

            // The return code is ignored; on failure the method returns whatever the list pointer
            // contains, which may give an empty list.
            Interop.LibBluetootDevice.GetBtSettingsDevices(out deviceList);

            var list = new List<BluetoothInternalDevice>();

            for (int i = 0; i < Interop.LibGlib.GetLength(deviceList); i++)
            {
                IntPtr deviceStructIntPtr = Interop.LibGlib.GetDataByIndex(deviceList, i);
                if (IntPtr.Zero == deviceStructIntPtr)
                {
                    continue;//Error. Cannot convert node->data to bluetooth_device_info struct*.
                }

                BluetoothInternalDeviceStruct deviceStruct = (BluetoothInternalDeviceStruct)Marshal.PtrToStructure(deviceStructIntPtr, typeof(BluetoothInternalDeviceStruct));

                StructConvertUtil structConvertUtil = new StructConvertUtil();
                BluetoothInternalDevice tmpDevice = structConvertUtil.ConvertStructToBluetoothInternalDevice(deviceStruct);

                InternalLog.Info(LogTag, "Add " + tmpDevice.Name + "(" + tmpDevice.Address + ")");

                list.Add(tmpDevice);
            }

            // A non-null list is freed after every node has been copied into managed objects.
            if (deviceList != IntPtr.Zero)
            {
                Interop.LibBluetootDevice.FreeDeviceList(deviceList);
            }

            return list;
        }

        /// <summary>
        /// Get BluetoothInternalDevice list registered to Unpair_block restriction
        /// </summary>
        /// <returns>List of BluetoothInternalDevice, which is registered to the Unpair_block restriction</returns>
        /// <exception cref="InvalidOperationException">when internal error</exception>
        /// <seealso cref="BluetoothInternalDevice"/>
        /// <since_tizen>4 preview</since_tizen>
        public List<BluetoothInternalDevice> GetPairingBlockedDevices()
        {
            if (blockedDevice == null)
            {
                blockedDevice = new List<BluetoothInternalDevice>();
            }

            blockedDevice.Clear();

            // The callback runs once per blocked device and returns true for each one.
            int ret = Interop.LibBluetootDevice.ForeachPairingBlockedDevices((address, name, userData) =>
            {
                if (blockedDevice == null)
                {
                    return true;
                }
                // Blocked entries carry only address and name; other fields keep their default
                // values.
                blockedDevice.Add(new BluetoothInternalDevice() { Address = address, Name = name });
                InternalLog.Info(LogTag, "Add " + name + "(" + address + ")");
                return true;
            }, IntPtr.Zero);

            if (ret != (int)Tizen.Internals.Errors.ErrorCode.None)
            {
                throw new InvalidOperationException("fail to get blocked devices");
            }

            return blockedDevice;
        }

        /// <summary>
        /// remove Unpair_block info of a device.
        /// </summary>
        /// <param name="address">bluetooth device address</param>
        /// <exception cref="ArgumentException">when address is null or empty</exception>
        /// <exception cref="InvalidOperationException">when internal error</exception>
        /// <seealso cref="GetPairingBlockedDevices"/>
        /// <since_tizen>4 preview</since_tizen>
        public void RemovePairingBlockedDevice(string address)
        {
            if (string.IsNullOrEmpty(address))
            {
                throw new ArgumentException("address is null");
            }

            int ret = Interop.LibBluetootDevice.RemoveParingBlockedDevice(address);
            if (ret != (int)Tizen.Internals.Errors.ErrorCode.None)
            {
                throw new InvalidOperationException("fail toRemovePairingBlockedDevice");
            }
        }

    }
}
