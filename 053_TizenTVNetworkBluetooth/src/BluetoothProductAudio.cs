using System;
using Tizen.Network.Bluetooth;

namespace Tizen.TV.Network.Bluetooth
{
    /// <summary>
    /// Provides methods to enable product specific audio services & profiles.
    /// </summary>
    public static class BluetoothProductAudio
    {
        /// <summary>
        /// It is used to send received audio data from peer device.
        /// </summary>
        /// <since_tizen> 4 </since_tizen>
        /// <privilege>http://tizen.org/privilege/bluetooth.admin</privilege>
        public static event EventHandler<AudioDataReceiveEventArgs> AudioData
        {
            // Every subscription goes to the one shared implementation instance. Adding the first
            // handler registers the native audio data callback, and removing the last one unsets
            // it. Either step can throw a Bluetooth exception out of this accessor.
            add
            {
                BluetoothProductAudioImpl.Instance.AudioData += value;
            }
            remove
            {
                BluetoothProductAudioImpl.Instance.AudioData -= value;
            }
        }
        /// <summary>
        /// It is used to get A2DP Sink audio state.
        /// </summary>
        /// <since_tizen> 4 </since_tizen>
        /// <privilege>http://tizen.org/privilege/bluetooth.admin</privilege>
        public static event EventHandler<A2DPSinkAudioStateChangedEventArgs> A2DPSinkAudioState
        {
            // This follows the same pattern as AudioData. The first handler registers the native
            // A2DP sink audio state callback, the last removal unsets it, and either step may
            // throw.
            add
            {
                BluetoothProductAudioImpl.Instance.A2DPSinkAudioState += value;
            }
            remove
            {
                BluetoothProductAudioImpl.Instance.A2DPSinkAudioState -= value;
            }
        }
        /// <summary>
        /// It is used to get A2DP Sink connection state.
        /// </summary>
        /// <since_tizen> 4 </since_tizen>
        /// <privilege>http://tizen.org/privilege/bluetooth.admin</privilege>
        public static event EventHandler<A2DPSinkConnStateChangedEventArgs> A2DPSinkConnState
        {
            // The first handler registers the native A2DP sink connection state callback and the
            // last removal unsets it. A failure in either step is thrown from here.
            add
            {
                BluetoothProductAudioImpl.Instance.A2DPSinkConnState += value;
            }
            remove
            {
                BluetoothProductAudioImpl.Instance.A2DPSinkConnState -= value;
            }
        }
        /// <summary>
        /// It is used to get SCO(Synchronous Connection Oriented) Connection State change notification.
        /// </summary>
        /// <since_tizen> 4 </since_tizen>
        /// <privilege>http://tizen.org/privilege/bluetooth.admin</privilege>
        public static event EventHandler<BtAudioScoStateChangedCbEventArgs> AudioScoState
        {
            // The first handler registers the native SCO state callback and the last removal
            // unsets it. A failure in either step is thrown from here.
            add
            {
                BluetoothProductAudioImpl.Instance.AudioScoState += value;
            }
            remove
            {
                BluetoothProductAudioImpl.Instance.AudioScoState -= value;
            }
        }

