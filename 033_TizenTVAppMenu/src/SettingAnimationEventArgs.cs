namespace Tizen.TV.App.Menu
{
    /// <summary>
    /// Animation Event Args
    /// </summary>
    public class SettingAnimationEventArgs : global::System.EventArgs { 

        /// <summary>
        /// status of force stop.
        /// </summary>
        public bool isForceStop;
    }

    /// <summary>
    /// Animation Info Data
    /// </summary>

    internal class AnimationInfo
    {
        /// <summary>
        /// current depth
        /// </summary>
        public int currentDepth = -1;

        /// <summary>
        /// next depth
        /// </summary>
        public int nextDepth = -1;

        /// <summary>
        /// destroy old page after animation
        /// </summary>
        public bool destroyOldPage;

        /// <summary>
        /// the old Page
        /// </summary>
        public SettingViewPluginPageBase oldPage;

        /// <summary>
        /// the new Page
        /// </summary>
        public SettingViewPluginPageBase newPage;
    }
}
