using System.Buffers.Binary;
using System.Net;
using System.Net.Sockets;
using System.Text;
using TALMEVIO.IPP;

namespace TALMEVIO.IPP.Tests;

/// <summary>
/// Answers one IPP-over-HTTP exchange on 127.0.0.1 with a response encoded by the part's own Encoder.
/// </summary>
internal sealed class LoopbackIppServer : IDisposable
{
    private readonly TcpListener _listener = new(IPAddress.Loopback, 0);

    public LoopbackIppServer() => _listener.Start();

    public int Port => ((IPEndPoint)_listener.LocalEndpoint).Port;

    public Uri Uri(string path) => new($"ipp://127.0.0.1:{Port}{path}");

    /// <summary>The IPP body of the last request (attributes and any document).</summary>
    public byte[] Request { get; private set; } = [];

    public Task Serve(Response response, string httpStatus = "200 OK") => Task.Run(async () =>
    {
        using var client = await _listener.AcceptTcpClientAsync();
        var stream = client.GetStream();
        var head = new StringBuilder();
        while (!head.ToString().EndsWith("\r\n\r\n"))
        {
            var b = stream.ReadByte();
            if (b < 0) throw new EndOfStreamException();
            head.Append((char)b);
        }
        var length = head.ToString().Split("\r\n").Where(l => l.StartsWith("Content-Length:", StringComparison.OrdinalIgnoreCase))
            .Select(l => int.Parse(l[15..].Trim())).Single();
        Request = new byte[length];
        await stream.ReadExactlyAsync(Request);

        var body = new MemoryStream();
        await new Encoder().Encode(body, response);
        var reply = Encoding.ASCII.GetBytes($"HTTP/1.1 {httpStatus}\r\nContent-Type: application/ipp\r\nContent-Length: {body.Length}\r\nConnection: close\r\n\r\n");
        await stream.WriteAsync(reply.Concat(body.ToArray()).ToArray());
    });

    /// <summary>
    /// Lists the named attributes of an encoded message as (group, tag, name, value bytes), read
    /// straight from the RFC 8010 framing without the part's decoder.
    /// </summary>
    public static List<(DelimiterTag Group, ValueTag Tag, string Name, byte[] Value)> Attributes(byte[] msg)
    {
        var list = new List<(DelimiterTag, ValueTag, string, byte[])>();
        var group = DelimiterTag.Reserved;
        for (var i = 8; i < msg.Length;)
        {
            var tag = msg[i++];
            if (tag == (byte)DelimiterTag.EndOfAttrs) break;
            if (tag < 0x10) { group = (DelimiterTag)tag; continue; }
            var nameLen = BinaryPrimitives.ReadInt16BigEndian(msg.AsSpan(i));
            var name = Encoding.UTF8.GetString(msg, i + 2, nameLen);
            i += 2 + nameLen;
            var valLen = BinaryPrimitives.ReadInt16BigEndian(msg.AsSpan(i));
            if (nameLen > 0) list.Add((group, (ValueTag)tag, name, msg.AsSpan(i + 2, valLen).ToArray()));
            i += 2 + valLen;
        }
        return list;
    }

    public void Dispose() => _listener.Stop();
}
