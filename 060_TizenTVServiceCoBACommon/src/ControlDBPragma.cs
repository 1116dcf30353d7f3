using System;
using SQLite;
using System.Threading;

namespace Tizen.TV.Service.CoBA.Common
{
    public static class ControlDBPragma
    {
        public static T ExecutePragmaCommand<T>(string query)
        {
            FSLogger.Info("[Start] Execute Pragma Command: %s1, %s2", query, CCDB.PATH);

            // SQLite errors allow up to 10 attempts with 500 ms pauses between them, about 4.5 s
            // of waiting, before default(T) is returned; any other exception returns default(T) at
            // once.
            int retryCount = 10;
            while (retryCount > 0)
            {
                try
                {
                    --retryCount;
                    T result;
                    using (var conn = new SQLiteConnection(CCDB.PATH, true))
                    {
                        result = conn.ExecuteScalar<T>(query);
                    }
                    FSLogger.Info("[%d1][End] Result: %s1", retryCount, result.ToString());
                    return result;
                }
                catch (SQLiteException sqlE)
                {
                    FSLogger.Error("[%d1][SQLiteDB Exception] Failed to execute pragma command(%s1): %s2, %s3", retryCount, query, sqlE.Message, CCDB.PATH);
                    if (retryCount == 0) return default(T);
                    Thread.Sleep(500);
                    continue;
                }
                catch (Exception e)
                {
                    FSLogger.Error("[Exception] Failed to execute pragma command(%s1): %s2, %s3", query, e.Message, CCDB.PATH);
                    FSLogger.Exception(e);
                    return default(T);
                }
            }

            return default(T);
        }
    }
}
