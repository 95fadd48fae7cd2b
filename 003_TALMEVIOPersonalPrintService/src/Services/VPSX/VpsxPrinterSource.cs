/*
 * Looks up VPSX printers in two ways. A single printer is read by its IPP URL through an IPP
 * printer-attributes request plus a driver-info request. A filtered, paged list comes from a SOAP
 * call to the server whose URI a provider supplies. Both paths build VpsxPrinter models and finish
 * them with CalculateID. The single-printer and PersonalQ lookups log failures and return a
 * fallback value, while the list lookup returns null only when no server URI is available and
 * rethrows request failures.
 */
using TALMEVIO.IPP;
using TALMEVIO.IPP.VPSX;
using TALMEVIO.IPP.VPSX.DriverManagement;
using TALMEVIO.Logging.Structured;
using TALMEVIO.PersonalPrint.Service.Models.VPSX;
using TALMEVIO.PersonalPrint.Service.Security;
using TALMEVIO.PersonalPrint.Service.Services.Print.IPP;
using TALMEVIO.VPSX;
using TALMEVIO.VPSX.SOAP;
using TALMEVIO.VPSX.SOAP.Operations;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace TALMEVIO.PersonalPrint.Service.Services.VPSX;

/// <summary>
/// Keeps no per-call state in fields: every field is a readonly injected service, and each method
/// works only from its arguments and those services.
/// </summary>
public class VpsxPrinterSource : IPrintServerPrinterSource
{
   #region Dependencies
   private readonly IIPPClientProvider _ippClientProvider;
   private readonly ILogger<VpsxPrinterSource> _logger;
   private readonly ILoginIdProvider _loginIdProvider;
   private readonly ISoapClient _soapClient;
   private readonly IVpsxUriProvider _vpsxUriProvider;
   #endregion

   #region Constructor
   /// <summary>
   /// Each dependency is checked here, so the methods below use the fields without null checks.
   /// </summary>
   public VpsxPrinterSource(ISoapClient soapClient, IVpsxUriProvider vpsxUriProvider, IIPPClientProvider ippClientProvider,
      ILoginIdProvider loginIdProvider, ILogger<VpsxPrinterSource> logger)
   {
      _soapClient = soapClient ?? throw new ArgumentNullException(nameof(soapClient));
      _vpsxUriProvider = vpsxUriProvider ?? throw new ArgumentNullException(nameof(vpsxUriProvider));
      _ippClientProvider = ippClientProvider ?? throw new ArgumentNullException(nameof(ippClientProvider));
      _loginIdProvider = loginIdProvider ?? throw new ArgumentNullException(nameof(loginIdProvider));
      _logger = logger ?? throw new ArgumentNullException(nameof(logger));
   }
   #endregion

