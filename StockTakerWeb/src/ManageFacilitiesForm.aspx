<%@ Page Language="C#" AutoEventWireup="false" Inherits="StockTaker.ManageFacilitiesForm" %>
<!DOCTYPE html>
<html>
<head>
    <title>Manage Health Facilities</title>
    <script type="text/javascript" src="Confirm.js"></script>
</head>
<body>
<form id="ManageFacilitiesForm" method="post" runat="server">
    <asp:Image ID="imgPageHeader" runat="server" ImageUrl="images/placeholder.gif" AlternateText="StockTaker" Width="600" Height="40" />
    <h1><asp:Label ID="lblTitle" runat="server" Text="Manage Health Facilities" /></h1>
    <p>
        <asp:Button ID="cmdMngSchedule" runat="server" Text="Schedules" CausesValidation="false" />
        <asp:Button ID="cmdMngStockLists" runat="server" Text="Stock Lists" CausesValidation="false" />
        <asp:Button ID="cmdMngFacility" runat="server" Text="Health Facilities" CausesValidation="false" Enabled="false" />
    </p>
    <asp:Panel ID="pnlCartPanel" runat="server">
        <p>
            <asp:Button ID="cmdAdd" runat="server" Text="Add" CausesValidation="false" />
            <asp:Button ID="cmdEdit" runat="server" Text="Edit" CausesValidation="false" />
            <asp:Button ID="cmdDelete" runat="server" Text="Delete" CausesValidation="false" />
            <b><asp:Label ID="lblMode" runat="server" /></b>
        </p>
        <p>
            <asp:Label ID="lblFacility" runat="server" Text="Health facility:" Visible="false" />
            <asp:DropDownList ID="cboFacilities" runat="server" Visible="false" />
            <asp:Button ID="btnFacilitySelect" runat="server" Text="Select" CausesValidation="false" Visible="false" />
        </p>
        <table>
            <tr>
                <td><asp:Label ID="lblFacilityId" runat="server" Text="Id:" /></td>
                <td><asp:TextBox ID="txtId" runat="server" MaxLength="7" Visible="false" />
                    <asp:RequiredFieldValidator ID="m_IdRegValidator" runat="server" ControlToValidate="txtId" ErrorMessage="Enter the facility id." Text="*" EnableClientScript="false" />
                    <asp:CustomValidator ID="hfIdCustValidator" runat="server" ControlToValidate="txtId" Text="*" EnableClientScript="false" /></td>
            </tr>
            <tr>
                <td><asp:Label ID="lblFacilityDescription" runat="server" Text="Name:" /></td>
                <td><asp:TextBox ID="txtDescription" runat="server" MaxLength="50" Visible="false" />
                    <asp:RequiredFieldValidator ID="m_DescReqValidator" runat="server" ControlToValidate="txtDescription" ErrorMessage="Enter the facility name." Text="*" EnableClientScript="false" /></td>
            </tr>
            <tr>
                <td><asp:Label ID="lblMIF" runat="server" Text="Input folder:" /></td>
                <td><asp:TextBox ID="txtMIF" runat="server" MaxLength="100" Visible="false" />
                    <asp:RequiredFieldValidator ID="m_MifReqValidator" runat="server" ControlToValidate="txtMIF" ErrorMessage="Enter the input folder." Text="*" EnableClientScript="false" />
                    <asp:CustomValidator ID="m_MifCustValidator" runat="server" ControlToValidate="txtMIF" Text="*" EnableClientScript="false" /></td>
            </tr>
            <tr>
                <td><asp:Label ID="lblMOF" runat="server" Text="Output folder:" /></td>
                <td><asp:TextBox ID="txtMOF" runat="server" MaxLength="100" Visible="false" />
                    <asp:RequiredFieldValidator ID="m_MofReqValidator" runat="server" ControlToValidate="txtMOF" ErrorMessage="Enter the output folder." Text="*" EnableClientScript="false" />
                    <asp:CustomValidator ID="m_MofCustValidator" runat="server" ControlToValidate="txtMOF" Text="*" EnableClientScript="false" /></td>
            </tr>
            <tr>
                <td><asp:Label ID="lblNprPath" runat="server" Text="NPR folder:" /></td>
                <td><asp:TextBox ID="txtNprPath" runat="server" MaxLength="100" Visible="false" />
                    <asp:CustomValidator ID="m_NprCustValidator" runat="server" ControlToValidate="txtNprPath" Text="*" EnableClientScript="false" /></td>
            </tr>
        </table>
        <p>
            <asp:Button ID="cmdSave" runat="server" Text="Save" Visible="false" />
            <asp:Button ID="cmdDeleteRecord" runat="server" Text="Delete" CausesValidation="false" Visible="false" />
            <asp:Button ID="cmdCanel" runat="server" Text="Cancel" CausesValidation="false" />
        </p>
        <asp:ValidationSummary ID="valSummary" runat="server" EnableClientScript="false" />
        <p><asp:Label ID="mbxMessageBox" runat="server" /></p>
        <p><asp:Label ID="mbxConfirmDeleteBox" runat="server" /></p>
    </asp:Panel>
    <asp:DataGrid ID="dgFacilitys" runat="server" AutoGenerateColumns="false" CellPadding="4">
        <Columns>
            <asp:BoundColumn DataField="HF_Id" HeaderText="Id" />
            <asp:BoundColumn DataField="HF_Name" HeaderText="Name" />
            <asp:ButtonColumn CommandName="Edit" Text="Edit" CausesValidation="false" />
        </Columns>
    </asp:DataGrid>
    <p>
        <asp:Button ID="cmdHelp" runat="server" Text="Help" CausesValidation="false" />
        <asp:Button ID="cmdDone" runat="server" Text="Done" CausesValidation="false" />
    </p>
    <input type="hidden" name="DELETE_HIDDEN_FIELD" value="0" />
    <script type="text/javascript">stConfirm('<%= mbxConfirmDeleteBox.ClientID %>', 'DELETE_HIDDEN_FIELD');</script>
</form>
</body>
</html>
