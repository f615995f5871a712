<%@ Page Language="C#" AutoEventWireup="false" Inherits="StockTaker.ManageDeliverersForm" %>
<!DOCTYPE html>
<html>
<head>
    <title>Delivery Personnel</title>
    <script type="text/javascript" src="Confirm.js"></script>
</head>
<body>
<form id="frmManageDeliverers" runat="server">
    <asp:Image ID="imgPageHeader" runat="server" ImageUrl="images/placeholder.gif" AlternateText="StockTaker" Width="600" Height="40" />
    <h1><asp:Label ID="lblTitle" runat="server" Text="Delivery Personnel" /></h1>
    <p>
        First name <asp:TextBox ID="txtFirstName" runat="server" MaxLength="50" />
        Last name <asp:TextBox ID="txtLastName" runat="server" MaxLength="50" />
        <asp:Button ID="cmdAdd" runat="server" Text="Add" />
        <asp:Button ID="cmdCancel" runat="server" Text="Cancel" />
    </p>
    <p><asp:Label ID="mbxMessageBox" runat="server" /></p>
    <asp:DataGrid ID="dgUsers" runat="server" AutoGenerateColumns="false" DataKeyField="UR_ID" CellPadding="3">
        <Columns>
            <asp:EditCommandColumn ButtonType="PushButton" EditText="Edit" UpdateText="Update" CancelText="Cancel" />
            <asp:ButtonColumn ButtonType="PushButton" CommandName="Delete" Text="Delete" />
            <asp:TemplateColumn HeaderText="First Name">
                <ItemTemplate><%# Server.HtmlEncode(Eval("UR_FirstName", "{0}")) %></ItemTemplate>
                <EditItemTemplate>
                    <asp:TextBox ID="txtEditFirstName" runat="server" MaxLength="50" Text='<%# Eval("UR_FirstName") %>' />
                </EditItemTemplate>
            </asp:TemplateColumn>
            <asp:TemplateColumn HeaderText="Last Name">
                <ItemTemplate><%# Server.HtmlEncode(Eval("UR_LastName", "{0}")) %></ItemTemplate>
                <EditItemTemplate>
                    <asp:TextBox ID="txtEditLastName" runat="server" MaxLength="50" Text='<%# Eval("UR_LastName") %>' />
                </EditItemTemplate>
            </asp:TemplateColumn>
        </Columns>
    </asp:DataGrid>
    <p>
        <asp:Button ID="cmdHelp" runat="server" Text="Help" />
        <asp:Button ID="cmdDone" runat="server" Text="Done" />
    </p>
    <p><asp:Label ID="mbxConfirmEditBox" runat="server" /></p>
    <p><asp:Label ID="mbxConfirmDeleteBox" runat="server" /></p>
    <input type="hidden" name="DELETE_HIDDEN_FIELD" value="0" />
    <input type="hidden" name="EDIT_HIDDEN_FIELD" value="0" />
    <script type="text/javascript">stConfirm('<%= mbxConfirmDeleteBox.ClientID %>', 'DELETE_HIDDEN_FIELD');</script>
    <script type="text/javascript">stConfirm('<%= mbxConfirmEditBox.ClientID %>', 'EDIT_HIDDEN_FIELD');</script>
</form>
</body>
</html>
