/*
 * Bridges thirteen native Bluetooth HID callbacks to .NET events on one shared instance, and adds
 * three direct native calls. Each public event has a private backing event. Its add accessor
 * installs the native callback when the first handler arrives, and its remove accessor clears it
 * when the last handler leaves. Each installed callback is a delegate kept in a field; it wraps
 * the native struct or value in an EventArgs object and raises the backing event with a null
 * sender. Failed native set and unset calls are logged under the BTCSAPI tag and, except for the
 * grip sensor pair, passed to BluetoothErrorFactory.
 */
using static Interop;
using System;
using Tizen.Network.Bluetooth;
using Tizen;

namespace Tizen.TV.Network.Bluetooth
{
    /// <summary>
    /// Holds every native HID callback registration in a single object. The constructor is private
    /// and Instance is created once, so all subscribers share the same backing events and the same
    /// native registrations.
    /// </summary>
    internal class BluetoothProductHidImpl : IDisposable
    {
        /// <summary>
        /// Created once during static initialization. The delegate fields below live on this
        /// object, so the delegates given to native code stay reachable for as long as the type is
        /// loaded.
        /// </summary>
        private static readonly BluetoothProductHidImpl _instance = new BluetoothProductHidImpl();
        internal static BluetoothProductHidImpl Instance { get { return _instance; } }

        /// <summary>
        /// Delegates handed to the native set functions. Keeping each one in a field holds a
        /// reference the garbage collector can see while native code may still call through it; a
        /// delegate held only by a local could be collected after the set call returns. Each
        /// Register method overwrites its own field with a new delegate.
        /// </summary>
        private Interop.Bluetooth.BtHidAudioDataReceiveCb _BtHidAudioDataReceiveCb;
        private Interop.Bluetooth.BtHidSmartRcConnectionCb _BtHidSmartRcConnectionCb;
        private Interop.Bluetooth.BtHidSpecificBondedDevInfoCb _BtHidSpecificBondedDevInfoCb;
        private Interop.Bluetooth.BtHidMobileRcDataReceiveCb _BtHidMobileRcDataReceiveCb;
        private Interop.Bluetooth.BtHidNotifyBatteryStatusReceivedCb _BtHidNotifyBatteryStatusReceivedCb;
        private Interop.Bluetooth.BtHidSmartRcFwUpdateStatusCb _BtHidSmartRcFwUpdateStatusCb;
        private Interop.Bluetooth.BtHidMbrReturnReceiveCb _BtHidMbrReturnReceiveCb;
        private Interop.Bluetooth.BtHidSensorDataReceiveCb _BtHidSensorDataReceiveCb;
        private Interop.Bluetooth.BtHidNotifySmartRcSendCmdStatusCb _BtHidNotifySmartRcSendCmdStatusCb;
        private Interop.Bluetooth.BtHidSmartRcTputModeCb _BtHidSmartRcTputModeCb;
        private Interop.Bluetooth.BtHidFarFieldVoiceDataRecieveCb _BtHidFarFieldVoiceDataRecieveCb;
        private Interop.Bluetooth.BtHidBleVoiceInfoRecieveCb _BtHidBleVoiceInfoRecieveCb;
        private Interop.Bluetooth.BtHidSmartRcGripSensorStateChangedCb _BtHidSmartRcGripSensorStateChangedCb;

        /// <summary>
        /// Backing multicast events, one per public event. Whether a field is null is the only
        /// record of whether its native callback should be installed: it is null until the first
        /// add and null again after the last handler is removed.
        /// </summary>
        private event EventHandler<BtHidAudioDataReceiveCbEventArgs> _BtHidAudioDataReceiveCbRequest = null;
        private event EventHandler<BtHidSmartRcConnectionCbEventArgs> _BtHidSmartRcConnectionCbRequest = null;
        private event EventHandler<BtHidDeviceSpecificBondedDevInfoEventArgs> _BtHidDeviceSpecificBondedDevInfoCbRequest = null;
        private event EventHandler<BtHidSetMobileRcDataReceiveEventArgs> _BtHidSetMobileRcDataReceiveRequest = null;
        private event EventHandler<BtHidNotifyBatteryStatusReceivedEventArgs> _BtHidNotifyBatteryStatusReceivedRequest = null;
        private event EventHandler<BtHidSmartRcFwUpdateStatusEventArgs> _BtHidSmartRcFwUpdateStatusRequest = null;
        private event EventHandler<BtHidMbrReturnReceiveEventArgs> _BtHidMbrReturnReceiveRequest = null;
        private event EventHandler<BtHidSensorDataReceiveEventArgs> _BtHidSensorDataReceiveRequest = null;
        private event EventHandler<BtHidNotifySmartRcSendCmdStatusEventArgs> _BtHidNotifySmartRcSendCmdStatusRequest = null;
        private event EventHandler<BtHidSmartRcTputModeEventArgs> _BtHidSmartRcTputModeRequest = null;
        private event EventHandler<BtHidFarFieldVoiceDataReceiveCbEventArgs> _BtHidFarFieldVoiceDataReceiveCbRequest = null;
        private event EventHandler<BtHidBleVoiceInfoReceiveCbEventArgs> _BtHidBleVoiceInfoReceiveCbRequest = null;
        private event EventHandler<BtHidSmartRcGripSensorStateChangedCbEventArgs> _BtHidSmartRcGripSensorStateChanged = null;

