/*
 * Keeps StockListFile entries, each holding a file name and its mnemonic reference points, and
 * searches them by file name or by mnemonic. File names are compared after trimming and
 * upper-casing; mnemonic checks are handed to each file's MnemRefPointCollection. Removing a
 * mnemonic edits that inner collection first and drops the whole file once its last reference is
 * gone. Writes through List accept only exact StockListFile instances.
 */
using System;
using System.Collections;

namespace StockTaker
{
	/// <summary>
	/// Summary description for SLFCollection.
	/// </summary>
	public class SLFCollection : CollectionBase
	{
		public StockListFile this[int index]
		{
			get{ return( StockListFile ) List[index]; }
			set{ List[index] = value; }
		}  
   
		public int Add( StockListFile value )
		{
			return( List.Add( value ) );
		}

		public int Add( SLFCollection collection )
		{
			foreach( StockListFile slf in collection )
			{
				List.Add( slf );
			}
			return List.Count - 1;
		}
      
		public int IndexOf( StockListFile value )
		{
			return( List.IndexOf( value ) );
		}

		/// <summary>
		/// Counts entries until a name matches. If the loop runs off the end, count equals
		/// List.Count and -1 is returned. With names ["a.xml","B.XML"] and the argument " b.xml ",
		/// the result is 1.
		/// </summary>
		public int IndexOf( string szFileName )
		{
			int count = 0;
			foreach( StockListFile slf in List )
			{
				if( slf.FileName.Trim().ToUpper() == szFileName.Trim().ToUpper() )
					break;
				count++;
			}
			if( count < List.Count )
				return count;
			else
				return -1;
		}
      
		public void Insert( int index, StockListFile value )
		{
			List.Insert( index, value );
		}
      
		public void Remove( StockListFile value )
		{
			List.Remove( value );
		}

		/// <summary>
		/// Scans files in order and removes the first matching reference from each file that holds
		/// the mnemonic, so it can be taken out of several files. When a file's references drop to
		/// zero, that file is removed and the loop stops, leaving later files untouched.
		/// </summary>
		public void Remove( string szMnemonic )
		{
			try
			{
				for( int count = 0 ; count < List.Count ; count++ )
				{
					if( this[count].MnemonicRefs.Contains( szMnemonic ) )
					{
						this[count].MnemonicRefs.Remove( szMnemonic );
						if( this[count].MnemonicRefs.Count == 0 )
						{
							List.RemoveAt( count );
							break;
						}
					}
				}
			}
			catch( Exception e )
			{
				// Any failure during the scan is logged and then rethrown to the caller.
				STLogger.LogException( e );
				throw e;
			}
		}
     
		/// <summary>
		/// True if any file's references hold the mnemonic under the trimmed, case-blind rule.
		/// </summary>
		public bool Contains( string szMnemonic )
		{
			foreach( StockListFile slf in List )
			{
				if( slf.MnemonicRefs.Contains( szMnemonic ) )
					return true;
			}
			return false;
		}
      
		protected override void OnInsert( int index, Object value )
		{
			if( value.GetType() != System.Type.GetType("StockTaker.StockListFile") )
			{
				throw new ArgumentException( "value must be of type StockListFile.", "value" );
			}
		}
      
		protected override void OnRemove( int index, Object value )
		{
			if( value.GetType() != System.Type.GetType("StockTaker.StockListFile") )
			{
				throw new ArgumentException( "value must be of type StockListFile.", "value" );
			}
		}
      
		protected override void OnSet( int index, Object oldValue, Object newValue )
		{
			if( newValue.GetType() != System.Type.GetType("StockTaker.StockListFile") )
			{
				throw new ArgumentException( "newValue must be of type StockListFile.", "newValue" );
			}
		}
      
		protected override void OnValidate( Object value )
		{
			if( value.GetType() != System.Type.GetType("StockTaker.StockListFile") )
			{
				throw new ArgumentException( "value must be of type StockListFile." );
			}
		}
	}

}
