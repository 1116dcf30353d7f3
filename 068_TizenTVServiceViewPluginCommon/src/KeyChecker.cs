using Tizen.TV.Service.CoBA.BPI;

namespace Tizen.TV.Service.ViewPlugin.Common
{
    /// <summary>The remote control the user last pressed a key on (set by the home app, sent with OnSelected).</summary>
    public partial class KeyChecker
    {
        private static readonly KeyChecker instance = new KeyChecker();

        private KeyChecker() { }

        public static KeyChecker GetInstance() => instance;

        public RemoteType LastInputRemoteType { get; set; }

        private int keysDown;

        /// <summary>The window saw a key go down (true) or up (false).</summary>
        public void OnKey(bool down)
        {
            keysDown = down ? keysDown + 1 : global::System.Math.Max(0, keysDown - 1);
        }

        /// <summary>True while a key that went down has not come up yet (its events are still arriving).</summary>
        public bool CheckNotArrivedKeyEvent()
        {
            return keysDown > 0;
        }
    }
}
