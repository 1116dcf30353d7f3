/*
 * Tile component for the Bluetooth device list with one BTDeviceListElementTile. Selecting it runs
 * the base selection handling and then opens the settings app on its keyboard-pairing page.
 */
using System.Text.Json;
using Tizen;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public class CompSettingBTDeviceListTile : Component
    {
        public static readonly string CLASS_ID = "s/setting.layer.bluetoothdevicelist";

        public CompSettingBTDeviceListTile(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {
            Log.Info(Globals.LOG_TAG, "CompSettingBTDeviceListTile");
            // The single tile element is also made the current element.
            Elements = new Element[] { new BTDeviceListElementTile(this) };
            CurrentElement = Elements[0];
        }

        public static Component Alloc(Component parent, string instanceId)
        {

            Log.Info(Globals.LOG_TAG, "CompSettingBTDeviceListTile Alloc");
            return new CompSettingBTDeviceListTile(parent, instanceId);
        }
		
		/// <summary>
		/// Base handling runs first, so the settings app launch happens after it returns.
		/// </summary>
		public override void OnSelected(Element element)
		{
			Log.Info(Globals.LOG_TAG, "OnSelected" + element.ToString());
			base.OnSelected(element);
			BTDeviceListCommon.LaunchSettingApp();
		}
    }
}