   public async Task<VpsxPrinter> GetPrinterAsync(string ippurl)
   {
      string httpUri = ippurl
         .Replace("ipps://", "https://")
         .Replace("ipp://", "http://");

      // Both request objects are built outside the try below, so a malformed URL makes new Uri
      // throw straight to the caller instead of returning the Unknown fallback.
      PrinterAttributesRequest printerAttrsRequest = new PrinterAttributesRequest(new Uri(httpUri), null, null);
      GetPrinterDriverInfoRequest driverInfoRequest = BuildDriverInfoRequest(httpUri);

      // These start as null and are filled inside the lambda, because the client is only reachable
      // through the provider's callback.
      PrinterAttributesResponse? printerAttrsResponse = null;
      GetPrinterDriverInfoResponse? driverInfoResponse = null;

      // The two requests run one after the other on the same client. This call is also outside the
      // try, so a transport exception here propagates to the caller.
      await _ippClientProvider.UseIppClientAsync(async client =>
      {
         PrinterAttributesResponse printerAttrs = await client.GetPrinterAttributes(printerAttrsRequest);
         printerAttrsResponse = printerAttrs;

         GetPrinterDriverInfoResponse driverInfo = await client.GetPrinterDriverInfo(driverInfoRequest);
         driverInfoResponse = driverInfo;
      });

      // This is returned from the catch: only Status is set to Unknown, and every other property
      // keeps its default.
      VpsxPrinter errorRval = new VpsxPrinter { Status = VpsxPrinterStatus.Unknown };
      try
      {
         // A failed attributes response becomes an exception handled by the catch, which yields
         // errorRval. If the lambda never ran, the null dereference lands in the same catch.
         printerAttrsResponse!.ThrowIfFailed();

         // The lookup uses the dictionary's default ordinal, case-sensitive comparer, so "idle" or
         // any unlisted text gives Unknown. StatusString still keeps the raw text.
         if (!StatusMap.TryGetValue(printerAttrsResponse.Printer.Status, out VpsxPrinterStatus printerStatus))
            printerStatus = VpsxPrinterStatus.Unknown;

         VpsxPrinter rval = new VpsxPrinter()
         {
            IppUrl = ippurl,
            Printer = printerAttrsResponse.Printer.Name,
            Status = printerStatus,
            StatusString = printerAttrsResponse.Printer.Status,
            StatusInfo = printerAttrsResponse.Printer.StatusInfo,
            QueuedJobs = printerAttrsResponse.Printer.QueuedJobs,
            RetainedJobs = printerAttrsResponse.Printer.RetainedJobs,
            LongName = printerAttrsResponse.Printer.LongName,
            Location = printerAttrsResponse.Printer.Location,
            Contact = printerAttrsResponse.Printer.Contact,
            Department = printerAttrsResponse.Printer.Department,
            IsColor = printerAttrsResponse.Printer.Color,
            IsDuplex = printerAttrsResponse.Printer.Duplex,
            IsStaple = printerAttrsResponse.Printer.Staple,
            Group = printerAttrsResponse.Printer.Group
         }.CalculateID();

         // Driver info is optional. On failure only a warning is logged, IsPersonalQ and VPSID
         // keep their defaults, and the printer is still returned.
         if (driverInfoResponse!.IsSuccess())
         {
            PrinterDriverInfo? pdi = driverInfoResponse.PrinterDriverInfo;
            // The check ignores case, and a null PrinterDriverInfo or PrinterType yields false
            // because Equals on null returns false.
            rval.IsPersonalQ = "PERSONALQ".Equals(pdi?.PrinterType, StringComparison.OrdinalIgnoreCase);
            rval.VPSID = pdi?.VpsxID;
         }
         else
         {
            _logger
               .WithProperty("statusCode", driverInfoResponse.StatusCode)
               .WithProperty("statusMessage", driverInfoResponse.StatusMessage).WithProperty("ippUrl", ippurl)
               .LogWarning("Could not retrieve additional printer details (such as PersonalQ flag)");
         }

         return rval;
      }
      catch (Exception ex)
      {
         _logger.WithProperty("ippUrl", ippurl)
            .LogError(ex, "Failed to retrieve printer information via IPP URL");
         return errorRval;
      }
   }

