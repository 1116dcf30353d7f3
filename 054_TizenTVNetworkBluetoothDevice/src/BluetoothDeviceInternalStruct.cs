using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace Tizen.TV.Network.BluetoothDevice
{
    /// <summary>
    /// Defines a struct of speaker info
    /// </summary>
    /// <since_tizen>4 preview</since_tizen>
    public class SpeakerInfo
    {
        /// <summary>
        /// bluetooth address
        ///  ex) "XX:XX:XX:XX:XX:XX"
        /// </summary>
        /// <since_tizen>4 preview</since_tizen>
        public string Address { get; internal set; }

        /// <summary>
        /// speaker's name
        /// Ex) "speaker-001"
        /// </summary>
        /// <since_tizen>4 preview</since_tizen>
        public string Name { get; internal set; }

        /// <summary>
        /// icon type
        /// Ex) "bluetooth"
        /// </summary>
        /// <since_tizen>4 preview</since_tizen>
        public string IconType { get; internal set; }

        /// <summary>
        /// SpeakerType
        /// </summary>
        /// <since_tizen>4 preview</since_tizen>
        public SpeakerType SpeakerType { get; internal set; }
    }

    /// <summary>
    /// Defines a struct of bluetooth speaker
    /// </summary>
    /// <since_tizen>4 preview</since_tizen>
    public class BluetoothSpeaker
    {
        /// <summary>
        /// vs id
        /// Ex) "5d557831-36b1-42c1-9921-671c5ee2582b"
        /// </summary>
        /// <since_tizen>4 preview</since_tizen>
        public string VsId { get; set; }

        /// <summary>
        /// SpeakerInfo
        /// </summary>
        /// <since_tizen>4 preview</since_tizen>
        public SpeakerInfo Info { get; internal set; }
    }

    /// <summary>
    /// Defines a struct of BluetoothSpeaker
    /// </summary>
    /// <since_tizen>4 preview</since_tizen>
    public class LastBluetoothSpeaker
    {
        /// <summary>
        /// bool isConnected
        ///  True if connected
        /// </summary>
        /// <since_tizen>4 preview</since_tizen>
        public bool Connected { get; set; }

        /// <summary>
        /// SpeakerInfo
        /// </summary>
        /// <since_tizen>4 preview</since_tizen>
        public SpeakerInfo Info { get; internal set; }
    }

    /// <summary>
    /// Defines a struct of bluetooth device
    /// </summary>
    /// <since_tizen>4 preview</since_tizen>
    public class BluetoothInternalDevice
    {
        /// <summary>
        /// bluetooth address
        ///  ex) "XX:XX:XX:XX:XX:XX"
        /// </summary>
        /// <since_tizen>4 preview</since_tizen>
        public string Address { get; internal set; }

        /// <summary>
        /// device's name
        /// Ex) "speaker-001"
        /// </summary>
        /// <since_tizen>4 preview</since_tizen>
        public string Name { get; internal set; }

        /// <summary>
        /// deviceUse(Dont Use)
        /// </summary>
        /// <since_tizen>4 preview</since_tizen>
        public bool UseDontUseStatus { get; internal set; }

        /// <summary>
        /// device type
        /// Ex) "SPEAKER_TYPE_BT"
        /// </summary>
        /// <since_tizen>4 preview</since_tizen>
        public int DeviceType { get; internal set; }

        /// <summary>
        /// device service name
        /// Ex) "quavilor_speaker_sound_bt"
        /// </summary>
        /// <since_tizen>4 preview</since_tizen>
        public string ServiceName { get; internal set; }

        /// <summary>
        /// provider name
        /// Ex) "quavilor_speaker_sound_bt"
        /// </summary>
        /// <since_tizen>4 preview</since_tizen>
        public string ProviderName { get; internal set; }

        /// <summary>
        /// vendor id
        /// </summary>
        /// <since_tizen>4 preview</since_tizen>
        public int Vid { get; internal set; }

        /// <summary>
        /// product id
        /// </summary>
        /// <since_tizen>4 preview</since_tizen>
        public int Pid { get; internal set; }
    }

    /// <summary>
    /// Defines a struct of ManufacturerData
    /// </summary>
    /// <since_tizen>4 preview</since_tizen>
    public class ManufacturerData
    {
        /// <summary>
        /// ManufacturerData constructor
        ///  use to set Manufacturer Data to BT or BLE
        /// </summary>
        /// <param name="linkType">ManufacturerData link type</param>
        /// <param name="rawData">ManufacturerData data intptr type raw data</param>
        /// <param name="length">ManufacturerData size, rawData length</param>
        /// <since_tizen>4 preview</since_tizen>
        public ManufacturerData(ManufacturerDataLinkType linkType, IntPtr rawData, int length)
        {
            // Copies exactly length bytes from unmanaged memory; rawData must point to at least
            // that many readable bytes and length must be non-negative. The caller keeps ownership
            // of rawData.
            Data = new byte[length];
            Marshal.Copy(rawData, Data, 0, length);
            LinkType = linkType;
        }

        /// <summary>
        /// ManufacturerData data, byte[] data
        /// </summary>
        /// <since_tizen>4 preview</since_tizen>
        public byte[] Data { get; internal set; }

        /// <summary>
        /// ManufacturerData link type
        /// </summary>
        /// <since_tizen>4 preview</since_tizen>
        public ManufacturerDataLinkType LinkType { get; internal set; }
    }

    /// <summary>
    /// Field order and marshalling must match the native device info struct, because instances are
    /// read from native memory with PtrToStructure.
    /// </summary>
    [Description("@So:libbt-settings-api.so@Function:get_size_of_bt_settings_device_info_s")]
    internal struct BluetoothInternalDeviceStruct
    {
        [MarshalAs(UnmanagedType.LPStr)]
        internal string Address;

        [MarshalAs(UnmanagedType.LPStr)]
        internal string Name;

        /// <summary>
        /// One-byte bool fields, so each takes a single byte in the native layout rather than four.
        /// </summary>
        [MarshalAs(UnmanagedType.U1)]
        internal bool UseDontUseStatus;

        [MarshalAs(UnmanagedType.U1)]
        internal bool Connect;

        /// <summary>
        /// Present only to keep the native layout; it is not copied into BluetoothInternalDevice.
        /// </summary>
        internal int Profile;

        internal int DeviceType;

        [MarshalAs(UnmanagedType.LPStr)]
        internal string ServiceName;

        [MarshalAs(UnmanagedType.LPStr)]
        internal string ProviderName;

        internal int Vid;

        internal int Pid;
    }
}
