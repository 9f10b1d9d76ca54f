// A small stand-in for the notebook web service that FolderMonitor talks to, which cannot be had
// here. This file holds its state: users, notebooks, a tree of folders and pages per notebook and
// the entries of the pages, read from the data file at start and kept in memory while it runs.
using System.Text.Json;

namespace NotebookService;

/// <summary>An answer other than 200: the status and the error-description sent back.</summary>
public sealed class ApiException(int status, string message) : Exception(message)
{
    public int Status { get; } = status;
}

// ---- the data file (users.json) ----
public sealed class DataFile { public List<UserSeed> Users { get; set; } = new(); }

public sealed class UserSeed
{
    public string Id { get; set; } = "";
    public string Login { get; set; } = "";
    public string Email { get; set; } = "";
    public string Password { get; set; } = "";
    public string FullName { get; set; } = "";
    public List<NotebookSeed> Notebooks { get; set; } = new();
}

public sealed class NotebookSeed
{
    public string Id { get; set; } = "";
    public string Name { get; set; } = "";
    public bool Hidden { get; set; }
    public bool Student { get; set; }
    public List<NodeSeed> Tree { get; set; } = new();
}

public sealed class NodeSeed
{
    public string Name { get; set; } = "";
    public bool Page { get; set; }
    public bool ReadOnly { get; set; }
    public List<NodeSeed> Children { get; set; } = new();
    public List<string> Attachments { get; set; } = new();
    public List<string> TextEntries { get; set; } = new();
}

// ---- the state while the service runs ----
public sealed class Notebook(NotebookSeed seed, string ownerId)
{
    public string Id { get; } = seed.Id;
    public string Name { get; } = seed.Name;
    public bool Hidden { get; } = seed.Hidden;
    public bool Student { get; } = seed.Student;
    public string OwnerId { get; } = ownerId;
}

public sealed class Node
{
    public required string Id { get; init; }
    public required string NotebookId { get; init; }
    public required string ParentId { get; init; } // "0" at the top of the notebook
    public required string Name { get; init; }
    public required bool IsPage { get; init; }
    public bool CanRead { get; init; } = true;
    public bool CanWrite { get; init; } = true;
}

public sealed class Entry
{
    public required string Id { get; init; }
    public required string NotebookId { get; init; }
    public required string PageId { get; init; }
    public required string PartType { get; init; } // "Attachment" or "text entry"
    public string FileName { get; set; } = "";
    public string? Text { get; set; }
    public string? StoredPath { get; set; } // null for entries from the data file
    public long Size { get; set; }
    public int Version { get; set; } = 1;
}

public sealed class Store
{
    public const string Top = "0";
    public readonly object Lock = new();
    public List<UserSeed> Users { get; } = new();
    public Dictionary<string, Notebook> Notebooks { get; } = new();
    public Dictionary<string, Node> Nodes { get; } = new();
    public Dictionary<string, Entry> Entries { get; } = new();
    private readonly Dictionary<string, string> _authCodes = new(); // code -> user id
    private long _nextId = 30000; // tree ids and entry ids, one counter so they never meet

    public static Store Load(string path)
    {
        var data = JsonSerializer.Deserialize<DataFile>(File.ReadAllText(path),
            new JsonSerializerOptions { PropertyNameCaseInsensitive = true, ReadCommentHandling = JsonCommentHandling.Skip })
            ?? throw new InvalidDataException($"{path}: empty data file");
        var store = new Store();
        foreach (var user in data.Users)
        {
            if (user.Id == "" || user.Password == "" || (user.Login == "" && user.Email == ""))
                throw new InvalidDataException($"{path}: every user needs an id, a password and a login or e-mail");
            store.Users.Add(user);
            foreach (var nb in user.Notebooks)
            {
                if (nb.Id == "" || !store.Notebooks.TryAdd(nb.Id, new Notebook(nb, user.Id)))
                    throw new InvalidDataException($"{path}: notebook id '{nb.Id}' is empty or used twice");
                foreach (var seed in nb.Tree)
                    store.AddSeed(nb.Id, Top, seed);
            }
        }
        return store;
    }

    private void AddSeed(string notebookId, string parentId, NodeSeed seed)
    {
        var node = new Node
        {
            Id = NewId(), NotebookId = notebookId, ParentId = parentId, Name = seed.Name,
            IsPage = seed.Page, CanWrite = !seed.ReadOnly
        };
        Nodes.Add(node.Id, node);
        foreach (var child in seed.Children)
            AddSeed(notebookId, node.Id, child);
        foreach (var name in seed.Attachments)
            AddEntry(node, "Attachment", name, null);
        foreach (var text in seed.TextEntries)
            AddEntry(node, "text entry", "", text);
    }

