/*
 * Tests the health facility and stock list pages, each helper using its own logged-in Browser on
 * one page. Facilities are added through the page, with their input and output folders made on
 * disk first, and carts are then added under them. Some checks read or change the Cart table
 * directly to test refusals, stale edits and repeated confirmations. Mode button, selection, then
 * Save or a confirmation field are posted in that order, as a user would.
 */
using System.IO;
using System.Text.RegularExpressions;
using Xunit;
using static SiteTests.Site;

namespace SiteTests
{
    /// <summary>Health facilities (ManageFacilitiesForm) and stock lists (ManageCartsForm).</summary>
    public class FacilityCartTests
    {
        /// <summary>
        /// Logs in with the default manager account through the Manage Schedules button, then opens
        /// page.
        /// </summary>
        static Browser Page(string page)
        {
            var b = new Browser();
            b.LogIn("cmdManageScheds");
            b.Get(page);
            return b;
        }

        // Folders \tmp\sttest\<id>\in\ and \out\ made on disk, as the site reads them under MONO_IOMAP=all.
        static string Folder(string id, string name)
        {
            // The folder is made on disk with forward slashes and returned in the backslash form
            // the page takes, so id F1 with name in gives \tmp\sttest\F1\in\.
            Directory.CreateDirectory("/tmp/sttest/" + id + "/" + name);
            return "\\tmp\\sttest\\" + id + "\\" + name + "\\";
        }

        // Adds a facility through the page (named to sort first, so others' facilities don't shift the list).
        static string AddFacility(Browser b, string name = "! ")
        {
            string id = Unique("F");
            // Add switches the page to an empty form; the second post fills it in and saves it.
            b.Post("cmdAdd", "Add");
            b.Post("txtId", id, "txtDescription", name + id, "txtMIF", Folder(id, "in"), "txtMOF", Folder(id, "out"), "cmdSave", "Save");
            Assert.Contains(Msg("SuccAddNewRecHfFrm"), b.Html);
            return id;
        }

        static string AddCart(Browser b, string facility)
        {
            string id = Unique("C");
            b.Post("cmdAdd", "Add");
            // The facility is picked by its id as the dropdown's value.
            b.Post("txtCartId", id, "txtCartDescription", "List " + id, "cboFacilities", facility, "cmdSave", "Save");
            Assert.Contains(Msg("SuccAddNewRecCrtFrm"), b.Html);
            return id;
        }

        // Enters Edit or Delete mode on the stock lists page and picks the cart (the list posts back).
        static void SelectCart(Browser b, string mode, string cart)
        {
            b.Post(mode, mode);
            // Naming cboCarts as __EVENTTARGET makes the server treat the post as the list's own
            // change.
            b.Post("cboCarts", cart, "__EVENTTARGET", "cboCarts");
        }

        [Fact]
        public void FacilityAddIsListedInTheGrid()
        {
            var b = Page("ManageFacilitiesForm.aspx");
            string id = AddFacility(b);
            b.Get("ManageFacilitiesForm.aspx");
            // The id cell must be followed by the description cell, with whitespace allowed
            // between them.
            Assert.Matches(">" + id + "</td>\\s*<td>! " + id + "</td>", b.Html);
        }

        // Added rows and renamed ones take their place in the name order at once, in the grid and in
        // the list that the next Select reads by index.
        [Fact]
        public void FacilityListKeepsNameOrderAfterAddAndRename()
        {
            var b = Page("ManageFacilitiesForm.aspx");
            string ward = "Ward " + Unique("W") + " ";
            // Under one shared prefix, the M row is added first and the B row second, although B
            // sorts ahead.
            string m = AddFacility(b, ward + "M "), z = AddFacility(b, ward + "B ");
            Assert.Contains("<td>" + ward + "M " + m + "</td>", b.Html);
            Assert.Contains("<td>" + ward + "B " + z + "</td>", b.Html);
            b.Post("cmdEdit", "Edit");
            // Renaming z to the Z name moves it past m in the order. Picking m must still load m's
            // own id and input folder, so the list the Select reads by index must have been
            // reordered too.
            b.Post("cboFacilities", z, "btnFacilitySelect", "Select");
            Assert.Equal(z, b.FormFields()["txtId"]);
            b.Post("txtDescription", ward + "Z " + z, "cmdSave", "Save");
            b.Post("cboFacilities", m, "btnFacilitySelect", "Select");
            Assert.Equal(m, b.FormFields()["txtId"]);
            Assert.Contains("value=\"\\tmp\\sttest\\" + m + "\\in\\\"", b.Html);
        }

