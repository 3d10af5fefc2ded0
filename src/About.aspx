<%@ Page Title="About" Language="C#" AutoEventWireup="true" CodeBehind="About.aspx.cs" Inherits="WebScriptingStartup.About" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>About</title>
</head>
<body>
    <h1>About</h1>
    <p>WebScriptingStartup is a site about caring for guinea pigs, gerbils and hamsters: care advice with tags and comments, and reviews of products with star ratings.</p>
    <p><a href="Default.aspx">Home</a></p>
</body>
</html>
