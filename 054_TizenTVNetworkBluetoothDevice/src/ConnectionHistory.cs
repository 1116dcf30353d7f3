using System;
using System.Collections.Generic;
using Tizen.TV.System;

namespace Tizen.TV.Network.BluetoothDevice
{
    /// <summary>
    /// This class provides ConnectionHistory info for bluetooth device.
    /// </summary>
    /// <since_tizen>4 preview</since_tizen>
    public class ConnectionHistory
    {
        private const string LogTag = "Tizen.TV.Network.BluetoothDevice";

        /// <summary>
        ///  Constructor of ConnectionHistory
        /// </summary>
        /// <exception cref="MethodAccessException">Permission is denied.</exception>
        /// <since_tizen>4 preview</since_tizen>
        public ConnectionHistory()
        {
            // Every instance requires the platform privilege; construction fails when the check
            // denies it.
            if (!BluetoothDevicePrivilege.IsAllowed("http://tizen.org/privilege/internal/default/platform"))
            {
                throw new MethodAccessException("http://tizen.org/privilege/internal/default/platform");
            }
        }

        /// <summary>
        /// DeviceID
        /// </summary>
        /// <since_tizen>4 preview</since_tizen>
        public enum DeviceId
        {
            SMART_RC = 0,
            QUAVILOR_KEYBOARD = 1
        }

        /// <summary>
        /// Get ConnectionHistory by DeviceID.
        /// </summary>
        /// <param name="id">DeviceID</param>
        /// <returns>If specified device has ever connected</returns>
        /// <exception cref="ArgumentException">when id is not supported</exception>
        /// <seealso cref="DeviceId"/>
        /// <since_tizen>4 preview</since_tizen>
        public bool Get(DeviceId id)
        {
            // Maps each supported id to its reader; any other enum value, such as a cast integer,
            // throws ArgumentException.
            var mapping = new Dictionary<DeviceId, Func<bool>>()
            {
                { DeviceId.SMART_RC, GetSmartRcConnectionHistory},
                { DeviceId.QUAVILOR_KEYBOARD, GetQuavilorKeyboardConnectionHistory}
            };
            Func<bool> func;
            if (!mapping.TryGetValue(id, out func)) throw new ArgumentException(string.Format("{0} is not supported DeviceId", id));
            return func.Invoke();
        }

        private bool GetSmartRcConnectionHistory()
        {
            return GetHistoryFromVconf("db/bluetooth_smartrc/smartrc_conn_history");
        }

        private bool GetQuavilorKeyboardConnectionHistory()
        {
            return GetHistoryFromVconf("db/bluetooth_smartrc/keyboard_conn_history");
        }

        /// <summary>
        /// Reports history only when the stored string is exactly "true"; any other value, a null
        /// result or a read failure gives false.
        /// </summary>
        private bool GetHistoryFromVconf(string vconfKey)
        {
            try
            {
                var history = Vconf.GetString(vconfKey);
                Log.Info(LogTag, "vconf key: " + vconfKey + ", value: " + history);

                // A null string throws here and is caught below, which also returns false.
                return history.Equals("true");
            }
            catch (Exception e)
            {
                Log.Error(LogTag, "fail to get vconf"+ vconfKey + " : " + e.Message);
                return false;
            }
        }
    }


}
