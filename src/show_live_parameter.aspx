<%@ Page Title="Live Parameters" Language="C#" MasterPageFile="~/Site1.Master" AutoEventWireup="true" CodeBehind="show_live_parameter.aspx.cs" Inherits="GarviVan.show_live_parameter" %>

<asp:Content ID="Content2" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <h2>Live Parameters</h2>
    <p>VIN <asp:TextBox ID="txtSearch" runat="server" AutoPostBack="true" OnTextChanged="txtSearch_TextChanged"></asp:TextBox></p>
    <asp:GridView ID="GridView1" runat="server" AutoGenerateColumns="false" AllowPaging="true" PageSize="10" OnPageIndexChanging="OnPaging">
        <Columns>
            <asp:BoundField DataField="vin_number" HeaderText="VIN" />
            <asp:BoundField DataField="ecu_name" HeaderText="ECU" />
            <asp:BoundField DataField="live_parameter_json" HeaderText="Live parameters" HtmlEncode="false" />
            <asp:BoundField DataField="created_on" HeaderText="Date" />
        </Columns>
    </asp:GridView>
</asp:Content>
