// Stand-in for System.Data.OleDb: Mono has none (its types throw NotImplementedException) and the
// Jet engine does not exist here, so the site compiles this replacement in as source and it hands
// the work to Npgsql and PostgreSQL. Only the members the pages use.
using System.Collections;
using System.Collections.Generic;
using System.Data.Common;

namespace System.Data.OleDb
{
    /// <summary>Parameters in order; the order, not the name, binds them to the markers.</summary>
    public sealed class OleDbParameterCollection : DbParameterCollection
    {
        private readonly List<OleDbParameter> m_Items = new List<OleDbParameter>();

        public new OleDbParameter this[int index] { get { return m_Items[index]; } set { m_Items[index] = value; } }
        public new OleDbParameter this[string parameterName] { get { return m_Items[Find(parameterName)]; } set { m_Items[Find(parameterName)] = value; } }

        public override int Count { get { return m_Items.Count; } }
        public override object SyncRoot { get { return ((ICollection)m_Items).SyncRoot; } }

        public OleDbParameter Add(OleDbParameter value)
        {
            m_Items.Add(value);
            return value;
        }

        public override int Add(object value)
        {
            m_Items.Add((OleDbParameter)value);
            return m_Items.Count - 1;
        }

        public override void AddRange(Array values)
        {
            foreach (object value in values)
                Add(value);
        }

        public override void Clear() { m_Items.Clear(); }
        public override bool Contains(object value) { return IndexOf(value) >= 0; }
        public override bool Contains(string value) { return IndexOf(value) >= 0; }
        public override void CopyTo(Array array, int index) { ((ICollection)m_Items).CopyTo(array, index); }
        public override IEnumerator GetEnumerator() { return m_Items.GetEnumerator(); }
        public override int IndexOf(object value) { return m_Items.IndexOf(value as OleDbParameter); }

        /// <summary>By name, an exact match first, then one that differs only in case.</summary>
        public override int IndexOf(string parameterName)
        {
            int index = m_Items.FindIndex(p => p.ParameterName == parameterName);
            return index >= 0 ? index : m_Items.FindIndex(p => string.Equals(p.ParameterName, parameterName, StringComparison.OrdinalIgnoreCase));
        }

        public override void Insert(int index, object value) { m_Items.Insert(index, (OleDbParameter)value); }
        public override void Remove(object value) { m_Items.Remove((OleDbParameter)value); }
        public override void RemoveAt(int index) { m_Items.RemoveAt(index); }
        public override void RemoveAt(string parameterName) { m_Items.RemoveAt(Find(parameterName)); }
        protected override DbParameter GetParameter(int index) { return m_Items[index]; }
        protected override DbParameter GetParameter(string parameterName) { return this[parameterName]; }
        protected override void SetParameter(int index, DbParameter value) { m_Items[index] = (OleDbParameter)value; }
        protected override void SetParameter(string parameterName, DbParameter value) { this[parameterName] = (OleDbParameter)value; }

        private int Find(string parameterName)
        {
            int index = IndexOf(parameterName);
            if (index < 0)
                throw new IndexOutOfRangeException("An OleDbParameter with ParameterName '" + parameterName + "' is not contained by this OleDbParameterCollection.");
            return index;
        }
    }
}
