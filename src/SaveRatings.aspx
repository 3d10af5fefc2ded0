<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="SaveRatings.aspx.cs" Inherits="WebScriptingStartup.SaveRatings" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Save rating</title>
</head>
<body>
    <form id="form1" runat="server">
    </form>
</body>
</html>
