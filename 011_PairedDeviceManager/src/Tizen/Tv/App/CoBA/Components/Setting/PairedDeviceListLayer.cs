/*
 * Supplies the paired device list. The cache turns each paired Bluetooth address into a tile
 * component ID and subscribes the shared PairedDeviceInfo to that device's connection changes. The
 * layer connects that cache to its ComponentControl and uses a single CommonLayerElement.
 */
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Core;

using System.Collections.Generic;
using System.Linq;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    //      Paired Devices List cache
    public class PairedDeviceListLayerCache : ComponentCache
    {
        /// <summary>
        /// Builds one ID for each address from PairedDeviceListTile.CLASS_ID and the address, and
        /// the tile element later splits its parent ID to get the address back. With no paired
        /// devices it returns an empty array and still returns true.
        /// </summary>
        public override bool GetItems(out string[] items)
        {
			Log.Info(Globals.LOG_TAG, "PairedDeviceListLayerCache ... GetItems");

			List<string> instanceIds = new List<string>();
			List<string> btAddress = BTUtil.GetPairedBtAddress ();
			
			PairedDeviceManager.PairedDevice obj;
			
			for(int i=0;i< btAddress.Count;i++)
			{
				obj = BTUtil.GetPairedDevice(btAddress[i]);
				
				Log.Info(Globals.LOG_TAG, "PairedDeviceListLayer");
				PairedDeviceInfo.Instance.RegisterLocalConnectionCB(obj);
				instanceIds.Add(Component.ComponentID(PairedDeviceListTile.CLASS_ID, btAddress[i]));
			}
			items = instanceIds.ToArray();
            return true;
        }
    }

    //=====================================================================================
    //      Paired Devices List Layer
    //=====================================================================================
    public class PairedDeviceListLayer : Component
    {
        public static readonly string CLASS_ID = "s/setting.layer.PairedDeviceListLayer";

        public PairedDeviceListLayer(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {
			Log.Info(Globals.LOG_TAG, "PairedDeviceListLayer");

			Elements = new Element[]
            {
                new CommonLayerElement(this)
            };
            CurrentElement = Elements[0];

            // The control reads its child tile IDs from this cache.
            m_control = new ComponentControl(this, new PairedDeviceListLayerCache());
        }

        public static Component Alloc(Component parent, string instanceId)
        {
			Log.Info(Globals.LOG_TAG, "PairedDeviceListLayer Alloc ...");

			return new PairedDeviceListLayer(parent, instanceId);
        }
	}
}
