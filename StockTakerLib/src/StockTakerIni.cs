/*
 * Writes the application's settings file and checks the shape of a licence string. CreateIni
 * writes one setting per line, as the setting name, the delimiter and a value, overwriting any
 * existing file. It closes the writer in finally even when a write fails, and failures are logged
 * and rethrown. ValidateLicence returns the licensed component types, or null when the string has
 * the wrong shape, lists no component, lacks an accepted mode letter or throws.
 */
using System;
using System.IO;
using System.Collections;

namespace StockTaker
{
	/// <summary>
	/// Summary description for StockTakerIni.
	/// </summary>
	public class StockTakerIni
	{
		/// <summary>
		/// Written as the admin password when kiosk mode is on and no password is supplied.
		/// </summary>
		public static readonly string DEFAULT_ADMIN_PW = "2006";
		public static readonly string STOCK_TAKE_DATA_PATH = @"\Program Files\StockTaker\StockTakeFile";
		public static readonly string PARTIAL_STOCK_TAKE_PATH = @"\Program files\StockTaker\IncompleteTransaction";
		/// <summary>
		/// Separates the setting name from its value on every line CreateIni writes.
		/// </summary>
		public static readonly string INI_DELIMITER = "~";
		/// <summary>
		/// The admin password length needs to be fixed for cross platform compatibility
		/// </summary>
		public static readonly int PW_LENGTH = 4; 
		public static readonly string INI_FILE_NAME = "StockTaker.ini";

		public static readonly string DEFAULT_WS_URL = "http://cloud.inventory-host.example/webservices.asmx";
		public const string DEFAULT_DESC = "Facility Description Unavailable";

		/// <summary>
		/// The cache, zero feature, single scan and stock list reset settings are written with an
		/// empty value. The admin password line is always written last, in both branches.
		/// </summary>
		public static void CreateIni( string szIniPath, string szLicence, string szHfId, string szHfDesc, string szHHTFilePrefix, string szWsUrl, bool fKiosk, string szPw, ComponentType defaultComponent, string qtyWarning )
		{
			StreamWriter writer = null;
            
			try
			{
				// The false argument means overwrite: any previous settings file in szIniPath is
				// replaced.
				writer = new StreamWriter( Path.Combine( szIniPath, INI_FILE_NAME ), false );
				
				writer.WriteLine( SettingType.StockTakeBackUp + INI_DELIMITER + STOCK_TAKE_DATA_PATH );
				writer.WriteLine( SettingType.TransactionPath + INI_DELIMITER + PARTIAL_STOCK_TAKE_PATH );
				writer.WriteLine( SettingType.LicenceKey + INI_DELIMITER + szLicence );
				writer.WriteLine( SettingType.FacilityId + INI_DELIMITER + szHfId );
				writer.WriteLine( SettingType.FacilityDesc + INI_DELIMITER + szHfDesc );
				writer.WriteLine( SettingType.HHTFilePrefix + INI_DELIMITER + szHHTFilePrefix );
				writer.WriteLine( SettingType.WebServiceUrl + INI_DELIMITER + szWsUrl );
				writer.WriteLine( SettingType.KioskMode + INI_DELIMITER + fKiosk.ToString() );
				writer.WriteLine( SettingType.CacheMode + INI_DELIMITER );
				writer.WriteLine( SettingType.ZeroFeature + INI_DELIMITER );
				writer.WriteLine( SettingType.SingleScan + INI_DELIMITER );
				writer.WriteLine( SettingType.AllowStockListReset + INI_DELIMITER );
				writer.WriteLine( SettingType.DefaultStart + INI_DELIMITER + defaultComponent );
				writer.WriteLine( SettingType.QtyWarning + INI_DELIMITER + qtyWarning );

				// Kiosk mode always gets a password: the given one when non-empty, otherwise the
				// default. Outside kiosk mode the line is written with no value.
				if( fKiosk )
				{
					if( szPw != null && szPw.Length > 0 )
						writer.WriteLine( SettingType.AdminPw + INI_DELIMITER + szPw );
					else
						writer.WriteLine( SettingType.AdminPw + INI_DELIMITER + DEFAULT_ADMIN_PW );
				}
				else
					writer.WriteLine( SettingType.AdminPw + INI_DELIMITER );
			}
			catch( Exception e )
			{
				STLogger.LogException( e );
				throw e;
			}
			finally
			{
				// writer stays null if the StreamWriter constructor failed, so this check keeps
				// finally from throwing a second exception.
				if( writer != null )
					writer.Close();
			}
		}

		public static ComponentType[] ValidateLicence( string szLicence )
		{
			ArrayList compTypes = new ArrayList();
			bool fValid = false;

			try
			{
				// A null licence throws at Length; the exception is caught below and the method
				// returns null.
				if( szLicence.Length == 10 )
				{
					//R = Retail, W = Warehouse
					//X = Full, I = Unlocked/Infinite
					if( string.Compare( szLicence[2].ToString(), "R", true ) == 0 )
					{
						//Check components
						if( szLicence[3] == '1' )
							compTypes.Add( ComponentType.STOCKTAKER );
						if( szLicence[4] == '1' )
							compTypes.Add( ComponentType.STOCKRECEIVER );

						// With neither component flag set, the licence is rejected even if index 5
						// holds an accepted letter.
						if( compTypes.Count > 0 )
						{
							//Do Licence checking
							if( string.Compare( szLicence[5].ToString(), "X", true ) == 0 ||
								string.Compare( szLicence[5].ToString(), "I", true ) == 0 )
							{
								fValid = true;
							}
						}
					}
				}
			}
			catch( Exception e )
			{
				STLogger.LogException( e );
				return null;
			}



			if( fValid )
				return (ComponentType[])compTypes.ToArray( typeof( ComponentType ) );
			else
				return null;
		}

	}
}
