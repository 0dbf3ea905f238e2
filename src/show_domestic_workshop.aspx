<%@ Page Title="Domestic Workshops" Language="C#" MasterPageFile="~/Site1.Master" AutoEventWireup="true" CodeBehind="show_domestic_workshop.aspx.cs" Inherits="GarviVan.show_domestic_workshop" %>

<asp:Content ID="Content2" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <h2>Domestic Workshops</h2>
    <p>Workshop id <asp:TextBox ID="txtSearch" runat="server" AutoPostBack="true" OnTextChanged="txtSearch_TextChanged"></asp:TextBox></p>
    <asp:GridView ID="GridView1" runat="server" AutoGenerateColumns="false" DataKeyNames="workshop_id" AllowPaging="true" PageSize="10"
        OnPageIndexChanging="OnPaging" OnRowEditing="OnRowEditing" OnRowUpdating="OnRowUpdating"
        OnRowCancelingEdit="OnRowCancelingEdit" OnRowDeleting="OnRowDeleting">
        <Columns>
            <asp:BoundField DataField="workshop_id" HeaderText="Workshop id" ReadOnly="true" />
            <asp:TemplateField HeaderText="Name">
                <ItemTemplate><%# Eval("workshop_name") %></ItemTemplate>
                <EditItemTemplate><asp:TextBox ID="txtWorkshopName" runat="server" Text='<%# Eval("workshop_name") %>'></asp:TextBox></EditItemTemplate>
            </asp:TemplateField>
            <asp:TemplateField HeaderText="Mobile number">
                <ItemTemplate><%# Eval("mobile_no") %></ItemTemplate>
                <EditItemTemplate><asp:TextBox ID="txtMobileNo" runat="server" Text='<%# Eval("mobile_no") %>'></asp:TextBox></EditItemTemplate>
            </asp:TemplateField>
            <asp:TemplateField HeaderText="E-mail">
                <ItemTemplate><%# Eval("email_id") %></ItemTemplate>
                <EditItemTemplate><asp:TextBox ID="txtEmailId" runat="server" Text='<%# Eval("email_id") %>'></asp:TextBox></EditItemTemplate>
            </asp:TemplateField>
            <asp:TemplateField HeaderText="Country">
                <ItemTemplate><%# Eval("country") %></ItemTemplate>
                <EditItemTemplate><asp:Label ID="lblCountry" runat="server" Text='<%# Eval("country") %>'></asp:Label></EditItemTemplate>
            </asp:TemplateField>
            <asp:TemplateField HeaderText="Zone">
                <ItemTemplate><%# Eval("zone") %></ItemTemplate>
                <EditItemTemplate><asp:TextBox ID="txtZone" runat="server" Text='<%# Eval("zone") %>'></asp:TextBox></EditItemTemplate>
            </asp:TemplateField>
            <asp:TemplateField HeaderText="State">
                <ItemTemplate><%# Eval("state") %></ItemTemplate>
                <EditItemTemplate><asp:TextBox ID="txtState" runat="server" Text='<%# Eval("state") %>'></asp:TextBox></EditItemTemplate>
            </asp:TemplateField>
            <asp:TemplateField HeaderText="Location">
                <ItemTemplate><%# Eval("location") %></ItemTemplate>
                <EditItemTemplate><asp:TextBox ID="txtLocation" runat="server" Text='<%# Eval("location") %>'></asp:TextBox></EditItemTemplate>
            </asp:TemplateField>
            <asp:TemplateField HeaderText="Address">
                <ItemTemplate><%# Eval("address") %></ItemTemplate>
                <EditItemTemplate><asp:TextBox ID="txtAddress" runat="server" Text='<%# Eval("address") %>'></asp:TextBox></EditItemTemplate>
            </asp:TemplateField>
            <asp:CommandField ShowEditButton="true" ShowDeleteButton="true" />
        </Columns>
    </asp:GridView>
</asp:Content>
