/*
 * Plays the user's side of the tests against the site on port 8080 and checks results straight in
 * MariaDB. A Browser's cookie container holds its session; each Get or Post stores the response's
 * page path and HTML, and the next Post is built from that HTML. The form's fields are scraped
 * from the last HTML, then overridden by values set through Set, Attach or Click, and those
 * overrides are cleared once the post is sent. Db opens its own connection for every command.
 */
using System.Net;
using System.Text.RegularExpressions;
using MySqlConnector;

namespace Portal.Tests;

// Drives the started site as a browser does: keeps the session cookie, posts each form back with its
// fields (hidden ones included), and names controls by their ids.
public class Browser
{
    /// <summary>
    /// Each Browser has its own client and cookie container, so sessions are never shared; Stranger
    /// depends on this.
    /// </summary>
    readonly HttpClient client = new(new HttpClientHandler { CookieContainer = new CookieContainer() })
    {
        BaseAddress = new Uri("http://127.0.0.1:8080/")
    };
    /// <summary>
    /// Field values keyed by form name that override the scraped ones on the next post only.
    /// </summary>
    readonly Dictionary<string, string> values = new();
    readonly List<(string Name, string FileName, byte[] Data)> files = new();

    public string Html { get; private set; } = "";
    /// <summary>
    /// The path of the last response after redirects, without its leading slash (a redirect to the
    /// login page gives "login.aspx"); posts go back to it.
    /// </summary>
    public string Page { get; private set; } = "";

    // The toastr message that the page shows, as "kind: text"
    public string Toastr => Regex.Match(Html, @"toastr\.(\w+)\('([^']*)'") is { Success: true } m ? m.Groups[1].Value + ": " + m.Groups[2].Value : "";
    /// <summary>
    /// Empty when the page has no alert, because a failed match's group value is "".
    /// </summary>
    public string Alert => Regex.Match(Html, @"alert\('([^']*)'\)").Groups[1].Value;

    /// <summary>
    /// Makes a new user for each call, so tests never share an account.
    /// </summary>
    public static async Task<Browser> SignIn(string role)
    {
        var user = Db.Unique("u");
        AddUser(user, role);
        return await SignIn(user, "Test@123");
    }

    public static async Task<Browser> SignIn(string user, string password)
    {
        var browser = new Browser();
        await browser.Get("login.aspx");
        browser.Set("username", user).Set("password", password);
        await browser.Click("btnLogin1");
        return browser;
    }

    // a user whose name is also the user name, password Test@123
    public static void AddUser(string user, string role) => Db.Exec("CALL InsertUserdata(@p0, @p0, 'Test@123', @p1)", user, role);

    public async Task<string> Get(string path) => await Read(await client.GetAsync(path));

    public Browser Set(string id, string value)
    {
        values[Name(id)] = value;
        return this;
    }

    public Browser Attach(string id, string fileName, byte[] data)
    {
        files.Add((Name(id), fileName, data));
        return this;
    }

    /// <summary>
    /// ASP.NET prefixes the ids of controls inside containers, so an id that ends in "_" plus
    /// buttonId also matches. Posting the button's own name and value is how the server tells which
    /// button was pressed; Fields leaves every submit input out. First throws when no such input
    /// exists.
    /// </summary>
    public Task<string> Click(string buttonId)
    {
        var button = Regex.Matches(Html, "<input ([^>]*)>").Select(m => Attributes(m.Groups[1].Value))
            .First(a => a.GetValueOrDefault("id") is string id && (id == buttonId || id.EndsWith("_" + buttonId)));
        values[button["name"]] = button["value"];
        return Post("", "");
    }

    // An AutoPostBack text box or list: a new value, then the postback that its onchange makes
    public Task<string> Change(string id, string value)
    {
        Set(id, value);
        return Post(Name(id), "");
    }

    // The same page in a browser without the session (one whose session ended, say)
    public Browser Stranger() => new() { Html = Html, Page = Page };

    public Task<string> PostBack() => Post("", "");

    // A __doPostBack of a control (calendar day, grid command, link button)
    public Task<string> Event(string id, string argument) => Post(Name(id), argument);

    // A link button or a grid command, found by its text (in the grid row that holds rowText, when given)
    public Task<string> Link(string text, string rowText = null)
    {
        // Matches from a "<tr>" with no "</tr>" after it up to rowText, so the match is the
        // innermost row holding that text.
        var html = rowText == null ? Html : Regex.Match(Html, "<tr>(?:(?!</tr>).)*" + Regex.Escape(rowText) + ".*?</tr>", RegexOptions.Singleline).Value;
        // The link's postback as it appears in the HTML, with quotes encoded as &#39;; the target
        // and argument are read up to the first '&'.
        var link = Regex.Match(html, @"__doPostBack\(&#39;([^&]*)&#39;,&#39;([^&]*)&#39;[^>]*>" + Regex.Escape(text) + "</a>");
        Assert.True(link.Success, "no link " + text);
        return Post(link.Groups[1].Value, link.Groups[2].Value);
    }

