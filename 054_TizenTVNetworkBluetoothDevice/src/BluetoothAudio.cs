/*
 * Exposes the public Bluetooth speaker API and hands every call to a new BluetoothAudioImpl, so
 * this class keeps no state of its own; listener registrations live in the implementation's static
 * fields and outlast any one instance. Construction fails unless the platform privilege check
 * passes, so every other member needs that privilege. Query methods give the implementation an
 * empty list to fill and turn its ArgumentNullException into InvalidOperationException. Event
 * accessors map add and remove to the implementation's register and unregister calls.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Tizen.TV.Security;

namespace Tizen.TV.Network.BluetoothDevice
{
    public class BluetoothAudio
    {
        private const string LogTag = "Tizen.TV.Network.BluetoothDevice";
        /// <summary>
        /// Constructor of BluetoothAudio.
        /// </summary>
        public BluetoothAudio()
        {
            // IsAllowed is compared with true, so any other result throws MethodAccessException
            // carrying the privilege name, and no instance is created.
            if (BluetoothDevicePrivilege.IsAllowed("http://tizen.org/privilege/internal/default/platform") != true)
            {
                throw new MethodAccessException("http://tizen.org/privilege/internal/default/platform");
            }
        }
        /// <summary>
        /// RegisterBluetoothSpeakerInfoChanged
        /// </summary>
        public event EventHandler<BtSpkInfoChangedEventArgs> BluetoothSpeakerInfoChangedEventHandler
        {
            // Adding a handler can throw InvalidOperationException when the first native
            // registration fails, and in that case the handler is not kept.
            add
            {
                BluetoothAudioImpl impl = new BluetoothAudioImpl();
                impl.RegisterBluetoothSpeakerInfoChanged(value);
            }
            // Removing the last handler also detaches the native callback; if that fails, the
            // exception is thrown after the handler has already been removed.
            remove
            {
                BluetoothAudioImpl impl = new BluetoothAudioImpl();
                impl.UnRegisterBluetoothSpeakerInfoChanged(value);
            }
        }
        /// <summary>
        /// GetConnectedSpeakerInfo
        /// </summary>
        /// <returns> List of BluetoothSpeaker </returns>
        public List<BluetoothSpeaker> GetConnectedSpeakerInfo()
        {
            List<BluetoothSpeaker> speakerInfos = new List<BluetoothSpeaker>();
            BluetoothAudioImpl impl = new BluetoothAudioImpl();
            try
            {
                // The list is passed by ref and filled in place. A native failure already arrives
                // as InvalidOperationException from the implementation and is not caught here.
                impl.GetConnectedSpeakerInfo(ref speakerInfos);
            }
            catch (ArgumentNullException e)
            {
                Log.Error(LogTag, "Exception : " + e.ToString());
                throw new InvalidOperationException("Fail to alloc bluetooth audio list");
            }
            return speakerInfos;
        }

        /// <summary>
        /// SetConnectedBtSpeakerInfo
        /// </summary>
        public void SetConnectedBtSpeakerInfo(string vsId, SpeakerInfo speakerInfo)
        {
            // speakerInfo is checked before vsId, so when both are null the speakerInfo exception
            // is the one thrown.
            if (speakerInfo == null)
            {
                throw new ArgumentNullException("speakerinfo", "speakerInfo is null");
            }
            if (vsId == null)
            {
                throw new ArgumentNullException("vsId", "vsId is null");
            }
            BluetoothAudioImpl impl = new BluetoothAudioImpl();
            impl.SetConnectedBtSpeakerInfo(vsId, speakerInfo);
        }

        public List<LastBluetoothSpeaker> GetLastConnectedSpeakerInfo()
        {
            List<LastBluetoothSpeaker> speakerInfos = new List<LastBluetoothSpeaker>();
            BluetoothAudioImpl impl = new BluetoothAudioImpl();
            try
            {
                // Uses the same fill-in-place pattern as GetConnectedSpeakerInfo, but reads the
                // last-connected speakers instead of the current ones.
                impl.GetLastSpeakerInfos(ref speakerInfos);
            }
            catch (ArgumentNullException e)
            {
                Log.Error(LogTag, "Exception : " + e.ToString());
                throw new InvalidOperationException("Fail to alloc bluetooth audio list");
            }
            return speakerInfos;
        }
        
        public event EventHandler<LastBtSpkInfoChangedEventArgs> LastBluetoothSpeakerInfoChangedEventHandler
        {
            add
            {
                BluetoothAudioImpl impl = new BluetoothAudioImpl();
                impl.RegisterLastBluetoothSpeakerInfoChanged(value);
            }
            remove
            {
                BluetoothAudioImpl impl = new BluetoothAudioImpl();
                impl.UnRegisterLastBluetoothSpeakerInfoChanged(value);
            }
        }

        /// <summary>
        /// The native result code is only logged, so a failed connect attempt does not throw.
        /// </summary>
        public void ConnectLastBluetoothSpeakers(bool showConnectingUi)
        {
            BluetoothAudioImpl impl = new BluetoothAudioImpl();
            impl.ConnectToLastBluetoothSpeakers(showConnectingUi);
        }
        
        public void DisconnectLastBluetoothSpeakers()
        {
            BluetoothAudioImpl impl = new BluetoothAudioImpl();
            impl.DisconnectToLastBluetoothSpeakers();
        }

        public event EventHandler<LastBtSpkConnectingStatusChangedEventArgs> LastBluetoothSpeakerConnectingStatusChangedEventHandler
        {
            add
            {
                BluetoothAudioImpl impl = new BluetoothAudioImpl();
                impl.RegisterLastBluetoothSpeakerConnectingStatusChanged(value);
            }
            remove
            {
                BluetoothAudioImpl impl = new BluetoothAudioImpl();
                impl.UnRegisterLastBluetoothSpeakerConnectingStatusChanged(value);
            }
        }

        /// <summary>
        /// Unlike connect and disconnect, a nonzero native result here throws
        /// InvalidOperationException.
        /// </summary>
        public void ReplaceCurrentSpeaker(string address)
        {
            BluetoothAudioImpl impl = new BluetoothAudioImpl();
            impl.ReplaceCurrentSpeaker(address);
        }

        /// <summary>
        /// Logs a deprecation message and does nothing else; the attributes mark it obsolete and
        /// hide it from editor completion.
        /// </summary>
        [Obsolete("Method1 is deprecated")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void Foo()
        {
            Log.Info(LogTag, "Foo API is deprecated");
        }
    }
}
