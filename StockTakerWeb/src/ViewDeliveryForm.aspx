<%@ Page Language="C#" AutoEventWireup="false" Inherits="StockTaker.ViewDeliveryForm" %>
<!DOCTYPE html>
<html>
<head><title>Delivery</title></head>
<body>
<form id="frmViewDelivery" runat="server">
    <asp:Image ID="imgPageHeader" runat="server" ImageUrl="images/placeholder.gif" AlternateText="StockTaker" Width="600" Height="40" />
    <h1><asp:Label ID="lblTitle" runat="server" Text="Delivery" /></h1>
    <table>
        <tr><td><asp:Label ID="lblDeptTitle" runat="server" Text="Department" /></td><td><asp:Label ID="lblDept" runat="server" /></td></tr>
        <tr><td><asp:Label ID="lblPoNumTitle" runat="server" Text="PO number" /></td><td><asp:Label ID="lblPoNum" runat="server" /></td></tr>
        <tr><td><asp:Label ID="lblDeptNumTitle" runat="server" Text="Department number" /></td><td><asp:Label ID="lblDeptNum" runat="server" /></td></tr>
        <tr><td><asp:Label ID="lblDelivererTitle" runat="server" Text="Deliverer" /></td><td><asp:Label ID="lblDeliverer" runat="server" /></td></tr>
        <tr><td><asp:Label ID="lblDateTitle" runat="server" Text="Date" /></td><td><asp:Label ID="lblDate" runat="server" /></td></tr>
        <tr><td><asp:Label ID="lblDelStatusTitle" runat="server" Text="Status" /></td><td><asp:Label ID="lblDeliveryStatus" runat="server" /></td></tr>
    </table>
    <h2><asp:Label ID="Label1" runat="server" Text="Items" /></h2>
    <asp:DataGrid ID="dgPoDetails" runat="server" AutoGenerateColumns="false" CellPadding="3">
        <Columns>
            <asp:BoundColumn DataField="LI_ItemNo" HeaderText="Item Number" />
            <asp:BoundColumn DataField="LI_ItemDesc" HeaderText="Item Description" />
            <asp:BoundColumn DataField="LI_Quantity" HeaderText="Quantity" />
        </Columns>
    </asp:DataGrid>
    <h2><asp:Label ID="lblSig" runat="server" Text="Signature" /></h2>
    <asp:Image ID="imgSignature" runat="server" AlternateText="Signature" />
    <p>
        <asp:Button ID="cmdBack" runat="server" Text="Back" />
        <asp:Button ID="cmdHelp" runat="server" Text="Help" />
    </p>
</form>
</body>
</html>
