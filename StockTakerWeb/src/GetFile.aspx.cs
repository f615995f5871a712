/*
 * Returns one file from a health facility's folder as a plain-text attachment. Page_Load asks
 * GetPath for the folder stored for the HFID query value, choosing HF_MofPath when T is SL and
 * HF_MifPath otherwise. It then appends the file name taken from FileId and writes that file to
 * the response.
 */
using System;
using System.IO;
using System.Data.OleDb;
using System.Configuration;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

		
namespace StockTaker
{
		/// <summary>
		/// This page viewer will return the contents of a file to the stream
		/// </summary>
		public class GetFile : System.Web.UI.Page
		{
			protected void Page_Load(object sender, System.EventArgs e)
			{				
				string szPath = GetPath(Request.QueryString["HFID"], Request.QueryString["T"]);
				// Path.GetFileName keeps only the last segment of FileId, so the file is read
				// directly inside the facility folder. The stored folder path must end with a
				// separator for the plain concatenation below to form a valid path.
				string szFileName = Path.GetFileName(Request.QueryString["FileId"]);

				Response.ContentType = "text/plain";
				Response.AppendHeader("content-disposition", "attachment; filename=" + Request.QueryString["FileId"]);
				Response.WriteFile(szPath + szFileName);	
				// End stops page processing here, so nothing else is appended to the file
				// contents.
				Response.End();	
			}

			protected string GetPath(string HFID, string PathType)
			{
				System.Data.OleDb.OleDbConnection dbConnection = new System.Data.OleDb.OleDbConnection();
                dbConnection.ConnectionString = ConfigurationSettings.AppSettings["DbConnectionString"];
				dbConnection.Open();	
				string szPathType = "";

				if (PathType == "SL")
				{
					szPathType = " HF_MofPath";
				}
				else
				{
					szPathType = " HF_MifPath";
				}
	
				// Only one of two fixed column names is ever concatenated in, and the facility ID
				// travels as a parameter. OLE DB binds parameters by their order, so this single
				// parameter fills the one placeholder.
				OleDbCommand pathSelect = new OleDbCommand("SELECT " + szPathType + " FROM HealthFacility WHERE " + " HF_ID = @hfid;", dbConnection);
				
				OleDbParameter parmHfid = new OleDbParameter("hfid", OleDbType.VarChar);
				parmHfid.Value = HFID;
				pathSelect.Parameters.Add(parmHfid);
		
				try
				{
					// ExecuteScalar returns the first column of the first row, or null when no
					// facility matches. The finally block closes the connection whether or not the
					// query throws.
					return (string)pathSelect.ExecuteScalar();
				}
				finally
				{
					dbConnection.Close();
				}
			}

		}

}
