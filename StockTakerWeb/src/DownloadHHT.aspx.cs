/*
 * Lists the .HHT files in the folder recorded for a chosen health facility. On first load the
 * facility table is read through the adapter into the dataset and bound to the drop-down, with a
 * prompt item put in front. On a postback with a real facility chosen, the table is read again and
 * the HF_MifPath folder of the matching row is searched. The drop-down index and the row index
 * stay in step only because both come from the same query ordered by HF_Name.
 */
using System;
using System.IO;
using System.Data;
using System.Data.OleDb;
using System.Configuration;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Globalization;

namespace StockTaker
{
    /// <summary>
    /// This page lists the HHT files found in the directory of a selected health facility.
    /// </summary>
    public class DownloadHHT : System.Web.UI.Page
    {
        protected System.Web.UI.WebControls.DataGrid hhtfileList;
        protected System.Web.UI.WebControls.DropDownList cboFacilities;
        protected System.Data.DataSet m_FacilityDataSet;
        protected System.Data.OleDb.OleDbDataAdapter m_FacilityDataAdaptor;
        protected System.Data.OleDb.OleDbConnection m_DbConnection;
        protected System.Data.OleDb.OleDbCommand oleDbSelectCommand1;
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.WebControls.Label lblTitle;
        protected System.Web.UI.WebControls.Label lblSelectFacility;
        protected System.Web.UI.WebControls.Button btnFacilitySelect;

        /// <summary>
        /// Builds the connection, dataset, adapter and select command that reads every facility
        /// ordered by name. The connection string is assigned later in OnInit, so nothing here
        /// touches the database.
        /// </summary>
        private void InitializeComponent()
        {
            this.m_DbConnection = new System.Data.OleDb.OleDbConnection();
            this.m_FacilityDataSet = new System.Data.DataSet();
            this.m_FacilityDataAdaptor = new System.Data.OleDb.OleDbDataAdapter();

            this.m_FacilityDataSet.DataSetName = "NewDataSet";
            this.m_FacilityDataSet.Locale = new System.Globalization.CultureInfo("en-CA");
            this.oleDbSelectCommand1 = new System.Data.OleDb.OleDbCommand();

            this.oleDbSelectCommand1.CommandText = "SELECT HF_ID, HF_Name, HF_MifPath, HF_MofPath, HF_NprPath " +
                        "FROM HealthFacility ORDER BY HF_Name";

            this.oleDbSelectCommand1.Connection = this.m_DbConnection;
            this.m_FacilityDataAdaptor.SelectCommand = this.oleDbSelectCommand1;			                                
            this.m_FacilityDataAdaptor.TableMappings.AddRange(new System.Data.Common.DataTableMapping[] {
                                                                                                            new System.Data.Common.DataTableMapping("Table", "HealthFacility", new System.Data.Common.DataColumnMapping[] {
                                                                                                            new System.Data.Common.DataColumnMapping("HF_ID", "HF_ID"),
                                                                                                            new System.Data.Common.DataColumnMapping("HF_Name", "HF_Name"),
                                                                                                            new System.Data.Common.DataColumnMapping("HF_MifPath", "HF_MifPath"),
                                                                                                            new System.Data.Common.DataColumnMapping("HF_MofPath", "HF_MofPath")})});
        }
        #region Web Form Designer generated code
        override protected void OnInit(EventArgs e)
        {
            //
            // CODEGEN: This call is required by the ASP.NET Web Form Designer.
            //
            InitializeComponent();
            base.OnInit(e);
           // Runs after InitializeComponent has created the connection and before Page_Load fills
           // the dataset, which is the first use of the connection.
           m_DbConnection.ConnectionString = ConfigurationSettings.AppSettings["DbConnectionString"];            
        }		
        #endregion

        protected void Page_Load(object sender, System.EventArgs e)
        {
            if (!this.Page.IsPostBack)
            {
                // Fill opens and closes the connection itself. The table is named Facility, which
                // is the name the postback branch reads back.
                this.m_FacilityDataAdaptor.Fill(this.m_FacilityDataSet, "Facility");
                this.cboFacilities.DataSource = m_FacilityDataSet;
                cboFacilities.DataTextField = "HF_Name";
                cboFacilities.DataValueField = "HF_ID";
                this.cboFacilities.DataBind();
                //Insert blank row in first position
                this.cboFacilities.Items.Insert(0, "Select a health facility");
                // With the prompt at index 0, each facility's list index is one more than its row
                // index in the Facility table.
                cboFacilities.SelectedIndex = 0;
                return;
            }
            else
            {
                // Index 0 is the prompt, so nothing is listed for it. For index 3, for example,
                // row 2 of the freshly filled table is used, and column 2 of that row is
                // HF_MifPath from the select list.
                if (this.cboFacilities.SelectedIndex > 0)
                {
                    // Fill the Facility DataSet with information for all the facilities
                    this.m_FacilityDataAdaptor.Fill(this.m_FacilityDataSet, "Facility");

                    // Create a DirectoryInfo object to locate the health facility 'MifPath' directory
                    DirectoryInfo objDirectoryInfo = new DirectoryInfo((string)m_FacilityDataSet.Tables["Facility"].Rows[cboFacilities.SelectedIndex - 1][2]);
                    try
                    {
                        if (objDirectoryInfo.Exists)
                        {
                            // Only files with the .HHT extension are bound. When the folder does
                            // not exist the grid is not bound, so no files are listed.
                            hhtfileList.DataSource = objDirectoryInfo.GetFiles("*.HHT");
                            hhtfileList.DataBind();
                        }

                    }
                    catch (Exception)
                    {
                        throw;  // to ErrorForm, which shows the error
                    }
                }
            }

        }

        
    }
}
