using System;

namespace Tizen.TV.Android.Utils
{
    /// <summary>
    /// Sends custom actions to the companion OS's active media session.
    /// </summary>
    internal class MediaSessionManager
    {
        /// <summary>
        /// Sends a custom action with its extras (JSON text, may be empty) to the active media session.
        /// </summary>
        public static int SendCustomAction(string action, string extras)
        {
            if (string.IsNullOrEmpty(action))
            {
                throw new ArgumentException("Invalid parameter");
            }
            return global::Interop.ChannelManager.SendCustomAction(action, extras);
        }
    }
}
