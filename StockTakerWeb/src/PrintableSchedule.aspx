<%@ Page Language="C#" AutoEventWireup="false" Inherits="StockTaker.PrintableSchedule" %>
<!DOCTYPE html>
<html>
<head>
    <title>Schedule</title>
</head>
<body>
<form id="PrintableSchedule" method="post" runat="server">
    <h2><asp:Label ID="lblTitle" runat="server" Text="Stock Take Schedule" /></h2>
    <p><asp:Label ID="lblDataTitle" runat="server" Text="Printed on:" /> <asp:Label ID="lblGenerationDate" runat="server" /></p>
    <table>
        <tr>
            <td><asp:Label ID="lblFacilityTitle" runat="server" Text="Health facility:" /></td>
            <td><asp:Label ID="lblFacility" runat="server" /></td>
        </tr>
        <tr>
            <td><asp:Label ID="lblWeekDayTitle" runat="server" Text="Week day:" /></td>
            <td><asp:Label ID="lblWeekDay" runat="server" /></td>
        </tr>
        <tr>
            <td><asp:Label ID="lblDescTitle" runat="server" Text="Schedule:" /></td>
            <td><asp:Label ID="lblDescription" runat="server" /></td>
        </tr>
    </table>
    <p><asp:Label ID="lblInvMnems" runat="server" Text="Stock lists:" /></p>
    <asp:Panel ID="pnlInvMnems" runat="server" />
    <p><asp:Label ID="mbxMessageBox" runat="server" ForeColor="Red" /></p>
    <p><asp:Button ID="cmdClose" runat="server" Text="Close" /></p>
</form>
</body>
</html>
