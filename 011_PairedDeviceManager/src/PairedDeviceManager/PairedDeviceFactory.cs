/*
 * Turns a BluetoothDevice into a PairedDevice. DeviceTypeChecker supplies a MinorType, the
 * MajorType is derived from that, a connection strategy is chosen from both, and name, address and
 * connection state are filled in. CreatePairedDevice uses a strict classification that throws
 * NotSupportedDeviceException for anything neither HID nor audio. CreateInfoSyncDevice uses a
 * looser classification that never rejects, and it rebuilds the result from the bonded device
 * looked up again by address.
 */
using System;
using System.Collections.Generic;
using Tizen;
using Tizen.Network.Bluetooth;
using Tizen.TV.Network.Bluetooth;

namespace PairedDeviceManager
{
    internal class PairedDeviceFactory
    {
        /// <summary>
        /// Exceptions from classification propagate to the caller. Only QUAVILOR_SOUNDBAR devices
        /// get their name rewritten by QuavilorSoundbarNameModifier; every other type keeps the
        /// stack's name.
        /// </summary>
        internal PairedDevice CreatePairedDevice(BluetoothDevice device)
        {
            MinorType pairedDeviceType = GetMinorType(device);
            DeviceType deviceType = new DeviceType()
            {
                MinorType = pairedDeviceType,
                MajorType = GetMajorType(pairedDeviceType)
            };
            PairedDevice pairedDevice = new PairedDevice(device.Address,
                                                           GetConnectionStrategy(deviceType, device.Address))
            {
                DeviceType = deviceType,                
                Name = (pairedDeviceType == MinorType.QUAVILOR_SOUNDBAR) ?
                            QuavilorSoundbarNameModifier.GetModifiedName(device.Name) : device.Name,               
                Address = device.Address,
                IsConnected = IsConnected(ref device),
            };
            return pairedDevice;
        }


        /// <summary>
        /// Classification runs on infDevice, but the name, address and connection state come from
        /// the bond looked up again by the same address. If no bond exists, this throws.
        /// </summary>
        internal PairedDevice CreateInfoSyncDevice(BluetoothDevice infDevice)
        {
            MinorType pairedDeviceType = GetMinorTypeInfoDev(infDevice);
            DeviceType deviceType = new DeviceType()
            {
                MinorType = pairedDeviceType,
                MajorType = GetMajorType(pairedDeviceType)
            };          

            BluetoothDevice device = BluetoothAdapter.GetBondedDevice(infDevice.Address);
            if (device == null)
            {
                throw new Exception("bluetoothDevice is Null");
            }

            PairedDevice pairedDevice = new PairedDevice(device.Address,
                                                           GetConnectionStrategy(deviceType, device.Address))
            {
                DeviceType = deviceType,                
                Name = (pairedDeviceType == MinorType.QUAVILOR_SOUNDBAR) ?
                            QuavilorSoundbarNameModifier.GetModifiedName(device.Name) : device.Name,               
                Address = device.Address,
                IsConnected = IsConnected(ref device),
            };
            return pairedDevice;
        }

        /// <summary>
        /// Only these three minor types map to AUDIO. Anything else, such as KEYBOARD, MOUSE or
        /// GAMEPAD, maps to HID, and GetConnectionStrategy branches on that result first.
        /// </summary>
        private MajorType GetMajorType(MinorType type)
        {
            if (type == MinorType.AUDIO ||
                 type == MinorType.GALAXY_BUDS ||
                 type == MinorType.QUAVILOR_SOUNDBAR)
            {
                return MajorType.AUDIO;
            }

            return MajorType.HID;
        }

