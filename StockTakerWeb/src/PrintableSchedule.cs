#region Using Directives

using System;
using System.ComponentModel;
using System.Data;
using System.Data.OleDb;
using System.Web;
using System.Web.Security;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Security.Principal;
using System.Text; 
#endregion

namespace StockTaker
{
    /// <summary>
    /// Printable view of a schedule whose data is read from session values stored by another page.
    /// </summary>
    public class PrintableSchedule : System.Web.UI.Page
    {
        #region Data Members

        protected System.Web.UI.WebControls.Label lblDataTitle;
		protected System.Web.UI.WebControls.Label lblGenerationDate;
		protected System.Web.UI.WebControls.Label lblFacilityTitle;
		protected System.Web.UI.WebControls.Label lblFacility;
		protected System.Web.UI.WebControls.Label lblWeekDayTitle;
		protected System.Web.UI.WebControls.Label lblWeekDay;
		protected System.Web.UI.WebControls.Label lblDescTitle;
		protected System.Web.UI.WebControls.Label lblDescription;
		protected System.Web.UI.WebControls.Label lblInvMnems;
		protected System.Web.UI.WebControls.Panel pnlInvMnems;
		protected System.Web.UI.WebControls.Button cmdClose;
		protected System.Web.UI.WebControls.Label mbxMessageBox;
		protected System.Web.UI.WebControls.Label lblTitle;   

        #endregion Data Members 
      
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
            this.cmdClose.Click += new System.EventHandler(this.cmdClose_Click);
            this.Load += new System.EventHandler(this.Page_Load);
        }

		private void Page_Load(object sender, System.EventArgs e)
		{
            //clear message box
            mbxMessageBox.Text = "";

            //local variables
            string [] strInvMnems = null;
            string strDescription= "";
            string strWeekDay = "";
            string strFacility = "";
       
			//Check to see if user is manager, user or administrator
            IPrincipal principal = HttpContext.Current.User;            
            // Any of the three roles may view the schedule. Response.Redirect ends the response
            // for anyone else.
            if (principal == null || (!principal.IsInRole("Manager") && !principal.IsInRole("User") && !principal.IsInRole("Administrator")))
            {
                //Logout and redirect to Main Page
                FormsAuthentication.SignOut();
                Response.Redirect("MainForm.aspx");
            }

			// Labels are built only on the first request. A postback from Close does not rebuild
			// them.
			if(this.Page.IsPostBack == false)
			{
                //Record the referral page URL so that on Close command it can redirect to original page
                //one of MainForm or SchVwrForm (a page of this site only)
                if(Request.UrlReferrer != null && Request.UrlReferrer.Host == Request.Url.Host)
                    this.Session["ReferringPage"] = Request.UrlReferrer.ToString();
                
                //Retrieve schedule cached data and populate labels
                strInvMnems = (string[])this.Session["InventoryMnems"];
                // Each session value is required. An empty array is accepted and yields no labels,
                // but a null or empty string shows PageExpired.
                if(strInvMnems == null)
                {
                    mbxMessageBox.Text = ResMgr.Instance.GetString("PageExpired");
                    return;
                }
                strDescription =(string) this.Session["Description"];
                if(string.IsNullOrEmpty(strDescription))
                {
                    mbxMessageBox.Text = ResMgr.Instance.GetString("PageExpired");
                    return;
                }
                strWeekDay =(string) this.Session["WeekDay"];
                if(string.IsNullOrEmpty(strWeekDay))
                {
                    mbxMessageBox.Text = ResMgr.Instance.GetString("PageExpired");
                    return;
                }
                strFacility =(string) this.Session["HealthFacility"];
                if(string.IsNullOrEmpty(strFacility))
                {
                    mbxMessageBox.Text = ResMgr.Instance.GetString("PageExpired");
                    return;
                }

                // Controls[i] assumes pnlInvMnems starts with no children, so the i-th child is
                // the label just added. A Label writes Text without encoding, so "<br>" breaks the
                // line.
                for(int i = 0; i < strInvMnems.Length; i++)
                {
                    //Add a Label to the panel dynamically                   
                    this.pnlInvMnems.Controls.Add(new Label());           
                    //Add the inv Mnemonic next to the comboboxes                 
                    ((Label)(this.pnlInvMnems.Controls[i])).Text = strInvMnems[i] + "<br>";
                }                 
                
                //Add data title
				lblDescription.Text = strDescription;

                //Add facility title
                lblFacility.Text = strFacility;

                //Add week day
                lblWeekDay.Text = strWeekDay;

                //Add current date
                lblGenerationDate.Text = DateTime.Today.ToString("dd/MM/yyyy");
			}
		}

       	private void cmdClose_Click(object sender, System.EventArgs e)
		{
            //Return to referring page - Admin or Manager
            string strReferringPage = (string)this.Session["ReferringPage"];
            // Falls back to MainForm when no same-host referrer was stored on the first load.
            if(!string.IsNullOrEmpty(strReferringPage))
            {
     			Response.Redirect(strReferringPage);
				return;
            }

            //Else if required role is not in the URL or user has multiple roles
			Response.Redirect("MainForm.aspx");
		}
    }
}
