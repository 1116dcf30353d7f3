extern alias btres;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    /// <summary>
    /// The Bluetooth-devices tile of the v1 entry: the BT resource logic (016, its own DLL, referenced under the alias
    /// btres because it repeats this DLL's resource class names) builds it.
    /// </summary>
    internal static class ResourceBTDeviceList
    {
        public static string Data()
        {
            return btres::Tizen.Tv.App.CoBA.Components.Setting.ResourceBTDeviceList.Data();
        }
    }
}