        /// <summary>
        /// This method intializes the bluetooth profiles related with audio.
        /// </summary>
        /// <exception cref="DeviceOperationFailedException">Thrown when failed to initialise bluetooth audio devices.</exception>
        /// <pre>Must call this method after enabling the bluetooth</pre>
        /// <since_tizen> 4 </since_tizen>
        /// <privilege>http://tizen.org/privilege/bluetooth.admin</privilege>
        public static void BtAudioInitialize()
        {
            // Every method in this class checks the adapter state first. When Bluetooth is off,
            // the native layer is never called and NotEnabled is thrown instead.
            if (BluetoothProductAdapter.IsBluetoothEnabled)
            {
                int ret = BluetoothProductAudioImpl.Instance.BtAudioInitialize();
                // Any code other than ErrorNone is logged under its BluetoothError name and then
                // turned into an exception. Callers never see the raw return value.
                if (ret != (int)BluetoothError.ErrorNone)
                {
                    Log.Error(Globals.LogTag,"Failed to Initialize the Bluetooth profiles related with audio., Error - " + (BluetoothError)ret);
                    BluetoothErrorFactory.ThrowBluetoothException(ret);
                }
            }
            else
            {
                BluetoothErrorFactory.ThrowBluetoothException((int)BluetoothError.NotEnabled);
            }
        }
        /// <summary>
        /// This method selects the audio profile for Bluetooth audio devices.
        /// </summary>
        /// <param name="eBTAudioRoleType">The peripheral role to be implemented</param>
        /// <exception cref="DeviceOperationFailedException">Thrown when failed to selects the audio service role for Bluetooth audio devices.</exception>
        /// <pre>Must call this method after enabling the bluetooth</pre>
        /// <since_tizen> 4 </since_tizen>
        /// <privilege>http://tizen.org/privilege/bluetooth.admin</privilege>
        public static void BtAudioSelectRole(BTAudioRoleType eBTAudioRoleType)
        {
            if (BluetoothProductAdapter.IsBluetoothEnabled)
            {
                // The role value is passed through unchecked, so a rejected role only comes back
                // as a native error code, which is then thrown.
                int ret = BluetoothProductAudioImpl.Instance.BtAudioSelectRole(eBTAudioRoleType);
                if (ret != (int)BluetoothError.ErrorNone)
                {
                    Log.Error(Globals.LogTag,"Failed to Selects the audio profile for Bluetooth audio devices., Error - " + (BluetoothError)ret);
                    BluetoothErrorFactory.ThrowBluetoothException(ret);
                }
            }
            else
            {
                BluetoothErrorFactory.ThrowBluetoothException((int)BluetoothError.NotEnabled);
            }
        }
        /// <summary>
        /// This method Selects the audio stream to be routed to Bluetooth audio devices.
        /// </summary>
        /// <param name="eBTAudioStreamType">The type of audio stream which is supported by the Bluetooth audio devices.</param>
        /// <exception cref="DeviceOperationFailedException">Thrown when failed to selects the audio stream.</exception>
        /// <pre>Must call this method after enabling the bluetooth and Initializing the Bluetooth profiles related with audio.</pre>
        /// <since_tizen> 4 </since_tizen>
        /// <privilege>http://tizen.org/privilege/bluetooth.admin</privilege>
        public static void BtAudioSelectStream(BTAudioStreamType eBTAudioStreamType)
        {
            // The stated precondition that audio profiles are already initialized is not checked
            // here. A missed BtAudioInitialize shows up only as a native error.
            if (BluetoothProductAdapter.IsBluetoothEnabled)
            {
                int ret = BluetoothProductAudioImpl.Instance.BtAudioSelectStream(eBTAudioStreamType);
                if (ret != (int)BluetoothError.ErrorNone)
                {
                    Log.Error(Globals.LogTag,"Failed to Selects the audio stream to be routed to Bluetooth audio devices., Error - " + (BluetoothError)ret);
                    BluetoothErrorFactory.ThrowBluetoothException(ret);
                }
            }
            else
            {
                BluetoothErrorFactory.ThrowBluetoothException((int)BluetoothError.NotEnabled);
            }

        }
        /// <summary>
        /// This method is used to intialise the required parameters for A2DP source.
        /// </summary>
        /// <param name="serviceName">The service name which refers the current media sync at the remote enpoint.</param>
        /// <param name="providerName">The ID of the provider to start the connection.</param>
        /// <exception cref="DeviceOperationFailedException">Thrown when failed to initialise required parameters service role.</exception>
        /// <pre>Must call this method after enabling the bluetooth and Initializing the Bluetooth profiles related with audio.</pre>
        /// <since_tizen> 4 </since_tizen>
        /// <privilege>http://tizen.org/privilege/bluetooth.admin</privilege>
        public static void BtAudioSrcProfileInit(string serviceName, string providerName)
        {
            if (BluetoothProductAdapter.IsBluetoothEnabled)
            {
                // Both names go to the native layer as given; no null or empty check is made here.
                int ret = BluetoothProductAudioImpl.Instance.BtAudioSrcProfileInit(serviceName, providerName);
                if (ret != (int)BluetoothError.ErrorNone)
                {
                    Log.Error(Globals.LogTag,"Failed to  Init the Audio source role, Error - " + (BluetoothError)ret);
                    BluetoothErrorFactory.ThrowBluetoothException(ret);
                }
            }
            else
            {
                BluetoothErrorFactory.ThrowBluetoothException((int)BluetoothError.NotEnabled);
            }
        }
        /// <summary>
        /// This method start the audio streaming with bluetooth audio device.
        /// </summary>
        /// <exception cref="DeviceOperationFailedException">Thrown when failed to start audio streaming.</exception>
        /// <pre>Must call this method after enabling the bluetooth and Initializing the Bluetooth profiles related with audio.</pre>
        /// <since_tizen> 4 </since_tizen>
        /// <privilege>http://tizen.org/privilege/bluetooth.admin</privilege>
        public static void BtAudioStartStreaming()
        {
            if (BluetoothProductAdapter.IsBluetoothEnabled)
            {
                // No streaming state is kept here. Whether start is allowed twice, or stop without
                // a prior start, is up to the native layer to report.
                int ret = BluetoothProductAudioImpl.Instance.BtAudioStartStreaming();
                if (ret != (int)BluetoothError.ErrorNone)
                {
                    Log.Error(Globals.LogTag,"Failed to  start audio streaming, Error - " + (BluetoothError)ret);
                    BluetoothErrorFactory.ThrowBluetoothException(ret);
                }
            }
            else
            {
                BluetoothErrorFactory.ThrowBluetoothException((int)BluetoothError.NotEnabled);
            }

        }
        /// <summary>
        /// This method stop the audio streaming with bluetooth audio device.
        /// </summary>
        /// <exception cref="DeviceOperationFailedException">Thrown when failed to stop audio streaming.</exception>
        /// <pre>Must call this method after enabling the bluetooth and Initializing the Bluetooth profiles related with audio.</pre>
        /// <since_tizen> 4 </since_tizen>
        /// <privilege>http://tizen.org/privilege/bluetooth.admin</privilege>
        public static void BtAudioStopStreaming()
        {
            if (BluetoothProductAdapter.IsBluetoothEnabled)
            {
                int ret = BluetoothProductAudioImpl.Instance.BtAudioStopStreaming();
                if (ret != (int)BluetoothError.ErrorNone)
                {
                    Log.Error(Globals.LogTag,"Failed to  stop audio streaming, Error - " + (BluetoothError)ret);
                    BluetoothErrorFactory.ThrowBluetoothException(ret);
                }
            }
            else
            {
                BluetoothErrorFactory.ThrowBluetoothException((int)BluetoothError.NotEnabled);
            }
        }
        /// <summary>
        /// This method returns the hrtimer, quota value. quota values indicate the available bandwidth. High quota values indicate large available bandwidth.
        /// Note that quota value are affected by the wifi usage on the time slot. This method can be called repeatedly
        /// even after quota value counted up to 63. The bandwidth is close to zero if the quota value is 0.
        /// </summary>
        /// <param name="hrtimer">The number of total requests for bandwidth.</param>
        /// <param name="quota">The number of passed requests. Note that this is a cumulative count.</param>
        /// <exception cref="DeviceOperationFailedException">Thrown when failed to get audio drop counts.</exception>
        /// <pre>Must call this method after enabling the bluetooth and Initializing the Bluetooth profiles related with audio.</pre>
        /// <since_tizen> 4 </since_tizen>
        /// <privilege>http://tizen.org/privilege/bluetooth.admin</privilege>
        public static void BtAudioReadAudioDropCount(ref uint hrtimer, ref uint quota)
        {
            // Unlike most methods here, this calls the native function directly rather than
            // through the implementation instance. When Bluetooth is off, both ref counters keep
            // the caller's values.
            if (BluetoothProductAdapter.IsBluetoothEnabled)
            {
                // Per the summary, quota is cumulative. For example, reading 40 and later 55 means
                // 15 requests passed in between.
                int ret = Interop.Bluetooth.BtAudioReadAudioDropCount( ref hrtimer, ref quota);
                if (ret != (int)BluetoothError.ErrorNone)
                {
                    Log.Error(Globals.LogTag,"Failed to get BtAudioReadAudioDropCount., Error - " + (BluetoothError)ret);
                    BluetoothErrorFactory.ThrowBluetoothException(ret);
                }
            }
            else
            {
                BluetoothErrorFactory.ThrowBluetoothException((int)BluetoothError.NotEnabled);
            }
        }
        /// <summary>
        /// This method requests information about the audio being played by the peer device.
        /// </summary>
        /// <param name="remote_address">The Bluetooth device address of the remote device.</param>
        /// <param name="audio_info">This field specifies a bt_a2dp_sink_audio_info_s structure reference, which contains the audio information.</param>
        /// <exception cref="DeviceOperationFailedException">Thrown when failed to get A2DP Sink audio information.</exception>
        /// <pre>Must call this method after enabling the bluetooth and Initializing the Bluetooth profiles related with audio.</pre>
        /// <since_tizen> 4 </since_tizen>
        /// <privilege>http://tizen.org/privilege/bluetooth.admin</privilege>
        public static void BtA2DPSinkGetAudioInfo(string remote_address, ref IntPtr audio_info)
        {
            // The pointer written into audio_info refers to native data, which the summary says is
            // released through BtA2DPSinkFreeAudioInfo.
            if (BluetoothProductAdapter.IsBluetoothEnabled)
            {
                int ret = Interop.Bluetooth.BtA2DPSinkGetAudioInfo( remote_address, ref audio_info);
                if (ret != (int)BluetoothError.ErrorNone)
                {
                    Log.Error(Globals.LogTag,"Failed to BtA2DPSinkGetAudioInfo., Error - " + (BluetoothError)ret);
                    BluetoothErrorFactory.ThrowBluetoothException(ret);
                }
            }
            else
            {
                // The ref argument is cleared before throwing, so the caller is not left holding
                // an earlier pointer.
                audio_info = IntPtr.Zero;
                BluetoothErrorFactory.ThrowBluetoothException((int)BluetoothError.NotEnabled);
            }
        }
        /// <summary>
        /// This method release the audio information being played by the peer device.
        /// </summary>
        /// <param name="audio_info">The structure reference which contains the audio information.</param>
        /// <exception cref="DeviceOperationFailedException">Thrown when failed to free the A2DP Sink audio information.</exception>
        /// <pre>Must call this method after enabling the bluetooth and Initializing the Bluetooth profiles related with audio.</pre>
        /// <since_tizen> 4 </since_tizen>
        /// <privilege>http://tizen.org/privilege/bluetooth.admin</privilege>
        public static void BtA2DPSinkFreeAudioInfo(IntPtr audio_info)
        {
            // The release is attempted only while Bluetooth is on. Otherwise NotEnabled is thrown
            // and the pointer never reaches the native layer.
            if (BluetoothProductAdapter.IsBluetoothEnabled)
            {
                int ret = Interop.Bluetooth.BtA2DPSinkFreeAudioInfo( audio_info);
                if (ret != (int)BluetoothError.ErrorNone)
                {
                    Log.Error(Globals.LogTag,"Failed to BtA2DPSinkFreeAudioInfo., Error - " + (BluetoothError)ret);
                    BluetoothErrorFactory.ThrowBluetoothException(ret);
                }
            }
            else
            {
                BluetoothErrorFactory.ThrowBluetoothException((int)BluetoothError.NotEnabled);
            }
        }
        /// <summary>
        /// This method returns the connected remote device's info
        /// </summary>
        /// <param name="type">The audio type(A2DP sink/source or SCO)</param>
        /// <param name="device_info">This field specifies a bt_audio_connect_info structure reference, which contains the remote device info.</param>
        /// <exception cref="DeviceOperationFailedException">Thrown when failed to get remote device's info.</exception>
        /// <pre>Must call this method after enabling the bluetooth and Initializing the Bluetooth profiles related with audio.</pre>
        /// <since_tizen> 4 </since_tizen>
        /// <privilege>http://tizen.org/privilege/bluetooth.admin</privilege>
        public static void BtAudioGetConnectedInfo(bt_audio_type_e type, ref BTAudioConnectInfoStruct device_info)
        {
            if (BluetoothProductAdapter.IsBluetoothEnabled)
            {
                // device_info is overwritten only when the native layer returned a non-null
                // pointer. Otherwise the caller's struct stays as it was, and any error is still
                // thrown.
                int ret = BluetoothProductAudioImpl.Instance.BtAudioGetConnectedInfo(type, ref device_info);
                if (ret != (int)BluetoothError.ErrorNone)
                {
                    Log.Error(Globals.LogTag,"Failed to BtAudioGetConnectedInfo., Error - " + (BluetoothError)ret);
                    BluetoothErrorFactory.ThrowBluetoothException(ret);
                }
            }
            else
            {
                BluetoothErrorFactory.ThrowBluetoothException((int)BluetoothError.NotEnabled);
            }
        }
        /// <summary>
        /// This method releases the remote device's info.
        /// </summary>
        /// <param name="device_info">The structre reference which contains remote device's info.</param>
        /// <exception cref="DeviceOperationFailedException">Thrown when failed to free the remote device's info.</exception>
        /// <pre>Must call this method after enabling the bluetooth and Initializing the Bluetooth profiles related with audio.</pre>
        /// <since_tizen> 4 </since_tizen>
        /// <privilege>http://tizen.org/privilege/bluetooth.admin</privilege>
        public static void BtAudioFreeConnectedInfo(BTAudioConnectInfoStruct device_info)
        {
            if (BluetoothProductAdapter.IsBluetoothEnabled)
            {
                // The struct is passed by value, and the release is attempted only while Bluetooth
                // is on.
                int ret = BluetoothProductAudioImpl.Instance.BtAudioFreeConnectedInfo( device_info);
                if (ret != (int)BluetoothError.ErrorNone)
                {
                    Log.Error(Globals.LogTag,"Failed to BtAudioFreeConnectedInfo., Error - " + (BluetoothError)ret);
                    BluetoothErrorFactory.ThrowBluetoothException(ret);
                }
            }
            else
            {
                BluetoothErrorFactory.ThrowBluetoothException((int)BluetoothError.NotEnabled);
            }
        }
        /// <summary>
        /// This method returns the status wheather the SCO(synchronous connection oriented) is opened or not.
        /// </summary>
        /// <param name="opened">It indicates the SCO connection was wheather opend or closed.</param>
        /// <exception cref="DeviceOperationFailedException">Thrown when failed to get status wheather the SCO is opened or not.</exception>
        /// <pre>Must call this method after enabling the bluetooth and Initializing the Bluetooth profiles related with audio.</pre>
        /// <since_tizen> 4 </since_tizen>
        /// <privilege>http://tizen.org/privilege/bluetooth.admin</privilege>
        public static void BtAudioisScoOpened(ref bool opened)
        {
            if (BluetoothProductAdapter.IsBluetoothEnabled)
            {
                // opened is written only by the native call. If Bluetooth is off, it keeps the
                // caller's value and NotEnabled is thrown.
                int ret = BluetoothProductAudioImpl.Instance.BtAudioisScoOpened(ref opened);
                if (ret != (int)BluetoothError.ErrorNone)
                {
                    Log.Error(Globals.LogTag,"Failed to BtAudioisScoOpened., Error - " + (BluetoothError)ret);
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
