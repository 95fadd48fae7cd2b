using System.Text;
using System.Text.Json;
using TALMEVIO.Gateway.API.Client;
using TALMEVIO.Gateway.API.Client.AppIntegrations;
using TALMEVIO.Gateway.API.Client.DirectoryServices;
using TALMEVIO.Gateway.API.Client.Logins;
using TALMEVIO.Gateway.API.Client.PrintServer;
using TALMEVIO.Gateway.API.Client.PrintServer.Policy;
using TALMEVIO.Gateway.API.Client.PrintServer.VSPA;
using TALMEVIO.Gateway.API.Client.UserProfile;
using TALMEVIO.Gateway.API.Models.AppIntegrations;
using TALMEVIO.Gateway.API.Models.Client;
using TALMEVIO.Gateway.API.Models.PrintServer;
using TALMEVIO.Gateway.API.Models.PrintServer.VSPA;
using TALMEVIO.Gateway.API.Models.UserProfile;
using TALMEVIO.Http;
using TALMEVIO.VPSX;

namespace TALMEVIO.Gateway.API.Tests;

public class GatewayClientTests
{
    private static JsonElement Json(string body) => JsonDocument.Parse(body).RootElement;

    [Fact]
    public async Task RegistersSystemServiceAndReadsConfiguration()
    {
        using var gw = new LoopbackGateway()
            .On("POST", GatewayRoutes.PpmSystemService,
                """{"systemClientConfig":{"clientId":"sys","clientSecret":"s1"},"userClientConfig":{"clientId":"usr","clientSecret":"s2"}}""")
            .On("GET", "/api/configuration", """{"general":{"a":1}}""");

        var rsp = await gw.Client.RegisterPpmSystemServiceAsync(new PpmRegistrationRequest { Name = "host1", DnsHostName = "host1.example" });
        var config = await gw.Client.GetBytesAsync("/api/configuration", new Dictionary<string, string> { ["ensureNotificationsRegistered"] = "true" });

        Assert.Equal(("sys", "s1", "usr", "s2"), (rsp!.SystemClientConfig.ClientId, rsp.SystemClientConfig.ClientSecret, rsp.UserClientConfig.ClientId, rsp.UserClientConfig.ClientSecret));
        Assert.Equal("host1.example", Json(gw.Last("POST", GatewayRoutes.PpmSystemService).Body).GetProperty("dnsHostName").GetString());
        Assert.Equal("""{"general":{"a":1}}""", Encoding.UTF8.GetString(config));
        Assert.Equal("?ensureNotificationsRegistered=true", gw.Last("GET", "/api/configuration").Query);
    }

    [Fact]
    public async Task ReadsAndWritesUserProfile()
    {
        using var gw = new LoopbackGateway()
            .On("GET", "/api/userProfile/general", """{"browseLimit":25,"language":"de-DE"}""")
            .On("POST", "/api/userProfile/print", """{"queueTime":30,"queueTimeLimits":{"minValue":-1,"maxValue":720,"isEditable":false}}""")
            .On("GET", "/api/userProfile/scan", """{"defaultFormat":"tiff","destinationLimits":{"choices":["email","fax"],"defaultValue":"fax"}}""")
            .On("GET", "/api/userProfile/delegate", """{"delegateMode":"PromptEachJob","expirationMode":"Expires","expirationDuration":3}""")
            .On("GET", "/api/userProfile/delegate/entry", """[{"identifier":"bob","entryType":"user"}]""")
            .On("DELETE", "/api/userProfile/delegate/entry", """{"identifier":"bob"}""")
            .On("GET", "/api/userProfile/addressBook", """[{"name":"home","destinations":[{"destinationType":"email","destination":"a@example.com"}]}]""")
            .On("POST", "/api/userProfile/addressBook/home", """{"name":"home"}""");

        var general = await gw.Client.GetUserGeneralProfileAsync();
        var print = await gw.Client.SetUserPrintProfileAsync(new UserPrintProfile { QueueTime = 30 });
        var scan = await gw.Client.GetUserScanProfileAsync();
        var delegation = await gw.Client.GetUserDelegateProfileAsync();
        var delegates = await gw.Client.GetUserDelegatesAsync();
        var deleted = await gw.Client.DeleteDelegateAsync(new UserDelegateEntry { Identifier = "bob" });
        var book = await gw.Client.GetAddressBookEntriesAsync();
        var saved = await gw.Client.AddOrUpdateAddressBookEntryAsync(new UserAddressBookEntry { Name = "home" });

        Assert.Equal((25, "de-DE"), (general.BrowseLimit, general.Language));
        Assert.Equal(30, Json(gw.Last("POST", "/api/userProfile/print").Body).GetProperty("queueTime").GetInt32());
        Assert.Equal((30, 720, false), (print.QueueTime, print.QueueTimeLimits.MaxValue, print.QueueTimeLimits.IsEditable));
        Assert.Equal(new[] { "email", "fax" }, scan.DestinationLimits.Choices);
        Assert.Throws<ArgumentException>(() => scan.DestinationLimits.ThrowIfInvalid("box"));
        Assert.Equal((UserDelegateMode.PromptEachJob, UserDelegateExpirationMode.Expires), (delegation.DelegateMode, delegation.ExpirationMode));
        Assert.Equal("bob", Assert.Single(delegates).Identifier);
        Assert.Equal("bob", Json(gw.Last("DELETE", "/api/userProfile/delegate/entry").Body).GetProperty("identifier").GetString());
        Assert.Equal("bob", deleted.Identifier);
        Assert.Equal("a@example.com", Assert.Single(Assert.Single(book).Destinations).Destination);
        Assert.Equal("home", saved.Name);
        // An entry without a name never reaches the gateway.
        await Assert.ThrowsAsync<ArgumentException>(() => gw.Client.DeleteAddressBookEntryAsync(new UserAddressBookEntry()));
    }

