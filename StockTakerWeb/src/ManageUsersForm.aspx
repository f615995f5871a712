<%@ Page Language="C#" AutoEventWireup="false" Inherits="StockTaker.ManageUsersForm" %>
<!DOCTYPE html>
<html>
<head>
    <title>Manage Users</title>
    <script type="text/javascript" src="Confirm.js"></script>
</head>
<body>
<form id="frmManageUsers" runat="server">
    <asp:Image ID="imgPageHeader" runat="server" ImageUrl="images/placeholder.gif" AlternateText="StockTaker" Width="600" Height="40" />
    <h1><asp:Label ID="lblTitle" runat="server" Text="Manage Users" /></h1>
    <p>
        <asp:Button ID="cmdAdd" runat="server" Text="Add" CausesValidation="false" />
        <asp:Button ID="cmdEdit" runat="server" Text="Edit" CausesValidation="false" />
        <asp:Button ID="cmdDelete" runat="server" Text="Delete" CausesValidation="false" />
        <asp:Button ID="cmdHelp" runat="server" Text="Help" CausesValidation="false" />
        <asp:Button ID="cmdDone" runat="server" Text="Done" CausesValidation="false" />
    </p>
    <h2><asp:Label ID="lblMode" runat="server" /></h2>
    <asp:Panel ID="pnlCartPanel" runat="server">
        <table>
            <tr>
                <td><asp:Label ID="lblSelectUser" runat="server" Text="User" Visible="false" /></td>
                <td><asp:DropDownList ID="cboSelectUser" runat="server" AutoPostBack="true" Visible="false" /></td>
            </tr>
            <tr>
                <td><asp:Label ID="lblName" runat="server" Text="User name" /></td>
                <td>
                    <asp:TextBox ID="txtUser" runat="server" MaxLength="20" Visible="false" />
                    <asp:RequiredFieldValidator ID="m_UserNameReqValidator" runat="server" ControlToValidate="txtUser"
                        Display="Dynamic" EnableClientScript="false" Text="A user name is required." />
                    <asp:CustomValidator ID="m_UserNameCustValidator" runat="server" ControlToValidate="txtUser"
                        Display="Dynamic" EnableClientScript="false" />
                </td>
            </tr>
            <tr>
                <td><asp:Label ID="lblPassword" runat="server" Text="Password" /></td>
                <td>
                    <asp:TextBox ID="txtPassword" runat="server" MaxLength="20" Visible="false" />
                    <asp:Button ID="cmdChangePassword" runat="server" Text="Change Password" CausesValidation="false" Visible="false" />
                    <asp:RequiredFieldValidator ID="m_PasswordReqValidator" runat="server" ControlToValidate="txtPassword"
                        Display="Dynamic" EnableClientScript="false" Text="A password is required." />
                </td>
            </tr>
            <tr>
                <td><asp:Label ID="lblType" runat="server" Text="Role" /></td>
                <td><asp:DropDownList ID="cboType" runat="server" Visible="false" /></td>
            </tr>
        </table>
        <p>
            <asp:Button ID="cmdSave" runat="server" Text="Save" Visible="false" />
            <asp:Button ID="cmdDeleteRecord" runat="server" Text="Delete User" CausesValidation="false" Visible="false" />
            <asp:Button ID="cmdCanel" runat="server" Text="Cancel" CausesValidation="false" />
        </p>
    </asp:Panel>
    <p><asp:Label ID="mbxMessageBox" runat="server" /></p>
    <p><asp:Label ID="mbxConfirmDeleteBox" runat="server" /></p>
    <input type="hidden" name="DELETE_HIDDEN_FIELD" value="0" />
</form>
<%-- after the form: run inside it, the script would post the form before its last hidden fields (__EVENTVALIDATION) are parsed --%>
<script type="text/javascript">stConfirm('<%= mbxConfirmDeleteBox.ClientID %>', 'DELETE_HIDDEN_FIELD');</script>
</body>
</html>
