using System;
using System.Runtime.InteropServices;

namespace Tizen.TV.Network.Bluetooth
{
    /// <summary>Audio profile group asked for by BtAudioGetConnectedInfo.</summary>
    public enum bt_audio_type_e
    {
        BT_AUDIO_TYPE_ALL = 0,
        BT_AUDIO_TYPE_HSP_HFP = 1,
        BT_AUDIO_TYPE_A2DP = 2,
        BT_AUDIO_TYPE_A2DP_SINK = 4,
    }

    /// <summary>Role of the TV in Bluetooth audio.</summary>
    public enum BTAudioRoleType
    {
        Source = 0,
        Sink = 1,
    }

    /// <summary>Audio stream routed to Bluetooth audio devices.</summary>
    public enum BTAudioStreamType
    {
        Main = 0,
        Sub = 1,
    }

    /// <summary>A2DP sink audio state reported by the native A2DP sink audio state callback.</summary>
    public enum A2DPSinkAudioState
    {
        Stopped = 0,
        Started = 1,
    }

    /// <summary>Kind of the connected smart remote.</summary>
    public enum HidDeviceTypeEnum
    {
        BT_HID_INVALID_DEVICE_TYPE = 0,
        BT_HID_SMART_RC = 1,
    }

    /// <summary>Grip sensor state of the smart remote.</summary>
    public enum bt_hid_sc_grip_sensor_state_e
    {
        BT_HID_SC_GRIP_SENSOR_RELEASED = 0,
        BT_HID_SC_GRIP_SENSOR_GRIPPED = 1,
    }

    /// <summary>AVRCP player state.</summary>
    public enum bt_avrcp_player_state_e
    {
        BT_AVRCP_PLAYER_STATE_STOPPED = 0,
        BT_AVRCP_PLAYER_STATE_PLAYING = 1,
        BT_AVRCP_PLAYER_STATE_PAUSED = 2,
    }

    /// <summary>One block of audio data received from the peer device.</summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct A2DPAudioDataStruct
    {
        public IntPtr audio_data;
        public uint data_len;
    }

    /// <summary>Format of the audio an A2DP sink plays.</summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct A2DPSinkAudioInfoStruct
    {
        public int codec_type;
        public int sample_rate;
        public int channels;
    }

    /// <summary>The device connected for a Bluetooth audio profile.</summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public struct BTAudioConnectInfoStruct
    {
        public string remote_address;
        public string remote_name;
        public bt_audio_type_e type;
        [MarshalAs(UnmanagedType.U1)]
        public bool is_connected;
    }

    /// <summary>Voice data block sent by the smart remote.</summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct BtHidVoiceDataStruct
    {
        public IntPtr data;
        public int length;
    }

    /// <summary>A Bluetooth device as reported by the smart remote connection callback.</summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public struct BtDeviceInfo
    {
        public string remote_address;
        public string remote_name;
    }

    /// <summary>HID details of a bonded device.</summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct HidDeviceInfoStruct
    {
        public ushort vendor_id;
        public ushort product_id;
        public HidDeviceTypeEnum device_type;
    }

    /// <summary>Data block received from a mobile used as a remote.</summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct BtHidMobileRcDataStruct
    {
        public IntPtr data;
        public ushort length;
    }

    /// <summary>Battery reading of the smart remote.</summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct BtHidBatteryStatusInfoStruct
    {
        public int level;
        [MarshalAs(UnmanagedType.U1)]
        public bool is_charging;
    }

    /// <summary>Answer of the remote to an MBR command.</summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct BtHidMbrReturnStruct
    {
        public IntPtr data;
        public ushort length;
    }

    /// <summary>Motion sensor reading of the smart remote.</summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct SmartRcSensorDataStruct
    {
        public short x;
        public short y;
        public short z;
    }

    /// <summary>Throughput measure of the smart remote link.</summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct SmartRcThroughputDataStruct
    {
        public uint bytes_per_second;
        public uint packet_count;
    }

    /// <summary>Far-field voice data block from the remote.</summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct BTHidFarFieldVoiceDataStruct
    {
        public IntPtr data;
        public int length;
    }

    /// <summary>Format of the BLE voice stream of the remote.</summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct BTHidBleVoiceInfoStruct
    {
        public int codec;
        public int sample_rate;
    }

    /// <summary>One entry of the headless device database.</summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public struct bt_adapter_headless_dev_info_s
    {
        public string remote_address;
        public string dev_type;
        [MarshalAs(UnmanagedType.U1)]
        public bool permission;
    }

    /// <summary>AVRCP key press from the peer.</summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct BtAvrcpKeyEvent
    {
        public int key;
        public int state;
    }

    /// <summary>AVRCP track of the peer's player.</summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public struct BtAvrcpCtTrackInfo
    {
        public string title;
        public string artist;
        public string album;
        public uint duration;
    }
}
