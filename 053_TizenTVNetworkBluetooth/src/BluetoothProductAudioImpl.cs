/*
 * Connects managed event subscriptions and audio calls to the native Bluetooth audio layer through
 * one shared instance. Each internal event keeps a private multicast delegate. Adding a handler
 * while that delegate is null installs a native callback, and removing the last handler uninstalls
 * it, so one native callback serves all current handlers. Native callbacks copy their arguments
 * into event-args objects and raise the private event with a null sender. The other methods pass
 * straight through to Interop.Bluetooth and return its raw error code, leaving checks and
 * exceptions to the caller.
 */
using Tizen.Network.Bluetooth;
using System;
using Tizen.TV.Security;

namespace Tizen.TV.Network.Bluetooth
{
    internal class BluetoothProductAudioImpl : IDisposable
    {

        /// <summary>
        /// Created once, when the type is first used; every caller shares it through Instance, so
        /// the callback fields and events below act process-wide.
        /// </summary>
        private static readonly BluetoothProductAudioImpl _instance = new BluetoothProductAudioImpl();

        /// <summary>
        /// These fields keep each lambda handed to native code reachable, so the garbage collector
        /// cannot reclaim it while the native side may still call it; each Register method
        /// overwrites its field with a new lambda.
        /// </summary>
        private Interop.Bluetooth.A2DPSinkConnectionStateChangedCallback _A2DPConnStateChnagedCallback;
        private Interop.Bluetooth.A2DPSinkAudioStateChangedCallback _A2DPAudioStateChnagedCallback;
        private Interop.Bluetooth.AudioDataReceiveCallback _AudioDataReceiveCallback;
        private Interop.Bluetooth.BtAudioScoStateChangedCb _BtAudioScoStateChangedCb;
        /// <summary>
        /// Backing multicast events; null means no subscribers, which the accessors use to decide
        /// when to install or remove the native callback.
        /// </summary>
        private event EventHandler<A2DPSinkConnStateChangedEventArgs> _A2DPSinkConnState;
        private event EventHandler<A2DPSinkAudioStateChangedEventArgs> _A2DPSinkAudioState;
        private event EventHandler<AudioDataReceiveEventArgs> _AudioData;
        private event EventHandler<BtAudioScoStateChangedCbEventArgs> _AudioScoState;

        internal event EventHandler<AudioDataReceiveEventArgs> AudioData
        {
            add
            {
                // Registration runs before the handler is added, so if the native set call throws,
                // the subscriber is not recorded and a later add tries registration again.
                // Example: the first add registers, a second add only appends, removing one of two
                // keeps the callback, and removing the last unsets it.
                if (_AudioData == null)
                {
                    this.RegisterAudioDataReceiveCBEvent();
                }
                _AudioData += value;
            }
            remove
            {
                // The handler is removed before unsetting, so a failing unset throws after the
                // subscriber is already gone. Removing a handler while none is subscribed leaves
                // the event null and still calls the native unset.
                _AudioData -= value;
                if (_AudioData == null)
                {
                    this.UnregisterAudioDataReceiveCBEvent();
                }
            }
        }
        /// <summary>
        /// Returns the native error code unchanged; the public wrapper checks the enabled state and
        /// turns a non-zero code into an exception.
        /// </summary>
        internal int BtAudioInitialize()
        {
            return Interop.Bluetooth.BtAudioInitialize();
        }
        private void RegisterAudioDataReceiveCBEvent()
        {
            _AudioDataReceiveCallback = (ref A2DPAudioDataStruct audioData, IntPtr user_data) =>
            {
                // The event may have lost all handlers since registration, so it is checked before
                // being raised.
                if (_AudioData != null)
                {
                    // Copying the ref parameter into a local gives the event args their own value
                    // copy of the struct.
                    A2DPAudioDataStruct data = audioData;
                    _AudioData(null, new AudioDataReceiveEventArgs(data));
                }
            };
            // IntPtr.Zero is passed as user data because the lambda reaches this instance's fields
            // through its closure instead.
            int ret = Interop.Bluetooth.SetAudioDataReceiveCallback(_AudioDataReceiveCallback, IntPtr.Zero);
            if (ret != (int)BluetoothError.ErrorNone)
            {
                Log.Error(Globals.LogTag,"Failed to set Audio Data Receive callback, Error - " + (BluetoothError)ret);
                BluetoothErrorFactory.ThrowBluetoothException(ret);
            }
        }
        private void UnregisterAudioDataReceiveCBEvent()
        {
            int ret = Interop.Bluetooth.UnsetAudioDataReceiveCallback();
            if (ret != (int)BluetoothError.ErrorNone)
            {
                Log.Error(Globals.LogTag,"Failed to unset Audio Data Receive callback, Error - " + (BluetoothError)ret);
                BluetoothErrorFactory.ThrowBluetoothException(ret);
            }
        }

