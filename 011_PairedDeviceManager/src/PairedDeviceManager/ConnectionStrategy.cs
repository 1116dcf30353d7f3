/*
 * Base for per-device connection strategies: it holds the target address, resolves the bonded
 * device for it, and hands that device to the subclass's ConnectImpl or DisconnectImpl. Subclasses
 * also supply disposal and attach or detach connection state handlers.
 */
using System;
using Tizen;
using Tizen.Network.Bluetooth;
using Tizen.TV.System;

namespace PairedDeviceManager
{
    abstract class ConnectionStrategy : IDisposable
    {
        private const string VCONFKEY_BTAPP_MESSAGE = "memory/org.tizen.btapp/btapp_message";

        protected string Address { get; set; }
        protected BluetoothProfile BTprofile { get; set; }
        protected bool disposed = false;

        abstract internal void Dispose(bool disposing);

        ~ConnectionStrategy()
        {
            Dispose(true);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected ConnectionStrategy()
        {
        }

        internal void Connect()
        {
            // Resolving the device first means an unbonded address throws
            // NotSupportedDeviceException before any subclass code runs, and the log line is
            // written only if the connect call returns.
            ConnectImpl(GetBondedDevice());
            Log.Info(BtMain.LOG_TAG, "Connect to " + Address);
        }

        internal void Disconnect()
        {
            DisconnectImpl(GetBondedDevice());
            Log.Info(BtMain.LOG_TAG, "Disconnect to " + Address);
        }

        abstract internal void ConnectImpl(BluetoothDevice device);
        abstract internal void DisconnectImpl(BluetoothDevice device);

        internal void SetConnectinvDevice(bool set)
        {
            // With set true the value is "device_list_connecting", "on" and the address, one per
            // line.
            Vconf.SetString(VCONFKEY_BTAPP_MESSAGE,
                                   string.Format("device_list_connecting\n{0}\n{1}", set == true ? "on" : "off", Address));
        }

        protected BluetoothDevice GetBondedDevice()
        {
            // Looked up again on each call; nothing is cached.
            var device = BluetoothAdapter.GetBondedDevice(Address);
            if (device == null)
            {
                throw new NotSupportedDeviceException("Not bonded history");
            }

            return device;
        }

        abstract internal void AddConnectionStateChangeEvent(EventHandler<ConnectionStateChangedEventArgs> handler);
        abstract internal void RemoveConnectionStateChangeEvent(EventHandler<ConnectionStateChangedEventArgs> handler);
    }
}
