using System;
using System.IO;
using StockTaker;
using Xunit;

public class SettingsTests
{
	[Theory]
	[InlineData( true, "4321", "AdminPw~4321" )]
	[InlineData( true, "", "AdminPw~2006" )] // kiosk without a password: the default one
	[InlineData( false, "4321", "AdminPw~" )]
	public void CreateIniWritesSettings( bool fKiosk, string szPw, string szAdminLine )
	{
		string szDir = Path.Combine( Path.GetTempPath(), "stini_" + Guid.NewGuid().ToString( "N" ) );
		Directory.CreateDirectory( szDir );
		try
		{
			StockTakerIni.CreateIni( szDir, "placeholder", "HF01", "Ward", "HF01_", "http://127.0.0.1/ws.asmx", fKiosk, szPw, ComponentType.STOCKRECEIVER, "50" );
			string[] lines = File.ReadAllLines( Path.Combine( szDir, "StockTaker.ini" ) );
			Assert.Equal( 15, lines.Length );
			Assert.Equal( "FacilityId~HF01", lines[3] );
			Assert.Equal( "KioskMode~" + fKiosk, lines[7] );
			Assert.Equal( "DefaultStart~STOCKRECEIVER", lines[12] );
			Assert.Equal( szAdminLine, lines[14] );
		}
		finally
		{
			Directory.Delete( szDir, true );
		}
	}

	// Each is refused for one reason; none of these is a licence.
	[Theory]
	[InlineData( "00R11X000" )]  // wrong length
	[InlineData( "00W11X0000" )] // wrong product letter
	[InlineData( "00R00X0000" )] // no component
	[InlineData( "00R11Z0000" )] // wrong licence type
	public void ValidateLicenceRefusesWhatIsNotALicence( string szLicence )
	{
		Assert.Null( StockTakerIni.ValidateLicence( szLicence ) );
	}
}
