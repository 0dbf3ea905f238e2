<%@ Page Title="Add Workshops from Excel" Language="C#" MasterPageFile="~/Site1.Master" AutoEventWireup="true" CodeBehind="add_workshop_details_via_excel.aspx.cs" Inherits="GarviVan.add_workshop_details_via_excel" %>

<asp:Content ID="Content2" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <h2>Add Workshops from Excel</h2>
    <p>A header row, then columns: B workshop id, C name, D mobile number, E e-mail, F country, G state, H location, I address</p>
    <p><asp:FileUpload ID="FileUploadProduct" runat="server" accept=".xlsx" required="required" /></p>
    <asp:Button ID="btnAddDealer" runat="server" Text="Upload" OnClick="btnAddDealer_Click1" />
</asp:Content>