        /// <summary>
        /// Reference counting by handler list. With handlers A and B, adding A finds null,
        /// registers natively, then appends A; adding B only appends. Removing A leaves B, so
        /// nothing is unset. Removing B leaves null and calls the unset function.
        /// </summary>
        internal event EventHandler<BtHidAudioDataReceiveCbEventArgs> BtHidAudioDataReceiveCbEvent
        {
            add
            {
                if (_BtHidAudioDataReceiveCbRequest == null)
                {
                    // Registration runs before the handler is appended. If this call throws, the
                    // handler is never added and the field stays null, so the next add tries to
                    // register again. A native call that arrives in between finds no handler and
                    // is dropped by the null check in the callback.
                    RegisterBtHidAudioDataReceiveCb();
                }
                _BtHidAudioDataReceiveCbRequest += value;
            }
            remove
            {
                _BtHidAudioDataReceiveCbRequest -= value;
                // This test does not check whether the removed handler was ever attached. Removing
                // from an already empty list still finds null and calls the native unset function.
                if (_BtHidAudioDataReceiveCbRequest == null)
                {
                    UnregisterBtHidAudioDataReceiveCb();
                }
            }
        }

        /// <summary>
        /// Target of the native audio callback. It receives the voice struct by reference and
        /// raises the backing event with a null sender and new event args built from it. UserData
        /// is not read, because the delegate already carries this instance. The null check skips
        /// the raise when no handler is attached.
        /// </summary>
        private void OnAudioDataReceived(ref BtHidVoiceDataStruct callback, IntPtr UserData)
        {
            if (_BtHidAudioDataReceiveCbRequest != null)
            {
                _BtHidAudioDataReceiveCbRequest(null, new BtHidAudioDataReceiveCbEventArgs(callback));
            }
        }

        /// <summary>
        /// The method group binds the delegate to this singleton, so no user data is needed and
        /// IntPtr.Zero is passed. Calling it again replaces the stored delegate and hands the new
        /// one to native code.
        /// </summary>
        public void RegisterBtHidAudioDataReceiveCb()
        {
            _BtHidAudioDataReceiveCb = OnAudioDataReceived;

            int ret = Interop.Bluetooth.BtHidSetAudioDataReceiveCb(_BtHidAudioDataReceiveCb, IntPtr.Zero);

            // Any return value other than BluetoothError.None counts as failure.
            if (ret != (int)BluetoothError.None)
            {
                // Casting ret to BluetoothError makes the log show the enum name rather than the
                // bare number. The code is then passed to
                // BluetoothErrorFactory.ThrowBluetoothException, so a throw here aborts the add
                // accessor before the handler is appended.
                Log.Error("BTCSAPI", "Failed to set RegisterBtHidAudioDataReceiveCb, Error - " + (BluetoothError)ret);
                BluetoothErrorFactory.ThrowBluetoothException(ret);
            }
        }

        /// <summary>
        /// Static because it only calls the native unset function and uses no instance state. The
        /// delegate stored in _BtHidAudioDataReceiveCb is left in place after unsetting.
        /// </summary>
        public static void UnregisterBtHidAudioDataReceiveCb()
        {
            int ret = Interop.Bluetooth.BtHidUnsetAudioDataReceiveCb();

            if (ret != (int)BluetoothError.None)
            {
                Log.Error("BTCSAPI", "Failed to unset UnregisterBtHidAudioDataReceiveCb, Error - " + (BluetoothError)ret);
                BluetoothErrorFactory.ThrowBluetoothException(ret);
            }
        }

        /// <summary>
        /// Same first-add and last-remove scheme as the audio event, driving the smart remote
        /// connection callback.
        /// </summary>
        internal event EventHandler<BtHidSmartRcConnectionCbEventArgs> BtHidSmartRcConnectionCbEvent
        {
            add
            {
                if (_BtHidSmartRcConnectionCbRequest == null)
                {
                    RegisterBtHidSmartRcConnectionCb();
                }
                _BtHidSmartRcConnectionCbRequest += value;
            }
            remove
            {
                _BtHidSmartRcConnectionCbRequest -= value;
                if (_BtHidSmartRcConnectionCbRequest == null)
                {
                    UnregisterBtHidSmartRcConnectionCb();
                }
            }
        }

        /// <summary>
        /// Receives the connection flag and a device info struct by reference, and passes both into
        /// the event args in a single raise.
        /// </summary>
        private void OnSmartRcConnectionChanged(bool is_smart_rc_connected, ref BtDeviceInfo device_info, IntPtr user_data)
        {
            if (_BtHidSmartRcConnectionCbRequest != null)
            {
                _BtHidSmartRcConnectionCbRequest(null, new BtHidSmartRcConnectionCbEventArgs(is_smart_rc_connected, device_info));
            }
        }

        /// <summary>
        /// Binds OnSmartRcConnectionChanged and keeps it in _BtHidSmartRcConnectionCb before the
        /// native set call, so the delegate is held in a field from the moment native code receives
        /// it.
        /// </summary>
        public void RegisterBtHidSmartRcConnectionCb()
        {
            _BtHidSmartRcConnectionCb = OnSmartRcConnectionChanged;

            int ret = Interop.Bluetooth.BtHidSetSmartRcConnectionCb(_BtHidSmartRcConnectionCb, IntPtr.Zero);

            if (ret != (int)BluetoothError.None)
            {
                Log.Error("BTCSAPI", "Failed to set RegisterBtHidSmartRcConnectionCb, Error - " + (BluetoothError)ret);
                BluetoothErrorFactory.ThrowBluetoothException(ret);
            }

        }