    [Fact]
    public async Task ReadsPrintersLocationsJobsAndInstallInfo()
    {
        using var gw = new LoopbackGateway()
            .On("GET", "/api/printServer/printer/specific", """[{"name":"OTHER"},{"name":"PRT1","ippUrl":"ipp://127.0.0.1/PRT1"}]""")
            .On("GET", "/api/printServer/location", """[{"name":"Floor1","fullPath":"HQ/Floor1"}]""")
            .On("GET", "/api/printServer/job", """[{"id":7,"jobName":"report","hold":"yes"}]""")
            .On("POST", "/api/printServer/job", """{"id":7,"status":"Canceled"}""")
            .On("GET", "/api/printServer/printer/install/windows/PRT1", """{"driverName":"Generic PS"}""")
            .On("GET", "/api/printServer/printPolicy/data", """{"policies":[]}""");

        var printer = await gw.Client.GetBasicPrinterAsync("prt1");
        var locations = await gw.Client.GetLocationsAsync("HQ");
        var jobs = await gw.Client.GetPrintJobsAsync(new PrintJobMasking { ArrayMax = 10, PrtName = "PRT1" });
        var canceled = await gw.Client.CancelJobAsync(new PrintJob { Id = 7, Uri = new Uri("ipp://127.0.0.1/jobs/7") });
        var install = await gw.Client.GetPrinterWindowsInstallInfoAsync("PRT1", new WindowsPrinterInstallOptions { Server = "vpsx1" });
        using var policy = new MemoryStream();
        await gw.Client.DownloadPolicyDataAsync(policy);

        Assert.Equal("ipp://127.0.0.1/PRT1", printer!.IppUrl);
        Assert.Equal("?names=prt1", gw.Last("GET", "/api/printServer/printer/specific").Query);
        Assert.Equal("HQ/Floor1", Assert.Single(locations!).FullPath);
        Assert.Contains("Location=HQ", gw.Last("GET", "/api/printServer/location").Query);
        var job = Assert.Single(jobs!);
        Assert.Equal((7, "report", VpsxHoldState.Yes), (job.Id, job.JobName, job.Hold));
        Assert.Contains("ArrayMax=10", gw.Last("GET", "/api/printServer/job").Query);
        Assert.Contains("PrtName=PRT1", gw.Last("GET", "/api/printServer/job").Query);
        Assert.Equal("Canceled", Json(gw.Last("POST", "/api/printServer/job").Body).GetProperty("status").GetString());
        Assert.Equal("Canceled", canceled!.Status);
        Assert.Equal("Generic PS", install!.DriverName);
        Assert.Contains("Server=vpsx1", gw.Last("GET", "/api/printServer/printer/install/windows/PRT1").Query);
        Assert.Equal("""{"policies":[]}""", Encoding.UTF8.GetString(policy.ToArray()));
        // A job without a URI is refused before any request; a failed download throws.
        await Assert.ThrowsAsync<ArgumentException>(() => gw.Client.HoldJobAsync(new PrintJob { Id = 8 }));
        await Assert.ThrowsAsync<HttpRequestException>(() => gw.Client.DownloadPolicyPrinterCommandsAsync(new MemoryStream()));
    }

