<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="WebForm1.aspx.cs" Inherits="GarviVan.WebForm1" %>

<!DOCTYPE html>
<html>
<head runat="server">
    <title>DTC List</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:GridView ID="GridView1" runat="server" AllowPaging="true" PageSize="10" OnPageIndexChanging="OnPaging">
        </asp:GridView>
    </form>
</body>
</html>
