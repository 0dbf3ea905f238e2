<%@ Page Title="Add User" Language="C#" MasterPageFile="~/Site1.Master" AutoEventWireup="true" CodeBehind="add_user.aspx.cs" Inherits="GarviVan.add_user" %>

<asp:Content ID="Content2" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <h2>Add User</h2>
    <p>Name <asp:TextBox ID="name" runat="server" required="required"></asp:TextBox></p>
    <p>User name <asp:TextBox ID="username" runat="server" required="required"></asp:TextBox></p>
    <p>Password <asp:TextBox ID="password" runat="server" TextMode="Password" required="required"></asp:TextBox>
        <asp:CustomValidator ID="CustomValidator1" runat="server" ControlToValidate="password" OnServerValidate="UserCustomValidate" ValidateEmptyText="true"
            Display="Dynamic" ErrorMessage="6 to 15 characters with an upper-case letter, a lower-case letter, a digit and a special character"></asp:CustomValidator></p>
    <p>Role <asp:DropDownList ID="Select1" runat="server"></asp:DropDownList></p>
    <asp:Button ID="btnAddUSer" runat="server" Text="Add User" OnClick="btnAddUSer_Click" />
</asp:Content>
