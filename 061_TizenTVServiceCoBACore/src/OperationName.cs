namespace Tizen.TV.Service.CoBA.Core
{
    /// <summary>
    /// Defines internal use of operation name.
    /// </summary>
    public class OperationName
    {
        /// <summary>
        /// Operation name for launching EPG.
        /// </summary>
        public const string EPG = "http://quavilor.com/tv/appcontrol/operation/epg";
        /// <summary>
        /// Operation name for launching Channel list.
        /// </summary>
        public const string CHANNEL_LIST = "http://quavilor.com/tv/appcontrol/operation/channel-list";
    }
}
