// Stand-in for the print server's SOAP endpoint (what 018 SoapClient calls): SOAP 1.1 envelopes read
// and written with the 018 operation classes and XmlSerializer, answered from PrintServerState.
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Serialization;
using TALMEVIO.VPSX.SOAP;
using TALMEVIO.VPSX.SOAP.Operations;

namespace TALMEVIO.Stubs.PrintServer;

public class SoapEndpoint(PrintServerState state, ILogger<SoapEndpoint> logger)
{
    /// <summary>A reply that is a SOAP fault (HTTP 200, as the client expects).</summary>
    private sealed class SoapFault(string faultString) : Exception(faultString);

    private readonly ISoapSerializer _serializer = new XmlSerializerSoapSerializer();

    public async Task HandleAsync(HttpContext context)
    {
        var body = new MemoryStream();
        await context.Request.Body.CopyToAsync(body, context.RequestAborted);
        body.Position = 0;

        using var reader = XmlReader.Create(body, new XmlReaderSettings { IgnoreWhitespace = true, IgnoreComments = true });
        // Move to the first element inside SOAP-ENV:Body: that is the operation.
        while (reader.Read() && !(reader.NodeType == XmlNodeType.Element && reader.LocalName == "Body" && reader.NamespaceURI == Constants.SoapEnvNs))
        {
        }
        reader.Read();
        var operation = reader.NodeType == XmlNodeType.Element ? reader.LocalName : "";
        logger.LogInformation("SOAP {Operation}", operation);

        byte[] reply;
        try
        {
            reply = operation switch
            {
                nameof(Logon) => Handle<Logon, LogonResponse>(reader, Logon),
                nameof(PROD_Logon) => Handle<PROD_Logon, PROD_LogonResponse>(reader, ProductLogon),
                nameof(Logoff) => Handle<Logoff, LogoffResponse>(reader, Logoff),
                nameof(Server_IsMFPsecurePrintLicensed) => Handle<Server_IsMFPsecurePrintLicensed, Server_IsMFPsecurePrintLicensedResponse>(reader,
                    _ => new Server_IsMFPsecurePrintLicensedResponse { IsLicensed = state.Settings.PrintServer.MfpSecurePrintLicensed }),
                nameof(Server_IsMFPsecureScanLicensed) => Handle<Server_IsMFPsecureScanLicensed, Server_IsMFPsecureScanLicensedResponse>(reader,
                    _ => new Server_IsMFPsecureScanLicensedResponse { IsLicensed = state.Settings.PrintServer.MfpSecureScanLicensed }),
                nameof(Server_GetPoliciesPDM) => Handle<Server_GetPoliciesPDM, Server_GetPoliciesPDMResponse>(reader,
                    _ => new Server_GetPoliciesPDMResponse { JSONData = PolicyJson(state.Settings.Gateway.PolicyDataFile)!.ToJsonString() }),
                nameof(Server_GetPrtrCmdPDM) => Handle<Server_GetPrtrCmdPDM, Server_GetPrtrCmdPDMResponse>(reader,
                    _ => new Server_GetPrtrCmdPDMResponse { XMLData = CommandsXml(PolicyJson(state.Settings.Gateway.PolicyCommandsFile)).ToString() }),
                nameof(VPS_GetLocations) => Handle<VPS_GetLocations, VPS_GetLocationsResponse>(reader, GetLocations),
                nameof(VPS_PrtList7) => Handle<VPS_PrtList7, VPS_PrtList7Response>(reader, PrinterList7),
                _ => throw new SoapFault($"Operation {operation} not supported")
            };
        }
        catch (SoapFault fault)
        {
            reply = Fault("SOAP-ENV:Client", fault.Message);
        }

        context.Response.ContentType = "text/xml; charset=UTF-8";
        context.Response.ContentLength = reply.Length;
        await context.Response.Body.WriteAsync(reply, context.RequestAborted);
    }

    private byte[] Handle<TRequest, TResponse>(XmlReader reader, Func<TRequest, TResponse> handler)
        where TRequest : class
        where TResponse : class
    {
        var request = (TRequest?)new XmlSerializer(typeof(TRequest)).Deserialize(reader)
            ?? throw new SoapFault("Empty request");
        var response = handler(request);

        using var ms = new MemoryStream();
        ms.Write(Constants.BeginEnvelope);
        _serializer.Serialize(response, ms);
        ms.Write(Constants.EndEnvelope);
        return ms.ToArray();
    }

