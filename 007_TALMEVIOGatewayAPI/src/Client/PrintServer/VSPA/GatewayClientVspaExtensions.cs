/*
 * Posts VSPA session reports and desktop printer changes to the gateway with PostObjectAsync and
 * maps the replies back to client models. Adding and deleting a printer both post a one-printer
 * list update to the printerList route and differ only in the Operation value. Setting the default
 * posts to a separate route. The three printer methods build the returned VspaDesktopPrinter
 * mostly from the server's reply rather than from their input.
 */
using TALMEVIO.Gateway.API.Models.PrintServer.VSPA;
using TALMEVIO.Http;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace TALMEVIO.Gateway.API.Client.PrintServer.VSPA
{
    public static class GatewayClientVspaExtensions
    {
        /// <summary>
        /// The session must be non-null, because its fields are read without a check. Only its
        /// terminal, IP address and user groups are sent, together with the roaming flag as
        /// RoamingDefaultPrinter.
        /// </summary>
        public static async Task<IEnumerable<VspaSessionPrinter>> ReportVspaSessionAsync(this IGatewayClient client, VspaSession session, bool roamingDefault, CancellationToken cancellationToken = default)
        {
            return await client.PostObjectAsync<VspaAddSessionRequest, IEnumerable<VspaSessionPrinter>>("/api/vspa/session", new VspaAddSessionRequest
            {
                Terminal = session.Terminal,
                IpAddress = session.IpAddress,
                UserGroups = session.UserGroups,
                RoamingDefaultPrinter = roamingDefault
            }, null, cancellationToken);
        }

        public static async Task<VspaDesktopPrinter> AddVspaDesktopPrinterAsync(this IGatewayClient client, VspaDesktopPrinter desktopPrinter, CancellationToken cancellationToken = default)
        {
            // The request wraps the single printer in a list tagged with the Add operation, and
            // Type and Item are copied from the input alongside it.
            var vspaAddListUpdate = new VspaDesktopPrinterListUpdate
            {
                Operation = VspaDesktopPrinterListOperation.Add,
                Type = desktopPrinter.Type,
                Item = desktopPrinter.Item,
                Printers = new List<VspaPrinterRequest>
                {
                    new VspaPrinterRequest
                    {
                        Server = desktopPrinter.Server,
                        PrinterName = desktopPrinter.PrinterName,
                        IsDefault = desktopPrinter.IsDefault
                    }
                }
            };
            var listUpdateResult =
                await client.PostObjectAsync<VspaDesktopPrinterListUpdate>(
                    "/api/vspa/desktop/printerList", vspaAddListUpdate,
                    cancellationToken: cancellationToken);
            // Only the first printer in the reply is used. A null reply or an empty Printers list
            // raises InvalidDataException instead of returning null.
            var printerResult = listUpdateResult?.Printers.FirstOrDefault();
            if (listUpdateResult == null || printerResult == null)
            {
                throw new InvalidDataException("No printer received in response");
            }
            // Item and Type come from the reply, not the input, so the caller sees the values the
            // server reported.
            return new VspaDesktopPrinter
            {
                Item = listUpdateResult.Item,
                Type = listUpdateResult.Type,
                Server = printerResult.Server,
                PrinterName = printerResult.PrinterName,
                IsDefault = printerResult.IsDefault
            };
        }


        public static async Task<VspaDesktopPrinter> DeleteVspaDesktopPrinterAsync(this IGatewayClient client, VspaDesktopPrinter desktopPrinter, CancellationToken cancellationToken = default)
        {
            // The request has the same shape as the add request but uses the Delete operation, and
            // the printer's IsDefault flag is sent as well.
            var vspaDelListUpdate = new VspaDesktopPrinterListUpdate
            {
                Operation = VspaDesktopPrinterListOperation.Delete,
                Type = desktopPrinter.Type,
                Item = desktopPrinter.Item,
                Printers = new List<VspaPrinterRequest>
                {
                    new VspaPrinterRequest
                    {
                        Server = desktopPrinter.Server,
                        PrinterName = desktopPrinter.PrinterName,
                        IsDefault = desktopPrinter.IsDefault
                    }
                }
            };
            var listUpdateResult =
                await client.PostObjectAsync<VspaDesktopPrinterListUpdate>(
                    "/api/vspa/desktop/printerList", vspaDelListUpdate,
                    cancellationToken: cancellationToken);
            // As with adding, the reply must hold at least one printer or InvalidDataException is
            // thrown. The returned value describes the printer the server reported.
            var printerResult = listUpdateResult?.Printers.FirstOrDefault();
            if (listUpdateResult == null || printerResult == null)
            {
                throw new InvalidDataException("No printer received in response");
            }
            return new VspaDesktopPrinter
            {
                Item = listUpdateResult.Item,
                Type = listUpdateResult.Type,
                Server = printerResult.Server,
                PrinterName = printerResult.PrinterName,
                IsDefault = printerResult.IsDefault
            };
        }

        public static async Task<VspaDesktopPrinter> SetDefaultVspaDesktopPrinterAsync(this IGatewayClient client, VspaDesktopPrinter desktopPrinter, bool roamingDefault, CancellationToken cancellationToken = default)
        {
            var defaultUpdate = new VspaDesktopPrinterDefaultUpdate
            {
                Type = desktopPrinter.Type,
                Item = desktopPrinter.Item,
                Server = desktopPrinter.Server,
                PrinterName = desktopPrinter.PrinterName,
                Roaming = roamingDefault
            };

            // This reply carries the printer fields directly rather than in a Printers list.
            var updateResult = await client.PostObjectAsync<VspaDesktopPrinterDefaultUpdate>(
                "/api/vspa/desktop/printerDefault", defaultUpdate, cancellationToken: cancellationToken);
            // A null PrinterName in the reply becomes an empty string. IsDefault is set to true
            // whatever the reply holds.
            return new VspaDesktopPrinter
            {
                Item = updateResult.Item,
                Type = updateResult.Type,
                Server = updateResult.Server,
                PrinterName = updateResult.PrinterName ?? string.Empty,
                IsDefault = true
            };
        }
    }
}
