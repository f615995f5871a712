using System.Reflection;
using System.Resources;

namespace StockTaker
{
    /// <summary>
    /// Summary description for ResMgr.
    /// </summary>
	//*********************************************************************************
	// This class is used to access the resource strings contained in the Scheduler language resource.
    // Usage EXAMPLE: string strRes = ResMgr.Instance.GetString("NoSchedData")
	//*********************************************************************************
    public class ResMgr 
	{
		// to preserve singleton property
		private static ResMgr m_Instance = null;
		private static readonly object m_Padlock = new object();
       
        public static ResMgr Instance
		{
			get
			{
				// Every read takes the lock, so concurrent first requests create only one
				// instance.
				lock (m_Padlock)
				{
					if ( m_Instance == null )
					{
						m_Instance = new ResMgr();
					}
					return m_Instance;
				}
			}
		}

        // Variables

		private System.Resources.ResourceManager m_ResMgr;

        // Methods 
	
		private ResMgr()
        {
			// change this path when you change the resource file name
            this.m_ResMgr = new ResourceManager("StockTaker.SchedulerStrings", Assembly.GetExecutingAssembly());
        }
        
		//Return the string value for the given id from the resource file.Throws exception if there is a problem with getting the resource 
		public string GetString(string szResourceId)
		{
			// ResourceManager.GetString returns null for an id that is not in the resource, so
			// callers can receive null.
			return m_ResMgr.GetString(szResourceId);
		}
    }
}
