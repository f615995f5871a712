// Stand-in for System.Data.OleDb: Mono has none (its types throw NotImplementedException) and the
// Jet engine does not exist here, so the site compiles this replacement in as source and it hands
// the work to Npgsql and PostgreSQL. Only the members the pages use.
using System.Data.Common;
using System.Text;
using Npgsql;

namespace System.Data.OleDb
{
    public sealed class OleDbCommand : DbCommand
    {
        private readonly OleDbParameterCollection m_Parameters = new OleDbParameterCollection();
        private OleDbTransaction m_Transaction;

        public OleDbCommand() { }

        public OleDbCommand(string cmdText) { CommandText = cmdText; }

        public OleDbCommand(string cmdText, OleDbConnection connection) : this(cmdText) { Connection = connection; }

        public override string CommandText { get; set; }
        public override int CommandTimeout { get; set; } = 30;
        public override CommandType CommandType { get; set; } = CommandType.Text;
        public override bool DesignTimeVisible { get; set; } = true;
        public override UpdateRowSource UpdatedRowSource { get; set; } = UpdateRowSource.Both;
        public new OleDbConnection Connection { get; set; }
        public new OleDbParameterCollection Parameters { get { return m_Parameters; } }

        /// <summary>A finished transaction reads as null, as in OLE DB.</summary>
        public new OleDbTransaction Transaction
        {
            get { return m_Transaction != null && m_Transaction.Connection == null ? null : m_Transaction; }
            set { m_Transaction = value; }
        }

        protected override DbConnection DbConnection { get { return Connection; } set { Connection = (OleDbConnection)value; } }
        protected override DbParameterCollection DbParameterCollection { get { return m_Parameters; } }
        protected override DbTransaction DbTransaction { get { return Transaction; } set { Transaction = (OleDbTransaction)value; } }

        /// <summary>
        /// Does nothing in this stub, whereas OleDbCommand.Cancel asks the provider to stop a
        /// command that is running.
        /// </summary>
        public override void Cancel() { }
        /// <summary>
        /// Does nothing in this stub; OleDbCommand.Prepare throws InvalidOperationException when
        /// the connection is not open and otherwise prepares the command on the data source.
        /// </summary>
        public override void Prepare() { }
        protected override DbParameter CreateDbParameter() { return new OleDbParameter(); }

        public override int ExecuteNonQuery()
        {
            using (NpgsqlCommand command = ToNpgsql())
                return command.ExecuteNonQuery();
        }

        public override object ExecuteScalar()
        {
            using (NpgsqlCommand command = ToNpgsql())
                return OleDbDataReader.JetValue(command.ExecuteScalar());
        }

        public new OleDbDataReader ExecuteReader() { return ExecuteReader(CommandBehavior.Default); }

        public new OleDbDataReader ExecuteReader(CommandBehavior behavior) { return new OleDbDataReader(ToNpgsql().ExecuteReader(behavior)); }

        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior) { return ExecuteReader(behavior); }

        /// <summary>
        /// Each ? and each @name outside quotes is the next parameter of the collection, as OLE DB
        /// binds them by position; they become @p0, @p1, ... for Npgsql.
        /// </summary>
        private NpgsqlCommand ToNpgsql()
        {
            if (Connection == null)
                throw new InvalidOperationException("ExecuteReader: Connection property has not been initialized.");
            string text = CommandText ?? "";
            StringBuilder sql = new StringBuilder();
            int count = 0;
            char quote = '\0';
            for (int i = 0; i < text.Length; i++)
            {
                char c = text[i];
                if (quote != '\0' || c == '\'' || c == '"')
                {
                    if (quote == '\0')
                        quote = c;
                    else if (c == quote)
                        quote = '\0';
                    sql.Append(c);
                }
                else if (c == '?' || (c == '@' && i + 1 < text.Length && (char.IsLetter(text[i + 1]) || text[i + 1] == '_')))
                {
                    while (c == '@' && i + 1 < text.Length && (char.IsLetterOrDigit(text[i + 1]) || text[i + 1] == '_'))
                        i++;
                    sql.Append("@p").Append(count++);
                }
                else
                    sql.Append(c);
            }
            OleDbTransaction transaction = Transaction;
            NpgsqlCommand command = new NpgsqlCommand(sql.ToString(), Connection.Inner, transaction == null ? null : transaction.Inner);
            command.CommandTimeout = CommandTimeout;
            for (int i = 0; i < count; i++)
                command.Parameters.Add(m_Parameters[i].ToNpgsql("p" + i));
            return command;
        }
    }
}
