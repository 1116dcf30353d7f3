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
    }
}
