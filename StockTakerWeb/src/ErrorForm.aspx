<%@ Page Language="C#" AutoEventWireup="false" Inherits="StockTaker.ErrorForm" %>
<!DOCTYPE html>
<html>
<head><title>StockTaker - Error</title></head>
<body>
    <form id="Form1" runat="server">
        <h1><asp:Label ID="lblTitle" runat="server" Text="StockTaker" /></h1>
        <p><asp:Label ID="lblErrorIntro" runat="server" Text="An error occurred:" /></p>
        <p><asp:Label ID="lblError" runat="server" ForeColor="Red" /></p>
        <asp:Button ID="cmdOk" runat="server" Text="OK" />
    </form>
</body>
</html>
