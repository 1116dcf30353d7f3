// Stand-in for the platform Bluetooth API (Tizen.Network.Bluetooth): adapter state and address, the
// bonded device list, and the audio and HID profiles of a bonded device, with only the members the
// repo's parts call. Every call goes to the platform Bluetooth library (libcapi-network-bluetooth),
// served here by the C stand-in stubs/native/libcapi-network-bluetooth.c.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Tizen.Network.Bluetooth
{
    /// <summary>Error codes of the Bluetooth library.</summary>
    public enum BluetoothError
    {
        None = 0,
        /// <summary>Same as None (the name some callers use).</summary>
        ErrorNone = None,
        InvalidParameter = -22,
        OperationFailed = -0x01C00000 | 0x0101,
        NotEnabled = -0x01C00000 | 0x0103,
    }

    public enum BluetoothMajorDeviceClassType
    {
        Audio_video = 0x0400,
        Peripheral = 0x0500,
    }

    public enum BluetoothMinorDeviceClassType
    {
        Unclassified = 0x00,
        Wearable_headset = 0x04,
        Hands_free = 0x08,
        Microphone = 0x10,
        Loudspeaker = 0x14,
        Headphones = 0x18,
        Portable_audio = 0x1C,
        Car_audio = 0x20,
        HIFI_audio = 0x28,
        Joystick = 0x04,
        Gamepad = 0x08,
        Remote_controller = 0x0C,
        Keyboard = 0x40,
        Mouse = 0x80,
        Combo_keyboard_pointing_device = 0xC0,
    }

    public enum BluetoothProfileType
    {
        AdvancedAudioDistribution = 0x02,
    }

    public enum BluetoothAudioProfileType
    {
        AdvancedAudioDistribution = 2,
    }

    /// <summary>Class of a remote device.</summary>
    public class BluetoothClass
    {
        internal BluetoothClass(int major, int minor)
        {
            MajorDeviceClassType = (BluetoothMajorDeviceClassType)major;
            MinorDeviceClassType = (BluetoothMinorDeviceClassType)minor;
        }

        public BluetoothMajorDeviceClassType MajorDeviceClassType { get; }
        public BluetoothMinorDeviceClassType MinorDeviceClassType { get; }
    }

    /// <summary>The adapter of this device.</summary>
    public static class BluetoothAdapter
    {
        /// <summary>Whether the adapter is on.</summary>
        public static bool IsBluetoothEnabled
        {
            get
            {
                int state;
                return Interop.GetState(out state) == 0 && state == 1;
            }
        }

        /// <summary>The adapter's own address; throws when the adapter is off.</summary>
        public static string Address
        {
            get
            {
                string address;
                int ret = Interop.GetAddress(out address);
                if (ret != 0)
                {
                    throw new InvalidOperationException(((BluetoothError)ret).ToString());
                }
                return address;
            }
        }

        /// <summary>Every bonded device.</summary>
        public static IEnumerable<BluetoothDevice> GetBondedDevices()
        {
            List<BluetoothDevice> devices = new List<BluetoothDevice>();
            Interop.BondedDeviceCallback cb = (IntPtr info, IntPtr userData) =>
            {
                devices.Add(new BluetoothDevice(info));
                return true;
            };
            int ret = Interop.ForeachBondedDevice(cb, IntPtr.Zero);
            GC.KeepAlive(cb);
            if (ret != 0)
            {
                throw new InvalidOperationException(((BluetoothError)ret).ToString());
            }
            return devices;
        }

        /// <summary>The bonded device with this address, or null when none is bonded.</summary>
        public static BluetoothDevice GetBondedDevice(string address)
        {
            IntPtr info;
            if (Interop.GetBondedDeviceInfo(address, out info) != 0 || info == IntPtr.Zero)
            {
                return null;
            }
            BluetoothDevice device = new BluetoothDevice(info);
            Interop.FreeDeviceInfo(info);
            return device;
        }
    }

    /// <summary>A remote (bonded) device.</summary>
    public class BluetoothDevice
    {
        internal BluetoothDevice(IntPtr infoPtr)
        {
            Interop.DeviceInfo info = Marshal.PtrToStructure<Interop.DeviceInfo>(infoPtr);
            Address = Marshal.PtrToStringAnsi(info.RemoteAddress);
            Name = Marshal.PtrToStringAnsi(info.RemoteName);
            Class = new BluetoothClass(info.MajorClass, info.MinorClass);
            List<string> uuids = new List<string>();
            for (int i = 0; i < info.ServiceCount; i++)
            {
                uuids.Add(Marshal.PtrToStringAnsi(Marshal.ReadIntPtr(info.ServiceUuid, i * IntPtr.Size)));
            }
            ServiceUuidList = uuids;
            IsConnected = info.IsConnected;
        }

        public string Address { get; }
        public string Name { get; }
        public BluetoothClass Class { get; }
        public IEnumerable<string> ServiceUuidList { get; }
        public bool IsConnected { get; }

        /// <summary>Whether the profile is connected to this device now.</summary>
        public bool IsProfileConnected(BluetoothProfileType profileType)
        {
            bool connected;
            int ret = Interop.IsProfileConnected(Address, (int)profileType, out connected);
            if (ret != 0)
            {
                throw new InvalidOperationException(((BluetoothError)ret).ToString());
            }
            return connected;
        }

        /// <summary>The audio or HID profile of this device.</summary>
        public T GetProfile<T>() where T : BluetoothProfile
        {
            BluetoothProfile profile = null;
            if (typeof(T) == typeof(BluetoothAudio))
            {
                profile = new BluetoothAudio();
            }
            else if (typeof(T) == typeof(BluetoothHid))
            {
                profile = new BluetoothHid();
            }
            if (profile != null)
            {
                profile.RemoteAddress = Address;
            }
            return (T)profile;
        }
    }

    /// <summary>A profile of a remote device.</summary>
    public abstract class BluetoothProfile
    {
        internal string RemoteAddress { get; set; }
    }

    public class AudioConnectionStateChangedEventArgs : EventArgs
    {
        internal AudioConnectionStateChangedEventArgs(int result, bool connected, string address, BluetoothAudioProfileType type)
        {
            Result = result;
            IsConnected = connected;
            Address = address;
            ProfileType = type;
        }

        public int Result { get; }
        public bool IsConnected { get; }
        public string Address { get; }
        public BluetoothAudioProfileType ProfileType { get; }
    }

    public class HidConnectionStateChangedEventArgs : EventArgs
    {
        internal HidConnectionStateChangedEventArgs(int result, bool connected, string address)
        {
            Result = result;
            IsConnected = connected;
            Address = address;
        }

        public int Result { get; }
        public bool IsConnected { get; }
        public string Address { get; }
    }

    /// <summary>Audio profile of a remote device; the state event is shared by all devices.</summary>
    public class BluetoothAudio : BluetoothProfile
    {
        private static event EventHandler<AudioConnectionStateChangedEventArgs> s_changed;
        private static Interop.AudioConnectionCallback s_callback;

        internal BluetoothAudio() { }

        public event EventHandler<AudioConnectionStateChangedEventArgs> AudioConnectionStateChanged
        {
            add
            {
                if (s_changed == null)
                {
                    s_callback = (int result, bool connected, string address, int type, IntPtr userData) =>
                        s_changed?.Invoke(null, new AudioConnectionStateChangedEventArgs(result, connected, address, (BluetoothAudioProfileType)type));
                    Check(Interop.SetAudioConnectionCallback(s_callback, IntPtr.Zero));
                }
                s_changed += value;
            }
            remove
            {
                s_changed -= value;
                if (s_changed == null)
                {
                    Interop.UnsetAudioConnectionCallback();
                }
            }
        }

        public void Connect(BluetoothAudioProfileType type)
        {
            Check(Interop.AudioConnect(RemoteAddress, (int)type));
        }

        public void Disconnect(BluetoothAudioProfileType type)
        {
            Check(Interop.AudioDisconnect(RemoteAddress, (int)type));
        }

        internal static void Check(int ret)
        {
            if (ret != 0)
            {
                throw new InvalidOperationException(((BluetoothError)ret).ToString());
            }
        }
    }

    /// <summary>HID host profile of a remote device; the state event is shared by all devices.</summary>
    public class BluetoothHid : BluetoothProfile
    {
        private static event EventHandler<HidConnectionStateChangedEventArgs> s_changed;
        private static Interop.HidConnectionCallback s_callback;

        internal BluetoothHid() { }

        public event EventHandler<HidConnectionStateChangedEventArgs> HidConnectionStateChanged
        {
            add
            {
                if (s_changed == null)
                {
                    s_callback = (int result, bool connected, string address, IntPtr userData) =>
                        s_changed?.Invoke(null, new HidConnectionStateChangedEventArgs(result, connected, address));
                    BluetoothAudio.Check(Interop.HidHostInitialize(s_callback, IntPtr.Zero));
                }
                s_changed += value;
            }
            remove
            {
                s_changed -= value;
                if (s_changed == null)
                {
                    Interop.HidHostDeinitialize();
                }
            }
        }

        public void Disconnect()
        {
            BluetoothAudio.Check(Interop.HidDisconnect(RemoteAddress));
        }
    }

    internal static class Interop
    {
        private const string Lib = "libcapi-network-bluetooth.so.0";

        [StructLayout(LayoutKind.Sequential)]
        internal struct DeviceInfo
        {
            public IntPtr RemoteAddress;
            public IntPtr RemoteName;
            public int MajorClass;
            public int MinorClass;
            public int MajorServiceClassMask;
            public int ServiceCount;
            public IntPtr ServiceUuid;
            [MarshalAs(UnmanagedType.U1)] public bool IsBonded;
            [MarshalAs(UnmanagedType.U1)] public bool IsConnected;
            [MarshalAs(UnmanagedType.U1)] public bool IsAuthorized;
            public int ManufacturerDataLen;
            public IntPtr ManufacturerData;
        }

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.U1)]
        internal delegate bool BondedDeviceCallback(IntPtr deviceInfo, IntPtr userData);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void AudioConnectionCallback(int result, [MarshalAs(UnmanagedType.U1)] bool connected, string address, int type, IntPtr userData);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void HidConnectionCallback(int result, [MarshalAs(UnmanagedType.U1)] bool connected, string address, IntPtr userData);

        [DllImport(Lib, EntryPoint = "bt_adapter_get_state")]
        internal static extern int GetState(out int state);

        [DllImport(Lib, EntryPoint = "bt_adapter_get_address")]
        internal static extern int GetAddress(out string address);

        [DllImport(Lib, EntryPoint = "bt_adapter_foreach_bonded_device")]
        internal static extern int ForeachBondedDevice(BondedDeviceCallback callback, IntPtr userData);

        [DllImport(Lib, EntryPoint = "bt_adapter_get_bonded_device_info")]
        internal static extern int GetBondedDeviceInfo(string address, out IntPtr deviceInfo);

        [DllImport(Lib, EntryPoint = "bt_adapter_free_device_info")]
        internal static extern int FreeDeviceInfo(IntPtr deviceInfo);

        [DllImport(Lib, EntryPoint = "bt_device_is_profile_connected")]
        internal static extern int IsProfileConnected(string address, int profile, [MarshalAs(UnmanagedType.U1)] out bool connected);

        [DllImport(Lib, EntryPoint = "bt_audio_connect")]
        internal static extern int AudioConnect(string address, int type);

        [DllImport(Lib, EntryPoint = "bt_audio_disconnect")]
        internal static extern int AudioDisconnect(string address, int type);

        [DllImport(Lib, EntryPoint = "bt_audio_set_connection_state_changed_cb")]
        internal static extern int SetAudioConnectionCallback(AudioConnectionCallback callback, IntPtr userData);

        [DllImport(Lib, EntryPoint = "bt_audio_unset_connection_state_changed_cb")]
        internal static extern int UnsetAudioConnectionCallback();

        [DllImport(Lib, EntryPoint = "bt_hid_host_initialize")]
        internal static extern int HidHostInitialize(HidConnectionCallback callback, IntPtr userData);

        [DllImport(Lib, EntryPoint = "bt_hid_host_deinitialize")]
        internal static extern int HidHostDeinitialize();

        [DllImport(Lib, EntryPoint = "bt_hid_host_disconnect")]
        internal static extern int HidDisconnect(string address);
    }
}