    private static byte[] Fault(string code, string text)
    {
        var ms = new MemoryStream();
        ms.Write(Constants.BeginEnvelope);
        using (var w = XmlWriter.Create(ms, new XmlWriterSettings { OmitXmlDeclaration = true, Encoding = new UTF8Encoding(false), ConformanceLevel = ConformanceLevel.Fragment }))
        {
            w.WriteStartElement("SOAP-ENV", "Fault", Constants.SoapEnvNs);
            w.WriteElementString("faultcode", code);
            w.WriteElementString("faultstring", text);
            w.WriteEndElement();
        }
        ms.Write(Constants.EndEnvelope);
        return ms.ToArray();
    }

    private string RequireUser(string? sessionId, string? userName)
    {
        // Requests naming a user run without a session (IOptionalSessionBasedRequest).
        if (!string.IsNullOrEmpty(userName))
        {
            return userName;
        }
        return state.SessionUser(sessionId) ?? throw new SoapFault("Invalid session ID");
    }

    private LogonResponse Logon(Logon request)
    {
        var user = state.Settings.User;
        if (!string.Equals(request.UserID, user.LoginId, StringComparison.OrdinalIgnoreCase) || request.Password != user.Password)
        {
            throw new SoapFault("Logon failed: invalid user ID or password");
        }
        if (!string.IsNullOrEmpty(request.NewPassword))
        {
            user.Password = request.NewPassword;
        }
        return new LogonResponse { SessID = state.OpenSession(user.LoginId), secure_cookie = false };
    }

    private PROD_LogonResponse ProductLogon(PROD_Logon request)
    {
        if (string.IsNullOrEmpty(request.ProductIDStr))
        {
            throw new SoapFault("PROD_Logon parameter invalid: ProductIDStr");
        }
        var session = state.OpenSession("product:" + request.ProductIDStr);
        return new PROD_LogonResponse
        {
            Version = request.Version,
            SessID = session,
            Token = session,
            TokenExpire = DateTime.UtcNow.AddHours(8)
        };
    }

    private LogoffResponse Logoff(Logoff request)
    {
        if (!state.CloseSession(request.SessID))
        {
            throw new SoapFault("Invalid session ID");
        }
        return new LogoffResponse();
    }

    private VPS_GetLocationsResponse GetLocations(VPS_GetLocations request)
    {
        RequireUser(request.SessID, request.UserName);
        var parent = string.IsNullOrEmpty(request.Location) ? null : request.Location.TrimEnd('/');
        var all = state.Locations.ToList();
        // Children of the parent: the next path segment below it ("a/b" is a child of "a").
        var children = all
            .Where(l => parent == null || l.StartsWith(parent + "/", StringComparison.OrdinalIgnoreCase))
            .Select(l => parent == null ? l.Split('/')[0] : parent + "/" + l[(parent.Length + 1)..].Split('/')[0])
            .Distinct(StringComparer.OrdinalIgnoreCase)
            .OrderBy(l => l, StringComparer.OrdinalIgnoreCase)
            .ToList();
        var page = Page(children, request.Scroll, request.ArrayMax);
        return new VPS_GetLocationsResponse
        {
            LocCount = children.Count,
            Locations = page.Select(l => new LCLST_Struct
            {
                Loc = l,
                Child = all.Any(x => x.StartsWith(l + "/", StringComparison.OrdinalIgnoreCase))
            }).ToArray()
        };
    }

