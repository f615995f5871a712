/*
 * Serves a page where a user in the Manager or Administrator role adds, edits and deletes rows of
 * the Cart table, each tied to a health facility. The page runs in one of three modes, read back
 * on every postback from which of cmdAdd, cmdEdit or cmdDelete is disabled. The mode handlers set
 * that button state and the layout, and cmdSave_Click, the selection handler, the validator and
 * TidyForm branch on it. Choosing a cart loads its one row into m_CartDataSet and caches that
 * DataSet in Session under "Cart"; a later save or delete takes the row back from the session and
 * writes it through m_CartDataAdapter. Deleting takes two postbacks: cmdDeleteRecord shows a
 * confirmation, and a later post carrying "1" in DELETE_HIDDEN_FIELD makes Page_Load call
 * DeleteRecord.
 */
namespace StockTaker
{
    using System;
    using System.Web;
    using System.Web.SessionState;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using System.Web.UI.HtmlControls;
    using System.ComponentModel;
    using System.Data;
    using System.Data.OleDb;
    using System.Security.Principal;
    using System.Text.RegularExpressions;
    using System.Configuration;

    public class ManageCartsForm : System.Web.UI.Page
    {
        protected System.Web.UI.WebControls.Button cmdDone;
        protected System.Web.UI.WebControls.Button cmdHelp;
        protected System.Web.UI.WebControls.Button cmdMngFacility;
        protected System.Web.UI.WebControls.Button cmdAdd;
        protected System.Web.UI.WebControls.Button cmdEdit;
        protected System.Web.UI.WebControls.Button cmdDelete;
        protected System.Web.UI.WebControls.Panel pnlCartPanel;

        protected System.Web.UI.WebControls.TextBox txtCartDescription;


        protected System.Web.UI.WebControls.TextBox txtCartId;

        protected System.Web.UI.WebControls.Label mbxMessageBox;

        protected System.Web.UI.WebControls.Label mbxConfirmDeleteBox;

        protected System.Web.UI.WebControls.Label lblCartId;

        protected System.Web.UI.WebControls.Label lblCartDescription;

        protected System.Web.UI.WebControls.DropDownList cboFacilities;

        protected System.Web.UI.WebControls.DropDownList cboCarts;

        protected System.Web.UI.WebControls.Button cmdSave;

        protected System.Web.UI.WebControls.Button cmdCanel;

        protected System.Web.UI.WebControls.Label lblCart;

        protected System.Web.UI.WebControls.Label lblFacility;

        protected System.Web.UI.WebControls.Button cmdDeleteRecord;

        protected System.Web.UI.WebControls.CustomValidator mnemLengthValidator;

        protected System.Web.UI.WebControls.Image imgPageHeader;
        protected System.Web.UI.WebControls.Label lblTitle;
        protected System.Web.UI.WebControls.RequiredFieldValidator mnemReqValidator;

        //Declared constants
        private const string k_szCartDsCacheKey = "Cart";
        private const int k_MaxMnemonicLength = 10;
        /// <summary>
        /// Name of the posted form field that Page_Load reads to tell a confirmed deletion from any
        /// other postback.
        /// </summary>
        private const string k_szDelHiddenFieldName = "DELETE_HIDDEN_FIELD";
        /// <summary>
        /// Shown in lblMode so the user can see which of the three modes is active.
        /// </summary>
        private const string k_szAddForm = "Add Form";
        private const string k_szEditForm = "Edit Form";
        private const string k_szDeleteForm = "Delete Form";

        protected OleDbConnection m_DbConnection;

        protected OleDbDataAdapter m_FacilityDataAdapter;

        protected DataSet m_FacilityDataSet;


        protected OleDbCommand oleDbSelectCommand1;

        protected OleDbCommand oleDbInsertCommand1;

        protected OleDbCommand oleDbUpdateCommand1;

        protected OleDbCommand oleDbDeleteCommand1;

        protected OleDbCommand oleDbSelectCommand2;

        protected OleDbCommand oleDbInsertCommand2;

        protected OleDbCommand oleDbUpdateCommand2;

        protected OleDbCommand oleDbDeleteCommand2;

        /// <summary>
        /// Looks up a cart id in Cart; the validator treats any returned row as a duplicate id.
        /// </summary>
        protected OleDbCommand m_sqlCartIdSelectCmd;

        /// <summary>
        /// Finds ScheduleItem rows that refer to a cart id; any row blocks both deleting the cart
        /// and moving it to another facility.
        /// </summary>
        protected OleDbCommand m_sqlSchedIdSelectCmd;

        protected OleDbDataAdapter m_CartDataAdapter;

        /// <summary>
        /// Holds the "Cart" table, with columns in SELECT order: 0 is CT_Description, 1 is CT_ID, 2
        /// is HF_ID. The handlers index rows by these numbers, so changing the SELECT column order
        /// breaks them.
        /// </summary>
        protected DataSet m_CartDataSet;

        protected System.Web.UI.WebControls.Label lblMode;
        protected System.Web.UI.WebControls.Button cmdMngStockLists;
        protected System.Web.UI.WebControls.Button cmdMngSchedule;


