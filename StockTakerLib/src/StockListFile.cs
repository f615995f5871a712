/*
 * Pairs a file name with the mnemonic reference points found in it. The default constructor gives
 * an empty name and an empty reference collection. The two-argument constructor keeps the given
 * collection, and leaves MnemonicRefs null when it is given null.
 */
namespace StockTaker
{
	/// <summary>
	/// A stock list file and the mnemonic reference points it holds.
	/// </summary>
	public class StockListFile
	{
		private string m_szFileName;
		private MnemRefPointCollection m_MnemonicReferences;

		public string FileName
		{
			get
			{
				return m_szFileName;
			}
			set
			{
				m_szFileName = value;
			}
		}

		public MnemRefPointCollection MnemonicRefs
		{
			get
			{
				return m_MnemonicReferences;
			}
			set
			{
				m_MnemonicReferences = value;
			}
		}

		public StockListFile()
		{
			m_szFileName = "";
			m_MnemonicReferences = new MnemRefPointCollection();
		}

		public StockListFile( string szFileName, MnemRefPointCollection refPoints )
		{
			m_szFileName = szFileName;
			if( refPoints != null )
				m_MnemonicReferences = refPoints;
			else
				m_MnemonicReferences = null;
		}
	}
}
