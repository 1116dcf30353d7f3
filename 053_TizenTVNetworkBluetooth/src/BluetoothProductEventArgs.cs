using System;

namespace Tizen.TV.Network.Bluetooth
{
    /// <summary>Audio data received from the peer device.</summary>
    public class AudioDataReceiveEventArgs : EventArgs
    {
        private A2DPAudioDataStruct _audio_data;
        internal AudioDataReceiveEventArgs(A2DPAudioDataStruct audio_data)
        {
            _audio_data = audio_data;
        }

        public A2DPAudioDataStruct audio_data
        {
            get
            {
                return _audio_data;
            }
        }
    }

    /// <summary>A2DP sink audio state change, with the peer's address (native string) and audio format.</summary>
    public class A2DPSinkAudioStateChangedEventArgs : EventArgs
    {
        private A2DPSinkAudioState _audio_state;
        private IntPtr _remote_address;
        private A2DPSinkAudioInfoStruct _audio_info;
        internal A2DPSinkAudioStateChangedEventArgs(A2DPSinkAudioState audio_state, IntPtr remote_address, A2DPSinkAudioInfoStruct audio_info)
        {
            _audio_state = audio_state;
            _remote_address = remote_address;
            _audio_info = audio_info;
        }

        public A2DPSinkAudioState audio_state
        {
            get
            {
                return _audio_state;
            }
        }

        public IntPtr remote_address
        {
            get
            {
                return _remote_address;
            }
        }

        public A2DPSinkAudioInfoStruct audio_info
        {
            get
            {
                return _audio_info;
            }
        }
    }

    /// <summary>A2DP sink connection change, with the peer's address (native string).</summary>
    public class A2DPSinkConnStateChangedEventArgs : EventArgs
    {
        private int _result;
        private bool _connected;
        private IntPtr _remote_address;
        internal A2DPSinkConnStateChangedEventArgs(int result, bool connected, IntPtr remote_address)
        {
            _result = result;
            _connected = connected;
            _remote_address = remote_address;
        }

        public int result
        {
            get
            {
                return _result;
            }
        }

        public bool connected
        {
            get
            {
                return _connected;
            }
        }

        public IntPtr remote_address
        {
            get
            {
                return _remote_address;
            }
        }
    }

    /// <summary>SCO link opened or closed.</summary>
    public class BtAudioScoStateChangedCbEventArgs : EventArgs
    {
        private int _result;
        private bool _opened;
        internal BtAudioScoStateChangedCbEventArgs(int result, bool opened)
        {
            _result = result;
            _opened = opened;
        }

        public int result
        {
            get
            {
                return _result;
            }
        }

        public bool opened
        {
            get
            {
                return _opened;
            }
        }
    }

    /// <summary>Voice data from the smart remote.</summary>
    public class BtHidAudioDataReceiveCbEventArgs : EventArgs
    {
        private BtHidVoiceDataStruct _voice_data;
        internal BtHidAudioDataReceiveCbEventArgs(BtHidVoiceDataStruct voice_data)
        {
            _voice_data = voice_data;
        }

        public BtHidVoiceDataStruct voice_data
        {
            get
            {
                return _voice_data;
            }
        }
    }

    /// <summary>Smart remote connected or disconnected.</summary>
    public class BtHidSmartRcConnectionCbEventArgs : EventArgs
    {
        private bool _is_smart_rc_connected;
        private BtDeviceInfo _device_info;
        internal BtHidSmartRcConnectionCbEventArgs(bool is_smart_rc_connected, BtDeviceInfo device_info)
        {
            _is_smart_rc_connected = is_smart_rc_connected;
            _device_info = device_info;
        }

        public bool is_smart_rc_connected
        {
            get
            {
                return _is_smart_rc_connected;
            }
        }

        public BtDeviceInfo device_info
        {
            get
            {
                return _device_info;
            }
        }
    }

    /// <summary>HID details of a bonded device (address as native string).</summary>
    public class BtHidDeviceSpecificBondedDevInfoEventArgs : EventArgs
    {
        private IntPtr _remote_address;
        private HidDeviceInfoStruct _hid_info;
        internal BtHidDeviceSpecificBondedDevInfoEventArgs(IntPtr remote_address, HidDeviceInfoStruct hid_info)
        {
            _remote_address = remote_address;
            _hid_info = hid_info;
        }