        /// <summary>
        /// Called from the remove accessor only once the handler list becomes null; a failure code
        /// is logged and then passed to the error factory.
        /// </summary>
        public static void UnregisterBtHidSmartRcConnectionCb()
        {
            int ret = Interop.Bluetooth.BtHidUnsetSmartRcConnectionCb();

            if (ret != (int)BluetoothError.None)
            {
                Log.Error("BTCSAPI", "Failed to unset UnregisterBtHidSmartRcConnectionCb, Error - " + (BluetoothError)ret);
                BluetoothErrorFactory.ThrowBluetoothException(ret);
            }

        }

        /// <summary>
        /// Drives the bonded HID device info callback. Adding the first handler installs it, and
        /// removing the last one clears it.
        /// </summary>
        internal event EventHandler<BtHidDeviceSpecificBondedDevInfoEventArgs> BtHidDeviceSpecificBondedDevInfoCbEvent
        {
            add
            {
                if (_BtHidDeviceSpecificBondedDevInfoCbRequest == null)
                {
                    RegisterBtHidDeviceSpecificBondedDevInfoCb();
                }
                _BtHidDeviceSpecificBondedDevInfoCbRequest += value;
            }
            remove
            {
                _BtHidDeviceSpecificBondedDevInfoCbRequest -= value;
                if (_BtHidDeviceSpecificBondedDevInfoCbRequest == null)
                {
                    UnregisterBtHidDeviceSpecificBondedDevInfoCb();
                }
            }
        }

        /// <summary>
        /// remote_address arrives as a raw native pointer and is handed unchanged to the event
        /// args, which decide how to read it. The HID info struct arrives by reference.
        /// </summary>
        private void OnSpecificBondedDevInfoReceived(IntPtr remote_address, ref HidDeviceInfoStruct hid_info, IntPtr user_data)
        {
            if (_BtHidDeviceSpecificBondedDevInfoCbRequest != null)
            {
                _BtHidDeviceSpecificBondedDevInfoCbRequest(null, new BtHidDeviceSpecificBondedDevInfoEventArgs(remote_address, hid_info));
            }
        }

        /// <summary>
        /// Stores the bound method in _BtHidSpecificBondedDevInfoCb and installs it with the native
        /// set function. A non-None result is logged and passed to the error factory.
        /// </summary>
        public void RegisterBtHidDeviceSpecificBondedDevInfoCb()
        {
            _BtHidSpecificBondedDevInfoCb = OnSpecificBondedDevInfoReceived;

            int ret = Interop.Bluetooth.BtHidSetHidSpecificBondedDevInfoCb(_BtHidSpecificBondedDevInfoCb, IntPtr.Zero);

            if (ret != (int)BluetoothError.None)
            {
                Log.Error("BTCSAPI", "Failed to set RegisterBtHidDeviceSpecificBondedDevInfoCb, Error - " + (BluetoothError)ret);
                BluetoothErrorFactory.ThrowBluetoothException(ret);
            }
        }

        public static void UnregisterBtHidDeviceSpecificBondedDevInfoCb()
        {
            // The native unset entry point keeps its own name as declared in Interop.Bluetooth.
            // The log message below names that native function rather than this method.
            int ret = Interop.Bluetooth.BtHidUnsetHidSepcificBondedDevInfoCb();

            if (ret != (int)BluetoothError.None)
            {
                Log.Error("BTCSAPI", "Failed to unset BtHidUnsetHidSepcificBondedDevInfoCb, Error - " + (BluetoothError)ret);
                BluetoothErrorFactory.ThrowBluetoothException(ret);
            }

        }


        /// <summary>
        /// The event name carries "Set" while its helpers do not. When tracing it, follow the
        /// backing field _BtHidSetMobileRcDataReceiveRequest, which connects the accessors, the
        /// callback and the register helpers.
        /// </summary>
        internal event EventHandler<BtHidSetMobileRcDataReceiveEventArgs> BtHidSetMobileRcDataReceiveEvent
        {
            add
            {
                if (_BtHidSetMobileRcDataReceiveRequest == null)
                {
                    RegisterBtHidMobileRcDataReceiveCb();
                }
                _BtHidSetMobileRcDataReceiveRequest += value;
            }
            remove
            {
                _BtHidSetMobileRcDataReceiveRequest -= value;
                if (_BtHidSetMobileRcDataReceiveRequest == null)
                {
                    UnregisterBtHidMobileRcDataReceiveCb();
                }
            }
        }

        /// <summary>
        /// Wraps the mobile remote data struct in event args and raises with a null sender.
        /// UserData is not used.
        /// </summary>
        private void OnMobileRcDataReceived(ref BtHidMobileRcDataStruct mobile_rc_data, IntPtr UserData)
        {
            if (_BtHidSetMobileRcDataReceiveRequest != null)
            {
                _BtHidSetMobileRcDataReceiveRequest(null, new BtHidSetMobileRcDataReceiveEventArgs(mobile_rc_data));
            }
        }

