/*
 * Represents one stock line in object form and supplies comparers for ordering lists of such
 * items. A new item has empty strings and QuantityOnHand -1, the value
 * StockItemCollection.ItemsInventoried treats as not yet counted. CompareTo compares the
 * upper-cased location with a string argument, which lets ArrayList.BinarySearch with a null
 * comparer look up a location string. The comparer classes sort by location, quantity, stock
 * number, description, or location then description.
 */
using System;

namespace StockTaker
{
	/// <summary>
	/// Holds a unique Stock Item as taken from an XML file and parsed into object form
	/// </summary>
	public class StockItem : IComparable
	{
		private string m_szLocation;
		private string m_szDescription;
		private string m_szSmallestUnit;
		private string m_szStockNumber;
		private int m_QuantityOnHand;

		public int QuantityOnHand
		{
			get
			{
				return m_QuantityOnHand;
			}
			set
			{
				m_QuantityOnHand = value;
			}
		}

		public string Location
		{
			get
			{
				return m_szLocation;
			}
			set
			{
				m_szLocation = value;
			}
		}

		public string Description
		{
			get
			{
				return m_szDescription;
			}
			set
			{
				m_szDescription = value;
			}
		}

		public string SmallestUnit
		{
			get
			{
				return m_szSmallestUnit;
			}
			set
			{
				m_szSmallestUnit = value;
			}
		}

		public string StockNumber
		{
			get
			{
				return m_szStockNumber;
			}
			set
			{
				m_szStockNumber = value;
			}
		}

		public StockItem()
		{
			m_szLocation = "";
			m_szDescription = "";
			m_szSmallestUnit = "";
			m_szStockNumber = "";
			m_QuantityOnHand = -1;
		}

		/// <summary>
		/// The argument must be a string, and it is not upper-cased here, so a search only matches
		/// when the caller passes an upper-case location. With location "a1" and argument "A1", the
		/// result is 0.
		/// </summary>
		public int CompareTo(Object obj)
		{
			return m_szLocation.ToUpper().CompareTo( ( string )obj );
		}
	}

	public class StockItemComparer : System.Collections.IComparer
	{
		public int Compare( Object x, Object y )
		{
			return string.Compare( ( ( StockItem )x ).Location, ( ( StockItem )y ).Location );
		}
	}

	public class QoHComparer : System.Collections.IComparer
	{
		public int Compare( Object x, Object y )
		{
			return( ( StockItem )x ).QuantityOnHand.CompareTo( ( ( StockItem )y ).QuantityOnHand ); 
		}
	}

	public class StockItemNumberComparer : System.Collections.IComparer
	{
		public int Compare( Object x, Object y )
		{
			return string.Compare( ( ( StockItem )x ).StockNumber, ( ( StockItem )y ).StockNumber );
		}
	}	
	
	/// <summary>
	/// Ties on location fall back to description, so items at the same location come out in
	/// description order.
	/// </summary>
	public class ItemLocDescComparer : System.Collections.IComparer
	{
		public int Compare( Object x, Object y )
		{
			int locCompare = string.Compare( ( ( StockItem )x ).Location, ( ( StockItem )y ).Location );
			if( locCompare == 0 )
				locCompare = string.Compare( ( ( StockItem )x ).Description, ( ( StockItem )y ).Description );
			return locCompare;
		}
	}

	public class ItemDescComparer : System.Collections.IComparer
	{
		public int Compare( Object x, Object y )
		{
			return string.Compare( ( ( StockItem )x ).Description, ( ( StockItem )y ).Description );
		}
	}	
}
