/*
 * Builds one settings-menu row for a paired Bluetooth device and keeps its look in step with the
 * device's connection state. The constructor copies device details, picks an icon by device minor
 * type and subscribes to the device's connection event. Update and the callbacks write the row's
 * look into TitleImage as a JSON string with the icon, the state and the key-block time. Selecting
 * the row disconnects a connected device or starts an audio connection. The connection callback
 * later settles the final state. HID rows are removed from or added to the parent list as they
 * disconnect or connect.
 */
using System;
using Newtonsoft.Json.Linq;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.UIFW.UIConfig;
using static Tizen.TV.Service.CoBA.Core.CommonMenuItem;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    sealed public class BTDeviceMenuItem : CommonMenuItem
    {
        /* Variable declarations begin */
        public Element parent;

        /// <summary>
        /// Parent cast to BTDeviceListElement, used to add or remove this row by its ID when an HID
        /// device connects or disconnects.
        /// </summary>
        private BTDeviceListElement objPar;
        public string deviceName;

        /// <summary>
        /// Holds one of Globals.Connected, Disconnected or Connecting, and is written into
        /// TitleImage as menu_state.
        /// </summary>
        public string state;

        /// <summary>
        /// Written into TitleImage as select_loading_time; the maximum-audio-device path in
        /// OnSelected writes 0 there instead.
        /// </summary>
        public int keyBlockTime;

        public string btAddr;
        public PairedDeviceManager.PairedDevice deviceObj;
        /// <summary>
        /// Set only in the constructor; MajorType picks the HID or audio path, MinorType picks the
        /// icon.
        /// </summary>
        public readonly PairedDeviceManager.DeviceType deviceType;
        public string deviceImage;
        /// <summary>
        /// May be empty at first; GetSoundBarIcon fills it from the settings API when needed.
        /// </summary>
        public string provider;
        /* variable declarations end */

        /* Function declarations start */
        public string getDeviceIcon(PairedDeviceManager.DeviceType DevType)
        {
            // Unmatched minor types fall through to the keyboard icon.
            switch (DevType.MinorType)
            {
                case PairedDeviceManager.MinorType.GALAXY_BUDS:
                    return GetBudsIcon();
                case PairedDeviceManager.MinorType.QUAVILOR_SOUNDBAR:
                    return GetSoundBarIcon();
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

        internal string GetSoundBarIcon()
        {
            // Starts as the generic soundbar type, so any exception below still gives the plain
            // soundbar icon.
            PairedDeviceManager.SoundBarType SbType = PairedDeviceManager.SoundBarType.QUAVILOR_SOUNDBAR;
            try
            {
                // The provider is fetched by reference only when the device gave none, and is kept
                // for later calls.
                if (string.IsNullOrEmpty(provider))
                {
                    PairedDeviceManager.BtSettingsApiWrapper.GetSettingsDeviceInfo(btAddr, ref provider);
                }
                PairedDeviceManager.DeviceTypeChecker MyChecker = new PairedDeviceManager.DeviceTypeChecker();
                SbType = MyChecker.GetSoundBarType(provider);
                Log.Info(Globals.LOG_TAG, $"Provider [{provider}], SBType [{SbType}]");
            }
            catch (Exception E)
            {
                Log.Info(Globals.LOG_TAG, "Error getting soundbar type :" + E);
            }
            // Soundbar types that are not listed here map to the generic soundbar icon.
            switch (SbType)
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
                    return ResourceUtility.GetCommonResourcePath("i_icon_device_m_soundbar");
            }
        }
        internal string GetBudsIcon()
        {
            try
            {
                byte[] DevID = null;
                // Fills DevID by reference; if it stays null, the Length access throws and the
                // catch returns the default buds icon.
                PairedDeviceManager.BtManufacturerData.ReadDeviceIdFromManufactureData(btAddr, ref DevID);
                for (int i = 0; i < DevID.Length; i++)
                {
                    InternalLog.Info(Globals.LOG_TAG, string.Format("Budes device ID 0x{0:X2}", DevID[i]));
                }
                // Reversing on a little-endian host makes ToInt16 read the bytes as big-endian:
                // the two-byte ID {0x01, 0x4D} becomes {0x4D, 0x01} and gives 0x014D.
                if (BitConverter.IsLittleEndian) Array.Reverse(DevID);
                // Throws if fewer than two bytes are present, which lands in the catch.
                Int16 ModelID = BitConverter.ToInt16(DevID, 0);
                InternalLog.Info(Globals.LOG_TAG, $"Galaxy Bud Id {ModelID}");
                // IDs from 0x101 to 0x14C give the buds icon, and 0x14D to 0x1FF give the buds3
                // icon; 0x014D (333) gives buds3.
                if ((ModelID >= 0x101) && (ModelID <= 0x14c))
                {
                    InternalLog.Info(Globals.LOG_TAG, "Galaxy Buds 2 ");
                    return ResourceUtility.GetCommonResourcePath("i_icon_device_m_buds");
                }
                else if ((ModelID >= 0x14d) && (ModelID <= 0X1FF))
                {
                    InternalLog.Info(Globals.LOG_TAG, "Galaxy Buds 3 ");
                    return ResourceUtility.GetCommonResourcePath("i_icon_device_m_buds3");
                }
            }
            catch (Exception E)
            {
                InternalLog.Error(Globals.LOG_TAG, "Exception happened " + E.Message);
            }
            //default
            InternalLog.Info(Globals.LOG_TAG, "Exit IsGalaxyBuds");
            // Reached for IDs outside both ranges and after any exception.
            return ResourceUtility.GetCommonResourcePath("i_icon_device_m_buds");
        }
        public BTDeviceMenuItem(Element myParent, PairedDeviceManager.PairedDevice device)
        {
            Log.Info(Globals.LOG_TAG, "MenuItem Constructor : " + device.Name);
            // With a null parent, no field is set and no event is subscribed, so unregister and
            // the callbacks would find deviceObj null.
            if (myParent == null)
            {
                Log.Info(Globals.LOG_TAG, "Parent NULL");
                return;
            }
            deviceObj = device;
            parent = myParent;
            objPar = (BTDeviceListElement)parent;
            state = device.IsConnected ? Globals.Connected : Globals.Disconnected;
            keyBlockTime = Globals.keyBlock23;
            deviceType = device.DeviceType;
            btAddr = device.Address;
            deviceName = device.Name;
            provider = device.Provider;
            // Also the key passed to AddToList and RemoveFromList on the parent.
            this.ID = "BT_" + btAddr.ToString(); // USe to sort the List
            // Icon is chosen once here; later state changes only rebuild the JSON around it.
            deviceImage = getDeviceIcon(deviceType);
            // The subscription holds this item through the device object until unregister removes
            // it.
            deviceObj.ConnectionStateChangeEvent += this.ConnStateChangeCB;
        }

        /// <summary>
        /// Detaches the handler added in the constructor; call it before dropping the row so stale
        /// rows get no more callbacks.
        /// </summary>
        public void unregister()
        {
            Log.Info(Globals.LOG_TAG, "unregister: " + deviceName);
            deviceObj.ConnectionStateChangeEvent -= this.ConnStateChangeCB;
        }
        /// <summary>
        /// Rebuilds the title and the TitleImage JSON from the current fields; a JSON failure is
        /// logged and leaves the old TitleImage.
        /// </summary>
        public override void Update()
        {
            Log.Info(Globals.LOG_TAG, "Item Update...");
            this.Title = deviceName;
            Log.Info(Globals.LOG_TAG, $"Keyblock timer [{keyBlockTime}] State [{state}] - {deviceName}");
            try
            {
                JObject jsonObj = new JObject();
                jsonObj.Add("focused_icon", deviceImage);
                jsonObj.Add("menu_state", state);
                jsonObj.Add("select_loading_time", keyBlockTime);
                this.TitleImage = jsonObj.ToString();
            }
            catch (Exception Ex)
            {
                Log.Info(Globals.LOG_TAG, "Not able to set TitleImage" + Ex);
            }
        }

        private void ConnStateChangeCB(object sender, PairedDeviceManager.ConnectionStateChangedEventArgs DevArg)
        {
            // Each callback resets the key-block time before the new state is written out.
            keyBlockTime = Globals.keyBlock23;

            if (DevArg.IsConnected == false)
            {//Disconnect
                Log.Info(Globals.LOG_TAG, "\n============ Disconnected CB received ============");
                // An HID row is removed from the parent list and returns at once, with no refresh
                // of its own.
                if (deviceType.MajorType == PairedDeviceManager.MajorType.HID)
                {
                    Log.Info(Globals.LOG_TAG, "HID disconnected success, remove if in 'Menu'");
                    objPar.RemoveFromList(this.ID);
                    return;
                }
                else
                {
                    state = (Globals.Disconnected);
                }
            }
            else
            {//Connect
                Log.Info(Globals.LOG_TAG, "\n============ Connected CB received ============");
                Log.Info(Globals.LOG_TAG, "Device : " + DevArg.Address);
                Log.Info(Globals.LOG_TAG, "Result : " + DevArg.Result.ToString());

                // Nonzero Result counts as a failed connect: the row goes back to Disconnected and
                // a toast shows the message with {0} replaced by the device name.
                if (DevArg.Result != 0)
                {//Failure
                    Log.Info(Globals.LOG_TAG, "Connection failed, Try again ###");
                    state = (Globals.Disconnected); //Move the cursor back to Connect after time out
                    string TimeoutText = ResourceBTDeviceList.Text(ResourceBTDeviceList.TextType.TV_POP_UNABLETOCON_SETTINGS_OTHERBLUETOOTH_DEVICES_TIMEOUT);
                    ShowToastPopup(TimeoutText.Replace("{0}", deviceName));
                }
                else
                {
                    state = (Globals.Connected);

                    // HID rows are added back to the parent list on a successful connect; an add
                    // failure is only logged.
                    if (deviceType.MajorType == PairedDeviceManager.MajorType.HID)
                    {
                        //add Paired_item in 'Menu'
                        Log.Info(Globals.LOG_TAG, "HID connected");
                        try
                        {
                            objPar.AddToList(this.ID);
                        }
                        catch (Exception E)
                        {
                            Log.Info(Globals.LOG_TAG, "Add to list error:" + E);
                        }
                    }
                }
            }

            // Writes the new state, then refreshes this row and the parent so the list shows it.
            JObject jsonObj = new JObject();
            jsonObj.Add("focused_icon", deviceImage);
            jsonObj.Add("menu_state", state);
            jsonObj.Add("select_loading_time", keyBlockTime);
            Log.Info(Globals.LOG_TAG, "Changing state to " + state);
            this.TitleImage = jsonObj.ToString();
            Update();
            parent.Update();
            Log.Info(Globals.LOG_TAG, "============\n\n");
        }
        public void ShowToastPopup(string Message)
        {
            Log.Info(Globals.LOG_TAG, "Popup text: " + Message);
            try
            {
                // Toasts are skipped while the menu app is closed; any popup error is logged, not
                // thrown.
                if (Globals.isCobaOpen == false)
                {
                    Log.Info(Globals.LOG_TAG, "Coba is closed, cannot show popup");
                    return;
                }
                ToastPopup toast = new ToastPopup(Message, ToastPopup.Type.NORMAL, ToastPopup.Position.BOTTOM, Globals.ToastTimeOut);
                toast.Show();
            }
            catch (Exception e)
            {
                Log.Info(Globals.LOG_TAG, $"unable to show popup [{e}] ");
            }
        }
        public override void OnSelected()
        {
            base.OnSelected();
            Log.Info(Globals.LOG_TAG, "Selected->" + deviceName + " [" + btAddr + "], state: " + state);
            // Compares against the literal "Connecting" and ignores selection while a connect is
            // pending.
            if (state == "Connecting")
            { //Should not come here after keyblock! Just in case..
                Log.Info(Globals.LOG_TAG, "State connecting Please wait[should not be a case after keyBlock]");
                return;
            }
            else if (deviceType.MajorType == PairedDeviceManager.MajorType.HID)
            {
                Log.Info(Globals.LOG_TAG, "HID case");
                // Selecting a connected HID device disconnects it, and the disconnect callback
                // then removes the row; a disconnected HID row does nothing.
                if (state == Globals.Connected)
                {
                    Log.Info(Globals.LOG_TAG, "HID disconnecting");
                    deviceObj.Disconnect();
                    Log.Info(Globals.LOG_TAG, "Will be removed from CB");
                }
                else
                {
                    Log.Info(Globals.LOG_TAG, "ERROR : HID connect not supported... [shouldn't be a case] ######");
                    return;
                }
            }
            else //Audio case
            {
                Log.Info(Globals.LOG_TAG, "AUDIO case");
                if (state == Globals.Connected)
                {
                    deviceObj.Disconnect();
                }
                else
                {
                    PairedDeviceManager.AudioConnectionAvailableChecker AudioConMngr = new PairedDeviceManager.AudioConnectionAvailableChecker();
                    try
                    {
                        // Throws when no further audio connection is allowed; the bare catch
                        // treats any exception as the maximum-devices case.
                        AudioConMngr.CheckConnectionAvaialble();
                    }
                    catch
                    {
                        Log.Info(Globals.LOG_TAG, "Max Audio devices connected!");
                        string text = ResourceBTDeviceList.Text(ResourceBTDeviceList.TextType.MAX_DEVICE_WARNING);
                        ShowToastPopup(text);
                        JObject titleImageJson = new JObject();
                        titleImageJson.Add("focused_icon", deviceImage);
                        titleImageJson.Add("menu_state", state);
                        // Keeps the current state but sets select_loading_time to 0, so the row is
                        // not held in a key-block wait for a connect that never started.
                        titleImageJson.Add("select_loading_time", 0);
                        Log.Info(Globals.LOG_TAG, "Changing state to " + state);
                        this.TitleImage = titleImageJson.ToString();
                        parent.Update();
                        return;
                    }

                    Log.Info(Globals.LOG_TAG, "Connecting the device...");
                    try
                    {
                        // A connect exception is only logged; the row still moves to Connecting
                        // and waits for the callback to settle the state.
                        deviceObj.Connect();
                    }
                    catch (Exception E)
                    {
                        Log.Info(Globals.LOG_TAG, "connect exception : " + E);
                    }
                    keyBlockTime = Globals.keyBlock23;
                    state = Globals.Connecting;
                    JObject jsonObj = new JObject();
                    jsonObj.Add("focused_icon", deviceImage);
                    jsonObj.Add("menu_state", state);
                    jsonObj.Add("select_loading_time", keyBlockTime);
                    this.TitleImage = jsonObj.ToString();
                    Log.Info(Globals.LOG_TAG, "Keyblock : " + keyBlockTime.ToString());
                    Update();
                    parent.Update();
                    // Sent only after a connect attempt, not for disconnects or refused connects.
                    KPIManager.SendMenuSelect(this, parent);
                }
            }
        }
    }
}
