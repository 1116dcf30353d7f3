// Stand-in additions for the platform package manager (Tizen.Applications.PackageManager) that CoBA Core
// (061 ComponentInstaller) calls: the request-callback form of Uninstall and its PackageEventType.
namespace Tizen.Applications
{
    public enum PackageEventType
    {
        Install = 0,
        Uninstall,
        Update,
        Move,
        ClearData,
    }

    public static partial class PackageManager
    {
        /// <summary>Progress of one install or uninstall request.</summary>
        public delegate void RequestEventCallback(string type, string packageId, PackageEventType eventType, PackageEventState eventState, int progress);

        /// <summary>Uninstall (see Uninstall(string)); the callback hears Started then Completed, or nothing when the package is not installed.</summary>
        public static bool Uninstall(string packageId, RequestEventCallback eventCallback)
        {
            Package package = PackageList.Find(packageId);
            string type = package?.PackageType.ToString().ToLowerInvariant();
            if (!Uninstall(packageId))
            {
                return false;
            }
            HostLoop.Deliver(() =>
            {
                eventCallback?.Invoke(type, packageId, PackageEventType.Uninstall, PackageEventState.Started, 0);
                eventCallback?.Invoke(type, packageId, PackageEventType.Uninstall, PackageEventState.Completed, 100);
            });
            return true;
        }
    }
}
