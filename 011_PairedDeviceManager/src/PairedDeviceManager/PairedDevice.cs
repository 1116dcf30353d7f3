/*
 * Represents one paired device: it holds the device's address and descriptive properties, forwards
 * Connect and Disconnect to a ConnectionStrategy, and relays the strategy's connection-state
 * notifications to its own subscribers. Subscribing to ConnectionStateChangeEvent hooks an
 * internal handler onto the strategy. That handler drops notifications for other addresses,
 * updates IsConnected only on a zero Result, and then raises the public event. Dispose releases
 * the strategy once.
 */
using System;
using Tizen;

namespace PairedDeviceManager
{
    public class PairedDevice : IDisposable
    {
        public static string LOG_TAG = "BT_COBA_KEYBOARD";

        private bool disposed = false;
        /// <summary>
        /// Each add or remove also adds or removes OnConnectionStateChagned on the strategy; these
        /// accessors assume the strategy is non-null, while Connect and Disconnect check for null
        /// first.
        /// </summary>
        public event EventHandler<ConnectionStateChangedEventArgs> ConnectionStateChangeEvent
        {
            add
            {
                InternalLog.Info("PairedDeviceManager", $"Event added");
                connectionStateChangeEvent += value;
                connectionStrategy!.AddConnectionStateChangeEvent(OnConnectionStateChagned);
            }
            remove
            {
                InternalLog.Info("PairedDeviceManager", $"Event removed");
                connectionStateChangeEvent -= value;
                connectionStrategy!.RemoveConnectionStateChangeEvent(OnConnectionStateChagned);
            }
        }

        /// <summary>
        /// The finalizer passes false, so the strategy is not disposed on this path; only an
        /// explicit Dispose() releases it.
        /// </summary>
        ~PairedDevice()
        {
            Dispose(false);
        }

        /// <summary>
        /// Only Address is set here; Name, Provider, IsConnected and DeviceType stay at their
        /// defaults until internal code sets them.
        /// </summary>
        internal PairedDevice(string address, ConnectionStrategy connectionStrategy_)
        {
            connectionStrategy = connectionStrategy_;
            Address = address;
        }

        public string Address { get; internal set; }
        public string Name { get; internal set; }
        public string Provider { get; internal set; }
        public bool IsConnected { get; internal set; }
        public DeviceType DeviceType { get; internal set; }

        public void Connect()
        {
            InternalLog.Info("PairedDeviceManager", "#################### --- Connection request ...");

            // With no strategy, Connect throws InvalidOperationException before anything is sent.
            if (connectionStrategy == null)
            {
                throw new InvalidOperationException("connectionStrategy is nullptr");
            }

            InternalLog.Info("PairedDeviceManager", $"[{GetHashCode()}]");

            // Calls SetConnectinvDevice(true) on the strategy before asking it to connect.
            connectionStrategy.SetConnectinvDevice(true);
            connectionStrategy.Connect();
        }

        public void Disconnect()
        {
            InternalLog.Info("PairedDeviceManager", "#################### --- Disconnection request ...");

            if (connectionStrategy == null)
            {
                throw new InvalidOperationException("connectionStrategy is nullptr");
            }

            connectionStrategy.Disconnect();
        }

        public override string ToString()
        {
            // Produces text like "[hash]Name(addr) - isConnected : True, type : Major/Minor),
            // Provider : [p]".
            return string.Format("[{0}]{1}({2}) - isConnected : {3}, type : {4}/{5}), Provider : [{6}]",
                GetHashCode(), Name, Address, IsConnected, DeviceType.MajorType, DeviceType.MinorType, Provider);
        }

        public void Dispose()
        {
            InternalLog.Info("PairedDeviceManager", "Dispose");
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        void Dispose(bool disposing)
        {
            InternalLog.Info("PairedDeviceManager", "Dispposing ..");

            // After the first call the disposed flag turns repeated calls into no-ops, though the
            // log line above still runs.
            if (disposed)
            {
                return;
            }

            if (disposing)
            {
                connectionStrategy?.Dispose();
            }

            disposed = true;
        }

        void OnConnectionStateChagned(object? sender, ConnectionStateChangedEventArgs args)
        {
            InternalLog.Info("PairedDeviceManager", "OnConnectionStateChagned");

            // The strategy may report other addresses; those reports are dropped without raising
            // the event.
            if (args.Address != Address)
            {
                return;
            }

            // With Result 0 and IsConnected true, IsConnected becomes true. With Result 5,
            // IsConnected stays unchanged, but subscribers are still notified with the same args.
            if (args.Result == 0)
            {
                IsConnected = args.IsConnected;
            }

            InternalLog.Info("PairedDeviceManager", $"[{GetHashCode()}] Result : {args.Result}, address : {args.Address}, isConnected : {args.IsConnected}");

            if (connectionStateChangeEvent != null)
            {
                InternalLog.Info("PairedDeviceManager", $"Invoke");
                // Subscribers receive null as the sender, not this instance.
                connectionStateChangeEvent.Invoke(null, args);
            }
        }

        EventHandler<ConnectionStateChangedEventArgs>? connectionStateChangeEvent = null;
        ConnectionStrategy? connectionStrategy;
    }
}
