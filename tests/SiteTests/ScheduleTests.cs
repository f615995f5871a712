/*
 * Tests schedule management, viewing and printing against the database directly. The helpers
 * insert facility, cart and schedule rows with Sql, and Schedules reads back what the pages stored
 * as one string. Manage logs in and picks a facility and Monday, and View opens the viewer for a
 * facility. Each test then posts buttons and checks both the page's text, through Msg and Shown,
 * and the stored rows. Unique ids keep other tests' rows out of the strings compared.
 */
using System;
using Xunit;
using static SiteTests.Site;

namespace SiteTests
{
    /// <summary>Schedules: ManageScheduleForm (with 001's ListBoxValidator), ViewScheduleForm, PrintableSchedule.</summary>
    public class ScheduleTests
    {
        // Facilities and carts are made by other pages; here they are plain rows.
        static string Facility()
        {
            string id = Unique("H");
            // Only the id and name are set, because these pages need no folders.
            Sql("INSERT INTO HealthFacility (HF_ID, HF_Name) VALUES (@p0, @p1)", id, "Facility " + id);
            return id;
        }

        static string Cart(string facility)
        {
            string id = Unique("C");
            Sql("INSERT INTO Cart (CT_ID, CT_Description, HF_ID) VALUES (@p0, @p1, @p2)", id, "List " + id, facility);
            return id;
        }

        internal static void Schedule(string facility, int day, string description, string cart)
        {
            // The CTE inserts the schedule and passes its generated SH_ID to the item insert, so a
            // schedule with one cart is one statement. The cast to short sends day as a smallint
            // parameter.
            Sql("WITH s AS (INSERT INTO Schedule (SH_DayOfWeek, HF_ID, SH_Description) VALUES (@p0, @p1, @p2) RETURNING SH_ID) " +
                "INSERT INTO ScheduleItem (CT_ID, SH_ID) SELECT @p3, SH_ID FROM s", (short)day, facility, description, cart);
        }

        // The schedules of a facility on Monday, as "description:cart,cart;..."
        static string Schedules(string facility)
        {
            // For example, "Kept" with cart C1 and "Old" with no carts give "Kept:C1;Old:". With
            // no Monday schedules, string_agg yields NULL, which arrives as DBNull, and as string
            // turns it into null for Assert.Null.
            return Sql("SELECT string_agg(s.SH_Description || ':' || COALESCE((SELECT string_agg(CT_ID, ',' ORDER BY CT_ID) " +
                "FROM ScheduleItem i WHERE i.SH_ID = s.SH_ID), ''), ';') FROM Schedule s WHERE s.HF_ID = @p0 AND s.SH_DayOfWeek = 1", facility) as string;
        }

        // Logged in as the seeded Manager, in Add mode (the page opens in it), facility and Monday picked.
        static Browser Manage(string facility, string mode = null)
        {
            // LogIn fails the test unless the login lands on ManageScheduleForm.
            var b = LogIn("cmdManageScheds", "/ManageScheduleForm.aspx");
            if (mode != null)
                b.Post(mode, mode.Substring(3));
            // The facility and day are picked after the mode, so the lists of that mode are filled
            // for them.
            b.Post("cboFacilities", facility, "cboWeekDays", "Monday");
            return b;
        }

        static Browser View(string facility)
        {
            var b = Open("cmdViewSchedule");
            b.Post("cboFacility", facility);
            return b;
        }

        /// <summary>
        /// The weekday's enum name, e.g. "Monday", which the printable page must show.
        /// </summary>
        static string Today => DateTime.Today.DayOfWeek.ToString();

        [Fact]
        public void AddsScheduleWithItsCarts()
        {
            string hf = Facility(), cart = Cart(hf);
            // A second cart, so that the chosen one has to be picked out of more than one.
            Cart(hf);
            var b = Manage(hf);
            b.Post("lstCarts", cart, "cmdAddCart", ">>");
            b.Post("txtNewDesc", "Morning round", "cmdSave", "Save");
            Assert.Contains(Msg("SuccAddNewRecSchFrm"), b.Html);
            // Equal rather than Contains: exactly one schedule, holding only the chosen cart.
            Assert.Equal("Morning round:" + cart, Schedules(hf));
        }

        [Theory]
        [InlineData("", "newDescReqValidator")]
        [InlineData("Enter description", "newDescCustValidator")]
        [InlineData("Ward 3!", "newDescCustValidator")]
        public void RefusesBadDescription(string description, string validator)
        {
            string hf = Facility(), cart = Cart(hf);
            var b = Manage(hf);
            b.Post("lstCarts", cart, "cmdAddCart", ">>");
            b.Post("txtNewDesc", description, "cmdSave", "Save");
            Assert.True(Shown(b, validator));
            Assert.Null(Schedules(hf));
        }