   public async Task<VpsxPrinterPage?> GetPrinterPageAsync(VpsxPrinterPagingMask mask)
   {
      Uri? vpsxServiceUri = await _vpsxUriProvider.GetUriAsync();
      if (vpsxServiceUri is null)
      {
         // NOTE: This might not be a show-stopper to the process, so let's log the message and let the client code
         // decide whether or not to throw an exception in the case they really need the data from the VPSX list.
         _logger.LogError("Failed to obtain VPSX printers list due to the ServerX uri not being properly specified.");
         return null;
      }

      // Search text is sent with a "pld:" prefix, so "lab" becomes "pld:lab". Null or empty text
      // leaves Find null.
      string? find = null;
      if (!string.IsNullOrEmpty(mask.SearchText))
      {
         find = "pld:" + mask.SearchText;
      }

      // Each true flag on the mask ORs in one device-property bit, and UserProp01 through
      // UserProp09 map to UserPropA through UserPropI. For example, Color and Duplex give
      // Color|Duplex, and with no flags set the request carries DevProp 0.
      VpsxDeviceProperties devProps = 0;
      if (mask.Color)
      {
         devProps |= VpsxDeviceProperties.Color;
      }

      if (mask.Duplex)
      {
         devProps |= VpsxDeviceProperties.Duplex;
      }

      if (mask.Staple)
      {
         devProps |= VpsxDeviceProperties.Staple;
      }

      if (mask.SecureRelease)
      {
         devProps |= VpsxDeviceProperties.Pullprint;
      }

      if (mask.PersonalQ)
      {
         devProps |= VpsxDeviceProperties.PersonalQ;
      }

      if (mask.MobilePrint)
      {
         devProps |= VpsxDeviceProperties.MobilePrint;
      }

      if (mask.UserProp01)
      {
         devProps |= VpsxDeviceProperties.UserPropA;
      }

      if (mask.UserProp02)
      {
         devProps |= VpsxDeviceProperties.UserPropB;
      }

      if (mask.UserProp03)
      {
         devProps |= VpsxDeviceProperties.UserPropC;
      }

      if (mask.UserProp04)
      {
         devProps |= VpsxDeviceProperties.UserPropD;
      }

      if (mask.UserProp05)
      {
         devProps |= VpsxDeviceProperties.UserPropE;
      }

      if (mask.UserProp06)
      {
         devProps |= VpsxDeviceProperties.UserPropF;
      }

      if (mask.UserProp07)
      {
         devProps |= VpsxDeviceProperties.UserPropG;
      }

      if (mask.UserProp08)
      {
         devProps |= VpsxDeviceProperties.UserPropH;
      }

      if (mask.UserProp09)
      {
         devProps |= VpsxDeviceProperties.UserPropI;
      }

      // The login id is requested for the ServerX query action and is passed through as UserName
      // even when it is null.
      string? user = await _loginIdProvider.GetLoginIdAsync(ActionRequiringRemoteAuth.ServerXQuery);

      _logger.WithProperty("user", user).WithProperty("find", find).WithProperty("deviceProperties", devProps)
         .WithProperty("location", mask.Location).WithProperty("arrayMax", mask.ItemsPerPage)
         .WithProperty("scroll", mask.Scroll).LogTrace("Retrieving printer list");

      try
      {
         // Paging is delegated to the server: ItemsPerPage goes as ArrayMax and Scroll is passed
         // as given.
         PrinterPage<Printer7> page = await _soapClient.GetPrinters7PageAsync(vpsxServiceUri, new VPS_PrtList7()
         {
            UserName = user,
            PrtName = mask.PrinterName,
            PrtLName = mask.PrinterLongName,
            VPSID = mask.VPSID,
            DevProp = (int)devProps,
            Find = find,
            Location = mask.Location,
            ArrayMax = mask.ItemsPerPage,
            Scroll = mask.Scroll
         });

         // The pagination numbers are copied directly from the server's first, last and total
         // printer counts.
         VpsxPrinterPage rval = new VpsxPrinterPage()
         {
            PaginationInfo = new VpsxPaginationInfo()
            {
               FirstItem = page.FirstPrinter,
               LastItem = page.LastPrinter,
               ItemCount = page.TotalPrinters
            }
         };

         // Exceptions thrown while converting a printer, such as a malformed map coordinate, reach
         // the catch below, which logs the query and rethrows.
         List<Printer7> printers = page.Printers.ToList();
         rval.Printers.AddRange(printers.Select(ConvertSoapPrinter));

         return rval;
      }
      catch (Exception ex)
      {
         _logger.WithProperty("user", user).WithProperty("find", find).WithProperty("deviceProperties", devProps)
            .WithProperty("location", mask.Location).WithProperty("arrayMax", mask.ItemsPerPage)
            .WithProperty("scroll", mask.Scroll).LogError(ex, "Printer list request failed");
         // This is probably not recoverable.
         throw;
      }
   }

   /// <summary>
   /// The URL goes to BuildDriverInfoRequest as given, without the scheme rewrite done in
   /// GetPrinterAsync. Any failure, including a malformed URL, returns false, so false covers both
   /// a non-PersonalQ printer and a failed lookup.
   /// </summary>
   public async Task<bool> IsPersonalQAsync(string ippurl)
   {
      try
      {
         GetPrinterDriverInfoRequest req = BuildDriverInfoRequest(ippurl);

         GetPrinterDriverInfoResponse response =
            await _ippClientProvider.UseIppClientAsync(client => client.GetPrinterDriverInfo(req));
         response.ThrowIfFailed();

         return "PERSONALQ".Equals(response.PrinterDriverInfo?.PrinterType, StringComparison.OrdinalIgnoreCase);
      }
      catch (Exception ex)
      {
         _logger.WithProperty("ippUrl", ippurl)
            .LogError(ex, "Failed to determine if printer is a PersonalQ");
         return false;
      }
   }

   /// <summary>
   /// Keys must match the IPP status text exactly, because lookup is case-sensitive. "IntReq" is
   /// the only key whose spelling differs from its enum member, InterventionRequired.
   /// </summary>
   private static readonly IReadOnlyDictionary<string, VpsxPrinterStatus> StatusMap = new Dictionary<string, VpsxPrinterStatus>()
   {
      { "Idle", VpsxPrinterStatus.Idle },
      { "Selected", VpsxPrinterStatus.Selected },
      { "Connecting", VpsxPrinterStatus.Connecting},
      { "Converting", VpsxPrinterStatus.Converting },
      { "Printing", VpsxPrinterStatus.Printing},
      { "Stopped", VpsxPrinterStatus.Stopped},
      { "Error", VpsxPrinterStatus.Error },
      { "IntReq", VpsxPrinterStatus.InterventionRequired},
      { "Diverted", VpsxPrinterStatus.Diverted }
   };

