using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

namespace StockTaker
{
	public class HelpReceiverForm : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.HyperLink hlkExit;
		protected System.Web.UI.WebControls.HyperLink hlkView;
		protected System.Web.UI.WebControls.HyperLink hlkUsers;
		protected System.Web.UI.WebControls.Image imgPageHeader;
		protected System.Web.UI.WebControls.Label lblUsers;
		protected System.Web.UI.WebControls.HyperLink hlkViewTop;
		protected System.Web.UI.WebControls.Label Label1;
		protected System.Web.UI.WebControls.HyperLink HyperLink2;
		protected System.Web.UI.WebControls.Label lblTitle;

        #region Web Form Designer generated code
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
            this.Load += new System.EventHandler(this.Page_Load);

        }
        #endregion
		
		 private void Page_Load(object sender, System.EventArgs e)
		{
			//Check if the user is in Receiver Role
            System.Security.Principal.GenericPrincipal User = this.User as System.Security.Principal.GenericPrincipal;

            // Only a GenericPrincipal is checked here. Any role other than Receiver is signed out
            // and sent to MainForm.
            if (User != null)
            {
                // This string must match the role MainForm writes into Receiver tickets, with
                // exact case.
                if (!User.IsInRole(UserType.Receiver.ToString()))
                {
                    FormsAuthentication.SignOut();
                    Response.Redirect("MainForm.aspx");
                }
            }
				
			// Fill controls on initial load 
			if(!this.Page.IsPostBack && Request.UrlReferrer != null)
			{
				// The Exit link returns to the referring page only on first load and only when a
				// Referer header was sent.
				string szOriginalCaller = Request.UrlReferrer.ToString();
				hlkExit.NavigateUrl = szOriginalCaller;
			}
            
           
		}

	}
}
