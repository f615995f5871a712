/*
 * Drives the site's HHT download and upload pages over HTTP and checks them against real files on
 * disk. Each test makes a facility row with Facility, writes files into its folders, and picks the
 * facility in the page's list. It then reads links or messages from the returned HTML. Download
 * fetches a link outside the Browser and checks its attachment header. Upload rebuilds PutFile's
 * form as a multipart post that shares the Browser's cookies, and Part sets each section's
 * headers.
 */
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text.RegularExpressions;
using System.Web;
using Xunit;
using static SiteTests.Site;

namespace SiteTests
{
    /// <summary>DownloadHHT, GetFile and PutFile over a facility whose row and folders each test makes.</summary>
    public class HhtFileTests
    {
        // A new facility (named to sort first in the lists) with Windows-style folders mif and mof under /tmp.
        static string Facility(out string mif, out string mof, bool makeFolders = true)
        {
            // Unique gives a fresh seven-character id, so each test's folders /tmp/sttest/<id>/
            // and its row belong to that test alone.
            string id = Unique("H");
            mif = "/tmp/sttest/" + id + "/in/";
            mof = "/tmp/sttest/" + id + "/out/";
            // With makeFolders false, the row names folders that don't exist; the listing test
            // uses such a facility to check that no links are shown.
            if (makeFolders)
            {
                Directory.CreateDirectory(mif);
                Directory.CreateDirectory(mof);
            }
            // @p3 fills both HF_MofPath and HF_NprPath. The stored paths use backslashes, e.g.
            // /tmp/sttest/HAB12CD/in/ is stored as \tmp\sttest\HAB12CD\in\, so the site has to map
            // these onto the local folders.
            Sql("INSERT INTO HealthFacility (HF_ID, HF_Name, HF_MifPath, HF_MofPath, HF_NprPath) VALUES (@p0, @p1, @p2, @p3, @p3)",
                id, "000 HHT " + id, mif.Replace('/', '\\'), mof.Replace('/', '\\'));
            return id;
        }

        // Follows a file link as a browser does: the file must come as an attachment named fileName.
        static byte[] Download(string link, string fileName)
        {
            using (var client = new HttpClient())
            {
                // Links taken from HTML carry &amp; for &, so HtmlDecode restores the query before
                // it is resolved against BaseUrl. This client sends no cookies.
                HttpResponseMessage response = client.GetAsync(new Uri(new Uri(Browser.BaseUrl), HttpUtility.HtmlDecode(link))).Result;
                // Single fails if the header has more than one value, and the match is exact: the
                // file name must appear without quotes.
                Assert.Equal("attachment; filename=" + fileName, response.Content.Headers.GetValues("Content-Disposition").Single());
                return response.Content.ReadAsByteArrayAsync().Result;
            }
        }

        // Posts PutFile's form as a browser does with enctype multipart/form-data, the file chosen (or "" for none).
        static string Upload(Browser b, string fileName, byte[] bytes)
        {
            var content = new MultipartFormDataContent();
            // Every field the Browser reads from the current form goes as a plain text part. The
            // clicked button and the file follow, as a browser would send them.
            foreach (var field in b.FormFields())
                content.Add(Part(new StringContent(field.Value), field.Key, null));
            content.Add(Part(new StringContent("Upload"), b.FieldName("Button1"), null));
            content.Add(Part(new ByteArrayContent(bytes), b.FieldName("FileUpload1"), fileName));
            // Reusing the Browser's cookies puts the post in the same session that selected the
            // facility.
            using (var client = new HttpClient(new HttpClientHandler { CookieContainer = b.Cookies }))
                return client.PostAsync(b.Action, content).Result.Content.ReadAsStringAsync().Result;
        }

        /// <summary>
        /// StringContent comes with a text/plain Content-Type, which is cleared so text parts carry
        /// only a disposition. Names are quoted by hand, and only a part with a file name gets
        /// application/octet-stream. A file name of "" still yields filename="", which is how a
        /// browser reports no file chosen.
        /// </summary>
        static HttpContent Part(HttpContent part, string name, string fileName)
        {
            part.Headers.ContentType = null;
            part.Headers.ContentDisposition = new ContentDispositionHeaderValue("form-data") { Name = "\"" + name + "\"" };
            if (fileName != null)
            {
                part.Headers.ContentDisposition.FileName = "\"" + fileName + "\"";
                part.Headers.ContentType = new MediaTypeHeaderValue("application/octet-stream");
            }
            return part;
        }

