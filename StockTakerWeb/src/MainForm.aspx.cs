/*
 * Start page that sends the visitor to receiver, schedule-viewing or management areas. The
 * receiver and schedule-viewing buttons put a ticket for a placeholder user with a fixed Receiver
 * or User role into the response cookie and redirect straight to the target page. The management
 * buttons issue a ticket with the NotInUse role and redirect to LoginForm, passing the wanted
 * login type under LoginTypeKey so that LoginForm can pick the destination after a real login.
 * Page_Load clears the ForcedLogout flag that ErrorForm sets.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Data.OleDb;
using System.Text;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

namespace StockTaker
{
    /// <summary>
    /// This form is the main application start and redirects to the appropriate page based on the selection of the user.
    /// </summary>
    public class MainForm : System.Web.UI.Page
    {
        /// <summary> Default username for tagging of employees that have no login accounts</summary>
        private const string k_DefaultUserName = "DefaultUser";

        /// <summary> Default password for tagging of employees that have no login accounts</summary>
        private const string k_DefaultPassword = "defaultPassword";

        /// <summary> Default role for tagging of employees that have no login accounts</summary>
        private const string k_DefaultRole = "User";

        /// <summary>
        /// Must match the key LoginForm reads from its query string and keeps in view state; the
        /// value written under it is a UserType name.
        /// </summary>
        private const string k_szLoginKey = "LoginTypeKey"; //Key for retrieving login type from querystring

        protected System.Data.OleDb.OleDbCommand m_UserSelect;

        protected System.Web.UI.WebControls.Image imgPageHeader;
        protected System.Web.UI.WebControls.Label lblVersion;
        protected System.Data.OleDb.OleDbConnection m_DbConnection;
        protected System.Web.UI.WebControls.Label lblStockReceiver;
        protected System.Web.UI.WebControls.Label lblStockTaker;
        protected System.Web.UI.WebControls.Panel pnlStockReceiver;
        protected System.Web.UI.WebControls.Panel pnlStockTaker;
        protected System.Web.UI.WebControls.ImageButton cmdDelDetails;
        protected System.Web.UI.WebControls.Label lblDeliveryDetails;
        protected System.Web.UI.WebControls.Label lblDelPersonnel;
        protected System.Web.UI.WebControls.ImageButton cmdDelivPersonnel;
        protected System.Web.UI.WebControls.Label lblViewSchedule;
        protected System.Web.UI.WebControls.ImageButton cmdViewSchedule;
        protected System.Web.UI.WebControls.Label lblManageSchedule;
        protected System.Web.UI.WebControls.Label lblManageSchedUsers;
        protected System.Web.UI.WebControls.ImageButton cmdManageScheds;
        protected System.Web.UI.WebControls.Label lblTitle;
        protected System.Web.UI.WebControls.ImageButton cmdManageSchedUsers;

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
            this.cmdDelDetails.Click += new System.Web.UI.ImageClickEventHandler(this.cmdDelDetails_Click);
            this.cmdDelivPersonnel.Click += new System.Web.UI.ImageClickEventHandler(this.cmdDelivPersonnel_Click);
            this.cmdViewSchedule.Click += new System.Web.UI.ImageClickEventHandler(this.cmdViewSchedule_Click);
            this.cmdManageScheds.Click += new System.Web.UI.ImageClickEventHandler(this.cmdManageScheds_Click);
            this.cmdManageSchedUsers.Click += new System.Web.UI.ImageClickEventHandler(this.cmdManageSchedUsers_Click);

            this.m_UserSelect.CommandText = "SELECT UR_Name, UR_Password, UR_Type FROM Users " + 
                                            "WHERE (UCASE(UR_Name) = UCASE(?)) AND (StrComp(UR_Password, ?, 0)) = 0";
            this.m_UserSelect.Connection = this.m_DbConnection;
            this.m_UserSelect.Parameters.Add(new System.Data.OleDb.OleDbParameter("UR_Name", System.Data.OleDb.OleDbType.VarChar, 50, "UR_Name"));
            this.m_UserSelect.Parameters.Add(new System.Data.OleDb.OleDbParameter("UR_Password", System.Data.OleDb.OleDbType.Variant, 20, "UR_Password"));
            this.Load += new System.EventHandler(this.Page_Load);
            

        }
        #endregion

        private void Page_Load(object sender, System.EventArgs e)
        {
            // Disable caching
            Response.Cache.SetCacheability(HttpCacheability.Server);

            // Reset InvalidLogout flags
            Session["ForcedLogout"] = false;
        }

        /// <summary>
        /// Issues a ticket for the placeholder user with the Receiver role without a credential
        /// check. UserType.Receiver.ToString() gives the enum member name, which is what IsInRole
        /// later compares against.
        /// </summary>
        private void cmdDelDetails_Click(object sender, System.Web.UI.ImageClickEventArgs e)
        {

            string szCurrRole = UserType.Receiver.ToString();
            try
            {
                //Encrypt a new login cookie
                string szAuthTicket = FormsAuthentication.Encrypt(new FormsAuthenticationTicket(1,
                                                                    k_DefaultUserName,
                                                                    System.DateTime.Now,
                                                                    System.DateTime.Now.AddMinutes(200),
                                                                    false,
                                                                    szCurrRole));
                // Add the cookie
                HttpCookie objCookieGlobAuth = new HttpCookie(FormsAuthentication.FormsCookieName, szAuthTicket);
                // The cookie goes out with the redirect response, so the browser's next request to
                // the target page already carries the Receiver ticket.
                Response.Cookies.Add(objCookieGlobAuth);

                Response.Redirect("SelectDeliveryForm.aspx");
            }
            catch
            {
                // A bare throw passes the original exception on unchanged to Application_Error.
                throw;
            }
        }

        /// <summary>
        /// Same pattern as the delivery details button, with the Receiver role, but leads to the
        /// deliverer management page.
        /// </summary>
        private void cmdDelivPersonnel_Click(object sender, System.Web.UI.ImageClickEventArgs e)
        {
            string szCurrRole = UserType.Receiver.ToString();
            
            try
            {
                //Encrypt a new login cookie
                string szAuthTicket = FormsAuthentication.Encrypt(new FormsAuthenticationTicket(1,
                                                                    k_DefaultUserName,
                                                                    System.DateTime.Now,
                                                                    System.DateTime.Now.AddMinutes(200),
                                                                    false,
                                                                    szCurrRole));
                // Add the cookie
                HttpCookie objCookieGlobAuth = new HttpCookie(FormsAuthentication.FormsCookieName, szAuthTicket);
                Response.Cookies.Add(objCookieGlobAuth);

                Response.Redirect("ManageDeliverersForm.aspx");
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// The User role is one of the three that HelpForm and LoginForm accept, so this ticket is
        /// not signed out on those pages.
        /// </summary>
        private void cmdViewSchedule_Click(object sender, System.Web.UI.ImageClickEventArgs e)
        {

            string szCurrRole = UserType.User.ToString();
            try
            {
                //Encrypt a new login cookie
                string szAuthTicket = FormsAuthentication.Encrypt(new FormsAuthenticationTicket(1,
                                                                    k_DefaultUserName,
                                                                    System.DateTime.Now,
                                                                    System.DateTime.Now.AddMinutes(200),
                                                                    false,
                                                                    szCurrRole));
                // Add the cookie
                HttpCookie objCookieGlobAuth = new HttpCookie(FormsAuthentication.FormsCookieName, szAuthTicket);
                Response.Cookies.Add(objCookieGlobAuth);

                Response.Redirect("ViewScheduleForm.aspx");
            }
            catch
            {
                throw;
            }
        }


        /// <summary>
        /// Redirects without issuing or changing any ticket, so the visitor arrives with whatever
        /// cookie is already present.
        /// </summary>
        private void cmdManageFacilitys_Click(object sender, System.Web.UI.ImageClickEventArgs e)
        {
            try
            {
                Response.Redirect("ManageFacilitiesForm.aspx");
            }
            catch
            {
                throw;
            }

        }


        /// <summary>
        /// Builds LoginForm.aspx?LoginTypeKey=Administrator. The NotInUse ticket gives LoginForm a
        /// principal, so it does not bounce the visitor back here; because NotInUse is none of its
        /// known roles, LoginForm then signs that ticket out and waits for a real login.
        /// </summary>
        private void cmdManageScheds_Click(object sender, System.Web.UI.ImageClickEventArgs e)
        {
            string szCurrRole = UserType.NotInUse.ToString();
            StringBuilder szLoginQueryString = new StringBuilder();
            try
            {
                szLoginQueryString.Append("LoginForm.aspx?");
                szLoginQueryString.Append(k_szLoginKey);
                szLoginQueryString.Append("=");
                szLoginQueryString.Append(UserType.Administrator.ToString());

                //Encrypt a new login cookie
                string szAuthTicket = FormsAuthentication.Encrypt(new FormsAuthenticationTicket(1,
                                                                    k_DefaultUserName,
                                                                    System.DateTime.Now,
                                                                    System.DateTime.Now.AddMinutes(200),
                                                                    false,
                                                                    szCurrRole));
                // Add the cookie
                HttpCookie objCookieGlobAuth = new HttpCookie(FormsAuthentication.FormsCookieName, szAuthTicket);
                Response.Cookies.Add(objCookieGlobAuth);

                // After a login with the Administrator or Manager role, LoginForm turns this login
                // type into the schedule management page.
                Response.Redirect(szLoginQueryString.ToString());
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Builds LoginForm.aspx?LoginTypeKey=Manager with the same NotInUse placeholder ticket;
        /// LoginForm then admits only the Manager role and sends it to the user management page.
        /// </summary>
        private void cmdManageSchedUsers_Click(object sender, System.Web.UI.ImageClickEventArgs e)
        {
            string szCurrRole = UserType.NotInUse.ToString();
            StringBuilder szLoginQueryString = new StringBuilder();
            try
            {
                szLoginQueryString.Append("LoginForm.aspx?");
                szLoginQueryString.Append(k_szLoginKey);
                szLoginQueryString.Append("=");
                szLoginQueryString.Append(UserType.Manager.ToString());

                //Encrypt a new login cookie
                string szAuthTicket = FormsAuthentication.Encrypt(new FormsAuthenticationTicket(1,
                                                                    k_DefaultUserName,
                                                                    System.DateTime.Now,
                                                                    System.DateTime.Now.AddMinutes(200),
                                                                    false,
                                                                    szCurrRole));
                // Add the cookie
                HttpCookie objCookieGlobAuth = new HttpCookie(FormsAuthentication.FormsCookieName, szAuthTicket);
                Response.Cookies.Add(objCookieGlobAuth);

                Response.Redirect(szLoginQueryString.ToString());
            }
            catch
            {
                throw;
            }
        }


        /// <summary>
        /// Builds LoginForm.aspx?LoginTypeKey=Administrator&amp;Inventory=true. LoginForm checks
        /// the Inventory flag before the other cases and sends an Administrator or Manager to
        /// ManageInventoryLocationsForm.
        /// </summary>
        protected void cmdManageInventoryLocations_Click(object sender, System.Web.UI.ImageClickEventArgs e)
        {
            string szCurrRole = UserType.NotInUse.ToString();
            StringBuilder szLoginQueryString = new StringBuilder();
            try
            {
                szLoginQueryString.Append("LoginForm.aspx?");
                szLoginQueryString.Append(k_szLoginKey);
                szLoginQueryString.Append("=");
                szLoginQueryString.Append(UserType.Administrator.ToString());
                // LoginForm tests only that Inventory is non-empty, so any value here would select
                // the inventory page.
                szLoginQueryString.Append("&Inventory=true");

                //Encrypt a new login cookie
                string szAuthTicket = FormsAuthentication.Encrypt(new FormsAuthenticationTicket(1,
                                                                    k_DefaultUserName,
                                                                    System.DateTime.Now,
                                                                    System.DateTime.Now.AddMinutes(200),
                                                                    false,
                                                                    szCurrRole));
                // Add the cookie
                HttpCookie objCookieGlobAuth = new HttpCookie(FormsAuthentication.FormsCookieName, szAuthTicket);
                Response.Cookies.Add(objCookieGlobAuth);

                Response.Redirect(szLoginQueryString.ToString());
            }
            catch
            {
                throw;
            }

        }
    }
}
