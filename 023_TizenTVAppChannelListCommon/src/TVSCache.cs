namespace Tizen.TV.App.ChannelList.Common
{
    // Cache for values that are not expected to change between activity's life cycle.
    // In order for TVSCache to work well,
    // ChannelListState, SortPanelState, and ChannelEditState must be able to listen to below events.
    // - SIGNAL_ATSC3_INSECURE_FLAG_CHANGED
    // - Satellite installation: when channel installation is done, etc.
    // - change tvmode: atenna, digital, analog, all.
    public class TVSCache
    {
        private static bool? isLockEnabled;
        private static bool? isATSC3CertificateSupported;

        public static void Invalidate()
        {
            Logger.Debug();
            // Clearing both fields makes the next read of each property ask TVSUtil again, so
            // callers must invalidate after any event that can change lock or certificate support.
            isLockEnabled = null;
            isATSC3CertificateSupported = null;
        }

        public static bool IsLockEnabled
        {
            get
            {
                if (isLockEnabled == null)
                {
                    Logger.Debug($"need to get isLockEnabled");
                    // Queried once and then served from the static field until Invalidate is
                    // called. Lock support is checked against the all-channels category only.
                    isLockEnabled = TVSUtil.IsSupport(Feature.Lock, Category.CategoryAll);
                    Logger.Debug($"isLockEnabled={isLockEnabled}");
                }
                // The field is non-null here because the branch above always assigns it.
                return (bool)isLockEnabled == true;
            }
        }

        public static bool IsATSC3CertificateSupported
        {
            get
            {
                if (isATSC3CertificateSupported == null)
                {
                    Logger.Debug($"need to get isATSC3CertificateSupported");
                    // Cached the same way as isLockEnabled, so a change reported by the broadcast
                    // service is only seen after Invalidate.
                    isATSC3CertificateSupported = TVSUtil.IsATSC3CertificateSupported();
                    Logger.Debug($"isATSC3CertificateSupported={isATSC3CertificateSupported}");
                }
                return (bool)isATSC3CertificateSupported == true;
            }
        }
    }
}
