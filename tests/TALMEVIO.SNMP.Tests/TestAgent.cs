using System.Net;
using System.Net.Sockets;
using TALMEVIO.SNMP;
using TALMEVIO.SNMP.Auth;
using TALMEVIO.SNMP.BER;
using TALMEVIO.SNMP.Config;
using TALMEVIO.SNMP.Exceptions;
using TALMEVIO.SNMP.Messages;
using TALMEVIO.SNMP.Messages.V3;
using TALMEVIO.SNMP.MIB;
using TALMEVIO.SNMP.Privacy;

namespace TALMEVIO.SNMP.Tests;

/// <summary>
/// A small SNMP agent on 127.0.0.1 built from the library's own message classes: v1/v2c with a
/// community, and v3 with USM discovery, authentication and privacy for one user.
/// </summary>
public sealed class TestAgent : IDisposable
{
    private readonly UdpClient _udp = new(new IPEndPoint(IPAddress.Loopback, 0));
    private readonly SortedDictionary<OID, IBERValue> _mib = new(Comparer<OID>.Create(CompareOids));
    private readonly byte[] _engineID = { 0x80, 0x00, 0x1F, 0x88, 0x04, 0x74, 0x65, 0x73, 0x74 };
    private readonly USMDiscoveryData _engine;

    public string Community { get; set; } = "public";
    public USMConfig User { get; set; }
    public int Port => ((IPEndPoint)_udp.Client.LocalEndPoint!).Port;

    public TestAgent()
    {
        _engine = new USMDiscoveryData { EngineID = _engineID, EngineBoots = 3, EngineTime = 4711 };
        _ = Task.Run(Loop);
    }

    public TestAgent Set(OID oid, IBERValue value) { _mib[oid] = value; return this; }

    public UDPTransportConfig Transport() => new() { Port = Port, Timeout = 2000, MaxRetries = 1 };

    private static int CompareOids(OID a, OID b)
    {
        for (int i = 0; i < Math.Min(a.Arcs.Length, b.Arcs.Length); i++)
            if (a.Arcs[i] != b.Arcs[i]) return a.Arcs[i].CompareTo(b.Arcs[i]);
        return a.Arcs.Length.CompareTo(b.Arcs.Length);
    }

    private async Task Loop()
    {
        try
        {
            while (true)
            {
                var req = await _udp.ReceiveAsync();
                byte[] reply = null;
                try
                {
                    reply = ((Integer32)((Sequence)BERCodec.Read(req.Buffer)).Values[0]).Value == 3
                        ? HandleV3(req.Buffer) : HandleCommunity(req.Buffer);
                }
                catch (Exception)
                {
                    // a real agent drops what it cannot process; the test sees the timeout
                }
                if (reply != null) await _udp.SendAsync(reply, reply.Length, req.RemoteEndPoint);
            }
        }
        catch (ObjectDisposedException) { }
        catch (SocketException) { }
    }

    private byte[] HandleCommunity(byte[] buffer)
    {
        var msg = new CommunityBasedMessage();
        msg.Read(buffer);
        if (msg.Community != Community) return null;
        return new CommunityBasedMessage(msg.Version, Community, Answer((PDU)msg.PDU, msg.Version == Version.V1)).ToByteArray();
    }

    private Response Answer(PDU req, bool v1)
    {
        var rsp = new Response { RequestId = req.RequestId, VarBindList = req.VarBindList };
        for (int i = 0; i < req.VarBindList.Variables.Count; i++)
        {
            VarBind vb = req.VarBindList.Variables[i];
            OID oid = req is GetNextRequest ? _mib.Keys.FirstOrDefault(k => CompareOids(k, vb.OID) > 0) : vb.OID;
            if (oid != null && _mib.TryGetValue(oid, out var value))
            {
                vb.OID = oid;
                vb.Value = value;
            }
            else if (v1)
            {
                rsp.ErrorStatus = ErrorStatus.NoSuchName;
                rsp.ErrorIndex = i + 1;
            }
            else
            {
                vb.Value = req is GetNextRequest ? new EndOfMibView() : new NoSuchInstance();
            }
        }
        rsp.SetValues();
        return rsp;
    }

    private byte[] HandleV3(byte[] buffer)
    {
        var msg = new SNMPv3Message();
        msg.Read(buffer);
        if (msg.SecurityParameters.AuthoritativeEngineID.Length == 0)
            return Report(msg, UserBasedSM.usmStatsUnknownEngineIDs());

        IAuthenticator auth = User.AuthProtocol switch
        {
            AuthenticationProtocol.MD5 => new MD5Authenticator(User, _engineID),
            AuthenticationProtocol.SHA1 => new SHA1Authenticator(User, _engineID),
            AuthenticationProtocol.SHA256 => new SHA256Authenticator(User, _engineID),
            _ => new SHA512Authenticator(User, _engineID),
        };
        SymmetricAlgorithmEncryptor priv = User.PrivacyProtocol switch
        {
            PrivacyProtocol.DES => new DESEncryptor(User, auth, _engine),
            PrivacyProtocol.TripleDES => new TripleDESEncryptor(User, auth, _engine),
            PrivacyProtocol.AES128 => new AESEncryptor(User, auth, _engine, 128),
            PrivacyProtocol.AES192 => new AESEncryptor(User, auth, _engine, 192),
            _ => new AESEncryptor(User, auth, _engine, 256),
        };
        try { auth.AuthenticateIncomingMessage(msg); }
        catch (AuthenticationException) { return Report(msg, UserBasedSM.usmStatsWrongDigests()); }
        priv.Decrypt(msg);

        var rsp = NewMessage(msg, (byte)(GlobalData.MsgFlagsEnum.Authenticated | GlobalData.MsgFlagsEnum.Encrypted));
        rsp.ScopedPDU.PDU = Answer((PDU)msg.ScopedPDU.PDU, false);
        priv.Encrypt(rsp);
        auth.PrepareOutgoingMessage(rsp);
        return rsp.ToByteArray();
    }

    private SNMPv3Message NewMessage(SNMPv3Message req, byte flags)
    {
        var rsp = new SNMPv3Message();
        rsp.GlobalData.MsgID = req.GlobalData.MsgID;
        rsp.GlobalData.MsgSecurityModel = 3;
        rsp.GlobalData.MsgFlags = new[] { flags };
        rsp.SecurityParameters.AuthoritativeEngineID = _engineID;
        rsp.SecurityParameters.AuthoritativeEngineBoots = _engine.EngineBoots;
        rsp.SecurityParameters.AuthoritativeEngineTime = _engine.EngineTime;
        rsp.SecurityParameters.UserName = req.SecurityParameters.UserName;
        rsp.ScopedPDU.ContextEngineID = _engineID;
        rsp.ScopedPDU.ContextName = Array.Empty<byte>();
        return rsp;
    }

    /// <summary>
    /// An unauthenticated report naming the usmStats counter (instance .0), as RFC 3414 3.2 has it.
    /// </summary>
    private byte[] Report(SNMPv3Message req, OID counter)
    {
        var report = new Report { RequestId = (req.ScopedPDU.PDU as PDU)?.RequestId ?? 0, VarBindList = new VarBindList(new[] { new OID(counter, 0) }) };
        report.VarBindList.Variables[0].Value = new Counter32(1);
        report.SetValues();
        var rsp = NewMessage(req, 0);
        rsp.ScopedPDU.PDU = report;
        return rsp.ToByteArray();
    }

    public void Dispose() => _udp.Dispose();
}