        #region Web Form Designer generated code
        /// <summary>
        /// InitializeComponent builds the adapters and commands and wires the events before base
        /// initialisation. A new page object is created for each request, so this runs every time
        /// and every DataSet starts empty.
        /// </summary>
        override protected void OnInit(EventArgs e)
        {
            //
            // CODEGEN: This call is required by the ASP.NET Web Form Designer.
            //
            InitializeComponent();
            base.OnInit(e);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.m_CartDataSet = new DataSet();
            this.m_FacilityDataSet = new DataSet();
            this.m_DbConnection = new OleDbConnection();
            this.m_FacilityDataAdapter = new OleDbDataAdapter();
            this.oleDbDeleteCommand1 = new OleDbCommand();
            this.oleDbInsertCommand1 = new OleDbCommand();
            this.oleDbSelectCommand1 = new OleDbCommand();
            this.oleDbUpdateCommand1 = new OleDbCommand();
            this.m_CartDataAdapter = new OleDbDataAdapter();
            this.oleDbDeleteCommand2 = new OleDbCommand();
            this.oleDbInsertCommand2 = new OleDbCommand();
            this.oleDbSelectCommand2 = new OleDbCommand();
            this.oleDbUpdateCommand2 = new OleDbCommand();
            this.m_sqlCartIdSelectCmd = new OleDbCommand();
            this.m_sqlSchedIdSelectCmd = new OleDbCommand();
            ((System.ComponentModel.ISupportInitialize)(this.m_CartDataSet)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_FacilityDataSet)).BeginInit();
            this.cmdMngSchedule.Click += new System.EventHandler(this.cmdMngSchedule_Click);
            this.cmdMngFacility.Click += new System.EventHandler(this.cmdMngFacility_Click);
            this.cmdHelp.Click += new System.EventHandler(this.cmdHelp_Click);
            this.cmdDone.Click += new System.EventHandler(this.cmdDone_Click);
            this.cmdAdd.Click += new System.EventHandler(this.cmdAdd_Click);
            this.cmdEdit.Click += new System.EventHandler(this.cmdEdit_Click);
            this.cmdDelete.Click += new System.EventHandler(this.cmdDelete_Click);
            this.cboCarts.SelectedIndexChanged += new System.EventHandler(this.cboCarts_SelectedIndexChanged);
            this.cmdSave.Click += new System.EventHandler(this.cmdSave_Click);
            this.cmdCanel.Click += new System.EventHandler(this.cmdCanel_Click);
            this.cmdDeleteRecord.Click += new System.EventHandler(this.cmdDeleteRecord_Click);
            this.mnemLengthValidator.ServerValidate += new System.Web.UI.WebControls.ServerValidateEventHandler(this.mnemLengthValidator_ServerValidate);
            // 
            // m_CartDataSet
            // 
            this.m_CartDataSet.DataSetName = "NewDataSet";
            this.m_CartDataSet.Locale = new System.Globalization.CultureInfo("en-CA");
            // 
            // m_FacilityDataSet
            // 
            this.m_FacilityDataSet.DataSetName = "NewDataSet";
            this.m_FacilityDataSet.Locale = new System.Globalization.CultureInfo("en-CA");
            // 
            // m_FacilityDataAdapter
            // 
            this.m_FacilityDataAdapter.DeleteCommand = this.oleDbDeleteCommand1;
            this.m_FacilityDataAdapter.InsertCommand = this.oleDbInsertCommand1;
            this.m_FacilityDataAdapter.SelectCommand = this.oleDbSelectCommand1;
            this.m_FacilityDataAdapter.TableMappings.AddRange(new System.Data.Common.DataTableMapping[] {
                                                                                                            new System.Data.Common.DataTableMapping("Table", "HealthFacility", new System.Data.Common.DataColumnMapping[] {
                                                                                                                                                                                                                              new System.Data.Common.DataColumnMapping("HF_Name", "HF_Name"),
                                                                                                                                                                                                                              new System.Data.Common.DataColumnMapping("HF_ID", "HF_ID")})});
            this.m_FacilityDataAdapter.UpdateCommand = this.oleDbUpdateCommand1;
            // 
            // oleDbDeleteCommand1
            // 
            this.oleDbDeleteCommand1.CommandText = "DELETE FROM HealthFacility WHERE (HF_ID = ?) AND (HF_Name = ?)";
            this.oleDbDeleteCommand1.Connection = this.m_DbConnection;
            this.oleDbDeleteCommand1.Parameters.Add(new System.Data.OleDb.OleDbParameter("Original_HF_ID", System.Data.OleDb.OleDbType.VarWChar, 7, System.Data.ParameterDirection.Input, false, ((System.Byte)(0)), ((System.Byte)(0)), "HF_ID", System.Data.DataRowVersion.Original, null));
            this.oleDbDeleteCommand1.Parameters.Add(new System.Data.OleDb.OleDbParameter("Original_HF_Name", System.Data.OleDb.OleDbType.VarWChar, 50, System.Data.ParameterDirection.Input, false, ((System.Byte)(0)), ((System.Byte)(0)), "HF_Name", System.Data.DataRowVersion.Original, null));
            // 
            // oleDbInsertCommand1
            // 
            this.oleDbInsertCommand1.CommandText = "INSERT INTO HealthFacility(HF_Name, HF_ID) VALUES (?, ?)";
            this.oleDbInsertCommand1.Connection = this.m_DbConnection;
            this.oleDbInsertCommand1.Parameters.Add(new System.Data.OleDb.OleDbParameter("HF_Name", System.Data.OleDb.OleDbType.VarWChar, 50, "HF_Name"));
            this.oleDbInsertCommand1.Parameters.Add(new System.Data.OleDb.OleDbParameter("HF_ID", System.Data.OleDb.OleDbType.VarWChar, 7, "HF_ID"));
            // 
            // oleDbSelectCommand1
            // 
            this.oleDbSelectCommand1.CommandText = "SELECT HF_Name, HF_ID FROM HealthFacility ORDER BY HF_Name";
            this.oleDbSelectCommand1.Connection = this.m_DbConnection;
            // 
            // oleDbUpdateCommand1
            // 
            this.oleDbUpdateCommand1.CommandText = "UPDATE HealthFacility SET HF_Name = ?, HF_ID = ? WHERE (HF_ID = ?) AND (HF_Name =" +
                " ?)";
            this.oleDbUpdateCommand1.Connection = this.m_DbConnection;
            this.oleDbUpdateCommand1.Parameters.Add(new System.Data.OleDb.OleDbParameter("HF_Name", System.Data.OleDb.OleDbType.VarWChar, 50, "HF_Name"));
            this.oleDbUpdateCommand1.Parameters.Add(new System.Data.OleDb.OleDbParameter("HF_ID", System.Data.OleDb.OleDbType.VarWChar, 7, "HF_ID"));
            this.oleDbUpdateCommand1.Parameters.Add(new System.Data.OleDb.OleDbParameter("Original_HF_ID", System.Data.OleDb.OleDbType.VarWChar, 7, System.Data.ParameterDirection.Input, false, ((System.Byte)(0)), ((System.Byte)(0)), "HF_ID", System.Data.DataRowVersion.Original, null));
            this.oleDbUpdateCommand1.Parameters.Add(new System.Data.OleDb.OleDbParameter("Original_HF_Name", System.Data.OleDb.OleDbType.VarWChar, 50, System.Data.ParameterDirection.Input, false, ((System.Byte)(0)), ((System.Byte)(0)), "HF_Name", System.Data.DataRowVersion.Original, null));
            // 
            // m_CartDataAdapter
            // 
            this.m_CartDataAdapter.DeleteCommand = this.oleDbDeleteCommand2;
            this.m_CartDataAdapter.InsertCommand = this.oleDbInsertCommand2;
            this.m_CartDataAdapter.SelectCommand = this.oleDbSelectCommand2;
            this.m_CartDataAdapter.TableMappings.AddRange(new System.Data.Common.DataTableMapping[] {
                                                                                                        new System.Data.Common.DataTableMapping("Table", "Cart", new System.Data.Common.DataColumnMapping[] {
                                                                                                                                                                                                new System.Data.Common.DataColumnMapping("CT_Description", "CT_Description"),
                                                                                                                                                                                                new System.Data.Common.DataColumnMapping("CT_ID", "CT_ID"),
                                                                                                                                                                                                new System.Data.Common.DataColumnMapping("HF_ID", "HF_ID")})});
            this.m_CartDataAdapter.UpdateCommand = this.oleDbUpdateCommand2;
            // A row that no longer matches its original values counts as not written (Update returns 0)
            this.m_CartDataAdapter.ContinueUpdateOnError = true;
            // 
            // oleDbDeleteCommand2
            // 
            this.oleDbDeleteCommand2.CommandText = "DELETE FROM Cart WHERE (CT_ID = ?) AND (CT_Description = ? OR ? IS NULL AND CT_D" +
                "escription IS NULL) AND (HF_ID = ?)";
            this.oleDbDeleteCommand2.Connection = this.m_DbConnection;
            this.oleDbDeleteCommand2.Parameters.Add(new System.Data.OleDb.OleDbParameter("Original_CT_ID", System.Data.OleDb.OleDbType.VarWChar, 10, System.Data.ParameterDirection.Input, false, ((System.Byte)(0)), ((System.Byte)(0)), "CT_ID", System.Data.DataRowVersion.Original, null));
            this.oleDbDeleteCommand2.Parameters.Add(new System.Data.OleDb.OleDbParameter("Original_CT_Description", System.Data.OleDb.OleDbType.VarWChar, 50, System.Data.ParameterDirection.Input, false, ((System.Byte)(0)), ((System.Byte)(0)), "CT_Description", System.Data.DataRowVersion.Original, null));
            this.oleDbDeleteCommand2.Parameters.Add(new System.Data.OleDb.OleDbParameter("Original_CT_Description1", System.Data.OleDb.OleDbType.VarWChar, 50, System.Data.ParameterDirection.Input, false, ((System.Byte)(0)), ((System.Byte)(0)), "CT_Description", System.Data.DataRowVersion.Original, null));
            this.oleDbDeleteCommand2.Parameters.Add(new System.Data.OleDb.OleDbParameter("Original_HF_ID", System.Data.OleDb.OleDbType.VarWChar, 10, System.Data.ParameterDirection.Input, false, ((System.Byte)(0)), ((System.Byte)(0)), "HF_ID", System.Data.DataRowVersion.Original, null));
            // 
            // oleDbInsertCommand2
            // 
            this.oleDbInsertCommand2.CommandText = "INSERT INTO Cart(CT_Description, CT_ID, HF_ID) VALUES (?, ?, ?)";
            this.oleDbInsertCommand2.Connection = this.m_DbConnection;
            this.oleDbInsertCommand2.Parameters.Add(new System.Data.OleDb.OleDbParameter("CT_Description", System.Data.OleDb.OleDbType.VarWChar, 50, "CT_Description"));
            this.oleDbInsertCommand2.Parameters.Add(new System.Data.OleDb.OleDbParameter("CT_ID", System.Data.OleDb.OleDbType.VarWChar, 10, "CT_ID"));
            this.oleDbInsertCommand2.Parameters.Add(new System.Data.OleDb.OleDbParameter("HF_ID", System.Data.OleDb.OleDbType.VarWChar, 10, "HF_ID"));
            // 
            // oleDbSelectCommand2
            // 
            this.oleDbSelectCommand2.CommandText = "SELECT CT_Description, CT_ID, HF_ID FROM Cart WHERE (CT_ID LIKE ?) ORDER BY CT_I" +
                "D";
            this.oleDbSelectCommand2.Connection = this.m_DbConnection;
            this.oleDbSelectCommand2.Parameters.Add(new System.Data.OleDb.OleDbParameter("CT_ID", System.Data.OleDb.OleDbType.VarWChar, 10, "CT_ID"));
            // 
            // oleDbUpdateCommand2
            // 
            this.oleDbUpdateCommand2.CommandText = @"UPDATE Cart SET CT_Description = ?, CT_ID = ?, HF_ID = ? WHERE (CT_ID = ?) AND (CT_Description = ? OR ? IS NULL AND CT_Description IS NULL) AND (HF_ID = ?)";
            this.oleDbUpdateCommand2.Connection = this.m_DbConnection;
            this.oleDbUpdateCommand2.Parameters.Add(new System.Data.OleDb.OleDbParameter("CT_Description", System.Data.OleDb.OleDbType.VarWChar, 50, "CT_Description"));
            this.oleDbUpdateCommand2.Parameters.Add(new System.Data.OleDb.OleDbParameter("CT_ID", System.Data.OleDb.OleDbType.VarWChar, 10, "CT_ID"));
            this.oleDbUpdateCommand2.Parameters.Add(new System.Data.OleDb.OleDbParameter("HF_ID", System.Data.OleDb.OleDbType.VarWChar, 10, "HF_ID"));
            this.oleDbUpdateCommand2.Parameters.Add(new System.Data.OleDb.OleDbParameter("Original_CT_ID", System.Data.OleDb.OleDbType.VarWChar, 10, System.Data.ParameterDirection.Input, false, ((System.Byte)(0)), ((System.Byte)(0)), "CT_ID", System.Data.DataRowVersion.Original, null));
            this.oleDbUpdateCommand2.Parameters.Add(new System.Data.OleDb.OleDbParameter("Original_CT_Description", System.Data.OleDb.OleDbType.VarWChar, 50, System.Data.ParameterDirection.Input, false, ((System.Byte)(0)), ((System.Byte)(0)), "CT_Description", System.Data.DataRowVersion.Original, null));
            this.oleDbUpdateCommand2.Parameters.Add(new System.Data.OleDb.OleDbParameter("Original_CT_Description1", System.Data.OleDb.OleDbType.VarWChar, 50, System.Data.ParameterDirection.Input, false, ((System.Byte)(0)), ((System.Byte)(0)), "CT_Description", System.Data.DataRowVersion.Original, null));
            this.oleDbUpdateCommand2.Parameters.Add(new System.Data.OleDb.OleDbParameter("Original_HF_ID", System.Data.OleDb.OleDbType.VarWChar, 10, System.Data.ParameterDirection.Input, false, ((System.Byte)(0)), ((System.Byte)(0)), "HF_ID", System.Data.DataRowVersion.Original, null));
            // 
            // m_sqlCartIdSelectCmd
            // 
            this.m_sqlCartIdSelectCmd.CommandText = "Select CT_ID from Cart where CT_ID = ?";
            this.m_sqlCartIdSelectCmd.Connection = this.m_DbConnection;
            this.m_sqlCartIdSelectCmd.Parameters.Add(new System.Data.OleDb.OleDbParameter("CT_ID", System.Data.OleDb.OleDbType.VarWChar, 10, "CT_ID"));
            // 
            // m_sqlSchedIdSelectCmd
            // 
            this.m_sqlSchedIdSelectCmd.CommandText = "Select SH_ID from ScheduleItem where CT_ID = ?";
            this.m_sqlSchedIdSelectCmd.Connection = this.m_DbConnection;
            this.m_sqlSchedIdSelectCmd.Parameters.Add(new System.Data.OleDb.OleDbParameter("CT_ID", System.Data.OleDb.OleDbType.VarWChar, 10, "CT_ID"));
            this.Load += new System.EventHandler(this.Page_Load);
            ((System.ComponentModel.ISupportInitialize)(this.m_CartDataSet)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_FacilityDataSet)).EndInit();

        }
        #endregion

        /// <summary>
        /// Runs before the button and selection handlers on each request. It checks access, sets
        /// the connection string, and on a postback either carries out a confirmed deletion or
        /// restores the required-field validator.
        /// </summary>
        private void Page_Load(object sender, System.EventArgs e)
        {
            // The labels keep their text through view state, so old messages are cleared first.
            mbxConfirmDeleteBox.Text = "";
            mbxMessageBox.Text = "" ;

            //Check if user has proper authorisation
            IPrincipal userPrincipal = base.User ;	
            // A missing user, or one in neither role, is signed out and sent to the login page;
            // Response.Redirect ends the request there.
            if ((userPrincipal == null) || 
                ((!userPrincipal.IsInRole("Manager")) &&
                (!userPrincipal.IsInRole("Administrator"))))
            {
                System.Web.Security.FormsAuthentication.SignOut() ;
                Response.Redirect ("LoginForm.aspx") ;
            }

            // Check if forced logout flag has been set
            if ((bool)Session["ForcedLogout"])
            {
                System.Web.Security.FormsAuthentication.SignOut() ;
                Response.Redirect ("LoginForm.aspx") ;
            }

            // Must be set before any Fill or Open below, and again on each request because the
            // connection object is rebuilt every time.
            m_DbConnection.ConnectionString = ConfigurationSettings.AppSettings["DbConnectionString"];

            // Initialize form on first navigation 
            if (this.Page.IsPostBack == false)
            {
                // Facilities are loaded only on the first request; on postbacks the drop-down
                // keeps its items through view state.
                m_FacilityDataAdapter.Fill(this.m_FacilityDataSet);
                cboFacilities.DataSource = m_FacilityDataSet;
                cboFacilities.DataTextField = "HF_Name";
                cboFacilities.DataValueField = "HF_ID";
                cboFacilities.DataBind();                
                Session.Remove(k_szCartDsCacheKey);        // Make sure that the Session entry is empty
            }
            else
            {
                // Check whether it was the Delete button that submitted the form i.e. Deletion confirmed
                if(Request.Form[k_szDelHiddenFieldName] == "1")     // Yes it was
                {
                    Request.Form[k_szDelHiddenFieldName].Replace("1", "0") ;
                    // The confirmation flag is acted on only in delete mode; in any other mode it
                    // is ignored.
                    if(cmdDelete.Enabled == false)
                        DeleteRecord();         // Yes it was set in delete mode, do the delete operation
				}
                else
                {
                    // Not posted from Delete button, then this
                    // verification is needed because the
                    // Disabled validator is still in force
        			if(mnemReqValidator.Enabled == false)
                        mnemReqValidator.Enabled = true ;
                }
            }
        }

        /// <summary>
        /// Add mode hides the cart list and shows empty, enabled entry fields; disabling cmdAdd is
        /// what later marks this request as an add.
        /// </summary>
        private void cmdAdd_Click(object sender, System.EventArgs e)
        {
            // Entering Add mode
            cmdAdd.Enabled = false ;    // Disable command button
            cmdDelete.Enabled = true ;
            cmdEdit.Enabled = true ;
            cboCarts.Visible = false ;
            lblCart.Visible = false ;
            cmdDeleteRecord.Visible = false ;
            cmdSave.Visible = true ;
            txtCartDescription.Visible = true ;
            txtCartId.Visible = true ;
            cboFacilities.Visible = true ;
            txtCartId.Enabled = true ;
            txtCartDescription.Enabled = true ;
            cboFacilities.Enabled = true ;
            // Clear previous field data
            txtCartDescription.Text = "" ;
            txtCartId.Text = "" ;
            // Index 0 is the first facility by name, since the facility query sorts on HF_Name.
            cboFacilities.SelectedIndex = 0 ;
            lblMode.Text = k_szAddForm ;
        }

        /// <summary>
        /// Does nothing if validation fails or if neither add nor edit mode is active. Add builds a
        /// new row in a freshly filled table; edit changes the row cached in the session.
        /// </summary>
        private void cmdSave_Click(object sender, System.EventArgs e)
        {
            // Check if form is ok
            if (this.Page.IsValid == false)
                return ;        // Fails

            // Form is ok, proceed
            if(cmdAdd.Enabled == false)         // Is it add mode
            {
                // Yes it is in add
                m_CartDataAdapter.SelectCommand.Parameters["CT_ID"].Value = txtCartId.Text ;
                // The Fill gives the "Cart" table its columns so NewRow has the right shape; any
                // rows it loads stay Unchanged and are not written back.
                m_CartDataAdapter.Fill(m_CartDataSet, k_szCartDsCacheKey) ;
                DataRow tbRow = m_CartDataSet.Tables[k_szCartDsCacheKey].NewRow() ;
                if(tbRow != null)
                {
                    // Column 1 is CT_ID and column 0 is CT_Description.
                    tbRow[1] = txtCartId.Text ;
                    // An empty description is stored as no value rather than an empty string, so
                    // the IS NULL branch of the update and delete commands can match it.
                    if(txtCartDescription.Text.Length > 0)
                        tbRow[0] = txtCartDescription.Text ;
                    else
                        tbRow[0] = null ;
                    tbRow[2] = cboFacilities.SelectedValue ;
                    m_CartDataSet.Tables[k_szCartDsCacheKey].Rows.Add(tbRow) ;
                    // Only the added row is inserted. The validator has already rejected an id
                    // that exists, so a duplicate normally never reaches this point.
                    if(m_CartDataAdapter.Update(m_CartDataSet) == 0)
                        mbxMessageBox.Text = ResMgr.Instance.GetString("FailAddNewRecCrtFrm") ;
                    else
                        mbxMessageBox.Text = ResMgr.Instance.GetString("SuccAddNewRecCrtFrm") ;
                    txtCartDescription.Text = "" ;
                    txtCartId.Text = "" ;
                }
                else
                    mbxMessageBox.Text = ResMgr.Instance.GetString("FailCreateNewRecCrtFrm") ;                     
                return ;
            }
                    
            // Edit mode only applies after a cart was chosen in cboCarts, which cached its row in
            // the session.
            if(!cmdEdit.Enabled)    // Is it in edit mode
            {
                // Yes it is in edit mode
                m_CartDataSet = (DataSet)Session[k_szCartDsCacheKey] ;
                // A missing session entry means no cart was chosen or the session has ended, so
                // there is no row to update.
                if (m_CartDataSet == null || m_CartDataSet.Tables.Count != 1)        // Check whether data is available in the session
                {                   // No it is not
                    mbxMessageBox.Text = ResMgr.Instance.GetString("PageExpired");
                    return ;
                }
                    
                // Check whether operator is changing healthfacility for schedule with entries
                if ((string)m_CartDataSet.Tables[k_szCartDsCacheKey].Rows[0][2] != cboFacilities.SelectedValue)
                {
                    OleDbDataReader cartReader = null ;
                    try 
                    {
                        m_DbConnection.Open() ;
                        // This takes the id from the cached row, not from the text box, so the
                        // check uses the id stored in the database before the assignments below
                        // overwrite it. Those assignments must stay after this check.
                        m_sqlSchedIdSelectCmd.Parameters["CT_ID"].Value = m_CartDataSet.Tables[k_szCartDsCacheKey].Rows[0][1] ;
                        cartReader = m_sqlSchedIdSelectCmd.ExecuteReader() ;
                        // Any schedule entry for this cart stops the save before the row is
                        // changed, so nothing is written.
                        if(cartReader.HasRows)  // It is involved in scheduling, do not update
                        {
                            mbxMessageBox.Text = ResMgr.Instance.GetString("InvUpdRecNewHfCrtFrm");
                            return ;
                        }                           
                    }
                    catch{}
                    finally
                    {
                        if(cartReader != null)
                            cartReader.Close() ;
                        m_DbConnection.Close() ;
                    }
                }
                // The row keeps its loaded values as its original version. The update command
                // matches on them, so if the record was changed elsewhere meanwhile, Update
                // returns 0 and the failure message is shown.
                m_CartDataSet.Tables[k_szCartDsCacheKey].Rows[0][0] = txtCartDescription.Text ;            // Update the cached dataset
                m_CartDataSet.Tables[k_szCartDsCacheKey].Rows[0][1] = txtCartId.Text ;
                m_CartDataSet.Tables[k_szCartDsCacheKey].Rows[0][2] = cboFacilities.SelectedValue ;
                // Perform update
                if(m_CartDataAdapter.Update(m_CartDataSet) == 0)
                    mbxMessageBox.Text = ResMgr.Instance.GetString("FailUpdRecCrtFrm") ;
                else
                    mbxMessageBox.Text = ResMgr.Instance.GetString("SuccUpdRecCrtFrm") ;
                // After a save the entry fields are hidden and the list reloaded, leaving the page
                // back in edit mode with nothing selected.
                txtCartDescription.Text = "" ;
                txtCartDescription.Visible = false ;
                txtCartId.Text = "" ;
                txtCartId.Visible = false ;
                cboFacilities.SelectedIndex = 0 ;
                cboFacilities.Visible = false ;
                cmdSave.Visible = false ;
                // This is the same DataSet object held in Session, so clearing it also drops the
                // cached row before the full list is loaded into it.
                m_CartDataSet.Clear() ;
                // "%" as the LIKE pattern matches every non-null CT_ID, so all carts are loaded.
                m_CartDataAdapter.SelectCommand.Parameters["CT_ID"].Value = "%" ;
                m_CartDataAdapter.Fill(m_CartDataSet);
                cboCarts.DataSource = m_CartDataSet ;
                cboCarts.DataTextField = "CT_ID" ;
                cboCarts.DataValueField = "CT_ID" ;
                cboCarts.DataBind(); 
                // The prompt at index 0 is treated by the selection handler as a request to reset
                // the form.
                cboCarts.Items.Insert(0, "Select a stock list");
                cboCarts.SelectedIndex = 0 ;  
            }
        }

        /// <summary>
        /// Edit mode shows only the cart list; the entry fields appear, enabled, once a cart is
        /// chosen.
        /// </summary>
        private void cmdEdit_Click(object sender, System.EventArgs e)
        {
            // Entering edit mode
            cmdAdd.Enabled = true ;
            cmdDelete.Enabled = true ;
            cmdEdit.Enabled = false ;
            cmdSave.Visible = false ;
            cmdDeleteRecord.Visible = false ;
            txtCartId.Visible = false ;
            txtCartDescription.Visible = false ;
            txtCartDescription.Text = "" ;
            txtCartId.Text = "" ;
            cboFacilities.SelectedIndex = 0 ;
            cboFacilities.Visible = false ;
            lblCart.Visible = true ;
            cboCarts.Visible = true ;
            txtCartId.Enabled = true ;
            txtCartDescription.Enabled = true ;
            cboFacilities.Enabled = true ;
            lblMode.Text = k_szEditForm ;
            // update the stock list dropdown
            cboCarts.Items.Clear();
            // Loads every cart into the list; the Cart query orders by CT_ID.
            m_CartDataAdapter.SelectCommand.Parameters["CT_ID"].Value = "%" ;
            m_CartDataAdapter.Fill(m_CartDataSet);
            cboCarts.DataSource = m_CartDataSet ;
            cboCarts.DataTextField = "CT_ID" ;
            cboCarts.DataValueField = "CT_ID" ;
            cboCarts.DataBind(); 
            cboCarts.Items.Insert(0, "Select a stock list");
            cboCarts.SelectedIndex = 0 ;    
        }

        /// <summary>
        /// Loads the chosen cart into the entry fields and caches its DataSet in Session for a
        /// later save or delete.
        /// </summary>
        private void cboCarts_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // On selection of a Stock list
            // Check whether form should be reset i.e. first item selected
            if(cboCarts.SelectedIndex == 0)
            {
                TidyForm();
                return ;
            }   
            // Select the Stock list after a blank item not selected
            m_CartDataAdapter.SelectCommand.Parameters["CT_ID"].Value = cboCarts.SelectedValue ;
            // The page's DataSet starts empty on each request, so Fill returns just the rows for
            // this id; anything but exactly 1 counts as not found.
            if(m_CartDataAdapter.Fill(m_CartDataSet, k_szCartDsCacheKey) != 1)
            {
                mbxMessageBox.Text = ResMgr.Instance.GetString("FailFindRecCrtFrm") ;
                return ;
            } 
            // Save and delete read this cached DataSet on a later postback; without it they show
            // the page-expired message.
            Session[k_szCartDsCacheKey] = m_CartDataSet ;     // Store the dataset into the Session
            txtCartId.Text = (string)m_CartDataSet.Tables[k_szCartDsCacheKey].Rows[0][1] ;
            // A missing description comes back as DBNull and is shown as an empty box.
            if(m_CartDataSet.Tables[k_szCartDsCacheKey].Rows[0][0] != System.DBNull.Value)
                txtCartDescription.Text = (string)m_CartDataSet.Tables[k_szCartDsCacheKey].Rows[0][0] ;
            else
                txtCartDescription.Text = "" ;
            cboFacilities.SelectedIndex = cboFacilities.Items.IndexOf(cboFacilities.Items.FindByValue((string)m_CartDataSet.Tables[k_szCartDsCacheKey].Rows[0][2]));

            txtCartId.Visible = true ;
            txtCartDescription.Visible = true ;
            cboFacilities.Visible = true ;
            // In edit mode the loaded fields are editable and Save is offered; in delete mode they
            // stay disabled and only the delete button is shown.
            if(cmdEdit.Enabled == false)
            {
                // Yes it is in edit mode
                cmdSave.Visible = true ;
                return ;
            }
            if(cmdDelete.Enabled == false)
                // Yes it is in delete mode
                cmdDeleteRecord.Visible = true ;
        }

        /// <summary>
        /// Delete mode shows the cart list with the entry fields disabled, so a chosen cart is
        /// shown read-only.
        /// </summary>
        private void cmdDelete_Click(object sender, System.EventArgs e)
        {
            // Entering delete mode
            cmdAdd.Enabled = true ;
            cmdDelete.Enabled = false ;
            cmdEdit.Enabled = true ;
            cmdSave.Visible = false ;
            cmdDeleteRecord.Visible = false ;
            txtCartId.Visible = false ;
            txtCartDescription.Visible = false ;
            cboFacilities.Visible = false ;
            lblCart.Visible = true ;
            cboCarts.Visible = true ;
            txtCartId.Enabled = false ;
            txtCartDescription.Enabled = false ;
            cboFacilities.Enabled = false ;
            txtCartDescription.Text = "" ;
            txtCartId.Text = "" ;
            cboFacilities.SelectedIndex = 0 ;
            lblMode.Text = k_szDeleteForm ;
            // update the stock list dropdown
            cboCarts.Items.Clear();
            m_CartDataAdapter.SelectCommand.Parameters["CT_ID"].Value = "%" ;
            m_CartDataAdapter.Fill(m_CartDataSet);
            cboCarts.DataSource = m_CartDataSet ;
            cboCarts.DataTextField = "CT_ID" ;
            cboCarts.DataValueField = "CT_ID" ;
            cboCarts.DataBind(); 
            cboCarts.Items.Insert(0, "Select a stock list");
            cboCarts.SelectedIndex = 0 ;
        }

        /// <summary>
        /// The IsValid check includes mnemLengthValidator, which in delete mode refuses a cart with
        /// schedule entries, so the confirmation is shown only for a cart that may be deleted. The
        /// deletion itself happens in Page_Load on a later postback.
        /// </summary>
        private void cmdDeleteRecord_Click(object sender, System.EventArgs e)
        {
            // Check if form is ok
            if (this.Page.IsValid == false)
                return ;		// Fails, something may be wrong

            // Form is ok, proceed
            mbxConfirmDeleteBox.Text = "Are you sure you want to delete this stock list?" ;
        }

        private void cmdCanel_Click(object sender, System.EventArgs e)
        {
            // Cancel the operation i.e. exit edit/deletion mode
            TidyForm() ;
        }

        private void cmdMngSchedule_Click(object sender, System.EventArgs e)
        {
            Response.Redirect ("ManageScheduleForm.aspx") ;
        }

        private void cmdMngFacility_Click(object sender, System.EventArgs e)
        {
            Response.Redirect ("ManageFacilitiesForm.aspx") ;
        }   

        /// <summary>
        /// Puts the form back to the empty layout of whichever mode is active, then drops the
        /// selected cart from the list, the fields, the session cache and the DataSet.
        /// </summary>
        private void TidyForm()
        {
            // Add mode shows the entry fields at once and has no list.
            if(cmdAdd.Enabled == false)
            {
                // Reset the form
                cmdSave.Visible = true ;
                lblCart.Visible = false ;
                cboCarts.Visible = false ;
                txtCartId.Enabled = true ;
                txtCartDescription.Enabled = true ;
                cboFacilities.Enabled = true ;
                txtCartId.Visible = true ;
                txtCartDescription.Visible = true ;
                cboFacilities.Visible = true ;
            }
            else
            {
                // Delete mode shows the list with the entry fields hidden and disabled.
                if(cmdDelete.Enabled == false)
                {
                    // Yes it is in delete mode
                    cmdSave.Visible = false ;
                    lblCart.Visible = true ;
                    cboCarts.Visible = true ;
                    txtCartId.Enabled = false ;
                    txtCartDescription.Enabled = false ;
                    cboFacilities.Enabled = false ;
                    txtCartId.Visible = false ;
                    txtCartDescription.Visible = false ;
                    cboFacilities.Visible = false ;
                }
                else
                {
                    // Edit mode shows the list with the entry fields hidden but enabled, ready for
                    // the next selection.
                    if(cmdEdit.Enabled == false)
                    {
                        // Yes it is in edit mode
                        cmdSave.Visible = false ;
                        lblCart.Visible = true ;
                        cboCarts.Visible = true ;
                        txtCartId.Enabled = true ;
                        txtCartDescription.Enabled = true ;
                        cboFacilities.Enabled = true ;
                        txtCartId.Visible = false ;
                        txtCartDescription.Visible = false ;
                        cboFacilities.Visible = false ;
                    }
                }
            }
            cmdDeleteRecord.Visible = false ;
            // Index 0 is the prompt item, or the first facility for cboFacilities.
            cboCarts.SelectedIndex = 0 ;
            cboFacilities.SelectedIndex = 0 ;
            txtCartId.Text = "" ;
            txtCartDescription.Text = "" ;
            // With the cache gone, a later save or delete reports the page as expired instead of
            // acting on the old row.
            Session.Remove(k_szCartDsCacheKey) ;
            if(m_CartDataSet != null)   // To make sure that the DataSet is loaded
               m_CartDataSet.Clear() ;
        }

        private void cmdDone_Click(object sender, System.EventArgs e)
        {
            // Exit form
            Response.Redirect("Mainform.aspx") ;
        }

        private void cmdHelp_Click(object sender, System.EventArgs e)
        {
            Response.Redirect ("HelpForm.aspx") ;
        }

        /// <summary>
        /// Checks the cart id for format, for uniqueness when a new id is being used, and in delete
        /// mode for schedule entries. Any failure leaves args.IsValid false, which Page.IsValid
        /// then reports.
        /// </summary>
        private void mnemLengthValidator_ServerValidate(object source, System.Web.UI.WebControls.ServerValidateEventArgs args)
        {
            // Form and characters validations had already been performed
            Regex nameRegex = new Regex(@"^(\w|-|_|[ ])+(\w|-|_){1}$", RegexOptions.IgnoreCase);
            OleDbDataReader cartReader = null ;

            try
            {
                // Pre-set to failed
                args.IsValid = false ;

                // The id needs at least two characters made of word characters, hyphens,
                // underscores or spaces, and must not end in a space. For example "CART-01" and "
                // AB" pass, while "A" and "AB " fail.
                if(!nameRegex.IsMatch(args.Value))
                {
                    mnemLengthValidator.Text = ResMgr.Instance.GetString("IdFormatCrtFrm");
                    return ;        // Error
                }

                // Opened once for both checks; the finally block closes it on every path.
                m_DbConnection.Open() ;
                // Check whether stock list id is unique
                // There are 2 cases
                // 1. Add
                // 2. Edit, check if the stock list id is changed
                if((cmdAdd.Enabled == false) || ((!cmdEdit.Enabled) && (String.Compare(txtCartId.Text.Trim(), cboCarts.SelectedValue, true )!= 0)))
                {
                    // Runs in add mode, or in edit mode when the typed id differs from the chosen
                    // one ignoring case and outer spaces. Renaming "CART1" to "cart1" compares
                    // equal, so no duplicate check is made.
                    m_sqlCartIdSelectCmd.Parameters["CT_ID"].Value = args.Value ;
                    cartReader = m_sqlCartIdSelectCmd.ExecuteReader() ;
                    if(cartReader.HasRows)
                    {
                        mnemLengthValidator.Text = ResMgr.Instance.GetString("InvCartIdNotUniqueCrtFrm");
                        cartReader.Close() ;
                        cartReader = null ;
                        return ;        // Duplication found
                    }
                    cartReader.Close() ;
                    cartReader = null ;
                }
                // Check if operation is delete and whether the carts is in use in outstanding schedule
                if(cmdDelete.Enabled == false)      // Check Delete or Delete confirm
                {
                    // Check if the cart is involved in scheduling
                    m_sqlSchedIdSelectCmd.Parameters["CT_ID"].Value = args.Value ;
                    // In delete mode the id in the field is the one loaded for the chosen cart;
                    // any schedule row referring to it makes the validator fail.
                    cartReader = m_sqlSchedIdSelectCmd.ExecuteReader() ;
                    if(cartReader.HasRows)
                    {
                        // This message goes to the page message label rather than the validator
                        // text.
                        mbxMessageBox.Text = ResMgr.Instance.GetString("MngCrtCartIsScheduled");
                        cartReader.Close() ;
                        cartReader = null ;
                        return ;        // Cart is scheduled
                    }
                    cartReader.Close() ;
                    cartReader = null ;
                }
                // Reached only when every check that applies to the current mode has passed.
                args.IsValid = true ;   // Seem ok to go
                return ;
            }
            catch
            {
                // On an exception the reader is closed and the id marked invalid before the
                // exception is passed on.
                if(cartReader != null)
                    cartReader.Close() ;
                args.IsValid = false ;
                throw ;    // Error
            }
            finally
            {
                m_DbConnection.Close() ;       // Close the connection
            }
        }

        /// <summary>
        /// Called from Page_Load when a confirmed deletion is posted in delete mode. It deletes the
        /// row cached in the session, reports the result and reloads the cart list.
        /// </summary>
        private void DeleteRecord()
        {
            // Disable the required field validator for deletion as no empty check is required.
            // It is necessary to assume that previous check in the confirmation box was ok.
            mnemReqValidator.Enabled = false ;
            m_CartDataSet = (DataSet)Session[k_szCartDsCacheKey] ;
            if (m_CartDataSet == null || m_CartDataSet.Tables.Count != 1)        // Check whether data is available in the session
            {                   // No it is not
                mbxMessageBox.Text = ResMgr.Instance.GetString("PageExpired");
                return ;
            }
            // Marks the row Deleted so Update runs the delete command, which matches on the values
            // as loaded; if they have changed since, no row is deleted and Update returns 0.
            m_CartDataSet.Tables[k_szCartDsCacheKey].Rows[0].Delete() ;
            if(m_CartDataAdapter.Update(m_CartDataSet) == 0)
                mbxMessageBox.Text = ResMgr.Instance.GetString("FailDelRecCrtFrm") ;
            else
                mbxMessageBox.Text = ResMgr.Instance.GetString("SuccDelRecCrtFrm") ;
            Session.Remove(k_szCartDsCacheKey) ;    // A resent confirmation finds no cart to delete
            txtCartDescription.Text = "" ;
            txtCartDescription.Visible = false ;
            txtCartId.Text = "" ;
            txtCartId.Visible = false ;
            cboFacilities.SelectedIndex = 0 ;
            cboFacilities.Visible = false ;
            cmdDeleteRecord.Visible = false ;
            // The same DataSet is refilled with every cart for the list. The deleted row is gone
            // from the table after Update succeeds, so it does not show up again.
            cboCarts.Items.Clear();
            m_CartDataAdapter.SelectCommand.Parameters["CT_ID"].Value = "%" ;
            m_CartDataAdapter.Fill(m_CartDataSet);
            cboCarts.DataSource = m_CartDataSet ;
            cboCarts.DataTextField = "CT_ID" ;
            cboCarts.DataValueField = "CT_ID" ;
            cboCarts.DataBind(); 
            cboCarts.Items.Insert(0, "Select a stock list");
            cboCarts.SelectedIndex = 0 ;
        }
    }
}
