/*
 * Tests Delivery Details and Delivery Personnel. Each test inserts deliverers, departments,
 * purchase orders and line items straight into the database, drives the pages with a Browser, and
 * checks the rendered HTML and the tables. Deliverer and Delivery build the data, and Pick works
 * the date calendar through postbacks. Ids come from Unique, and the assertions search the page
 * text for them.
 */
using System;
using System.Globalization;
using System.IO;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Web;
using Xunit;
using static SiteTests.Site;

namespace SiteTests
{
    /// <summary>Delivery Details (SelectDeliveryForm, ViewDeliveryForm) and Delivery Personnel (ManageDeliverersForm)
    /// over deliverers and deliveries that each test writes into the database as the handhelds do.</summary>
    public class DeliveryTests
    {
        // A deliverer: a Users row with the StockReceiver role.
        static int Deliverer(string first, string last)
        {
            // RETURNING hands back the new UR_ID, which the role row and later deliveries refer
            // to.
            int id = (int)Sql("INSERT INTO Users (UR_FirstName, UR_LastName) VALUES (@p0, @p1) RETURNING UR_ID", first, last);
            Sql("INSERT INTO RoleAssignment (RA_UR_ID, RA_RL_Role) VALUES (@p0, 'StockReceiver')", id);
            return id;
        }

        // A delivered PO of department dept (made if new) with one line item; returns the PO id.
        static string Delivery(string dept, int deliverer, DateTime date, bool delivered = true, string signature = "")
        {
            string po = Unique("P");
            // The NOT EXISTS guard adds the department only once, so several deliveries can share
            // one department id.
            Sql("INSERT INTO Department (DT_ID, DT_DeptName) SELECT @p0, @p1 WHERE NOT EXISTS (SELECT 1 FROM Department WHERE DT_ID = @p0)", dept, "Dept " + dept);
            Sql("INSERT INTO DeptPo (DP_PO_ID, DP_DT_ID, DP_UR_ID, DP_DelDate, DP_Status, DP_SigFileName) VALUES (@p0, @p1, @p2, @p3, @p4, @p5)",
                po, dept, deliverer, date, delivered, signature);
            // The description carries the PO id, so the view page's item list can be checked for
            // this delivery alone.
            Sql("INSERT INTO LineItem (LI_PO_ID, LI_DT_ID, LI_ItemNo, LI_ItemDesc, LI_Quantity) VALUES (@p0, @p1, '4871', @p2, 3)", po, dept, "Gauze " + po);
            return po;
        }

        // Picks a day of this or an earlier month in SelectDeliveryForm's calendar after its start or end date button,
        // going back a month with the calendar's "<" link until the day shows; a day posts its number since 2000-01-01.
        static void Pick(Browser b, string dateButton, DateTime day)
        {
            b.Click(dateButton);
            // Counts days from the base day: the base day itself posts 0, the next day posts 1,
            // and so on.
            string arg = (day - new DateTime(2000, 1, 1)).Days.ToString();
            // Each pass posts the first V-prefixed calendar argument and reads the page again,
            // until the target day's argument appears.
            while (!b.Html.Contains("'calDateSelect','" + arg + "'"))
                b.Post("__EVENTTARGET", "calDateSelect", "__EVENTARGUMENT", Regex.Match(b.Html, "'calDateSelect','(V\\d+)'").Groups[1].Value);
            b.Post("__EVENTTARGET", "calDateSelect", "__EVENTARGUMENT", arg);
        }

        [Fact]
        public void DeliveryDetailsListsDeliveriesUpToTodayAndByDepartment()
        {
            string dept = Unique("D"), other = Unique("D");
            int deliverer = Deliverer("Dana", Unique("L"));
            string old = Delivery(dept, deliverer, new DateTime(2009, 6, 1));
            string today = Delivery(other, deliverer, DateTime.Today);
            // Tomorrow's delivery must stay out of the default list, which ends at today; the
            // delivery in the other department tests the filter.
            string tomorrow = Delivery(dept, deliverer, DateTime.Today.AddDays(1));

            Browser b = Open("cmdDelDetails");
            Assert.Contains(old, b.Html);
            Assert.Contains(today, b.Html);
            Assert.DoesNotContain(tomorrow, b.Html);

            // Choosing a department posts the whole form with cboDept changed, and only that
            // department's deliveries remain.
            b.Post("cboDept", dept);
            Assert.Contains(old, b.Html);
            Assert.DoesNotContain(today, b.Html);
        }

