// Stand-in for the remote HelpDesk issue service: users from configuration, issues kept in memory.
using System.Text;
using System.Text.Json;
using Microsoft.AspNetCore.Http.Features;

var builder = WebApplication.CreateBuilder(args);
// The component lets attachments reach 1000 MB, above the framework's default request limits.
builder.WebHost.ConfigureKestrel(options => options.Limits.MaxRequestBodySize = null);
builder.Services.Configure<FormOptions>(options => options.MultipartBodyLengthLimit = long.MaxValue);
var app = builder.Build();

var users = app.Configuration.GetSection("Users").GetChildren().ToDictionary(x => x.Key, x => x.Value);
var issues = new List<Issue>();
var json_options = new JsonSerializerOptions { PropertyNameCaseInsensitive = true };

// The login named by the form's authentication field, or null when its password is wrong.
string? Authenticate(IFormCollection form)
{
    var authentication = JsonSerializer.Deserialize<Credentials>(form["authentication"].ToString(), json_options);
    return authentication?.Login != null && users.TryGetValue(authentication.Login, out var password) && password == authentication.Password
        ? authentication.Login
        : null;
}

app.MapPost("/Authentication", async (HttpRequest request) =>
    Results.Json(Authenticate(await request.ReadFormAsync()) != null ? "Authentication successful" : "Authentication failed"));

app.MapPost("/ActiveIssues", async (HttpRequest request) =>
{
    var login = Authenticate(await request.ReadFormAsync());
    if (login == null)
    {
        return Results.Unauthorized();
    }

    lock (issues)
    {
        return Results.Json(issues.Where(x => x.Owner == login && x.Status != "Resolved")
            .Select(x => new { x.Id, x.Opening.Title, x.Status, x.UriToIssue }).ToList());
    }
});

app.MapPost("/WriteNewIssue", async (HttpRequest request) =>
{
    var form = await request.ReadFormAsync();
    var login = Authenticate(form);
    if (login == null)
    {
        return Results.Unauthorized();
    }

    var message = JsonSerializer.Deserialize<Message>(form["message"].ToString(), json_options)!;
    var entry = new Entry(message.Title, message.Body, new List<Attachment>());
    foreach (var file in form.Files)
    {
        using var bytes = new MemoryStream();
        await file.CopyToAsync(bytes);
        entry.Attachments.Add(new Attachment(file.FileName, bytes.ToArray()));
    }

    lock (issues)
    {
        if (message.Id == null)
        {
            var id = issues.Count + 1;
            issues.Add(new Issue(id, login, "New", $"{request.Scheme}://{request.Host}/Issue/{id}", entry, new List<Entry>()));
            return Results.Json(id);
        }

        var issue = issues.FirstOrDefault(x => x.Id == message.Id);
        if (issue == null)
        {
            return Results.NotFound();
        }

        issue.Comments.Add(entry);
        return Results.Json(issue.Id);
    }
});

app.MapGet("/Issue/{id:int}", (int id) =>
{
    lock (issues)
    {
        var issue = issues.FirstOrDefault(x => x.Id == id);
        if (issue == null)
        {
            return Results.NotFound();
        }

        var page = new StringBuilder();
        page.AppendLine($"Issue #{issue.Id}: {issue.Opening.Title}");
        page.AppendLine($"Status: {issue.Status}");
        page.AppendLine($"Owner: {issue.Owner}");
        AppendEntry(page, issue.Opening);
        foreach (var comment in issue.Comments)
        {
            page.AppendLine($"Comment: {comment.Title}");
            AppendEntry(page, comment);
        }

        return Results.Text(page.ToString());
    }
});

app.Run();

static void AppendEntry(StringBuilder page, Entry entry)
{
    page.AppendLine(entry.Body);
    foreach (var attachment in entry.Attachments)
    {
        page.AppendLine($"Attachment: {attachment.FileName} ({attachment.Content.Length} bytes)");
    }
}

record Credentials(string? Login, string? Password);

record Message(int? Id, string? Title, string? Body);

record Attachment(string FileName, byte[] Content);

record Entry(string? Title, string? Body, List<Attachment> Attachments);

record Issue(int Id, string Owner, string Status, string UriToIssue, Entry Opening, List<Entry> Comments);
