using System;
using System.ComponentModel;
using System.Web.Security;

namespace StockTaker
{
	public class ErrorForm : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.Label lblErrorIntro;
		protected System.Web.UI.WebControls.Label lblError;
		protected System.Web.UI.WebControls.Button cmdOk;
		protected System.Web.UI.WebControls.Label lblTitle;

		// Show the current error and flag the session as forcibly logged out
		private void Page_Load(object sender, System.EventArgs e)
		{
			if(!this.Page.IsPostBack)
			{
				// This expects Session["CurrentError"] to have been set by Global's error handler
				// or Session_Start before the transfer or redirect here.
				lblError.Text = Session["CurrentError"].ToString();
				// Clearing the message after display keeps a later visit from showing a stale
				// error.
				Session["CurrentError"] = "";
                // MainForm sets this flag back to false on its next load.
                Session["ForcedLogout"] = true;
			}
		}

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
			this.cmdOk.Click += new System.EventHandler(this.cmdOk_Click);
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion

		// Logout the user if he is logged in, and redirect to main page
		private void cmdOk_Click(object sender, System.EventArgs e)
		{
            // Sign-out runs only for authenticated requests. The redirect always follows.
            if (Request.IsAuthenticated)
                FormsAuthentication.SignOut();
            Response.Redirect("MainForm.aspx");
		}
		
	}
}
