// Stand-in for the storage array's REST API: https://{address}/zebi/api/{v0|v1|v2}/{operation}.
// Every call is a POST of a JSON array of arguments with Basic credentials, checked against the
// array's own account. The array keeps its state (identity, LUNs, snapshots, update images) in
// memory, seeded from the JSON file given with --state.
//   dotnet bin/array/ArrayStub.dll --state state.json --urls https://127.0.0.1:443 --cert server.pfx
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;

// Serves every POST operation and the GET image files from one in-memory ArrayState, which is read
// once at start with case-insensitive property names and never written back. Snapshots created or
// deleted through the API therefore last only as long as the process. Each POST is first checked
// for credentials, then its body is parsed into a JSON array, where valid JSON that is not an
// array counts as no arguments. The operation then runs under a lock on the state.
var builder = WebApplication.CreateBuilder(args);
builder.Logging.SetMinimumLevel(LogLevel.Warning);
string certificate = builder.Configuration["cert"];
if (!string.IsNullOrEmpty(certificate))
{
    builder.WebHost.ConfigureKestrel(k => k.ConfigureHttpsDefaults(h => h.ServerCertificate = System.Security.Cryptography.X509Certificates.X509CertificateLoader.LoadPkcs12FromFile(certificate, null)));
}
string stateFile = Path.GetFullPath(builder.Configuration["state"] ?? "state.json");
ArrayState array = JsonSerializer.Deserialize<ArrayState>(File.ReadAllText(stateFile), new JsonSerializerOptions { PropertyNameCaseInsensitive = true });
array.Folder = Path.GetDirectoryName(stateFile);
var app = builder.Build();

app.MapPost("/zebi/api/{version}/{operation}", async (string version, string operation, HttpRequest request) =>
{
    if (!array.IsAuthorized(request.Headers.Authorization.ToString()))
    {
        return ArrayState.Fail(401, "Authentication failed, invalid user name or password", "EZEBI_AUTH_FAILED", "The user name or password is incorrect.");
    }
    JsonArray arguments;
    try
    {
        arguments = JsonNode.Parse(await new StreamReader(request.Body).ReadToEndAsync()) as JsonArray ?? new JsonArray();
    }
    catch (JsonException e)
    {
        return ArrayState.Fail(400, "Invalid request, the body is not a JSON array of arguments", "COMMAND_FAILED", e.Message);
    }
    lock (array)
    {
        return array.Run(version, operation, arguments);
    }
});

// The update images the array serves at the path getTDPSInstallableVersion names, with the
// files beside them (upgrade.iss).
app.MapGet("/{**path}", (string path) =>
{
    string file = array.ImageFile("/" + path);
    return file == null ? Results.NotFound() : Results.File(Path.GetFullPath(file), "application/octet-stream");
});

app.Run();

public class Lun
{
    public string Guid { get; set; }
    public string Pool { get; set; }
    public string Dataset => Pool + "/" + Guid;
}

public class Image
{
    public string Architecture { get; set; }
    public string Version { get; set; }
    public string ApiVersion { get; set; }
    public string Path { get; set; }
    public string Folder { get; set; }
}

public class ArrayState
{
    public string User { get; set; }
    public string Password { get; set; }
    public string Guid { get; set; }
    public string Fqdn { get; set; }
    public string[] ApiVersions { get; set; }
    public string ZebiApiVersion { get; set; }
    public List<Lun> Luns { get; set; } = new();
    public List<Image> Images { get; set; } = new();
    public List<string> Snapshots { get; set; } = new();
    public string Folder;

    public bool IsAuthorized(string header)
    {
        string expected = "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(User + ":" + Password));
        return header == expected;
    }

    public string ImageFile(string path)
    {
        Image image = Images.FirstOrDefault(i => Path.GetDirectoryName(i.Path) == Path.GetDirectoryName(path));
        string file = image == null ? null : Path.Combine(Folder, image.Folder, Path.GetFileName(path));
        return file != null && File.Exists(file) ? file : null;
    }

    public IResult Run(string version, string operation, JsonArray args)
    {
        if (version != "v0" && !ApiVersions.Contains(version))
        {
            return Fail(404, $"Web API version {version} is not supported by this array", "COMMAND_NOT_SUPPORTED", version);
        }
        switch (operation)
        {
            case "listSupportedAPI":
                return Results.Json(ApiVersions);
            case "listSystemProperties":
                return ListSystemProperties(Strings(args, 0));
            case "listLunsById":
                return Results.Json(Strings(args, 0).Select(id => LunStatus(Luns.FirstOrDefault(l => string.Equals(l.Guid, id, StringComparison.OrdinalIgnoreCase)), id)));
            case "listLunsByPath":
                return Results.Json(Strings(args, 0).Select(path => LunStatus(Luns.FirstOrDefault(l => l.Dataset == path), path)));
            case "listSnapshots":
                return Results.Json(Snapshots.Where(s => s.StartsWith(Text(args, 0) + "@") && Regex.IsMatch(s.Substring(s.IndexOf('@') + 1), Text(args, 1) ?? ".*")));
            case "createSnapshots":
                return Results.Json(Strings(args, 0).Select(path => CreateSnapshot(path, Flag(args, 1))).ToList());
            case "deleteSnapshots":
                return Results.Json(Strings(args, 0).Select(path => DeleteSnapshot(path, Flag(args, 2))).ToList());
            case "vssDisconnectSnapshot":
                return Disconnect(args.Count > 0 ? args[0]?["disconnectTasks"] as JsonArray : null);
            case "getTDPSInstallableVersion":
                return InstallableVersion(Text(args, 0));
            default:
                return Fail(404, $"Unknown operation {operation}", "COMMAND_NOT_SUPPORTED", operation);
        }
    }

