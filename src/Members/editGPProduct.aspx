<%@ Page Title="Rate a product" Language="C#" AutoEventWireup="true" CodeBehind="../editGPProduct.aspx.cs" Inherits="WebScriptingStartup.editGPProduct" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Rate a product</title>
</head>
<body>
    <form id="form1" runat="server">
        <p><a href="../GPProductReview.aspx">Back to the products</a></p>
        <h1>Rate a product</h1>
        <p>Price: <asp:TextBox ID="tbEditPrice" runat="server" /></p>
        <p>Your rating (1 to 5): <asp:TextBox ID="tbEditRating" runat="server" /></p>
        <p><asp:Button ID="editButton" runat="server" Text="Save" OnClick="editButton_Click" /></p>
        <asp:Label ID="lblmsg" runat="server" />
    </form>
</body>
</html>
