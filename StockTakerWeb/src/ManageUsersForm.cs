/*
 * Lets a manager add, edit and delete user accounts, and their role rows, in the Users and
 * RoleAssignment tables of an OLE DB database. Which of cmdAdd, cmdEdit or cmdDelete is disabled
 * marks the current mode, and the save, selection, cancel and validation handlers all branch on
 * that. Page_Load checks the caller's role, reads the connection string, and on first request
 * fills dsUsers and binds the user list. Selecting a user loads that user's fields. Saves run the
 * user and role statements inside one transaction on dbConnection and then refill the list. A
 * delete is confirmed by a later postback that carries a hidden form field, and Page_Load then
 * calls DeleteRecord.
 */
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Data;
using System.Data.OleDb;
using System.Drawing;
using System.Web;
using System.Web.Security;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Configuration;
using System.Globalization;
using System.Security.Principal;
using System.Text;


namespace StockTaker
{
    /// <summary>
    /// Code-behind page whose state between requests lives in its controls, so every handler
    /// re-derives the mode from the Enabled flags of the three mode buttons.
    /// </summary>
    public class ManageUsersForm : System.Web.UI.Page
    {
        private readonly string[] k_UserTypes = {"Manager", "Administrator"};
        /// <summary>
        /// Used both as the DataSet table name passed to every Fill call and as the Cache key for
        /// the filled DataSet.
        /// </summary>
        private const string k_szUserDsCacheKey = "Users";
        /// <summary>
        /// Name of a posted form field; a value of "1" makes Page_Load treat the postback as a
        /// confirmed delete.
        /// </summary>
        private const string k_szDelHiddenFieldName = "DELETE_HIDDEN_FIELD";
        /// <summary>
        /// The three form titles are shown in lblMode by the matching mode button handler.
        /// </summary>
        private const string k_szAddForm="Add Users Form";
        private const string k_szEditForm="Edit Users Form";
        private const string k_szDeleteForm="Delete Users Form";

        #region Data Members
        
        protected System.Web.UI.WebControls.Button cmdDone;
		protected System.Web.UI.WebControls.Button cmdCanel;
		protected System.Web.UI.WebControls.Button cmdSave;
		protected System.Web.UI.WebControls.Label lblName;
		protected System.Web.UI.WebControls.Label lblPassword;
		protected System.Web.UI.WebControls.Panel pnlCartPanel;
		protected System.Web.UI.WebControls.Button cmdDelete;
		protected System.Web.UI.WebControls.Button cmdEdit;
		protected System.Web.UI.WebControls.Button cmdAdd;
		protected System.Web.UI.WebControls.Label lblType;
		protected System.Web.UI.WebControls.DropDownList cboType;
		protected System.Web.UI.WebControls.TextBox txtPassword;
		protected System.Web.UI.WebControls.DropDownList cboSelectUser;
		protected System.Web.UI.WebControls.Label lblSelectUser;
		protected System.Data.OleDb.OleDbCommand oleDbSelectCommand1;
        protected System.Data.OleDb.OleDbCommand oleDbInsertCommand1;
        protected System.Data.OleDb.OleDbCommand oleDbUpdateCommand1;
        protected System.Data.OleDb.OleDbCommand oleDbDeleteCommand1;
		protected System.Web.UI.WebControls.TextBox txtUser;
		protected System.Web.UI.WebControls.RequiredFieldValidator m_UserNameReqValidator;
		protected System.Web.UI.WebControls.RequiredFieldValidator m_PasswordReqValidator;
		/// <summary>
		/// Filled through daUsers with the users whose role is not StockReceiver; it backs the
		/// cboSelectUser list.
		/// </summary>
		protected System.Data.DataSet dsUsers;
		protected System.Web.UI.WebControls.Button cmdDeleteRecord;
		protected System.Web.UI.WebControls.Button cmdHelp;
		protected System.Web.UI.WebControls.Label mbxMessageBox;
		protected System.Web.UI.WebControls.Label mbxConfirmDeleteBox;
		protected System.Web.UI.WebControls.Image imgPageHeader;
		protected System.Web.UI.WebControls.Label lblTitle;
		protected System.Web.UI.WebControls.CustomValidator m_UserNameCustValidator;
		/// <summary>
		/// Shows which of the three form titles is active.
		/// </summary>
		protected System.Web.UI.WebControls.Label lblMode;
		/// <summary>
		/// Its Insert, Update and Delete commands are also run directly with ExecuteNonQuery inside
		/// a transaction, not through adapter Update.
		/// </summary>
		protected System.Data.OleDb.OleDbDataAdapter daUsers;
		/// <summary>
		/// Shared by every command on the page; each handler opens it and closes it in its finally
		/// block.
		/// </summary>
		protected System.Data.OleDb.OleDbConnection dbConnection;
		/// <summary>
		/// Finds a user's UR_ID by exact user name; used after an insert and by the uniqueness
		/// validator.
		/// </summary>
		protected System.Data.OleDb.OleDbCommand sqlCmdSelectUser;
		protected System.Data.OleDb.OleDbCommand sqlCmdInsertRoleAssign;
		/// <summary>
		/// Joins user, role assignment and role so one row gives name, password and role for the
		/// chosen UR_ID.
		/// </summary>
		protected System.Data.OleDb.OleDbCommand sqlcmdSelectUserById;
		/// <summary>
		/// Changes the role of every RoleAssignment row for a user; a save expects exactly one such
		/// row.
		/// </summary>
		protected System.Data.OleDb.OleDbCommand sqlCmdUpdateRoleAssign;
		protected System.Web.UI.WebControls.Button cmdChangePassword;

