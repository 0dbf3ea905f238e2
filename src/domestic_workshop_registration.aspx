<%@ Page Title="Register Domestic Workshop" Language="C#" MasterPageFile="~/Site1.Master" AutoEventWireup="true" CodeBehind="domestic_workshop_registration.aspx.cs" Inherits="GarviVan.add_domestic_workshop" %>

<asp:Content ID="Content2" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <h2>Register Domestic Workshop</h2>
    <p>Workshop id <asp:TextBox ID="code" runat="server"></asp:TextBox></p>
    <p>Name <asp:TextBox ID="name" runat="server"></asp:TextBox></p>
    <p>Mobile number <asp:TextBox ID="contact" runat="server"></asp:TextBox>
        <asp:RegularExpressionValidator ID="RegularExpressionValidator1" runat="server" ControlToValidate="contact"
            ValidationExpression="^[0-9]{10}$" Display="Dynamic" ErrorMessage="Enter a 10-digit mobile number"></asp:RegularExpressionValidator></p>
    <p>E-mail <asp:TextBox ID="mail" runat="server" TextMode="Email"></asp:TextBox></p>
    <p>Zone <asp:DropDownList ID="Select2" runat="server" AutoPostBack="true" OnSelectedIndexChanged="Select2_SelectedIndexChanged1">
            <asp:ListItem>Select Zone</asp:ListItem>
            <asp:ListItem>North</asp:ListItem>
            <asp:ListItem>South</asp:ListItem>
            <asp:ListItem>East</asp:ListItem>
            <asp:ListItem>West</asp:ListItem>
            <asp:ListItem>Central</asp:ListItem>
            <asp:ListItem>North East</asp:ListItem>
        </asp:DropDownList></p>
    <p>State <asp:DropDownList ID="state1" runat="server" AutoPostBack="true" OnSelectedIndexChanged="state1_SelectedIndexChanged1">
            <asp:ListItem>Select State</asp:ListItem>
        </asp:DropDownList></p>
    <p>City <asp:DropDownList ID="city" runat="server">
            <asp:ListItem>Select City</asp:ListItem>
        </asp:DropDownList></p>
    <p>Address <asp:TextBox ID="address" runat="server"></asp:TextBox></p>
    <asp:Button ID="btnAddWorkshop" runat="server" Text="Add Workshop" OnClick="btnAddWorkshop_Click" />
</asp:Content>
