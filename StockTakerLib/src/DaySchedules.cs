/*
 * Pairs a day of the week with a collection of schedule details, and keeps a typed list of such
 * pairs. A new DaySchedules starts on Sunday with an empty details collection, so Details is
 * non-null until a caller assigns null. DaySchedsCollection builds on CollectionBase. Its typed
 * Add, Insert, Remove and indexer all go through the base List, which calls the On* hooks. Each
 * hook rejects any object whose runtime type is not exactly DaySchedules.
 */
using System;
using System.Collections;

namespace StockTaker
{
	/// <summary>
	/// Summary description for DaySchedules.
	/// </summary>
	public class DaySchedules
	{
		private DayOfWeek m_WeekDay;
		private SchedDetailsCollection m_SchedDetails;

		public DayOfWeek WeekDay
		{
			get
			{
				return m_WeekDay;
			}
			set
			{
				m_WeekDay = value;
			}
		}

		public SchedDetailsCollection Details
		{
			get
			{
				return m_SchedDetails;
			}
			set
			{
				m_SchedDetails = value;
			}
		}

		/// <summary>
		/// These defaults let a new instance be used at once: the day is Sunday and the details
		/// collection exists but holds nothing.
		/// </summary>
		public DaySchedules()
		{
			m_WeekDay = System.DayOfWeek.Sunday;
			m_SchedDetails = new SchedDetailsCollection();
		}
	}

	
	public class DaySchedsCollection : CollectionBase
	{
		public DaySchedules this[int index]
		{
			get{ return( DaySchedules ) List[index]; }
			set{ List[index] = value; }
		}  
   
		public int Add( DaySchedules value )
		{
			return( List.Add( value ) );
		}
      
		public int IndexOf( DaySchedules value )
		{
			return( List.IndexOf( value ) );
		}
      
		public void Insert( int index, DaySchedules value )
		{
			List.Insert( index, value );
		}
      
		public void Remove( DaySchedules value )
		{
			List.Remove( value );
		}
      
		public bool Contains( DaySchedules value )
		{
			// If value is not of type DaySchedules, this will return false.
			return( List.Contains( value ) );
		}
      
		/// <summary>
		/// The check compares exact runtime types, so an instance of a class derived from
		/// DaySchedules is rejected as well.
		/// </summary>
		protected override void OnInsert( int index, Object value )
		{
			if( value.GetType() != System.Type.GetType("StockTaker.DaySchedules") )
			{
				throw new ArgumentException( "value must be of type DaySchedules.", "value" );
			}
		}
      
		protected override void OnRemove( int index, Object value )
		{
			if( value.GetType() != System.Type.GetType("StockTaker.DaySchedules") )
			{
				throw new ArgumentException( "value must be of type DaySchedules.", "value" );
			}
		}
      
		protected override void OnSet( int index, Object oldValue, Object newValue )
		{
			if( newValue.GetType() != System.Type.GetType("StockTaker.DaySchedules") )
			{
				throw new ArgumentException( "newValue must be of type DaySchedules.", "newValue" );
			}
		}
      
		/// <summary>
		/// CollectionBase calls this before insert, set and remove through List. A null value
		/// throws at GetType before this message is reached.
		/// </summary>
		protected override void OnValidate( Object value )
		{
			if( value.GetType() != System.Type.GetType("StockTaker.DaySchedules") )
			{
				throw new ArgumentException( "value must be of type DaySchedules." );
			}
		}
	}
}
