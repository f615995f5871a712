<%@ Page Language="C#" AutoEventWireup="false" Inherits="StockTaker.ViewScheduleForm" %>
<!DOCTYPE html>
<html>
<head>
    <title>View Schedule</title>
</head>
<body>
<form id="ViewScheduleForm" method="post" runat="server">
    <asp:Image ID="imgPageHeader" runat="server" ImageUrl="images/placeholder.gif" AlternateText="StockTaker" />
    <h2><asp:Label ID="lblTitle" runat="server" Text="View Schedule" /></h2>
    <table>
        <tr>
            <td><asp:Label ID="lblSelectFacility" runat="server" Text="Health facility:" /></td>
            <td><asp:DropDownList ID="cboFacility" runat="server" AutoPostBack="true" /></td>
        </tr>
        <tr>
            <td><asp:Label ID="lblWeekDay" runat="server" Text="Week day:" /></td>
            <td><asp:DropDownList ID="cboWeekDay" runat="server" AutoPostBack="true" /></td>
        </tr>
        <tr>
            <td><asp:Label ID="lblDescription" runat="server" Text="Schedule:" /></td>
            <td><asp:DropDownList ID="cboDescription" runat="server" AutoPostBack="true" Enabled="false" /></td>
        </tr>
        <tr>
            <td><asp:Label ID="lblCartsScheduled" runat="server" Text="Scheduled stock lists:" /></td>
            <td><asp:ListBox ID="lstCartsScheduled" runat="server" Rows="10" Width="300" /></td>
        </tr>
    </table>
    <p><asp:Label ID="mbxMessageBox" runat="server" ForeColor="Red" /></p>
    <p>
        <asp:Button ID="cmdPrintView" runat="server" Text="Printable View" />
        <asp:Button ID="cmdHelp" runat="server" Text="Help" />
        <asp:Button ID="cmdDone" runat="server" Text="Done" />
    </p>
</form>
</body>
</html>
