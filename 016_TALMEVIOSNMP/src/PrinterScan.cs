using TALMEVIO.Net;
using TALMEVIO.SNMP.Config;
using TALMEVIO.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;

namespace TALMEVIO.SNMP
{
	/// <summary>
	/// Finds printers in two stages: a quick SNMP scan per address, then a detailed pass only on
	/// confirmed printers.
	/// </summary>
	public class PrinterScan
	{
		/// <summary>
		/// Gets or sets the SNMP_Config to use for initial scanning. Defaults to a specially crafted config that does a reasonable job of finding printers without spending too much time.
		/// </summary>
		public SNMP_Config ScanConfig { get; set; } = new CommunityBasedConfig()
		{
			TransportConfig = new UDPTransportConfig()
			{
				Timeout = 1000,
				MaxRetries = 2
			}
		};

		/// <summary>
		/// Gets or sets the SNMP_Config to use for detailed scanning. Defaults to a specially crafted config that does a reasonably good job of retrieving details without spending an inordinate amount of time.
		/// </summary>
		public SNMP_Config DetailsConfig { get; set; } = new CommunityBasedConfig()
		{
			TransportConfig = new UDPTransportConfig()
			{
				Timeout = 10000,
				MaxRetries = 3
			}
		};

		/// <summary>
		/// Gets or sets various configuration options for the SNMP_Printer instances are initialized by PrinterScan.
		/// </summary>
		public PrinterScanOptions ScanOptions { get; set; } = new PrinterScanOptions();

		/// <summary>
		/// Every address is scanned at once, so a large range opens many sockets together.
		/// </summary>
		public async Task<List<PrinterScanResult>> FindPrinters(IPAddressRange range_)
		{
			List<IPAddress> ips = range_.ToAddressList().ToList();

			// Results come back in address order because Task.WhenAll preserves input order.
			return new List<PrinterScanResult>(await Task.WhenAll(range_.ToAddressList().Select(ip => ScanIP(ip))));
		}

		public async Task<List<PrinterScanResult>> FindPrinters(List<IPAddress> addresses_)
		{
			return new List<PrinterScanResult>(await Task.WhenAll(addresses_.Select(ip => ScanIP(ip))));
		}

		public async Task<PrinterScanResult> ScanIP(string ip_)
		{
			// Throws FormatException if the string is not a valid IP address.
			return await ScanIP(System.Net.IPAddress.Parse(ip_));
		}

		public async Task<PrinterScanResult> ScanIP(System.Net.IPAddress address_)
		{
			PrinterScanResult scanResult = await ScanSNMP(address_);
			// Possible printers, print servers and silent hosts are returned without port checks
			// or details.
			if (scanResult.Result != PrinterScanResult.ResultType.DefinitelyAPrinter)
			{
				// not a confirmed printer, nothing more to retrieve
				return scanResult;
			}

			string dnsName = string.Empty;
			bool lprAvailable = false;
			bool ippAvailable = false;
			bool tcpAvailable = false;
			bool lprTimeout = false;
			bool ippTimeout = false;
			bool tcpTimeout = false;

			// Printer found via SNMP, check which print services it offers
			using (SNMP_Printer printer = new SNMP_Printer(address_, this.DetailsConfig))
			{
				// Port probes, the optional DNS lookup and the detailed SNMP retrieval run
				// concurrently, so one address costs about as long as its slowest step.
				List<Task> tasks = new List<Task>();
				// Scan for various services
				Task<PortScanResult> lprCheck = IsPortOpen(address_, 515);
				tasks.Add(lprCheck);
				Task<PortScanResult> ippCheck = IsPortOpen(address_, 631);
				tasks.Add(ippCheck);
				Task<PortScanResult> tcpCheck = IsPortOpen(address_, 9100);
				tasks.Add(tcpCheck);
				Task<DnsLookupResult> dnsLookup = null;
				if (ScanOptions?.RetrieveDnsNames ?? false)
				{
					dnsLookup = GetDnsName(address_);
					tasks.Add(dnsLookup);
				}
				Task checkPortsDevice = printer.Retrieve(scanResult.NetworkPrinter, scanResult.Errors);
				tasks.Add(checkPortsDevice);
				// The printer must not be disposed until this completes, since Retrieve is still
				// using its session.
				await Task.WhenAll(tasks);

				CheckPortScanResult(lprCheck.Result, ref lprAvailable, ref lprTimeout);
				CheckPortScanResult(ippCheck.Result, ref ippAvailable, ref ippTimeout);
				CheckPortScanResult(tcpCheck.Result, ref tcpAvailable, ref tcpTimeout);
				if (dnsLookup != null)
				{
					if (!string.IsNullOrEmpty(dnsLookup.Result.HostName))
					{
						dnsName = dnsLookup.Result.HostName;
					}
					else
					{
						dnsName = string.Empty;
						// A failed lookup leaves an empty name and records the error message in
						// the result.
						scanResult.Errors.Add(dnsLookup.Result.Error);
					}
				}
			}

			if (lprAvailable) { scanResult.NetworkPrinter.IsLprSupported = true; }
			if (ippAvailable)
			{
				scanResult.NetworkPrinter.IsIppSupported = true;
				if (string.IsNullOrEmpty(scanResult.NetworkPrinter.IppURI))
				{
					// A URI found during retrieval is kept; the default is used only when none was
					// found.
					scanResult.NetworkPrinter.IppURI = NetworkPrinter.GetDefaultIppUrl(address_);
				}
			}
			if (tcpAvailable)
			{
				scanResult.NetworkPrinter.TcpPort = 9100;
				scanResult.NetworkPrinter.IsTcpSupported = true;
				// Bidirectional raw printing is assumed only when PJL is supported.
				scanResult.NetworkPrinter.IsTcpBidiSupported = scanResult.NetworkPrinter.IsPjlSupported;
			}
			scanResult.NetworkPrinter.DnsName = dnsName;

			return scanResult;
		}

