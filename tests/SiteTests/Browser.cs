using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Web;

namespace SiteTests
{
    /// <summary>
    /// Gets the site's pages and posts their forms back with every field a browser would send
    /// (hidden fields, text boxes, checked boxes, selected options), keeping cookies and
    /// following redirects. The site runs at STOCKTAKER_URL (scripts/test starts it).
    /// </summary>
    public class Browser
    {
        public static readonly string BaseUrl = Environment.GetEnvironmentVariable("STOCKTAKER_URL") ?? "http://127.0.0.1:8080/";

        readonly HttpClient m_Client;
        public readonly CookieContainer Cookies = new CookieContainer();
        public string Html = "";
        public Uri Url;
        public HttpStatusCode Status;

        public Browser()
        {
            m_Client = new HttpClient(new HttpClientHandler { CookieContainer = Cookies, AllowAutoRedirect = true });
        }

        public string Get(string page)
        {
            return Send(new HttpRequestMessage(HttpMethod.Get, new Uri(Url ?? new Uri(BaseUrl), page)));
        }

        /// <summary>Posts the page's form: its own fields, then these (name, value) pairs over them; a null value drops a field.</summary>
        public string Post(params string[] fields)
        {
            var form = FormFields();
            for (int i = 0; i < fields.Length; i += 2)
            {
                string name = FieldName(fields[i]);
                if (fields[i + 1] == null)
                    form.Remove(name);
                else
                    form[name] = fields[i + 1];
            }
            return Send(new HttpRequestMessage(HttpMethod.Post, Action) { Content = new FormUrlEncodedContent(form) });
        }

        /// <summary>Where the page's form posts to.</summary>
        public Uri Action => new Uri(Url, HttpUtility.HtmlDecode(Regex.Match(Html, "<form[^>]*action=\"([^\"]*)\"", RegexOptions.IgnoreCase).Groups[1].Value));

        /// <summary>Clicks an image button: its name.x and name.y.</summary>
        public string Click(string imageButton)
        {
            string name = FieldName(imageButton);
            return Post(name + ".x", "1", name + ".y", "1");
        }

        /// <summary>Clicks a MainForm button that leads to LoginForm and logs in (the seeded Manager by default).</summary>
        public string LogIn(string mainFormButton, string user = "manager", string password = "manager")
        {
            Get("MainForm.aspx");
            Click(mainFormButton);
            return Post("txtUserName", user, "txtPassword", password, "cmdLogin", "Log In");
        }

        /// <summary>The full name of the field whose name is or ends with id (controls in a master page get a prefix).</summary>
        public string FieldName(string id)
        {
            foreach (Match m in Regex.Matches(Html, "name=\"([^\"]+)\""))
            {
                string name = m.Groups[1].Value;
                if (name == id || name.EndsWith("$" + id))
                    return name;
            }
            return id;
        }

        public Dictionary<string, string> FormFields()
        {
            var form = new Dictionary<string, string>();
            foreach (Match m in Regex.Matches(Html, "<input[^>]*>", RegexOptions.IgnoreCase))
            {
                string type = Attr(m.Value, "type") ?? "text";
                string name = Attr(m.Value, "name");
                if (name == null || type == "submit" || type == "image" || type == "button" || type == "file")
                    continue;
                if ((type == "checkbox" || type == "radio") && !Regex.IsMatch(m.Value, "checked", RegexOptions.IgnoreCase))
                    continue;
                form[name] = Attr(m.Value, "value") ?? (type == "checkbox" ? "on" : "");
            }
            foreach (Match m in Regex.Matches(Html, "<textarea[^>]*name=\"([^\"]+)\"[^>]*>(.*?)</textarea>", RegexOptions.IgnoreCase | RegexOptions.Singleline))
                form[m.Groups[1].Value] = HttpUtility.HtmlDecode(m.Groups[2].Value);
            foreach (Match m in Regex.Matches(Html, "<select[^>]*name=\"([^\"]+)\"[^>]*>(.*?)</select>", RegexOptions.IgnoreCase | RegexOptions.Singleline))
            {
                Match selected = Regex.Match(m.Groups[2].Value, "<option[^>]*selected[^>]*value=\"([^\"]*)\"|<option[^>]*value=\"([^\"]*)\"[^>]*selected", RegexOptions.IgnoreCase);
                if (!selected.Success && !Regex.IsMatch(m.Value, "multiple", RegexOptions.IgnoreCase))
                    selected = Regex.Match(m.Groups[2].Value, "<option[^>]*value=\"([^\"]*)\"", RegexOptions.IgnoreCase);
                if (selected.Success)
                    form[m.Groups[1].Value] = HttpUtility.HtmlDecode(selected.Groups[1].Value + selected.Groups[2].Value);
            }
            return form;
        }

        static string Attr(string tag, string name)
        {
            Match m = Regex.Match(tag, "\\s" + name + "=\"([^\"]*)\"", RegexOptions.IgnoreCase);
            return m.Success ? HttpUtility.HtmlDecode(m.Groups[1].Value) : null;
        }

        string Send(HttpRequestMessage request)
        {
            request.Headers.Referrer = Url;     // a browser names the page it comes from
            HttpResponseMessage response = m_Client.SendAsync(request).Result;
            Status = response.StatusCode;
            Url = response.RequestMessage.RequestUri;
            Html = response.Content.ReadAsStringAsync().Result;
            return Html;
        }
    }
}
