<%@ Page Title="DTC Details" Language="C#" MasterPageFile="~/Site1.Master" AutoEventWireup="true" CodeBehind="ShowDtc.aspx.cs" Inherits="GarviVan.ShowDtc" %>

<asp:Content ID="Content2" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <h2>DTC Details</h2>
    <p>VIN <asp:TextBox ID="txtSearch" runat="server" AutoPostBack="true" OnTextChanged="txtSearch_TextChanged"></asp:TextBox>
        Workshop id <asp:TextBox ID="txtSearchWorkshop" runat="server" AutoPostBack="true" OnTextChanged="txtSearchWorkshop_TextChanged"></asp:TextBox></p>
    <p>From <asp:TextBox ID="txtdtp1" runat="server"></asp:TextBox>
        <asp:LinkButton ID="lnkpickdate1" runat="server" OnClick="lnkpickdate1_Click">Pick</asp:LinkButton>
        <asp:Calendar ID="datepicker1" runat="server" Visible="false" OnSelectionChanged="datepicker1_SelectionChanged"></asp:Calendar>
        To <asp:TextBox ID="txtdtp2" runat="server"></asp:TextBox>
        <asp:LinkButton ID="lnkpickdate2" runat="server" OnClick="lnkpickdate2_Click">Pick</asp:LinkButton>
        <asp:Calendar ID="datepicker2" runat="server" Visible="false" OnSelectionChanged="datepicker2_SelectionChanged"></asp:Calendar>
        <asp:Button ID="Button_date_data" runat="server" Text="Show" OnClick="Button_date_data_Click" /></p>
    <asp:GridView ID="GridView1" runat="server" AllowPaging="true" PageSize="10" OnPageIndexChanging="OnPaging">
    </asp:GridView>
</asp:Content>
