using System.Xml.Linq;
using static TALMEVIO.VPSX.Tests.SoapResponder;

namespace TALMEVIO.VPSX.Tests;

/// <summary>
/// The print server's side of the exchange, answered from the records held here: logon issues a
/// session id, every other operation needs a live one, and list operations page by ArrayMax and
/// Scroll. <see cref="Faults"/> makes an operation answer with a SOAP fault instead.
/// </summary>
public sealed class FakePrintServer : IDisposable
{
    private readonly HashSet<string> _sessions = [];
    private int _nextSession;

    public FakePrintServer() => Responder = new SoapResponder(Answer);

    public SoapResponder Responder { get; }
    public Dictionary<string, string> Passwords { get; } = new() { ["admin"] = "secret" };
    public Dictionary<string, string> Faults { get; } = [];
    public IReadOnlyCollection<string> Sessions => _sessions;

    public List<Dictionary<string, object>> Printers { get; } = [];
    public List<Dictionary<string, object>> Servers { get; } = [];
    public List<Dictionary<string, object>> Keys { get; } = [];
    public List<Dictionary<string, object>> Drivers { get; } = [];
    public List<Dictionary<string, object>> Users { get; } = [];
    public Dictionary<string, object> Configuration { get; } = [];
    public Dictionary<string, object> Url { get; } = [];
    public Dictionary<string, object> Mib { get; } = [];
    public Dictionary<string, List<Dictionary<string, object>>> MibLists { get; } = [];

    private XElement Answer(XElement request)
    {
        var op = request.Name.LocalName;
        if (Faults.TryGetValue(op, out var fault)) return Fault(fault);
        switch (op)
        {
            case "Logon":
                if (!Passwords.TryGetValue(Value(request, "UserID") ?? "", out var password) || password != Value(request, "Password"))
                    return Fault("Invalid user ID or password");
                return Reply(request, new XElement("SessID", NewSession()), new XElement("secure_cookie", false));
            case "PROD_Logon":
                return Reply(request, new XElement("Version", Value(request, "Version")), new XElement("SessID", NewSession()));
        }
        var session = Value(request, "SessID");
        if (session == null || !_sessions.Remove(session)) return Fault("Invalid session ID");
        if (op != "Logoff") _sessions.Add(session);
        return op switch
        {
            "Logoff" => Reply(request),
            "VPS_VPSList" => Reply(request, Items("VPSList", Servers.Where(s => Value(request, "VPSID") is not { } id || id.Equals(s["VPSID"])))),
            "VPSX_SystemKeys" => Reply(request, Items("VPSKeys", Keys)),
            "VPSX_DriverList" => Reply(request, new XElement("Drivers", Drivers.Count), Items("DrvList", Page(request, Drivers))),
            "Server_UserList" => Reply(request, Items("UserList", Page(request, Users))),
            "VPSX_PrinterConfig" => Reply(request, Configuration.Select(f => new XElement(f.Key, f.Value))),
            "VPSX_PrinterSet" => Reply(request),
            "VPSX_PrinterURL" => Reply(request, Url.Select(f => new XElement(f.Key, f.Value))),
            "VPSX_PrinterMIB" => Reply(request, Mib.Select(f => new XElement(f.Key, f.Value)), MibLists.Select(l => Items(l.Key, l.Value))),
            _ when op.StartsWith("VPS_PrtList") => PrinterPage(request),
            _ => Fault($"Unsupported operation {op}")
        };
    }

    private string NewSession()
    {
        var id = $"S{++_nextSession}";
        _sessions.Add(id);
        return id;
    }

    private static List<Dictionary<string, object>> Page(XElement request, List<Dictionary<string, object>> all) =>
        all.Skip(int.Parse(Value(request, "Scroll")!)).Take(int.Parse(Value(request, "ArrayMax")!)).ToList();

    /// <summary>Every level gets the same records; each list level's client reads the fields it knows.</summary>
    private XElement PrinterPage(XElement request)
    {
        var page = Page(request, Printers);
        var first = int.Parse(Value(request, "Scroll")!) + 1;
        return Reply(request, Items("PrtList", page), new XElement("FirstPrt", first),
            new XElement("LastPrt", first + page.Count - 1), new XElement("TotalPrt", Printers.Count));
    }

    public void Dispose() => Responder.Dispose();
}
