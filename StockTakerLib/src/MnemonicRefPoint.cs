/*
 * Couples a mnemonic string with a long offset into a file. The parameterless constructor gives an
 * empty mnemonic at offset 0, and the other constructor stores both values as given.
 */
namespace StockTaker
{
	/// <summary>
	/// Summary description for MnemonicRefPoint.
	/// </summary>
	public class MnemonicRefPoint
	{
		private string m_szInventoryMnemonic;
		private long m_FileOffset;

		public string Mnemonic
		{
			get
			{ 
				return m_szInventoryMnemonic; 
			}
			set
			{ 
				m_szInventoryMnemonic = value; 
			}
		}

		public long Offset
		{
			get
			{ 
				return m_FileOffset; 
			}
			set
			{ 
				m_FileOffset = value; 
			}
		}

		public MnemonicRefPoint()
		{
			m_szInventoryMnemonic = "";
			m_FileOffset = 0;
		}

		public MnemonicRefPoint( string szMnemonic, long offset )
		{
			m_szInventoryMnemonic = szMnemonic;
			m_FileOffset = offset;
		}
	}
}
