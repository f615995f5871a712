// Stand-in for System.Data.OleDb: Mono has none (its types throw NotImplementedException) and the
// Jet engine does not exist here, so the site compiles this replacement in as source and it hands
// the work to Npgsql and PostgreSQL. Only the members the pages use.
using System.Collections;
using System.Data.Common;
using Npgsql;

namespace System.Data.OleDb
{
    /// <summary>
    /// Npgsql's reader as Jet answered: Jet has no 64-bit integer (its COUNT is a Long, Int32),
    /// so PostgreSQL's bigint results come back as Int32. Names are looked up regardless of case.
    /// </summary>
    public sealed class OleDbDataReader : DbDataReader
    {
        private readonly NpgsqlDataReader m_Inner;

        internal OleDbDataReader(NpgsqlDataReader inner) { m_Inner = inner; }

        /// <summary>
        /// Convert.ToInt32 throws OverflowException for a bigint outside the Int32 range, whereas
        /// OleDbDataReader hands back the provider's value unchanged.
        /// </summary>
        internal static object JetValue(object value) { return value is long ? (object)Convert.ToInt32(value) : value; }

        private static Type JetType(Type type) { return type == typeof(long) ? typeof(int) : type; }

        public override int Depth { get { return m_Inner.Depth; } }
        public override int FieldCount { get { return m_Inner.FieldCount; } }
        public override bool HasRows { get { return m_Inner.HasRows; } }
        public override bool IsClosed { get { return m_Inner.IsClosed; } }
        public override int RecordsAffected { get { return m_Inner.RecordsAffected; } }
        public override object this[int ordinal] { get { return GetValue(ordinal); } }
        public override object this[string name] { get { return GetValue(m_Inner.GetOrdinal(name)); } }

        public override bool GetBoolean(int ordinal) { return m_Inner.GetBoolean(ordinal); }
        public override byte GetByte(int ordinal) { return m_Inner.GetByte(ordinal); }
        public override long GetBytes(int ordinal, long dataOffset, byte[] buffer, int bufferOffset, int length) { return m_Inner.GetBytes(ordinal, dataOffset, buffer, bufferOffset, length); }
        public override char GetChar(int ordinal) { return m_Inner.GetChar(ordinal); }
        public override long GetChars(int ordinal, long dataOffset, char[] buffer, int bufferOffset, int length) { return m_Inner.GetChars(ordinal, dataOffset, buffer, bufferOffset, length); }
        public override string GetDataTypeName(int ordinal) { return m_Inner.GetDataTypeName(ordinal); }
        public override DateTime GetDateTime(int ordinal) { return m_Inner.GetDateTime(ordinal); }
        public override decimal GetDecimal(int ordinal) { return m_Inner.GetDecimal(ordinal); }
        public override double GetDouble(int ordinal) { return m_Inner.GetDouble(ordinal); }
        public override IEnumerator GetEnumerator() { return new DbEnumerator(this); }
        public override Type GetFieldType(int ordinal) { return JetType(m_Inner.GetFieldType(ordinal)); }
        public override float GetFloat(int ordinal) { return m_Inner.GetFloat(ordinal); }
        public override Guid GetGuid(int ordinal) { return m_Inner.GetGuid(ordinal); }
        public override short GetInt16(int ordinal) { return m_Inner.GetInt16(ordinal); }
        /// <summary>
        /// Converts whatever the column holds, so a numeric string such as "12" or a small decimal
        /// gives an int. OleDbDataReader.GetInt32 instead throws InvalidCastException unless the
        /// column already is Int32.
        /// </summary>
        public override int GetInt32(int ordinal) { return Convert.ToInt32(m_Inner.GetValue(ordinal)); }
        public override long GetInt64(int ordinal) { return m_Inner.GetInt64(ordinal); }
        public override string GetName(int ordinal) { return m_Inner.GetName(ordinal); }
        public override int GetOrdinal(string name) { return m_Inner.GetOrdinal(name); }
        public override string GetString(int ordinal) { return m_Inner.GetString(ordinal); }
        public override object GetValue(int ordinal) { return JetValue(m_Inner.GetValue(ordinal)); }
        public override bool IsDBNull(int ordinal) { return m_Inner.IsDBNull(ordinal); }
        public override bool NextResult() { return m_Inner.NextResult(); }
        public override bool Read() { return m_Inner.Read(); }
        public override void Close() { m_Inner.Close(); }

        public override int GetValues(object[] values)
        {
            int count = Math.Min(values.Length, FieldCount);
            for (int i = 0; i < count; i++)
                values[i] = GetValue(i);
            return count;
        }

        public override DataTable GetSchemaTable()
        {
            DataTable schema = m_Inner.GetSchemaTable();
            if (schema != null)
                foreach (DataRow row in schema.Rows)
                    row["DataType"] = JetType(row["DataType"] as Type);
            return schema;
        }
    }
}
