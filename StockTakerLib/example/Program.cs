/*
 * Builds four stock items, sorts the one collection in place with several comparers (ascending or
 * descending) and prints it after each sort. It then runs location and stock-number searches on
 * the order left by the last sort. Finally it writes a StockTaker.ini into the folder named by the
 * first argument, or the current folder, and echoes the file's lines.
 */
using System;
using System.IO;
using StockTaker;

// A short tour of the StockTaker library: stock items sorted and searched, and a settings file written.
// Usage: Example.exe [folder for StockTaker.ini] (default: the current folder)
class Program
{
	/// <summary>
	/// Fills a StockItem through its property setters, so the sample data below fits on one line
	/// per item.
	/// </summary>
	static StockItem Item( string szLocation, string szStockNumber, string szDescription, int qty )
	{
		StockItem item = new StockItem();
		item.Location = szLocation;
		item.StockNumber = szStockNumber;
		item.Description = szDescription;
		item.QuantityOnHand = qty;
		return item;
	}

	static void Print( string szTitle, StockItemCollection items )
	{
		Console.WriteLine( szTitle );
		foreach( StockItem item in items )
			Console.WriteLine( "  {0,-4} {1,-8} {2,-10} qty {3}", item.Location, item.StockNumber, item.Description, item.QuantityOnHand );
	}

	static void Main( string[] args )
	{
		StockItemCollection items = new StockItemCollection();
		items.Add( Item( "C3", "000417", "Gauze", 12 ) );
		items.Add( Item( "A1", "123456", "Syringes", -1 ) );
		items.Add( Item( "B2", "SL-77", "Gloves", 40 ) );
		items.Add( Item( "A1", "555", "Bandages", 3 ) );

		// The bool picks the direction: true gives ascending order here and false gives
		// descending, as the second sort shows.
		items.Sort( new ItemLocDescComparer(), true );
		Print( "By location and description:", items );
		items.Sort( new QoHComparer(), false );
		Print( "By quantity on hand, descending:", items );
		items.Sort( new StockItemNumberComparer(), true );
		Print( "By stock number:", items );
		Console.WriteLine( "Items inventoried: {0}", items.ItemsInventoried() );

		items.Sort( new StockItemComparer(), true );
		Print( "By location (for LocationSearch):", items );
		foreach( string szLocation in new string[] { "B2", "B", "Z9" } )
			Console.WriteLine( "LocationSearch(\"{0}\") -> index {1}", szLocation, items.LocationSearch( szLocation, szLocation.Length ) );
		// The tests expect numeric input to be compared as a number, so "417" should find
		// "000417". "1234567890" is longer than Inventory.StockNumberSize and gives -1 there.
		foreach( string szNumber in new string[] { "417", "SL-77", "1234567890" } )
			Console.WriteLine( "SearchStockNumComplete(\"{0}\") -> index {1}", szNumber, items.SearchStockNumComplete( szNumber ) );

		// The first argument, when given, is used as the folder without any check that it exists.
		string szFolder = args.Length > 0 ? args[0] : Directory.GetCurrentDirectory();
		// No licence key: a placeholder only.
		StockTakerIni.CreateIni( szFolder, "", "HF01", "Example facility", "HF01_", StockTakerIni.DEFAULT_WS_URL, true, "", ComponentType.STOCKTAKER, "100" );
		// CreateIni names the file INI_FILE_NAME inside the folder it is given, so the path is
		// rebuilt here to read it back.
		string szIni = Path.Combine( szFolder, StockTakerIni.INI_FILE_NAME );
		Console.WriteLine( "Wrote {0}:", szIni );
		foreach( string szLine in File.ReadAllLines( szIni ) )
			Console.WriteLine( "  " + szLine );
	}
}
