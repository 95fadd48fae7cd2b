using TALMEVIO.Gateway.API.Client;
using TALMEVIO.Gateway.API.Client.PrintServer;
using TALMEVIO.Gateway.API.Models.PrintServer;
using TALMEVIO.Logging.Structured;
using TALMEVIO.PersonalPrint.Service.Models.VPSX;
using TALMEVIO.PersonalPrint.Service.Security;
using TALMEVIO.PersonalPrint.Service.Services.Print.IPP;
using TALMEVIO.PersonalPrint.Service.Services.VPSX;
using TALMEVIO.VPSX;

namespace TALMEVIO.PersonalPrint.Service.Areas.User.Services.Gateway;

/// <summary>
/// Lists the print server's printers through the gateway; single printers are read over IPP by
/// the base class.
/// </summary>
public class GatewayPrinterSource : AbstractPrintServerPrinterSource<GatewayPrinterSource>
{
    private readonly IGatewayClient _client;
    private readonly ILoginIdProvider _loginIdProvider;
    private readonly ILogger<GatewayPrinterSource> _logger;

    public GatewayPrinterSource(
        IGatewayClient client,
        ILoginIdProvider loginIdProvider,
        IIPPClientProvider ippClientProvider,
        ILogger<GatewayPrinterSource> logger) : base(ippClientProvider, logger)
    {
        _client = client;
        _loginIdProvider = loginIdProvider;
        _logger = logger;
    }

    public override async Task<VpsxPrinterPage> GetPrinterPageAsync(VpsxPrinterPagingMask mask)
    {
        // Each feature flag set in the mask adds its device property bit, as for the VPSX source.
        VpsxDeviceProperties devProps = 0;
        if (mask.Color) devProps |= VpsxDeviceProperties.IsColor;
        if (mask.Duplex) devProps |= VpsxDeviceProperties.IsDuplex;
        if (mask.Staple) devProps |= VpsxDeviceProperties.IsStaple;
        if (mask.SecureRelease) devProps |= VpsxDeviceProperties.IsPullPrint;
        if (mask.PersonalQ) devProps |= VpsxDeviceProperties.IsPersonalQ;
        if (mask.MobilePrint) devProps |= VpsxDeviceProperties.IsMobilePrint;
        if (mask.UserProp01) devProps |= VpsxDeviceProperties.UserProp01;
        if (mask.UserProp02) devProps |= VpsxDeviceProperties.UserProp02;
        if (mask.UserProp03) devProps |= VpsxDeviceProperties.UserProp03;
        if (mask.UserProp04) devProps |= VpsxDeviceProperties.UserProp04;
        if (mask.UserProp05) devProps |= VpsxDeviceProperties.UserProp05;
        if (mask.UserProp06) devProps |= VpsxDeviceProperties.UserProp06;
        if (mask.UserProp07) devProps |= VpsxDeviceProperties.UserProp07;
        if (mask.UserProp08) devProps |= VpsxDeviceProperties.UserProp08;
        if (mask.UserProp09) devProps |= VpsxDeviceProperties.UserProp09;

        var loginId = await _loginIdProvider.GetLoginIdResultAsync(ActionRequiringRemoteAuth.VpsxIppQuery);

        var gatewayMask = new PrinterMasking
        {
            User = loginId.LoginId,
            PrtName = mask.PrinterName,
            PrtLongName = mask.PrinterLongName,
            SystemId = mask.VPSID,
            DeviceProperties = (int)devProps,
            Find = string.IsNullOrEmpty(mask.SearchText) ? null : mask.SearchText,
            Location = mask.Location,
            ArrayMax = mask.ItemsPerPage,
            Scroll = mask.Scroll
        };

        try
        {
            var page = await _client.GetBasicPrintersAsync(gatewayMask);

            var result = new VpsxPrinterPage
            {
                PaginationInfo = new VpsxPaginationInfo
                {
                    FirstItem = page.FirstItem,
                    LastItem = page.LastItem,
                    ItemCount = page.ItemCount
                }
            };
            result.Printers.AddRange(page.Items.Select(p => p.ToVpsxPrinter()!));
            return result;
        }
        catch (Exception ex)
        {
            _logger.WithProperty("mask", gatewayMask).LogError(ex, "Printer list request failed");
            throw;
        }
    }
}
