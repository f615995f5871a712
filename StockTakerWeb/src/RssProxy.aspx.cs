/*
 * Relays a fixed RSS feed through this page: the server fetches the feed with the application's
 * default credentials and writes the upstream headers and body back as its own response. Page_Load
 * supplies the address and ProcessProxyRequest does the fetch and the copy.
 */
using System;
using System.Net;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using System.IO;

namespace StockTaker
{
    /// <summary>
    /// This loads the RSS feed.
    /// </summary>
    /// 
    public class RssProxy : System.Web.UI.Page
    {
        protected System.Web.UI.HtmlControls.HtmlForm form1;

        protected void Page_Load(object sender, System.EventArgs e)
        {
            // The feed address is fixed, so no request input decides what is fetched.
            string szRequest = "http://www.feeds.example/news.xml";
            ProcessProxyRequest(szRequest, Response);
        }

        private void ProcessProxyRequest(string request, HttpResponse response)
        {
            HttpWebRequest httpRequest = WebRequest.Create(request) as HttpWebRequest;
            // Disables connection reuse, so the upstream connection closes after this one
            // response.
            httpRequest.KeepAlive = false;
            // Sends the credentials of the identity the application runs under.
            httpRequest.Credentials = CredentialCache.DefaultCredentials;

            using (HttpWebResponse httpResponse = (HttpWebResponse)httpRequest.GetResponse())
            {
                System.IO.Stream r = httpResponse.GetResponseStream();

                // Drops anything already buffered so that only upstream headers and content go
                // out.
                response.Clear();
                response.ClearContent();
                response.ClearHeaders();

                bool contentLengthExists = false;

                foreach (string headerKey in httpResponse.Headers)
                {
                    // The body arrives here already de-chunked and is written out whole
                    if (string.Compare(headerKey, "TRANSFER-ENCODING", true) == 0)
                    {
                        continue;
                    }
                    if (string.Compare(headerKey, "CONTENT-LENGTH", true) == 0)
                    {
                        contentLengthExists = true;
                    }
                    // Each remaining upstream header is copied as is, including Content-Length
                    // when one is present.
                    response.AppendHeader(headerKey, httpResponse.Headers[headerKey]);
                }

                const int bufferSize = 1024;
                byte[] buffer = new byte[bufferSize];
                long totalSize = 0;

                int readBytes;
                // Copies in 1024-byte chunks until Read returns 0, keeping a running total of
                // bytes written.
                while ((readBytes = r.Read(buffer, 0, bufferSize)) > 0)
                {
                    totalSize += readBytes;
                    response.OutputStream.Write(buffer, 0, readBytes);
                }

                if (!contentLengthExists)
                {
                    // Supplies a length when upstream gave none; reads of 1024, 1024 and 500 bytes
                    // give "2548".
                    response.AppendHeader("Content-Length", totalSize.ToString());
                }

                r.Close();
                httpResponse.Close();

                // Flush sends the buffered headers and body, and Close then ends the client
                // connection.
                response.Flush();
                response.Close();
            }

        }
    }
}
