/*
 * Tests the GP and Gerb advice pages end to end: articles a member adds with tags and pictures
 * must appear on the list, detail and by-tag pages, refused articles must leave no tags behind,
 * and simultaneous adds must keep their own tags. Each test registers its own account and takes
 * titles, tags and file names from UniqueName, so rows left by other tests do not match its
 * checks. AddAdvice loads the add form before posting because Browser.Post takes the form and its
 * hidden fields from the last page loaded.
 */
using System.Text.RegularExpressions;

namespace WebScriptingStartup.Tests;

/// <summary>Guinea pig and gerbil advice.</summary>
public class CareAdviceTests
{
    /// <summary>
    /// Uploaded as a picture and compared byte for byte with what the site serves back.
    /// </summary>
    private static readonly byte[] Png = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNk+M9QDwADhgGAWjR9awAAAABJRU5ErkJggg==");

    /// <summary>Fills in the add page of the signed-in browser, checking the named existing tags, and posts it.</summary>
    private static async Task<string> AddAdvice(Browser browser, string animal, string title, string newTags, string[] checkedTags, (string, string, byte[])? picture)
    {
        string form = await browser.Get($"Members/AddNew{animal}Advice.aspx");
        var fields = new Dictionary<string, string> { ["tbAdviceTitle"] = title, ["tbAdviceText"] = "Advice text.", ["tbAddNewTag"] = newTags };
        // Each checked tag posts its check box's name and value, as a browser posts a ticked box;
        // tags left out send nothing.
        foreach (Match box in checkedTags.Select(tag => CheckBoxFor(form, tag)))
            fields[box.Groups[1].Value] = box.Groups[2].Value;
        return await browser.Post("btnAdviceSubmit", fields, picture);
    }

    /// <summary>The tag's check box: its name, then its value.</summary>
    private static Match CheckBoxFor(string form, string tag) =>
        Regex.Match(form, $"name=\"(cbTags\\$\\d+)\" value=\"(\\d+)\"[^>]*>\\s*<label[^>]*>{tag}</label>");

    /// <summary>
    /// Returns the href made of target, a query name and a number, such as
    /// GPAdviceDetail.aspx?AdviceId=12, taken from the anchor whose text is exactly text; gives an
    /// empty string when no such anchor exists.
    /// </summary>
    private static string Link(string page, string target, string text) =>
        Regex.Match(page, $"{target}\\?\\w+=\\d+(?=\"[^>]*>{Regex.Escape(text)}</a>)").Value;

    [Fact]
    public async Task AGuineaPigArticleWithPictureAndTagsIsListedShownAndFoundByItsTags()
    {
        var (browser, email) = await AccountTests.Register();
        string title = "Advice " + Browser.UniqueName(8), newTag = Browser.UniqueName(8), picture = Browser.UniqueName(8) + ".png";
        string list = await AddAdvice(browser, "GP", title, newTag, ["health"], ("fuAdvicePic", picture, Png));
        // Post followed the redirect, so a successful add ends on the animal's list page.
        Assert.Equal("/GPCareAdvice.aspx", browser.Url.AbsolutePath);

        string detail = await browser.Get(Link(list, "GPAdviceDetail.aspx", title));
        Assert.Contains($"class=\"author\">{email}<", detail);
        Assert.Contains($"src=\"Files/{picture}\"", detail);
        // A new HttpClient has no cookies, so the picture is fetched without signing in;
        // GetByteArrayAsync throws on a failed status.
        Assert.Equal(Png, await new HttpClient().GetByteArrayAsync($"http://127.0.0.1:8080/Files/{picture}"));
        foreach (string tag in new[] { "health", newTag })
            Assert.Contains(title, await browser.Get(Link(detail, "GPAdviceByTag.aspx", tag)));

        // A picture of the same name for another article leaves this one's picture as it was.
        byte[] other = [.. Png, 0];
        list = await AddAdvice(browser, "GP", title + " again", "", [], ("fuAdvicePic", picture, other));
        Assert.Equal(Png, await new HttpClient().GetByteArrayAsync($"http://127.0.0.1:8080/Files/{picture}"));
        // The second picture is found through the src on its own detail page, since
        // Files/{picture} still holds the first one.
        string src = Regex.Match(await browser.Get(Link(list, "GPAdviceDetail.aspx", title + " again")), "src=\"(Files/[^\"]+)\"").Groups[1].Value;
        Assert.Equal(other, await new HttpClient().GetByteArrayAsync($"http://127.0.0.1:8080/{src}"));
    }

