/*
 * Stores MnemonicRefPoint entries, each a mnemonic with a file offset, and lets callers find or
 * remove them by mnemonic text as well as by reference. Text lookups trim and upper-case both
 * sides, so " abc" matches "ABC". Contains, IndexOf and Remove by string all share that rule, and
 * Remove uses IndexOf to find the position that Contains has confirmed. Typed writes pass through
 * the List hooks, which accept only exact MnemonicRefPoint instances.
 */
using System;
using System.Collections;

namespace StockTaker
{
	/// <summary>
	/// Summary description for MnemRefPointCollection.
	/// </summary>
	public class MnemRefPointCollection : CollectionBase
	{
		public MnemonicRefPoint this[int index]
		{
			get{ return( MnemonicRefPoint ) List[index]; }
			set{ List[index] = value; }
		}  
   
		public int Add( MnemonicRefPoint value )
		{
			return( List.Add( value ) );
		}

		/// <summary>
		/// Appends every entry of the other collection in order and returns the index of the last
		/// item now held. Merging 2 entries into 3 returns 4; merging an empty collection into an
		/// empty one returns -1.
		/// </summary>
		public int Add( MnemRefPointCollection collection )
		{
			foreach( MnemonicRefPoint mnemRef in collection )
			{
				List.Add( mnemRef );
			}
			return List.Count - 1;
		}
      
		public int IndexOf( MnemonicRefPoint value )
		{
			return( List.IndexOf( value ) );
		}

		/// <summary>
		/// Returns the first match, so with duplicates only the lowest index is found. A null
		/// Mnemonic on a stored entry, or a null argument, throws at Trim.
		/// </summary>
		public int IndexOf( string szMnemonic )
		{
			for( int count = 0 ; count < List.Count ; count++ )
			{
				if( this[count].Mnemonic.Trim().ToUpper() == szMnemonic.Trim().ToUpper() )
					return count;
			}
			return -1;
		}
      
		public void Insert( int index, MnemonicRefPoint value )
		{
			List.Insert( index, value );
		}
      
		public void Remove( MnemonicRefPoint value )
		{
			List.Remove( value );
		}

		/// <summary>
		/// Removes only the first matching entry. Nothing happens when no mnemonic matches.
		/// </summary>
		public void Remove( string szMnemonic )
		{
			if( Contains( szMnemonic ) )
				List.RemoveAt( IndexOf( szMnemonic ) );
		}
     
		public bool Contains( MnemonicRefPoint value )
		{
			// If value is not of type MnemonicRefPoint, this will return false.
			return( List.Contains( value ) );
		}

		public bool Contains( string szMnemonic )
		{
			foreach( MnemonicRefPoint mnemRef in List )
			{
				if( mnemRef.Mnemonic.Trim().ToUpper() == szMnemonic.Trim().ToUpper() )
					return true;
			}
			return false;
		}
      
		protected override void OnInsert( int index, Object value )
		{
			if( value.GetType() != System.Type.GetType("StockTaker.MnemonicRefPoint") )
			{
				throw new ArgumentException( "value must be of type MnemonicRefPoint.", "value" );
			}
		}
      
		protected override void OnRemove( int index, Object value )
		{
			if( value.GetType() != System.Type.GetType("StockTaker.MnemonicRefPoint") )
			{
				throw new ArgumentException( "value must be of type MnemonicRefPoint.", "value" );
			}
		}
      
		protected override void OnSet( int index, Object oldValue, Object newValue )
		{
			if( newValue.GetType() != System.Type.GetType("StockTaker.MnemonicRefPoint") )
			{
				throw new ArgumentException( "newValue must be of type MnemonicRefPoint.", "newValue" );
			}
		}
      
		protected override void OnValidate( Object value )
		{
			if( value.GetType() != System.Type.GetType("StockTaker.MnemonicRefPoint") )
			{
				throw new ArgumentException( "value must be of type MnemonicRefPoint." );
			}
		}
	}

}
