using TALMEVIO.VPSX.SOAP;
using static TALMEVIO.VPSX.Tests.SoapResponder;

namespace TALMEVIO.VPSX.Tests;

public class ServerTests
{
    [Fact]
    public async Task ServerListsKeysDriversAndUsers_AreReadFromTheServer()
    {
        using var server = new FakePrintServer();
        var uri = server.Responder.Uri;
        var client = server.Responder.CreateClient(pageSize: 2);
        await client.LogonAsync(uri, "admin", "secret");
        var initTime = new DateTime(2026, 3, 4, 5, 6, 7);
        foreach (var id in new[] { "VPS1", "VPS2" })
        {
            server.Servers.Add(new()
            {
                ["VPSID"] = id, ["Status"] = 1, ["StatusFlags"] = 0x80000001u, ["Version"] = 3, ["Release"] = 2.5f, ["Fix"] = 7, ["Mod"] = "m",
                ["InitTime"] = initTime, ["Description"] = $"Server {id}", ["Message"] = "up", ["SpoolSpace"] = 12.75
            });
        }
        server.Keys.Add(new()
        {
            ["Index"] = 1, ["Name"] = "Base", ["Platform"] = "Linux", ["Message"] = "", ["Type"] = "P", ["Count"] = 50, ["Expiration"] = initTime.AddYears(1),
            ["Available"] = 40, ["Used"] = 10, ["Licensed"] = 50, ["ProdId"] = "PRD", ["ProdNum"] = 9, ["MigrationWarning"] = 0
        });
        for (var i = 1; i <= 3; i++)
        {
            server.Drivers.Add(new()
            {
                ["Model"] = $"Model {i}", ["Manufacturer"] = "Acme", ["Options"] = "o", ["Version"] = "1", ["Platform"] = "x64", ["InstallVersions"] = "1",
                ["DriverOptions"] = (uint)i, ["Language"] = "PCL", ["UserID"] = "admin", ["Host"] = "h", ["UploadTime"] = initTime, ["Size"] = 1000 * i, ["Key"] = $"K{i}"
            });
            server.Users.Add(new() { ["UserID"] = $"user{i}", ["Description"] = $"User {i}", ["logon_locked"] = i == 3 });
        }
        server.Users[0]["LastLogon"] = initTime;

        var servers = await client.GetPrintServersAsync(uri);
        Assert.Equal(["VPS1", "VPS2"], servers.Select(s => s.ID));
        Assert.Equal((1, 0x80000001u, 3, 2.5f, 7, "m", initTime, "Server VPS1", "up", 12.75),
            (servers[0].Status, servers[0].StatusFlags, servers[0].Version, servers[0].Release, servers[0].Fix, servers[0].Mod, servers[0].InitTime, servers[0].Description, servers[0].Message, servers[0].SpoolSpace));
        Assert.Equal("Server VPS2", Assert.Single(await client.GetPrintServersAsync(uri, "VPS2")).Description);

        var key = Assert.Single(await client.GetPrintServerKeysAsync(uri));
        Assert.Equal((1, "Base", "Linux", "P", 50, initTime.AddYears(1), 40, 10, 50, "PRD", 9),
            (key.Index, key.Name, key.Platform, key.Type, key.Count, key.Expiration, key.Available, key.Used, key.Licensed, key.ProdId, key.ProdNum));

        // Drivers and users are paged two at a time until a short page arrives.
        var drivers = await client.GetDriversAsync(uri);
        Assert.Equal(["Model 1", "Model 2", "Model 3"], drivers.Select(d => d.Model));
        Assert.Equal((3u, initTime, 3000, "K3", "Acme", "PCL"), (drivers[2].DriverOptions, drivers[2].UploadTime, drivers[2].Size, drivers[2].Key, drivers[2].Manufacturer, drivers[2].Language));
        var users = await client.GetUsersAsync(uri);
        Assert.Equal(["user1|User 1|" + initTime + "|False", "user2|User 2||False", "user3|User 3||True"],
            users.Select(u => string.Join("|", u.ID, u.Description, u.LastLogon, u.IsLogonLocked)));
        Assert.Equal(["0", "2"], server.Responder.Requests.TakeLast(2).Select(r => Value(r, "Scroll")));
    }
}
