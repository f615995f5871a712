/*
 * Code-behind for the site's master page; it only declares the content placeholder that pages
 * fill, and its Load handler does nothing.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

namespace StockTakerWeb
{
    public class StockTaker : System.Web.UI.MasterPage
    {
        protected System.Web.UI.WebControls.ContentPlaceHolder StockTakerContent;

        protected void Page_Load(object sender, EventArgs e)
        {
        }
    }
}
