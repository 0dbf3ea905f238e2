<%@ Page Title="Add Tools from Excel" Language="C#" MasterPageFile="~/Site1.Master" AutoEventWireup="true" CodeBehind="add_material_info.aspx.cs" Inherits="GarviVan.add_material_info" %>

<asp:Content ID="Content2" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <h2>Add Tools from Excel</h2>
    <p>A header row, then the tool serial numbers in column A</p>
    <p><asp:FileUpload ID="FileUploadProduct" runat="server" accept=".xlsx" required="required" /></p>
    <asp:Button ID="btnAddMaterial" runat="server" Text="Upload" OnClick="btnAddMaterial_Click" />
</asp:Content>
