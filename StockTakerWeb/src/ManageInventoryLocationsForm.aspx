<%@ Page Language="C#" MasterPageFile="~/StockTakerWeb/StockTaker.Master" AutoEventWireup="true" Inherits="StockTaker.ManageInventoryLocationsForm" %>
<asp:Content ID="cntInventoryLocations" ContentPlaceHolderID="StockTakerContent" runat="server">
    <h1>Inventory Locations</h1>
    <p>
        Name <asp:TextBox ID="txtName" runat="server" MaxLength="50" />
        <asp:CheckBox ID="chkExclude" runat="server" Text="Exclude" />
        <asp:Button ID="cmdAdd" runat="server" Text="Add" OnClick="cmdAdd_Click" />
        <asp:Button ID="cmdCancel" runat="server" Text="Cancel" OnClick="cmdCancel_Click" />
    </p>
    <p><asp:Label ID="mbxMessageBox" runat="server" /></p>
    <asp:DataGrid ID="dgUsers" runat="server" AutoGenerateColumns="false" CellPadding="3"
        OnEditCommand="dgUsers_EditCommand" OnUpdateCommand="dgUsers_UpdateCommand"
        OnCancelCommand="dgUsers_CancelCommand" OnDeleteCommand="dgUsers_DeleteCommand">
        <Columns>
            <asp:EditCommandColumn ButtonType="PushButton" EditText="Edit" UpdateText="Update" CancelText="Cancel" />
            <asp:TemplateColumn>
                <ItemTemplate>
                    <asp:HiddenField ID="hfId" runat="server" Value='<%# Eval("Id") %>' />
                </ItemTemplate>
            </asp:TemplateColumn>
            <asp:TemplateColumn HeaderText="Name">
                <ItemTemplate>
                    <asp:Label ID="lblName" runat="server" Text='<%# Eval("Name") %>' />
                </ItemTemplate>
                <EditItemTemplate>
                    <asp:TextBox ID="txtEditName" runat="server" MaxLength="50" Text='<%# Eval("Name") %>' />
                </EditItemTemplate>
            </asp:TemplateColumn>
            <asp:TemplateColumn HeaderText="Exclude">
                <ItemTemplate>
                    <asp:CheckBox ID="chkShowExclude" runat="server" Enabled="false" Checked='<%# Eval("Exclude") %>' />
                </ItemTemplate>
                <EditItemTemplate>
                    <asp:CheckBox ID="chkEditExclude" runat="server" Checked='<%# Eval("Exclude") %>' />
                </EditItemTemplate>
            </asp:TemplateColumn>
            <asp:ButtonColumn ButtonType="PushButton" CommandName="Delete" Text="Delete" />
        </Columns>
    </asp:DataGrid>
    <p>
        <asp:Button ID="cmdHelp" runat="server" Text="Help" OnClick="cmdHelp_Click" />
        <asp:Button ID="cmdDone" runat="server" Text="Done" OnClick="cmdDone_Click" />
    </p>
</asp:Content>
