<%@ Page Title="Add International Workshop" Language="C#" MasterPageFile="~/Site1.Master" AutoEventWireup="true" CodeBehind="add_international_workshop.aspx.cs" Inherits="GarviVan.add_international_workshop" %>

<asp:Content ID="Content2" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <h2>Add International Workshop</h2>
    <p>Workshop id <asp:TextBox ID="code" runat="server" required="required"></asp:TextBox></p>
    <p>Name <asp:TextBox ID="name" runat="server" required="required"></asp:TextBox></p>
    <p>Mobile number <asp:TextBox ID="contact" runat="server" required="required"></asp:TextBox>
        <asp:RegularExpressionValidator ID="RegularExpressionValidator1" runat="server" ControlToValidate="contact"
            ValidationExpression="^[0-9]{10}$" Display="Dynamic" ErrorMessage="Enter a 10-digit mobile number"></asp:RegularExpressionValidator></p>
    <p>E-mail <asp:TextBox ID="mail" runat="server" TextMode="Email" required="required"></asp:TextBox></p>
    <p>Country <asp:TextBox ID="country" runat="server"></asp:TextBox></p>
    <p>State <asp:TextBox ID="state" runat="server"></asp:TextBox></p>
    <p>Location <asp:TextBox ID="location" runat="server" required="required"></asp:TextBox></p>
    <p>Address <asp:TextBox ID="address" runat="server"></asp:TextBox></p>
    <asp:Button ID="btnAddDealer" runat="server" Text="Add Workshop" OnClick="btnAddDealer_Click" />
</asp:Content>