        [Fact]
        public void DownloadHHTListsAFacilitysHhtFilesAsLinks()
        {
            string id = Facility(out string mif, out string mof);
            File.WriteAllText(mif + "A1.HHT", "a");
            File.WriteAllText(mif + "notes.txt", "n");
            // mif and mof now hold the second facility's paths; they are not used again.
            string missing = Facility(out mif, out mof, makeFolders: false);
            var b = new Browser();
            b.Get("DownloadHHT.aspx");
            b.Post("cboFacilities", id, "btnFacilitySelect", "Select");
            // Single quotes become double quotes so the check holds whichever quote the page
            // writes around href.
            Assert.Contains("href=\"GetFile.aspx?HFID=" + id + "&amp;T=HHT&amp;FileId=A1.HHT\"", b.Html.Replace('\'', '"'));
            // notes.txt sits in the same folder as A1.HHT but must not be listed.
            Assert.DoesNotContain("notes.txt", b.Html);

            // The facility whose folders were never made must give a page with no file links at
            // all.
            b.Post("cboFacilities", missing, "btnFacilitySelect", "Select");
            Assert.DoesNotContain("GetFile.aspx", b.Html);
        }

        [Fact]
        public void GetFileSendsTheExactBytesFromTheFolderTheTypeNames()
        {
            string id = Facility(out string mif, out string mof);
            // The 256 bytes 0 to 255 cover every byte value, so any text decoding or line-ending
            // change on the way would break the equality.
            byte[] hht = Enumerable.Range(0, 256).Select(i => (byte)i).ToArray();
            File.WriteAllBytes(mif + "R2.HHT", hht);
            // The same name in both folders with different contents makes T decide the folder: HHT
            // must read the in folder and SL the out folder.
            File.WriteAllBytes(mof + "R2.HHT", new byte[] { 1, 2, 3 });
            var b = new Browser();
            b.Get("DownloadHHT.aspx");
            b.Post("cboFacilities", id, "btnFacilitySelect", "Select");
            // Takes the first GetFile link, quoted either way, still HTML-encoded; Download
            // decodes it.
            string link = Regex.Match(b.Html, "href=['\"](GetFile.aspx[^'\"]*)").Groups[1].Value;

            Assert.Equal(hht, Download(link, "R2.HHT"));
            Assert.Equal(new byte[] { 1, 2, 3 }, Download("GetFile.aspx?HFID=" + id + "&T=SL&FileId=R2.HHT", "R2.HHT"));
        }

        [Fact]
        public void PutFileUploadsIntoTheMofFolderAndListsInvFiles()
        {
            string id = Facility(out string mif, out string mof);
            File.WriteAllText(mof + "old.inv", "o");
            File.WriteAllText(mof + "other.txt", "t");
            var b = new Browser();
            b.Get("PutFile.aspx");
            b.Post("cboFacilities", id, "btnFacilitySelect", "Select");
            // Without multipart encoding, a browser would send no file bytes.
            Assert.Matches("<form[^>]*enctype=\"multipart/form-data\"", b.Html);
            Assert.Contains("href=\"GetFile.aspx?HFID=" + id + "&amp;T=SL&amp;FileId=old.inv\"", b.Html.Replace('\'', '"'));
            Assert.DoesNotContain("other.txt", b.Html);

            // The reply must echo the uploaded name and its length, here 5 bytes.
            Assert.Contains("File name: new.inv, 5 bytes", Upload(b, "new.inv", new byte[] { 9, 8, 7, 6, 5 }));
            Assert.Equal(new byte[] { 9, 8, 7, 6, 5 }, File.ReadAllBytes(mof + "new.inv"));
            // An empty name with no bytes must be refused with the page's message.
            Assert.Contains("You have not specified a file.", Upload(b, "", new byte[0]));
        }
    }
}
