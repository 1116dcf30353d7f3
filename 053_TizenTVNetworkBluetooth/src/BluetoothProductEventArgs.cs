using System;

namespace Tizen.TV.Network.Bluetooth
{
    /// <summary>Audio data received from the peer device.</summary>
    public class AudioDataReceiveEventArgs : EventArgs
    {
        internal AudioDataReceiveEventArgs(A2DPAudioDataStruct audio_data)
        {
        }
    }

    /// <summary>A2DP sink audio state change, with the peer's address (native string) and audio format.</summary>
    public class A2DPSinkAudioStateChangedEventArgs : EventArgs
    {
        internal A2DPSinkAudioStateChangedEventArgs(A2DPSinkAudioState audio_state, IntPtr remote_address, A2DPSinkAudioInfoStruct audio_info)
        {
        }
    }

    /// <summary>A2DP sink connection change, with the peer's address (native string).</summary>
    public class A2DPSinkConnStateChangedEventArgs : EventArgs
    {
        internal A2DPSinkConnStateChangedEventArgs(int result, bool connected, IntPtr remote_address)
        {
        }
    }

    /// <summary>SCO link opened or closed.</summary>
    public class BtAudioScoStateChangedCbEventArgs : EventArgs
    {
        internal BtAudioScoStateChangedCbEventArgs(int result, bool opened)
        {
        }
    }

    /// <summary>Voice data from the smart remote.</summary>
    public class BtHidAudioDataReceiveCbEventArgs : EventArgs
    {
        internal BtHidAudioDataReceiveCbEventArgs(BtHidVoiceDataStruct voice_data)
        {
        }
    }

    /// <summary>Smart remote connected or disconnected.</summary>
    public class BtHidSmartRcConnectionCbEventArgs : EventArgs
    {
        internal BtHidSmartRcConnectionCbEventArgs(bool is_smart_rc_connected, BtDeviceInfo device_info)
        {
        }
    }

    /// <summary>HID details of a bonded device (address as native string).</summary>
    public class BtHidDeviceSpecificBondedDevInfoEventArgs : EventArgs
    {
        internal BtHidDeviceSpecificBondedDevInfoEventArgs(IntPtr remote_address, HidDeviceInfoStruct hid_info)
        {
        }
    }

    /// <summary>Media info of the peer's player (native data).</summary>
    public class BtAvrcpCtGetMediaInfoEventArgs : EventArgs
    {
        internal BtAvrcpCtGetMediaInfoEventArgs(IntPtr media_info)
        {
        }
    }

    /// <summary>AVRCP features of the peer.</summary>
    public class BtAvrcpRemoteFeaturesEventArgs : EventArgs
    {
        internal BtAvrcpRemoteFeaturesEventArgs(int remote_features)
        {
        }
    }

    /// <summary>Peer muted or unmuted.</summary>
    public class BtAvrcpMuteStatusChangedEventArgs : EventArgs
    {
        internal BtAvrcpMuteStatusChangedEventArgs(bool mute_status)
        {
        }
    }

    /// <summary>AVRCP key press from the peer.</summary>
    public class BtAvrcpKeyEventReceivedEventArgs : EventArgs
    {
        internal BtAvrcpKeyEventReceivedEventArgs(BtAvrcpKeyEvent key_event)
        {
        }
    }

    /// <summary>Peer's player changed track.</summary>
    public class BtAvrcpCtTrackChangedEventArgs : EventArgs
    {
        internal BtAvrcpCtTrackChangedEventArgs(BtAvrcpCtTrackInfo track_info, int track_id)
        {
        }
    }

    /// <summary>Peer's play position in milliseconds.</summary>
    public class BtAvrcpCtPlayPosChangedEventArgs : EventArgs
    {
        internal BtAvrcpCtPlayPosChangedEventArgs(uint play_position)
        {
        }
    }

    /// <summary>Peer's player state.</summary>
    public class BtAvrcpCtPlayStatusChangedEventArgs : EventArgs
    {
        internal BtAvrcpCtPlayStatusChangedEventArgs(bt_avrcp_player_state_e play_status)
        {
        }
    }

    /// <summary>Volume set by the peer.</summary>
    public class BtAvrcpSetVolumeChangedCbEventArgs : EventArgs
    {
        internal BtAvrcpSetVolumeChangedCbEventArgs(int volume)
        {
        }
    }

    /// <summary>Volume of the peer changed.</summary>
    public class BtAvrcpCtVolumeChangedEventArgs : EventArgs
    {
        internal BtAvrcpCtVolumeChangedEventArgs(int volume)
        {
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