        internal event EventHandler<A2DPSinkAudioStateChangedEventArgs> A2DPSinkAudioState
        {
            add
            {
                if (_A2DPSinkAudioState == null)
                {
                    this.RegisterA2DPAudioStateChangedEvent();
                }
                _A2DPSinkAudioState += value;
            }
            remove
            {
                _A2DPSinkAudioState -= value;
                if (_A2DPSinkAudioState == null)
                {
                    this.UnregisterA2DPAudioStateChangedEvent();
                }
            }
        }

        private void RegisterA2DPAudioStateChangedEvent()
        {
            _A2DPAudioStateChnagedCallback = (A2DPSinkAudioState audioState, IntPtr remoteAddress, IntPtr audioInfo, IntPtr user_data) =>
            {
                if (_A2DPSinkAudioState != null)
                {
                    A2DPSinkAudioState state = audioState;
                    // The remote address stays a raw pointer; the event args receive it without
                    // conversion to a string.
                    IntPtr address = remoteAddress;
                    A2DPSinkAudioInfoStruct info;
                    // A null info pointer is logged and replaced with a default-valued struct, so
                    // handlers still receive an info value; otherwise the native structure is
                    // marshalled into a managed copy.
                    if (audioInfo == IntPtr.Zero)
                    {
                        Log.Error(Globals.LogTag,"IntPtr is null");
                        info = new A2DPSinkAudioInfoStruct();
                    }
                    else
                    {
                        info = (A2DPSinkAudioInfoStruct)System.Runtime.InteropServices.Marshal.PtrToStructure(audioInfo, typeof(A2DPSinkAudioInfoStruct));
                    }
                    _A2DPSinkAudioState(null, new A2DPSinkAudioStateChangedEventArgs(state, address, info));
                }
            };

            int ret = Interop.Bluetooth.SetA2DPSinkAudioStateChangedCallback(_A2DPAudioStateChnagedCallback, IntPtr.Zero);
            if (ret != (int)BluetoothError.ErrorNone)
            {
                Log.Error(Globals.LogTag,"Failed to set A2DP Sink Audio State changed callback, Error - " + (BluetoothError)ret);
                BluetoothErrorFactory.ThrowBluetoothException(ret);
            }
        }
        private void UnregisterA2DPAudioStateChangedEvent()
        {
            int ret = Interop.Bluetooth.UnsetA2DPSinkAudioStateChangedCallback();
            if (ret != (int)BluetoothError.ErrorNone)
            {
                Log.Error(Globals.LogTag,"Failed to unset A2DP Sink Audio State changed callback, Error - " + (BluetoothError)ret);
                BluetoothErrorFactory.ThrowBluetoothException(ret);
            }
        }
        internal event EventHandler<A2DPSinkConnStateChangedEventArgs> A2DPSinkConnState
        {
            add
            {
                if (_A2DPSinkConnState == null)
                {
                    this.RegisterA2DPConnStateChangedEvent();
                }
                _A2DPSinkConnState += value;
            }
            remove
            {
                _A2DPSinkConnState -= value;
                if (_A2DPSinkConnState == null)
                {
                    this.UnregisterA2DPConnStateChangedEvent();
                }
            }
        }
        private void RegisterA2DPConnStateChangedEvent()
        {
            _A2DPConnStateChnagedCallback = (Int32 result, bool connected, IntPtr remoteAddress, IntPtr user_data) =>
             {
                 if (_A2DPSinkConnState != null)
                 {
                     // The native result code is passed on as the state value, together with the
                     // connected flag and the raw address pointer.
                     int state = result;
                     bool isConnected = connected;
                     IntPtr address = remoteAddress;

                     _A2DPSinkConnState(null, new A2DPSinkConnStateChangedEventArgs(state, isConnected, address));
                 }
             };

            int ret = Interop.Bluetooth.SetA2DPSinkConnectionStateChangedCallback(_A2DPConnStateChnagedCallback, IntPtr.Zero);
            if (ret != (int)BluetoothError.ErrorNone)
            {
                Log.Error(Globals.LogTag,"Failed to set A2DP Sink Connection State changed callback, Error - " + (BluetoothError)ret);
                BluetoothErrorFactory.ThrowBluetoothException(ret);
            }
        }
        private void UnregisterA2DPConnStateChangedEvent()
        {
            int ret = Interop.Bluetooth.UnsetA2DPSinkConnectionStateChangedCallback();
            if (ret != (int)BluetoothError.ErrorNone)
            {
                Log.Error(Globals.LogTag,"Failed to unset A2DP Sink Connection State changed callback, Error - " + (BluetoothError)ret);
                BluetoothErrorFactory.ThrowBluetoothException(ret);
            }
        }