        /// <summary>
        /// Keeps OnMobileRcDataReceived in a field, then asks native code to call it.
        /// </summary>
        public void RegisterBtHidMobileRcDataReceiveCb()
        {
            _BtHidMobileRcDataReceiveCb = OnMobileRcDataReceived;

            int ret = Interop.Bluetooth.BtHidSetMobileRcDataReceiveCb(_BtHidMobileRcDataReceiveCb, IntPtr.Zero);

            if (ret != (int)BluetoothError.None)
            {
                Log.Error("BTCSAPI", "Failed to set RegisterBtHidMobileRcDataReceiveCb, Error - " + (BluetoothError)ret);
                BluetoothErrorFactory.ThrowBluetoothException(ret);
            }
        }

        public static void UnregisterBtHidMobileRcDataReceiveCb()
        {
            int ret = Interop.Bluetooth.BtHidUnsetMobileRcDataReceiveCb();

            if (ret != (int)BluetoothError.None)
            {
                Log.Error("BTCSAPI", "Failed to unset UnregisterBtHidMobileRcDataReceiveCb, Error - " + (BluetoothError)ret);
                BluetoothErrorFactory.ThrowBluetoothException(ret);
            }
        }

        /// <summary>
        /// The helpers say SetBatteryStatusReceive while the event says
        /// NotifyBatteryStatusReceived. Both act on _BtHidNotifyBatteryStatusReceivedRequest.
        /// </summary>
        internal event EventHandler<BtHidNotifyBatteryStatusReceivedEventArgs> BtHidNotifyBatteryStatusReceivedEvent
        {
            add
            {
                if (_BtHidNotifyBatteryStatusReceivedRequest == null)
                {
                    RegisterBtHidSetBatteryStatusReceiveCb();
                }
                _BtHidNotifyBatteryStatusReceivedRequest += value;
            }
            remove
            {
                _BtHidNotifyBatteryStatusReceivedRequest -= value;
                if (_BtHidNotifyBatteryStatusReceivedRequest == null)
                {
                    UnregisterBtHidSetBatteryStatusReceiveCb();
                }
            }
        }

        /// <summary>
        /// Raises with event args built from the battery status struct received by reference.
        /// </summary>
        private void OnBatteryStatusReceived(ref BtHidBatteryStatusInfoStruct battery_status, IntPtr UserData)
        {
            if (_BtHidNotifyBatteryStatusReceivedRequest != null)
            {
                _BtHidNotifyBatteryStatusReceivedRequest(null, new BtHidNotifyBatteryStatusReceivedEventArgs(battery_status));
            }
        }

        /// <summary>
        /// Installs the battery status callback; on failure the add accessor stops before appending
        /// the handler if the error factory throws.
        /// </summary>
        public void RegisterBtHidSetBatteryStatusReceiveCb()
        {
            _BtHidNotifyBatteryStatusReceivedCb = OnBatteryStatusReceived;

            int ret = Interop.Bluetooth.BtHidSetBatteryStatusReceiveCb(_BtHidNotifyBatteryStatusReceivedCb, IntPtr.Zero);

            if (ret != (int)BluetoothError.None)
            {
                Log.Error("BTCSAPI", "Failed to set RegisterBtHidSetBatteryStatusReceiveCb, Error - " + (BluetoothError)ret);
                BluetoothErrorFactory.ThrowBluetoothException(ret);
            }
        }

        public static void UnregisterBtHidSetBatteryStatusReceiveCb()
        {
            int ret = Interop.Bluetooth.BtHidUnsetBatteryStatusReceiveCb();

            if (ret != (int)BluetoothError.None)
            {
                Log.Error("BTCSAPI", "Failed to unset UnregisterBtHidSetBatteryStatusReceiveCb, Error - " + (BluetoothError)ret);
                BluetoothErrorFactory.ThrowBluetoothException(ret);
            }
        }

        /// <summary>
        /// The firmware update status event uses the same pattern, but its callback is an inline
        /// lambda instead of a named method.
        /// </summary>
        internal event EventHandler<BtHidSmartRcFwUpdateStatusEventArgs> BtHidSmartRcFwUpdateStatusEvent
        {
            add
            {
                if (_BtHidSmartRcFwUpdateStatusRequest == null)
                {
                    RegisterBtHidSmartRcFwUpdateStatusCb();
                }
                _BtHidSmartRcFwUpdateStatusRequest += value;
            }
            remove
            {
                _BtHidSmartRcFwUpdateStatusRequest -= value;
                if (_BtHidSmartRcFwUpdateStatusRequest == null)
                {
                    UnregisterBtHidSmartRcFwUpdateStatusCb();
                }
            }
        }

        public void RegisterBtHidSmartRcFwUpdateStatusCb()
        {
            // The lambda captures this to reach the backing event. It forwards the integer result
            // and the byte progress without conversion, so progress values stay within 0 to 255.
            _BtHidSmartRcFwUpdateStatusCb = (int result, byte progress, IntPtr user_data) =>
            {
                if (_BtHidSmartRcFwUpdateStatusRequest != null)
                {
                    _BtHidSmartRcFwUpdateStatusRequest(null, new BtHidSmartRcFwUpdateStatusEventArgs(result, progress));
                }
            };
            // The lambda is stored in the field before this call, which keeps it reachable while
            // native code holds it.
            int ret = Interop.Bluetooth.BtHidSetSmartRcFwUpdateStatusCb(_BtHidSmartRcFwUpdateStatusCb, IntPtr.Zero);

            if (ret != (int)BluetoothError.None)
            {
                Log.Error("BTCSAPI", "Failed to set RegisterBtHidSmartRcFwUpdateStatusCb, Error - " + (BluetoothError)ret);
                BluetoothErrorFactory.ThrowBluetoothException(ret);
            }
        }

