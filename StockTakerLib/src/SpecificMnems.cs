/*
 * Groups a set of mnemonics with the stock list files that hold them and a list of invalid file
 * names, and defines schedule details with their typed collection. SpecificMnems has no logic of
 * its own. Its default constructor gives empty, non-null parts. The other constructor stores
 * whatever references it is given, nulls included, so callers holding those collections see each
 * other's changes. ScheduleDetails starts with an empty description and id -1.
 * SchedDetailsCollection accepts only exact ScheduleDetails instances through its List hooks.
 */
using System;
using System.Collections;

namespace StockTaker
{
	/// <summary>
	/// Uses 2 arrays that match, at a given index, to arrays StockItems, Mnemonics and the 
	/// corresponding StockListFile.  Also maintaines a list of invalid XML filenames - this
	/// will come into play later when we list the inventory size and we may try to filter out
	/// questionable files
	/// </summary>
	public class SpecificMnems
	{
		/// <summary>
		/// Starts as a zero-length array rather than null, so callers can read Length without a
		/// null check.
		/// </summary>
		private string[] m_InvalidFileNames;
		private MnemonicCollection m_MnemCollection;
        private SLFCollection m_SlfCollection;

		public MnemonicCollection Mnemonics
		{
			get
			{ 
                return m_MnemCollection;
			}
			set
			{
                m_MnemCollection = value;
			}
		}

        public SLFCollection StockListFiles
		{
			get
			{
				return m_SlfCollection;
			}
			set
			{
				m_SlfCollection = value;
			}
		}

		public string[] InvalidFileNames
		{
			get
			{
				return m_InvalidFileNames;
			}
			set
			{
				m_InvalidFileNames = value;
			}
		}

		public SpecificMnems() 
		{
			// All three parts are created here, so a default instance never hands out null from
			// its properties unless a setter assigns null.
			m_InvalidFileNames = new string[0];
            m_MnemCollection = new MnemonicCollection();
            m_SlfCollection = new SLFCollection();
		}

		public SpecificMnems( string[] invalidFileNames, MnemonicCollection mnemonics, SLFCollection slfs )
		{
			m_InvalidFileNames = invalidFileNames;
			m_MnemCollection = mnemonics;
            m_SlfCollection = slfs;
		}
	}


	public class ScheduleDetails
	{
		private long m_ScheduleId;
		private string m_szDescription;

		public long ScheduleId
		{
			get
			{
				return m_ScheduleId;
			}
			set
			{
				m_ScheduleId = value;
			}
		}

		public string Description
		{
			get
			{
				return m_szDescription;
			}
			set
			{
				m_szDescription = value;
			}
		}

		/// <summary>
		/// The id is -1 until a caller assigns one through ScheduleId.
		/// </summary>
		public ScheduleDetails()
		{
			m_szDescription = "";
			m_ScheduleId = -1;
		}
	}

	public class SchedDetailsCollection : CollectionBase
	{
		public ScheduleDetails this[int index]
		{
			get{ return( ScheduleDetails ) List[index]; }
			set{ List[index] = value; }
		}  
   
		public int Add( ScheduleDetails value )
		{
			return( List.Add( value ) );
		}
      
		public int IndexOf( ScheduleDetails value )
		{
			return( List.IndexOf( value ) );
		}
      
		public void Insert( int index, ScheduleDetails value )
		{
			List.Insert( index, value );
		}
      
		public void Remove( ScheduleDetails value )
		{
			List.Remove( value );
		}
      
		public bool Contains( ScheduleDetails value )
		{
			// If value is not of type ScheduleDetails, this will return false.
			return( List.Contains( value ) );
		}
      
		/// <summary>
		/// Exact type match: a subclass of ScheduleDetails would throw here too.
		/// </summary>
		protected override void OnInsert( int index, Object value )
		{
			if( value.GetType() != System.Type.GetType("StockTaker.ScheduleDetails") )
			{
				throw new ArgumentException( "value must be of type ScheduleDetails.", "value" );
			}
		}
      
		protected override void OnRemove( int index, Object value )
		{
			if( value.GetType() != System.Type.GetType("StockTaker.ScheduleDetails") )
			{
				throw new ArgumentException( "value must be of type ScheduleDetails.", "value" );
			}
		}
      
		protected override void OnSet( int index, Object oldValue, Object newValue )
		{
			if( newValue.GetType() != System.Type.GetType("StockTaker.ScheduleDetails") )
			{
				throw new ArgumentException( "newValue must be of type ScheduleDetails.", "newValue" );
			}
		}
      
		protected override void OnValidate( Object value )
		{
			if( value.GetType() != System.Type.GetType("StockTaker.ScheduleDetails") )
			{
				throw new ArgumentException( "value must be of type ScheduleDetails." );
			}
		}
	}
}
