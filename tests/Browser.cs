using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

/// <summary>
/// One visitor of the started site (SITE_URL): keeps the session cookie and the form's hidden
/// fields, and posts back as a browser's ASP.NET AJAX client does.
/// </summary>
public class Browser
{
    readonly HttpClient http = new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer() })
    {
        BaseAddress = new Uri(Environment.GetEnvironmentVariable("SITE_URL") ?? "http://127.0.0.1:8080/"),
        Timeout = TimeSpan.FromMinutes(3),
    };
    readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
    string path, manager;

    public string Html { get; private set; }
    public HttpResponseMessage Response { get; private set; }

    public static async Task<Browser> Open(string path, string manager = "ToolkitScriptManager1")
    {
        Browser browser = new Browser { path = path, manager = manager };
        await browser.Get();
        return browser;
    }

    public async Task Get() => Read(await http.GetAsync(path), false);

    /// <summary>A partial postback of the UpdatePanel to a control's event (or a clicked button).</summary>
    public Task PostBack(string target, string argument = "", string button = null, string panel = "UpdatePanel1")
    {
        List<KeyValuePair<string, string>> form = new List<KeyValuePair<string, string>> { new(manager, panel + "|" + (button ?? target)) };
        form.AddRange(Fields(target, argument));
        if (button != null)
            form.Add(new(button, "x"));
        form.Add(new("__ASYNCPOST", "true"));
        return Post(form, true);
    }

    public Task Click(string button) => PostBack("", "", button);

    /// <summary>A full postback, with extra fields such as a clicked button.</summary>
    public Task FullPostBack(string target, string argument, params KeyValuePair<string, string>[] extra) =>
        Post(Fields(target, argument).Concat(extra), false);

    IEnumerable<KeyValuePair<string, string>> Fields(string target, string argument) => fields.Select(f =>
        f.Key == "__EVENTTARGET" ? new(f.Key, target) : f.Key == "__EVENTARGUMENT" ? new(f.Key, argument) : f);

    async Task Post(IEnumerable<KeyValuePair<string, string>> form, bool async)
    {
        HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Post, path) { Content = new FormUrlEncodedContent(form) };
        if (async)
            request.Headers.Add("X-MicrosoftAjax", "Delta=true");
        Read(await http.SendAsync(request), async);
    }

    void Read(HttpResponseMessage response, bool delta)
    {
        Response = response;
        response.EnsureSuccessStatusCode();
        if (response.Content.Headers.ContentType?.MediaType?.StartsWith("text") != true)
            return;
        Html = response.Content.ReadAsStringAsync().Result;
        if (!delta)
        {
            fields.Clear();
            foreach (Match input in Regex.Matches(Html, "<input type=\"hidden\" name=\"([^\"]*)\" id=\"[^\"]*\" value=\"([^\"]*)\""))
                fields.Add(new(input.Groups[1].Value, WebUtility.HtmlDecode(input.Groups[2].Value)));
            return;
        }
        // The delta is a list of length|type|id|content| records; hidden fields come as their own records.
        for (int at = 0; at < Html.Length;)
        {
            string[] head = Html.Substring(at).Split('|', 4);
            int length = int.Parse(head[0]);
            string content = head[3].Substring(0, length);
            at += head[0].Length + head[1].Length + head[2].Length + 3 + length + 1;
            int i = fields.FindIndex(f => f.Key == head[2]);
            if (head[1] == "hiddenField" && i >= 0)
                fields[i] = new(head[2], content);
            else if (head[1] == "hiddenField")
                fields.Add(new(head[2], content));
        }
    }

    public string Label(string id) => Regex.Match(Html, "<span id=\"" + id + "\">([^<]*)</span>").Groups[1].Value;

    /// <summary>The data-u texts of the items in a row, as the time area shows them.</summary>
    public string[] Items(string rowKey) => Regex.Matches(Html, "data-t=\"" + rowKey + "_\\d+\" data-u=\"([^\"]*)\"").Select(m => WebUtility.HtmlDecode(m.Groups[1].Value)).ToArray();
}