        #endregion Data Members 
      
        /// <summary>
        /// Commands and event handlers have to be built before base.OnInit and before Load fires,
        /// or Page_Load and the click handlers would see null commands and unwired events.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            //
            // CODEGEN: This call is required by the ASP.NET Web Form Designer.
            //
            InitializeComponent();
            base.OnInit(e);
        }

        /// <summary>
        ///		Required method for Designer support - do not modify
        ///		the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {    
            this.dsUsers = new System.Data.DataSet();
            this.oleDbSelectCommand1 = new System.Data.OleDb.OleDbCommand();
            this.dbConnection = new System.Data.OleDb.OleDbConnection();
            this.oleDbInsertCommand1 = new System.Data.OleDb.OleDbCommand();
            this.oleDbUpdateCommand1 = new System.Data.OleDb.OleDbCommand();
            this.oleDbDeleteCommand1 = new System.Data.OleDb.OleDbCommand();
            this.daUsers = new System.Data.OleDb.OleDbDataAdapter();
            this.sqlCmdSelectUser = new System.Data.OleDb.OleDbCommand();
            this.sqlCmdInsertRoleAssign = new System.Data.OleDb.OleDbCommand();
            this.sqlcmdSelectUserById = new System.Data.OleDb.OleDbCommand();
            this.sqlCmdUpdateRoleAssign = new System.Data.OleDb.OleDbCommand();
            ((System.ComponentModel.ISupportInitialize)(this.dsUsers)).BeginInit();
            this.cmdHelp.Click += new System.EventHandler(this.cmdHelp_Click);
            this.cmdDone.Click += new System.EventHandler(this.cmdDone_Click);
            this.cmdAdd.Click += new System.EventHandler(this.cmdAdd_Click);
            this.cmdEdit.Click += new System.EventHandler(this.cmdEdit_Click);
            this.cmdDelete.Click += new System.EventHandler(this.cmdDelete_Click);
            this.m_UserNameCustValidator.ServerValidate += new System.Web.UI.WebControls.ServerValidateEventHandler(this.m_UserNameCustValidator_ServerValidate);
            this.cboSelectUser.SelectedIndexChanged += new System.EventHandler(this.cboSelectUser_SelectedIndexChanged);
            this.cmdChangePassword.Click += new System.EventHandler(this.cmdChangePassword_Click);
            this.cmdSave.Click += new System.EventHandler(this.cmdSave_Click);
            this.cmdDeleteRecord.Click += new System.EventHandler(this.cmdDeleteRecord_Click);
            this.cmdCanel.Click += new System.EventHandler(this.cmdCanel_Click);
            this.dsUsers.DataSetName = "NewDataSet";
            this.dsUsers.Locale = new System.Globalization.CultureInfo("en-CA");
            this.oleDbSelectCommand1.CommandText = "SELECT Users.UR_ID, Users.UR_Password, Users.UR_UserName FROM ((RoleAssignment INN" +
                "ER JOIN UserRoles ON RoleAssignment.RA_RL_Role = UserRoles.RL_Role) INNER JOIN U" +
                "sers ON RoleAssignment.RA_UR_ID = Users.UR_ID) WHERE (UserRoles.RL_Role <> \'Stock" +
                "Receiver\')";
            this.oleDbSelectCommand1.Connection = this.dbConnection;
            this.dbConnection.ConnectionString = "Jet OLEDB:Global Partial Bulk Ops=2;Jet OLEDB:Registry Path=;Jet OLEDB:Database L" +
                "ocking Mode=1;Data Source=\"C:\\Dev\\StockTaker1.5\\SolutionFiles\\StockTakerDB\\StockTa" +
                "kerDB.mdb\";Mode=Share Deny None;Jet OLEDB:Engine Type=5;Provider=\"Microsoft.Jet.O" +
                "LEDB.4.0\";Jet OLEDB:System database=;Jet OLEDB:SFP=False;persist security info=F" +
                "alse;Extended Properties=;Jet OLEDB:Compact Without Replica Repair=False;Jet OLE" +
                "DB:Encrypt Database=False;Jet OLEDB:Create System Database=False;Jet OLEDB:Don\'t" +
                " Copy Locale on Compact=False;User ID=Admin;Jet OLEDB:Global Bulk Transactions=1" +
                "";
            this.oleDbInsertCommand1.CommandText = "INSERT INTO Users (UR_Password, UR_UserName) VALUES (?, ?)";
            this.oleDbInsertCommand1.Connection = this.dbConnection;
            this.oleDbInsertCommand1.Parameters.Add(new System.Data.OleDb.OleDbParameter("UR_Password", System.Data.OleDb.OleDbType.VarWChar, 20, "UR_Password"));
            this.oleDbInsertCommand1.Parameters.Add(new System.Data.OleDb.OleDbParameter("UR_UserName", System.Data.OleDb.OleDbType.VarWChar, 20, "UR_UserName"));
            this.oleDbUpdateCommand1.CommandText = "UPDATE Users SET UR_UserName = ?, UR_Password = ? WHERE (UR_ID = ?)";
            this.oleDbUpdateCommand1.Connection = this.dbConnection;
            this.oleDbUpdateCommand1.Parameters.Add(new System.Data.OleDb.OleDbParameter("UR_UserName", System.Data.OleDb.OleDbType.VarWChar, 20, "UR_UserName"));
            this.oleDbUpdateCommand1.Parameters.Add(new System.Data.OleDb.OleDbParameter("UR_Password", System.Data.OleDb.OleDbType.VarWChar, 20, "UR_Password"));
            this.oleDbUpdateCommand1.Parameters.Add(new System.Data.OleDb.OleDbParameter("UR_ID", System.Data.OleDb.OleDbType.Integer, 0, System.Data.ParameterDirection.Input, false, ((System.Byte)(0)), ((System.Byte)(0)), "UR_ID", System.Data.DataRowVersion.Original, null));
            this.oleDbDeleteCommand1.CommandText = "DELETE FROM Users WHERE (UR_ID = ?)";
            this.oleDbDeleteCommand1.Connection = this.dbConnection;
            this.oleDbDeleteCommand1.Parameters.Add(new System.Data.OleDb.OleDbParameter("UR_ID", System.Data.OleDb.OleDbType.Integer, 0, System.Data.ParameterDirection.Input, false, ((System.Byte)(0)), ((System.Byte)(0)), "UR_ID", System.Data.DataRowVersion.Original, null));
            this.daUsers.DeleteCommand = this.oleDbDeleteCommand1;
            this.daUsers.InsertCommand = this.oleDbInsertCommand1;
            this.daUsers.SelectCommand = this.oleDbSelectCommand1;
            this.daUsers.TableMappings.AddRange(new System.Data.Common.DataTableMapping[] {
                                                                                              new System.Data.Common.DataTableMapping("Table", "Users", new System.Data.Common.DataColumnMapping[] {
                                                                                                                                                                                                       new System.Data.Common.DataColumnMapping("UR_Id", "UR_Id"),
                                                                                                                                                                                                       new System.Data.Common.DataColumnMapping("UR_UserName", "UR_UserName"),
                                                                                                                                                                                                       new System.Data.Common.DataColumnMapping("UR_Password", "UR_Password"),
                                                                                                                                                                                                       new System.Data.Common.DataColumnMapping("UR_Type", "UR_Type")})});
            this.daUsers.UpdateCommand = this.oleDbUpdateCommand1;
            this.sqlCmdSelectUser.CommandText = "SELECT UR_ID FROM Users WHERE (UR_UserName = ?)";
            this.sqlCmdSelectUser.Connection = this.dbConnection;
            this.sqlCmdSelectUser.Parameters.Add(new System.Data.OleDb.OleDbParameter("UR_UserName", System.Data.OleDb.OleDbType.VarWChar, 20, "UR_UserName"));
            this.sqlCmdInsertRoleAssign.CommandText = "INSERT INTO RoleAssignment (RA_UR_ID, RA_RL_Role) VALUES (?, ?)";
            this.sqlCmdInsertRoleAssign.Connection = this.dbConnection;
            this.sqlCmdInsertRoleAssign.Parameters.Add(new System.Data.OleDb.OleDbParameter("RA_UR_ID", System.Data.OleDb.OleDbType.Integer, 0, "RA_UR_ID"));
            this.sqlCmdInsertRoleAssign.Parameters.Add(new System.Data.OleDb.OleDbParameter("RA_RL_Role", System.Data.OleDb.OleDbType.VarWChar, 50, "RA_RL_Role"));
            this.sqlcmdSelectUserById.CommandText = "SELECT UserRoles.RL_Role, Users.UR_Password, Users.UR_ID, Users.UR_UserName FROM " +
                "((UserRoles INNER JOIN RoleAssignment ON UserRoles.RL_Role = RoleAssignment.RA_RL" +
                "_Role) INNER JOIN Users ON RoleAssignment.RA_UR_ID = Users.UR_ID) WHERE (Users.U" +
                "R_ID = ?)";
            this.sqlcmdSelectUserById.Connection = this.dbConnection;
            this.sqlcmdSelectUserById.Parameters.Add(new System.Data.OleDb.OleDbParameter("UR_ID", System.Data.OleDb.OleDbType.Integer, 0, "UR_ID"));
            this.sqlCmdUpdateRoleAssign.CommandText = "UPDATE RoleAssignment SET RA_RL_Role = ? WHERE (RA_UR_ID = ?)";
            this.sqlCmdUpdateRoleAssign.Connection = this.dbConnection;
            this.sqlCmdUpdateRoleAssign.Parameters.Add(new System.Data.OleDb.OleDbParameter("RA_RL_Role", System.Data.OleDb.OleDbType.VarWChar, 50, "RA_RL_Role"));
            this.sqlCmdUpdateRoleAssign.Parameters.Add(new System.Data.OleDb.OleDbParameter("RA_UR_ID", System.Data.OleDb.OleDbType.Integer, 0, System.Data.ParameterDirection.Input, false, ((System.Byte)(0)), ((System.Byte)(0)), "RA_UR_ID", System.Data.DataRowVersion.Original, null));
            this.Load += new System.EventHandler(this.Page_Load);
            ((System.ComponentModel.ISupportInitialize)(this.dsUsers)).EndInit();
        }

		/// <summary>
		/// Runs on every request before the click handlers, so the delete confirmation is handled
		/// here rather than in a button event.
		/// </summary>
		private void Page_Load(object sender, System.EventArgs e)
		{
            //Clear the labels on the message boxes
            mbxMessageBox.Text = "";
            // Cleared on each request so a message shows only for the postback that set it.
            mbxConfirmDeleteBox.Text = "";

            //Check to see if current logged user is a manager
            IPrincipal principal = HttpContext.Current.User;
            // Only users in the Manager role may stay; anyone else, including an unauthenticated
            // request, is signed out.
            if (principal == null || !principal.IsInRole("Manager"))
            {
                //Logout and redirect to Main Page
                FormsAuthentication.SignOut();
                // Response.Redirect ends the current response, so nothing below runs for a
                // rejected user.
                Response.Redirect("MainForm.aspx");
            }
            
            //Redirect user to login page if application has been  restarted
            if((bool) Session["ForcedLogout"] == true)
            {
                // Same sign-out and redirect as the role check, triggered by the ForcedLogout
                // session flag.
                FormsAuthentication.SignOut();
                Response.Redirect("MainForm.aspx");
            }

            //Read the database connection string from config file
            dbConnection.ConnectionString = ConfigurationSettings.AppSettings["DbConnectionString"];
            
            // Lists and the DataSet are built only on the first request; on postbacks the controls
            // keep their items between requests.
            if (!Page.IsPostBack)  //Testing if the page is displaying or being postback
            {
                //Load Roles into combo box from the array - we cannot use the SqlDataReader method as the roles are not actual ints
                //Hard-coded for the purpose of the DEMO
                this.cboType.Items.Add((UserType.Administrator).ToString());
                // Role items carry the enum name as both text and value, so Administrator is index
                // 0 and Manager index 1; cboType.SelectedValue is written straight into
                // RA_RL_Role.
                this.cboType.Items.Add((UserType.Manager).ToString());

                // AddWithKey also loads primary key information from the database into the Users
                // table.
                this.daUsers.MissingSchemaAction = MissingSchemaAction.AddWithKey;
                // Filled under the "Users" table name that the list binding and later refills also
                // use.
                this.daUsers.Fill(dsUsers, k_szUserDsCacheKey);

                //Loading combo box of users from dataset with 0 added for initial item
                this.cboSelectUser.DataSource = dsUsers;
                this.cboSelectUser.DataTextField = StUser.UR_USR_NAME_COL;
                // Item text is the user name and item value is UR_ID, which later supplies the id
                // parameter for select, update and delete.
                this.cboSelectUser.DataValueField = StUser.UR_ID_COL;
                this.cboSelectUser.DataBind(); 
                // The placeholder sits at index 0, so SelectedIndex 0 means no user is chosen; the
                // selection handler and the resets rely on this.
                this.cboSelectUser.Items.Insert(0, "Select a user");
                this.cboSelectUser.SelectedIndex = 0;

                //store dataset in cache
                Cache[k_szUserDsCacheKey] = this.dsUsers;
            }
            else    //Post back
            {
                // Raw posted form values, read directly because the hidden delete field is not a
                // server control.
                NameValueCollection postDataCollection = this.Request.Form;

                // A "1" here means the delete was confirmed after cmdDeleteRecord showed its
                // prompt.
                if (postDataCollection[k_szDelHiddenFieldName] == "1")  //Delete request
                {
                    // Check if Delete request was triggered by user 
                    if (cmdDelete.Enabled == false)
                        DeleteRecord();
                }
                else
                {  
                    // DeleteRecord turns the two required-field validators off so the post after a
                    // delete does not demand input. The next ordinary postback turns them back on
                    // here.
                    if (m_UserNameReqValidator.Enabled == false)
                    {
                        m_UserNameReqValidator.Enabled = true;
                        m_PasswordReqValidator.Enabled = true;
                    }
                }  
            }
        }


        /// <summary>
        /// Does nothing unless all validators, including the user name uniqueness check, passed. In
        /// add mode it inserts a user and a role row; in edit mode it updates both. Either way it
        /// then clears the text boxes and refills the user list from the database.
        /// </summary>
        private void cmdSave_Click (object sender, System.EventArgs e)
        {
            // Stays -1 unless the new user's id is read back.
            int iUserId = -1;

            //If page valid proceed or exit function
            if(Page.IsValid == false)
                return;
       
            // Both start null so the catch block can tell what was opened before a failure.
            OleDbDataReader rdrUserId=null;
            OleDbTransaction oleDbUserTrans=null;
            try
            {
                //Saving the record
                if(cmdAdd.Enabled == false)  //ADD mode
                {
                    // Parameter lookup is by name, so the StUser column constants must equal the
                    // parameter names "UR_UserName" and "UR_Password".
                    daUsers.InsertCommand.Parameters[StUser.UR_USR_NAME_COL].Value = txtUser.Text.Trim();
                    daUsers.InsertCommand.Parameters[StUser.UR_PWRD_COL].Value = txtPassword.Text.Trim();

                    // The insert, the id lookup and the role insert share one transaction, so a
                    // failure in any step rolls back the new Users row as well.
                    dbConnection.Open();
                    oleDbUserTrans = dbConnection.BeginTransaction();
                    daUsers.InsertCommand.Transaction = oleDbUserTrans;
                    sqlCmdInsertRoleAssign.Transaction = oleDbUserTrans;
                    sqlCmdSelectUser.Transaction = oleDbUserTrans;

                    // Exactly one affected row counts as success; anything else aborts through the
                    // catch block.
                    if (daUsers.InsertCommand.ExecuteNonQuery()!=1)
                        throw new Exception(ResMgr.Instance.GetString("FailAddNewRecUsrFrm"));
                    //insert into user Roles
                    sqlCmdSelectUser.Parameters[StUser.UR_USR_NAME_COL].Value = txtUser.Text.Trim();
                    // The insert does not return the new key, so the id is found again by user
                    // name. This relies on the custom validator having rejected duplicate names.
                    rdrUserId=sqlCmdSelectUser.ExecuteReader(System.Data.CommandBehavior.SingleResult);
                    if(rdrUserId.HasRows == false)
                        throw new Exception(ResMgr.Instance.GetString("FailAddNewRecUsrFrm"));
                    
                    rdrUserId.Read();  //Move to ID
                    iUserId=rdrUserId.GetInt32(0);  //Getting ID
                    // The reader is closed before the role insert runs on the same connection, and
                    // nulled so the catch block does not close it twice.
                    rdrUserId.Close();
                    rdrUserId=null;

                    //insert new roles
                    sqlCmdInsertRoleAssign.Parameters["RA_UR_ID"].Value = iUserId;
                    // Stores the role name selected in cboType, for example "Manager", as the role
                    // of the new user.
                    sqlCmdInsertRoleAssign.Parameters["RA_RL_Role"].Value = this.cboType.SelectedValue;
                    if (sqlCmdInsertRoleAssign.ExecuteNonQuery()!=1)
                        throw new Exception(ResMgr.Instance.GetString("MgUsrFrmRoleInserErr"));
                        
                    // Commit happens only after both inserts each affected one row.
                    oleDbUserTrans.Commit();

                    //Restore screen to normal state for next record
                    this.cmdSave.Visible = true;
                    // Add mode keeps the entry fields visible so another user can be entered
                    // straight away.
                    this.txtUser.Visible=true;
                    this.txtPassword.Visible=true;
                    this.cboType.Visible=true;
                
                    this.lblSelectUser.Visible=false;
                    this.cboSelectUser.Visible=false;
                    this.cmdChangePassword.Visible=false;

                    //Render result of transaction
                    mbxMessageBox.Text = ResMgr.Instance.GetString("SuccAddNewRecUsrFrm");
                }
                else if(cmdEdit.Enabled == false)  //UPDATE mode
                {
                    //trap an user who attempts to change his/her username
                    if(cboSelectUser.SelectedItem.Text == HttpContext.Current.User.Identity.Name &&
                        txtUser.Text != HttpContext.Current.User.Identity.Name)
                    {
                        // A user may not rename their own account. The old name is put back, and
                        // the return skips the list refill, though finally still closes the
                        // connection.
                        mbxMessageBox.Text = ResMgr.Instance.GetString("InvChangeCurrentUnameUsrFrm");
                        txtUser.Text = cboSelectUser.SelectedItem.Text;
                        return;
                    }

                    //update Users table
                    dbConnection.Open();
                    // SelectCommand is enlisted too, though only the two update commands run here.
                    oleDbUserTrans = dbConnection.BeginTransaction();
                    daUsers.UpdateCommand.Transaction = oleDbUserTrans; 
                    daUsers.SelectCommand.Transaction = oleDbUserTrans;
                    sqlCmdUpdateRoleAssign.Transaction = oleDbUserTrans;

                    daUsers.UpdateCommand.Parameters[StUser.UR_USR_NAME_COL].Value = txtUser.Text.Trim();
                    daUsers.UpdateCommand.Parameters[StUser.UR_PWRD_COL].Value = txtPassword.Text.Trim();
                    // UR_ID comes from the list item's value, the id bound on the first request.
                    daUsers.UpdateCommand.Parameters[StUser.UR_ID_COL].Value = cboSelectUser.SelectedValue;

                    // Exactly one Users row must change for the chosen id, otherwise the whole
                    // edit rolls back.
                    if(daUsers.UpdateCommand.ExecuteNonQuery() != 1)
                        throw new Exception(ResMgr.Instance.GetString("FailUpdRecUsrFrm"));

                    //Update user Roles
                    sqlCmdUpdateRoleAssign.Parameters["RA_RL_Role"].Value = this.cboType.SelectedValue;
                    sqlCmdUpdateRoleAssign.Parameters["RA_UR_ID"].Value = cboSelectUser.SelectedValue;
                    // The role update must also change exactly one row, so a user with zero or
                    // several RoleAssignment rows cannot be saved in edit mode.
                    if (sqlCmdUpdateRoleAssign.ExecuteNonQuery()!=1)
                        throw new Exception(ResMgr.Instance.GetString("FailUpdRecUsrFrm"));

                    // Both tables change together or not at all.
                    oleDbUserTrans.Commit();

                    //Restore screen to normal state for next record
                    this.cmdSave.Visible = false;
                    // After an edit the form goes back to showing only the user list with the
                    // placeholder selected.
                    this.txtPassword.Visible=false;
                    this.txtUser.Visible=false;
                    this.cboType.Visible=false;
                
                    this.lblSelectUser.Visible=true;
                    this.cboSelectUser.Visible=true;
                    this.cboSelectUser.SelectedIndex=0;
                    this.cmdChangePassword.Visible=false;

                    //Render result of transaction
                    mbxMessageBox.Text = ResMgr.Instance.GetString("SuccUpdRecUsrFrm");
                }
            }
            catch(Exception ex)
            {
                // Rollback only when a transaction was begun; a failure before BeginTransaction
                // leaves nothing to undo.
                if(oleDbUserTrans != null)
                    oleDbUserTrans.Rollback();

                // A reader left open by a failed id lookup is closed here.
                if(rdrUserId != null)
                {
                    rdrUserId.Close();
                    rdrUserId=null;
                }
                
                //Restore screen to normal state for next record
                if(cmdAdd.Enabled == false)
                {
                    // Restores the same layout as a successful save for the current mode; the else
                    // branch covers edit mode.
                    this.cmdSave.Visible = true;
                    this.txtUser.Visible=true;
                    this.txtPassword.Visible=true;
                    this.cboType.Visible=true;
                
                    this.lblSelectUser.Visible=false;
                    this.cboSelectUser.Visible=false;
                    this.cmdChangePassword.Visible=false;
                }
                else
                {
                    this.cmdSave.Visible = false;
                    this.txtPassword.Visible=false;
                    this.txtUser.Visible=false;
                    this.cboType.Visible=false;
                
                    this.lblSelectUser.Visible=true;
                    this.cboSelectUser.Visible=true;
                    this.cboSelectUser.SelectedIndex=0;
                    this.cmdChangePassword.Visible=false;
                }

                //Render result of transaction
                mbxMessageBox.Text = ex.Message;
            }
            finally
            {
                // Runs after success, failure and the early return for a renamed own account.
                this.dbConnection.Close();
            }

            //reset all text fields
            txtUser.Text = string.Empty;
            // Reached after both success and handled failure, so the inputs are emptied either
            // way.
            txtPassword.Text = string.Empty;

            //requery database and restore the combo of users
            dsUsers.Clear();
            // dsUsers is cleared first so the refill does not add to rows already in the table.
            daUsers.Fill(dsUsers, k_szUserDsCacheKey);

            this.cboSelectUser.DataSource = this.dsUsers;
            this.cboSelectUser.DataTextField = StUser.UR_USR_NAME_COL;
            this.cboSelectUser.DataValueField = StUser.UR_ID_COL;
            this.cboSelectUser.DataBind(); 
            this.cboSelectUser.Items.Insert(0, "Select a user");
            // The list goes back to the placeholder so no user stays selected after a save.
            this.cboSelectUser.SelectedIndex=0;
        }

        /// <summary>
        /// Enters add mode: shows blank, enabled entry fields and hides the user list. Disabling
        /// cmdAdd is what cmdSave, the validator and cmdCanel_Click later read as add mode.
        /// </summary>
        private void cmdAdd_Click (object sender, System.EventArgs e)
        {
            //Restore screen to normal state for next record
            this.cmdSave.Visible = true;
            
            // Fields are emptied so nothing left from an edited user carries into a new record.
            this.txtPassword.Text = string.Empty;
            this.txtPassword.Visible=true;
            this.txtPassword.Enabled=true;

            this.txtUser.Text = string.Empty;
            this.txtUser.Visible=true;
            this.txtUser.Enabled=true;

            this.cboType.Visible=true;
            this.cboType.Enabled=true;

            this.cmdDeleteRecord.Visible=false;
            
            this.lblSelectUser.Visible=false;
            this.cboSelectUser.Visible=false;

            //reset button bar
            this.cmdAdd.Enabled=false;
            // Only the active mode's button is disabled; the other two are re-enabled.
            this.cmdEdit.Enabled=true;
            this.cmdDelete.Enabled=true;

            this.cmdChangePassword.Visible=false;

            this.lblMode.Text = k_szAddForm;
        }

        /// <summary>
        /// Enters edit mode: shows only the user list, with the entry fields hidden but enabled so
        /// they can be edited once a user is picked.
        /// </summary>
        private void cmdEdit_Click (object sender, System.EventArgs e)
        {
            //Restore screen to normal state for next record
            this.cmdSave.Visible = false;
            
            this.txtPassword.Visible=false;
            this.txtPassword.Enabled=true;

            this.txtUser.Visible=false;
            this.txtUser.Enabled=true;
            
            this.cboType.Visible=false;
            this.cboType.Enabled=true;

            this.cmdDeleteRecord.Visible=false;
            
            this.lblSelectUser.Visible=true;
            this.cboSelectUser.Visible=true;

            //reset button bar
            this.cmdAdd.Enabled=true;
            this.cmdEdit.Enabled=false;
            this.cmdDelete.Enabled=true;

            this.cmdChangePassword.Visible=false;

            // Resets to the placeholder so the user must pick someone before fields appear.
            this.cboSelectUser.SelectedIndex=0;

            this.lblMode.Text = k_szEditForm;
        }

        /// <summary>
        /// Enters delete mode: entry fields are disabled so the loaded user is shown read-only.
        /// </summary>
        private void cmdDelete_Click (object sender, System.EventArgs e)
        {
            //Restore screen to normal state for next record
            this.cmdSave.Visible = false;
            
            this.txtPassword.Visible=false;
            this.txtPassword.Enabled=false;

            this.txtUser.Visible=false;
            this.txtUser.Enabled=false;
            
            this.cboType.Visible=false;
            this.cboType.Enabled=false;

            this.cmdDeleteRecord.Visible=false;
            
            this.lblSelectUser.Visible=true;
            this.cboSelectUser.Visible=true;

            //reset button bar
            this.cmdAdd.Enabled=true;
            this.cmdEdit.Enabled=true;
            // A disabled cmdDelete is the condition Page_Load checks before acting on the hidden
            // delete field.
            this.cmdDelete.Enabled=false;

            this.cmdChangePassword.Visible=false;

            this.cboSelectUser.SelectedIndex=0;

            this.lblMode.Text = k_szDeleteForm;
        }

		/// <summary>
		/// Loads the chosen user into the entry fields and shows the buttons for the current mode.
		/// Choosing the placeholder resets the form through the cancel handler instead.
		/// </summary>
		private void cboSelectUser_SelectedIndexChanged(object sender, System.EventArgs e)
		{
            OleDbDataReader rdrUser = null;

            //Restors the screen if default
            try
            {
                if(cboSelectUser.SelectedIndex == 0)
                {
                    // Called with null event args; cmdCanel_Click never reads them.
                    cmdCanel_Click(this, null);
                    return;
                }
                // The selected item's value is the UR_ID bound from dsUsers.
                sqlcmdSelectUserById.Parameters[StUser.UR_ID_COL].Value = cboSelectUser.SelectedValue;
                dbConnection.Open();
                rdrUser = sqlcmdSelectUserById.ExecuteReader(System.Data.CommandBehavior.SingleRow);
                if(rdrUser.HasRows == false)  //No records found
                {
                    // Shown when the id has no row in the three-table join, for example a user
                    // without a role assignment.
                    mbxMessageBox.Text = ResMgr.Instance.GetString("FailFindRecUsrFrm");
                    return;
                }
            
                //Proceed with loading
                rdrUser.Read();  //Navigate to the only record - Use Read() not ReadNext()!
                
                // The columns are cast straight to string.
                txtUser.Text  = (String)rdrUser[StUser.UR_USR_NAME_COL];
                txtUser.Visible=true;
                // The password is loaded, but in edit mode the box stays hidden until Change
                // Password is clicked.
                txtPassword.Text = (string)rdrUser[StUser.UR_PWRD_COL];

                // The role is matched by item text, so RL_Role values must equal the enum names
                // added to cboType.
                cboType.SelectedIndex= cboType.Items.IndexOf(cboType.Items.FindByText((String)rdrUser["RL_Role"]));
                cboType.Visible=true;

                // Edit mode offers Save and Change Password; delete mode offers only the delete
                // button.
                if(cmdEdit.Enabled == false)
                {
                    cmdChangePassword.Visible = true;
                    cmdSave.Visible = true;
                }
                else
                {
                    if(cmdDelete.Enabled == false)
                        cmdDeleteRecord.Visible = true;
                }

                // Closed here on success; the connection is closed in finally.
                rdrUser.Close();  // not always needed but...
            }
            catch(Exception)
            {
                // Any exception is swallowed after the reader is closed, so the form simply stays
                // as it was.
                if(rdrUser!=null)
                {
                    rdrUser.Close();
                }
            }
            finally
            {
                dbConnection.Close();
            }
		}


		/// <summary>
		/// Only reveals the password box; the new value is saved by cmdSave with the rest of the
		/// record.
		/// </summary>
		private void cmdChangePassword_Click(object sender, System.EventArgs e)
		{
            //Change labels for password fields
            txtPassword.Visible = true;
		}


		/// <summary>
		/// Does not delete anything itself. It either refuses or shows a confirmation prompt, and
		/// the delete runs on a later postback that posts "1" in the hidden field.
		/// </summary>
		private void cmdDeleteRecord_Click(object sender, System.EventArgs e)
		{            
            // Users are matched by name, so the signed-in user cannot delete their own account.
            if(cboSelectUser.SelectedItem.Text == HttpContext.Current.User.Identity.Name)
            {
                mbxMessageBox.Text = ResMgr.Instance.GetString("InfDelCurrentUserUsrFrm");
                return;
            }
            mbxConfirmDeleteBox.Text = ResMgr.Instance.GetString("InfConfirmDelUsrFrm");
		}

		/// <summary>
		/// Restores the empty layout of whichever mode is active, checked in the order add, delete,
		/// edit. With no mode button disabled only the shared resets below run.
		/// </summary>
		private void cmdCanel_Click(object sender, System.EventArgs e)
		{
            // check if any of the command buttons is enabled
            if(cmdAdd.Enabled == false)
            {
                cmdSave.Visible = true;
                txtPassword.Visible = true;
                txtPassword.Enabled = true;
                txtUser.Visible = true;
                txtUser.Enabled = true;
                cboType.Visible = true;
                cboType.Enabled = true;
                // The delete button is hidden in every mode until a user is selected again.
                cmdDeleteRecord.Visible = false;
                lblSelectUser.Visible = false;
                cboSelectUser.Visible = false;

            }
            else if(cmdDelete.Enabled == false)
            {
                cmdSave.Visible = false;
                txtPassword.Visible = false;
                txtPassword.Enabled=false;
                txtUser.Visible = false;
                txtUser.Enabled = false;
                cboType.Visible=false;
                cboType.Enabled=false;
                cmdDeleteRecord.Visible = false;
                lblSelectUser.Visible = true;
                cboSelectUser.Visible = true;

            }
            else if(cmdEdit.Enabled == false)
            {
                cmdSave.Visible = false;
                txtPassword.Visible = false;
                txtPassword.Enabled=true;
                txtUser.Visible = false;
                txtUser.Enabled = true;
                cboType.Visible=false;
                cboType.Enabled=true;
                cmdDeleteRecord.Visible = false;
                lblSelectUser.Visible = true;
                cboSelectUser.Visible = true;

            }

            // These resets apply in every mode: first role item, placeholder user, empty text
            // boxes.
            this.cmdChangePassword.Visible=false;
            this.cboType.SelectedIndex=0;
            this.cboSelectUser.SelectedIndex=0;
            this.txtPassword.Text = "";
			this.txtUser.Text = "";
            // Only this request's DataSet is emptied; the list items kept between requests are
            // unchanged.
            dsUsers.Clear();

		}

		/// <summary>
		/// Leaves the page without saving anything pending.
		/// </summary>
		private void cmdDone_Click(object sender, System.EventArgs e)
		{
			Response.Redirect("MainForm.aspx");
		}

        /// <summary>
        /// Deletes the selected user inside a transaction, resets the form and refills the user
        /// list. Page_Load calls it only in delete mode after a confirmed postback. Any failure is
        /// rolled back and rethrown to the caller.
        /// </summary>
        private void DeleteRecord()
        {
            OleDbTransaction oleDbUserTrans=null;
            try
            {
                // The id comes from the selected list item, which still holds the user confirmed
                // in the prompt.
                daUsers.DeleteCommand.Parameters[StUser.UR_ID_COL].Value = cboSelectUser.SelectedValue;
                dbConnection.Open();
                oleDbUserTrans = dbConnection.BeginTransaction();
                daUsers.DeleteCommand.Transaction = oleDbUserTrans;
                daUsers.SelectCommand.Transaction = oleDbUserTrans;

                // Exactly one Users row must be removed, otherwise nothing is committed.
                if (daUsers.DeleteCommand.ExecuteNonQuery()!=1)
                    throw new Exception(ResMgr.Instance.GetString("FailDelRecUsrFrm"));
                
                //Reports successful transaction
                mbxMessageBox.Text = ResMgr.Instance.GetString("SuccDelRecUsrFrm");

                cmdSave.Visible = false;
                txtUser.Text = string.Empty;
                txtUser.Visible = false;
                txtPassword.Text = string.Empty;
                cboType.SelectedIndex=0;
                cboType.Visible=false;
                cmdDeleteRecord.Visible = false;

                // The refill runs before Commit; if it throws, the delete is rolled back as well.
                daUsers.Fill(dsUsers, k_szUserDsCacheKey);
                cboSelectUser.DataSource = dsUsers;
                cboSelectUser.DataTextField=StUser.UR_USR_NAME_COL;
                cboSelectUser.DataValueField=StUser.UR_ID_COL;
                cboSelectUser.DataBind(); 
                cboSelectUser.Items.Insert(0, "Select a user");
                // Back to the placeholder, since the deleted user is no longer in the list.
                cboSelectUser.SelectedIndex=0;

                // Turned off so this postback is not blocked by empty required fields; Page_Load
                // turns them back on next time.
                m_PasswordReqValidator.Enabled = false;
                m_UserNameReqValidator.Enabled = false; //Disabling required fields

                // Commit comes last, after the success message and the list refill have been
                // prepared.
                oleDbUserTrans.Commit();
            }
            catch(Exception ex)
            {
                // Rollback only if BeginTransaction was reached.
                if(oleDbUserTrans != null)
                {
                    oleDbUserTrans.Rollback();
                }
                // Rethrown after rollback, so the error reaches Page_Load and is not shown in the
                // message box.
                throw ex;
            }
            finally
            {
                // The connection is closed whether the delete committed or rolled back.
                this.dbConnection.Close();
            }
        }

		/// <summary>
		/// Leaves for the help page without saving.
		/// </summary>
		private void cmdHelp_Click(object sender, System.EventArgs e)
		{
			Response.Redirect("HelpForm.aspx");
		}

        /// <summary>
        /// Server-side check of the user name. It passes an unchanged name in edit mode and rejects
        /// names with spaces or names already in Users. args.IsValid starts false so every early
        /// return other than the edit case fails validation.
        /// </summary>
        private void m_UserNameCustValidator_ServerValidate(object source, System.Web.UI.WebControls.ServerValidateEventArgs args)
        {
            OleDbDataReader userDataReader = null;
            try
            {
                // Since the OLEDB constraint on username is unchecked we implement manually here - checking
                // for duplicate entry and situation of changing username only
                args.IsValid = false;
        
                // check if this is a modify operation. If so all we need
                // to check is if the two usernames are the same
                if(cmdEdit.Enabled == false  && args.Value == cboSelectUser.SelectedItem.Text)
                {
                    // Editing a user without changing the name needs no uniqueness lookup, since
                    // the name would match that user's own row.
                    args.IsValid = true;
                	return;
                }

				// validate the username from the control i.e. make sure that it contains no spaces
				if(txtUser.Text.Trim().IndexOf(' ') != -1)
				{
				    // Spaces are tested on the trimmed text box value, so only inner spaces fail,
				    // for example "jo smith".
				    m_UserNameCustValidator.Text = ResMgr.Instance.GetString("InvUserNoSpaces");
					return;
				}

                // Looks up the posted value exactly, so any existing row with that name makes it a
                // duplicate.
                dbConnection.Open();
                sqlCmdSelectUser.Parameters[StUser.UR_USR_NAME_COL].Value=args.Value;
                userDataReader = sqlCmdSelectUser.ExecuteReader();
                if(userDataReader.HasRows == true)  //Username already exists
                {
                    // The validator's text is switched to the message for the failure found.
                    m_UserNameCustValidator.Text = ResMgr.Instance.GetString("InvUserNotUniqueUsrFrm");
                    userDataReader.Close();
                    userDataReader=null;
                    return;
                }
                userDataReader.Close();
                userDataReader=null;                
                // Reached only when no row matched, so the name is new.
                args.IsValid = true;   
            }
            catch
            {
                // The reader is closed before the exception is rethrown to the page.
                if(userDataReader!=null)
                {
                    userDataReader.Close();
                    userDataReader=null;
                }
                throw;
            }
            finally
            {
	            // Runs on every path, including the early returns that never opened the
	            // connection.
	            this.dbConnection.Close();
            }
        }
    }
}
