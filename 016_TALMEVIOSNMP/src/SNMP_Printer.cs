using TALMEVIO.SNMP.BER;
using TALMEVIO.SNMP.Config;
using TALMEVIO.SNMP.Exceptions;
using TALMEVIO.SNMP.Messages;
using TALMEVIO.SNMP.MIB;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;

namespace TALMEVIO.SNMP
{
#nullable disable
	/// <summary>
	/// A printer reached through SNMP: its status (Host Resources MIB) and, for scanning, its
	/// identity and capabilities (MIB-II, Printer MIB, Finisher MIB and the PWG port monitor MIB).
	/// </summary>
	public class SNMP_Printer : SNMP_Device
	{
		private static readonly OID PrinterMIBRoot = new OID([1, 3, 6, 1, 2, 1, 43]);

		/// <summary>
		/// hrPrinterDetectedErrorState conditions that stop printing; the others are warnings.
		/// </summary>
		private const SNMP_PrinterErrorsDetected StoppingErrors =
			SNMP_PrinterErrorsDetected.printer_InputMediaIsEmpty | SNMP_PrinterErrorsDetected.printer_OutOfInk
			| SNMP_PrinterErrorsDetected.printer_OutputMediaLeftOpen | SNMP_PrinterErrorsDetected.printer_InputMediaJam
			| SNMP_PrinterErrorsDetected.printer_Offline | SNMP_PrinterErrorsDetected.printer_OutOfPaper
			| SNMP_PrinterErrorsDetected.printer_OutputTrayMissing | SNMP_PrinterErrorsDetected.printer_MarkerSupplyMissing
			| SNMP_PrinterErrorsDetected.printer_OutputMediaIsFull;

		public SNMP_Printer(IPAddress address_, SNMP_Config config_ = null) : base(address_, config_) { }

		/// <summary>
		/// Reads hrDeviceStatus, hrPrinterStatus and hrPrinterDetectedErrorState of the first
		/// printer row; the hrPrinterTable is indexed by hrDeviceIndex, found by a GetNext.
		/// </summary>
		public async Task<SNMP_PrinterStatus> GetPrinterStatusAsync()
		{
			VarBind first = (await _session.GetNext(HostResources.hrPrinterStatus())).Variables.FirstOrDefault();
			if (first == null || !HostResources.hrPrinterStatus().IsDescendant(first.OID))
			{
				throw new SNMPException(ErrorStatus.NoSuchName, $"No hrPrinterTable found on {this.IPAddress}");
			}
			uint row = first.OID.Arcs[first.OID.Arcs.Length - 1];

			var values = (await _session.Get(HostResources.hrDeviceStatus(row), HostResources.hrPrinterStatus(row),
				HostResources.hrPrinterDetectedErrorState(row))).Variables;

			return new SNMP_PrinterStatus()
			{
				DeviceStatus = (HostResources.DeviceStatus)ToInt(values[0].Value),
				PrinterStatus = (HostResources.PrinterStatus)ToInt(values[1].Value),
				ErrorsDetected = DecodeErrorState((values[2].Value as OctetString)?.Bytes)
			};
		}

		/// <summary>
		/// Decodes the BITS octets: bit n is bit (7 - n % 8) of octet n / 8.
		/// </summary>
		private static SNMP_PrinterErrorsDetected DecodeErrorState(byte[] octets_)
		{
			var errors = SNMP_PrinterErrorsDetected.None;
			for (int bit = 0; bit < 15 && octets_ != null && bit / 8 < octets_.Length; bit++)
			{
				if ((octets_[bit / 8] & (0x80 >> (bit % 8))) != 0)
				{
					errors |= (SNMP_PrinterErrorsDetected)(1 << bit);
				}
			}

			if ((errors & StoppingErrors) != 0)
			{
				errors |= SNMP_PrinterErrorsDetected.error_Other;
			}
			return errors;
		}

