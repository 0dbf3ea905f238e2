<%@ Page Title="Add Employees from Excel" Language="C#" MasterPageFile="~/Site1.Master" AutoEventWireup="true" CodeBehind="add_employee_details_via_excel.aspx.cs" Inherits="GarviVan.add_employee_details_via_excel" %>

<asp:Content ID="Content2" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <h2>Add Employees from Excel</h2>
    <p>Columns: B employee id, C name, D mobile number, E e-mail</p>
    <p><asp:FileUpload ID="FileUploadProduct" runat="server" accept=".xlsx" required="required" /></p>
    <asp:Button ID="btnAddDealer" runat="server" Text="Upload" OnClick="btnAddDealer_Click1" />
</asp:Content>
