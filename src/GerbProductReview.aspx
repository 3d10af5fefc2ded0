<%@ Page Title="Gerbil products" Language="C#" AutoEventWireup="true" CodeBehind="GerbProductReview.aspx.cs" Inherits="WebScriptingStartup.GerbProductReview" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Gerbil products</title>
</head>
<body>
    <form id="form1" runat="server">
        <p><a href="Default.aspx">Home</a></p>
        <h1>Gerbil products</h1>
        <asp:SqlDataSource ID="SqlDataSource1" runat="server" ConnectionString="<%$ ConnectionStrings:dorledorConnectionString %>"
            SelectCommand="SELECT Products.Id, Products.ProdName, Products.Supplier, Products.Price, Products.Picture, (SELECT AVG(Ratings.Rating) FROM Ratings WHERE Ratings.fk_Product = Products.Id) AS AvgRating FROM Products WHERE Products.Animal = 'Gerbil' ORDER BY Products.Id" />
        <asp:Repeater ID="Repeater1" runat="server" DataSourceID="SqlDataSource1">
            <HeaderTemplate><table><tr><th>Product</th><th>Supplier</th><th>Price</th><th>Picture</th><th>Rating</th><th></th></tr></HeaderTemplate>
            <ItemTemplate>
                <tr class="product">
                    <td><%# Eval("ProdName") %></td>
                    <td><%# Eval("Supplier") %></td>
                    <td><%# Eval("Price") %></td>
                    <td><img src="<%# Eval("Picture") %>" alt="" width="80" /></td>
                    <td><span id="rating<%# Eval("Id") %>"><%# Eval("AvgRating", "{0:0.0}") %></span> <span class="stars" data-item="<%# Eval("Id") %>"></span></td>
                    <td><a href="Members/editGerbProduct.aspx?ProdId=<%# Eval("Id") %>">Rate</a></td>
                </tr>
            </ItemTemplate>
            <FooterTemplate></table></FooterTemplate>
        </asp:Repeater>
        <asp:PlaceHolder ID="addNewProdArea" runat="server">
            <h2>Add a product</h2>
            <p>Name: <asp:TextBox ID="tbInsertProdName" runat="server" /></p>
            <p>Supplier: <asp:TextBox ID="tbInsertSupplier" runat="server" /></p>
            <p>Price: <asp:TextBox ID="tbInsertPrice" runat="server" /></p>
            <p>Picture: <asp:TextBox ID="tbInsertPicture" runat="server" /></p>
            <p><asp:Button ID="insertButton" runat="server" Text="Add product" OnClick="insertButton_Click" /></p>
        </asp:PlaceHolder>
        <asp:Label ID="lblmsg" runat="server" />
    </form>
    <%: Scripts.Render("~/bundles/WebFormsJs") %>
</body>
</html>
