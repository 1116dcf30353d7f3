// Stand-in for Mono.Data.Sqlite (addition for the settings menu, 033): as Mono's, a parameter whose value is
// null binds as SQL NULL (Microsoft.Data.Sqlite wants DBNull.Value), and a name added again binds its last value
// (the menu cache reuses one command for every row it writes).
using System;
using Ms = Microsoft.Data.Sqlite;

namespace Mono.Data.Sqlite
{
    public partial class SqliteCommand
    {
        public new SqliteParameterCollection Parameters => new SqliteParameterCollection(base.Parameters);
    }

    /// <summary>The command's parameters, as Mono's collection takes them.</summary>
    public sealed class SqliteParameterCollection
    {
        private readonly Ms.SqliteParameterCollection inner;

        internal SqliteParameterCollection(Ms.SqliteParameterCollection inner)
        {
            this.inner = inner;
        }

        public Ms.SqliteParameter AddWithValue(string parameterName, object value)
        {
            if (inner.Contains(parameterName))
            {
                inner[parameterName].Value = value ?? DBNull.Value;
                return inner[parameterName];
            }
            return inner.AddWithValue(parameterName, value ?? DBNull.Value);
        }
    }
}
