<%@ Page Title="Gerbil advice by tag" Language="C#" AutoEventWireup="true" CodeBehind="GerbAdviceByTag.aspx.cs" Inherits="WebScriptingStartup.GerbAdviceByTag" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Gerbil advice by tag</title>
</head>
<body>
    <form id="form1" runat="server">
        <p><a href="Default.aspx">Home</a></p>
        <h1>Gerbil advice with this tag</h1>
        <asp:SqlDataSource ID="SqlDataSource1" runat="server" ConnectionString="<%$ ConnectionStrings:dbas15aicConnectionString %>"
            SelectCommand="SELECT Articles.Id, Articles.Title, Articles.Author, Articles.Date FROM Articles INNER JOIN TagAdviceJunction ON Articles.Id = TagAdviceJunction.Advice_FKid WHERE TagAdviceJunction.Tag_FKid = @TagId AND Articles.Animal = 'Gerbil' ORDER BY Articles.Date DESC">
            <SelectParameters>
                <asp:QueryStringParameter Name="TagId" QueryStringField="TagId" Type="Int32" />
            </SelectParameters>
        </asp:SqlDataSource>
        <asp:Repeater ID="Repeater1" runat="server" DataSourceID="SqlDataSource1">
            <HeaderTemplate><ul></HeaderTemplate>
            <ItemTemplate>
                <li><a href="GerbAdviceDetail.aspx?AdviceId=<%# Eval("Id") %>"><%# Eval("Title") %></a> by <%# Eval("Author") %>, <%# Eval("Date", "{0:d}") %></li>
            </ItemTemplate>
            <FooterTemplate></ul></FooterTemplate>
        </asp:Repeater>
    </form>
</body>
</html>
