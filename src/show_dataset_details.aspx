<%@ Page Title="Datasets" Language="C#" MasterPageFile="~/Site1.Master" AutoEventWireup="true" CodeBehind="show_dataset_details.aspx.cs" Inherits="GarviVan.show_dataset_details" %>

<asp:Content ID="Content2" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <h2>Datasets</h2>
    <asp:GridView ID="GridView1" runat="server" AllowPaging="true" PageSize="10" OnPageIndexChanging="OnPaging">
    </asp:GridView>
</asp:Content>
