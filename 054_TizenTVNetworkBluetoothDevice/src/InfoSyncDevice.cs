using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Tizen.TV.Network.BluetoothDevice
{
    /// <summary>
    /// This class provides Infosync Device info for bluetooth device.
    /// </summary>
    /// <since_tizen>4 preview</since_tizen>
    public class InfoSyncDevice
    {
        private const string LogTag = "Tizen.TV.Network.BluetoothDevice";

        /// <summary>
        /// The constructor of InfoSyncDevice.
        /// </summary>
        /// <exception cref="MethodAccessException">Permission is denied.</exception>
        /// <since_tizen>4 preview</since_tizen>
        public InfoSyncDevice()
        {
            if (!BluetoothDevicePrivilege.IsAllowed("http://tizen.org/privilege/internal/default/platform"))
            {
                throw new MethodAccessException("http://tizen.org/privilege/internal/default/platform");
            }
        }

        /// <summary>
        /// Get Infosync device list.
        /// </summary>
        /// <returns>List of BluetoothInternalDevice</returns>
        /// <exception cref="InvalidOperationException">when internal error</exception>
        /// <seealso cref="BluetoothInternalDevice"/>
        /// <since_tizen>4 preview</since_tizen>
        public List<BluetoothInternalDevice> GetDevices()
        {
            int ret;

            IntPtr ret_infosync;

            // On success ret_infosync is a GLib list owned by native code; each node holds an
            // InfosyncDeviceStruct.
            ret = Interop.LibBluetootDevice.GetInfosyncDevices(out ret_infosync);

            if (ret != (int)Tizen.Internals.Errors.ErrorCode.None) { throw new InvalidOperationException("Fail to get Don\'t use Device list"); }

            var deviceList = new List<BluetoothInternalDevice>();

            // The list length is read again on every iteration; a null list pointer gives a length
            // of zero, so nothing is read.
            for (int i = 0; i < Interop.LibGlib.GetLength(ret_infosync); i++)
            {
                IntPtr deviceStructIntPtr = Interop.LibGlib.GetDataByIndex(ret_infosync, i);
                // Null nodes are skipped, so the result can be shorter than the native list.
                if (IntPtr.Zero == deviceStructIntPtr)
                {
                    continue;//Error. Cannot convert node->data to bluetooth_device_info struct*.
                }
                InfosyncDeviceStruct deviceStruct = (InfosyncDeviceStruct)Marshal.PtrToStructure(deviceStructIntPtr, typeof(InfosyncDeviceStruct));

                StructConvertUtil structConvertUtil = new StructConvertUtil();
                BluetoothInternalDevice device = structConvertUtil.ConvertStructToBluetoothInternalDevice(deviceStruct);

                InternalLog.Info(LogTag, "Add " + device.Name + "(" + device.Address + ")");
                deviceList.Add(device);
            }

            // The free runs only when the pointer is non-null; a null list has nothing to free.
            if (ret_infosync != IntPtr.Zero)
            {
                //(in C-API) If list has no element.. test is done. therefore need to free..
                Interop.LibBluetootDevice.FreeInfosyncDevices(out ret_infosync);
            }
            return deviceList;
        }

        /// <summary>
        /// Remove Infosync device from db.
        /// </summary>
        /// <param name="address">bluetooth address</param>
        /// <exception cref="InvalidOperationException">when internal error</exception>
        /// <exception cref="ArgumentNullException">when invalid input</exception>
        /// <since_tizen>4 preview</since_tizen>
        public void RemoveDevice(string address)
        {
            int ret;

            // Both null and empty addresses are rejected before calling native code.
            if (string.IsNullOrEmpty(address))
            {
                throw new ArgumentNullException("address is invalid");
            }

            ret = Interop.LibBluetootDevice.RemoveInfoSyncDevice(address);
            if (ret != (int)Tizen.Internals.Errors.ErrorCode.None)
            {
                throw new InvalidOperationException("Fail to RemoveInfoSyncDevice");
            }
        }
    }
}
