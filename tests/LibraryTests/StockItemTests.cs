/*
 * Tests StockItemCollection sorting and searching on small collections built from
 * "location,number,description,qty" strings. They also test the upload and record checks of
 * InventoryCollection, and that each typed collection refuses an element of the wrong type.
 */
using System;
using System.Collections;
using System.Linq;
using StockTaker;
using Xunit;

public class StockItemTests
{
	/// <summary>
	/// Splits each string on commas into the four fields; a quantity that is not an integer makes
	/// int.Parse throw.
	/// </summary>
	static StockItemCollection Items( params string[] szItems ) // "location,number,description,qty"
	{
		StockItemCollection items = new StockItemCollection();
		foreach( string sz in szItems )
		{
			string[] f = sz.Split( ',' );
			items.Add( new StockItem { Location = f[0], StockNumber = f[1], Description = f[2], QuantityOnHand = int.Parse( f[3] ) } );
		}
		return items;
	}

	[Theory]
	[InlineData( typeof( StockItemComparer ), "Location", "A1 A1 B2 C3" )]
	[InlineData( typeof( ItemLocDescComparer ), "Description", "Gauze Swabs Gloves Bandage" )]
	[InlineData( typeof( ItemDescComparer ), "Description", "Bandage Gauze Gloves Swabs" )]
	[InlineData( typeof( StockItemNumberComparer ), "StockNumber", "050 100 200 300" )]
	[InlineData( typeof( QoHComparer ), "QuantityOnHand", "1 5 7 9" )]
	public void SortOrdersByComparerBothWays( Type comparer, string szProperty, string szExpected )
	{
		// Descriptions, numbers and quantities are all distinct, and only the location A1 repeats.
		// Because tied items print alike, StockItemComparer's ascending and descending strings
		// stay exact reverses of each other.
		StockItemCollection items = Items( "B2,300,Gloves,5", "A1,100,Swabs,9", "A1,200,Gauze,1", "C3,050,Bandage,7" );
		// Reads the named property of every item by reflection after each sort, so one test body
		// serves all five comparers.
		Func<string> order = () => string.Join( " ", items.Cast<StockItem>().Select( i => typeof( StockItem ).GetProperty( szProperty ).GetValue( i ) ) );
		items.Sort( ( IComparer )Activator.CreateInstance( comparer ), true );
		Assert.Equal( szExpected, order() );
		items.Sort( ( IComparer )Activator.CreateInstance( comparer ), false );
		// Descending must be the exact reverse of the ascending order asserted just before.
		Assert.Equal( string.Join( " ", szExpected.Split( ' ' ).Reverse() ), order() );
	}

	[Theory]
	[InlineData( "B2", 1 )] // found
	[InlineData( "C", 2 )]  // nearest following
	[InlineData( "Z", 2 )]  // past the end: the last
	public void LocationSearchGivesNearestIndex( string szLocation, int expected )
	{
		// Already in location order, so the indexes asserted are positions in this order: "C"
		// lands on D4 at 2, and "Z" sorts past the end onto the last item, also 2.
		StockItemCollection items = Items( "A1,1,x,-1", "B2,2,x,-1", "D4,3,x,-1" );
		Assert.Equal( expected, items.LocationSearch( szLocation, szLocation.Length ) );
	}

	[Theory]
	[InlineData( "0100", 1 )]        // numeric, compared as numbers
	[InlineData( " SL-77 ", 0 )]     // not numeric, compared as text
	[InlineData( "1234567890", -1 )] // longer than a stock number
	[InlineData( "999", -1 )]
	public void SearchStockNumComplete( string szNumber, int expected )
	{
		// "0100" finds "100" at index 1 by numeric value. " SL-77 " still finds SL-77 despite the
		// spaces. "1234567890" gives -1 even though an item holds that exact number.
		StockItemCollection items = Items( "A1,SL-77,x,-1", "A2,100,x,-1", "A3,1234567890,x,-1" );
		Assert.Equal( expected, items.SearchStockNumComplete( szNumber ) );
	}

	[Theory]
	[InlineData( "555", 3, 1 )]
	[InlineData( "12", 3, 0 )] // no match for the length: the first that starts with it
	[InlineData( "777", 3, -1 )]
	[InlineData( "1234567890", 10, -1 )]
	public void SearchStockNumPartial( string szNumber, int length, int expected )
	{
		// "12" with length 3 matches no item on three characters, and the expected result is 0,
		// the first item starting with "12".
		StockItemCollection items = Items( "A1,123456,x,-1", "A2,555,x,-1", "A3,1234567890,x,-1" );
		Assert.Equal( expected, items.SearchStockNumPartial( szNumber, length ) );
	}

	[Fact]
	public void InventoriesToUploadAndToRecord()
	{
		InventoryCollection inventories = new InventoryCollection();
		Inventory inv = new Inventory { Uploaded = true, StockItems = Items( "A1,1,x,-1" ) };
		inventories.Add( inv );
		Assert.False( inventories.InventoriesToBeUploaded() );
		Assert.False( inventories.InventoriesToBeRecorded() );
		// While the only item has -1 the inventory needs no recording; adding an item with
		// quantity 0 turns InventoriesToBeRecorded true.
		inv.StockItems.Add( new StockItem { QuantityOnHand = 0 } );
		Assert.True( inventories.InventoriesToBeRecorded() );
		// A new Inventory starts with Uploaded false, so adding it makes InventoriesToBeUploaded
		// true.
		Inventory second = new Inventory();
		inventories.Add( second );
		Assert.True( inventories.InventoriesToBeUploaded() );
		Assert.Equal( 1, inventories.IndexOf( second ) );
	}

	[Theory]
	[InlineData( typeof( StockItemCollection ) )]
	[InlineData( typeof( InventoryCollection ) )]
	[InlineData( typeof( SLFCollection ) )]
	[InlineData( typeof( MnemRefPointCollection ) )]
	[InlineData( typeof( MnemonicCollection ) )]
	public void TypedCollectionRefusesAnotherType( Type collection )
	{
		IList list = ( IList )Activator.CreateInstance( collection );
		// Adds through the non-generic IList, so the boxed int reaches the collection's own type
		// check and must raise ArgumentException.
		Assert.Throws<ArgumentException>( () => list.Add( 42 ) );
	}
}
