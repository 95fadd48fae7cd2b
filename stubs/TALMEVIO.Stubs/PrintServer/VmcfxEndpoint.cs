// Stand-in for the print server's web interface on its HTTP port (what 003 VmcfxCustomPrinterPropertiesSource
// and VpsxLocationSource call): the custom user properties file and the floor-plan form posts
// (trid=vxajax method=MAPS_GetImageList, trid=vxmbrw), answered from the settings and the SOAP sessions.
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.WebUtilities;

namespace TALMEVIO.Stubs.PrintServer;

public class VmcfxEndpoint(PrintServerState state)
{
    /// <summary>customize.usrprops.js: UserProperty1 to 9 from the settings' user properties, in order.</summary>
    public IResult UserProperties()
    {
        var json = new JsonObject();
        foreach (var (p, i) in state.Settings.PrintServer.UserProperties.Take(9).Select((p, i) => (p, i)))
        {
            json[$"UserProperty{i + 1}"] = new JsonObject { ["active"] = p.Active, ["icon"] = p.Icon, ["enUS"] = p.Label };
        }
        return Results.Json(json);
    }

    /// <summary>A form post (sent as text/plain) in a session opened with SOAP PROD_Logon or Logon.</summary>
    public async Task HandleAsync(HttpContext context) => await (await AnswerAsync(context.Request)).ExecuteAsync(context);

    private async Task<IResult> AnswerAsync(HttpRequest request)
    {
        var form = QueryHelpers.ParseQuery(await new StreamReader(request.Body).ReadToEndAsync());
        if (state.SessionUser(form["sid"]) == null)
        {
            return Results.Unauthorized();
        }
        var locations = state.Settings.PrintServer.Locations.Where(l => l.Map != null).ToList();
        if (form["trid"] == "vxajax" && form["method"] == "MAPS_GetImageList")
        {
            return Results.Json(new
            {
                response = new { maps = locations.Where(l => l.Name.Equals(form["location"], StringComparison.OrdinalIgnoreCase)).Select(l => new { filename = l.Map }) }
            });
        }
        if (form["trid"] == "vxmbrw")
        {
            var map = locations.FirstOrDefault(l => l.Map == form["filename"])?.Map;
            var file = map == null ? null : Path.Combine(AppContext.BaseDirectory, map);
            return file == null ? Results.NotFound() : Results.Bytes(File.Exists(file) ? File.ReadAllBytes(file) : BlankImage(640, 480));
        }
        return Results.BadRequest();
    }

    /// <summary>Missing art: a blank light grey image (a 1-bit BMP whose pixels all take palette colour 0).</summary>
    internal static byte[] BlankImage(int width, int height)
    {
        int stride = (width + 31) / 32 * 4, size = 62 + stride * height;
        var image = new byte[size];
        using var w = new BinaryWriter(new MemoryStream(image));
        w.Write("BM"u8);
        w.Write(size); w.Write(0); w.Write(62);
        w.Write(40); w.Write(width); w.Write(height); w.Write((short)1); w.Write((short)1);
        w.Write(0); w.Write(stride * height); w.Write(2835); w.Write(2835); w.Write(2); w.Write(0);
        w.Write(0x00E0E0E0);
        return image;
    }
}
