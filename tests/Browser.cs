using System.Net;
using System.Net.Http.Headers;
using System.Text.RegularExpressions;

// Tests run one at a time; a test that needs writes at the same time makes them itself.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace WebScriptingStartup.Tests;

/// <summary>
/// A browser for Web Forms pages: keeps cookies, follows redirects, and posts a page's form back
/// with its hidden fields (__VIEWSTATE, __EVENTVALIDATION, …), the given fields and the clicked button.
/// </summary>
public class Browser
{
    private readonly HttpClient client = new(new HttpClientHandler { CookieContainer = new CookieContainer() })
    {
        BaseAddress = new Uri("http://127.0.0.1:8080/"),
        Timeout = TimeSpan.FromMinutes(3),
    };

    public Uri Url { get; private set; } = new("http://127.0.0.1:8080/");

    public string Html { get; private set; } = "";

    /// <summary>Gets a page by its path from the site root.</summary>
    public Task<string> Get(string path) => Send(new HttpRequestMessage(HttpMethod.Get, path.TrimStart('/')));

    /// <summary>Posts the current page's form as if <paramref name="button"/> were clicked.</summary>
    public Task<string> Post(string button, Dictionary<string, string>? fields = null, (string Field, string FileName, byte[] Content)? file = null)
    {
        var values = Regex.Matches(Html, "<input[^>]*type=\"hidden\"[^>]*>")
            .Select(m => (Attribute(m.Value, "name"), Attribute(m.Value, "value") ?? ""))
            .Where(p => p.Item1 != null)
            .ToDictionary(p => p.Item1!, p => p.Item2);
        foreach (var field in fields ?? new())
            values[field.Key] = field.Value;
        values[button] = Attribute(Regex.Match(Html, $"<input[^>]*name=\"{Regex.Escape(button)}\"[^>]*>").Value, "value") ?? button;

        HttpContent content;
        if (file is { } f)
        {
            var multipart = new MultipartFormDataContent();
            foreach (var pair in values)
                multipart.Add(new StringContent(pair.Value), pair.Key);
            var upload = new ByteArrayContent(f.Content);
            upload.Headers.ContentType = new MediaTypeHeaderValue("application/octet-stream");
            multipart.Add(upload, f.Field, f.FileName);
            content = multipart;
        }
        else
        {
            content = new FormUrlEncodedContent(values);
        }
        string action = WebUtility.HtmlDecode(Attribute(Regex.Match(Html, "<form[^>]*>").Value, "action")!);
        return Send(new HttpRequestMessage(HttpMethod.Post, new Uri(Url, action)) { Content = content });
    }

    private async Task<string> Send(HttpRequestMessage request)
    {
        using HttpResponseMessage response = await client.SendAsync(request);
        Url = response.RequestMessage!.RequestUri!;
        Html = await response.Content.ReadAsStringAsync();
        Assert.True(response.IsSuccessStatusCode, $"{(int)response.StatusCode} from {Url}: {Html}");
        return Html;
    }

    private static string? Attribute(string tag, string name)
    {
        Match m = Regex.Match(tag, $"\\s{name}=\"([^\"]*)\"");
        return m.Success ? WebUtility.HtmlDecode(m.Groups[1].Value) : null;
    }

    /// <summary>A lower-case name no other test uses, of the given length.</summary>
    public static string UniqueName(int length) =>
        new(Guid.NewGuid().ToString("N").Select(c => (char)('a' + Convert.ToInt32(c.ToString(), 16) % 26)).Take(length).ToArray());
}
