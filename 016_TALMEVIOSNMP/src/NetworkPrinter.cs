using TALMEVIO.SNMP.BER;
using System;
using System.Collections.Generic;
using System.Net;

namespace TALMEVIO.SNMP
{
	/// <summary>
	/// Class Printer - Stores all the known values for a printer.
	/// </summary>
	public class NetworkPrinter
	{
		public System.Net.IPAddress IPAddress { get; set; }

		public string DnsName { get; set; } = string.Empty;

		public IEEE1284DeviceID IEEE1284DeviceID { get; set; }

		public string Contact { get; set; } = string.Empty;
		public string Location { get; set; } = string.Empty;
		public string MakeAndModel { get; set; } = string.Empty;

		/// <summary>
		/// Gets an indication of whether or not the printer supports SNMP v1 or v2c access.
		/// </summary>
		public bool IsSnmpSupported { get; set; }

		/// <summary>
		/// Gets or sets the SNMP version that is supported by the printer (and that worked for the scan if the printer was in fact discovered via SNMP).
		/// </summary>
		public Version SnmpVersion { get; set; }
		public string SnmpCommunity { get; set; } = string.Empty;

		public string SnmpUserName { get; set; } = string.Empty;
		public AuthenticationProtocol SnmpAuthProtocol { get; set; }
		public string SnmpAuthPassphrase { get; set; } = string.Empty;
		public PrivacyProtocol SnmpPrivProtocol { get; set; }
		public string SnmpPrivPassphrase { get; set; } = string.Empty;


		/// <summary>
		/// Set to null here; readers must allow for a device type never having been found.
		/// </summary>
		public OID DeviceType { get; set; }


		public bool IsLprSupported { get; set; }
		public string LprQueue { get; set; } = string.Empty;


		/// <summary>
		/// Gets or sets an indication of whether or not the printer supports 9100 printing.
		/// </summary>
		public bool IsTcpSupported { get; set; }

		/// <summary>
		/// Gets or sets an indication of whether or not the printer supports 9100 printing with bi-directional communication.
		/// </summary>
		public bool IsTcpBidiSupported { get; set; }

		/// <summary>
		/// Gets or sets the TCP port through which the printer can be accessed. Not populated during the initial scan or when using ScanIP; Only when using (relatively-speaking) slower methods.
		/// </summary>
		public Nullable<int> TcpPort { get; set; } = null;

		public bool IsIppSupported { get; set; }
		public bool IsIppWithSsl3Supported { get; set; }
		public bool IsIppWithTlsSupported { get; set; }

		/// <summary>
		/// Gets or sets the URI used for accessing the printer via IPP. Not populated during the initial scan or when using ScanIP; Only when using (relatively-speaking) slower methods.
		/// </summary>
		public string IppURI { get; set; } = string.Empty;

		/// <summary>
		/// Gets or sets the URI used for accessing the printer via IPP with SSL 3. Not populated during the initial scan or when using ScanIP; Only when using (relatively-speaking) slower methods.
		/// </summary>
		public string IppSsl3URI { get; set; } = string.Empty;

		/// <summary>
		/// Gets or sets the URI used for accessing the printer via IPP with TLS. Not populated during the initial scan or when using ScanIP; Only when using (relatively-speaking) slower methods.
		/// </summary>
		public string IppTlsURI { get; set; } = string.Empty;

		public bool IsPjlSupported { get; set; }
		public bool IsPostScriptSupported { get; set; }
		public bool IsPclSupported { get; set; }
		public bool IsPcl6Supported { get; set; }
		public bool IsPdfSupported { get; set; }
		public bool IsXpsSupported { get; set; }

		public bool IsColorSupported { get; set; }
		public bool IsDuplexSupported { get; set; }
		public bool IsStapleSupported { get; set; }
		public List<string> Trays { get; set; } = new List<string>();

		public static string GetDefaultIppUrl(IPAddress address_)
		{
			return $"http://{address_}:631/ipp";
		}
	}
}
