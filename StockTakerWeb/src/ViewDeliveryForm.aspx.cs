/*
 * Shows one department's delivery against a purchase order to users in the Receiver role. On first
 * load it reads the PO and department ids from the query string and runs one joined query over
 * line items, delivery, user and department. It binds every row to the grid and fills the header
 * labels, status and signature image from the first row. Role and session checks and the config
 * reads run on every request before any data work. On postbacks only the Back and Help buttons
 * act, and each one redirects.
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
using System.Data.SqlClient;
using System.Security.Principal;
using System.Web.Security;
using System.Configuration;
using System.IO;

namespace StockTaker
{
	/// <summary>
	/// Summary description for ViewDeliveryForm.
	/// </summary>
	public class ViewDeliveryForm : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.Button cmdHelp;
		protected System.Web.UI.WebControls.Image imgPageHeader;
		protected System.Web.UI.WebControls.Label lblTitle;
		protected System.Web.UI.WebControls.Label lblDeptTitle;
		protected System.Web.UI.WebControls.Label Label1;
		protected System.Web.UI.WebControls.Label lblSig;
		protected System.Web.UI.WebControls.Label lblDept;
		protected System.Web.UI.WebControls.Label lblDateTitle;
		protected System.Web.UI.WebControls.Label lblDate;
		protected System.Web.UI.WebControls.Label lblPoNumTitle;
		protected System.Web.UI.WebControls.Label lblDelivererTitle;
		protected System.Web.UI.WebControls.Label lblPoNum;
		protected System.Web.UI.WebControls.Label lblDeliverer;
		protected System.Web.UI.WebControls.Button cmdBack;
		protected System.Web.UI.WebControls.Label lblDeptNumTitle;
		protected System.Web.UI.WebControls.Label lblDeptNum;
		protected System.Web.UI.WebControls.DataGrid dgPoDetails;
		protected System.Data.DataSet dsDelivery;
		protected System.Data.OleDb.OleDbCommand oleDbSelectCommand1;
		protected System.Data.OleDb.OleDbCommand oleDbInsertCommand1;
		protected System.Data.OleDb.OleDbCommand oleDbUpdateCommand1;
		protected System.Data.OleDb.OleDbCommand oleDbDeleteCommand1;
		protected System.Data.OleDb.OleDbDataAdapter daDelivery;
		protected System.Data.OleDb.OleDbConnection dbConnection;
		protected System.Data.OleDb.OleDbDataReader m_DataReader;
		protected System.Web.UI.WebControls.Image imgSignature;
		protected System.Web.UI.WebControls.Label lblDeliveryStatus;
		protected System.Web.UI.WebControls.Label lblDelStatusTitle;

		/// <summary>
		/// View-state keys that carry the query-string ids across postbacks.
		/// </summary>
		const string k_szPoIdKey = "PoIdViewStateKey";
		const string k_szDtIdKey = "DtIdViewStateKey";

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
			this.dsDelivery = new System.Data.DataSet();
			this.oleDbSelectCommand1 = new System.Data.OleDb.OleDbCommand();
			this.dbConnection = new System.Data.OleDb.OleDbConnection();
			this.oleDbInsertCommand1 = new System.Data.OleDb.OleDbCommand();
			this.oleDbUpdateCommand1 = new System.Data.OleDb.OleDbCommand();
			this.oleDbDeleteCommand1 = new System.Data.OleDb.OleDbCommand();
			this.daDelivery = new System.Data.OleDb.OleDbDataAdapter();
			((System.ComponentModel.ISupportInitialize)(this.dsDelivery)).BeginInit();
			// 
			// dsDelivery
			// 
			this.dsDelivery.DataSetName = "NewDataSet";
			this.dsDelivery.Locale = new System.Globalization.CultureInfo("en-CA");
			// 
			// oleDbSelectCommand1
			// 
			this.oleDbSelectCommand1.CommandText = @"SELECT LineItem.LI_ItemDesc, LineItem.LI_ItemNo, LineItem.LI_Quantity, Department.DT_DeptName, DeptPo.DP_SigFileName, DeptPo.DP_Status, DeptPo.DP_DelDate, Users.UR_FirstName + ' ' + Users.UR_LastName AS FullName FROM (LineItem INNER JOIN ((Users INNER JOIN DeptPo ON Users.UR_ID = DeptPo.DP_UR_ID) INNER JOIN Department ON DeptPo.DP_DT_ID = Department.DT_ID) ON LineItem.LI_DT_ID = DeptPo.DP_DT_ID AND LineItem.LI_PO_ID = DeptPo.DP_PO_ID) WHERE (DeptPo.DP_PO_ID = ?) AND (DeptPo.DP_DT_ID = ?)";
			this.oleDbSelectCommand1.Connection = this.dbConnection;
			this.oleDbSelectCommand1.Parameters.Add(new System.Data.OleDb.OleDbParameter("DP_PO_ID", System.Data.OleDb.OleDbType.VarWChar, 10, "DP_PO_ID"));
			this.oleDbSelectCommand1.Parameters.Add(new System.Data.OleDb.OleDbParameter("DP_DT_ID", System.Data.OleDb.OleDbType.VarWChar, 15, "DP_DT_ID"));
			this.dbConnection.ConnectionString = "Jet OLEDB:Global Partial Bulk Ops=2;Jet OLEDB:Registry Path=;Jet OLEDB:Database Locking Mode=1;Data Source=\"C:\\Dev\\StockTaker1.5\\SolutionFiles\\StockTakerDB\\StockTakerDB.mdb\";Mode=Share Deny None;Jet OLEDB:Engine Type=5;Provider=\"Microsoft.Jet.OLEDB.4.0\";Jet OLEDB:System database=;Jet OLEDB:SFP=False;persist security info=False;Extended Properties=;Jet OLEDB:Compact Without Replica Repair=False;Jet OLEDB:Encrypt Database=False;Jet OLEDB:Create System Database=False;Jet OLEDB:Don't Copy Locale on Compact=False;User ID=Admin;Jet OLEDB:Global Bulk Transactions=1";
			// 
			// daDelivery
			// 
			this.daDelivery.DeleteCommand = this.oleDbDeleteCommand1;
			this.daDelivery.InsertCommand = this.oleDbInsertCommand1;
			this.daDelivery.SelectCommand = this.oleDbSelectCommand1;
			this.daDelivery.UpdateCommand = this.oleDbUpdateCommand1;
			this.cmdHelp.Click += new System.EventHandler(this.cmdHelp_Click);
			this.cmdBack.Click += new System.EventHandler(this.cmdDone_Click);
			this.Load += new System.EventHandler(this.Page_Load);
			((System.ComponentModel.ISupportInitialize)(this.dsDelivery)).EndInit();
		}
		#endregion

		private void Page_Load(object sender, System.EventArgs e)
		{
			GenericPrincipal oUser = User as GenericPrincipal;

			if(oUser != null)
			{
				// Users outside the Receiver role are signed out. Response.Redirect(url) ends the
				// response, so the rest of Page_Load doesn't run for them. When User isn't a
				// GenericPrincipal, this role check is skipped.
				if(!oUser.IsInRole(UserType.Receiver.ToString()))
				{
					// the current user does not have access to this scheduling page.
					// SO - we log them out and return them to the top form.
					FormsAuthentication.SignOut();
					Response.Redirect("MainForm.aspx");
				}
			}

			// The session entry must already hold a bool, because the cast needs it. When it is
			// true the user is signed out whatever their role.
			if((bool) Session["ForcedLogout"])
			{
				// the current user does not have access to this page.
				// SO - we log them out and return them to the top form.
				FormsAuthentication.SignOut();
				Response.Redirect("MainForm.aspx");
			}

			// setup the main DB for possible use later
			dbConnection.ConnectionString = System.Configuration.ConfigurationSettings.AppSettings["DbConnectionString"];
			// The app setting replaces the designer connection string. An empty setting stops the
			// page with a localized error before any query runs.
			if (dbConnection.ConnectionString == string.Empty)
			{
				throw new Exception(ResMgr.Instance.GetString("NoConnectionString"));
			}
			string strSignaturePath = System.Configuration.ConfigurationSettings.AppSettings["SignaturePath"];
			// The signature path is required on every request, including postbacks that never show
			// the image.
			if (string.IsNullOrEmpty(strSignaturePath))
			{
				throw new Exception(ResMgr.Instance.GetString("VwDelNoSigPath"));
			}
			if (!Page.IsPostBack)
			{
				// OleDb binds ? placeholders by position, so the PO id must stay the first
				// parameter and the department id the second, matching the WHERE clause.
				ViewState[k_szPoIdKey] = Request.QueryString["PoId"];
				ViewState[k_szDtIdKey] = Request.QueryString["DtId"];
				// The query-string values are HTML-encoded before they go into label text.
				lblPoNum.Text = HttpUtility.HtmlEncode(Request.QueryString["PoId"]);
				lblDeptNum.Text = HttpUtility.HtmlEncode(Request.QueryString["DtId"]);

				// set the parameters for the GetItems SQL command
				daDelivery.SelectCommand.Parameters["DP_PO_ID"].Value = ViewState[k_szPoIdKey];
				daDelivery.SelectCommand.Parameters["DP_DT_ID"].Value = ViewState[k_szDtIdKey];

				// get the information from the database
				daDelivery.Fill(dsDelivery);

				dgPoDetails.DataSource = dsDelivery;
				dgPoDetails.DataBind();

				// The join returns one row per line item, and each row repeats the delivery
				// columns. For three items there are three rows with the same department and
				// deliverer, so row 0 is enough for the header. The casts need those columns to be
				// non-null.
				if ((dsDelivery.Tables.Count > 0) && (dsDelivery.Tables[0].Rows.Count > 0))
				{
					lblDept.Text = HttpUtility.HtmlEncode((string)dsDelivery.Tables[0].Rows[0]["DT_DeptName"]);
					lblDeliverer.Text = HttpUtility.HtmlEncode((string)dsDelivery.Tables[0].Rows[0]["FullName"]);
					// Format gives a three-letter month, a two-digit day and a four-digit year.
					lblDate.Text = ((DateTime)dsDelivery.Tables[0].Rows[0]["DP_DelDate"]).ToString("MMM dd, yyyy");
					// A true DP_Status shows as Delivered and a false one as Refused.
					if ((bool)dsDelivery.Tables[0].Rows[0]["DP_Status"])
					{
						lblDeliveryStatus.Text = "Delivered";
					}
					else
					{
						lblDeliveryStatus.Text = "Refused";
					}
					// DBNull is checked first because casting it to string would throw. An empty
					// file name also hides the image.
					if (dsDelivery.Tables[0].Rows[0]["DP_SigFileName"] != DBNull.Value &&
						((string)dsDelivery.Tables[0].Rows[0]["DP_SigFileName"]).Length > 0)
					{
						// The URL is the configured folder joined to the stored file name. For
						// example, "sigs" and "a.png" give "sigs\a.png".
						imgSignature.ImageUrl = Path.Combine(strSignaturePath, (string)dsDelivery.Tables[0].Rows[0]["DP_SigFileName"]);
						imgSignature.Visible = true;
					}
					else
					{
						imgSignature.Visible = false;
					}
				}
				else
				{
					// With no rows, only the department label changes, to a localized notice, and
					// the other labels keep their markup text.
					lblDept.Text = ResMgr.Instance.GetString("VwDelNoDelInfo");
				}

			}//Not Postback
		}

		/// <summary>
		/// Wired to cmdBack's Click event.
		/// </summary>
		private void cmdDone_Click(object sender, System.EventArgs e)
		{
			Response.Redirect("SelectDeliveryForm.aspx");
		}

		private void cmdHelp_Click(object sender, System.EventArgs e)
		{
			Response.Redirect("HelpReceiverForm.aspx");
		}

		/// <summary>
		/// Builds a three-column table with captions and three fixed rows, then binds it to
		/// dgPoDetails. This replaces whatever the grid was showing. The catch rethrows the
		/// exception unchanged.
		/// </summary>
		private void PopulateDeliveryDetails()
		{
			try
			{
				DataSet dstDelDetails = new DataSet("DelDetails");

				// setup the details table
				dstDelDetails.Tables.Add("Details");

				// setup the columns for the details table
				dstDelDetails.Tables["Details"].Columns.Add("ItemNum", typeof(System.String));
				dstDelDetails.Tables["Details"].Columns[0].Caption = "Item Number";
				dstDelDetails.Tables["Details"].Columns.Add("ItemDesc", typeof(System.String));
				dstDelDetails.Tables["Details"].Columns[1].Caption = "Item Description";
				dstDelDetails.Tables["Details"].Columns.Add("Quantity", typeof(System.String));
				dstDelDetails.Tables["Details"].Columns[2].Caption = "Quantity";

				// put back info into the table...
				dstDelDetails.Tables["Details"].Rows.Add(new String[]{"3", "DRAPE STERI U SHAPE", "1"});
				dstDelDetails.Tables["Details"].Rows.Add(new String[]{"4871", "SUT 0 CHROMIC BUT BP-1", "2"});
				dstDelDetails.Tables["Details"].Rows.Add(new String[]{"1001", "GOWN COMFORT UNIV BLUE CUFF", "5"});
			
				// add the details table to the grid for viewing
				dgPoDetails.DataSource = dstDelDetails;
				dgPoDetails.DataBind();
			}
			catch
			{
				throw;
			}
		}


	}
}