		private async Task<PrinterScanResult> ScanSNMP(System.Net.IPAddress address_)
		{
			using (SNMP_Printer printer = new SNMP_Printer(address_, this.ScanConfig))
			{
				return await printer.Scan(this.ScanOptions);
			}
		}

		/// <summary>
		/// Asynchronously determines if the specified port is open. If the port is open, PortScanResult.PortIsOpen is returned. If the port is found to be closed, PortScanResult.ConnectionRefused is returned. If the port cannot be reached within the timeout specified, PortScanResult.ScanTimedOut is returned. If an exception occurs while attempting to connect to the port, PortScanResult.UnknownError is returned.
		/// </summary>
		public static async Task<PortScanResult> IsPortOpen(IPAddress ip_, int port_, int timeout_ = 5000)
		{
			using (TcpClient client = new TcpClient())
			{
				try
				{
					string errMsg = $"Connection to {ip_}:{port_} timed out.";
					await client.ConnectAsync(ip_, port_).TimeoutAfter(timeout_, errMsg);
					return PortScanResult.PortIsOpen;
				}
				catch (TimeoutException)
				{
					return PortScanResult.ScanTimedOut;
				}
				catch (SocketException ex)
				{
					switch (ex.SocketErrorCode)
					{
						// These codes mean the host answered but would not accept the connection,
						// so they count as refused rather than unknown.
						case SocketError.OperationAborted:
						case SocketError.AccessDenied:
						case SocketError.ConnectionAborted:
						case SocketError.ConnectionReset:
						case SocketError.ConnectionRefused:
						case SocketError.Disconnecting:
							return PortScanResult.ConnectionRefused;
						case SocketError.TimedOut:
							return PortScanResult.ScanTimedOut;
						default:
							return PortScanResult.UnknownError;
					}
				}
				catch (Exception)
				{
					return PortScanResult.UnknownError;
				}
			}
		}

		/// <summary>
		/// Sets both flags on every call, so earlier values never carry over.
		/// </summary>
		private static void CheckPortScanResult(PortScanResult result_, ref bool available_, ref bool timeout_)
		{
			switch (result_)
			{
				case PortScanResult.PortIsOpen:
					available_ = true;
					timeout_ = false;
					break;
				case PortScanResult.ScanTimedOut:
					available_ = false;
					timeout_ = true;
					break;
				default:
					available_ = false;
					timeout_ = false;
					break;
			}
		}

		/// <summary>
		/// Never throws; failure is returned as an error message with no host name.
		/// </summary>
		private static async Task<DnsLookupResult> GetDnsName(IPAddress ip_)
		{
			try
			{
				var dnsEntry = await Dns.GetHostEntryAsync(ip_);
				return new DnsLookupResult()
				{
					HostName = dnsEntry.HostName
				};
			}
			catch (Exception ex)
			{
				return new DnsLookupResult()
				{
					Error = $"Failed to look up DNS name for IP Address ({ip_}): {ex.Message}"
				};
			}
		}
	}
}
