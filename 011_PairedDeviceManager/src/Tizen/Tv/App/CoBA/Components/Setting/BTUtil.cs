/*
 * Maps paired Bluetooth devices to icon resource paths and keeps static lookups of the paired
 * list. GetPairedBtAddress reloads the list from PairedDeviceManager.PairedDeviceList and rebuilds
 * AllPairedDevicesDict, keyed by address. DeviceIconType, GetDeviceName, GetDeviceState and
 * GetPairedDevice only read that dictionary, so they return null or false for an address until
 * GetPairedBtAddress has run and included it. Icons are chosen by the device's minor type; Galaxy
 * Buds are resolved from manufacturer data and soundbars from their provider string. A separate
 * static string holds the name of a device being connected.
 */
using System.Collections.Generic;
using Tizen.TV.UIFW.UIConfig;
using Tizen.Network.Bluetooth;
using Log = Tizen.Log;
using System;
using System.Text.Json;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.BPI;
using static Tizen.TV.Service.CoBA.Core.Vdb;
using nuitron = Tizen.NUI;
using System.Linq;
using Tizen.TV.Network.Bluetooth;


namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public sealed class BTUtil
    {
        /// <summary>
        /// Shared by all callers. Only GetPairedBtAddress rebuilds it, and the address lookups
        /// below read it.
        /// </summary>
        public static Dictionary<string, PairedDeviceManager.PairedDevice> AllPairedDevicesDict = new Dictionary<string, PairedDeviceManager.PairedDevice>();

        public string deviceName;
        public string state;
        public string btAddr;
        public readonly PairedDeviceManager.DeviceType deviceType;
        public string deviceImage;
        public string provider;
        private static string m_strconnectingAPName;
        /// <summary>
        /// Both lists are static and returned by reference, so each refresh clears and refills the
        /// same instance a caller may still hold.
        /// </summary>
        private static List<string> PairedBTDeviceName = new List<string>();
        private static List<string> PairedBTDeviceAddress = new List<string>();

        /// <summary>
        /// Picks an icon by minor type. Buds and soundbars use the address and provider for a finer
        /// lookup, and every unlisted minor type falls back to the keyboard icon.
        /// </summary>
        public static string getDeviceIcon(PairedDeviceManager.DeviceType DevType, string provider, string address)
        {
            switch (DevType.MinorType)
            {

                case PairedDeviceManager.MinorType.GALAXY_BUDS:
                    return GetBudsIcon(address);

                case PairedDeviceManager.MinorType.QUAVILOR_SOUNDBAR:
                    return GetSoundBarIcon(provider, address);

                case PairedDeviceManager.MinorType.AUDIO:
                    return ResourceUtility.GetCommonResourcePath("i_icon_device_m_speaker");

                case PairedDeviceManager.MinorType.MOUSE:
                    return ResourceUtility.GetCommonResourcePath("i_icon_device_m_mouse");

                case PairedDeviceManager.MinorType.GAMEPAD:
                    return ResourceUtility.GetCommonResourcePath("i_icon_device_m_gamepad");
                default:
                    return ResourceUtility.GetCommonResourcePath("i_icon_device_m_keyboard");
            }
        }

        /// <summary>
        /// The type starts as QUAVILOR_SOUNDBAR, which no case below matches, so a failed lookup or
        /// an unrecognised provider yields the generic soundbar icon.
        /// </summary>
        internal static string GetSoundBarIcon(string provider, string address)
        {
            PairedDeviceManager.SoundBarType sbType = PairedDeviceManager.SoundBarType.QUAVILOR_SOUNDBAR;
            try
            {

                // A missing provider is fetched from the settings API by address and filled in
                // through the ref parameter.
                if (string.IsNullOrEmpty(provider))
                {
                    PairedDeviceManager.BtSettingsApiWrapper.GetSettingsDeviceInfo(address, ref provider);
                }

                PairedDeviceManager.DeviceTypeChecker deviceTypeChecker = new PairedDeviceManager.DeviceTypeChecker();
                sbType = deviceTypeChecker.GetSoundBarType(provider);
                Log.Info(Globals.LOG_TAG, $"Provider [{provider}], SBType [{sbType}]");

            }
            catch (Exception ex)
            {
                Log.Info(Globals.LOG_TAG, "Error getting soundbar type :" + ex);
            }

            switch (sbType)
            {
                case PairedDeviceManager.SoundBarType.QUAVILOR_2SPEAKER:
                    return ResourceUtility.GetCommonResourcePath("i_icon_device_m_2_speaker");

                case PairedDeviceManager.SoundBarType.QUAVILOR_AMBIENT:
                    return ResourceUtility.GetCommonResourcePath("i_icon_device_m_ambient360");

                case PairedDeviceManager.SoundBarType.QUAVILOR_RADIENT360:
                    return ResourceUtility.GetCommonResourcePath("i_icon_device_m_radient360");

                case PairedDeviceManager.SoundBarType.QUAVILOR_VSPEAKER:
                    return ResourceUtility.GetCommonResourcePath("i_icon_device_m_vlspeaker");

                case PairedDeviceManager.SoundBarType.QUAVILOR_SOUNDFRAME:
                    return ResourceUtility.GetCommonResourcePath("i_icon_device_m_soundframe");
                default:
                    //soundbar not identified, assigning generic soundbar icon
                    return ResourceUtility.GetCommonResourcePath("i_icon_device_m_soundbar");
            }
        }

        /// <summary>
        /// Reads the device ID from manufacturer data and picks one of two buds icons by range. Any
        /// exception, including one from a missing or too-short ID array, ends at the default buds
        /// icon.
        /// </summary>
        internal static string GetBudsIcon(string btAddr)
        {

            try
            {
                byte[] deviceIdFromManufactureData = null;
                PairedDeviceManager.BtManufacturerData.ReadDeviceIdFromManufactureData(btAddr, ref deviceIdFromManufactureData);

                for (int i = 0; i < deviceIdFromManufactureData.Length; i++)
                {
                    Tizen.InternalLog.Info(Globals.LOG_TAG, string.Format("Budes device ID 0x{0:X2}", deviceIdFromManufactureData[i]));
                }

                // On a little-endian host, reversing and then reading two bytes at index 0 yields
                // the last two original bytes as a big-endian value. For example, {0x01, 0x50}
                // becomes {0x50, 0x01}, which is read as 0x0150 = 336.
                if (BitConverter.IsLittleEndian)
                    Array.Reverse(deviceIdFromManufactureData);
                int budsId = BitConverter.ToInt16(deviceIdFromManufactureData, 0);
                Tizen.InternalLog.Info(Globals.LOG_TAG, $"Galaxy Bud Id {budsId}");
                // IDs from 0x101 to 0x14C are logged as Buds 2 and IDs from 0x14D to 0x1FF as Buds
                // 3, so 336 gets the buds3 icon. IDs outside both ranges fall through to the
                // default buds icon.
                if (budsId >= 0x101 && budsId <= 0x14C)
                {
                    Tizen.InternalLog.Info(Globals.LOG_TAG, $"Galaxy Buds 2 ");
                    return ResourceUtility.GetCommonResourcePath("i_icon_device_m_buds");
                }
                else if (budsId >= 0x14D && budsId <= 0x1FF)
                {
                    Tizen.InternalLog.Info(Globals.LOG_TAG, $"Galaxy Buds 3 ");
                    return ResourceUtility.GetCommonResourcePath("i_icon_device_m_buds3");
                }
            }
            catch (Exception ex)
            {
                Tizen.InternalLog.Error(Globals.LOG_TAG, "Exception happened " + ex.Message);
            }
            Tizen.InternalLog.Info(Globals.LOG_TAG, $"Exit IsGalaxyBuds");
            return ResourceUtility.GetCommonResourcePath("i_icon_device_m_buds");
        }

        /// <summary>
        /// Rebuilds the static name list from a fresh paired-device query. It does not touch
        /// AllPairedDevicesDict.
        /// </summary>
        public static List<string> GetPairedBtDeivceName()
        {
            PairedBTDeviceName.Clear();
            List<PairedDeviceManager.PairedDevice> deviceList = new List<PairedDeviceManager.PairedDevice>();
            deviceList = PairedDeviceManager.PairedDeviceList.Get();

            for (int i = 0; i < deviceList.Count; i++)
            {
                PairedBTDeviceName.Add(deviceList[i].Name);
            }

            return PairedBTDeviceName;
        }

        /// <summary>
        /// Clears and refills both the address list and the dictionary from one query, so the two
        /// stay in step and devices no longer paired drop out.
        /// </summary>
        public static List<string> GetPairedBtAddress()
        {
            PairedBTDeviceAddress.Clear();
            AllPairedDevicesDict.Clear();
            List<PairedDeviceManager.PairedDevice> deviceList = new List<PairedDeviceManager.PairedDevice>();
            deviceList = PairedDeviceManager.PairedDeviceList.Get();

            for (int i = 0; i < deviceList.Count; i++)
            {
                PairedBTDeviceAddress.Add(deviceList[i].Address);
            }

            // Update the dictionary with new device addresses
            foreach (var device in deviceList)
            {
                // When two entries share an address, the first one in the list is kept.
                if (!AllPairedDevicesDict.ContainsKey(device.Address))
                {
                    AllPairedDevicesDict[device.Address] = device;
                }
            }

            return PairedBTDeviceAddress;
        }

        /// <summary>
        /// Returns null for an address not in the dictionary, otherwise the icon path from
        /// getDeviceIcon.
        /// </summary>
        public static string DeviceIconType(string devaddr)
        {
            if (AllPairedDevicesDict.TryGetValue(devaddr, out var device))
            {
                return getDeviceIcon(device.DeviceType, device.Provider, device.Address);
            }
            return null;
        }

        public static string GetDeviceName(string devaddr)
        {
            if (AllPairedDevicesDict.TryGetValue(devaddr, out var device))
            {
                return device.Name;
            }
            return null;
        }

        public static void SetConnectingDeviceName(string devname)
        {
            m_strconnectingAPName = devname;
        }

        /// <summary>
        /// Resets to an empty string, so callers see an empty name after a reset but null before
        /// the first set.
        /// </summary>
        public static void ReSetConnectingDeviceName()
        {
            m_strconnectingAPName = "";
        }

        public static string GetConnectingDeviceName()
        {
            Tizen.Log.Info(Globals.LOG_TAG, "Object disconnected hai getting***********************************" + m_strconnectingAPName);
            return m_strconnectingAPName;
        }

        /// <summary>
        /// An unknown address reports false, the same as a known device that is not connected.
        /// </summary>
        public static bool GetDeviceState(string devaddr)
        {
            if (AllPairedDevicesDict.TryGetValue(devaddr, out var device))
            {
                return device.IsConnected;
            }
            return false;
        }

        public static PairedDeviceManager.PairedDevice GetPairedDevice(string devaddr)
        {
            if (AllPairedDevicesDict.TryGetValue(devaddr, out var device))
            {
                return device;
            }
            return null;
        }
    }
}
