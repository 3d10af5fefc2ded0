/*
 * Checks that the home page links to About.aspx and that the About page serves its descriptive
 * text.
 */
namespace WebScriptingStartup.Tests;

public class SiteTests
{
    [Fact]
    public async Task AboutIsServedAndLinkedFromTheHomePage()
    {
        var browser = new Browser();
        Assert.Contains("href=\"About.aspx\"", await browser.Get("Default.aspx"));
        Assert.Contains("caring for guinea pigs, gerbils and hamsters", await browser.Get("About.aspx"));
    }
}