    public string Value(string id) => Fields().GetValueOrDefault(Name(id), "");

    public string Name(string id)
    {
        // Gives the first form name in the page that ends in "$" plus id, such as
        // "ctl00$Main$txt_ecu" for "txt_ecu", or the id itself. The lookahead stops "txt" from
        // matching inside "txtSearch$".
        var name = Regex.Match(Html, @"[\w$]*\$" + id + @"(?![\w$])");
        return name.Success ? name.Value : id;
    }

    async Task<string> Post(string target, string argument)
    {
        var fields = Fields();
        // Scraped fields come first, and overrides replace them.
        foreach (var (name, value) in values) fields[name] = value;
        fields["__EVENTTARGET"] = target;
        fields["__EVENTARGUMENT"] = argument;
        HttpContent content = new FormUrlEncodedContent(fields);
        // A post that carries any file goes as multipart, with the same fields plus the files.
        if (files.Count > 0)
        {
            var multipart = new MultipartFormDataContent();
            foreach (var (name, value) in fields) multipart.Add(new StringContent(value), name);
            foreach (var file in files) multipart.Add(new ByteArrayContent(file.Data), file.Name, file.FileName);
            content = multipart;
        }
        var response = await client.PostAsync(Page, content);
        // The overrides apply to one post only; the next post starts from the new page's fields.
        values.Clear();
        files.Clear();
        return await Read(response);
    }

    async Task<string> Read(HttpResponseMessage response)
    {
        Page = response.RequestMessage.RequestUri.AbsolutePath.TrimStart('/');
        Html = await response.Content.ReadAsStringAsync();
        return Html;
    }

    Dictionary<string, string> Fields()
    {
        var fields = new Dictionary<string, string>();
        foreach (Match input in Regex.Matches(Html, "<input ([^>]*)>"))
        {
            var a = Attributes(input.Groups[1].Value);
            var type = a.GetValueOrDefault("type", "text");
            // As a browser does, it skips unnamed inputs, every submit button (Click adds the
            // pressed one), file inputs and unchecked boxes; a checked box with no value sends
            // "on".
            if (!a.ContainsKey("name") || type is "submit" or "file" || (type is "checkbox" && !a.ContainsKey("checked"))) continue;
            fields[a["name"]] = a.GetValueOrDefault("value", type == "checkbox" ? "on" : "");
        }
        foreach (Match select in Regex.Matches(Html, "<select ([^>]*)>(.*?)</select>", RegexOptions.Singleline))
        {
            var options = Regex.Matches(select.Groups[2].Value, "<option ([^>]*)>").Select(o => Attributes(o.Groups[1].Value)).ToList();
            // The selected option, or the first one when none is marked, as a browser posts it.
            var chosen = options.FirstOrDefault(o => o.ContainsKey("selected")) ?? options.FirstOrDefault();
            if (chosen != null) fields[Attributes(select.Groups[1].Value)["name"]] = chosen["value"];
        }
        return fields;
    }

    /// <summary>
    /// Reads only double-quoted name="value" pairs and decodes HTML entities in the values.
    /// </summary>
    static Dictionary<string, string> Attributes(string tag) =>
        Regex.Matches(tag, "([\\w-]+)=\"([^\"]*)\"").ToDictionary(m => m.Groups[1].Value, m => WebUtility.HtmlDecode(m.Groups[2].Value));
}

// The portal's MariaDB, for the rows that tests make and read
public static class Db
{
    const string ConnectionString = "Server=127.0.0.1;Port=3307;User ID=root;Database=garvivan";

    /// <summary>
    /// The prefix plus 8 hex digits, for example "u" becomes "u1a2b3c4d".
    /// </summary>
    public static string Unique(string prefix) => prefix + Guid.NewGuid().ToString("N")[..8];

    public static int Exec(string sql, params object[] args)
    {
        using var command = Command(sql, args);
        return command.ExecuteNonQuery();
    }

    public static object Scalar(string sql, params object[] args)
    {
        using var command = Command(sql, args);
        return command.ExecuteScalar();
    }

    static MySqlCommand Command(string sql, object[] args)
    {
        var connection = new MySqlConnection(ConnectionString);
        connection.Open();
        var command = new MySqlCommand(sql, connection);
        for (int i = 0; i < args.Length; i++) command.Parameters.AddWithValue("@p" + i, args[i]);
        command.Disposed += (_, _) => connection.Dispose();
        return command;
    }
}
