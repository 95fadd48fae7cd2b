/*
 * Extension methods on ISoapClient that wrap the VPSX printer SOAP operations: listing printers in
 * several record layouts, reading a printer's URL, MIB data and configuration, adding, changing
 * and deleting printers, and sending control commands. Each method builds or takes a request
 * object and hands it, with the endpoint Uri, to the client's SendRequestAsync or
 * GetAllItemsAsync, then maps the response into a DataType model. Each list layout N has a pair of
 * methods. One returns a single response as a page with its counters, and the other hands the
 * request to GetAllItemsAsync. Both share the private ConvertPrtN mapper for that layout. The
 * class declares no fields, so calls may be made in any order.
 */
using TALMEVIO.VPSX.DataType;
using TALMEVIO.VPSX.SOAP.Operations;

namespace TALMEVIO.VPSX.SOAP;

/// <summary>
/// Printer-focused extensions for <see cref="ISoapClient"/>.
/// </summary>
public static class SoapClientPrintersExtensions {
    /// <summary>
    /// Passes the request and ConvertPrt1 to GetAllItemsAsync, whose type arguments name the
    /// request, response, result and wire entry types. ConvertPrt1 turns each PLST1_Struct into a
    /// Printer1. The other GetPrintersNAsync methods follow this shape with their own layout
    /// number.
    /// </summary>
    public static async Task<List<Printer1>> GetPrinters1Async( this ISoapClient client, Uri uri, VPS_PrtList1 request = null, CancellationToken cancellationToken = default ) {
        // A null request becomes a default-constructed VPS_PrtList1, so callers may omit it; every
        // list method below does the same with its own request type.
        request ??= new();
        return await client.GetAllItemsAsync<VPS_PrtList1, VPS_PrtList1Response, Printer1, PLST1_Struct>( uri, request, ConvertPrt1, cancellationToken );
    }

    /// <summary>
    /// Sends exactly one request and wraps that response as a page; FirstPrt, LastPrt and TotalPrt
    /// are copied unchanged into the page's counters.
    /// </summary>
    public static async Task<PrinterPage<Printer1>> GetPrinters1PageAsync( this ISoapClient client, Uri uri, VPS_PrtList1 request = null, CancellationToken cancellationToken = default ) {
        request ??= new();
        // The response is dereferenced without a null check, so the page methods expect
        // SendRequestAsync to return an object.
        var response = await client.SendRequestAsync<VPS_PrtList1, VPS_PrtList1Response>( uri, request, cancellationToken );
        var page = new PrinterPage<Printer1> { FirstPrinter = response.FirstPrt, LastPrinter = response.LastPrt, TotalPrinters = response.TotalPrt };
        // If the response carries no PrtList, Printers stays null rather than becoming an empty
        // list, so callers must check for null; the same holds for every page method below.
        page.Printers = response.PrtList?.Select( ConvertPrt1 ).ToList();
        return page;
    }

    /// <summary>
    /// Same pattern as GetPrinters1Async for layout 2, with ConvertPrt2 mapping each PLST2_Struct.
    /// </summary>
    public static async Task<List<Printer2>> GetPrinters2Async( this ISoapClient client, Uri uri, VPS_PrtList2 request = null, CancellationToken cancellationToken = default ) {
        request ??= new();
        return await client.GetAllItemsAsync<VPS_PrtList2, VPS_PrtList2Response, Printer2, PLST2_Struct>( uri, request, ConvertPrt2, cancellationToken );
    }

    /// <summary>
    /// Single-page variant for layout 2; counters and the null-list rule match
    /// GetPrinters1PageAsync.
    /// </summary>
    public static async Task<PrinterPage<Printer2>> GetPrinters2PageAsync( this ISoapClient client, Uri uri, VPS_PrtList2 request = null, CancellationToken cancellationToken = default ) {
        request ??= new();
        var response = await client.SendRequestAsync<VPS_PrtList2, VPS_PrtList2Response>( uri, request, cancellationToken );
        var page = new PrinterPage<Printer2> { FirstPrinter = response.FirstPrt, LastPrinter = response.LastPrt, TotalPrinters = response.TotalPrt };
        page.Printers = response.PrtList?.Select( ConvertPrt2 ).ToList();
        return page;
    }

