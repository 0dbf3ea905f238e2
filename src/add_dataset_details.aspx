<%@ Page Title="Add Dataset" Language="C#" MasterPageFile="~/Site1.Master" AutoEventWireup="true" CodeBehind="add_dataset_details.aspx.cs" Inherits="GarviVan.add_dataset_details" %>

<asp:Content ID="Content2" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <h2>Add Dataset</h2>
    <p>ECU <asp:DropDownList ID="SelectEcu" runat="server" AutoPostBack="true" OnSelectedIndexChanged="SelectECU_SelectedIndexChanged">
            <asp:ListItem Value="NULL">Select ECU</asp:ListItem>
        </asp:DropDownList></p>
    <p>ECU type <asp:TextBox ID="ecu_type" runat="server"></asp:TextBox></p>
    <p>Stage <asp:TextBox ID="stage" runat="server"></asp:TextBox></p>
    <p>Dataset (.hex) <asp:FileUpload ID="FileUploadProduct" runat="server" accept=".hex" /></p>
    <asp:Button ID="btnAddDealer" runat="server" Text="Add Dataset" OnClick="btnAddDataset_Click" />
</asp:Content>
