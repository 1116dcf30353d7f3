namespace Tizen.TV.Service.CoBA.Common
{
    /// <summary>Files of the settings menu's DB cache that other code checks: the flag written when the cache is complete.</summary>
    public static class ConfigFile
    {
        public static readonly string DB_READY_FLAG = DB.PATH_DATA + "menuDataCacheReady";
    }
}
