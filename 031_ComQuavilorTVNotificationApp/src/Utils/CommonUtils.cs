using Tizen.NUI;
using Tizen.TV.FLUX;

namespace Com.Quavilor.TV.NotificationApp.Utils
{
    /// <summary>Key helpers of the banner's buttons.</summary>
    public static class CommonUtils
    {
        /// <summary>The key name as a vertical control reads it (page keys count as Up/Down).</summary>
        public static string KeyPressedNameInVerticalDirection(this Key key) => TVKeyExtension.KeyPressedNameInVerticalDirection(key);
    }
}
