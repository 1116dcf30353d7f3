namespace Tizen.TV.System.SysEvent
{
    /// <summary>
    /// Waits for the system's or the session's message bus to be ready, for services that start
    /// early in boot.
    /// </summary>
    public static class SysEvent
    {
        /// <summary>The message buses, under each name callers use.</summary>
        public enum BusType
        {
            System = 0,
            SYSTEM = System,
            SYSTEM_BUS = System,
            Session = 1,
            SESSION = Session,
            SESSION_BUS = Session,
        }

        /// <summary>
        /// Blocks until the bus is ready or the timeout (milliseconds) passes; 1 when ready (as every
        /// caller reads it), else 0 or the native error.
        /// </summary>
        public static int WaitDbusReady(BusType busType, uint timeout = 10000)
        {
            return Interop.SysEvent.WaitForDbusReady((int)busType, timeout);
        }
    }
}