        [Fact]
        public void RefusesScheduleWithoutCarts()
        {
            string hf = Facility();
            Cart(hf);
            var b = Manage(hf);
            b.Post("txtNewDesc", "Empty", "cmdSave", "Save");
            // The cart list validator refuses a schedule whose scheduled list is empty.
            Assert.True(Shown(b, "schedCartListValidator"));
            Assert.Null(Schedules(hf));
        }

        [Fact]
        public void EditsRenamesAndMovesCarts()
        {
            string hf = Facility(), oldCart = Cart(hf), newCart = Cart(hf), hf2 = Facility(), cart2 = Cart(hf2);
            Schedule(hf, 1, "Old name", oldCart);
            // "Kept" stays unchanged, which is why the later check on hf uses Contains.
            Schedule(hf, 1, "Kept", Cart(hf));
            Schedule(hf2, 1, "Other", cart2);
            var b = Manage(hf, "cmdEdit");
            Manage(hf2, "cmdEdit");     // another manager at work meanwhile
            b.Post("lstCarts", newCart, "cmdAddCart", ">>");
            b.Post("lstScheduledCarts", oldCart, "cmdRemoveCart", "<<");
            b.Post("txtNewDesc", "New name", "cmdSave", "Save");
            Assert.Contains(Msg("SuccUpdRecSchFrm"), b.Html);
            Assert.Contains("New name:" + newCart, Schedules(hf));
            // hf2's schedule must be untouched, although another browser had it open in Edit mode.
            Assert.Equal("Other:" + cart2, Schedules(hf2));
            Assert.Equal("New name", b.FormFields()["cboDescription"]);   // the renamed one stays selected
        }

        [Fact]
        public void DeletesScheduleAfterConfirming()
        {
            string hf = Facility(), cart = Cart(hf);
            Schedule(hf, 1, "Gone", cart);
            var b = Manage(hf, "cmdDelete");
            // The first post only raises the confirmation box, and the row must still exist.
            b.Post("cmdDeleteRecord", "Delete Schedule");
            Assert.True(Shown(b, "mbxConfirmDeleteBox"));
            Assert.NotNull(Schedules(hf));
            // Setting the hidden field to 1 stands for the user's confirmation.
            b.Post("DELETE_HIDDEN_FIELD", "1");
            Assert.Contains(Msg("SuccDelRecSchFrm"), b.Html);
            Assert.Null(Schedules(hf));
            // COUNT returns a bigint, which arrives as a long, so 0L is compared. The schedule's
            // items must be gone too.
            Assert.Equal(0L, Sql("SELECT COUNT(*) FROM ScheduleItem WHERE CT_ID = @p0", cart));
        }

        [Fact]
        public void ViewsTodaysScheduleAndRemembersFacility()
        {
            string hf = Facility(), cart = Cart(hf);
            // The viewer shows today's schedules. DayOfWeek numbers Sunday as 0, the same
            // numbering as Monday 1 in Schedules.
            Schedule(hf, (int)DateTime.Today.DayOfWeek, "Today", cart);
            var b = View(hf);
            Assert.Contains(cart + " - List " + cart, b.Html);
            b.Post("cmdDone", "Done");
            Assert.EndsWith("MainForm.aspx", b.Url.AbsolutePath);
            // Clicking the button again, with no facility picked, must show the same carts, so the
            // facility choice has to be kept.
            b.Click("cmdViewSchedule");
            Assert.Contains(cart + " - List " + cart, b.Html);
        }

        [Fact]
        public void PrintsScheduleAndCloses()
        {
            string hf = Facility(), cart = Cart(hf);
            Schedule(hf, (int)DateTime.Today.DayOfWeek, "Printed", cart);
            var b = View(hf);
            b.Post("cmdPrintView", "Printable View");
            Assert.EndsWith("PrintableSchedule.aspx", b.Url.AbsolutePath);
            // The date is written day/month/year with two-digit day and month.
            foreach (string text in new[] { cart + " - List " + cart, "Facility " + hf, Today, "Printed", DateTime.Today.ToString("dd/MM/yyyy") })
                Assert.Contains(text, b.Html);
            b.Post("cmdClose", "Close");
            Assert.EndsWith("ViewScheduleForm.aspx", b.Url.AbsolutePath);

            // another user prints another facility's schedule; this user's printable page stays theirs
            string hf2 = Facility();
            Schedule(hf2, (int)DateTime.Today.DayOfWeek, "Printed", Cart(hf2));
            View(hf2).Post("cmdPrintView", "Printable View");
            b.Get("PrintableSchedule.aspx");
            // The trailing "<" makes the facility name end there, so a different facility's page
            // cannot match.
            Assert.Contains("Facility " + hf + "<", b.Html);
        }

        [Fact]
        public void SaysWhenNothingToPrint()
        {
            var b = View(Facility());
            // A facility with no schedules shows the no-schedules text, and printing then gives
            // the info message instead of the page.
            Assert.Contains("No schedules exist", b.Html);
            b.Post("cmdPrintView", "Printable View");
            Assert.Contains(Msg("InfNoScheduleToPrint"), b.Html);
        }
    }
}
