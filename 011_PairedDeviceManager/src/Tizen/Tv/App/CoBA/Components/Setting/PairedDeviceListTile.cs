/*
 * One list entry for a paired device. It looks up the device from its instanceId and shows it
 * through a single PairedDeviceListTileElement. On selection it hands the device to the shared
 * PairedDeviceInfo, which connects or disconnects it.
 */
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Core;
namespace Tizen.Tv.App.CoBA.Components.Setting
{
	public class PairedDeviceListTile : Component
    {
		public static readonly string CLASS_ID = "s/setting.layer.PairedDeviceListTile";
		public PairedDeviceManager.PairedDevice deviceObj;
		private string title;
		public PairedDeviceListTile(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
		{
			Log.Info(Globals.LOG_TAG, "PairedDeviceListTile Create SavedAP Tile" + instanceId);
			Elements = new Element[]
			{
				new PairedDeviceListTileElement(this, instanceId)
			};
			CurrentElement = Elements[0];

			this.title = instanceId;
			deviceObj = BTUtil.GetPairedDevice(this.title);
		}

		public static Component Alloc(Component parent, string instanceId)
		{
			Log.Info(Globals.LOG_TAG, "PairedDeviceListTile Alloc" + instanceId);
			return new PairedDeviceListTile(parent, instanceId);
		}
		public override void OnSelected(Element element)
		{
			Log.Info(Globals.LOG_TAG, "SavedAP OnSelected, instance " + InstanceID + " element" + element.UIJson);
			base.OnSelected(element);
			// Runs after the base selection handling. The connect or disconnect and the later list
			// refresh go through PairedDeviceInfo.Instance.
			PairedDeviceInfo.Instance.StartUpdation(this.deviceObj);
		}
	}
}
