<%@ Page Title="Home" Language="C#" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Home</title>
</head>
<body>
    <form id="form1" runat="server">
        <p>
            <a href="Account/Register.aspx">Register</a> |
            <a href="Account/Login.aspx">Log in</a>
            <asp:LoginName ID="LoginName1" runat="server" FormatString="Signed in as {0}" />
        </p>
        <h1>Caring for guinea pigs, gerbils and hamsters</h1>
        <ul>
            <li><a href="GPCareAdvice.aspx">Guinea pig care advice</a></li>
            <li><a href="GerbCareAdvice.aspx">Gerbil care advice</a></li>
            <li><a href="GPProductReview.aspx">Guinea pig products</a></li>
            <li><a href="GerbProductReview.aspx">Gerbil products</a></li>
            <li><a href="HamProductReview.aspx">Hamster products</a></li>
            <li><a href="About.aspx">About</a></li>
        </ul>
        <h2>Hamster care advice</h2>
        <asp:SqlDataSource ID="SqlDataSource1" runat="server" ConnectionString="<%$ ConnectionStrings:dbas15aicConnectionString %>"
            SelectCommand="SELECT Id, Title, Author, Date FROM Articles WHERE Animal = 'Hamster' ORDER BY Date DESC" />
        <asp:Repeater ID="Repeater1" runat="server" DataSourceID="SqlDataSource1">
            <HeaderTemplate><ul></HeaderTemplate>
            <ItemTemplate>
                <li><a href="HamAdviceDetail.aspx?AdviceId=<%# Eval("Id") %>"><%# Eval("Title") %></a> by <%# Eval("Author") %>, <%# Eval("Date", "{0:d}") %></li>
            </ItemTemplate>
            <FooterTemplate></ul></FooterTemplate>
        </asp:Repeater>
    </form>
</body>
</html>
