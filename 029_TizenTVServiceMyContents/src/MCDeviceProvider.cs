/*
 * Gives one shared access point for connected-device information, delegating storage and lookups
 * to a DeviceListCollection. The constructor binds three private callbacks into that collection,
 * and each callback re-raises the change through a private event whose handlers are added with
 * RegisterListener and removed with UnregisterListener. Callers start and stop device monitoring
 * with RegisterDeviceEvent and UnRegisterDeviceEvent, and query through GetInstance, which always
 * returns the same instance. The query methods pass their arguments and results straight through
 * to the collection, apart from CheckUSBListExist and IsGear360, which add logic of their own.
 */
using System;
using System.Collections.Generic;

namespace Tizen.TV.Service.MyContents
{
    public class MCDeviceProvider
    {
        private DeviceListCollection deviceListCollection = null;
        /// <summary>
        /// Created eagerly during type initialization, so the private constructor runs once, before
        /// the first GetInstance call returns.
        /// </summary>
        private static MCDeviceProvider instance = new MCDeviceProvider();

        /// <summary>
        /// Private events, so outside code can attach handlers only through RegisterListener and
        /// remove them only through UnregisterListener.
        /// </summary>
        private event DeviceConnect connectEvent;
        private event DeviceDisConnect disconnectEvent;
        private event DeviceUpdate updateEvent;

        private MCDeviceProvider()
        {
            MCLogger.E(" constract");
            deviceListCollection = new DeviceListCollection();
            // Without this binding, device changes seen by the collection would never reach the
            // three events below.
            deviceListCollection.BindCmd(onConnect, onDisConnect, onUpdate);
            MCLogger.E(" constract end");
        }

        /// <summary>
        /// The default empty deviceType is forwarded unchanged; what it selects is decided by the
        /// collection.
        /// </summary>
        public void RegisterDeviceEvent(string deviceType = "")
        {
            MCLogger.E("");
            deviceListCollection.RegisterDeviceEvent(deviceType);
        }

        public void UnRegisterDeviceEvent()
        {
            MCLogger.E("");
            deviceListCollection.UnRegisterDeviceEvent();
        }

        public bool CheckUSBListExist()
        {
            MCLogger.E("");
            // On devices that support mouse pointing this reports true without consulting the
            // device list at all.
            if (MCGlobal.GetInstance().IsMousePointingSupport())
            {
                MCLogger.E("smart_monitor, not check list for perf");
                return true;
            }

            bool usbExist = false;
            usbExist = deviceListCollection.CheckUSBExist();
            MCLogger.E($"usbExist? : {usbExist}");

            return usbExist;
        }

        private void onConnect(MCDeviceModel device)
        {
            MCLogger.E(" onConnect");
            // With no subscribers the null-conditional call does nothing and the notification is
            // dropped.
            connectEvent?.Invoke(device);
            MCLogger.E(" onConnect end");

        }

        private void onDisConnect(MCDeviceModel device)
        {
            MCLogger.E("onDisConnect");
            disconnectEvent?.Invoke(device);
        }

        private void onUpdate(MCDeviceModel device)
        {
            MCLogger.E(" onUpdate");
            updateEvent?.Invoke(device);
        }

        public static MCDeviceProvider GetInstance()
        {
            MCLogger.E(" GetInstance");
            return instance;
        }

        public void GetAllDevice()
        {
            MCLogger.E(" GetAllDevice ");
            deviceListCollection.GetAllDevice();
        }

        /// <summary>
        /// Returns the IsGear360 flag of the first PTP entry whose Address and Bus both match, e.g.
        /// address 5 and bus 1 matching the third entry stops the scan there. It returns false if
        /// the list is null, nothing matches, or no entry is an MCDeviceModel, since the as-cast
        /// yields null and those entries are skipped.
        /// </summary>
        public bool IsGear360(int address, int bus)
        {
            MCLogger.E($" check if IsGear360m,  address: [{address}] bus: [{bus}]");
            bool isGear360 = false;

            MCDeviceModel device;

            List<Object> ptpList = deviceListCollection.GetDeviceList(MCCommonDefine.DeviceType.DEVICE_TYPE_PTP);
            if(ptpList == null)
            {
                MCLogger.E("ptpList is null, return");
                return isGear360;
            }

            int count = ptpList.Count;
            for (int index = 0; index < count; index++)
            {
                device = ptpList[index] as MCDeviceModel;
                if (device != null)
                {
                    if (address == device.Address && bus == device.Bus)
                    {
                        isGear360 = device.IsGear360;
                        MCLogger.E($"DeviceProvider  IsGear360 find ptp device, IsGear360: [{isGear360}]");
                        break;
                    }
                }
            }

            return isGear360;
        }

        /// <summary>
        /// Null arguments are skipped, so a caller can subscribe to only some events. Adding the
        /// same handler twice makes it run twice per event.
        /// </summary>
        public void RegisterListener(DeviceConnect connect, DeviceDisConnect disconnect, DeviceUpdate update)
        {
            MCLogger.E(" RegisterListener");
            if (connect != null)
            {
                connectEvent += connect;
            }
            if (disconnect != null)
            {
                disconnectEvent += disconnect;
            }
            if (update != null)
            {
                updateEvent += update;
            }
        }

        public void UnregisterListener(DeviceConnect connect, DeviceDisConnect disconnect, DeviceUpdate update)
        {
            MCLogger.E(" UnregisterListener");
            // Each -= removes one occurrence of the handler, so a handler registered twice needs
            // two calls to be removed.
            if (connect != null)
            {
                connectEvent -= connect;
            }
            if (disconnect != null)
            {
                disconnectEvent -= disconnect;
            }
            if (update != null)
            {
                updateEvent -= update;
            }
        }

        public string GetStorageId(string mountPath)
        {
            string id = "";

            MCLogger.E(" mountPath = [" + mountPath + "]");
            id = deviceListCollection.GetStorageId(mountPath);
            MCLogger.E(" id = [" + id + "]");

            return id;
        }

        public string GetSerial(string mountPath)
        {
            string serial = "";

            serial = deviceListCollection.GetSerial(mountPath);

            return serial;
        }

        public List<Object> GetUsbDeviceList()
        {
            MCLogger.E(" GetUsbDeviceList ");

            // Only this method guards the field against null; the others call it directly.
            if(deviceListCollection != null)
            {
                return deviceListCollection.GetDeviceList(MCCommonDefine.DeviceType.DEVICE_TYPE_USB);
            }
            else 
            {
                MCLogger.E(" GetUsbDeviceList return null");
                return null;
            }
        }

        public int GetUsbCount()
        {
            return deviceListCollection.GetUsbCount();
        }

        public MCDeviceModel GetDeviceModel(string mountPath)
        {
            MCLogger.E("DeviceProviderl mountPath = [" + mountPath + "]");
            // Delegates to the collection's lower-case getDeviceModel, keyed by mount path.
            return deviceListCollection.getDeviceModel(mountPath);
        }

    }
}
