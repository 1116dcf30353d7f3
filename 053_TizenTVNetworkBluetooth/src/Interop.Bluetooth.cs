using System;
using System.Runtime.InteropServices;
using Tizen.TV.Network.Bluetooth;

/// <summary>
/// Bindings to the product Bluetooth extensions of the platform Bluetooth library: audio source/sink,
/// smart remote (HID), headless device database, AVRCP and device details. Every call returns a
/// BluetoothError code (0 is success). Delegates handed to the Set*Cb calls must stay referenced until
/// the matching Unset*Cb call.
/// </summary>
internal static partial class Interop
{
    internal static partial class Libraries
    {
        public const string Bluetooth = "libcapi-network-bluetooth.so.0";
    }

    internal static partial class Bluetooth
    {
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void AudioDataReceiveCallback(ref A2DPAudioDataStruct audioData, IntPtr user_data);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void A2DPSinkAudioStateChangedCallback(A2DPSinkAudioState audioState, IntPtr remoteAddress, IntPtr audioInfo, IntPtr user_data);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void A2DPSinkConnectionStateChangedCallback(int result, [MarshalAs(UnmanagedType.U1)] bool connected, IntPtr remoteAddress, IntPtr user_data);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void BtAudioScoStateChangedCb(int result, [MarshalAs(UnmanagedType.U1)] bool opened, IntPtr user_data);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void BtHidAudioDataReceiveCb(ref BtHidVoiceDataStruct voice_data, IntPtr user_data);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void BtHidSmartRcConnectionCb([MarshalAs(UnmanagedType.U1)] bool is_smart_rc_connected, ref BtDeviceInfo device_info, IntPtr user_data);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void BtHidSpecificBondedDevInfoCb(IntPtr remote_address, ref HidDeviceInfoStruct hid_info, IntPtr user_data);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void BtHidMobileRcDataReceiveCb(ref BtHidMobileRcDataStruct mobile_rc_data, IntPtr user_data);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void BtHidNotifyBatteryStatusReceivedCb(ref BtHidBatteryStatusInfoStruct battery_status, IntPtr user_data);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void BtHidSmartRcFwUpdateStatusCb(int result, byte progress, IntPtr user_data);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void BtHidMbrReturnReceiveCb(ref BtHidMbrReturnStruct mbr_return, IntPtr user_data);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void BtHidSensorDataReceiveCb(ref SmartRcSensorDataStruct sensor_data, IntPtr user_data);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void BtHidNotifySmartRcSendCmdStatusCb(int result, IntPtr user_data);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void BtHidSmartRcTputModeCb(ref SmartRcThroughputDataStruct tput_data, IntPtr user_data);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void BtHidFarFieldVoiceDataRecieveCb(ref BTHidFarFieldVoiceDataStruct voice_data, IntPtr user_data);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void BtHidBleVoiceInfoRecieveCb(ref BTHidBleVoiceInfoStruct voice_info, IntPtr user_data);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void BtHidSmartRcGripSensorStateChangedCb(bt_hid_sc_grip_sensor_state_e state, IntPtr user_data);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void BtAvrcpVolumeChangedCallback(int volume, IntPtr user_data);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void BtAvrcpCtTrackChangedCb(BtAvrcpCtTrackInfo track_info, int track_id, IntPtr user_data);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void BtAvrcpCtPlayPosChangedCb(uint play_position, IntPtr user_data);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void BtAvrcpCtPlayStatusChangedCb(bt_avrcp_player_state_e play_status, IntPtr user_data);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void BtAvrcpKeyEventReceivedCallback(ref BtAvrcpKeyEvent key_event, IntPtr user_data);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void BtAvrcpMuteStatusChangedCallback([MarshalAs(UnmanagedType.U1)] bool mute_status, IntPtr user_data);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void BtAvrcpRemoteFeaturesCallback(int remote_features, IntPtr user_data);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void BtAvrcpCtGetMediaInfoCallback(IntPtr media_info, IntPtr user_data);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void BtAvrcpCtVolumeChangedCallback(int volume, IntPtr user_data);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void BtAvrcpVolumeNotifiedCallback(IntPtr user_data);

