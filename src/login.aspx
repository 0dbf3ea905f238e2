<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="WebForm2.aspx.cs" Inherits="GarviVan.WebForm2" %>

<!DOCTYPE html>
<html>
<head runat="server">
    <title>Login</title>
    <link href="/javascript/toastr/toastr.min.css" rel="stylesheet" />
    <script src="/javascript/jquery/jquery.min.js"></script>
    <script src="/javascript/toastr/toastr.min.js"></script>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server"></asp:ScriptManager>
        <asp:TextBox ID="username" runat="server" placeholder="User name" required="required"></asp:TextBox>
        <asp:TextBox ID="password" runat="server" TextMode="Password" placeholder="Password" required="required"></asp:TextBox>
        <asp:Button ID="btnLogin1" runat="server" Text="Login" OnClick="btnLogin1_Click" />
    </form>
</body>
</html>
