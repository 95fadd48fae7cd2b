using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;
using TALMEVIO.Migration.WebApi.Serialization;

namespace TALMEVIO.Migration.WebApi.Tests;

/// <summary>
/// Loopback stand-in for the migration web service. It checks the HMAC headers the client
/// computes (method, body hash, token and service path), answers the routes the test sets up with
/// CommonApiResponse JSON and signs each answer the way the service does.
/// </summary>
public sealed class FakeMigrationService : IDisposable
{
    public const string TokenHeader = "X-TALMEVIO-MIGRATION-AGENT-TOKEN";
    public const string SignatureHeader = "X-TALMEVIO-MIGRATION-AGENT-SIGNATURE";

    private static readonly JsonSerializerSettings Settings = new JsonSerializerSettings().ApplyServiceJsonSerializerSettings();
    private readonly HttpListener _listener = new();
    private readonly byte[] _key = RandomNumberGenerator.GetBytes(32);

    public FakeMigrationService()
    {
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        var port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        Uri = new Uri($"http://127.0.0.1:{port}/");
        _listener.Prefixes.Add(Uri.ToString());
        _listener.Start();
        _ = Task.Run(ServeAsync);
    }

    public Uri Uri { get; }

    /// <summary>The HMAC key, base64 as the client's key accessor returns it.</summary>
    public string Key => Convert.ToBase64String(_key);

    /// <summary>Answers by "METHOD /path"; the function gets the request body and returns the CommonApiResponse to send.</summary>
    public Dictionary<string, Func<string, object>> Routes { get; } = new();

    /// <summary>Every request received: method, raw path and query, body, and whether its signature was valid.</summary>
    public List<(string Method, string Path, string Body, bool Signed)> Requests { get; } = new();

    /// <summary>Spoils the answer's token: "signature", "timestamp" or "requestId".</summary>
    public string? TamperResponse { get; set; }

    public object Json(string body, Type type) => JsonConvert.DeserializeObject(body, type, Settings)!;

    public T Json<T>(string body) => JsonConvert.DeserializeObject<T>(body, Settings)!;

    private async Task ServeAsync()
    {
        while (_listener.IsListening)
        {
            HttpListenerContext context;
            try
            {
                context = await _listener.GetContextAsync();
            }
            catch (Exception)
            {
                return;
            }
            try
            {
                Answer(context);
            }
            catch (Exception)
            {
                context.Response.StatusCode = 500;
                context.Response.Close();
            }
        }
    }

    private void Answer(HttpListenerContext context)
    {
        var request = context.Request;
        using var buffer = new MemoryStream();
        request.InputStream.CopyTo(buffer);
        var body = buffer.ToArray();
        var text = Encoding.UTF8.GetString(body);
        var signed = IsSigned(request.HttpMethod, request.RawUrl!, body, request.Headers[TokenHeader], request.Headers[SignatureHeader], request.Headers["Content-SHA256"]);
        lock (Requests)
            Requests.Add((request.HttpMethod, request.RawUrl!, text, signed));

        var response = context.Response;
        if (!signed || !Routes.TryGetValue($"{request.HttpMethod} {request.Url!.AbsolutePath}", out var route))
        {
            response.StatusCode = signed ? 404 : 401;
            response.Close();
            return;
        }

        var content = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(route(text), Settings));
        var requestId = Guid.NewGuid().ToString();
        var timestamp = TamperResponse == "timestamp" ? DateTimeOffset.UtcNow.AddMinutes(-5) : DateTimeOffset.UtcNow;
        var tokenRequestId = TamperResponse == "requestId" ? "other" : requestId;
        var token = Convert.ToBase64String(Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(new { RequestId = tokenRequestId, Timestamp = timestamp })));
        var signature = Sign($"{request.HttpMethod}\n{Hash(content)}\n{token}\n{ServicePath(request.RawUrl!)}");
        if (TamperResponse == "signature")
            signature = Sign("tampered");

        response.AddHeader("X-TALMEVIO-Migration-Token", token);
        response.AddHeader("X-TALMEVIO-Migration-Signature", signature);
        response.AddHeader("X-Request-ID", requestId);
        response.ContentType = "application/json";
        response.ContentLength64 = content.Length;
        response.OutputStream.Write(content);
        response.Close();
    }

    /// <summary>
    /// The service's check of a request: the signature must be the HMAC-SHA256 of
    /// "METHOD\nbody hash\ntoken\npath from api/v1", and a body must match its Content-SHA256.
    /// </summary>
    public bool IsSigned(string method, string pathAndQuery, byte[] body, string? token, string? signature, string? contentHash)
    {
        if (token == null || signature == null)
            return false;
        var bodyHash = Hash(body);
        if (body.Length > 0 && contentHash != bodyHash)
            return false;
        return signature == Sign($"{method}\n{bodyHash}\n{token}\n{ServicePath(pathAndQuery)}");
    }

    private string Sign(string text) => Convert.ToBase64String(HMACSHA256.HashData(_key, Encoding.UTF8.GetBytes(text)));

    private static string Hash(byte[] body) => body.Length > 0 ? Convert.ToBase64String(SHA256.HashData(body)) : "";

    private static string ServicePath(string pathAndQuery)
    {
        var index = pathAndQuery.IndexOf("api/v1", StringComparison.OrdinalIgnoreCase);
        return index == -1 ? pathAndQuery : "/" + pathAndQuery.Substring(index);
    }

    public void Dispose() => _listener.Close();
}
