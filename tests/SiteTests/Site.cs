using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Npgsql;
using Xunit;

// The pages find rows by their place in lists that they refill on each postback (ManageFacilitiesForm), so another test's new rows would shift them: test classes run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SiteTests
{
    /// <summary>What the site tests share: the web root, the test database and the site's messages.</summary>
    public static class Site
    {
        static string Above(string dir) => Directory.Exists(Path.Combine(dir, "StockTakerWeb")) ? dir : Above(Path.GetDirectoryName(dir));

        // The site's web root (StockTakerWeb/src), found above the test's folder.
        public static readonly string WebRoot = Path.Combine(Above(AppDomain.CurrentDomain.BaseDirectory), "StockTakerWeb", "src");

        // scripts/test exports STOCKTAKER_DB, the database the site under test runs on.
        static readonly string Db = "Host=127.0.0.1;Database=" + (Environment.GetEnvironmentVariable("STOCKTAKER_DB") ?? "stocktaker_test") +
            ";Username=stocktaker;Password=stocktaker";

        /// <summary>Runs sql with values as @p0, @p1, ... and returns its first value.</summary>
        public static object Sql(string sql, params object[] values)
        {
            using (var connection = new NpgsqlConnection(Db))
            {
                connection.Open();
                var command = new NpgsqlCommand(sql, connection);
                for (int i = 0; i < values.Length; i++)
                    command.Parameters.AddWithValue("p" + i, values[i]);
                return command.ExecuteScalar();
            }
        }

        // The message the site shows for a SchedulerStrings key.
        public static string Msg(string key) =>
            XDocument.Load(Path.Combine(WebRoot, "SchedulerStrings.resx")).Root.Elements("data")
                .Single(d => (string)d.Attribute("name") == key).Element("value").Value;

        // An id no other test uses (at most 7 characters with a one-letter prefix: facility ids are that long).
        public static string Unique(string prefix) => prefix + Guid.NewGuid().ToString("N").Substring(0, 6).ToUpper();

        // A validator or label that shows its text (not hidden).
        public static bool Shown(Browser b, string id) => Regex.IsMatch(b.Html, "<span id=\"" + id + "\"(?![^>]*(hidden|none))[^>]*>[^<]+<");

        /// <summary>A new browser that has clicked a MainForm button.</summary>
        public static Browser Open(string mainFormButton)
        {
            var b = new Browser();
            b.Get("MainForm.aspx");
            b.Click(mainFormButton);
            return b;
        }

        /// <summary>A new browser logged in through a MainForm button (as the seeded Manager by default), which must lead to page.</summary>
        public static Browser LogIn(string mainFormButton, string page, string user = "manager", string password = "manager")
        {
            var b = new Browser();
            b.LogIn(mainFormButton, user, password);
            Assert.EndsWith(page, b.Url.AbsolutePath);
            return b;
        }

        /// <summary>The name of the input in the grid row holding text whose value is value (a row's button or text box).</summary>
        public static string RowInput(Browser b, string text, string value)
        {
            string row = b.Html.Split(new[] { "<tr" }, StringSplitOptions.None).First(r => r.Contains(text));
            string input = Regex.Matches(row, "<input[^>]*>").Cast<Match>().First(m => m.Value.Contains("value=\"" + value + "\"")).Value;
            return Regex.Match(input, "name=\"([^\"]+)\"").Groups[1].Value;
        }
    }
}
