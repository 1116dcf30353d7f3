/*
 * Database limits: a retry count of 5, a sleep value of 500, and size caps of 1024 × 5120 and 1024
 * × 20480.
 */
namespace Tizen.TV.Service.CoBA.Common
{
    public static class DBRetry
    {
        public const int COUNT = 5;
        public const int SLEEP_TIME = 500;
        public const int DEVELOP_MAX_DB_SIZE = 1024 * 5120;          // 5MB
        public const int DEVELOP_AOT_MAX_DB_SIZE = 1024 * 20480;     // 20MB
        public const int MAX_DB_SIZE = 1024 * 20480;                 // 20MB
    }
}
