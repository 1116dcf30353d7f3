using System.Threading;

namespace Com.Quavilor.TV.NotificationServiceApp
{
    /// <summary>
    /// Keeps the main loop's synchronization context, taken in OnCreate, so that work from timer threads
    /// (the exit timer) can be posted back onto the main loop.
    /// </summary>
    internal class MainContextHandler
    {
        private static readonly MainContextHandler instance = new MainContextHandler();
        private SynchronizationContext mainContext;

        public static MainContextHandler Instance => instance;

        /// <summary>Takes the calling thread's context (call it on the main loop).</summary>
        public void SetMainContext()
        {
            mainContext = SynchronizationContext.Current;
        }

        /// <summary>The main loop's context; null before SetMainContext or when the loop had none.</summary>
        public SynchronizationContext GetMainContext()
        {
            return mainContext;
        }
    }
}
