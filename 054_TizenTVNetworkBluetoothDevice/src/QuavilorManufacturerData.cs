using System;
using System.Runtime.InteropServices;

namespace Tizen.TV.Network.BluetoothDevice
{
    /// <summary>
    /// This class provides method of parsing manufacturer data.
    /// </summary>
    /// <since_tizen>4 preview</since_tizen>
    public class QuavilorManufacturerData
    {
        private const string logtag = "Tizen.TV.Network.BluetoothDevice";

        /// <summary>
        /// Native return code treated as an invalid-argument failure and mapped to
        /// ArgumentException; every other nonzero code becomes InvalidOperationException.
        /// </summary>
        private const int InvalidParameterError = 3;

        /// <summary>
        /// The constructor of QuavilorManufacturerData.
        /// </summary>
        /// <exception cref="MethodAccessException">Permission is denied.</exception>
        /// <since_tizen>4 preview</since_tizen>
        public QuavilorManufacturerData()
        {
            if (!BluetoothDevicePrivilege.IsAllowed("http://tizen.org/privilege/internal/default/platform"))
            {
                throw new MethodAccessException("http://tizen.org/privilege/internal/default/platform");
            }
        }

        /// <summary>
        /// write given manufacturer data to db.
        /// </summary>
        /// <param name="address">bluetooth device address to write manufacturer data</param>
        /// <param name="manufacturerData ">ManufacturerData class. includes data binary, size and type.</param>
        /// <exception cref="InvalidOperationException">when internal error</exception>
        /// <exception cref="ArgumentNullException">since manufacturer data is null, this will be raised</exception>
        /// <exception cref="ArgumentException">since address is not valid format, this will be raised</exception>
        /// <seealso cref="ManufacturerData"/>
        /// <since_tizen>4 preview</since_tizen>
        public void WriteManufacturerData(string address, ManufacturerData manufacturerData)
        {
            if (string.IsNullOrEmpty(address))
            {
                throw new ArgumentNullException("address is null");
            }

            // A null manufacturerData or a null Data array throws NullReferenceException here, not
            // ArgumentNullException.
            if (manufacturerData.Data.Length == 0)
            {
                throw new ArgumentNullException("manufacturerData is empty");
            }

            // This unmanaged copy lives only for the native call and is freed right after it,
            // before ret is checked.
            IntPtr data = Marshal.AllocHGlobal(manufacturerData.Data.Length);
            Marshal.Copy(manufacturerData.Data, 0, data, manufacturerData.Data.Length);

            int ret = Interop.LibBluetootDevice.WriteManufacturerData(address, manufacturerData.LinkType, data, manufacturerData.Data.Length);
            Marshal.FreeHGlobal(data);
            if (ret == InvalidParameterError)
            {
                throw new ArgumentException("fail to write manufacturer data reason of invalid argument");
            }
            if (ret != (int)Tizen.Internals.Errors.ErrorCode.None)
            {
                throw new InvalidOperationException("fail to write manufacturer data");
            }
        }

        /// <summary>
        /// read manufacturer data of given target device from target db.
        /// </summary>
        /// <param name="address">bluetooth device address to read list</param>
        /// <exception cref="InvalidOperationException">when internal error</exception>
        /// <exception cref="ArgumentNullException">since manufacturer data is null, this will be raised</exception>
        /// <exception cref="ArgumentException">since address is not valid format, this will be raised</exception>
        /// <returns>ManufacturerData</returns>
        /// <seealso cref="ManufacturerData"/>
        /// <since_tizen>4 preview</since_tizen>
        public ManufacturerData ReadManufacturerData(string address)
        {
            if (string.IsNullOrEmpty(address))
            {
                throw new ArgumentNullException("address is null");
            }

            IntPtr buffer = IntPtr.Zero;
            int length = 0;
            // The initial BLE value is overwritten by the out parameter; it is used only when the
            // native call succeeds.
            ManufacturerDataLinkType linkType = ManufacturerDataLinkType.BLE;

            //if there is no error, value of linkType will be set as BLE or BT based on given address
            int ret = Interop.LibBluetootDevice.ReadManufacturerData(address, out linkType, out buffer, out length);
            if (ret == InvalidParameterError)
            {
                throw new ArgumentException("fail to write manufacturer data reason of invalid argument");
            }
            if (ret != (int)Tizen.Internals.Errors.ErrorCode.None)
            {
                throw new InvalidOperationException("fail to read manufacturer data");
            }
            // The bytes are copied into managed memory before the native buffer is freed, so the
            // result does not depend on that buffer.
            ManufacturerData manufacturerData = new ManufacturerData(linkType, buffer, length);
            Interop.LibGlib.FreeIntPtr(buffer);
            return manufacturerData;
        }

