using System;
using Tizen.Network.Bluetooth;

namespace Tizen.TV.Network.Bluetooth
{
    /// <summary>
    /// BT Headless for Product
    /// </summary>
    public class BluetoothProductHeadless
    {
        /// <summary>
        /// Open the mobile database
        /// </summary>
        /// <param name="">Database. BtHeadlessCloseDB() method must call once done with DB</param>
        public static void BtHeadlessOpenDB(ref IntPtr sdb)
        {
             // Every method here checks the adapter state before calling native code, so a
             // disabled adapter fails with NotEnabled and never reaches the native layer.
             if (BluetoothProductAdapter.IsBluetoothEnabled)
             {
                // The handle is passed by ref because native code writes it. The caller owns the
                // opened handle and must pass it to BtHeadlessCloseDB when done.
                int ret = Interop.Bluetooth.BtHeadlessOpenDB(ref sdb);
                // Any nonzero native result is logged and then turned into a managed exception.
                // The method therefore returns normally only on BluetoothError.None.
                if (ret != (int)BluetoothError.None)
                {
                    Log.Error(BluetoothErrorFactory.LogTag, "Failed to Open Mobile Headless DB, Error - " + (BluetoothError)ret);
                    BluetoothErrorFactory.ThrowBluetoothException(ret);
                }
             }
            else
            {
                // With the adapter off the handle is left as the caller passed it, so a caller
                // must not treat it as opened after this throws.
                BluetoothErrorFactory.ThrowBluetoothException((int)BluetoothError.NotEnabled);
            }
        }
        /// <summary>
        /// Close the Database
        /// </summary>
        /// <param name="">Database</param>
        public static void BtHeadlessCloseDB(ref IntPtr sdb)
        {
             // Closing also needs the adapter on. If Bluetooth was turned off after opening, this
             // throws NotEnabled and the native handle is not closed here.
             if (BluetoothProductAdapter.IsBluetoothEnabled)
             {
                 // The handle is passed by ref so native code can update the caller's variable
                 // when it closes the database.
                 int ret = Interop.Bluetooth.BtHeadlessCloseDB(ref sdb);
                 if (ret != (int)BluetoothError.None)
                 {
                     Log.Error(BluetoothErrorFactory.LogTag, "Failed to Close Mobile Headless DB, Error - " + (BluetoothError)ret);
                     BluetoothErrorFactory.ThrowBluetoothException(ret);
                 }
              }
            else
            {
               BluetoothErrorFactory.ThrowBluetoothException((int)BluetoothError.NotEnabled);
            }
        }
        /// <summary>
        /// Add the BD address of Mobile in Database. First time only with permission "No"
        /// </summary>
        /// <param name="">Database</param>
        /// <param name="">Remote address. It should be like "XX:XX:XX:XX:XX:XX"</param>
        public static void BtAddHeadlessMobileInDB(IntPtr db, string remote_address)
        {
           if (BluetoothProductAdapter.IsBluetoothEnabled)
           {
                // The address is passed straight through with no format check in managed code. Any
                // "XX:XX:XX:XX:XX:XX" validation happens on the native side.
                int ret = Interop.Bluetooth.BtAddHeadlessMobileInDB(db, remote_address);
                if (ret != (int)BluetoothError.None)
                {
                    Log.Error(BluetoothErrorFactory.LogTag, "Failed to BtAddHeadlessMobileInDB, Error - " + (BluetoothError)ret);
                    BluetoothErrorFactory.ThrowBluetoothException(ret);
                }
            }
           else
           {
               BluetoothErrorFactory.ThrowBluetoothException((int)BluetoothError.NotEnabled);
           }
        }
        /// <summary>
        /// Add BD address and device type of peer device in database. First time only with permission "No"
        /// </summary>
        /// <param name="">Database</param>
        /// <param name="">Remote address. It should be like "XX:XX:XX:XX:XX:XX"</param>
        /// <param name="">Device Type(“01” –TV, “02” – Fridge, “03” AC, “04” Exit)</param>
        public static void BtAddHeadlessDeviceInDB(IntPtr db, string remote_address, string dev_type)
        {
           if (BluetoothProductAdapter.IsBluetoothEnabled)
           {
                // The device type is a two-character code string such as "01", not a number, and
                // it reaches native code unchanged.
                int ret = Interop.Bluetooth.BtAddHeadlessDeviceInDB(db, remote_address, dev_type);
                if (ret != (int)BluetoothError.None)
                {
                    Log.Error(BluetoothErrorFactory.LogTag, "Failed to BtAddHeadlessDeviceInDB, Error - " + (BluetoothError)ret);
                    BluetoothErrorFactory.ThrowBluetoothException(ret);
                }
            }
            else
            {
                BluetoothErrorFactory.ThrowBluetoothException((int)BluetoothError.NotEnabled);
            }
        }

