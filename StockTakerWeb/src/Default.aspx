<%@ Page Language="C#" AutoEventWireup="true" Inherits="StockTaker.Default" %>
<!DOCTYPE html>
<html>
<head><title>StockTaker</title></head>
<body>
    <form id="form1" runat="server">
        <a href="MainForm.aspx">StockTaker</a>
    </form>
</body>
</html>