    public static async Task<List<Printer3>> GetPrinters3Async( this ISoapClient client, Uri uri, VPS_PrtList3 request = null, CancellationToken cancellationToken = default ) {
        request ??= new();
        return await client.GetAllItemsAsync<VPS_PrtList3, VPS_PrtList3Response, Printer3, PLST3_Struct>( uri, request, ConvertPrt3, cancellationToken );
    }

    public static async Task<PrinterPage<Printer3>> GetPrinters3PageAsync( this ISoapClient client, Uri uri, VPS_PrtList3 request = null, CancellationToken cancellationToken = default ) {
        request ??= new();
        var response = await client.SendRequestAsync<VPS_PrtList3, VPS_PrtList3Response>( uri, request, cancellationToken );
        var page = new PrinterPage<Printer3> { FirstPrinter = response.FirstPrt, LastPrinter = response.LastPrt, TotalPrinters = response.TotalPrt };
        page.Printers = response.PrtList?.Select( ConvertPrt3 ).ToList();
        return page;
    }

    /// <summary>
    /// Layout 4 list, mapped by ConvertPrt4, which carries only names, status and location details.
    /// </summary>
    public static async Task<List<Printer4>> GetPrinters4Async( this ISoapClient client, Uri uri, VPS_PrtList4 request = null, CancellationToken cancellationToken = default ) {
        request ??= new();
        return await client.GetAllItemsAsync<VPS_PrtList4, VPS_PrtList4Response, Printer4, PLST4_Struct>( uri, request, ConvertPrt4, cancellationToken );
    }

    public static async Task<PrinterPage<Printer4>> GetPrinters4PageAsync( this ISoapClient client, Uri uri, VPS_PrtList4 request = null, CancellationToken cancellationToken = default ) {
        request ??= new();
        var response = await client.SendRequestAsync<VPS_PrtList4, VPS_PrtList4Response>( uri, request, cancellationToken );
        var page = new PrinterPage<Printer4> { FirstPrinter = response.FirstPrt, LastPrinter = response.LastPrt, TotalPrinters = response.TotalPrt };
        page.Printers = response.PrtList?.Select( ConvertPrt4 ).ToList();
        return page;
    }

    public static async Task<List<Printer5>> GetPrinters5Async( this ISoapClient client, Uri uri, VPS_PrtList5 request = null, CancellationToken cancellationToken = default ) {
        request ??= new();
        return await client.GetAllItemsAsync<VPS_PrtList5, VPS_PrtList5Response, Printer5, PLST5_Struct>( uri, request, ConvertPrt5, cancellationToken );
    }

    public static async Task<PrinterPage<Printer5>> GetPrinters5PageAsync( this ISoapClient client, Uri uri, VPS_PrtList5 request = null, CancellationToken cancellationToken = default ) {
        request ??= new();
        var response = await client.SendRequestAsync<VPS_PrtList5, VPS_PrtList5Response>( uri, request, cancellationToken );
        var page = new PrinterPage<Printer5> { FirstPrinter = response.FirstPrt, LastPrinter = response.LastPrt, TotalPrinters = response.TotalPrt };
        page.Printers = response.PrtList?.Select( ConvertPrt5 ).ToList();
        return page;
    }

    /// <summary>
    /// Layout 7 list; the generic arguments must stay matched to the VPS_PrtList7 request, its
    /// response and PLST7_Struct, or the converter will not fit.
    /// </summary>
    public static async Task<List<Printer7>> GetPrinters7Async( this ISoapClient client, Uri uri, VPS_PrtList7 request = null, CancellationToken cancellationToken = default ) {
        request ??= new();
        return await client.GetAllItemsAsync<VPS_PrtList7, VPS_PrtList7Response, Printer7, PLST7_Struct>( uri, request, ConvertPrt7, cancellationToken );
    }

    public static async Task<PrinterPage<Printer7>> GetPrinters7PageAsync( this ISoapClient client, Uri uri, VPS_PrtList7 request = null, CancellationToken cancellationToken = default ) {
        request ??= new();
        var response = await client.SendRequestAsync<VPS_PrtList7, VPS_PrtList7Response>( uri, request, cancellationToken );
        var page = new PrinterPage<Printer7> { FirstPrinter = response.FirstPrt, LastPrinter = response.LastPrt, TotalPrinters = response.TotalPrt };
        page.Printers = response.PrtList?.Select( ConvertPrt7 ).ToList();
        return page;
    }

