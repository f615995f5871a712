<%@ Page Language="C#" AutoEventWireup="false" Inherits="StockTaker.LoginForm" %>
<!DOCTYPE html>
<html>
<head><title>StockTaker - Log in</title></head>
<body>
    <form id="Form1" runat="server" defaultbutton="cmdLogin">
        <asp:Image ID="imgPageHeader" runat="server" ImageUrl="images/placeholder.gif" AlternateText="StockTaker" Width="600" Height="40" />
        <h1><asp:Label ID="lblLogin" runat="server" Text="Log in" /></h1>
        <table>
            <tr>
                <td><asp:Label ID="lblUserName" runat="server" Text="User name:" AssociatedControlID="txtUserName" /></td>
                <td><asp:TextBox ID="txtUserName" runat="server" MaxLength="20" />
                    <asp:RequiredFieldValidator ID="m_UserNameReqValidator" runat="server" ControlToValidate="txtUserName" ErrorMessage="Enter your user name." Display="Dynamic" /></td>
            </tr>
            <tr>
                <td><asp:Label ID="lblPassword" runat="server" Text="Password:" AssociatedControlID="txtPassword" /></td>
                <td><asp:TextBox ID="txtPassword" runat="server" TextMode="Password" MaxLength="20" />
                    <asp:RequiredFieldValidator ID="m_PasswordReqValidator" runat="server" ControlToValidate="txtPassword" ErrorMessage="Enter your password." Display="Dynamic" /></td>
            </tr>
        </table>
        <p><asp:Label ID="lblFailedLogin" runat="server" ForeColor="Red" Visible="false" /></p>
        <asp:Button ID="cmdLogin" runat="server" Text="Log in" />
        <asp:Button ID="cmdCancel" runat="server" Text="Cancel" CausesValidation="false" />
    </form>
</body>
</html>
