/*
 * Stores StUser objects in a typed list built on CollectionBase. The indexer, Add, Insert and
 * Remove all go through the base List, so each change passes the validation hooks, which throw
 * ArgumentException unless the object's runtime type is exactly StUser. Contains and IndexOf
 * compare by reference, as StUser does not override Equals, so a separate StUser with the same
 * name and id is not found.
 */
using System;
using System.Collections;

namespace StockTaker
{
	/// <summary>
	/// Summary description for UserCollection.
	/// </summary>
	public class UserCollection : CollectionBase
	{
		public StUser this[int index]
		{
			get{ return ( StUser ) List[index]; }
			set{ List[index] = value; }
		}  
   
		public int Add( StUser value )
		{
			return( List.Add( value ) );
		}
      
		public int IndexOf( StUser value )
		{
			return( List.IndexOf( value ) );
		}
      
		public void Insert( int index, StUser value )
		{
			List.Insert( index, value );
		}
      
		public void Remove( StUser value )
		{
			List.Remove( value );
		}
      
		public bool Contains( StUser value )
		{
			// If value is not of type StUser, this will return false.
			return( List.Contains( value ) );
		}
      
		protected override void OnInsert( int index, Object value )
		{
			if( value.GetType() != System.Type.GetType("StockTaker.StUser") )
			{
				throw new ArgumentException( "value must be of type StUser.", "value" );
			}
		}
      
		protected override void OnRemove( int index, Object value )
		{
			if( value.GetType() != System.Type.GetType("StockTaker.StUser") )
			{
				throw new ArgumentException( "value must be of type StUser.", "value" );
			}
		}
      
		protected override void OnSet( int index, Object oldValue, Object newValue )
		{
			if( newValue.GetType() != System.Type.GetType("StockTaker.StUser") )
			{
				throw new ArgumentException( "newValue must be of type StUser.", "newValue" );
			}
		}
      
		/// <summary>
		/// CollectionBase calls this before every insert, set and remove. A subclass of StUser is
		/// rejected because the check compares exact types.
		/// </summary>
		protected override void OnValidate( Object value )
		{
			if( value.GetType() != System.Type.GetType("StockTaker.StUser") )
			{
				throw new ArgumentException( "value must be of type StUser." );
			}
		}
	}

}