        [Fact]
        public void DeliveryDetailsNarrowsToADateRangeAndClearRestoresAllDates()
        {
            string dept = Unique("D");
            int deliverer = Deliverer("Dale", Unique("L"));
            // Gives the first day of the previous month: on the 17th, AddDays(-16) gives the 1st
            // of this month and AddMonths(-1) steps back. Deliveries fall on that month's 5th and
            // 15th, and the range picked is its 10th to 20th.
            DateTime month = DateTime.Today.AddDays(1 - DateTime.Today.Day).AddMonths(-1);
            string early = Delivery(dept, deliverer, month.AddDays(4));
            string late = Delivery(dept, deliverer, month.AddDays(14));
            Browser b = Open("cmdDelDetails");

            Pick(b, "cmdSelectStart", month.AddDays(9));
            Pick(b, "cmdSelectEnd", month.AddDays(19));
            // The invariant culture gives English month abbreviations whatever the machine's
            // culture.
            Assert.Contains(month.AddDays(9).ToString("MMM dd, yyyy", CultureInfo.InvariantCulture), b.Html);
            Assert.Contains(late, b.Html);
            Assert.DoesNotContain(early, b.Html);

            // Moving the end to the 7th puts it before the start on the 10th, so the range error
            // shows and the later delivery is no longer listed.
            Pick(b, "cmdSelectEnd", month.AddDays(6));
            Assert.Contains("id=\"lblDateRangeErr\"", b.Html);
            Assert.DoesNotContain(late, b.Html);

            // Clear removes the error, and both deliveries show again, the early one included.
            b.Post("cmdClearDate", "Clear");
            Assert.DoesNotContain("id=\"lblDateRangeErr\"", b.Html);
            Assert.Contains(early, b.Html);
            Assert.Contains(late, b.Html);
        }

