<%@ Page Language="C#" AutoEventWireup="false" Inherits="StockTaker.ManageScheduleForm" %>
<%@ Register TagPrefix="st" Namespace="StockTaker" Assembly="ListBoxValidator" %>
<!DOCTYPE html>
<html>
<head>
    <title>Manage Schedules</title>
    <script type="text/javascript" src="Confirm.js"></script>
</head>
<body>
<form id="ManageScheduleForm" method="post" runat="server">
    <input type="hidden" name="DELETE_HIDDEN_FIELD" value="0" />
    <asp:Image ID="imgPageHeader" runat="server" ImageUrl="images/placeholder.gif" AlternateText="StockTaker" />
    <h2><asp:Label ID="lblTitle" runat="server" Text="Manage Schedules" /></h2>
    <p>
        <asp:Button ID="cmdMngFacility" runat="server" Text="Health Facilities" CausesValidation="false" />
        <asp:Button ID="cmdMngStockLists" runat="server" Text="Stock Lists" CausesValidation="false" />
        <asp:Button ID="cmdMngSchedule" runat="server" Text="Schedules" Enabled="false" CausesValidation="false" />
    </p>
    <p>
        <asp:Button ID="cmdAdd" runat="server" Text="Add" Enabled="false" CausesValidation="false" />
        <asp:Button ID="cmdEdit" runat="server" Text="Edit" CausesValidation="false" />
        <asp:Button ID="cmdDelete" runat="server" Text="Delete" CausesValidation="false" />
        <b><asp:Label ID="lblMode" runat="server" Text="Add Schedule Form" /></b>
    </p>
    <asp:Panel ID="pnlManage" runat="server">
        <table>
            <tr>
                <td><asp:Label ID="lblSelectFacility" runat="server" Text="Health facility:" /></td>
                <td><asp:DropDownList ID="cboFacilities" runat="server" AutoPostBack="true" />
                    <asp:CustomValidator ID="facilityCustValidator" runat="server" ErrorMessage="Select a health facility." /></td>
            </tr>
            <tr>
                <td><asp:Label ID="lblSelectDay" runat="server" Text="Week day:" /></td>
                <td><asp:DropDownList ID="cboWeekDays" runat="server" AutoPostBack="true" />
                    <asp:CustomValidator ID="dayCustValidator" runat="server" ErrorMessage="Select a week day." /></td>
            </tr>
            <tr>
                <td><asp:Label ID="lblDescription" runat="server" Text="Schedule:" Visible="false" /></td>
                <td><asp:DropDownList ID="cboDescription" runat="server" AutoPostBack="true" Enabled="false" Visible="false" /></td>
            </tr>
            <tr>
                <td><asp:Label ID="lblNewDescription" runat="server" Text="Description:" /></td>
                <td><asp:TextBox ID="txtNewDesc" runat="server" MaxLength="20" />
                    <asp:RequiredFieldValidator ID="newDescReqValidator" runat="server" ControlToValidate="txtNewDesc" ErrorMessage="Enter a description." />
                    <asp:CustomValidator ID="newDescCustValidator" runat="server" ControlToValidate="txtNewDesc" /></td>
            </tr>
        </table>
        <table>
            <tr>
                <td><asp:Label ID="lblCarts" runat="server" Text="Stock lists:" /></td>
                <td></td>
                <td><asp:Label ID="lblScheduledCarts" runat="server" Text="Scheduled stock lists:" /></td>
            </tr>
            <tr>
                <td><asp:ListBox ID="lstCarts" runat="server" SelectionMode="Multiple" Rows="10" Width="150" /></td>
                <td>
                    <asp:Label ID="lblAdd" runat="server" Text="Add" /><br />
                    <asp:Button ID="cmdAddCart" runat="server" Text="&gt;&gt;" CausesValidation="false" /><br />
                    <asp:Label ID="lblRemove" runat="server" Text="Remove" /><br />
                    <asp:Button ID="cmdRemoveCart" runat="server" Text="&lt;&lt;" CausesValidation="false" />
                </td>
                <td><asp:ListBox ID="lstScheduledCarts" runat="server" SelectionMode="Multiple" Rows="10" Width="150" />
                    <st:ListBoxValidator ID="schedCartListValidator" runat="server" ControlToValidate="lstScheduledCarts" EnableClientScript="false" ErrorMessage="Add at least one stock list to the schedule." /></td>
            </tr>
        </table>
        <p>
            <asp:Button ID="cmdSave" runat="server" Text="Save" />
            <asp:Button ID="cmdDeleteRecord" runat="server" Text="Delete Schedule" Visible="false" CausesValidation="false" />
            <asp:Button ID="cmdCancel" runat="server" Text="Cancel" CausesValidation="false" />
        </p>
    </asp:Panel>
    <p>
        <asp:Label ID="mbxMessageBox" runat="server" ForeColor="Red" />
        <asp:Label ID="mbxConfirmDeleteBox" runat="server" />
    </p>
    <p>
        <asp:Button ID="cmdHelp" runat="server" Text="Help" CausesValidation="false" />
        <asp:Button ID="cmdDone" runat="server" Text="Done" CausesValidation="false" />
    </p>
    <script type="text/javascript">stConfirm('<%= mbxConfirmDeleteBox.ClientID %>', 'DELETE_HIDDEN_FIELD');</script>
</form>
</body>
</html>
