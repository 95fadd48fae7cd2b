/*
 * Single synchronous cleanup call for a port monitor; it takes no arguments and returns nothing.
 */
using Microsoft.Extensions.Logging;
using IO = System.IO;
using TALMEVIO.PersonalPrint.Service.Configuration;
using Microsoft.Extensions.Options;
using TALMEVIO.PersonalPrint.Service.Configuration.Printing;
using TALMEVIO.PersonalPrint.Service.Models.Print;
using TALMEVIO.PersonalPrint.Service.Models.Print.DSR;
using TALMEVIO.PersonalPrint.Service.Services.Gateway;
using TALMEVIO.PersonalPrint.Service.Models.PrinterManagement;
using TALMEVIO.PersonalPrint.Service.Services.Print.Submitters;
using System.Net.NetworkInformation;
using IdentityModel.Client;

namespace TALMEVIO.PersonalPrint.Service.Services.Print.Windows
{
    public interface IPortMonitorCleanup
    {
        void CleanupPortMonitor();
    }
}
