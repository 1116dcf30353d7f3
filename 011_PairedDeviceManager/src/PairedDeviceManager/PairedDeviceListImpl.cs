/*
 * Builds the paired-device list by merging three sources: devices bonded in the Bluetooth stack,
 * don't-use devices, and Bluetooth-settings records from BtSettingsApiWrapper. Each source is
 * matched by address against what is already listed, so a device is added once. The passes must
 * run in this order. The first pass records in ExceptionDevList the bonded devices the factory
 * rejected, and the last pass adds those back when a settings record knows their address.
 */
using System;
using System.Collections.Generic;
using Tizen;
using Tizen.Network.Bluetooth;

namespace PairedDeviceManager
{
    internal class PairedDeviceListImpl
    {
        /// <summary>
        /// Holds bonded devices whose CreatePairedDevice call threw. AppendPairedDevice writes it
        /// and AppendBtSettingsDevice reads it.
        /// </summary>
        private List<BluetoothDevice> ExceptionDevList = new List<BluetoothDevice>();

        internal List<PairedDevice> GetList()
        {
            List<PairedDevice> pairedDeviceList = new List<PairedDevice>();
            AppendPairedDevice(ref pairedDeviceList);
            AppendDontUseDevice(ref pairedDeviceList);
            AppendBtSettingsDevice(ref pairedDeviceList);
            PrintPairedDeviceList(pairedDeviceList);
            return pairedDeviceList;
        }

        private void AppendPairedDevice(ref List<PairedDevice> pairedDeviceList)
        {
            PairedDeviceFactory factory = new PairedDeviceFactory();
            // A null result from the stack is treated as no bonded devices.
            IEnumerable<BluetoothDevice> bondedDevList = BluetoothAdapter.GetBondedDevices();
            if (bondedDevList == null)
            {
                return;
            }

            foreach (BluetoothDevice bluetoothDevice in bondedDevList)
            {
                // Unnamed devices are skipped before classification, which needs a non-null name.
                // They are not recorded in ExceptionDevList either.
                if (bluetoothDevice.Name == null)
                {
                    continue;
                }

                try
                {
                    pairedDeviceList.Add(factory.CreatePairedDevice(bluetoothDevice));
                }
                catch(Exception e)
                {
                    InternalLog.Error("PairedDeviceManager", e.Message);
                    InternalLog.Info("PairedDeviceManager", bluetoothDevice.Name + "(" + bluetoothDevice.Address + ") is not suppored device");
                    // A rejected device is kept for a second attempt in AppendBtSettingsDevice
                    // rather than dropped.
                    ExceptionDevList.Add(bluetoothDevice);
                }
            }
        }

        private void AppendDontUseDevice(ref List<PairedDevice> pairedDeviceList)
        {
            PairedDeviceManager.Device.DontUseDeviceFactory factory = new PairedDeviceManager.Device.DontUseDeviceFactory();
            List<BtSettingsApiWrapper.DontUseDevice> dontUseDevList;

            try
            {
                // If the query fails, this whole pass is skipped and the list keeps only what the
                // first pass added.
                dontUseDevList = BtSettingsApiWrapper.GetDontUseDevices();
            }
            catch (Exception e)
            {
                InternalLog.Info("PairedDeviceManager", $"BtSettingsApiWrapper.GetDontUseDevices()exception: {e}");
                return;
            }

            foreach (BtSettingsApiWrapper.DontUseDevice device in dontUseDevList)
            {
                // Addresses are compared by exact string equality, so a bonded entry already
                // present wins over its don't-use record.
                if (pairedDeviceList.Find(x => x.Address == device.Address) != null)
                {
                    InternalLog.Info("PairedDeviceManager", device.Address + " : already added");
                    continue;
                }

                try
                {
                    pairedDeviceList.Add(factory.CreatePairedDevice(device));
                }
                catch (Exception e)
                {
                    InternalLog.Error("PairedDeviceManager", e.Message);
                    InternalLog.Info("PairedDeviceManager", device.Name + "(" + device.Address + ") is not suppored device");
                }
            }
        }

        private void AppendBtSettingsDevice(ref List<PairedDevice> pairedDeviceList)
        {
            PairedDeviceFactory factory = new PairedDeviceFactory();
            List<BtSettingsApiWrapper.BluetoothSettingsDevice> btSettingsDevList;

            try
            {
                btSettingsDevList = BtSettingsApiWrapper.GetBtSettingsDevices();
            }
            catch (Exception e)
            {
                InternalLog.Info("PairedDeviceManager", $"BtSettingsApiWrapper.GetBtSettingsDevices()exception: {e}");
                return;
            }

            foreach (BtSettingsApiWrapper.BluetoothSettingsDevice device in btSettingsDevList)
            {
                // An entry already listed by either earlier pass only has its Provider replaced
                // with the settings value.
                PairedDevice prevDevice = pairedDeviceList.Find(x => x.Address == device.Address);
                if (prevDevice != null)
                {
                    //For Sound bar & Soundplate provider is updated in BtSettings table
                    InternalLog.Info("PairedDeviceManager", device.Address + " : already added, updating provider");
                    prevDevice.Provider = device.ProviderName;
                    continue;
                }

                // Otherwise a record adds a device only when its address belongs to a bonded
                // device the strict factory rejected. Settings records matching neither are
                // ignored.
                BluetoothDevice btSettingsDevice = ExceptionDevList.Find(x => x.Address == device.Address);
                if (btSettingsDevice != null)
                {
                    InternalLog.Info("PairedDeviceManager", $"{btSettingsDevice.Address} : InfoSync device, Adding {btSettingsDevice.Name}[{btSettingsDevice.IsConnected}]");
                    try
                    {
                        // CreateInfoSyncDevice classifies without rejecting, so these devices get
                        // a type here. It can still throw if the bond is gone by the time of the
                        // lookup, and the device is then skipped.
                        var infSyncDevice = factory.CreateInfoSyncDevice(btSettingsDevice);
                        infSyncDevice.Provider = device.ProviderName;
                        pairedDeviceList.Add(infSyncDevice);
                    }
                    catch (Exception e)
                    {
                        InternalLog.Error("PairedDeviceManager", e.Message);
                        InternalLog.Info("PairedDeviceManager", btSettingsDevice.Name + " is not supported device");
                        continue;
                    }
                }
            }
        }

        private void PrintPairedDeviceList(List<PairedDevice> pairedDeviceList)
        {
            InternalLog.Info("PairedDeviceManager", $"# of Devices in list : {pairedDeviceList.Count}");
            pairedDeviceList.ForEach(device =>
            {
                InternalLog.Info("PairedDeviceManager", device.ToString());
            });
        }
    }
}