        /// <summary>
        /// Add the BD address & Device Type of Mobile in DB with permission flag
        /// </summary>
        /// <param name="">Database</param> 
        /// <param name="">Remote address. It should be like "XX:XX:XX:XX:XX:XX"</param> 
        /// <param name="">Device Type(“01” –TV, “02” – Fridge, “03” AC, “04” Exit)</param> 
        /// <param name="">Permission (True (or)1 : Permission accepted, False (or)0 : Permission not accepted)</param> 
        public static void BtAddHeadlessDeviceWithPermissionInDB(IntPtr sdb, string remoteAddress, string devType, bool bPermission)
        {
            if (BluetoothProductAdapter.IsBluetoothEnabled)
            {
                // This call stores the permission flag directly. The add methods without a flag
                // are documented as storing permission "No" on the first add.
                int ret = Interop.Bluetooth.BtAddHeadlessDeviceWithPermissionInDB(sdb, remoteAddress, devType, bPermission);
                if (ret != (int)BluetoothError.None)
                {
                    Log.Error(BluetoothErrorFactory.LogTag, "Failed to Add the BD address & Device Type of Mobile in DB with Permission Flag, Error - " + (BluetoothError)ret);
                    BluetoothErrorFactory.ThrowBluetoothException(ret);
                }
            }
            else
            {
                BluetoothErrorFactory.ThrowBluetoothException((int)BluetoothError.NotEnabled);
            }
        }

        /// <summary>
        /// Update the BD address & Device Type of Mobile. When user change permission Yes or No
        /// </summary>
        /// <param name="">Database</param> 
        /// <param name="">Remote address. It should be like "XX:XX:XX:XX:XX:XX"</param> 
        /// <param name="">Device Type(“01” –TV, “02” – Fridge, “03” AC, “04” Exit)</param> 
        /// <param name="">Permission (True (or)1 : Permission accepted, False (or)0 : Permission not accepted)</param> 
        public static void BtUpdateHeadlessDevicePermissionInDB(IntPtr sdb, string remoteAddress, string devType, bool bPermission)
        {
            if (BluetoothProductAdapter.IsBluetoothEnabled)
            {
                // This call changes permission for an existing entry, and the address and type are
                // passed again alongside it.
                int ret = Interop.Bluetooth.BtUpdateHeadlessDevicePermissionInDB(sdb, remoteAddress, devType, bPermission);
                if (ret != (int)BluetoothError.None)
                {
                    Log.Error(BluetoothErrorFactory.LogTag, "Failed to Update the BD address & Device Type of Mobile in DB with Permission Flag, Error - " + (BluetoothError)ret);
                    BluetoothErrorFactory.ThrowBluetoothException(ret);
                }
            }
            else
            {
                BluetoothErrorFactory.ThrowBluetoothException((int)BluetoothError.NotEnabled);
            }
        }

        /// <summary>
        /// Delete the BD address of Mobile in Database
        /// </summary>
        /// <param name="">Database</param>
        /// <param name="">Remote address. It should be like "XX:XX:XX:XX:XX:XX"</param>
        public static void BtDeleteHeadlessMobileInDB(IntPtr db, string remoteAddress)
        {
            if (BluetoothProductAdapter.IsBluetoothEnabled)
            {
                // Failure to delete, for example for an address the native layer rejects, surfaces
                // as a Bluetooth exception rather than a return value.
                int ret = Interop.Bluetooth.BtDeleteHeadlessMobileInDB(db, remoteAddress);
                if (ret != (int)BluetoothError.None)
                {
                    Log.Error(BluetoothErrorFactory.LogTag, "Failed to Delete the BD address of Mobile in DB, Error - " + (BluetoothError)ret);
                    BluetoothErrorFactory.ThrowBluetoothException(ret);
                }
            }
            else
            {
                BluetoothErrorFactory.ThrowBluetoothException((int)BluetoothError.NotEnabled);
            }            
        }

