// Stand-in for Oracle's ODP.NET client (Oracle.ManagedDataAccess.Client), not Oracle's code:
// no Oracle server runs here, so each statement runs on PostgreSQL (with orafce) through Npgsql.
// The connection string is an Npgsql connection string.
using System;
using System.Data;
using Npgsql;

namespace Oracle.ManagedDataAccess.Client
{
    /// <summary>
    /// Wraps an Npgsql connection and transaction under ODP.NET names; unlike ODP.NET, neither
    /// class derives from DbConnection or DbTransaction, so only the members shown exist.
    /// </summary>
    public sealed class OracleConnection : IDisposable
    {
        internal readonly NpgsqlConnection Inner;
        internal OracleTransaction Current;

        public OracleConnection(string connectionString)
        {
            Inner = new NpgsqlConnection(connectionString);
        }

        public ConnectionState State => Inner.State;

        public void Open() => Inner.Open();

        public void Close() => Inner.Close();

        public OracleCommand CreateCommand() => new OracleCommand(null, this);

        public OracleTransaction BeginTransaction()
        {
            Current = new OracleTransaction(this, Inner.BeginTransaction());
            return Current;
        }

        public void Dispose() => Inner.Dispose();
    }

    public sealed class OracleTransaction : IDisposable
    {
        private readonly OracleConnection moConnection;
        internal readonly NpgsqlTransaction Inner;

        internal OracleTransaction(OracleConnection toConnection, NpgsqlTransaction toInner)
        {
            moConnection = toConnection;
            Inner = toInner;
        }

        public void Commit()
        {
            Inner.Commit();
            moConnection.Current = null;
        }

        public void Rollback()
        {
            Inner.Rollback();
            moConnection.Current = null;
        }

        public void Dispose()
        {
            Inner.Dispose();
            if (moConnection.Current == this) moConnection.Current = null;
        }
    }
}
