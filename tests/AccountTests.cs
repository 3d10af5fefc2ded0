/*
 * Checks the site's account pages through Browser. Registering signs the browser in, and a
 * password without an upper-case letter or an email already registered is refused without signing
 * in. A wrong password is refused, five in a row lock the account, and the email signs in whatever
 * its case. Register is also how other test classes get a signed-in browser with a fresh address
 * from UniqueName.
 */
namespace WebScriptingStartup.Tests;

public class AccountTests
{
    /// <summary>
    /// Meets the site's password rules; the refused password in APasswordThatBreaksARuleIsRefused
    /// differs from it only in its lower-case first letter.
    /// </summary>
    public const string Password = "Secret1!";

    /// <summary>Registers a new account, which signs the browser in.</summary>
    public static async Task<(Browser Browser, string Email)> Register(string? email = null)
    {
        var browser = new Browser();
        email ??= Browser.UniqueName(8) + "@example.com";
        await browser.Get("Account/Register.aspx");
        // The page must be loaded first, since Post reads the form's action and hidden fields from
        // the page the browser last fetched.
        await browser.Post("CreateUser", new() { ["Email"] = email, ["Password"] = Password });
        return (browser, email);
    }

    private static async Task<string> LogIn(Browser browser, string email, string password)
    {
        await browser.Get("Account/Login.aspx");
        return await browser.Post("LogIn", new() { ["Email"] = email, ["Password"] = password });
    }

    [Fact]
    public async Task RegisteringSignsIn()
    {
        var (browser, email) = await Register();
        Assert.EndsWith("/Default.aspx", browser.Url.AbsolutePath);
        Assert.Contains("Signed in as " + email, browser.Html);
    }

    [Fact]
    public async Task APasswordThatBreaksARuleIsRefused()
    {
        var browser = new Browser();
        await browser.Get("Account/Register.aspx");
        string page = await browser.Post("CreateUser", new() { ["Email"] = Browser.UniqueName(8) + "@example.com", ["Password"] = "secret1!" });
        Assert.Contains("Passwords must have at least one uppercase ('A'-'Z').", page);
        Assert.DoesNotContain("Signed in as", await browser.Get("Default.aspx"));
    }

    [Fact]
    public async Task AnEmailAlreadyRegisteredIsRefused()
    {
        var (_, email) = await Register();
        var browser = new Browser();
        await browser.Get("Account/Register.aspx");
        string page = await browser.Post("CreateUser", new() { ["Email"] = email, ["Password"] = Password });
        Assert.Contains($"{email} is already taken.", page);
        Assert.DoesNotContain("Signed in as", await browser.Get("Default.aspx"));
    }

    [Fact]
    public async Task AWrongPasswordIsRefusedAndFiveLockTheAccount()
    {
        var (_, email) = await Register();
        var browser = new Browser();
        Assert.Contains("Invalid login attempt", await LogIn(browser, email, "Wrong1!x"));
        // The correct password after a single wrong one still signs in, so one failure alone does
        // not lock the account.
        Assert.Contains("Signed in as " + email, await LogIn(browser, email, Password));

        // A new browser drops the sign-in cookie set just above.
        browser = new Browser();
        for (int i = 0; i < 5; i++)
            await LogIn(browser, email, "Wrong1!x");
        Assert.Contains("locked out", await LogIn(browser, email, Password));
        Assert.DoesNotContain("Signed in as", await browser.Get("Default.aspx"));
    }

    [Fact]
    public async Task TheEmailSignsInWhateverItsCase()
    {
        var (_, email) = await Register("Name" + Browser.UniqueName(8) + "@Example.com");
        Assert.Contains("Signed in as", await LogIn(new Browser(), email.ToLowerInvariant(), Password));
    }
}
