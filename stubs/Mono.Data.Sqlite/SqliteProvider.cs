// Stand-in for Mono.Data.Sqlite (its SQLite library): as Mono's, it runs on the system's SQLite. That library is the
// process-wide provider of SQLitePCLRaw, set and frozen before this layer's first call, the one 060's CCDB sets
// too: every SQLite user of a process (this layer, sqlite-net) drives one library.
using System.Runtime.CompilerServices;
using SQLitePCL;

namespace Mono.Data.Sqlite
{
    internal static class SqliteProvider
    {
        [ModuleInitializer]
        internal static void Init()
        {
            raw.SetProvider(new SQLite3Provider_sqlite3());
            raw.FreezeProvider(true);
        }
    }
}