    public static async Task<List<Printer9>> GetPrinters9Async( this ISoapClient client, Uri uri, VPS_PrtList9 request = null, CancellationToken cancellationToken = default ) {
        request ??= new();
        return await client.GetAllItemsAsync<VPS_PrtList9, VPS_PrtList9Response, Printer9, PLST9_Struct>( uri, request, ConvertPrt9, cancellationToken );
    }

    public static async Task<PrinterPage<Printer9>> GetPrinters9PageAsync( this ISoapClient client, Uri uri, VPS_PrtList9 request = null, CancellationToken cancellationToken = default ) {
        request ??= new();
        var response = await client.SendRequestAsync<VPS_PrtList9, VPS_PrtList9Response>( uri, request, cancellationToken );
        var page = new PrinterPage<Printer9> { FirstPrinter = response.FirstPrt, LastPrinter = response.LastPrt, TotalPrinters = response.TotalPrt };
        page.Printers = response.PrtList?.Select( ConvertPrt9 ).ToList();
        return page;
    }

    /// <summary>
    /// Maps a layout-1 entry field by field. As in every converter here, the raw integer Status
    /// becomes a StatusCode through StatusCode.FromInt32, and the job counts OCount and RCount
    /// become QueuedJobs and RetainedJobs.
    /// </summary>
    private static Printer1 ConvertPrt1( PLST1_Struct p ) => new() {
        Name = p.PrtName,
        ServerId = p.VPSID,
        LongName = p.PrtLName,
        Status = StatusCode.FromInt32( p.Status ),
        QueuedJobs = p.OCount,
        RetainedJobs = p.RCount,
        CommunicationsType = p.CommType,
        Information = p.Info,
        Properties = p.Properties
    };

    /// <summary>
    /// Layout 2 adds identification and connection fields to the four common ones: PrtID,
    /// PrtStatus, PrtDisplay, PrtCodeDesc, HostName and RmtQueue, copied without change.
    /// </summary>
    private static Printer2 ConvertPrt2( PLST2_Struct p ) => new() {
        Name = p.PrtName,
        ServerId = p.VPSID,
        LongName = p.PrtLName,
        Status = StatusCode.FromInt32( p.Status ),
        Identifier = p.PrtID,
        PrinterStatus = p.PrtStatus,
        PrinterDisplay = p.PrtDisplay,
        PrinterCode = p.PrtCodeDesc,
        Hostname = p.HostName,
        RemoteQueue = p.RmtQueue
    };

    /// <summary>
    /// Layout 3 carries the server description, host name, IP address (stored as Address), group
    /// name and printer URL alongside the common fields.
    /// </summary>
    private static Printer3 ConvertPrt3( PLST3_Struct p ) => new() {
        Name = p.PrtName,
        ServerId = p.VPSID,
        LongName = p.PrtLName,
        Status = StatusCode.FromInt32( p.Status ),
        VPSDescription = p.VPSDesc,
        Hostname = p.HostName,
        Address = p.IPAddr,
        Group = p.GrpName,
        URL = p.PrtURL
    };

    /// <summary>
    /// Layout 4 maps only the four common fields plus Location, Dept (stored as Department) and
    /// Contact.
    /// </summary>
    private static Printer4 ConvertPrt4( PLST4_Struct entry ) => new() {
        Name = entry.PrtName,
        ServerId = entry.VPSID,
        LongName = entry.PrtLName,
        Status = StatusCode.FromInt32( entry.Status ),
        Location = entry.Location,
        Department = entry.Dept,
        Contact = entry.Contact
    };

    /// <summary>
    /// Layout 5 combines the job counts, Info and Properties of layout 1 with the location details
    /// of layout 4; Info goes to a property named Info here, not Information as in Printer1.
    /// </summary>
    private static Printer5 ConvertPrt5( PLST5_Struct p ) => new() {
        Name = p.PrtName,
        ServerId = p.VPSID,
        LongName = p.PrtLName,
        Status = StatusCode.FromInt32( p.Status ),
        QueuedJobs = p.OCount,
        RetainedJobs = p.RCount,
        Info = p.Info,
        Properties = p.Properties,
        Location = p.Location,
        Department = p.Dept,
        Contact = p.Contact
    };

