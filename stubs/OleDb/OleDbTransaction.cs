// Stand-in for System.Data.OleDb: Mono has none (its types throw NotImplementedException) and the
// Jet engine does not exist here, so the site compiles this replacement in as source and it hands
// the work to Npgsql and PostgreSQL. Only the members the pages use.
using System.Data.Common;
using Npgsql;

namespace System.Data.OleDb
{
    public sealed class OleDbTransaction : DbTransaction
    {
        private readonly OleDbConnection m_Connection;
        private readonly NpgsqlConnection m_Opened;
        private bool m_Done;

        internal OleDbTransaction(OleDbConnection connection, NpgsqlTransaction inner)
        {
            m_Connection = connection;
            m_Opened = connection.Inner;
            Inner = inner;
        }

        internal NpgsqlTransaction Inner { get; private set; }

        /// <summary>Null once committed, rolled back or its connection closed, as in OLE DB.</summary>
        public new OleDbConnection Connection
        {
            get { return m_Done || m_Connection.Inner != m_Opened ? null : m_Connection; }
        }

        protected override DbConnection DbConnection { get { return Connection; } }
        public override IsolationLevel IsolationLevel { get { return Inner.IsolationLevel; } }

        public override void Commit()
        {
            Inner.Commit();
            m_Done = true;
        }

        public override void Rollback()
        {
            Inner.Rollback();
            m_Done = true;
        }
    }
}