        /// <summary>
        /// Get the BD address of Device Present in DB By Address
        /// </summary>
        /// <param name="">Database</param>
        public static void BtGetAllHeadlessDeviceInDBByAddress(IntPtr sdb1, ref IntPtr addressList)
        {
            if (BluetoothProductAdapter.IsBluetoothEnabled)
            {
                // Native code fills addressList with a pointer. Reading and releasing that memory
                // is the caller's job, since nothing here marshals or frees it.
                int ret = Interop.Bluetooth.BtGetAllHeadlessDeviceInDBByAddress(sdb1, ref addressList);
                if (ret != (int)BluetoothError.None)
                {
                    Log.Error(BluetoothErrorFactory.LogTag, "Failed to Get the BD address of Device Present in DB By Address, Error - " + (BluetoothError)ret);
                    BluetoothErrorFactory.ThrowBluetoothException(ret);
                }
            }
            else
            {
                BluetoothErrorFactory.ThrowBluetoothException((int)BluetoothError.NotEnabled);
            }
        }

        /// <summary>
        /// Get the BD address of Mobile Present in DB
        /// </summary>
        /// <param name="">Database</param>
        public static void BtGetAllHeadlessMobileInDB(IntPtr db, ref IntPtr devList)
        {
            if (BluetoothProductAdapter.IsBluetoothEnabled)
            {
                // devList comes back as a raw native pointer, and the caller is responsible for
                // interpreting it.
                int ret = Interop.Bluetooth.BtGetAllHeadlessMobileInDB(db, ref devList);
                if (ret != (int)BluetoothError.None)
                {
                    Log.Error(BluetoothErrorFactory.LogTag, "Failed to Get the BD address of Mobile Present in DB, Error - " + (BluetoothError)ret);
                    BluetoothErrorFactory.ThrowBluetoothException(ret);
                }
            }
            else
            {
                BluetoothErrorFactory.ThrowBluetoothException((int)BluetoothError.NotEnabled);
            }
        }

        /// <summary>
        /// Get the BD address & Dev type of Mobile in Present in DB
        /// </summary>
        /// <param name="">Database</param>
        public static void BtGetAllHeadlessDeviceInDB(IntPtr db, ref IntPtr devList)
        {
            if (BluetoothProductAdapter.IsBluetoothEnabled)
            {
                // Like the other list calls, this returns unmarshalled native memory through
                // devList.
                int ret = Interop.Bluetooth.BtGetAllHeadlessDeviceInDB(db, ref devList);
                if (ret != (int)BluetoothError.None)
                {
                    Log.Error(BluetoothErrorFactory.LogTag, "Failed to Get the BD address and Dev type of Mobile in Present in DB, Error - " + (BluetoothError)ret);
                    BluetoothErrorFactory.ThrowBluetoothException(ret);
                }
            }
            else
            {
                BluetoothErrorFactory.ThrowBluetoothException((int)BluetoothError.NotEnabled);
            }
        }

        /// <summary>
        /// Delete the All BD address of Mobile in Database
        /// </summary>
        /// <param name="">Database</param>
        public static void BtDeleteAllHeadlessMobileInDB(IntPtr db)
        {
            if (BluetoothProductAdapter.IsBluetoothEnabled)
            {
                // This clears every mobile entry in one native call, and no per-address
                // confirmation happens here.
                int ret = Interop.Bluetooth.BtDeleteAllHeadlessMobileInDB(db);
                if (ret != (int)BluetoothError.None)
                {
                    Log.Error(BluetoothErrorFactory.LogTag, "Failed to Delete the All BD address of Mobile in DB, Error - " + (BluetoothError)ret);
                    BluetoothErrorFactory.ThrowBluetoothException(ret);
                }
            }
            else
            {
                BluetoothErrorFactory.ThrowBluetoothException((int)BluetoothError.NotEnabled);
            }            
        }

        /// <summary>
        /// Frees headless dev info structures allocated previously
        /// </summary>
        /// <param name="">Headless device info to free.</param> 
        public static void BtFreeHeadlessDeviceInfo(ref bt_adapter_headless_dev_info_s device_info)
        {
            if (BluetoothProductAdapter.IsBluetoothEnabled)
            {
                // The struct is passed by ref so native code can release what it points to.
                // Because the adapter check runs first, the free is skipped and NotEnabled is
                // thrown when Bluetooth is off.
                int ret = Interop.Bluetooth.BtFreeHeadlessDeviceInfo(ref device_info);
                if (ret != (int)BluetoothError.None)
                {
                    Log.Error(BluetoothErrorFactory.LogTag, "Failed to Frees headless dev info structures allocated previously, Error - " + (BluetoothError)ret);
                    BluetoothErrorFactory.ThrowBluetoothException(ret);
                }
            }
            else
            {
                BluetoothErrorFactory.ThrowBluetoothException((int)BluetoothError.NotEnabled);
            }
        }
    }
}
