// A small stand-in for the notebook web service that FolderMonitor talks to, which cannot be had
// here. This file answers its requests as the engine's WebServiceClient asks and reads them:
// <service url>/api/<object>/<method>?params, signed with akid, expires and sig, XML replies.
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Xml.Linq;

namespace NotebookService;

public sealed class Api(Store store, Options options)
{
    private static long Now() => DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
    private static string Bool(bool b) => b ? "true" : "false";

    public async Task Handle(HttpContext ctx)
    {
        var obj = (string)ctx.Request.RouteValues["obj"]!;
        var method = (string)ctx.Request.RouteValues["method"]!;
        var root = obj.Replace('_', '-');
        var q = ctx.Request.Query;
        try
        {
            CheckAccessKey(q);
            if (!(obj == "utilities" && method == "epoch_time")) // only the clock is asked unsigned
                CheckSignature(q, method);
            var isUpload = method is "add_attachment" or "update_attachment";
            if (isUpload != HttpMethods.IsPost(ctx.Request.Method))
                throw new ApiException(405, $"{method} does not take {ctx.Request.Method}");
            XElement[] reply = (obj, method) switch
            {
                ("utilities", "epoch_time") => [new XElement("epoch-time", Now())],
                ("utilities", "api_base_urls") => BaseUrls(),
                ("users", "user_access_info") => Locked(() => UserXml(store.CheckCredentials(q["login_or_email"], q["password"]), false, false)),
                ("users", "user_info_via_id") => Locked(() => UserXml(store.RequireUser(q["uid"]), q["hidden_notebooks"] == "true", q["student_notebooks"] == "true")),
                ("tree_tools", "get_tree_level") => Locked(() => GetTreeLevel(q)),
                ("tree_tools", "insert_node") => Locked(() => InsertNode(q)),
                ("tree_tools", "get_entries_for_page") => Locked(() => GetEntriesForPage(q)),
                ("entries", "add_attachment") => await AddAttachment(ctx),
                ("entries", "update_attachment") => await UpdateAttachment(ctx),
                _ => throw new ApiException(404, $"no method {obj}/{method}"),
            };
            await Reply(ctx, 200, new XElement(root, reply));
        }
        catch (ApiException e)
        {
            // Read what is left of an upload so that the client, still sending, gets the answer.
            if (HttpMethods.IsPost(ctx.Request.Method))
                await ctx.Request.Body.CopyToAsync(Stream.Null);
            await Reply(ctx, e.Status, new XElement(root, new XElement("error",
                new XElement("error-code", e.Status), new XElement("error-description", e.Message))));
        }
    }

    private static Task Reply(HttpContext ctx, int status, XElement root)
    {
        ctx.Response.StatusCode = status;
        ctx.Response.ContentType = "application/xml; charset=utf-8";
        return ctx.Response.WriteAsync("<?xml version=\"1.0\" encoding=\"UTF-8\"?>\n" + root + "\n");
    }

    private T Locked<T>(Func<T> f) { lock (store.Lock) return f(); }

    // ---- signing, as WebServiceClient.ConstructAddress / ComputeSignature build it ----
    private void CheckAccessKey(IQueryCollection q)
    {
        if ((string?)q["akid"] != options.AccessKey)
            throw new ApiException(401, "unknown access key (akid)");
    }

    /// <summary>sig = Base64(HMAC-SHA512(ASCII(password), ASCII(akid + signedPart + expires))).
    /// The client URL-escapes the Base64 once; the query is decoded here, so it compares as is
    /// (a '+' that arrived unescaped was decoded to a space and is turned back).</summary>
    private void CheckSignature(IQueryCollection q, string signedPart)
    {
        string? expires = q["expires"];
        if (!long.TryParse(expires, out var expiresMs))
            throw new ApiException(401, "expires is missing");
        var expected = Convert.ToBase64String(HMACSHA512.HashData(
            Encoding.ASCII.GetBytes(options.AccessPassword),
            Encoding.ASCII.GetBytes(options.AccessKey + signedPart + expires)));
        var sig = ((string?)q["sig"] ?? "").Replace(' ', '+');
        if (!CryptographicOperations.FixedTimeEquals(Encoding.ASCII.GetBytes(expected), Encoding.ASCII.GetBytes(sig)))
            throw new ApiException(401, "signature does not verify");
        if (expiresMs < Now())
            throw new ApiException(401, "request expired");
    }