    /// <summary>
    /// Layout 7 adds IPPURL, MapXY and Connect to Properties and the location details, and has no
    /// job counts.
    /// </summary>
    private static Printer7 ConvertPrt7( PLST7_Struct p ) => new() {
        Name = p.PrtName,
        ServerId = p.VPSID,
        LongName = p.PrtLName,
        Status = StatusCode.FromInt32( p.Status ),
        Properties = p.Properties,
        Location = p.Location,
        Department = p.Dept,
        Contact = p.Contact,
        IPPURL = p.IPPURL,
        MapXY = p.MapXY,
        Connect = p.Connect
    };

    /// <summary>
    /// Layout 9 holds the same fields as layout 5 except Info: Properties, job counts and location
    /// details.
    /// </summary>
    private static Printer9 ConvertPrt9( PLST9_Struct p ) => new() {
        Name = p.PrtName,
        ServerId = p.VPSID,
        LongName = p.PrtLName,
        Status = StatusCode.FromInt32( p.Status ),
        Properties = p.Properties,
        QueuedJobs = p.OCount,
        RetainedJobs = p.RCount,
        Location = p.Location,
        Department = p.Dept,
        Contact = p.Contact
    };

    /// <summary>
    /// Asks the server for one printer's URL, named by server id and printer name, and copies URL,
    /// Driver and notify_enabled into a new PrinterURL.
    /// </summary>
    public static async Task<PrinterURL> GetPrinterUrlAsync( this ISoapClient client, Uri uri, string printServerId, string printerName, CancellationToken cancellationToken = default ) {
        var request = new VPSX_PrinterURL { VPSID = printServerId, PrtName = printerName };
        var response = await client.SendRequestAsync<VPSX_PrinterURL, VPSX_PrinterURLResponse>( uri, request, cancellationToken );
        return new() {
            Value = response.URL,
            Driver = response.Driver,
            NotifyEnabled = response.notify_enabled
        };
    }

    /// <summary>
    /// Fetches one printer's MIB data and builds a MIB from five lists, passed to the constructor
    /// in the order console, inputs, outputs, interpreters, supplies, then sets the scalar fields
    /// through an initializer.
    /// </summary>
    public static async Task<TALMEVIO.VPSX.DataType.MIB> GetPrinterMibAsync( this ISoapClient client, Uri uri, string printServerId, string printerName, CancellationToken cancellationToken = default ) {
        var response = await client.SendRequestAsync<VPSX_PrinterMIB, VPSX_PrinterMIBResponse>( uri, new VPSX_PrinterMIB { PrtName = printerName, VPSID = printServerId }, cancellationToken );

        // Each list is copied element by element into new DataType objects, with Desc renamed to
        // Description. Select throws ArgumentNullException on a null source, so all five response
        // collections must be present, even if empty.
        return new( response.Console.Select( x => new TALMEVIO.VPSX.DataType.MIB.Console { Text = x.Text } ).ToList(),
                    response.Inputs.Select( x => new TALMEVIO.VPSX.DataType.MIB.Input { Name = x.Name, MediaName = x.MediaName, MaxCapacity = x.MaxCapacity, CurrentLevel = x.CurrentLevel } ).ToList(),
                    response.Outputs.Select( x => new TALMEVIO.VPSX.DataType.MIB.Output { Name = x.Name, MaxCapacity = x.MaxCapacity } ).ToList(),
                    response.Interpreters.Select( x => new TALMEVIO.VPSX.DataType.MIB.Interpreter { Description = x.Desc, Level = x.Level, Version = x.Version } ).ToList(),
                    response.Supplies.Select( x => new TALMEVIO.VPSX.DataType.MIB.Supply { Description = x.Desc, Level = x.Level} ).ToList() ) {
            // These assignments run after the constructor, so they take precedence over anything
            // it sets for the same properties.
            HostDescription = response.HostDesc,
            PrinterErrors = response.PrtErrors,
            TotalPages = response.TotalPages,
            Color = response.Color,
            Duplex = response.Duplex
        };
    }



