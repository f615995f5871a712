namespace StockTaker
{
	/// <summary>
	/// An inventory (stock take) and the stock items counted in it.
	/// </summary>
	public class Inventory
	{
		/// <summary>
		/// The longest stock number a search accepts: stock numbers are compared through int.Parse
		/// </summary>
		public static readonly int StockNumberSize = 9;

		private bool m_Uploaded;
		private StockItemCollection m_StockItems;

		public bool Uploaded
		{
			get
			{
				return m_Uploaded;
			}
			set
			{
				m_Uploaded = value;
			}
		}

		public StockItemCollection StockItems
		{
			get
			{
				return m_StockItems;
			}
			set
			{
				m_StockItems = value;
			}
		}

		public Inventory()
		{
			m_Uploaded = false;
			m_StockItems = new StockItemCollection();
		}
	}
}