   /// <summary>
   /// Converts one SOAP printer record into the service model, decoding the property bit mask, the
   /// status and the map position.
   /// </summary>
   private static VpsxPrinter ConvertSoapPrinter(Printer7 p)
   {
      // The integer property value is read as a flags set so that each HasFlag below tests one
      // bit.
      VpsxDeviceProperties props = (VpsxDeviceProperties)p.Properties;


      // Status must have a value, because .Value throws InvalidOperationException when it is null.
      // InterventionRequired is shown as "Intervention required", not as "IntReq".
      string statusString = p.Status.Value switch
      {
         VpsxPrinterStatus.Connecting => "Connecting",
         VpsxPrinterStatus.Converting => "Converting",
         VpsxPrinterStatus.Diverted => "Diverted",
         VpsxPrinterStatus.Error => "Error",
         VpsxPrinterStatus.Idle => "Idle",
         VpsxPrinterStatus.InterventionRequired => "Intervention required",
         VpsxPrinterStatus.Printing => "Printing",
         VpsxPrinterStatus.Selected => "Selected",
         VpsxPrinterStatus.Stopped=> "Stopped",
         _ => "Unknown",
      };

      // MapXY is expected as "x,y": "120,45" gives 120 and 45 using invariant culture. A null
      // value or anything other than exactly two comma-separated parts leaves both at -1, and a
      // non-integer part throws FormatException.
      var mapXy = p.MapXY;
      int mapX = -1;
      int mapY = -1;

      if (mapXy is not null)
      {
         string[] parts = mapXy.Split(',');
         if (parts.Length == 2)
         {
            mapX = int.Parse(parts[0], System.Globalization.CultureInfo.InvariantCulture);
            mapY = int.Parse(parts[1], System.Globalization.CultureInfo.InvariantCulture);
         }
      }

      // Connect defaults to true when the server leaves it null.
      return new VpsxPrinter()
      {
         Printer = p.Name,
         VPSID = p.ServerId,
         IppUrl= p.IPPURL,
         Status = p.Status.Value,
         StatusString = statusString,
         LongName = p.LongName,
         Location = p.Location,
         Contact = p.Contact,
         Department = p.Department,
         IsColor = props.HasFlag(VpsxDeviceProperties.Color),
         IsDuplex = props.HasFlag(VpsxDeviceProperties.Duplex),
         IsStaple = props.HasFlag(VpsxDeviceProperties.Staple),
         IsPullPrint = props.HasFlag(VpsxDeviceProperties.Pullprint),
         IsPersonalQ = props.HasFlag(VpsxDeviceProperties.PersonalQ),
         IsMobilePrint = props.HasFlag(VpsxDeviceProperties.MobilePrint),
         UserProp01 = props.HasFlag(VpsxDeviceProperties.UserPropA),
         UserProp02 = props.HasFlag(VpsxDeviceProperties.UserPropB),
         UserProp03 = props.HasFlag(VpsxDeviceProperties.UserPropC),
         UserProp04 = props.HasFlag(VpsxDeviceProperties.UserPropD),
         UserProp05 = props.HasFlag(VpsxDeviceProperties.UserPropE),
         UserProp06 = props.HasFlag(VpsxDeviceProperties.UserPropF),
         UserProp07 = props.HasFlag(VpsxDeviceProperties.UserPropG),
         UserProp08 = props.HasFlag(VpsxDeviceProperties.UserPropH),
         UserProp09 = props.HasFlag(VpsxDeviceProperties.UserPropI),
         MapX = mapX,
         MapY = mapY,
         Connect = p.Connect ?? true
      }.CalculateID();
   }

   /// <summary>
   /// The fixed PDM, platform and OS fields describe the requesting client to the server. User and
   /// Host come from the current process environment, so they name the account and machine running
   /// this service, not the end user.
   /// </summary>
   private static GetPrinterDriverInfoRequest BuildDriverInfoRequest(string ippurl)
   {
      GetPrinterDriverInfoRequest request = new GetPrinterDriverInfoRequest(new Uri(ippurl), null, null)
      {
         PDMFixLevel = 70,
         InfoLevel = 1,
         Platform = "amd64",
         OSMajorVersion = 6,
         OSMinorVersion = 2,
         OSProductType = 1,
         OSProductSuite = 0x100,
         LCID = 0x409,
         User = Environment.UserName,
         Host = Environment.MachineName
      };

      return request;
   }
}
