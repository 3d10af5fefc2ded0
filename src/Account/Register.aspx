<%@ Page Title="Register" Language="C#" AutoEventWireup="true" CodeBehind="Register.aspx.cs" Inherits="WebScriptingStartup.Account.Register" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Register</title>
</head>
<body>
    <form id="form1" runat="server">
        <p><a href="../Default.aspx">Home</a></p>
        <h1>Create a new account</h1>
        <p class="error"><asp:Literal ID="ErrorMessage" runat="server" /></p>
        <p>Email: <asp:TextBox ID="Email" runat="server" TextMode="Email" /></p>
        <p>Password: <asp:TextBox ID="Password" runat="server" TextMode="Password" /></p>
        <p><asp:Button ID="CreateUser" runat="server" Text="Register" OnClick="CreateUser_Click" /></p>
    </form>
</body>
</html>
