/*
 * Element of the Bluetooth device list whose UI JSON is reloaded from ResourceBTDeviceList on
 * every Update.
 */
using System.Text.Json;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Tizen;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    internal class BTDeviceListElementCo : Element
    {
        public bool flagDim { get; }

        public BTDeviceListElementCo(Component parent, bool enable, bool IsWifi = false) : base(parent, null)
        {
            // flagDim is the inverse of enable and is fixed at construction.
            flagDim = !enable;
        }

        public virtual void UpdateElement()
        {

        }

        public override void Update()
        {
            UIJson = ResourceBTDeviceList.Data();
            Log.Info(Globals.LOG_TAG, "[BT]KM json " + UIJson.ToString());
        }
    }
}