    IResult ListSystemProperties(string[] names)
    {
        var values = new List<string>();
        foreach (string name in names)
        {
            string value = name switch
            {
                "INTELLIFLASH_ARRAY_GUID" => Guid,
                "INTELLIFLASH_ARRAY_FQDN" => Fqdn,
                "ZEBI_API_VERSION" => ZebiApiVersion,
                _ => null,
            };
            if (value == null)
            {
                return Fail(400, $"Unknown system property {name}", "COMMAND_FAILED", name);
            }
            values.Add(value);
        }
        return Results.Json(values);
    }

    static object LunStatus(Lun lun, string requested)
    {
        if (lun == null)
        {
            return new { commandStatus = 1, commandException = ErrorJson($"LUN {requested} not found", requested), guid = requested };
        }
        return new { commandStatus = 0, guid = lun.Guid, alias = lun.Dataset, viewCount = 1, size = "10737418240", blockSize = "512" };
    }

    object CreateSnapshot(string path, bool overwrite)
    {
        string dataset = path.Split('@')[0];
        if (!path.Contains('@') || !Luns.Any(l => l.Dataset == dataset))
        {
            return new { datasetPath = path, commandStatus = 1, commandException = ErrorJson($"Dataset {dataset} not found", path) };
        }
        if (Snapshots.Contains(path) && !overwrite)
        {
            return new { datasetPath = path, commandStatus = 1, commandException = ErrorJson($"Snapshot {path} already exists", path) };
        }
        if (!Snapshots.Contains(path))
        {
            Snapshots.Add(path);
        }
        return new { datasetPath = path, commandStatus = 0 };
    }

    object DeleteSnapshot(string path, bool errorIfNotExist)
    {
        if (!Snapshots.Remove(path) && errorIfNotExist)
        {
            return new { datasetPath = path, commandStatus = 1, commandException = ErrorJson($"Snapshot {path} not found", path) };
        }
        return new { datasetPath = path, commandStatus = 0 };
    }

    /// <summary>
    /// Detaches the newest snapshot of each task's dataset from its view; an auto-recovered
    /// snapshot is deleted as well.
    /// </summary>
    IResult Disconnect(JsonArray tasks)
    {
        var results = new List<object>();
        foreach (JsonNode task in tasks ?? new JsonArray())
        {
            string dataset = task?["zfsDatasetPath"]?.GetValue<string>();
            string snapshot = Snapshots.LastOrDefault(s => s.StartsWith(dataset + "@"));
            object exception = snapshot == null
                ? new { message = $"No snapshot of {dataset} to disconnect", code = "COMMAND_FAILED", details = dataset }
                : new { message = "Success", code = "COMMAND_SUCCEED", details = snapshot };
            if (snapshot != null && task?["autoRecovered"]?.GetValue<bool>() == true)
            {
                Snapshots.Remove(snapshot);
            }
            results.Add(new { resultId = task?["requestId"]?.DeepClone(), zfsSnapshotPath = snapshot, zfsSnapshotFinalName = snapshot?.Split('@')[1], exception });
        }
        return Results.Json(new { disconnectResults = results });
    }

    /// <summary>
    /// The newest update image the array holds for the architecture.
    /// </summary>
    IResult InstallableVersion(string architecture)
    {
        Image image = Images.Where(i => i.Architecture == architecture).OrderByDescending(i => System.Version.Parse(i.Version)).FirstOrDefault();
        if (image == null)
        {
            return Fail(404, $"No installable version for architecture {architecture}", "COMMAND_FAILED", architecture);
        }
        return Results.Json(new { commandStatus = 0, version = image.Version, apiversion = image.ApiVersion, filepath = image.Path, flag = 0, reserved = "" });
    }

    static object ErrorJson(string message, string details) => new { message, code = "COMMAND_FAILED", details };

    public static IResult Fail(int status, string message, string code, string details) =>
        Results.Json(new { message, code, details, extendedData = new Dictionary<string, string>() }, statusCode: status);

    static string Text(JsonArray args, int index) => args.Count > index ? args[index]?.ToString() : null;

    static string[] Strings(JsonArray args, int index) =>
        args.Count > index && args[index] is JsonArray items ? items.Select(i => i?.ToString()).ToArray() : new string[0];

    // Booleans come as JSON booleans or as the quoted strings "true" and "false".
    static bool Flag(JsonArray args, int index) => args.Count > index && string.Equals(args[index]?.ToString(), "true", StringComparison.OrdinalIgnoreCase);
}
