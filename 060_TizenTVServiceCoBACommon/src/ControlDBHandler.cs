/*
 * Wraps one SQLite connection to the CCDB path that holds an open transaction for its whole life.
 * Callers create it, run statements through Handle(), report OK through UpdateTransactionStatus
 * and then dispose it. Dispose commits on OK and otherwise rolls back before closing the
 * connection.
 */
using System;

using SQLite;

namespace Tizen.TV.Service.CoBA.Common
{
    public class ControlDBHandler : IDisposable
    {
        public enum Result
        {
            OK,
            Error,
        }

        /// <summary>
        /// Busy timeout in seconds for the parameterless constructor: a locked database is waited
        /// on this long before an operation fails.
        /// </summary>
        private static double defaultTimeout = 5.0;
        private SQLiteConnection conn;
        private long time;
        private Result transactionStatus;

        public ControlDBHandler()
        {
            time = FSLogger.CurrentTime();
            // Defaults to Error so that a caller that never reports success gets a rollback. The
            // timeout constructor sets the same default.
            transactionStatus = Result.Error;

            ConnectDB(defaultTimeout);
        }

        public ControlDBHandler(double timeout)
        {
            FSLogger.Info("[START] %s1, timeout(%f1)", CCDB.PATH, timeout);
            time = FSLogger.CurrentTime();
            transactionStatus = Result.Error;
            ConnectDB(timeout);
        }

        public bool IsTransaction()
        {
            return conn?.IsInTransaction ?? false;
        }

        public void UpdateTransactionStatus(Result status)
        {
            transactionStatus = status;
        }

        public void RollbackTransaction()
        {
            conn.Rollback();
        }

        void ConnectDB(double timeout)
        {
            conn = new SQLiteConnection(CCDB.PATH, true);
            conn.Execute("PRAGMA cache_size=20");
            conn.BusyTimeout = TimeSpan.FromSeconds(timeout);
            // The transaction begins at once, so all work done through Handle() belongs to it
            // until Dispose.
            conn.BeginTransaction();
            // BusyTimeout.Seconds is only the whole-seconds part, so a 2.5 s timeout logs as 2
            // next to 2.5.
            FSLogger.Info("Transaction(%s1), Timeout(%d1 / %f1)", conn.IsInTransaction ? "T" : "F", conn.BusyTimeout.Seconds, conn.BusyTimeout.TotalSeconds);
        }

        public void Dispose()
        {
            // Only an explicit OK commits; Error, the starting value, rolls back.
            if (transactionStatus == Result.OK)
            {
                FSLogger.Info("Transaction Commit: Time(%d1), Transaction Result(%s1)", FSLogger.CurrentTime() - time, FSLogger.GetEnumName(transactionStatus));
                conn.Commit();
            }
            else
            {
                FSLogger.Info("Transaction Rollback: Time(%d1), Transaction Result(%s1)", FSLogger.CurrentTime() - time, FSLogger.GetEnumName(transactionStatus));
                conn.Rollback();
            }

            conn.Dispose();
            FSLogger.Info("Transaction(%s1), Timeout(%d1 / %f1), %s2", conn.IsInTransaction ? "T" : "F", conn.BusyTimeout.Seconds, conn.BusyTimeout.TotalSeconds, CCDB.PATH);
            conn = null;
        }

        internal SQLiteConnection Handle()
        {
            return conn;
        }
    }
}