        internal event EventHandler<BtAudioScoStateChangedCbEventArgs> AudioScoState
        {
            add
            {
                if (_AudioScoState == null)
                {
                    this.RegisterBtAudioScoStateChangedCb();
                }
                _AudioScoState += value;
            }
            remove
            {
                _AudioScoState -= value;
                if (_AudioScoState == null)
                {
                    this.UnregisterABtAudioScoStateChangedCb();
                }
            }
        }
        private void RegisterBtAudioScoStateChangedCb()
        {
            _BtAudioScoStateChangedCb = (Int32 result, bool opened, IntPtr user_data) =>
            {
                if (_AudioScoState != null)
                {
                    // As in the connection callback, the native result code becomes the state and
                    // the opened flag becomes the status.
                    int state = result;
                    bool status = opened;

                    _AudioScoState(null, new BtAudioScoStateChangedCbEventArgs(state, status));
                }
            };

            int ret = Interop.Bluetooth.BtAudioSetScoStateChangedCb(_BtAudioScoStateChangedCb, IntPtr.Zero);
            if (ret != (int)BluetoothError.ErrorNone)
            {
                Log.Error(Globals.LogTag,"Failed to set SCO Connection State changed callback, Error - " + (BluetoothError)ret);
                BluetoothErrorFactory.ThrowBluetoothException(ret);
            }
        }
        private void UnregisterABtAudioScoStateChangedCb()
        {
            int ret = Interop.Bluetooth.BtAudioUnsetScoStateChangedCb();
            if (ret != (int)BluetoothError.ErrorNone)
            {
                Log.Error(Globals.LogTag,"Failed to unset SCO Connection State changed callback, Error - " + (BluetoothError)ret);
                BluetoothErrorFactory.ThrowBluetoothException(ret);
            }
        }
        /// <summary>
        /// Like BtAudioInitialize, these pass-through methods return the Interop.Bluetooth code
        /// unchecked; the public static wrappers decide whether to throw.
        /// </summary>
        internal int BtAudioSelectRole(BTAudioRoleType eBTAudioRoleType)
        {
            return Interop.Bluetooth.BtAudioSelectRole(eBTAudioRoleType);
        }

        internal int BtAudioSelectStream(BTAudioStreamType eBTAudioStreamType)
        {
            return Interop.Bluetooth.BtAudioSelectStream(eBTAudioStreamType);
        }
        internal int BtAudioSrcProfileInit(string serviceName, string providerName)
        {
            return Interop.Bluetooth.BtAudioSrcProfileInit(serviceName,providerName);
        }
        internal int BtAudioStartStreaming()
        {
            return Interop.Bluetooth.BtAudioStartStreaming();
        }

        internal int BtAudioStopStreaming()
        {
            return Interop.Bluetooth.BtAudioStopStreaming();
        }
        internal int BtAudioGetConnectedInfo(bt_audio_type_e type, ref BTAudioConnectInfoStruct device_info)
        {
            // If the native call leaves the pointer zero, device_info keeps whatever value the
            // caller passed in. A non-zero pointer is marshalled into device_info even when ret
            // reports an error, and the caller sees that code only through the return value.
            IntPtr infoPtr = new IntPtr();
            int ret = Interop.Bluetooth.BtAudioGetConnectedInfo(type, out infoPtr);
            if (infoPtr != IntPtr.Zero)
            {
                // PtrToStructure copies the native data by value, so device_info holds its own
                // fields rather than a view of the native buffer.
                device_info = System.Runtime.InteropServices.Marshal.PtrToStructure<BTAudioConnectInfoStruct>(infoPtr);
            }
            return ret;
        }

        internal int BtAudioFreeConnectedInfo(BTAudioConnectInfoStruct device_info)
        {
            return Interop.Bluetooth.BtAudioFreeConnectedInfo(device_info);
        }

        internal int BtAudioisScoOpened(ref bool opened)
        {
            return Interop.Bluetooth.BtAudioisScoOpened(ref opened);
        }

        /// <summary>
        /// Reflects Globals.IsInitialize. Within this class, only the constructor sets it (from the
        /// adapter state) and the finalizer clears it; nothing here refreshes it when Bluetooth is
        /// toggled later.
        /// </summary>
        internal bool IsBluetoothEnabled
        {
            get
            {
                return Globals.IsInitialize;
            }
        }

        /// <summary>
        /// Returns the instance created by the static initializer; the same object comes back on
        /// every call.
        /// </summary>
        internal static BluetoothProductAudioImpl Instance
        {
            get
            {
                return _instance;
            }
        }

        /// <summary>
        /// Set by Dispose(bool) so that later calls return at once.
        /// </summary>
        private bool disposed = false;

        private BluetoothProductAudioImpl()
        {
            // Captures the adapter's enabled state at the moment the singleton is built.
            Globals.IsInitialize = Tizen.Network.Bluetooth.BluetoothAdapter.IsBluetoothEnabled;
        }

        /// <summary>
        /// Runs only when Dispose was never called, because Dispose suppresses finalization; it
        /// clears Globals.IsInitialize, which the explicit Dispose path leaves unchanged.
        /// </summary>
        ~BluetoothProductAudioImpl()
        {
            Dispose(false);
            Globals.IsInitialize = false;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Whether called from Dispose or from the finalizer, the method only marks the instance as
        /// disposed; a second call returns before doing anything.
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