        /// <summary>
        /// Clears only the native side. The lambda stays in _BtHidSmartRcFwUpdateStatusCb until the
        /// next registration replaces it.
        /// </summary>
        public static void UnregisterBtHidSmartRcFwUpdateStatusCb()
        {
            int ret = Interop.Bluetooth.BtHidUnsetSmartRcFwUpdateStatusCb();

            if (ret != (int)BluetoothError.None)
            {
                Log.Error("BTCSAPI", "Failed to unset UnregisterBtHidSmartRcFwUpdateStatusCb, Error - " + (BluetoothError)ret);
                BluetoothErrorFactory.ThrowBluetoothException(ret);
            }
        }

        /// <summary>
        /// Drives the callback that delivers the struct type BtHidMbrReturnStruct, under the same
        /// add and remove rules.
        /// </summary>
        internal event EventHandler<BtHidMbrReturnReceiveEventArgs> BtHidMbrReturnReceiveEvent
        {
            add
            {
                if (_BtHidMbrReturnReceiveRequest == null)
                {
                    RegisterBtHidMbrReturnReceiveCb();
                }
                _BtHidMbrReturnReceiveRequest += value;
            }
            remove
            {
                _BtHidMbrReturnReceiveRequest -= value;
                if (_BtHidMbrReturnReceiveRequest == null)
                {
                    UnregisterBtHidMbrReturnReceiveCb();
                }
            }
        }

        /// <summary>
        /// Builds BtHidMbrReturnReceiveEventArgs from the struct received by reference and raises
        /// it with a null sender.
        /// </summary>
        private void OnMbrReturnReceived(ref BtHidMbrReturnStruct mbr_return, IntPtr user_data)
        {
            if (_BtHidMbrReturnReceiveRequest != null)
            {
                _BtHidMbrReturnReceiveRequest(null, new BtHidMbrReturnReceiveEventArgs(mbr_return));
            }
        }

        /// <summary>
        /// Keeps OnMbrReturnReceived in a field and installs it. A failure is logged with the error
        /// enum name.
        /// </summary>
        public void RegisterBtHidMbrReturnReceiveCb()
        {
            _BtHidMbrReturnReceiveCb = OnMbrReturnReceived;

            int ret = Interop.Bluetooth.BtHidSetMbrReturnReceiveCb(_BtHidMbrReturnReceiveCb, IntPtr.Zero);

            if (ret != (int)BluetoothError.None)
            {
                Log.Error("BTCSAPI", "Failed to set RegisterBtHidMbrReturnReceiveCb, Error - " + (BluetoothError)ret);
                BluetoothErrorFactory.ThrowBluetoothException(ret);
            }
        }

        /// <summary>
        /// Called when the last handler leaves; failures are reported the same way as in the
        /// register helper.
        /// </summary>
        public static void UnregisterBtHidMbrReturnReceiveCb()
        {
            int ret = Interop.Bluetooth.BtHidUnsetMbrReturnReceiveCb();

            if (ret != (int)BluetoothError.None)
            {
                Log.Error("BTCSAPI", "Failed to unset UnregisterBtHidMbrReturnReceiveCb, Error - " + (BluetoothError)ret);
                BluetoothErrorFactory.ThrowBluetoothException(ret);
            }
        }

        /// <summary>
        /// Drives the smart remote sensor data callback. The first add registers it and the last
        /// remove unregisters it.
        /// </summary>
        internal event EventHandler<BtHidSensorDataReceiveEventArgs> BtHidSensorDataReceiveEvent
        {
            add
            {
                if (_BtHidSensorDataReceiveRequest == null)
                {
                    RegisterBtHidSensorDataReceiveCb();
                }
                _BtHidSensorDataReceiveRequest += value;
            }
            remove
            {
                _BtHidSensorDataReceiveRequest -= value;
                if (_BtHidSensorDataReceiveRequest == null)
                {
                    UnregisterBtHidSensorDataReceiveCb();
                }
            }
        }

        /// <summary>
        /// Passes the sensor data struct received by reference into the event args. user_data is
        /// not read.
        /// </summary>
        private void OnSensorDataReceived(ref SmartRcSensorDataStruct sensor_data, IntPtr user_data)
        {
            if (_BtHidSensorDataReceiveRequest != null)
            {
                _BtHidSensorDataReceiveRequest(null, new BtHidSensorDataReceiveEventArgs(sensor_data));
            }
        }

        /// <summary>
        /// Stores the bound method so it outlives this call, then calls the native set function
        /// with IntPtr.Zero as user data.
        /// </summary>
        public void RegisterBtHidSensorDataReceiveCb()
        {
            _BtHidSensorDataReceiveCb = OnSensorDataReceived;

            int ret = Interop.Bluetooth.BtHidSetSensorDataReceiveCb(_BtHidSensorDataReceiveCb, IntPtr.Zero);

            if (ret != (int)BluetoothError.None)
            {
                Log.Error("BTCSAPI", "Failed to set RegisterBtHidSensorDataReceiveCb, Error - " + (BluetoothError)ret);
                BluetoothErrorFactory.ThrowBluetoothException(ret);
            }
        }