    [Fact]
    public async Task ManagesAppIntegrationUserSettings()
    {
        using var gw = new LoopbackGateway()
            .On("GET", "/api/appIntegration/userSettings",
                """[{"app":{"appId":"ms","appName":"Microsoft","appType":"azure","tenantId":"t1","clientId":"c1"},"user":{"appId":"ms","user":"bob","isRegistered":true}},{"app":{"appId":"b","appType":"basic"},"user":{"appId":"b"}}]""")
            .On("POST", "/api/appIntegration/userSettings/ms", """{"app":{"appId":"ms","appType":"azure"},"user":{"appId":"ms","user":"bob","isRegistered":true}}""")
            .On("PUT", "/api/appIntegration/userSettings/ms", """{"appId":"ms","user":"bob2"}""")
            .On("DELETE", "/api/appIntegration/userSettings/ms", "null");

        var settings = (await gw.Client.GetAppIntegrationUserSettingsAsync()).ToList();
        var registered = await gw.Client.RegisterAppIntegrationUserAsync("ms", new AppIntegrationUserSettingsUpdateRequest { Token = "rt", Scopes = new[] { "files.read" } });
        var updated = await gw.Client.UpdateAppIntegrationUserAsync(new AppIntegrationUser { AppId = "ms", User = "bob2" });

        var azure = Assert.IsType<AzureIntegration>(settings[0].App);
        Assert.Equal(("t1", "c1", true), (azure.TenantId, azure.ClientId, settings[0].User.IsRegistered));
        Assert.IsType<AppIntegration>(settings[1].App);
        Assert.True(registered.User.IsRegistered);
        Assert.Equal("files.read", Json(gw.Last("POST", "/api/appIntegration/userSettings/ms").Body).GetProperty("scopes")[0].GetString());
        Assert.Equal("bob2", updated.User);
        // A reply without the removed user is an error, as is a missing user on update.
        await Assert.ThrowsAsync<InvalidDataException>(() => gw.Client.DeleteAppIntegrationUserAsync("ms"));
        await Assert.ThrowsAsync<ArgumentException>(() => gw.Client.UpdateAppIntegrationUserAsync(new AppIntegrationUser { AppId = "ms" }));
    }

    [Fact]
    public async Task ReportsVspaSessionAndUpdatesDesktopPrinterList()
    {
        using var gw = new LoopbackGateway()
            .On("POST", "/api/vspa/session", """[{"printerName":"PRT1","server":"vpsx1","isDefault":true,"sources":[{"type":"user","item":"bob"}]}]""")
            .On("POST", "/api/vspa/desktop/printerList", """{"operation":"add","type":"terminal","item":"TERM1","printers":[{"server":"vpsx1","printerName":"PRT2"}]}""")
            .On("POST", "/api/vspa/desktop/printerDefault", """{"type":"user","item":"bob","server":"vpsx1"}""");

        var printers = await gw.Client.ReportVspaSessionAsync(new VspaSession { Terminal = "TERM1", IpAddress = "127.0.0.1", UserGroups = { "staff" } }, true);
        var added = await gw.Client.AddVspaDesktopPrinterAsync(new VspaDesktopPrinter { Type = "terminal", Item = "TERM1", Server = "vpsx1", PrinterName = "PRT2" });
        var def = await gw.Client.SetDefaultVspaDesktopPrinterAsync(new VspaDesktopPrinter { Type = "user", Item = "bob", Server = "vpsx1", PrinterName = "PRT1" }, false);

        var printer = Assert.Single(printers);
        Assert.Equal(("PRT1", true, "bob"), (printer.PrinterName, printer.IsDefault, Assert.Single(printer.Sources).Item));
        var session = Json(gw.Last("POST", "/api/vspa/session").Body);
        Assert.Equal(("TERM1", true, "staff"), (session.GetProperty("terminal").GetString(), session.GetProperty("roamingDefaultPrinter").GetBoolean(), session.GetProperty("userGroups")[0].GetString()));
        Assert.Equal("add", Json(gw.Last("POST", "/api/vspa/desktop/printerList").Body).GetProperty("operation").GetString());
        Assert.Equal(("terminal", "TERM1", "PRT2"), (added.Type, added.Item, added.PrinterName));
        // A reply without a printer name still yields a default printer, named "".
        Assert.Equal(("", true), (def.PrinterName, def.IsDefault));
    }

