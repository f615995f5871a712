/*
 * Shows delivery records in a grid, filtered by department and by a delivery date range, for users
 * in the Receiver role. Page_Load checks the role and the forced-logout flag, then on the first
 * request fills the department list and shows all records from a default start date up to today.
 * One calendar serves both date boxes: the start and end image buttons store in ViewState which
 * box the next pick fills. Each handler rebuilds the three positional query parameters (department
 * pattern, start date, end date) from the current controls and refills the grid.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using System.Configuration;
using System.Data.OleDb;
using System.Globalization;
using System.Security.Principal;
using System.Web.Security;


namespace StockTaker
{
	/// <summary>
		/// Summary description for DeliveryForm.
		/// </summary>
		public class SelectDeliveryForm : System.Web.UI.Page
		{
			protected System.Web.UI.WebControls.Button cmdHelp;
			protected System.Web.UI.WebControls.Button cmdDone;
			protected System.Web.UI.WebControls.Image imgPageHeader;
			protected System.Web.UI.WebControls.Label lblTitle;
			protected System.Web.UI.WebControls.Label lblSelectDept;
			protected System.Web.UI.WebControls.Label lblDeliveries;
			protected System.Web.UI.WebControls.DropDownList cboDept;
			protected System.Web.UI.WebControls.Calendar calDateSelect;
			protected System.Web.UI.WebControls.Panel pnlFilter;
			protected System.Web.UI.WebControls.DataGrid dgPOs;
			protected System.Data.OleDb.OleDbCommand oleDbSelectCommand1;
			protected System.Data.OleDb.OleDbCommand oleDbInsertCommand1;
			protected System.Data.OleDb.OleDbCommand oleDbUpdateCommand1;
			protected System.Data.OleDb.OleDbCommand oleDbDeleteCommand1;
			protected System.Data.OleDb.OleDbConnection dbConnection;
			protected System.Data.OleDb.OleDbCommand oleDbSelectCommand2;
			protected System.Data.OleDb.OleDbCommand oleDbInsertCommand2;
			protected System.Data.OleDb.OleDbCommand oleDbUpdateCommand2;
			protected System.Data.OleDb.OleDbCommand oleDbDeleteCommand2;
			/// <summary>
			/// Loads all departments, sorted by name, for the dropdown.
			/// </summary>
			protected System.Data.OleDb.OleDbDataAdapter daDept;
			protected System.Data.DataSet dsDept;
			protected System.Data.DataSet dsPo;
			protected System.Data.OleDb.OleDbDataReader m_DataReader;
			protected System.Data.OleDb.OleDbDataAdapter daPo;
			/// <summary>
			/// Backing store for the grid; it is recreated each request, so every Fill starts from
			/// an empty table.
			/// </summary>
			protected System.Data.DataSet dsDeptPo;
			protected System.Data.OleDb.OleDbCommand oleDbSelectCommand3;
			protected System.Data.OleDb.OleDbCommand oleDbInsertCommand3;
			protected System.Data.OleDb.OleDbCommand oleDbUpdateCommand3;
			protected System.Data.OleDb.OleDbCommand oleDbDeleteCommand3;
			/// <summary>
			/// Its query takes three positional "?" parameters in the order department, start, end;
			/// the names are used only to look them up here.
			/// </summary>
			protected System.Data.OleDb.OleDbDataAdapter daDeptPo;
			protected System.Web.UI.WebControls.Button cmdClearDate;
			protected System.Web.UI.WebControls.Label lblEndDate;
			protected System.Web.UI.WebControls.Label lblStartDate;
			protected System.Web.UI.WebControls.TextBox txtEndDate;
			protected System.Web.UI.WebControls.ImageButton cmdSelectEnd;
			protected System.Web.UI.WebControls.ImageButton cmdSelectStart;
			protected System.Web.UI.WebControls.TextBox txtStartDate;
			protected System.Web.UI.WebControls.CompareValidator cmpValStartBeforeEnd;
			protected System.Web.UI.WebControls.Label lblDateRangeErr;
			#region Designer generated code

			/// <summary>
			/// InitializeComponent creates the adapters and subscribes every handler, including
			/// Page_Load, so it must run before the page's later events fire.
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
			/// Required method for Designer support - do not modify
			/// the contents of this method with the code editor.
			/// </summary>
			private void InitializeComponent()
			{
				this.dsPo = new System.Data.DataSet();
				this.oleDbSelectCommand1 = new System.Data.OleDb.OleDbCommand();
				this.dbConnection = new System.Data.OleDb.OleDbConnection();
				this.oleDbInsertCommand1 = new System.Data.OleDb.OleDbCommand();
				this.oleDbUpdateCommand1 = new System.Data.OleDb.OleDbCommand();
				this.oleDbDeleteCommand1 = new System.Data.OleDb.OleDbCommand();
				this.daPo = new System.Data.OleDb.OleDbDataAdapter();
				this.oleDbSelectCommand2 = new System.Data.OleDb.OleDbCommand();
				this.oleDbInsertCommand2 = new System.Data.OleDb.OleDbCommand();
				this.oleDbUpdateCommand2 = new System.Data.OleDb.OleDbCommand();
				this.oleDbDeleteCommand2 = new System.Data.OleDb.OleDbCommand();
				this.daDept = new System.Data.OleDb.OleDbDataAdapter();
				this.dsDept = new System.Data.DataSet();
				this.dsDeptPo = new System.Data.DataSet();
				this.oleDbSelectCommand3 = new System.Data.OleDb.OleDbCommand();
				this.oleDbInsertCommand3 = new System.Data.OleDb.OleDbCommand();
				this.oleDbUpdateCommand3 = new System.Data.OleDb.OleDbCommand();
				this.oleDbDeleteCommand3 = new System.Data.OleDb.OleDbCommand();
				this.daDeptPo = new System.Data.OleDb.OleDbDataAdapter();
				((System.ComponentModel.ISupportInitialize)(this.dsPo)).BeginInit();
				((System.ComponentModel.ISupportInitialize)(this.dsDept)).BeginInit();
				((System.ComponentModel.ISupportInitialize)(this.dsDeptPo)).BeginInit();
				this.cmdHelp.Click += new System.EventHandler(this.cmdHelp_Click);
				this.cmdDone.Click += new System.EventHandler(this.cmdDone_Click);
				this.calDateSelect.SelectionChanged += new System.EventHandler(this.calDateSelect_SelectionChanged);
				this.cboDept.SelectedIndexChanged += new System.EventHandler(this.cboDept_SelectedIndexChanged);
				this.cmdSelectEnd.Click += new System.Web.UI.ImageClickEventHandler(this.cmdSelectEnd_Click);
				this.cmdClearDate.Click += new System.EventHandler(this.cmdClearDate_Click);
				this.cmdSelectStart.Click += new System.Web.UI.ImageClickEventHandler(this.cmdSelectStart_Click);
				this.Load += new System.EventHandler(this.Page_Load);
				// 
				// dsPo
				// 
				this.dsPo.DataSetName = "NewDataSet";
				this.dsPo.Locale = new System.Globalization.CultureInfo("en-CA");
				// 
				// oleDbSelectCommand1
				// 
				this.oleDbSelectCommand1.CommandText = "SELECT DP_PO_ID FROM DeptPo WHERE (DP_DT_ID LIKE ?)";
				this.oleDbSelectCommand1.Connection = this.dbConnection;
				this.oleDbSelectCommand1.Parameters.Add(new System.Data.OleDb.OleDbParameter("DP_DT_ID", System.Data.OleDb.OleDbType.VarWChar, 15, "DP_DT_ID"));
				// 
				// dbConnection
				// 
				this.dbConnection.ConnectionString = "Jet OLEDB:Global Partial Bulk Ops=2;Jet OLEDB:Registry Path=;Jet OLEDB:Database " +
					"Locking Mode=1;Data Source=\"C:\\Dev\\StockTaker1.5\\SolutionFiles\\StockTakerDB\\StockTa" +
					"kerDB.mdb\";Mode=Share Deny None;Jet OLEDB:Engine Type=5;Provider=\"Microsoft.Jet" +
					".OLEDB.4.0\";Jet OLEDB:System database=;Jet OLEDB:SFP=False;persist security inf" +
					"o=False;Extended Properties=;Jet OLEDB:Compact Without Replica Repair=False;Jet " +
					"OLEDB:Encrypt Database=False;Jet OLEDB:Create System Database=False;Jet OLEDB:Do" +
					"n\'t Copy Locale on Compact=False;User ID=Admin;Jet OLEDB:Global Bulk Transaction" +
					"s=1";
				// 
				// daPo
				// 
				this.daPo.DeleteCommand = this.oleDbDeleteCommand1;
				this.daPo.InsertCommand = this.oleDbInsertCommand1;
				this.daPo.SelectCommand = this.oleDbSelectCommand1;
				this.daPo.UpdateCommand = this.oleDbUpdateCommand1;
				// 
				// oleDbSelectCommand2
				// 
				this.oleDbSelectCommand2.CommandText = "SELECT Department.* FROM Department ORDER BY DT_DeptName";
				this.oleDbSelectCommand2.Connection = this.dbConnection;
				// 
				// daDept
				// 
				this.daDept.DeleteCommand = this.oleDbDeleteCommand2;
				this.daDept.InsertCommand = this.oleDbInsertCommand2;
				this.daDept.SelectCommand = this.oleDbSelectCommand2;
				this.daDept.UpdateCommand = this.oleDbUpdateCommand2;
				// 
				// dsDept
				// 
				this.dsDept.DataSetName = "NewDataSet";
				this.dsDept.Locale = new System.Globalization.CultureInfo("en-CA");
				// 
				// dsDeptPo
				// 
				this.dsDeptPo.DataSetName = "NewDataSet";
				this.dsDeptPo.Locale = new System.Globalization.CultureInfo("en-CA");
				// 
				// oleDbSelectCommand3
				// 
				this.oleDbSelectCommand3.CommandText = "SELECT DeptPo.DP_Status, Users.UR_FirstName + \' \' + Users.UR_LastName AS FullName" +
					", DeptPo.DP_DT_ID, DeptPo.DP_PO_ID, DeptPo.DP_DelDate FROM (Users INNER JOIN Dept" +
					"Po ON Users.UR_ID = DeptPo.DP_UR_ID) WHERE (DeptPo.DP_DT_ID LIKE ?) AND (DeptPo." +
					"DP_DelDate BETWEEN ? AND ?) ORDER BY DeptPo.DP_PO_ID";
				this.oleDbSelectCommand3.Connection = this.dbConnection;
				this.oleDbSelectCommand3.Parameters.Add(new System.Data.OleDb.OleDbParameter("DP_DT_ID", System.Data.OleDb.OleDbType.VarWChar, 15, "DP_DT_ID"));
				this.oleDbSelectCommand3.Parameters.Add(new System.Data.OleDb.OleDbParameter("StartDate", System.Data.OleDb.OleDbType.Date, 0, "DP_DelDate"));
				this.oleDbSelectCommand3.Parameters.Add(new System.Data.OleDb.OleDbParameter("EndDate", System.Data.OleDb.OleDbType.Date, 0, "DP_DelDate"));
				// 
				// daDeptPo
				// 
				this.daDeptPo.DeleteCommand = this.oleDbDeleteCommand3;
				this.daDeptPo.InsertCommand = this.oleDbInsertCommand3;
				this.daDeptPo.SelectCommand = this.oleDbSelectCommand3;
				this.daDeptPo.UpdateCommand = this.oleDbUpdateCommand3;
				((System.ComponentModel.ISupportInitialize)(this.dsPo)).EndInit();
				((System.ComponentModel.ISupportInitialize)(this.dsDept)).EndInit();
				((System.ComponentModel.ISupportInitialize)(this.dsDeptPo)).EndInit();

			}
			#endregion

			// < ----------------------------------------------------------------- - >

			// Constants
			private const string k_szDefaultStartDate	= "01/01/1900";
			/// <summary>
			/// When the stored value is true the next calendar pick fills the start date box; when
			/// false it fills the end date box.
			/// </summary>
			private const string k_szStartDateKey		= "StartDateViewStateKey";
			


			// < ----------------------------------------------------------------- - >

			private void Page_Load(object sender, System.EventArgs e)
			{

			    // Only a GenericPrincipal is role-checked; a non-Receiver is signed out and
			    // Redirect ends the request here.
			    GenericPrincipal myPrincipal = User as GenericPrincipal;
			    
			    if(myPrincipal != null)
			    { 
			        if (!myPrincipal.IsInRole(UserType.Receiver.ToString()))
			        {     
			            FormsAuthentication.SignOut();
			            Response.Redirect("MainForm.aspx");       
			        }	        
			    }   
			       
			    // Expects the session to hold a bool under "ForcedLogout"; an absent key makes the
			    // unboxing cast throw.
			    if((bool)Session["ForcedLogout"])
			    {
			        FormsAuthentication.SignOut();
			        Response.Redirect("MainForm.aspx");
			    }	

				// Replaces the designer-set connection string on every request with the
				// DbConnectionString app setting.
				dbConnection.ConnectionString = System.Configuration.ConfigurationSettings.AppSettings["DbConnectionString"];

				if ( dbConnection.ConnectionString == String.Empty )
				{
					// An empty setting stops the page with a localized message before any query
					// runs.
					throw ( new System.Exception(ResMgr.Instance.GetString("NoConnectionString")) );
				}
			
				// Have we already been here?
				if(!this.Page.IsPostBack)
				{
					// The department list is loaded only once; on later postbacks the dropdown
					// keeps its items through view state.
					daDept.Fill(dsDept);
					this.cboDept.DataTextField = "DT_DeptName";
					this.cboDept.DataValueField = "DT_ID";
					this.cboDept.DataSource = this.dsDept;
					this.cboDept.DataBind();

					if(cboDept.Items.Count > 0)
					{
						// The placeholder takes index 0, which every handler reads as "any
						// department".
						this.cboDept.Items.Insert(0, "Select a Department");
						this.cboDept.Enabled = true;
						// The end date picker stays hidden until a start date has been chosen.
						this.cmdSelectEnd.Visible = false;
						this.cmdSelectStart.Visible = true;
					}
					else
					{
						this.cboDept.Items.Insert(0, "No Departments Available");
						this.cboDept.Enabled = false;
						this.cmdSelectEnd.Visible = false;
						this.cmdSelectStart.Visible = false;
					}

					// fill datagrid with default dates
					this.daDeptPo.SelectCommand.Parameters["DP_DT_ID"].Value	= "%";
					// The default start is passed as a string, so the first view covers everything
					// from that date through today across all departments ("%" matches any
					// department in LIKE).
					this.daDeptPo.SelectCommand.Parameters["StartDate"].Value	= k_szDefaultStartDate;
					this.daDeptPo.SelectCommand.Parameters["EndDate"].Value		= DateTime.Today;
					daDeptPo.Fill(dsDeptPo);

					this.dgPOs.DataSource = dsDeptPo.Tables[0];
					this.dgPOs.DataBind();		
					// The calendar appears only after one of the date picker buttons is clicked.
					this.calDateSelect.Visible = false;
				}
			}
		

			// < ----------------------------------------------------------------- - >

			private void cmdDone_Click(object sender, System.EventArgs e)
			{
				Response.Redirect("MainForm.aspx");
			}
			

			// < ----------------------------------------------------------------- - >

			private void cmdHelp_Click(object sender, System.EventArgs e)
			{
				Response.Redirect("HelpReceiverForm.aspx");
			}
			

			// < ----------------------------------------------------------------- - >
			
			private void calDateSelect_SelectionChanged(object sender, System.EventArgs e)
			{
				// Defaults to setting the start date.
				bool bSetStartDate = true;
				
				try
				{
					this.calDateSelect.Visible	= false;

					// are we setting the start date or the end date
					try
					{
						// If the key was never set, the cast of the null entry throws and the
						// catch falls back to the start date.
						bSetStartDate = ((bool)this.ViewState[k_szStartDateKey] == true);
					}
					catch
					{
						bSetStartDate = true;
					}

					if(bSetStartDate)
					{
						// Written as abbreviated month, two-digit day and four-digit year;
						// Convert.ToDateTime below parses it back under the current culture.
						this.txtStartDate.Text = calDateSelect.SelectedDate.ToString("MMM dd, yyyy");
					
						// A hidden end picker means no end date has been chosen yet, so the end
						// date takes the same day and the range starts as a single day.
						if(!this.cmdSelectEnd.Visible)
						{
							this.txtEndDate.Text = calDateSelect.SelectedDate.ToString("MMM dd, yyyy");
							this.cmdSelectEnd.Visible = true;
						}
					}
					else
					{
						this.txtEndDate.Text = this.calDateSelect.SelectedDate.ToString("MMM dd, yyyy");
					}
					
					// set the dates and suppress ETPB date picker
					try
					{
						// Parse failures are rethrown with a localized prefix added to the
						// original message.
						daDeptPo.SelectCommand.Parameters["StartDate"].Value	= Convert.ToDateTime(this.txtStartDate.Text);
					}
					catch(Exception ex)
					{
						throw new Exception(ResMgr.Instance.GetString("SelDelStartDateConvertErr") + ex.Message);
					}

					if(this.txtEndDate.Text.Length > 0)
					{
						try
						{
							daDeptPo.SelectCommand.Parameters["EndDate"].Value	= Convert.ToDateTime(this.txtEndDate.Text);
						}
						catch(Exception ex)
						{
							throw new Exception(ResMgr.Instance.GetString("SelDelEndDateConvertErr") + ex.Message);
						}
					}
					else
					{
						// With no end date the range runs through today.
						daDeptPo.SelectCommand.Parameters["EndDate"].Value	= DateTime.Today;
					}

					// set department
					if(this.cboDept.SelectedIndex != 0)
					{
						// Any real department narrows the LIKE pattern to its ID; index 0 keeps
						// the wildcard.
						daDeptPo.SelectCommand.Parameters["DP_DT_ID"].Value	= this.cboDept.SelectedValue;
					}
					else
					{
						daDeptPo.SelectCommand.Parameters["DP_DT_ID"].Value	= "%";
					}

					// if we have an end date and the dates are valid
					if((this.txtEndDate.Text.Length > 0) && (Convert.ToDateTime(this.txtStartDate.Text) <= Convert.ToDateTime(this.txtEndDate.Text)))
					{
						if(this.txtEndDate.Text.Length > 0)
						{
							daDeptPo.Fill(dsDeptPo);
							this.dgPOs.DataSource = dsDeptPo.Tables[0];
							this.dgPOs.DataBind();		
							this.calDateSelect.Visible = false;
						}

						this.lblDateRangeErr.Visible = false;
						this.dgPOs.Visible = true;
					}
					else
					{
						this.lblDateRangeErr.Visible = true;
						this.dgPOs.Visible = false;
					}
				}
				catch
				{
					throw;
				}
			}


			// < ----------------------------------------------------------------- - >

			private void cboDept_SelectedIndexChanged(object sender, System.EventArgs e)
			{
				try
				{
					// set the dates and suppress ETPB date picker
					if(this.txtStartDate.Text.Length > 0)
					{
						try
						{
							// Unlike the calendar handler, this one does not compare start and end
							// before querying.
							daDeptPo.SelectCommand.Parameters["StartDate"].Value	= Convert.ToDateTime(this.txtStartDate.Text);
						}
						catch(Exception ex)
						{
							throw new Exception(ResMgr.Instance.GetString("SelDelStartDateConvertErr") + ex.Message);
						}
					}
					else
					{
						// With no start date chosen, the default start date is used.
						daDeptPo.SelectCommand.Parameters["StartDate"].Value = k_szDefaultStartDate;
					}

					if(this.txtEndDate.Text.Length > 0)
					{
						try
						{
							daDeptPo.SelectCommand.Parameters["EndDate"].Value	= Convert.ToDateTime(this.txtEndDate.Text);
						}
						catch(Exception ex)
						{
							throw new Exception(ResMgr.Instance.GetString("SelDelEndDateConvertErr") + ex.Message);
						}
					}
					else
					{
						daDeptPo.SelectCommand.Parameters["EndDate"].Value	= DateTime.Today;
					}

					// set department
					if(this.cboDept.SelectedIndex != 0)
					{
						daDeptPo.SelectCommand.Parameters["DP_DT_ID"].Value	= this.cboDept.SelectedValue;
					}
					else
					{
						daDeptPo.SelectCommand.Parameters["DP_DT_ID"].Value	= "%";
					}

					// Refills with the new department and whatever date range the text boxes
					// currently hold.
					daDeptPo.Fill(dsDeptPo);
					this.dgPOs.DataSource = dsDeptPo.Tables[0];
					this.dgPOs.DataBind();		
					this.calDateSelect.Visible = false;
				}
				catch
				{
					throw;
				}
			}


			// < ----------------------------------------------------------------- - >

			private void cmdClearDate_Click(object sender, System.EventArgs e)
			{
				try
				{
					// Clears both dates and hides the end picker, so the next pick starts a fresh
					// range.
					this.txtStartDate.Text = String.Empty;
					this.txtEndDate.Text = String.Empty;
					this.cmdSelectEnd.Visible = false;
					this.lblDateRangeErr.Visible = false;
					this.dgPOs.Visible = true;

					// Resets only the dates; the department filter below still follows the
					// dropdown.
					this.daDeptPo.SelectCommand.Parameters["StartDate"].Value = k_szDefaultStartDate;
					this.daDeptPo.SelectCommand.Parameters["EndDate"].Value = DateTime.Today;
					
					// set department
					if(this.cboDept.SelectedIndex != 0)
					{
						daDeptPo.SelectCommand.Parameters["DP_DT_ID"].Value	= this.cboDept.SelectedValue;
					}
					else
					{
						daDeptPo.SelectCommand.Parameters["DP_DT_ID"].Value	= "%";
					}

					daDeptPo.Fill(dsDeptPo);
					this.dgPOs.DataSource = dsDeptPo.Tables[0];
					this.dgPOs.DataBind();		
					this.calDateSelect.Visible = false;
				}
				catch
				{
					throw;
				}
			}


			// < ----------------------------------------------------------------- - >

			private void cmdReset_Click(object sender, System.EventArgs e)
			{
				// Resets the query to all departments over the default range but leaves the
				// dropdown selection as it is.
				try
				{

					// fill datagrid with default dates
					this.daDeptPo.SelectCommand.Parameters["StartDate"].Value	= k_szDefaultStartDate;
					this.daDeptPo.SelectCommand.Parameters["EndDate"].Value		= DateTime.Today;
					this.daDeptPo.SelectCommand.Parameters["DP_DT_ID"].Value	= "%";
					daDeptPo.Fill(dsDeptPo);
					this.dgPOs.DataSource = dsDeptPo.Tables[0];
					this.dgPOs.DataBind();		

					this.txtEndDate.Text = String.Empty;
					this.txtStartDate.Text = String.Empty;
					this.calDateSelect.Visible = false;
					this.cmdSelectEnd.Visible = false;
					this.lblDateRangeErr.Visible = false;
				}
				catch
				{
					throw;
				}
			}


			// < ----------------------------------------------------------------- - >

			private void cmdSelectEnd_Click(object sender, System.Web.UI.ImageClickEventArgs e)
			{
				// The next calendar pick goes to the end date box.
				this.ViewState[k_szStartDateKey] = false;
				this.calDateSelect.Visible = true;
			}


			// < ----------------------------------------------------------------- - >

			private void cmdSelectStart_Click(object sender, System.Web.UI.ImageClickEventArgs e)
			{
				// The next calendar pick goes to the start date box.
				this.ViewState[k_szStartDateKey] = true;
				this.calDateSelect.Visible = true;
			}

		}
}