        /// <summary>
        /// Static unset helper; like the others, it does not clear the stored delegate.
        /// </summary>
        public static void UnregisterBtHidSensorDataReceiveCb()
        {
            int ret = Interop.Bluetooth.BtHidUnsetSensorDataReceiveCb();

            if (ret != (int)BluetoothError.None)
            {
                Log.Error("BTCSAPI", "Failed to unset UnregisterBtHidSensorDataReceiveCb, Error - " + (BluetoothError)ret);
                BluetoothErrorFactory.ThrowBluetoothException(ret);
            }
        }

        /// <summary>
        /// Drives the callback that reports the status of commands sent to the smart remote.
        /// </summary>
        internal event EventHandler<BtHidNotifySmartRcSendCmdStatusEventArgs> BtHidNotifySmartRcSendCmdStatusEvent
        {
            add
            {
                if (_BtHidNotifySmartRcSendCmdStatusRequest == null)
                {
                    RegisterBtHidNotifySmartRcSendCmdStatusCb();
                }
                _BtHidNotifySmartRcSendCmdStatusRequest += value;
            }
            remove
            {
                _BtHidNotifySmartRcSendCmdStatusRequest -= value;
                if (_BtHidNotifySmartRcSendCmdStatusRequest == null)
                {
                    UnregisterBtHidNotifySmartRcSendCmdStatusCb();
                }
            }
        }

        public void RegisterBtHidNotifySmartRcSendCmdStatusCb()
        {
            // Parameter types come from the BtHidNotifySmartRcSendCmdStatusCb delegate type. Only
            // result is forwarded; user_data is ignored.
            _BtHidNotifySmartRcSendCmdStatusCb = (result, user_data) =>
            {
                if (_BtHidNotifySmartRcSendCmdStatusRequest != null)
                {
                    _BtHidNotifySmartRcSendCmdStatusRequest(null, new BtHidNotifySmartRcSendCmdStatusEventArgs(result));
                }
            };

            // The lambda is already stored in _BtHidNotifySmartRcSendCmdStatusCb when native code
            // receives it.
            int ret = Interop.Bluetooth.BtHidSetSmartRcSendCmdStatusCb(_BtHidNotifySmartRcSendCmdStatusCb, IntPtr.Zero);

            if (ret != (int)BluetoothError.None)
            {
                Log.Error("BTCSAPI", "Failed to set RegisterBtHidNotifySmartRcSendCmdStatusCb, Error - " + (BluetoothError)ret);
                BluetoothErrorFactory.ThrowBluetoothException(ret);
            }
        }

        /// <summary>
        /// Unsets the command status callback. A non-None code is logged and passed to the error
        /// factory.
        /// </summary>
        public static void UnregisterBtHidNotifySmartRcSendCmdStatusCb()
        {
            int ret = Interop.Bluetooth.BtHidUnsetSmartRcSendCmdStatusCb();

            if (ret != (int)BluetoothError.None)
            {
                Log.Error("BTCSAPI", "Failed to unset UnregisterBtHidNotifySmartRcSendCmdStatusCb, Error - " + (BluetoothError)ret);
                BluetoothErrorFactory.ThrowBluetoothException(ret);
            }
        }

        /// <summary>
        /// The event is named TputMode while its helpers end in TputModeRequestCb. Both work on
        /// _BtHidSmartRcTputModeRequest.
        /// </summary>
        internal event EventHandler<BtHidSmartRcTputModeEventArgs> BtHidSmartRcTputModeEvent
        {
            add
            {
                if (_BtHidSmartRcTputModeRequest == null)
                {
                    RegisterBtHidSmartRcTputModeRequestCb();
                }
                _BtHidSmartRcTputModeRequest += value;
            }
            remove
            {
                _BtHidSmartRcTputModeRequest -= value;
                if (_BtHidSmartRcTputModeRequest == null)
                {
                    UnregisterBtHidSmartRcTputModeRequestCb();
                }
            }
        }

        /// <summary>
        /// Wraps the throughput data struct in BtHidSmartRcTputModeEventArgs and raises it with a
        /// null sender.
        /// </summary>
        private void OnTputModeReceived(ref SmartRcThroughputDataStruct tput_data, IntPtr user_data)
        {
            if (_BtHidSmartRcTputModeRequest != null)
            {
                _BtHidSmartRcTputModeRequest(null, new BtHidSmartRcTputModeEventArgs(tput_data));
            }
        }

        /// <summary>
        /// Installs OnTputModeReceived through _BtHidSmartRcTputModeCb. A failure stops the add
        /// accessor before the handler is appended if the factory throws.
        /// </summary>
        public void RegisterBtHidSmartRcTputModeRequestCb()
        {
            _BtHidSmartRcTputModeCb = OnTputModeReceived;

            int ret = Interop.Bluetooth.BtHidSetSmartRcTputModeCb(_BtHidSmartRcTputModeCb, IntPtr.Zero);

            if (ret != (int)BluetoothError.None)
            {
                Log.Error("BTCSAPI", "Failed to set RegisterBtHidSmartRcTputModeRequestCb, Error - " + (BluetoothError)ret);
                BluetoothErrorFactory.ThrowBluetoothException(ret);
            }
        }