        public IntPtr remote_address
        {
            get
            {
                return _remote_address;
            }
        }

        public HidDeviceInfoStruct hid_info
        {
            get
            {
                return _hid_info;
            }
        }
    }

    /// <summary>Media info of the peer's player (native data).</summary>
    public class BtAvrcpCtGetMediaInfoEventArgs : EventArgs
    {
        private IntPtr _media_info;
        internal BtAvrcpCtGetMediaInfoEventArgs(IntPtr media_info)
        {
            _media_info = media_info;
        }

        public IntPtr media_info
        {
            get
            {
                return _media_info;
            }
        }
    }

    /// <summary>AVRCP features of the peer.</summary>
    public class BtAvrcpRemoteFeaturesEventArgs : EventArgs
    {
        private int _remote_features;
        internal BtAvrcpRemoteFeaturesEventArgs(int remote_features)
        {
            _remote_features = remote_features;
        }

        public int remote_features
        {
            get
            {
                return _remote_features;
            }
        }
    }

    /// <summary>Peer muted or unmuted.</summary>
    public class BtAvrcpMuteStatusChangedEventArgs : EventArgs
    {
        private bool _mute_status;
        internal BtAvrcpMuteStatusChangedEventArgs(bool mute_status)
        {
            _mute_status = mute_status;
        }

        public bool mute_status
        {
            get
            {
                return _mute_status;
            }
        }
    }

    /// <summary>AVRCP key press from the peer.</summary>
    public class BtAvrcpKeyEventReceivedEventArgs : EventArgs
    {
        private BtAvrcpKeyEvent _key_event;
        internal BtAvrcpKeyEventReceivedEventArgs(BtAvrcpKeyEvent key_event)
        {
            _key_event = key_event;
        }

        public BtAvrcpKeyEvent key_event
        {
            get
            {
                return _key_event;
            }
        }
    }

    /// <summary>Peer's player changed track.</summary>
    public class BtAvrcpCtTrackChangedEventArgs : EventArgs
    {
        private BtAvrcpCtTrackInfo _track_info;
        private int _track_id;
        internal BtAvrcpCtTrackChangedEventArgs(BtAvrcpCtTrackInfo track_info, int track_id)
        {
            _track_info = track_info;
            _track_id = track_id;
        }

        public BtAvrcpCtTrackInfo track_info
        {
            get
            {
                return _track_info;
            }
        }

        public int track_id
        {
            get
            {
                return _track_id;
            }
        }
    }

    /// <summary>Peer's play position in milliseconds.</summary>
    public class BtAvrcpCtPlayPosChangedEventArgs : EventArgs
    {
        private uint _play_position;
        internal BtAvrcpCtPlayPosChangedEventArgs(uint play_position)
        {
            _play_position = play_position;
        }

        public uint play_position
        {
            get
            {
                return _play_position;
            }
        }
    }

    /// <summary>Peer's player state.</summary>
    public class BtAvrcpCtPlayStatusChangedEventArgs : EventArgs
    {
        private bt_avrcp_player_state_e _play_status;
        internal BtAvrcpCtPlayStatusChangedEventArgs(bt_avrcp_player_state_e play_status)
        {
            _play_status = play_status;
        }

        public bt_avrcp_player_state_e play_status
        {
            get
            {
                return _play_status;
            }
        }
    }

    /// <summary>Volume set by the peer.</summary>
    public class BtAvrcpSetVolumeChangedCbEventArgs : EventArgs
    {
        private int _volume;
        internal BtAvrcpSetVolumeChangedCbEventArgs(int volume)
        {
            _volume = volume;
        }

        public int volume
        {
            get
            {
                return _volume;
            }
        }
    }

    /// <summary>Volume of the peer changed.</summary>
    public class BtAvrcpCtVolumeChangedEventArgs : EventArgs
    {
        private int _volume;
        internal BtAvrcpCtVolumeChangedEventArgs(int volume)
        {
            _volume = volume;
        }

        public int volume
        {
            get
            {
                return _volume;
            }
        }
    }

    /// <summary>Peer asked to be notified of volume.</summary>
    public class BtAvrcpVolumeNotifyCbEventArgs : EventArgs
    {
        internal BtAvrcpVolumeNotifyCbEventArgs()
        {
        }
    }
}
