/*
 * Tests the user and inventory-location admin pages through the Browser alone, checking the
 * returned HTML or logging in again rather than reading the database. User tests log in as the
 * seeded manager, add users with Unique names, and pick them by the numeric option value that the
 * list shows beside each name. Location tests add rows and find each row's Edit, Update, Cancel or
 * Delete input by the row's text through RowInput.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;
using static SiteTests.Site;

namespace SiteTests
{
    /// <summary>Manage Users (ManageUsersForm) and Inventory Locations (ManageInventoryLocationsForm).</summary>
    public class UserLocationTests
    {
        static Browser ManageUsers() => LogIn("cmdManageSchedUsers", "/ManageUsersForm.aspx");

        static void AddUser(Browser b, string name, string password, string role)
        {
            // Add mode comes first; then all fields and Save go in a single post.
            b.Post("cmdAdd", "Add");
            b.Post("txtUser", name, "txtPassword", password, "cboType", role, "cmdSave", "Save");
        }

        /// <summary>Enters Edit or Delete mode and picks the user from the list (it posts back).</summary>
        static void SelectUser(Browser b, string modeButton, string name)
        {
            b.Post(modeButton, "x");
            // The option's numeric value is found by the shown name. Unique names hold only
            // letters and digits, so the name can go into the pattern as it is.
            b.Post("cboSelectUser", Regex.Match(b.Html, "value=\"(\\d+)\">" + name + "</option>").Groups[1].Value);
        }

        [Fact]
        public void AddedAdministratorLogsInThroughManageSchedules()
        {
            var b = ManageUsers();
            string name = Unique("adm");
            AddUser(b, name, "pw1", "Administrator");

            // Landing on ManageScheduleForm proves that the new password works and that an
            // Administrator gets in through the schedules button.
            LogIn("cmdManageScheds", "/ManageScheduleForm.aspx", name, "pw1");
        }

        [Fact]
        public void NameWithSpaceOrAlreadyUsedIsRefused()
        {
            var b = ManageUsers();
            string name = Unique("dup");
            AddUser(b, name, "pw", "Manager");
            // The refused names are the exact duplicate, the same name in lower case (Unique's
            // part is upper case), and the name with a space in front.
            foreach (string bad in new[] { name, name.ToLower(), "a " + name })
            {
                b.Post("txtUser", bad, "txtPassword", "pw", "cboType", "Manager", "cmdSave", "Save");
                Assert.True(Shown(b, "m_UserNameCustValidator"));
            }
            b.Post("cmdEdit", "Edit");
            // The Edit list must hold the name once, and the spaced variant must not have been
            // stored.
            Assert.Single(Regex.Matches(b.Html, ">" + name + "</option>").Cast<Match>());
            Assert.DoesNotContain(">a " + name, b.Html);
        }

        [Fact]
        public void EditChangesNameRoleAndPassword()
        {
            var b = ManageUsers();
            string name = Unique("ed"), renamed = Unique("ren");
            AddUser(b, name, "pw1", "Administrator");
            SelectUser(b, "cmdEdit", name);
            // The password box appears only after Change Password is pressed.
            Assert.DoesNotContain("name=\"txtPassword\"", b.Html);
            b.Post("cmdChangePassword", "Change Password");
            Assert.Contains("name=\"txtPassword\"", b.Html);
            b.Post("txtUser", renamed, "cboType", "Manager", "txtPassword", "pw2", "cmdSave", "Save");

            // only a Manager gets into Manage Users
            LogIn("cmdManageSchedUsers", "/ManageUsersForm.aspx", renamed, "pw2");
        }

        [Fact]
        public void DeleteAsksForConfirmationAndRefusesYourself()
        {
            var b = ManageUsers();
            string name = Unique("del");
            AddUser(b, name, "pw", "Manager");
            SelectUser(b, "cmdDelete", name);
            b.Post("cmdDeleteRecord", "Delete User");
            Assert.True(Shown(b, "mbxConfirmDeleteBox"));
            // Before confirming, the user is still listed.
            Assert.Contains(">" + name + "</option>", b.Html);
            // Confirm.js posts the form while the page loads: only the fields parsed before its script go
            b.Html = b.Html.Substring(0, b.Html.IndexOf("stConfirm("));
            b.Post("DELETE_HIDDEN_FIELD", "1");
            Assert.DoesNotContain(">" + name + "</option>", b.Html);

            // The logged-in manager tries to delete itself: the confirmation span stays empty and
            // a message box is shown instead.
            SelectUser(b, "cmdDelete", "manager");
            b.Post("cmdDeleteRecord", "Delete User");
            Assert.Matches("id=\"mbxConfirmDeleteBox\"></span>", b.Html);
            Assert.True(Shown(b, "mbxMessageBox"));
        }

        static Browser InventoryLocations() => LogIn("cmdManageInventoryLocations", "/ManageInventoryLocationsForm.aspx");

        [Fact]
        public void AddStoresNameTrimmedUpperCaseAndRefusesEmpty()
        {
            var b = InventoryLocations();
            string name = Unique("loc");
            // The padded name must come back trimmed and upper-cased, e.g. "  locAB12CD " is shown
            // as LOCAB12CD.
            b.Post("txtName", "  " + name + " ", "cmdAdd", "Add");
            Assert.Contains(">" + name.ToUpper() + "</span>", b.Html);

            // Rows are counted before the blank add; an unchanged count means nothing was stored.
            int rows = Regex.Matches(b.Html, "<tr").Count;
            b.Post("txtName", "   ", "cmdAdd", "Add");
            Assert.Matches("mbxMessageBox\">[^<]+<", b.Html);
            Assert.Equal(rows, Regex.Matches(b.Html, "<tr").Count);
        }

        [Fact]
        public void EditUpdatesAndCancelKeepsName()
        {
            var b = InventoryLocations();
            // The renamed value keeps mixed case, e.g. RenAB12CD, so the check after Update
            // expects the text exactly as typed.
            string name = Unique("LOC").ToUpper(), renamed = Unique("Ren");
            b.Post("txtName", name, "cmdAdd", "Add");
            // The >name< form matches only the cell that shows the name, not text elsewhere in
            // other rows.
            b.Post(RowInput(b, ">" + name + "<", "Edit"), "Edit");
            // In edit mode, the row's text box has the old name as its value. This post fills that
            // box with renamed and presses the row's Update.
            b.Post(RowInput(b, name, name), renamed, RowInput(b, name, "Update"), "Update");
            Assert.Contains(">" + renamed + "</span>", b.Html);

            b.Post(RowInput(b, ">" + renamed + "<", "Edit"), "Edit");
            // Cancel must throw away the typed "other", leaving no input with that value.
            b.Post(RowInput(b, renamed, renamed), "other", RowInput(b, renamed, "Cancel"), "Cancel");
            Assert.Contains(">" + renamed + "</span>", b.Html);
            Assert.DoesNotContain("value=\"other\"", b.Html);
        }

        [Fact]
        public void DeleteRemovesLocation()
        {
            var b = InventoryLocations();
            string name = Unique("LOC").ToUpper();
            b.Post("txtName", name, "cmdAdd", "Add");
            b.Post(RowInput(b, ">" + name + "<", "Delete"), "Delete");
            // The grid is still rendered, but the deleted name appears nowhere on the page.
            Assert.Contains("dgUsers", b.Html);
            Assert.DoesNotContain(name, b.Html);
        }
    }
}
