<%@ Page Language="C#" AutoEventWireup="false" Inherits="StockTaker.ManageCartsForm" %>
<!DOCTYPE html>
<html>
<head>
    <title>Manage Stock Lists</title>
    <script type="text/javascript" src="Confirm.js"></script>
</head>
<body>
<form id="ManageCartsForm" method="post" runat="server">
    <asp:Image ID="imgPageHeader" runat="server" ImageUrl="images/placeholder.gif" AlternateText="StockTaker" Width="600" Height="40" />
    <h1><asp:Label ID="lblTitle" runat="server" Text="Manage Stock Lists" /></h1>
    <p>
        <asp:Button ID="cmdMngSchedule" runat="server" Text="Schedules" CausesValidation="false" />
        <asp:Button ID="cmdMngStockLists" runat="server" Text="Stock Lists" CausesValidation="false" Enabled="false" />
        <asp:Button ID="cmdMngFacility" runat="server" Text="Health Facilities" CausesValidation="false" />
    </p>
    <asp:Panel ID="pnlCartPanel" runat="server">
        <p>
            <asp:Button ID="cmdAdd" runat="server" Text="Add" CausesValidation="false" />
            <asp:Button ID="cmdEdit" runat="server" Text="Edit" CausesValidation="false" />
            <asp:Button ID="cmdDelete" runat="server" Text="Delete" CausesValidation="false" />
            <b><asp:Label ID="lblMode" runat="server" /></b>
        </p>
        <p>
            <asp:Label ID="lblCart" runat="server" Text="Stock list:" Visible="false" />
            <asp:DropDownList ID="cboCarts" runat="server" AutoPostBack="true" Visible="false" />
        </p>
        <table>
            <tr>
                <td><asp:Label ID="lblCartId" runat="server" Text="Id:" /></td>
                <td><asp:TextBox ID="txtCartId" runat="server" MaxLength="10" Visible="false" />
                    <asp:RequiredFieldValidator ID="mnemReqValidator" runat="server" ControlToValidate="txtCartId" ErrorMessage="Enter the stock list id." EnableClientScript="false" />
                    <asp:CustomValidator ID="mnemLengthValidator" runat="server" ControlToValidate="txtCartId" EnableClientScript="false" /></td>
            </tr>
            <tr>
                <td><asp:Label ID="lblCartDescription" runat="server" Text="Description:" /></td>
                <td><asp:TextBox ID="txtCartDescription" runat="server" MaxLength="50" Visible="false" /></td>
            </tr>
            <tr>
                <td><asp:Label ID="lblFacility" runat="server" Text="Health facility:" /></td>
                <td><asp:DropDownList ID="cboFacilities" runat="server" Visible="false" /></td>
            </tr>
        </table>
        <p>
            <asp:Button ID="cmdSave" runat="server" Text="Save" Visible="false" />
            <asp:Button ID="cmdDeleteRecord" runat="server" Text="Delete" Visible="false" />
            <asp:Button ID="cmdCanel" runat="server" Text="Cancel" CausesValidation="false" />
        </p>
        <p><asp:Label ID="mbxMessageBox" runat="server" /></p>
        <p><asp:Label ID="mbxConfirmDeleteBox" runat="server" /></p>
    </asp:Panel>
    <p>
        <asp:Button ID="cmdHelp" runat="server" Text="Help" CausesValidation="false" />
        <asp:Button ID="cmdDone" runat="server" Text="Done" CausesValidation="false" />
    </p>
    <input type="hidden" name="DELETE_HIDDEN_FIELD" value="0" />
    <script type="text/javascript">stConfirm('<%= mbxConfirmDeleteBox.ClientID %>', 'DELETE_HIDDEN_FIELD');</script>
</form>
</body>
</html>
