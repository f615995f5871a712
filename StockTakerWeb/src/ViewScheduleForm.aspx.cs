using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Data.OleDb;
using System.Configuration;
using System.Security.Principal;
using System.Web.Security;

namespace StockTaker
{
	/// <summary>
	/// Summary description for ViewScheduleForm.
	/// </summary>
	public class ViewScheduleForm : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.Button cmdHelp;
		protected System.Web.UI.WebControls.Button cmdDone;
		protected System.Web.UI.WebControls.Label lblSelectFacility;
		protected System.Web.UI.WebControls.Label lblWeekDay;
		protected System.Web.UI.WebControls.Label lblCartsScheduled;
		protected System.Web.UI.WebControls.ListBox lstCartsScheduled;
		protected System.Web.UI.WebControls.DropDownList cboFacility;
		protected System.Data.OleDb.OleDbConnection m_DbConnection;
		protected System.Web.UI.WebControls.DropDownList cboWeekDay;
		protected System.Web.UI.WebControls.Image imgPageHeader;
		protected System.Web.UI.WebControls.Label lblTitle;
		protected System.Web.UI.WebControls.Label lblDescription;
		protected System.Web.UI.WebControls.DropDownList cboDescription;
		protected System.Data.OleDb.OleDbDataAdapter m_FacilityDataAdaptor;
		protected System.Data.OleDb.OleDbCommand oleDbSelectCommand1;
		protected System.Data.OleDb.OleDbCommand m_DescSelectCmd;
		protected System.Data.OleDb.OleDbCommand m_SchedItemSelect;
		protected System.Web.UI.WebControls.Button cmdPrintView;
		protected System.Web.UI.WebControls.Label mbxMessageBox;
		protected System.Data.DataSet m_FacilityDataSet;
		protected System.Data.OleDb.OleDbDataReader m_DataReader;
		/// <summary>
		/// Cookie name that keeps the chosen health facility between visits.
		/// </summary>
		private const string k_szHealthFacility = "UsersHF";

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
			this.m_FacilityDataAdaptor = new System.Data.OleDb.OleDbDataAdapter();
			this.oleDbSelectCommand1 = new System.Data.OleDb.OleDbCommand();
			this.m_DbConnection = new System.Data.OleDb.OleDbConnection();
			this.m_DescSelectCmd = new System.Data.OleDb.OleDbCommand();
			this.m_SchedItemSelect = new System.Data.OleDb.OleDbCommand();
			this.m_FacilityDataSet = new System.Data.DataSet();
			((System.ComponentModel.ISupportInitialize)(this.m_FacilityDataSet)).BeginInit();
			this.cmdHelp.Click += new System.EventHandler(this.cmdHelp_Click);
			this.cmdDone.Click += new System.EventHandler(this.cmdDone_Click);
			this.cboFacility.SelectedIndexChanged += new System.EventHandler(this.SelectedIndexChanged);
			this.cboWeekDay.SelectedIndexChanged += new System.EventHandler(this.SelectedIndexChanged);
			this.cboDescription.SelectedIndexChanged += new System.EventHandler(this.cboDescription_SelectedIndexChanged);
			this.cmdPrintView.Click += new System.EventHandler(this.cmdPrintView_Click);
			// 
			// m_FacilityDataAdaptor
			// 
			this.m_FacilityDataAdaptor.SelectCommand = this.oleDbSelectCommand1;
			this.m_FacilityDataAdaptor.TableMappings.AddRange(new System.Data.Common.DataTableMapping[] {
                                                                                                            new System.Data.Common.DataTableMapping("Table", "HealthFacility", new System.Data.Common.DataColumnMapping[] {
                                                                                                                                                                                                                new System.Data.Common.DataColumnMapping("HF_Name", "HF_Name"),
                                                                                                                                                                                                                new System.Data.Common.DataColumnMapping("HF_ID", "HF_ID")})});
			// 
			// oleDbSelectCommand1
			// 
			this.oleDbSelectCommand1.CommandText = "SELECT HF_Name, HF_ID FROM HealthFacility";
			this.oleDbSelectCommand1.Connection = this.m_DbConnection;
			// 
			// m_DescSelectCmd
			// 
			this.m_DescSelectCmd.CommandText = "SELECT Schedule.SH_Description FROM (HealthFacility INNER JOIN Schedule ON HealthF" +
				"acility.HF_ID = Schedule.HF_ID) WHERE (HealthFacility.HF_ID = ?) AND (Schedule." +
				"SH_DayOfWeek = ?)";
			this.m_DescSelectCmd.Connection = this.m_DbConnection;
			this.m_DescSelectCmd.Parameters.Add(new System.Data.OleDb.OleDbParameter("HF_ID", System.Data.OleDb.OleDbType.VarWChar, 7, "HF_ID"));
			this.m_DescSelectCmd.Parameters.Add(new System.Data.OleDb.OleDbParameter("SH_DayOfWeek", System.Data.OleDb.OleDbType.SmallInt, 0, "SH_DayOfWeek"));
			// 
			// m_SchedItemSelect
			// 
			this.m_SchedItemSelect.CommandText = @"SELECT ScheduleItem.CT_ID, Cart.CT_Description FROM ((ScheduleItem INNER JOIN Schedule ON ScheduleItem.SH_ID = Schedule.SH_ID) INNER JOIN Cart ON ScheduleItem.CT_ID = Cart.CT_ID) WHERE (Schedule.SH_Description = ?) AND (Schedule.HF_ID = ?) AND (Schedule.SH_DayOfWeek = ?)";
			this.m_SchedItemSelect.Connection = this.m_DbConnection;
			this.m_SchedItemSelect.Parameters.Add(new System.Data.OleDb.OleDbParameter("SH_Description", System.Data.OleDb.OleDbType.VarWChar, 20, "SH_Description"));
			this.m_SchedItemSelect.Parameters.Add(new System.Data.OleDb.OleDbParameter("HF_ID", System.Data.OleDb.OleDbType.VarWChar, 10, "HF_ID"));
			this.m_SchedItemSelect.Parameters.Add(new System.Data.OleDb.OleDbParameter("SH_DayOfWeek", System.Data.OleDb.OleDbType.SmallInt, 0, "SH_DayOfWeek"));
			// 
			// m_FacilityDataSet
			// 
			this.m_FacilityDataSet.DataSetName = "NewDataSet";
			this.m_FacilityDataSet.Locale = new System.Globalization.CultureInfo("en-CA");
			this.Load += new System.EventHandler(this.Page_Load);
			((System.ComponentModel.ISupportInitialize)(this.m_FacilityDataSet)).EndInit();
		}
		#endregion

		// Method: Page_Load()
		//
		// Description: if this form isn't post back, that means that the user
		//		is accessing the form for the first time, so we need to setup
		//		the list box (database and select list).  If the user has a 
		//		cookie, we need to set the selected item to the last chosen item.
		//
		// Inputs: object sender - the object that activated this event
		//		EventArgs e - the event object used to get the info from the UI
		//
		// Outputs: none
		//
		// Assumptions: this code is the code that is loaded first when the UI 
		//		loads, also this method assumes that we are using a database
		//
		private void Page_Load(object sender, System.EventArgs e)
		{
			// Cleared on every request so an earlier message does not stay on screen.
			mbxMessageBox.Text = "";
			// First check that the user has the permission to access this page.
			GenericPrincipal oUser = User as GenericPrincipal;

			if(oUser != null)
			{
				if(!(oUser.IsInRole("Manager") || oUser.IsInRole("User") || oUser.IsInRole("Administrator")))
				{
					// the current user does not have access to this editing page.
					// SO - we log them out and return them to the top form.
					FormsAuthentication.SignOut();
					Response.Redirect("MainForm.aspx");
				}
			}

			// The unboxing cast assumes the session always holds a bool here; a missing entry
			// throws.
			if((bool) Session["ForcedLogout"])
			{
				// the current user does not have access to this page.
				// SO - we log them out and return them to the top form.
				FormsAuthentication.SignOut();
				Response.Redirect("MainForm.aspx");
			}

			String szHFac = "";

			// setup the connection object with the right string based on the config file
			m_DbConnection.ConnectionString = System.Configuration.ConfigurationSettings.AppSettings["DbConnectionString"];

			if (!Page.IsPostBack)
			{
				// populate with info in the dataset
				m_FacilityDataAdaptor.Fill(m_FacilityDataSet);
	
				// create the data source
				cboFacility.DataSource = m_FacilityDataSet;
				cboFacility.DataTextField = "HF_Name";
				cboFacility.DataValueField = "HF_ID";

				// populate the list box
				cboFacility.DataBind();

				// add an initial item to the combo box so there is nothing
				// displayed in the select (left most) section
				cboFacility.Items.Insert(0, "Select a Health Facility");

				// find the cookie which might contain a facillity name
				HttpCookieCollection oCookies = Request.Cookies;

				// The cookie value is used only when it matches a listed facility id, so a stale
				// or edited cookie leaves the placeholder selected.
				if (oCookies[k_szHealthFacility] != null)
				{
					szHFac = oCookies[k_szHealthFacility].Value;

					// if the cookie was valid, populate the cart list
					if (cboFacility.Items.FindByValue(szHFac) != null)
					{
						cboFacility.SelectedValue = szHFac;
					}
				}

				// populate combo boxes for Description and WeekDay
				cboWeekDay.DataSource = Enum.GetNames(typeof(System.DayOfWeek));
				cboWeekDay.DataBind();
				// Preselects today, for example index 3 on a Wednesday.
				cboWeekDay.SelectedIndex = (int) DateTime.Today.DayOfWeek;

				if (cboFacility.SelectedIndex != 0)
				{
					// The description list must be filled before the cart list, because the cart
					// query uses the selected description.
					if (PopulateDescription())
					{
						cboDescription.Enabled = true;
						PopulateScheduleList();
					}
					else 
					{
						cboDescription.Enabled = false;
						lstCartsScheduled.Items.Clear();
					}
				}
			}
		}

		// Method Name: SelectedIndexChanged()
		//
		// Description: if the selcected index in the health facility combo box has 
		//		changed, clear the previous list and populate with the actual 
		//		selected value
		//
		// Inputs: object sender - the object that caused this event
		//		EventArgs e - the event data sent from the UI to the server
		//
		// Outputs: none
		//
		// Assumptions: this method assumes that a DB is used and populates a list of 
		//		carts.  The list of carts is based off the health faciliy, schedule,
		//		and day of week that have been chosen in the combo box.
		//
		private void SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (cboFacility.SelectedIndex != 0)
			{
				if (PopulateDescription())
				{
					cboDescription.Enabled = true;
					PopulateScheduleList();
				}
				else 
				{
					cboDescription.Enabled = false;
					lstCartsScheduled.Items.Clear();
				}
			}
			else 
			{
				cboDescription.Items.Clear();
				cboDescription.Enabled = false;
				lstCartsScheduled.Items.Clear();
			}
		}

		// Method: cmdDone_Click()
		//
		// Description: the user wishes to return to the main form, 
		//		so save a cookie if needed and send the user back to main form
		//
		// Inputs: object sender - the object that caused this event
		//		System.EventArgs e - the event data sent from the UI to the server
		//
		// Outputs: none
		//
		// Assumptions: this code has nothing to do with a database, it assumes that 
		//		the control is a button that switches the UI to another form
		//
		private void cmdDone_Click(object sender, System.EventArgs e)
		{
			// save a cookie for the Health Facility
			HttpCookie oHealthFacilityCookie = new HttpCookie(k_szHealthFacility, cboFacility.SelectedValue);

			// The cookie is given the latest possible expiry so the browser keeps it.
			oHealthFacilityCookie.Expires = DateTime.MaxValue;

			// send the cookie to the client
			Response.Cookies.Add(oHealthFacilityCookie);

			// return to main form
			Response.Redirect("MainForm.aspx");
		}

		// Method: cmdHelp_Click()
		//
		// Description: the user wishes to get help, so send them to the HelpForm
		//
		// Inputs: object sender - the object that caused this event
		//		System.EventArgs e - the event data sent from the UI to the server
		//
		// Outputs: none
		//
		// Assumptions: this code has nothing to do with a database, it assms the 
		//		control is a button and simply calls is the HelpForm w/o any modfication
		//		of the event object
		//
		private void cmdHelp_Click(object sender, System.EventArgs e)
		{
			Response.Redirect("HelpForm.aspx");
		}

		// Method: PopulateScheduleList()
		//
		// Description: populate the list box stored in lstCartsScheduled with all the 
		//		items that are in the DB based off the Schedule Description
		//		and day of the week that were stored in the drop down box (combo box)
		//
		// Inputs: none
		//
		// Outputs: none
		//
		// Assumptions: this code assumes that the DB has been populated and this
		//		method grabs its info from the DB.
		//
		private void PopulateScheduleList()
		{
			try
			{
				// clear the list before adding items
				lstCartsScheduled.Items.Clear();

				// The weekday index is sent as the day number, so the stored SH_DayOfWeek values
				// must use the same Sunday = 0 numbering.
				m_SchedItemSelect.Parameters["SH_DayOfWeek"].Value = cboWeekDay.SelectedIndex;
				m_SchedItemSelect.Parameters["HF_ID"].Value = cboFacility.SelectedValue;
				// Carts are matched on the description text together with facility and day. Two
				// schedules with the same description for one facility and day would have their
				// carts listed together.
				m_SchedItemSelect.Parameters["SH_Description"].Value = cboDescription.SelectedItem.Text;
				
				// open the connection to the DB
				m_DbConnection.Open();

				// execute the query to get the dat we need to create the reader object
				m_DataReader = m_SchedItemSelect.ExecuteReader();

				// With no rows, a single message line is added to the list; the print handler
				// compares against the same resource string to tell it apart from real carts.
				if (!m_DataReader.HasRows)
				{
					// if no rows (schedule items) exist, let the user know about it
					lstCartsScheduled.Items.Add(ResMgr.Instance.GetString("InfNoCartsSchedule"));
				}
				else 
				{
					// add items from reader obj
					while (m_DataReader.Read())
					{
						// A cart without a description is shown by its id alone. Otherwise the
						// text is "id - description".
						if ((m_DataReader.FieldCount == 2) && (m_DataReader.GetValue(1) != DBNull.Value))
						{
							// if we have a description, add the field and the description
							lstCartsScheduled.Items.Add(m_DataReader.GetString(0) + " - " + m_DataReader.GetString(1));
						}
						else 
						{
							// if no description was saved add only the carts mnem
							lstCartsScheduled.Items.Add(m_DataReader.GetString(0));
						}
					}	
				}

				// The finally block closes the connection again; closing an already closed
				// connection does nothing.
				m_DbConnection.Close();
			}

			catch
			{
				// throw any error to the next handler
				throw;
			}
			finally
			{
				// close the connection at the end of every case
				m_DbConnection.Close();
			}
		}

		// Method: PopulateDescription()
		//
		// Description: fills the Description combo box with the appropriate values from 
		//		the DB
		//
		// Inputs: none
		//
		// Outputs: returns a bool to indicate whether or not there are any real values in 
		//		the Description combo box
		//
		// Assumptions: assumes that the DB has been populated and that the health facility
		//		and day of week combo boxes have been setup.
		//
		private Boolean PopulateDescription()
		{
			// default to false (no schedules)
			int nCount = 0;

			// first we need to clear the combo box
			cboDescription.Items.Clear();

			try
			{
				// open the connection to the DB
				m_DbConnection.Open();

				// set the parameters for the GetSH_DescriptionsFromDayOfWeek
				m_DescSelectCmd.Parameters["SH_DayOfWeek"].Value = cboWeekDay.SelectedIndex;
				m_DescSelectCmd.Parameters["HF_ID"].Value = cboFacility.SelectedValue;
				
				// create the reader object
				m_DataReader = m_DescSelectCmd.ExecuteReader();

				while (m_DataReader.Read())
				{
					// add each item to the DropDown box
					cboDescription.Items.Add(m_DataReader.GetString(0));
					nCount++;
				}

				// close the connection as soon as we write all the data
				m_DbConnection.Close();

				if (nCount == 0)
				{
					cboDescription.Items.Add("No schedules exist");
					return false;
				}
				else
				{
					// Selecting the first description lets the cart list be filled at once without
					// another choice.
					cboDescription.SelectedIndex = 0;
					return true;
				}
			}

			catch
			{
				// throw any error to the next handler
				throw;
			}
			finally
			{
				// close the connection at the end in any case
				m_DbConnection.Close();
			}
		}

        // Method Name cboDescription_SelectedIndexChanged()
		//
		// Description: populate the list box whenever the combo box has an item
		//	select for a valid schedule
		//
		// Inputs: object sender - the object that caused this event
		//		System.EventArgs e - the event data sent from the UI to the server
		//
		// Outputs: none
		//
		// Assumptions: this method assumes that a valid schedule exists
		//
		private void cboDescription_SelectedIndexChanged(object sender, System.EventArgs e)
		{
            PopulateScheduleList();
		}

		// Method: cmdPrintView_Click()
		//
		// Description: the user wishes to print the schedule for the current
		//		Description
		//
		// Inputs: object sender - the object that caused this event
		//		System.EventArgs e - the event data sent from the UI to the server
		//
		// Outputs: none
		//
		// Assumptions: this code assumes that the list box holds the carts of the
		//		selected schedule and sends the user to the PrintableSchedule form
		//
		private void cmdPrintView_Click(object sender, System.EventArgs e)
		{
			// prepare a collection to send the inventory items to the session
			ArrayList inventoryMnems = new ArrayList();

			// An empty list or the "no carts" message line means there is nothing to print.
			if (lstCartsScheduled.Items.Count == 0 ||
				lstCartsScheduled.Items[0].Text == ResMgr.Instance.GetString("InfNoCartsSchedule"))
			{
				mbxMessageBox.Text = ResMgr.Instance.GetString("InfNoScheduleToPrint");
				return;
			}

			foreach (ListItem itItem in lstCartsScheduled.Items)
			{
				// add the items to a collection
				inventoryMnems.Add(itItem.Text);
			}

			// send stuff to the session
			Session["InventoryMnems"] = (string[]) inventoryMnems.ToArray(typeof(string));
			Session["HealthFacility"] = cboFacility.SelectedItem.Text;
			Session["Description"] = cboDescription.SelectedItem.Text;
			Session["WeekDay"] = cboWeekDay.SelectedItem.Text;

			// send a cookie with the HF info to the client
			HttpCookie oHealthFacilityCookie = new HttpCookie(k_szHealthFacility, cboFacility.SelectedValue);
			oHealthFacilityCookie.Expires = DateTime.MaxValue;
			Response.Cookies.Add(oHealthFacilityCookie);

			// redirect to printable form
			Response.Redirect("PrintableSchedule.aspx");
		}

	}
}
