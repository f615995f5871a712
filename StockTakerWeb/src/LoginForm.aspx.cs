/*
 * Checks a user name and password against the Users table and, when they match exactly one role,
 * issues a forms authentication ticket carrying that role and sends the user on. The wanted login
 * type arrives as the LoginTypeKey query value. Page_Load stores it in view state, and
 * cmdLogin_Click reads it back to choose between the inventory, facility, schedule and user
 * management pages. MainForm sets that key and a placeholder ticket before redirecting here, which
 * is why Page_Load sends requests with no principal back to the main page.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Configuration;
using System.ComponentModel;
using System.Web;
using System.Web.Security;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using StockTaker;

namespace StockTaker
{

    /// <summary>
    /// This page allows the user to login and then redirects the user to other pages, based on the user's role.
    /// </summary>
    public class LoginForm : System.Web.UI.Page
    {
        /// <summary>
        /// Must match the key text MainForm writes into the LoginForm query string.
        /// </summary>
        private const string k_szLoginKey = "LoginTypeKey"; //Key for retrieving login type from querystring

        protected System.Web.UI.WebControls.Button cmdLogin;
        protected System.Data.OleDb.OleDbCommand m_UserSelect;

        protected System.Web.UI.WebControls.Image imgPageHeader;
        protected System.Data.OleDb.OleDbConnection m_DbConnection;
        protected System.Web.UI.WebControls.Label lblUserName;
        protected System.Web.UI.WebControls.Label lblPassword;
        protected System.Web.UI.WebControls.Label lblFailedLogin;
        protected System.Web.UI.WebControls.TextBox txtUserName;
        protected System.Web.UI.WebControls.TextBox txtPassword;
        protected System.Web.UI.WebControls.RequiredFieldValidator m_PasswordReqValidator;
        protected System.Web.UI.WebControls.RequiredFieldValidator m_UserNameReqValidator;
        protected System.Web.UI.WebControls.Button cmdCancel;
        protected System.Web.UI.WebControls.Label lblLogin;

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
            this.m_UserSelect = new System.Data.OleDb.OleDbCommand();
            this.m_DbConnection = new System.Data.OleDb.OleDbConnection();
            this.cmdLogin.Click += new System.EventHandler(this.cmdLogin_Click);
            this.cmdCancel.Click += new System.EventHandler(this.cmdCancel_Click);
            this.m_UserSelect.CommandText = "SELECT Users.UR_UserName, Users.UR_Password, UserRoles.RL_Role " +
                "FROM (UserRoles INNER JOIN (Users INNER JOIN RoleAssignment " +
                "ON Users.UR_ID = RoleAssignment.RA_UR_ID) ON UserRoles.RL_Role = RoleAssignment.RA_RL_Role) " +
                "WHERE (StrComp(Users.UR_Password, ?, 0) = 0) AND (Users.UR_UserName = ?)";
            this.m_UserSelect.Connection = this.m_DbConnection;
            this.m_UserSelect.Parameters.Add(new System.Data.OleDb.OleDbParameter("UR_Password", System.Data.OleDb.OleDbType.Variant));
            this.m_UserSelect.Parameters.Add(new System.Data.OleDb.OleDbParameter("UR_UserName", System.Data.OleDb.OleDbType.VarWChar, 20, "UR_UserName"));
            this.m_DbConnection.ConnectionString = ConfigurationSettings.AppSettings["DbConnectionString"];
            this.Load += new System.EventHandler(this.Page_Load);
        }
        #endregion

        /// <summary>
        /// Runs on every request, including the postback from the login button, so the stored login
        /// type is refreshed from the query string before cmdLogin_Click reads it.
        /// </summary>
        private void Page_Load(object sender, System.EventArgs e)
        {
            System.Security.Principal.GenericPrincipal User = this.User as System.Security.Principal.GenericPrincipal;

			//Disallow forms with no role verification
            if (User != null)
            {
                // A principal with none of the three roles, such as the NotInUse placeholder that
                // MainForm issues, is signed out here, but the page still renders so the user can
                // log in.
                if (!User.IsInRole("Manager") && !User.IsInRole("User") && !User.IsInRole("Administrator"))
                {
                    FormsAuthentication.SignOut();
                }
            }
            else
            {
                //Redirect user to main page if the user has no role
                Response.Redirect("MainForm.aspx");
            }
			
			m_DbConnection.ConnectionString = ConfigurationSettings.AppSettings["DbConnectionString"];

            //Store original Caller (Manage Facilities or Manage Schedule)
            this.ViewState[k_szLoginKey] = Request.QueryString[k_szLoginKey];

        }

        /// <summary>
        /// Issues a ticket only when exactly one role row matches. The finally block clears the
        /// stored login type and closes the connection on every exit, including the early returns
        /// and the redirects.
        /// </summary>
        private void cmdLogin_Click(object sender, System.EventArgs e)
        {
            int iRoleCount = 0;

            string szCurrRole = string.Empty;

            OleDbDataReader objUserRoleReader = null;

            try
            {
                //Set parameters
                m_UserSelect.Parameters["UR_UserName"].Value = txtUserName.Text;
                // OLE DB fills parameters by position: the password parameter was added first and
                // fills the placeholder inside StrComp, and the user name fills the second.
                // StrComp with mode 0 compares the password in binary, so letter case must match.
                m_UserSelect.Parameters["UR_Password"].Value = txtPassword.Text;

                //Open connection
                m_DbConnection.Open();
                // Each row returned is one role assignment of the matched user, produced by
                // joining Users through RoleAssignment to UserRoles.
                objUserRoleReader = m_UserSelect.ExecuteReader();

                //Retrieve login user roles, ensuring only one role is found
                while (objUserRoleReader.Read())
                {
                    // The loop keeps the last role seen and counts the rows; two assignments, for
                    // example, give a count of 2.
                    szCurrRole = (string)objUserRoleReader["RL_Role"];
                    ++iRoleCount;
                }

                // No row means the name, the password or both did not match, and no ticket is
                // issued.
                if (iRoleCount == 0)
                {
                    //No user Name was found: presumably error in password
                    lblFailedLogin.Text = ResMgr.Instance.GetString("InvCredentialsLgnFrm");
                    lblFailedLogin.Visible = true;

                    szCurrRole = string.Empty;

                    return;
                }

                // More than one role row gets its own message, and no ticket is issued rather than
                // picking one of the roles.
                if (iRoleCount != 1)
                {
                    lblFailedLogin.Text = ResMgr.Instance.GetString("FailDbCorruptLgnFrm");
                    lblFailedLogin.Visible = true;

                    szCurrRole = string.Empty;

                    return;
                }

				// Clear existing login, if any
				FormsAuthentication.SignOut();

				//Encrypt a new login cookie
				string szAuthTicket = FormsAuthentication.Encrypt(new FormsAuthenticationTicket(1,
                                                                    txtUserName.Text,
                                                                    System.DateTime.Now,
                                                                    System.DateTime.Now.AddMinutes(200),
                                                                    false,
                                                                    szCurrRole));
				// Add the cookie
				HttpCookie objCookieGlobAuth = new HttpCookie(FormsAuthentication.FormsCookieName, szAuthTicket);
				// The ticket holds the user name, with the single role in UserData, which
				// Application_AuthenticateRequest turns into the principal's role on later
				// requests. It lasts 200 minutes and is not persistent.
				Response.Cookies.Add(objCookieGlobAuth);

                //Switch on originating form
                if (!string.IsNullOrEmpty (Request.QueryString["Inventory"]))
                {
                    // The Inventory and Facility flags apply only when the stored login type is
                    // Administrator and the role is Administrator or Manager. In any other case
                    // control falls through to the general login-type checks below.
                    if ((string)this.ViewState[k_szLoginKey] == UserType.Administrator.ToString())
                    {
                        if (szCurrRole == UserType.Administrator.ToString() || szCurrRole == UserType.Manager.ToString())
                        {
                            Response.Redirect("ManageInventoryLocationsForm.aspx");
                            //Redirect returns control to calling control.
                            return;
                        }
                    }
                }

                // Checked after Inventory, so a query string carrying both flags goes to inventory
                // management.
                if (!string.IsNullOrEmpty(Request.QueryString["Facility"]))
                {
                    if ((string)this.ViewState[k_szLoginKey] == UserType.Administrator.ToString())
                    {
                        if (szCurrRole == UserType.Administrator.ToString() || szCurrRole == UserType.Manager.ToString())
                        {
                            Response.Redirect("ManageFacilitiesForm.aspx");
                            //Redirect returns control to calling control.
                            return;
                        }
                    }
                }

                // The login type is compared without regard to case, the role with case. A Manager
                // login type admits only the Manager role; an Administrator logging in here gets
                // the authorisation message, even though the new ticket cookie has already been
                // added.
                if (string.Compare((string)this.ViewState[k_szLoginKey], UserType.Manager.ToString(), true) == 0)
                {
                    if (string.Compare(szCurrRole, UserType.Manager.ToString()) == 0)
                    {
                        Response.Redirect("ManageUsersForm.aspx");
                    }
                    else
                    {
                        //Display fail message
                        lblFailedLogin.Text = ResMgr.Instance.GetString("FailAuthorisationLgnFrm");
                        lblFailedLogin.Visible = true;
                        return;
                    }
                }
                else if (string.Compare((string)this.ViewState[k_szLoginKey], UserType.Administrator.ToString(), true) == 0)
                {
                    // An Administrator login type admits both the Manager and Administrator roles
                    // to the schedule page.
                    if (string.Compare(szCurrRole, UserType.Manager.ToString()) == 0
                        || string.Compare(szCurrRole, UserType.Administrator.ToString()) == 0)
                    {
                        Response.Redirect("ManageScheduleForm.aspx");
                    }
                    else
                    {
                        //Display fail message
                        lblFailedLogin.Text = ResMgr.Instance.GetString("FailAuthorisationLgnFrm");
                        lblFailedLogin.Visible = true;
                        return;
                    }
                }
                else
                {
                    // Any other or missing login type, such as a visit without the key, goes back
                    // to the main page.
                    Response.Redirect("MainForm.aspx");
                }

            
            }
            catch (Exception ex)
            {
                // Errors go on to Application_Error in Global, which logs them and transfers to
                // ErrorForm.
                throw (ex);
            }
            finally
            {
                this.ViewState[k_szLoginKey] = string.Empty;
                m_DbConnection.Close();
            }
        }

        /// <summary>
        /// Signing out drops whatever ticket is present, including the NotInUse placeholder that
        /// MainForm issued.
        /// </summary>
        private void cmdCancel_Click(object sender, System.EventArgs e)
        {
			//Return to main page and clear forms authentication files
            FormsAuthentication.SignOut();
            Response.Redirect("MainForm.aspx");
        }

    }
}