        public static void UnregisterBtHidSmartRcTputModeRequestCb()
        {
            int ret = Interop.Bluetooth.BtHidUnsetSmartRcTputModeCb();

            if (ret != (int)BluetoothError.None)
            {
                Log.Error("BTCSAPI", "Failed to unset UnregisterBtHidSmartRcTputModeRequestCb, Error - " + (BluetoothError)ret);
                BluetoothErrorFactory.ThrowBluetoothException(ret);
            }
        }

        /// <summary>
        /// Drives the far field voice data callback, under the same rules as the audio data event.
        /// </summary>
        internal event EventHandler<BtHidFarFieldVoiceDataReceiveCbEventArgs> BtHidFarFieldVoiceDataReceiveCbEvent
        {
            add
            {
                if (_BtHidFarFieldVoiceDataReceiveCbRequest == null)
                {
                    RegisterBtHidFarFieldVoiceDataReceiveCb();
                }
                _BtHidFarFieldVoiceDataReceiveCbRequest += value;
            }
            remove
            {
                _BtHidFarFieldVoiceDataReceiveCbRequest -= value;
                if (_BtHidFarFieldVoiceDataReceiveCbRequest == null)
                {
                    UnregisterBtHidFarFieldVoiceDataReceiveCb();
                }
            }
        }

        /// <summary>
        /// Receives the far field voice struct by reference and raises event args built from it.
        /// </summary>
        private void OnFarFieldVoiceDataReceived(ref BTHidFarFieldVoiceDataStruct callback, IntPtr UserData)
        {
            if (_BtHidFarFieldVoiceDataReceiveCbRequest != null)
            {
                _BtHidFarFieldVoiceDataReceiveCbRequest(null, new BtHidFarFieldVoiceDataReceiveCbEventArgs(callback));
            }
        }

        public void RegisterBtHidFarFieldVoiceDataReceiveCb()
        {
            // The field keeps its own spelling, _BtHidFarFieldVoiceDataRecieveCb. The error
            // message below names the native set function rather than this method.
            _BtHidFarFieldVoiceDataRecieveCb = OnFarFieldVoiceDataReceived;

            int ret = Interop.Bluetooth.BtHidSetFarFieldVoiceDataReceiveCb(_BtHidFarFieldVoiceDataRecieveCb, IntPtr.Zero);

            if (ret != (int)BluetoothError.None)
            {
                Log.Error("BTCSAPI", "Failed to set BtHidSetFarFieldVoiceDataReceiveCb, Error - " + (BluetoothError)ret);
                BluetoothErrorFactory.ThrowBluetoothException(ret);
            }
        }

        /// <summary>
        /// Clears the far field voice callback once no handler remains.
        /// </summary>
        public static void UnregisterBtHidFarFieldVoiceDataReceiveCb()
        {
            int ret = Interop.Bluetooth.BtHidUnsetFarFieldVoiceDataReceiveCb();

            if (ret != (int)BluetoothError.None)
            {
                Log.Error("BTCSAPI", "Failed to unset BtHidUnsetFarFieldVoiceDataReceiveCb, Error - " + (BluetoothError)ret);
                BluetoothErrorFactory.ThrowBluetoothException(ret);
            }
        }

        /// <summary>
        /// Drives the BLE voice info callback, under the same rules.
        /// </summary>
        internal event EventHandler<BtHidBleVoiceInfoReceiveCbEventArgs> BtHidBleVoiceInfoReceiveCbEvent
        {
            add
            {
                if (_BtHidBleVoiceInfoReceiveCbRequest == null)
                {
                    RegisterBtHidBleVoiceInfoReceiveCb();
                }
                _BtHidBleVoiceInfoReceiveCbRequest += value;
            }
            remove
            {
                _BtHidBleVoiceInfoReceiveCbRequest -= value;
                if (_BtHidBleVoiceInfoReceiveCbRequest == null)
                {
                    UnregisterBtHidBleVoiceInfoReceiveCb();
                }
            }
        }

        /// <summary>
        /// Raises BtHidBleVoiceInfoReceiveCbEventArgs built from the BLE voice info struct.
        /// UserData is not used.
        /// </summary>
        private void OnBleVoiceInfoReceived(ref BTHidBleVoiceInfoStruct callback, IntPtr UserData)
        {
            if (_BtHidBleVoiceInfoReceiveCbRequest != null)
            {
                _BtHidBleVoiceInfoReceiveCbRequest(null, new BtHidBleVoiceInfoReceiveCbEventArgs(callback));
            }
        }

        /// <summary>
        /// Stores OnBleVoiceInfoReceived in _BtHidBleVoiceInfoRecieveCb before handing it to native
        /// code.
        /// </summary>
        public void RegisterBtHidBleVoiceInfoReceiveCb()
        {
            _BtHidBleVoiceInfoRecieveCb = OnBleVoiceInfoReceived;

            int ret = Interop.Bluetooth.BtHidSetBleVoiceInfoReceiveCb(_BtHidBleVoiceInfoRecieveCb, IntPtr.Zero);

            if (ret != (int)BluetoothError.None)
            {
                Log.Error("BTCSAPI", "Failed to set BtHidSetBleVoiceInfoReceiveCb, Error - " + (BluetoothError)ret);
                BluetoothErrorFactory.ThrowBluetoothException(ret);
            }
        }

