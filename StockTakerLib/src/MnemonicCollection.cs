/*
 * Keeps a list of plain strings, used as mnemonics. Its lookups match by exact string equality,
 * not the trimmed, case-blind rule of the reference-point collection. AddMnCollection appends
 * another collection's strings and returns the index of the last one held, or -1 if both are
 * empty. Every insert, set or remove passes the hooks, which throw ArgumentException for any value
 * whose runtime type is not String.
 */
using System;
using System.Collections;

namespace StockTaker
{
	/// <summary>
	/// Summary description for MnemonicCollection.
	/// </summary>
	public class MnemonicCollection : CollectionBase
	{
		public string this[int index]
		{
			get{ return( string ) List[index]; }
			set{ List[index] = value; }
		}  
   
		public int Add(string value )
		{
			return( List.Add( value ) );
		}

		/// <summary>
		/// Duplicates are kept: adding ["A","B"] to ["A"] gives three entries and returns 2.
		/// </summary>
		public int AddMnCollection( MnemonicCollection collection )
		{
			foreach( string szMnemonic in collection )
			{
				List.Add( szMnemonic );
			}
			return List.Count - 1;
		}
      
		public int IndexOf( string value )
		{
			return( List.IndexOf( value ) );
		}
      
		public void Insert( int index, string value )
		{
			List.Insert( index, value );
		}
      
		public void Remove( string value )
		{
			List.Remove( value );
		}
      
		public bool Contains( string value )
		{
			// If value is not of type String, this will return false.
			return( List.Contains( value ) );
		}
      
		protected override void OnInsert( int index, Object value )
		{
			if( value.GetType() != System.Type.GetType("System.String") )
			{
				throw new ArgumentException( "value must be of type String.", "value" );
			}
		}
      
		protected override void OnRemove( int index, Object value )
		{
			if( value.GetType() != System.Type.GetType("System.String") )
			{
				throw new ArgumentException( "value must be of type String.", "value" );
			}
		}
      
		protected override void OnSet( int index, Object oldValue, Object newValue )
		{
			if( newValue.GetType() != System.Type.GetType("System.String") )
			{
				throw new ArgumentException( "newValue must be of type String.", "newValue" );
			}
		}
      
		protected override void OnValidate( Object value )
		{
			if( value.GetType() != System.Type.GetType("System.String") )
			{
				throw new ArgumentException( "value must be of type String." );
			}
		}
	}
}