    [Theory]
    [InlineData("GP")]
    [InlineData("Gerb")]
    public async Task AnArticleWithAWrongPictureTagOrTitleIsRefusedWithNoneOfItsTags(string animal)
    {
        var (browser, _) = await AccountTests.Register();
        string title = "Advice " + Browser.UniqueName(8), tag = Browser.UniqueName(8), otherTag = Browser.UniqueName(8);
        // Three refusals in turn: a file name that is not a picture's, a tag under three
        // characters, and a 201-character title too long for its column.
        Assert.Contains("Please choose a picture file", await AddAdvice(browser, animal, title, "", [], ("fuAdvicePic", "notes.txt", "text"u8.ToArray())));
        Assert.Contains("Please add a tag with 3 or more characters", await AddAdvice(browser, animal, title, $"{tag}, ab", [], null));
        Assert.Contains("Error: String or binary data would be truncated.", await AddAdvice(browser, animal, new string('x', 201), otherTag, [], null));
        Assert.DoesNotContain(title, await browser.Get($"{animal}CareAdvice.aspx"));

        // The refused articles' tags are linked to no article, not to the next one added.
        string list = await AddAdvice(browser, animal, title, "", [], null);
        string detail = await browser.Get(Link(list, $"{animal}AdviceDetail.aspx", title));
        Assert.DoesNotContain(tag, detail);
        Assert.DoesNotContain(otherTag, detail);
    }

    [Fact]
    public async Task ArticlesAddedAtOnceKeepTheirOwnTags()
    {
        var writers = new List<(Browser Browser, string Animal, string Title, string Tag)>();
        // Two writers per animal, each with its own account, load the add form first so that their
        // four posts can be sent together.
        foreach (string animal in new[] { "GP", "Gerb", "GP", "Gerb" })
        {
            var (browser, _) = await AccountTests.Register();
            await browser.Get($"Members/AddNew{animal}Advice.aspx");
            writers.Add((browser, animal, "Advice " + Browser.UniqueName(8), Browser.UniqueName(8)));
        }
        await Task.WhenAll(writers.Select(w => w.Browser.Post("btnAdviceSubmit", new() { ["tbAdviceTitle"] = w.Title, ["tbAdviceText"] = "Advice text.", ["tbAddNewTag"] = w.Tag })));
        foreach (var w in writers)
        {
            string detail = await w.Browser.Get(Link(w.Browser.Html, $"{w.Animal}AdviceDetail.aspx", w.Title));
            // Of all four tags, in writer order, the detail page must contain only this writer's.
            Assert.Equal([w.Tag], writers.Select(o => o.Tag).Where(detail.Contains));
        }
    }

    [Fact]
    public async Task ATagAddedOnAGuineaPigArticleIsOfferedForNewGuineaPigAdvice()
    {
        var (browser, _) = await AccountTests.Register();
        string list = await browser.Get("GPCareAdvice.aspx");
        // Uses the first GP article on the list, so at least one must already exist.
        await browser.Get(Regex.Match(list, "GPAdviceDetail.aspx\\?AdviceId=\\d+").Value);
        string tag = Browser.UniqueName(8);
        Assert.Contains($">{tag}</a>", await browser.Post("btnAddTag", new() { ["tbAddNewTag"] = tag }));
        Assert.True(CheckBoxFor(await browser.Get("Members/AddNewGPAdvice.aspx"), tag).Success);
    }

    [Fact]
    public async Task GerbilAdviceTakesCommentsAndStaysOffTheGuineaPigPages()
    {
        var (browser, _) = await AccountTests.Register();
        string title = "Gerbil " + Browser.UniqueName(8), tag = Browser.UniqueName(8);
        string list = await AddAdvice(browser, "Gerb", title, tag, [], null);
        string detail = await browser.Get(Link(list, "GerbAdviceDetail.aspx", title));

        string comment = "Comment " + Browser.UniqueName(8);
        detail = await browser.Post("btnCommentSubmit", new() { ["tbCommentName"] = "Tester", ["tbCommentText"] = comment });
        Assert.Contains(comment, detail);

        // The tag's id is the number ending its by-tag link; the GP by-tag page is then asked for
        // the same id.
        string tagId = Regex.Match(Link(detail, "GerbAdviceByTag.aspx", tag), "\\d+$").Value;
        Assert.Contains(title, await browser.Get($"GerbAdviceByTag.aspx?TagId={tagId}"));
        Assert.DoesNotContain(title, await browser.Get($"GPAdviceByTag.aspx?TagId={tagId}"));
        Assert.DoesNotContain(title, await browser.Get("GPCareAdvice.aspx"));
        // A tag added on gerbil advice must not be offered on the GP add form.
        Assert.DoesNotContain(tag, await browser.Get("Members/AddNewGPAdvice.aspx"));
    }
}
