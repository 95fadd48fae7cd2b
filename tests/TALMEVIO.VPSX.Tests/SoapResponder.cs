using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Xml.Linq;
using TALMEVIO.VPSX.SOAP;

namespace TALMEVIO.VPSX.Tests;

/// <summary>
/// A SOAP 1.1 endpoint on 127.0.0.1 and a free port. Each POST body is parsed as an envelope, the
/// operation element is handed to <see cref="Handle"/> and whatever it returns is sent back inside
/// a new envelope, so every reply is built from the test's own data.
/// </summary>
public sealed class SoapResponder : IDisposable
{
    public static readonly XNamespace Env = "http://schemas.xmlsoap.org/soap/envelope/";
    public static readonly XNamespace T = "http://www.talmevio.com";

    private readonly TcpListener _listener = new(IPAddress.Loopback, 0);
    private readonly HttpClient _http = new();

    public SoapResponder(Func<XElement, XElement> handle)
    {
        Handle = handle;
        _listener.Start();
        Uri = new Uri($"http://127.0.0.1:{((IPEndPoint)_listener.LocalEndpoint).Port}/soap");
        _ = AcceptAsync();
    }

    public Uri Uri { get; }
    public Func<XElement, XElement> Handle { get; set; }

    /// <summary>Operation elements received, in order.</summary>
    public List<XElement> Requests { get; } = [];

    /// <summary>A client wired as the program wires it, with the page size given.</summary>
    public SoapClient CreateClient(int pageSize = 500, SoapClientEvents? events = null) =>
        new(_http, new XmlSerializerSoapSerializer(), new SoapClientOptionsProvider
        {
            Options = new SoapClientOptions { DefaultUri = Uri, RequestPageSize = pageSize, Events = events ?? new() }
        });

    /// <summary>An operation's response element; children are unqualified as the server sends them.</summary>
    public static XElement Reply(XElement request, params object?[] children) =>
        new(T + (request.Name.LocalName + "Response"), children);

    public static XElement Fault(string faultString) =>
        new(Env + "Fault", new XElement("faultcode", "SOAP-ENV:Client"), new XElement("faultstring", faultString));

    /// <summary>Unqualified "item" list of records given as element name/value pairs.</summary>
    public static XElement Items(string name, IEnumerable<IReadOnlyDictionary<string, object>> records) =>
        new(name, records.Select(r => new XElement("item", r.Select(f => new XElement(f.Key, f.Value)))));

    public static string? Value(XElement request, string name) => (string?)request.Element(request.Name.Namespace + name);

    private async Task AcceptAsync()
    {
        try
        {
            while (true)
            {
                var socket = await _listener.AcceptTcpClientAsync();
                _ = ServeAsync(socket);
            }
        }
        catch (Exception) when (!_listener.Server.IsBound) { }
        catch (ObjectDisposedException) { }
    }

    private async Task ServeAsync(TcpClient socket)
    {
        using var _ = socket;
        var stream = socket.GetStream();
        var buffer = new List<byte>();
        var chunk = new byte[8192];
        while (true)
        {
            // Headers end at the first blank line; the body is Content-Length bytes after it.
            int end;
            while ((end = IndexOfHeaderEnd(buffer)) < 0)
            {
                var n = await stream.ReadAsync(chunk);
                if (n == 0) return;
                buffer.AddRange(chunk.AsSpan(0, n));
            }
            var head = Encoding.ASCII.GetString(buffer.GetRange(0, end).ToArray());
            var length = int.Parse(head.Split("\r\n").First(l => l.StartsWith("Content-Length:", StringComparison.OrdinalIgnoreCase))[15..].Trim());
            while (buffer.Count < end + 4 + length)
            {
                var n = await stream.ReadAsync(chunk);
                if (n == 0) return;
                buffer.AddRange(chunk.AsSpan(0, n));
            }
            var body = buffer.GetRange(end + 4, length).ToArray();
            buffer.RemoveRange(0, end + 4 + length);

            var request = XDocument.Parse(Encoding.UTF8.GetString(body)).Root!.Element(Env + "Body")!.Elements().Single();
            XElement reply;
            lock (Requests)
            {
                Requests.Add(request);
                reply = Handle(request);
            }
            var envelope = new XDocument(new XElement(Env + "Envelope", new XAttribute(XNamespace.Xmlns + "SOAP-ENV", Env),
                new XElement(Env + "Body", reply)));
            var bytes = Encoding.UTF8.GetBytes(envelope.ToString(SaveOptions.DisableFormatting));
            var header = Encoding.ASCII.GetBytes($"HTTP/1.1 200 OK\r\nContent-Type: text/xml; charset=utf-8\r\nContent-Length: {bytes.Length}\r\n\r\n");
            await stream.WriteAsync(header);
            await stream.WriteAsync(bytes);
        }
    }

    private static int IndexOfHeaderEnd(List<byte> buffer)
    {
        for (var i = 0; i + 3 < buffer.Count; i++)
        {
            if (buffer[i] == '\r' && buffer[i + 1] == '\n' && buffer[i + 2] == '\r' && buffer[i + 3] == '\n') return i;
        }
        return -1;
    }

    public void Dispose()
    {
        _listener.Stop();
        _http.Dispose();
    }
}
