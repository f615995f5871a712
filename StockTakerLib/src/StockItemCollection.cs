using System;
using System.Collections;

namespace StockTaker
{
	/// <summary>
	/// A collection of StockItems, can be resorted at any time - also provides binary searching by
	/// given index for Location and stock number - as by looking at the UPC we can figure out its
	/// size and then do a partial search
	/// </summary>
	public class StockItemCollection : CollectionBase
	{
		/// <summary>
		/// Sorts in place. Descending order is made by reversing the ascending result.
		/// </summary>
		public void Sort( IComparer comparer, bool ascending )
		{
			InnerList.Sort( comparer );
			if( !ascending )
				InnerList.Reverse();
		}

		/// <summary>
		/// Performs a binary search for the location and returns the nearest index
		/// This should be used only for inital location level scans and not for further UPC finds
		/// as UPC find works via partial string searching
		/// </summary>
		public int LocationSearch( string szLocation, int length )
		{
			int nIndex = 0;
			try
			{
				// With a null comparer, each element's CompareTo receives the string key. The list
				// must already be ordered by upper-cased location for the result to mean anything.
				nIndex = InnerList.BinarySearch( 0, InnerList.Count, szLocation, null );
				// A negative result is the complement of the insertion point. For example, -4
				// becomes 3, the first item sorting after the key.
				if( nIndex < 0 )
					nIndex = ~nIndex;
				// A key sorting after every item is pulled back to the last index. An empty list
				// returns -1.
				if( nIndex == InnerList.Count )
					--nIndex;
			}
			catch( Exception e )
			{
				STLogger.LogException( e );
				throw e;
			}
			return nIndex; //Zero based
		}

		public int SearchStockNumPartial( string szStockNumber, int length )
		{
			int i = 0;
			string szStockNumberWork = szStockNumber.Trim();
			int nPotentialMatch = -1;
			try
			{
                // Keys longer than Inventory.StockNumberSize never match.
                if (length > Inventory.StockNumberSize)
                    return -1;

				for( i = 0 ; i < InnerList.Count ; i++ )
				{
					// Items with stock numbers shorter than length are skipped.
					if( length <= ( ( StockItem )InnerList[i] ).StockNumber.Length )
					{
						//Check if UPC is partial of current
						if( length < ( ( StockItem )InnerList[i] ).StockNumber.Length &&
							( ( StockItem )InnerList[i] ).StockNumber.StartsWith( szStockNumberWork ) && 
							nPotentialMatch == -1 )
							nPotentialMatch = i;

						// Culture-sensitive compare of at most length characters against the
						// trimmed stock number. The first hit ends the scan.
						if( string.Compare( szStockNumberWork, 0, ( ( StockItem )InnerList[i] ).StockNumber.Trim(), 0, length ) == 0 )
						{
							break;
						}
					}
				}
				// i below Count means the loop broke on a match.
				if( i < InnerList.Count )
					return i;
				else
					return nPotentialMatch; //Don't found a match that works for length specified so we take the "first" such UPC match we had
			}
			catch( Exception e )
			{
				STLogger.LogException( e );
				throw e;
			}
		}

		/// <summary>
		/// Used when UPC length is determine to be standard and full length, we can just do a comparison
		/// against full UPCs
		/// </summary>
		public int SearchStockNumComplete( string szStockNumber )
		{
			int i = 0;
			string szStockNumberWork = szStockNumber.Trim();
			try
			{
				if( szStockNumberWork.Length > Inventory.StockNumberSize )
					return -1;


				for( i = 0 ; i < InnerList.Count ; i++ )
				{
					try
					{
					// When both sides parse as int, they compare numerically, so "00123" matches
					// "123". A parse or overflow failure on either side falls back to an exact
					// string compare.
					if( int.Parse( szStockNumberWork ) == int.Parse( ( ( StockItem )InnerList[i] ).StockNumber.Trim() ) )
						break;
				}
					catch{
							 if( string.Compare( szStockNumberWork, ( ( StockItem )InnerList[i] ).StockNumber.Trim() ) == 0 )
								 break;
					}
				}
				if( i < InnerList.Count )
					return i;
				else
					return -1;
			}
			catch( Exception e )
			{
				STLogger.LogException( e );
				throw e;
			}
		}

		/// <summary>
		/// True if any item is counted. An empty collection gives false.
		/// </summary>
		public bool ItemsInventoried()
		{
			foreach( StockItem sItem in List )
			{
				if( sItem.QuantityOnHand > -1 )
					return true;
			}
			return false;
		}
		
		public StockItem this[int index]
		{
			get{ return( StockItem ) List[index]; }
			set{ List[index] = value; }
		}  
   
		public int Add( StockItem value )
		{
			return( List.Add( value ) );
		}
      
		public int IndexOf( StockItem value )
		{
			return( List.IndexOf( value ) );
		}
      
		public void Insert( int index, StockItem value )
		{
			List.Insert( index, value );
		}
      
		public void Remove( StockItem value )
		{
			List.Remove( value );
		}
      
		public bool Contains( StockItem value )
		{
			// If value is not of type StockItem, this will return false.
			return( List.Contains( value ) );
		}
      
		protected override void OnInsert( int index, Object value )
		{
			if( value.GetType() != System.Type.GetType("StockTaker.StockItem") )
			{
				throw new ArgumentException( "value must be of type StockItem.", "value" );
			}
		}
      
		protected override void OnRemove( int index, Object value )
		{
			if( value.GetType() != System.Type.GetType("StockTaker.StockItem") )
			{
				throw new ArgumentException( "value must be of type StockItem.", "value" );
			}
		}
      
		protected override void OnSet( int index, Object oldValue, Object newValue )
		{
			if( newValue.GetType() != System.Type.GetType("StockTaker.StockItem") )
			{
				throw new ArgumentException( "newValue must be of type StockItem.", "newValue" );
			}
		}
      
		/// <summary>
		/// Exact type check on every add, insert and set. A null value fails at GetType.
		/// </summary>
		protected override void OnValidate( Object value )
		{
			if( value.GetType() != System.Type.GetType("StockTaker.StockItem") )
			{
				throw new ArgumentException( "value must be of type StockItem." );
			}
		}
	}
}
