<%@ Page Title="Guinea pig advice by tag" Language="C#" AutoEventWireup="true" CodeBehind="GPAdviceByTag.aspx.cs" Inherits="WebScriptingStartup.GPAdviceByTag" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Guinea pig advice by tag</title>
</head>
<body>
    <form id="form1" runat="server">
        <p><a href="Default.aspx">Home</a></p>
        <h1>Guinea pig advice with this tag</h1>
        <asp:SqlDataSource ID="SqlDataSource1" runat="server" ConnectionString="<%$ ConnectionStrings:dbas15aicConnectionString %>"
            SelectCommand="SELECT Articles.Id, Articles.Title, Articles.Author, Articles.Date FROM Articles INNER JOIN TagAdviceJunction ON Articles.Id = TagAdviceJunction.Advice_FKid WHERE TagAdviceJunction.Tag_FKid = @TagId AND Articles.Animal = 'Guinea Pig' ORDER BY Articles.Date DESC">
            <SelectParameters>
                <asp:QueryStringParameter Name="TagId" QueryStringField="TagId" Type="Int32" />
            </SelectParameters>
        </asp:SqlDataSource>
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
