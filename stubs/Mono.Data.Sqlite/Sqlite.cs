// Stand-in for Mono.Data.Sqlite (not served by NuGet): a thin layer handing on to Microsoft.Data.Sqlite.
// It keeps Mono's ways that callers rely on: "URI=file:<path>" connection strings, SqliteConnection.CreateFile,
// commands that join the connection's open transaction by themselves, SqliteException.ErrorCode as a
// SQLiteErrorCode, and command parameters: a parameter whose value is null binds as SQL NULL (Microsoft.Data.Sqlite
// wants DBNull.Value), and a name added again binds its last value.
using System;
using System.Data;
using System.Data.Common;
using System.IO;
using Ms = Microsoft.Data.Sqlite;

namespace Mono.Data.Sqlite
{
    public enum SQLiteErrorCode
    {
        Ok = 0,
        Error = 1,
        Busy = 5,
        Locked = 6,
        ReadOnly = 8,
        IOErr = 10,
        Corrupt = 11,
        Full = 13,
        CantOpen = 14,
        Constraint = 19,
        NotADatabase = 26,
    }

    public class SqliteException : DbException
    {
        internal SqliteException(Ms.SqliteException inner) : base(inner.Message, inner)
        {
            ErrorCode = (SQLiteErrorCode)(inner.SqliteErrorCode & 0xff);
        }

        public new SQLiteErrorCode ErrorCode { get; }

        internal static T Translate<T>(Func<T> action)
        {
            try
            {
                return action();
            }
            catch (Ms.SqliteException e)
            {
                throw new SqliteException(e);
            }
        }
    }

    public class SqliteConnectionStringBuilder : Ms.SqliteConnectionStringBuilder
    {
    }

    public class SqliteConnection : Ms.SqliteConnection
    {
        internal SqliteTransaction current;

        public SqliteConnection(string connectionString) : base(Translate(connectionString))
        {
        }

        /// <summary>Mono's "URI=file:path" form becomes "Data Source=path".</summary>
        private static string Translate(string connectionString)
        {
            const string uri = "URI=file:";
            return connectionString != null && connectionString.StartsWith(uri, StringComparison.OrdinalIgnoreCase)
                ? "Data Source=" + connectionString.Substring(uri.Length)
                : connectionString;
        }

        public static void CreateFile(string databaseFileName)
        {
            using (File.Create(databaseFileName))
            {
            }
        }

        public override void Open()
        {
            SqliteException.Translate(() =>
            {
                base.Open();
                return 0;
            });
        }

        public new SqliteCommand CreateCommand() => new SqliteCommand(null, this);

        public new SqliteTransaction BeginTransaction()
        {
            current = new SqliteTransaction(this, SqliteException.Translate(() => base.BeginTransaction()));
            return current;
        }
    }

    public class SqliteTransaction : IDisposable
    {
        private readonly SqliteConnection connection;

        internal SqliteTransaction(SqliteConnection connection, Ms.SqliteTransaction inner)
        {
            this.connection = connection;
            Inner = inner;
        }

        internal Ms.SqliteTransaction Inner { get; private set; }

        public void Commit()
        {
            SqliteException.Translate(() =>
            {
                Inner.Commit();
                return 0;
            });
            End();
        }

        public void Rollback()
        {
            SqliteException.Translate(() =>
            {
                Inner.Rollback();
                return 0;
            });
            End();
        }

        private void End()
        {
            if (connection.current == this)
            {
                connection.current = null;
            }
        }

        public void Dispose()
        {
            Inner.Dispose();
            End();
            GC.SuppressFinalize(this);
        }
    }

    public class SqliteCommand : Ms.SqliteCommand
    {
        public SqliteCommand(string commandText, SqliteConnection connection) : base(commandText, connection)
        {
        }

        /// <summary>Joins the connection's open transaction, as Mono's commands do.</summary>
        private void JoinTransaction()
        {
            if (Transaction == null && Connection is SqliteConnection connection && connection.current != null)
            {
                Transaction = connection.current.Inner;
            }
        }

        public override int ExecuteNonQuery()
        {
            JoinTransaction();
            return SqliteException.Translate(() => base.ExecuteNonQuery());
        }

        public override object ExecuteScalar()
        {
            JoinTransaction();
            return SqliteException.Translate(() => base.ExecuteScalar());
        }

        public new SqliteDataReader ExecuteReader()
        {
            JoinTransaction();
            return new SqliteDataReader(SqliteException.Translate(() => base.ExecuteReader()));
        }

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

    /// <summary>The rows of a query (hands on to Microsoft.Data.Sqlite's reader).</summary>
    public class SqliteDataReader : IDisposable
    {
        private readonly Ms.SqliteDataReader inner;

        internal SqliteDataReader(Ms.SqliteDataReader inner)
        {
            this.inner = inner;
        }

        public object this[int ordinal] => inner[ordinal];

        public object this[string name] => inner[name];

        public int FieldCount => inner.FieldCount;

        public bool HasRows => inner.HasRows;

        public bool Read() => SqliteException.Translate(() => inner.Read());

        public string GetName(int ordinal) => inner.GetName(ordinal);

        public string GetString(int ordinal) => inner.GetString(ordinal);

        public int GetInt32(int ordinal) => inner.GetInt32(ordinal);

        public void Dispose()
        {
            inner.Dispose();
            GC.SuppressFinalize(this);
        }
    }
}
