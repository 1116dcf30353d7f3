/*
 * Defines the Bluetooth device list layer component and the cache that supplies its child items.
 */
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public class CompSettingBluetoothDeviceListLayerCache : ComponentCache
    {
        public override bool GetItems(out string[] items)
        {
			// The layer always yields exactly one child, the device list tile's class ID.
			items = new string[]{ CompSettingBTDeviceListTile.CLASS_ID };
           return true;
        }
    }
    public class CompSettingBluetoothDeviceListLayer : Component
    {
        public static readonly string CLASS_ID = "s/setting.layer.bluetoothdevicelistlayer";


        public CompSettingBluetoothDeviceListLayer(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {
            Log.Info(Globals.LOG_TAG, "CompSettingBluetoothDeviceListLayer ...");

            // The layer holds one CommonLayerElement, which is also made the current element.
            Elements = new Element[] { new CommonLayerElement(this) };
            CurrentElement = Elements[0];

            // The control object links this layer to its cache, which is where the child tile ID
            // comes from.
            m_control = new ComponentControl(this, new CompSettingBluetoothDeviceListLayerCache());
        }

        /// <summary>
        /// Allocator that Factory registers under CLASS_ID.
        /// </summary>
        public static Component Alloc(Component parent, string instanceId)
        {
            Log.Info(Globals.LOG_TAG, "CompSettingBluetoothDeviceListLayer Alloc ...");
            return new CompSettingBluetoothDeviceListLayer(parent, instanceId);
        }        
    }
}
