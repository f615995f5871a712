/*
 * Lets a signed-in receiver list, add, rename and delete the users who hold the StockReceiver
 * role, shown in a DataGrid that a JET data adapter fills using the SQL set in
 * InitializeComponent. Edit and delete take two steps: the grid command handler stores a value
 * under k_IdKey in ViewState and shows a confirmation label. A later postback whose hidden form
 * field equals "1" then makes Page_Load call EditUser or DeleteUser, which use up that value. Any
 * other postback clears the stored value in Page_Load, which runs before control events. Each
 * write runs in a transaction on dbConnection, which is opened per operation and closed in
 * finally.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Data.OleDb;
using System.Drawing;
using System.Security.Principal;
using System.Web;
using System.Web.SessionState;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Configuration;

namespace StockTaker {
	/// <summary>
	/// manageDelivererForm allows user with Receiver roles to Manage delivery names.
	/// </summary>
	public class ManageDeliverersForm : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.Button cmdDone;
		protected System.Web.UI.WebControls.Button cmdHelp;
		protected System.Web.UI.WebControls.Image imgPageHeader;
		protected System.Web.UI.WebControls.DataGrid dgUsers;
		protected System.Data.DataSet dsUsers;
		protected System.Data.OleDb.OleDbCommand oleDbSelectCommand1;
		protected System.Data.OleDb.OleDbCommand oleDbInsertCommand1;
		protected System.Data.OleDb.OleDbCommand oleDbUpdateCommand1;
		protected System.Data.OleDb.OleDbCommand oleDbDeleteCommand1;
		protected System.Data.OleDb.OleDbDataAdapter daUsers;
		protected System.Data.OleDb.OleDbConnection dbConnection;
		protected System.Data.OleDb.OleDbCommand sqlCmdInsertRoleAssign;
		protected System.Data.OleDb.OleDbCommand sqlCmdSelectNewUser;
		protected System.Data.OleDb.OleDbCommand sqlCmdSelectDeptPOs;
		protected System.Web.UI.WebControls.Button cmdAdd;
		protected System.Web.UI.WebControls.TextBox txtFirstName;
		protected System.Web.UI.WebControls.TextBox txtLastName;
		/// <summary>
		/// Cell positions of the first and last name columns in dgUsers; dgUsers_UpdateCommand
		/// reads the edit TextBox at Controls[1] of these cells, so they must follow the grid's
		/// column layout.
		/// </summary>
		private const int k_FNameGridIndex = 2;
		private const int k_LNameGridIndex = 3;
		protected System.Web.UI.WebControls.Button cmdCancel;
		protected System.Web.UI.WebControls.Label lblTitle;
		protected System.Web.UI.WebControls.Label mbxMessageBox;
		protected System.Web.UI.WebControls.Label mbxConfirmEditBox;
		protected System.Web.UI.WebControls.Label mbxConfirmDeleteBox;

		//field flags for managing deletion
		private const string k_szDelHiddenField ="DELETE_HIDDEN_FIELD";
		/// <summary>
		/// Names of posted form fields; a value of "1" in either tells Page_Load to carry out the
		/// pending delete or edit.
		/// </summary>
		private const string k_szEditHiddenField ="EDIT_HIDDEN_FIELD";

		//view state key to keep track of record to delete (record id)
		private const string k_IdKey = "IdViewStateKey";

		#region Web Form Designer generated code
		protected override void OnInit(EventArgs e)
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
			this.dsUsers = new System.Data.DataSet();
			this.oleDbSelectCommand1 = new System.Data.OleDb.OleDbCommand();
			this.dbConnection = new System.Data.OleDb.OleDbConnection();
			this.oleDbInsertCommand1 = new System.Data.OleDb.OleDbCommand();
			this.oleDbUpdateCommand1 = new System.Data.OleDb.OleDbCommand();
			this.oleDbDeleteCommand1 = new System.Data.OleDb.OleDbCommand();
			this.daUsers = new System.Data.OleDb.OleDbDataAdapter();
			this.sqlCmdInsertRoleAssign = new System.Data.OleDb.OleDbCommand();
			this.sqlCmdSelectNewUser = new System.Data.OleDb.OleDbCommand();
			this.sqlCmdSelectDeptPOs = new System.Data.OleDb.OleDbCommand();
			((System.ComponentModel.ISupportInitialize)(this.dsUsers)).BeginInit();
			this.cmdHelp.Click += new System.EventHandler(this.cmdHelp_Click);
			this.cmdDone.Click += new System.EventHandler(this.cmdDone_Click);
			this.dgUsers.CancelCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.dgUsers_CancelCommand);
			this.dgUsers.EditCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.dgUsers_EditCommand);
			this.dgUsers.UpdateCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.dgUsers_UpdateCommand);
			this.dgUsers.DeleteCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.dgUsers_DeleteCommand);
			this.cmdAdd.Click += new System.EventHandler(this.cmdAdd_Click);
			this.cmdCancel.Click += new System.EventHandler(this.cmdCancel_Click);
			// 
			// dsUsers
			// 
			this.dsUsers.DataSetName = "NewDataSet";
			this.dsUsers.Locale = new System.Globalization.CultureInfo("en-CA");
			// 
			// oleDbSelectCommand1
			// 
			this.oleDbSelectCommand1.CommandText = "SELECT Users.UR_LastName, Users.UR_FirstName, Users.UR_ID FROM ((Users INNER JOI" +
				"N RoleAssignment ON Users.UR_ID = RoleAssignment.RA_UR_ID) INNER JOIN UserRoles" +
				" ON RoleAssignment.RA_RL_Role = UserRoles.RL_Role) WHERE (UserRoles.RL_Role =" +
				" \'StockReceiver\')";
			this.oleDbSelectCommand1.Connection = this.dbConnection;
			// 
			// dbConnection
			// 
			this.dbConnection.ConnectionString = @"Jet OLEDB:Global Partial Bulk Ops=2;Jet OLEDB:Registry Path=;Jet OLEDB:Database Locking Mode=1;Data Source=""C:\Dev\StockTaker1.5\SolutionFiles\StockTakerDB\StockTakerDB.mdb"";Mode=Share Deny None;Jet OLEDB:Engine Type=5;Provider=""Microsoft.Jet.OLEDB.4.0"";Jet OLEDB:System database=;Jet OLEDB:SFP=False;persist security info=False;Extended Properties=;Jet OLEDB:Compact Without Replica Repair=False;Jet OLEDB:Encrypt Database=False;Jet OLEDB:Create System Database=False;Jet OLEDB:Don't Copy Locale on Compact=False;User ID=Admin;Jet OLEDB:Global Bulk Transactions=1";
			// 
			// oleDbInsertCommand1
			// 
			this.oleDbInsertCommand1.CommandText = "INSERT INTO Users (UR_FirstName, UR_LastName) VALUES (?, ?)";
			this.oleDbInsertCommand1.Connection = this.dbConnection;
			this.oleDbInsertCommand1.Parameters.Add(new System.Data.OleDb.OleDbParameter("UR_FirstName", System.Data.OleDb.OleDbType.VarWChar, 50, "UR_FirstName"));
			this.oleDbInsertCommand1.Parameters.Add(new System.Data.OleDb.OleDbParameter("UR_LastName", System.Data.OleDb.OleDbType.VarWChar, 50, "UR_LastName"));
			// 
			// oleDbUpdateCommand1
			// 
			this.oleDbUpdateCommand1.CommandText = "UPDATE Users SET UR_FirstName = ?, UR_LastName = ? WHERE (UR_ID = ?)";
			this.oleDbUpdateCommand1.Connection = this.dbConnection;
			this.oleDbUpdateCommand1.Parameters.Add(new System.Data.OleDb.OleDbParameter("UR_FirstName", System.Data.OleDb.OleDbType.VarWChar, 50, "UR_FirstName"));
			this.oleDbUpdateCommand1.Parameters.Add(new System.Data.OleDb.OleDbParameter("UR_LastName", System.Data.OleDb.OleDbType.VarWChar, 50, "UR_LastName"));
			this.oleDbUpdateCommand1.Parameters.Add(new System.Data.OleDb.OleDbParameter("UR_ID", System.Data.OleDb.OleDbType.Integer, 0, System.Data.ParameterDirection.Input, false, ((System.Byte)(0)), ((System.Byte)(0)), "UR_ID", System.Data.DataRowVersion.Original, null));
			// 
			// oleDbDeleteCommand1
			// 
			this.oleDbDeleteCommand1.CommandText = "DELETE FROM Users WHERE (UR_ID = ?)";
			this.oleDbDeleteCommand1.Connection = this.dbConnection;
			this.oleDbDeleteCommand1.Parameters.Add(new System.Data.OleDb.OleDbParameter("UR_ID", System.Data.OleDb.OleDbType.Integer, 0, System.Data.ParameterDirection.Input, false, ((System.Byte)(0)), ((System.Byte)(0)), "UR_ID", System.Data.DataRowVersion.Original, null));
			// 
			// daUsers
			// 
			this.daUsers.DeleteCommand = this.oleDbDeleteCommand1;
			this.daUsers.InsertCommand = this.oleDbInsertCommand1;
			this.daUsers.SelectCommand = this.oleDbSelectCommand1;
			this.daUsers.UpdateCommand = this.oleDbUpdateCommand1;
			// 
			// sqlCmdInsertRoleAssign
			// 
			this.sqlCmdInsertRoleAssign.CommandText = "INSERT INTO RoleAssignment (RA_UR_ID, RA_RL_Role) VALUES (?, ?)";
			this.sqlCmdInsertRoleAssign.Connection = this.dbConnection;
			this.sqlCmdInsertRoleAssign.Parameters.Add(new System.Data.OleDb.OleDbParameter("RA_UR_ID", System.Data.OleDb.OleDbType.Integer, 0, "RA_UR_ID"));
			this.sqlCmdInsertRoleAssign.Parameters.Add(new System.Data.OleDb.OleDbParameter("RA_RL_Role", System.Data.OleDb.OleDbType.VarWChar, 50, "RA_RL_Role"));
			// 
			// sqlCmdSelectNewUser
			// 
			this.sqlCmdSelectNewUser.CommandText = "SELECT MAX(UR_ID) AS Expr1 FROM Users";
			this.sqlCmdSelectNewUser.Connection = this.dbConnection;
			// 
			// sqlCmdSelectDeptPOs
			// 
			this.sqlCmdSelectDeptPOs.CommandText = "SELECT DP_PO_ID, DP_DT_ID FROM DeptPo WHERE (DP_UR_ID = ?)";
			this.sqlCmdSelectDeptPOs.Connection = this.dbConnection;
			this.sqlCmdSelectDeptPOs.Parameters.Add(new System.Data.OleDb.OleDbParameter("DP_UR_ID", System.Data.OleDb.OleDbType.Integer, 0, "DP_UR_ID"));
			this.Load += new System.EventHandler(this.Page_Load);
			((System.ComponentModel.ISupportInitialize)(this.dsUsers)).EndInit();

		}
		#endregion

		#region Methods
		/// <summary>
		/// Page_Load method gets called by ASP.NET engine in response to page request
		/// </summary>
		private void Page_Load(object sender, System.EventArgs e)
		{
			// Labels are cleared on every request, so a message or confirmation prompt shows only
			// in the response where a handler sets it.
			mbxConfirmDeleteBox.Text = "";
			mbxConfirmEditBox.Text = "";
			mbxMessageBox.Text = "";

			#region security

			//Note: This page is accessed only by users with Receiver role. This code
			// ensures that there are no browser history or other ways to 
			// bypass the login page and gain authorized access
			GenericPrincipal userPrincipal = this.User as GenericPrincipal;
			// Only a GenericPrincipal is checked for the role; a principal of another type, or
			// none, passes this block.
			if (userPrincipal != null)
			{
				if (!userPrincipal.IsInRole(UserType.Receiver.ToString()))
				{
					//sign out and bounce user back to login page
					FormsAuthentication.SignOut();
					Response.Redirect("MainForm.aspx");
				}
			}

			// The session flag is unboxed directly, so every session reaching this page needs a
			// bool stored under ForcedLogout or the cast throws.
			if (((bool)(Session["ForcedLogout"])) == true)
			{
				FormsAuthentication.SignOut();
				Response.Redirect("LoginForm.aspx");
			}

			#endregion
	
			#region DB connection initialization
			// The designer's connection string is replaced on every request by the
			// DbConnectionString app setting; an empty value stops the page with a localized
			// error.
			dbConnection.ConnectionString = ConfigurationSettings.AppSettings[ "DbConnectionString" ];
			if(dbConnection.ConnectionString == string.Empty)
			{
				throw new Exception(ResMgr.Instance.GetString("NoConnectionString"));
			}
			#endregion

			// Smart navigation and the first grid load happen only on the initial request; later
			// requests rely on the grid's view state unless a handler refills it.
			if(!Page.IsPostBack)
			{
				//activate smart navigation
                Page.SmartNavigation = true;
				
				daUsers.Fill(dsUsers);
				dgUsers.DataSource = dsUsers;
				dgUsers.DataBind();
			}
			else
			{
				// A confirmed delete takes precedence over a confirmed edit when both fields post
				// "1".
				if(Request.Form[k_szDelHiddenField] == "1")
				{
					Request.Form[k_szDelHiddenField].Replace("1","0");
					DeleteUser();
				}
				else if(Request.Form[k_szEditHiddenField] == "1")
				{
					Request.Form[k_szEditHiddenField].Replace("1","0");
					EditUser();
				}
				else
				{
					// A postback that is not a confirmation drops the pending value, so a stale
					// row index or key cannot be acted on later; grid command handlers run after
					// this and may set it again.
					ViewState[k_IdKey] = null;
				}
			}
		}
		#endregion //End of Methods

		
		#region Button Event Handlers
		/// <summary>
		/// This event handler let's user exit out of Manage Deliveres screens and proceed to MainScreen.
		/// </summary>
		private void cmdDone_Click(object sender, System.EventArgs e)
		{
			Response.Redirect("MainForm.aspx");
		}
		
		/// <summary>
		/// Open up Receivers help page (HelpReceiverForm.aspx)
		/// </summary>
		private void cmdHelp_Click(object sender, System.EventArgs e)
		{
			Response.Redirect("HelpReceiverForm.aspx");
		}
		#endregion //End of Button Event Handlers

		#region Data Grid Event Handlers
        /// <summary>
		/// Delete record (user) from database
		/// </summary>
        /// <remarks>Row selected for deletion is stored in ViewState key.</remarks>
        private void DeleteUser()
		{
			int nUserId = - 1;
			OleDbTransaction xact = null;

			try
			{
				// ViewState holds the record key saved by dgUsers_DeleteCommand; null means no
				// delete is pending, for example after an intervening postback, and is reported as
				// an expired page.
				if(ViewState[k_IdKey] == null)
				{
					throw (new Exception(ResMgr.Instance.GetString("PageExpired")));
				}
				nUserId = (int) ViewState[k_IdKey];
				// The key is cleared before the database work, so one confirmation cannot delete
				// twice, even if the delete fails.
				ViewState[k_IdKey] = null;
				daUsers.DeleteCommand.Parameters[StUser.UR_ID_COL].Value = nUserId;

				dbConnection.Open();
				xact = dbConnection.BeginTransaction();
				daUsers.DeleteCommand.Transaction = xact;
				// The select command joins the transaction so the refill after the delete runs on
				// the same connection and sees the uncommitted delete.
				daUsers.SelectCommand.Transaction = xact;
				//Delete user
				if(daUsers.DeleteCommand.ExecuteNonQuery() != 1)
				{
					// Zero rows, such as a user already removed, or more than one row both count
					// as failure and roll back.
					throw(new Exception(ResMgr.Instance.GetString("MgDlvrDeleteErr")));
				}
				
				//Reload grid
				dgUsers.EditItemIndex = -1;
				daUsers.Fill(dsUsers);
				dgUsers.DataSource = dsUsers;
				dgUsers.DataBind();
				// Commit comes after the rebind, so a failure during the refill also rolls the
				// delete back.
				xact.Commit();
			}
			catch(Exception ex)
			{
				dgUsers.EditItemIndex = -1;
				// xact is still null when the failure came before BeginTransaction, as in the
				// expired-page case.
				if(xact != null)
				{
					xact.Rollback();
				}
				throw ex;
			}
			finally
			{
				dbConnection.Close();
			}
		}

		/// <summary>
		/// Put the selected record (user) into edit mode.
		/// </summary>
		private void EditUser()
		{
			int nItemIndex = - 1;

			try
			{
				if(ViewState[k_IdKey] == null)
				{
					throw (new Exception(ResMgr.Instance.GetString("PageExpired")));
				}
				// Here ViewState holds the grid item index stored by dgUsers_EditCommand, not a
				// record key; it is applied as EditItemIndex after the refill, so it relies on the
				// rows coming back in the same order as when clicked.
				nItemIndex = (int) ViewState[k_IdKey];
				ViewState[k_IdKey] = null;

				dgUsers.EditItemIndex = nItemIndex;
				daUsers.Fill(dsUsers);
				dgUsers.DataSource = dsUsers;
				dgUsers.DataBind();
			}
			catch
			{
				// Edit mode is reset before the exception propagates, so the grid is not left with
				// a row in edit mode.
				dgUsers.EditItemIndex = -1;
				throw;
			}
		}

		/// <summary>
		/// This event handler sets up edit mode on row specified by the user
		/// </summary>
		private void dgUsers_EditCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
		{
            // Only the row index is saved; the grid enters edit mode on the next postback, once
            // the confirmation field posts "1".
            ViewState[k_IdKey] = e.Item.ItemIndex;
			mbxConfirmEditBox.Text = ResMgr.Instance.GetString("MgDlvrConfirmEdit");
		}
		
		/// <summary>
		/// This event handler cancels editing on the specified row
		/// </summary>
		private void dgUsers_CancelCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
		{
			//Cancel selection
			dgUsers.EditItemIndex = -1;

			//Reload grid
			daUsers.Fill(dsUsers);
			// With EditItemIndex at -1 no row is in edit mode; the refill rebinds fresh rows from
			// the database.
			dgUsers.DataSource = dsUsers;
			dgUsers.DataBind();
		}

		/// <summary>
		/// This event handler shows appropriate confirmation message so that the user
		/// can confirm whether or not to delete the specified record
		/// </summary>
		private void dgUsers_DeleteCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
		{
			OleDbDataReader deliveriesReader = null;

			try
			{
                //check if user has any deliveries first. Deliverers with deliveries cannot be deleted.
				sqlCmdSelectDeptPOs.Parameters["DP_UR_ID"].Value = dgUsers.DataKeys[e.Item.ItemIndex];

				// The DeptPo lookup uses the clicked row's DataKeys entry as DP_UR_ID; any
				// matching row blocks the delete.
				dbConnection.Open();
				deliveriesReader = sqlCmdSelectDeptPOs.ExecuteReader();

				if(deliveriesReader.HasRows)
				{
					mbxMessageBox.Text = ResMgr.Instance.GetString("MgrDlvrUsrHasDeliveries");
					// Returning here leaves k_IdKey as Page_Load cleared it, so no delete is
					// pending; the finally block still closes the reader and connection.
					return;
				}
				deliveriesReader.Close(); deliveriesReader = null;
				
				//save id of record 
				ViewState[k_IdKey] = dgUsers.DataKeys[e.Item.ItemIndex];
				
				//continue with deletion by showing user a confirmation message box.
				mbxConfirmDeleteBox.Text = ResMgr.Instance.GetString("MgDlvrConfirmDelete");
			}
			catch(Exception ex)
			{
				// Clearing the key means a failed check cannot be followed by a confirmed delete.
				ViewState[k_IdKey] = null;
				throw ex;
			}
			finally
			{
				if(deliveriesReader != null)
				{
					deliveriesReader.Close(); deliveriesReader = null;
				}
				dbConnection.Close();
			}
		}


		/// <summary>
		/// This event handler executes record update in the database
		/// </summary>
		private void dgUsers_UpdateCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
		{
			OleDbTransaction xact = null;
		
			try
			{
				// The cast to TextBox fails if the column's edit controls change and Controls[1]
				// is no longer the text box.
				daUsers.UpdateCommand.Parameters[StUser.UR_FNAME_COL].Value = ((TextBox)e.Item.Cells[k_FNameGridIndex].Controls[1]).Text;
				daUsers.UpdateCommand.Parameters[StUser.UR_LNAME_COL].Value = ((TextBox)e.Item.Cells[k_LNameGridIndex].Controls[1]).Text;
				// The key comes from DataKeys of the edited row rather than ViewState, so an
				// update needs no confirmation round trip.
				daUsers.UpdateCommand.Parameters[StUser.UR_ID_COL].Value = dgUsers.DataKeys[e.Item.ItemIndex];

				dbConnection.Open();
				xact = dbConnection.BeginTransaction();
				daUsers.UpdateCommand.Transaction = xact;
				daUsers.SelectCommand.Transaction = xact;

				//update record
				if(daUsers.UpdateCommand.ExecuteNonQuery() != 1)
				{
					// Anything other than one updated row, such as a user deleted meanwhile, rolls
					// back.
					throw (new Exception(ResMgr.Instance.GetString("MgDlvrUserUpdateErr")));
				}

				//Reload Datagrid
				dgUsers.EditItemIndex = -1;

				daUsers.Fill(dsUsers);
				dgUsers.DataSource = dsUsers;
				dgUsers.DataBind();
				xact.Commit();
			}
			catch(Exception ex)
			{
				dgUsers.EditItemIndex = -1;
				if(xact != null)
				{
					xact.Rollback();
				}
				throw ex;
			}
			finally
			{
				dbConnection.Close();
			}
		}
		
		#endregion //End of DataGrid Event Handlers

		#region Add user section
		/// <summary>
		/// Add user to database
		/// </summary>
		private void cmdAdd_Click(object sender, System.EventArgs e)
		{
			int nUserId = - 1;
			OleDbDataReader userReader = null;
			OleDbTransaction xact = null;

			try
			{
				//make sure text is entered in both fields
				if(txtFirstName.Text.Trim().Length == 0 || txtLastName.Text.Trim().Length == 0)
				{
					// Names made only of whitespace are rejected before the connection opens, and
					// the typed text stays in the boxes.
					mbxMessageBox.Text = ResMgr.Instance.GetString("MgDlvrFNameLNameReq");
					return;
				}
				daUsers.InsertCommand.Parameters[StUser.UR_FNAME_COL].Value = txtFirstName.Text.Trim();
				daUsers.InsertCommand.Parameters[StUser.UR_LNAME_COL].Value = txtLastName.Text.Trim();

				dbConnection.Open();
				// A snapshot keeps users that other sessions add meanwhile out of the MAX(UR_ID) below
				xact = dbConnection.BeginTransaction(IsolationLevel.RepeatableRead);
				daUsers.InsertCommand.Transaction = xact;
				daUsers.SelectCommand.Transaction = xact;
				sqlCmdInsertRoleAssign.Transaction = xact;
				// All four commands share the transaction, so the user row, the id lookup, the
				// role row and the grid refill are committed or rolled back together.
				sqlCmdSelectNewUser.Transaction = xact;

				//insert new user
				if(daUsers.InsertCommand.ExecuteNonQuery() != 1)
				{
					throw new Exception(ResMgr.Instance.GetString("MgDlvrUserInsertErr"));
				}
   
			    //get Id of new user
				userReader = sqlCmdSelectNewUser.ExecuteReader(CommandBehavior.SingleResult);
				if(!userReader.HasRows)
				{
					throw new Exception(ResMgr.Instance.GetString("MgDlvrUserNotAdded"));
				}
				userReader.Read();
				// The new user's id is taken as the highest UR_ID; if the highest id was 7 and the
				// insert produced 8, MAX returns 8, which then keys the RoleAssignment row.
				nUserId = userReader.GetInt32(0); 
				userReader.Close(); userReader = null;

				//insert new UserRole assignment
				sqlCmdInsertRoleAssign.Parameters["RA_UR_ID"].Value = nUserId;
				// The stored role text is the name of UserType.Receiver, the same text Page_Load
				// checks with IsInRole.
				sqlCmdInsertRoleAssign.Parameters["RA_RL_Role"].Value = UserType.Receiver.ToString();
				if( sqlCmdInsertRoleAssign.ExecuteNonQuery() != 1)
				{
					throw new Exception(ResMgr.Instance.GetString("MgDlvrUserInsertErr"));
				}
				
				//Reload grid
                dgUsers.EditItemIndex = -1;
				daUsers.Fill(dsUsers);
				dgUsers.DataSource = dsUsers;
				dgUsers.DataBind();

				xact.Commit();
				// The boxes are cleared only after commit here; the catch clears them too, so a
				// failed add also discards the typed names.
				txtFirstName.Text = string.Empty; 
				txtLastName.Text = string.Empty;
			}
			catch(Exception ex)
			{
				txtFirstName.Text = string.Empty; 
				txtLastName.Text = string.Empty;
				dgUsers.EditItemIndex = -1;
				// The reader is still open if the failure came between ExecuteReader and its
				// Close, so it is closed before the rollback.
				if(userReader != null)
				{
					userReader.Close();
				}
				if(xact != null)
				{
					xact.Rollback();
				}
				throw ex;
			}
			finally
			{
				dbConnection.Close();
			}	
		}

		/// <summary>
		/// Only the add-user text boxes are cleared; grid edit state and any pending value under
		/// k_IdKey are left alone.
		/// </summary>
		private void cmdCancel_Click(object sender, System.EventArgs e)
		{
			txtFirstName.Text = string.Empty; 
			txtLastName.Text = string.Empty;
		}
		#endregion // Add user section
	}
}
