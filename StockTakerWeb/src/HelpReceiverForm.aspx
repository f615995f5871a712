<%@ Page Language="C#" AutoEventWireup="false" Inherits="StockTaker.HelpReceiverForm" %>
<!DOCTYPE html>
<html>
<head><title>StockTaker - Receiving Help</title></head>
<body>
    <form id="Form1" runat="server">
        <a id="top"></a>
        <asp:Image ID="imgPageHeader" runat="server" ImageUrl="images/placeholder.gif" AlternateText="StockTaker" Width="600" Height="40" />
        <h1><asp:Label ID="lblTitle" runat="server" Text="Stock Receiving Help" /></h1>
        <ul>
            <li><asp:HyperLink ID="hlkView" runat="server" NavigateUrl="#view" Text="Delivery Details" /></li>
            <li><asp:HyperLink ID="hlkUsers" runat="server" NavigateUrl="#users" Text="Delivery Personnel" /></li>
        </ul>

        <h2 id="view"><asp:Label ID="Label1" runat="server" Text="Delivery Details" /></h2>
        <p>The list shows the deliveries up to today. Pick a department, or a start and an end date, to
        narrow it; Clear shows all dates again. Open a delivery to see its line items and signature.</p>
        <asp:HyperLink ID="hlkViewTop" runat="server" NavigateUrl="#top" Text="Top" />

        <h2 id="users"><asp:Label ID="lblUsers" runat="server" Text="Delivery Personnel" /></h2>
        <p>Add a delivery person with a first and a last name. Edit or delete one from the list after
        confirming; a person with deliveries cannot be deleted.</p>
        <asp:HyperLink ID="HyperLink2" runat="server" NavigateUrl="#top" Text="Top" />

        <p><asp:HyperLink ID="hlkExit" runat="server" NavigateUrl="MainForm.aspx" Text="Exit" /></p>
    </form>
</body>
</html>
