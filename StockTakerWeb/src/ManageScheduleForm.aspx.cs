/*
 * Lets a manager build, edit and delete weekly cart schedules, each tied to a health facility, a
 * weekday and a text description. The facility and weekday dropdowns drive everything else: they
 * load the matching descriptions, resolve one schedule id, and fill the list of carts not yet
 * scheduled that day and the list of carts on the chosen schedule. Between postbacks the schedule
 * id and a ScheduleItem DataSet are kept in the Session. Moving carts in edit mode adds or deletes
 * rows in that cached DataSet, and Save writes those changes through a data adapter. Deletion is
 * confirmed first and then carried out from Page_Load when a hidden form field is posted as "1".
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Globalization;
using System.Configuration;
using System.Text;
using System.Web.Security;
using System.Security.Principal;
using System.Text.RegularExpressions;

namespace StockTaker
{
	/// <summary>
	/// The page works in one of three modes: add, edit or delete. The mode is whichever of cmdAdd,
	/// cmdEdit or cmdDelete is disabled, and ResetForm disables exactly one of them. Handlers test
	/// cmdEdit first, then cmdAdd, then cmdDelete.
	/// </summary>
	public class ManageScheduleForm : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.Button cmdHelp;
		protected System.Web.UI.WebControls.Button cmdDone;
		protected System.Web.UI.WebControls.Button cmdSave;
		protected System.Web.UI.WebControls.Button cmdCancel;
		protected System.Web.UI.WebControls.Label lblCarts;
		protected System.Web.UI.WebControls.Label lblAdd;
		protected System.Web.UI.WebControls.Label lblRemove;
		protected System.Web.UI.WebControls.Label lblSelectFacility;
		protected System.Web.UI.WebControls.Label lblScheduledCarts;
		protected System.Web.UI.WebControls.Label lblSelectDay;
		protected System.Web.UI.WebControls.DropDownList cboFacilities;
		protected System.Web.UI.WebControls.DropDownList cboWeekDays;
		protected System.Web.UI.WebControls.ListBox lstScheduledCarts;
		protected System.Web.UI.WebControls.ListBox lstCarts;
		protected System.Web.UI.WebControls.Panel pnlManage;
		/// <summary>
		/// These designer-built data objects are created fresh on every request by
		/// InitializeComponent, and every command is bound to the single m_DbConnection.
		/// </summary>
		protected System.Data.DataSet m_FacilityDataSet;
		protected System.Data.DataSet m_CartDataSet;
		protected System.Data.OleDb.OleDbConnection m_DbConnection;
		protected System.Data.OleDb.OleDbDataAdapter m_CartAdaptor;
		protected System.Data.OleDb.OleDbDataAdapter m_FacilityAdaptor;
		protected System.Data.OleDb.OleDbCommand m_SqlScheduleSelectCmd;
		protected System.Data.OleDb.OleDbCommand m_SqlScheduleInsertCmd;
		protected System.Data.OleDb.OleDbCommand m_SqlScheduleDeleteCmd;
		protected System.Data.DataSet m_SchedItemDataSet;
		protected System.Data.OleDb.OleDbCommand oleDbSelectCommand2;
		protected System.Data.OleDb.OleDbDataAdapter m_SchedItemDataAdaptor;
		protected System.Web.UI.WebControls.Label mbxMessageBox;
		protected System.Web.UI.WebControls.Label mbxConfirmDeleteBox;
		protected System.Web.UI.WebControls.Image imgPageHeader;
		protected System.Web.UI.WebControls.Label lblTitle;
		protected System.Web.UI.WebControls.Button cmdDelete;
		protected System.Web.UI.WebControls.Button cmdEdit;
		protected System.Web.UI.WebControls.Label lblDescription;
		protected System.Web.UI.WebControls.Button cmdDeleteRecord;
		protected System.Web.UI.WebControls.Label lblNewDescription;
		protected System.Web.UI.WebControls.DropDownList cboDescription;
		protected System.Web.UI.WebControls.TextBox txtNewDesc;
		protected System.Web.UI.WebControls.Button cmdAdd;
		protected System.Web.UI.WebControls.Button cmdAddCart;
		protected System.Web.UI.WebControls.Button cmdRemoveCart;
		protected System.Data.OleDb.OleDbCommand m_DescriptionSelectCommand;
		protected System.Data.OleDb.OleDbCommand oleDbSelectFacility;
		protected System.Data.OleDb.OleDbCommand oleDbSelectCommand1;
		protected System.Data.OleDb.OleDbCommand oleDbInsertCommand1;
		protected System.Data.OleDb.OleDbCommand oleDbUpdateCommand1;
		protected System.Data.OleDb.OleDbCommand oleDbDeleteCommand1;
		protected System.Web.UI.WebControls.RequiredFieldValidator newDescReqValidator;
		protected System.Web.UI.WebControls.CustomValidator newDescCustValidator;
		protected System.Data.OleDb.OleDbCommand m_DescriptionSelectUniqueCmd;
		protected System.Web.UI.WebControls.CustomValidator facilityCustValidator;
		protected System.Web.UI.WebControls.CustomValidator dayCustValidator;
		protected System.Web.UI.WebControls.RequiredFieldValidator schedCartReqValidator;
		protected StockTaker.ListBoxValidator schedCartListValidator;
		protected System.Data.OleDb.OleDbCommand m_DescriptionUpdateCmd;
		protected System.Data.OleDb.OleDbCommand oleDbSelectCommand3;
		protected System.Data.OleDb.OleDbCommand oleDbInsertCommand2;
		protected System.Data.OleDb.OleDbCommand oleDbUpdateCommand2;
		protected System.Data.OleDb.OleDbCommand oleDbDeleteCommand2;
		protected System.Web.UI.WebControls.Label lblMode;
		protected System.Web.UI.WebControls.Button cmdMngFacility;
		protected System.Web.UI.WebControls.Button cmdMngSchedule;
		protected System.Web.UI.WebControls.Button cmdMngStockLists;
		/// <summary>
		/// One reader field is reused by PopulateDescription, PopulateScheduleId, CreateNewSchedule
		/// and UpdateSchedule. Each of those methods ends its work by closing the connection.
		/// </summary>
		protected System.Data.OleDb.OleDbDataReader m_DataReader;



		/// <summary>
		/// OleDb binds parameters by position to the ? marks, so each command's parameters are
		/// added in the same order as its placeholders. For example, m_SqlScheduleSelectCmd takes
		/// HF_ID, SH_DayOfWeek, SH_Description, matching its WHERE clause. Later lookups such as
		/// Parameters["HF_ID"] only locate a parameter by name; its value still goes to its
		/// position.
		/// </summary>
		private void InitializeComponent()
		{    
			this.m_DescriptionSelectCommand = new System.Data.OleDb.OleDbCommand();
			this.m_DbConnection = new System.Data.OleDb.OleDbConnection();
			this.m_FacilityDataSet = new System.Data.DataSet();
			this.m_SchedItemDataSet = new System.Data.DataSet();
			this.m_CartDataSet = new System.Data.DataSet();
			this.m_FacilityAdaptor = new System.Data.OleDb.OleDbDataAdapter();
			this.oleDbDeleteCommand2 = new System.Data.OleDb.OleDbCommand();
			this.oleDbInsertCommand2 = new System.Data.OleDb.OleDbCommand();
			this.oleDbSelectCommand3 = new System.Data.OleDb.OleDbCommand();
			this.oleDbUpdateCommand2 = new System.Data.OleDb.OleDbCommand();
			this.oleDbSelectFacility = new System.Data.OleDb.OleDbCommand();
			this.m_CartAdaptor = new System.Data.OleDb.OleDbDataAdapter();
			this.oleDbSelectCommand2 = new System.Data.OleDb.OleDbCommand();
			this.m_SqlScheduleSelectCmd = new System.Data.OleDb.OleDbCommand();
			this.m_SqlScheduleInsertCmd = new System.Data.OleDb.OleDbCommand();
			this.m_SqlScheduleDeleteCmd = new System.Data.OleDb.OleDbCommand();
			this.m_SchedItemDataAdaptor = new System.Data.OleDb.OleDbDataAdapter();
			this.oleDbDeleteCommand1 = new System.Data.OleDb.OleDbCommand();
			this.oleDbInsertCommand1 = new System.Data.OleDb.OleDbCommand();
			this.oleDbSelectCommand1 = new System.Data.OleDb.OleDbCommand();
			this.oleDbUpdateCommand1 = new System.Data.OleDb.OleDbCommand();
			this.m_DescriptionSelectUniqueCmd = new System.Data.OleDb.OleDbCommand();
			this.m_DescriptionUpdateCmd = new System.Data.OleDb.OleDbCommand();
			((System.ComponentModel.ISupportInitialize)(this.m_FacilityDataSet)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.m_SchedItemDataSet)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.m_CartDataSet)).BeginInit();
			this.cmdAdd.Click += new System.EventHandler(this.ResetForm);
			this.cmdEdit.Click += new System.EventHandler(this.ResetForm);
			this.cmdDelete.Click += new System.EventHandler(this.ResetForm);
			this.cmdHelp.Click += new System.EventHandler(this.cmdHelp_Click);
			this.cmdDone.Click += new System.EventHandler(this.cmdDone_Click);
			this.cmdAddCart.Click += new System.EventHandler(this.cmdAddCart_Click);
			this.cmdRemoveCart.Click += new System.EventHandler(this.cmdRemoveCart_Click);
			this.cmdSave.Click += new System.EventHandler(this.cmdSave_Click);
			this.cmdCancel.Click += new System.EventHandler(this.ResetForm);
			this.cboFacilities.SelectedIndexChanged += new System.EventHandler(this.SelectedIndexChanged);
			this.cboWeekDays.SelectedIndexChanged += new System.EventHandler(this.SelectedIndexChanged);
			this.cmdDeleteRecord.Click += new System.EventHandler(this.cmdDeleteRecord_Click);
			this.cboDescription.SelectedIndexChanged += new System.EventHandler(this.cboDescription_SelectedIndexChanged);
			this.newDescCustValidator.ServerValidate += new System.Web.UI.WebControls.ServerValidateEventHandler(this.newDescCustValidator_ServerValidate);
			this.facilityCustValidator.ServerValidate += new System.Web.UI.WebControls.ServerValidateEventHandler(this.facilityCustValidator_ServerValidate);
			this.dayCustValidator.ServerValidate += new System.Web.UI.WebControls.ServerValidateEventHandler(this.dayCustValidator_ServerValidate);
			// 
			// m_DescriptionSelectCommand
			// 
			this.m_DescriptionSelectCommand.CommandText = "SELECT SH_Description FROM Schedule WHERE (SH_DayOfWeek = ?) AND (HF_ID = ?)";
			this.m_DescriptionSelectCommand.Connection = this.m_DbConnection;
			this.m_DescriptionSelectCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("SH_DayOfWeek", System.Data.OleDb.OleDbType.SmallInt, 0, "SH_DayOfWeek"));
			this.m_DescriptionSelectCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("HF_ID", System.Data.OleDb.OleDbType.VarWChar, 10, "HF_ID"));
			// 
			// m_FacilityDataSet
			// 
			this.m_FacilityDataSet.DataSetName = "NewDataSet";
			this.m_FacilityDataSet.Locale = new System.Globalization.CultureInfo("en-CA");
			// 
			// m_SchedItemDataSet
			// 
			this.m_SchedItemDataSet.DataSetName = "NewDataSet";
			this.m_SchedItemDataSet.Locale = new System.Globalization.CultureInfo("en-CA");
			// 
			// m_CartDataSet
			// 
			this.m_CartDataSet.DataSetName = "NewDataSet";
			this.m_CartDataSet.Locale = new System.Globalization.CultureInfo("en-CA");
			// 
			// m_FacilityAdaptor
			// 
			this.m_FacilityAdaptor.DeleteCommand = this.oleDbDeleteCommand2;
			this.m_FacilityAdaptor.InsertCommand = this.oleDbInsertCommand2;
			this.m_FacilityAdaptor.SelectCommand = this.oleDbSelectCommand3;
			this.m_FacilityAdaptor.TableMappings.AddRange(new System.Data.Common.DataTableMapping[] {
																										new System.Data.Common.DataTableMapping("Table", "HealthFacility", new System.Data.Common.DataColumnMapping[] {
																																																						   new System.Data.Common.DataColumnMapping("HF_Name", "HF_Name"),
																																																						   new System.Data.Common.DataColumnMapping("HF_ID", "HF_ID")})});
			this.m_FacilityAdaptor.UpdateCommand = this.oleDbUpdateCommand2;
			// 
			// oleDbDeleteCommand2
			// 
			this.oleDbDeleteCommand2.CommandText = "DELETE FROM HealthFacility WHERE (HF_ID = ?) AND (HF_Name = ?)";
			this.oleDbDeleteCommand2.Connection = this.m_DbConnection;
			this.oleDbDeleteCommand2.Parameters.Add(new System.Data.OleDb.OleDbParameter("Original_HF_ID", System.Data.OleDb.OleDbType.VarWChar, 7, System.Data.ParameterDirection.Input, false, ((System.Byte)(0)), ((System.Byte)(0)), "HF_ID", System.Data.DataRowVersion.Original, null));
			this.oleDbDeleteCommand2.Parameters.Add(new System.Data.OleDb.OleDbParameter("Original_HF_Name", System.Data.OleDb.OleDbType.VarWChar, 50, System.Data.ParameterDirection.Input, false, ((System.Byte)(0)), ((System.Byte)(0)), "HF_Name", System.Data.DataRowVersion.Original, null));
			// 
			// oleDbInsertCommand2
			// 
			this.oleDbInsertCommand2.CommandText = "INSERT INTO HealthFacility(HF_Name, HF_ID) VALUES (?, ?)";
			this.oleDbInsertCommand2.Connection = this.m_DbConnection;
			this.oleDbInsertCommand2.Parameters.Add(new System.Data.OleDb.OleDbParameter("HF_Name", System.Data.OleDb.OleDbType.VarWChar, 50, "HF_Name"));
			this.oleDbInsertCommand2.Parameters.Add(new System.Data.OleDb.OleDbParameter("HF_ID", System.Data.OleDb.OleDbType.VarWChar, 7, "HF_ID"));
			// 
			// oleDbSelectCommand3
			// 
			this.oleDbSelectCommand3.CommandText = "SELECT HF_Name, HF_ID FROM HealthFacility ORDER BY HF_Name";
			this.oleDbSelectCommand3.Connection = this.m_DbConnection;
			// 
			// oleDbUpdateCommand2
			// 
			this.oleDbUpdateCommand2.CommandText = "UPDATE HealthFacility SET HF_Name = ?, HF_ID = ? WHERE (HF_ID = ?) AND (HF_Name =" +
				" ?)";
			this.oleDbUpdateCommand2.Connection = this.m_DbConnection;
			this.oleDbUpdateCommand2.Parameters.Add(new System.Data.OleDb.OleDbParameter("HF_Name", System.Data.OleDb.OleDbType.VarWChar, 50, "HF_Name"));
			this.oleDbUpdateCommand2.Parameters.Add(new System.Data.OleDb.OleDbParameter("HF_ID", System.Data.OleDb.OleDbType.VarWChar, 7, "HF_ID"));
			this.oleDbUpdateCommand2.Parameters.Add(new System.Data.OleDb.OleDbParameter("Original_HF_ID", System.Data.OleDb.OleDbType.VarWChar, 7, System.Data.ParameterDirection.Input, false, ((System.Byte)(0)), ((System.Byte)(0)), "HF_ID", System.Data.DataRowVersion.Original, null));
			this.oleDbUpdateCommand2.Parameters.Add(new System.Data.OleDb.OleDbParameter("Original_HF_Name", System.Data.OleDb.OleDbType.VarWChar, 50, System.Data.ParameterDirection.Input, false, ((System.Byte)(0)), ((System.Byte)(0)), "HF_Name", System.Data.DataRowVersion.Original, null));
			// 
			// oleDbSelectFacility
			// 
			this.oleDbSelectFacility.CommandText = "SELECT HF_Name, HF_ID FROM HealthFacility";
			this.oleDbSelectFacility.Connection = this.m_DbConnection;
			// 
			// m_CartAdaptor
			// 
			this.m_CartAdaptor.SelectCommand = this.oleDbSelectCommand2;
			this.m_CartAdaptor.TableMappings.AddRange(new System.Data.Common.DataTableMapping[] {
																									new System.Data.Common.DataTableMapping("Table", "Cart", new System.Data.Common.DataColumnMapping[] {
																																																			   new System.Data.Common.DataColumnMapping("CT_ID", "CT_ID")})});
			// 
			// oleDbSelectCommand2
			// 
			this.oleDbSelectCommand2.CommandText = "SELECT CT_ID FROM Cart WHERE (HF_ID = @cartHfId) AND (CT_ID NOT IN (SELECT schedu" +
				"leitem.ct_id FROM scheduleitem INNER JOIN schedule ON scheduleitem.sh_id = sche" +
				"dule.sh_id WHERE schedule.sh_Dayofweek = " + "@" + "weekDay AND schedule.hf_id =" +
				" @schedHfId))";
			this.oleDbSelectCommand2.Connection = this.m_DbConnection;
			this.oleDbSelectCommand2.Parameters.Add(new System.Data.OleDb.OleDbParameter("@cartHfId", System.Data.OleDb.OleDbType.VarWChar, 10));
			this.oleDbSelectCommand2.Parameters.Add(new System.Data.OleDb.OleDbParameter("@weekDay", System.Data.OleDb.OleDbType.Integer));
			this.oleDbSelectCommand2.Parameters.Add(new System.Data.OleDb.OleDbParameter("@schedHfId", System.Data.OleDb.OleDbType.VarWChar, 10));
			// 
			// m_SqlScheduleSelectCmd
			// 
			this.m_SqlScheduleSelectCmd.CommandText = "SELECT SH_ID FROM Schedule WHERE (HF_ID = ?) AND (SH_DayOfWeek = ?) AND (SH_Descr" +
				"iption = ?)";
			this.m_SqlScheduleSelectCmd.Connection = this.m_DbConnection;
			this.m_SqlScheduleSelectCmd.Parameters.Add(new System.Data.OleDb.OleDbParameter("HF_ID", System.Data.OleDb.OleDbType.VarWChar, 10, "HF_ID"));
			this.m_SqlScheduleSelectCmd.Parameters.Add(new System.Data.OleDb.OleDbParameter("SH_DayOfWeek", System.Data.OleDb.OleDbType.SmallInt, 0, "SH_DayOfWeek"));
			this.m_SqlScheduleSelectCmd.Parameters.Add(new System.Data.OleDb.OleDbParameter("SH_Description", System.Data.OleDb.OleDbType.VarWChar, 20, "SH_Description"));
			// 
			// m_SqlScheduleInsertCmd
			// 
			this.m_SqlScheduleInsertCmd.CommandText = "INSERT INTO Schedule (SH_DayOfWeek, HF_ID, SH_Description) VALUES (?, ?, ?)";
			this.m_SqlScheduleInsertCmd.Connection = this.m_DbConnection;
			this.m_SqlScheduleInsertCmd.Parameters.Add(new System.Data.OleDb.OleDbParameter("SH_DayOfWeek", System.Data.OleDb.OleDbType.SmallInt, 0, "SH_DayOfWeek"));
			this.m_SqlScheduleInsertCmd.Parameters.Add(new System.Data.OleDb.OleDbParameter("HF_ID", System.Data.OleDb.OleDbType.VarWChar, 10, "HF_ID"));
			this.m_SqlScheduleInsertCmd.Parameters.Add(new System.Data.OleDb.OleDbParameter("SH_Description", System.Data.OleDb.OleDbType.VarWChar, 20, "SH_Description"));
			// 
			// m_SqlScheduleDeleteCmd
			// 
			this.m_SqlScheduleDeleteCmd.CommandText = "Delete from Schedule WHERE (SH_ID = ?)";
			this.m_SqlScheduleDeleteCmd.Connection = this.m_DbConnection;
			this.m_SqlScheduleDeleteCmd.Parameters.Add(new System.Data.OleDb.OleDbParameter("SH_ID", System.Data.OleDb.OleDbType.Integer, 0, "SH_ID"));
			// 
			// m_SchedItemDataAdaptor
			// 
			this.m_SchedItemDataAdaptor.DeleteCommand = this.oleDbDeleteCommand1;
			this.m_SchedItemDataAdaptor.InsertCommand = this.oleDbInsertCommand1;
			this.m_SchedItemDataAdaptor.SelectCommand = this.oleDbSelectCommand1;
			this.m_SchedItemDataAdaptor.TableMappings.AddRange(new System.Data.Common.DataTableMapping[] {
																											  new System.Data.Common.DataTableMapping("Table", "ScheduleItem", new System.Data.Common.DataColumnMapping[] {
																																																							 new System.Data.Common.DataColumnMapping("CT_ID", "CT_ID"),
																																																							 new System.Data.Common.DataColumnMapping("SH_ID", "SH_ID")})});
			this.m_SchedItemDataAdaptor.UpdateCommand = this.oleDbUpdateCommand1;
			// 
			// oleDbDeleteCommand1
			// 
			this.oleDbDeleteCommand1.CommandText = "DELETE FROM ScheduleItem WHERE (CT_ID = ?) AND (SH_ID = ?)";
			this.oleDbDeleteCommand1.Connection = this.m_DbConnection;
			this.oleDbDeleteCommand1.Parameters.Add(new System.Data.OleDb.OleDbParameter("Original_CT_ID", System.Data.OleDb.OleDbType.VarWChar, 10, System.Data.ParameterDirection.Input, false, ((System.Byte)(0)), ((System.Byte)(0)), "CT_ID", System.Data.DataRowVersion.Original, null));
			this.oleDbDeleteCommand1.Parameters.Add(new System.Data.OleDb.OleDbParameter("Original_SH_ID", System.Data.OleDb.OleDbType.Integer, 0, System.Data.ParameterDirection.Input, false, ((System.Byte)(0)), ((System.Byte)(0)), "SH_ID", System.Data.DataRowVersion.Original, null));
			// 
			// oleDbInsertCommand1
			// 
			this.oleDbInsertCommand1.CommandText = "INSERT INTO ScheduleItem(CT_ID, SH_ID) VALUES (?, ?)";
			this.oleDbInsertCommand1.Connection = this.m_DbConnection;
			this.oleDbInsertCommand1.Parameters.Add(new System.Data.OleDb.OleDbParameter("CT_ID", System.Data.OleDb.OleDbType.VarWChar, 10, "CT_ID"));
			this.oleDbInsertCommand1.Parameters.Add(new System.Data.OleDb.OleDbParameter("SH_ID", System.Data.OleDb.OleDbType.Integer, 0, "SH_ID"));
			// 
			// oleDbSelectCommand1
			// 
			this.oleDbSelectCommand1.CommandText = "SELECT CT_ID, SH_ID FROM ScheduleItem WHERE (SH_ID = ?)";
			this.oleDbSelectCommand1.Connection = this.m_DbConnection;
			this.oleDbSelectCommand1.Parameters.Add(new System.Data.OleDb.OleDbParameter("SH_ID", System.Data.OleDb.OleDbType.Integer, 0, "SH_ID"));
			// 
			// oleDbUpdateCommand1
			// 
			this.oleDbUpdateCommand1.CommandText = "UPDATE ScheduleItem SET CT_ID = ?, SH_ID = ? WHERE (CT_ID = ?) AND (SH_ID = ?)";
			this.oleDbUpdateCommand1.Connection = this.m_DbConnection;
			this.oleDbUpdateCommand1.Parameters.Add(new System.Data.OleDb.OleDbParameter("CT_ID", System.Data.OleDb.OleDbType.VarWChar, 10, "CT_ID"));
			this.oleDbUpdateCommand1.Parameters.Add(new System.Data.OleDb.OleDbParameter("SH_ID", System.Data.OleDb.OleDbType.Integer, 0, "SH_ID"));
			this.oleDbUpdateCommand1.Parameters.Add(new System.Data.OleDb.OleDbParameter("Original_CT_ID", System.Data.OleDb.OleDbType.VarWChar, 10, System.Data.ParameterDirection.Input, false, ((System.Byte)(0)), ((System.Byte)(0)), "CT_ID", System.Data.DataRowVersion.Original, null));
			this.oleDbUpdateCommand1.Parameters.Add(new System.Data.OleDb.OleDbParameter("Original_SH_ID", System.Data.OleDb.OleDbType.Integer, 0, System.Data.ParameterDirection.Input, false, ((System.Byte)(0)), ((System.Byte)(0)), "SH_ID", System.Data.DataRowVersion.Original, null));
			// 
			// m_DescriptionSelectUniqueCmd
			// 
			this.m_DescriptionSelectUniqueCmd.CommandText = "SELECT COUNT(HF_ID) AS NumRecs FROM Schedule WHERE (SH_Description = ?) AND (SH_DA" +
				"yOfWeek = ?) AND (HF_ID = ?)";
			this.m_DescriptionSelectUniqueCmd.Connection = this.m_DbConnection;
			this.m_DescriptionSelectUniqueCmd.Parameters.Add(new System.Data.OleDb.OleDbParameter("SH_Description", System.Data.OleDb.OleDbType.VarWChar, 20, "SH_Description"));
			this.m_DescriptionSelectUniqueCmd.Parameters.Add(new System.Data.OleDb.OleDbParameter("SH_DayOfWeek", System.Data.OleDb.OleDbType.SmallInt, 0, "SH_DayOfWeek"));
			this.m_DescriptionSelectUniqueCmd.Parameters.Add(new System.Data.OleDb.OleDbParameter("HF_ID", System.Data.OleDb.OleDbType.VarWChar, 10, "HF_ID"));
			// 
			// m_DescriptionUpdateCmd
			// 
			this.m_DescriptionUpdateCmd.CommandText = "UPDATE Schedule SET SH_Description = ? WHERE (SH_ID = ?)";
			this.m_DescriptionUpdateCmd.Connection = this.m_DbConnection;
			this.m_DescriptionUpdateCmd.Parameters.Add(new System.Data.OleDb.OleDbParameter("SH_Description", System.Data.OleDb.OleDbType.VarWChar, 20, "SH_Description"));
			this.m_DescriptionUpdateCmd.Parameters.Add(new System.Data.OleDb.OleDbParameter("SH_ID", System.Data.OleDb.OleDbType.Integer, 0, System.Data.ParameterDirection.Input, false, ((System.Byte)(0)), ((System.Byte)(0)), "SH_ID", System.Data.DataRowVersion.Original, null));
			this.cmdMngFacility.Click += new System.EventHandler(this.cmdMngFacility_Click);
			this.cmdMngStockLists.Click += new System.EventHandler(this.cmdMngStockLists_Click);
			this.Load += new System.EventHandler(this.Page_Load);
			((System.ComponentModel.ISupportInitialize)(this.m_FacilityDataSet)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.m_SchedItemDataSet)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.m_CartDataSet)).EndInit();
		}
		/// <summary>
		/// InitializeComponent runs before base.OnInit so that every handler, including Page_Load
		/// on this.Load, is attached before the page raises those events.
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
		/// Session keys, so each user has their own. The schedule id and item DataSet stored under
		/// them survive between requests until ResetForm or a first load removes them.
		/// </summary>
		private const string k_SchedIdCacheKey = "ScheduleId";
		private const string k_SchedItemDsCacheKey = "ScheduleItem";
		/// <summary>
		/// This is placeholder text shown in txtNewDesc. newDescCustValidator rejects it, so it can
		/// never be saved as a description.
		/// </summary>
		private const string k_TempDescription = "Enter description";
		/// <summary>
		/// This is the name of a posted form field that Page_Load reads. A value of "1" asks for
		/// the current schedule to be deleted.
		/// </summary>
		private const string k_szDelHiddenFieldName = "DELETE_HIDDEN_FIELD";
		/// <summary>
		/// These three strings are written to lblMode by ResetForm to label the current mode.
		/// </summary>
		private const string k_szAddForm = "Add Schedule Form";
		private const string k_szEditForm = "Edit Schedule Form";
		private const string k_szDeleteForm = "Delete Schedule Form";

		/// <summary>
		/// Holds -1 when no schedule is resolved. Between postbacks the value lives in the Session
		/// under k_SchedIdCacheKey, not in this field, because the page object is rebuilt on every
		/// request.
		/// </summary>
		private int m_CurrentScheduleId;

		private void PopulateUnscheduledCarts()
		{
			// Index 0 of both dropdowns is a placeholder, so nothing is queried until a real
			// facility and weekday are chosen.
			if( this.cboFacilities.SelectedIndex == 0 || this.cboWeekDays.SelectedIndex == 0 )
			{
				return;
			}

			// Fill appends to any rows already in the table, so both the list and the DataSet are
			// emptied first.
			this.lstCarts.Items.Clear();
			this.m_CartDataSet.Clear();

			// The query text is replaced with positional ? marks. The three parameters added in
			// InitializeComponent then bind in order: cart facility, weekday, schedule facility.
			this.m_CartAdaptor.SelectCommand.CommandText = "SELECT CT_ID " +
				"FROM Cart WHERE HF_ID = ? AND CT_ID NOT IN (" +
				"SELECT scheduleitem.ct_id FROM scheduleitem INNER JOIN schedule " +
				"ON scheduleitem.sh_id = schedule.sh_id WHERE schedule.sh_Dayofweek = ? " +
				"AND schedule.hf_id = ?)";
			this.m_CartAdaptor.SelectCommand.Parameters["@cartHfId"].Value = this.cboFacilities.SelectedValue;
			// The weekday list is the placeholder followed by the DayOfWeek names in value order,
			// so subtracting one gives the stored day number. For example, Wednesday at index 4
			// becomes 3.
			this.m_CartAdaptor.SelectCommand.Parameters["@weekDay"].Value = this.cboWeekDays.SelectedIndex - 1;
			this.m_CartAdaptor.SelectCommand.Parameters["@schedHfId"].Value = this.cboFacilities.SelectedValue;

			// The result is the facility's carts minus those already on any schedule for that
			// facility and day. A ListBox bound to a DataSet without a DataMember uses its first
			// table.
			this.m_CartAdaptor.Fill( this.m_CartDataSet );

			this.lstCarts.DataSource = m_CartDataSet;
			this.lstCarts.DataTextField = "CT_ID";
			this.lstCarts.DataValueField = "CT_ID";
			this.lstCarts.DataBind();
		}

		private void Page_Load(object sender, System.EventArgs e)
		{
			// initialize message boxes to empty strings
			mbxMessageBox.Text = "";
			mbxConfirmDeleteBox.Text = "";

			// Only a GenericPrincipal user who has neither the Manager nor the Administrator role
			// is sent away. Principals of other types pass this check.
			if ((User is GenericPrincipal) &&
				(!User.IsInRole("Manager")) &&
				(!User.IsInRole("Administrator")))
			{
				Response.Redirect("Mainform.aspx");
			}

			// if user forced to logout, then log it out
			if((bool)Session["ForcedLogout"] == true)
			{
				FormsAuthentication.SignOut();
				Response.Redirect("LoginForm.aspx");
			}
			// The connection object is new on every request, so its connection string must be set
			// here. Page_Load runs before any postback event handler that opens it.
			this.m_DbConnection.ConnectionString = ConfigurationSettings.AppSettings["DbConnectionString"];

            // reset page if first time loading...
			if(!this.Page.IsPostBack)
			{
				// Facilities are listed by name, using oleDbSelectCommand3's ORDER BY.
				this.m_FacilityAdaptor.Fill( this.m_FacilityDataSet );
				this.cboFacilities.DataSource = this.m_FacilityDataSet;
				this.cboFacilities.DataTextField = "HF_Name";
				this.cboFacilities.DataValueField = "HF_ID";
				this.cboFacilities.DataBind();
				// A placeholder is put at index 0. Every handler and validator treats
				// SelectedIndex 0 as "no facility chosen".
				this.cboFacilities.Items.Insert( 0, "Select a Health Facility" );

				// Enum.GetNames returns the names in value order, Sunday first, which the "index
				// minus one" day numbers used throughout rely on.
				this.cboWeekDays.DataSource = Enum.GetNames( typeof(System.DayOfWeek) );
				this.cboWeekDays.DataBind();
				this.cboWeekDays.Items.Insert( 0, "Select a Week Day" );

				this.txtNewDesc.Text = k_TempDescription;

				// A first load starts with no schedule resolved. It returns early, so the delete
				// and validator branches below only run on postbacks.
				m_CurrentScheduleId = -1;
				Session.Remove(k_SchedIdCacheKey);
				Session.Remove(k_SchedItemDsCacheKey);

				return;
			}
			else if ( Request.Form[k_szDelHiddenFieldName] == "1" )
			{
				Request.Form[k_szDelHiddenFieldName].Replace("1", "0");
				// The delete only runs while the page is in delete mode, that is, while cmdDelete
				// is disabled.
				if( cmdDelete.Enabled == false )
				{
					DeleteRecord();
				}
			}
			else if( facilityCustValidator.Enabled == false )
			{
				// DeleteRecord turns these three validators off. The disabled state is kept in
				// view state, so this branch turns them back on at the next postback that is not a
				// delete.
				facilityCustValidator.Enabled = true;
				dayCustValidator.Enabled = true;
				newDescReqValidator.Enabled = true;
			}
		}

		private void PopulateScheduledCarts()
		{
			// The disabled description dropdown means no schedule exists for this facility and
			// day, so there are no scheduled carts to load.
			if( this.cboFacilities.SelectedIndex == 0 || this.cboWeekDays.SelectedIndex == 0 ||
				this.cboDescription.Enabled == false )
			{
				return;
			}

			object curCacheObj = Session[k_SchedIdCacheKey];
			// A missing id means the session entry was removed or expired since the schedule was
			// picked.
			if( curCacheObj == null )
			{
				mbxMessageBox.Text = ResMgr.Instance.GetString("PageExpired");
				return;
			}
			// The id comes from the Session because the page object and its fields are rebuilt on
			// every request. PopulateScheduleId stores it there.
			m_CurrentScheduleId = (int)curCacheObj;

			this.lstScheduledCarts.Items.Clear();

			// Reset drops the old tables and schema, so this fill rebuilds the primary key through
			// AddWithKey. cmdRemoveCart_Click finds rows with Rows.Find on CT_ID and SH_ID, which
			// needs that key.
			this.m_SchedItemDataSet.Reset();
			this.m_SchedItemDataAdaptor.SelectCommand.Parameters["SH_ID"].Value = m_CurrentScheduleId;
			this.m_SchedItemDataAdaptor.MissingSchemaAction = System.Data.MissingSchemaAction.AddWithKey;
			// The session key constant also serves as the table name. Every
			// Tables[k_SchedItemDsCacheKey] lookup elsewhere depends on the table being filled
			// under this name.
			this.m_SchedItemDataAdaptor.Fill( m_SchedItemDataSet, k_SchedItemDsCacheKey );
			// The filled DataSet is cached so later add, remove and save postbacks edit these same
			// rows. The adapter can then write only what changed.
			this.Session[k_SchedItemDsCacheKey] = this.m_SchedItemDataSet;

			this.lstScheduledCarts.DataSource = this.m_SchedItemDataSet;
			this.lstScheduledCarts.DataTextField = "CT_ID";
			this.lstScheduledCarts.DataValueField = "CT_ID";
			this.lstScheduledCarts.DataBind();
		}

		/// <summary>
		/// PopulateDescription returns a value indicating whether the description dropdown list
		/// was populated.
		/// </summary>
		private bool PopulateDescription()
		{
			// The method returns false when the facility and day have no schedule. In that case it
			// leaves one "No schedules exist" item and an empty description box.
			int nRecCount = 0;
			this.cboDescription.Items.Clear();

			try
			{
				this.m_DbConnection.Open();

				this.m_DescriptionSelectCommand.Parameters["SH_DayOfWeek"].Value = this.cboWeekDays.SelectedIndex - 1;
				this.m_DescriptionSelectCommand.Parameters["HF_ID"].Value = this.cboFacilities.SelectedValue;

				this.m_DataReader = this.m_DescriptionSelectCommand.ExecuteReader();

				while( this.m_DataReader.Read() )
				{
					this.cboDescription.Items.Add( this.m_DataReader.GetString(0) );
					nRecCount++;
				}

				if( nRecCount == 0 )
				{
					this.cboDescription.Items.Add( "No schedules exist" );
					this.txtNewDesc.Text = "";
					return false;
				}
				
				// The first description is selected and copied into txtNewDesc, so an edit starts
				// from that schedule's current name.
				this.cboDescription.SelectedIndex = 0;
				this.txtNewDesc.Text = this.cboDescription.SelectedItem.Text;
				return true;
			}
			catch
			{
				throw;
			}
			finally
			{
				this.m_DbConnection.Close();
			}
		}

		private void PopulateScheduleId()
		{
			int nRecCount = 0;
			try
			{
				// A placeholder selection or a disabled description dropdown means there is no
				// schedule to resolve.
				if( this.cboFacilities.SelectedIndex == 0 || this.cboWeekDays.SelectedIndex == 0 ||
					this.cboDescription.Enabled == false )
				{
					return;
				}

				// The cached id is cleared before the lookup, so an error return leaves no stale
				// id in the Session.
				this.m_CurrentScheduleId = -1;
				this.Session.Remove(k_SchedIdCacheKey);

				this.m_SqlScheduleSelectCmd.Parameters["SH_DayOfWeek"].Value = this.cboWeekDays.SelectedIndex - 1;
				this.m_SqlScheduleSelectCmd.Parameters["HF_ID"].Value = this.cboFacilities.SelectedValue;
				this.m_SqlScheduleSelectCmd.Parameters["SH_Description"].Value = this.cboDescription.SelectedItem.Text;

				this.m_DbConnection.Open();
				this.m_DataReader = this.m_SqlScheduleSelectCmd.ExecuteReader();

				// The loop stops at a second row. If two schedules share a facility, day and
				// description, nRecCount reaches 2, an error is shown and no id is cached.
				// PopulateScheduledCarts then finds the Session entry missing and shows
				// PageExpired.
				while( this.m_DataReader.Read() == true )
				{
					this.m_CurrentScheduleId = this.m_DataReader.GetInt32(0);
					nRecCount ++;

					if( nRecCount > 1 )
					{
						break;
					}
				}

				if( nRecCount > 1 )
				{
					this.mbxMessageBox.Text = ResMgr.Instance.GetString("ErrDbInconsistantSchFrm");
					return;
				}
				// When no row matched, -1 is cached. Cart moves in edit mode then change only the
				// lists, not the DataSet.
				this.Session[k_SchedIdCacheKey] = this.m_CurrentScheduleId;
			}
			catch
			{
				throw;
			}
			finally
			{
				this.m_DbConnection.Close();
			}
		}

		private bool CreateNewSchedule()
		{
			int nRecCount = 0;
			try
			{
				// The check counts the schedules that already use this facility, weekday and
				// description. A count above zero blocks the insert.
				this.m_DescriptionSelectUniqueCmd.Parameters["HF_ID"].Value = this.cboFacilities.SelectedValue;
				this.m_DescriptionSelectUniqueCmd.Parameters["SH_DayOfWeek"].Value = this.cboWeekDays.SelectedIndex - 1;
				this.m_DescriptionSelectUniqueCmd.Parameters["SH_Description"].Value = this.txtNewDesc.Text;

				this.m_DbConnection.Open();

				this.m_DataReader = this.m_DescriptionSelectUniqueCmd.ExecuteReader();
				this.m_DataReader.Read();
				// A COUNT query always returns a single row, so reading once and taking column 0
				// is enough.
				nRecCount = this.m_DataReader.GetInt32(0);

				this.m_DbConnection.Close();

				if( nRecCount > 0 )
				{
					this.mbxMessageBox.Text = ResMgr.Instance.GetString("InvDescNotUniqueSchFrm");
					this.SetFocus ( this.txtNewDesc );
					return false;
				}

				// insert new schedule
				this.m_SqlScheduleInsertCmd.Parameters["HF_ID"].Value = this.cboFacilities.SelectedValue;
				this.m_SqlScheduleInsertCmd.Parameters["SH_DayOfWeek"].Value = this.cboWeekDays.SelectedIndex - 1;
				this.m_SqlScheduleInsertCmd.Parameters["SH_Description"].Value = this.txtNewDesc.Text;

				this.m_DbConnection.Open();
				nRecCount = this.m_SqlScheduleInsertCmd.ExecuteNonQuery();
				this.m_DbConnection.Close();
				// ExecuteNonQuery returns the number of affected rows. Anything other than exactly
				// 1 is treated as a failed insert.
				if( nRecCount != 1 )
				{
					this.mbxMessageBox.Text = ResMgr.Instance.GetString("FailCreateNewRecSchFrm");
					return false;
				}

				// figure out ID of new entry.
				nRecCount = 0;
				// The insert command returns no id, so the new row is found again by its facility,
				// day and description. The uniqueness check above means exactly one match is
				// expected.
				this.m_SqlScheduleSelectCmd.Parameters["HF_ID"].Value = this.cboFacilities.SelectedValue;
				this.m_SqlScheduleSelectCmd.Parameters["SH_DayOfWeek"].Value = this.cboWeekDays.SelectedIndex - 1;
				this.m_SqlScheduleSelectCmd.Parameters["SH_Description"].Value = this.txtNewDesc.Text;

				this.m_DbConnection.Open();
				this.m_DataReader = this.m_SqlScheduleSelectCmd.ExecuteReader();

				while( this.m_DataReader.Read() == true )
				{
					this.m_CurrentScheduleId = this.m_DataReader.GetInt32(0);
					nRecCount ++;

					if( nRecCount > 1 )
					{
						break;
					}
				}
				this.m_DbConnection.Close();

				if( nRecCount != 1 )
				{
					this.mbxMessageBox.Text = ResMgr.Instance.GetString("FailFindRecSchFrm");
					return false;
				}

				// FillSchema with Mapped builds an empty ScheduleItem table whose column 0 is
				// CT_ID and column 1 is SH_ID, in the select command's order. The indexed
				// assignments below depend on that order.
				this.m_SchedItemDataSet.Reset();
				this.m_SchedItemDataAdaptor.FillSchema( this.m_SchedItemDataSet, SchemaType.Mapped );
				// One Added row is created for each cart the user moved into the scheduled list,
				// all pointing at the new schedule id.
				for( int i = 0; i < this.lstScheduledCarts.Items.Count; i++ )
				{
					DataRow newRow = this.m_SchedItemDataSet.Tables[k_SchedItemDsCacheKey].NewRow();
					if( newRow != null )
					{
						newRow[1] = m_CurrentScheduleId;
						newRow[0] = this.lstScheduledCarts.Items[i].Value;
						this.m_SchedItemDataSet.Tables[k_SchedItemDsCacheKey].Rows.Add( newRow );
					}
				}
				// Update runs the insert command once for each Added row and returns how many rows
				// it wrote. Three carts in the list give 3; a result of 0 is reported as a
				// failure.
				nRecCount = this.m_SchedItemDataAdaptor.Update(this.m_SchedItemDataSet);

				if( nRecCount == 0 )
				{
					this.mbxMessageBox.Text = ResMgr.Instance.GetString("FailAddNewRecSchFrm");
					return false;
				}

				this.mbxMessageBox.Text = ResMgr.Instance.GetString("SuccAddNewRecSchFrm");
			}
			catch
			{
				throw;
			}
			finally
			{
				this.m_DbConnection.Close();
			}

			return true;
		}

		private bool UpdateSchedule()
		{
			try
			{
				// Both Session entries are set by PopulateScheduleId and PopulateScheduledCarts.
				// If either is missing, the page has outlived its cached state and the save stops.
				object curCacheObj = this.Session[k_SchedIdCacheKey];
				if( curCacheObj == null )
				{
					this.mbxMessageBox.Text = ResMgr.Instance.GetString("PageExpired");
					return false;
				}
				m_CurrentScheduleId = (int)curCacheObj;

				curCacheObj = this.Session[k_SchedItemDsCacheKey];
				if( curCacheObj == null )
				{
					this.mbxMessageBox.Text = ResMgr.Instance.GetString("PageExpired");
					return false;
				}
				m_SchedItemDataSet = (DataSet)curCacheObj;

				// String.Compare here is case-sensitive. The description is checked for uniqueness
				// and rewritten only when the text box differs from the selected description, for
				// example "Night" against "night".
				if( String.Compare(this.txtNewDesc.Text, this.cboDescription.SelectedItem.Text) != 0 )
				{
					this.m_DescriptionSelectUniqueCmd.Parameters["HF_ID"].Value = this.cboFacilities.SelectedValue;
					this.m_DescriptionSelectUniqueCmd.Parameters["SH_DayOfWeek"].Value = this.cboWeekDays.SelectedIndex - 1;
					this.m_DescriptionSelectUniqueCmd.Parameters["SH_Description"].Value = this.txtNewDesc.Text;

					this.m_DbConnection.Open();

					this.m_DataReader = this.m_DescriptionSelectUniqueCmd.ExecuteReader();
					this.m_DataReader.Read();
					int nRecCount = this.m_DataReader.GetInt32(0);

					this.m_DbConnection.Close();

					if( nRecCount > 0 )
					{
						this.mbxMessageBox.Text = ResMgr.Instance.GetString("InvDescUniqueSchFrm");
						this.SetFocus ( this.txtNewDesc );
						return false;
					}

					this.m_DescriptionUpdateCmd.Parameters["SH_Description"].Value = this.txtNewDesc.Text;
					// The rename targets the cached schedule id rather than a lookup by the old
					// description.
					this.m_DescriptionUpdateCmd.Parameters["SH_ID"].Value = this.m_CurrentScheduleId;

					this.m_DbConnection.Open();
					nRecCount = this.m_DescriptionUpdateCmd.ExecuteNonQuery();
					this.m_DbConnection.Close();
					if( nRecCount == 0 )
					{
						this.mbxMessageBox.Text = ResMgr.Instance.GetString("FailUpdSchDescSchFrm");
						return false;
					}
				}

				// The adapter sends a DELETE for each row marked Deleted and an INSERT for each
				// row Added while carts were moved in edit mode. Unchanged rows are skipped.
				this.m_SchedItemDataAdaptor.Update( this.m_SchedItemDataSet );
				this.mbxMessageBox.Text = ResMgr.Instance.GetString("SuccUpdRecSchFrm");
			}
			catch
			{
				throw;
			}
			finally
			{
				this.m_DbConnection.Close();
			}

			return true;
		}

		/// <summary>
		/// The method emits a script block that focuses the given control once the browser window
		/// has loaded.
		/// </summary>
		private void SetFocus ( System.Web.UI.Control control )
		{
			StringBuilder sb = new StringBuilder();

			// Write out the client-side JavaScript that does the actual focus call
			sb.Append("\r\n<script language='JavaScript'>\r\n");
			sb.Append("<!--\r\n");
			sb.Append("function SetFocus()\r\n");
			sb.Append("{\r\n");
			sb.Append("\tdocument.");

			// Look for the parent form
			Control focusControl = control.Parent;
			// The loop climbs the parent chain to the enclosing server form, whose client id is
			// used to address the form element. The control must sit inside an HtmlForm.
			while( !(focusControl is HtmlForm) )
			{
				focusControl = focusControl.Parent;
			}

			// Write out the ID and the control it's contained in.
			sb.Append(focusControl.ClientID);
			sb.Append("['");
			// Write out the ID of the control
			sb.Append(control.UniqueID);
			sb.Append("'].focus();\r\n");
			sb.Append("}\r\n");
			sb.Append("window.onload = SetFocus;\r\n");
			sb.Append("// -->\r\n");
			sb.Append("</script>");

			// Registering under the fixed key "SetFocus" means only the first call in a request
			// adds a script block.
			control.Page.RegisterClientScriptBlock("SetFocus", sb.ToString());
		}

		/// <summary>
		/// Both the facility and weekday dropdowns raise this handler. Its behaviour depends on the
		/// mode, and it does nothing further until both have a real selection.
		/// </summary>
		private void SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// change screen when in manage mode
			if( cmdEdit.Enabled == false )
			{
				if ((cboFacilities.SelectedIndex != 0) && (cboWeekDays.SelectedIndex != 0)) // base index contains text
				{
					if( PopulateDescription() == true )
					{
						// The description dropdown must be enabled before the calls below, because
						// PopulateScheduleId and PopulateScheduledCarts return early while it is
						// disabled.
						cboDescription.Enabled = true;
						txtNewDesc.Enabled = true;
						lstCarts.Enabled = true;
						lstScheduledCarts.Enabled = true;
						cmdAddCart.Enabled = true;
						cmdRemoveCart.Enabled = true;
						cmdSave.Enabled = true;

						// Order matters: PopulateScheduleId must cache the id before
						// PopulateScheduledCarts reads it back from the Session.
						PopulateUnscheduledCarts();
						PopulateScheduleId();
						PopulateScheduledCarts();
					}
					else
					{
						cboDescription.Enabled = false;
						txtNewDesc.Enabled = false;
						lstCarts.Enabled = false;
						lstScheduledCarts.Enabled = false;
						cmdAddCart.Enabled = false;
						cmdRemoveCart.Enabled = false;
						cmdSave.Enabled = false;

						lstCarts.Items.Clear();
						lstScheduledCarts.Items.Clear();
					}
				}
				else
				{
					cboDescription.Items.Clear();
					cboDescription.Enabled = false;
					txtNewDesc.Enabled = false;
					txtNewDesc.Text = "";
					lstCarts.Enabled = false;
					lstScheduledCarts.Enabled = false;
					cmdAddCart.Enabled = false;
					cmdRemoveCart.Enabled = false;
					cmdSave.Enabled = false;
					lstCarts.Items.Clear();
					lstScheduledCarts.Items.Clear();
				}
			}
			// remove cached data answers when in create mode
			else if( cmdAdd.Enabled == false )
			{
				if ((cboFacilities.SelectedIndex != 0) && (cboWeekDays.SelectedIndex != 0)) // base index contains text
				{
					// In add mode no existing schedule is loaded. The available carts are
					// refreshed and the new schedule's list and description start empty.
					PopulateUnscheduledCarts();
					this.txtNewDesc.Text = k_TempDescription;
					this.lstScheduledCarts.Items.Clear();
				}
				else
				{
					this.lstCarts.Items.Clear();
					this.txtNewDesc.Text = k_TempDescription;
					this.lstScheduledCarts.Items.Clear();
				}
			}
			// change screen when in delete mode
			else if( cmdDelete.Enabled == false )
			{
				if ((cboFacilities.SelectedIndex != 0) && (cboWeekDays.SelectedIndex != 0)) // base index contains text
				{
					if( PopulateDescription() == true )
					{
						cmdDeleteRecord.Enabled = true;
						cboDescription.Enabled = true;

						// Delete mode shows only the chosen schedule's carts. The unscheduled list
						// is hidden in this mode and is not loaded.
						PopulateScheduleId();
						PopulateScheduledCarts();
					}
					else
					{
						cmdDeleteRecord.Enabled = false;
						cboDescription.Enabled = false;
						lstScheduledCarts.Items.Clear();

						cboDescription.Items.Clear();
					}
				}
				else
				{
					cmdDeleteRecord.Enabled = false;
					cboDescription.Enabled = false;
					lstScheduledCarts.Items.Clear();
					cboDescription.Items.Clear();
				}
			}
		}

		private void cmdAddCart_Click(object sender, System.EventArgs e)
		{
			// SelectedIndex is -1 when nothing is selected. In that case only a hint is shown.
			if( this.lstCarts.SelectedIndex >= 0 )
			{
				// change screen when in manage mode
				if( cmdEdit.Enabled == false )
				{
					object curCacheObj = this.Session[k_SchedIdCacheKey];
					if( curCacheObj == null )
					{
						this.mbxMessageBox.Text = ResMgr.Instance.GetString("PageExpired");
						return;
					}
					m_CurrentScheduleId = (int)curCacheObj;

					curCacheObj = this.Session[k_SchedItemDsCacheKey];
					if( curCacheObj == null )
					{
						this.mbxMessageBox.Text = ResMgr.Instance.GetString("PageExpired");
						return;
					}
					m_SchedItemDataSet = (DataSet)curCacheObj;

					// The loop walks backwards because removing an item shifts later indexes. With
					// A, B and C where A and B are selected, a forward loop would move A, then
					// skip B as it slides into index 0.
					for( int i = this.lstCarts.Items.Count-1; i >= 0; i-- )
					{
						if( this.lstCarts.Items[i].Selected == true )
						{
							// An id of -1 means no schedule was resolved. The cart only moves
							// between the lists, and no row is staged for saving.
							if( this.m_CurrentScheduleId != -1 )
							{
								DataRow newRow = this.m_SchedItemDataSet.Tables[k_SchedItemDsCacheKey].NewRow();
								if( newRow != null )
								{
									newRow[1] = m_CurrentScheduleId;
									newRow[0] = this.lstCarts.Items[i].Value;
									this.m_SchedItemDataSet.Tables[k_SchedItemDsCacheKey].Rows.Add( newRow );
								}
							}

							// Inserting at Count appends the same ListItem, with its value, to the
							// scheduled list before it is removed from the available list.
							this.lstScheduledCarts.Items.Insert( this.lstScheduledCarts.Items.Count, this.lstCarts.Items[i] );
							this.lstCarts.Items.Remove( this.lstCarts.Items[i] );
						}
					}
				}
				// move selected carts when in create mode
				else if( cmdAdd.Enabled == false )
				{
					// Add mode keeps no DataSet. CreateNewSchedule later builds its rows straight
					// from the scheduled list.
					for( int i = this.lstCarts.Items.Count-1; i >= 0; i-- )
					{
                        if( this.lstCarts.Items[i].Selected == true )
						{
							this.lstScheduledCarts.Items.Insert( this.lstScheduledCarts.Items.Count, this.lstCarts.Items[i] );
							this.lstCarts.Items.Remove( this.lstCarts.Items[i] );
						}
					}
				}
			}
			else
			{
				this.mbxMessageBox.Text = ResMgr.Instance.GetString("InfAddToScheduleSchFrm");
			}
		}

		private void cmdRemoveCart_Click(object sender, System.EventArgs e)
		{
			DataRow rowToDelete = null;
			object[] primaryKeyValues = null;

			if( this.lstScheduledCarts.SelectedIndex >= 0 )
			{
				// change screen when in manage mode
				if( cmdEdit.Enabled == false )
				{
					object curCacheObj = this.Session[k_SchedIdCacheKey];
					if( curCacheObj == null )
					{
						this.mbxMessageBox.Text = ResMgr.Instance.GetString("PageExpired");
						return;
					}
					m_CurrentScheduleId = (int)curCacheObj;

					curCacheObj = this.Session[k_SchedItemDsCacheKey];
					if( curCacheObj == null )
					{
						this.mbxMessageBox.Text = ResMgr.Instance.GetString("PageExpired");
						return;
					}
					m_SchedItemDataSet = (DataSet)curCacheObj;

					for( int i = this.lstScheduledCarts.Items.Count-1; i >= 0; i-- )
					{
						if( this.lstScheduledCarts.Items[i].Selected == true )
						{
							if( this.m_CurrentScheduleId != -1 )
							{
								// The key values are given in the primary key's column order,
								// CT_ID then SH_ID, as loaded with AddWithKey in
								// PopulateScheduledCarts.
								primaryKeyValues = new object[2];
								primaryKeyValues[0]	= this.lstScheduledCarts.Items[i].Value;
								primaryKeyValues[1] = this.m_CurrentScheduleId;

								// Find returns null when the cart has no row in the cached table.
								// The cart is then only moved between the lists.
								rowToDelete = this.m_SchedItemDataSet.Tables[k_SchedItemDsCacheKey].Rows.Find(primaryKeyValues);

								if( rowToDelete != null )
								{
									// Delete on a row added in this session removes it outright.
									// On a row loaded from the database, it marks the row Deleted
									// so that UpdateSchedule issues a DELETE.
									rowToDelete.Delete();
								}
							}

							this.lstCarts.Items.Insert( this.lstCarts.Items.Count, this.lstScheduledCarts.Items[i] );
							this.lstScheduledCarts.Items.Remove( this.lstScheduledCarts.Items[i] );
						}
					}
				}
				// move selected carts back when in create mode
				else if( cmdAdd.Enabled == false )
				{
					for( int i = this.lstScheduledCarts.Items.Count-1; i >= 0; i-- )
					{
						if( this.lstScheduledCarts.Items[i].Selected == true )
						{
							this.lstCarts.Items.Insert( this.lstCarts.Items.Count, this.lstScheduledCarts.Items[i] );
							this.lstScheduledCarts.Items.Remove( this.lstScheduledCarts.Items[i] );
						}
					}
				}
			}
			else
			{
				this.mbxMessageBox.Text = ResMgr.Instance.GetString("InfRmvFromScheduleSchFrm");
			}
		}

		private void cmdSave_Click(object sender, System.EventArgs e)
		{
			bool bSuccess = true;
			int nIndex = 0;

			// If any enabled validator failed, nothing is written.
			if( !this.Page.IsValid )
			{
				return;
			}

			// if in manage mode then update record
			if( cmdEdit.Enabled == false )
			{
				bSuccess = this.UpdateSchedule();
			}
			// if in create mode then create new record
			else if ( cmdAdd.Enabled == false )
			{
				bSuccess = this.CreateNewSchedule();
			}

			// if operation was successful repopulate screen
			if( bSuccess == true )
			{
				this.m_CartDataSet.Clear();
				// After a successful add, the form is cleared for the next new schedule, while the
				// facility and weekday stay selected.
				if( cmdAdd.Enabled == false )
				{
					this.txtNewDesc.Text = k_TempDescription;
					this.lstScheduledCarts.Items.Clear();
					m_SchedItemDataSet.Clear();
				}

				// repopulate schedule description box
				if( cmdEdit.Enabled == false )
				{
					// PopulateDescription overwrites txtNewDesc with the first description, so the
					// saved name is captured first to reselect it afterwards.
					string szDescription = this.txtNewDesc.Text;
					PopulateDescription();
					// The database query returns descriptions in no fixed order, so the saved
					// description is found by its text.
					nIndex = this.cboDescription.Items.IndexOf( this.cboDescription.Items.FindByText( szDescription ) );
					this.cboDescription.SelectedIndex = nIndex;
					this.txtNewDesc.Text = this.cboDescription.SelectedItem.Text;
				}
			}
		}

		private void DeleteRecord()
		{
			try
			{
				object curCacheObj = this.Session[k_SchedIdCacheKey];
				if( curCacheObj == null )
				{
					this.mbxMessageBox.Text = ResMgr.Instance.GetString("PageExpired");
					return;
				}
				m_CurrentScheduleId = (int)curCacheObj;

				// Only the Schedule row with the cached id is deleted here; this command does not
				// address ScheduleItem.
				this.m_SqlScheduleDeleteCmd.Parameters["SH_ID"].Value = this.m_CurrentScheduleId;

				this.m_DbConnection.Open();
				this.m_SqlScheduleDeleteCmd.ExecuteNonQuery();
				this.m_DbConnection.Close();

				this.mbxMessageBox.Text = ResMgr.Instance.GetString("SuccDelRecSchFrm");

				// The list is reloaded for the same facility and day. The next remaining schedule
				// is shown, or the delete controls are disabled if none is left.
				if( PopulateDescription() == true )
				{
					this.cboDescription.Enabled = true;
					this.cmdDeleteRecord.Enabled = true;

					PopulateScheduleId();
					PopulateScheduledCarts();
				}
				else
				{
					this.cboDescription.Enabled = false;
					this.cmdDeleteRecord.Enabled = false;
					this.lstScheduledCarts.Items.Clear();
				}

				// Validation for this request is switched off. Page_Load's last branch turns these
				// validators back on later.
				this.facilityCustValidator.Enabled = false;
				this.dayCustValidator.Enabled = false;
				this.newDescReqValidator.Enabled = false;
			}
			catch
			{
				throw;
			}
			finally
			{
				this.m_DbConnection.Close();
			}
		}

		/// <summary>
		/// This handler is shared by cmdAdd, cmdEdit, cmdDelete and cmdCancel. For cmdCancel, no
		/// mode button matches below, so the current mode stays and only its layout is reapplied.
		/// </summary>
		private void ResetForm(object sender, System.EventArgs e)
		{
			Button ourButton = (Button)sender;

			// remove cached data
			this.Session.Remove(k_SchedItemDsCacheKey);
			this.Session.Remove(k_SchedIdCacheKey);

			this.lstCarts.Items.Clear();
			this.lstScheduledCarts.Items.Clear();
			this.m_CartDataSet.Clear();
			this.m_SchedItemDataSet.Clear();

			this.cboDescription.Items.Clear();
			this.cboDescription.Enabled = false;
			// Both dropdowns return to their placeholders, so the user must choose a facility and
			// day again.
			this.cboFacilities.SelectedIndex = 0;
			this.cboWeekDays.SelectedIndex = 0;
			this.txtNewDesc.Text = k_TempDescription;

			//change menu selection
			if( this.cmdAdd.UniqueID == ourButton.UniqueID )
			{
				this.cmdAdd.Enabled = false;
				this.cmdEdit.Enabled = true;
				this.cmdDelete.Enabled = true;
				lblMode.Text = k_szAddForm;
			}
			else if( this.cmdEdit.UniqueID == ourButton.UniqueID )
			{
				this.cmdAdd.Enabled = true;
				this.cmdEdit.Enabled = false;
				this.cmdDelete.Enabled = true;

				lblMode.Text = k_szEditForm;
			}
			else if( this.cmdDelete.UniqueID == ourButton.UniqueID )
			{
				this.cmdAdd.Enabled = true;
				this.cmdEdit.Enabled = true;
				this.cmdDelete.Enabled = false;
				lblMode.Text = k_szDeleteForm;
			}

			// The layout is applied from whichever mode button is now disabled.
			if( this.cmdAdd.Enabled == false )
			{
				this.lblDescription.Visible = false;
                this.cboDescription.Visible = false;
				this.lblAdd.Visible = true;
				this.lblRemove.Visible = true;
				this.lblCarts.Visible = true;
				this.lstCarts.Visible = true;
				this.lstCarts.Enabled = true;
				this.lstScheduledCarts.Enabled = true;
				this.lblNewDescription.Visible = true;
				this.txtNewDesc.Visible = true;
				this.txtNewDesc.Enabled = true;
				this.cmdAddCart.Visible = true;
				this.cmdRemoveCart.Visible = true;
				this.cmdAddCart.Enabled = true;
				this.cmdRemoveCart.Enabled = true;
				this.cmdSave.Visible = true;
				this.cmdSave.Enabled = true;
				this.cmdDeleteRecord.Visible = false;
				this.schedCartListValidator.Enabled = true;
			}
			else if( this.cmdEdit.Enabled == false )
			{
				this.lblDescription.Visible = true;
				this.lblAdd.Visible = true;
				this.lblRemove.Visible = true;
				this.lblCarts.Visible = true;
				this.lblNewDescription.Visible = true;
				
				this.lstCarts.Visible = true;
				// Edit mode starts with its inputs disabled. SelectedIndexChanged enables them
				// once a facility and day with at least one schedule are chosen.
				this.lstCarts.Enabled = false;
				this.lstScheduledCarts.Enabled = false;

				this.txtNewDesc.Visible = true;
				this.txtNewDesc.Text = "";
				this.txtNewDesc.Enabled = false;

				this.cmdAddCart.Visible = true;
				this.cmdRemoveCart.Visible = true;
				this.cmdAddCart.Enabled = false;
				this.cmdRemoveCart.Enabled = false;
				this.cmdSave.Visible = true;
				this.cmdSave.Enabled = false;
				this.cmdDeleteRecord.Visible = false;
				this.cboDescription.Enabled = false;
				this.cboDescription.Visible = true;
				this.schedCartListValidator.Enabled = true;
			}
			else if( this.cmdDelete.Enabled == false )
			{
				this.lblDescription.Visible = true;
                this.cboDescription.Visible = true;
				this.lblAdd.Visible = false;
				this.lblRemove.Visible = false;
				this.lblCarts.Visible = false;
				this.lstCarts.Visible = false;
				this.lstScheduledCarts.Enabled = true;
				this.lblNewDescription.Visible = false;
				this.txtNewDesc.Visible = false;
				this.cmdAddCart.Visible = false;
				this.cmdRemoveCart.Visible = false;
				this.cmdSave.Visible = false;
				this.cmdDeleteRecord.Visible = true;
				// The delete button stays disabled until SelectedIndexChanged or DeleteRecord
				// finds a schedule to delete.
				this.cmdDeleteRecord.Enabled = false;
				this.schedCartListValidator.Enabled = false;
			}
		}

		private void cmdMngCart_Click(object sender, System.EventArgs e)
		{
			Response.Redirect("ManageCartsForm.aspx");
		}

		private void cmdMngFacility_Click(object sender, System.EventArgs e)
		{
            Response.Redirect("ManageFacilitiesForm.aspx");
		}

		private void cmdDone_Click(object sender, System.EventArgs e)
		{
			Response.Redirect( "Mainform.aspx" );
		}

		private void cmdHelp_Click(object sender, System.EventArgs e)
		{
			Response.Redirect( "HelpForm.aspx" );
		}

		private void cboDescription_SelectedIndexChanged(object sender, System.EventArgs e)
		{

			// The chosen description is copied to the text box so it can be renamed. The lists and
			// cached id are then reloaded for that schedule, with the id resolved before the
			// scheduled carts that read it.
			txtNewDesc.Text = cboDescription.SelectedItem.Text;

			PopulateUnscheduledCarts();
			PopulateScheduleId();
			PopulateScheduledCarts();

		}

		private void facilityCustValidator_ServerValidate(object source, System.Web.UI.WebControls.ServerValidateEventArgs args)
		{
			// check to see if a facility was selected
			if ( this.cboFacilities.SelectedIndex > 0 )
			{
				args.IsValid = true;
			}
			else
			{
				args.IsValid = false;
			}
		}

		private void dayCustValidator_ServerValidate(object source, System.Web.UI.WebControls.ServerValidateEventArgs args)
		{
			// check to see if a weekday was selected
			if ( this.cboWeekDays.SelectedIndex > 0 )
			{
				args.IsValid = true;
			}
			else
			{
				args.IsValid = false;
			}		
		}

		private void scheduledCartsCustValidator_ServerValidate(object source, System.Web.UI.WebControls.ServerValidateEventArgs args)
		{
			// check to see if any carts are scheduled
			if ( this.lstScheduledCarts.Items.Count > 0 )
			{
				args.IsValid = true;
			}
			else
			{
				args.IsValid = false;
			}
		}

		private void newDescCustValidator_ServerValidate(object source, System.Web.UI.WebControls.ServerValidateEventArgs args)
		{
			// check the description format and that it is not the placeholder text
			Regex checkString = new Regex( "^[a-zA-Z0-9 ]+$", RegexOptions.IgnoreCase);
			// The text box is trimmed in place, so the saved description has no outer spaces. For
			// example, " Night Shift " becomes "Night Shift" and passes, while "Night-Shift"
			// fails, and an empty string fails because the pattern needs at least one character.
			this.txtNewDesc.Text = this.txtNewDesc.Text.Trim();
			if( checkString.IsMatch ( this.txtNewDesc.Text ) == false )
			{
				args.IsValid = false;
				this.newDescCustValidator.Text = ResMgr.Instance.GetString("InvDescFormatSchFrm");
			}

			else if( this.txtNewDesc.Text == k_TempDescription )
			{
				args.IsValid = false;
				this.newDescCustValidator.Text = ResMgr.Instance.GetString("InvNewDescSchFrm");
			}
			else
			{
				args.IsValid = true;
			}			
		}
		
		private void cmdDeleteRecord_Click(object sender, System.EventArgs e)
		{
			// This only shows the question. The deletion itself runs from Page_Load on a later
			// postback whose hidden field holds "1".
			mbxConfirmDeleteBox.Text = "Are you sure you want to delete this schedule?";					
		}

		private void cmdMngStockLists_Click(object sender, System.EventArgs e)
		{
			Response.Redirect("ManageCartsForm.aspx");
		}
	}
}
