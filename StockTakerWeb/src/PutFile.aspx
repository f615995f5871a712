<%@ Page Language="C#" MasterPageFile="~/StockTakerWeb/StockTaker.Master" AutoEventWireup="true" Inherits="StockTaker.PutFile" %>
<asp:Content ID="PutFileContent" ContentPlaceHolderID="StockTakerContent" runat="server">
    <h2><asp:Label ID="lblTitle" runat="server" Text="Upload Stock List Files" /></h2>
    <p>
        <asp:Label ID="lblSelectFacility" runat="server" Text="Health facility:" AssociatedControlID="cboFacilities" />
        <asp:DropDownList ID="cboFacilities" runat="server" />
        <asp:Button ID="btnFacilitySelect" runat="server" Text="Select" />
    </p>
    <p>
        <asp:FileUpload ID="FileUpload1" runat="server" />
        <asp:Button ID="Button1" runat="server" Text="Upload" OnClick="Button1_Click" />
        <br /><asp:Label ID="Label1" runat="server" />
    </p>
    <asp:DataGrid ID="hhtfileList" runat="server" AutoGenerateColumns="false" EnableViewState="false" CellPadding="4">
        <Columns>
            <asp:TemplateColumn HeaderText="File">
                <ItemTemplate>
                    <a href='GetFile.aspx?HFID=<%# Server.UrlEncode(cboFacilities.SelectedValue) %>&amp;T=SL&amp;FileId=<%# Server.UrlEncode((string)Eval("Name")) %>'><%# Server.HtmlEncode((string)Eval("Name")) %></a>
                </ItemTemplate>
            </asp:TemplateColumn>
            <asp:BoundColumn DataField="Length" HeaderText="Bytes" />
            <asp:BoundColumn DataField="LastWriteTime" HeaderText="Modified" />
        </Columns>
    </asp:DataGrid>
</asp:Content>
