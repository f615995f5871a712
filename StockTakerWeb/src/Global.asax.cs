using System; 
using System.ComponentModel; 
using System.Web; 
using System.Web.SessionState; 
using System.Web.Security;
using System.Configuration;
using System.Security.Principal;

namespace StockTaker
{ 
public class Global : System.Web.HttpApplication
{
    private System.ComponentModel.IContainer components;

    public Global()
    {
        InitializeComponent();
    }

    protected void Application_Start(Object sender, EventArgs e)
    {
    }

    protected void Session_Start(Object sender, EventArgs e)
    {
        // A session cookie on a request that starts a new session means the earlier session
        // expired. The user is sent to ErrorForm with that message.
        if ((Request.Headers["Cookie"] != null) && (Request.Headers["Cookie"].IndexOf("ASP.NET_SessionId") >= 0))
        {
            Session["CurrentError"] = StockTaker.ResMgr.Instance.GetString("InvSessionExpired");
            Response.Redirect("ErrorForm.aspx");
        }
    }

    protected void Application_BeginRequest(Object sender, EventArgs e)
    {

    }

    protected void Application_EndRequest(Object sender, EventArgs e)
    {

    }

    /// <summary>
    /// This replaces the principal on every request that carries a readable forms ticket, so page
    /// role checks see the ticket's role.
    /// </summary>
    protected void Application_AuthenticateRequest(Object sender, EventArgs e)
    {
        String strCookieName;
        HttpCookie Cookie;
        FormsAuthenticationTicket Ticket = null;
        String[] Roles;
        GenericPrincipal Principal;

        //Authentication required to access application resource
        strCookieName = FormsAuthentication.FormsCookieName;
        Cookie = this.Context.Request.Cookies[strCookieName];

        if (Cookie == null)
        {
            //There's no authentication cookie
            return;
        }

        //The request contains an authentication cookie to load the 
        //application resource
        try
        {
            // If decryption fails, the failure is logged and the request continues without a
            // replaced principal.
            Ticket = FormsAuthentication.Decrypt(Cookie.Value);
        }
        catch (Exception ex)
        {
            string szLogFile = "";
            EventLogger myEventLogger = new EventLogger();

            szLogFile = ConfigurationSettings.AppSettings["LogPath"];
            myEventLogger.LogEvent(ex.Message, "StockTaker", szLogFile);

            //An exception has occured while decrypting the authentication cookie
            //For example the integrity check performed by FormsAuthentication has failed("bad digest")
            //or the cookie has expired
            return;
        }

        if (Ticket == null)
        {
            //This should never happen
            return;
        }

        //Initializes the custom IPrincipal
        Roles = new String[] { Ticket.UserData };
        // UserData holds the single role string written by LoginForm or MainForm. IsInRole checks
        // compare against that exact string.
        Principal = new GenericPrincipal(new FormsIdentity(Ticket), Roles);
        this.Context.User = Principal;

        //The user role(s) are authenticated
    }

    protected void Application_Error(Object sender, EventArgs e)
    {
        string szLogFile;
        EventLogger myEventLogger = new EventLogger();
        szLogFile = ConfigurationSettings.AppSettings["LogPath"];
        // Logging comes before the session check so the error is recorded even when ErrorForm
        // cannot be shown.
        myEventLogger.LogEvent(Server.GetLastError().GetBaseException().Message, "StockTaker", szLogFile);
        // Without session state (a missing page) ErrorForm can't run: ASP.NET's own error page shows
        if (Context.Session == null)
            return;
        // The message is stored for ErrorForm, and ClearError stops ASP.NET from showing its own
        // error page.
        Session["CurrentError"] = "Error: " + Server.GetLastError().GetBaseException().Message;
        Server.ClearError();

        // Transfer runs ErrorForm within this request and keeps the original URL.
        Server.Transfer("ErrorForm.aspx");
    }

    protected void Session_End(Object sender, EventArgs e)
    {

    }

    protected void Application_End(Object sender, EventArgs e)
    {

    }

    private void InitializeComponent()
    {
        components = new System.ComponentModel.Container();
    } 
				

} 
}
