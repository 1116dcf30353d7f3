using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Tizen.TV.Network.BluetoothDevice
{
    /// <summary>
    /// This class provides "DontUse" list management method for bluetooth soundbar.
    /// </summary>
    /// <since_tizen>4 preview</since_tizen>
    public class QuavilorSoundbar
    {
        private const string LogTag = "Tizen.TV.Network.BluetoothDevice";

        /// <summary>
        /// The constructor of QuavilorSoundbar.
        /// </summary>
        /// <exception cref="MethodAccessException">Permission is denied.</exception>
        /// <since_tizen>4 preview</since_tizen>
        public QuavilorSoundbar()
        {
            if (!BluetoothDevicePrivilege.IsAllowed("http://tizen.org/privilege/internal/default/platform"))
            {
                throw new MethodAccessException("http://tizen.org/privilege/internal/default/platform");
            }
        }

        /// <summary>
        /// Get DontUse device list.
        /// </summary>
        /// <returns>List of BluetoothInternalDevice</returns>
        /// <exception cref="InvalidOperationException">when internal error</exception>
        /// <exception cref="ArgumentNullException">when invalid input</exception>
        /// <seealso cref="BluetoothInternalDevice"/>
        /// <since_tizen>4 preview</since_tizen>
        public List<BluetoothInternalDevice> GetDontUseDevices()
        {
            bool ret;

            IntPtr dontUseDevicesList;

            // Unlike most native calls in this library, this one reports success as a bool, not as
            // an error code.
            ret = Interop.LibBluetootDevice.GetDontUseDevices(out dontUseDevicesList);

            if (ret == false)
            {
                throw new InvalidOperationException("Fail to get Don\'t use Device list");
            }

            var deviceList = new List<BluetoothInternalDevice>();

            for (int i = 0; i < Interop.LibGlib.GetLength(dontUseDevicesList); i++)
            {
                IntPtr deviceStructIntPtr = Interop.LibGlib.GetDataByIndex(dontUseDevicesList, i);
                if (IntPtr.Zero == deviceStructIntPtr)
                {
                    continue;//Error. Cannot convert node->data to bluetooth_device_info struct*.
                }
                BluetoothInternalDeviceStruct deviceStruct = (BluetoothInternalDeviceStruct)Marshal.PtrToStructure(deviceStructIntPtr, typeof(BluetoothInternalDeviceStruct));

                // Entries whose use flag is false are skipped, so only entries with the flag set
                // are returned.
                if (Convert.ToBoolean(deviceStruct.UseDontUseStatus) == false)
                {
                    continue;
                }

                StructConvertUtil structConvertUtil = new StructConvertUtil();
                BluetoothInternalDevice device = structConvertUtil.ConvertStructToBluetoothInternalDevice(deviceStruct);

                InternalLog.Info(LogTag, "Add " + device.Name + "(" + device.Address + ")");
                deviceList.Add(device);
            }

            // The free runs only when the list pointer is not null.
            if (dontUseDevicesList != IntPtr.Zero)
            {
                //(in C-API) If list has no element.. test is done. therefore need to free..
                Interop.LibBluetootDevice.FreeDeviceList(dontUseDevicesList);
            }
            return deviceList;
        }

        /// <summary>
        /// Update DontUse device from db.
        /// </summary>
        /// <param name="address">bluetooth address</param>
        /// <param name="name">bluetooth name</param>
        /// <param name="use">use/dontuse true/false value</param>
        /// <exception cref="InvalidOperationException">when internal error</exception>
        /// <exception cref="ArgumentNullException">when invalid input</exception>
        /// <since_tizen>4 preview</since_tizen>
        public void SetUseDontUseStatus(string address, string name, bool use)
        {
            // Address and name are passed to native code without checks; a null address is not
            // rejected here.
            InternalLog.Info(LogTag, string.Format("Set {0} {1}({2})", use, name, address));

            bool ret;
            ret = Interop.LibBluetootDevice.SetDontUseDevice(name, address, use);
            if (ret == false)
            {
                throw new InvalidOperationException("Fail SetDontUseDevice ");
            }
        }

        /// <summary>
        /// remove "DontUse" info of a device.
        /// </summary>
        /// <param name="address">bluetooth address</param>
        /// <exception cref="InvalidOperationException">when internal error</exception>
        /// <exception cref="ArgumentNullException">when invalid input</exception>
        /// <since_tizen>4 preview</since_tizen>
        public void RemoveFromDontUseDevicesList(string address)
        {
            InternalLog.Info(LogTag, "Remove " + address + ")");

            bool ret;
            ret = Interop.LibBluetootDevice.RemoveUseDontUseStatus(address);
            if (ret == false)
            {
                throw new InvalidOperationException("Fail RemoveFromDontUseDevicesList ");
            }
        }
    }
}
