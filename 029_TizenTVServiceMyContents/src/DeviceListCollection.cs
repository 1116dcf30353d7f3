/*
 * Keeps an in-memory list of attached USB storage and PTP camera devices and reacts when they come
 * and go. The list is filled from storage queries made through MCSealWrap: once on the initial
 * load, then again 300 ms after the last USB attach event. Known entries are updated and new ones
 * are added, with USB entries keyed by mount path and PTP entries by serial number. Removal events
 * drop the entry, adjust the USB count mirrored into MCGlobal and, if the device is the one the
 * browser was launched on, move the status machine and either trigger the process exit or mark the
 * browser as gone. Handlers bound through BindCmd hear of connects, disconnects and updates, and a
 * "SetEdenSource" event writes the focused device into a system setting.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System.Text.Json.Nodes;
using Tizen.TV.Service.Flux;
using Tizen.TV.Service.Flux.SAF;
using Tizen.TV.UIFW;
using Tizen.TV.System.Information;
using static Tizen.TV.System.Vconf;
using Tizen.TV.System.Manager;
using Tizen.TV.Multimedia.ContentService;
using Tizen.NUI;
using static Tizen.TV.Service.MyContents.MCCommonDefine;
using Timer = Tizen.NUI.Timer;

namespace Tizen.TV.Service.MyContents
{
    /// <summary>
    /// dataList holds every tracked device as an MCDeviceModel typed as object, and almost every
    /// method casts its elements back directly, so only that type may be added to it.
    /// </summary>
    public class DeviceListCollection
    {
        public DeviceListCollection()
        {
            MCLogger.E("DeviceListCollection constract");
            dataList = new List<Object>();

            // The focus handler is hooked at construction, so "SetEdenSource" events are handled
            // even before RegisterDeviceEvent starts device listening.
            EventMediator.On("SetEdenSource", new _EventHandler(onUpdateSourceFocusedDevice));
            // Created once, so every RegisterDlnaCallback call passes the same delegate instance.
            dlnaeventcb = new StoragesNotificationCB(onDLNAEvent);

            MCLogger.E("DeviceListCollection constract end");
        }

        /// <summary>
        /// Handles USB class device events. Removal-type actions drop the matching entry and may
        /// end the session if it was the playing device. "added" does not read the device from the
        /// event; it only schedules a full refresh, so entry data always comes from the storage
        /// query. Other action strings do nothing, and any exception is logged and swallowed.
        /// </summary>
        private void UsbDevice_UsbRegisterCb(object sender, UsbDeviceActionEventArgs e)
        {
            try {
                String action = (e as UsbDeviceActionEventArgs).Action;
                MCLogger.E("action: " + action);

                MCDeviceModel device = null;
                DeviceType devType = DeviceType.DEVICE_TYPE_NONE;
                bool currentPlayDevice = false;

                // The same args object is read as UsbDeviceEventArgs for the device data; a null
                // device ends handling with nothing changed.
                UsbDeviceData data = (e as UsbDeviceEventArgs).UsbDevice;
                if (data == null) {
                    MCLogger.E("null item");
                    return;
                }

                UsbClassE usbClassType = data.GetUsbClass();
                MCLogger.E(String.Format("usbClassType = {0}, device mount path = {1}", usbClassType, data.GetMountPath()));
                MCLogger.E("device path = " + data.GetDevicePath() + ", device id = " + data.GetDeviceId());
                MCLogger.E(String.Format("UserData: {0}, deviceName : {1}", e.UserData, data.GetDeviceName()));
                MCLogger.E(String.Format("GetAddress: {0}, deviceName : {1}, GetBus : {2}, GetModel : {3}",
                    data.GetAddress(), data.GetDeviceName(), data.GetBus(), data.GetModel()));
                MCLogger.E(String.Format("GetSerial: {0}, GetDiskType : {1}", data.GetSerial(), data.GetDiskType()));

                if (action == "removed" || action == "unmounted" || action == "blocked") {
                    //remove device from data list
                    MCLogger.E("device removed/umounted/blocked");

                    String mountPath = data.GetMountPath();
                    MCLogger.E("usbEvent deviceId: [" + mountPath + "]");

                    // USB storage is looked up by mount path, so an empty path cannot match
                    // anything. PTP devices are exempt because they are looked up by serial number
                    // below. Returning here also skips the UsbDeviceCount update at the end.
                    if (string.IsNullOrEmpty(mountPath) && usbClassType != UsbClassE.Ptp) {
                        MCLogger.E("null deviceId, return !!!");
                        return;
                    }

                    MCLogger.E("current mount path = [" + MCLaunchParamters.GetInstance().MountPath + "]");
                    // getPtpListFromCSF stores a camera with serial "X1" under Id "X1", so for PTP
                    // the lookup key switches from mount path to serial. Classes other than Ptp
                    // and Storage keep DEVICE_TYPE_NONE and the mount path key.
                    if (usbClassType == UsbClassE.Ptp) {
                        devType = DeviceType.DEVICE_TYPE_PTP;
                        MCLogger.E("This is PTP device, no id,  use serial NO: [" + data.GetSerial() + "]");
                        mountPath = data.GetSerial();
                    }
                    else if (usbClassType == UsbClassE.Storage) {
                        devType = DeviceType.DEVICE_TYPE_USB;
                        MCLogger.E("usb device");
                    }

                    MCLogger.E("device disconnect deviceId [" + mountPath + "]");

                    device = searchDevice(mountPath);
                    if (device != null) {
                        // usbCount counts only non-PTP entries; getUsbListFromCSF is the only
                        // place that raises it, so only those entries lower it here.
                        if (device.Type != DeviceType.DEVICE_TYPE_PTP) {
                            --(usbCount);
                        }
                        dataList.Remove(device);

                        MCLogger.E("trigger disconnect event");
                        // Handlers receive the model after it has left dataList, so GetDeviceList
                        // called from a handler no longer returns it.
                        disconnect?.Invoke(device);
                    }
                    else {
                        MCLogger.E("usbEvent device = null");
                    }

                    MCLogger.E($"devType : { devType}");
                    // A PTP device has no usable mount path, so the playing one is recognized by
                    // the bus and address saved at launch. Every PTP disconnect clears the
                    // thumbnail non-cache folder, whether or not that camera was playing.
                    if (devType == DeviceType.DEVICE_TYPE_PTP) {
                        int bus = data.GetBus();
                        int address = data.GetAddress();

                        MCLogger.E($"bus : {bus}, address: {address}");

                        if (bus == MCLaunchParamters.GetInstance().PtpBus && address == MCLaunchParamters.GetInstance().PtpAddress) {
                            MCLogger.E("same PTP bus & adress");
                            currentPlayDevice = true;
                        }

                        /*disconnect ptp device, remove PTP nonecache folder*/
                        MCLogger.E("PTP device disconnected, clear PTP nonecache");
                        MCThumbStorageUtil.RemoveThumbNoneCacheFolder();
                    }
                    else {
                        // A USB or unclassified device counts as the playing one only when its
                        // mount path equals the launch mount path exactly.
                        if (MCLaunchParamters.GetInstance().MountPath == mountPath) {
                            currentPlayDevice = true;
                        }
                    }

                    MCLogger.E($"... currentPlayDevice : {currentPlayDevice}");
                    if (currentPlayDevice) {
                        // For PTP the teardown is deferred 100 ms through exitTimer. An "added"
                        // event that arrives before it fires calls destroyExitTimer and cancels
                        // the teardown. The USB teardown below runs at once.
                        if (devType == DeviceType.DEVICE_TYPE_PTP) {
                            destroyExitTimer();
                            //sleep exit for maximun of 100ms to avoid blocking current process when showing to prompt
                            exitTimer = new Timer(100);
                            exitTimer.Tick += exitEvent;
                            exitTimer.Start();
                        }
                        else {
                            // Same sequence as exitEvent: release the player, move the status
                            // machine, then either exit or only clear IsContentBrowserExist.
                            MPMmplayerApi.GetInstance().ReleasePlayer();
                            MCStatusMachine.ChangeStatus(StatusMachine_Action.DISCONNECT_CURRENT_BROWSER_DEVICE);

                            if (MCGlobal.GetInstance().GetTerminateStatus()) {
                                MCLogger.E("... to exit mycontents");
                                MCGlobal.GetInstance().DeviceRemoveFlag = true;
                                if (MCAppStatus.GetInstance().IsContentBrowserExist) {
                                    MCLogger.E("content browser exist");
                                    // When termination is allowed, the open content view is hidden
                                    // and its pending thumbnail work and CSF connection are
                                    // stopped before the exit event fires.
                                    if (MCAppControl.mainView != null) {
                                        var contentView = MCAppControl.mainView.GetContentView();
                                        if (contentView != null && contentView.contentViewModel != null) {
                                            contentView.HideView();
                                            contentView.contentViewModel.CancelRequestFolderThumb();
                                            contentView.contentViewModel.CancelAllThumbnailRequest();

                                            MCLogger.E("disconnect CSF");
                                            contentView.contentViewModel.DisconnectCsf();
                                        }
                                    }
                                }

                                EventMediator.Trigger("ExitMycontentsProcess", null);
                            }
                            else {
                                MCLogger.E("onUsbDeviceEvent current browser USB, IsMusicPlayerAppExist is true need not terminate process");

                                MCAppStatus.GetInstance().IsContentBrowserExist = false;
                            }
                        }
                    }

                    /*update data to MCGlobal*/
                    MCGlobal.GetInstance().UsbDeviceCount = usbCount;
                }
                else if (action == "added") {
                    MCLogger.E(" device added ");
                    // A device that reappears within 100 ms of a PTP removal cancels the pending
                    // exit here.
                    destroyExitTimer();

                    // Each "added" event disposes any earlier timer and starts a new 300 ms one,
                    // which folds a burst of events into one refresh 300 ms after the last event.
                    // Events at 0, 100 and 250 ms give a single refresh at about 550 ms.
                    if (getAllUsbDeviceListTimer != null) {
                        MCLogger.E(" onUsbDeviceEvent  remove getAllUsbDeviceListTimer ");
                        getAllUsbDeviceListTimer.Stop();
                        getAllUsbDeviceListTimer.Dispose();
                        getAllUsbDeviceListTimer = null;
                    }

                    if (getAllUsbDeviceListTimer == null) {
                        MCLogger.E(" onUsbDeviceEvent  add getAllUsbDeviceListTimer ");
                        getAllUsbDeviceListTimer = new Timer(300);
                        getAllUsbDeviceListTimer.Tick += GetAllUsbDeviceListTimerTick;
                        getAllUsbDeviceListTimer.Start();
                    }
                }
            }
            catch (Exception ex) {
                MCLogger.E("usb device error: " + ex.Message);
            }
        }

        /// <summary>
        /// Stops, unhooks and disposes exitTimer, then nulls the field. A second call, or a call
        /// with no timer pending, does nothing.
        /// </summary>
        private void destroyExitTimer()
        {
            MCLogger.E("");
            if (exitTimer != null) {
                MCLogger.E("dispose exit timer");

                exitTimer.Stop();
                exitTimer.Tick -= exitEvent;
                exitTimer.Dispose();

                exitTimer = null;
            }
        }

        /// <summary>
        /// Tick handler for the 100 ms PTP exit timer. It disposes its own timer before doing
        /// anything else, so each scheduled exit runs its teardown only once.
        /// </summary>
        private bool exitEvent(object source, EventArgs e)
        {
            destroyExitTimer();
            // Same teardown as the immediate USB path in UsbDevice_UsbRegisterCb.
            MPMmplayerApi.GetInstance().ReleasePlayer();
            MCStatusMachine.ChangeStatus(StatusMachine_Action.DISCONNECT_CURRENT_BROWSER_DEVICE);

            if (MCGlobal.GetInstance().GetTerminateStatus()) {
                MCLogger.E("... to exit mycontents");
                MCGlobal.GetInstance().DeviceRemoveFlag = true;
                if (MCAppStatus.GetInstance().IsContentBrowserExist) {
                    MCLogger.E("content browser exist");
                    if (MCAppControl.mainView != null) {
                        var contentView = MCAppControl.mainView.GetContentView();
                        if (contentView != null && contentView.contentViewModel != null) {
                            contentView.HideView();
                            contentView.contentViewModel.CancelRequestFolderThumb();
                            contentView.contentViewModel.CancelAllThumbnailRequest();

                            MCLogger.E("disconnect CSF");
                            contentView.contentViewModel.DisconnectCsf();
                        }
                    }
                }

                EventMediator.Trigger("ExitMycontentsProcess", null);
            }
            else {
                MCLogger.E("onUsbDeviceEvent current browser USB, IsMusicPlayerAppExist is true need not terminate process");

                MCAppStatus.GetInstance().IsContentBrowserExist = false;
            }

            return true;
        }

        /// <summary>
        /// Subscribes to USB device events only while isDeviceEventReg is clear. Removing the
        /// handler before adding it keeps a single subscription even if the flag and the
        /// subscription got out of step. The DLNA callback is registered on every call with "DLNA",
        /// whatever the flag says.
        /// </summary>
        public void RegisterDeviceEvent(String deviceType)
        {
            MCLogger.E(" deviceType : " + deviceType);

            if (!isDeviceEventReg) {
                MCLogger.E("Register Device Event");

                UsbDevice.UsbRegisterCb -= UsbDevice_UsbRegisterCb;
                UsbDevice.UsbRegisterCb += UsbDevice_UsbRegisterCb;

                isDeviceEventReg = true;
            }

            // Compared exactly, so a different spelling or casing registers no DLNA callback.
            if (deviceType == "DLNA") {
                MCLogger.E("RegisterDlnaCallback");
                MCSealWrap.GetInstance().RegisterDlnaCallback(dlnaeventcb);
            }
        }

        /// <summary>
        /// Asks UsbDevice for the current storage-class devices instead of reading dataList, so the
        /// answer does not depend on a refresh having run. PTP cameras are not counted, and a null
        /// list means no USB.
        /// </summary>
        public bool CheckUSBExist()
        {
            MCLogger.E("");

            bool usbExists = false;

            List<UsbDeviceData> deviceData = UsbDevice.GetDeviceList(UsbClassE.Storage);
            if (deviceData != null) {
                int count = deviceData.Count;
                MCLogger.E($"usb list count : {count}");

                if (count > 0) {
                    usbExists = true;
                }
            }

            return usbExists;
        }

        /// <summary>
        /// Clears the flag so that a later RegisterDeviceEvent subscribes again; the DLNA side is
        /// torn down through UnsetDeviceEvent.
        /// </summary>
        public void UnRegisterDeviceEvent()
        {
            MCLogger.E("");

            isDeviceEventReg = false;

            UsbDevice.UsbRegisterCb -= UsbDevice_UsbRegisterCb;

            MCSealWrap.GetInstance().UnsetDeviceEvent();
        }

        /// <summary>
        /// Loads the device list later, on the UI thread. From here on, newly found devices also fire
        /// the connect event.
        /// </summary>
        public void GetAllDevice()
        {
            MCLogger.E("GetAllDevice");
            getAllUsbList();
            // getAllUsbList only queues its work, so dataList may still be empty when this
            // returns.
            MCLogger.E($"LaunchParamters.GetInstance().DeviceType: [{MCLaunchParamters.GetInstance().DeviceType}]");
        }

        /// <summary>
        /// Handlers are added with +=, so binding the same delegates twice makes each event reach
        /// them twice.
        /// </summary>
        public void BindCmd(DeviceConnect connect, DeviceDisConnect disconnect, DeviceUpdate update)
        {
            this.connect += connect;
            this.disconnect += disconnect;
            this.update += update;
        }

        /// <summary>
        /// Counts only USB storage entries in dataList; PTP cameras are left out.
        /// </summary>
        public int GetUsbCount()
        {
            return usbCount;
        }

        /// <summary>
        /// Only Detached is acted on. DLNA servers are not kept in dataList, so there is nothing to
        /// add on attach. The wrapper is disposed on every path past the null check.
        /// </summary>
        private void onDLNAEvent(IntPtr user_data, StorageEvent eventtype, ref StorageHandle storages) 
        {
            MCLogger.E($"onDLNAEvent eventtype = [{eventtype}]");

            StorageItem item = new StorageItem(storages);
            if (item == null) {
                MCLogger.E("item is null!");
                return;
            }

            if (eventtype == StorageEvent.Detached) {
                removeDLNADevice(item);
            }

            item.Dispose();
        }

        /// <summary>
        /// Acts only when the detached server is the one the browser was launched on, matched by
        /// DLNAId. Its name and icon are stored before the exit event fires. The device list is not
        /// touched.
        /// </summary>
        private void removeDLNADevice(StorageItem storage)
        {
            if (storage == null) {
                MCLogger.E(" deviceList is null, return");
                return;
            }

            String deviceId = storage.Id;

            if (deviceId.Equals(MCLaunchParamters.GetInstance().DLNAId)) {
                string name = MCLaunchParamters.GetInstance().DeviceName; 
                MCLogger.E("disconnected device name = [" + name + "]");
                //add disconnected DLNA device name to vconf
                writeDlnaDisconenctInfo(name);

                // Same status change and exit decision as the USB handlers, but without releasing
                // the player or cleaning up the content view.
                MCStatusMachine.ChangeStatus(StatusMachine_Action.DISCONNECT_CURRENT_BROWSER_DEVICE);
                if (MCGlobal.GetInstance().GetTerminateStatus()) {
                    MCGlobal.GetInstance().DeviceRemoveFlag = true;
					EventMediator.Trigger("ExitMycontentsProcess", null);
                }
                else {
                    MCLogger.E("current in browser DLNA, IsMusicPlayerAppExist is true need not terminate process");
                    MCAppStatus.GetInstance().IsContentBrowserExist = false;
                }
            }
        }

        /// <summary>
        /// Storage-event counterpart of UsbDevice_UsbRegisterCb with the same lookup and count
        /// rules. Storage class 1 marks a PTP device, the same value getPtpListFromCSF filters on.
        /// The player is not released, and a playing PTP device is torn down at once instead of
        /// through exitTimer.
        /// </summary>
        private void usbEvent(IntPtr user_data, StorageEvent eventtype, ref StorageHandle storages) 
        {
            StorageItem item = new StorageItem(storages);
            if (item == null) {
                MCLogger.E("item is null!");
                return;
            }

            MCDeviceModel device = null;
            DeviceType devType = DeviceType.DEVICE_TYPE_NONE;
            bool currentPlayDevice = false;

            StorageEvent eventType = eventtype;
            MCLogger.E($"usbEvent eventType: [{eventType}]");

            if (eventType == StorageEvent.Detached) {
                MCLogger.E(" usbEvent eventType=2 !!!!!!!!!!");

                // The mount path is the lookup key unless the class is 1. Unlike the UsbDevice
                // handler, an empty path is not rejected here; it simply finds no entry.
                String deviceId = item.MountPath;
                MCLogger.E("usbEvent deviceId: [" + deviceId + "]");

                int deviceClass = (int)item.Class;
                MCLogger.E($"usbEvent deviceClass: [{deviceClass}]");

                MCLogger.E("current mount path = [" + MCLaunchParamters.GetInstance().MountPath + "]");

                if (deviceClass == 1) {
                    devType = DeviceType.DEVICE_TYPE_PTP;
                    MCLogger.E("This is PTP device, no id,  use serial NO: [" + item.SerialNumber + "]");
                    deviceId = item.SerialNumber;
                }
                else {
                    MCLogger.E("usbEvent usb");
                }

                MCLogger.E("device disconnect deviceId [" + deviceId + "]");

                device = searchDevice(deviceId);
                if (device != null) {
                    if (device.Type != DeviceType.DEVICE_TYPE_PTP) {
                        --(usbCount);
                    }
                    dataList.Remove(device);

                    MCLogger.E("trigger disconnect event");
                    disconnect?.Invoke(device);
                }
                else {
                    MCLogger.E("usbEvent device = null");
                }

                if (devType == DeviceType.DEVICE_TYPE_PTP) {
                    int bus = item.Bus;
                    int address = item.Address;

                    if (bus == MCLaunchParamters.GetInstance().PtpBus && address == MCLaunchParamters.GetInstance().PtpAddress) {
                        MCLogger.E("usbEvent same PTP");
                        currentPlayDevice = true;
                    }

                    /*disconnect ptp device, remove PTP nonecache folder*/
                    MCLogger.E("PTP device disconnected, clear PTP nonecache");
                    MCThumbStorageUtil.RemoveThumbNoneCacheFolder();
                }
                else {
                    if (MCLaunchParamters.GetInstance().MountPath == deviceId) {
                        currentPlayDevice = true;
                    }
                }

                // Shorter teardown than the UsbDevice handler: there is no player release, no
                // content-view cleanup and no deferred exit.
                if (currentPlayDevice) {
                    MCStatusMachine.ChangeStatus(StatusMachine_Action.DISCONNECT_CURRENT_BROWSER_DEVICE);
                    if (MCGlobal.GetInstance().GetTerminateStatus()) {
                        MCGlobal.GetInstance().DeviceRemoveFlag = true;
						EventMediator.Trigger("ExitMycontentsProcess", null);
                    }
                    else {
                        MCLogger.E("onUsbDeviceEvent current browser USB, IsMusicPlayerAppExist is true need not terminate process");
                        MCAppStatus.GetInstance().IsContentBrowserExist = false;
                    }
                }

                /*update data to MCGlobal*/
                MCGlobal.GetInstance().UsbDeviceCount = usbCount;
            }
            else if (eventType == StorageEvent.Attached) {
                MCLogger.E(" onUsbDeviceEvent  eventType=1 ");

                // Same 300 ms debounce as the UsbDevice handler, but a pending PTP exit is not
                // cancelled here.
                if (getAllUsbDeviceListTimer != null) {
                    MCLogger.E(" onUsbDeviceEvent  remove getAllUsbDeviceListTimer ");
                    getAllUsbDeviceListTimer.Stop();
                    getAllUsbDeviceListTimer.Dispose();
                    getAllUsbDeviceListTimer = null;
                }

                if (getAllUsbDeviceListTimer == null) {
                    MCLogger.E(" onUsbDeviceEvent  add getAllUsbDeviceListTimer ");
                    getAllUsbDeviceListTimer = new Timer(300);
                    getAllUsbDeviceListTimer.Tick += GetAllUsbDeviceListTimerTick;
                    getAllUsbDeviceListTimer.Start();
                }
            }

            item.Dispose();
        }

        /// <summary>
        /// Refreshes PTP cameras first, then USB storage. Returning false stops the NUI timer after
        /// this tick, so each scheduled refresh runs once. The field keeps the stopped timer until
        /// the next attach disposes it.
        /// </summary>
        private bool GetAllUsbDeviceListTimerTick(object source, Timer.TickEventArgs e)
        {
            MCLogger.E("GetAllUsbDeviceListTimerTick time out");
            getPtpListFromCSF();
            getUsbListFromCSF();

            return false;
        }

        /// <summary>
        /// Writes the removed server's name and icon path to vconf memory keys.
        /// </summary>
        private void writeDlnaDisconenctInfo(string name)
        {
            MCLogger.E("dicconnected dlna device name: " + name);
            SetString(DB_MEMORY_REMOVED_DLNA_DEVICE, name);

            string deviceImg = MCLaunchParamters.GetInstance().DeviceImage;
            MCLogger.E("disconnected dlna deviceImage: " + deviceImg);

            // A null or empty icon writes an empty string, so an icon path left from an earlier
            // removal is overwritten.
            if (deviceImg != "" && deviceImg != null) {
                SetString(DB_MEMORY_REMOVED_DLNA_DEVICE_ICON_PATH, deviceImg);
            }
            else {
                SetString(DB_MEMORY_REMOVED_DLNA_DEVICE_ICON_PATH, "");
            }
        }

        /// <summary>
        /// Set before the task starts, so every device added from now on fires connect. Devices
        /// added before the first call are put in the list silently. The task runs on the UI
        /// thread, as the device events and the refresh timer do, so the list and the count are
        /// changed on one thread only and connect fires there.
        /// </summary>
        private void getAllUsbList()
        {
            notifyAddFlag = true;
            Task.Factory.StartNew(() =>
            {
                // PTP cameras are listed on the initial load only when the session was launched on
                // a PTP device; later attach refreshes query both kinds every time.
                if (MCLaunchParamters.GetInstance().DeviceType == DeviceType.DEVICE_TYPE_PTP) {
                    getPtpListFromCSF();
                }

                getUsbListFromCSF();
            }, CancellationToken.None, TaskCreationOptions.None, UITaskSchedulerService.Instance.GetUITaskScheduler());
        }

        /// <summary>
        /// Merges the storage query's PTP entries into dataList. Known serials are updated in place
        /// and reported through update. Unknown serials are appended with index 1 and reported
        /// through connect once notifyAddFlag is set. Entries whose class is not 1 are skipped, and
        /// usbCount is left unchanged.
        /// </summary>
        public void getPtpListFromCSF()
        {
            JsonObject resObj = MCSealWrap.GetInstance().GetPtpList();
            if (resObj == null) {
                MCLogger.E(" res is null, return");
                return;
            }

            MCLogger.E($" res: {resObj}");
            // The "count" field, not the array length, sets how many entries are read; a count of
            // 0 reads none but does not return early.
            int count = (int)resObj["count"];
            MCLogger.E($"ptp count: {count}");

            JsonArray devInfoArray = null;
            JsonObject devInfo = null;
            MCDeviceModel device;

            if (resObj[STORAGE_DEVICE] == null) {
                MCLogger.E("null device, return");
                return;
            }

            string devStr = "";
            devStr = resObj[STORAGE_DEVICE].ToString();
            MCLogger.E("devStr: " + devStr);

            // The devices node is serialized and parsed again into a standalone array, and each
            // entry is re-parsed the same way below.
            devInfoArray = JsonNode.Parse(devStr).AsArray();
            if (devInfoArray == null) {
                MCLogger.E(" deviceList is null, return");
                return;
            }

            for (int i = 0; i < count; ++i) {

                if (devInfoArray[i] == null) {
                    MCLogger.E($"null device {i}, continue");
                    continue;
                }

                devInfo = JsonNode.Parse(devInfoArray[i].ToString()).AsObject();
                if (devInfo == null) {
                    MCLogger.E($"null item {i}, continue");
                    continue;
                }

                if ((int)devInfo[STORAGE_CLASS] != 1) {
                    MCLogger.E("It is not PTP device ");
                    continue;
                }

                string name = (string)devInfo[STORAGE_NAME];
                String serialNum = (string)devInfo[STORAGE_SERIAL_NUMBER];

                // The Gear 360 flag is set to false on both the update and the add path.
                bool isGear360 = false;

                // Keyed by serial number, which the removal handlers also use to find PTP entries.
                string deviceId = serialNum;
                device = searchDevice(deviceId);
                if (device != null) {
                    MCLogger.I("device is not null");

                    // An existing entry keeps the sizes, mount path, bus and address it was added
                    // with; only the names, storage id, serial and flag are refreshed.
                    device.DisplayName = name;
                    device.StorageId = (string)devInfo[STORAGE_ID];
                    device.SerialNumber = serialNum;
                    device.Name = (string)devInfo[STORAGE_NAME];
                    device.IsGear360 = isGear360;
                    update?.Invoke(device);
                    MCLogger.I("device is not null end");
                }
                else {
                    MCLogger.I("device is null");

                    //convert to bytes
                    device = new MCDeviceModel(
                        1,                                     //index
                        name,                                   //displayName
                        (string)devInfo[STORAGE_MOUNT_PATH],   //releativeMountPath
                        (UInt64)MCUtility.GetInstance().longTryParse(devInfo[STORAGE_AVAILABLE_SIZE].ToString()),//storage_availablesize
                        (UInt64)MCUtility.GetInstance().longTryParse(devInfo[STORAGE_TOTAL_SIZE].ToString()),//storage_totalsize
                        serialNum,                             //serialNumber
                        (string)devInfo[STORAGE_ID],           //storageId
                        (string)devInfo[STORAGE_VENDOR],       //vendor
                        DeviceType.DEVICE_TYPE_PTP,            //devClass,
                        (int)devInfo[STORAGE_ADDRESS],         //address
                        (int)devInfo[STORAGE_BUS],             //bus
                        "",                                    //port
                        false                                  //isHddEmpty
                    );
                    device.IsGear360 = isGear360;
                    device.Id = deviceId;
                    device.Name = (string)devInfo[STORAGE_NAME];

                    dataList.Add(device);
                    if (notifyAddFlag) {
                        connect?.Invoke(device);
                    }
                }
            }
        }

        /// <summary>
        /// Merges USB storage entries into dataList, keyed by mount path. Unlike the PTP pass it
        /// returns at a count of 0, leaving UsbDeviceCount as it was. Entries missing from the
        /// result are not removed here; removal is left to the device events.
        /// </summary>
        public void getUsbListFromCSF()
        {
            JsonObject resObj = MCSealWrap.GetInstance().GetUSBList();
            if (resObj == null) {
                MCLogger.E("null result, return");
                return;
            }

            MCLogger.E($"result: {resObj}");
            int count = (int)resObj["count"];
            MCLogger.E($"count: {count}");

            if (count == 0) {
                MCLogger.E(" count = 0");
                return;
            }

            JsonArray deviceArray = null;
            JsonObject devInfo = null;
            MCDeviceModel device;

            if (resObj[STORAGE_DEVICE] == null) {
                MCLogger.E("null storage device,return");
                return;
            }

            string devStr = resObj[STORAGE_DEVICE].ToString();
            deviceArray = JsonNode.Parse(devStr).AsArray();

            MCLogger.E($" deviceitem array: [{deviceArray}]");

            if (deviceArray != null) {
                for (int i = 0; i < count; ++i) {

                    if (deviceArray[i] == null) {
                        MCLogger.E($"null device item {i}, continue");
                        continue;
                    }

                    devInfo = JsonNode.Parse(deviceArray[i].ToString()).AsObject();
                    MCLogger.E($"deviceitem {i}: {devInfo}");

                    if (devInfo == null) {
                        MCLogger.E("deviceitem == null");
                        continue;
                    }

                    //  filter quavilor contents channel device list which is T little version issue.
                    if ((int)devInfo[STORAGE_CLASS] == 0 && (devInfo[STORAGE_MOUNT_PATH] == null || devInfo[STORAGE_MOUNT_PATH].ToString() == "n/a")) {
                        MCLogger.E("New device deviceList.mountPath == null");
                        continue;
                    }

                    string name = (string)devInfo[STORAGE_NAME];
                    String serialNum = (string)devInfo[STORAGE_SERIAL_NUMBER];

                    //Check UHD Video Pack Flag
                    bool isUhdVideo = getUHDVideoPackFlag((string)devInfo[STORAGE_VENDOR], name);

                    // The mount path becomes the entry Id, which searchDevice and the removal
                    // handlers use to find USB entries.
                    string deviceId = (string)devInfo[STORAGE_MOUNT_PATH];
                    MCLogger.E($"{i}, displayName : {name}, id: {deviceId}");

                    //get Label Index of usb 
                    int index = getPartitionLabelIndex(name, serialNum, deviceId);
                    MCLogger.E("Same device partitionLabelIndex: " + index.ToString());
                    // Partitions that share a serial and raw name get distinct indexes, and only
                    // index 2 and above show in the display name. A stick named "Disk" with two
                    // partitions lists as "Disk" and "Disk(2)". Name keeps the raw value, which is
                    // what getPartitionLabelIndex compares.
                    if (index > 1) {
                        name = name + "(" + index.ToString() + ")";
                    }

                    device = searchDevice(deviceId);
                    // An update refreshes sizes, index and the UHD flag as well as the names;
                    // mount path, bus and address stay as first recorded.
                    if (device != null) {
                        MCLogger.E("update device");
                        device.DisplayName = name;
                        device.StorageId = (string)devInfo[STORAGE_ID];
                        device.Index = index;
                        device.SerialNumber = serialNum;
                        device.AvailableSize = MCUtility.GetInstance().longTryParse(devInfo[STORAGE_AVAILABLE_SIZE].ToString());
                        device.TotalSize = MCUtility.GetInstance().longTryParse(devInfo[STORAGE_TOTAL_SIZE].ToString());
                        device.Uhd = isUhdVideo;
                        device.Name = (string)devInfo[STORAGE_NAME];

                        update?.Invoke(device);
                    }
                    else {
                        MCLogger.E("add device");
                        // usbCount tracks the non-PTP entries in dataList, so it rises only when a
                        // new USB entry is appended.
                        ++(usbCount);

                        device = new MCDeviceModel(
                            index,                               //index
                            name,                                //displayName
                            (string)devInfo[STORAGE_MOUNT_PATH], //releativeMountPath
                            (UInt64)MCUtility.GetInstance().longTryParse(devInfo[STORAGE_AVAILABLE_SIZE].ToString()),
                            (UInt64)MCUtility.GetInstance().longTryParse(devInfo[STORAGE_TOTAL_SIZE].ToString()),
                            serialNum,                            //serialNumber
                            (string)devInfo[STORAGE_ID],          //storageId
                            (string)devInfo[STORAGE_VENDOR],      //vendor
                            DeviceType.DEVICE_TYPE_USB,           //devClass
                            (int)devInfo[STORAGE_ADDRESS],        //address
                            (int)devInfo[STORAGE_BUS],            //bus
                            "",                                   //port
                            false                                 //isHddEmpty
                        );

                        device.Id = deviceId;
                        device.Uhd = isUhdVideo;
                        device.Name = (string)devInfo[STORAGE_NAME];

                        dataList.Add(device);
                        if (notifyAddFlag) {
                            connect?.Invoke(device);
                        }
                        MCLogger.E("finish adding device");
                    }
                }

                //update to MCGlobal
                MCGlobal.GetInstance().UsbDeviceCount = usbCount;
            }
        }

        /// <summary>
        /// Exact, case-sensitive matches on three vendor and name pairs set the flag. Any other
        /// pair gives false, including a matching name with a different vendor.
        /// </summary>
        private bool getUHDVideoPackFlag(string vendor, string name)
        {
            //check UHD Flag for diffent vender
            bool uhd = false;

            MCLogger.E("getUHDVideoPackFlag");

            if (vendor.Equals("UHD Video Pack") && name.Equals("UHD Video Pack")
                || (vendor.Equals("Quavilor") && name.Equals("Quavilor STORY Station"))
                || (vendor.Equals("Quavilor") && name.Equals("UHD Video Pack"))) {
                uhd = true;
            }

            return uhd;
        }

        /// <summary>
        /// Finds the partition index for a mount path. Entries with the same serial and raw name
        /// count as partitions of one device. If one of them already has this Id, its index is
        /// reused. Otherwise the used indexes and the highest one (at least 1) go to getValidIndex.
        /// With partitions at indexes 1 and 3, the used list is [1,3], the max is 3 and the new
        /// partition gets 2.
        /// </summary>
        private int getPartitionLabelIndex(string name, string sn, string id)
        {
            List<int> usedIndexList = new List<int>();
            int MaxIndex = 1;
            int ValidIndex = 0;
            bool isSameDevice = false;
            MCDeviceModel device = null;

            MCLogger.E($"getPartitionLabelIndex name : [{name}], sn: [{sn}], id: [{id}]");

            for (int i = 0; i < dataList.Count; i++) {
                device = (MCDeviceModel)dataList[i];

                // Suffixed names live in DisplayName, so Name is the raw name here and is the same
                // across partitions.
                if (sn != device.SerialNumber || device.Name != name) {
                    continue;
                }

                if (device.Id == id) {
                    isSameDevice = true;
                    MCLogger.E("getPartitionLabelIndex find same device ");
                    break;
                }

                usedIndexList.Add(device.Index);

                if (MaxIndex < device.Index) {
                    MaxIndex = device.Index;
                }
            }

            // device still refers to the matched entry, because the loop broke on it.
            if (isSameDevice) {
                ValidIndex = device.Index;
            }
            else {
                ValidIndex = getValidIndex(usedIndexList, MaxIndex);
            }

            MCLogger.E($"getPartitionLabelIndex ValidIndex: [{ValidIndex}]");

            return ValidIndex;
        }

        /// <summary>
        /// Returns the lowest index from 1 to MaxIndex that is not in the used list, or MaxIndex +
        /// 1 when all are taken; an empty list gives 1. Used [1,2] with max 2 leaves IsValidState
        /// at NoValid after i = 2, so the result is 3. Used [2] gives 1 at once.
        /// </summary>
        private int getValidIndex(List<int> usedIndexVector, int MaxIndex)
        {
            int ValidIndex = 1;
            // Starts equal to Valid, so an empty list skips the loop and keeps ValidIndex at 1.
            int IsValidState = 1;

            if (usedIndexVector.Count > 0) {
                for (int i = 1; i <= MaxIndex; i++) {
                    IsValidState = Valid;
                    for (int j = 0; j < usedIndexVector.Count; j++) {
                        if (i == (int)usedIndexVector[j]) {
                            IsValidState = NoValid;
                            break;
                        }
                    }
                    if (IsValidState == Valid) {
                        ValidIndex = i;
                        break;
                    }
                }
            }

            // NoValid survives only when the loop reached MaxIndex without a free slot, because a
            // free slot breaks out with Valid.
            if (IsValidState == NoValid) {
                ValidIndex = MaxIndex + 1;
            }

            MCLogger.E($"ValidIndex: [{ValidIndex}]");

            return ValidIndex;
        }

        /// <summary>
        /// Finds an entry by Id, which is the mount path for USB storage and the serial number for
        /// PTP. Returns the first match, or null when none matches or the list is null.
        /// </summary>
        private MCDeviceModel searchDevice(String id)
        {
            MCLogger.E("searchDevice  id : [" + id + "]");

            if (dataList == null) {
                MCLogger.E("null datalist, return");
                return null;
            }

            int deviceCount = dataList.Count;
            MCLogger.E($"searchDevice  deviceCount : [{deviceCount}]");

            var findDev = dataList.Find(device => ((MCDeviceModel)device).Id == id);
            return (MCDeviceModel)findDev;
        }

        public MCDeviceModel getDeviceModel(String mountPath)
        {
            MCLogger.E("getDeviceModel mountPath = [" + mountPath + "]");
            // Matches on the model's MountPath rather than Id and returns the first hit, or null.
            var findDev = dataList.Find(device => ((MCDeviceModel)device).MountPath == mountPath);
            return (MCDeviceModel)findDev;
        }

        /// <summary>
        /// Builds a new list holding the entries with the given Type. Changing that list leaves
        /// dataList alone, but its elements are the same model objects.
        /// </summary>
        public List<Object> GetDeviceList(DeviceType type)
        {
            MCLogger.E($"GetDeviceList type: [{type}]");

            List<Object> list = new List<Object>();
            MCLogger.E($"GetDeviceList dataList.Count = [{dataList.Count}]");
            for (int i = 0; i < dataList.Count; ++i) {
                if (((MCDeviceModel)dataList[i]).Type == type) {
                    MCLogger.E("GetDeviceList find device");
                    list.Add((MCDeviceModel)dataList[i]);
                }
            }

            return list;
        }

        /// <summary>
        /// Asks MCSealWrap for the storage id of a mount path. A null or empty path, or an
        /// exception during the query, gives an empty string.
        /// </summary>
        public string GetStorageId(String mountPath)
        {
            string id = "";
            try {
                MCLogger.E(" mountPath: [" + mountPath + "]");
                if (string.IsNullOrEmpty(mountPath)) {
                    return id;
                }

                id = MCSealWrap.GetInstance().GetUsbStorageId(mountPath);
                MCLogger.E(" res: [" + id + "]");
            }
            catch (Exception ex) {
                MCLogger.E("get storage id error: " + ex.Message);
            }

            return id;
        }

        /// <summary>
        /// Scans the whole list without stopping, so when several entries share the mount path the
        /// last one's serial wins; no match gives an empty string.
        /// </summary>
        public String GetSerial(String mountPath)
        {
            MCLogger.E("mountPath = [" + mountPath + "]");

            String serial = "";
            for (int i = 0; i < dataList.Count; i++) {
                if (((MCDeviceModel)dataList[i]).MountPath == mountPath) {
                    serial = ((MCDeviceModel)dataList[i]).SerialNumber;
                }
            }

            MCLogger.E("return ...... sn = [" + serial + "]");
            return serial;
        }

        /// <summary>
        /// Writes the current browse source as a JSON string to the TwinTvLastSourceAddbox setting,
        /// only while the content browser exists; the launch device type picks the form. A USB
        /// launch with MountType "HRS" writes {"source_type":"hrs","uuid":&lt;storage
        /// id&gt;,"mount_path":&lt;mount path&gt;}. When no type matches, nothing is written and an
        /// empty value is logged.
        /// </summary>
        private void updateSourceFocusedDevice()
        {
            string device_id = "";
            string source_val = "";

            MCLogger.E("updateSourceFocusedDevice ");

            if (!MCAppStatus.GetInstance().IsContentBrowserExist) {
                MCLogger.E("updateSourceFocusedDevice mycontent is not exist return");
                return;
            }
            else if (MCCommonFunction.IsDLNADevice(MCLaunchParamters.GetInstance().DeviceType)
                || MCCommonFunction.IsSmartViewDevice(MCLaunchParamters.GetInstance().DeviceType)) {
                device_id = MCLaunchParamters.GetInstance().DLNAId;
                source_val = "{\"source_type\":\"dlna\",\"uuid\":\"" + device_id + "\"}";
                SystemSettings.SetValueString(SystemSettingsKey.TwinTvLastSourceAddbox, source_val);
            }
            else if (MCCommonFunction.IsUSBDevice(MCLaunchParamters.GetInstance().DeviceType)) {
                // The USB uuid comes from a fresh storage query by mount path, not from dataList,
                // so it is empty when that query fails.
                device_id = GetStorageId(MCLaunchParamters.GetInstance().MountPath);
                string mountPath = MCLaunchParamters.GetInstance().MountPath;
                if ("HRS" == MCLaunchParamters.GetInstance().MountType)
                    source_val = "{\"source_type\":\"hrs\",\"uuid\":\"" + device_id + "\",\"mount_path\":\"" + mountPath + "\"}";
                else
                    source_val = "{\"source_type\":\"usb\",\"uuid\":\"" + device_id + "\",\"mount_path\":\"" + mountPath + "\"}";
                SystemSettings.SetValueString(SystemSettingsKey.TwinTvLastSourceAddbox, source_val);
            }
            else if (MCCommonFunction.IsPTPDevice(MCLaunchParamters.GetInstance().DeviceType)) {
                // A PTP source needs the model for its bus and address. If no entry matches the
                // launch bus and address, the setting is left unchanged.
                MCDeviceModel device = getCurPtpDev();
                if (device == null) {
                    return;
                }
                device_id = device.SerialNumber;
                source_val = "{\"source_type\":\"ptp\",\"uuid\":\"" + device_id + "\",\"bus_number\":\"" + device.Bus + "\",\"address_number\":\"" + device.Address + "\"}";
                SystemSettings.SetValueString(SystemSettingsKey.TwinTvLastSourceAddbox, source_val);
            }

            MCLogger.E("updateSourceFocusedDevice source_value: [" + source_val + "]");
        }

        /// <summary>
        /// Returns the first entry whose address and bus equal the launch PtpAddress and PtpBus, or
        /// null. Elements that are not MCDeviceModel are skipped by the as cast.
        /// </summary>
        private MCDeviceModel getCurPtpDev()
        {
            MCDeviceModel dev;
            int curAdd = MCLaunchParamters.GetInstance().PtpAddress;
            int curBus = MCLaunchParamters.GetInstance().PtpBus;

            for (int i = 0; i < dataList.Count; ++i) {
                dev = dataList[i] as MCDeviceModel;
                if (dev != null) {
                    if (dev.Address == MCLaunchParamters.GetInstance().PtpAddress
                        && dev.Bus == MCLaunchParamters.GetInstance().PtpBus) {
                        return dev;
                    }
                }
            }

            MCLogger.E("getCurPtpDev, Can not find PTP device ");
            return null;
        }

        /// <summary>
        /// Handler for the "SetEdenSource" event hooked in the constructor; its argument is
        /// ignored.
        /// </summary>
        private void onUpdateSourceFocusedDevice(object o)
        {
            updateSourceFocusedDevice();
        }

        List<object> dataList;
        /// <summary>
        /// The pending refresh debounce timer, or the last one that fired; each attach event
        /// replaces it.
        /// </summary>
        Timer getAllUsbDeviceListTimer;
        /// <summary>
        /// JSON keys read from the storage query results.
        /// </summary>
        const string STORAGE_DEVICE = "storage_devices";
        const string STORAGE_NAME = "storage_name";
        const string STORAGE_ID = "storage_id";
        const String STORAGE_IP = "storage_ip";
        const String STORAGE_BQUAVILORDEV = "storage_bQuavilorDev";
        const string STORAGE_SERIAL_NUMBER = "storage_serialnumber";
        const string STORAGE_MOUNT_PATH = "storage_mountpath";
        const string STORAGE_MODEL_NAME = "storage_modelname";
        const string STORAGE_STITCH_ENGINE_VERSION = "storage_stitchengineversion";
        const string STORAGE_AVAILABLE_SIZE = "storage_availablesize";
        const string STORAGE_TOTAL_SIZE = "storage_totalsize";
        const string STORAGE_VENDOR = "storage_vendor";
        const string STORAGE_ADDRESS = "storage_address";
        const string STORAGE_BUS = "storage_bus";
        const string STORAGE_EVENT = "storage_event";
        const string STORAGE_CLASS = "storage_class";
        StoragesNotificationCB dlnaeventcb;
        /// <summary>
        /// Pending 100 ms PTP exit timer; null when no exit is scheduled.
        /// </summary>
        Timer exitTimer;

        private event DeviceConnect connect;
        private event DeviceDisConnect disconnect;
        private event DeviceUpdate update;

        /// <summary>
        /// Stays false until getAllUsbList runs; while false, merged devices enter the list without
        /// connect.
        /// </summary>
        bool notifyAddFlag = false;
        /// <summary>
        /// Number of USB storage entries in dataList, copied to MCGlobal.UsbDeviceCount after
        /// removals and non-empty merges.
        /// </summary>
        int usbCount = 0;
        bool isDeviceEventReg = false;

        /// <summary>
        /// State values for getValidIndex; its initial IsValidState of 1 equals Valid.
        /// </summary>
        int NoValid = 0, Valid = 1;
    }
}
