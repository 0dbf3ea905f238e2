<%@ Page Title="Users" Language="C#" MasterPageFile="~/Site1.Master" AutoEventWireup="true" CodeBehind="show_user.aspx.cs" Inherits="GarviVan.show_user" %>

<asp:Content ID="Content2" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <h2>Users</h2>
    <p>Search <asp:TextBox ID="txtSearch" runat="server" AutoPostBack="true" OnTextChanged="Search"></asp:TextBox></p>
    <asp:GridView ID="GridView1" runat="server" AutoGenerateColumns="false" DataKeyNames="id" AllowPaging="true" PageSize="10"
        OnPageIndexChanging="OnPaging" OnRowEditing="OnRowEditing" OnRowUpdating="OnRowUpdating"
        OnRowCancelingEdit="OnRowCancelingEdit" OnRowDeleting="OnRowDeleting" OnRowDataBound="OnRowDataBound">
        <Columns>
            <asp:BoundField DataField="id" HeaderText="Id" ReadOnly="true" />
            <asp:TemplateField HeaderText="Name">
                <ItemTemplate><%# Eval("name") %></ItemTemplate>
                <EditItemTemplate><asp:TextBox ID="txtName" runat="server" Text='<%# Eval("name") %>'></asp:TextBox></EditItemTemplate>
            </asp:TemplateField>
            <asp:TemplateField HeaderText="User name">
                <ItemTemplate><%# Eval("user_name") %></ItemTemplate>
                <EditItemTemplate><asp:TextBox ID="txtUserName" runat="server" Text='<%# Eval("user_name") %>'></asp:TextBox></EditItemTemplate>
            </asp:TemplateField>
            <asp:TemplateField HeaderText="Password">
                <EditItemTemplate>
                    <asp:TextBox ID="txtPassword" runat="server" TextMode="Password"></asp:TextBox>
                    <asp:CustomValidator ID="CustomValidator1" runat="server" ControlToValidate="txtPassword" OnServerValidate="UserCustomValidate"
                        Display="Dynamic" ErrorMessage="Weak password"></asp:CustomValidator>
                </EditItemTemplate>
            </asp:TemplateField>
            <asp:TemplateField HeaderText="Role">
                <ItemTemplate><%# Eval("role") %></ItemTemplate>
                <EditItemTemplate><asp:DropDownList ID="ddlRole" runat="server"></asp:DropDownList></EditItemTemplate>
            </asp:TemplateField>
            <asp:CommandField ShowEditButton="true" ShowDeleteButton="true" />
        </Columns>
    </asp:GridView>
</asp:Content>
