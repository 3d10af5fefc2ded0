<%@ Page Title="Add guinea pig care advice" Language="C#" AutoEventWireup="true" CodeBehind="../AddNewGPAdvice.aspx.cs" Inherits="WebScriptingStartup.AddNewGPAdvice" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Add guinea pig care advice</title>
</head>
<body>
    <form id="form1" runat="server" enctype="multipart/form-data">
        <p><a href="../GPCareAdvice.aspx">Guinea pig care advice</a></p>
        <h1>Add guinea pig care advice</h1>
        <p>Title: <asp:TextBox ID="tbAdviceTitle" runat="server" /></p>
        <p><asp:TextBox ID="tbAdviceText" runat="server" TextMode="MultiLine" Rows="10" Columns="60" /></p>
        <asp:SqlDataSource ID="SqlDataSource2" runat="server" ConnectionString="<%$ ConnectionStrings:dorledorConnectionString %>"
            SelectCommand="SELECT Id, TagName FROM Tags WHERE Animal = 'Guinea Pig' ORDER BY TagName" />
        <p>Tags:</p>
        <asp:CheckBoxList ID="cbTags" runat="server" DataSourceID="SqlDataSource2" DataTextField="TagName" DataValueField="Id" RepeatLayout="Flow" />
        <p>New tags (comma-separated): <asp:TextBox ID="tbAddNewTag" runat="server" /></p>
        <p>Picture: <asp:FileUpload ID="fuAdvicePic" runat="server" /></p>
        <p><asp:Button ID="btnAdviceSubmit" runat="server" Text="Add advice" OnClick="btnAdviceSubmit_Click" /></p>
        <asp:Label ID="lblmsg" runat="server" />
    </form>
</body>
</html>