        /// <summary>
        /// Unsets the BLE voice info callback and reports a non-None result through the log and the
        /// error factory.
        /// </summary>
        public static void UnregisterBtHidBleVoiceInfoReceiveCb()
        {
            int ret = Interop.Bluetooth.BtHidUnsetBleVoiceInfoReceiveCb();
            if (ret != (int)BluetoothError.None)
            {
                Log.Error("BTCSAPI", "Failed to unset BtHidUnsetBleVoiceInfoReceiveCb, Error - " + (BluetoothError)ret);
                BluetoothErrorFactory.ThrowBluetoothException(ret);
            }
        }

        /// <summary>
        /// Neither helper of this event passes failures to the error factory, so add always appends
        /// the handler and remove always drops it. If native registration fails, the list is still
        /// non-null afterwards, so later adds do not attempt registration again until every handler
        /// has been removed.
        /// </summary>
        internal event EventHandler<BtHidSmartRcGripSensorStateChangedCbEventArgs> BtHidSmartRcGripSensorStateChangedCbEvent
        {
            add
            {
                if (_BtHidSmartRcGripSensorStateChanged == null)
                {
                    RegisterBtHidSmartRcGripSensorStateChangedCb();
                }
                _BtHidSmartRcGripSensorStateChanged += value;
            }
            remove
            {
                _BtHidSmartRcGripSensorStateChanged -= value;
                if (_BtHidSmartRcGripSensorStateChanged == null)
                {
                    UnregisterBtHidSmartRcGripSensorStateChangedCb();
                }
            }
        }

        /// <summary>
        /// Logs at Info level when the callback is set and on every grip state change, so each
        /// change leaves a log entry.
        /// </summary>
        public void RegisterBtHidSmartRcGripSensorStateChangedCb()
        {
            Log.Info("BTCSAPI", "set callack");
            _BtHidSmartRcGripSensorStateChangedCb = (result, UserData) =>
            {
                Log.Info("BTCSAPI", "smartRC Grip sensor state cahnge callback is called");
                if (_BtHidSmartRcGripSensorStateChanged != null)
                {
                    // Copies the state into a local of the enum type before building the event
                    // args; the value passed on is the same as result.
                    bt_hid_sc_grip_sensor_state_e result_1 = result;
                    Log.Info("BTCSAPI", "_BtHidSmartRcGripSensorStateChangedCb Callback received " + result.ToString());
                    _BtHidSmartRcGripSensorStateChanged(null, new BtHidSmartRcGripSensorStateChangedCbEventArgs(result_1));
                }
            };

            // On failure only an error is logged. The method returns normally and the stored
            // lambda stays in its field.
            int ret = Interop.Bluetooth.BtHidSetSmartRcGripSensorStateChangedCb(_BtHidSmartRcGripSensorStateChangedCb, IntPtr.Zero);
            if (ret != (int)BluetoothError.None)
            {
                Log.Error("BTCSAPI", "Failed to set RegisterBtHidSmartRcGripSensorStateChangedCb, Error - " + (BluetoothError)ret);
            }
        }

        /// <summary>
        /// An instance method, unlike the other unset helpers. It logs a failure without passing
        /// the code on, so the remove accessor never sees an error from it.
        /// </summary>
        public void UnregisterBtHidSmartRcGripSensorStateChangedCb()
        {
            int ret = Interop.Bluetooth.BtHidUnsetSmartRcGripSensorStateChangedCb();
            if (ret != (int)BluetoothError.None)
            {
                Log.Error("BTCSAPI", "Failed to set UnrgisterBtHidSmartRcGripSensorStateChangedCb, Error - " + (BluetoothError)ret);
            }
        }

        /// <summary>
        /// These three calls pass straight through to native code and return the raw error code
        /// instead of raising. Callers compare the result with BluetoothError.None themselves.
        /// </summary>
        internal int BtHidRcStartSendingVoice(string remote_address)
        {
            return Interop.Bluetooth.BtHidRcStartSendingVoice(remote_address);
        }
        internal int BtHidRcExtendSendingVoice(string remote_address)
        {
            return Interop.Bluetooth.BtHidRcExtendSendingVoice(remote_address);
        }
        /// <summary>
        /// remote_address is assigned through the out parameter by the native call. Callers should
        /// check the returned code before using the address.
        /// </summary>
        internal int BtHidRcGetSmartRcAddress(out string remote_address)
        {
            return Interop.Bluetooth.BtHidRcGetSmartRcAddress(out remote_address);
        }

        /// <summary>
        /// Set once by Dispose(bool), so further Dispose calls and a later finalizer run return at
        /// once.
        /// </summary>
        private bool disposed = false;
        /// <summary>
        /// Private, so the static Instance field is the only way to obtain this object.
        /// </summary>
        private BluetoothProductHidImpl()
        {

        }
        /// <summary>
        /// The finalizer path passes false, which skips the disposing branch.
        /// </summary>
        ~BluetoothProductHidImpl()
        {
            Dispose(false);
        }
        /// <summary>
        /// Marks the object disposed, then suppresses finalization so the finalizer does not run
        /// Dispose(false) afterwards.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        /// <summary>
        /// disposing is true only when called from Dispose() and false from the finalizer. In both
        /// cases the disposed flag is set exactly once.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (disposed)
                return;
            if (disposing)
            {
            }
            disposed = true;
        }
    }
}