        [Fact]
        public void FacilityAddRefusesBadIdsAndFolders()
        {
            var b = Page("ManageFacilitiesForm.aspx");
            string id = AddFacility(b);
            // Each field holds one bad value, and each folder error appears after its field's
            // label.
            b.Post("txtId", "a!", "txtDescription", "x", "txtMIF", "\\tmp\\sttest\\missing" + id + "\\", "txtMOF", "\\tmp\\sttest",
                "txtNprPath", "\\", "cmdSave", "Save");
            Assert.Contains(Msg("IdFormatHfFrm"), b.Html);
            Assert.Contains("Input folder: " + Msg("InvMifMofDir"), b.Html);
            Assert.Contains("Output folder: " + Msg("InvFolderPathFormat"), b.Html);
            Assert.Contains("NPR folder: " + Msg("InvFolderInvalid"), b.Html);

            // Here the id repeats an existing one and the output folder mixes slash kinds; the
            // save must not succeed.
            b.Post("txtId", id, "txtDescription", "x", "txtMIF", Folder(id, "in"), "txtMOF", "\\tmp/sttest\\", "txtNprPath", "", "cmdSave", "Save");
            Assert.Contains(Msg("InvHfIdNotUniqueHfForm"), b.Html);
            Assert.Contains("Output folder: " + Msg("InvUncInvalidChars"), b.Html);
            Assert.DoesNotContain(Msg("SuccAddNewRecHfFrm"), b.Html);
        }

        [Fact]
        public void FacilityEditFromTheDropdown()
        {
            var b = Page("ManageFacilitiesForm.aspx");
            string id = AddFacility(b);
            b.Post("cmdEdit", "Edit");
            b.Post("cboFacilities", id, "btnFacilitySelect", "Select");
            Assert.Contains("value=\"\\tmp\\sttest\\" + id + "\\in\\\"", b.Html);
            b.Post("txtDescription", "! renamed " + id, "cmdSave", "Save");
            Assert.Contains(Msg("SuccUpdRecHfForm"), b.Html);
            Assert.Contains("<td>! renamed " + id + "</td>", b.Html);
        }

        [Fact]
        public void FacilityEditFromTheGridsEditButton()
        {
            var b = Page("ManageFacilitiesForm.aspx");
            string id = AddFacility(b);
            b.Get("ManageFacilitiesForm.aspx");
            // Takes the first postback target after this row's id cell, which is its Edit link;
            // the quote may come raw or as &#39;.
            string edit = Regex.Match(b.Html, ">" + id + "</td>.*?__doPostBack\\((?:'|&#39;)([^'&]+)", RegexOptions.Singleline).Groups[1].Value;
            // Posting only that target acts as a click on the link.
            b.Post("__EVENTTARGET", edit);
            Assert.Equal(id, b.FormFields()["txtId"]);
            b.Post("txtDescription", "! grid " + id, "cmdSave", "Save");
            Assert.Contains(Msg("SuccUpdRecHfForm"), b.Html);
            Assert.Contains("<td>! grid " + id + "</td>", b.Html);
        }

        [Fact]
        public void FacilityDeleteAfterConfirmation()
        {
            var b = Page("ManageFacilitiesForm.aspx");
            string id = AddFacility(b);
            b.Post("cmdDelete", "Delete");
            b.Post("cboFacilities", id, "btnFacilitySelect", "Select");
            // Delete Record only asks; setting DELETE_HIDDEN_FIELD to 1 then deletes, and the id
            // is gone from the whole page.
            b.Post("cmdDeleteRecord", "Delete");
            Assert.Contains("Are you sure you want to delete this health facility?", b.Html);
            b.Post("DELETE_HIDDEN_FIELD", "1");
            Assert.Contains(Msg("SuccDelRecHfForm"), b.Html);
            Assert.DoesNotContain(id, b.Html);
        }

        [Fact]
        public void FacilityDeleteRefusedWhileAStockListUsesIt()
        {
            var b = Page("ManageFacilitiesForm.aspx");
            string id = AddFacility(b);
            // The cart is added with another browser on the stock lists page, while b stays on the
            // facilities page.
            AddCart(Page("ManageCartsForm.aspx"), id);
            b.Post("cmdDelete", "Delete");
            b.Post("cboFacilities", id, "btnFacilitySelect", "Select");
            b.Post("cmdDeleteRecord", "Delete");
            // The cart under this facility blocks the delete before any confirmation is asked.
            Assert.Contains(Msg("FailDelHfHasCartsHfFrm"), b.Html);
            Assert.DoesNotContain("Are you sure", b.Html);
        }

        [Fact]
        public void CartAddIsListed()
        {
            string facility = AddFacility(Page("ManageFacilitiesForm.aspx"));
            var b = Page("ManageCartsForm.aspx");
            string cart = AddCart(b, facility);
            SelectCart(b, "cmdEdit", cart);
            // Selecting the cart in Edit mode loads its saved description and facility into the
            // form.
            Assert.Equal("List " + cart, b.FormFields()["txtCartDescription"]);
            Assert.Equal(facility, b.FormFields()["cboFacilities"]);
        }

