<%@ Page Language="C#" AutoEventWireup="false" Inherits="StockTaker.SelectDeliveryForm" %>
<!DOCTYPE html>
<html>
<head><title>Delivery Details</title></head>
<body>
<form id="frmSelectDelivery" runat="server">
    <asp:Image ID="imgPageHeader" runat="server" ImageUrl="images/placeholder.gif" AlternateText="StockTaker" Width="600" Height="40" />
    <h1><asp:Label ID="lblTitle" runat="server" Text="Delivery Details" /></h1>
    <asp:Panel ID="pnlFilter" runat="server">
        <p>
            <asp:Label ID="lblSelectDept" runat="server" Text="Department" />
            <asp:DropDownList ID="cboDept" runat="server" AutoPostBack="true" />
        </p>
        <p>
            <asp:Label ID="lblStartDate" runat="server" Text="Start date" />
            <asp:TextBox ID="txtStartDate" runat="server" />
            <asp:ImageButton ID="cmdSelectStart" runat="server" ImageUrl="images/placeholder.gif" AlternateText="Select start date" Width="16" Height="16" />
            <asp:Label ID="lblEndDate" runat="server" Text="End date" />
            <asp:TextBox ID="txtEndDate" runat="server" />
            <asp:ImageButton ID="cmdSelectEnd" runat="server" ImageUrl="images/placeholder.gif" AlternateText="Select end date" Width="16" Height="16" />
            <asp:Button ID="cmdClearDate" runat="server" Text="Clear" />
            <asp:CompareValidator ID="cmpValStartBeforeEnd" runat="server" ControlToValidate="txtEndDate" ControlToCompare="txtStartDate"
                Operator="GreaterThanEqual" Type="Date" Enabled="false" Text="The end date must not be before the start date." />
            <asp:Label ID="lblDateRangeErr" runat="server" Visible="false" Text="The end date must not be before the start date." />
        </p>
        <asp:Calendar ID="calDateSelect" runat="server" />
    </asp:Panel>
    <h2><asp:Label ID="lblDeliveries" runat="server" Text="Deliveries" /></h2>
    <asp:DataGrid ID="dgPOs" runat="server" AutoGenerateColumns="false" CellPadding="3">
        <Columns>
            <asp:TemplateColumn HeaderText="PO">
                <ItemTemplate>
                    <asp:HyperLink ID="lnkPo" runat="server" Text='<%# Server.HtmlEncode(Eval("DP_PO_ID", "{0}")) %>'
                        NavigateUrl='<%# "ViewDeliveryForm.aspx?PoId=" + Server.UrlEncode(Eval("DP_PO_ID", "{0}")) + "&DtId=" + Server.UrlEncode(Eval("DP_DT_ID", "{0}")) %>' />
                </ItemTemplate>
            </asp:TemplateColumn>
            <asp:TemplateColumn HeaderText="Department">
                <ItemTemplate><%# Server.HtmlEncode(Eval("DP_DT_ID", "{0}")) %></ItemTemplate>
            </asp:TemplateColumn>
            <asp:TemplateColumn HeaderText="Deliverer">
                <ItemTemplate><%# Server.HtmlEncode(Eval("FullName", "{0}")) %></ItemTemplate>
            </asp:TemplateColumn>
            <asp:BoundColumn DataField="DP_DelDate" HeaderText="Date" DataFormatString="{0:MMM dd, yyyy}" />
            <asp:TemplateColumn HeaderText="Status">
                <ItemTemplate><%# (bool)Eval("DP_Status") ? "Delivered" : "Refused" %></ItemTemplate>
            </asp:TemplateColumn>
        </Columns>
    </asp:DataGrid>
    <p>
        <asp:Button ID="cmdHelp" runat="server" Text="Help" />
        <asp:Button ID="cmdDone" runat="server" Text="Done" />
    </p>
</form>
</body>
</html>
