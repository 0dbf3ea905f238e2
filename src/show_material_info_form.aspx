<%@ Page Title="Tools" Language="C#" MasterPageFile="~/Site1.Master" AutoEventWireup="true" CodeBehind="show_material_info_form.aspx.cs" Inherits="GarviVan.show_material_info" %>

<asp:Content ID="Content2" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <h2>Tools</h2>
    <p>Tool serial number <asp:TextBox ID="txtSearch" runat="server" AutoPostBack="true" OnTextChanged="txtSearch_TextChanged"></asp:TextBox></p>
    <asp:GridView ID="GridView1" runat="server" AllowPaging="true" PageSize="10" OnPageIndexChanging="OnPaging">
    </asp:GridView>
</asp:Content>