    public string NewId() => (++_nextId).ToString();

    public Entry AddEntry(Node page, string partType, string fileName, string? text)
    {
        var entry = new Entry { Id = NewId(), NotebookId = page.NotebookId, PageId = page.Id, PartType = partType, FileName = fileName, Text = text };
        Entries.Add(entry.Id, entry);
        return entry;
    }

    // ---- users ----
    public UserSeed? FindByLoginOrEmail(string loginOrEmail) =>
        Users.FirstOrDefault(u => (u.Login != "" && string.Equals(u.Login, loginOrEmail, StringComparison.OrdinalIgnoreCase))
                               || (u.Email != "" && string.Equals(u.Email, loginOrEmail, StringComparison.OrdinalIgnoreCase)));

    public UserSeed RequireUser(string? uid) =>
        Users.FirstOrDefault(u => u.Id == uid) ?? throw new ApiException(401, $"unknown user id '{uid}'");

    /// <summary>The password, or a code the sign-in page issued for this user (good once).</summary>
    public UserSeed CheckCredentials(string? loginOrEmail, string? password)
    {
        var user = FindByLoginOrEmail(loginOrEmail ?? "");
        if (user == null || string.IsNullOrEmpty(password))
            throw new ApiException(401, "login or password incorrect");
        if (password == user.Password)
            return user;
        if (_authCodes.TryGetValue(password, out var uid) && uid == user.Id)
        {
            _authCodes.Remove(password);
            return user;
        }
        throw new ApiException(401, "login or password incorrect");
    }

    public string IssueAuthCode(UserSeed user)
    {
        var code = Convert.ToHexString(System.Security.Cryptography.RandomNumberGenerator.GetBytes(16)).ToLowerInvariant();
        _authCodes[code] = user.Id;
        return code;
    }

    public IEnumerable<Notebook> NotebooksOf(UserSeed user, bool hidden, bool student) =>
        Notebooks.Values.Where(n => n.OwnerId == user.Id && (hidden || !n.Hidden) && (student || !n.Student));

    // ---- notebooks and tree ----
    public Notebook RequireNotebook(string? uid, string? nbid)
    {
        var user = RequireUser(uid);
        if (nbid == null || !Notebooks.TryGetValue(nbid, out var nb))
            throw new ApiException(404, $"unknown notebook '{nbid}'");
        if (nb.OwnerId != user.Id)
            throw new ApiException(401, $"user {user.Id} has no access to notebook {nbid}");
        return nb;
    }

    /// <summary>"0", empty, or the notebook's own id name the top level; null means the top.</summary>
    public Node? RequireFolder(Notebook nb, string? treeId)
    {
        if (string.IsNullOrEmpty(treeId) || treeId == Top || treeId == nb.Id)
            return null;
        var node = RequireNode(nb, treeId);
        if (node.IsPage)
            throw new ApiException(400, $"tree node {treeId} is a page, not a folder");
        return node;
    }

    public Node RequireNode(Notebook nb, string? treeId)
    {
        if (treeId == null || !Nodes.TryGetValue(treeId, out var node) || node.NotebookId != nb.Id)
            throw new ApiException(404, $"no tree node '{treeId}' in notebook {nb.Id}");
        return node;
    }

    public Node RequirePage(Notebook nb, string? treeId)
    {
        var node = RequireNode(nb, treeId);
        if (!node.IsPage)
            throw new ApiException(404, $"tree node {treeId} is a folder, not a page");
        return node;
    }

    public List<Node> Level(Notebook nb, Node? parent)
    {
        if (parent is { CanRead: false })
            throw new ApiException(401, $"no read access to {parent.Id}");
        var parentId = parent?.Id ?? Top;
        return Nodes.Values.Where(n => n.NotebookId == nb.Id && n.ParentId == parentId).ToList();
    }

    public Node Insert(Notebook nb, Node? parent, string name, bool isFolder)
    {
        if (string.IsNullOrWhiteSpace(name))
            throw new ApiException(400, "display_text is empty");
        if (parent is { CanWrite: false })
            throw new ApiException(401, $"no write access to {parent.Id}");
        var node = new Node { Id = NewId(), NotebookId = nb.Id, ParentId = parent?.Id ?? Top, Name = name, IsPage = !isFolder };
        Nodes.Add(node.Id, node);
        return node;
    }

    public List<Entry> EntriesOf(Node page) =>
        Entries.Values.Where(e => e.PageId == page.Id).OrderBy(e => long.Parse(e.Id)).ToList();
}
