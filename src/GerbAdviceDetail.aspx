<%@ Page Title="Gerbil care advice" Language="C#" AutoEventWireup="true" CodeBehind="GerbAdviceDetail.aspx.cs" Inherits="WebScriptingStartup.GerbAdviceDetail" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Gerbil care advice</title>
</head>
<body>
    <form id="form1" runat="server">
        <p><a href="Default.aspx">Home</a> | <a href="GerbCareAdvice.aspx">Gerbil care advice</a></p>
        <asp:SqlDataSource ID="SqlDataSource1" runat="server" ConnectionString="<%$ ConnectionStrings:dbas15aicConnectionString %>"
            SelectCommand="SELECT Title, Author, Date, Body, JPG FROM Articles WHERE Id = @AdviceId">
            <SelectParameters>
                <asp:QueryStringParameter Name="AdviceId" QueryStringField="AdviceId" Type="Int32" />
            </SelectParameters>
        </asp:SqlDataSource>
        <asp:Repeater ID="Repeater1" runat="server" DataSourceID="SqlDataSource1">
            <ItemTemplate>
                <h1><%# Eval("Title") %></h1>
                <p>By <span class="author"><%# Eval("Author") %></span>, <%# Eval("Date", "{0:d}") %></p>
                <img src="<%# Eval("JPG") %>" alt="" />
                <p><%# Eval("Body") %></p>
            </ItemTemplate>
        </asp:Repeater>
        <h2>Tags</h2>
        <asp:SqlDataSource ID="SqlDataSource2" runat="server" ConnectionString="<%$ ConnectionStrings:dbas15aicConnectionString %>"
            SelectCommand="SELECT Tags.Id, Tags.TagName FROM Tags INNER JOIN TagAdviceJunction ON Tags.Id = TagAdviceJunction.Tag_FKid WHERE TagAdviceJunction.Advice_FKid = @AdviceId">
            <SelectParameters>
                <asp:QueryStringParameter Name="AdviceId" QueryStringField="AdviceId" Type="Int32" />
            </SelectParameters>
        </asp:SqlDataSource>
        <asp:Repeater ID="Repeater3" runat="server" DataSourceID="SqlDataSource2">
            <ItemTemplate><a class="tag" href="GerbAdviceByTag.aspx?TagId=<%# Eval("Id") %>"><%# Eval("TagName") %></a> </ItemTemplate>
        </asp:Repeater>
        <p>
            Add tags (comma-separated): <asp:TextBox ID="tbAddNewTag" runat="server" />
            <asp:Button ID="btnAddTag" runat="server" Text="Add tags" OnClick="btnAddTag_Click" />
        </p>
        <h2><asp:Label ID="Label2" runat="server" Text="Comments" /></h2>
        <asp:SqlDataSource ID="SqlDataSource3" runat="server" ConnectionString="<%$ ConnectionStrings:dbas15aicConnectionString %>"
            SelectCommand="SELECT Comments.ComAuthor, Comments.Comment, Comments.Date FROM Comments INNER JOIN CommentAdviceJunction ON Comments.Id = CommentAdviceJunction.Comment_FKid WHERE CommentAdviceJunction.Advice_FKid = @AdviceId ORDER BY Comments.Date">
            <SelectParameters>
                <asp:QueryStringParameter Name="AdviceId" QueryStringField="AdviceId" Type="Int32" />
            </SelectParameters>
        </asp:SqlDataSource>
        <asp:Repeater ID="Repeater4" runat="server" DataSourceID="SqlDataSource3">
            <ItemTemplate>
                <div class="comment"><b><%# Eval("ComAuthor") %></b>, <%# Eval("Date", "{0:g}") %>: <%# Eval("Comment") %></div>
            </ItemTemplate>
        </asp:Repeater>
        <p>Name: <asp:TextBox ID="tbCommentName" runat="server" /></p>
        <p><asp:TextBox ID="tbCommentText" runat="server" TextMode="MultiLine" Rows="4" Columns="60" /></p>
        <p><asp:Button ID="btnCommentSubmit" runat="server" Text="Post comment" OnClick="btnCommentSubmit_Click" /></p>
        <asp:Label ID="lblmsg" runat="server" />
    </form>
</body>
</html>
