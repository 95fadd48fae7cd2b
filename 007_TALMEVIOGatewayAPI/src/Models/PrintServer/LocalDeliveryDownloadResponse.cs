/*
 * Models for local delivery: a download response that adds the licensed devices to the gateway
 * error response, and a completion request wrapping a ticket that describes what was printed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using TALMEVIO.Gateway.API.Models.Logins;

namespace TALMEVIO.Gateway.API.Models.PrintServer;

public class LocalDeliveryDownloadResponse : GatewayErrorResponse
{
    public List<DeviceLogin> DevicesLicensed { get; set; }
}

public class LocalReleaseCompleteRequest
{
    /// <summary>
    /// The Required attributes make model validation reject a completion that lacks a ticket or a
    /// server.
    /// </summary>
    [Required]
    public LocalReleaseTicket Ticket { get; set; }

    [Required]
    public string Server { get; set; }
}

public class LocalReleaseTicket
{
    [Required]
    public string GlobalId { get; set; }

    [Required]
    public string Printer { get; set; }

    [Required]
    public string PersonalQ { get; set; }

    [Required]
    public string User { get; set; }

    /// <summary>
    /// The printed counts are int here, unlike the long PrintedBytes used by the direct release
    /// models.
    /// </summary>
    public int BytesPrinted { get; set; }

    public int PagesPrinted { get; set; }

    public bool PrintedDuplex { get; set; }
    public bool PrintedColor { get; set; }
    
    public DateTimeOffset PrintedTime { get; set; }

    public DateTimeOffset StartedTime { get; set; }

    public bool GetJobSize { get; set; }
}