        /// <summary>
        /// HID is tested first, so a device passing IsHid is never checked for audio. A device that
        /// is not audio throws, which is what makes AppendPairedDevice defer it. Among audio
        /// devices the soundbar test precedes IsGalaxyBuds, and plain AUDIO is the fallback.
        /// </summary>
        private MinorType GetMinorType(BluetoothDevice device)
        {
            InternalLog.Info("PairedDeviceManager", $"Device {device.Name}: Class- Major[{device.Class.MajorDeviceClassType}],  Minor[{device.Class.MinorDeviceClassType}]");
            DeviceTypeChecker checker = new DeviceTypeChecker()
            {
                Device = device
            };
            
            if (checker.IsHid())
            {
                MinorType minorType = checker.GetHIDType();
                InternalLog.Debug("PairedDeviceManager", device.Name + " : HID device");
                return minorType;
            }

            if (!checker.IsAudio())
            {
                throw new NotSupportedDeviceException("Not supported Device Type");
            }
         
            if(checker.IsQuavilorSoundbar())
            {
                InternalLog.Debug("PairedDeviceManager", device.Name + " : QuavilorSoundbar device");
                return MinorType.QUAVILOR_SOUNDBAR;
            }

            if (checker.IsGalaxyBuds())
            {
                InternalLog.Debug("PairedDeviceManager", device.Name + " : Galaxy Buds");
                return MinorType.GALAXY_BUDS;
            }

            InternalLog.Debug("PairedDeviceManager", device.Name + " : Audio device");
            return MinorType.AUDIO;
        }

        private MinorType GetMinorType(int deviceType)
        {
            InternalLog.Debug("PairedDeviceManager", $"deviceType : {deviceType}");
            Dictionary<int, MinorType> map = new Dictionary<int, MinorType>()
            {
                {1, MinorType.KEYBOARD},
                {2, MinorType.MOUSE},
                {3, MinorType.GAMEPAD},
                {5, MinorType.AUDIO},
                {6, MinorType.QUAVILOR_SOUNDBAR},
                {7, MinorType.QUAVILOR_SOUNDBAR}
            };

            return map[deviceType];
        }

        /// <summary>
        /// The order here is IsGalaxyBuds, soundbar, then HID. Whatever is left becomes AUDIO
        /// instead of throwing, so a device that failed GetMinorType still gets a type.
        /// </summary>
        private MinorType GetMinorTypeInfoDev(BluetoothDevice infDevice)
        {            
            DeviceTypeChecker checker = new DeviceTypeChecker()
            {
                Device = infDevice
            };

            if (checker.IsGalaxyBuds())
            {
                InternalLog.Debug("PairedDeviceManager", infDevice.Name + " : Galaxy Buds");
                return MinorType.GALAXY_BUDS;
            }

            if (checker.IsQuavilorSoundbar())
            {
                InternalLog.Debug("PairedDeviceManager", infDevice.Name + " : QuavilorSoundbar device");
                return MinorType.QUAVILOR_SOUNDBAR;
            }

            if (checker.IsHid())
            {
                MinorType minorType = checker.GetHIDType();
                InternalLog.Debug("PairedDeviceManager", infDevice.Name + " : HID device");
                return minorType;
            }

            InternalLog.Debug("PairedDeviceManager", infDevice.Name + " : Audio device");
            return MinorType.AUDIO;
        }

        /// <summary>
        /// The HID major type decides first. Among audio types only the soundbar gets its own
        /// strategy, while GALAXY_BUDS and AUDIO share AudioConnectionStrategy.
        /// </summary>
        private ConnectionStrategy GetConnectionStrategy(DeviceType type, string address)
        {
            if (type.MajorType == MajorType.HID)
            {
                return new HidConnectionStrategy(address);
            }
            else if (type.MinorType == MinorType.QUAVILOR_SOUNDBAR)
            {
                return new QuavilorSoundbarConnectionStrategy(address);
            }

            return new AudioConnectionStrategy(address);
        }

        /// <summary>
        /// A device counts as connected only when the stack reports it and its service mask shares
        /// a bit with 0x240000. For example, a profile of 0x200000 ANDs to non-zero and returns
        /// true, while 0x000100 ANDs to zero and returns false.
        /// </summary>
        private bool IsConnected(ref BluetoothDevice device)
        {
            if (!device.IsConnected)
            {
                return false;
            }

            uint mask = 0x240000;
            uint profile = 0;
            BluetoothProductDevice.BtDeviceGetServiceMask(device.Address, ref profile);
            if ((profile & mask) != 0)
            {
                return true;
            }
            return false;
        }
    }    
}
