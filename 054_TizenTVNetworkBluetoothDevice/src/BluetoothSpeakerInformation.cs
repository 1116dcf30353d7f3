/*
 * Mirror native speaker and info-sync device records as structs with C#'s default sequential
 * layout, so native pointers can be read into managed values. Each string field is marshalled as a
 * char pointer. The last-speaker and connected-speaker records embed the basic speaker record by
 * value, so its fields sit inline in those layouts.
 */
using System.ComponentModel;

namespace Tizen.TV.Network.BluetoothDevice
{
    [Description("@So:libbt-settings-api.so@Function:get_size_of_bt_spk_info_t")]
    internal struct SpeakerInfoStruct
    {
        [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.LPStr)]
        internal string Address;
        [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.LPStr)]
        internal string Name;
        [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.LPStr)]
        internal string IconType;
        internal int SpeakerType;
    }

    [Description("@So:libbt-settings-api.so@Function:get_size_of_info_sync_device_t")]
    internal struct InfosyncDeviceStruct
    {
        [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.LPStr)]
        internal string Address;
        [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.LPStr)]
        internal string Name;
    }

    [Description("@So:libbt-settings-api.so@Function:get_size_of_last_spk_info_t")]
    internal struct LastBluetoothSpeakerStruct
    {
        /// <summary>
        /// A plain bool field marshals by default as a four-byte value, so this layout expects a
        /// four-byte native flag ahead of the embedded speaker record.
        /// </summary>
        internal bool Connected;
        internal SpeakerInfoStruct speakerInfo;
    };

    [Description("@So:libbt-settings-api.so@Function:get_size_of_speaker_t")]
    internal struct BluetoothSpeakerStruct
    {
        [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.LPStr)]
        internal string VsId;
        internal SpeakerInfoStruct speakerInfo;
    }
}