    /// <summary>
    /// Reads a printer's configuration. The response's ToPrinterConfiguration builds the object,
    /// then the revision and the three license warning fields are copied onto it.
    /// </summary>
    public static async Task<PrinterConfiguration> GetPrinterConfigurationAsync( this ISoapClient client, Uri uri, string printServerId, string printerName, CancellationToken cancellationToken = default ) {
        var response = await client.SendRequestAsync<VPSX_PrinterConfig, VPSX_PrinterConfigResponse>( uri, new VPSX_PrinterConfig { VPSID = printServerId, PrtName = printerName }, cancellationToken );
        var configuration = response.ToPrinterConfiguration();
        // Assigned after ToPrinterConfiguration, so these four values always come straight from
        // the response.
        configuration.Revision = response.Revision;
        configuration.LicenseWarnings1 = response.LICWARNINGS1;
        configuration.LicenseWarnings2 = response.LICWARNINGS2;
        configuration.LicenseWarnings3 = response.LICWARNINGS3;
        return configuration;
    }

    /// <summary>
    /// Writes a configuration back: FromConfiguration fills a fresh VPSX_PrinterSet from
    /// printerConfiguration. The response is awaited but discarded, so failure can surface only as
    /// an exception from the awaited call.
    /// </summary>
    public static async Task SetPrinterConfigurationAsync( this ISoapClient client, Uri uri, PrinterConfiguration printerConfiguration, CancellationToken cancellationToken = default ) {
        VPSX_PrinterSet request = new();
        request.FromConfiguration( printerConfiguration );

        await client.SendRequestAsync<VPSX_PrinterSet, VPSX_PrinterSetResponse>( uri, request, cancellationToken );
    }

    /// <summary>
    /// Creates a printer the same way SetPrinterConfigurationAsync updates one, but with a
    /// VPSX_PrinterAdd request that also carries the model.
    /// </summary>
    public static async Task AddPrinterAsync( this ISoapClient client, Uri uri, PrinterConfiguration printerConfiguration, CancellationToken cancellationToken = default ) {
        VPSX_PrinterAdd request = new();
        request.FromConfiguration( printerConfiguration );
        // Set after FromConfiguration, so MODEL holds printerConfiguration.Model whatever that
        // method did.
        request.MODEL = printerConfiguration.Model;

        await client.SendRequestAsync<VPSX_PrinterAdd, VPSX_PrinterAddResponse>( uri, request, cancellationToken );
    }

    /// <summary>
    /// Deletes a printer. purgeSpool defaults to true and is sent as a one-letter flag; for
    /// example, purgeSpool: false sends PurgeSpool = "N".
    /// </summary>
    public static async Task DeletePrinterAsync( this ISoapClient client, Uri uri, string printServerId, string printerName, bool purgeSpool = true, CancellationToken cancellationToken = default ) {
        var request = new VPSX_PrinterDel {
            VPSID = printServerId,
            PrtName = printerName,
            PurgeSpool = purgeSpool ? "Y" : "N"
        };

        await client.SendRequestAsync<VPSX_PrinterDel, VPSX_PrinterDelResponse>( uri, request, cancellationToken );
    }

    /// <summary>
    /// This and each command method below only choose the request type for
    /// ExecutePrinterCommandAsync and return its integer result unchanged.
    /// </summary>
    public static Task<int> CancelPrinterAsync( this ISoapClient client, Uri uri, string printServerId, string printerName, CancellationToken cancellationToken = default ) =>
        ExecutePrinterCommandAsync<VPSX_PrinterCancel>( client, uri, printServerId, printerName, cancellationToken );

    /// <summary>
    /// Diverts a printer's output to alternatePrinter with a reason. Returns the AltPrtr echoed in
    /// the response, or null when the response itself is null.
    /// </summary>
    public static async Task<string> DivertPrinterAsync( this ISoapClient client, Uri uri, string printServerId, string printerName, string alternatePrinter, string reason, CancellationToken cancellationToken = default ) {
        var response = await client.SendRequestAsync<VPSX_PrinterDivert, VPSX_PrinterDivertResponse>( uri, new VPSX_PrinterDivert {
            VPSID = printServerId,
            PrtName = printerName,
            AltPrtr = alternatePrinter,
            Reason = reason
        }, cancellationToken );

        return response?.AltPrtr;
    }

