/*
 * Supplies list items for the Bluetooth device list by delegating to
 * BTDeviceListCommon.GetLayerDetails.
 */
using Tizen.Applications.Notifications;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.UIFW.UIConfig;
namespace Tizen.Tv.App.CoBA.Components.Setting
{

    public class CompSettingBluetoothCache : ComponentCache
    {
        /// <summary>
        /// Both the return value and the items come straight from GetLayerDetails.
        /// </summary>
        public override bool GetItems(out string[] items)
        {
            Tizen.Log.Info(Globals.LOG_TAG, $"GetItems Start");
            return BTDeviceListCommon.GetLayerDetails(out items);
        }
    }
}