		/// <summary>
		/// Identifies the device from MIB-II and the Host Resources MIB: a printer lists
		/// hrDevicePrinter in its hrDeviceTable; a Windows host (LAN Manager MIB) sharing printers
		/// counts as a print server only when asked for.
		/// </summary>
		public async Task<PrinterScanResult> Scan(PrinterScanOptions options_)
		{
			var result = new PrinterScanResult() { IPAddress = this.IPAddress };

			List<VarBind> system;
			try
			{
				system = (await _session.Get(new OID(MIB_II.sysDescr(), 0), new OID(MIB_II.sysObjectID(), 0),
					new OID(MIB_II.sysContact(), 0), new OID(MIB_II.sysLocation(), 0))).Variables;
			}
			catch (Exception e)
			{
				result.Result = PrinterScanResult.ResultType.NoResponse;
				result.Errors.Add($"No SNMP response from {this.IPAddress}: {e.Message}");
				return result;
			}

			var printer = new NetworkPrinter()
			{
				IPAddress = this.IPAddress,
				MakeAndModel = ToText(system[0].Value),
				DeviceType = system[1].Value as OID,
				Contact = ToText(system[2].Value),
				Location = ToText(system[3].Value)
			};
			SetSnmpSettings(printer);
			result.NetworkPrinter = printer;

			VarBind printerDevice = null;
			try
			{
				printerDevice = (await _session.GetTableColumn(HostResources.hrDeviceType()))
					.FirstOrDefault(vb => HostResources.hrDevicePrinter().Equals(vb.Value));
			}
			catch (Exception e)
			{
				result.Errors.Add($"Failed to read hrDeviceTable: {e.Message}");
			}

			if (await HasSubtree(LanMgr.lanmanager()))
			{
				result.Result = ((options_?.DetectWindowsPrintServers ?? false) && printerDevice != null)
					? PrinterScanResult.ResultType.WindowsPrintServer : PrinterScanResult.ResultType.NotAPrinter;
			}
			else if (printerDevice != null)
			{
				result.Result = PrinterScanResult.ResultType.DefinitelyAPrinter;
				try
				{
					// the printer's own hrDeviceDescr names it better than sysDescr
					uint row = printerDevice.OID.Arcs[printerDevice.OID.Arcs.Length - 1];
					string descr = ToText((await _session.Get(HostResources.hrDeviceDescr(row))).Variables[0].Value);
					if (!string.IsNullOrEmpty(descr)) printer.MakeAndModel = descr;
				}
				catch (Exception e)
				{
					result.Errors.Add($"Failed to read hrDeviceDescr: {e.Message}");
				}
			}
			else
			{
				result.Result = await HasSubtree(PrinterMIBRoot)
					? PrinterScanResult.ResultType.PossiblyAPrinter : PrinterScanResult.ResultType.NotAPrinter;
			}

			return result;
		}

