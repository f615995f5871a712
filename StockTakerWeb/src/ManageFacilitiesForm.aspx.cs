/*
 * Runs a web page where managers and administrators add, edit and delete health facility records
 * in the HealthFacility table through OleDb. Each record holds an id, a name and three folder
 * paths. Whichever of cmdAdd, cmdEdit and cmdDelete is disabled marks the current mode, and
 * ResetForm and the grid's Edit command set that mode and show or hide the edit controls to match.
 * Page_Load refills a two-column grid dataset and a full facility dataset on every request,
 * rebinds the dropdown with a placeholder at index 0, and stores the full dataset in Session,
 * where the select, save and delete paths read it back before writing through
 * m_FacilityDataAdaptor. Deletion takes two postbacks: cmdDeleteRecord_Click checks for carts and
 * asks for confirmation, and a later postback with the hidden field set to 1 performs it.
 */
namespace StockTaker
{
	#region Using Directives   

	using System;
	using System.Data;
	using System.Drawing;
	using System.Web;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using System.Security.Principal;
	using System.Data.OleDb;
	using System.Data.Common;
	using System.Configuration;
	using System.Security;
	using System.Text.RegularExpressions;
	using System.IO;
	using System.Web.Security;
	using StockTaker;
	
	#endregion

	/// <summary>
	///		Summary description for ManageFacilitiesForm.
	/// </summary>
	/// 
	public class ManageFacilitiesForm: System.Web.UI.Page
	{
		#region DataGrid Variables

		/// <summary>
		/// Shows only id and name; the Edit handler reads row ItemIndex of the Session dataset as
		/// the clicked facility, relying on both queries sorting by HF_Name.
		/// </summary>
		protected System.Web.UI.WebControls.DataGrid dgFacilitys;
		protected System.Web.UI.WebControls.Button cmdDone;
		protected System.Web.UI.WebControls.Button cmdHelp;
		protected System.Web.UI.WebControls.Panel pnlCartPanel;
		protected System.Web.UI.WebControls.Button cmdDelete;
		protected System.Web.UI.WebControls.Button cmdEdit;
		protected System.Web.UI.WebControls.Button cmdAdd;
		/// <summary>
		/// Full-row adapter: its select reads all five columns, and its insert, update and delete
		/// commands write pending changes in the "Facility" table of m_FacilityDataSet back to
		/// HealthFacility.
		/// </summary>
		protected System.Data.OleDb.OleDbDataAdapter m_FacilityDataAdaptor;
		/// <summary>
		/// Built fresh in InitializeComponent on each request; handlers replace it with the copy
		/// kept in Session before reading rows.
		/// </summary>
		protected System.Data.DataSet m_FacilityDataSet;
		protected System.Web.UI.WebControls.Label mbxMessageBox;
		protected System.Web.UI.WebControls.Label mbxConfirmDeleteBox;
		protected System.Web.UI.WebControls.Image imgPageHeader;
		protected System.Data.OleDb.OleDbCommand oleDbSelectCommand1;
		protected System.Data.OleDb.OleDbCommand oleDbInsertCommand1;
		protected System.Data.OleDb.OleDbCommand oleDbUpdateCommand1;
		protected System.Data.OleDb.OleDbCommand oleDbDeleteCommand1;
		protected System.Data.OleDb.OleDbCommand m_sqlMifSelectCmd;
		protected System.Data.OleDb.OleDbCommand m_sqlMofSelectCmd;
		/// <summary>
		/// Used by hfIdCustValidator to find an existing facility with the typed id.
		/// </summary>
		protected System.Data.OleDb.OleDbCommand m_sqlHfIdSelectCmd;
		/// <summary>
		/// Finds carts that point at a facility; any returned row blocks deletion.
		/// </summary>
		protected System.Data.OleDb.OleDbCommand m_sqlCtIdSelectCmd;
		protected System.Web.UI.WebControls.Label lblTitle;
		protected System.Web.UI.WebControls.Label lblFacilityId;
		protected System.Web.UI.WebControls.Label lblFacilityDescription;
		protected System.Web.UI.WebControls.TextBox txtDescription;
		protected System.Web.UI.WebControls.TextBox txtId;
		protected System.Web.UI.WebControls.DropDownList cboFacilities;
		protected System.Web.UI.WebControls.Button btnFacilitySelect;
		protected System.Web.UI.WebControls.Button cmdSave;
		protected System.Web.UI.WebControls.Button cmdCanel;
		protected System.Web.UI.WebControls.Button cmdDeleteRecord;
		protected System.Web.UI.WebControls.Label lblFacility;
		protected System.Web.UI.WebControls.RequiredFieldValidator m_IdRegValidator;
		protected System.Web.UI.WebControls.RequiredFieldValidator m_DescReqValidator;
		protected System.Web.UI.WebControls.Label lblMIF;
		protected System.Web.UI.WebControls.Label lblMOF;
		protected System.Web.UI.WebControls.TextBox txtMIF;
		protected System.Web.UI.WebControls.TextBox txtMOF;
		protected System.Web.UI.WebControls.RequiredFieldValidator m_MifReqValidator;
		protected System.Web.UI.WebControls.RequiredFieldValidator m_MofReqValidator;
		protected System.Web.UI.WebControls.CustomValidator m_MifCustValidator;
		protected System.Web.UI.WebControls.CustomValidator m_MofCustValidator;
		protected System.Web.UI.WebControls.CustomValidator hfIdCustValidator;
		/// <summary>
		/// Shows one of the three mode texts defined under Constants.
		/// </summary>
		protected System.Web.UI.WebControls.Label lblMode;
		protected System.Web.UI.WebControls.ValidationSummary valSummary;
        protected System.Web.UI.WebControls.Label lblNprPath;
		protected System.Web.UI.WebControls.TextBox txtNprPath;
		protected System.Web.UI.WebControls.CustomValidator m_NprCustValidator;
		protected System.Web.UI.WebControls.Button cmdMngFacility;
		protected System.Web.UI.WebControls.Button cmdMngSchedule;
		protected System.Web.UI.WebControls.Button cmdMngStockLists;
		/// <summary>
		/// Shared by every command and both adapters; only the validators and cmdDeleteRecord_Click
		/// open it by hand, while Fill and Update open and close it themselves when it is closed.
		/// </summary>
		protected System.Data.OleDb.OleDbConnection m_DbConnection;
		protected System.Data.OleDb.OleDbDataAdapter daFacilitys;
		protected System.Data.DataSet dsFacilitys;
		/// <summary>
		/// Serves both as the Session key holding m_FacilityDataSet and as the table name the
		/// adapter fills, so Tables[k_szFacilityDsCacheKey] finds the loaded rows.
		/// </summary>
		const string k_szFacilityDsCacheKey = "Facility";

		#endregion
		#region Constants
		
