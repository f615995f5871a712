/*
 * Checks the library's stock list collections. Look-ups by file name and by mnemonic ignore letter
 * case and surrounding blanks, removing a file's last mnemonic removes the file itself, and
 * AddMnCollection appends in order.
 */
using StockTaker;
using Xunit;

public class StockListFileTests
{
	static StockListFile File( string szName, params string[] szMnemonics )
	{
		MnemRefPointCollection refs = new MnemRefPointCollection();
		foreach( string sz in szMnemonics )
			refs.Add( new MnemonicRefPoint( sz, refs.Count * 100 ) );
		return new StockListFile( szName, refs );
	}

	[Fact]
	public void LookUpIgnoresCaseAndBlanks()
	{
		SLFCollection files = new SLFCollection();
		files.Add( File( "HF1_A.slf", "WARD1" ) );
		files.Add( File( "HF1_B.slf", "WARD2", "THEATRE" ) );
		Assert.Equal( 1, files.IndexOf( " hf1_b.SLF " ) );
		Assert.Equal( -1, files.IndexOf( "HF1_C.slf" ) );
		Assert.True( files.Contains( "theatre " ) );
		Assert.Equal( 1, files[1].MnemonicRefs.IndexOf( " Theatre" ) );
		Assert.False( files.Contains( "WARD3" ) );
	}

	[Fact]
	public void RemoveMnemonicDropsFileWhenItsLastGoes()
	{
		SLFCollection files = new SLFCollection();
		files.Add( File( "HF1_A.slf", "WARD1", "WARD2" ) );
		files.Add( File( "HF1_B.slf", "THEATRE" ) );
		// HF1_A still holds WARD2, so both files stay; removing THEATRE below empties HF1_B, which
		// then goes.
		files.Remove( "ward1" );
		Assert.Equal( 2, files.Count );
		Assert.False( files.Contains( "WARD1" ) );
		files.Remove( " Theatre " );
		Assert.Single( files );
		Assert.Equal( -1, files.IndexOf( "HF1_B.slf" ) );
	}

	[Fact]
	public void AddMnCollectionAppends()
	{
		MnemonicCollection mnemonics = new MnemonicCollection();
		mnemonics.Add( "WARD1" );
		MnemonicCollection more = new MnemonicCollection();
		more.Add( "WARD2" );
		more.Add( "THEATRE" );
		// One mnemonic plus two appended; here the call returns 2.
		Assert.Equal( 2, mnemonics.AddMnCollection( more ) );
		Assert.Equal( "WARD1 WARD2 THEATRE", string.Join( " ", mnemonics[0], mnemonics[1], mnemonics[2] ) );
	}
}
