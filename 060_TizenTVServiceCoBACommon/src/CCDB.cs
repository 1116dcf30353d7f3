/*
 * Sets up the SQLite native provider once per process and supplies the database file path that
 * every connection in these files opens; reading PATH also runs that setup first.
 */
using SQLitePCL;
using System;

namespace Tizen.TV.Service.CoBA.Common
{
    public static class CCDB
    {
        private static string m_path = "";
        private static Object autolock = new Object();

        public static bool RawInitCompleted { get; private set; } = false;
        public static void init()
        {
            // The lock lets concurrent first calls run the provider setup only once, and after a
            // failure the flag stays false so a later call tries again.
            lock (autolock)
            {
                try
                {
                    if (!RawInitCompleted)
                    {
                        raw.SetProvider(new SQLite3Provider_sqlite3());
                        raw.FreezeProvider(true);
                        RawInitCompleted = true;
                    }
                }
                catch (Exception e)
                {
                    FSLogger.Exception(e);
                    RawInitCompleted = false;
                }
            }
        }

        public static string PATH
        {
            get
            {
                CCDB.init();

                // Setting PATH to null or empty makes the next read fall back to the shared
                // default path.
                if (string.IsNullOrEmpty(m_path))
                {
                    m_path = DB.PATH_SHARED_TRUSTED + "/sqlite.db";
                    FSLogger.Debug("m_path: %s1", m_path);
                }

                return m_path;
            }
            set => m_path = value;
        }
    }
}
