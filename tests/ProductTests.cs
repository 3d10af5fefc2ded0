/*
 * Checks product reviews as a registered user: adding products per animal, rejecting bad prices,
 * star ratings and the members' edit page. AddProduct posts the insert form and leaves the browser
 * on the review page. It returns the new product's name and the id scraped from that page. The
 * ratings tests feed that id to SaveRatings.aspx and to Rating, which reads the shown score back
 * from the review page. Register comes from AccountTests and returns a signed-in browser with its
 * email.
 */
using System.Text.RegularExpressions;

namespace WebScriptingStartup.Tests;

public class ProductTests
{
    /// <summary>Adds a product through the animal's ProductReview page (guinea pig unless told); returns its name and id.</summary>
    private static async Task<(string Name, string Id)> AddProduct(Browser browser, string price = "12.5", string animal = "GP")
    {
        string name = "Product " + Browser.UniqueName(8);
        await browser.Get($"{animal}ProductReview.aspx");
        string page = await browser.Post("insertButton", new()
        {
            ["tbInsertProdName"] = name, ["tbInsertSupplier"] = "Test shop", ["tbInsertPrice"] = price, ["tbInsertPicture"] = "",
        });
        // Singleline lets .*? cross line breaks, and being lazy it takes the first data-item after
        // the product's name cell; a failed match yields an empty id.
        return (name, Regex.Match(page, $"{name}</td>.*?data-item=\"(\\d+)\"", RegexOptions.Singleline).Groups[1].Value);
    }

    /// <summary>
    /// Reads the text of the element with id "rating" plus the id, e.g. id 7 gives rating7 and a
    /// value such as "4.0".
    /// </summary>
    private static string Rating(string html, string id) => Regex.Match(html, $"id=\"rating{id}\">([^<]*)<").Groups[1].Value;

    [Fact]
    public async Task AProductAddedIsListedForItsAnimalOnly()
    {
        var (browser, _) = await AccountTests.Register();
        var (name, id) = await AddProduct(browser);
        Assert.NotEqual("", id);
        Assert.DoesNotContain(name, await browser.Get("GerbProductReview.aspx"));
        // An anonymous browser is not shown the insert form.
        Assert.DoesNotContain("insertButton", await new Browser().Get("GPProductReview.aspx"));
    }

    [Fact]
    public async Task APriceThatIsNotANumberIsRefused()
    {
        var (browser, _) = await AccountTests.Register();
        foreach (string animal in new[] { "GP", "Gerb" })
        {
            var (name, _) = await AddProduct(browser, "abc", animal);
            // Html holds the page returned by the insert Post, which is expected to show the
            // database conversion error.
            Assert.Contains("Error: Error converting data type nvarchar to float.", browser.Html);
            Assert.DoesNotContain(name, await browser.Get($"{animal}ProductReview.aspx"));
        }
        // Products already listed on the guinea pig page must still be shown after the failed
        // inserts.
        Assert.Contains("Hay rack", await new Browser().Get("GPProductReview.aspx"));
    }

    [Fact]
    public async Task StarsSaveTheUsersRatingOnlyWhenSignedIn()
    {
        var (browser, _) = await AccountTests.Register();
        var (_, id) = await AddProduct(browser);
        // Html is still the review page left by AddProduct.
        Assert.Contains("star-rating.js", browser.Html);

        await browser.Get($"SaveRatings.aspx?Score=2&Item={id}");
        Assert.Equal("2.0", Rating(await browser.Get("GPProductReview.aspx"), id));
        await browser.Get($"SaveRatings.aspx?Score=4&Item={id}");
        // A second score from the same user replaces the first: 4.0, not an average of 3.0.
        Assert.Equal("4.0", Rating(await browser.Get("GPProductReview.aspx"), id));

        await new Browser().Get($"SaveRatings.aspx?Score=1&Item={id}");
        // A request without sign-in is not recorded, so the rating stays 4.0.
        Assert.Equal("4.0", Rating(await browser.Get("GPProductReview.aspx"), id));
    }

    [Fact]
    public async Task TheEditPageSignsInThenSavesARatingFrom1To5()
    {
        var (owner, email) = await AccountTests.Register();
        var (_, id) = await AddProduct(owner);

        var browser = new Browser();
        await browser.Get($"Members/editGPProduct.aspx?ProdId={id}");
        // A visitor who is not signed in is sent to the login page first.
        Assert.Equal("/Account/Login.aspx", browser.Url.AbsolutePath);
        await browser.Post("LogIn", new() { ["Email"] = email, ["Password"] = AccountTests.Password });
        // After login the browser returns to the edit page with its query string intact.
        Assert.Equal($"/Members/editGPProduct.aspx?ProdId={id}", browser.Url.PathAndQuery);
        // The default price of 12.5 from AddProduct is prefilled in the form.
        Assert.Contains("value=\"12.5\"", browser.Html);

        Assert.Contains("Rating must be from 1 to 5", await browser.Post("editButton", new() { ["tbEditRating"] = "7" }));
        Assert.Contains("Rating must be from 1 to 5", await browser.Post("editButton", new() { ["tbEditRating"] = "five" }));
        // Out-of-range and non-numeric input share one message; an empty field gets a different
        // one.
        Assert.Contains("Add a number from 1 to 5", await browser.Post("editButton", new() { ["tbEditRating"] = "" }));
        string page = await browser.Post("editButton", new() { ["tbEditRating"] = "4" });
        // A valid rating saves and redirects to the guinea pig review page.
        Assert.Equal("/GPProductReview.aspx", browser.Url.AbsolutePath);
        Assert.Equal("4.0", Rating(page, id));
    }
}