        [Fact]
        public void CartAddRefusesBadOrDuplicateIds()
        {
            string facility = AddFacility(Page("ManageFacilitiesForm.aspx"));
            var b = Page("ManageCartsForm.aspx");
            string cart = AddCart(b, facility);
            // An id containing '!' fails the format check, and the earlier cart's id fails as not
            // unique.
            b.Post("txtCartId", "bad!", "cboFacilities", facility, "cmdSave", "Save");
            Assert.Contains(Msg("IdFormatCrtFrm"), b.Html);
            b.Post("txtCartId", cart, "cboFacilities", facility, "cmdSave", "Save");
            Assert.Contains(Msg("InvCartIdNotUniqueCrtFrm"), b.Html);
            Assert.DoesNotContain(Msg("SuccAddNewRecCrtFrm"), b.Html);
        }

        [Fact]
        public void CartEditMovesItToAnotherFacilityUnlessScheduled()
        {
            var f = Page("ManageFacilitiesForm.aspx");
            string first = AddFacility(f), second = AddFacility(f);
            var b = Page("ManageCartsForm.aspx");
            string cart = AddCart(b, first);
            SelectCart(b, "cmdEdit", cart);
            b.Post("txtCartDescription", "Moved", "cboFacilities", second, "cmdSave", "Save");
            Assert.Contains(Msg("SuccUpdRecCrtFrm"), b.Html);
            // Selecting the cart again reloads the stored values, showing that the move was saved.
            b.Post("cboCarts", cart, "__EVENTTARGET", "cboCarts");
            Assert.Equal("Moved", b.FormFields()["txtCartDescription"]);
            Assert.Equal(second, b.FormFields()["cboFacilities"]);

            // Once the cart is scheduled under second, moving it back to first is refused.
            ScheduleTests.Schedule(second, 1, "Test", cart);
            b.Post("cboFacilities", first, "cmdSave", "Save");
            Assert.Contains(Msg("InvUpdRecNewHfCrtFrm"), b.Html);

            // changed by someone else since it was chosen: not saved, and said so
            Sql("UPDATE Cart SET CT_Description = 'Elsewhere' WHERE CT_ID = @p0", cart);
            b.Post("cboFacilities", second, "cmdSave", "Save");
            Assert.Contains(Msg("FailUpdRecCrtFrm"), b.Html);
        }

        [Fact]
        public void CartDeleteAfterConfirmation()
        {
            string facility = AddFacility(Page("ManageFacilitiesForm.aspx"));
            var b = Page("ManageCartsForm.aspx");
            string cart = AddCart(b, facility);
            SelectCart(b, "cmdDelete", cart);
            b.Post("cmdDeleteRecord", "Delete");
            Assert.Contains("Are you sure you want to delete this stock list?", b.Html);
            b.Post("DELETE_HIDDEN_FIELD", "1");
            Assert.Contains(Msg("SuccDelRecCrtFrm"), b.Html);
            // The cart must be gone from the dropdown's options.
            Assert.DoesNotContain(">" + cart + "</option>", b.Html);

            // the confirmation sent again (a refresh) deletes nothing more
            object carts = Sql("SELECT COUNT(*) FROM Cart");
            b.Post("DELETE_HIDDEN_FIELD", "1");
            Assert.Contains(Msg("PageExpired"), b.Html);
            Assert.Equal(carts, Sql("SELECT COUNT(*) FROM Cart"));

            // changed by someone else before the delete is confirmed: not deleted, and said so
            string other = AddCart(Page("ManageCartsForm.aspx"), facility);
            // The cart is chosen and the delete is asked for, then its row is changed in the table
            // before the confirmation arrives.
            SelectCart(b, "cmdDelete", other);
            b.Post("cmdDeleteRecord", "Delete");
            Sql("UPDATE Cart SET CT_Description = 'Elsewhere' WHERE CT_ID = @p0", other);
            b.Post("DELETE_HIDDEN_FIELD", "1");
            Assert.Contains(Msg("FailDelRecCrtFrm"), b.Html);
            Assert.Equal(1L, Sql("SELECT COUNT(*) FROM Cart WHERE CT_ID = @p0", other));
        }

        [Fact]
        public void CartDeleteRefusedWhileScheduled()
        {
            string facility = AddFacility(Page("ManageFacilitiesForm.aspx"));
            var b = Page("ManageCartsForm.aspx");
            string cart = AddCart(b, facility);
            ScheduleTests.Schedule(facility, 1, "Test", cart);
            SelectCart(b, "cmdDelete", cart);
            b.Post("cmdDeleteRecord", "Delete");
            // A scheduled cart is refused at the first Delete, with no confirmation asked.
            Assert.Contains(Msg("MngCrtCartIsScheduled"), b.Html);
            Assert.DoesNotContain("Are you sure", b.Html);
        }
    }
}
