// A small stand-in for the notebook web service that FolderMonitor talks to, which cannot be had
// here. This file: its options, the storage folder and the start-up. Api.cs answers the requests.
//
// Options (command line --Name value, or any ASP.NET configuration source):
//   --AccessKey K --AccessPassword P   required: the access key and password the program signs with
//   --urls "http://127.0.0.1:5080"     where it listens (default that); https needs a certificate:
//                                      --Kestrel:Certificates:Default:Path server.pfx (--...:Password)
//   --DataFile users.json              users and notebooks (default: users.json beside the program)
//   --Storage DIR                      uploaded files go to DIR/<notebook id>/<entry id>_<file name>
//                                      (default /tmp/notebook-service-files; emptied at start)
//   --MaxUploadBytes N                 larger uploads get 413 (default 262144000, the client's 250 MiB)
//   --SignInEmail E                    the user the sign-in page signs in (none: it answers error=...)
//   --Regions "url|description;..."    the server list (default https://records-portal.example|...)
//   --NoRegion true                    answer the server list with a no-region marker instead
using NotebookService;

var builder = WebApplication.CreateBuilder(args);
builder.Logging.AddFilter("Microsoft.AspNetCore", LogLevel.Warning);
builder.WebHost.ConfigureKestrel(k => k.Limits.MaxRequestBodySize = null); // Api checks the size
if (builder.Configuration["urls"] == null)
    builder.WebHost.UseUrls("http://127.0.0.1:5080");

var cfg = builder.Configuration;
string Required(string name) => string.IsNullOrEmpty(cfg[name])
    ? throw new ArgumentException($"--{name} is required (the value the program signs its requests with)")
    : cfg[name]!;

Options options;
Store store;
try
{
    options = new Options
    {
        AccessKey = Required("AccessKey"),
        AccessPassword = Required("AccessPassword"),
        DataFile = Path.GetFullPath(cfg["DataFile"] ?? Path.Combine(AppContext.BaseDirectory, "users.json")),
        Storage = Path.GetFullPath(cfg["Storage"] ?? Path.Combine(Path.GetTempPath(), "notebook-service-files")),
        MaxUploadBytes = long.Parse(cfg["MaxUploadBytes"] ?? "262144000"),
        SignInEmail = string.IsNullOrEmpty(cfg["SignInEmail"]) ? null : cfg["SignInEmail"],
        NoRegion = string.Equals(cfg["NoRegion"], "true", StringComparison.OrdinalIgnoreCase),
        Regions = (cfg["Regions"] ?? "https://records-portal.example|FentaVik (local stand-in)")
            .Split(';', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries)
            .Select(r => r.Split('|', 2)).Select(p => (p[0], p.Length > 1 ? p[1] : p[0])).ToList(),
    };

    store = Store.Load(options.DataFile);
    PrepareStorage(options.Storage);
}
catch (Exception e) when (e is ArgumentException or IOException or InvalidDataException or FormatException or System.Text.Json.JsonException)
{
    Console.Error.WriteLine($"NotebookService: {e.Message}");
    return 2;
}

var app = builder.Build();
app.Use(async (ctx, next) =>
{
    await next(ctx);
    Console.WriteLine($"{DateTime.Now:HH:mm:ss} {ctx.Request.Method} {ctx.Request.Path} -> {ctx.Response.StatusCode}");
});
var api = new Api(store, options);
app.Map("/api/{obj}/{method}", api.Handle);
app.MapGet("/api_user_login", api.SignIn);
// For tests and checks by hand, unsigned: the whole state, and removing an entry as a user would.
app.MapGet("/_stub/state", () => api.StateJson());
app.MapDelete("/_stub/entries/{eid}", (string eid) => api.DeleteEntry(eid));

Console.WriteLine($"Notebook service stand-in: {store.Users.Count} users, {store.Notebooks.Count} notebooks from {options.DataFile}");
Console.WriteLine($"  uploads are stored as {options.Storage}/<notebook id>/<entry id>_<file name>; max upload {options.MaxUploadBytes} bytes");
Console.WriteLine($"  sign-in page signs in: {options.SignInEmail ?? "(nobody: it redirects with error=...)"}");
app.Run();
return 0;

// The storage folder holds only this service's files: it is emptied at start (state is in memory
// and entry ids start again), but only when a marker shows this service made it.
static void PrepareStorage(string dir)
{
    const string marker = ".notebook-service-storage";
    if (Directory.Exists(dir) && Directory.EnumerateFileSystemEntries(dir).Any())
    {
        if (!File.Exists(Path.Combine(dir, marker)))
            throw new IOException($"{dir} is not empty and was not made by this service: choose another --Storage");
        foreach (var sub in Directory.GetDirectories(dir)) Directory.Delete(sub, true);
        foreach (var file in Directory.GetFiles(dir)) File.Delete(file);
    }
    Directory.CreateDirectory(dir);
    File.WriteAllText(Path.Combine(dir, marker), "uploads of the notebook service stand-in; emptied when it starts\n");
}

public sealed class Options
{
    public required string AccessKey { get; init; }
    public required string AccessPassword { get; init; }
    public required string DataFile { get; init; }
    public required string Storage { get; init; }
    public required long MaxUploadBytes { get; init; }
    public string? SignInEmail { get; init; }
    public bool NoRegion { get; init; }
    public required List<(string Url, string Description)> Regions { get; init; }
}
