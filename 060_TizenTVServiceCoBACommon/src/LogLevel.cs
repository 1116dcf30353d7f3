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
        /// <summary>The name CheckCallstack uses for the level whose messages become the develop-mode
        /// "DOTNET_EXCEPTION" overlay: exceptions (not the CKT time checks, which every start logs).</summary>
        CHECK = EXCEPTION
    }
}