        /// <summary>
        /// read specific manufacturer data of given target device from target db.
        /// </summary>
        /// <param name="address">bluetooth device address to read list</param>
        /// <param name="type">type of specific data to parse from raw data</param>
        /// <exception cref="InvalidOperationException">when internal error</exception>
        /// <exception cref="ArgumentNullException">since manufacturer data is null, this will be raised</exception>
        /// <exception cref="ArgumentException">since address is not valid format, this will be raised</exception>
        /// <returns>byte[]</returns>
        /// <since_tizen>4 preview</since_tizen>
        public byte[] ReadSpecificManufacturerData(string address, SpecificManufacuterDataType type)
        {
            if (string.IsNullOrEmpty(address))
            {
                throw new ArgumentNullException("address is null");
            }

            IntPtr buffer = IntPtr.Zero;
            int length = 0;

            int ret = Interop.LibBluetootDevice.ReadSpecificManufacturerData(address, type, out buffer, out length);
            if (ret == InvalidParameterError)
            {
                throw new ArgumentException("fail to write manufacturer data reason of invalid argument");
            }
            if (ret != (int)Tizen.Internals.Errors.ErrorCode.None)
            {
                throw new InvalidOperationException("fail to read manufacturer data");
            }

            // The length comes from native code; the buffer is freed only after the copy, and only
            // when the call succeeded.
            byte[] manufacturerData = new byte[length];
            Marshal.Copy(buffer, manufacturerData, 0, length);
            Interop.LibGlib.FreeIntPtr(buffer);

            return manufacturerData;
        }

        /// <summary>
        /// parse given manufacturer data to manageable data.
        /// </summary>
        /// <param name="manufacturerData">ManufacturerData will be parsed</param>
        /// <param name="dataType">target data type will be refined from manufacturer data rawdata</param>
        /// <exception cref="InvalidOperationException">when internal error</exception>
        /// <exception cref="ArgumentNullException">since manufacturer data is null, this will be raised</exception>
        /// <returns>byte[]</returns>
        /// <since_tizen>4 preview</since_tizen>
        public byte[] ParseManufacturerData(ManufacturerData manufacturerData, SpecificManufacuterDataType dataType)
        {
            if (manufacturerData.Data.Length == 0)
            {
                throw new ArgumentNullException("manufacturerData is empty");
            }

            // Native parsing gets its own unmanaged copy, freed as soon as the call returns,
            // whatever the result.
            IntPtr buffer = Marshal.AllocHGlobal(manufacturerData.Data.Length);
            Marshal.Copy(manufacturerData.Data, 0, buffer, manufacturerData.Data.Length);

            IntPtr parsedManufacturerData = IntPtr.Zero;
            int parsedManufacturerDataLength = 0;

            int ret = Interop.LibBluetootDevice.ParseManufacturerData(
                manufacturerData.LinkType,
                buffer,
                manufacturerData.Data.Length,
                dataType,
                out parsedManufacturerData,
                out parsedManufacturerDataLength);
            Marshal.FreeHGlobal(buffer);
            if (ret == InvalidParameterError)
            {
                throw new ArgumentException("fail to parse manufacturer data reason of invalid argument");
            }
            if (ret != (int)Tizen.Internals.Errors.ErrorCode.None)
            {
                throw new InvalidOperationException("fail to parse manufacturer data");
            }

            byte[] resultData = new byte[parsedManufacturerDataLength];
            // The parsed buffer is allocated by native code and released through GLib after the
            // copy.
            Marshal.Copy(parsedManufacturerData, resultData, 0, parsedManufacturerDataLength);

            Interop.LibGlib.FreeIntPtr(parsedManufacturerData);

            return resultData;
        }

        /// <summary>
        /// read manufacturer data of given target device from target db.
        /// </summary>
        /// <param name="advData">adveristment data for BT or BLE</param>
        /// <param name="advDataLength">lenth of advData</param>
        /// <exception cref="InvalidOperationException">when internal error</exception>
        /// <exception cref="ArgumentNullException">since manufacturer data is null, this will be raised</exception>
        /// <returns>ManufacturerData</returns>
        /// <seealso cref="ManufacturerData"/>
        /// <since_tizen>4 preview</since_tizen>
        public ManufacturerData GetManufacturerDataFromAdverData(IntPtr advData, int advDataLength)
        {
            ManufacturerInternalParser parser = new ManufacturerInternalParser();

            // The returned bytes always start with the two company id bytes, so the length is at
            // least 2 and the empty check below does not fire for this parser.
            byte[] manufacturerData = parser.GetManufacturerDataFromAdverData(advData, advDataLength);
            if (manufacturerData.Length == 0)
            {
                throw new ArgumentException("no manufacturer data");
            }

            // The bytes pass through unmanaged memory only because the ManufacturerData
            // constructor takes a pointer; it copies them, so the buffer is freed right away.
            IntPtr buffer = Marshal.AllocHGlobal(manufacturerData.Length);
            Marshal.Copy(manufacturerData, 0, buffer, manufacturerData.Length);

            // The link type is always BT, whatever kind of advertisement the data came from.
            ManufacturerData result = new ManufacturerData(ManufacturerDataLinkType.BT, buffer, manufacturerData.Length);

            Marshal.FreeHGlobal(buffer);

            return result;
        }

    }
}
