/*
 * Checks that STLogger.LogException writes nothing while its log file is missing and appends an
 * entry once the file exists. It creates the folder, and the file if needed, and afterwards
 * removes only what it created itself.
 */
using System;
using System.IO;
using StockTaker;
using Xunit;

public class LoggerTests
{
	// STLogger writes to \Program Files\StockTaker\st_log.txt: /Program Files/StockTaker/st_log.txt under MONO_IOMAP=all
	[Fact]
	public void LogExceptionAppendsWhereItsFileExists()
	{
		string szRoot = "/Program Files", szDir = szRoot + "/StockTaker", szLog = szDir + "/st_log.txt";
		// Taken before anything is created, so the finally block deletes only what this test made
		// and leaves an existing log in place.
		bool fMadeRoot = !Directory.Exists( szRoot ), fMadeDir = !Directory.Exists( szDir ), fMadeLog = !File.Exists( szLog );
		string szMark = "logtest " + Guid.NewGuid();
		try
		{
			Directory.CreateDirectory( szDir );
			if( fMadeLog )
			{
				// Reached only when no log existed beforehand; the logger must not create the
				// file.
				STLogger.LogException( new Exception( szMark ) );
				Assert.False( File.Exists( szLog ) ); // no file, no log
				File.WriteAllText( szLog, "earlier entry" + Environment.NewLine );
			}
			string szBefore = File.ReadAllText( szLog );
			STLogger.LogException( new Exception( szMark ) );
			string szAfter = File.ReadAllText( szLog );
			// The earlier text must stay unchanged at the start, and the new entry must come after
			// it.
			Assert.StartsWith( szBefore, szAfter );
			Assert.Contains( szMark, szAfter.Substring( szBefore.Length ) );
		}
		finally
		{
			if( fMadeLog && File.Exists( szLog ) ) File.Delete( szLog );
			if( fMadeDir ) Directory.Delete( szDir );
			if( fMadeRoot ) Directory.Delete( szRoot );
		}
	}
}
