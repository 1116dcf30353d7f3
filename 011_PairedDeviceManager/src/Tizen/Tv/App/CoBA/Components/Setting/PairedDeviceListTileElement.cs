/*
 * Builds a tile's UI JSON on each Update from live Bluetooth data rather than from stored fields:
 * the name, icon and connected flag come from BTUtil by MAC address. The extension block selects
 * one of three looks: loading while this device is the connecting one and still disconnected,
 * selected when it is connected, and plain otherwise.
 */
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using System.Text.Json;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
	internal sealed class PairedDeviceListTileElement : Element
	{
		public string deviceName;
		public string btAddr;
		public readonly PairedDeviceManager.DeviceType deviceType;
		public string provider;
		public bool isLoading;
		private string title;
		private string state;
		private int keyBlockTime;
		

		/// <summary>
		/// Stores neither device nor json; Update reads every value the tile shows.
		/// </summary>
		public PairedDeviceListTileElement(Entity parent, string device, string json = null) : base(parent)
        {
			Log.Info(Globals.LOG_TAG, "Parent ID: %s1" + parent.ID);
			
		}


		public override void Update()
		{
			// The parent's ID is the component ID built by the list cache, so its second part is
			// the device's MAC address.
			Component.SeperateComponentID(this.Parent.ID, out string id, out string macaddr);
			this.title = BTUtil.GetDeviceName(macaddr);
			var deviceIcon = BTUtil.DeviceIconType(macaddr);
			var connectingDevice = BTUtil.GetConnectingDeviceName();
			this.state = BTUtil.GetDeviceState(macaddr) ? Globals.Connected : Globals.Disconnected;
			keyBlockTime = Globals.keyBlock23;
			
			Log.Info(Globals.LOG_TAG, "State is" + state);
			Log.Info(Globals.LOG_TAG, "connectingdevice is" + connectingDevice);


			JObject json = new JObject
			{
				{ "title", this.title },
				{ "type", "SecondDepthIcon" },
				{ "focused_icon", deviceIcon },
				{ "unfocused_icon", deviceIcon },
				{ "is_disabled", false },
				{ "menu_state", state}
			};


			// For example, after a disconnected device named Speaker is selected, its tile gets
			// is_loading true with select_loading_time 23 until the connecting name is cleared or
			// the device reports connected.
			if (title == connectingDevice && state == Globals.Disconnected)
			{
				FSLogger.Error("[TILE] Set loading true");
				var uiData = new JObject
				{
					{ "is_selected", false },
					{ "stay_second_depth", true },
					{ "is_disabled", false },
					{ "is_loading", true },
					{ "select_loading_time", this.keyBlockTime }
				};
				this.title = json.ToString();
				json.Add("extension", uiData);
			}
			else if (state == Globals.Connected)
			{
				FSLogger.Error("[TILE] Set loading true");
				var uiData = new JObject
				{
					{ "is_selected", true },
					{ "stay_second_depth", true },
					{ "is_disabled", false },
					{ "is_loading", false }
				};
				this.title = json.ToString();
				json.Add("extension", uiData);
			}
			else
			{
				var uiData = new JObject
				{
					{ "is_selected", false },
					{ "stay_second_depth", true },
					{ "is_disabled", false },
					{ "is_loading", false }
				};
				json.Add("extension", uiData);
			}

			this.UIJson = json.ToString();

			Log.Info(Globals.LOG_TAG, "Km JSON send is" + this.UIJson);
		}
	}
}
