<%@ Page Title="Log in" Language="C#" AutoEventWireup="true" CodeBehind="Login.aspx.cs" Inherits="WebScriptingStartup.Account.Login" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Log in</title>
</head>
<body>
    <form id="form1" runat="server">
        <p><a href="../Default.aspx">Home</a> | <a href="Register.aspx">Register</a></p>
        <h1>Log in</h1>
        <p class="error"><asp:Literal ID="FailureText" runat="server" /></p>
        <p>Email: <asp:TextBox ID="Email" runat="server" TextMode="Email" /></p>
        <p>Password: <asp:TextBox ID="Password" runat="server" TextMode="Password" /></p>
        <p><asp:Button ID="LogIn" runat="server" Text="Log in" OnClick="LogIn_Click" /></p>
    </form>
</body>
</html>