		/// <summary>
		/// Fills in what the printer supports from the Printer MIB, Finisher MIB and the port
		/// monitor MIB. Each part that fails adds a message to errors_ and the rest go on.
		/// </summary>
		public async Task Retrieve(NetworkPrinter target_, List<string> errors_)
		{
			await Try(errors_, "printer languages", async () =>
			{
				foreach (VarBind vb in await _session.GetTableColumn(PrinterMIB.prtInterpreterLangFamily()))
				{
					switch ((PrinterMIB.PrinterInterpreterLangFamily)ToInt(vb.Value))
					{
						case PrinterMIB.PrinterInterpreterLangFamily.PJL:
							target_.IsPjlSupported = true; break;
						case PrinterMIB.PrinterInterpreterLangFamily.PS:
						case PrinterMIB.PrinterInterpreterLangFamily.PS2:
						case PrinterMIB.PrinterInterpreterLangFamily.PS3:
						case PrinterMIB.PrinterInterpreterLangFamily.PSPrinter:
							target_.IsPostScriptSupported = true; break;
						case PrinterMIB.PrinterInterpreterLangFamily.PCL:
						case PrinterMIB.PrinterInterpreterLangFamily.PCL3:
						case PrinterMIB.PrinterInterpreterLangFamily.PCL3GUI:
						case PrinterMIB.PrinterInterpreterLangFamily.PCL5e:
						case PrinterMIB.PrinterInterpreterLangFamily.PCL5c:
							target_.IsPclSupported = true; break;
						case PrinterMIB.PrinterInterpreterLangFamily.PCLXL:
							target_.IsPcl6Supported = true; break;
						case PrinterMIB.PrinterInterpreterLangFamily.PDF:
						case PrinterMIB.PrinterInterpreterLangFamily.PDFis:
						case PrinterMIB.PrinterInterpreterLangFamily.PDF13:
						case PrinterMIB.PrinterInterpreterLangFamily.PDF14:
						case PrinterMIB.PrinterInterpreterLangFamily.PDF15:
						case PrinterMIB.PrinterInterpreterLangFamily.PDF16:
						case PrinterMIB.PrinterInterpreterLangFamily.PDF17:
							target_.IsPdfSupported = true; break;
						case PrinterMIB.PrinterInterpreterLangFamily.XPS:
						case PrinterMIB.PrinterInterpreterLangFamily.OpenXPS:
							target_.IsXpsSupported = true; break;
					}
				}
			});

			await Try(errors_, "input trays", async () =>
			{
				foreach (var row in await _session.GetTable(PrinterMIB.prtInputTable(), PrinterMIB.prtInputNameCol, PrinterMIB.prtInputDescriptionCol))
				{
					string name = ToText(row[0].Value);
					target_.Trays.Add(string.IsNullOrEmpty(name) ? ToText(row[1].Value) : name);
				}
			});

			await Try(errors_, "marker colorants", async () =>
			{
				// more than one colorant (black) means colour printing
				target_.IsColorSupported = (await _session.GetTableColumn(PrinterMIB.prtMarkerColorantValue())).Count > 1;
			});

			await Try(errors_, "media paths", async () =>
			{
				target_.IsDuplexSupported = (await _session.GetTableColumn(PrinterMIB.prtMediaPathType()))
					.Select(vb => (PrinterMIB.PrinterMediaPathType)ToInt(vb.Value))
					.Any(t => t == PrinterMIB.PrinterMediaPathType.LongEdgeBindingDuplex || t == PrinterMIB.PrinterMediaPathType.ShortEdgeBindingDuplex);
			});

			await Try(errors_, "finishers", async () =>
			{
				target_.IsStapleSupported = (await _session.GetTableColumn(PrinterFinishing.finDeviceType()))
					.Any(vb => (PrinterFinishing.FinisherDeviceType)ToInt(vb.Value) == PrinterFinishing.FinisherDeviceType.Stitcher);
			});

			await Try(errors_, "IEEE 1284 device ID", async () =>
			{
				VarBind deviceId = (await _session.GetTableColumn(PrinterPortMonitorMIB.ppmPrinterIEEE1284DeviceId())).FirstOrDefault();
				if (deviceId != null)
				{
					target_.IEEE1284DeviceID = new IEEE1284DeviceID(ToText(deviceId.Value));
				}
			});

			await Try(errors_, "printer ports", async () =>
			{
				foreach (var row in await _session.GetTable(PrinterPortMonitorMIB.ppmPortTable(),
					PrinterPortMonitorMIB.ppmPortServiceNameOrURICol, PrinterPortMonitorMIB.ppmPortProtocolTypeCol))
				{
					switch ((PrinterMIB.PrinterChannelType)ToInt(row[1].Value))
					{
						case PrinterMIB.PrinterChannelType.IPP:
							target_.IppURI = ToText(row[0].Value); break;
						case PrinterMIB.PrinterChannelType.LPDServer:
							target_.LprQueue = ToText(row[0].Value); break;
					}
				}
			});
		}

		// --
		private void SetSnmpSettings(NetworkPrinter printer_)
		{
			switch (_session.GetConfig())
			{
				case CommunityBasedConfig community:
					printer_.IsSnmpSupported = true;
					printer_.SnmpVersion = community.Version;
					printer_.SnmpCommunity = community.Community;
					break;
				case USMConfig usm:
					printer_.SnmpVersion = Version.V3;
					printer_.SnmpUserName = Encoding.UTF8.GetString(usm.User ?? new byte[0]);
					printer_.SnmpAuthProtocol = usm.AuthProtocol;
					printer_.SnmpPrivProtocol = usm.PrivacyProtocol;
					break;
			}
		}

		/// <summary>
		/// Tells whether the agent has any object under root_.
		/// </summary>
		private async Task<bool> HasSubtree(OID root_)
		{
			try
			{
				VarBind next = (await _session.GetNext(root_)).Variables.FirstOrDefault();
				return next != null && root_.IsDescendant(next.OID) && !(next.Value is EndOfMibView);
			}
			catch (Exception)
			{
				// v1 agents answer noSuchName past the end of their MIB
				return false;
			}
		}

		private static async Task Try(List<string> errors_, string what_, Func<Task> action_)
		{
			try
			{
				await action_();
			}
			catch (Exception e)
			{
				errors_.Add($"Failed to retrieve {what_}: {e.Message}");
			}
		}

		private static int ToInt(IBERValue value_)
		{
			return (value_ as Integer32)?.Value ?? 0;
		}

		private static string ToText(IBERValue value_)
		{
			return (value_ as OctetString)?.ToString() ?? string.Empty;
		}
	}
}
