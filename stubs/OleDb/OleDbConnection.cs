// Stand-in for System.Data.OleDb: Mono has none (its types throw NotImplementedException) and the
// Jet engine does not exist here, so the site compiles this replacement in as source and it hands
// the work to Npgsql and PostgreSQL. Only the members the pages use.
using System.Data.Common;
using Npgsql;

namespace System.Data.OleDb
{
    /// <summary>
    /// Keeps the OLE DB connection string it is given; Open reads Data Source (the database),
    /// User ID and Password from it and connects to PostgreSQL on 127.0.0.1. PGDATABASE, when set,
    /// names the database instead.
    /// </summary>
    public sealed class OleDbConnection : DbConnection
    {
        private NpgsqlConnection m_Inner;
        private string m_ConnectionString = "";

        public OleDbConnection() { }

        public OleDbConnection(string connectionString) { ConnectionString = connectionString; }

        public override string ConnectionString
        {
            get { return m_ConnectionString; }
            set { m_ConnectionString = value ?? ""; }
        }

        public override string Database { get { return m_Inner == null ? "" : m_Inner.Database; } }
        public override string DataSource { get { return m_Inner == null ? "" : m_Inner.DataSource; } }
        public override string ServerVersion { get { return m_Inner.ServerVersion; } }
        public override ConnectionState State { get { return m_Inner == null ? ConnectionState.Closed : m_Inner.State; } }

        internal NpgsqlConnection Inner { get { return m_Inner; } }

        public override void Open()
        {
            if (m_Inner != null)
                throw new InvalidOperationException("The connection is already open.");
            DbConnectionStringBuilder ole = new DbConnectionStringBuilder();
            ole.ConnectionString = m_ConnectionString;
            NpgsqlConnectionStringBuilder pg = new NpgsqlConnectionStringBuilder();
            pg.Host = "127.0.0.1";
            pg.Database = Environment.GetEnvironmentVariable("PGDATABASE");
            if (string.IsNullOrEmpty(pg.Database))
                pg.Database = Setting(ole, "Data Source");
            pg.Username = Setting(ole, "User ID");
            pg.Password = Setting(ole, "Password");
            NpgsqlConnection inner = new NpgsqlConnection(pg.ConnectionString);
            inner.Open();
            m_Inner = inner;
        }

        public override void Close()
        {
            if (m_Inner != null)
            {
                m_Inner.Dispose();
                m_Inner = null;
            }
        }

        public override void ChangeDatabase(string databaseName) { m_Inner.ChangeDatabase(databaseName); }

        public new OleDbTransaction BeginTransaction() { return BeginTransaction(IsolationLevel.Unspecified); }

        public new OleDbTransaction BeginTransaction(IsolationLevel isolationLevel)
        {
            return new OleDbTransaction(this, m_Inner.BeginTransaction(isolationLevel));
        }

        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel) { return BeginTransaction(isolationLevel); }

        protected override DbCommand CreateDbCommand() { return new OleDbCommand(null, this); }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                Close();
            base.Dispose(disposing);
        }

        private static string Setting(DbConnectionStringBuilder builder, string key)
        {
            object value;
            return builder.TryGetValue(key, out value) ? (string)value : null;
        }
    }
}
