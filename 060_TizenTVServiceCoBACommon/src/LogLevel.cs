namespace Tizen.TV.Service.CoBA.Common
{
    /// <summary>
    /// Numeric order is not severity order: ERR is 1, below WRN at 2 and INF at 3.
    /// </summary>
    public enum LogLevel
    {
        DBG = 0,
        ERR,
        WRN,
        INF,
        CKT,
        EXCEPTION,
        /// <summary>The name callers use for CKT.</summary>
        CHECK = CKT
    }
}
