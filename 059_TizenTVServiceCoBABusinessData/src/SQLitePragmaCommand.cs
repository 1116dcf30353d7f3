using System;
using System.IO;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.CoBA.BusinessData
{
    internal class SQLitePragmaCommand : IPragmaCommand
    {
        private static readonly string[] AllowedJournalModes = { "delete", "truncate", "persist", "memory", "wal", "off" };

        /// <summary>
        /// True only when the header check passes and integrity_check returns exactly "ok". Any
        /// other report, including a list of problems, gives false.
        /// </summary>
        public bool IsIntegrityCheckOK()
        {
            string intCheckResult = null;
            if (CheckDBHeader() == true)
            {
                intCheckResult = ControlDBPragma.ExecutePragmaCommand<string>("PRAGMA integrity_check");
                if (string.IsNullOrEmpty(intCheckResult))
                {
                    FSLogger.ErrorC("[Exception] Failed integrity_check");
                    return false;
                }

                return intCheckResult.Equals("ok");
            }

            return false;
        }

        /// <summary>
        /// Returns false for files under 16 bytes or with a header that does not match.
        /// File.OpenRead throws if the file is missing, and that exception is not caught here.
        /// </summary>
        private static bool CheckDBHeader()
        {
            FSLogger.ErrorC("[Start] : %s1", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, CCDB.PATH);
            byte[] buffer = new byte[16];
            using (FileStream inFile = File.OpenRead(CCDB.PATH))
            {
                long dbLength = inFile.Length;
                // check db size
                if (dbLength < 16)
                {
                    FSLogger.ErrorC("db len < 16");
                    return false;
                }

                // read db header
                inFile.Read(buffer, 0, 16);

                // check db header
                if (IsDBHeader(buffer) == true)
                {
                    FSLogger.ErrorC("DB valid header");
                    return true;
                }
            }

            FSLogger.ErrorC("[END] : %s1", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, CCDB.PATH);
            return false;
        }

        /// <summary>
        /// Check is valid db or not
        /// </summary>
        /// <param name="buf">byte array stored db header</param>
        /// <returns>true : db header is valid</returns>
        private static bool IsDBHeader(byte[] buf)
        {
            // Compares the bytes against the letters of the SQLite header text. Byte 6 and bytes
            // 13 to 15 are not checked.
            return (buf[0] == 'S') &&
                   (buf[1] == 'Q') &&
                   (buf[2] == 'L') &&
                   (buf[3] == 'i') &&
                   (buf[4] == 't') &&
                   (buf[5] == 'e') &&
                   (buf[7] == 'f') &&
                   (buf[8] == 'o') &&
                   (buf[9] == 'r') &&
                   (buf[10] == 'm') &&
                   (buf[11] == 'a') &&
                   (buf[12] == 't');
        }

        public int GetDBVersion()
        {
            // A user_version of 0 means it was never set, and is reported as version 1. For
            // example, a new database reads as 1, so SetDBVersion(0) reads back 1 and returns
            // false.
            int dbVersion = ControlDBPragma.ExecutePragmaCommand<int>("pragma user_version");
            FSLogger.ErrorC("version: %d1", dbVersion);

            // If don't set(default) user_version, then user_version = 0. In this case, return old db version.
            return dbVersion == 0 ? 1 : dbVersion;
        }

        public bool SetDBVersion(int newVersion)
        {
            string pragmaCommand = $"pragma user_version={newVersion}";
            int returnNewVersion = ControlDBPragma.ExecutePragmaCommand<int>(pragmaCommand);

            int resultNewVersion = GetDBVersion();
            if (newVersion == resultNewVersion)
            {
                return true;
            }

            FSLogger.ErrorC("[Exception] Failed to set new db version(%d1): {%d2} != {%d3}", returnNewVersion, newVersion, resultNewVersion);
            FSLogger.Exception(new Exception("Failed to set new db version"));
            return false;
        }

        public string GetJournalMode()
        {
            return ControlDBPragma.ExecutePragmaCommand<string>("pragma journal_mode");
        }

        public bool SetJournalMode(string journalMode)
        {
            if (!Array.Exists(AllowedJournalModes, mode => string.Equals(mode, journalMode, StringComparison.OrdinalIgnoreCase)))
            {
                FSLogger.ErrorC("[Exception] Invalid journal mode: %s1", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, journalMode);
                return false;
            }

            string pragmaCommand = "pragma journal_mode=" + journalMode;
            // SQLite answers a journal_mode assignment with the mode now in effect, so that reply
            // is compared with the request.
            string returnJournalMode = ControlDBPragma.ExecutePragmaCommand<string>(pragmaCommand);

            if (returnJournalMode.Equals(journalMode))
            {
                return true;
            }

            FSLogger.ErrorC("[Exception] Failed to set new journal mode: %s1", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, journalMode);
            FSLogger.Exception(new Exception("Failed to set new journal mode"));
            return false;
        }

        public int GetSynchronousMode()
        {
            return ControlDBPragma.ExecutePragmaCommand<int>("pragma synchronous");
        }

        public bool SetSynchronousMode(int syncMode)
        {
            string pragmaCommand = $"pragma synchronous={syncMode}";
            int returnSynchronous = ControlDBPragma.ExecutePragmaCommand<int>(pragmaCommand);

            // As with the version, synchronous is re-read and compared, and the value the set
            // command returns is only logged.
            int resultSyncMode = GetSynchronousMode();
            if (syncMode == resultSyncMode)
            {
                return true;
            }

            FSLogger.ErrorC("[Exception] Failed to set new synchronous mode(%d1): {%d2} != {%d3}", returnSynchronous, syncMode, resultSyncMode);
            FSLogger.Exception(new Exception("Failed to set new synchronous mode"));
            return false;
        }
    }
}
