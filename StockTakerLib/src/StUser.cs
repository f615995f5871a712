/*
 * Holds a user's display name and numeric id, plus constant names for user columns and for the two
 * properties. The default user has an empty name and id -1. The first-and-last-name constructor
 * trims each part and joins them with one space, so " A " and "B " give "A B"; a null part throws
 * at Trim.
 */
using System;

namespace StockTaker
{
	/// <summary>
	/// Summary description for StUser.
	/// </summary>
	public class StUser
	{
		private string m_szFullName;
		private int m_UserId;

		#region Properties
		public static readonly string UR_ID_COL = "UR_ID";
		public static readonly string UR_USR_NAME_COL = "UR_UserName";
		public static readonly string UR_PWRD_COL = "UR_Password";
		public static readonly string UR_FNAME_COL = "UR_FirstName";
		public static readonly string UR_LNAME_COL = "UR_LastName";

		/// <summary>
		/// These strings equal the names of the FullName and UserId properties, for code that
		/// refers to them by name.
		/// </summary>
		public static readonly string FULL_NAME_PROP = "FullName";
		public static readonly string USER_ID_PROP = "UserId";
		public string FullName
		{
			get
			{
				return m_szFullName;
			}
			set
			{
				m_szFullName = value;
			}
		}

		public int UserId
		{
			get
			{
				return m_UserId;
			}
			set
			{
				m_UserId = value;
			}
		}

		#endregion

		#region Constructors
		public StUser()
		{
			m_szFullName = string.Empty;
			m_UserId = -1;
		}

		public StUser( string szFName, string szLName, int userId )
		{
			m_szFullName = szFName.Trim() + " " + szLName.Trim();
			m_UserId = userId;
		}

		public StUser( string szFullName, int userId )
		{
			m_szFullName = szFullName;
			m_UserId = userId;
		}
		#endregion
	}



}
