/*
 * Tests the entry pages: the main menu, the login that Manage Schedules leads to, the news proxy,
 * the error page and the help page's Exit link. The login tests start on the page that Manage
 * Schedules opens for a visitor who is not logged in.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using Xunit;
using static SiteTests.Site;

namespace SiteTests
{
    public class EntryPageTests
    {
        [Fact]
        public void MainPageShowsItsMenu()
        {
            var b = new Browser();
            // The site root lands on MainForm through the redirects the Browser follows.
            b.Get("");
            Assert.Equal("/MainForm.aspx", b.Url.AbsolutePath);
            // Menu entries are image buttons, found by their alt text.
            foreach (string item in new[] { "View Schedule", "Manage Schedules", "Manage Users", "Inventory Locations", "Delivery Details", "Delivery Personnel" })
                Assert.Contains("alt=\"" + item + "\"", b.Html);
        }

        static Browser LoginFromManageSchedules()
        {
            Browser b = Open("cmdManageScheds");
            Assert.Equal("/LoginForm.aspx", b.Url.AbsolutePath);
            return b;
        }

        [Fact]
        public void ManagerLoginGoesOnToManageSchedules()
        {
            Browser b = LoginFromManageSchedules();
            b.Post("txtUserName", "manager", "txtPassword", "manager", "cmdLogin", "Log in");
            Assert.Equal("/ManageScheduleForm.aspx", b.Url.AbsolutePath);
        }

        [Fact]
        public void WrongPasswordIsRefused()
        {
            Browser b = LoginFromManageSchedules();
            // This password differs from the right one only in letter case, and it must still
            // fail.
            b.Post("txtUserName", "manager", "txtPassword", "Manager", "cmdLogin", "Log in");
            Assert.Equal("/LoginForm.aspx", b.Url.AbsolutePath);
            Assert.Contains("Invalid user name or password.", b.Html);
        }

        // The user name compares without regard to case, as on Jet; the password stays exact.
        [Fact]
        public void UserNameInOtherCaseLogsInWithTheExactPassword()
        {
            Browser b = LoginFromManageSchedules();
            b.Post("txtUserName", "Manager", "txtPassword", "MANAGER", "cmdLogin", "Log in");
            Assert.Contains("Invalid user name or password.", b.Html);
            b.Post("txtUserName", "MANAGER", "txtPassword", "manager", "cmdLogin", "Log in");
            Assert.Equal("/ManageScheduleForm.aspx", b.Url.AbsolutePath);
        }

        [Fact]
        public void LoginCancelReturnsToMainPage()
        {
            Browser b = LoginFromManageSchedules();
            b.Post("cmdCancel", "Cancel");
            Assert.Equal("/MainForm.aspx", b.Url.AbsolutePath);
        }

        [Fact]
        public void NewsIsTheFeedFile()
        {
            var b = new Browser();
            b.Get("RssProxy.aspx");
            // The feed file lies two folders above the web root, and the proxy's response must
            // equal it exactly.
            string feed = Path.Combine(WebRoot, "../../stubs/feed/news.xml");
            Assert.Equal(File.ReadAllText(feed), b.Html);
        }

        [Fact]
        public void ErrorShowsOnErrorFormAndOkReturnsToMainPage()
        {
            var b = new Browser();
            b.Get("MainForm.aspx");
            // A corrupt __VIEWSTATE makes the View Schedule image button's postback fail, which
            // must land on the error page.
            b.Post("__VIEWSTATE", "broken", "cmdViewSchedule.x", "1", "cmdViewSchedule.y", "1");
            Assert.Contains("<span id=\"lblError\" style=\"color:Red;\">Error: ", b.Html);
            // The failed request must not set any cookie whose name ends in AUTH.
            Assert.DoesNotContain(b.Cookies.GetCookies(b.Url).Cast<Cookie>(), c => c.Name.EndsWith("AUTH"));  // still not logged in
            b.Post("cmdOk", "OK");
            Assert.Equal("/MainForm.aspx", b.Url.AbsolutePath);
        }

        [Fact]
        public void HelpExitPointsBackAtItsOpener()
        {
            var b = Open("cmdViewSchedule");
            Uri opener = b.Url;
            // Browser sends the previous URL as Referer, and the help page's Exit link must point
            // back to exactly that page.
            b.Get("HelpForm.aspx");
            Assert.Contains("<a id=\"hlkExit\" href=\"" + opener + "\">Exit</a>", b.Html);
        }
    }
}
