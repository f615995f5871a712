<%@ Page Language="C#" AutoEventWireup="true" Inherits="StockTaker.RssProxy" %>
<!DOCTYPE html>
<html>
<head><title>News</title></head>
<body>
    <form id="form1" runat="server">
    </form>
</body>
</html>
