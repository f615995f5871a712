// Stand-in for System.Data.OleDb: Mono has none (its types throw NotImplementedException) and the
// Jet engine does not exist here, so the site compiles this replacement in as source and it hands
// the work to Npgsql and PostgreSQL. Only the members the pages use.
using System.Data.Common;

namespace System.Data.OleDb
{
    /// <summary>DbDataAdapter does Fill, FillSchema and Update through the OleDbCommands.</summary>
    public sealed class OleDbDataAdapter : DbDataAdapter
    {
        public new OleDbCommand SelectCommand { get { return (OleDbCommand)base.SelectCommand; } set { base.SelectCommand = value; } }
        public new OleDbCommand InsertCommand { get { return (OleDbCommand)base.InsertCommand; } set { base.InsertCommand = value; } }
        public new OleDbCommand UpdateCommand { get { return (OleDbCommand)base.UpdateCommand; } set { base.UpdateCommand = value; } }
        public new OleDbCommand DeleteCommand { get { return (OleDbCommand)base.DeleteCommand; } set { base.DeleteCommand = value; } }
    }
}
