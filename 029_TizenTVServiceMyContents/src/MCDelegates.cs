/*
 * Declares the delegate signatures used for cache removal, data-ready notices, device connect,
 * disconnect and update events, and focus changes in the device list and the grid view.
 */
namespace Tizen.TV.Service.MyContents
{
    public delegate void CacheRemoveCallback(string key);

    public delegate void DataReadyDelegate(object eventType);

    public delegate void DeviceConnect(MCDeviceModel device);

    public delegate void DeviceDisConnect(MCDeviceModel device);

    public delegate void DeviceListFocusChange(int group, int index, object view);

    public delegate void DeviceUpdate(MCDeviceModel device);

    public delegate void GridViewFocusChange(int fromGroum, int fromIndex, int group, int index);
}