        [DllImport(Libraries.Bluetooth, EntryPoint = "bt_audio_initialize")]
        internal static extern int BtAudioInitialize();
        [DllImport(Libraries.Bluetooth, EntryPoint = "bt_audio_select_role")]
        internal static extern int BtAudioSelectRole(BTAudioRoleType role);
        [DllImport(Libraries.Bluetooth, EntryPoint = "bt_audio_select_stream")]
        internal static extern int BtAudioSelectStream(BTAudioStreamType stream);
        [DllImport(Libraries.Bluetooth, EntryPoint = "bt_audio_src_profile_init")]
        internal static extern int BtAudioSrcProfileInit(string serviceName, string providerName);
        [DllImport(Libraries.Bluetooth, EntryPoint = "bt_audio_start_streaming")]
        internal static extern int BtAudioStartStreaming();
        [DllImport(Libraries.Bluetooth, EntryPoint = "bt_audio_stop_streaming")]
        internal static extern int BtAudioStopStreaming();
        [DllImport(Libraries.Bluetooth, EntryPoint = "bt_audio_get_connected_info")]
        internal static extern int BtAudioGetConnectedInfo(bt_audio_type_e type, out IntPtr device_info);
        [DllImport(Libraries.Bluetooth, EntryPoint = "bt_audio_free_connected_info")]
        internal static extern int BtAudioFreeConnectedInfo(BTAudioConnectInfoStruct device_info);
        [DllImport(Libraries.Bluetooth, EntryPoint = "bt_audio_is_sco_opened")]
        internal static extern int BtAudioisScoOpened([MarshalAs(UnmanagedType.U1)] ref bool opened);
        [DllImport(Libraries.Bluetooth, EntryPoint = "bt_audio_read_audio_drop_count")]
        internal static extern int BtAudioReadAudioDropCount(ref uint hrtimer, ref uint quota);
        [DllImport(Libraries.Bluetooth, EntryPoint = "bt_a2dp_sink_get_audio_info")]
        internal static extern int BtA2DPSinkGetAudioInfo(string remote_address, ref IntPtr audio_info);
        [DllImport(Libraries.Bluetooth, EntryPoint = "bt_a2dp_sink_free_audio_info")]
        internal static extern int BtA2DPSinkFreeAudioInfo(IntPtr audio_info);
        [DllImport(Libraries.Bluetooth, EntryPoint = "bt_hid_send_rc_command")]
        internal static extern int BtHidSendRcCommand(string remote_address, byte[] data, short length);
        [DllImport(Libraries.Bluetooth, EntryPoint = "bt_hid_send_device_command")]
        internal static extern int BtHidSendDeviceCommand(string remote_address, char device_type, char device_cmd);
        [DllImport(Libraries.Bluetooth, EntryPoint = "bt_hid_get_smart_remote_conn_status")]
        internal static extern int BtHidGetSmartRemoteConnStatus([MarshalAs(UnmanagedType.U1)] ref bool is_connected);
        [DllImport(Libraries.Bluetooth, EntryPoint = "bt_hid_get_smart_rc_battery_status")]
        internal static extern int BtHidGetSmartRcBatteryStatus(ref int status);
        [DllImport(Libraries.Bluetooth, EntryPoint = "bt_hid_set_conn_no_latency")]
        internal static extern int BtHidSetConnNoLatency(string remote_address, [MarshalAs(UnmanagedType.U1)] bool no_latency);
        [DllImport(Libraries.Bluetooth, EntryPoint = "bt_hid_update_smart_rc_fw")]
        internal static extern int BtHidUpdateSmartRcFw(string remote_address, string path);
        [DllImport(Libraries.Bluetooth, EntryPoint = "bt_hid_get_smart_rc_fw_version")]
        internal static extern int BtHidGetSmartRcFwVersion(string remote_address, ref int version);
        [DllImport(Libraries.Bluetooth, EntryPoint = "bt_hid_get_smart_rc_device_type")]
        internal static extern int BtHidGetSmartRcDeviceType(out HidDeviceTypeEnum device_type);
        [DllImport(Libraries.Bluetooth, EntryPoint = "bt_hid_rc_start_sending_voice")]
        internal static extern int BtHidRcStartSendingVoice(string remote_address);
        [DllImport(Libraries.Bluetooth, EntryPoint = "bt_hid_rc_extend_sending_voice")]
        internal static extern int BtHidRcExtendSendingVoice(string remote_address);
        [DllImport(Libraries.Bluetooth, EntryPoint = "bt_hid_rc_stop_sending_voice")]
        internal static extern int BtHidRcStopSendingVoice(string remote_address);
        [DllImport(Libraries.Bluetooth, EntryPoint = "bt_hid_rc_get_smart_rc_address")]
        internal static extern int BtHidRcGetSmartRcAddress(out string remote_address);
        [DllImport(Libraries.Bluetooth, EntryPoint = "bt_hid_send_haptic_command")]
        internal static extern int BtHidSendHapticCommand(byte data, [MarshalAs(UnmanagedType.U1)] bool force, int voltages);
        [DllImport(Libraries.Bluetooth, EntryPoint = "bt_hid_send_haptic_data")]
        internal static extern int BtHidSendHapticData(string remote_address, byte[] data, ushort length);
        [DllImport(Libraries.Bluetooth, EntryPoint = "bt_hid_send_mbr_command")]
        internal static extern int BtHidSendMbrCommand(string remote_address, byte[] data, ushort length);
        [DllImport(Libraries.Bluetooth, EntryPoint = "bt_hid_send_mbr_data")]
        internal static extern int BtHidSendMbrData(string remote_address, byte[] data, ushort length);
        [DllImport(Libraries.Bluetooth, EntryPoint = "bt_hid_send_mobile_rc_string_data")]
        internal static extern int BtHidSendMobileRcStringData(string remote_address, byte[] data, ushort length);
        [DllImport(Libraries.Bluetooth, EntryPoint = "bt_hid_set_calibration_mode")]
        internal static extern int BtHidSetCalibrationMode([MarshalAs(UnmanagedType.U1)] bool enable, int mode);
        [DllImport(Libraries.Bluetooth, EntryPoint = "bt_headless_open_db")]
        internal static extern int BtHeadlessOpenDB(ref IntPtr db);
        [DllImport(Libraries.Bluetooth, EntryPoint = "bt_headless_close_db")]
        internal static extern int BtHeadlessCloseDB(ref IntPtr db);
        [DllImport(Libraries.Bluetooth, EntryPoint = "bt_add_headless_mobile_in_db")]
        internal static extern int BtAddHeadlessMobileInDB(IntPtr db, string remote_address);
        [DllImport(Libraries.Bluetooth, EntryPoint = "bt_add_headless_device_in_db")]
        internal static extern int BtAddHeadlessDeviceInDB(IntPtr db, string remote_address, string dev_type);
        [DllImport(Libraries.Bluetooth, EntryPoint = "bt_add_headless_device_with_permission_in_db")]
        internal static extern int BtAddHeadlessDeviceWithPermissionInDB(IntPtr db, string remote_address, string dev_type, [MarshalAs(UnmanagedType.U1)] bool permission);
        [DllImport(Libraries.Bluetooth, EntryPoint = "bt_update_headless_device_permission_in_db")]
        internal static extern int BtUpdateHeadlessDevicePermissionInDB(IntPtr db, string remote_address, string dev_type, [MarshalAs(UnmanagedType.U1)] bool permission);
        [DllImport(Libraries.Bluetooth, EntryPoint = "bt_delete_headless_mobile_in_db")]
        internal static extern int BtDeleteHeadlessMobileInDB(IntPtr db, string remote_address);
        [DllImport(Libraries.Bluetooth, EntryPoint = "bt_delete_all_headless_mobile_in_db")]
        internal static extern int BtDeleteAllHeadlessMobileInDB(IntPtr db);
        [DllImport(Libraries.Bluetooth, EntryPoint = "bt_get_all_headless_mobile_in_db")]
        internal static extern int BtGetAllHeadlessMobileInDB(IntPtr db, ref IntPtr dev_list);
        [DllImport(Libraries.Bluetooth, EntryPoint = "bt_get_all_headless_device_in_db")]
        internal static extern int BtGetAllHeadlessDeviceInDB(IntPtr db, ref IntPtr dev_list);
        [DllImport(Libraries.Bluetooth, EntryPoint = "bt_get_all_headless_device_in_db_by_address")]
        internal static extern int BtGetAllHeadlessDeviceInDBByAddress(IntPtr db, ref IntPtr address_list);
        [DllImport(Libraries.Bluetooth, EntryPoint = "bt_free_headless_device_info")]
        internal static extern int BtFreeHeadlessDeviceInfo(ref bt_adapter_headless_dev_info_s device_info);
        [DllImport(Libraries.Bluetooth, EntryPoint = "bt_device_get_remote_vid_pid")]
        internal static extern int BtDeviceGetRemoteVidPid(string remote_address, ref ushort vid, ref ushort pid);
        [DllImport(Libraries.Bluetooth, EntryPoint = "bt_device_get_service_mask")]
        internal static extern int BtDeviceGetServiceMask(string remote_address, ref uint service_mask);
        [DllImport(Libraries.Bluetooth, EntryPoint = "bt_set_audio_data_receive_callback")]
        internal static extern int SetAudioDataReceiveCallback(AudioDataReceiveCallback callback, IntPtr user_data);
        [DllImport(Libraries.Bluetooth, EntryPoint = "bt_unset_audio_data_receive_callback")]
        internal static extern int UnsetAudioDataReceiveCallback();
        [DllImport(Libraries.Bluetooth, EntryPoint = "bt_set_a2dp_sink_audio_state_changed_callback")]
        internal static extern int SetA2DPSinkAudioStateChangedCallback(A2DPSinkAudioStateChangedCallback callback, IntPtr user_data);
        [DllImport(Libraries.Bluetooth, EntryPoint = "bt_unset_a2dp_sink_audio_state_changed_callback")]
        internal static extern int UnsetA2DPSinkAudioStateChangedCallback();
        [DllImport(Libraries.Bluetooth, EntryPoint = "bt_set_a2dp_sink_connection_state_changed_callback")]
        internal static extern int SetA2DPSinkConnectionStateChangedCallback(A2DPSinkConnectionStateChangedCallback callback, IntPtr user_data);
        [DllImport(Libraries.Bluetooth, EntryPoint = "bt_unset_a2dp_sink_connection_state_changed_callback")]
        internal static extern int UnsetA2DPSinkConnectionStateChangedCallback();
        [DllImport(Libraries.Bluetooth, EntryPoint = "bt_audio_set_sco_state_changed_cb")]
        internal static extern int BtAudioSetScoStateChangedCb(BtAudioScoStateChangedCb callback, IntPtr user_data);
        [DllImport(Libraries.Bluetooth, EntryPoint = "bt_audio_unset_sco_state_changed_cb")]
        internal static extern int BtAudioUnsetScoStateChangedCb();
        [DllImport(Libraries.Bluetooth, EntryPoint = "bt_hid_set_audio_data_receive_cb")]
        internal static extern int BtHidSetAudioDataReceiveCb(BtHidAudioDataReceiveCb callback, IntPtr user_data);
        [DllImport(Libraries.Bluetooth, EntryPoint = "bt_hid_unset_audio_data_receive_cb")]
        internal static extern int BtHidUnsetAudioDataReceiveCb();
        [DllImport(Libraries.Bluetooth, EntryPoint = "bt_hid_set_smart_rc_connection_cb")]
        internal static extern int BtHidSetSmartRcConnectionCb(BtHidSmartRcConnectionCb callback, IntPtr user_data);
        [DllImport(Libraries.Bluetooth, EntryPoint = "bt_hid_unset_smart_rc_connection_cb")]
        internal static extern int BtHidUnsetSmartRcConnectionCb();
        [DllImport(Libraries.Bluetooth, EntryPoint = "bt_hid_set_hid_specific_bonded_dev_info_cb")]
        internal static extern int BtHidSetHidSpecificBondedDevInfoCb(BtHidSpecificBondedDevInfoCb callback, IntPtr user_data);
        [DllImport(Libraries.Bluetooth, EntryPoint = "bt_hid_unset_hid_sepcific_bonded_dev_info_cb")]
        internal static extern int BtHidUnsetHidSepcificBondedDevInfoCb();
        [DllImport(Libraries.Bluetooth, EntryPoint = "bt_hid_set_mobile_rc_data_receive_cb")]
        internal static extern int BtHidSetMobileRcDataReceiveCb(BtHidMobileRcDataReceiveCb callback, IntPtr user_data);
        [DllImport(Libraries.Bluetooth, EntryPoint = "bt_hid_unset_mobile_rc_data_receive_cb")]
        internal static extern int BtHidUnsetMobileRcDataReceiveCb();
        [DllImport(Libraries.Bluetooth, EntryPoint = "bt_hid_set_battery_status_receive_cb")]
        internal static extern int BtHidSetBatteryStatusReceiveCb(BtHidNotifyBatteryStatusReceivedCb callback, IntPtr user_data);
        [DllImport(Libraries.Bluetooth, EntryPoint = "bt_hid_unset_battery_status_receive_cb")]
        internal static extern int BtHidUnsetBatteryStatusReceiveCb();
        [DllImport(Libraries.Bluetooth, EntryPoint = "bt_hid_set_smart_rc_fw_update_status_cb")]
        internal static extern int BtHidSetSmartRcFwUpdateStatusCb(BtHidSmartRcFwUpdateStatusCb callback, IntPtr user_data);
        [DllImport(Libraries.Bluetooth, EntryPoint = "bt_hid_unset_smart_rc_fw_update_status_cb")]
        internal static extern int BtHidUnsetSmartRcFwUpdateStatusCb();
        [DllImport(Libraries.Bluetooth, EntryPoint = "bt_hid_set_mbr_return_receive_cb")]
        internal static extern int BtHidSetMbrReturnReceiveCb(BtHidMbrReturnReceiveCb callback, IntPtr user_data);
        [DllImport(Libraries.Bluetooth, EntryPoint = "bt_hid_unset_mbr_return_receive_cb")]
        internal static extern int BtHidUnsetMbrReturnReceiveCb();
        [DllImport(Libraries.Bluetooth, EntryPoint = "bt_hid_set_sensor_data_receive_cb")]
        internal static extern int BtHidSetSensorDataReceiveCb(BtHidSensorDataReceiveCb callback, IntPtr user_data);
        [DllImport(Libraries.Bluetooth, EntryPoint = "bt_hid_unset_sensor_data_receive_cb")]
        internal static extern int BtHidUnsetSensorDataReceiveCb();
        [DllImport(Libraries.Bluetooth, EntryPoint = "bt_hid_set_smart_rc_send_cmd_status_cb")]
        internal static extern int BtHidSetSmartRcSendCmdStatusCb(BtHidNotifySmartRcSendCmdStatusCb callback, IntPtr user_data);
        [DllImport(Libraries.Bluetooth, EntryPoint = "bt_hid_unset_smart_rc_send_cmd_status_cb")]
        internal static extern int BtHidUnsetSmartRcSendCmdStatusCb();
        [DllImport(Libraries.Bluetooth, EntryPoint = "bt_hid_set_smart_rc_tput_mode_cb")]
        internal static extern int BtHidSetSmartRcTputModeCb(BtHidSmartRcTputModeCb callback, IntPtr user_data);
        [DllImport(Libraries.Bluetooth, EntryPoint = "bt_hid_unset_smart_rc_tput_mode_cb")]
        internal static extern int BtHidUnsetSmartRcTputModeCb();
        [DllImport(Libraries.Bluetooth, EntryPoint = "bt_hid_set_far_field_voice_data_receive_cb")]
        internal static extern int BtHidSetFarFieldVoiceDataReceiveCb(BtHidFarFieldVoiceDataRecieveCb callback, IntPtr user_data);
        [DllImport(Libraries.Bluetooth, EntryPoint = "bt_hid_unset_far_field_voice_data_receive_cb")]
        internal static extern int BtHidUnsetFarFieldVoiceDataReceiveCb();
        [DllImport(Libraries.Bluetooth, EntryPoint = "bt_hid_set_ble_voice_info_receive_cb")]
        internal static extern int BtHidSetBleVoiceInfoReceiveCb(BtHidBleVoiceInfoRecieveCb callback, IntPtr user_data);
        [DllImport(Libraries.Bluetooth, EntryPoint = "bt_hid_unset_ble_voice_info_receive_cb")]
        internal static extern int BtHidUnsetBleVoiceInfoReceiveCb();
        [DllImport(Libraries.Bluetooth, EntryPoint = "bt_hid_set_smart_rc_grip_sensor_state_changed_cb")]
        internal static extern int BtHidSetSmartRcGripSensorStateChangedCb(BtHidSmartRcGripSensorStateChangedCb callback, IntPtr user_data);
        [DllImport(Libraries.Bluetooth, EntryPoint = "bt_hid_unset_smart_rc_grip_sensor_state_changed_cb")]
        internal static extern int BtHidUnsetSmartRcGripSensorStateChangedCb();
        [DllImport(Libraries.Bluetooth, EntryPoint = "bt_avrcp_ct_set_get_media_info_callback")]
        internal static extern int BtAvrcpCtSetGetMediaInfoCallback(BtAvrcpCtGetMediaInfoCallback callback, IntPtr user_data);
        [DllImport(Libraries.Bluetooth, EntryPoint = "bt_avrcp_ct_unset_get_media_info_callback")]
        internal static extern int BtAvrcpCtUnsetGetMediaInfoCallback();
        [DllImport(Libraries.Bluetooth, EntryPoint = "bt_avrcp_set_remote_features_callback")]
        internal static extern int BtAvrcpSetRemoteFeaturesCallback(BtAvrcpRemoteFeaturesCallback callback, IntPtr user_data);
        [DllImport(Libraries.Bluetooth, EntryPoint = "bt_avrcp_unset_remote_features_callback")]
        internal static extern int BtAvrcpUnsetRemoteFeaturesCallback();
        [DllImport(Libraries.Bluetooth, EntryPoint = "bt_avrcp_set_mute_state_changed_callback")]
        internal static extern int BtAvrcpSetMuteStateChangedCallback(BtAvrcpMuteStatusChangedCallback callback, IntPtr user_data);
        [DllImport(Libraries.Bluetooth, EntryPoint = "bt_avrcp_unset_mute_state_changed_callback")]
        internal static extern int BtAvrcpUnsetMuteStateChangedCallback();
        [DllImport(Libraries.Bluetooth, EntryPoint = "bt_avrcp_set_key_event_received_callback")]
        internal static extern int BtAvrcpSetKeyEventReceivedCallback(BtAvrcpKeyEventReceivedCallback callback, IntPtr user_data);
        [DllImport(Libraries.Bluetooth, EntryPoint = "bt_avrcp_unset_key_event_received_callback")]
        internal static extern int BtAvrcpUnsetKeyEventReceivedCallback();
        [DllImport(Libraries.Bluetooth, EntryPoint = "bt_avrcp_ct_set_track_changed_cb")]
        internal static extern int BtAvrcpCtSetTrackChangedCb(BtAvrcpCtTrackChangedCb callback, IntPtr user_data);
        [DllImport(Libraries.Bluetooth, EntryPoint = "bt_avrcp_ct_unset_track_changed_cb")]
        internal static extern int BtAvrcpCtUnsetTrackChangedCb();
        [DllImport(Libraries.Bluetooth, EntryPoint = "bt_avrcp_ct_set_play_pos_changed_cb")]
        internal static extern int BtAvrcpCtSetPlayPosChangedCb(BtAvrcpCtPlayPosChangedCb callback, IntPtr user_data);
        [DllImport(Libraries.Bluetooth, EntryPoint = "bt_avrcp_ct_unset_play_pos_changed_cb")]
        internal static extern int BtAvrcpCtUnsetPlayPosChangedCb();
        [DllImport(Libraries.Bluetooth, EntryPoint = "bt_avrcp_ct_set_play_status_changed_cb")]
        internal static extern int BtAvrcpCtSetPlayStatusChangedCb(BtAvrcpCtPlayStatusChangedCb callback, IntPtr user_data);
        [DllImport(Libraries.Bluetooth, EntryPoint = "bt_avrcp_ct_unset_play_status_changed_cb")]
        internal static extern int BtAvrcpCtUnsetPlayStatusChangedCb();
        [DllImport(Libraries.Bluetooth, EntryPoint = "bt_avrcp_set_volume_changed_cb")]
        internal static extern int BtAvrcpSetVolumeChangedCb(BtAvrcpVolumeChangedCallback callback, IntPtr user_data);
        [DllImport(Libraries.Bluetooth, EntryPoint = "bt_avrcp_unset_volume_changed_cb")]
        internal static extern int BtAvrcpUnsetVolumeChangedCb();
        [DllImport(Libraries.Bluetooth, EntryPoint = "bt_avrcp_ct_set_volume_changed_cb")]
        internal static extern int BtAvrcpCtSetVolumeChangedCb(BtAvrcpCtVolumeChangedCallback callback, IntPtr user_data);
        [DllImport(Libraries.Bluetooth, EntryPoint = "bt_avrcp_ct_unset_volume_changed_cb")]
        internal static extern int BtAvrcpCtUnsetVolumeChangedCb();
        [DllImport(Libraries.Bluetooth, EntryPoint = "bt_avrcp_set_volume_notify_cb")]
        internal static extern int BtAvrcpSetVolumeNotifyCb(BtAvrcpVolumeNotifiedCallback callback, IntPtr user_data);
        [DllImport(Libraries.Bluetooth, EntryPoint = "bt_avrcp_unset_volume_notify_cb")]
        internal static extern int BtAvrcpUnsetVolumeNotifyCb();
    }
}
