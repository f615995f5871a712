/*
 * Holds Inventory objects in a typed list and answers two questions over the whole set: whether
 * any inventory still awaits upload, and whether any has stock items with a recorded count. Both
 * scans stop at the first hit and return false for an empty collection. The typed members route
 * through CollectionBase's List, whose hooks throw ArgumentException for anything whose runtime
 * type is not exactly Inventory.
 */
using System;
using System.Collections;

namespace StockTaker
{
	/// <summary>
	/// Summary description for InventoryCollection.
	/// </summary>
	public class InventoryCollection : CollectionBase
	{
		/// <summary>
		/// Returns true as soon as one inventory has Uploaded false. If the flags are [true, false,
		/// true], the loop returns at the second inventory.
		/// </summary>
		public bool InventoriesToBeUploaded()
		{
			foreach( Inventory iItem in List )
			{
				if( !iItem.Uploaded )
					return true;
			}
			return false;
		}

		/// <summary>
		/// Delegates to each inventory's StockItems.ItemsInventoried, which is true when any item's
		/// QuantityOnHand is above -1, the value a new StockItem starts with.
		/// </summary>
		public bool InventoriesToBeRecorded()
		{
			foreach( Inventory iItem in List )
			{
				if( iItem.StockItems.ItemsInventoried() )
				  return true;
			}
			return false;
		}

		public Inventory this[int index]
		{
			get{ return( Inventory ) List[index]; }
			set{ List[index] = value; }
		}  
   
		public int Add( Inventory value )
		{
			return( List.Add( value ) );
		}
      
		public int IndexOf( Inventory value )
		{
			return( List.IndexOf( value ) );
		}
      
		public void Insert( int index, Inventory value )
		{
			List.Insert( index, value );
		}
      
		public void Remove( Inventory value )
		{
			List.Remove( value );
		}
      
		public bool Contains( Inventory value )
		{
			// If value is not of type Inventory, this will return false.
			return( List.Contains( value ) );
		}
      
		protected override void OnInsert( int index, Object value )
		{
			if( value.GetType() != System.Type.GetType("StockTaker.Inventory") )
			{
				throw new ArgumentException( "value must be of type Inventory.", "value" );
			}
		}
      
		protected override void OnRemove( int index, Object value )
		{
			if( value.GetType() != System.Type.GetType("StockTaker.Inventory") )
			{
				throw new ArgumentException( "value must be of type Inventory.", "value" );
			}
		}
      
		protected override void OnSet( int index, Object oldValue, Object newValue )
		{
			if( newValue.GetType() != System.Type.GetType("StockTaker.Inventory") )
			{
				throw new ArgumentException( "newValue must be of type Inventory.", "newValue" );
			}
		}
      
		protected override void OnValidate( Object value )
		{
			if( value.GetType() != System.Type.GetType("StockTaker.Inventory") )
			{
				throw new ArgumentException( "value must be of type Inventory." );
			}
		}
	}
}
