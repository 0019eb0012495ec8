/*
 * Drives the running site over HTTP the way a browser would, for tests. One HttpClient with a
 * cookie container keeps the signed-in session across calls. Get, Post and Upload all pass through
 * Read, which stores the page's path and HTML. Because of that, each post-back goes to the last
 * page read, carrying the form fields scraped from it. Sql opens its own PostgreSQL connection on
 * every call and returns a single value.
 */
using System.Net;
using System.Text.RegularExpressions;
using Npgsql;

namespace BackOffice.Tests;

/// <summary>A browser's session with the running site: GET a page, then POST it back with its form
/// fields as a browser would (text boxes, hidden fields, checked boxes, selected options).</summary>
public class Site
{
    /// <summary>
    /// The cookie container keeps the session cookie between requests, and the base address lets
    /// callers pass relative page names.
    /// </summary>
    readonly HttpClient http = new(new HttpClientHandler { CookieContainer = new CookieContainer() })
        { BaseAddress = new Uri("http://127.0.0.1:8080/") };
    /// <summary>
    /// Read sets this from the final request URI, so it reflects any redirect. Post and Upload send
    /// to it, so a Get must come before them.
    /// </summary>
    string path;
    public string Html { get; private set; }

    /// <summary>Signs in as admin (or another user) and chooses a segment by its exch_internalid.</summary>
    public static async Task<Site> SignIn(string segment = "1", string client = "C0001", string user = "admin")
    {
        var site = new Site();
        await site.Get("Login.aspx");
        await site.Post(("txtLoginId", user), ("txtPassword", user), ("btnLogin", "Sign in"));
        // Setting __EVENTTARGET to ddlSegment makes the post-back act like a change of the segment
        // dropdown.
        await site.Post(("ddlSegment", segment), ("ddlClient", client), ("__EVENTTARGET", "ddlSegment"));
        return site;
    }

    public async Task<string> Get(string url) => await Read(await http.GetAsync(url));

    async Task<string> Read(HttpResponseMessage response)
    {
        path = response.RequestMessage.RequestUri.PathAndQuery.TrimStart('/');
        return Html = await response.Content.ReadAsStringAsync();
    }

    static string Attr(string tag, string name)
    {
        // Only double-quoted attributes are matched, and the first match wins. It returns null
        // when the attribute is absent.
        var m = Regex.Match(tag, "\\b" + name + "=\"([^\"]*)\"");
        return m.Success ? WebUtility.HtmlDecode(m.Groups[1].Value) : null;
    }

    Dictionary<string, string> Fields(IEnumerable<(string, string)> values)
    {
        var fields = new Dictionary<string, string>();
        foreach (Match m in Regex.Matches(Html, "<input[^>]*>"))
        {
            string name = Attr(m.Value, "name"), type = Attr(m.Value, "type") ?? "text";
            if (name == null || type is "submit" or "image" or "button" or "file") continue;
            // A checkbox or radio whose tag text contains "checked" anywhere is kept. Others are
            // skipped, just as a browser leaves unchecked boxes out.
            if (type is "checkbox" or "radio" && !m.Value.Contains("checked")) continue;
            fields[name] = Attr(m.Value, "value") ?? (type is "checkbox" or "radio" ? "on" : "");
        }
        foreach (Match m in Regex.Matches(Html, "<select[^>]*name=\"([^\"]+)\"[^>]*>(.*?)</select>", RegexOptions.Singleline))
        {
            var options = Regex.Matches(m.Groups[2].Value, "<option([^>]*)value=\"([^\"]*)\"");
            // Uses the selected option, or else the first one. A select with no options adds no
            // field.
            var chosen = options.FirstOrDefault(o => o.Groups[1].Value.Contains("selected")) ?? options.FirstOrDefault();
            if (chosen != null) fields[m.Groups[1].Value] = WebUtility.HtmlDecode(chosen.Groups[2].Value);
        }
        foreach (var (name, value) in values)
            if (value == null) fields.Remove(name); else fields[name] = value;
        return fields;
    }

    /// <summary>Posts the page back; a null value takes that field out.</summary>
    public async Task<string> Post(params (string, string)[] values) =>
        await Read(await http.PostAsync(path, new FormUrlEncodedContent(Fields(values))));

    public async Task<string> Upload(string fileName, string content, params (string, string)[] values)
    {
        var form = new MultipartFormDataContent();
        foreach (var field in Fields(values)) form.Add(new StringContent(field.Value), field.Key);
        // The file is sent as the OFDSelectFile part, with its content encoded as ASCII.
        form.Add(new ByteArrayContent(System.Text.Encoding.ASCII.GetBytes(content)), "OFDSelectFile", fileName);
        return await Read(await http.PostAsync(path, form));
    }

    /// <summary>The page's text without tags and scripts.</summary>
    public string Text => Regex.Replace(Regex.Replace(Regex.Replace(Html, "<script.*?</script>", "", RegexOptions.Singleline), "<[^>]+>", " "), "\\s+", " ");

    public static async Task<object> Sql(string sql, params object[] values)
    {
        await using var db = new NpgsqlConnection("Host=127.0.0.1;Username=backoffice;Password=backoffice;Database=backoffice");
        await db.OpenAsync();
        await using var cmd = new NpgsqlCommand(sql, db);
        // Parameters are unnamed and are bound in the order given.
        foreach (var v in values) cmd.Parameters.Add(new NpgsqlParameter { Value = v });
        // Returns the first column of the first row.
        return await cmd.ExecuteScalarAsync();
    }
}
