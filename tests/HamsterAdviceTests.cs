/*
 * Exercises the hamster advice pages as a visitor would, using a Browser that fetches pages and
 * posts forms. OpenFirstHamsterArticle leaves a browser on an article page, so that browser's
 * later Posts submit that article's comment and tag forms. Each test then checks the HTML that
 * comes back. ArticleCount confirms that adding tags leaves the home page's article links
 * unchanged.
 */
using System.Text.RegularExpressions;

namespace WebScriptingStartup.Tests;

public class HamsterAdviceTests
{
    private static async Task<Browser> OpenFirstHamsterArticle()
    {
        var browser = new Browser();
        string home = await browser.Get("Default.aspx");
        // Follows the first advice link in the home page's HTML, so every test that uses this
        // helper works on the same article.
        await browser.Get(Regex.Match(home, "HamAdviceDetail.aspx\\?AdviceId=\\d+").Value);
        return browser;
    }

    /// <summary>
    /// Counts every AdviceId link, including repeated links to one article, so the result is only
    /// useful for comparing before and after.
    /// </summary>
    private static int ArticleCount(string html) => Regex.Matches(html, "AdviceId=\\d+").Count;

    [Fact]
    public async Task ACommentShowsUnderTheArticle()
    {
        Browser browser = await OpenFirstHamsterArticle();
        string text = "Comment " + Browser.UniqueName(8);
        string page = await browser.Post("btnCommentSubmit", new() { ["tbCommentName"] = "Tester", ["tbCommentText"] = text });
        // The name must be bold inside a comment element, followed by text containing the unique
        // comment with no tag in between.
        Assert.Matches($"class=\"comment\"><b>Tester</b>[^<]*{text}", page);
    }

    [Fact]
    public async Task TagsAreAddedToTheArticleAndListItOnTheirPage()
    {
        // Reads the count with a separate browser before any tags are added.
        int articles = ArticleCount(await new Browser().Get("Default.aspx"));
        Browser browser = await OpenFirstHamsterArticle();
        string article = browser.Url.PathAndQuery;
        string first = Browser.UniqueName(6), second = Browser.UniqueName(7);

        // Two names go in one field, separated by a comma, and both are expected to become tag
        // links.
        string page = await browser.Post("btnAddTag", new() { ["tbAddNewTag"] = $"{first}, {second}" });
        Assert.Contains($">{first}</a>", page);
        // The lookahead picks the TagId link whose anchor text is the second name.
        string tagLink = Regex.Match(page, $"AdviceByTag.aspx\\?TagId=\\d+(?=\">{second}</a>)").Value;
        // PathAndQuery begins with a slash that is trimmed before matching, e.g.
        // "/HamAdviceDetail.aspx?AdviceId=3" becomes "HamAdviceDetail.aspx?AdviceId=3".
        Assert.Contains(article.TrimStart('/'), await browser.Get(tagLink));

        // The same name again is linked to the existing tag, not added a second time.
        await browser.Get(article);
        // Goes back to the article first so the Post submits its tag form; the upper-case name
        // checks that matching ignores case.
        page = await browser.Post("btnAddTag", new() { ["tbAddNewTag"] = first.ToUpper() });
        Assert.Equal(2, Regex.Matches(page, $">{first}</a>").Count);
        // Both links must carry the same TagId.
        Assert.Single(Regex.Matches(page, $"TagId=(\\d+)\">{first}</a>").Select(m => m.Groups[1].Value).Distinct());

        Assert.Equal(articles, ArticleCount(await browser.Get("Default.aspx")));
    }

    [Theory]
    [InlineData(2, "Please add a tag with 3 or more characters")]
    [InlineData(11, "Please keep your tag below 10 characters")]
    public async Task ATagOfTheWrongLengthIsRefused(int length, string message)
    {
        Browser browser = await OpenFirstHamsterArticle();
        string tag = Browser.UniqueName(length);
        string page = await browser.Post("btnAddTag", new() { ["tbAddNewTag"] = tag });
        Assert.Contains(message, page);
        // Lengths 2 and 11 sit just outside the limits named in the messages.
        Assert.DoesNotContain($">{tag}</a>", page);
    }
}