		private const int k_MaxMnemonicLength = 7;
		private const int k_MinMnemonicLength = 6;
		// name of the hidden field which determines whether or not to delete a record. 
		private const string k_szDelHiddenFieldName = "DELETE_HIDDEN_FIELD";
		/// <summary>
		/// Labels only; the mode itself is tracked by which mode button is disabled, not by these
		/// strings.
		/// </summary>
		private const string k_szAddForm = "Add Form";
		private const string k_szEditForm = "Edit Form";
		private const string k_szDeleteForm = "Delete Form";
		
		#endregion
		#region Web Form Designer generated code

		/// <summary>
		/// InitializeComponent has to run first because it creates m_DbConnection, which the
		/// connection-string line and the grid's select command then use.
		/// </summary>
		protected override void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			base.OnInit(e);
			// Reads the DbConnectionString app setting into the shared connection.
			m_DbConnection.ConnectionString = System.Configuration.ConfigurationSettings.AppSettings["DbConnectionString"];

			this.daFacilitys = new System.Data.OleDb.OleDbDataAdapter();
			this.dsFacilitys = new System.Data.DataSet();
			// Two columns sorted by name, so grid row n corresponds to row n of the full facility
			// query, which uses the same ORDER BY.
			this.daFacilitys.SelectCommand = new System.Data.OleDb.OleDbCommand("SELECT HF_Id, HF_Name FROM HealthFacility ORDER BY HF_Name", this.m_DbConnection);
				this.dgFacilitys.ItemCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.dgFacilitys_ItemCommand);
		}
		
		/// <summary>
		///		Required method for Designer support - do not modify
		///		the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.m_FacilityDataSet = new System.Data.DataSet();
			this.m_FacilityDataAdaptor = new System.Data.OleDb.OleDbDataAdapter();
            this.oleDbDeleteCommand1 = new System.Data.OleDb.OleDbCommand();
            this.m_DbConnection = new System.Data.OleDb.OleDbConnection();
            this.oleDbInsertCommand1 = new System.Data.OleDb.OleDbCommand();
            this.oleDbSelectCommand1 = new System.Data.OleDb.OleDbCommand();
            this.oleDbUpdateCommand1 = new System.Data.OleDb.OleDbCommand();
            this.m_sqlMifSelectCmd = new System.Data.OleDb.OleDbCommand();
            this.m_sqlMofSelectCmd = new System.Data.OleDb.OleDbCommand();
            this.m_sqlHfIdSelectCmd = new System.Data.OleDb.OleDbCommand();
            this.m_sqlCtIdSelectCmd = new System.Data.OleDb.OleDbCommand();
            ((System.ComponentModel.ISupportInitialize)(this.m_FacilityDataSet)).BeginInit();
            this.cmdMngSchedule.Click += new System.EventHandler(this.cmdMngSchedule_Click);
            this.cmdMngStockLists.Click += new System.EventHandler(this.cmdMngStockLists_Click);
            this.cmdHelp.Click += new System.EventHandler(this.cmdHelp_Click);
            this.cmdDone.Click += new System.EventHandler(this.cmdDone_Click);
            this.cmdAdd.Click += new System.EventHandler(this.ResetForm);
            this.cmdEdit.Click += new System.EventHandler(this.ResetForm);
            this.cmdDelete.Click += new System.EventHandler(this.ResetForm);
            this.btnFacilitySelect.Click += new System.EventHandler(this.btnFacilitySelect_Click);
            this.dgFacilitys.EditCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.dgFacilitys_ItemCommand);
            this.cmdSave.Click += new System.EventHandler(this.cmdSave_Click);
            this.cmdCanel.Click += new System.EventHandler(this.ResetForm);
            this.cmdDeleteRecord.Click += new System.EventHandler(this.cmdDeleteRecord_Click);
            this.hfIdCustValidator.ServerValidate += new System.Web.UI.WebControls.ServerValidateEventHandler(this.hfIdCustValidator_ServerValidate);
            this.m_MifCustValidator.ServerValidate += new System.Web.UI.WebControls.ServerValidateEventHandler(this.m_MifCustValidator_ServerValidate);
            this.m_MofCustValidator.ServerValidate += new System.Web.UI.WebControls.ServerValidateEventHandler(this.m_MofCustValidator_ServerValidate);
            this.m_NprCustValidator.ServerValidate += new System.Web.UI.WebControls.ServerValidateEventHandler(this.m_NprCustValidator_ServerValidate);
            // 
			// m_FacilityDataSet
			// 
			this.m_FacilityDataSet.DataSetName = "NewDataSet";
            this.m_FacilityDataSet.Locale = new System.Globalization.CultureInfo("en-CA");
            // 
			// m_FacilityDataAdaptor
			// 
			this.m_FacilityDataAdaptor.DeleteCommand = this.oleDbDeleteCommand1;
			this.m_FacilityDataAdaptor.InsertCommand = this.oleDbInsertCommand1;
			this.m_FacilityDataAdaptor.SelectCommand = this.oleDbSelectCommand1;
			this.m_FacilityDataAdaptor.TableMappings.AddRange(new System.Data.Common.DataTableMapping[] {
            new System.Data.Common.DataTableMapping("Table", "HealthFacility", new System.Data.Common.DataColumnMapping[] {
                                                                                                                                new System.Data.Common.DataColumnMapping("HF_ID", "HF_ID"),
                                                                                                                                new System.Data.Common.DataColumnMapping("HF_Name", "HF_Name"),
                                                                                                                                new System.Data.Common.DataColumnMapping("HF_MifPath", "HF_MifPath"),
                                                                                                                                new System.Data.Common.DataColumnMapping("HF_MofPath", "HF_MofPath")})});
			this.m_FacilityDataAdaptor.UpdateCommand = this.oleDbUpdateCommand1;
			// A row that no longer matches its original values counts as not written (Update returns 0)
			this.m_FacilityDataAdaptor.ContinueUpdateOnError = true;
            // 
			// oleDbDeleteCommand1
			// 
			this.oleDbDeleteCommand1.CommandText = "DELETE FROM HealthFacility WHERE (HF_ID = ?) AND (HF_MifPath = ?) AND (HF_MofPath" +
				" = ?) AND (HF_Name = ?)";
			this.oleDbDeleteCommand1.Connection = this.m_DbConnection;
			this.oleDbDeleteCommand1.Parameters.Add(new System.Data.OleDb.OleDbParameter("Original_HF_ID", System.Data.OleDb.OleDbType.VarWChar, 7, System.Data.ParameterDirection.Input, false, ((System.Byte)(0)), ((System.Byte)(0)), "HF_ID", System.Data.DataRowVersion.Original, null));
			this.oleDbDeleteCommand1.Parameters.Add(new System.Data.OleDb.OleDbParameter("Original_HF_MifPath", System.Data.OleDb.OleDbType.VarWChar, 100, System.Data.ParameterDirection.Input, false, ((System.Byte)(0)), ((System.Byte)(0)), "HF_MifPath", System.Data.DataRowVersion.Original, null));
			this.oleDbDeleteCommand1.Parameters.Add(new System.Data.OleDb.OleDbParameter("Original_HF_MofPath", System.Data.OleDb.OleDbType.VarWChar, 100, System.Data.ParameterDirection.Input, false, ((System.Byte)(0)), ((System.Byte)(0)), "HF_MofPath", System.Data.DataRowVersion.Original, null));
			this.oleDbDeleteCommand1.Parameters.Add(new System.Data.OleDb.OleDbParameter("Original_HF_Name", System.Data.OleDb.OleDbType.VarWChar, 50, System.Data.ParameterDirection.Input, false, ((System.Byte)(0)), ((System.Byte)(0)), "HF_Name", System.Data.DataRowVersion.Original, null));
			// 
			// oleDbInsertCommand1
			// 
			this.oleDbInsertCommand1.CommandText = "INSERT INTO HealthFacility (HF_ID, HF_Name, HF_MifPath, HF_MofPath, HF_NprPath) VA"+
				"LUES (?, ?, ?, ?, ?)";
			this.oleDbInsertCommand1.Connection = this.m_DbConnection;
			this.oleDbInsertCommand1.Parameters.Add(new System.Data.OleDb.OleDbParameter("HF_ID", System.Data.OleDb.OleDbType.VarWChar, 7, "HF_ID"));
			this.oleDbInsertCommand1.Parameters.Add(new System.Data.OleDb.OleDbParameter("HF_Name", System.Data.OleDb.OleDbType.VarWChar, 50, "HF_Name"));
			this.oleDbInsertCommand1.Parameters.Add(new System.Data.OleDb.OleDbParameter("HF_MifPath", System.Data.OleDb.OleDbType.VarWChar, 100, "HF_MifPath"));
			this.oleDbInsertCommand1.Parameters.Add(new System.Data.OleDb.OleDbParameter("HF_MofPath", System.Data.OleDb.OleDbType.VarWChar, 100, "HF_MofPath"));
			this.oleDbInsertCommand1.Parameters.Add(new System.Data.OleDb.OleDbParameter("HF_NprPath", System.Data.OleDb.OleDbType.VarWChar, 100, "HF_NprPath"));
			// 
			// oleDbSelectCommand1
			// 
			this.oleDbSelectCommand1.CommandText = "SELECT HF_ID, HF_Name, HF_MifPath, HF_MofPath, HF_NprPath FROM HealthFacility ORD"+
				"ER BY HF_Name";
			this.oleDbSelectCommand1.Connection = this.m_DbConnection;
			// 
			// oleDbUpdateCommand1
			// 
			this.oleDbUpdateCommand1.CommandText = "UPDATE HealthFacility SET HF_ID = ?, HF_Name = ?, HF_MifPath = ?, HF_MofPath = ?" +
				", HF_NprPath = ? WHERE (HF_ID = ?) AND (HF_MifPath = ?) AND (HF_MofPath = ?) AND" +
				" (HF_Name = ?)";
			this.oleDbUpdateCommand1.Connection = this.m_DbConnection;
			this.oleDbUpdateCommand1.Parameters.Add(new System.Data.OleDb.OleDbParameter("HF_ID", System.Data.OleDb.OleDbType.VarWChar, 7, "HF_ID"));
			this.oleDbUpdateCommand1.Parameters.Add(new System.Data.OleDb.OleDbParameter("HF_Name", System.Data.OleDb.OleDbType.VarWChar, 50, "HF_Name"));
			this.oleDbUpdateCommand1.Parameters.Add(new System.Data.OleDb.OleDbParameter("HF_MifPath", System.Data.OleDb.OleDbType.VarWChar, 100, "HF_MifPath"));
			this.oleDbUpdateCommand1.Parameters.Add(new System.Data.OleDb.OleDbParameter("HF_MofPath", System.Data.OleDb.OleDbType.VarWChar, 100, "HF_MofPath"));
			this.oleDbUpdateCommand1.Parameters.Add(new System.Data.OleDb.OleDbParameter("HF_NprPath", System.Data.OleDb.OleDbType.VarWChar, 100, "HF_NprPath"));
			this.oleDbUpdateCommand1.Parameters.Add(new System.Data.OleDb.OleDbParameter("Original_HF_ID", System.Data.OleDb.OleDbType.VarWChar, 7, System.Data.ParameterDirection.Input, false, ((System.Byte)(0)), ((System.Byte)(0)), "HF_ID", System.Data.DataRowVersion.Original, null));
			this.oleDbUpdateCommand1.Parameters.Add(new System.Data.OleDb.OleDbParameter("Original_HF_MifPath", System.Data.OleDb.OleDbType.VarWChar, 100, System.Data.ParameterDirection.Input, false, ((System.Byte)(0)), ((System.Byte)(0)), "HF_MifPath", System.Data.DataRowVersion.Original, null));
			this.oleDbUpdateCommand1.Parameters.Add(new System.Data.OleDb.OleDbParameter("Original_HF_MofPath", System.Data.OleDb.OleDbType.VarWChar, 100, System.Data.ParameterDirection.Input, false, ((System.Byte)(0)), ((System.Byte)(0)), "HF_MofPath", System.Data.DataRowVersion.Original, null));
			this.oleDbUpdateCommand1.Parameters.Add(new System.Data.OleDb.OleDbParameter("Original_HF_Name", System.Data.OleDb.OleDbType.VarWChar, 50, System.Data.ParameterDirection.Input, false, ((System.Byte)(0)), ((System.Byte)(0)), "HF_Name", System.Data.DataRowVersion.Original, null));
			// 
			// m_sqlMifSelectCmd
			// 
			this.m_sqlMifSelectCmd.CommandText = "Select HF_MifPath from HealthFacility where HF_MifPath = ?";
			this.m_sqlMifSelectCmd.Connection = this.m_DbConnection;
			this.m_sqlMifSelectCmd.Parameters.Add(new System.Data.OleDb.OleDbParameter("HF_MifPath", System.Data.OleDb.OleDbType.VarWChar, 100, "HF_MifPath"));
			// 
			// m_sqlMofSelectCmd
			// 
			this.m_sqlMofSelectCmd.CommandText = "Select HF_MofPath from HealthFacility where HF_MofPath = ?";
			this.m_sqlMofSelectCmd.Connection = this.m_DbConnection;
			this.m_sqlMofSelectCmd.Parameters.Add(new System.Data.OleDb.OleDbParameter("HF_MofPath", System.Data.OleDb.OleDbType.VarWChar, 100, "HF_MofPath"));
			// 
			// m_sqlHfIdSelectCmd
			// 
			this.m_sqlHfIdSelectCmd.CommandText = "Select HF_ID from HealthFacility where HF_ID = ?";
			this.m_sqlHfIdSelectCmd.Connection = this.m_DbConnection;
			this.m_sqlHfIdSelectCmd.Parameters.Add(new System.Data.OleDb.OleDbParameter("HF_ID", System.Data.OleDb.OleDbType.VarWChar, 7, "HF_ID"));
			// 
			// m_sqlCtIdSelectCmd
			// 
			this.m_sqlCtIdSelectCmd.CommandText = "Select CT_ID from Cart where HF_ID = ?";
			this.m_sqlCtIdSelectCmd.Connection = this.m_DbConnection;
			this.m_sqlCtIdSelectCmd.Parameters.Add(new System.Data.OleDb.OleDbParameter("HF_ID", System.Data.OleDb.OleDbType.VarWChar, 7, "HF_ID"));

            this.Load += new System.EventHandler(this.Page_Load);
            ((System.ComponentModel.ISupportInitialize)(this.m_FacilityDataSet)).EndInit();

		}

		#endregion

		#region Event Handlers

		/// <summary>
		/// Runs before any button or validator handler on each postback, so the datasets it fills
		/// and stores are what those handlers read.
		/// </summary>
		private void Page_Load(object sender, System.EventArgs e)
		{
			// Clear all label controls
			mbxConfirmDeleteBox.Text = "";
			mbxMessageBox.Text = "";
		
			// Only a GenericPrincipal lacking both roles is signed out; a User of any other type
			// skips this check. Response.Redirect ends the request, so nothing below runs after
			// it.
			GenericPrincipal p = User as GenericPrincipal;
			if (p != null && !(p.IsInRole("Manager")  || p.IsInRole("Administrator")))
			{
				FormsAuthentication.SignOut();
				Response.Redirect("MainForm.aspx");
			}
			// A true ForcedLogout flag in Session signs the user out and sends them to the login
			// page.
			if ((bool) Session["ForcedLogout"])
			{
				FormsAuthentication.SignOut();
				Response.Redirect("LoginForm.aspx");
			}
			/*************************************************
			Fill the dataset m_FacilityDataSet and store it in the
			cache.  The datagrid content comes from the dataset
			stored in the cache.
			*************************************************/
			if (!this.IsPostBack)
			{
				// dsFacilitys is created fresh in OnInit, so this single Fill gives the grid one
				// copy of each facility.
				daFacilitys.Fill(dsFacilitys);
				dgFacilitys.DataSource = dsFacilitys;
				dgFacilitys.DataBind();
			
				// AddWithKey copies the table's primary key from the database schema; Rows.Find in
				// the edit and delete paths needs it, and it makes a repeated Fill merge rows by
				// key instead of appending duplicates.
				m_FacilityDataAdaptor.MissingSchemaAction = MissingSchemaAction.AddWithKey;
				m_FacilityDataAdaptor.Fill(m_FacilityDataSet,k_szFacilityDsCacheKey);
				cboFacilities.DataSource = m_FacilityDataSet;
				cboFacilities.DataTextField = "HF_Name";
				cboFacilities.DataValueField = "HF_ID";
				cboFacilities.DataBind();
				// The placeholder at index 0 shifts every facility down one place, so dropdown
				// index i matches table row i-1.
				cboFacilities.Items.Insert(0,"Select a health facility");
				cboFacilities.SelectedIndex = 0;
				// The cached dataset feeds this user's later postbacks.
				Session[k_szFacilityDsCacheKey] = m_FacilityDataSet;
				// The first request stops here; the hidden-field and validator handling below
				// concerns postbacks only.
				return;
			}
			/*************************************************
			Check the post back value of the hidden field DELETE_HIDDEN_FIELD.
			If the field is set (deletion is to occur) call the DeleteRecord
			function, otherwise, treat the lack of a set field as a normal
			button operation.  Please note that deleting a record disables
			the validators, which is why the value of the hidden field is
			checked prior to re-enabling the validators.
			*************************************************/
			if (Request.Form[k_szDelHiddenFieldName] == "1")
			{
				Request.Form[k_szDelHiddenFieldName].Replace("1","0");
				// Deletion runs only in delete mode (cmdDelete disabled); the value 1 arriving in
				// any other mode is ignored.
				if (!cmdDelete.Enabled)
				{	
					// Runs before the refill below, so it works on the dataset left in Session by
					// the previous request, and it switches the required-field validators off for
					// this postback.
					DeleteRecord();
				}
			}
				/*************************************************
				If the validators were deactivaed during a deletion, but the page
				is being refreshed by a pother button, the validators need to be
				reanabled.
				*************************************************/
			else
			{
				// DisableValidators turns all four required-field validators off together and
				// Enabled persists across postbacks, so this one disabled means all four are, and
				// all are switched back on.
				if(!m_DescReqValidator.Enabled)
				{
					m_DescReqValidator.Enabled = true;
					m_IdRegValidator.Enabled = true;
					m_MifReqValidator.Enabled = true;
					m_MofReqValidator.Enabled = true;
				}
			}
			/*************************************************
			Fill the dataset m_FacilityDataSet from the DBMS, then store the
			result in the cache. Continue to refill each time the page is posted back.
			*************************************************/
			daFacilitys.Fill(dsFacilitys);
			dgFacilitys.DataSource = dsFacilitys;
			dgFacilitys.DataBind();
			
			m_FacilityDataAdaptor.MissingSchemaAction = MissingSchemaAction.AddWithKey;
			m_FacilityDataAdaptor.Fill(m_FacilityDataSet,k_szFacilityDsCacheKey);
			// DataBind replaces the dropdown items, so the posted index is saved first and
			// restored after the placeholder is reinserted; a posted index of 3, for example, is
			// set back to 3.
			int NewIndex = 0;
			if (cboFacilities.SelectedIndex != 0)
			{
				NewIndex = cboFacilities.SelectedIndex;
			}
			cboFacilities.DataSource = m_FacilityDataSet;
			cboFacilities.DataTextField = "HF_Name";
			cboFacilities.DataValueField = "HF_ID";
			cboFacilities.DataBind();
			cboFacilities.Items.Insert(0,"Select a health facility");
			cboFacilities.SelectedIndex = NewIndex;
			// Stores the freshly filled dataset for this request's handlers and for the delete
			// path on the next postback.
			Session[k_szFacilityDsCacheKey] = m_FacilityDataSet;
		}

		/// <summary>
		/// Navigates to ManageCartsForm.aspx.
		/// </summary>
		private void cmdMngCart_Click(object sender, System.EventArgs e)
		{
			Response.Redirect("ManageCartsForm.aspx");
		}

		private void cmdMngSchedule_Click(object sender, System.EventArgs e)
		{
			Response.Redirect("ManageScheduleForm.aspx");
		}

		/// <summary>
		/// Copies the chosen facility into the text boxes; in edit mode it then shows Save, in
		/// delete mode it shows cmdDeleteRecord. Choosing the placeholder clears the form instead.
		/// </summary>
		private void btnFacilitySelect_Click(object sender, System.EventArgs e)
		{
			/*********************************************
			Populates the fields with the values of the selected item in the 
			dropdown.
			**********************************************/
			/*******************
			Selecting the first item in the box resets the form and
			blanks all of the fields.
			*******************/
			if (cboFacilities.SelectedIndex == 0)
			{
				// A new Button matches none of the mode buttons' UniqueIDs, so ResetForm keeps the
				// current mode and only resets visibility and clears the fields.
				ResetForm(new Button(),null);
				return;
			}
			// A null entry means the session no longer holds the dataset, so the PageExpired
			// message is shown instead of reading rows.
			m_FacilityDataSet = (DataSet)Session[k_szFacilityDsCacheKey];
			if (m_FacilityDataSet == null)
			{
				mbxMessageBox.Text = ResMgr.Instance.GetString("PageExpired");
				return;
			}
			// Name and id come from the selected item itself; the paths come from table row
			// SelectedIndex-1 because of the placeholder, e.g. index 2 reads row 1.
			txtDescription.Text = cboFacilities.SelectedItem.Text;
			txtId.Text = cboFacilities.SelectedValue;
			txtDescription.Visible = true;
			txtId.Visible = true;
			txtMIF.Visible = true;
			txtMOF.Visible = true;
			txtNprPath.Visible = true;
			// Column positions follow the full select: 0 HF_ID, 1 HF_Name, 2 HF_MifPath, 3
			// HF_MofPath, 4 HF_NprPath.
			txtMIF.Text = (string)m_FacilityDataSet.Tables[k_szFacilityDsCacheKey].Rows[cboFacilities.SelectedIndex-1][2];   
			txtMOF.Text = (string)m_FacilityDataSet.Tables[k_szFacilityDsCacheKey].Rows[cboFacilities.SelectedIndex-1][3];   
            // A null NPR path becomes an empty box rather than reaching the string cast.
            if (m_FacilityDataSet.Tables[k_szFacilityDsCacheKey].Rows[cboFacilities.SelectedIndex - 1][4] != DBNull.Value)
            {
                txtNprPath.Text = (string)m_FacilityDataSet.Tables[k_szFacilityDsCacheKey].Rows[cboFacilities.SelectedIndex - 1][4];
            }
            else
            {
                txtNprPath.Text = String.Empty;
            }
			// Edit mode returns after showing Save, so the delete check below is reached only in
			// the other modes.
			if (!cmdEdit.Enabled)
			{
				cmdSave.Visible = true;
				return;
			}
			if (!cmdDelete.Enabled)
			{
				cmdDeleteRecord.Visible = true;
			}
			
		}

		/// <summary>
		/// In add mode inserts a new row, in edit mode changes the selected row, then clears the
		/// form and rebinds the dropdown and grid from fresh queries. In delete mode nothing
		/// happens after the validity check.
		/// </summary>
		private void cmdSave_Click(object sender, System.EventArgs e)
		{
			/*********
			Saving requires valid form input, so nothing is saved
			while any validator reports an error.
			**********/
			if(!this.Page.IsValid)
			{
				return;
			}
			// This is the dataset Page_Load stored earlier in this same request.
			m_FacilityDataSet = (DataSet)Session[k_szFacilityDsCacheKey];
			if (m_FacilityDataSet == null)
			{
				mbxMessageBox.Text = ResMgr.Instance.GetString("PageExpired");
				return;
			}
			if (!cmdAdd.Enabled)
			{
				// Values are set by position in the full select's column order; the row is keyed
				// by HF_ID through the schema AddWithKey loaded.
				DataRow newRow = m_FacilityDataSet.Tables[k_szFacilityDsCacheKey].NewRow();
				if (newRow != null)
				{
					newRow[0] = txtId.Text.Trim();
					newRow[1] = txtDescription.Text.Trim();
					newRow[2] = txtMIF.Text.Trim();
					newRow[3] = txtMOF.Text.Trim();
                    newRow[4] = txtNprPath.Text.Trim();
					m_FacilityDataSet.Tables[k_szFacilityDsCacheKey].Rows.Add(newRow);
					// The dataset was just filled, so the new row is its only pending change and
					// goes through the insert command; with ContinueUpdateOnError a failed insert
					// yields 0 instead of an exception, which selects the failure message.
					if (m_FacilityDataAdaptor.Update(m_FacilityDataSet,k_szFacilityDsCacheKey) == 0)
					{
						mbxMessageBox.Text = ResMgr.Instance.GetString("FailAddNewRecHfFrm");
					}
					else
					{
						mbxMessageBox.Text = ResMgr.Instance.GetString("SuccAddNewRecHfFrm");			
					}
					txtDescription.Text = "";
					txtId.Text = "";
					txtMIF.Text = "";
					txtMOF.Text = "";
                    txtNprPath.Text = String.Empty;
					// Clear then Fill reloads the table so the dropdown lists the new facility in
					// name order; the grid dataset is cleared first because Page_Load already
					// filled it once this request.
					m_FacilityDataSet.Clear();
					m_FacilityDataAdaptor.Fill(m_FacilityDataSet,k_szFacilityDsCacheKey);					
					cboFacilities.DataSource = m_FacilityDataSet;
					cboFacilities.DataTextField = "HF_Name";
					cboFacilities.DataValueField = "HF_ID";
					cboFacilities.DataBind();
					cboFacilities.Items.Insert(0,"Select a health facility");
					cboFacilities.SelectedIndex = 0;
					dsFacilitys.Clear();
					daFacilitys.Fill(dsFacilitys);
					dgFacilitys.DataSource = dsFacilitys;
					dgFacilitys.DataBind();
				}
				else
				{
					mbxMessageBox.Text = ResMgr.Instance.GetString("FailCreateNewRecHfFrm");
				}
			}
			else if (!cmdEdit.Enabled) 
				{
					// The lookup uses the dropdown value, which is still the id before editing, so
					// a changed id in txtId still finds the original row.
					DataRow recordToChange = m_FacilityDataSet.Tables[k_szFacilityDsCacheKey].Rows.Find(cboFacilities.SelectedValue);
					if (recordToChange == null)
					{
						mbxMessageBox.Text = ResMgr.Instance.GetString("FailFindRecHfFrm");
						return;
					}
					recordToChange[0] = txtId.Text.Trim();
					recordToChange[1] = txtDescription.Text.Trim();
					recordToChange[2] = txtMIF.Text.Trim();
					recordToChange[3] = txtMOF.Text.Trim();
                    recordToChange[4] = txtNprPath.Text.Trim();
					// The update matches the row by its original id, name and both paths; if any
					// of those changed in the database since the fill, no row matches, Update
					// returns 0 and the failure message shows.
					if (m_FacilityDataAdaptor.Update(m_FacilityDataSet,k_szFacilityDsCacheKey) == 0)
					{
						mbxMessageBox.Text = ResMgr.Instance.GetString("FailUpdRecHfForm");
					}
					else
					{
						mbxMessageBox.Text = ResMgr.Instance.GetString("SuccUpdRecHfForm");			
					}
				// The page stays in edit mode with the text boxes hidden and the dropdown back at
				// the placeholder, ready for the next selection.
				cmdSave.Visible = false;
				txtDescription.Text = "";
				txtDescription.Visible = false;
				txtId.Text ="";
				txtId.Visible = false;
				txtMIF.Visible = false;
				txtMIF.Text = "";
				txtMOF.Visible = false;
				txtMOF.Text = "";
				txtNprPath.Visible = false;
				txtNprPath.Text = "";
				m_FacilityDataSet.Clear();
				m_FacilityDataAdaptor.Fill(m_FacilityDataSet,k_szFacilityDsCacheKey);					
				cboFacilities.SelectedIndex = 0;
				cboFacilities.DataSource = m_FacilityDataSet;
				cboFacilities.DataTextField = "HF_Name";
				cboFacilities.DataValueField = "HF_ID";
				cboFacilities.DataBind();
				cboFacilities.Items.Insert(0,"Select a health facility");
                
                dsFacilitys.Clear();
                daFacilitys.Fill(dsFacilitys);

                dgFacilitys.DataSource = dsFacilitys;
                dgFacilitys.DataBind();
                }
			
		}

		/// <summary>
		/// First step of deletion, which only checks and asks; the row is removed later by
		/// DeleteRecord on a postback carrying the hidden field set to 1.
		/// </summary>
		private void cmdDeleteRecord_Click(object sender, System.EventArgs e)
		{
			OleDbDataReader ForeignKeyReader = null;
			try
			{
				// Any Cart row with this facility's id blocks deletion; the early return still
				// runs the finally block.
				m_sqlCtIdSelectCmd.Parameters["HF_ID"].Value = cboFacilities.SelectedValue;
				m_DbConnection.Open();
				ForeignKeyReader = m_sqlCtIdSelectCmd.ExecuteReader();
				if (ForeignKeyReader.HasRows)
				{
					mbxMessageBox.Text = ResMgr.Instance.GetString("FailDelHfHasCartsHfFrm");
					return;
				}

			}
			catch
			{
				// The exception is suppressed and the deletion
				// confirmation is shown.
				;
			}
			finally
			{
				// The reader stays null if Open or ExecuteReader failed, so it is closed only when
				// it exists, and always before the connection.
				if (ForeignKeyReader != null)
				{
					ForeignKeyReader.Close();
				}
				m_DbConnection.Close();
			}
			mbxConfirmDeleteBox.Text = "Are you sure you want to delete this health facility?";
		}

		#endregion

		#region DataGrid Event Handlers

		/// <summary>
		/// Reacts only to the grid's Edit command: switches to edit mode, points the dropdown at
		/// the clicked facility and loads that row's values from the Session dataset into visible
		/// text boxes with Save shown.
		/// </summary>
		protected void dgFacilitys_ItemCommand(Object sender, System.Web.UI.WebControls.DataGridCommandEventArgs e)
		{
			if (e.CommandName != "Edit")
				return;

			/*************************************************
			Fill the form with the data when the edit button
			is clicked.  Reset the form by clearig the fields
			before filling.
			**************************************************/
			cmdAdd.Enabled = true;
			cmdEdit.Enabled = false;
			cmdDelete.Enabled = true;
			lblMode.Text = k_szEditForm; 
			cboFacilities.Visible = true;
			btnFacilitySelect.Visible = true;
			lblFacility.Visible = true;
			cmdSave.Visible = false;	
			cmdDeleteRecord.Visible = false;
			txtDescription.Visible = false;
			txtDescription.Enabled = true;
			txtId.Visible = false;
			txtId.Enabled = true;
			txtMIF.Visible = false;
			txtMIF.Enabled = true;
			txtMOF.Visible = false;
			txtMOF.Enabled = true;
			txtNprPath.Visible = false;
			txtNprPath.Enabled = true;
			// Grid item n corresponds to dropdown index n+1 because of the placeholder; the first
			// grid row (ItemIndex 0) selects index 1.
			cboFacilities.SelectedIndex = e.Item.ItemIndex + 1;
			txtDescription.Text = "";
			txtId.Text = "";
			txtMOF.Text = "";
			txtMIF.Text = "";
			txtNprPath.Text = "";
			cmdSave.Visible = true;

			m_FacilityDataSet = (DataSet)Session[k_szFacilityDsCacheKey];
			if (m_FacilityDataSet == null)
			{
				mbxMessageBox.Text = ResMgr.Instance.GetString("PageExpired");
				return;
			}
			// Selecting by the row's id overrides the index set above whenever the two point at
			// different entries.
			cboFacilities.SelectedValue =(string)m_FacilityDataSet.Tables[k_szFacilityDsCacheKey].Rows[e.Item.ItemIndex][0];   
			txtDescription.Text = (string)m_FacilityDataSet.Tables[k_szFacilityDsCacheKey].Rows[e.Item.ItemIndex][1];										  
			txtId.Text = (string)m_FacilityDataSet.Tables[k_szFacilityDsCacheKey].Rows[e.Item.ItemIndex][0];
			txtDescription.Visible = true;
			txtId.Visible = true;
			txtMIF.Visible = true;
			txtMOF.Visible = true;
			txtNprPath.Visible = true;
			txtMIF.Text = (string)m_FacilityDataSet.Tables[k_szFacilityDsCacheKey].Rows[e.Item.ItemIndex][2];   
			txtMOF.Text = (string)m_FacilityDataSet.Tables[k_szFacilityDsCacheKey].Rows[e.Item.ItemIndex][3];
            // As in the dropdown path, a null NPR path shows as an empty box.
            if (m_FacilityDataSet.Tables[k_szFacilityDsCacheKey].Rows[e.Item.ItemIndex][4] != DBNull.Value)
            {
                txtNprPath.Text = (string)m_FacilityDataSet.Tables[k_szFacilityDsCacheKey].Rows[e.Item.ItemIndex][4];
            }
            else
            {
                txtNprPath.Text = String.Empty;
            }
			if (!cmdEdit.Enabled)
			{
			cmdSave.Visible = true;
			} 
			m_FacilityDataSet = (DataSet)Session[k_szFacilityDsCacheKey];
		}
		#endregion

		#region Private Methods
		/// <summary>
		/// Shared click handler for the three mode buttons and Cancel: the clicked button sets the
		/// mode, and the mode decides which controls show. Cancel matches none of the three, so it
		/// keeps the mode and only hides and clears the fields.
		/// </summary>
		private void ResetForm(object sender, System.EventArgs e)
		{
			/*************************************************
			Buttons select form mode
			*************************************************/
			Button buttonClicked = (Button)sender;
			// Each mode disables exactly one of the three buttons; because Enabled persists across
			// postbacks, the other handlers test it to learn the mode.
			if (cmdAdd.UniqueID == buttonClicked.UniqueID)
			{
				cmdAdd.Enabled = false;
				cmdEdit.Enabled = true;
				cmdDelete.Enabled = true;
				lblMode.Text = k_szAddForm;
			}
			else if (cmdEdit.UniqueID == buttonClicked.UniqueID)
			{
				cmdAdd.Enabled = true;
				cmdEdit.Enabled = false;
				cmdDelete.Enabled = true;
				lblMode.Text = k_szEditForm;
			}
			else if (cmdDelete.UniqueID == buttonClicked.UniqueID)
			{
				cmdAdd.Enabled = true;
				cmdEdit.Enabled = true;
				cmdDelete.Enabled = false;
				lblMode.Text = k_szDeleteForm;
			}

			/*************************************************
			Hide controlls based on the form mode.
			*************************************************/
			if (!cmdAdd.Enabled)
			{
				// Add mode hides the dropdown and shows empty, editable boxes with Save; delete
				// mode shows only the dropdown with the boxes disabled; edit mode shows the
				// dropdown and keeps the boxes hidden but enabled until a facility is picked.
				cboFacilities.Visible = false; 
				btnFacilitySelect.Visible =false; 
				lblFacility.Visible = false;
				cmdSave.Visible = true;
				cmdDeleteRecord.Visible = false;
				txtDescription.Visible = true;
				txtDescription.Enabled = true;
				txtId.Visible = true;
				txtId.Enabled = true;
				txtMIF.Visible = true;
				txtMIF.Enabled = true;
				txtMOF.Visible = true;
				txtMOF.Enabled = true;
				txtNprPath.Visible = true;
				txtNprPath.Enabled = true;			
			}
			else if (!cmdDelete.Enabled)
			{	
				cboFacilities.Visible = true; 
				btnFacilitySelect.Visible =true; 
				lblFacility.Visible = true;
				cmdSave.Visible = false;
				cmdDeleteRecord.Visible = false;
				txtDescription.Visible = false;
				txtDescription.Enabled = false;
				txtId.Visible = false;
				txtId.Enabled = false;
				txtMIF.Visible = false;
				txtMIF.Enabled = false;
				txtMOF.Visible = false;
				txtMOF.Enabled = false;
				txtNprPath.Visible = false;
				txtNprPath.Enabled = false;					
			}
			else if (!cmdEdit.Enabled)
			{
				cboFacilities.Visible = true; 
				btnFacilitySelect.Visible =true; 
				lblFacility.Visible = true;
				cmdSave.Visible = false;
				cmdDeleteRecord.Visible = false;
				txtDescription.Visible = false;
				txtDescription.Enabled = true;
				txtId.Visible = false;
				txtId.Enabled = true;
				txtMIF.Visible = false;
				txtMIF.Enabled = true;
				txtMOF.Visible = false;
				txtMOF.Enabled = true;
				txtNprPath.Visible = false;
				txtNprPath.Enabled = true;							
			}

			// Returns the dropdown to the placeholder so no facility stays selected after a mode
			// change.
			cboFacilities.SelectedIndex = 0;
			txtDescription.Text = "";
			txtId.Text = "";
			txtMOF.Text = "";
			txtMIF.Text = "";
			txtNprPath.Text = "";
			// This is also the dataset kept in the Session; the next postback's Page_Load refills it
			// before any handler reads it.
			m_FacilityDataSet.Clear();
		}

		private void cmdDone_Click(object sender, System.EventArgs e)
		{
			Response.Redirect("Mainform.aspx");
		}

		private void cmdHelp_Click(object sender, System.EventArgs e)
		{
			Response.Redirect("HelpForm.aspx");
		}

		/// <summary>
		/// Second step of deletion, called from Page_Load on the confirming postback: finds the
		/// selected facility in the Session dataset, marks it deleted and writes that through the
		/// delete command.
		/// </summary>
		private void DeleteRecord()
		{
			/***************************************************
			Performs the deletion of a record.
			****************************************************/
			DisableValidators();	
	
			/**************************************************
			Retrieve the dataset from the cache and verify
			the content.
			**************************************************/
			m_FacilityDataSet = (DataSet)Session[k_szFacilityDsCacheKey];
			// A missing Session dataset shows the PageExpired message and deletes nothing.
			if (m_FacilityDataSet == null)
			{
				mbxMessageBox.Text = ResMgr.Instance.GetString("PageExpired");
				return;
			}
			/***************************************************
			Retrieve the row from the dataset by its primary key
			and mark it as deleted.
			***************************************************/
			DataRow recordToChange = m_FacilityDataSet.Tables[k_szFacilityDsCacheKey].Rows.Find(cboFacilities.SelectedValue);
			if (recordToChange == null)
			{
				mbxMessageBox.Text = ResMgr.Instance.GetString("FailFindRecHfFrm");
				return;
			}
			// Delete only marks the row; the Update below runs the delete command matched on the
			// original id, name and both paths and returns 0 if no row matched.
			recordToChange.Delete();    

			/***************************************************
			Write the deletion to the database.
			***************************************************/

			if (m_FacilityDataAdaptor.Update(m_FacilityDataSet,k_szFacilityDsCacheKey) == 0)
			{
				// On failure the form keeps its values, so the facility that was not deleted stays
				// on screen.
				mbxMessageBox.Text = ResMgr.Instance.GetString("FailDelRecHfFrom");
				return;
			}
			/***************************************************
			Clear the form of data now that the operation is
			completed, refill the dataset and combobox with the data.
			***************************************************/
			mbxMessageBox.Text = ResMgr.Instance.GetString("SuccDelRecHfForm");			
			cmdDeleteRecord.Visible = false;
			txtDescription.Text = "";
			txtDescription.Visible = false;
			txtId.Text ="";
			txtId.Visible = false;
			txtMOF.Text = "";
			txtMOF.Visible = false;
			txtMIF.Text = "";
			txtMIF.Visible = false;
			txtNprPath.Text = "";
			txtNprPath.Visible = false;
			// The refill drops the deleted facility from the dropdown; Page_Load fills and rebinds
			// once more after this returns.
			m_FacilityDataAdaptor.Fill(m_FacilityDataSet,k_szFacilityDsCacheKey);					
			cboFacilities.DataSource = m_FacilityDataSet;
			cboFacilities.DataTextField = "HF_Name";
			cboFacilities.DataValueField = "HF_ID";
			cboFacilities.DataBind();
			cboFacilities.Items.Insert(0,"Select a health facility");
			cboFacilities.SelectedIndex = 0;		
		}
		
		/// <summary>
		/// Turns off only the four required-field validators, leaving the custom ones active;
		/// Page_Load switches the four back on at the next postback without the delete flag.
		/// </summary>
		private void DisableValidators()
		{
			/**************************************************
			Disable all of the validators, to allow the delete
			operation to execute.
			**************************************************/
			m_DescReqValidator.Enabled = false;
			m_IdRegValidator.Enabled = false;
			m_MofReqValidator.Enabled = false;
			m_MifReqValidator.Enabled = false;
		}

		/// <summary>
		/// Accepts an id of at least three characters drawn from word characters, hyphens and
		/// underscores, with spaces allowed only inside, that no other facility already uses.
		/// </summary>
		private void hfIdCustValidator_ServerValidate(object source, ServerValidateEventArgs args)
		{
			try
			{
				/**************************************************
				Are the characters in the string valid, any single versys
				combination of char. will maintain a length greater than 1.
				**************************************************/
				Regex r = new Regex("^(\\w|-|_){1}(\\w|-|_|[ ])+(\\w|-|_){1}$", RegexOptions.IgnoreCase);

				// The pattern needs a first character, one or more middle ones and a last one:
				// "AB" fails, "A-1" and "A B" pass, "AB " fails on the trailing space.
				if (!r.IsMatch(args.Value))
				{
					hfIdCustValidator.ErrorMessage = ResMgr.Instance.GetString("IdFormatHfFrm");
					args.IsValid = false;
					return;
				}

                // In edit mode an id equal to the dropdown's value belongs to the facility being
                // edited, so the uniqueness query is skipped.
                if (!this.cmdEdit.Enabled && args.Value == cboFacilities.SelectedValue)
                {
                    // This we allow as "okay".
                }
                else
                {
                    // Any row returned for the typed id means another facility already holds it.
                    m_DbConnection.Open();
                    m_sqlHfIdSelectCmd.Parameters["HF_ID"].Value = args.Value;
                    OleDbDataReader myReader = m_sqlHfIdSelectCmd.ExecuteReader();
                    if (myReader.HasRows)
                    {
                        hfIdCustValidator.ErrorMessage = ResMgr.Instance.GetString("InvHfIdNotUniqueHfForm");
                        args.IsValid = false;
                        myReader.Close();
                        return;
                    }
                    myReader.Close();
                }

				args.IsValid = true;
			}
			catch
			{
				// Exceptions are handeled in the method,
				// the exception itself is suppressed.
				;
			}
			finally
			{		
				// Closes the connection on every path, including the early returns and the edit
				// case that never opened it.
				m_DbConnection.Close();
			}
		}

		/// <summary>
		/// Accepts an input folder only if it ends in a backslash, is more than a lone backslash,
		/// contains none of / | &lt; &gt; " * ?, and names an existing directory; IsValid is set
		/// false first, so every early return or exception rejects the value.
		/// </summary>
		private void m_MifCustValidator_ServerValidate(object source, ServerValidateEventArgs args)
		{
			try
			{
				/**************************************************
				Verifies that the path in question exists, first checking
				to make sure that a properly formatted absolute or UNC path
				was entered, and than verifying the path is a directory.
				The MIF path must not be the root dir, so there are additional
				checks for this case.
				**************************************************/
				Regex r = new Regex(@"(\\)$");
				Regex r2 = new Regex("^[^/|<>\"*?]+$");
				args.IsValid = false;
				// "C:\Stock\In\" passes the format checks, "C:\Stock\In" fails for lacking the
				// trailing backslash, and a lone "\" is rejected as the root.
				if (r.IsMatch(args.Value))
				{
					if (args.Value.Trim().Length == 1)
					{
						m_MifCustValidator.ErrorMessage = "Input folder: " + ResMgr.Instance.GetString("InvFolderInvalid");
						return;
					}
				}
				else
				{
					m_MifCustValidator.ErrorMessage = "Input folder: " + ResMgr.Instance.GetString("InvFolderPathFormat");
					return;
				}

				if (!r2.IsMatch(args.Value))
				{
					m_MifCustValidator.ErrorMessage = "Input folder: " + ResMgr.Instance.GetString("InvUncInvalidChars");
					return;
				}

				// Existence is checked on the web server, so the path must resolve from there.
				if (!Directory.Exists(args.Value))
				{
					m_MifCustValidator.ErrorMessage = "Input folder: " + ResMgr.Instance.GetString("InvMifMofDir");
					return;
				}

			}
			catch
			{
				return;
				// All of the errors are already handeld in the try clause,
				// thus are suppressed here. 
			}
			args.IsValid = true;		
		}

		/// <summary>
		/// Same checks as the input folder validator, with messages prefixed "Output folder".
		/// </summary>
		private void m_MofCustValidator_ServerValidate(object source, ServerValidateEventArgs args)
		{
			try
			{			
				/**************************************************
				Verifies that the path in question exists, first checking
				to make sure that a properly formatted absolute or UNC path
				was entered, and than verifying the path is a directory.
				The MOF path must not be the root dir, so there are additional
				checks for this case.
				**************************************************/
				Regex r = new Regex(@"(\\)$");
				Regex r2 = new Regex("^[^/|<>\"*?]+$");
				args.IsValid = false;
				if (r.IsMatch(args.Value))
				{
					if(args.Value.Trim().Length == 1)
					{
						m_MofCustValidator.ErrorMessage = "Output folder: " + ResMgr.Instance.GetString("InvFolderInvalid");
						return;
					}
				}
				else
				{	
					m_MofCustValidator.ErrorMessage = "Output folder: " + ResMgr.Instance.GetString("InvFolderPathFormat");
					return;
				}

                if (!r2.IsMatch(args.Value))
                {
                    m_MofCustValidator.ErrorMessage = "Output folder: " + ResMgr.Instance.GetString("InvUncInvalidChars");
                    return;
                }
                
                if (!Directory.Exists(args.Value))
				{
					m_MofCustValidator.ErrorMessage = "Output folder: " + ResMgr.Instance.GetString("InvMifMofDir");
					return;
				}
			}
			catch
			{
				return;
				// Exceptions are already handled in the method,
				// and are suppressed here.
			}
			args.IsValid = true;		
		}

		/**************************************************
				Verifies that the path in question exists, first checking
				to make sure that a properly formatted absolute or UNC path
				was entered, and than verifying the path is a directory.
		 * */
		private void m_NprCustValidator_ServerValidate(object source, ServerValidateEventArgs args)
		{
			// Applies the same ending, root, character and existence checks as the other two
			// folder validators, with messages prefixed "NPR folder".
			Regex r = new Regex(@"(\\)$");
			Regex r2 = new Regex("^[^/|<>\"*?]+$");
			try
			{
				args.IsValid = false;
				if (r.IsMatch(args.Value))
				{
					if (args.Value.Trim().Length == 1)
					{
						m_NprCustValidator.ErrorMessage = "NPR folder: " + ResMgr.Instance.GetString("InvFolderInvalid");
						return;
					}
				}
				else
				{
					m_NprCustValidator.ErrorMessage = "NPR folder: " + ResMgr.Instance.GetString("InvFolderPathFormat");
					return;
				}

				if (!r2.IsMatch(args.Value))
				{
					m_NprCustValidator.ErrorMessage = "NPR folder: " + ResMgr.Instance.GetString("InvUncInvalidChars");
					return;
				}

				if (args.Value.Trim().Length > 0 && !Directory.Exists(args.Value))
				{
					m_NprCustValidator.ErrorMessage = "NPR folder: " + ResMgr.Instance.GetString("InvMifMofDir");
					return;
				}
			}
			catch
			{
				return;
				// Exceptions are already handled in the method,
				// and are suppressed here.
			}
			args.IsValid = true;		
		}

		#endregion

		/// <summary>
		/// Sends the user to ManageCartsForm.aspx.
		/// </summary>
		private void cmdMngStockLists_Click(object sender, System.EventArgs e)
		{
			Response.Redirect("ManageCartsForm.aspx");		
		}
	}
}
