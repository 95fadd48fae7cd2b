/*
 * Controls a printer monitor. Start takes a CancellationToken and returns no task, Stop ends
 * monitoring, and IsRunning reports the state through a method call.
 */
using System.Management;
using System.Security.Principal;
using System.Runtime.Versioning;
using System.Threading;
using Serilog;
using System.Diagnostics.Eventing.Reader;
using System.Text.Json;
using TALMEVIO.PersonalPrint.Service.Configuration;
using TALMEVIO.PersonalPrint.Service.Areas.User.Services.Gateway;
using TALMEVIO.PersonalPrint.Service.Http;
using TALMEVIO.Gateway.API.Models.PrintServer.VSPA;
using System.Net.Http;
using System.Net.Http.Json;
using TALMEVIO.PersonalPrint.Service.Security;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Http.HttpResults;
using Microsoft.AspNetCore.Mvc.ActionConstraints;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;

namespace TALMEVIO.PersonalPrint.Service.Areas.User.Services.VSPA;

public interface IPrinterMonitor
{
    void Start(CancellationToken cancellationToken);
    void Stop();
    bool IsRunning();
}