        [Fact]
        public void OpeningADeliveryShowsItsDetailsItemsAndSignature()
        {
            string dept = Unique("D"), last = Unique("L"), signature = Unique("S") + ".gif";
            // The signature is placed under the web root's Signatures folder so the page can serve
            // it; the finally block deletes it even when an assertion fails.
            string file = Path.Combine(WebRoot, "Signatures", signature);
            File.Copy(Path.Combine(WebRoot, "images", "placeholder.gif"), file);
            try
            {
                string po = Delivery(dept, Deliverer("Dora", last), new DateTime(2021, 2, 3), true, signature);
                Browser b = Open("cmdDelDetails");
                // HtmlDecode turns the link's &amp; back into & before the query string is
                // requested.
                b.Get(HttpUtility.HtmlDecode(Regex.Match(b.Html, "href=\"(ViewDeliveryForm\\.aspx\\?PoId=" + po + "[^\"]*)\"").Groups[1].Value));

                // Wrapping dept in '>' and '<' matches the department id as a whole element text,
                // apart from the 'Dept ' name.
                foreach (string shown in new[] { "Dept " + dept, po, ">" + dept + "<", "Dora " + last, "Feb 03, 2021", "Delivered", "Gauze " + po })
                    Assert.Contains(shown, b.Html);
                string img = Regex.Match(b.Html, "<img[^>]*id=\"imgSignature\"[^>]*>").Value;
                string src = Regex.Match(img, "src=\"([^\"]*)\"").Groups[1].Value;
                Assert.EndsWith("Signatures/" + signature, src);
                // A separate client with no cookies fetches the image, and its bytes must equal
                // the copied file.
                using (var client = new HttpClient())
                    Assert.Equal(File.ReadAllBytes(file), client.GetByteArrayAsync(new Uri(b.Url, src)).Result);

                b.Post("cmdBack", "Back");
                Assert.EndsWith("/SelectDeliveryForm.aspx", b.Url.AbsolutePath);
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void ARefusedDeliveryWithoutSignatureSaysRefused()
        {
            // Passing false for delivered, with the default empty signature, gives a refused
            // delivery with no image to show.
            string po = Delivery(Unique("D"), Deliverer("Dick", Unique("L")), new DateTime(2021, 2, 4), false);
            Browser b = Open("cmdDelDetails");
            b.Get(HttpUtility.HtmlDecode(Regex.Match(b.Html, "href=\"(ViewDeliveryForm\\.aspx\\?PoId=" + po + "[^\"]*)\"").Groups[1].Value));
            Assert.Contains("Refused", b.Html);
            Assert.DoesNotContain("imgSignature", b.Html);
        }

        [Fact]
        public void APoThatDoesNotExistSaysSo()
        {
            Browser b = Open("cmdDelDetails");
            // With ids that match no row, the page must show its no-delivery message.
            b.Get("ViewDeliveryForm.aspx?PoId=" + Unique("X") + "&DtId=" + Unique("X"));
            Assert.Contains(Msg("VwDelNoDelInfo"), b.Html);
        }

        [Fact]
        public void HelpOpensTheReceiversHelp()
        {
            Browser b = Open("cmdDelDetails");
            b.Post("cmdHelp", "Help");
            Assert.EndsWith("/HelpReceiverForm.aspx", b.Url.AbsolutePath);
        }

        [Fact]
        public void AddsADelivererWithBothNames()
        {
            string first = Unique("F"), last = Unique("L");
            Browser b = Open("cmdDelivPersonnel");
            // Only the first name is posted. The required-names message shows, and the count query
            // confirms that no Users row was written.
            b.Post("txtFirstName", first, "cmdAdd", "Add");
            Assert.Contains(Msg("MgDlvrFNameLNameReq"), b.Html);
            Assert.Equal(0L, Sql("SELECT COUNT(*) FROM Users WHERE UR_FirstName = @p0", first));

            b.Post("txtFirstName", first, "txtLastName", last, "cmdAdd", "Add");
            Assert.Contains(first, b.Html);
            Assert.Contains(last, b.Html);
        }

        [Fact]
        public void EditsADelivererAfterConfirming()
        {
            string first = Unique("F"), renamed = Unique("F");
            int id = Deliverer(first, Unique("L"));
            Browser b = Open("cmdDelivPersonnel");

            // Edit first asks for confirmation and shows no edit boxes. Setting EDIT_HIDDEN_FIELD
            // to 1 then confirms, and Cancel leaves the row unedited.
            b.Post(RowInput(b, first, "Edit"), "Edit");
            Assert.Contains(Msg("MgDlvrConfirmEdit"), b.Html);
            Assert.DoesNotContain("txtEditFirstName", b.Html);
            b.Post("EDIT_HIDDEN_FIELD", "1");
            b.Post(RowInput(b, first, "Cancel"), "Cancel");
            Assert.DoesNotContain("txtEditFirstName", b.Html);

            b.Post(RowInput(b, first, "Edit"), "Edit");
            b.Post("EDIT_HIDDEN_FIELD", "1");
            // Both names are replaced and saved with Update; the query joins them with SQL's ||
            // operator to check the stored row.
            b.Post("txtEditFirstName", renamed, "txtEditLastName", "Smith", RowInput(b, first, "Update"), "Update");
            Assert.Contains(renamed, b.Html);
            Assert.Equal(renamed + " Smith", Sql("SELECT UR_FirstName || ' ' || UR_LastName FROM Users WHERE UR_ID = @p0", id));
        }

        [Fact]
        public void DeletesADelivererAfterConfirming()
        {
            string first = Unique("F");
            int id = Deliverer(first, Unique("L"));
            Browser b = Open("cmdDelivPersonnel");

            // The confirmation shows while the row is still listed; only setting
            // DELETE_HIDDEN_FIELD to 1 removes it from both the page and the table.
            b.Post(RowInput(b, first, "Delete"), "Delete");
            Assert.Contains(Msg("MgDlvrConfirmDelete"), b.Html);
            Assert.Contains(first, b.Html);
            b.Post("DELETE_HIDDEN_FIELD", "1");
            Assert.DoesNotContain(first, b.Html);
            Assert.Equal(0L, Sql("SELECT COUNT(*) FROM Users WHERE UR_ID = @p0", id));
        }

        [Fact]
        public void RefusesToDeleteADelivererWithDeliveries()
        {
            string first = Unique("F");
            int id = Deliverer(first, Unique("L"));
            Delivery(Unique("D"), id, new DateTime(2021, 5, 6));
            Browser b = Open("cmdDelivPersonnel");

            // A single delivery for this deliverer is enough to refuse the delete before any
            // confirmation is asked.
            b.Post(RowInput(b, first, "Delete"), "Delete");
            Assert.Contains(Msg("MgrDlvrUsrHasDeliveries"), b.Html);
            Assert.DoesNotContain(Msg("MgDlvrConfirmDelete"), b.Html);
        }
    }
}
