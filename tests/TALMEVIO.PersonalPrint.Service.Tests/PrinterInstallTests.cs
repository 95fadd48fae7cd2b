using Microsoft.Extensions.Logging.Abstractions;
using Microsoft.Extensions.Options;
using TALMEVIO.Gateway.API.Models.PrintServer;
using TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.Gateway;
using TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.Printers;
using TALMEVIO.PersonalPrint.Service.Configuration;
using TALMEVIO.PersonalPrint.Service.Models.Print;
using TALMEVIO.PersonalPrint.Service.Services.Print;
using TALMEVIO.VPSX;

namespace TALMEVIO.PersonalPrint.Service.Tests;

/// <summary>
/// How a printer installed into CUPS is reached at the print server.
/// </summary>
public class PrinterInstallTests
{
    [Theory]
    [InlineData(VpsxPrinterWindowsOptions.IPPS | VpsxPrinterWindowsOptions.LPD, "TCPIP/IPPS", 5443)]
    [InlineData(VpsxPrinterWindowsOptions.LPD, "TCPIP/LPD", 5515)]
    [InlineData(VpsxPrinterWindowsOptions.None, "TCPIP/IPP", 5181)]
    public void CommTypeAndPort_AreTheNamesThePrintPathReads(VpsxPrinterWindowsOptions options, string commType, int port)
    {
        var info = new PrinterCupsInstallInfo
        {
            PrinterUrl = "ipp://127.0.0.1:5181/FLOOR1",
            IppsPort = 5443,
            LpdPort = 5515,
            LrsqPort = 5182,
            WindowsPrinterOptions = options
        };

        Assert.Equal((commType, port), InstallUtils.GetVpsxCommTypeAndPort(info));
    }

    [Fact]
    public async Task UpdatePass_GoesOnToTheNextPrinter_WhenOnePrintersUrlMoveFails()
    {
        var printers = new[] { "BAD", "GOOD" }.Select(n => new ManagedPrinter
        {
            Id = new ManagedPrinterId("old", n), LocalName = n, VpsxPrinterName = n, VpsxIppUrl = "ipp://old/" + n
        }).ToList();
        var fakes = new Fakes(printers);
        var context = new SystemUpdateContext();

        await new Updater(fakes).UpdatePrintersAsync(context, CancellationToken.None);

        Assert.Equal(new[] { new ManagedPrinterId("new", "GOOD").ToString() }, context.PrintersUpdated);
    }

    private sealed class Updater(Fakes f) : AbstractPrinterUpdater(f, NullLogger.Instance, f, f, Options.Create(new SystemServiceConfig()))
    {
        protected override Task<PrinterUpdateResult> UpdatePrinterAsync(ManagedPrinter p, bool force, CancellationToken cancellationToken) =>
            Task.FromResult(PrinterUpdateResult.Success);
    }

    /// <summary>Printers moved to the gateway host "new", whose repository cannot save the printer BAD.</summary>
    private sealed class Fakes(List<ManagedPrinter> printers) : IPrinterRepository, ILocalPrinterSource, ISystemServiceGatewayInteraction
    {
        public event EventHandler<PrinterChangeEvent>? PrintersChanged { add { } remove { } }
        public Task<ManagedPrinter?> GetByIdAsync(ManagedPrinterId id) => throw new NotSupportedException();
        public Task<IEnumerable<ManagedPrinter>> GetAllAsync() => Task.FromResult<IEnumerable<ManagedPrinter>>(printers);
        public Task<ManagedPrinter?> AddOrUpdateAsync(ManagedPrinter printer) =>
            printer.LocalName == "BAD" ? throw new IOException("disk full") : Task.FromResult<ManagedPrinter?>(printer);
        public Task<ManagedPrinter?> DeleteAsync(ManagedPrinter printer, bool retainInCache = false) => Task.FromResult<ManagedPrinter?>(printer);
        public IEnumerable<LocalPrinter> GetLocalPrintersOrThrow() => printers.Select(p => new LocalPrinter { FullName = p.LocalName });
        public Task<IEnumerable<LocalPrinter>> GetLocalPrintersAsync() => throw new NotSupportedException();
        public bool IsGatewayEnabled() => true;
        public Task<bool> IsRegisteredAsync() => Task.FromResult(true);
        public Uri GetGatewayUri() => new("ipp://new/");
        public Task<string> GetAccessTokenAsync(bool forceRefresh = false, TimeSpan? refreshIfExpiresBefore = default) => throw new NotSupportedException();
        public Task RevokeRefreshTokenAsync() => throw new NotSupportedException();
        public Task<bool> EnsureValidAsync() => Task.FromResult(true);
    }
}