    private VPS_PrtList7Response PrinterList7(VPS_PrtList7 request)
    {
        RequireUser(request.SessID, request.UserName);
        var find = request.Find;
        if (find != null && find.StartsWith("pld:", StringComparison.OrdinalIgnoreCase))
        {
            find = find[4..];
        }
        var devProp = (uint)(request.DevProp ?? 0);
        var matches = state.Printers.Where(p =>
                Like(p.Name, request.PrtName) && Like(p.LongName, request.PrtLName)
                && (string.IsNullOrEmpty(request.VPSID) || request.VPSID.Equals(state.Settings.PrintServer.ServerId, StringComparison.OrdinalIgnoreCase))
                && ((uint)PrintServerState.PropertiesOf(p) & devProp) == devProp
                && (string.IsNullOrEmpty(request.Location) || (p.Location ?? "").StartsWith(request.Location, StringComparison.OrdinalIgnoreCase))
                && (string.IsNullOrEmpty(find) || new[] { p.Name, p.LongName, p.Location, p.Department, p.Contact }
                    .Any(v => v?.Contains(find, StringComparison.OrdinalIgnoreCase) == true)))
            .ToList();
        var page = Page(matches, request.Scroll, request.ArrayMax);
        return new VPS_PrtList7Response
        {
            PrtList = page.Select(p => new PLST7_Struct
            {
                PrtName = p.Name,
                VPSID = state.Settings.PrintServer.ServerId,
                PrtLName = p.LongName,
                Status = (int)PrintServerState.StatusOf(p),
                Properties = (int)PrintServerState.PropertiesOf(p),
                Location = p.Location,
                Dept = p.Department,
                Contact = p.Contact,
                IPPURL = state.IppUrl(p.Name),
                MapXY = p.MapXY,
                Connect = true
            }).ToArray(),
            FirstPrt = page.Count == 0 ? 0 : request.Scroll + 1,
            LastPrt = request.Scroll + page.Count,
            TotalPrt = matches.Count
        };
    }

    /// <summary>A policy file the gateway stand-in serves too (read on every request, comments dropped).</summary>
    private static JsonNode? PolicyJson(string path)
    {
        var full = Path.IsPathRooted(path) ? path : Path.Combine(AppContext.BaseDirectory, path);
        if (!File.Exists(full))
        {
            throw new SoapFault($"Policy file {path} not found");
        }
        return JsonNode.Parse(File.ReadAllText(full), null, new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip });
    }

    /// <summary>
    /// The printer commands JSON as the XML the program reads into PolicyPrinterCommands: PascalCase
    /// elements ("pjlBlackList" is PJLBlackList), list items named by their type, condition values typed.
    /// </summary>
    private static XElement CommandsXml(JsonNode? json)
    {
        XNamespace xsi = "http://www.w3.org/2001/XMLSchema-instance";
        static string Name(string key) => Regex.Replace(key, "^(pcl6?|pjl|.)", m => m.Value.ToUpperInvariant());
        static string ItemName(string list) => list switch
        {
            "EscapeSequences" => "PolicyEscapeSequence",
            "Conditions" => "PolicyCondition",
            _ => "Policy" + list + "Command"
        };
        XElement Element(string name, JsonNode? node) => node switch
        {
            JsonObject o => new XElement(name, o.Where(p => p.Value != null).Select(p => Element(Name(p.Key), p.Value))),
            JsonArray a => new XElement(name, a.Select(i => Element(ItemName(name), i))),
            _ => new XElement(name, name == "ConditionValue" ? new XAttribute(xsi + "type", "xsd:string") : null,
                node!.GetValueKind() == JsonValueKind.String ? node.GetValue<string>() : node.ToJsonString())
        };
        var root = Element("PolicyPrinterCommands", json);
        root.Add(new XAttribute(XNamespace.Xmlns + "xsi", xsi.NamespaceName), new XAttribute(XNamespace.Xmlns + "xsd", "http://www.w3.org/2001/XMLSchema"));
        return root;
    }

    /// <summary>Empty mask matches all; '*' is a wildcard; otherwise case-insensitive equality.</summary>
    private static bool Like(string? value, string? mask)
    {
        if (string.IsNullOrEmpty(mask))
        {
            return true;
        }
        var pattern = "^" + System.Text.RegularExpressions.Regex.Escape(mask).Replace("\\*", ".*") + "$";
        return System.Text.RegularExpressions.Regex.IsMatch(value ?? "", pattern, System.Text.RegularExpressions.RegexOptions.IgnoreCase);
    }

    private static List<T> Page<T>(List<T> items, int scroll, int arrayMax) =>
        items.Skip(Math.Max(scroll, 0)).Take(arrayMax > 0 ? arrayMax : 500).ToList();
}
