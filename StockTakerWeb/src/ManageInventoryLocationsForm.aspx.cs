/*
 * Lets users list, add, edit and delete rows of the InventoryLocations table through a DataGrid,
 * using hand-built OleDb commands on one connection per request. OnInit builds the connection,
 * adapter and commands; Page_Load binds the grid on the first visit. Each grid or button handler
 * copies posted control values into command parameters, opens the connection, runs one command and
 * rebinds through RefreshDG. A write that does not affect exactly one row raises an exception, and
 * a finally block closes the connection in every case.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Configuration;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Data.OleDb;


namespace StockTaker
{
	public class ManageInventoryLocationsForm : Page
	{
		protected OleDbConnection dbConnection;
		protected OleDbDataAdapter daLocations;
		protected DataSet dsLocations;

		protected System.Web.UI.HtmlControls.HtmlForm form1;
		protected System.Web.UI.WebControls.Button cmdHelp;
		protected System.Web.UI.WebControls.Button cmdDone;
		protected System.Web.UI.WebControls.Label mbxMessageBox;
		protected System.Web.UI.WebControls.TextBox txtName;
		protected System.Web.UI.WebControls.CheckBox chkExclude;
		protected System.Web.UI.WebControls.Button cmdCancel;
		protected System.Web.UI.WebControls.Button cmdAdd;
		protected System.Web.UI.WebControls.DataGrid dgUsers;

		/// <summary>
		/// Read from application settings; OnInit stops the page with an exception when it is
		/// missing or empty.
		/// </summary>
		protected string DbConnectionString = ConfigurationSettings.AppSettings["DbConnectionString"];

		/// <summary>
		/// Cell positions in each grid row holding the Id hidden field, the name text box and the
		/// exclude check box; the handlers read Controls[1] of these cells, so they must match the
		/// grid's column layout.
		/// </summary>
		private const int k_IdGridIndex = 1;
		private const int k_NameGridIndex = 2;
		private const int k_ExcludeGridIndex = 3;
		
		private const string k_szDelHiddenField = "DELETE_HIDDEN_FIELD";
		private const string k_szEditHiddenField = "EDIT_HIDDEN_FIELD";

		private const string k_IdKey = "IdViewStateKey";

		/// <summary>
		/// Runs on every request, so the connection, adapter and commands are rebuilt each time and
		/// none of them carry state between postbacks.
		/// </summary>
		protected override void OnInit(EventArgs e)
		{
			base.OnInit(e);

			if( String.IsNullOrEmpty( DbConnectionString ) )
			{
				throw new System.Exception( ResMgr.Instance.GetString( "NoConnectionString" ) );
			}

			dbConnection = new OleDbConnection( DbConnectionString );
			daLocations = new OleDbDataAdapter();			
			dsLocations = new DataSet();

			// Parameters are positional (?), so their order must follow the placeholders: Name
			// then Exclude for insert, and Name, Exclude, Id for update.
			daLocations.InsertCommand = new OleDbCommand( "INSERT INTO InventoryLocations (Name, Exclude) VALUES (?, ?)", dbConnection );
			daLocations.InsertCommand.Parameters.Add( new OleDbParameter( "Name", OleDbType.VarWChar, 50, "Name" ) );
			daLocations.InsertCommand.Parameters.Add( new OleDbParameter( "Exclude", OleDbType.Boolean ) );

			daLocations.DeleteCommand = new OleDbCommand( "DELETE FROM InventoryLocations WHERE (Id = ?)", dbConnection );
			daLocations.DeleteCommand.Parameters.Add( new OleDbParameter( "Id", OleDbType.Integer, 0, ParameterDirection.Input, false, ((System.Byte)(0)), ((System.Byte)(0)), "Id", DataRowVersion.Original, null ) );

			// Description and HF_ID are selected for display binding, though no command here
			// writes them.
			daLocations.SelectCommand = new OleDbCommand( "SELECT Id, Name, Description, Exclude, HF_ID FROM InventoryLocations", dbConnection );

			daLocations.UpdateCommand = new OleDbCommand( "UPDATE InventoryLocations SET Name = ?, Exclude = ? WHERE (Id = ?)", dbConnection );
			daLocations.UpdateCommand.Parameters.Add( new OleDbParameter( "Name", OleDbType.VarWChar, 50, "Name" ) );
			daLocations.UpdateCommand.Parameters.Add( new OleDbParameter( "Exclude", OleDbType.Boolean ) );
			daLocations.UpdateCommand.Parameters.Add( new OleDbParameter( "Id", OleDbType.Integer, 0, ParameterDirection.Input, false, ((System.Byte)(0)), ((System.Byte)(0)), "Id", DataRowVersion.Original, null ) );
		}

		protected void Page_Load(object sender, EventArgs e)
		{
			mbxMessageBox.Text = "";
			Page.MaintainScrollPositionOnPostBack = true;
			
			// On postback the grid is not refilled here; handlers that change data or edit mode
			// call RefreshDG themselves.
			if (!Page.IsPostBack)
			{
				RefreshDG();
			}
		}
		
		private void RefreshDG()
		{
			RefreshDG( -1 );
		}

		/// <summary>
		/// Sets the edit row (-1 for none) before binding, then fills the DataSet and binds it.
		/// Fill opens and closes the connection itself when it is closed, and leaves it open when a
		/// handler has already opened it, in which case that handler's finally closes it.
		/// </summary>
		private void RefreshDG(int itemIndex)
		{
			dgUsers.EditItemIndex = itemIndex;
			daLocations.Fill(dsLocations);
			dgUsers.DataSource = dsLocations;
			dgUsers.DataBind();
		}

		private void ResetAddRecord()
		{
			txtName.Text = String.Empty;
			chkExclude.Checked = false;
		}

		/// <summary>
		/// Rebinds with the clicked row in edit mode; for example, the third displayed row has
		/// ItemIndex 2.
		/// </summary>
		protected void dgUsers_EditCommand(object source, DataGridCommandEventArgs e)
		{
			RefreshDG(e.Item.ItemIndex);
			mbxMessageBox.Text = "Editing the Inventory Location name will affect any delivery information associated with this user.  Do you want to continue?";
		}

		protected void dgUsers_CancelCommand(object source, DataGridCommandEventArgs e)
		{
			RefreshDG();
		}

		protected void dgUsers_DeleteCommand(object source, DataGridCommandEventArgs e)
		{
			try
			{
				// The row key comes from the hidden field in the Id cell; int.Parse throws on an
				// empty or non-numeric value before the connection is opened.
				daLocations.DeleteCommand.Parameters["Id"].Value = int.Parse( ( (HiddenField)e.Item.Cells[k_IdGridIndex].Controls[1] ).Value );

				dbConnection.Open();
				// Any count other than one aborts with an exception, and the grid is not
				// refreshed.
				if ( daLocations.DeleteCommand.ExecuteNonQuery() != 1 )
				{
					throw new System.Exception( "An error occured while deleting the location.  The location was not deleted.");
				}
				RefreshDG();
			}
			finally
			{
				dbConnection.Close();
			}
		}

		protected void dgUsers_UpdateCommand(object source, DataGridCommandEventArgs e)
		{
			try
			{
				// The edited name is stored as typed, without the trimming and upper-casing
				// applied on add; it may not be empty either.
				if ( ( (TextBox)e.Item.Cells[k_NameGridIndex].Controls[1] ).Text.Trim().Length == 0 )
				{
					mbxMessageBox.Text = "Inventory Location cannot have an empty name. The location was not saved.";
					return; // goes to the finally
				}
				daLocations.UpdateCommand.Parameters["Name"].Value = ( (TextBox)e.Item.Cells[k_NameGridIndex].Controls[1] ).Text;
				daLocations.UpdateCommand.Parameters["Exclude"].Value = ( (CheckBox)e.Item.Cells[k_ExcludeGridIndex].Controls[1] ).Checked;
				// The key is parsed after the other parameters are set, so a bad Id throws before
				// anything is sent to the database.
				daLocations.UpdateCommand.Parameters["Id"].Value = int.Parse( ( (HiddenField)e.Item.Cells[k_IdGridIndex].Controls[1] ).Value );

				dbConnection.Open();
				if ( daLocations.UpdateCommand.ExecuteNonQuery() != 1 )
				{
					throw new System.Exception( "An error occured while updating the location.  The location was not updated.");
				}
				RefreshDG();
			}
			finally
			{
				dbConnection.Close();
			}
		}

		protected void cmdAdd_Click(object sender, EventArgs e)
		{
			try
			{
				if ( txtName.Text.Trim().Length == 0 )
				{
					mbxMessageBox.Text = "Inventory Location cannot have an empty name. The location was not saved.";
					// Returning here skips the reset below, so the typed text stays in the box for
					// correction.
					return; // goes to the finally
				}

			    // New names are trimmed and upper-cased, so "  shelf a " is stored as "SHELF A".
			    daLocations.InsertCommand.Parameters["Name"].Value = txtName.Text.Trim().ToUpper();
				daLocations.InsertCommand.Parameters["Exclude"].Value = chkExclude.Checked;				

				dbConnection.Open();
				if ( daLocations.InsertCommand.ExecuteNonQuery() != 1 )
				{
					throw new System.Exception( "An error has occurred while adding an InvLoc. The InvLoc was not saved." );
				}

				dgUsers.EditItemIndex = -1;
				RefreshDG();
			}
			finally
			{
				dbConnection.Close();
			}

			dgUsers.EditItemIndex = -1;
			// Reached only after a successful insert; an exception or the empty-name return leaves
			// the inputs as typed.
			ResetAddRecord();
		}

		/// <summary>
		/// Only clears the add inputs; nothing is sent to the database.
		/// </summary>
		protected void cmdCancel_Click(object sender, EventArgs e)
		{
			ResetAddRecord();
		}

		protected void cmdDone_Click(object sender, EventArgs e)
		{
			Response.Redirect("MainForm.aspx");
		}

		protected void cmdHelp_Click(object sender, EventArgs e)
		{
			Response.Redirect("HelpForm.aspx");
		}
	}
}
