<%@ Page Title="Add gerbil care advice" Language="C#" AutoEventWireup="true" CodeBehind="../AddNewGerbAdvice.aspx.cs" Inherits="WebScriptingStartup.AddNewGerbAdvice" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Add gerbil care advice</title>
</head>
<body>
    <form id="form1" runat="server" enctype="multipart/form-data">
        <p><a href="../GerbCareAdvice.aspx">Gerbil care advice</a></p>
        <h1>Add gerbil care advice</h1>
        <p>Title: <asp:TextBox ID="tbAdviceTitle" runat="server" /></p>
        <p><asp:TextBox ID="tbAdviceText" runat="server" TextMode="MultiLine" Rows="10" Columns="60" /></p>
        <asp:SqlDataSource ID="SqlDataSource2" runat="server" ConnectionString="<%$ ConnectionStrings:dorledorConnectionString %>"
            SelectCommand="SELECT Id, TagName FROM Tags WHERE Animal = 'Gerbil' ORDER BY TagName" />
        <p>Tags:</p>
        <asp:CheckBoxList ID="cbTags" runat="server" DataSourceID="SqlDataSource2" DataTextField="TagName" DataValueField="Id" RepeatLayout="Flow" />
        <p>New tags (comma-separated): <asp:TextBox ID="tbAddNewTag" runat="server" /></p>
        <p>Picture: <asp:FileUpload ID="fuAdvicePic" runat="server" /></p>
        <p><asp:Button ID="btnAdviceSubmit" runat="server" Text="Add advice" OnClick="btnAdviceSubmit_Click" /></p>
        <asp:Label ID="lblmsg" runat="server" />
    </form>
</body>
</html>
