<%@ Page Language="C#" AutoEventWireup="false" Inherits="StockTaker.MainForm" %>
<!DOCTYPE html>
<html>
<head><title>StockTaker</title></head>
<body>
    <form id="Form1" runat="server">
        <asp:Image ID="imgPageHeader" runat="server" ImageUrl="images/placeholder.gif" AlternateText="StockTaker" Width="600" Height="40" />
        <h1><asp:Label ID="lblTitle" runat="server" Text="StockTaker" /></h1>
        <asp:Panel ID="pnlStockTaker" runat="server">
            <h2><asp:Label ID="lblStockTaker" runat="server" Text="Stock Taking" /></h2>
            <table>
                <tr>
                    <td><asp:ImageButton ID="cmdViewSchedule" runat="server" ImageUrl="images/placeholder.gif" AlternateText="View Schedule" Width="32" Height="32" /></td>
                    <td><asp:Label ID="lblViewSchedule" runat="server" Text="View Schedule" /></td>
                </tr>
                <tr>
                    <td><asp:ImageButton ID="cmdManageScheds" runat="server" ImageUrl="images/placeholder.gif" AlternateText="Manage Schedules" Width="32" Height="32" /></td>
                    <td><asp:Label ID="lblManageSchedule" runat="server" Text="Manage Schedules" /></td>
                </tr>
                <tr>
                    <td><asp:ImageButton ID="cmdManageSchedUsers" runat="server" ImageUrl="images/placeholder.gif" AlternateText="Manage Users" Width="32" Height="32" /></td>
                    <td><asp:Label ID="lblManageSchedUsers" runat="server" Text="Manage Users" /></td>
                </tr>
                <tr>
                    <td><asp:ImageButton ID="cmdManageInventoryLocations" runat="server" ImageUrl="images/placeholder.gif" AlternateText="Inventory Locations" Width="32" Height="32" OnClick="cmdManageInventoryLocations_Click" /></td>
                    <td><asp:Label ID="lblManageInventoryLocations" runat="server" Text="Inventory Locations" /></td>
                </tr>
            </table>
        </asp:Panel>
        <asp:Panel ID="pnlStockReceiver" runat="server">
            <h2><asp:Label ID="lblStockReceiver" runat="server" Text="Stock Receiving" /></h2>
            <table>
                <tr>
                    <td><asp:ImageButton ID="cmdDelDetails" runat="server" ImageUrl="images/placeholder.gif" AlternateText="Delivery Details" Width="32" Height="32" /></td>
                    <td><asp:Label ID="lblDeliveryDetails" runat="server" Text="Delivery Details" /></td>
                </tr>
                <tr>
                    <td><asp:ImageButton ID="cmdDelivPersonnel" runat="server" ImageUrl="images/placeholder.gif" AlternateText="Delivery Personnel" Width="32" Height="32" /></td>
                    <td><asp:Label ID="lblDelPersonnel" runat="server" Text="Delivery Personnel" /></td>
                </tr>
            </table>
        </asp:Panel>
        <p><a href="RssProxy.aspx">News</a></p>
        <p><asp:Label ID="lblVersion" runat="server" /></p>
    </form>
</body>
</html>
