// Stand-in for System.Data.OleDb: Mono has none (its types throw NotImplementedException) and the
// Jet engine does not exist here, so the site compiles this replacement in as source and it hands
// the work to Npgsql and PostgreSQL. Only the members the pages use.
using System.Data.Common;
using System.Globalization;
using Npgsql;
using NpgsqlTypes;

namespace System.Data.OleDb
{
    public sealed class OleDbParameter : DbParameter
    {
        private string m_Name = "";
        private string m_SourceColumn = "";

        public OleDbParameter() { OleDbType = OleDbType.Variant; }

        public OleDbParameter(string name, OleDbType dataType)
        {
            ParameterName = name;
            OleDbType = dataType;
        }

        public OleDbParameter(string name, OleDbType dataType, int size) : this(name, dataType) { Size = size; }

        public OleDbParameter(string name, OleDbType dataType, int size, string srcColumn) : this(name, dataType, size)
        {
            SourceColumn = srcColumn;
        }

        public OleDbParameter(string parameterName, OleDbType dbType, int size, ParameterDirection direction, bool isNullable,
            byte precision, byte scale, string srcColumn, DataRowVersion srcVersion, object value)
            : this(parameterName, dbType, size, srcColumn)
        {
            Direction = direction;
            IsNullable = isNullable;
            Precision = precision;
            Scale = scale;
            SourceVersion = srcVersion;
            Value = value;
        }

        public OleDbType OleDbType { get; set; }
        public override DbType DbType { get; set; }
        public override ParameterDirection Direction { get; set; } = ParameterDirection.Input;
        public override bool IsNullable { get; set; }
        public override string ParameterName { get { return m_Name; } set { m_Name = value ?? ""; } }
        public override byte Precision { get; set; }
        public override byte Scale { get; set; }
        public override int Size { get; set; }
        public override string SourceColumn { get { return m_SourceColumn; } set { m_SourceColumn = value ?? ""; } }
        public override bool SourceColumnNullMapping { get; set; }
        public override DataRowVersion SourceVersion { get; set; } = DataRowVersion.Current;
        public override object Value { get; set; }

        public override void ResetDbType() { }

        /// <summary>
        /// What OLE DB did with the value: coerced to the OleDbType's CLR type ("12" for Integer;
        /// a Jet date literal "#01/30/2010#" is read month first); null is DBNull, and the
        /// PostgreSQL type goes along so that a null keeps its type. Variant takes the value's type.
        /// </summary>
        internal NpgsqlParameter ToNpgsql(string name)
        {
            NpgsqlParameter p = new NpgsqlParameter();
            p.ParameterName = name;
            object value = Value;
            Type clrType = null;
            switch (OleDbType)
            {
                case OleDbType.SmallInt: p.NpgsqlDbType = NpgsqlDbType.Smallint; clrType = typeof(short); break;
                case OleDbType.Integer: p.NpgsqlDbType = NpgsqlDbType.Integer; clrType = typeof(int); break;
                case OleDbType.Date: p.NpgsqlDbType = NpgsqlDbType.Timestamp; clrType = typeof(DateTime); break;
                case OleDbType.Boolean: p.NpgsqlDbType = NpgsqlDbType.Boolean; clrType = typeof(bool); break;
                case OleDbType.VarChar:
                case OleDbType.VarWChar: p.NpgsqlDbType = NpgsqlDbType.Varchar; clrType = typeof(string); break;
            }
            string text = value as string;
            if (value == null || value == DBNull.Value)
                value = DBNull.Value;
            else if (clrType == typeof(DateTime) && text != null && text.Length > 1 && text.StartsWith("#") && text.EndsWith("#"))
                value = Convert.ToDateTime(text.Trim('#'), CultureInfo.InvariantCulture);
            else if (clrType != null)
                value = Convert.ChangeType(value, clrType);
            p.Value = value;
            return p;
        }
    }
}
