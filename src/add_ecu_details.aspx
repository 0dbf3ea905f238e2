<%@ Page Title="Add ECU File" Language="C#" MasterPageFile="~/Site1.Master" AutoEventWireup="true" CodeBehind="add_ecu_details.aspx.cs" Inherits="GarviVan.add_ecu_details" %>

<asp:Content ID="Content2" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <h2>Add ECU File</h2>
    <p>ECU name <asp:TextBox ID="txt_ecu" runat="server"></asp:TextBox></p>
    <p>Block details (JSON) <asp:FileUpload ID="FileUploadProduct" runat="server" accept=".json" /></p>
    <asp:Button ID="btnAddDataset" runat="server" Text="Add ECU File" OnClick="btnAddDataset_Click" />
</asp:Content>
