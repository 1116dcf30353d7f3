/*
 * Builds the JSON preview entry for the Bluetooth device list setting and looks up its localized
 * messages. Data fills a ResourcePreview, whose constructor already sets the type and background
 * icons. It sets the loading time according to ResourceCommon.IsMenuOn and serializes the object
 * with Newtonsoft.Json. Text maps each TextType to string IDs through ResourceSettingHelper.Text,
 * which throws when an ID resolves to nothing.
 */
using Tizen.Tv.App.CoBA.Components.Setting;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Components.Setting{
	public sealed class ResourceBTDeviceList{
		public enum TextType{
			BLUETOOTH_DEVICES_SID, 
			ALL_BLUETOOTH_DEVICES_SID, 
			MAX_AUDIO_DEVICES_CONNECTED, 
			UNABLE_TO_CONNECT, 
			CONNECTION_FAIL, 
			// The names the BT-devices component (011) uses for these texts.
			MAX_DEVICE_WARNING = MAX_AUDIO_DEVICES_CONNECTED,
			/// <summary>
			/// Aliases share the integer value of their target, so Text needs no case of its own
			/// for them; this one yields the max-devices message.
			/// </summary>
			BTD_MENU_TO_CONNECT_BT_DEVICE = MAX_AUDIO_DEVICES_CONNECTED,
			BTD_CONNECTION_FAILED = CONNECTION_FAIL,
			TV_POP_UNABLETOCON_SETTINGS_OTHERBLUETOOTH_DEVICES_TIMEOUT = UNABLE_TO_CONNECT,
		}

		public static string Data()
		{
			ResourcePreview data = new ResourcePreview();

			// The loading time is 20 when the menu is shown and 0 otherwise.
			if(ResourceCommon.IsMenuOn()){
				data.select_loading_time = 20;
			}
			else{
				data.select_loading_time = 0;
			}
			
			data.deeplink = true;
			data.subtitle = data.subtitle = ResourceSettingHelper.Text("COM_SID_BLUETOOTHD_CDNOV_BLUETOOTH_DEVICES_UPPER");
			data.focused_icon = ResourceSettingHelper.BASE_PATH + "Eden QuickSetting/160_bt_connection.json";
			data.unfocused_icon = ResourceSettingHelper.BASE_PATH + "Eden QuickSetting/160_bt_connection.json";

			data.extension.second_depth_title = ResourceSettingHelper.Text("COM_SID_BLUETOOTHD_CDMAY_BLUETOOTH_DEVICES");

			FSLogger.Info("EEEEEEEEEEEEEEEEEEEE " + data.focused_icon);

			return Newtonsoft.Json.JsonConvert.SerializeObject(data);
		}

		public static string Text(TextType type){
			switch(type){
				case TextType.BLUETOOTH_DEVICES_SID:
					return ResourceSettingHelper.Text("COM_SID_BLUETOOTHD_CDNOV_BLUETOOTH_DEVICES_UPPER");
				case TextType.MAX_AUDIO_DEVICES_CONNECTED:
					// The two texts are joined directly, with no separator between them.
					return ResourceSettingHelper.Text("TV_SID_PAIRING_CCNOV_UNABLE_TO_CONNECT") + ResourceSettingHelper.Text("TV_SID_QUICK_CDNOV_THE_MAXIMUM_NUMBER_OF_BLUETOOTH_DEVICES_2_ARE_ALREADY_CONNECTED");
				case TextType.UNABLE_TO_CONNECT:
					return ResourceSettingHelper.Text("TV_SID_PAIRING_CCNOV_UNABLE_TO_CONNECT");					
				case TextType.CONNECTION_FAIL:
					return ResourceSettingHelper.Text("TV_SID_HEALTHMDE_MIX_CDJUL_CANNOT_CONNECT_TO_CHECK_IF_THE_DEVICE_IS_ON");
				case TextType.ALL_BLUETOOTH_DEVICES_SID:
					return ResourceSettingHelper.Text("TV_SID_QUICK_CDNOV_ALL_BLUETOOTH_DEVICES");
				// Reached only by values outside the declared members, such as an integer cast to
				// TextType; callers get an empty string.
				default:
					FSLogger.DebugC("Wrong type !!! : %s1", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, FSLogger.GetEnumName(type));
					return "";
			}
		}
	}
}
