namespace Tizen.TV.App.ChannelList.Common
{
    /// <summary>The high-contrast accessibility setting: its state and an event when it changes.</summary>
    public class HighContrast
    {
        private const string Key = "db/menu/system/accessibility/highcontrast";

        public static bool IsHighContrast
        {
            get
            {
                return Tizen.TV.System.Vconf.GetBool(Key, out bool value) == 0 && value;
            }
        }

        private Tizen.TV.System.Vconf.VconfCallBack callback;

        /// <summary>From now on a change of the setting sends Event.HIGH_CONTRAST with the new state.</summary>
        public void RegisterEvent()
        {
            if (callback == null)
            {
                callback = (node, userData) => EventManager.Instance.SendEvent(Event.HIGH_CONTRAST, IsHighContrast);
                Tizen.TV.System.Vconf.NotifyKeyChanged(Key, callback, global::System.IntPtr.Zero);
            }
        }

        public void UnregisterEvent()
        {
            if (callback != null)
            {
                Tizen.TV.System.Vconf.IgnoreKeyChanged(Key, callback);
                callback = null;
            }
        }
    }

}
