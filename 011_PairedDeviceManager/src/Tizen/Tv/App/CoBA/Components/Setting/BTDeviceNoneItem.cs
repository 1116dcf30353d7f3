/*
 * Provides the placeholder settings row shown when no Bluetooth device is paired; selecting it
 * records the selection and opens the Bluetooth settings app.
 */
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.BPI;
using static Tizen.TV.Service.CoBA.Core.CommonMenuItem;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public sealed class BTDeviceNoneItem : CommonMenuItem
    {
        Element parent;

        public BTDeviceNoneItem(Element parent, bool enable)
        {
            this.parent = parent;
            // Fixed ID lets the parent list find and replace this placeholder.
            this.ID = "NO_DEVICE_PAIRED";
            // Always enabled, whatever enable argument is passed.
            this.Enable = true;
        }

        public override void Update()
        {
            Log.Info(Globals.LOG_TAG, "None_item update");
            this.Title = ResourceSettingHelper.Text("TV_SID_QUICK_CDNOV_ALL_BLUETOOTH_DEVICES");
        }

        public override void OnSelected()
        {
            Log.Info(Globals.LOG_TAG, "onSelect in NO_PARED_DEVICE");
            base.OnSelected();
            // The selection is reported before the settings app is launched.
            KPIManager.SendMenuSelect(this, parent);
            BTDeviceListCommon.LaunchSettingApp();
        }
    }
}
