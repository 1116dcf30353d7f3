namespace Tizen.TV.Service.CoBA.BusinessData
{
    /// <summary>
    /// http://sqlite.org/pragma.html
    /// ExecutePragma GetPragma SetPragma
    /// </summary>
    internal interface IPragmaCommand
    {
        /// <summary>
        /// integrity_check
        /// </summary>
        bool IsIntegrityCheckOK();

        /// <summary>
        /// user_version
        /// </summary>
        int GetDBVersion();

        /// <summary>
        /// Returns true only if reading the version back gives newVersion.
        /// </summary>
        bool SetDBVersion(int newVersion);

        /// <summary>
        /// journal_mode
        /// </summary>
        string GetJournalMode();

        /// <summary>
        /// Returns false for modes outside the allowed set.
        /// </summary>
        bool SetJournalMode(string journalMode);

        /// <summary>
        /// synchronous
        /// </summary>
        int GetSynchronousMode();

        /// <summary>
        /// Returns true only if reading the mode back gives syncMode.
        /// </summary>
        bool SetSynchronousMode(int syncMode);
    }
}