    [Fact]
    public async Task LooksUpDirectoryServicesAndLogins()
    {
        using var gw = new LoopbackGateway()
            .On("GET", "/api/directory/user/upn=bob smith@example.com", """{"name":"bsmith","displayName":"Bob Smith","email":"bob@example.com"}""")
            .On("GET", "/api/directory/user", """[{"name":"alice"}]""")
            .On("GET", "/api/directory/group/g 1", """{"name":"g 1","members":[{"name":"alice"}]}""")
            .On("GET", "/api/logins/user", """[{"subject":"sub-1"}]""")
            .On("GET", "/api/logins/device/dev1/user", """[{"startTime":"2026-01-02T03:04:05","user":{"subject":"sub-1"}}]""");

        var user = await gw.Client.GetDirectoryServicesUserByUpnAsync("bob smith@example.com");
        var members = await gw.Client.GetDirectoryServicesGroupUsersAsync("g1", 5);
        var group = await gw.Client.GetDirectoryServicesGroupAsync("g 1", includeMembers: true, memberLimit: 2);
        var logins = await gw.Client.GetUserLoginsAsync();
        var deviceUsers = await gw.Client.GetDeviceLoginUsersAsync("dev1");

        Assert.Equal(("bsmith", "Bob Smith"), (user.Name, user.DisplayName));
        Assert.Equal("/api/directory/user/upn=bob%20smith%40example.com", gw.Last("GET", "/api/directory/user/upn=bob smith@example.com").Path);
        Assert.Equal("alice", Assert.Single(members).Name);
        Assert.Equal("?group=g1&limit=5", gw.Last("GET", "/api/directory/user").Query);
        Assert.Equal("alice", Assert.Single(group.Members).Name);
        Assert.Equal("?includeMembers=true&memberLimit=2", gw.Last("GET", "/api/directory/group/g 1").Query);
        Assert.Equal("sub-1", Assert.Single(logins).Subject);
        var login = Assert.Single(deviceUsers);
        Assert.Equal((new DateTime(2026, 1, 2, 3, 4, 5), "sub-1", (DateTime?)null), (login.StartTime, login.User.Subject, login.EndTime));
        await Assert.ThrowsAsync<ArgumentException>(() => gw.Client.GetDirectoryServicesUserByIdAsync(""));
    }

    [Theory]
    [InlineData("""{"error":"notFound","errorCode":"userNotFound","errorDescription":"No such user"}""", GatewayError.NotFound, GatewayErrorCode.UserNotFound, "No such user")]
    [InlineData("""{"errorCode":"invalidJob"}""", GatewayError.ServerError, GatewayErrorCode.InvalidJob, null)]
    [InlineData("gateway down", "unknownError", "Bad Request", "gateway down")]
    public async Task GatewayErrorBodyBecomesGatewayError(string body, string error, string code, string? description)
    {
        using var gw = new LoopbackGateway().On("GET", "/api/localDelivery/PRT1/42/download", body, 400);
        using var output = new MemoryStream();

        var rsp = await gw.Client.DownloadLocalDeliveryJobAsync("PRT1", "42", "pdf", output);

        Assert.Equal((error, code, description), (rsp!.Error, rsp.ErrorCode, rsp.ErrorDescription));
        Assert.Equal(0, output.Length);
    }

    [Theory]
    [InlineData(true, 0, "gzip")]
    [InlineData(true, 100000, null)]
    [InlineData(false, 0, null)]
    public async Task PostCompressesBodiesFromMinimumSize(bool enableCompression, int minCompressSize, string? expectedEncoding)
    {
        using var gw = new LoopbackGateway().On("POST", "/api/audit/upload", """{"name":"ok"}""");

        var rsp = await gw.Client.PostObjectAsync("/api/audit/upload", new UserAddressBookEntry { Name = "audit" },
            enableCompression: enableCompression, minCompressSize: minCompressSize);

        var req = gw.Last("POST", "/api/audit/upload");
        Assert.Equal(expectedEncoding, req.ContentEncoding);
        Assert.Equal("audit", Json(req.Body).GetProperty("name").GetString());
        Assert.Equal("ok", rsp!.Name);
    }
}
