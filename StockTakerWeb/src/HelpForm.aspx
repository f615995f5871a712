<%@ Page Language="C#" AutoEventWireup="false" Inherits="StockTaker.HelpForm" %>
<!DOCTYPE html>
<html>
<head><title>StockTaker - Help</title></head>
<body>
    <form id="Form1" runat="server">
        <a id="top"></a>
        <asp:Image ID="imgPageHeader" runat="server" ImageUrl="images/placeholder.gif" AlternateText="StockTaker" Width="600" Height="40" />
        <h1><asp:Label ID="lblTitle" runat="server" Text="StockTaker Help" /></h1>
        <ul>
            <li><asp:HyperLink ID="hlkView" runat="server" NavigateUrl="#view" Text="View Schedule" /></li>
            <li><asp:HyperLink ID="hlkManage" runat="server" NavigateUrl="#manage" Text="Manage Schedules" /></li>
            <li><asp:HyperLink ID="hlkFacilies" runat="server" NavigateUrl="#facilities" Text="Health Facilities" /></li>
            <li><asp:HyperLink ID="hlkCarts" runat="server" NavigateUrl="#carts" Text="Stock Lists" /></li>
            <li><asp:HyperLink ID="hlkUsers" runat="server" NavigateUrl="#users" Text="Users" /></li>
        </ul>

        <h2 id="view"><asp:Label ID="Label1" runat="server" Text="View Schedule" /></h2>
        <p>Pick a health facility, a day of the week (today is preselected) and a schedule description
        to see the stock lists to count. Print shows a printable copy; Done returns to the main page and
        remembers the facility for your next visit.</p>
        <asp:HyperLink ID="hlkViewTop" runat="server" NavigateUrl="#top" Text="Top" />

        <h2 id="manage"><asp:Label ID="lblManage" runat="server" Text="Manage Schedules" /></h2>
        <p>Log in as a Manager or Administrator. To add a schedule, pick the facility and day, move stock
        lists into the schedule, enter a description and Save. To edit one, pick its description, change it
        and Save. Delete removes the schedule and its stock lists after you confirm.</p>
        <asp:HyperLink ID="HyperLink1" runat="server" NavigateUrl="#top" Text="Top" />

        <h2 id="facilities"><asp:Label ID="lblFacilities" runat="server" Text="Health Facilities" /></h2>
        <p>Add a facility with its id, name and input, output and NPR folders (full paths ending with a
        backslash, for folders that exist). Pick a facility to edit or delete it; a facility that stock
        lists still use cannot be deleted.</p>
        <asp:HyperLink ID="hlkFacilityTop" runat="server" NavigateUrl="#top" Text="Top" />

        <h2 id="carts"><asp:Label ID="lblCarts" runat="server" Text="Stock Lists" /></h2>
        <p>Add a stock list with its id, description and facility. Pick one to edit or delete it; a
        scheduled stock list cannot be deleted or moved to another facility.</p>
        <asp:HyperLink ID="HyperLink2" runat="server" NavigateUrl="#top" Text="Top" />

        <h2 id="users"><asp:Label ID="lblUsers" runat="server" Text="Users" /></h2>
        <p>Log in as a Manager. Add a user with a name (no spaces), password and role. Pick a user to
        edit, change the password or delete; you cannot delete yourself.</p>
        <asp:HyperLink ID="HyperLink3" runat="server" NavigateUrl="#top" Text="Top" />

        <p><asp:HyperLink ID="hlkExit" runat="server" NavigateUrl="MainForm.aspx" Text="Exit" /></p>
    </form>
</body>
</html>
