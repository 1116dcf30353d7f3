/*
 * Handles the selection of a paired Bluetooth device and follows its connection result, through
 * one shared Instance used by every tile. StartUpdation copies the device's fields and calls
 * UpdateDevice, which disconnects a connected device or, for an unconnected audio device, checks
 * for a free audio slot before connecting and marking it Connecting. The result arrives later in
 * ConnStateChangeCB, which the list cache subscribes for each device; it sets state, clears the
 * connecting name, may show a toast and refreshes the list. The fields hold the last selected
 * device, and the callback reads deviceType and deviceName from them.
 */
using System;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.BPI;
using PairedDeviceManager;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public class PairedDeviceInfo
    {
		public string deviceName;
		public string state;//can be : Connected, Disconnected, Connecting
		public int keyBlockTime;
		public string btAddr;
		public PairedDeviceManager.PairedDevice deviceObj;
		public PairedDeviceManager.DeviceType deviceType;
		public string deviceImage;
		public string provider;
		private BTDeviceListElement objPar;

		public static readonly string CLASS_ID = "s/setting.layer.PairedDeviceListTile";
		public static PairedDeviceInfo Instance = new PairedDeviceInfo();

		/// <summary>
		/// Refreshes the whole device list through CompSettingBTDeviceList, not just this device's
		/// tile.
		/// </summary>
		private void ResetState()
		{
			Log.Info (Globals.LOG_TAG, "ResetConnectingState Start");
			CompSettingBTDeviceList.GetInstance().UpdateAll();
			Log.Info (Globals.LOG_TAG, "ResetConnectingState End");
		}

		/// <summary>
		/// Picks the action from state and deviceType.MajorType. A connected device of either type
		/// is disconnected, and the callback does the refresh. An unconnected HID device is only
		/// logged. An unconnected audio device goes through the availability check before Connect.
		/// </summary>
		private void UpdateDevice()
        {
			Log.Info(Globals.LOG_TAG, "Selected->" + deviceName + " [" + btAddr + "]" + ", state: " + state);
			if (this.state == "Connecting")
			{
				//NOTE: when device IS connecting, no function (pairing/connecting/unpairing) should be called locally
				Log.Info (Globals.LOG_TAG, "State connecting Please wait[should not be a case after keyBlock]");
				ResetState();
			}
			else if (deviceType.MajorType == MajorType.HID)// device is HID
			{
				Log.Info (Globals.LOG_TAG, "HID case");
				//through CB.. remove from list only if connection succeeds

				if (this.state == Globals.Connected)//if HID and connected
				{
					Log.Info (Globals.LOG_TAG, "HID disconnecting");
					deviceObj.Disconnect ();
					Log.Info (Globals.LOG_TAG, "Will be removed from CB");
				}
				else
				{
					Log.Info(Globals.LOG_TAG, "ERROR : HID connect not supported... [shouldn't be a case] ######");
				}
			}
			else // device is Audio device
			{
				Log.Info(Globals.LOG_TAG, "AUDIO case");

				if (this.state == Globals.Connected)// If connected, try to disconnect
				{
					deviceObj.Disconnect();
				}
				else
				{
					//NOTE: want to connect
					//need to check if audio connections are available or not
					var checker = new AudioConnectionAvailableChecker();
					// CheckConnectionAvaialble reports that no audio slot is free by throwing, and
					// any exception here is treated that way: the toast is shown and Connect is
					// not called.
					try
					{
						checker.CheckConnectionAvaialble();
					}
					catch
					{
						Log.Info(Globals.LOG_TAG, "Max Audio devices connected!");
						string popupText = ResourceBTDeviceList.Text(ResourceBTDeviceList.TextType.BTD_MENU_TO_CONNECT_BT_DEVICE);
						this.ShowToastPopup(popupText);

						Log.Info(Globals.LOG_TAG, "Changing state to " + this.state);
						// The connecting name set in StartUpdation is cleared before the refresh, so
						// the tile does not show loading.
						BTUtil.ReSetConnectingDeviceName();
						this.ResetState();
						return;
					}
					
					Log.Info (Globals.LOG_TAG, "Connecting the device...");
					// A failed Connect call is only logged. The state still becomes Connecting and
					// the list refreshes, so the tile's final state depends on ConnStateChangeCB.
					try {
						deviceObj.Connect();
					}
					catch(Exception e)
                    {
						Log.Info(Globals.LOG_TAG, "connect exception : " + e);
					}
					
					keyBlockTime = Globals.keyBlock23;
					this.state = Globals.Connecting;
					Log.Info (Globals.LOG_TAG, "Keyblock : " + keyBlockTime.ToString());
					this.ResetState();

					// The name is cleared only after the refresh. During that refresh, a
					// disconnected tile whose title matches the name set in StartUpdation still
					// builds is_loading true.
					BTUtil.ReSetConnectingDeviceName();
				}
			}
		}

		/// <summary>
		/// Called from a tile's OnSelected. The state comes only from IsConnected, so here it is
		/// Connected or Disconnected, never Connecting.
		/// </summary>
		public void StartUpdation(PairedDeviceManager.PairedDevice device)
		{
			this.deviceObj = device;
			this.state = device.IsConnected ? Globals.Connected : Globals.Disconnected;
			this.keyBlockTime = Globals.keyBlock23;
			this.deviceType = device.DeviceType;
			this.btAddr = device.Address;
			this.deviceName = device.Name;
			this.provider = device.Provider;
			// Only a device that is about to be connected is recorded as the connecting device.
			// Tile elements compare that name with their titles to decide whether to show loading.
			if (this.state == Globals.Disconnected)
				{
					Log.Info (Globals.LOG_TAG, "Object disconnected hai ***********************************");
					Log.Info (Globals.LOG_TAG, "Object disconnected hai device name" + this.deviceName);
					BTUtil.SetConnectingDeviceName(this.deviceName);
				}
			this.UpdateDevice();
		}

		/// <summary>
		/// Unsubscribes from deviceObj, the device last passed to StartUpdation, which may differ
		/// from the devices passed to RegisterLocalConnectionCB. deviceObj is null until
		/// StartUpdation has run.
		/// </summary>
		public void DeRegisterLocalConnectionCB()
		{
			Log.Info(Globals.LOG_TAG, "RegisterUpdateHandler start");
			deviceObj.ConnectionStateChangeEvent -= ConnStateChangeCB;
			Log.Info(Globals.LOG_TAG, "RegisterUpdateHandler end");
		}

		public void RegisterLocalConnectionCB(PairedDeviceManager.PairedDevice obj)
		{
			Log.Info(Globals.LOG_TAG, "RegisterUpdateHandler start");
			obj.ConnectionStateChangeEvent += ConnStateChangeCB;
			Log.Info(Globals.LOG_TAG, "RegisterUpdateHandler end");
		}

		

		public void ShowToastPopup(string Message)
		{
			Log.Info(Globals.LOG_TAG, "Popup text: " + Message);

			try
			{
				if (!Globals.isCobaOpen)
				{
					Log.Info(Globals.LOG_TAG, "Coba is closed, cannot show popup");
					return;
				}

				ToastPopup popup = new ToastPopup(Message
								, ToastPopup.Type.Default, ToastPopup.Position.Bottom, Globals.ToastTimeOut);

				popup.Show();
			}
			catch (Exception e)
			{
				Log.Info(Globals.LOG_TAG, $"unable to show popup [{e}] ");
			}
		}

		/// <summary>
		/// Handles a device's connection result. When an HID device disconnects, the connecting
		/// name is cleared and the list refreshes without changing state; any other disconnect sets
		/// Disconnected. A connect with a nonzero Result counts as a failure: the state becomes
		/// Disconnected, the name is cleared and a failure toast names the device. Result 0 sets
		/// Connected.
		/// </summary>
		private void ConnStateChangeCB(Object sender, ConnectionStateChangedEventArgs DevArg)
		{
			keyBlockTime = Globals.keyBlock23;	
			if(!DevArg.IsConnected)
			{
				Log.Info(Globals.LOG_TAG, "\n============ Disconnected CB received ============");
				if (deviceType.MajorType == MajorType.HID)
				{
					Log.Info(Globals.LOG_TAG, "HID disconnected success, remove if in 'Menu'");
					BTUtil.ReSetConnectingDeviceName();
					this.ResetState();
					return;
				}
				state = Globals.Disconnected;
			}
			else
			{
				Log.Info(Globals.LOG_TAG, "\n============ Connected CB received ============");
				Log.Info(Globals.LOG_TAG, "Device : " + DevArg.Address);
				Log.Info(Globals.LOG_TAG, "Result : " + DevArg.Result);
				if (DevArg.Result != 0)
				{
					Log.Info(Globals.LOG_TAG, "Connection failed, Try again ###");
					state = Globals.Disconnected;
					BTUtil.ReSetConnectingDeviceName();

					string popupText = ResourceBTDeviceList.Text(ResourceBTDeviceList.TextType.BTD_CONNECTION_FAILED);
					this.ShowToastPopup (popupText.Replace("{0}", deviceName));
				}
				else
				{
					this.state = Globals.Connected;
					if (deviceType.MajorType == MajorType.HID)
						{
								Log.Info(Globals.LOG_TAG, "HID connected");
								try
								{
									BTUtil.ReSetConnectingDeviceName();
								}
								catch (Exception e)
								{
									Log.Info(Globals.LOG_TAG, "Add to list error:" + e);
								}
						}
				}

			}
			// from  Connecting to Disconnected/Connected
			Log.Info(Globals.LOG_TAG, "CB UPDATE");
			this.ResetState();
		}

	}
}
