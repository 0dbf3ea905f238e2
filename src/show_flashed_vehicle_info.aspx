<%@ Page Title="Flashed Vehicles" Language="C#" MasterPageFile="~/Site1.Master" AutoEventWireup="true" CodeBehind="show_flashed_vehicle_info.aspx.cs" Inherits="GarviVan.show_flashed_vehicle_info" %>

<asp:Content ID="Content2" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <h2>Flashed Vehicles</h2>
    <p>VIN <asp:TextBox ID="txtSearch" runat="server" AutoPostBack="true" OnTextChanged="txtSearch_TextChanged"></asp:TextBox></p>
    <asp:GridView ID="GridView1" runat="server" AllowPaging="true" PageSize="10" OnPageIndexChanging="OnPaging">
    </asp:GridView>
</asp:Content>
