<%@ Page Title="Guinea pig care advice" Language="C#" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Guinea pig care advice</title>
</head>
<body>
    <form id="form1" runat="server">
        <p><a href="Default.aspx">Home</a></p>
        <h1>Guinea pig care advice</h1>
        <p><a href="Members/AddNewGPAdvice.aspx">Add advice</a></p>
        <asp:SqlDataSource ID="SqlDataSource1" runat="server" ConnectionString="<%$ ConnectionStrings:dorledorConnectionString %>"
            SelectCommand="SELECT Id, Title, Author, Date FROM Articles WHERE Animal = 'Guinea Pig' ORDER BY Date DESC, Id DESC" />
        <asp:Repeater ID="Repeater1" runat="server" DataSourceID="SqlDataSource1">
            <HeaderTemplate><ul></HeaderTemplate>
            <ItemTemplate>
                <li><a href="GPAdviceDetail.aspx?AdviceId=<%# Eval("Id") %>"><%# Eval("Title") %></a> by <%# Eval("Author") %>, <%# Eval("Date", "{0:d}") %></li>
            </ItemTemplate>
            <FooterTemplate></ul></FooterTemplate>
        </asp:Repeater>
    </form>
</body>
</html>
