/*
 * Sorts the bonded Bluetooth device held in Device into the categories the factory needs: HID and
 * which HID kind, plain audio, soundbar, or the IsGalaxyBuds match with its version. Most checks
 * read the device's Class major and minor types. Others use vendor and product IDs from a native
 * lookup, service UUID prefixes, name prefixes, or a two-byte ID read from manufacturer data.
 * Device must be assigned before any check runs, and each check reads it afresh, so one instance
 * can be reused by reassigning Device.
 */
using System;
using System.Collections.Generic;
using Tizen;
using Tizen.Network.Bluetooth;
using Tizen.TV.Network.Bluetooth;

namespace PairedDeviceManager
{
    internal class DeviceTypeChecker
    {
        /// <summary>
        /// Every check dereferences this without a null test, so it must be set first; the
        /// name-based checks also need a non-null Name.
        /// </summary>
        internal BluetoothDevice Device { get; set; }

        /// <summary>
        /// The tests run in order. An exact name match wins outright; otherwise only the Peripheral
        /// major class goes on. One vendor/product pair is then rejected whatever its minor class,
        /// and finally the minor class must be one of the six input kinds that GetHIDType maps.
        /// </summary>
        internal bool IsHid()
        {
            //Temp code: Workaround of BT Core's HogProfile class issue
            //Special cases that it is not recognized as HID classifed devices
            if (Device.Name == "Quavilor Wireless Keyboard")
            {
                return true;
            }

            if (Device.Class.MajorDeviceClassType != BluetoothMajorDeviceClassType.Peripheral)
            {
                return false;
            }

            // Both start at zero because C# requires ref arguments to be definitely assigned
            // before the native call fills them.
            ushort vid = 0, pid = 0;
            BluetoothProductDevice.BtDeviceGetRemoteVidPid(Device.Address, ref vid, ref pid);
            InternalLog.Info("PairedDeviceManager", $"Device {Device.Name}: VID[{vid}],  PID[{pid}]");
            //SHP U7000: Ignore Device Class
            if (vid == 0x04E8 &&
                   pid == 0x2075)
            {
                return false;
            }

            // Any other Peripheral minor class falls through to false.
            if ((Device.Class.MinorDeviceClassType == BluetoothMinorDeviceClassType.Remote_controller) ||
                   (Device.Class.MinorDeviceClassType == BluetoothMinorDeviceClassType.Joystick) ||
                   (Device.Class.MinorDeviceClassType == BluetoothMinorDeviceClassType.Gamepad) ||
                   (Device.Class.MinorDeviceClassType == BluetoothMinorDeviceClassType.Keyboard) ||
                   (Device.Class.MinorDeviceClassType == BluetoothMinorDeviceClassType.Combo_keyboard_pointing_device) ||
                   (Device.Class.MinorDeviceClassType == BluetoothMinorDeviceClassType.Mouse))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Intended to follow a true IsHid. The trailing KEYBOARD return also covers the
        /// name-matched case in IsHid, where the minor class can be anything.
        /// </summary>
        internal MinorType GetHIDType()
        {
            if ((Device.Class.MinorDeviceClassType == BluetoothMinorDeviceClassType.Joystick) ||
                 (Device.Class.MinorDeviceClassType == BluetoothMinorDeviceClassType.Gamepad))
            {
                return MinorType.GAMEPAD;
            }
            //Remote_controller considered as Keyboard
            else if ((Device.Class.MinorDeviceClassType == BluetoothMinorDeviceClassType.Keyboard) ||
                     (Device.Class.MinorDeviceClassType == BluetoothMinorDeviceClassType.Remote_controller) ||
                     (Device.Class.MinorDeviceClassType == BluetoothMinorDeviceClassType.Combo_keyboard_pointing_device))
            {
                return MinorType.KEYBOARD;
            }
            else if (Device.Class.MinorDeviceClassType == BluetoothMinorDeviceClassType.Mouse)
            {
                return MinorType.MOUSE;
            }

            return MinorType.KEYBOARD;
        }

        /// <summary>
        /// Needs the Audio_video major class plus one of nine minor classes. Unclassified is among
        /// them, so an Audio_video device with no specific minor class still counts.
        /// </summary>
        internal bool IsAudio()
        {
            if (Device.Class.MajorDeviceClassType != BluetoothMajorDeviceClassType.Audio_video)
            {
                return false;
            }

            if ((Device.Class.MinorDeviceClassType == BluetoothMinorDeviceClassType.Wearable_headset) ||
                   (Device.Class.MinorDeviceClassType == BluetoothMinorDeviceClassType.Hands_free) ||
                   (Device.Class.MinorDeviceClassType == BluetoothMinorDeviceClassType.Portable_audio) ||
                   (Device.Class.MinorDeviceClassType == BluetoothMinorDeviceClassType.Car_audio) ||
                   (Device.Class.MinorDeviceClassType == BluetoothMinorDeviceClassType.Unclassified) ||
                   (Device.Class.MinorDeviceClassType == BluetoothMinorDeviceClassType.HIFI_audio) ||
                   (Device.Class.MinorDeviceClassType == BluetoothMinorDeviceClassType.Loudspeaker) ||
                   (Device.Class.MinorDeviceClassType == BluetoothMinorDeviceClassType.Microphone) ||
                   (Device.Class.MinorDeviceClassType == BluetoothMinorDeviceClassType.Headphones))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Three independent signals are tried in turn: name prefix, then vendor/product ID, then
        /// service UUID prefix. The first match returns true, and the native ID lookup runs only
        /// when the name does not match.
        /// </summary>
        internal bool IsQuavilorSoundbar()
        {
            // Device.Name must be non-null here, because the helper calls StartsWith on it.
            if (IsQuavilorAudio(Device.Name))
            {
                return true;
            }

            ushort vid = 0, pid = 0;
            BluetoothProductDevice.BtDeviceGetRemoteVidPid(Device.Address, ref vid, ref pid);
            if (IsQuavilorAudio(vid, pid))
            {
                return true;
            }

            if (IsQuavilorAudio(Device.ServiceUuidList))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Discards the version that the ref overload reports.
        /// </summary>
        internal bool IsGalaxyBuds()
        {
            int ver = 2;
            return IsGalaxyBuds(ref ver);
        }

        /// <summary>
        /// ver is reset to 2 on entry, so a caller sees 2 whenever the result is false. It changes
        /// to 3 only when the ID falls in the upper range.
        /// </summary>
        internal bool IsGalaxyBuds(ref int ver)
        {
            InternalLog.Info("PairedDeviceManager", "Enter IsGalaxyBuds");
            ver = 2;
            try
            {
                byte[] manu_data = null;
                // If the reader leaves the array null or shorter than two bytes, the lines below
                // throw, and the catch turns that into false.
                BtManufacturerData.ReadDeviceIdFromManufactureData(Device.Address, ref manu_data);
                for (int i = 0; i < manu_data.Length; i++)
                {
                    InternalLog.Info("PairedDeviceManager", String.Format("Budes device ID 0x{0:X2}", manu_data[i]));
                }

                // Reversing the whole array and reading from index 0 takes the original's last two
                // bytes in big-endian order. For example, {0x01, 0x05} becomes {0x05, 0x01}, which
                // ToInt16 reads as 0x0105 = 261.
                if (BitConverter.IsLittleEndian)
                    Array.Reverse(manu_data);


                int id = BitConverter.ToInt16(manu_data, 0);
                InternalLog.Info("PairedDeviceManager", $"Galaxy Bud Id {id}");

                // 261 from the example lands in 257–332 and reports version 2.
                if (id >= 257 &&
                    id <= 332)
                {
                    InternalLog.Info("PairedDeviceManager", "Galaxy Buds 2 ");
                    ver = 2;
                    return true;
                }



                // 333–511 reports version 3. Anything else returns false, including negative
                // values when the top bit of the first byte is set.
                if (id >= 333 &&
                    id <= 511)
                {
                    InternalLog.Info("PairedDeviceManager", "Galaxy Buds 3 ");
                    ver = 3;
                    return true;
                }
             

                return false;
            }
            catch (Exception e)
            {
                // Any failure, such as null or short manufacturer data, is logged and treated as
                // no match.
                InternalLog.Error("PairedDeviceManager", "Exception happened " + e.Message);
            }

            InternalLog.Info("PairedDeviceManager", "Exit IsGalaxyBuds");
            return false;
        }

        internal bool IsInfosyncDevice()
        {
            return true;
        }

        /// <summary>
        /// Case-sensitive prefix test: the name must start with one of the three listed prefixes
        /// exactly as written.
        /// </summary>
        private bool IsQuavilorAudio(string name)
        {
            List<string> prefixList = new List<string>
            {
                "[AV]",
                "[ AV ]",
                "[Quavilor]"
            };
            foreach (string prefix in prefixList)
            {
                if(name.StartsWith(prefix))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// A null UUID list means no match. Each UUID is upper-cased before the test, so lower-case
        /// strings still match the upper-case prefix.
        /// </summary>
        private bool IsQuavilorAudio(IEnumerable<string> uuids)
        {
            string prefix = "197F439B-3089-437A-AEFA-C14AE033";
            if (uuids == null)
            {
                return false;
            }

            foreach (string uuid in uuids)
            {
                if (uuid.ToUpperInvariant().StartsWith(prefix))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The vendor ID must equal one of two values parsed from hex strings; Convert accepts the
        /// 0x prefix with base 16. The product ID's top four bits must then equal 9. For example,
        /// 0x9A12 &amp; 0xF000 = 0x9000 matches, while 0x8A12 gives 0x8000 and does not.
        /// </summary>
        private bool IsQuavilorAudio(ushort vid, ushort pid)
        {
            List<ushort> vidList = new List<ushort>
            {
                Convert.ToUInt16("0x04E8", 16),
                Convert.ToUInt16("0x75", 16)
            };
            if (!vidList.Contains(vid))
            {
                return false;
            }

            return (pid & 0xf000) == Convert.ToUInt16("0x9000", 16);
        }

        /// <summary>
        /// Exact, case-sensitive match on the provider model string. Any unlisted or null provider
        /// gets the generic QUAVILOR_SOUNDBAR.
        /// </summary>
        public SoundBarType GetSoundBarType(string provider)
        {
            if (string.Equals(provider, "SPK-WAM270") || string.Equals(provider, "SPK-WAM350") ||
                 string.Equals(provider, "SPK_WAM550") || string.Equals(provider, "SPK_WAM750"))

            {
                return SoundBarType.QUAVILOR_2SPEAKER;
            }
            else if (string.Equals(provider, "SPK-WAM7500") || string.Equals(provider, "SPK-WAM6500"))
            {
                return SoundBarType.QUAVILOR_AMBIENT;
            }
            else if (string.Equals(provider, "SPK-WAM1500") || string.Equals(provider, "SPK-WAM3500") ||
                      string.Equals(provider, "SPK-WAM5500"))
            {
                return SoundBarType.QUAVILOR_RADIENT360;
            }
            else if (string.Equals(provider, "WAH-VL550") || string.Equals(provider, "WAH-VL350"))
            {
                return SoundBarType.QUAVILOR_VSPEAKER;
            }
            else if (string.Equals(provider, "HW-LS60D") || string.Equals(provider, "HW-LS61D"))
            {
                return SoundBarType.QUAVILOR_SOUNDFRAME;
            }

            return SoundBarType.QUAVILOR_SOUNDBAR;
        }

        bool HasBudsName()
        {
            return Device.Name.Contains("Buds");
        }

        bool HasBudsUuid()
        {
            string prefix = "F8620674-A1ED-41AB-A8B9-DE9AD655729D";
            if (Device.ServiceUuidList == null)
            {
                return false;
            }

            foreach (string uuid in Device.ServiceUuidList)
            {
                if (uuid.ToUpperInvariant() == prefix)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