    /// <summary>
    /// Shared body of the printer commands. The new() constraint lets it create a TCommand,
    /// BasePrinterCommand supplies VPSID and PrtName, and every command is answered with the same
    /// VPSX_PrinterCmdResponse type.
    /// </summary>
    private static async Task<int> ExecutePrinterCommandAsync<TCommand>( this ISoapClient client, Uri uri, string printServerId, string printerName, CancellationToken cancellationToken = default ) where TCommand : BasePrinterCommand, new() {
        var response = await client.SendRequestAsync<TCommand, VPSX_PrinterCmdResponse>( uri, new TCommand {
            VPSID = printServerId,
            PrtName = printerName
        }, cancellationToken );

        // When the response is null, -1 is returned in place of a server result; for example,
        // StopPrinterAsync then yields -1.
        return response?.Result ?? -1;
    }

    public static Task<int> ClearDivertAsync( this ISoapClient client, Uri uri, string printServerId, string printerName, CancellationToken cancellationToken = default ) =>
        ExecutePrinterCommandAsync<VPSX_PrinterNoDivert>( client, uri, printServerId, printerName, cancellationToken );

    /// <summary>
    /// Sends VPSX_PrinterExpOut; like every command here, the request carries only the server id
    /// and printer name.
    /// </summary>
    public static Task<int> PurgeOutputQueueAsync( this ISoapClient client, Uri uri, string printServerId, string printerName, CancellationToken cancellationToken = default ) =>
        ExecutePrinterCommandAsync<VPSX_PrinterExpOut>( client, uri, printServerId, printerName, cancellationToken );

    /// <summary>
    /// Same as PurgeOutputQueueAsync, but with the VPSX_PrinterExpRet request type.
    /// </summary>
    public static Task<int> PurgeRetainQueueAsync( this ISoapClient client, Uri uri, string printServerId, string printerName, CancellationToken cancellationToken = default ) =>
        ExecutePrinterCommandAsync<VPSX_PrinterExpRet>( client, uri, printServerId, printerName, cancellationToken );

    public static Task<int> ActivatePrinterAsync( this ISoapClient client, Uri uri, string printServerId, string printerName, CancellationToken cancellationToken = default ) =>
        ExecutePrinterCommandAsync<VPSX_PrinterAct>( client, uri, printServerId, printerName, cancellationToken );

    public static Task<int> InactivatePrinterAsync( this ISoapClient client, Uri uri, string printServerId, string printerName, CancellationToken cancellationToken = default ) =>
        ExecutePrinterCommandAsync<VPSX_PrinterInact>( client, uri, printServerId, printerName, cancellationToken );

    public static Task<int> ReactivatePrinterAsync( this ISoapClient client, Uri uri, string printServerId, string printerName, CancellationToken cancellationToken = default ) =>
        ExecutePrinterCommandAsync<VPSX_PrinterReact>( client, uri, printServerId, printerName, cancellationToken );

    public static Task<int> StartPrinterAsync( this ISoapClient client, Uri uri, string printServerId, string printerName, CancellationToken cancellationToken = default ) =>
        ExecutePrinterCommandAsync<VPSX_PrinterStart>( client, uri, printServerId, printerName, cancellationToken );

    public static Task<int> StopPrinterAsync( this ISoapClient client, Uri uri, string printServerId, string printerName, CancellationToken cancellationToken = default ) =>
        ExecutePrinterCommandAsync<VPSX_PrinterStop>( client, uri, printServerId, printerName, cancellationToken );

    /// <summary>
    /// Uses VPSX_PrinterStopImm, a request type separate from the VPSX_PrinterStop used by
    /// StopPrinterAsync, so the server receives a different operation.
    /// </summary>
    public static Task<int> StopImmediatePrinterAsync( this ISoapClient client, Uri uri, string printServerId, string printerName, CancellationToken cancellationToken = default ) =>
        ExecutePrinterCommandAsync<VPSX_PrinterStopImm>( client, uri, printServerId, printerName, cancellationToken );
}
