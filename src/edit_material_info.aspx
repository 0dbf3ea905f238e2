<%@ Page Title="Edit Tool" Language="C#" MasterPageFile="~/Site1.Master" AutoEventWireup="true" CodeBehind="edit_material_info.aspx.cs" Inherits="GarviVan.edit_material_info" %>

<asp:Content ID="Content2" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <h2>Assign a Workshop</h2>
    <p>Tool serial number <select id="ddlToolSerialNo" runat="server"></select>
        Workshop id <asp:TextBox ID="txtWorkshopId" runat="server"></asp:TextBox>
        <asp:Button ID="btnUpdateWorkshopId" runat="server" Text="Assign" OnClick="btnUpdateWorkshopId_Click" /></p>

    <h2>Permitted Activities</h2>
    <p>Workshop id <asp:TextBox ID="txtWorkshopId1" runat="server"></asp:TextBox>
        <asp:Button ID="btnEnter" runat="server" Text="Enter" OnClick="btnEnter_Click" /></p>
    <p><asp:CheckBox ID="chkDiagnostics" runat="server" Text="Diagnostics" />
        <asp:CheckBox ID="chkVCI" runat="server" Text="VCI Enable/Disable" />
        <asp:CheckBox ID="chkAdjustment" runat="server" Text="Adjustment" />
        <asp:CheckBox ID="chkFlashing" runat="server" Text="Flashing" /></p>
    <asp:Button ID="btnUpdatePermittedActivities" runat="server" Text="Save Activities" OnClick="btnUpdatePermittedActivities_Click" />

    <h2>Tool Status</h2>
    <p>Tool serial number <asp:TextBox ID="txtToolSerialNo" runat="server"></asp:TextBox>
        <asp:Button ID="btnEnterSerialNo" runat="server" Text="Enter" OnClick="btnEnterSerialNo_Click" />
        <asp:Button ID="btnStatus" runat="server" Text="Change Status" OnClick="btnStatus_Click" /></p>
</asp:Content>
