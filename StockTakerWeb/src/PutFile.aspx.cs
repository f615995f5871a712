/*
 * Lets a user pick a health facility and upload a file into that facility's receive directory,
 * listing the .inv files already there. On the first request the facility table is read and bound
 * to the dropdown, and the upload controls stay disabled. On each postback with a facility
 * selected, Page_Load enables the upload, re-reads the facility rows and lists the directory
 * stored in the row's fourth column. Button1_Click then reads that same column from the rows
 * Page_Load just filled and saves the posted file there, after IsInFolder confirms the name cannot
 * leave the directory.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using System.Configuration;
using System.Data.OleDb;
using System.Globalization;

using System.Collections.Generic;
using System.IO;


namespace StockTaker
{
	/// <summary>
	/// Summary description for PutFile.
	/// </summary>
	public class PutFile : System.Web.UI.Page
	{
        #region Designer generated

        /// <summary>
        /// Bound to the FileInfo array of *.inv files found in the selected facility's directory.
        /// </summary>
        protected System.Web.UI.WebControls.DataGrid hhtfileList;
		/// <summary>
		/// Shows HF_Name with HF_ID as value; a placeholder sits at index 0, so dropdown index i
		/// maps to data row i - 1.
		/// </summary>
		protected System.Web.UI.WebControls.DropDownList cboFacilities;

        /// <summary>
        /// Created anew on every request by InitializeComponent, so it holds facility rows only
        /// after Page_Load fills it during that same request.
        /// </summary>
        protected System.Data.DataSet m_FacilityDataSet;
        protected System.Data.OleDb.OleDbDataAdapter m_FacilityDataAdaptor;
        protected System.Data.OleDb.OleDbConnection m_DbConnection;
        protected System.Data.OleDb.OleDbCommand oleDbSelectCommand1;
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.WebControls.Label lblTitle;
        protected System.Web.UI.WebControls.Label lblSelectFacility;
        protected System.Web.UI.WebControls.Button btnFacilitySelect;
        protected System.Web.UI.WebControls.FileUpload FileUpload1;
        protected System.Web.UI.WebControls.Button Button1;
        protected System.Web.UI.WebControls.Label Label1;

        #endregion

        /// <summary>
        /// The select sorts by HF_Name, so rows come back in the same order on every fill; that
        /// keeps dropdown index - 1 pointing at the same facility on later postbacks.
        /// </summary>
        private void InitializeComponent()
        {
            // Form Controls
            this.m_DbConnection = new System.Data.OleDb.OleDbConnection();
            this.m_FacilityDataSet = new System.Data.DataSet();
            this.m_FacilityDataAdaptor = new System.Data.OleDb.OleDbDataAdapter();
            // 
            // m_FacilityDataSet
            // 
            this.m_FacilityDataSet.DataSetName = "NewDataSet";
            this.m_FacilityDataSet.Locale = new System.Globalization.CultureInfo("en-CA");
            // 
            // oleDbSelectCommand1
            // 
            this.oleDbSelectCommand1 = new System.Data.OleDb.OleDbCommand();
            this.oleDbSelectCommand1.CommandText = "SELECT HF_ID, HF_Name, HF_MifPath, HF_MofPath, HF_NprPath FROM HealthFacility ORD" +
                "ER BY HF_Name";
            this.oleDbSelectCommand1.Connection = this.m_DbConnection;
            // 
            // m_FacilityDataAdaptor
            // 
            this.m_FacilityDataAdaptor.SelectCommand = this.oleDbSelectCommand1;
            this.m_FacilityDataAdaptor.TableMappings.AddRange(new System.Data.Common.DataTableMapping[] {
            new System.Data.Common.DataTableMapping("Table", "HealthFacility", new System.Data.Common.DataColumnMapping[] {
                                                                                                  new System.Data.Common.DataColumnMapping("HF_ID", "HF_ID"),
                                                                                                  new System.Data.Common.DataColumnMapping("HF_Name", "HF_Name"),
                                                                                                  new System.Data.Common.DataColumnMapping("HF_MifPath", "HF_MifPath"),
                                                                                                  new System.Data.Common.DataColumnMapping("HF_MofPath", "HF_MofPath")})});

        }
		#region Web Form Designer generated code

		protected override void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			base.OnInit(e);

            // Set after InitializeComponent because the connection object is created there; the
            // value comes from the DbConnectionString app setting.
            m_DbConnection.ConnectionString = System.Configuration.ConfigurationSettings.AppSettings["DbConnectionString"];
		}
		#endregion
		// < ----------------------------------------------------------------- - >

		// < ----------------------------------------------------------------- - >

		protected void Page_Load(object sender, System.EventArgs e)
		{
			if (!this.Page.IsPostBack)
			{

				// Load Data
				m_FacilityDataAdaptor.Fill(m_FacilityDataSet,"Facility");
				cboFacilities.DataSource = m_FacilityDataSet;
				cboFacilities.DataTextField = "HF_Name";
				cboFacilities.DataValueField = "HF_ID";
				cboFacilities.DataBind();

				// Inserted after DataBind so the bound items shift down by one, which is why later
				// lookups subtract 1 from SelectedIndex.
				this.cboFacilities.Items.Insert(0, "Select a health facility");
				this.cboFacilities.SelectedIndex = 0;

                // Upload stays off until a real facility is chosen on a postback.
                FileUpload1.Enabled = false;
                Button1.Enabled = false;
			}
            else
            {
                // Clears any message left from the previous request before this one reports
                // anything.
                Label1.Text = "";

                // Index 0 is the placeholder, so only values above 0 name a facility.
                if (cboFacilities.SelectedIndex > 0)
                {
                    FileUpload1.Enabled = true;
                    Button1.Enabled = true;

                    // Load Data
                    m_FacilityDataAdaptor.Fill(m_FacilityDataSet, "Facility");

                    // Get reference to root receiver directory
                    DirectoryInfo sourceRootDirInfo = new DirectoryInfo((string)m_FacilityDataSet.Tables["Facility"].Rows[(cboFacilities.SelectedIndex - 1)][3]);
                    
                    // Column 3 is HF_MofPath in the SELECT's column order; choosing dropdown index
                    // 2 reads row 1. A missing directory just leaves the grid unbound.
                    try
                    {
                        if (sourceRootDirInfo.Exists == true)
                        {
                            // Get list of HHT files in the directoy of the selected facility
                            hhtfileList.DataSource = sourceRootDirInfo.GetFiles("*.inv");
                            hhtfileList.DataBind();
                        }
                    }
                    catch (Exception ex)
                    {
                        // Directory access failures are shown to the user rather than thrown.
                        Label1.Text = "ERROR: " + ex.Message;
                    }

                }
            }
		}

        /// <summary>
        /// Runs after Page_Load in the same postback and relies on it having filled
        /// m_FacilityDataSet, which happens only when a facility is selected; otherwise the table
        /// lookup throws and the catch shows the message.
        /// </summary>
        protected void Button1_Click(object sender, EventArgs e)
        {
            // Has the user selected any files yet?
            if (FileUpload1.HasFile)
            {

                try
                {
                    // The path is joined to the file name by plain concatenation, so the stored
                    // path must end with a directory separator for the file to land inside it.
                    string szTemp = (string)m_FacilityDataSet.Tables["Facility"].Rows[(cboFacilities.SelectedIndex - 1)][3];
                    // Keeps only the last segment of the client-supplied name, e.g. a name with a
                    // client folder prefix becomes just "a.inv".
                    string szFileName = Path.GetFileName(FileUpload1.FileName);
                    if (!IsInFolder(szTemp, szFileName))
                    {
                        // Reported through the catch below as an "ERROR: Invalid file name."
                        // message.
                        throw new ArgumentException("Invalid file name.");
                    }
                    FileUpload1.SaveAs(szTemp + szFileName);
                    // Echoes the client's original file name and the posted byte count.
                    Label1.Text = "File name: " +
                         FileUpload1.PostedFile.FileName + ", " +
                         FileUpload1.PostedFile.ContentLength + " bytes<br>";
                }
                catch (Exception ex)
                {
                    Label1.Text = "ERROR: " + ex.Message;
                }
            }
            else
            {
                Label1.Text = "You have not specified a file.";
            }
        }

        /// <summary>
        /// True when folder + name resolves to a file directly inside the folder. Example: folder
        /// "D:\Recv\" and "a.inv" give "D:\Recv" on both sides, so the result is true.
        /// </summary>
        private static bool IsInFolder(string szFolder, string szFileName)
        {
            // Rejects empty names and names made only of dots and spaces, such as "..".
            if (string.IsNullOrEmpty(szFileName) || szFileName.Trim('.', ' ').Length == 0)
            {
                return false;
            }
            string szTargetDir = Path.GetDirectoryName(Path.GetFullPath(szFolder + szFileName));
            // Appending "_" names a dummy file inside the folder, so GetDirectoryName yields the
            // folder itself in the same normalized form as the target.
            string szBaseDir = Path.GetDirectoryName(Path.GetFullPath(szFolder + "_"));
            // Compared ignoring case, so differing letter case in the stored path does not cause a
            // rejection.
            return string.Equals(szTargetDir, szBaseDir, StringComparison.OrdinalIgnoreCase);
        }
	}
}