    // ---- utilities and users ----
    private XElement[] BaseUrls() =>
    [
        new XElement("regions", options.NoRegion
            ? [new XElement("region", new XElement("no-region", "true"))]
            : options.Regions.Select(r => new XElement("region", new XElement("url", r.Url), new XElement("description", r.Description))))
    ];

    private XElement[] UserXml(UserSeed user, bool hidden, bool student) =>
    [
        new XElement("id", user.Id),
        new XElement("fullname", user.FullName),
        new XElement("email", user.Email),
        new XElement("notebooks", store.NotebooksOf(user, hidden, student).Select(nb => new XElement("notebook",
            new XElement("id", nb.Id), new XElement("name", nb.Name),
            new XElement("is-hidden", Bool(nb.Hidden)), new XElement("is-student", Bool(nb.Student))))),
    ];

    // ---- tree_tools ----
    private static XElement NodeXml(string name, Node n) => new(name,
        new XElement("tree-id", n.Id),
        new XElement("display-text", n.Name),
        new XElement("is-page", Bool(n.IsPage)),
        new XElement("user-access", new XElement("can-read", Bool(n.CanRead)), new XElement("can-write", Bool(n.CanWrite))));

    private XElement[] GetTreeLevel(IQueryCollection q)
    {
        var nb = store.RequireNotebook(q["uid"], q["nbid"]);
        var parent = store.RequireFolder(nb, q["parent_tree_id"]);
        return [new XElement("level-nodes", store.Level(nb, parent).Select(n => NodeXml("level-node", n)))];
    }

    private XElement[] InsertNode(IQueryCollection q)
    {
        var nb = store.RequireNotebook(q["uid"], q["nbid"]);
        var parent = store.RequireFolder(nb, q["parent_tree_id"]);
        var node = store.Insert(nb, parent, q["display_text"].ToString(), q["is_folder"] == "true");
        return [NodeXml("node", node)];
    }

    private XElement[] GetEntriesForPage(IQueryCollection q)
    {
        var nb = store.RequireNotebook(q["uid"], q["nbid"]);
        var page = store.RequirePage(nb, q["page_tree_id"]);
        if (!page.CanRead)
            throw new ApiException(401, $"no read access to {page.Id}");
        return [new XElement("entries", store.EntriesOf(page).Select(EntryXml))];
    }

    private static XElement EntryXml(Entry e) => new("entry",
        new XElement("eid", e.Id),
        new XElement("part-type", e.PartType),
        new XElement("attach-file-name", e.FileName),
        new XElement("attach-file-size", e.Size),
        new XElement("version", e.Version),
        new XElement("entry-data", e.Text ?? ""));

    // ---- entries: the POST body is the file ----
    private async Task<XElement[]> AddAttachment(HttpContext ctx)
    {
        var q = ctx.Request.Query;
        var fileName = RequireFileName(q["filename"]);
        Node page;
        lock (store.Lock)
        {
            var nb = store.RequireNotebook(q["uid"], q["nbid"]);
            page = store.RequirePage(nb, q["pid"]);
            if (!page.CanWrite)
                throw new ApiException(401, $"no write access to page {page.Id}");
        }
        var (temp, size) = await Receive(ctx, page.NotebookId);
        lock (store.Lock)
        {
            var entry = store.AddEntry(page, "Attachment", fileName, null);
            Commit(entry, temp, size);
            return [EntryXml(entry)];
        }
    }

    private async Task<XElement[]> UpdateAttachment(HttpContext ctx)
    {
        var q = ctx.Request.Query;
        var fileName = RequireFileName(q["filename"]);
        Entry? entry;
        lock (store.Lock)
        {
            if (!store.Entries.TryGetValue(q["eid"].ToString(), out entry) || entry.PartType != "Attachment")
                throw new ApiException(404, $"no attachment entry '{q["eid"]}'");
            store.RequireNotebook(q["uid"], entry.NotebookId);
            if (!store.Nodes[entry.PageId].CanWrite)
                throw new ApiException(401, $"no write access to page {entry.PageId}");
        }
        var (temp, size) = await Receive(ctx, entry.NotebookId);
        lock (store.Lock)
        {
            if (!store.Entries.ContainsKey(entry.Id))
            {
                File.Delete(temp);
                throw new ApiException(404, $"entry {entry.Id} was removed");
            }
            entry.FileName = fileName;
            entry.Version++;
            Commit(entry, temp, size);
            return [EntryXml(entry)];
        }
    }

