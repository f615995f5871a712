/*
 * Appends a time-stamped line to a per-day log file whose name is built from the caller's path
 * prefix, an ID and today's date, and swallows any error so that logging cannot fail the caller.
 */
using System;
using System.IO;

namespace StockTaker
{
	public class EventLogger
	{
		public EventLogger() {}

		public void LogEvent(string szEventMessage, string szFileID, string szLogPath)
		{
			string szLogFile = "";

			try
			{
				szLogFile = szLogPath;
				
				szLogFile += szFileID;
				szLogFile += "-" + DateTime.Today.ToString("ddMMyyyy");
				szLogFile += ".log";

				//Application log

				using (StreamWriter objWriter = new StreamWriter(szLogFile, true))
				{
					objWriter.Write(DateTime.Now.ToShortTimeString() + ":  ");
					objWriter.Write(szEventMessage + "\r\n");
				}
			}
			catch
			{
			}

		}
	}
}
