using System;
using System.IO;

namespace StockTaker
{
	/// <summary>
	/// A static library which logs exceptions to a local file
	/// This covers a large degree of the code as exceptions are caught at a lower level and passed up
	/// Then if logging is desired the exception can be logged and passed back up, this was to reduce
	/// calls to the logger as well as centralize and facilitate the log feature.
	/// </summary>
	public class STLogger
	{
		public STLogger()
		{
		}

		/// <summary>
		/// Writes only when the log file already exists. It is never created here, so deleting it
		/// turns logging off.
		/// </summary>
		public static void LogException( Exception e )
		{
			string szLogPath = @"\Program Files\StockTaker\st_log.txt";
			if( File.Exists( szLogPath ) )
			{
				using( StreamWriter writer = File.AppendText( szLogPath ) )
				{
					writer.WriteLine( DateTime.Now.ToString() );
					if( e is System.Net.WebException )
					{
						// The cast gives null when no response arrived or the response is not
						// HTTP. In that case the status block is skipped.
						System.Net.HttpWebResponse response = ( (System.Net.WebException)e ).Response as System.Net.HttpWebResponse;
						if( response != null )
						{
							writer.WriteLine( response.Headers );
							// Writes numeric code, name and description, e.g. "404 - NotFound -
							// Not Found".
							writer.WriteLine( (int)response.StatusCode + " - " + response.StatusCode + " - " + response.StatusDescription );
							writer.WriteLine();
						}
					}
					writer.WriteLine( e.ToString() );
					writer.WriteLine( "-------------------------------------------------" );
					writer.WriteLine();
				}
			}
		}
	}
}