    private static string RequireFileName(string? name) =>
        string.IsNullOrWhiteSpace(name) ? throw new ApiException(400, "filename is empty") : name;

    /// <summary>Reads the body into a temporary file beside where it will be kept; 413 past the limit.</summary>
    private async Task<(string Temp, long Size)> Receive(HttpContext ctx, string notebookId)
    {
        var tooLarge = $"the upload is larger than {options.MaxUploadBytes} bytes";
        if (ctx.Request.ContentLength > options.MaxUploadBytes)
            throw new ApiException(413, tooLarge);
        var dir = Directory.CreateDirectory(Path.Combine(options.Storage, notebookId)).FullName;
        var temp = Path.Combine(dir, $".upload-{Guid.NewGuid():N}");
        long size = 0;
        try
        {
            await using var file = File.Create(temp);
            var buffer = new byte[81920];
            int n;
            while ((n = await ctx.Request.Body.ReadAsync(buffer)) > 0)
            {
                size += n;
                if (size > options.MaxUploadBytes)
                    throw new ApiException(413, tooLarge);
                await file.WriteAsync(buffer.AsMemory(0, n));
            }
        }
        catch
        {
            File.Delete(temp);
            throw;
        }
        return (temp, size);
    }

    /// <summary>Keeps the body as Storage/notebook id/entry id_file name (call under the lock).</summary>
    private void Commit(Entry entry, string temp, long size)
    {
        var safe = Path.GetFileName(entry.FileName.Replace('\\', '/'));
        foreach (var c in Path.GetInvalidFileNameChars())
            safe = safe.Replace(c, '_');
        var path = Path.Combine(options.Storage, entry.NotebookId, $"{entry.Id}_{(safe == "" ? "file" : safe)}");
        if (entry.StoredPath != null && entry.StoredPath != path)
            File.Delete(entry.StoredPath);
        File.Move(temp, path, true);
        entry.StoredPath = path;
        entry.Size = size;
    }

    // ---- the sign-in page (api_user_login) ----
    /// <summary>No sign-in service is rebuilt: a valid signed request (signed over akid +
    /// redirect_uri + expires) is sent on to redirect_uri with email and a one-time auth_code for
    /// the user named at start (--SignInEmail), which user_access_info takes as the password;
    /// with error=... when nobody was named.</summary>
    public IResult SignIn(HttpRequest request)
    {
        var q = request.Query;
        string redirect = q["redirect_uri"].ToString();
        try
        {
            CheckAccessKey(q);
            if (redirect == "")
                throw new ApiException(400, "redirect_uri is missing");
            CheckSignature(q, redirect);
        }
        catch (ApiException e)
        {
            return Results.Text($"Sign-in refused: {e.Message}\n", statusCode: e.Status);
        }
        string result;
        lock (store.Lock)
        {
            var user = options.SignInEmail == null ? null : store.FindByLoginOrEmail(options.SignInEmail);
            result = user != null
                ? $"email={WebUtility.UrlEncode(user.Email != "" ? user.Email : user.Login)}&auth_code={store.IssueAuthCode(user)}"
                : "error=" + WebUtility.UrlEncode(options.SignInEmail == null
                    ? "Nobody is signed in to the notebook service stand-in"
                    : $"Unknown user {options.SignInEmail}");
        }
        return Results.Redirect(redirect + (redirect.Contains('?') ? "&" : "?") + result);
    }

    // ---- unsigned helpers for tests ----
    public IResult StateJson()
    {
        lock (store.Lock)
            return Results.Json(new
            {
                users = store.Users.Select(u => new { u.Id, u.Login, u.Email, u.FullName }).ToList(),
                notebooks = store.Notebooks.Values.Select(nb => new
                {
                    nb.Id, nb.Name, nb.OwnerId, nb.Hidden, nb.Student,
                    nodes = store.Nodes.Values.Where(n => n.NotebookId == nb.Id).ToList(),
                    entries = store.Entries.Values.Where(e => e.NotebookId == nb.Id)
                        .Select(e => new { e.Id, e.PageId, e.PartType, e.FileName, e.Size, e.Version, e.StoredPath }).ToList(),
                }).ToList(),
            });
    }

    public IResult DeleteEntry(string eid)
    {
        lock (store.Lock)
        {
            if (!store.Entries.Remove(eid, out var entry))
                return Results.NotFound();
            if (entry.StoredPath != null)
                File.Delete(entry.StoredPath);
            return Results.NoContent();
        }
    }
}
